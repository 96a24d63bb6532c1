/*
 * Chooses which ability slots to display, and in which label set, from one flag per slot, and
 * fills UI labels from a _TABLE_ABILITY_INFO using the helper's localization keys and that type's
 * formatting. Flag 2 marks a single headline slot, flag 1 marks the main list, and flag 3 marks
 * the attribute list. Slots are scanned in index order, so the label order follows the slot
 * constants.
 */
using System;
using UnityEngine;

[Serializable]
public class _TABLE_ABILITY_UI
{
	public uint dwID;

	/// <summary>
	/// Index i matches helper constant i; the methods below look only for the codes 1, 2 and 3.
	/// </summary>
	public uint[] dwValue = new uint[26];

	/// <summary>
	/// Stops at the first slot flagged 2 and shows it even when its value is zero; if no slot has
	/// that flag, the label is left untouched.
	/// </summary>
	public void GetAbilityNameAndValue(_TABLE_ABILITY_INFO _info, UILabel _name_value)
	{
		for (int i = 0; i < 26; i++)
		{
			if (this.dwValue[i] == 2u)
			{
				_name_value.text = StringMng.Format("{0} {1}", new object[]
				{
					I2.Loc.ScriptLocalization.Get(_TABLE_ABILITY_HELPER.title[i], false, true),
					_info.ToString(i)
				});
				return;
			}
		}
	}

	public void GetAbilityNameAndValue(_TABLE_ABILITY_INFO _info, UILabel _name, UILabel _value)
	{
		for (int i = 0; i < 26; i++)
		{
			if (this.dwValue[i] == 2u)
			{
				_name.text = I2.Loc.ScriptLocalization.Get(_TABLE_ABILITY_HELPER.title[i], false, true);
				_value.text = _info.ToString(i);
				return;
			}
		}
	}

	/// <summary>
	/// Writes at most min(label count, 4) positive flag-1 slots in order, and labels past the last
	/// match keep their old text.
	/// </summary>
	public void GetAbilityNameAndValue(_TABLE_ABILITY_INFO _info, UILabel[] _name_value)
	{
		if (_info == null)
		{
			return;
		}
		int num = 0;
		int num2 = Mathf.Min(_name_value.Length, 4);
		for (int i = 0; i < 26; i++)
		{
			if (this.dwValue[i] == 1u && _info.value[i] > 0f)
			{
				_name_value[num++].text = StringMng.Format("{0} {1}", new object[]
				{
					I2.Loc.ScriptLocalization.Get(_TABLE_ABILITY_HELPER.title[i], false, true),
					_info.ToString(i)
				});
				if (num >= num2)
				{
					return;
				}
			}
		}
	}

	public void GetAbilityNameAndValue(_TABLE_ABILITY_INFO _info, UILabel[] _name, UILabel[] _value, bool bVisible = false)
	{
		if (_info == null)
		{
			return;
		}
		int num = 0;
		// With bVisible, zero values are shown too and the limit is the full label count.
		int num2 = (!bVisible) ? Mathf.Min(_name.Length, 4) : _name.Length;
		for (int i = 0; i < 26; i++)
		{
			if (this.dwValue[i] == 1u && (_info.value[i] > 0f || bVisible))
			{
				// Unity's object truth test skips a missing label but still uses up its position,
				// so _value must be at least as long as _name.
				if (_name[num])
				{
					_name[num].text = I2.Loc.ScriptLocalization.Get(_TABLE_ABILITY_HELPER.title[i], false, true);
				}
				if (_value[num])
				{
					_value[num].text = _info.ToString(i);
				}
				if (++num >= num2)
				{
					return;
				}
			}
		}
	}

	/// <summary>
	/// Passes the title key to Set rather than translated text, so the localization component
	/// resolves the name itself.
	/// </summary>
	public void GetAbilityNameAndValue(_TABLE_ABILITY_INFO _info, UILabelLocalization[] _name, UILabelLocalization[] _value, bool bVisible = false)
	{
		if (_info == null)
		{
			return;
		}
		int num = 0;
		int num2 = (!bVisible) ? Mathf.Min(_name.Length, 4) : _name.Length;
		for (int i = 0; i < 26; i++)
		{
			if (this.dwValue[i] == 1u && (_info.value[i] > 0f || bVisible))
			{
				if (_name[num])
				{
					_name[num].Set(_TABLE_ABILITY_HELPER.title[i]);
				}
				if (_value[num])
				{
					_value[num].Set(_info.ToString(i), false);
				}
				if (++num >= num2)
				{
					return;
				}
			}
		}
	}

	/// <summary>
	/// Same pattern as the flag-1 list, but it selects flag-3 slots with positive values, up to
	/// four labels.
	/// </summary>
	public void GetAttributeAbilityNameAndValue(_TABLE_ABILITY_INFO _info, UILabel[] _name, UILabel[] _value)
	{
		if (_info == null)
		{
			return;
		}
		int num = 0;
		int num2 = Mathf.Min(_name.Length, 4);
		for (int i = 0; i < 26; i++)
		{
			if (this.dwValue[i] == 3u && _info.value[i] > 0f)
			{
				if (_name[num])
				{
					_name[num].text = I2.Loc.ScriptLocalization.Get(_TABLE_ABILITY_HELPER.title[i], false, true);
				}
				if (_value[num])
				{
					_value[num].text = _info.ToString(i);
				}
				if (++num >= num2)
				{
					return;
				}
			}
		}
	}
}
