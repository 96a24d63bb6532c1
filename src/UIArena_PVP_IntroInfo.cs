/*
 * Fills one PvP intro slot from a multi-play player entry and the matching player data, and
 * activates the slot only when that player is known.
 */
using UnityEngine;

public class UIArena_PVP_IntroInfo : MonoBehaviour {

	public UIUserFace ui_user_face;
	public UILabel txt_arena_point;
	public UILabel txt_level;
	public UILabel txt_name;

	public void Set(GameDataStruct.MULTI_PLAY_PLAYER_DATA player_info) {
		if (!SingletonBase<GameDataMng>.Inst.players.ContainsKey ((uint)player_info.player_id)) {
			return ;
		}

		GameDataStruct._PLAYER_DATA player_data = SingletonBase<GameDataMng>.Inst.players [(uint)player_info.player_id];
		if (player_data == null) {
			return ;
		}

		if ( ui_user_face ) {
			ui_user_face.Set ((uint)player_info.player_id, (uint)player_info.avatar_id);
		}
		if (txt_arena_point) {
			// The point label shows the entry's claer_count.
			txt_arena_point.text = player_info.claer_count.ToString ();
		}
		if (txt_level) {
			txt_level.text = StringMng.GetLevelString(player_data.cur_avatar.nLevel);
		}
		if (txt_name) {
			txt_name.text = player_data.NickName;
		}

		gameObject.SetActive (true);
	}
}
