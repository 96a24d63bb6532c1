/*
 * Decides whether one tutorial step may run and, if so, shows it. Awake disables the component
 * when the player's saved progress for play_tutorial_state already reaches cur_state_index, and
 * otherwise schedules hiding stage_start_target. OnEnable either queues the component with
 * TutorialMng under req_lobby_state or calls ApplyTrigger at once. ApplyTrigger re-runs CheckFlag,
 * opens the control-stop UI, records the active tutorial on the player, then invokes Apply or
 * ApplyPopup after m_delay. Apply saves progress locally or through TutorialMng.SetTutorialPacket,
 * which calls Apply back, then takes one path: item or monster request, a SendMessage call,
 * opening a UI, or pointing an arrow and talk box at targets found by SetTargetObj and
 * SetTargetObjList; next_trigger and fail_trigger chain further components.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Public fields are serialized by Unity, so each instance on a scene object carries its own step
/// configuration, conditions and display choice.
/// </summary>
public class TriggerTutorial : MonoBehaviour 
{
    // <- 강제로 발동시키는 트리거의 경우
    public bool m_bStartEnable;     // Start 

    // <- Start or Enable에서 호출되는 경우 강제로 Apply 시키는 경우
    public bool m_bImmediately;

    /// <summary>
    /// In OnEnable a true value forces queuing with TutorialMng, regardless of m_bImmediately and
    /// the result of CheckFlag.
    /// </summary>
    public bool m_bForceDelay;
    
    // <- 다음 스텝에서 Reserve 트리거를 발동시키는 경우 체크한다.
    // -> 설정된 타입(eTUTORIAL) 중에 설정된 Index가 되면 실행한다.
    public bool m_bReadDelayTrigger;

    /// <summary>
    /// Seconds passed to Invoke in ApplyTrigger before Apply or ApplyPopup runs.
    /// </summary>
    public float m_delay;

    // <- 강제로 상태변경을 하는 경우 처리
    public bool send_packet;
    /// <summary>
    /// When set, Apply marks the tutorial finished by sending nTutorialEnd and resetting the
    /// player's tutorial_type to END. Like send_packet, it is cleared before sending, so the
    /// callback's second pass through Apply continues past it.
    /// </summary>
    public bool send_end_packet;
    /// <summary>
    /// Consumed once in Apply after progress is saved. It takes precedence over
    /// send_get_compose_packet and over all three display paths, so none of them runs in that pass.
    /// </summary>
    public bool send_getitem_packet; // 아이템을 받는 튜토리얼을 진행하는 경우 체크한다.
    /// <summary>
    /// Checked only when send_getitem_packet is false. It is cleared after one send and likewise
    /// skips the display paths.
    /// </summary>
    public bool send_get_compose_packet; //조합으로 몬스터 얻기
    
    // <- 튜토리얼 타입
    public TutorialMng.eTUTORIAL play_tutorial_state;

    // <- 현재 Play하는 튜토리얼 상태(state)
    public int cur_state_index;

    /// <summary>
    /// Each entry names another tutorial and the minimum saved step it must have reached. CheckFlag
    /// fails when that tutorial's nTutorial value is below req_state_index.
    /// </summary>
    [System.Serializable]
    public struct REQ_TUTORIAL
    {
        public TutorialMng.eTUTORIAL req_tutorial_state;
        public int req_state_index;
    }

    // <- 반드시 만족해야하는 튜토리얼 상태( 튜토리얼(TUTORIAL) - Step(state) )
    public REQ_TUTORIAL[] req_tutorial_state;

    // <- 스테이지 입장 조건 체크
    public int clear_stage_count;

    // <- 로비상의 조건 체크
    public UILobbyTop.LOBBY_STATE req_lobby_state;
    /// <summary>
    /// Text copy of req_lobby_state written by SaveEnum and read back by name in ApplyEnum.
    /// </summary>
    [HideInInspector]
    public string sz_req_lobby_state;

    // <- 현재 level에 맞는 정상 작동체크
    public int use_table_check;

    // <- Level과 SkillPoint는 직접 입력하면, 기본 장착 스킬을 알려줌. 
    // Level, SkillPoint가 변경될 때 기본으로 변경되기 때문에 예외 처리가 필요하다.
    public int req_avatar_level;                // <- use_table_check가 0인경우 사용
    /// <summary>
    /// Both thresholds are skipped when zero or negative. When use_table_check is nonzero,
    /// CheckFlag ignores them and reads the thresholds from the skill point table instead.
    /// </summary>
    public int req_avatar_skill_point;          // <- use_table_check가 0인경우 사용

    // <- 돈을 모으는 경우 처리
    public int req_gold;

    // <- 스킬 상자 잠금이 해제 되었는가
    public int[] req_skill_slot;

    //-------------------------------------------------------------------------
    //  << 처리방식 >>  Next_Func or Open UI or Direct_Target
    //-------------------------------------------------------------------------
    
    // <- 가이드 타겟의 대상이 되는 오브젝트
    public GameObject target_object;                    // child 경우 target
    /// <summary>
    /// A non-empty name wins over target_object. SetTargetObj looks it up with GameObject.Find,
    /// which only finds active objects.
    /// </summary>
    public string target_object_name;                   // child 경우 target
    /// <summary>
    /// SetTargetObj subtracts one from this value, so 0 keeps the found object itself and 3 selects
    /// the child at index 2 in the default case. In the MAIL_LIST case it only has to be at least
    /// 1; the mail id comes from TutorialMng.
    /// </summary>
    public int m_n_child_index;                         // 해당 인덱스가 있는 경우에 표시한다. 1base
    /// <summary>
    /// After a child is picked, an empty name keeps that child. Otherwise Transform.Find searches
    /// beneath it, and if nothing is found the target ends up null.
    /// </summary>
    public string child_name;                           // child name

    /// <summary>
    /// Cast to int and passed to UIArrow.SetArrow. NONE is 0 and the others follow in order from 1
    /// to 4.
    /// </summary>
    public enum ARROW_DIRECTION
    {
        NONE = 0,
        UP,
        DOWN,
        LEFT,
        RIGHT,
    }

    // <- 화살표 표시 위치
    public ARROW_DIRECTION arrow_direction;

    // <- 화살표를 추가로 표시하고 싶을때 사용
    public float arrow_offset;

    // <- NpcTalk 보이기
    public bool use_npc_talk;

    // <- 대사창 밑에 침 모양을 표시하고 싶을때 
    public UITalk.TEXT_DIRECTION text_direction;
    /// <summary>
    /// Passed with text_direction to UITalk.SetTargetObject for the single target.
    /// </summary>
    public float text_offset;

    // <- 튜토리얼 텍스트 인덱스
    public int text_start_index;                        // 텍스트 시작 인덱스
    /// <summary>
    /// Together with text_start_index, forms the text range handed to the SetTutorial variants of
    /// UITalk or UINpcTalk.
    /// </summary>
    public int text_end_index;                          // 텍스트 끝 인덱스

    /// <summary>
    /// One entry of a multi-target step. SetTargetObjList resolves each entry to an object and
    /// collects its text direction, offset and nTextIndex into parallel lists.
    /// </summary>
    [System.Serializable]
    public struct TARGET_OBJECT
    {
        public GameObject target_object;                // 목표 오브젝트
        public string target_object_name;               // 목표 오브젝트 (넣으면 우선순위 높음)
        /// <summary>
        /// One-based. An index greater than the object's child count drops the entry from the list.
        /// </summary>
        public int m_n_child_index;                     // 부모 표시인 경우 이 인덱스로 targetList치환
        public string child_name;                       // 자식이름
        public int nTextIndex;                          // <- 튜토리얼 텍스트 인덱스
        public UITalk.TEXT_DIRECTION text_direction;    // 특정 오브젝트의 경우 따로 텍스트를 출력해 주는 경우
        public float text_offset;
    }
    public TARGET_OBJECT[] target_list;                 // <- 다중 타겟의 경우 리스트에 모두 등록

    /// <summary>
    /// Drives Apply's first display path. It resolves the object by name (preferred) or by
    /// reference, then calls func_name on it via SendMessage without requiring a receiver.
    /// </summary>
    [System.Serializable]
    public struct CALL_FUNC
    {
        public GameObject target_object;
        public string target_obj_name;
        public string func_name;
    }
    //-------------------------------------------------------------------------
    public CALL_FUNC next_func;                         // <- Call 할 메서드 정보

    // <- 가이드 타겟에 팝업 관련 튜토리얼을 출력하는 경우 체크한다.
    public TriggerTutorial next_trigger;
    /// <summary>
    /// In Apply, a positive value schedules ExcuteNextTrigger. In the next_func path it replaces
    /// queuing next_trigger with TutorialMng.
    /// </summary>
    public float next_trigger_timer;                    // next_trigger가 실행되기 전에 딜레이를 주는 경우 체크한다.
    /// <summary>
    /// Run through ApplyTrigger when this trigger's CheckFlag fails, or when Apply cannot find an
    /// active target.
    /// </summary>
    public TriggerTutorial fail_trigger;

    // <- Resource에서 Text Popup
    public bool use_popup;
    public int text_popup_index;                        // <- 팝업 텍스트 인덱스

    // <- UI Open
    [HideInInspector] 
    public string sz_ui_open;
    /// <summary>
    /// Any value other than NONE makes Apply open this UI instead of pointing at a target, unless
    /// an earlier branch in Apply's chain was taken.
    /// </summary>
    public UIMng.UIID ui_open;
    public bool is_ui_popup;

    // <- UI 버튼 초기화(Stage의 상태일 때 불려지면 문제가 있다)
    public bool init_all_ui;

    // <- 다른 튜토리얼이 있는지 확인하기 : object 활성 상황에는 다른 튜토리얼을 확인하지 않는다(timing문제 발생)
    public bool check_other_tutorial;

    // <- 다른 튜토리얼에서 Active키고 이쪽에서 자신을 Active, Disable하는 경우 체크한다.
    public bool only_enable_force_trigger;

    // <- 타겟 오브젝트의 위치를 이동해야하는 경우 체크한다.
    public bool move_target_position;
    
    //-------------------------------------------------------------------------
    //  << Stage의 경우 항상 target을 찾지 못해서 Next IDLE(Active)가 발동된다. > 
    //-------------------------------------------------------------------------

    // <- 타겟을 찾지 못했을 경우 체크하는 오브젝트
    public GameObject enable_check_target;

    // <- Stage > Ready > TalkEnd를 기다리는 타겟
    public GameObject stage_start_target;

    /// <summary>
    /// Optional. ForceApply is called only when ApplyTrigger passes CheckFlag.
    /// </summary>
    public TriggerControlledGoogleAnalytics google_analytics;

    /// <summary>
    /// When true, CheckFlag requires no reserved UI commands and no pending lobby popups. The lobby
    /// top's next state must also equal req_lobby_state.
    /// </summary>
    public bool use_lobby_state = true;
    /// <summary>
    /// Controls whether UIArrow.SetFx highlights the single target and the list targets.
    /// </summary>
    public bool use_obj_fx = true;
    /// <summary>
    /// When true, the single target is switched off and on again, and list targets are switched on.
    /// When false, both are switched off but still used as targets.
    /// </summary>
    public bool show_target_object = true;



    /// <summary>
    /// Context-menu command that stores both enum fields as their member names.
    /// </summary>
    [ContextMenu("SaveEnum")]
    public void SaveEnum()
    {
        sz_req_lobby_state = req_lobby_state.ToString();
        sz_ui_open = ui_open.ToString();
    }



    /// <summary>
    /// Reverse of SaveEnum. Enum.Parse throws if a stored string is empty or no longer names a
    /// member of the enum.
    /// </summary>
    [ContextMenu("ApplyEnum")]
    public void ApplyEnum()
    {
        req_lobby_state = (UILobbyTop.LOBBY_STATE)System.Enum.Parse(typeof(UILobbyTop.LOBBY_STATE), sz_req_lobby_state);
        ui_open = (UIMng.UIID)System.Enum.Parse(typeof(UIMng.UIID), sz_ui_open);
    }



    /// <summary>
    /// Context-menu command that zeroes the saved step of this trigger's tutorial and of slot 49 in
    /// the local player data. No packet is sent here.
    /// </summary>
    [ContextMenu("ReSetTutorialState")]
    public void ReSetTutorialState()
    {
        GameDataStruct._PLAYER_DATA my_player = SingletonBase<GameDataMng>.Inst.my_player;
        if (my_player == null || my_player.user_data == null)
        {
            return;
        }

        my_player.user_data.nTutorial[49] = 0;
        my_player.user_data.nTutorial[(int)play_tutorial_state] = 0;
    }



    // <- 트리거 발동 후
    protected virtual void Awake()
    {
        // Disabling the component inside Awake keeps OnEnable from running for this activation. A
        // step the player has already passed is therefore never queued or applied, and
        // stage_start_target is not hidden.
        if (!CheckRequireState())
        {
            enabled = false;
        }
        else
        {
            // <- delay apply가 무조건 true여야 한다.
            Invoke("StageStartTargetInactive", 0.01f);
        }
    }


    void Start()
    {
    }


    /// <summary>
    /// &amp;&amp; binds tighter than ||, so the condition reads: m_bForceDelay, or (not
    /// m_bImmediately and CheckFlag passes). Example: m_bImmediately false with CheckFlag true
    /// queues the trigger. A failing CheckFlag also reaches ApplyTrigger, which then runs
    /// fail_trigger.
    /// </summary>
    void OnEnable()
    {
        if (m_bForceDelay || !m_bImmediately && CheckFlag())
        {            
            // <- 현재 로비에 해당하는 풀에 넣어준다.
            SingletonBase<TutorialMng>.Inst.AddTrigger(req_lobby_state, this);

        }
        else
        {
            // <- 바로 Apply
            ApplyTrigger();            
        }
    }



    void OnDisable()
    {
    }



    /// <summary>
    /// <- 튜토리얼 트리거 발동
    /// </summary>
    public bool ApplyTrigger()
    {
        // Returns true only when CheckFlag passes and the step has been scheduled. The step itself
        // runs later through Invoke.
        GameDataStruct._PLAYER_DATA my_player = SingletonBase<GameDataMng>.Inst.my_player;
        if (my_player == null)
        {
            return false;
        }
        

        // The reset happens before the check, so the arrow, talk and NPC talk UIs are hidden even
        // when CheckFlag then fails.
        if (init_all_ui)
        {
            InitUI();
        }
        
        //만족해야할 조건을 확인한다.
        if (CheckFlag())
        {
            // Registers the runtime type name with the control-stop UI. Apply and ApplyPopup later
            // remove that name and close the UI once no caller is left.
            UIControlStop popup_stop = SingletonBase<UIMng>.Inst.OpenUI<UIControlStop>(UIMng.UIID.CONTROL_STOP, true, true);
            popup_stop.CallControlStop(GetType().ToString());

            // Marks this tutorial as in progress. Other triggers' CheckFlag then rejects any
            // different tutorial until tutorial_type returns to END.
            my_player.tutorial_type = play_tutorial_state;
            
            if(google_analytics != null)
            {
                google_analytics.ForceApply();
            }

            // <- Tween의 경우 Pause를 한다.
            if (req_lobby_state == UILobbyTop.LOBBY_STATE.LOBBY && play_tutorial_state == TutorialMng.eTUTORIAL.TOWN)
            {
                var lobby = SingletonBase<UIMng>.Inst.GetUI<UILobby>(UIMng.UIID.LOBBY);
                if(lobby)
                {
                    lobby.PauseQuestTween(false);
                }
            }

            // use_popup chooses between Apply, which points at targets, and ApplyPopup, which
            // shows a message box.
            if (!use_popup)
            {
                Invoke("Apply", m_delay);
            }
            else
            {
                Invoke("ApplyPopup", m_delay);
            }

            return true;
        }

        // <- Fail
        if (fail_trigger != null)
        {
            // A failing check hands over to fail_trigger, whose own ApplyTrigger may chain
            // further.
            fail_trigger.ApplyTrigger();
        }

        return false;
    }



    /// <summary>
    /// Used only by Awake. Example with cur_state_index 3: saved progress of 3 or more returns
    /// false, and 2 returns true. Missing player data also returns false.
    /// </summary>
    bool CheckRequireState()
    {
        GameDataStruct._PLAYER_DATA my_player = SingletonBase<GameDataMng>.Inst.my_player;
        if (my_player == null || my_player.user_data == null)
        {
            return false;
        }

        // <- 이미 진행한 튜토리얼 상태
        if (my_player.user_data.nTutorial[(int)play_tutorial_state] >= cur_state_index)
        {
            return false;
        }

        return true;
    }



    /// <summary>
    /// Gates are checked in this order, and the first failure returns false: player data, tutorial
    /// lock, finished flag, progress, required tutorials, stage count, lobby state, level and skill
    /// point, gold, skill slots, then per-tutorial extras.
    /// </summary>
    public bool CheckFlag()
    {
        GameDataStruct._PLAYER_DATA my_player = SingletonBase<GameDataMng>.Inst.my_player;
        if (my_player == null || my_player.user_data == null || my_player.cur_avatar == null)
        {
            return false;
        }

        // <- 다른 튜토리얼이 진행중인 경우
        if (my_player.tutorial_type != TutorialMng.eTUTORIAL.END && my_player.tutorial_type != play_tutorial_state)
        {
            return false;
        }

        // A positive tutorial_end on the player blocks every trigger.
        if (my_player.tutorial_end > 0)
        {
            return false;
        }

        // Fails once this tutorial is finished (nTutorialEnd or above) or its progress has moved
        // past this step. Example with cur_state_index 2: saved 1 or 2 passes, 3 fails. Unlike
        // CheckRequireState, equality passes here.
        if (my_player.user_data.nTutorial[(int)play_tutorial_state] >= SingletonBase<TutorialMng>.Inst.nTutorialEnd
            || my_player.user_data.nTutorial[(int)play_tutorial_state] > cur_state_index)
        {
            return false;
        }

        // <- 반드시 만족해야하는 튜토리얼 상태
        if (req_tutorial_state.Length > 0)
        {
            // Each listed tutorial must have saved progress of at least req_state_index. An empty
            // array passes.
            for (int i = 0; i < req_tutorial_state.Length; i++)
            {
                if (my_player.user_data.nTutorial[(int)req_tutorial_state[i].req_tutorial_state] < req_tutorial_state[i].req_state_index)
                {
                    return false;
                }
            }
        }

        // <- 스테이지 입장 조건 체크
        if (clear_stage_count > 0 && my_player.cur_avatar.nStageCount < clear_stage_count)
        {
            return false;
        }

        // <- 로비상의 조건 체크
        if (use_lobby_state)
        {
            // Any reserved UI command or pending lobby popup postpones the trigger.
            if (SingletonBase<UIMng>.Inst.ui_command_reserve.Count != 0 || SingletonBase<UIMng>.Inst.lobby_popup_reserve != 0)
            {
                return false;
            }

            UILobbyTop lobby_top = SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
            // Compares req_lobby_state with the lobby top's lobby_state_next. A missing lobby top
            // UI fails the check.
            if (lobby_top == null || lobby_top.lobby_state_next != req_lobby_state)
            {
                return false;
            }
        }

        // With 0, the level and skill point fields are used directly, and a value of 0 or less on
        // either one skips that check.
        if (use_table_check == 0)
        {
            if (req_avatar_level > 0 && my_player.cur_avatar.nLevel < req_avatar_level)
            {
                return false;
            }

            if (req_avatar_skill_point > 0 && my_player.cur_avatar.nSkillPoint < req_avatar_skill_point)
            {
                return false;
            }
        }
        else
        {
            // The table key combines the avatar class with the configured row. Example: class 2
            // with use_table_check 15 gives 2 * 100000 + 15 = 200015. If no such row exists, both
            // checks are skipped and this gate passes.
            int table_id = (int)my_player.cur_avatar_class * 100000 + use_table_check;
            _TABLE_SKILL_POINT table_skill_point = TableManager.Inst.m_TABLE_SKILL_POINT.Find(table_id);
            if (table_skill_point != null)
            {
                if (my_player.cur_avatar.nLevel < table_skill_point.dwReqLevel)
                {
                    return false;
                }

                if (my_player.cur_avatar.nSkillPoint < table_skill_point.dwPoint)
                {
                    return false;
                }
            }
        }

        // <- 돈을 모으는 경우 처리
        if (req_gold > 0 && my_player.user_data.nGold < req_gold)
        {
            return false;
        }

        // <- 스킬 상자 잠금이 해제 되었는가
        for (int i = 0; i < req_skill_slot.Length; i++)
        {
            // req_skill_slot entries are 1-based slot numbers, so entry 1 reads nSkill[0]. A zero
            // value in that slot fails the check.
            if (my_player.cur_avatar.nSkill[req_skill_slot[i] - 1] == 0)
            {
                return false;
            }
        }

        // Extra conditions for some tutorials. Tutorials not listed here pass.
        switch (play_tutorial_state)
        {
            case TutorialMng.eTUTORIAL.TRAIN_NEW_SKILL:
                // Fails once the skill at SkillCombo index 1 has reached level 5.
                if (my_player.cur_avatar.SkillCombo[1].nLevel >= 5)
                {
                    return false;
                }
                break;
            case TutorialMng.eTUTORIAL.ENCHANT_ITEM:
                {
                    // Looks up the item in equip slot 0. A missing item, or an enchant of 5 or
                    // more, fails.
                    Item equip_item = SingletonBase<ItemMng>.Inst.GetItem(my_player.player_id, my_player.cur_avatar.nEquip[0]);
                    if (equip_item == null || equip_item.enchant >= 5)
                    {
                        return false;
                    }
                }
                break;
            case TutorialMng.eTUTORIAL.CREATURE_STRENGTHEN:
                if (my_player.cur_monster_1 == null || my_player.cur_monster_1.nEnchant >= 5)
                {
                    return false;
                }
                break;
            case TutorialMng.eTUTORIAL.CREATURE_COMPOSE:
                // Requires GameDataMng's isCommunionAlarm flag to be true.
                if (!(bool)SingletonBase<GameDataMng>.Inst.isCommunionAlarm)
                {
                    return false;
                }
                break;
            case TutorialMng.eTUTORIAL.EQUIP_NEW_ITEM:
                // Only step 1 of this tutorial depends on bIsGetHighGradeItem.
                if (cur_state_index == 1 && !SingletonBase<TutorialMng>.Inst.bIsGetHighGradeItem)
                {
                    return false;
                }
                break;
        }

        return true;
    }



    /// <summary>
    /// Runs via Invoke from ApplyTrigger, and again as the SetTutorialPacket callback once the
    /// server answers. Because the send flags are cleared before sending, the second pass goes on
    /// to the display paths.
    /// </summary>
    void Apply()
    {
        GameDataStruct._PLAYER_DATA my_player = SingletonBase<GameDataMng>.Inst.my_player;
        if (my_player == null || my_player.user_data == null)
        {
            return;
        }


        // <- protocol을 보내고 resposne 완료 후 callback(send_packet, send_end_packet is sync)
        if (!send_packet && !send_end_packet && my_player.user_data.nTutorial[(int)play_tutorial_state] < SingletonBase<TutorialMng>.Inst.nTutorialEnd)
        {   // <- local data 처리
            // Local-only save happens only when neither packet flag is set and the tutorial isn't
            // finished. When progress is already nTutorialEnd or more with no flags set, the else
            // branch runs, but only its check_other_tutorial part can act.
            my_player.user_data.nTutorial[(int)play_tutorial_state] = cur_state_index;
        }
        else
        {
            if (send_packet)
            {
                // Cleared before sending so that when SetTutorialPacket calls Apply back, this
                // branch is skipped. The return leaves the rest of Apply to that callback.
                send_packet = false;
                SingletonBase<TutorialMng>.Inst.SetTutorialPacket((int)play_tutorial_state, cur_state_index, Apply);
                return;
            }

            if (send_end_packet)
            {
                send_end_packet = false;
                // Releases the lock set in ApplyTrigger so other tutorials may pass CheckFlag, and
                // saves nTutorialEnd as the step.
                my_player.tutorial_type = TutorialMng.eTUTORIAL.END;

                SingletonBase<TutorialMng>.Inst.SetTutorialPacket((int)play_tutorial_state, SingletonBase<TutorialMng>.Inst.nTutorialEnd, Apply);
                return;
            }

            if (check_other_tutorial)
            {   // <- Exception
                // Cleared so the parent TriggerTutorialMng is notified only once by this trigger.
                check_other_tutorial = false;
                NextTutorialCheck();
            }
        }

        // Removes this class's entry from the control-stop UI. The UI closes only when RevertChild
        // succeeds and no other caller is left.
        UIControlStop popup = SingletonBase<UIMng>.Inst.GetUI<UIControlStop>(UIMng.UIID.CONTROL_STOP);

        // Class 지역변수이므로 call한 class 기록을 지운 후 current value가 null이 될 때까지 stop 시킨다.
        if (popup && popup.RevertChild(GetType().ToString()) && popup.CalledClassCount() == 0)
        {
            popup.OnClickClose();
        }

        #region ANT SEND PACKET
        // The chain below runs at most one of these, in priority order: item request, monster
        // request, next_func, UI open, or direct targeting.
        if (send_getitem_packet)
        {
            send_getitem_packet = false;
            SingletonBase<SocketMng>.Inst.PacketManager.Send_Request_Tutorial_Item();
        }
        else if (send_get_compose_packet)
        {
            send_get_compose_packet = false;
            SingletonBase<SocketMng>.Inst.PacketManager.Send_Request_Tutorial_Monster();
        }
        #endregion ANT SEND PACKET

        #region TYPE_1. Next Func
        else if (next_func.target_object != null || next_func.target_obj_name != string.Empty)
        {
            GameObject target = null;
            // A non-empty name is resolved with GameObject.Find and takes priority over the
            // reference. If no object is found, the message is simply skipped.
            if (next_func.target_obj_name != string.Empty)
            {
                target = GameObject.Find(next_func.target_obj_name);
            }
            else
            {
                target = next_func.target_object;
            }
            if (target != null)
            {
                target.SendMessage(next_func.func_name, SendMessageOptions.DontRequireReceiver);
            }

            // A positive timer schedules ExcuteNextTrigger, which calls next_trigger directly.
            // Otherwise next_trigger is queued with TutorialMng under its own lobby state.
            if (next_trigger_timer > 0)
            {
                Invoke("ExcuteNextTrigger", next_trigger_timer);
            }
            else if (next_trigger != null)
            {
                SingletonBase<TutorialMng>.Inst.AddTrigger(next_trigger.req_lobby_state, next_trigger);
            }
        }
        #endregion TYPE_1. Next Func

        #region TYPE_2. Open UI
        else if (ui_open != UIMng.UIID.NONE)
        {
            // Opens ui_open, as a popup when is_ui_popup is set.
            SingletonBase<UIMng>.Inst.OpenUI(ui_open, is_ui_popup);
        }
        #endregion TYPE_2. Open UI

        #region TYPE_3. Direct Targeting
        else
        {
            // <- UIArrow      
            UIArrow arrow = SingletonBase<UIMng>.Inst.OpenUI<UIArrow>(UIMng.UIID.ARROW, true, true);
            // The arrow and talk UIs are opened and reset before the target is decided, even when
            // the NPC talk branch is taken.
            if (arrow != null)
            {
                arrow.Init();
            }

            // <- 텍스트(대화창)            
            UITalk talk = SingletonBase<UIMng>.Inst.OpenUI<UITalk>(UIMng.UIID.TALK, true, true);
            if (talk != null)
            {
                talk.Init();
            }
            
            // Pointing at targets needs both the arrow and the talk box. If either failed to open,
            // nothing is shown, but the end of Apply still runs.
            if (!use_npc_talk)
            {
                if (arrow != null && talk != null)
                {
                    // The list is resolved before the single target. Both lookups may activate or
                    // deactivate objects as a side effect.
                    List_Group list_group = SetTargetObjList();
                    GameObject target = SetTargetObj();

                    // <- 튜토리얼 처리를 위한 예외처리 
                    if (target == null && 
                        enable_check_target != null && !enable_check_target.activeSelf)
                    {
                        // No target and an inactive check object: this trigger hides its own
                        // object, turns the check object on, and hands over to fail_trigger.
                        gameObject.SetActive(false);
                        enable_check_target.SetActive(true);
                        enabled = false;
                        
                        if (fail_trigger != null)
                        {
                            fail_trigger.ApplyTrigger();
                        }
                        
                        return;
                    }
                    else if (target != null && !target.activeInHierarchy &&
                        enable_check_target != null && !enable_check_target.activeSelf)
                    {
                        // Target found but inactive in the hierarchy: the same hand-over happens,
                        // but enable_check_target stays off.
                        gameObject.SetActive(false);
                        enabled = false;
                        
                        if (fail_trigger != null)
                        {
                            fail_trigger.ApplyTrigger();
                        }
                        
                        return;
                    }

                    // A configured but unresolved target means the step cannot be shown. One of
                    // three fallbacks runs, then Apply returns before reaching its final
                    // m_bReadDelayTrigger step.
                    if (target_object != null ||
                        target_object_name != string.Empty)
                    {
                        // <- 이 경우에는 target이 Stage에 있는 Object이므로 Stage가 없는 곳에서는 null이되는 경우가 있다.
                        if (target == null)
                        {                            
                            if (m_bReadDelayTrigger)
                            {
                                SingletonBase<TutorialMng>.Inst.EnableTrigger(req_lobby_state, true);
                            }
                            else if (next_trigger)
                            {                                
                                ExcuteNextTrigger();
                            }
                            else
                            {
                                my_player.tutorial_type = TutorialMng.eTUTORIAL.END;
                                // Ends the tutorial on the server. NextTutorialCheck runs as the
                                // callback to wake the parent manager's next trigger.
                                SingletonBase<TutorialMng>.Inst.SetTutorialPacket((int)play_tutorial_state, SingletonBase<TutorialMng>.Inst.nTutorialEnd, NextTutorialCheck);  
                            }
                            
                            this.enabled = false;
                            return;
                        }
                    }

                    // Shifts target_object's parent UIPanel horizontally and sets its clipOffset,
                    // both from the resolved target's parent x minus 500. Example: a parent at x
                    // 800 gives panel x -300 and clipOffset x 300.
                    if (move_target_position && target_object != null && target_object.transform.parent != null)
                    {
                        UIPanel parent_panel = target_object.transform.parent.GetComponent<UIPanel>();
                        if (parent_panel)
                        {
                            parent_panel.transform.localPosition = new Vector3(-(target.transform.parent.localPosition.x - 500f),parent_panel.transform.localPosition.y,parent_panel.transform.localPosition.z); 
                            parent_panel.clipOffset = new Vector2(target.transform.parent.localPosition.x - 500f, 0.0f);
                        }
                    }

                    // <- Button이 목표인 경우 충돌이 생기는 경우가 있어서 Delay를 준다.
                    arrow.SetArrow((int)arrow_direction, arrow_offset, target);
                    if (use_obj_fx)
                    {
                        arrow.SetFx(target);
                    }
                    // text_direction and text_offset place the talk box relative to the single
                    // target.
                    talk.SetTargetObject(target, text_direction, text_offset);
                    
                    // <- UIGrid가 Hover, Click이 안되는 문제
                    if (next_trigger == null)
                    {
                        // With stage_start_target set, the talk box is given "CallbackTalkEnd" and
                        // this gameObject. That callback reactivates the object hidden after
                        // Awake.
                        if (stage_start_target)
                        {
                            talk.SetTutorialWithNextFunc(text_start_index, text_end_index, false, "CallbackTalkEnd", gameObject);
                        }
                        else
                        {
                            talk.SetTutorial(text_start_index, text_end_index, false, string.Empty);
                        }
                    }
                    else
                    {
                        // With next_trigger set, the trigger is passed to the talk box along with
                        // the text range.
                        if (stage_start_target)
                        {
                            talk.SetTutorialWithNextFuncAndTrigger(text_start_index, text_end_index, false, "CallbackTalkEnd", gameObject, next_trigger);
                        }
                        else
                        {
                            talk.SetTutorialWithNextTrigger(text_start_index, text_end_index, false, next_trigger);
                        }
                    }


                    // Multi-target entries are handed to the talk box and then cleared. The four
                    // lists stay index-aligned because SetTargetObjList adds to all four together.
                    if (list_group.obj_list.Count > 0)
                    {
                        if (use_obj_fx)
                        {
                            arrow.SetFx(list_group.obj_list);
                        }
                        // <- 화살표 표시는 안하고 text만 처리하는 경우(ITEM 합성 Monster 순서가 바껴있음 -> 리스트를 뒤로 넘기면서 해결)
                        talk.SetTargetObjects(list_group.obj_list, list_group.direction_list, list_group.offset_list);
                        talk.SetTutorialMultiTarget(list_group.index_list);

                        list_group.obj_list.Clear();
                        list_group.direction_list.Clear();
                        list_group.offset_list.Clear();
                        list_group.index_list.Clear();
                    }
                }
            }
            else
            {   // <- npc talk
                // NPC talk path: no target lookup, only the text range. It uses the same
                // stage_start_target and next_trigger choices as the talk box above.
                UINpcTalk npc_talk = SingletonBase<UIMng>.Inst.OpenUI<UINpcTalk>(UIMng.UIID.NPC_TALK, true, true);
                if (npc_talk != null)
                {
                    npc_talk.Init();
                }

                if (npc_talk)
                {
                    if (next_trigger == null)
                    {
                        if (stage_start_target)
                        {
                            npc_talk.SetTutorialWithNextFunc(text_start_index, text_end_index, false, "CallbackTalkEnd", gameObject);
                        }
                        else
                        {
                            npc_talk.SetTutorial(text_start_index, text_end_index, false, string.Empty);
                        }
                    }
                    else
                    {
                        if (stage_start_target)
                        {
                            npc_talk.SetTutorialWithNextFuncAndTrigger(text_start_index, text_end_index, false, "CallbackTalkEnd", gameObject, next_trigger);
                        }
                        else
                        {
                            npc_talk.SetTutorialWithNextTrigger(text_start_index, text_end_index, false, next_trigger);
                        }
                    }
                }                
            }

            // <- wait을 넣어주는 목적
            if (next_trigger_timer > 0)
            {
                // A positive next_trigger_timer also fires ExcuteNextTrigger after the direct
                // targeting path, in addition to whatever was passed to the talk boxes.
                Invoke("ExcuteNextTrigger", next_trigger_timer);
            }
        }
        #endregion TYPE_3. Direct Targeting

        // Asks TutorialMng to enable the triggers queued for req_lobby_state.
        if (m_bReadDelayTrigger)
        {
            SingletonBase<TutorialMng>.Inst.EnableTrigger(req_lobby_state, true);
        }

        
        enabled = false;        // <- UI_LOBBY가 Active된 상태에서는 설사 Trigger가 다시 발동되어도 Enable되지 않는다.
    }



    /// <summary>
    /// Scheduled from Awake 0.01 s later while the step is still pending. It hides
    /// stage_start_target until CallbackTalkEnd shows it again.
    /// </summary>
    void StageStartTargetInactive()
    {
        if (stage_start_target)
        {
            stage_start_target.SetActive(false);
        }
    }
    


    /// <summary>
    /// The talk boxes receive this method's name as a string together with this gameObject, so it
    /// must keep this name.
    /// </summary>
    void CallbackTalkEnd()
    {
        if (stage_start_target)
        {
            stage_start_target.SetActive(true);
        }
	}

    /// <summary>
    /// Popup variant of Apply. It uses the same packet round trip for send_packet, ignores the
    /// other send flags, and afterwards always saves cur_state_index locally.
    /// </summary>
    void ApplyPopup()
    {
        GameDataStruct._PLAYER_DATA my_player = SingletonBase<GameDataMng>.Inst.my_player;
        if (my_player == null || my_player.user_data == null)
        {
            return;
        }

        if (send_packet)
        {
            send_packet = false;
            SingletonBase<TutorialMng>.Inst.SetTutorialPacket((int)play_tutorial_state, cur_state_index, ApplyPopup);
            

            return;
        }

        // Written unconditionally, unlike Apply, which skips the local save once the tutorial is
        // finished.
        my_player.user_data.nTutorial[(int)play_tutorial_state] = cur_state_index;

        UIControlStop popup1 = SingletonBase<UIMng>.Inst.GetUI<UIControlStop>(UIMng.UIID.CONTROL_STOP);

        // Class 지역변수이므로 call한 class 기록을 지운 후 current value가 null이 될 때까지 stop 시킨다.
        if (popup1 && popup1.RevertChild(GetType().ToString()) && popup1.CalledClassCount() == 0)
        {
            popup1.OnClickClose();
        }

        // <- 팝업 처리
        _TABLE_TALK table_form = TableManager.Inst.m_TABLE_TALK.Find(text_popup_index);
        // A missing talk row shows no box, but the component is still disabled below.
        if (table_form != null)
        {
            UIMessagebox.MessageBox SetPopup = new UIMessagebox.MessageBox();

            SetPopup.Type = UIMessagebox.TYPE.BASIC;
            SetPopup.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;

            // The message box calls back by method name on this gameObject. OK continues the chain
            // through ExcuteNextTriggerOnPopUp, and Cancel goes to OnClickBtnCancelOnPopUp.
            SetPopup.goTarget = gameObject;
            SetPopup.strOkFuncName = "ExcuteNextTriggerOnPopUp";
            SetPopup.strCancelFuncName = "OnClickBtnCancelOnPopUp";

            // The localization key is "tutorial_" plus the table row id. Example: row 12 gives
            // "tutorial_12".
            SetPopup.strMessage = I2.Loc.ScriptLocalization.Get("tutorial_" + table_form.dwID, false, true);

            SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(SetPopup);
        }


        enabled = false;
    }




    /// <summary>
    /// Target of strCancelFuncName, so it must keep this name.
    /// </summary>
    void OnClickBtnCancelOnPopUp()
    {
        OnClickBtnCancel();
    }



    /// <summary>
    /// Ignored unless use_popup is set. Each branch sends nTutorialEnd for the current tutorial
    /// with no callback, ending it on the server.
    /// </summary>
    void OnClickBtnCancel()
    {
        if (!use_popup) return;
        
        switch (play_tutorial_state)
        {
            case TutorialMng.eTUTORIAL.START_TRAIN_SKILL:
                SingletonBase<TutorialMng>.Inst.SetTutorialPacket((int)TutorialMng.eTUTORIAL.START_TRAIN_SKILL, SingletonBase<TutorialMng>.Inst.nTutorialEnd, null);
                break;
            case TutorialMng.eTUTORIAL.GACHA:
                SingletonBase<TutorialMng>.Inst.SetTutorialPacket((int)TutorialMng.eTUTORIAL.GACHA, SingletonBase<TutorialMng>.Inst.nTutorialEnd, null);
                break;
            default:
                SingletonBase<TutorialMng>.Inst.SetTutorialPacket((int)play_tutorial_state, SingletonBase<TutorialMng>.Inst.nTutorialEnd, null);
                break;
        }
    }

    /// <summary>
    /// Target of strOkFuncName. It runs next_trigger only when use_popup is set.
    /// </summary>
    void ExcuteNextTriggerOnPopUp()
    {
        if (!use_popup) return;

        ExcuteNextTrigger();
    }



    /// <summary>
    /// Checks activeInHierarchy at call time, so a delayed call does nothing if this object was
    /// hidden in the meantime or next_trigger is null.
    /// </summary>
    void ExcuteNextTrigger()
    {
        if (gameObject.activeInHierarchy && next_trigger != null)
        {
            next_trigger.ApplyTrigger();
        }
    }


        
    /// <summary>
    /// Opens, resets and immediately hides the arrow, talk and NPC talk UIs.
    /// </summary>
    void InitUI()
    {
        UIArrow arrow = SingletonBase<UIMng>.Inst.OpenUI<UIArrow>(UIMng.UIID.ARROW, true, true);
        if (arrow != null)
        {
            arrow.Init();
            arrow.gameObject.SetActive(false);
        }

        UITalk talk = SingletonBase<UIMng>.Inst.OpenUI<UITalk>(UIMng.UIID.TALK, true, true);
        if (talk != null)
        {
            talk.Init();
            talk.gameObject.SetActive(false);
        }

        UINpcTalk npc_talk = SingletonBase<UIMng>.Inst.OpenUI<UINpcTalk>(UIMng.UIID.NPC_TALK, true, true);
        if (npc_talk != null)
        {
            npc_talk.Init();
            npc_talk.gameObject.SetActive(false);
        }
    }



    /// <summary>
    /// Calls TutorialMng.EnableTrigger with false for req_lobby_state.
    /// </summary>
    public void CheckCorrectExcuteTrigger()
    {
        SingletonBase<TutorialMng>.Inst.EnableTrigger(req_lobby_state, false);
    }



    /// <summary>
    /// Resolves the single target by name or reference. When the 1-based m_n_child_index is set, it
    /// narrows the target to a child using rules chosen by tutorial and lobby state. It returns
    /// null whenever a required child can't be found, which Apply treats as a missing target.
    /// </summary>
    GameObject SetTargetObj()
    {
        GameObject target = null;
        if (target_object_name != string.Empty)
        {
            target = GameObject.Find(target_object_name);
        }
        else
        {
            target = target_object;
        }

        // <- 부모목표를 애니메이션 하는 경우 제대로된 Target Position을 가져오려면 재 활성화 해줘야 하위 오브젝트가 정상값을 찾는다.
        if (target != null)
        {
            // With show_target_object false, the target is hidden but still returned and pointed
            // at.
            if (show_target_object)
            {
                target.SetActive(false);
                target.SetActive(true);
            }
            else
            {
                target.SetActive(false);
            }
        }

        if (target != null)
        {
            int parent_index = 0;
            UILobbyTop.LOBBY_STATE check_state = UILobbyTop.LOBBY_STATE.NONE;

            // <- Mail에서 다음 튜토리얼 진행
            if (play_tutorial_state == TutorialMng.eTUTORIAL.LOBBY_TO_STAGE_LIST
                && req_lobby_state == UILobbyTop.LOBBY_STATE.MAIL_LIST
                && m_n_child_index - 1 >= 0)
            {
                check_state = UILobbyTop.LOBBY_STATE.MAIL_LIST;
                parent_index = (int)SingletonBase<TutorialMng>.Inst.GetMailListIndex(JalbeRix.Enum.eMAILTYPE.MAILTYPE_GOLD);
            }
            // <- Mission(퀘스트 리스트에 보상 받을 아이템이 있는 경우 처리)
            else if (play_tutorial_state == TutorialMng.eTUTORIAL.MISSION
                && req_lobby_state == UILobbyTop.LOBBY_STATE.QUEST_LIST)
            {
                check_state = UILobbyTop.LOBBY_STATE.QUEST_LIST;
                parent_index = m_n_child_index - 1;
            }
            // <- Gacha(상단 뽑기 UI가 있는 경우 처리)
            else if (play_tutorial_state == TutorialMng.eTUTORIAL.GACHA
                && req_lobby_state == UILobbyTop.LOBBY_STATE.SHOP)
            {
                check_state = UILobbyTop.LOBBY_STATE.SHOP;
                parent_index = m_n_child_index - 1;
            }
            // <- [EquipNewMonster, EquipNewItem](가방에 있는 몬스터나 아이템을 착용)
            else if ((play_tutorial_state == TutorialMng.eTUTORIAL.EQUIP_MOUNT_MONSTER
                    || play_tutorial_state == TutorialMng.eTUTORIAL.HEROES_COMBAT
                    || play_tutorial_state == TutorialMng.eTUTORIAL.EQUIP_NEW_ITEM
                    || play_tutorial_state == TutorialMng.eTUTORIAL.EQUIP_MONSTER_AND_ITEM
                    || play_tutorial_state == TutorialMng.eTUTORIAL.HEROES_COMBAT)
                    && req_lobby_state == UILobbyTop.LOBBY_STATE.INVENTORY)
            {
                check_state = UILobbyTop.LOBBY_STATE.INVENTORY;
                parent_index = m_n_child_index - 1;
            }
            else if (play_tutorial_state == TutorialMng.eTUTORIAL.SMELTING_ITEM
                    && req_lobby_state == UILobbyTop.LOBBY_STATE.ITEM_MAKE)
            {
                check_state = UILobbyTop.LOBBY_STATE.ITEM_MAKE;
                parent_index = m_n_child_index - 1;
            }
            else
            {
                check_state = UILobbyTop.LOBBY_STATE.NONE;
                parent_index = m_n_child_index - 1;
            }

            // <- 이 경우 target이 null될뿐 오류발생하지 않는다.
            if (parent_index >= 0)
            {
                GameObject target_child = null;
                Transform target_transform = null;

                // Picks the first child whose UIMailInfo Id equals parent_index.
                if (check_state == UILobbyTop.LOBBY_STATE.MAIL_LIST)
                {   // <- 메일
                    for (int i = 0; i < target.transform.childCount; ++i)
                    {
                        Transform obj_transform = target.transform.GetChild(i);
                        if (obj_transform != null)
                        {
                            UIMailInfo mail_info = obj_transform.GetComponent<UIMailInfo>();
                            if (mail_info != null && mail_info.Id == parent_index)
                            {
                                target_child = mail_info.gameObject;
                                break;
                            }
                        }
                    }

                    if (target_child != null)
                    {
                        target_transform = target_child.transform;
                    }
                }
                else if (check_state == UILobbyTop.LOBBY_STATE.QUEST_LIST)
                {   // <- 퀘스트 리스트
                    for (int i = 0; i < target.transform.childCount; ++i)
                    {
                        Transform obj_transform = target.transform.GetChild(i);
                        if (obj_transform != null)
                        {
                            // Takes the first child whose name before the first underscore is
                            // "Compensation", for example "Compensation_3". parent_index is not
                            // used for this lookup.
                            string[] parsing_name = obj_transform.name.Split('_');
                            if (parsing_name[0] == "Compensation")
                            {   // <- name으로 찾기
                                target_child = obj_transform.gameObject;
                                break;
                            }
                        }
                    }

                    if (target_child != null)
                    {
                        target_transform = target_child.transform;
                    }
                }
                else if (check_state == UILobbyTop.LOBBY_STATE.SHOP)
                {   // <- 상점
                    // Shop: parent_index picks a row of the UITable, then child_name is looked up
                    // under it and kept only if active itself. target_transform stays null here,
                    // so the later child_name step is skipped.
                    UITable shop_table = target.GetComponent<UITable>();
                    if (shop_table)
                    {   // <- 특정 탭안의 Element를 순서대로 가져오려면 타이밍에 주의해야 한다.
                        Transform target_grid = null;

                        if (parent_index < shop_table.children.Count)
                        {
                            target_grid = shop_table.children[parent_index];
                        }

                        if (target_grid)
                        {   // <- 구매 광고, 충전 보너스 광고 Setting
                            Transform target_child_child = target_grid.FindChild(child_name);
                            if (target_child_child && target_child_child.gameObject.activeSelf)
                            {
                                target_child = target_child_child.gameObject;
                            }
                            else
                            {
                                target_child = null;
                            }
                        }
                    }
                }
                else if (check_state == UILobbyTop.LOBBY_STATE.INVENTORY)
                {   // <- 좌측 메뉴
                    // Inventory: the child of UICustomTable at parent_index becomes the target as
                    // it is. child_name is not applied.
                    UICustomTable inventory_custom_table = target.GetComponent<UICustomTable>();
                    if (inventory_custom_table)
                    {   // <- 특정 카드를 순서대로 가져오려면 타이밍에 주의해야 한다.
                        Transform target_grid = null;

                        if (parent_index < inventory_custom_table.children.Count)
                        {
                            target_grid = inventory_custom_table.children[parent_index];
                        }

                        if (target_grid)
                        {
                            target_child = target_grid.gameObject;
                        }
                    }
                }
                else if (check_state == UILobbyTop.LOBBY_STATE.ITEM_MAKE)
                {   // <- 좌측 메뉴
                    // Item make: the row is picked as in the inventory case, and if that row has a
                    // UIToggle that is on, it is switched off.
                    UITable item_make = target.GetComponent<UITable>();
                    if (item_make)
                    {   // <- 특정 카드를 순서대로 가져오려면 타이밍에 주의해야 한다.
                        Transform target_grid = null;

                        if (parent_index < item_make.children.Count)
                        {
                            target_grid = item_make.children[parent_index];
                        }

                        if (target_grid)
                        {
                            target_child = target_grid.gameObject;

                            UIToggle target_toggle = target_grid.GetComponent<UIToggle>();
                            if (target_toggle)
                            {
                                if (target_toggle.value == true)
                                    target_toggle.value = false;
                            }
                        }
                    }
                }
                else
                {   // <- 기본처리
                    // An index at or past childCount leaves the target unset.
                    if (parent_index < target.transform.childCount)
                    {
                        target_transform = target.transform.GetChild(parent_index);
                    }
                }

                // <- 하위가 존재하는 경우 처리(if-1. 오브젝트이름을 지정, if-2. 인덱스로 찾기)
                if (target_transform)
                {
                    if (child_name == string.Empty)
                    {   // <- 이름 비우면 자신 오브젝트 target처리
                        target_child = target_transform.gameObject;
                    }
                    else
                    {
                        Transform find_child = target_transform.Find(child_name);
                        if (find_child)
                        {
                            target_child = find_child.gameObject;
                        }
                    }
                }

                // <- 최종적용
                target = target_child;
            }
        }

        // When parent_index was 0 or more, this is whatever child was found, possibly null.
        // Otherwise it is the unnarrowed target.
        return target;
    }



    /// <summary>
    /// Four parallel lists for the multi-target talk. Entry i of each list belongs to the same
    /// resolved object.
    /// </summary>
    struct List_Group
    {
        public List<GameObject> obj_list;
        public List<UITalk.TEXT_DIRECTION> direction_list;
        public List<float> offset_list;
        public List<int> index_list;
    }



    /// <summary>
    /// Walks target_list in order. Entries that resolve to nothing are skipped, so list positions
    /// can differ from target_list positions.
    /// </summary>
    List_Group SetTargetObjList()
    {
        List_Group list_group = new List_Group();

        List<GameObject> get_obj_list = new List<GameObject>();
        List<UITalk.TEXT_DIRECTION> direction_list = new List<UITalk.TEXT_DIRECTION>();
        List<float> offset_list = new List<float>();
        List<int> index_list = new List<int>();

        GameObject target_object = null;

        // <- Updatbe Target Object Find
        for (int i = 0; i < target_list.Length; i++)
        {
            if (target_list[i].target_object_name != string.Empty)
            {
                target_object = GameObject.Find(target_list[i].target_object_name);
            }
            else
            {
                target_object = target_list[i].target_object;
            }

            // <- obj find
            if (target_object != null)
            {
                if (show_target_object)
                {   // <- 부모목표를 애니메이션 하는 경우 제대로된 Target Position을 가져오려면 재 활성화 해줘야 하위 오브젝트가 정상값을 찾는다.
                    // Unlike SetTargetObj, this only switches the object on, without the
                    // off-then-on toggle.
                    target_object.SetActive(true);
                }
                else
                {
                    target_object.SetActive(false);
                }

                // <- 하위가 존재하는 경우 처리(if-1. 오브젝트이름을 지정, if-2. 인덱스로 찾기)
                if (target_list[i].m_n_child_index > 0
                    && target_object.transform.childCount >= target_list[i].m_n_child_index)
                {
                    // One-based index: 2 reads GetChild(1) and is allowed when childCount is at
                    // least 2. If child_name is set but not found, the top-level object stays the
                    // target.
                    Transform target_transform = target_object.transform.GetChild(target_list[i].m_n_child_index - 1);
                    if (target_transform)
                    {
                        if (target_list[i].child_name == string.Empty)
                        {   // <- 이름 비우면 자신 오브젝트 target처리
                            target_object = target_transform.gameObject;
                        }
                        else
                        {
                            Transform find_child = target_transform.Find(target_list[i].child_name);
                            if (find_child)
                            {
                                target_object = find_child.gameObject;
                            }
                        }
                    }
                }
                // <- 하위가 있는 인덱스가 필요한 경우(몬스터 강화, 전신 강화 등) 보여주지 않음
                else if(target_list[i].m_n_child_index > 0
                    && target_object.transform.childCount < target_list[i].m_n_child_index)
                {
                    // An index beyond the child count drops the entry.
                    target_object = null;
                }
            }

            // <- Update List
            if (target_object != null)
            {
                get_obj_list.Add(target_object);
                direction_list.Add(target_list[i].text_direction);
                offset_list.Add(target_list[i].text_offset);
                index_list.Add(target_list[i].nTextIndex);
            }
        }

        list_group.obj_list = get_obj_list;
        list_group.direction_list = direction_list;
        list_group.offset_list = offset_list;
        list_group.index_list = index_list;

        return list_group;
    }


    /// <summary>
    /// Tells a TriggerTutorialMng on the direct parent, if there is one, to activate its trigger
    /// object. Used after a tutorial ends and when check_other_tutorial is set.
    /// </summary>
    void NextTutorialCheck()
    {
        if (transform.parent != null)
        {
            TriggerTutorialMng parent_trigger = transform.parent.GetComponent<TriggerTutorialMng>();
            if (parent_trigger)
            {
                parent_trigger.ActiveTriggerObject();
            }
        }
    }



    /// <summary>
    /// Same call as CheckCorrectExcuteTrigger: EnableTrigger with false for req_lobby_state.
    /// </summary>
    void ForceDelayStart()
    {
        SingletonBase<TutorialMng>.Inst.EnableTrigger(req_lobby_state, false);
    }
}
