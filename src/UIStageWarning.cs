/*
 * Set looks up a warning row by index, fills up to three lines with the row's localized format and
 * creature name, and schedules the close after SHOW_TIME.
 */
using UnityEngine;

/// <summary>
/// Boss warning banner: up to three lines from the stage warning table, each with its creature's icon; closes by itself.
/// </summary>
public class UIStageWarning : UIBase
{
	const float SHOW_TIME = 3f;

	public UILabel[] txt_warnings;
	public UIIcon[] icon_creatures;

	void Awake()
	{
		m_UIID = UIMng.UIID.STAGE_WARNING;
	}

	public void Set(int index)
	{
		_TABLE_STAGE_WARNING tb = TableManager.Inst.m_TABLE_STAGE_WARNING.Find(index);
		for (int i = 0; i < 3; ++i)
		{
			// A missing row or a shorter info array gives null, which hides that line.
			_TABLE_STAGE_WARNING.INFO info = tb != null && i < tb.info.Length ? tb.info[i] : null;
			bool show = info != null && !string.IsNullOrEmpty(info.szFormat);
			if (txt_warnings != null && i < txt_warnings.Length && txt_warnings[i])
			{
				txt_warnings[i].gameObject.SetActive(show);
				if (show)
					txt_warnings[i].text = StringMng.Format(I2.Loc.ScriptLocalization.Get(info.szFormat), I2.Loc.ScriptLocalization.Get(_TABLE_CREATURE.GetName(info.dwCreature_index)));
			}
			if (icon_creatures != null && i < icon_creatures.Length && icon_creatures[i])
			{
				// A line whose creature index is 0 keeps its text but hides its icon.
				icon_creatures[i].gameObject.SetActive(show && info.dwCreature_index != 0);
				if (show && info.dwCreature_index != 0)
					icon_creatures[i].SetTextureFromCreatureIndex(info.dwCreature_index);
			}
		}
		// Calling Set again restarts the countdown.
		CancelInvoke("OnClickClose");
		Invoke("OnClickClose", SHOW_TIME);
	}
}
