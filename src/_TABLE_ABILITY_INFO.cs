/*
 * Stores character abilities as a 26-float vector whose slot positions are fixed by the constants
 * in _TABLE_ABILITY_HELPER. The helper's static arrays give each slot a localization key and lower
 * and upper clamp bounds, and they are filled before first use. _TABLE_ABILITY_INFO does
 * element-wise Add, Sub, Mul, Div and Copy against another vector, and adjusts single slots from
 * random item abilities. It reads slots through Get, which clamps them to the helper bounds. It
 * also formats them, with whole-number slots printed as integers and rate slots printed as a
 * percentage after dividing by 100.
 */
using System;
using UnityEngine;

public static class _TABLE_ABILITY_HELPER
{
	/// <summary>
	/// Slot indices 0 to 25 shared by title, min, max and every value array; they must stay in step
	/// with those arrays and with the Get and ToString switches.
	/// </summary>
	public const int HP = 0;

	public const int Attack = 1;

	public const int Defence = 2;

	public const int CriticalHitRate = 3;

	public const int AttackAccelerateRate = 4;

	public const int CriticalDamageRate = 5;

	public const int CriticalDefence = 6;

	public const int AddDamage = 7;

	public const int DecreaseDamage = 8;

	public const int Penetrate = 9;

	public const int HitRate = 10;

	public const int MissRate = 11;

	public const int HPRecovery = 12;

	public const int HPStealRate = 13;

	public const int ReflectRate = 14;

	public const int MoveAccelerateRate = 15;

	public const int AttackSpeed = 16;

	public const int AttackStiffen = 17;

	public const int FireDamage = 18;

	public const int WaterDamage = 19;

	public const int WindDamage = 20;

	public const int GroundDamage = 21;

	public const int FireDefence = 22;

	public const int WaterDefence = 23;

	public const int WindDefence = 24;

	public const int GroundDefence = 25;

	/// <summary>
	/// One localization key per slot, with index i matching constant i; the UI code passes it to
	/// ScriptLocalization.Get to get the display name.
	/// </summary>
	public static readonly string[] title;

	/// <summary>
	/// Lower bounds used by Get; zero for every slot except the four set below.
	/// </summary>
	public static readonly float[] min;

	public static readonly float[] max;

	static _TABLE_ABILITY_HELPER()
	{
		string[] _tmp0 = new string[26];
		_tmp0[0] = "HP";
		_tmp0[1] = "Attack";
		_tmp0[2] = "Defence";
		_tmp0[3] = "CriticalHitRate";
		_tmp0[4] = "AttackAccelerateRate";
		_tmp0[5] = "CriticalDamageRate";
		_tmp0[6] = "CriticalDefence";
		_tmp0[7] = "AddDamage";
		_tmp0[8] = "DecreaseDamage";
		_tmp0[9] = "Penetrate";
		_tmp0[10] = "HitRate";
		_tmp0[11] = "MissRate";
		_tmp0[12] = "HPRecovery";
		_tmp0[13] = "HPStealRate";
		_tmp0[14] = "ReflectRate";
		_tmp0[15] = "MoveAccelerateRate";
		_tmp0[16] = "AttackSpeed";
		_tmp0[17] = "AttackStiffen";
		_tmp0[18] = "FireDamage";
		_tmp0[19] = "WaterDamage";
		_tmp0[20] = "WindDamage";
		_tmp0[21] = "GroundDamage";
		_tmp0[22] = "FireDefence";
		_tmp0[23] = "WaterDefence";
		_tmp0[24] = "WindDefence";
		_tmp0[25] = "GroundDefence";
		title = _tmp0;
		// A new float array is all zero, so only the nonzero lower bounds need explicit
		// assignment.
		float[] obj = new float[26];
		obj[4] = 0.5f;
		obj[5] = 0.5f;
		obj[15] = 0.01f;
		obj[16] = 0.01f;
		min = obj;
		// Upper bounds used by Get; 3.40282347E+38f is float.MaxValue, so it sets no practical
		// cap. The real caps are 2 for slot 4 and 1 for slots 13 and 14.
		max = new float[]
		{
			3.40282347E+38f,
			3.40282347E+38f,
			3.40282347E+38f,
			3.40282347E+38f,
			2f,
			3.40282347E+38f,
			3.40282347E+38f,
			3.40282347E+38f,
			3.40282347E+38f,
			3.40282347E+38f,
			3.40282347E+38f,
			3.40282347E+38f,
			3.40282347E+38f,
			1f,
			1f,
			3.40282347E+38f,
			3.40282347E+38f,
			3.40282347E+38f,
			3.40282347E+38f,
			3.40282347E+38f,
			3.40282347E+38f,
			3.40282347E+38f,
			3.40282347E+38f,
			3.40282347E+38f,
			3.40282347E+38f,
			3.40282347E+38f
		};
	}
}
[Serializable]
public class _TABLE_ABILITY_INFO
{
	/// <summary>
	/// Zero-filled at construction; every method assumes exactly 26 entries and indexes it
	/// directly.
	/// </summary>
	public float[] value = new float[26];

	public _TABLE_ABILITY_INFO()
	{
	}

	/// <summary>
	/// Fills every slot with one number; for example, new _TABLE_ABILITY_INFO(1f) is a neutral
	/// operand for Mul and Div.
	/// </summary>
	public _TABLE_ABILITY_INFO(float _value)
	{
		this.Init(_value);
	}

	/// <summary>
	/// Arguments are positional in the same order as the helper constants, so swapping two
	/// parameters silently swaps the stats.
	/// </summary>
	public _TABLE_ABILITY_INFO(float _fHP, float _fAttack, float _fDefence, float _fCriticalHitRate, float _fAttackAccelerateRate, float _fCriticalDamageRate, float _fCriticalDefence, float _fAddDamage, float _fDecreaseDamage, float _fPenetrate, float _fHitRate, float _fMissRate, float _fHPRecovery, float _fHPStealRate, float _fReflectRate, float _fMoveAccelerateRate, float _fAttackSpeed, float _AttackStiffen, float _fFireDamage, float _fWaterDamage, float _fWindDamage, float _fGroundDamage, float _fFireDefence, float _fWaterDefence, float _fWindDefence, float _fGroundDefence)
	{
		this.value[0] = _fHP;
		this.value[1] = _fAttack;
		this.value[2] = _fDefence;
		this.value[3] = _fCriticalHitRate;
		this.value[4] = _fAttackAccelerateRate;
		this.value[5] = _fCriticalDamageRate;
		this.value[6] = _fCriticalDefence;
		this.value[7] = _fAddDamage;
		this.value[8] = _fDecreaseDamage;
		this.value[9] = _fPenetrate;
		this.value[10] = _fHitRate;
		this.value[11] = _fMissRate;
		this.value[12] = _fHPRecovery;
		this.value[13] = _fHPStealRate;
		this.value[14] = _fReflectRate;
		this.value[15] = _fMoveAccelerateRate;
		this.value[16] = _fAttackSpeed;
		this.value[17] = _AttackStiffen;
		this.value[18] = _fFireDamage;
		this.value[19] = _fWaterDamage;
		this.value[20] = _fWindDamage;
		this.value[21] = _fGroundDamage;
		this.value[22] = _fFireDefence;
		this.value[23] = _fWaterDefence;
		this.value[24] = _fWindDefence;
		this.value[25] = _fGroundDefence;
	}

	/// <summary>
	/// Adds in place slot by slot and leaves other unchanged; a null other throws
	/// NullReferenceException.
	/// </summary>
	public void Add(_TABLE_ABILITY_INFO other)
	{
		this.value[0] += other.value[0];
		this.value[1] += other.value[1];
		this.value[2] += other.value[2];
		this.value[3] += other.value[3];
		this.value[4] += other.value[4];
		this.value[5] += other.value[5];
		this.value[6] += other.value[6];
		this.value[7] += other.value[7];
		this.value[8] += other.value[8];
		this.value[9] += other.value[9];
		this.value[10] += other.value[10];
		this.value[11] += other.value[11];
		this.value[12] += other.value[12];
		this.value[13] += other.value[13];
		this.value[14] += other.value[14];
		this.value[15] += other.value[15];
		this.value[16] += other.value[16];
		this.value[17] += other.value[17];
		this.value[18] += other.value[18];
		this.value[19] += other.value[19];
		this.value[20] += other.value[20];
		this.value[21] += other.value[21];
		this.value[22] += other.value[22];
		this.value[23] += other.value[23];
		this.value[24] += other.value[24];
		this.value[25] += other.value[25];
	}

	/// <summary>
	/// The exact inverse of Add, so Add followed by Sub of the same vector restores the values up
	/// to float rounding.
	/// </summary>
	public void Sub(_TABLE_ABILITY_INFO other)
	{
		this.value[0] -= other.value[0];
		this.value[1] -= other.value[1];
		this.value[2] -= other.value[2];
		this.value[3] -= other.value[3];
		this.value[4] -= other.value[4];
		this.value[5] -= other.value[5];
		this.value[6] -= other.value[6];
		this.value[7] -= other.value[7];
		this.value[8] -= other.value[8];
		this.value[9] -= other.value[9];
		this.value[10] -= other.value[10];
		this.value[11] -= other.value[11];
		this.value[12] -= other.value[12];
		this.value[13] -= other.value[13];
		this.value[14] -= other.value[14];
		this.value[15] -= other.value[15];
		this.value[16] -= other.value[16];
		this.value[17] -= other.value[17];
		this.value[18] -= other.value[18];
		this.value[19] -= other.value[19];
		this.value[20] -= other.value[20];
		this.value[21] -= other.value[21];
		this.value[22] -= other.value[22];
		this.value[23] -= other.value[23];
		this.value[24] -= other.value[24];
		this.value[25] -= other.value[25];
	}

	/// <summary>
	/// Multiplies in place slot by slot; any slot of other left at 0 zeroes the matching slot here,
	/// so multiplier sets usually start from Init_1.
	/// </summary>
	public void Mul(_TABLE_ABILITY_INFO other)
	{
		this.value[0] *= other.value[0];
		this.value[1] *= other.value[1];
		this.value[2] *= other.value[2];
		this.value[3] *= other.value[3];
		this.value[4] *= other.value[4];
		this.value[5] *= other.value[5];
		this.value[6] *= other.value[6];
		this.value[7] *= other.value[7];
		this.value[8] *= other.value[8];
		this.value[9] *= other.value[9];
		this.value[10] *= other.value[10];
		this.value[11] *= other.value[11];
		this.value[12] *= other.value[12];
		this.value[13] *= other.value[13];
		this.value[14] *= other.value[14];
		this.value[15] *= other.value[15];
		this.value[16] *= other.value[16];
		this.value[17] *= other.value[17];
		this.value[18] *= other.value[18];
		this.value[19] *= other.value[19];
		this.value[20] *= other.value[20];
		this.value[21] *= other.value[21];
		this.value[22] *= other.value[22];
		this.value[23] *= other.value[23];
		this.value[24] *= other.value[24];
		this.value[25] *= other.value[25];
	}

	/// <summary>
	/// Uses float division, so a zero slot in other produces infinity or NaN instead of throwing.
	/// </summary>
	public void Div(_TABLE_ABILITY_INFO other)
	{
		this.value[0] /= other.value[0];
		this.value[1] /= other.value[1];
		this.value[2] /= other.value[2];
		this.value[3] /= other.value[3];
		this.value[4] /= other.value[4];
		this.value[5] /= other.value[5];
		this.value[6] /= other.value[6];
		this.value[7] /= other.value[7];
		this.value[8] /= other.value[8];
		this.value[9] /= other.value[9];
		this.value[10] /= other.value[10];
		this.value[11] /= other.value[11];
		this.value[12] /= other.value[12];
		this.value[13] /= other.value[13];
		this.value[14] /= other.value[14];
		this.value[15] /= other.value[15];
		this.value[16] /= other.value[16];
		this.value[17] /= other.value[17];
		this.value[18] /= other.value[18];
		this.value[19] /= other.value[19];
		this.value[20] /= other.value[20];
		this.value[21] /= other.value[21];
		this.value[22] /= other.value[22];
		this.value[23] /= other.value[23];
		this.value[24] /= other.value[24];
		this.value[25] /= other.value[25];
	}

	/// <summary>
	/// Writes into this instance's own array rather than taking other's, so later changes to either
	/// vector do not affect the other.
	/// </summary>
	public void Copy(_TABLE_ABILITY_INFO other)
	{
		this.value[0] = other.value[0];
		this.value[1] = other.value[1];
		this.value[2] = other.value[2];
		this.value[3] = other.value[3];
		this.value[4] = other.value[4];
		this.value[5] = other.value[5];
		this.value[6] = other.value[6];
		this.value[7] = other.value[7];
		this.value[8] = other.value[8];
		this.value[9] = other.value[9];
		this.value[10] = other.value[10];
		this.value[11] = other.value[11];
		this.value[12] = other.value[12];
		this.value[13] = other.value[13];
		this.value[14] = other.value[14];
		this.value[15] = other.value[15];
		this.value[16] = other.value[16];
		this.value[17] = other.value[17];
		this.value[18] = other.value[18];
		this.value[19] = other.value[19];
		this.value[20] = other.value[20];
		this.value[21] = other.value[21];
		this.value[22] = other.value[22];
		this.value[23] = other.value[23];
		this.value[24] = other.value[24];
		this.value[25] = other.value[25];
	}

	public void Init(float _value)
	{
		for (int i = 0; i < 26; i++)
		{
			this.value[i] = _value;
		}
	}

	public void Init_0()
	{
		this.Init(0f);
	}

	public void Init_1()
	{
		this.Init(1f);
	}

	/// <summary>
	/// dwType is one-based: type 1 adjusts slot 0 and type 26 adjusts slot 25, while type 0 maps to
	/// -1. A null row, or any index that Util.IsOutOfIndex flags, leaves the values unchanged.
	/// </summary>
	public void Add(_TABLE_ITEM_RANDOM_ABILITY tb_item_random_ability)
	{
		if (tb_item_random_ability == null)
		{
			return;
		}
		int num = (int)tb_item_random_ability.dwType - 1;
		if (Util.IsOutOfIndex(this.value.Length, num))
		{
			return;
		}
		this.value[num] += tb_item_random_ability.fValue;
	}

	/// <summary>
	/// Mirrors the random-ability Add with the same one-based type mapping and guards, so removing
	/// an applied row undoes it.
	/// </summary>
	public void Sub(_TABLE_ITEM_RANDOM_ABILITY tb_item_random_ability)
	{
		if (tb_item_random_ability == null)
		{
			return;
		}
		int num = (int)tb_item_random_ability.dwType - 1;
		if (Util.IsOutOfIndex(this.value.Length, num))
		{
			return;
		}
		this.value[num] -= tb_item_random_ability.fValue;
	}

	/// <summary>
	/// Whole-number slots are clamped with Mathf.Clamp, and rate slots go through Util.BasisPoint
	/// with the same bounds. For example, value[16] = 0 returns 0.01 and value[0] = -5 returns 0.
	/// An index outside 0 to 25 matches no case and returns 0 without touching the array.
	/// </summary>
	public float Get(int index)
	{
		float result = 0f;
		switch (index)
		{
		case 0:
		case 1:
		case 2:
		case 7:
		case 8:
		case 9:
		case 12:
		case 16:
		case 17:
		case 18:
		case 19:
		case 20:
		case 21:
		case 22:
		case 23:
		case 24:
		case 25:
			result = Mathf.Clamp(this.value[index], _TABLE_ABILITY_HELPER.min[index], _TABLE_ABILITY_HELPER.max[index]);
			break;
		case 3:
		case 4:
		case 5:
		case 6:
		case 10:
		case 11:
		case 13:
		case 14:
		case 15:
			result = Util.BasisPoint(this.value[index], _TABLE_ABILITY_HELPER.min[index], _TABLE_ABILITY_HELPER.max[index]);
			break;
		}
		return result;
	}

	/// <summary>
	/// Lists only the slots whose UI flag is above zero and whose raw value is positive, each as
	/// "name value" followed by token, then trims trailing trim_end characters. For example, with
	/// token "," and trim_end ',', the result is "Name1 100,Name2 20". A null UI table falls back
	/// to the object's default ToString.
	/// </summary>
	public string ToString(_TABLE_ABILITY_UI tb_ability_ui, string token, char trim_end)
	{
		if (tb_ability_ui == null)
		{
			return this.ToString();
		}
		// Stays empty when no slot qualifies, so the caller gets an empty string.
		string text = string.Empty;
		for (int i = 0; i < 26; i++)
		{
			if (tb_ability_ui.dwValue[i] > 0u && this.value[i] > 0f)
			{
				text += StringMng.Format("{0} {1}{2}", new object[]
				{
					I2.Loc.ScriptLocalization.Get(_TABLE_ABILITY_HELPER.title[i], false, true),
					this.ToString(i),
					token
				});
			}
		}
		return text.TrimEnd(new char[]
		{
			trim_end
		});
	}

	/// <summary>
	/// Formats the raw stored value, not the clamped result of Get, so out-of-range values are
	/// printed as stored.
	/// </summary>
	public string ToString(int index)
	{
		return _TABLE_ABILITY_INFO.ToString(index, this.value[index]);
	}

	/// <summary>
	/// Uses the same slot split as Get; an index outside 0 to 25 yields an empty string.
	/// </summary>
	public static string ToString(int index, float value)
	{
		string result = string.Empty;
		switch (index)
		{
		case 0:
		case 1:
		case 2:
		case 7:
		case 8:
		case 9:
		case 12:
		case 16:
		case 17:
		case 18:
		case 19:
		case 20:
		case 21:
		case 22:
		case 23:
		case 24:
		case 25:
			result = _TABLE_ABILITY_INFO.ToStringValue(value);
			break;
		case 3:
		case 4:
		case 5:
		case 6:
		case 10:
		case 11:
		case 13:
		case 14:
		case 15:
			result = _TABLE_ABILITY_INFO.ToStringPercent(value);
			break;
		}
		return result;
	}

	/// <summary>
	/// F0 rounds to a whole number, for example 12.6 becomes "13".
	/// </summary>
	public static string ToStringValue(float value)
	{
		return value.ToString("F0");
	}

	/// <summary>
	/// Rate slots are stored at 100 times their displayed percentage; for example, 1250 becomes
	/// "12.5%".
	/// </summary>
	public static string ToStringPercent(float value)
	{
		return StringMng.Format("{0:F1}%", new object[]
		{
			value / 100f
		});
	}
}
