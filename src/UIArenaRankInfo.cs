/*
 * Fills one row of the arena ranking list from a server arena record: face, grade, rank, name,
 * points and record, plus a visit button for other players.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

public class UIArenaRankInfo : MonoBehaviour {
	public UIUserFace ui_user_fase;
	public UIArenaRankGrade ui_arena_rank_grade;
	public UIRank ui_rank;

	public UILabel txt_name;
	public UILabel txt_arena_point;
	public UILabel txt_rate_record;

	public UIButton btn_visit;

	string nick_name;
	uint player_id;

	public void Set(JsonStruct._arena arena, uint  ranking) {
		if (arena == null) {
			return;
		}

		player_id = arena.playerid;
		nick_name = arena.nickname;

		// The three record entries are summed for the total, and entry 0 is used as wins.
		int total = arena.raterecord [0] + arena.raterecord [1] + arena.raterecord [2];
		int win = arena.raterecord [0];
		int arena_point = (int)arena.arenapoint;

		if (ui_user_fase) {
			ui_user_fase.Set (player_id, arena.avatarid);
		}
		if (ui_arena_rank_grade) {
			ui_arena_rank_grade.Set ((int)ranking, arena_point);
		}
		if (ui_rank) {
			ui_rank.Set (ranking);
		}
		if (txt_name) {
			txt_name.text = arena.nickname;
		}
		if (txt_arena_point) {
			txt_arena_point.text = StringMng.GetPointString (arena_point);
		}
		if (txt_rate_record) {
			txt_rate_record.text = StringMng.GetRecordString (total, win);
		}

		if (btn_visit) {
			// Visit is hidden on the player's own row.
			btn_visit.gameObject.SetActive (player_id != (uint)SingletonBase<GameDataMng>.Inst.cur_player_id);
		}
	}
		
	public void OnClickVisit() {
		SingletonBase<UIMng>.Inst.OtherUserLobby (ScriptLocalization.Get ("Visit"), nick_name, player_id);
	}

	/// <summary>
	/// Called with a list whose second item is the row index into UIArenaRank's data. In the friend
	/// ranking the rank comes from sub_ranks at that index; otherwise the record's own ranking is
	/// used.
	/// </summary>
	public void UpdateReuseItem(object arg){
		List<object> items = (System.Collections.Generic.List<object>)arg;
		int index = (int)items [1];
        UIArenaRank ui_arena_rank = SingletonBase<UIMng>.Inst.GetUI<UIArenaRank>(UIMng.UIID.ARENA_RANK);
        if ( ui_arena_rank && ui_arena_rank.arenas != null  ){
            if (ui_arena_rank.is_friend_rank)
            {
                Set(ui_arena_rank.arenas[index], ui_arena_rank.sub_ranks[index]);
            }
            else
            {
                Set(ui_arena_rank.arenas[index], ui_arena_rank.arenas[index].ranking);
            }
		}
	}
}
