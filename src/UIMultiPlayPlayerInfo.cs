/*
 * Shows one party slot of a multiplayer room and handles its buttons. Set maps the server ready
 * code to a STATE, and SetState turns that into one active object from activer_state. Set then
 * fills the face, level, name, clear count and markers from the current multiplay stage row and
 * shared game data. The player ID kept by Set is what the kick-out button sends. The invite button
 * asks the server for stage info and passes OpenInvite as the callback that opens the invite
 * window.
 */
using UnityEngine;

using JalbeRix.Struct;

public class UIMultiPlayPlayerInfo : MonoBehaviour
{
    public enum STATE
    {
        WAIT    = 0,      // 대기
        INVITE  = 1,    // 초대
        OPEN    = 2,      // 열기
        CLOSE   = 3,     // 잠금
    }

    public UIUserFace user_face;                // 유저 Face
    public UILabel    txt_level;                // 레벨
    public UILabel    txt_name;                 // 이름
    public UILabel    txt_clear_count;          // 클리어 횟수

    public UISprite img_ready;                  // 준비 이미지
    public UISprite img_opponent;               // 상대방 이미지
    public UISprite img_challenger;             // 도전자 이미지

    public UIButton  btn_leader;                // 파티장 버튼
    public UIButton  btn_kick_out;              // 강퇴하기 버튼
    public UIButton btn_wait;                   // 대기 버튼

    public UIActiver[] activer_state;

    /// <summary>
    /// ID of the player shown in this slot. Only Set writes it, and only once the player and the
    /// stage row are both valid; OnClickKickOut reads it.
    /// </summary>
    uint dwPlayerID;
    public  STATE  state = STATE.CLOSE;


	//============================================================>

    public void SetState(STATE _state)
    {
        state = _state;

        // The enum value is used as an index into activer_state, so the array order must follow
        // WAIT, INVITE, OPEN, CLOSE. Here the new state's object is switched on and the others
        // are switched off.
        if  (activer_state == null || activer_state.Length <= (int)state)
            return;

        for (int i = 0; i < activer_state.Length; ++i) {
            if (i != (int)state && activer_state[i] != null)
                activer_state[i].gameObject.SetActive(false);
        }

        if  (activer_state[(int)state] == null)
            return;

        activer_state[(int)state].gameObject.SetActive(true);
    }

    public void Set(_MULTIPLAY_PLAYER multi_player, bool is_first)
    {
        // READY_START has no state of its own and shows the same object as READY_WAIT. A ready
        // code outside these five leaves the current state unchanged.
        switch ((JalbeRix.Enum.eREADY)multi_player.nReady) {
            case JalbeRix.Enum.eREADY.READY_CLOSE: this.SetState(STATE.CLOSE); break;
            case JalbeRix.Enum.eREADY.READY_OPEN:  this.SetState(STATE.OPEN); break;
            case JalbeRix.Enum.eREADY.READY_INVITE:this.SetState(STATE.INVITE); break;
            case JalbeRix.Enum.eREADY.READY_WAIT:  this.SetState(STATE.WAIT); break;
            case JalbeRix.Enum.eREADY.READY_START: this.SetState(STATE.WAIT); break;
        }

        // An empty slot (player ID 0) stops here. Only its state object changes; the text,
        // markers, buttons and the slot's own active flag keep their earlier values.
        if (multi_player == null || multi_player.dwPlayerID <= 0)
            return;

        _TABLE_STAGE stage_table = TableManager.Inst.m_TABLE_STAGE.Find((int)SingletonBase<GameDataMng>.Inst.multi_play_stage_table_index); 
        if (stage_table == null) {
            return;
        }

        bool is_mine     = (multi_player.dwPlayerID == SingletonBase<GameDataMng>.Inst.my_player_id);
        // In a 3-vs-3 PvP stage the level and name of every other player are replaced by the
        // localized Unknown and Anonymous texts. The local player's own level and name are always
        // shown.
        bool is_pvp_3vs3 = stage_table.is_pvp_3_3;
        // In practice stages the first slot gets the challenger marker and every other slot gets
        // the opponent marker. Outside practice both markers stay hidden. The ready image shows
        // only when nReady equals 4.
        bool is_practice = stage_table.is_practice;
        // Party and days stages show the clear count as a loop count; all other stages show it as
        // points.
        bool is_loop     = stage_table.is_party_stage || stage_table.is_days_stage;
        // This flag describes the local player, not the one in this slot. Its only use is to
        // enable the leader and kick-out buttons below.
        bool is_leader   = SingletonBase<GameDataMng>.Inst.multi_play_data.IsRoomMaster(true);

		this.dwPlayerID  = multi_player.dwPlayerID;

        // UserFace
        if (user_face)
            user_face.Set(multi_player.dwPlayerID, (uint)multi_player.nAvatarID);

        // 레벨
        if (txt_level)
            txt_level.text = is_mine || !is_pvp_3vs3 ? StringMng.GetLevelString(multi_player.nLevel) : I2.Loc.ScriptLocalization.Get("Unknown");

        // 이름
        if (txt_name && multi_player != null)
            txt_name.text = is_mine || !is_pvp_3vs3 ? StringMng.ByteToString(multi_player.szNickName) : I2.Loc.ScriptLocalization.Get("Anonymous");

        // 클리어 갯수
        if (txt_clear_count)
            txt_clear_count.text = !is_loop ? StringMng.GetPointString(multi_player.nClearCount) : StringMng.GetLoopCountString(multi_player.nClearCount);

        // 준비
        if (img_ready)
            img_ready.gameObject.SetActive(multi_player.nReady == 4);

        // 상대방
        if (img_opponent)
            img_opponent.gameObject.SetActive(is_first ? false : is_practice);

        // 도전자
        if (img_challenger) 
            img_challenger.gameObject.SetActive(!is_first ? false : is_practice);

        // 파티장 버튼
        if (btn_leader) {       
            // The leader button appears only on the first slot and only outside practice stages.
            // Everyone can see it, but only the room master can click it.
            btn_leader.gameObject.SetActive(is_first &&  !is_practice);
            btn_leader.isEnabled            = is_leader;
        }

        // 강퇴하기 버튼
        if (btn_kick_out) {     
            // Kick-out appears on every slot except the first, but not in 3-vs-3 PvP or practice
            // stages. Again, only the room master can press it.
            btn_kick_out.gameObject.SetActive(!is_first && !is_pvp_3vs3 && !is_practice);
			btn_kick_out.isEnabled			= is_leader;
        }

        // 대기 명령 버튼
        if (btn_wait) {
            btn_wait.gameObject.SetActive(false);
        }

        // Turned on last, after every widget already holds the new player's data.
        this.gameObject.SetActive(true);
    }


	//============================================================>
    // 초대 버튼
    public void OnClickInvite()
    {
        // The recommended stage starts as the first entry from UINewStageList. It is replaced by
        // the current multiplay stage's dwReserve whenever that is nonzero.
        int recommend_stage_table_index = UINewStageList.GetFirstStageTableIndex();

        _TABLE_STAGE current_stage = TableManager.Inst.m_TABLE_STAGE.Find((int)SingletonBase<GameDataMng>.Inst.multi_play_stage_table_index);
        if  (current_stage.dwReserve != 0)
            recommend_stage_table_index = (int)current_stage.dwReserve;

        // PvP stages send 4 as the last request argument and every other stage sends 5. Both
        // requests pass OpenInvite as the callback.
        if (_TABLE_STAGE.IsPvPStage((uint)SingletonBase<GameDataMng>.Inst.multi_play_stage_table_index))
            SingletonBase<JsProtocol>.Inst.RequestSimpleStageInfo(OpenInvite, recommend_stage_table_index, 4);
        else 
            SingletonBase<JsProtocol>.Inst.RequestSimpleStageInfo(OpenInvite, recommend_stage_table_index, 5);
    }
    public void OpenInvite()
    {
        // 관련 UI를 Open하고
        UIMultiPlayInvite ui_multi_play_invite = SingletonBase<UIMng>.Inst.OpenUI<UIMultiPlayInvite>(UIMng.UIID.MULTI_PLAY_INVITE, true, true);
        if (ui_multi_play_invite) {
            // This reads stage_table_index rather than the multiplay index used by OnClickInvite,
            // and hands that row's dwReserve to the invite window. If the row is missing, the
            // window stays open without that info.
            _TABLE_STAGE table_stage = TableManager.Inst.m_TABLE_STAGE.Find((int)SingletonBase<GameDataMng>.Inst.stage_table_index);
            if (table_stage != null) {
                ui_multi_play_invite.SetUIMultiPlayInviteInfo(table_stage.dwReserve);
            }
        }
    }

    // 강퇴 버튼
    public void OnClickKickOut()
    {
        // Sends the ID last stored by Set; before any valid Set it is still 0.
        SingletonBase<SocketMng>.Inst.PacketManager.Send_Multi_Play_KickOut(this.dwPlayerID);
    }
}
