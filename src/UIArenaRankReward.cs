/*
 * Fills the rank reward popup from one reward table row, one info widget per row entry, and shows
 * the popup even when the row is missing, leaving the old content.
 */
using UnityEngine;
using I2.Loc;

public class UIArenaRankReward : UIBase {
	public UILabel txt_title;
	public UIArenaRankRewardInfo[] ui_arena_rank_reward_infos;

	public void Set(int rank_reward_table_index) {
		_TABLE_ARENA_RANK_REWARD tb_arena_rank_reward = TableManager.Inst.m_TABLE_ARENA_RANK_REWARD.Find (rank_reward_table_index);
		if( tb_arena_rank_reward != null ){
			if ( txt_title ) {
				txt_title.text = ScriptLocalization.Get (tb_arena_rank_reward.szTitle);
			}

			int info_count = tb_arena_rank_reward.infos.Length;
			for( int i = 0; i < info_count; i++ ){
				if( ui_arena_rank_reward_infos[i] ){
					ui_arena_rank_reward_infos[i].Set( tb_arena_rank_reward.infos[i]);
				}
			}
		}

		gameObject.SetActive (true);
	}
}
