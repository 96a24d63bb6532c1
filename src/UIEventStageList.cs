/*
 * On enable, fills its fixed panels with the event-type stages in list order and hides panels
 * beyond the stage count; stages beyond the panel count get no panel. SetEnterCount refreshes the
 * entry count of the panel whose stage id matches.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lists the event stages, one stage panel each, with their remaining entries.
/// </summary>
public class UIEventStageList : UIBase
{
	public UINewStageInfo[] ui_stage_infos;

	void Awake()
	{
		m_UIID = UIMng.UIID.EVENT_STAGE_LIST;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		if (ui_stage_infos == null)
			return;
		List<_TABLE_STAGE> stages = UINewStageList.Stages((uint)TableConstant.STAGE_TYPE.EVENT);
		for (int i = 0; i < ui_stage_infos.Length; ++i)
		{
			if (ui_stage_infos[i] == null)
				continue;
			ui_stage_infos[i].gameObject.SetActive(i < stages.Count);
			if (i < stages.Count)
				ui_stage_infos[i].Set((int)stages[i].dwID, false);
		}
	}

	public void SetEnterCount(int event_stage_id)
	{
		if (ui_stage_infos == null)
			return;
		foreach (UINewStageInfo info in ui_stage_infos)
			if (info && info.stage_table_index == event_stage_id)
				info.SetEnterCount();
	}
}
