/*
 * Runs the end-of-stage result screen. Start saves each team's level and experience. Show then
 * runs a coroutine that slows time and frames the camera. On a win it plays the clear banner and,
 * on ordinary stages, a reward-pick round; on a loss it can offer a retry. After that, End sends
 * the game-end packet. SetResult takes the server's end packet, fills the character panels, counts
 * the totals up from the values saved in EndInfo, and schedules auto-play follow-ups by Invoke.
 * Coroutines poll the SELECT_ITEM_STATE and SELECT_RETRY_STATE fields, which public handlers set.
 * Every exit path goes through Lobby, which restores the music mute state that ShowInit changed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JalbeRix.Struct;
using static JalbeRix.Protocol;
using static JalbeRix.Enum;

public class UIAdventureResult : UIBase
{
    /// <summary>
    /// Fixed at three. It sets how many reward boxes Awake builds, how many slots each EXP_INFO
    /// holds (index 0 avatar, 1 and 2 monsters), and how wide each row of character_info is.
    /// SetResult turns a row and slot into a panel index with it.
    /// </summary>
    private const int player_count = 3;

    public GameObject ui_select_item;
    public GameObject ui_result;
    public GameObject ui_result_win;
    public GameObject ui_result_lose;

    public UIActiver activer_stage;
    public UIActiver activer_party;
    public UIActiver activer_challenge;
    public UIActiver activer_pvp;
    public UIActiver activer_siege;
    public UIActiver activer_guild;

    [HideInInspector]
    public UIItemSelect[] ui_item_selects;

    public UIButton ui_button_ok;

    public UIButton ui_button_more_select;
    public UIButton ui_button_more_select_ad;

    public UIButton ui_button_next_stage;
    public UIButton ui_button_prev_stage;
    public UIButton ui_button_cur_stage;
	public UIButton ui_button_lobby;

    public UILabel txt_more_select;
    public UILabel txt_count_down_title;
    public UILabel txt_count_down;

    public UILabel txt_clear_time;

    public UILabel txt_gold;

    public UILabel txt_arena_point;
    public UILabel txt_join_count;
    public UILabel txt_victories_count;

    public UILabel txt_siege_gold;
    public UILabel txt_siege_jewel;

    public UIAdventureResultCharacterInfo[] character_info;
    public UIAdventureResultItemList result_item_list;

	//GuildWar
	public UILabel txt_guild_token;
	public UILabel txt_guild_ArenaPoint;

    /// <summary>
    /// Null until EndInfo stores the server packet. Every property that reads it (total_gold,
    /// end_exp, siege_gold and the others) must only run after SetResult.
    /// </summary>
    JalbeRix.Protocol._PACKET_SERVER_CLIENT_GAME_END RecvPacket = null;
	/// <summary>
	/// Keyed by team slot, not by raw team id. StartInfo fills it before play, and cur_index turns
	/// the current team id back into the same key.
	/// </summary>
	Dictionary<int, EXP_INFO> exp_infos = new Dictionary<int, EXP_INFO>();
	/// <summary>
	/// The player's gold captured in EndInfo before the reward is counted. Added to the packet's
	/// nGold, it gives final_gold, the end point of the gold counter.
	/// </summary>
	int init_gold = 0;

    /// <summary>
    /// The shop row looked up in ShowSelectItem. Its price is shown on the more-select button and
    /// checked against cash in OnClickMoreSelect. While it is null, the cash purchase is refused.
    /// </summary>
    _TABLE_SHOP tb_shop_more_select = null;

    // 게임 종료시 Time Scale
    float original_time_scale = 0.3333333f;

    // 보상 시간 관련
    float start_time = 0f;
    /// <summary>
    /// Set by Show to the fixed-time seconds since Start. It is sent to the server as a whole
    /// number and animated from zero on the result panel.
    /// </summary>
    float clear_time = 0f;

    /// <summary>
    /// These three previous values are captured in EndInfo. The counters animate from them to the
    /// packet totals, and siege_gold and siege_jewel are the differences.
    /// </summary>
    int prev_arena_point = 0;
    int prev_siege_gold = 0;
    int prev_siege_jewel = 0;

    /// <summary>
    /// Public and sent unchanged in Send_Game_End. Nothing in this class changes it.
    /// </summary>
    public int drop_count = 0;

    // 보상 획득 횟수
    int reward_click_count = 0;

    // 재도전
    int retry_shop_index = 0;
    /// <summary>
    /// Goes up by one for each accepted retry. Once it reaches retry_count_max, ShowRetry no longer
    /// opens the retry panel.
    /// </summary>
    int retry_count = 0;
    /// <summary>
    /// The default of 5 is replaced by the stage table's dwRetryCount in Awake when a stage table
    /// exists.
    /// </summary>
    int retry_count_max = 5;

    /// <summary>
    /// ShowSelectItem polls this state. It sets START_ANIMATION itself; OnStartAnimationEnd sets
    /// READY, OnClickItem sets SELECT_ANIMATION, OnClickSelectOK sets CONFIRM and MoreSelect sets
    /// MORE_SELECT. END is written when the coroutine leaves its loop.
    /// </summary>
    enum SELECT_ITEM_STATE
    {
        NONE,
        START_ANIMATION,
        READY,
        SELECT_ANIMATION,
        CONFIRM,
        MORE_SELECT,
        END
    }
    SELECT_ITEM_STATE select_item_state = SELECT_ITEM_STATE.NONE;

    /// <summary>
    /// ShowRetry waits while this is NONE. SelectRetry and SelectRetryCancel end the wait, and
    /// ShowProcess puts it back to NONE after it acts on a retry or a team switch.
    /// </summary>
    enum SELECT_RETRY_STATE
    {
        NONE,
        RETRY,
        CANCEL
    }
    SELECT_RETRY_STATE select_retry_state = SELECT_RETRY_STATE.NONE;

    /// <summary>
    /// The music mute state to restore on leaving the result. ShowInit overwrites it only when
    /// music is playing, just before muting it. Each exit path compares it with the current state
    /// and calls BGM_Mute_Deferred only when they differ.
    /// </summary>
    bool bgm_mute_revert = true;

    /// <summary>
    /// A per-team snapshot of three slots, taken before play. CalcCharacterInfo changes level,
    /// tb_exp_curr and tb_exp_prev in place while the experience bar animates, so each level-up is
    /// counted once across frames.
    /// </summary>
    public class EXP_INFO
    {
        public int[] level                 = new int[3];
        public int[] start_exp             = new int[3];
        public int[] communion_exp_max     = new int[3];
        public _TABLE_CREATURE[] tb_creature = new _TABLE_CREATURE[3];
        public _TABLE_EXP[]      tb_exp_curr = new _TABLE_EXP[3];
        public _TABLE_EXP[]      tb_exp_prev = new _TABLE_EXP[3];
    }

    int total_gold { get { return RecvPacket.nGold; } }
    /// <summary>
    /// The end point of the gold counter. For example, 1000 gold held at EndInfo plus a packet
    /// nGold of 250 gives 1250.
    /// </summary>
    int final_gold { get { return this.init_gold + this.total_gold; } }

	// 공성/도전 입장 시 팀 번호에 맞는 인덱스를 구한다
	int cur_index
	{
		// Turns the current team id into an exp_infos key. Siege is checked first: team ids 10 and
		// up become 0 and up. Challenge team ids 6 to 9 become 0 to 3. Every other mode uses 0.
		// For example, challenge team 8 gives key 2, which StartInfo filled from
		// GetCharacterExpInfo(8).
		get
		{
			if (SingletonBase<GameDataMng>.Inst.siege_in)
				return SingletonBase<GameDataMng>.Inst.cur_team_id - 10;
			else if (SingletonBase<GameDataMng>.Inst.challenge_stage_in)
				return SingletonBase<GameDataMng>.Inst.cur_team_id - 6;
			else
				return 0;

		}
	}
    /// <summary>
    /// A two-dimensional array of final experience, indexed as [team key, slot] in
    /// SetStageResultUI.
    /// </summary>
    int[,] end_exp { get { return RecvPacket.nTotalExp; } }
	/// <summary>
	/// A Dictionary indexer, so a cur_index with no entry from StartInfo throws
	/// KeyNotFoundException.
	/// </summary>
	EXP_INFO cur_exp_info { get { return this.exp_infos[ this.cur_index ]; } }

    int curr_arena_point { get { return RecvPacket.nArenaPoint; } }

    int joint_count     { get { return RecvPacket.nJoinCount; } }
    int victories_count { get { return RecvPacket.nVictoriesCount; } }

    JalbeRix.Struct._MULTIPLAY_SCORE[] multi_play_score { get { return RecvPacket.MultiPlayScore; } }

    /// <summary>
    /// Siege gold gained in this game. For example, storage held 5000 at EndInfo and the packet
    /// reports 5600, so 600 goes to result_item_list.
    /// </summary>
    int siege_gold { get { return this.curr_siege_gold - this.prev_siege_gold; } }
    int curr_siege_gold { get { return RecvPacket.nSiegeGold; } }

    int siege_jewel { get { return this.curr_siege_jewel - this.prev_siege_jewel; } }
    int curr_siege_jewel { get { return RecvPacket.nSiegeJewel; } }

	//GuildWar
	int guildwar_JoinCount { get { return RecvPacket.nJoinCount; } }

	int guildwar_Token { get { return RecvPacket.nToken; } }

	/// <summary>
	/// Written only in Show. ShowInit, ShowProcess, SetResult, StageComplete and OnClickFastStart
	/// branch on it.
	/// </summary>
	public bool is_win { get; private set; }
    public bool is_show { get; private set; }   // 게임결과 창이 표시된 상태를 감지하는 변수
    /// <summary>
    /// True only after OnClickCurStage. ClickNextState and OnClickPrevStage clear it.
    /// </summary>
    public bool is_cur_stage_click { get; private set; }

    /// <summary>
    /// SetResult sets this when the communion alarm is on without auto play. End then sends
    /// is_fast_agora as false. OnClickLobby skips queuing list screens and clears auto play.
    /// </summary>
    public bool is_goto_lobby { get; set; }

    /// <summary>
    /// Builds the reward boxes, hides both result panels until they are shown, and reads the retry
    /// limits from the current stage table.
    /// </summary>
    void Awake()
    {
        this.m_UIID = UIMng.UIID.ADVECTURE_RESULT;

        // 여러개의 보상을 선택할수 있는 시스템 -> 애니메이션 문제로 3개로 고정시킴
        {
            this.ui_item_selects = new UIItemSelect[UIAdventureResult.player_count];
            for (int i = 0; i < UIAdventureResult.player_count; ++i)
            {
                // If instantiation gives null, that null stays in the array and is not parented
                // under ui_select_item.
                this.ui_item_selects[i] = Util.InstantiateComponent<UIItemSelect>("UI/Prefab/Game/UIItemSelect.prefab");
                if (this.ui_item_selects[i])
                    NGUITools.SetChild(this.ui_select_item, this.ui_item_selects[i].gameObject);
            }
            if (this.ui_select_item != null)
                this.ui_select_item.SetActive(false);
        }

        if (this.ui_result != null)
            this.ui_result.SetActive(false);

        // With no stage table, retry_shop_index stays 0 and retry_count_max stays 5.
        if (SingletonBase<StageMng>.Inst.tb_stage != null)
        {
            this.retry_shop_index = (int)SingletonBase<StageMng>.Inst.tb_stage.dwRetryShop_index;
            this.retry_count_max = (int)SingletonBase<StageMng>.Inst.tb_stage.dwRetryCount;
        }
    }

    /// <summary>
    /// Records start_time for the clear-time measure and closes any STAGE_CLEAR panel. Then it
    /// starts the deferred setup and snapshots experience with StartInfo.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        this.start_time = Time.fixedTime;
        SingletonBase<UIMng>.Inst.CloseUI<UIStageClear>(UIMng.UIID.STAGE_CLEAR);

        // Started by name, so StopCoroutine can stop it by the same string.
        StartCoroutine("DeferredStart");

        StartInfo();
    }

    /// <summary>
    /// Waits for the loading screen to finish and then ten more frames. It opens each of three
    /// result-related panels and closes it right away; ShowSuccess and ShowOtherReward later reopen
    /// two of them. Then it tells triggers the stage is ready, starts the stage or reports load
    /// completion, and logs the load time.
    /// </summary>
    IEnumerator DeferredStart()
    {
        // When UILoading has no instance, Get is null and the wait ends at once.
        while (SingletonBase<UILoading>.Get && SingletonBase<UILoading>.Get.is_loading)
        {
            yield return null;
        }

        // Ten more frames after loading has finished.
        for (int i = 0; i < 10; i++)
        {
            yield return null;
        }

        UIStageClear ui_stage_clear = SingletonBase<UIMng>.Inst.OpenUI<UIStageClear>(UIMng.UIID.STAGE_CLEAR, true, true);
        if (ui_stage_clear)
            ui_stage_clear.OnClickClose();

        UIStageItem ui_stage_item = SingletonBase<UIMng>.Inst.OpenUI<UIStageItem>(UIMng.UIID.STAGE_ITEM, true, true);
        if (ui_stage_item)
            ui_stage_item.OnClickClose();

        UIAdventureOtherReward ui_adventure_other_reward = SingletonBase<UIMng>.Inst.AddUI<UIAdventureOtherReward>(UIMng.UIID.ADVENTURE_OTHER_REWARD);
        if (ui_adventure_other_reward)
            ui_adventure_other_reward.OnClickClose();

        // The stage is ready: the triggers that wait for it switch on, before its start.
        SingletonBase<TriggerMng>.Inst.StageReady();

        // Collects every TriggerControlledStageStart that TriggerMng holds, so the next check can
        // ask whether one of them owns the STAGE_START banner.
        List<TriggerControlledStageStart> triggers = new List<TriggerControlledStageStart>();
        SingletonBase<TriggerMng>.Inst.Find<TriggerControlledStageStart>(typeof(TriggerControlledStageStart), triggers);

        // On a normal stage the banner opens here unless a STAGE_START trigger takes it over. This
        // is an else-if, so a normal stage with such a trigger falls to the player-sync branch.
        // When PlayerSyncMng is enabled there, it reports load completion for the current player
        // id.
        if (SingletonBase<GameDataMng>.Inst.normal_stage_in && !TriggerControlledStageStart.IsInType(triggers, UIStageStart.TYPE.STAGE_START))
        {
            SingletonBase<UIMng>.Inst.OpenUI<UIStageStart>(UIMng.UIID.STAGE_START, true, true);
        }
        else if (SingletonBase<PlayerSyncMng>.Inst != null && SingletonBase<PlayerSyncMng>.Inst.enabled)
        {
            SingletonBase<PlayerSyncMng>.Inst.OnLoadComplete(true, (uint)SingletonBase<GameDataMng>.Inst.cur_player_id);
        }

        if (SingletonBase<StageMng>.Inst.tb_stage != null)
        {
            // Load time runs from StageMng.ElapsedTime to now. It is logged in milliseconds with
            // the stage name.
            System.TimeSpan ts = System.DateTime.Now - SingletonBase<StageMng>.Inst.ElapsedTime;
            SingletonBase<GoogleAnalytics>.Inst.LogTiming("스테이지로딩", (long)ts.TotalMilliseconds, SingletonBase<StageMng>.Inst.tb_stage.szStageName, string.Empty);
        }
    }

    /// <summary>
    /// Closes the start and clear panels, turns off the depth of field that StageComplete turned
    /// on, and stops SlowTimeScale by name before UIPause.Revert.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (SingletonBase<UIMng>.Get)
        {
            SingletonBase<UIMng>.Get.CloseUI<UIStageStart>(UIMng.UIID.STAGE_START);
            SingletonBase<UIMng>.Get.CloseUI<UIStageClear>(UIMng.UIID.STAGE_CLEAR);
        }

        if (SingletonBase<CameraMng>.Get)
            SingletonBase<CameraMng>.Get.DepthOfFieldEnable(false);

        StopCoroutine("SlowTimeScale");
        UIPause.Revert();
    }

    /// <summary>
    /// Snapshots experience before play, keyed the way cur_index reads it back. Challenge teams 6
    /// to 9 go to keys 0 to 3, siege attack teams 0 and 1 go to keys 0 and 1, and any other mode
    /// stores the current team under key 0.
    /// </summary>
    void StartInfo()
    {
        // 도전 입장시 6~9로 들어오기 때문에 그 부분을 switch 해주기 위해서
		if (SingletonBase<GameDataMng>.Inst.challenge_stage_in)
        {
            for (int i = 6; i <= 9; i++)
            {
				this.exp_infos.Add(i - 6, UIAdventureResult.GetCharacterExpInfo(i));
            }
        }
        else if (SingletonBase<GameDataMng>.Inst.siege_in)
        {
            // Two siege attack teams. This matches the two siege keys cur_index can produce and
            // order_max in SetSiegeResultUI.
            int player_max = 2;
            for (int i = 0; i < player_max; i++)
            {
                this.exp_infos.Add(i, UIAdventureResult.GetSiegeCharacterExpInfo(i));
            }
        }
        else
        {
            int team_id = SingletonBase<GameDataMng>.Inst.cur_team_id;
            this.exp_infos.Add(0, UIAdventureResult.GetCharacterExpInfo( team_id ));
        }
    }

	/// <summary>
	/// Keeps the packet and reads the player's gold, arena points and siege storage before any
	/// counter moves. These values are the start points of the animation and the base for the siege
	/// differences.
	/// </summary>
	void EndInfo(JalbeRix.Protocol._PACKET_SERVER_CLIENT_GAME_END _RecvPacket)
    {
		this.RecvPacket = _RecvPacket;
		this.init_gold = SingletonBase<GameDataMng>.Inst.cur_player.user_data.nGold;
        this.prev_arena_point = SingletonBase<GameDataMng>.Inst.cur_player.cur_arena_data.nArenaPoint;

		this.prev_siege_gold = SingletonBase<GameDataMng>.Inst.cur_player.siege_data.SiegeWarStorage.nGold;
		this.prev_siege_jewel = SingletonBase<GameDataMng>.Inst.cur_player.siege_data.SiegeWarStorage.nJewel;
	}

    /// <summary>
    /// Applies the same enabled flag to all seven result buttons.
    /// </summary>
    public override void OnImportantEnable(bool enabled)
    {
        base.OnImportantEnable(enabled);

        if (this.ui_button_ok)
            ui_button_ok.isEnabled = enabled;

        if (this.ui_button_more_select)
            ui_button_more_select.isEnabled = enabled;
        if (this.ui_button_more_select_ad)
            ui_button_more_select_ad.isEnabled = enabled;

        if (this.ui_button_next_stage)
            ui_button_next_stage.isEnabled = enabled;
        if (this.ui_button_prev_stage)
            ui_button_prev_stage.isEnabled = enabled;
        if (this.ui_button_cur_stage)
            ui_button_cur_stage.isEnabled = enabled;
		if (this.ui_button_lobby)
			ui_button_lobby.isEnabled = enabled;
    }

    /// <summary>
    /// The lobby button always follows the flag. While the communion alarm or auto play is on, a
    /// request to enable returns early, so the stage buttons stay disabled; a request to disable
    /// still reaches them. For example, auto play with true enables only the lobby button.
    /// </summary>
    public void SetEnableEndButton(bool enabled)
    {
		if (this.ui_button_lobby)
			ui_button_lobby.isEnabled = enabled;
		if(SingletonBase<GameDataMng>.Inst.isCommunionAlarm || SingletonBase<GameDataMng>.Inst.is_auto_play)
		{
			if(enabled == true)
			{
				return;
			}
		}
        if (this.ui_button_next_stage)
            ui_button_next_stage.isEnabled = enabled;
        if (this.ui_button_prev_stage)
            ui_button_prev_stage.isEnabled = enabled;
        if (this.ui_button_cur_stage)
            ui_button_cur_stage.isEnabled = enabled;
    }

    /// <summary>
    /// In field mode it sends a go-to-lobby request, with is_fast_agora true unless is_goto_lobby
    /// is set. A siege practice stage leaves through OnClickLobby. Otherwise it re-applies ShowInit
    /// and sends Send_Game_End. The packet carries the stage index, 1 or 0 for the result, clear
    /// time in whole seconds, drops, reward picks, stage experience, gold, the siege kill team and
    /// a member index.
    /// </summary>
    public void End()
    {
		if(SingletonBase<GameDataMng>.Inst.field_in)
		{
			SingletonBase<GameDataMng>.Inst.is_fast_agora = is_goto_lobby == false;
			SingletonBase<SocketMng>.Inst.PacketManager.Send_Goto_Lobby();
		}
		else
		{
			if(SingletonBase<GameDataMng>.Inst.siege_in == true && SingletonBase<StageMng>.Inst.tb_stage.is_practice == true)
			{
				this.OnClickLobby();
			}
			else
			{
				ShowInit();

				// GUILD_ADD -> 길드전서는 길드에서의 위치값을 파악해서 로비로 넘어가야한다 ( 팀관계 X )
				int my_member_index = 0;
				// On guild stages the member index is the player's guild position from
				// mGuildWarInfoMng; on every other stage it stays 0.
				bool is_guild = SingletonBase<StageMng>.Inst.tb_stage != null && SingletonBase<StageMng>.Inst.tb_stage.is_guild_stage;
				if (is_guild)
				{
					my_member_index = SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.getguildPosIndex();
				}

				SingletonBase<SocketMng>.Inst.PacketManager.Send_Game_End(
					(int)SingletonBase<StageMng>.Inst.cur_stage_index,
					(is_win == true) ? 1 : 0,
					(int)(this.clear_time),
					drop_count,
					reward_click_count,
					(int)(SingletonBase<GameDataMng>.Inst.stage_exp),
					(int)SingletonBase<GameDataMng>.Inst.stage_gold,
					SingletonBase<GameDataMng>.Inst.GetSiegeKillTeam(),
					my_member_index
					);
			}
		}
    }

    public bool IsShow()
    {
        return is_show;
    }

    /// <summary>
    /// Ends the result display so play can go on. It restores the HUD, clears is_result_show on the
    /// player info, hides both panels and closes STAGE_CLEAR. ShowProcess calls it on retry and
    /// when a siege or challenge team takes over.
    /// </summary>
    public void Hide()
    {
        is_show = false;
        
        if (SingletonBase<PlayerControllerMng>.Inst.info != null && SingletonBase<PlayerControllerMng>.Inst.info.game_hud)
        {
            SingletonBase<PlayerControllerMng>.Inst.info.game_hud.SetActive(true);
            
            SingletonBase<PlayerControllerMng>.Inst.info.is_result_show = this.is_show;
        }

        if (this.ui_select_item != null)
            this.ui_select_item.SetActive(false);

        if (this.ui_result != null)
            this.ui_result.SetActive(false);

        SingletonBase<UIMng>.Inst.CloseUI<UIStageClear>(UIMng.UIID.STAGE_CLEAR);
    }

    /// <summary>
    /// Once a win has been recorded, every later call returns at once. A repeat of the same result
    /// while shown also returns, and in PvP any call while shown returns. Otherwise it records the
    /// result and the clear time and restarts ShowProcess. For example, Show(false) followed by
    /// Show(true) switches the screen to a win.
    /// </summary>
    public void Show(bool _is_win)
    {
        if (is_win)
            return;

        if (this.is_show == true && this.is_win == _is_win)
            return;

        if (SingletonBase<GameDataMng>.Inst.pvp_in && this.is_show == true)
            return;

        this.is_win = _is_win;

        this.clear_time = Time.fixedTime - this.start_time;

        // Stopping by name first means a restart never leaves two ShowProcess runs active.
        StopCoroutine("ShowProcess");
        StartCoroutine("ShowProcess");
    }

    /// <summary>
    /// Marks the result as shown and tells the player controller info the result. It hides the HUD,
    /// ends joystick input, hides both panels and shows the win or lose panel. It also switches on
    /// the sections for the current mode, disables the stage buttons and mutes music. ShowProcess,
    /// End and SetResult all call it, so every step here must give the same outcome when repeated.
    /// </summary>
    void ShowInit()
    {
        this.is_show = true;

        {
            if (SingletonBase<PlayerControllerMng>.Inst.info != null)
            {
                SingletonBase<PlayerControllerMng>.Inst.info.is_result_win = this.is_win;
                SingletonBase<PlayerControllerMng>.Inst.info.is_result_show = this.is_show;

                if (SingletonBase<PlayerControllerMng>.Inst.info.game_hud)
                    SingletonBase<PlayerControllerMng>.Inst.info.game_hud.SetActive(false);

                if (SingletonBase<PlayerControllerMng>.Inst.info.joystic)
                    SingletonBase<PlayerControllerMng>.Inst.info.joystic.OnTouchEnd();
            }
        }

        {
            bool is_event_stage = SingletonBase<StageMng>.Inst.tb_stage != null && SingletonBase<StageMng>.Inst.tb_stage.is_event_stage;
            bool is_siege_stage = SingletonBase<StageMng>.Inst.tb_stage != null && SingletonBase<StageMng>.Inst.tb_stage.is_siege_stage;
			bool is_guild_stage = SingletonBase<StageMng>.Inst.tb_stage != null && SingletonBase<StageMng>.Inst.tb_stage.is_guild_stage;
			bool is_challenge = SingletonBase<GameDataMng>.Inst.challenge_stage_in;

            if (this.ui_select_item != null)
                this.ui_select_item.SetActive(false);

            if (this.ui_result != null)
                this.ui_result.SetActive(false);

            if (this.ui_result_win != null)
                this.ui_result_win.SetActive(this.is_win);

            if (this.ui_result_lose != null)
                this.ui_result_lose.SetActive(!this.is_win);

            // Chooses the mode sections: stage for normal non-event stages, party for party or
            // event stages outside challenge, then challenge and PvP. Siege and guild need
            // siege_in together with the matching stage flag. These checks are independent, so
            // more than one section can be on.
            if (this.activer_stage)
                this.activer_stage.gameObject.SetActive(SingletonBase<GameDataMng>.Inst.normal_stage_in && !is_event_stage);
            if (this.activer_party)
                this.activer_party.gameObject.SetActive((SingletonBase<GameDataMng>.Inst.party_stage_in || is_event_stage) && !is_challenge);
            if (this.activer_challenge)
                this.activer_challenge.gameObject.SetActive(is_challenge);
            if (this.activer_pvp)
                this.activer_pvp.gameObject.SetActive(SingletonBase<GameDataMng>.Inst.pvp_in);

            if (this.activer_siege)
                this.activer_siege.gameObject.SetActive(SingletonBase<GameDataMng>.Inst.siege_in && is_siege_stage);
			if (this.activer_guild)
				this.activer_guild.gameObject.SetActive(SingletonBase<GameDataMng>.Inst.siege_in && is_guild_stage);
        }

        {
            this.SetEnableEndButton(false);

            SingletonBase<UIMng>.Inst.CloseUI<UIStageRetry>(UIMng.UIID.STAGE_RETRY);
            SingletonBase<UIMng>.Inst.CloseUI<UIStageClear>(UIMng.UIID.STAGE_CLEAR);

            // Acts only when music is playing. It saves that unmuted state for later restore and
            // mutes with a deferral. If music was already muted, both the mute and bgm_mute_revert
            // stay as they were.
            if (!SoundMng.Inst.BGM_Mute)
            {
                this.bgm_mute_revert = SingletonBase<SoundMng>.Inst.BGM_Mute;
                SingletonBase<SoundMng>.Inst.BGM_Mute_Deferred(true);
            }
        }
    }

    /// <summary>
    /// Uses CameraMng.Get and does nothing when there is no death_effect.
    /// </summary>
    public void CameraDeathEffect(bool bOn)
    {
        if (null == SingletonBase<CameraMng>.Get.death_effect)
            return;

        SingletonBase<CameraMng>.Get.death_effect.Activate(bOn);
    }

    /// <summary>
    /// Waits one frame and applies ShowInit. A win turns the camera toward the last character,
    /// slows time and shows the clear banner. It then runs the reward pick on stages that are not
    /// siege, guild or practice. A loss shows the death effect, slows time, waits three seconds and
    /// offers a retry. Intro and tutorial stages, retries, PvP games still going and siege or
    /// challenge team switches return before End. Every other path ends in End.
    /// </summary>
    IEnumerator ShowProcess()
    {
        yield return null;

        ShowInit();

        if (this.is_win)
        {
            // 보스가 다운됬을때 카메라 포커스
            RadialBlurEffect();

            Character character_last = SingletonBase<GameRuleMng>.Inst.character_last;
            if (SingletonBase<CameraMng>.Get && 
                SingletonBase<CameraMng>.Get.controller && 
                SingletonBase<GameDataMng>.Get && SingletonBase<GameDataMng>.Get.stage_in && 
                character_last != null)
            {
                CameraControl camera_controller = SingletonBase<CameraMng>.Get.controller;
                PlayerController player_controller = SingletonBase<PlayerControllerMng>.Inst.cur;
                Character player_character = player_controller.player.character;

                // The camera targets are built from the vector from the player to the last
                // character. The pitch target is that vector's pitch plus 23 degrees, and the yaw
                // range is its yaw minus and plus 60, each floored at 0. Both go through
                // MathUtil.GetNearAngle with the current camera angle. The position offset is half
                // the horizontal distance at battle height. For example, 6 units apart gives a
                // zoom of radius plus 7.5.
                Vector3 direction = character_last.cached_transform.position - player_character.cached_transform.position;
                Quaternion quaternion_rotation = Quaternion.FromToRotation(Vector3.forward, direction);
                float camera_angle_x = MathUtil.GetNearAngle(camera_controller.m_vAngle.x, quaternion_rotation.eulerAngles.x + 23f);
                float camera_angle_y = MathUtil.GetNearAngle(camera_controller.m_vAngle.y, Mathf.Max(0, quaternion_rotation.eulerAngles.y - 60f), Mathf.Max(0, quaternion_rotation.eulerAngles.y + 60f));
                Vector3 pos_offset = new Vector3(direction.x * 0.5f, player_controller.CalcBattleCameraAtPosOffset().y, direction.z * 0.5f);
                Vector3 angle = new Vector3(camera_angle_x, camera_angle_y, 0f);

				// Both change states are reset before the new zoom and angle targets are set.
				camera_controller.ZoomChangeInit();
				camera_controller.AngleChangeInit();
				camera_controller.SetZoomTarget(player_character.radius + 4.5f + direction.magnitude * 0.5f);
                camera_controller.SetAngleTarget(angle);
                camera_controller.PosOffsetChange(pos_offset, 0.3f, true);
            }

            // 인트로 / 튜토리얼 스테이지인 경우 온 무대가 깨지는 경우가 있음
            yield return StartCoroutine("SlowTimeScale", 2.5f);
            // Intro stages and an active heroes-combat tutorial stop here. End is never called on
            // this path.
            if (SingletonBase<GameDataMng>.Inst.intro_stage_in || 
                (SingletonBase<GameDataMng>.Inst.my_player.tutorial_type == TutorialMng.eTUTORIAL.HEROES_COMBAT && SingletonBase<GameDataMng>.Inst.my_player.tutorial_begin != 0))
                yield break;

            // The clear banner holds the flow for its four seconds before the reward pick starts.
            yield return StartCoroutine("ShowSuccess");

            // The reward pick runs only with a stage table, and never on siege, guild or practice
            // stages.
            if (SingletonBase<StageMng>.Inst.tb_stage != null && 
                !SingletonBase<StageMng>.Inst.tb_stage.is_siege_stage && 
				!SingletonBase<StageMng>.Inst.tb_stage.is_guild_stage && 
                !SingletonBase<StageMng>.Inst.tb_stage.is_practice)
            {
                yield return StartCoroutine("ShowSelectItem");
            }
        }
        else
        {
            CameraDeathEffect(true);
            // SlowTimeScale puts the time scale back to 1, so the following three-second wait
            // lasts three real seconds.
            yield return StartCoroutine("SlowTimeScale", 2.5f);
            yield return new WaitForSeconds(3f);
            // 인트로 / 튜토리얼 스테이지인 경우 온 무대가 깨지는 경우가 있음
            if (SingletonBase<GameDataMng>.Inst.intro_stage_in ||
                (SingletonBase<GameDataMng>.Inst.my_player.tutorial_begin != 0 && SingletonBase<GameDataMng>.Inst.my_player.tutorial_type == TutorialMng.eTUTORIAL.HEROES_COMBAT))
                yield break;

            yield return StartCoroutine("ShowRetry");

            // 재도전 선택시
            if (this.select_retry_state == SELECT_RETRY_STATE.RETRY)
            {
                // The state goes back to NONE so a later loss waits again. The screen hides, the
                // team revives, music is restored and the retry counter grows. Play goes on
                // without End.
                this.select_retry_state = SELECT_RETRY_STATE.NONE;
                this.Hide();
                SingletonBase<PlayerControllerMng>.Inst.cur.ReviveAll();

                // BGM 음소거 상태 복구
                if (this.bgm_mute_revert != SingletonBase<SoundMng>.Inst.BGM_Mute)
                {
                    SingletonBase<SoundMng>.Inst.BGM_Mute_Deferred(this.bgm_mute_revert);
                }

                // 재도전 횟수 증가
                this.retry_count++;

                this.CameraDeathEffect(false);

                yield break;
            }

            // A PvP game that has not ended switches to observer mode instead of ending.
            if (SingletonBase<GameDataMng>.Inst.pvp_in && SingletonBase<GameDataMng>.Inst.multi_play_data.IsPvPEnd() == false)
            {
                SingletonBase<PlayerControllerMng>.Inst.info.SetUIObserverMode(true);
                if (this.bgm_mute_revert != SingletonBase<SoundMng>.Inst.BGM_Mute)
                {
                    SingletonBase<SoundMng>.Inst.BGM_Mute_Deferred(this.bgm_mute_revert);
                }
                yield break;
            }

            if (SingletonBase<GameDataMng>.Inst.siege_in || SingletonBase<GameDataMng>.Inst.challenge_stage_in)
            {
                // True means another controller took over. The result hides and play goes on.
                // False falls through to End.
                if (SingletonBase<PlayerControllerMng>.Inst.ChangeCurPlayerController((uint)SingletonBase<GameDataMng>.Inst.cur_player_id))
                {
                    this.select_retry_state = SELECT_RETRY_STATE.NONE;
                    this.Hide();

                    if (this.bgm_mute_revert != SingletonBase<SoundMng>.Inst.BGM_Mute)
                    {
                        SingletonBase<SoundMng>.Inst.BGM_Mute_Deferred(this.bgm_mute_revert);
                    }

                    yield break;
                }
            }

        }

        End();
    }

    /// <summary>
    /// Starts a radial blur centred on the last character's spine slot, passing Set its parameters
    /// as fixed values. Nothing happens without a blur component or a last character.
    /// </summary>
    void RadialBlurEffect()
    {
        Character character_last = SingletonBase<GameRuleMng>.Inst.character_last;
        if (SingletonBase<CameraMng>.Inst.radial_blur && character_last != null)
        {
            SingletonBase<CameraMng>.Inst.radial_blur.info.Set(1f, 2.4f, 2.4f, 0.6f, 0f, character_last.slots[Slots.Type.Spine]);
            SingletonBase<CameraMng>.Inst.radial_blur.BlurStart();
        }
    }

    /// <summary>
    /// Over half a second of scaled time, it ramps the time scale from 1 down to 0.1. It then waits
    /// time × 0.1 scaled seconds at that scale, which lasts about time real seconds, and restores
    /// 1. For example, 2.5 gives a 0.25 scaled-second wait, or 2.5 real seconds.
    /// </summary>
    IEnumerator SlowTimeScale(float time)
    {
        // 원래의 fixedDeltaTime 저장
        if (Time.timeScale == 1.0f)
        {
            // The physics step is saved only at full speed. A call that starts while time is
            // already slowed keeps the earlier saved step, or the field's default.
            this.original_time_scale = Time.fixedDeltaTime;
        }

        float time_start = Time.time;
        float time_end = time_start + 0.5f;

        float time_scale       = 1f;
        float time_scale_start = 1f;
        float time_scale_end   = 0.1f;
        while (time_end > Time.time)
        {
            // Falls from 1 to 0, so the lerp from 0.1 to 1 moves the scale from 1 down toward 0.1.
            float percent = (time_end - Time.time) / 0.5f; // 1 ~ 0
            time_scale = Mathf.Lerp(time_scale_end, time_scale_start, percent);
            SetTimeScale(time_scale);
            yield return null;
        }
        time_scale = time_scale_end;
        SetTimeScale(time_scale);

        yield return new WaitForSeconds(time * time_scale);

        SetTimeScale(time_scale_start);
    }

	// 타임스케일 조절만 해주는 함수
    void SetTimeScale(float time_scale)
    {
        Time.timeScale = time_scale;
		// The physics step shrinks with the time scale, so physics keeps the same steps per game
		// second. For example, a saved 0.02 at scale 0.1 gives 0.002.
		Time.fixedDeltaTime = this.original_time_scale * time_scale;
    }

    /// <summary>
    /// Once the retry limit is reached, it returns at once with the state still NONE, and
    /// ShowProcess goes on past the retry branch. Otherwise it opens the retry panel with the shop
    /// index and both counts, then waits for SelectRetry or SelectRetryCancel.
    /// </summary>
    IEnumerator ShowRetry()
    {
        if (this.retry_count >= this.retry_count_max)
            yield break;

        // 재도전 표시
        {
            UIStageRetry ui_stage_retry = SingletonBase<UIMng>.Inst.OpenUI<UIStageRetry>(UIMng.UIID.STAGE_RETRY, true, true);
            if (ui_stage_retry)
            {
                ui_stage_retry.SetCash(this.retry_shop_index, this.retry_count, this.retry_count_max);
            }
        }

        while (this.select_retry_state == SELECT_RETRY_STATE.NONE)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Public and ends ShowRetry's wait. ShowProcess then revives the team.
    /// </summary>
    public void SelectRetry()
    {
        this.select_retry_state = SELECT_RETRY_STATE.RETRY;
    }

    /// <summary>
    /// Public and ends ShowRetry's wait without a retry, so ShowProcess goes on to its other loss
    /// handling.
    /// </summary>
    public void SelectRetryCancel()
    {
        this.select_retry_state = SELECT_RETRY_STATE.CANCEL;
    }

    /// <summary>
    /// Queues a message box whose OK button names StopAutoPlay, with this object as its target.
    /// </summary>
    void StopAutoPlayMessagebox(string message)
    {
        UIMessagebox.MessageBox messageBox = new UIMessagebox.MessageBox();
        messageBox.strMessage = message;
        messageBox.Type = UIMessagebox.TYPE.BASIC;
        messageBox.ButtonType = UIMessagebox.BUTTON_TYPE.OK;
        messageBox.strOkFuncName = "StopAutoPlay";
        messageBox.goTarget = this.gameObject;
        SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(messageBox);
    }

    /// <summary>
    /// Stopping auto play here means leaving through OnClickLobby.
    /// </summary>
    void StopAutoPlay()
    {
        this.OnClickLobby();
    }

    /// <summary>
    /// Opens the clear banner and holds for four scaled seconds, so the yield in ShowProcess waits
    /// for it.
    /// </summary>
    IEnumerator ShowSuccess()
    {
        SingletonBase<UIMng>.Inst.OpenUI<UIStageClear>(UIMng.UIID.STAGE_CLEAR, true, true);
        yield return new WaitForSeconds(4f);
    }

    // 게임을 시작할때 정보를 세팅 ( 현재 미리 구해놓는 정보 : exp - lv )
    public static UIAdventureResult.EXP_INFO GetCharacterExpInfo(int team_id)
    {
        // Slot 0 is the team's avatar. Slots 1 and 2 are its monsters at team positions 0 and 1.
        _AVATAR_DATA avatar = SingletonBase<GameDataMng>.Inst.cur_player.GetAvatarByTeam(team_id);
        _MONSTER_DATA monster_1 = SingletonBase<GameDataMng>.Inst.cur_player.GetMonsterByTeam(team_id, 0);
        _MONSTER_DATA monster_2 = SingletonBase<GameDataMng>.Inst.cur_player.GetMonsterByTeam(team_id, 1);

        return UIAdventureResult.GetCharacterExpInfo(avatar, monster_1, monster_2);
    }

	/// <summary>
	/// Like the team version, but the monsters come from siege attack team positions 1 and 2.
	/// </summary>
	public static UIAdventureResult.EXP_INFO GetSiegeCharacterExpInfo(int team_id)
	{
		_AVATAR_DATA avatar = SingletonBase<GameDataMng>.Inst.cur_player.GetAvatarBySiegeAttackTeam(team_id);
		_MONSTER_DATA monster_1 = SingletonBase<GameDataMng>.Inst.cur_player.GetMonsterBySiegeAttackTeam(team_id, 1);
		_MONSTER_DATA monster_2 = SingletonBase<GameDataMng>.Inst.cur_player.GetMonsterBySiegeAttackTeam(team_id, 2);

		return UIAdventureResult.GetCharacterExpInfo(avatar, monster_1, monster_2);
	}

    /// <summary>
    /// Fills each slot whose creature is present: level, starting experience, creature row and
    /// communion maximum from dwMix. A missing creature leaves that slot at level 0 with no
    /// creature row and a communion maximum of 0. All three slots then get experience rows for
    /// their level and the level below. For example, level 5 reads rows 5 and 4.
    /// </summary>
    public static UIAdventureResult.EXP_INFO GetCharacterExpInfo(JalbeRix.Struct._AVATAR_DATA avatar, JalbeRix.Struct._MONSTER_DATA monster_1, JalbeRix.Struct._MONSTER_DATA monster_2)
    {
        UIAdventureResult.EXP_INFO exp_info = new EXP_INFO();

        if (avatar != null)
        {
            exp_info.level[0] = avatar.nLevel;
            exp_info.start_exp[0] = avatar.nExp;
            exp_info.tb_creature[0] = TableManager.Inst.m_TABLE_CREATURE[(uint)avatar.nAvatarID];
            if (exp_info.tb_creature[0] != null)
                exp_info.communion_exp_max[0] = (int)exp_info.tb_creature[0].dwMix;
        }
        if (monster_1 != null)
        {
            exp_info.level[1] = monster_1.nLevel;
            exp_info.start_exp[1] = monster_1.nExp;
            exp_info.tb_creature[1] = TableManager.Inst.m_TABLE_CREATURE[(uint)monster_1.nMonsterID];
            if (exp_info.tb_creature[1] != null)
                exp_info.communion_exp_max[1] = (int)exp_info.tb_creature[1].dwMix;
        }
        if (monster_2 != null)
        {
            exp_info.level[2] = monster_2.nLevel;
            exp_info.start_exp[2] = monster_2.nExp;
            exp_info.tb_creature[2] = TableManager.Inst.m_TABLE_CREATURE[(uint)monster_2.nMonsterID];
            if (exp_info.tb_creature[2] != null)
                exp_info.communion_exp_max[2] = (int)exp_info.tb_creature[2].dwMix;
        }

        for (int i = 0; i < UIAdventureResult.player_count; i++)
        {
            exp_info.tb_exp_curr[i] = TableManager.Inst.m_TABLE_EXP.Find(exp_info.level[i]);
            exp_info.tb_exp_prev[i] = TableManager.Inst.m_TABLE_EXP.Find(exp_info.level[i] - 1);
        }

        return exp_info;
    }

    /// <summary>
    /// Applies ShowInit again and stores the packet with its starting values. It fills each
    /// character panel and the reward list, then starts the counter, extra-reward and
    /// stage-complete coroutines. On a loss it hides enemies; it also schedules any auto-play
    /// follow-up.
    /// </summary>
    public void SetResult(JalbeRix.Protocol._PACKET_SERVER_CLIENT_GAME_END RecvPacket)
    {
        this.ShowInit();
        {
            this.EndInfo(RecvPacket);
        }

        {
            if (PlayerRegister.Get != null)
            {
                bool stage_in = SingletonBase<GameDataMng>.Inst.stage_in;
                bool pvp_in = SingletonBase<GameDataMng>.Inst.pvp_in;
                bool siege_in = SingletonBase<GameDataMng>.Inst.siege_in;

                uint player_id = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;
                int team_id = SingletonBase<GameDataMng>.Inst.cur_team_id;
                int player_index = 0;
                // This local is the number of siege attack teams and gives the rows. The class
                // constant player_count gives the slots in each row.
                int player_count = SingletonBase<PlayerControllerMng>.Inst.cur_siege_attack_team_max;
                UIAdventureResultCharacterInfo.MODE mode = UIAdventureResultCharacterInfo.GetMode();

                for (int i = 0; i < player_count; i++)
                {
                    for (int j = 0; j < UIAdventureResult.player_count; j++)
                    {
                        // The panel index is row × 3 + slot. For example, the second team's third
                        // slot is 1×3+2 = 5. Indexes past character_info's length, or with no
                        // panel, are skipped.
                        int index = i * UIAdventureResult.player_count + j;

                        if (this.character_info.Length > index && this.character_info[index])
                        {
                            // Stage mode uses the slot as the player index within the current
                            // team. PvP takes the j-th score's player and that player's team, with
                            // index 0. Siege uses team 10+i and slot j. Any other mode keeps the
                            // current player and team.
                            if (stage_in)
                            {
                                player_index = j;
                            }
                            else if (pvp_in)
                            {
                                player_id = this.multi_play_score[j].dwPlayerID;
                                team_id = SingletonBase<GameDataMng>.Inst.GetPlayerTeamID(player_id);
                            }
                            else if (siege_in)
                            {
                                team_id = 10 + i;
                                player_index = j;
                            }

                            uint level = 0;
                            uint id = 0;
                            _TABLE_CREATURE tb_creature = null;

                            Player player = PlayerRegister.Get.GetPlayer(player_id, team_id, player_index);
                            if (player != null && player.character != null)
                            {
                                level = (uint)player.character.info.dwLevel;
                                // Only the slot-0 player outside siege gives its id; every other
                                // slot passes 0.
                                id = (siege_in || player_index != 0) ? 0 : player.id;
                                tb_creature = player.character.info.tb_creature;
                            }

                            this.character_info[index].SetDefaultInfo(level, id, tb_creature);
                            this.character_info[index].SetMode(mode);
                        }
                    }
                }
            }
        }
        {
            // The reward list gets the siege gains worked out from the EndInfo snapshot.
            result_item_list.Set(RecvPacket, this.siege_gold, this.siege_jewel);
        }

        StartCoroutine("ShowResult");
        // Each flag is true when the packet's matching reward count is above zero.
        StartCoroutine(ShowOtherReward( (RecvPacket.nArenaPointReward > 0), (RecvPacket.nJoinCountReward > 0), (RecvPacket.nVictoriesCountReward > 0) ));
        StartCoroutine("StageComplete");

        // After a loss, enemies are hidden half a second later through Invoke by method name.
        if (SingletonBase<EnemyMng>.Get != null && is_win == false)
        {
            SingletonBase<EnemyMng>.Get.Invoke("SetActiveFalseAll", 0.5f);
        }

        // Normal and challenge stages follow the communion alarm, current-stage auto play or
        // next-stage auto play; next-stage retries the same stage after a loss. On other stages,
        // auto play in party or 3v3 returns to the lobby. So does the debug auto test on the
        // listed stage types. A 1v1 PvP game with current-stage auto play replays after ten
        // seconds.
        if (SingletonBase<StageMng>.Inst.tb_stage != null)
        {
            if(SingletonBase<StageMng>.Inst.tb_stage.is_normal_stage || SingletonBase<StageMng>.Inst.tb_stage.is_challenge_stage)
            {
                if(SingletonBase<GameDataMng>.Inst.is_auto_play == false && SingletonBase<GameDataMng>.Inst.isCommunionAlarm == true)
                {
                    is_goto_lobby = true;
                    Invoke("OnClickLobby", 5f);
                }
                else if (UIDebug.auto_play_test == UIDebug.AUTO_PLAY_TEST.CUR_STAGE || SingletonBase<GameDataMng>.Inst.auto_play == GameDataMng.AUTO_PLAY.CUR_STAGE)
                {
                    Invoke("OnClickCurStage", 5f);
                }
                else if (UIDebug.auto_play_test == UIDebug.AUTO_PLAY_TEST.NEXT_STAGE || SingletonBase<GameDataMng>.Inst.auto_play == GameDataMng.AUTO_PLAY.NEXT_STAGE)
                {
                    if (is_win == true)
                    {
                        // Invoked by name, so it calls the private ClickNextState and skips the
                        // button check in OnClickNextState.
                        Invoke("ClickNextState", 5f);
                    }
                    else
                    {
                        Invoke("OnClickCurStage", 5f);
                    }
                }
            }
            else
            {
                if(SingletonBase<GameDataMng>.Inst.is_auto_play == true)
                {
                    if(SingletonBase<StageMng>.Inst.tb_stage.is_party_stage == true || SingletonBase<StageMng>.Inst.tb_stage.is_pvp_3_3 == true)
                    {
                        Invoke("OnClickLobby", 5f);
                        return;
                    }
                }
                if (UIDebug.is_auto_play_test)
                {
                    if (SingletonBase<StageMng>.Inst.tb_stage.is_party_stage ||
                        SingletonBase<StageMng>.Inst.tb_stage.is_event_stage ||
                        SingletonBase<StageMng>.Inst.tb_stage.is_pvp_stage ||
                        SingletonBase<StageMng>.Inst.tb_stage.is_siege_stage ||
						SingletonBase<StageMng>.Inst.tb_stage.is_guild_stage ||
						SingletonBase<StageMng>.Inst.tb_stage.is_days_stage)
                    {
                        Invoke("OnClickLobby", 5f);
                        return;
                    }
                }
                if(SingletonBase<StageMng>.Inst.tb_stage.is_pvp_1_1 && SingletonBase<GameDataMng>.Inst.auto_play == GameDataMng.AUTO_PLAY.CUR_STAGE)
               {
                    Invoke("OnClickCurStage", 10f);
                }
            }
        }
    }

    /// <summary>
    /// Shows the result panel and counts its figures up over 1.5 seconds of fixed time, choosing
    /// the setter by mode. A last call at weight 1 lands every figure on its exact total. The whole
    /// count is skipped when txt_clear_time is missing. A five-second wait ends the coroutine.
    /// </summary>
    IEnumerator ShowResult()
    {
        if (this.ui_result != null)
            this.ui_result.SetActive(true);

        // 텍스트 카운트 올리기
        float result_start_time = Time.fixedTime;
        float result_time = 1.5f;
        bool is_siege_stage = SingletonBase<StageMng>.Inst.tb_stage != null && SingletonBase<StageMng>.Inst.tb_stage.is_siege_stage;
		bool is_guild_stage = SingletonBase<StageMng>.Inst.tb_stage != null && SingletonBase<StageMng>.Inst.tb_stage.is_guild_stage;
        if (txt_clear_time != null)
        {
            while (result_start_time + result_time > Time.fixedTime)
            {
                // Runs from 0 toward 1 as fixed time passes. Time.fixedTime follows the time
                // scale, so a slowed scale stretches the count.
                float time_weight = (Time.fixedTime - result_start_time) / result_time;

                if (SingletonBase<GameDataMng>.Inst.stage_in)
                {
                    this.SetStageResultUI(time_weight);
                }
                else if (SingletonBase<GameDataMng>.Inst.pvp_in)
                {
                    this.SetPvPResultUI(time_weight);
                }
                else if (SingletonBase<GameDataMng>.Inst.siege_in && is_siege_stage == true)
                {
                    this.SetSiegeResultUI(time_weight);
                }
				else if(SingletonBase<GameDataMng>.Inst.siege_in && is_guild_stage == true)
				{
					this.SetGuildwarResultUI(time_weight);
				}

                yield return null;
            }

            if (SingletonBase<GameDataMng>.Inst.stage_in)
            {
                this.SetStageResultUI(1f);
            }
            else if (SingletonBase<GameDataMng>.Inst.pvp_in)
            {
                this.SetPvPResultUI(1f);
            }
            else if (SingletonBase<GameDataMng>.Inst.siege_in && is_siege_stage == true)
            {
                this.SetSiegeResultUI(1f);
            }
			else if(SingletonBase<GameDataMng>.Inst.siege_in && is_guild_stage == true)
			{
				this.SetGuildwarResultUI(1f);
			}
        }

        yield return new WaitForSeconds(5f);
    }

    /// <summary>
    /// After two seconds, it opens the extra-reward panel and passes the three flags.
    /// </summary>
    IEnumerator ShowOtherReward(bool ArenaPointReward, bool JoinCountReward, bool VictoriesCountReward)
    {
        yield return new WaitForSeconds(2f);

        UIAdventureOtherReward ui_adventure_other_reward = SingletonBase<UIMng>.Inst.AddUI<UIAdventureOtherReward>(UIMng.UIID.ADVENTURE_OTHER_REWARD);
        if (ui_adventure_other_reward)
            ui_adventure_other_reward.SetArenaReward(ArenaPointReward, JoinCountReward, VictoriesCountReward);
    }

	string GetClearTimeString(float time_weight)
	{
		// The clear time counts up from zero. For example, 90 seconds at weight 0.5 shows 45
		// seconds through StringMng.GetTimeString.
		return StringMng.GetTimeString((int)Mathf.Lerp(0, this.clear_time, time_weight));
	}

    string GetGoldString(float time_weight)
    {
        // Counts from the held gold to final_gold with group separators. For example, 1000 to 1250
        // at weight 0.4 shows "1,100".
        return ((int)Mathf.Lerp(init_gold, final_gold, time_weight)).ToString("#,##0");
    }

    string GetArenaPointString(float time_weight)
    {
        // An empty string is returned without a stage table or on practice stages.
        string point_str = string.Empty;
        if(SingletonBase<StageMng>.Inst.tb_stage != null && ! SingletonBase<StageMng>.Inst.tb_stage.is_practice)
        {
            // The total and the gain both count up. For example, 1200 to 1230 at weight 0.5 gives
            // a point of 1215 and a plus of 15.
            int point = (int)Mathf.Lerp(prev_arena_point, curr_arena_point, time_weight);
            int plus = (int)Mathf.Lerp(0, (this.curr_arena_point - this.prev_arena_point), time_weight);
            point_str = StringMng.GetTotalPlusCount(point, plus);
        }
        return point_str;
    }

	string GetJoinCountString(float time_weight)
	{
		return StringMng.GetLoopCountString((int)Mathf.Lerp(0, this.joint_count, time_weight));
	}

	string GetVictoriesCountString(float time_weight)
	{
		return StringMng.GetVictoriesCount((int)Mathf.Lerp(0, this.victories_count, time_weight));
	}

	string GetSiegeGoldString(float time_weight)
	{
		// Shows the whole storage counting from the saved value to the packet total, while
		// result_item_list gets only the difference.
		return ((int)Mathf.Lerp(this.prev_siege_gold, this.curr_siege_gold, time_weight)).ToString("#,##0");
	}

	string GetSiegeJewelString(float time_weight)
	{
		return ((int)Mathf.Lerp(this.prev_siege_jewel, this.curr_siege_jewel, time_weight)).ToString("#,##0");
	}

	/// <summary>
	/// Sets the clear time and gold labels, then moves each slot's experience bar. When
	/// CalcCharacterInfo reports a level-up, it plays that panel's level-up and skill notice for
	/// the old and new levels and raises the global is_levelup flag. Levels are updated in
	/// cur_exp_info, so later frames start from the new level.
	/// </summary>
	void SetStageResultUI(float time_weight)
	{
		if (this.txt_clear_time)
		{
			this.txt_clear_time.text = this.GetClearTimeString(time_weight);
		}

		if (this.txt_gold)
		{
			this.txt_gold.text = this.GetGoldString(time_weight);
		}

		for (int i = 0; i < UIAdventureResult.player_count; i++)
		{
			// Experience is a running total lerped from the snapshot to the packet's value for
			// this team key and slot. CalcCharacterInfo compares it with each level's GetExpMax.
			float start_exp = Mathf.Lerp(this.cur_exp_info.start_exp[i], this.end_exp[this.cur_index, i], time_weight);
			float communion_exp_percent = 0;
			float exp_percent = 0;

			// Read before CalcCharacterInfo can raise the level, so SkillNotice gets both the old
			// and the new level.
			int prev_level = this.cur_exp_info.level[i];
			if (UIAdventureResult.CalcCharacterInfo(i, start_exp, ref communion_exp_percent, ref exp_percent, this.cur_exp_info))
			{
				if (i < character_info.Length && character_info[i] != null)
				{
					character_info[i].LevelUp();
					character_info[i].SkillNotice(prev_level, this.cur_exp_info.level[i]);
					SingletonBase<GameDataMng>.Inst.is_levelup = true;
				}
			}

			if (i < character_info.Length && character_info[i] != null)
			{
				character_info[i].SetStageInfo(communion_exp_percent, exp_percent, this.cur_exp_info.level[i]);
			}
		}
	}

    /// <summary>
    /// Climbs levels while the exp total reaches the current row's maximum, shifting rows as it
    /// goes, and stops when no row is found for the next level. It returns whether any level was
    /// gained. The exp bar is the share of the band between the previous and current maximum. For
    /// example, 100 to 250 with exp 175 gives 0.5. The communion share is exp over
    /// communion_exp_max, capped at 1.
    /// </summary>
    public static bool CalcCharacterInfo(int index, float exp, ref float communion_exp_percent, ref float exp_percent, UIAdventureResult.EXP_INFO exp_info)
    {
        bool is_level_up = false;

        // 캐릭터일 경우 최대 레벨 제한에 따른 계산 수정때문에 is_player 를 추가해줌
        bool is_player = (index == 0);
        while (exp_info.tb_exp_curr[index] != null && exp_info.tb_exp_curr[index].GetExpMax(is_player) <= exp)
        {
            is_level_up = true;
            exp_info.tb_exp_prev[index] = exp_info.tb_exp_curr[index];
            // The level goes up by one before the next row is looked up, so the row found belongs
            // to the new level.
            exp_info.tb_exp_curr[index] = TableManager.Inst.m_TABLE_EXP.Find(++exp_info.level[index]);

            if (is_player)
            {
                // Runs once for each avatar level crossed, marking skill images as new.
                UINewImage.ProcessAll(UINewImage.TYPE.SKILL);
            }
        }

        // 캐릭터일 경우 최대 레벨 제한에 따른 계산 수정때문에 is_player 를 추가해줌
        float exp_curr = (float)(exp_info.tb_exp_prev[index] == null ? 0 : exp_info.tb_exp_prev[index].GetExpMax(is_player));
        float exp_next = (float)(exp_info.tb_exp_curr[index] == null ? 0 : exp_info.tb_exp_curr[index].GetExpMax(is_player));

        exp_percent = (exp - exp_curr) / (exp_next - exp_curr);
        communion_exp_percent = ((float)exp / (float)exp_info.communion_exp_max[index]);

        if (communion_exp_percent > 1.0f)
            communion_exp_percent = 1.0f;

        return is_level_up;
    }

    /// <summary>
    /// Counts up arena points, joins and wins, then passes each of the first three score entries to
    /// the panel at the same index.
    /// </summary>
    void SetPvPResultUI(float time_weight)
    {
        if (this.txt_arena_point)
        {
            this.txt_arena_point.text = this.GetArenaPointString(time_weight);
        }
        if (this.txt_join_count)
        {
            this.txt_join_count.text = this.GetJoinCountString(time_weight);
        }
        if (this.txt_victories_count)
        {
            this.txt_victories_count.text = this.GetVictoriesCountString(time_weight);
        }

        for (int i = 0; i < UIAdventureResult.player_count; i++)
        {
            if (i < character_info.Length && character_info[i] != null)
            {
                character_info[i].SetPVPInfo(this.multi_play_score[i], time_weight);
            }
        }
    }

    /// <summary>
    /// Sets the clear time, arena points and siege storage counters. It then spreads a 2×3 grid of
    /// kill counts from siege_kill_count[team, slot] over panels team×3+slot, matching the layout
    /// SetResult used.
    /// </summary>
    void SetSiegeResultUI(float time_weight)
    {
        if (this.txt_clear_time)
        {
            this.txt_clear_time.text = this.GetClearTimeString(time_weight);
        }

        if (this.txt_arena_point)
        {
            this.txt_arena_point.text = this.GetArenaPointString(time_weight);
        }

        if (this.txt_siege_gold)
        {
            this.txt_siege_gold.text = this.GetSiegeGoldString(time_weight);
        }
        if (this.txt_siege_jewel)
        {
            this.txt_siege_jewel.text = this.GetSiegeJewelString(time_weight);
        }

        int order_max = 2;
        int player_max = 3;

        for (int i = 0; i < order_max; i++)
        {
            for (int j = 0; j < player_max; j++)
            {
                int index = i * player_max + j;

                if (index < character_info.Length && character_info[index] != null)
                {
                    character_info[index].SetSiegeInfo( (int)SingletonBase<GameDataMng>.Inst.siege_kill_count[i,j], time_weight);
                }
            }
        }
    }

	/// <summary>
	/// Arena points and tokens are set to their final values on every call, so only the clear time
	/// and kill counts animate.
	/// </summary>
	void SetGuildwarResultUI(float time_weight)
	{
		if (this.txt_clear_time)
		{
			this.txt_clear_time.text = this.GetClearTimeString(time_weight);
		}
	
		if (this.txt_guild_ArenaPoint)
		{
			this.txt_guild_ArenaPoint.text = StringMng.GetPointString(curr_arena_point);
		}

		if(this.txt_guild_token)
		{
			this.txt_guild_token.text = guildwar_Token.ToString();
		}

		int order_max = 2;
		int player_max = 3;

		for (int i = 0; i < order_max; i++) 
		{
			for (int j = 0; j < player_max; j++) 
			{
				int index = i * player_max + j;

				if (index < character_info.Length && character_info[index] != null) 
				{
					character_info[index].SetSiegeInfo( (int)SingletonBase<GameDataMng>.Inst.siege_kill_count[i,j], time_weight);
				}
			}
		}
	}

    /// <summary>
    /// Tells the triggers the stage is complete and waits one frame. It disables cutscene AI, stops
    /// the player's controller and summons, and plays the success or failure action. It turns off
    /// the player's AI and moves the camera over half a second to face the player from the front.
    /// It also turns on the depth of field that OnDestroy turns off.
    /// </summary>
    IEnumerator StageComplete()
    {
        if (SingletonBase<TriggerMng>.Get)
            SingletonBase<TriggerMng>.Get.StageComplete();

        yield return null;

        {
            if (SingletonBase<CameraMng>.Inst.cutscene)
            {
                SingletonBase<CameraMng>.Inst.cutscene.FindCharacterAiConroller();
                SingletonBase<CameraMng>.Inst.cutscene.SetAiControllerDisable();
            }

            if (SingletonBase<PlayerControllerMng>.Get && SingletonBase<PlayerControllerMng>.Get.cur)
            {
                PlayerController player_controller = SingletonBase<PlayerControllerMng>.Get.cur;
                player_controller.Change_0();
                player_controller.SummonStop();

                Player player = player_controller.player;
                if (player)
                {
                    if (is_win) player.character.SuccessComplete();
                    else player.character.FailComplete();

                    if (player.ai_controller)
                    {
                        player.ai_controller.gameObject.SetActive(false);
                    }

                    if (SingletonBase<CameraMng>.Get)
                    {
                        // 3. 플레이어 보여주기
                        float player_angle_y = MathUtil.Angle0360( player.character.cached_transform.eulerAngles.y );
                        // The camera yaw faces the player's front, at the player's yaw minus 180.
                        // For example, a player at 30 degrees gives -150, resolved by GetNearAngle
                        // against the current camera yaw.
                        float camera_angle_y = MathUtil.GetNearAngle(SingletonBase<CameraMng>.Get.controller.m_vAngle.y, player_angle_y - 180f);
                        Vector3 pos_offset = new Vector3(-0.8f, 1f, 0f);
                        Vector3 angle = new Vector3(5f, camera_angle_y, 0f);

                        // 위치와 앵글 셋
                        MathUtil.RotateY(ref pos_offset, player_angle_y * Mathf.Deg2Rad);
                        // Turning off multi-target framing and clearing Target_2 leaves the player
                        // as the only camera target before the offset, angle and zoom changes run.
                        SingletonBase<CameraMng>.Get.controller.targets_info.enabled = false;
                        SingletonBase<CameraMng>.Get.controller.Target = player.gameObject;
                        SingletonBase<CameraMng>.Get.controller.Target_2 = null;
                        SingletonBase<CameraMng>.Get.controller.PosOffsetChange(pos_offset, 0.5f, true);
                        SingletonBase<CameraMng>.Get.controller.AngleChange(angle, 0.5f, true);
                        SingletonBase<CameraMng>.Get.controller.ZoomChange(3.7f, 0.5f, true);

                        SingletonBase<CameraMng>.Get.DepthOfFieldEnable(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs the reward pick until a choice is confirmed. It restores the music muted in ShowInit
    /// and plays the box theme. Each round hides the buttons, shows the price, lays out the boxes
    /// and waits for their animations and a pick. A round ends on CONFIRM; on MORE_SELECT it starts
    /// over with one box fewer, because reward_click_count has grown.
    /// </summary>
    IEnumerator ShowSelectItem()
    {
        if (this.ui_select_item == null)
            yield break;

        // Looks up shop row 10201 for the more-select price.
        tb_shop_more_select = TableManager.Inst.m_TABLE_SHOP.Find(10201);

        if (this.bgm_mute_revert != SingletonBase<SoundMng>.Inst.BGM_Mute)
        {
            SingletonBase<SoundMng>.Inst.BGM_Mute_Deferred(this.bgm_mute_revert);
        }

        SingletonBase<SoundMng>.Inst.PlayBGM("Sound/Interface/boxbuck", true);

        while (true)
        {
            if (this.ui_button_ok) this.ui_button_ok.gameObject.SetActive(false);

            if (this.ui_button_more_select) this.ui_button_more_select.gameObject.SetActive(false);
            if (this.ui_button_more_select_ad) this.ui_button_more_select_ad.gameObject.SetActive(false);

            if (this.txt_more_select && tb_shop_more_select != null)
            {
                this.txt_more_select.text = tb_shop_more_select.fPriceValue.ToString();
            }

            this.SetSelectItem();
            this.CountDownStop();
            this.ui_select_item.SetActive(true);
            this.select_item_state = SELECT_ITEM_STATE.START_ANIMATION;

            // Each wait also accepts every later state. A jump straight to CONFIRM, as from the
            // countdown's auto-confirm, passes all three loops.
            while (this.select_item_state != SELECT_ITEM_STATE.READY &&
                this.select_item_state != SELECT_ITEM_STATE.SELECT_ANIMATION &&
                this.select_item_state != SELECT_ITEM_STATE.CONFIRM)
            {
                yield return null;
            }

            while (this.select_item_state != SELECT_ITEM_STATE.SELECT_ANIMATION &&
                this.select_item_state != SELECT_ITEM_STATE.CONFIRM)
            {
                yield return null;
            }

            while (this.select_item_state != SELECT_ITEM_STATE.CONFIRM &&
                this.select_item_state != SELECT_ITEM_STATE.MORE_SELECT)
            {
                yield return null;
            }

            // Leaves on CONFIRM and starts another round on MORE_SELECT.
            if (this.select_item_state == SELECT_ITEM_STATE.CONFIRM)
            {
                break;
            }
            else if (this.select_item_state == SELECT_ITEM_STATE.MORE_SELECT)
            {
                continue;
            }
        }

        this.select_item_state = SELECT_ITEM_STATE.END;
    }

    void SetSelectItem()
    {
        // Boxes left = total boxes − picks made. For example, 3 boxes with 1 pick leaves 2.
        int reward_max = ui_item_selects.Length - reward_click_count;

        float width = 400f;
        // Centres the boxes 400 apart. Three boxes sit at −400, 0 and 400; two sit at −200 and
        // 200.
        float item_pos_x = -(width / 2) * (reward_max - 1);
        Vector3 pos = Vector3.zero;

        for (int i = 0; i < ui_item_selects.Length; i++)
            ui_item_selects[i].gameObject.SetActive(false);

        // The reward indexes not yet picked, from reward_click_count up to the last, dealt out to
        // the visible boxes in random order.
        List<int> reward_array = new List<int>();
        for (int i = reward_click_count; i < ui_item_selects.Length; i++)
            reward_array.Add(i);

        for (int i = 0; i < reward_max; i++)
        {
            int array_index = UnityEngine.Random.Range(0, reward_array.Count);
            int index = reward_array[array_index];
            reward_array.RemoveAt(array_index);

            _REWARD reward = SingletonBase<GameDataMng>.Inst.Reward[index];
            pos.x = item_pos_x + (width * i);

            {
                if(reward != null)
                {
                    // A null reward leaves the box showing whatever item it held before.
                    ui_item_selects[i].SetItem(reward.nItemID, reward.nCount);
                }
                ui_item_selects[i].SetBoxColor(Color.white);
                ui_item_selects[i].SetPosition(pos);
                ui_item_selects[i].Close();
                // Clicks stay off, with rotation NONE, until SetItemClickPossible switches them on
                // after the opening animation.
                ui_item_selects[i].On_AnimationEnd = OnStartAnimationEnd;
                ui_item_selects[i].On_Click = OnClickItem;
                ui_item_selects[i].click_rotation = UIItemSelect.CLICK_ROTATION.NONE;
                ui_item_selects[i].gameObject.SetActive(true);
                ui_item_selects[i].StartAnimation();
            }
        }
    }

    /// <summary>
    /// Each box's opening animation calls this. After a pick has started it does nothing. Otherwise
    /// it marks the round READY and enables clicks 0.1 seconds later.
    /// </summary>
    public void OnStartAnimationEnd()
    {
        if (this.select_item_state == SELECT_ITEM_STATE.SELECT_ANIMATION)
            return;

        this.select_item_state = SELECT_ITEM_STATE.READY;
        Invoke("SetItemClickPossible", 0.1f);
    }

    void SetItemClickPossible()
    {
        // All boxes get ONCE, hidden ones too. The countdown restarts, so each box that finishes
        // its animation restarts the five seconds.
        int item_max = ui_item_selects.Length;
        for (int i = 0; i < item_max; i++)
        {
            ui_item_selects[i].click_rotation = UIItemSelect.CLICK_ROTATION.ONCE;
        }

        StopCoroutine("CountDown");
        StartCoroutine("CountDown", 5f);
    }

    /// <summary>
    /// Shows the countdown labels and updates the text about once a second with the rounded-up time
    /// left, 5 down to 1 for five seconds. It then shows "0" and waits a second. After that it
    /// clicks a random visible box and schedules auto-confirm five seconds later.
    /// </summary>
    IEnumerator CountDown(float time)
    {
        if (this.txt_count_down)    txt_count_down.gameObject.SetActive(true);
        if (this.txt_count_down_title)  txt_count_down_title.gameObject.SetActive(true);

        float countdown_start_time = Time.time;
        float countdown_end_time = countdown_start_time + time;

        while (Time.time <= countdown_end_time)
        {
            float remain_time = countdown_end_time - Time.time;

            if (this.txt_count_down)
                this.txt_count_down.text = Mathf.Ceil(remain_time).ToString();

            yield return new WaitForSeconds(1f);
        }

        if (this.txt_count_down)
            this.txt_count_down.text = "0";

        yield return new WaitForSeconds(1f);

        {
            Invoke("OnClickSelectOK", 5f);
            // Random.Range with integers excludes its maximum, so the index covers only the
            // visible boxes. For example, after one pick it is 0 or 1.
            int random_index = UnityEngine.Random.Range(0, ui_item_selects.Length - reward_click_count);
            if (ui_item_selects[random_index])
                ui_item_selects[random_index].OnClick();
        }
    }

    /// <summary>
    /// Stops the countdown by name and hides both of its labels.
    /// </summary>
    void CountDownStop()
    {
        StopCoroutine("CountDown");
        if (this.txt_count_down)    txt_count_down.gameObject.SetActive(false);
        if (this.txt_count_down_title)  txt_count_down_title.gameObject.SetActive(false);
    }

    void OnClickItem()
    {
        // 아이템 버튼 클릭시 카운트 다운 정지
        CountDownStop();
        // 아이템 클릭후 선택 애니메이션 실행
        {
            // SELECT_ANIMATION also makes OnStartAnimationEnd ignore late animation ends.
            this.select_item_state = SELECT_ITEM_STATE.SELECT_ANIMATION;

            int reward_max = ui_item_selects.Length - reward_click_count;

            // Boxes whose rotation is NONE get the next unpicked reward. The others get the ones
            // after it in order; they are also dimmed and locked. For example, on the first pick
            // with box 1 at NONE: box 0 gets Reward[1], box 1 gets Reward[0] and box 2 gets
            // Reward[2].
            int reward_click_index = 0;
            int ui_select_index = 1;

            for (int i = 0; i < reward_max; i++)
            {
                if (ui_item_selects[i].click_rotation == UIItemSelect.CLICK_ROTATION.NONE)
                {
                    reward_click_index = 0;
                    ui_item_selects[i].SetBoxColor(Color.white);
                }
                else
                {
                    reward_click_index = ui_select_index++;
                    ui_item_selects[i].SetBoxColor(new Color(0.25f, 0.25f, 0.25f));
                    ui_item_selects[i].click_rotation = UIItemSelect.CLICK_ROTATION.NONE;
                }

                ui_item_selects[i].SetItem(SingletonBase<GameDataMng>.Inst.Reward[reward_click_index + reward_click_count]);
                ui_item_selects[i].OpenAnimation();
            }
        }

        if (ui_button_ok)
            ui_button_ok.gameObject.SetActive(true);

        // Both more-select buttons appear only after the first pick.
        if (this.reward_click_count == 0)
        {
            if (ui_button_more_select)
                ui_button_more_select.gameObject.SetActive(true);
            if (ui_button_more_select_ad)
                ui_button_more_select_ad.gameObject.SetActive(true);
        }

        // The count grows after the layout is used, so the next round starts at the next reward
        // index and shows one box fewer.
        reward_click_count++;
    }

    /// <summary>
    /// Cancels any pending auto-confirm, ends the pick round with CONFIRM and hides the panel.
    /// </summary>
    public void OnClickSelectOK()
    {
        if (this.IsInvoking("OnClickSelectOK"))
            this.CancelInvoke("OnClickSelectOK");

        this.select_item_state = SELECT_ITEM_STATE.CONFIRM;
        if (this.ui_select_item != null)
            this.ui_select_item.SetActive(false);
    }

    /// <summary>
    /// Cancels the auto-confirm first, so the pick waits for another action even if the price check
    /// fails. It asks for the extra pick with cash only when the shop row exists and CheckCash
    /// passes.
    /// </summary>
    public void OnClickMoreSelect()
    {
        if (this.IsInvoking("OnClickSelectOK"))
            this.CancelInvoke("OnClickSelectOK");

        if(tb_shop_more_select == null || ! SingletonBase<UIMng>.Inst.CheckCash((int)tb_shop_more_select.fPriceValue, true))
            return;

        this.SendMoreSelect(false);
    }

    /// <summary>
    /// Checks the limit for shop entry 105, then loads a rewarded ad. Its callback asks for the
    /// extra pick as a video reward.
    /// </summary>
    public void OnClickMoreSelectAd()
    {
        if (this.IsInvoking("OnClickSelectOK"))
            this.CancelInvoke("OnClickSelectOK");

        if (!SingletonBase<UIMng>.Inst.CheckShopLimitCount(105, true))
            return;

        SingletonBase<AdMng>.Inst.LoadRewardBasedAd
        (
            delegate
            {
                this.SendMoreSelect(true);
            }
        );
    }

    /// <summary>
    /// Sends the extra-reward request with the chosen money type. MoreSelect is what moves the pick
    /// loop on to its next round.
    /// </summary>
    void SendMoreSelect(bool is_ad)
    {
        eMONEYTYPE eMoneyType = is_ad ? eMONEYTYPE.MONEYTYPE_VIDEOREWARD : eMONEYTYPE.MONEYTYPE_CASH;
        SingletonBase<SocketMng>.Inst.PacketManager.Send_Game_Reward(0, eMoneyType);
    }

    /// <summary>
    /// Sets MORE_SELECT, which makes ShowSelectItem start another round.
    /// </summary>
    public void MoreSelect()
    {
        this.select_item_state = SELECT_ITEM_STATE.MORE_SELECT;
    }

    /// <summary>
    /// Sends the go-to-lobby packet or loads the lobby directly. Either way it restores the music
    /// mute state changed in ShowInit.
    /// </summary>
    void Lobby(bool send_packet)
    {
        if (send_packet)
            SingletonBase<SocketMng>.Inst.PacketManager.Send_Goto_Lobby();
        else
            SingletonBase<UIMng>.Inst.LoadLobby(true);

        // 로딩끝나고 로비 들어갔을때 BGM 씹히는 걸 방지하기 위해서 음소거 상태 복구
        if (this.bgm_mute_revert != SingletonBase<SoundMng>.Inst.BGM_Mute)
        {
            SingletonBase<SoundMng>.Inst.BGM_Mute_Deferred(this.bgm_mute_revert);
        }
    }
    
    /// <summary>
    /// Cancels every pending Invoke on this object. Coming from the agora or field, it asks for a
    /// fast agora return. Otherwise, after the last stage it moves the stage index on when the next
    /// stage can load. It then clears the UI command queue. Without is_goto_lobby, it resets auto
    /// play except on party and 3v3 stages and queues the list screen for the mode. With
    /// is_goto_lobby, it only resets auto play.
    /// </summary>
    public void OnClickLobby()
    {
        this.CancelInvoke();

        if (GameDataMng.game_state_prev == GameDataMng.GAME_STATE.AGORA || GameDataMng.game_state_prev == GameDataMng.GAME_STATE.FIELD)
        {
            SingletonBase<GameDataMng>.Inst.is_fast_agora = true;
            Lobby(true);
        }
        else
        {
            int stage = (int)SingletonBase<StageMng>.Inst.cur_stage_index;
			
            if (SingletonBase<GameDataMng>.Inst.is_last_stage)
            {
                uint next_stage = (uint)UINewStageList.GetNextStageTableIndex(stage);
                if (SingletonBase<StageMng>.Inst.LoadPossible(next_stage))
                    SingletonBase<GameDataMng>.Inst.stage_table_index = next_stage;
            }

            SingletonBase<UIMng>.Inst.ui_command_reserve.Clear();
            if (!this.is_goto_lobby)
            {
                // 파티/이벤트 스테이지가 아닐경우 오토 초기화
                if (!SingletonBase<StageMng>.Inst.tb_stage.is_party_stage && !SingletonBase<StageMng>.Inst.tb_stage.is_pvp_3_3)
                    SingletonBase<GameDataMng>.Inst.auto_play = GameDataMng.AUTO_PLAY.NONE;

                if (SingletonBase<GameDataMng>.Inst.stage_in)
                {
                    if (SingletonBase<StageMng>.Inst.tb_stage.is_party_stage)
                        SingletonBase<UIMng>.Inst.ui_command_reserve.Enqueue(new UIMng.UI_COMMAND(UIMng.UIID.PARTY_STAGE_LIST, true));
                    else if (SingletonBase<StageMng>.Inst.tb_stage.is_event_stage)
                        SingletonBase<UIMng>.Inst.ui_command_reserve.Enqueue(new UIMng.UI_COMMAND(UIMng.UIID.EVENT_STAGE_LIST, true));
                    else if (SingletonBase<StageMng>.Inst.tb_stage.is_days_stage)
                        SingletonBase<UIMng>.Inst.ui_command_reserve.Enqueue(new UIMng.UI_COMMAND(UILobbyTop.LOBBY_STATE.ARENA_LIST));
                    else if (SingletonBase<StageMng>.Inst.tb_stage.is_challenge_stage)
                        SingletonBase<UIMng>.Inst.ui_command_reserve.Enqueue(new UIMng.UI_COMMAND(UIMng.UIID.CHALLENGE_STAGE_LIST, true));
                    else
                        SingletonBase<UIMng>.Inst.ui_command_reserve.Enqueue(new UIMng.UI_COMMAND(UILobbyTop.LOBBY_STATE.STAGE_LIST));
                }
                else if (SingletonBase<StageMng>.Inst.tb_stage != null && !SingletonBase<StageMng>.Inst.tb_stage.is_practice)
                {
                    if (SingletonBase<GameDataMng>.Inst.pvp_in)
                    {
                        SingletonBase<UIMng>.Inst.ui_command_reserve.Enqueue(new UIMng.UI_COMMAND(UILobbyTop.LOBBY_STATE.ARENA_LIST));
                        // The string names the ARENA_LIST handler to call: OnClickPVP for 1v1 and
                        // OnClickTVT for every other PvP stage.
                        SingletonBase<UIMng>.Inst.ui_command_reserve.Enqueue(new UIMng.UI_COMMAND(UIMng.UIID.ARENA_LIST, (SingletonBase<StageMng>.Inst.tb_stage.is_pvp_1_1 == false) ? "OnClickTVT" : "OnClickPVP"));
                    }
                    else if (SingletonBase<GameDataMng>.Inst.siege_in)
                    {
						// GUILD_ADD
						if(SingletonBase<StageMng>.Inst.tb_stage.is_guild_stage)
						{
							SingletonBase<UIMng>.Inst.ui_command_reserve.Enqueue(new UIMng.UI_COMMAND(UILobbyTop.LOBBY_STATE.GUILDWAR_START));
							// Guild stages queue the guild-war start state and open its UI with
							// argument 0.
							SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.openGuildWarStartUI(0);
						}
						else
						{
	                        SingletonBase<UIMng>.Inst.ui_command_reserve.Enqueue(new UIMng.UI_COMMAND(UILobbyTop.LOBBY_STATE.ARENA_LIST));
	                        SingletonBase<UIMng>.Inst.ui_command_reserve.Enqueue(new UIMng.UI_COMMAND(UIMng.UIID.ARENA_LIST, "OnClickSiege"));
						}
                    }
                }
			}
            // goto_lobby 를 선택했으면 오토 초기화
            else
                SingletonBase<GameDataMng>.Inst.auto_play = GameDataMng.AUTO_PLAY.NONE;

            SingletonBase<GameDataMng>.Inst.is_fast_pvp = false;
            Lobby(true);
        }
    }

    /// <summary>
    /// Cancels pending Invokes and replays the stage that just ended through the fast-start path.
    /// </summary>
    public void OnClickCurStage()
    {
        this.CancelInvoke();
        this.is_cur_stage_click = true;

        SingletonBase<GameDataMng>.Inst.stage_table_index = SingletonBase<StageMng>.Inst.cur_stage_index;
        OnClickFastStart();
    }

    /// <summary>
    /// Ignores the click when the next-stage button is inactive or disabled.
    /// </summary>
    public void OnClickNextState()
    {
        if ((ui_button_next_stage.isActiveAndEnabled == false || ui_button_next_stage.isEnabled == false))
        {
            return;
        }
        else
        {
            ClickNextState();
        }
    }

    /// <summary>
    /// Cancels pending Invokes and finds the next stage. If it cannot load, a message appears.
    /// Under auto play or the debug auto test, it starts at once. Otherwise it queues the stage
    /// list and its OnClickStart handler before going to the lobby.
    /// </summary>
    private void ClickNextState()
    {
        this.CancelInvoke();
        this.is_cur_stage_click = false;

        {
            uint next_stage = (uint)UINewStageList.GetNextStageTableIndex((int)SingletonBase<StageMng>.Inst.cur_stage_index);
            if (SingletonBase<StageMng>.Inst.LoadPossible(next_stage) == false)
            {
                SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(I2.Loc.ScriptLocalization.Get("NoNextStage"));
                return;
            }
            else
            {
                SingletonBase<GameDataMng>.Inst.stage_table_index = next_stage;

                if (SingletonBase<GameDataMng>.Inst.is_auto_play || UIDebug.is_auto_play_test)
                {
                    this.OnClickFastStart();
                }
                else
                {
                    SingletonBase<UIMng>.Inst.ui_command_reserve.Clear();
                    SingletonBase<UIMng>.Inst.ui_command_reserve.Enqueue(new UIMng.UI_COMMAND(UILobbyTop.LOBBY_STATE.STAGE_LIST));
                    SingletonBase<UIMng>.Inst.ui_command_reserve.Enqueue(new UIMng.UI_COMMAND(UIMng.UIID.STAGE_LIST, "OnClickStart"));

                    this.Lobby(true);
                }
            }
        }
    }

    public void OnClickPrevStage()
    {
        if ((ui_button_prev_stage.isActiveAndEnabled == false || ui_button_prev_stage.isEnabled == false))
        {
            return;
        }
        this.CancelInvoke();
        this.is_cur_stage_click = false;
        {
            uint prev_stage = (uint)UINewStageList.GetPrevStageTableIndex((int)SingletonBase<StageMng>.Inst.cur_stage_index);
            // When GetPrevStageTableIndex returns the current index, there is no earlier stage,
            // and the same message as for an unloadable stage appears.
            if (SingletonBase<StageMng>.Inst.cur_stage_index == prev_stage || SingletonBase<StageMng>.Inst.LoadPossible(prev_stage) == false)
            {
                SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(I2.Loc.ScriptLocalization.Get("NoPrevStage"));
                return;
            }
            else
            {
                SingletonBase<GameDataMng>.Inst.stage_table_index = prev_stage;
                this.OnClickFastStart();
            }
        }
    }

    /// <summary>
    /// When Check_Game_Start refuses the stage, a manual player stays on the result screen, while
    /// auto play leaves for the lobby. A lost normal stage under auto play shows a message box
    /// whose OK leads to the lobby. Otherwise it flags a fast 1v1 PvP or a fast start and sends the
    /// lobby packet.
    /// </summary>
    public void OnClickFastStart()
    {
        if (SingletonBase<UIMng>.Inst.Check_Game_Start((int)SingletonBase<GameDataMng>.Inst.stage_table_index, false) == false)
        {
            if (SingletonBase<GameDataMng>.Inst.is_auto_play == false)
                return;

            StopAutoPlay();
            return;
        }
        else
        {
            if (!this.is_win && SingletonBase<GameDataMng>.Inst.is_auto_play == true && SingletonBase<GameDataMng>.Inst.normal_stage_in)
            {
                StopAutoPlayMessagebox(I2.Loc.ScriptLocalization.Get("DieCharacterStopAuto"));
                return;
            }
        }

        // pvp 대전 버튼의 설정으로 인한 변경값 초기화
        if (SingletonBase<StageMng>.Inst.tb_stage != null) {
            if(SingletonBase<StageMng>.Inst.tb_stage.is_pvp_1_1)
            {
                SingletonBase<GameDataMng>.Inst.is_fast_pvp = true;
            }
            else
            {
                SingletonBase<GameDataMng>.Inst.is_fast_start = true;
            }
        }
        
        Lobby(true);
    }
}
