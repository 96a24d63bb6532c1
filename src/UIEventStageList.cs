using UnityEngine;

// Lists the event stages, one stage panel each, with their remaining entries.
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
		for (int i = 0; i < ui_stage_infos.Length; ++i)
		{
			if (ui_stage_infos[i] == null)
				continue;
			int stage = UINewStageList.GetStageTableIndex((int)TableConstant.STAGE_TYPE.EVENT - 1, -1, -1, i);
			ui_stage_infos[i].gameObject.SetActive(stage != 0);
			if (stage != 0)
				ui_stage_infos[i].Set(stage, false);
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
