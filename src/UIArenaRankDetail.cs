/*
 * Shows the player's arena standing for one stage and starts matchmaking from it. Enabling the
 * panel calls Set with the game data's multi-play stage index. Set checks the arena data and the
 * stage row, then fills the labels, grade, buttons and ticket display. A once-per-second repeat
 * keeps the ticket countdown current until the panel is disabled. Start either joins at once or
 * first raises a confirm box when an arena quest reward is claimable, and Join sends the match
 * request.
 */
using UnityEngine;
using I2.Loc;

public class UIArenaRankDetail : UIBase {

	public UIArenaRankGrade ui_arena_rank_grade;

	public UILabelLocalization txt_title;
	public UILabelLocalization txt_arena_point;
	public UILabelLocalization txt_rank;
	public UILabelLocalization txt_rate_record;
	public UILabelLocalization txt_win;
	public UILabelLocalization txt_lose;
	public UILabelLocalization txt_join_count;
	public UILabelLocalization txt_victories_count;

    
    public UILabel txt_ticket;
    public UILabel txt_ticket_time;

    public UIButton btn_start;
    public UIButton btn_siege_skill;

	public UIArenaReward ui_arena_reward;

	/// <summary>
	/// Set writes this before its early returns, so the reward, inventory and join handlers use the
	/// last index passed even when the labels were not refreshed.
	/// </summary>
	[System.NonSerialized]public int stage_table_index;
    System.DateTime TicketNextTime;

    void Awake() {
		m_UIID = UIMng.UIID.ARENA_RANK_DETAIL;
	}
	protected override void OnEnable() {
		base.OnEnable ();

		Set((int)SingletonBase<GameDataMng>.Inst.multi_play_stage_table_index);

        // Runs at once and then every second; OnDisable cancels it, so the countdown only ticks
        // while the panel is shown.
        InvokeRepeating("ReSetTicket", 0, 1);

        // In automatic play, if the lobby's next state is either arena mode, start is pressed by
        // itself after 0.1 seconds.
        if( UIDebug.is_auto_play_test || UIAutoPlayCancel.IsActive() ){
            UILobbyTop ui_lobby_top = SingletonBase<UIMng>.Get.GetUI<UILobbyTop>( UIMng.UIID.LOBBY_TOP );
            if( ui_lobby_top ){
			    if( ui_lobby_top.IsLobbyStateNext( UILobbyTop.LOBBY_STATE.ARENA_PVP ) || 
				    ui_lobby_top.IsLobbyStateNext( UILobbyTop.LOBBY_STATE.ARENA_TVT ) ){
                    Invoke( "OnClickStart", 0.1f );
                }
            }
        }
		// The screen is logged under a name picked by which of the two stage-type checks passes;
		// other stage types log nothing.
		if ( _TABLE_STAGE.IsPvP_1_1((uint)stage_table_index) ) {
			SingletonBase<GoogleAnalytics>.Inst.LogScreen("영웅전", "UIArenaRankDetail" );
		}else if ( _TABLE_STAGE.IsPvP_3_3((uint)stage_table_index) ) {
			SingletonBase<GoogleAnalytics>.Inst.LogScreen("팀대전", "UIArenaRankDetail" );
		}
	}
	protected override void OnDisable() {
		base.OnDisable ();

        CancelInvoke("ReSetTicket");
	}

	void OnLocalizeEvent(){
		JalbeRix.Struct._ARENA_DATA arena_data = SingletonBase<GameDataMng>.Inst.cur_player.cur_arena_data;
		if (arena_data == null) {
			return;
		}

		_TABLE_STAGE tb_stage = TableManager.Inst.m_TABLE_STAGE.Find( stage_table_index );
		if( tb_stage == null ){
			return ;
		}

        // Totals include draws: 5 wins, 1 draw and 4 losses give a total of 10 with 5 wins. These
        // three counts are copied into locals, so the labels below show them as they were at
        // binding time, while the other lambdas read arena_data whenever they run.
        int attack_total = arena_data.AttackRateRecord.nWin + arena_data.AttackRateRecord.nDraw + arena_data.AttackRateRecord.nLose;
        int attack_win = arena_data.AttackRateRecord.nWin;
        int attack_lose = arena_data.AttackRateRecord.nLose;

        if ( txt_title ) {
			txt_title.SetAction (() => StringMng.Format (ScriptLocalization.Get ("WeekRankingInfo"), tb_stage == null ? string.Empty : ScriptLocalization.Get (tb_stage.szStageName)));
		}
		if ( txt_arena_point ) {
			txt_arena_point.SetAction (() => StringMng.GetPointString (arena_data.nArenaPoint));
		}
		if ( txt_rank ) {
			txt_rank.SetAction (() => StringMng.GetRankString (arena_data.nRaking));
		}
		if ( txt_rate_record ) {
			txt_rate_record.SetAction (() => StringMng.GetRecordString (attack_total, attack_win));
		}
		if ( txt_win ) {
			txt_win.SetAction (() => StringMng.GetLoopCountString (attack_win));
		}
		if ( txt_lose ) {
			txt_lose.SetAction (() => StringMng.GetLoopCountString (attack_lose));
		}
		if ( txt_join_count ) {
			txt_join_count.SetAction (() => StringMng.GetLoopCountString (arena_data.nJoinCount));
		}
		if ( txt_victories_count ) {
			txt_victories_count.SetAction (() => StringMng.GetLoopCountString (arena_data.nVictoriesCount));
		}
	}

	public void Set(int _stage_table_index) {
		stage_table_index = _stage_table_index;

		JalbeRix.Struct._ARENA_DATA arena_data = SingletonBase<GameDataMng>.Inst.cur_player.cur_arena_data;
		if (arena_data == null) {
			return;
		}

		_TABLE_STAGE tb_stage = TableManager.Inst.m_TABLE_STAGE.Find( stage_table_index );
		if( tb_stage == null ){
			return ;
		}

		// Binds the label texts; the grade widget below is picked from ranking and point together.
		OnLocalizeEvent ();

		if ( ui_arena_rank_grade ) {
			ui_arena_rank_grade.Set (arena_data.nRaking, arena_data.nArenaPoint);
		}
        if (btn_start)
        {
            // Start is shown only for PvP stages, and the siege skill button only for siege
            // stages.
            btn_start.gameObject.SetActive(tb_stage != null && tb_stage.is_pvp_stage);
		}
		if (btn_siege_skill) {
			btn_siege_skill.gameObject.SetActive (tb_stage != null && tb_stage.is_siege_stage);
		}
        SetTicket(arena_data.nTicket,arena_data.nArenaID);
	}
    void ReSetTicket()
    {
        // Refreshes the ticket labels from the player's current ticket counters each second.
        SetTicket(SingletonBase<GameDataMng>.Inst.cur_player.cur_arena_ticket, SingletonBase<GameDataMng>.Inst.cur_player.cur_arena_ticket_max);    
    }
    void SetTicket(int nTicket,int nMaxTicket)
    {
        // Full tickets show Max; otherwise the label counts down to the next ticket time, so a gap
        // of 1 minute 30 seconds passes 0, 0, 1, 30 to GetTimeString.
        string txt_time = "Max";
        if (nTicket < nMaxTicket)
        {
            System.DateTime time = System.DateTime.Now;
            System.TimeSpan diff = SingletonBase<GameDataMng>.Inst.cur_player.cur_next_arena_ticket_time - time;
            txt_time = StringMng.GetTimeString(diff.Days, diff.Hours, diff.Minutes, diff.Seconds);
        }
        if ( txt_ticket ) {
            // Shows current over maximum, such as 3/5.
            txt_ticket.text = StringMng.Format("{0}/{1}", nTicket, nMaxTicket);
        }
        if (txt_ticket_time)
        {
            txt_ticket_time.text = txt_time;
        }
    }

	public void SetReward() {
		if( ui_arena_reward ){
			ui_arena_reward.Set ();
		}
	}

	public void OnClickRankHelp() {
		SingletonBase<UIMng>.Inst.OpenUI<UIArenaRankHelp>( UIMng.UIID.ARENA_RANK_HELP, true, true );
	}

	public void OnClickRankReward() {
		UIArenaRankReward ui_arena_rank_reward = SingletonBase<UIMng>.Inst.AddUI<UIArenaRankReward>( UIMng.UIID.ARENA_RANK_REWARD );
		if( ui_arena_rank_reward ){
			// The stage index doubles as the rank reward table index.
			ui_arena_rank_reward.Set( stage_table_index );
		}
	}

	public void OnClickInventory() {
		// Applies the team setup for this stage before switching the lobby to the inventory.
		SingletonBase<UIMng>.Inst.TeamAutoChange( (uint)stage_table_index );
		UILobbyTop.OnClickLobbyTopUI( UILobbyTop.LOBBY_STATE.INVENTORY );
	}

	public void OnClickStart() {
		// Quest types 1 and 2 are the arena point and join count quests in
		// UIArenaReward.GetQuestCount; the victories quest is not checked here.
		bool bt_reward = UIArenaReward.IsQuestRewardPossible ((int)SingletonBase<GameDataMng>.Inst.multi_play_stage_table_index, 1);
		bool bj_reward = UIArenaReward.IsQuestRewardPossible ((int)SingletonBase<GameDataMng>.Inst.multi_play_stage_table_index, 2);
		if ( bt_reward || bj_reward ) {
			UIMessagebox.MessageBox msg_box = new UIMessagebox.MessageBox();
			msg_box.strTitle = ScriptLocalization.Get ("Alert");
            msg_box.strMessage = ScriptLocalization.Get ("RewardHeroes");
			msg_box.Type = UIMessagebox.TYPE.BASIC;
			msg_box.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
			// Join is named here as a string with this game object as target, so renaming the
			// method would detach the box from it.
			msg_box.strCancelFuncName = "Join";
			msg_box.goTarget = gameObject;

            SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(msg_box);
		}else{
			Join ();
		}
	}

	public void OnClickSiegeSkill() {
		SingletonBase<UIMng>.Inst.OpenUI<UISiegeSkillList>( UIMng.UIID.SIEGE_SKILL_LIST, true, true );
	}

	void Join() {
		// The chosen stage is stored in game data before the match request goes out.
		SingletonBase<GameDataMng>.Inst.stage_table_index = (uint)stage_table_index;

		// Mode is 1 for a 3v3 stage and 0 for anything else.
		int mode = _TABLE_STAGE.IsPvP_3_3((uint)stage_table_index) ? 1 : 0;
		SingletonBase<SocketMng>.Inst.PacketManager.Send_Multi_Play_Match (stage_table_index, mode, 0);
	}
}
