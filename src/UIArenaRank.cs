/*
 * Fetches the ranking of the current multiplayer arena stage, for everyone or only for friends as
 * the toggle says, and gives the row count to a reusing table. Each reply ends in Set, which
 * copies the list; for friends the list is re-sorted and sub_ranks gets ranks 1 to n.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Arena ranking: the whole server or only friends; rows (UIArenaRankInfo) read arenas and sub_ranks by index.
/// </summary>
public class UIArenaRank : UIBase
{
	const int TYPE_ALL = 0;
	const int TYPE_FRIEND = 1;

	public UIReuseTable ui_table;
	public UIToggle toggle_friend;

	[HideInInspector] public List<JsonStruct._arena> arenas;
	[HideInInspector] public List<uint> sub_ranks = new List<uint>();
	[HideInInspector] public bool is_friend_rank;

	void Awake()
	{
		m_UIID = UIMng.UIID.ARENA_RANK;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		Request(toggle_friend && toggle_friend.value);
	}

	public void OnChangeToggle()
	{
		if (toggle_friend)
			Request(toggle_friend.value);
	}

	void Request(bool friend)
	{
		GameDataMng data = SingletonBase<GameDataMng>.Inst;
		int stage = (int)(uint)data.multi_play_stage_table_index;
		StartCoroutine(data.GetArenaRankInfo(stage, friend ? TYPE_FRIEND : TYPE_ALL, (int)data.cur_player_id, (JsonStruct._arenas result) =>
		{
			// Unity's overloaded equality makes this true once the screen is destroyed, so a late
			// reply is dropped.
			if (this == null)
				return;
			Set(result == null ? null : result.arenas, friend);
		}));
	}

	void Set(List<JsonStruct._arena> list, bool friend)
	{
		is_friend_rank = friend;
		// A null reply gives an empty list, so the table shows zero rows instead of failing.
		arenas = list == null ? new List<JsonStruct._arena>() : new List<JsonStruct._arena>(list);
		sub_ranks.Clear();
		if (friend)
		{
			// Friends are ranked among themselves by arena point.
			arenas.Sort((a, b) => b.arenapoint.CompareTo(a.arenapoint));
			for (int i = 0; i < arenas.Count; ++i)
				sub_ranks.Add((uint)(i + 1));
		}
		if (ui_table)
		{
			ui_table.valuecount = arenas.Count;
			ui_table.ResetPosition();
		}
	}
}
