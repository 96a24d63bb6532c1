using UnityEngine;

/// <summary>
/// Popup for one event or field PvP stage, opened by an event item or an NPC.
/// </summary>
public class UIEventStage : UIBase
{
	public UINewStageInfo ui_stage_info;

	void Awake()
	{
		m_UIID = UIMng.UIID.EVENT_STAGE;
	}

	public void Set(int stage_table_index)
	{
		SingletonBase<GameDataMng>.Inst.stage_table_index = (uint)stage_table_index;
		if (ui_stage_info)
			ui_stage_info.Set(stage_table_index, true);
	}
}
