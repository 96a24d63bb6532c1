/*
 * Fills the fixed rank entries from a ranking list: entry i shows stages[i], the remaining entries
 * hide, and the empty marker shows when the list is null or empty.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Popup with a stage's clear-time ranking.
/// </summary>
public class UIStageRank : UIBase
{
	public UIStageRankInfo[] ui_rank_infos;
	public GameObject obj_empty;

	void Awake()
	{
		m_UIID = UIMng.UIID.STAGE_RANK;
	}

	public void Set(List<JsonStruct.StageData> stages)
	{
		int count = stages == null ? 0 : stages.Count;
		if (obj_empty)
			obj_empty.SetActive(count == 0);
		if (ui_rank_infos == null)
			return;
		for (int i = 0; i < ui_rank_infos.Length; ++i)
		{
			if (ui_rank_infos[i] == null)
				continue;
			// A list longer than the entry array is cut at the array's length.
			ui_rank_infos[i].gameObject.SetActive(i < count);
			if (i < count)
				ui_rank_infos[i].Set(stages[i]);
		}
	}
}
