/*
 * Shows progress toward the arena quest picked by a toggle tab for the current multi-play stage:
 * reward item, comment, a count text and a progress bar. It refreshes on enable and on every
 * toggle change. The static helpers find the quest row, read the player's progress for its type
 * and tell whether it is claimable, and UIArenaRankDetail uses them before joining a match.
 */
using UnityEngine;

public class UIArenaReward : MonoBehaviour {
	public UIToggleTab toggle_tab;

	public UIIcon icon_item;
	public UILabel txt_item_count;

	public UILabelLocalization txt_comment;
	public UILabelLocalization txt_count;
	public UIProgressBar prg_count;

	void OnEnable () {
		Set ();
	}

	public void OnToggleChange() {
		Set ();
	}

	public void Set() {
		if (toggle_tab == null) {
			return;
		}

		int index = toggle_tab.GetUIToggleChecked (false);
		if (index < 0) {
			return;
		}

		// The checked toggle index is 0-based and quest types start at 1, so the first tab maps to
		// type 1.
		Set ((int)SingletonBase<GameDataMng>.Inst.multi_play_stage_table_index, index + 1);
	}
	void Set(int arena_stage_table_index, int type_index) {
		_TABLE_ARENA_QUEST tb_arena_quest = GetArenaQuestTable (arena_stage_table_index, type_index);
		if ( tb_arena_quest == null ) {
			return;
		}

		int cur_count = 0;
		int max_count = 0;
		GetQuestCount (tb_arena_quest, type_index, out cur_count, out max_count);
		// Progress is clamped into 0 to 1: 7 of 10 fills 0.7, and 12 of 10 fills 1.
		float fill_amount = Mathf.Clamp01 ((float)cur_count / (float)max_count);

		UILabelLocalization.TEXT count_text = new UILabelLocalization.TEXT ();
		count_text.Set ("{0} : {1} / {2}",false);
		count_text.CreateParam (3);
		count_text.param [0].Set (tb_arena_quest.szCondition);
		count_text.param [1].Set (cur_count.ToString (), false);
		count_text.param [2].Set (max_count.ToString (), false);

		if ( icon_item ) {
			icon_item.SetTextureFromItemIndex (tb_arena_quest.dwItem_index);
		}
		if ( txt_item_count ) {
			txt_item_count.text = tb_arena_quest.dwItem_Count.ToString ();
		}
		if ( txt_comment ) {
			txt_comment.Set (tb_arena_quest.szQuestComment);
		}
		if ( txt_count ) {
			txt_count.Set (count_text);
		}
		if ( prg_count ) {
			prg_count.value = fill_amount;
		}
	}

	public void OnClickReward() {
		int index = toggle_tab.GetUIToggleChecked (false);
		if (index < 0) {
			return;
		}
	}

	#region static
	public static _TABLE_ARENA_QUEST GetArenaQuestTable(int arena_stage_table_index, int type_index) {
		// Quest rows are keyed by stage index times ten plus type, so stage 5 with type 2 looks up
		// row 52.
		int table_index = arena_stage_table_index * 10 + type_index;
		return TableManager.Inst.m_TABLE_ARENA_QUEST.Find (table_index);
	}

	public static void GetQuestCount(_TABLE_ARENA_QUEST tb_arena_quest, int type_index, out int cur_count, out int max_count) {
		if ( tb_arena_quest == null ) {
			cur_count = 0;
			max_count = 0;
			return ;
		}

		JalbeRix.Struct._ARENA_DATA arena_data = SingletonBase<GameDataMng>.Inst.cur_player.cur_arena_data;

		cur_count = 0;
		max_count = (int)tb_arena_quest.dwClear_Count;
		// Type 1 reads reward arena points, 2 the reward join count and 3 the reward victories
		// count; any other type leaves the current count at 0.
		switch (type_index)
		{
            case 1:
                cur_count = arena_data.nRewardArenaPoint;
				break;
			case 2:
				cur_count = arena_data.nRewardJoinCount;
				break;
			case 3:
				cur_count = arena_data.nRewardVictoriesCount;
				break;
		}
	}

	public static bool IsQuestRewardPossible(int arena_stage_table_index, int type_index) {
		_TABLE_ARENA_QUEST tb_arena_quest = UIArenaReward.GetArenaQuestTable (arena_stage_table_index, type_index);
		if ( tb_arena_quest == null ) {
			return false;
		}

		int cur_count = 0;
		int max_count = 0;
		UIArenaReward.GetQuestCount (tb_arena_quest, type_index, out cur_count, out max_count);
		// Needs the current count to reach the clear count; an exact match counts as claimable.
		return cur_count >= max_count;
	}
	#endregion
}
