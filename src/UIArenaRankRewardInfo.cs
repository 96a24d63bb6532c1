/*
 * Shows one rank reward entry: the grade it needs, the item icon, name and count, and a title
 * built from that grade.
 */
using UnityEngine;
using I2.Loc;

public class UIArenaRankRewardInfo : UIBase {

	public UIArenaRankGrade ui_arena_rank_grade;
	public UIIcon icon_item;
	public UILabel txt_title;
	public UILabel txt_item_name;
	public UILabel txt_item_count;

	/// <summary>
	/// Both lookups may miss; the item paths and the title allow for null.
	/// </summary>
	public void Set(_TABLE_ARENA_RANK_REWARD.INFO tb_rank_reward_info) {
        _TABLE_ITEM tb_item = TableManager.Inst.m_TABLE_ITEM.Find(tb_rank_reward_info.dwItem_index);
        _TABLE_ARENA_MATCH tb_arena_match = TableManager.Inst.m_TABLE_ARENA_MATCH.Find(tb_rank_reward_info.dwMatch_index);

		if ( ui_arena_rank_grade ) {
			ui_arena_rank_grade.Set (tb_arena_match);
		}
		if ( icon_item) {
			icon_item.SetTexture (tb_item);
		}
		if ( txt_title ) {
			if( tb_arena_match == null ){
				txt_title.text = string.Empty;
			}else if( tb_arena_match.dwRank_Min > 0 && tb_arena_match.dwRank_Max > 0 ){
				txt_title.text = StringMng.GetRankString((int)tb_arena_match.dwRank_Min,(int)tb_arena_match.dwRank_Max);
			}else{
				txt_title.text = StringMng.GetPointGreaterString(tb_arena_match.dwGrade_Point_Min);
			}
		}
		if ( txt_item_name ) {
			txt_item_name.text = tb_item == null ? string.Empty : ScriptLocalization.Get (tb_item.szItemName);
		}
		if ( txt_item_count ) {
			txt_item_count.text = StringMng.GetCountString (tb_rank_reward_info.dwItem_count);
		}
	}
}
