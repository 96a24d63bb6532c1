/*
 * Connects the battle HUD (joystick, attack and skill buttons, auto toggles, observer panel) to
 * whichever player controller PlayerControllerMng currently reports as current. Awake registers
 * the instance as the manager's info and OnDestroy removes it. Button and joystick input is
 * forwarded only after StartControl, or the agora path in Start, has set is_start_control, and
 * only while the HUD is active. The auto, auto skill and long zoom toggles are seeded from
 * OptionMng once per scene unless the user has already changed them, and some changes are written
 * back to the options. Tutorial helpers show or hide single widgets and point an arrow or a
 * touch-only overlay at them. Observer helpers cycle the camera through the multiplayer players.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerControllerInfo : MonoBehaviour
{
    public float player_zoom_init = 10.0f;
    public float player_zoom_offset;
    public float boss_zoom_weight = 1.0f;
    public GameObject game_hud;
    public GameObject controller;
    public GameObject observer;
    public UIJoyStick joystic;
    public UISkillMng skillMng;
    public GameObject btn_attack_e;
    public UITargetHP monsterHP;
    public UITargetHP bossHP;
    public UIToggle check_auto;
    public UIToggle check_auto_skill;
    public UIToggle check_auto_change;
    public UIToggle check_long_zoom;
    public UIButton check_auto_play;

    /// <summary>
    /// is_started becomes true once Start runs. The is_changed_* flags record that a toggle's value
    /// is settled, so StartControl will not overwrite it with the stored option.
    /// </summary>
    bool is_started = false;
    bool is_changed_auto = false;
    bool is_changed_auto_skill = false;
    bool is_changed_long_zoom = false;

    /// <summary>
    /// Backing cache for the cur property. Setting it to null forces the next read to fetch the
    /// controller from PlayerControllerMng again.
    /// </summary>
    PlayerController Cur = null;
    /// <summary>
    /// Player controller the observer camera follows, and that player's position in
    /// multi_play_data.player_datas.
    /// </summary>
    PlayerControllerBase observer_target_player_controller = null;
    int observer_target_index = 0;

    // Property~
    public bool is_game_hud_active { get { return ( game_hud != null && game_hud.activeInHierarchy ); } }
    /// <summary>
    /// Same gate as is_ui_input_possible, except input is also refused while UIControlStop reports
    /// a control stop. The input handlers below use the looser is_ui_input_possible.
    /// </summary>
    public bool is_control_possible { get { return is_start_control && is_game_hud_active && !UIControlStop.is_control_stop; } }
    public bool is_ui_input_possible { get { return is_start_control && is_game_hud_active; } }
    public bool is_start_control { get; private set; }
    /// <summary>
    /// A UIToggle that is unassigned or destroyed converts to false, so is_long_zoom is false in
    /// that case.
    /// </summary>
    public bool is_long_zoom { get { return check_long_zoom && check_long_zoom.value; } }
    public bool is_result_show { get; set; }
    public bool is_result_win { get; set; }
    public bool is_trigger_zoom { get; set; }
    public bool is_trigger_rotate { get; set; }
    public bool is_trigger_at_pos_offset { get; set; }
    public PlayerController cur
    {
        get
        {
            if (Cur == null)
            {
                // The lookup runs only when both singletons exist. If the manager has no current
                // controller, Cur stays null and the lookup is retried on the next read.
                Cur = (SingletonBase<GameDataMng>.Get != null && SingletonBase<PlayerControllerMng>.Get != null) ? SingletonBase<PlayerControllerMng>.Get.cur : null;
            }
            return Cur;
        }
    }

    // Method~
    void Awake()
    {
        // Registers this HUD with the manager so other code can reach it through
        // PlayerControllerMng.info.
        SingletonBase<PlayerControllerMng>.Inst.info = this;
    }

    // Use this for initialization
    IEnumerator Start()
    {
        // init~
        is_started = true;

        // tutorialmode일 경우 자동전투 / change / aura skill 정보
        if (SingletonBase<GameDataMng>.Inst.my_player.tutorial_begin == 0)
        {
            // When tutorial_begin is 0, the auto battle and auto change toggles are hidden and
            // switched off, and both are disabled on the current controller.
            SetUITutorialMode(false, false, 0);
        }

        // control stop
        if (SingletonBase<GameDataMng>.Inst.agora_in)
        {
            // In the agora, control starts at once without a StartControl call.
            is_start_control = true;
        }

        // Waits three frames before the auto play and auto skill visibility checks.
        // IsAutoSkillActive reads cur and the registered player, so it runs only after those
        // frames.
        for (int i = 0; i < 3; ++i)
            yield return null;

        // auto play 버튼 초기화
        if (check_auto_play)
        {
            check_auto_play.gameObject.SetActive(SingletonBase<GameDataMng>.Inst.is_auto_play);
        }
        // auto skill 버튼 초기화
        if (check_auto_skill != null)
        {
            check_auto_skill.gameObject.SetActive(IsAutoSkillActive());
        }
    }

    // OnDestroy
    void OnDestroy()
    {
        // Clears the registration only if it still points at this instance, so a newer HUD that
        // has replaced it is left alone.
        if (SingletonBase<PlayerControllerMng>.Get && SingletonBase<PlayerControllerMng>.Get.info == this)
        {
            SingletonBase<PlayerControllerMng>.Get.info = null;
        }
    }

    /// <summary>
    /// Called when the active character changes. The cache is cleared first so that the toggle
    /// setters and ChangeAfter act on the new controller, not the previous one.
    /// </summary>
    public void ChangeCurPlayerController(int prev_team_id, int cur_team_id)
    {
        Cur = null;

        // Re-applies the current toggle states to the new controller. The toggles themselves keep
        // their values.
        SetAutoToggle();
        SetAutoSkillToggle();
        SetAutoChangeToggle();

        if (cur)
        {
            cur.ChangeAfter(true);
        }

        if (SingletonBase<UICharacterChangeMng>.Get)
        {
            SingletonBase<UICharacterChangeMng>.Get.ChangeCurPlayerController(prev_team_id, cur_team_id);
        }
    }

    public void StartControl()
    {
        is_start_control = true;

        // The auto value is true in two cases. The first is a non-tutorial stage in a normal
        // (non-siege) game with Auto_Play > 0. The second is a siege game with Auto_Siege > 0. For
        // example, siege_in with Auto_Siege = 1 turns auto on whatever Auto_Play holds.
        if (check_auto && !is_changed_auto)
        {
            check_auto.value = ((SingletonBase<StageMng>.Inst.tb_stage != null && !SingletonBase<StageMng>.Inst.tb_stage.is_tutorial)
                                    && SingletonBase<GameDataMng>.Inst.game_in && !SingletonBase<GameDataMng>.Inst.siege_in && SingletonBase<OptionMng>.Inst.Auto_Play > 0)
                                    || (( SingletonBase<GameDataMng>.Inst.game_in || SingletonBase<GameDataMng>.Inst.game_in) && SingletonBase<GameDataMng>.Inst.siege_in && SingletonBase<OptionMng>.Inst.Auto_Siege > 0);
        }

        if (check_auto_skill && !is_changed_auto_skill)
        {
            // Auto skill can only stay on: it keeps true only if it was already on and the aura or
            // stage still allows it, and it is never switched on here.
            check_auto_skill.value = (check_auto_skill.value && IsAutoSkillActive());
        }

        if (check_auto_change)
        {
            // The auto change toggle is hidden in 3v3 PvP and shown otherwise.
            check_auto_change.gameObject.SetActive(!SingletonBase<GameDataMng>.Inst.pvp_3_3_in);
        }

        if (check_long_zoom && !is_changed_long_zoom)
        {
            // Long zoom follows the stored option, where any value above 0 means on, unless the
            // user already changed the toggle.
            check_long_zoom.value = (SingletonBase<OptionMng>.Inst.Long_Zoom <= 0) ? false : true;
        }

        // Marks both values as settled so later StartControl calls keep whatever the toggles hold.
        // Long zoom is not marked here and is only settled through SetLongZoomToggle.
        is_changed_auto = true;
        is_changed_auto_skill = true;
    }

    public void StopControl()
    {
        is_start_control = false;
    }

    /// <summary>
    /// Returns true when the current player's character has the AUTO_SKILL aura, or when the stage
    /// is an auto skill stage. Returns false when there is no current controller.
    /// </summary>
    bool IsAutoSkillActive()
    {
        if (cur == null)
            return false;

        Player entity = SingletonBase<PlayerRegister>.Inst.GetPlayer(cur.cur_player_id, cur.cur_team_id, 0);

        bool bAuraList = (entity != null && entity.character != null && entity.character.info.aura_list != null && entity.character.info.aura_list.IsInAura(Aura_List.Type.AUTO_SKILL));
        return (bAuraList || SingletonBase<PlayerControllerMng>.Inst.is_auto_skill_stage);
    }

    /// <summary>
    /// nOption selects the widgets: 0 means both groups, 1 means auto battle only, 2 means weapon
    /// change only. bIsPopup controls visibility and value controls the enable state. It reads the
    /// manager's cur directly instead of the cached cur.
    /// </summary>
    public void SetUITutorialMode(bool bIsPopup, bool value, int nOption = 0)
    {
        // 자동전투
        if (nOption == 0 || nOption == 1)
        {
            PlayerController pc = SingletonBase<PlayerControllerMng>.Inst.cur;
            if (pc)
            {
                pc.SetAutoEnable(value);
            }
            if (check_auto)
            {
                check_auto.gameObject.SetActive(bIsPopup);
                check_auto.value = value;
            }
        }
        // 무기교체
        if (nOption == 0 || nOption == 2)
        {
            PlayerController pc = SingletonBase<PlayerControllerMng>.Inst.cur;
            if (pc)
            {
                pc.SetAutoChangeEnable(value);
            }
            if (check_auto_change)
            {
                check_auto_change.gameObject.SetActive(bIsPopup);
                check_auto_change.value = value;
            }
            if (SingletonBase<UICharacterChangeMng>.Get)
            {
                UICharacterChange change_mng = SingletonBase<UICharacterChangeMng>.Get.cur;
                if (change_mng != null)
                {
                    // Slots 1 and 2 follow bIsPopup, while slot 3 is always hidden.
                    change_mng.SetActive(1, bIsPopup);
                    change_mng.SetActive(2, bIsPopup);
                    change_mng.SetActive(3, false);
                }
            }
        }
    }

    /// <summary>
    /// nOption meanings: 0 toggles every skill button together with the attack button and joystick.
    /// 9 targets the attack button and 10 the joystick. 3 to 8 target skill slots 0 to 5. Each
    /// single-widget case also routes through SetUIControl to place the arrow and the touch
    /// restriction on that widget.
    /// </summary>
    public void SetUISkillMode(bool bIsPopup, bool b_force_touch, bool b_use_arrow, float f_arrow_time, int nOption = 0, csFxPack fx_pack = null, Vector3 fxPosOffset = default(Vector3), float fxScale = 1.0f)
    {
        if (skillMng != null)
        {
            if (nOption == 0)
            {
                // Hiding clears SkillActive for every non-null slot. Showing marks every slot
                // active, re-initialises the skill manager, and clears any arrow or control stop.
                if (bIsPopup == false)
                {
                    for (int i = 0; i < skillMng.Skills.Count; ++i)
                    {
                        if (skillMng.Skills[i] != null)
                        {
                            skillMng.SkillActive[i] = false;
                            skillMng.Skills[i].gameObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < skillMng.Skills.Count; ++i)
                    {
                        skillMng.SkillActive[i] = true;
                    }
                    skillMng.Init();

                    SetUIControl(false, false, 0.0f, null);
                }

                btn_attack_e.SetActive(bIsPopup);
                joystic.gameObject.SetActive(bIsPopup);
            }
            if (nOption == 9)
            {
                if (btn_attack_e != null)
                {
                    btn_attack_e.SetActive(bIsPopup);
                }

                SetUIControl(b_force_touch, b_use_arrow, f_arrow_time, btn_attack_e, fx_pack, fxPosOffset, fxScale);
            }
            else if (nOption == 10)
            {
                if (joystic != null)
                {
                    joystic.gameObject.SetActive(bIsPopup);
                }

                SetUIControl(b_force_touch, b_use_arrow, f_arrow_time, joystic.gameObject, fx_pack, fxPosOffset, fxScale);
            }

            // Maps nOption to a skill index by subtracting 3. For example, nOption 5 gives index 2
            // and nOption 8 gives index 5. Values outside 3 to 8 skip this block.
            int nStart = 3;
            if (nStart <= nOption && nOption <= (nStart+6-1))
            {
                if (skillMng.Skills[nOption - nStart] != null)
                {
                    skillMng.Skills[nOption - nStart].gameObject.SetActive(bIsPopup);
                    skillMng.SkillActive[nOption - nStart] = bIsPopup;
                    SetUIControl(b_force_touch, b_use_arrow, f_arrow_time, skillMng.Skills[nOption - nStart].gameObject, fx_pack, fxPosOffset, fxScale);
                }
            }
        }
    }

    /// <summary>
    /// Reuses the arrow UI, or opens it if absent, and Init resets it before any new arrow is set.
    /// If b_force_touch is set and obj is given, the control stop overlay opens with obj added as a
    /// child. Otherwise this class's earlier registration is reverted.
    /// </summary>
    public void SetUIControl(bool b_force_touch, bool b_use_arrow, float f_arrow_time, GameObject obj = null, csFxPack fx_pack = null, Vector3 fxPosOffset = default(Vector3), float fxScale = 1.0f)
    {
        UIArrow ui_arrow = SingletonBase<UIMng>.Inst.GetUI<UIArrow>(UIMng.UIID.ARROW);
        if (ui_arrow == null)
        {
            ui_arrow = SingletonBase<UIMng>.Inst.OpenUI<UIArrow>(UIMng.UIID.ARROW);
        }

        if (ui_arrow != null)
        {
            ui_arrow.Init();

            if (b_use_arrow == true)
            {
                ui_arrow.SetArrow(2, 60.0f, obj);
                ui_arrow.SetCustomFx(obj, fx_pack, fxPosOffset, fxScale);

                // A positive time schedules RemoveUIArrow. With 0 or less, the arrow stays until
                // the next SetUIControl or Init call.
                if (f_arrow_time > 0.0f)
                {
                    Invoke("RemoveUIArrow", f_arrow_time);
                }
            }
        }

        if (b_force_touch == true && obj != null)
        {
            UIControlStop control_stop = SingletonBase<UIMng>.Inst.OpenUI<UIControlStop>(UIMng.UIID.CONTROL_STOP);
            if (control_stop != null)
            {
                // Registrations use this class's type name as the key, so every call from this
                // class shares one entry on the overlay.
                control_stop.CallControlStop(this.GetType().ToString());
                control_stop.AddChild(obj, this.GetType().ToString());

                if (!control_stop.gameObject.activeSelf)
                    control_stop.gameObject.SetActive(true);
            }
        }
        else
        {
            UIControlStop control_stop = SingletonBase<UIMng>.Inst.GetUI<UIControlStop>(UIMng.UIID.CONTROL_STOP);
            if (control_stop != null && control_stop.gameObject.activeInHierarchy == true)
            {
                if (control_stop.RevertChild(this.GetType().ToString()) == true)
                {
                    // The overlay closes only after the revert succeeds and no other caller still
                    // holds it open.
                    if (control_stop.CalledClassCount() == 0)
                    {
                        control_stop.OnClickClose();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs through Invoke by name from SetUIControl. It resets the arrow and clears its custom
    /// effect, opening the arrow UI first if needed.
    /// </summary>
    void RemoveUIArrow()
    {
        UIArrow ui_arrow = SingletonBase<UIMng>.Inst.GetUI<UIArrow>(UIMng.UIID.ARROW);
        if (ui_arrow == null)
        {
            ui_arrow = SingletonBase<UIMng>.Inst.OpenUI<UIArrow>(UIMng.UIID.ARROW);
        }

        if (ui_arrow != null)
        {
            ui_arrow.Init();
            ui_arrow.SetCustomFx(null);
        }
    }

    // observer mode 대상 설정
    bool SetObserverTarget(int index)
    {
        // 해당 플레이어가 존재하는지 체크
        GameDataStruct.MULTI_PLAY_PLAYER_DATA data = SingletonBase<GameDataMng>.Inst.multi_play_data.player_datas.ElementAtOrDefault(index).Value;
        // An index past the end gives a default entry whose Value is null, so out-of-range indexes
        // and observer slots both return false.
        if (data == null || data.is_observer)
            return false;

        // 타겟이 되는 플레이어 컨트롤러
        PlayerControllerBase target_pc = SingletonBase<PlayerControllerMng>.Inst.Find(data.player_id, data.team_id) as PlayerController;
        // The `as` cast yields null for a controller that is not a PlayerController, so such
        // players are skipped.
        if (!target_pc)
            return false;

        // Player
        Player target_player = target_pc.player;
        if (target_player == null)
            return false;

        // observer delegate
        SetObserverDelegate(observer_target_player_controller, target_pc);
        observer_target_player_controller = target_pc;

        // cur
        if (cur)
        {
            cur.BattleCameraZoom();
        }

        // 카메라에 대상을 설정
        SingletonBase<CameraMng>.Inst.controller.Target = target_player.gameObject;
        // 보는 대상(타겟) 언급
        SingletonBase<UIMiniMap>.Inst.Add(target_player.transform, UIHPMng.GetColor(target_player.character), true);

        return true;
    }

    /// <summary>
    /// When the watched controller switches character or rides, the same index is targeted again so
    /// the camera follows the new body.
    /// </summary>
    void Observer_On_Change(uint player_id, int team_id, int new_sequence_id, int prev_sequence_id)
    {
        SetObserverTarget(observer_target_index);
    }

    void Observer_On_Ride(uint player_id, int team_id, int vehicle_sequence_id, int rider_sequence_id)
    {
        SetObserverTarget(observer_target_index);
    }

    void SetObserverDelegate(PlayerControllerBase prev, PlayerControllerBase next)
    {
        // Passing the same controller twice returns early, so handlers are never removed and
        // re-added on the same target.
        if (prev == next)
            return;

        if (prev)
        {
            prev.On_Change -= Observer_On_Change;
            prev.On_Ride -= Observer_On_Ride;
        }
        if (next)
        {
            next.On_Change += Observer_On_Change;
            next.On_Ride += Observer_On_Ride;
        }
    }

    // observer mode로 UI 전환
    public void SetUIObserverMode(bool bObserver)
    {
        // The character change collider is disabled whether observer mode is being turned on or
        // off.
        if (SingletonBase<UICharacterChangeMng>.Get != null && SingletonBase<UICharacterChangeMng>.Get.cur)
		{
            SingletonBase<UICharacterChangeMng>.Get.cur.SetEnableCollider(false);
		}
        if (SingletonBase<UINavigationMng>.Get)
        {
            SingletonBase<UINavigationMng>.Get.gameObject.SetActive(!bObserver);
        }
        if (skillMng)
        {
            skillMng.gameObject.SetActive(!bObserver);
        }
        if (observer)
        {
            observer.gameObject.SetActive(bObserver);
        }
        UIArena_PVP_Log pvp_log = SingletonBase<UIMng>.Inst.GetUI<UIArena_PVP_Log>(UIMng.UIID.ARENA_PVP_LOG);
        if (pvp_log)
        {
            pvp_log.gameObject.SetActive(bObserver);
        }
    }

    // OnClick: 오브저버 타겟 변경
    public void ObserverTargetChange()
    {
        // 멀티 모드가 아니면 처리 안한다
        if (SingletonBase<GameDataMng>.Inst.multi_play_in)
        {
            // Advances the index with wraparound and stops at the first player that can be
            // targeted, trying at most Count entries. For example, with Count 3 and index 1 it
            // tries 2, then 0, then 1. If every attempt fails, the index ends where it started.
            for (int i = 0; i < SingletonBase<GameDataMng>.Inst.multi_play_data.player_datas.Count; ++i)
            {
                // target iterator update
                if (SingletonBase<GameDataMng>.Inst.multi_play_data.player_datas.Count <= ++observer_target_index)
                {
                    observer_target_index = 0;
                }

                if (SetObserverTarget(observer_target_index))
                    break;
            }
        }
    }

    public void SetAutoToggle()
    {
        // A toggle change after Start but before control begins counts as the user's own choice,
        // so StartControl will not overwrite it.
        if (is_started && !is_start_control)
        {
            is_changed_auto = true;
        }

        if (check_auto)
        {
            if (cur)				// 이미 auto 정보가 적용되었을 수도 있다
            {
                cur.SetAutoEnable(check_auto.value);
            }

            // Auto_Play is saved only in normal non-siege games, and only once the value is
            // settled or control has started. This keeps the initial seeding from rewriting the
            // option.
            if (SingletonBase<GameDataMng>.Inst.game_in && !SingletonBase<GameDataMng>.Inst.siege_in)
            {
                if (is_changed_auto || is_start_control)
                {
                    SingletonBase<OptionMng>.Inst.Auto_Play = (check_auto.value == false) ? 0 : 1;
                }
            }
        }
    }

    public void SetAutoSkillToggle()
    {
        if (is_started && !is_start_control)
        {
            is_changed_auto_skill = true;
        }

        if (cur && check_auto_skill)
        {
            cur.SetAutoSkillEnable(check_auto_skill.value);
        }
    }

    public void SetAutoChangeToggle()
    {
        if (cur && check_auto_change)
        {
            cur.SetAutoChangeEnable(check_auto_change.value);
        }
    }

    public void SetLongZoomToggle()
    {
        // Once Start has run, any change marks long zoom as settled, so StartControl keeps the
        // user's value.
        if (is_started && !is_changed_long_zoom)
        {
            is_changed_long_zoom = true;
        }
        if (cur)
        {
            cur.BattleCameraZoom();
        }
        // The option is saved only while control is possible, which excludes periods when a
        // control stop is active.
        if (is_control_possible)
        {
            if (check_long_zoom)
            {
                SingletonBase<OptionMng>.Inst.Long_Zoom = (check_long_zoom.value == false) ? 0 : 1;
            }
        }
    }

    public void OnClickAutoPlay()
    {
        // The game pauses unless the stage is 1v1 PvP or there is no stage table. The confirmation
        // box is shown in every case.
        if (SingletonBase<StageMng>.Inst.tb_stage != null && !SingletonBase<StageMng>.Inst.tb_stage.is_pvp_1_1)
        {
            UIPause.Pause();
        }

        StopAutoPlayMessagebox();
    }

    void StopAutoPlayMessagebox()
    {
        UIMessagebox.MessageBox messageBox = new UIMessagebox.MessageBox();
        messageBox.strMessage = I2.Loc.ScriptLocalization.Get("AutoPlayExit");
        messageBox.Type = UIMessagebox.TYPE.BASIC;
        messageBox.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
        // The message box calls these methods by name on goTarget. OK runs StopAutoPlay and Cancel
        // runs AutoPlay, and both revert the pause.
        messageBox.strOkFuncName = "StopAutoPlay";
        messageBox.strCancelFuncName = "AutoPlay";
        messageBox.goTarget = this.gameObject;
        SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(messageBox);
    }

    void AutoPlay()
    {
        UIPause.Revert();
    }

    void StopAutoPlay()
    {
        // Hides the auto play button and clears the auto play mode, so the button stays hidden for
        // the rest of the scene.
        UIPause.Revert();

        if (check_auto_play)
        {
            check_auto_play.gameObject.SetActive(false);
        }

        SingletonBase<GameDataMng>.Inst.auto_play = GameDataMng.AUTO_PLAY.NONE;
    }

    public void On_JoystickMove(MovingJoystick move)
    {
        // Each input handler below drops the input until control has started and the HUD is
        // active. It then forwards the input to the current controller, if there is one.
        if (is_ui_input_possible == false)
            return;

        if (cur)
        {
            cur.On_JoystickMove(move);
        }
    }

    public void On_JoystickMoveEnd(MovingJoystick move)
    {
        if (is_ui_input_possible == false)
            return;

        if (cur)
        {
            cur.On_JoystickMoveEnd(move);
        }
    }

    public void On_Joystic_Double_Touch(MovingJoystick move)
    {
        if (is_ui_input_possible == false)
            return;

        if (cur)
        {
            cur.On_Joystic_Double_Touch(move);
        }
    }

    public void Attack_E()
    {
        if (is_ui_input_possible == false)
            return;

        if (cur)
        {
            cur.Attack_E();
        }
    }

    public void Attack_Q()
    {
        if (is_ui_input_possible == false)
            return;

        if (cur)
        {
            cur.Attack_Q();
        }
    }

    public void Skill_0()
    {
        if (is_ui_input_possible == false)
            return;

        if (cur)
        {
            cur.Skill(0);
        }
    }

    public void Skill_1()
    {
        if (is_ui_input_possible == false)
            return;

        if (cur)
        {
            cur.Skill(1);
        }
    }

    public void Skill_2()
    {
        if (is_ui_input_possible == false)
            return;

        if (cur)
        {
            cur.Skill(2);
        }
    }

    public void Skill_3()
    {
        if (is_ui_input_possible == false)
            return;

        if (cur)
        {
            cur.Skill(3);
        }
    }

    public void Skill_4()
    {
        if (is_ui_input_possible == false)
            return;

        if (cur)
        {
            cur.Skill(4);
        }
    }

    public void Skill_5()
    {
        if (is_ui_input_possible == false)
            return;

        if (cur)
        {
            // This button calls the two-argument Skill overload with slot 2 rather than Skill(5).
            cur.Skill(2, 0);
        }
    }

    public void Skill_End_0()
    {
        if (is_ui_input_possible == false)
            return;

        if (cur)
        {
            // Skill_End handlers forward the release of skill buttons 0 to 4 with the same input
            // gate.
            cur.Skill_End(0);
        }
    }

    public void Skill_End_1()
    {
        if (is_ui_input_possible == false)
            return;

        if (cur)
        {
            cur.Skill_End(1);
        }
    }

    public void Skill_End_2()
    {
        if (is_ui_input_possible == false)
            return;

        if (cur)
        {
            cur.Skill_End(2);
        }
    }

    public void Skill_End_3()
    {
        if (is_ui_input_possible == false)
            return;

        if (cur)
        {
            cur.Skill_End(3);
        }
    }

    public void Skill_End_4()
    {
        if (is_ui_input_possible == false)
            return;

        if (cur)
        {
            cur.Skill_End(4);
        }
    }

    public void Skill_Book_0()
    {
        if (is_ui_input_possible == false)
            return;

        if (cur)
        {
            // Skill_Book handlers forward slots 0 to 4 unchanged.
            cur.Skill_Book(0);
        }
    }

    public void Skill_Book_1()
    {
        if (is_ui_input_possible == false)
            return;

        if (cur)
        {
            cur.Skill_Book(1);
        }
    }

    public void Skill_Book_2()
    {
        if (is_ui_input_possible == false)
            return;

        if (cur)
        {
            cur.Skill_Book(2);
        }
    }

    public void Skill_Book_3()
    {
        if (is_ui_input_possible == false)
            return;

        if (cur)
        {
            cur.Skill_Book(3);
        }
    }

    public void Skill_Book_4()
    {
        if (is_ui_input_possible == false)
            return;

        if (cur)
        {
            cur.Skill_Book(4);
        }
    }

    public void Emotion_0()
    {
        if (is_ui_input_possible == false)
            return;

        if (cur)
        {
            // Emotion handlers pass indexes 0 to 3 straight through to the controller.
            cur.Emotion(0);
        }
    }

    public void Emotion_1()
    {
        if (is_ui_input_possible == false)
            return;

        if (cur)
        {
            cur.Emotion(1);
        }
    }

    public void Emotion_2()
    {
        if (is_ui_input_possible == false)
            return;

        if (cur)
        {
            cur.Emotion(2);
        }
    }

    public void Emotion_3()
    {
        if (is_ui_input_possible == false)
            return;

        if (cur)
        {
            cur.Emotion(3);
        }
    }
}
