/*
 * Fills the PvP intro with both sides' players. Every slot is hidden first. Then, when the player
 * sync manager is present and enabled, each multi-play player goes to the next free slot of our
 * side or the other side.
 */
using UnityEngine;

public class UIArena_PVP_Intro : UIBase {

	public UIArena_PVP_IntroInfo[] our_party_infos;
	public UIArena_PVP_IntroInfo[] other_party_infos;

	public void Awake() {
		m_UIID = UIMng.UIID.ARENA_PVP_INTRO;
	}

	protected override void Start() {
		int index_max = our_party_infos.Length;
		for (int i = 0; i < index_max; i++) {
			if (our_party_infos [i]) {
				our_party_infos [i].gameObject.SetActive (false);
			}
		}

		index_max = other_party_infos.Length;
		for (int i = 0; i < index_max; i++) {
			if (other_party_infos [i]) {
				other_party_infos [i].gameObject.SetActive (false);
			}
		}

		int party_id = (int)SingletonBase<GameDataMng>.Inst.cur_party_id;
		if (SingletonBase<PlayerSyncMng>.Inst && SingletonBase<PlayerSyncMng>.Inst.enabled ){
			int our_count = 0;
			int other_count = 0;
			foreach(GameDataStruct.MULTI_PLAY_PLAYER_DATA player_info in SingletonBase<GameDataMng>.Inst.multi_play_data.player_datas.Values ){
                // A player counts as our side when their party id equals the current party id.
                bool is_our_party = party_id == player_info.party_id;
				if( is_our_party ){
					our_party_infos[our_count++].Set(player_info);
				}else{
					other_party_infos[other_count++].Set(player_info);
				}
			}
		}
	}
}
