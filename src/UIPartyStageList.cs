/*
 * Lists stages of stage_type whose ids are at or below GetLastStageTableIndex, with one info panel
 * per stage. Panels are kept in a pool across enables, and a new one is made from stage_info_path
 * only when the pool runs short. Extra panels are hidden, and then the table and scroll view are
 * laid out again. Subclasses override the type, the prefab and the last stage.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Party stage list: one info panel per stage of stage_type, up to the last stage open; subclasses change the type and panel.
/// </summary>
public class UIPartyStageList : UIBase
{
	public UITable ui_table;
	public UIScrollView ui_scroll_view;

	List<UINewStageInfo> ui_stage_infos = new List<UINewStageInfo>();

	protected virtual int stage_type { get { return (int)TableConstant.STAGE_TYPE.PARTY; } }
	protected virtual string stage_info_path { get { return "UI/Prefab/Game/UIPartyStageInfo.prefab"; } }

	void Awake()
	{
		m_UIID = UIMng.UIID.PARTY_STAGE_LIST;
	}

	protected virtual int GetLastStageTableIndex()
	{
		List<_TABLE_STAGE> stages = UINewStageList.Stages((uint)stage_type);
		return stages.Count == 0 ? 0 : (int)stages[stages.Count - 1].dwID;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		int last = GetLastStageTableIndex();
		// Stages come in id order, so this keeps a prefix of the list; with no stages the last id
		// is 0 and the list is empty.
		List<_TABLE_STAGE> stages = UINewStageList.Stages((uint)stage_type).FindAll(x => x.dwID <= (uint)last);
		for (int i = 0; i < stages.Count; ++i)
		{
			if (i >= ui_stage_infos.Count)
			{
				UINewStageInfo info = Util.InstantiateComponent<UINewStageInfo>(stage_info_path);
				// If the prefab cannot be made, no more panels are added on this enable.
				if (info == null)
					break;
				if (ui_table)
					NGUITools.SetChild(ui_table.gameObject, info.gameObject);
				ui_stage_infos.Add(info);
			}
			ui_stage_infos[i].gameObject.SetActive(true);
			ui_stage_infos[i].Set((int)stages[i].dwID, false);
		}
		// Extra pooled panels are hidden, not destroyed; with 5 panels and 3 stages, panels 3 and
		// 4 are hidden.
		for (int i = stages.Count; i < ui_stage_infos.Count; ++i)
			ui_stage_infos[i].gameObject.SetActive(false);
		if (ui_table)
			ui_table.repositionNow = true;
		if (ui_scroll_view)
			ui_scroll_view.ResetPosition();
	}
}
