using UnityEngine;

/// <summary>
/// Older stage list: shortly after opening it selects the player's current stage in its info panel, unless a choice stops it.
/// </summary>
public class UIStageList : MonoBehaviour
{
	const float AUTO_SELECT_DELAY = 0.5f;

	public UIStageInfo ui_stage_info;

	void OnEnable()
	{
		Invoke("AutoSelect", AUTO_SELECT_DELAY);
	}

	void OnDisable()
	{
		StopAutoSelect();
	}

	void AutoSelect()
	{
		int stage = (int)(uint)SingletonBase<GameDataMng>.Inst.stage_table_index;
		_TABLE_STAGE tb_stage = TableManager.Inst.m_TABLE_STAGE.Find(stage);
		if (tb_stage == null)
			tb_stage = TableManager.Inst.m_TABLE_STAGE.Find(UINewStageList.GetFirstStageTableIndex());
		if (ui_stage_info && tb_stage != null)
			ui_stage_info.SetData(tb_stage);
	}

	public void StopAutoSelect()
	{
		CancelInvoke("AutoSelect");
	}
}
