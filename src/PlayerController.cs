/*
 * Drives the current team's active character from input. Each frame it reads stick, keyboard and
 * on-screen joystick input and turns it into camera-relative movement, basic attacks, slot and
 * book-combo skills, and character-switch presses. It keeps the camera, audio listener, skill
 * panel and target ring on whichever character is active. SetDelegate and SetDelegateSummon attach
 * its handlers to the active and support characters; those handlers feed the combo counter,
 * monster HP bar, PvP log and an automatic switch that runs one frame after damage or on death.
 * Targeting scores players, enemies and bosses by angle plus a distance penalty. A small recorder
 * stores timed presses of six keys and can replay them from the recorded position.
 */
#region using
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using System;
#endregion // using

/// <summary>
/// Player, support, sequence ids and the auto flags come from PlayerControllerBase; most members
/// here either act on player.character or react to its events.
/// </summary>
public class PlayerController : PlayerControllerBase
{
    #region private member variable
    /// <summary>
    /// Last stick value from the joystick or keyboard. Vector2.zero means no direction is held,
    /// which puts attacks and skills on auto-aim along the character's facing and makes Avoid use
    /// the facing too.
    /// </summary>
    Vector2 joystick_move = Vector2.zero;
    /// <summary>
    /// Set while the keyboard axes drive movement, so letting go stops the character once instead
    /// of on every idle frame.
    /// </summary>
    bool keyboard_move = false;
    /// <summary>
    /// Arms the keyboard dodge. It becomes true after any frame with no movement or no LeftShift,
    /// so holding LeftShift while moving calls Avoid_V2 once; LeftShift must be released, or
    /// movement stopped, before it can happen again.
    /// </summary>
    bool keyboard_avoid = false;

    /// <summary>
    /// Time.fixedTime when recording began; a record's time minus this value is its offset for
    /// replay.
    /// </summary>
    float key_recode_start_time = 0f;
    /// <summary>
    /// Set from outside to start or stop recording; Update compares it with key_recode_state_prev
    /// to catch the change.
    /// </summary>
    public bool key_recode_state = false;
    bool key_recode_state_prev = false;

    /// <summary>
    /// Position and Euler rotation captured when recording starts. They are restored when replay
    /// begins, so replayed input starts from the same spot.
    /// </summary>
    Vector3 key_recode_pos = Vector3.zero;
    Vector3 key_recode_rot = Vector3.zero;

    /// <summary>
    /// Time.fixedTime when replay began, compared against each record's offset.
    /// </summary>
    float key_replay_start_time = 0f;
    /// <summary>
    /// Set from outside to start replay; Update clears it once the recorded list runs out.
    /// </summary>
    public bool key_replay_state = false;
    bool key_replay_state_prev = false;

    /// <summary>
    /// Recorded presses and releases in time order. Replay removes entries from the front as they
    /// fire, so a finished replay leaves this list empty.
    /// </summary>
    List<KEY_RECORD> key_recode_list = new List<KEY_RECORD>();
    /// <summary>
    /// Keys held down during replay, added by down records and removed by up records.
    /// </summary>
    List<KeyCode> key_replay_list = new List<KeyCode>();
    /// <summary>
    /// Keys watched while recording, filled in Awake.
    /// </summary>
    List<KeyCode> key_list = new List<KeyCode>();

    /// <summary>
    /// Previous-frame values of the four character-switch inputs, compared with the _curr values to
    /// find the frame a press begins.
    /// </summary>
    private bool is_key_change_0_prev = false;
    private bool is_key_change_1_prev = false;
    private bool is_key_change_2_prev = false;
    private bool is_key_change_3_prev = false;

    /// <summary>
    /// This frame's switch inputs: a right-stick direction, or F, G, H or J pressed this frame.
    /// </summary>
    private bool is_key_change_0_curr = false;
    private bool is_key_change_1_curr = false;
    private bool is_key_change_2_curr = false;
    private bool is_key_change_3_curr = false;
    #endregion // private member variable

    /// <summary>
    /// One recorded key event: the key, the Time.fixedTime it happened, and whether it was pressed
    /// (true) or released (false).
    /// </summary>
    public class KEY_RECORD
    {
        public KeyCode key_code;
        public float time;
        public bool down;

        public KEY_RECORD()
        {

        }

        public KEY_RECORD(KeyCode _key_code, float _time, bool _down)
        {
            key_code = _key_code;
            time = _time;
            down = _down;
        }
    }

    #region system
    /// <summary>
    /// Registers the six recordable keys and starts with automatic control off; SetAutoOffline
    /// turns it on.
    /// </summary>
    void Awake()
    {
        key_list.Add(KeyCode.E);
        key_list.Add(KeyCode.Q);
        key_list.Add(KeyCode.W);
        key_list.Add(KeyCode.A);
        key_list.Add(KeyCode.S);
        key_list.Add(KeyCode.D);

        SetAutoEnable(false);
    }

    /// <summary>
    /// Coroutine start that waits one frame before Init. It then restores the character set saved
    /// for cur_player_id and sets up the camera for the current mode.
    /// </summary>
    IEnumerator Start()
    {
        yield return null;

        Init();

        GameDataStruct.MULTI_PLAY_PLAYER_DATA player_data = SingletonBase<GameDataMng>.Inst.GetMultiPlayPlayerData(cur_player_id);

        if (player_data != null)
        {
            // A saved vehicle id of zero or more means the player was riding, so Ride restores it;
            // otherwise the saved form is applied with Change.
            if (player_data.cur_vehicle_sequence_id >= 0)
                Ride(player_data.cur_vehicle_sequence_id, is_cur, false);
            else
                Change(player_data.cur_sequence_id, is_cur, false);

            // A negative support id means no support character was out.
            if (player_data.cur_support_sequence_id >= 0)
                Summon(player_data.cur_support_sequence_id, is_cur, false);
        }
        else
        {
            // With no saved data the controller falls back to Change_0.
            Change_0();
        }

        // Stops here if the restore produced no character, since every step below uses
        // player.character.
        if (player == null || player.character == null)
            yield break;

        SetPatrolFromSubStage();

        if (is_cur_team && SingletonBase<CameraMng>.Inst.controller != null && SingletonBase<CameraMng>.Inst.controller.spring_camera_info.enabled)
        {
            SingletonBase<CameraMng>.Inst.controller.SetSpringCameraEnable(false, true);
            SingletonBase<CameraMng>.Inst.controller.SetSpringCameraEnable(true, false);
        }

        // In one-on-one the camera's multi-target tracking is turned on; BattleCameraZoom and
        // BattleCameraAngle then leave the camera alone.
        if (SingletonBase<GameDataMng>.Inst.pvp_1_1_in && SingletonBase<CameraMng>.Inst.controller != null)
        {
            SingletonBase<CameraMng>.Inst.controller.targets_info.enabled = true;
        }

        if (SingletonBase<GameDataMng>.Inst.pvp_in)
        {
            player.character.Appear(true);
        }

        // Observers in a field wait for the loading screen to finish, then hide their own
        // character and put the info UI into observer mode.
        if (SingletonBase<GameDataMng>.Inst.field_in && is_cur && SingletonBase<GameDataMng>.Inst.is_observer)
        {
            // The wait ends when UILoading has no instance or is no longer loading.
            while (SingletonBase<UILoading>.Get && SingletonBase<UILoading>.Get.is_loading)
            {
                yield return null;
            }

            player.gameObject.SetActive(false);

            SingletonBase<PlayerControllerMng>.Inst.info.SetUIObserverMode(true);
        }
    }

    /// <summary>
    /// Moves this controller's handlers from the previous player to the new one, so sight,
    /// reaction, skill-stop, damage and patrol events follow the active character.
    /// </summary>
    protected override void SetDelegate(Player prev_player, Player new_player, bool isMine)
    {
        base.SetDelegate(prev_player, new_player, isMine);

        if (prev_player != null)
        {
            if (prev_player.sight != null)
            {
                prev_player.sight.On_TargetChange -= TargetFXEnable;
                prev_player.sight.On_TargetRemove -= TargetFXDisable;
            }
            if (prev_player.character != null)
            {
                prev_player.character.On_AttackerReaction -= On_AttackerReaction;
                prev_player.character.On_DefenderReaction -= On_DefenderReaction;
                prev_player.character.On_SkillStop -= On_SkillStop;
                prev_player.character.On_Damage -= On_Damage;
            }

            if (prev_player.ai_controller != null && prev_player.ai_controller.AI_Patrol != null)
            {
                prev_player.ai_controller.AI_Patrol.On_End -= AutoPatrolEnable;
                prev_player.ai_controller.AI_Patrol.On_End -= SetPatrolFromSubStage;
            }
        }

        if (new_player != null)
        {
            if (new_player.sight != null)
            {
                new_player.sight.On_TargetChange += TargetFXEnable;
                new_player.sight.On_TargetRemove += TargetFXDisable;
            }
            if (new_player.character != null)
            {
                new_player.character.On_AttackerReaction += On_AttackerReaction;
                new_player.character.On_DefenderReaction += On_DefenderReaction;
                new_player.character.On_SkillStop += On_SkillStop;
                new_player.character.On_Damage += On_Damage;
            }

            if (new_player.ai_controller != null && new_player.ai_controller.AI_Patrol != null)
            {
                new_player.ai_controller.AI_Patrol.On_End += AutoPatrolEnable;
                // Both handlers are added on patrol end. Removing both from the old player above
                // keeps the two in balance across changes.
                new_player.ai_controller.AI_Patrol.On_End += SetPatrolFromSubStage;
            }
        }
    }

    /// <summary>
    /// Only On_Damage is tracked on the support character, so damage it takes also feeds the
    /// automatic switch check.
    /// </summary>
    protected override void SetDelegateSummon(Player prev_player_support, Player new_player_support, bool isMine)
    {
        base.SetDelegateSummon(prev_player_support, new_player_support, isMine);

        if (prev_player_support != null && prev_player_support.character != null)
        {
            prev_player_support.character.On_Damage -= On_Damage;
        }
        if (new_player_support != null && new_player_support.character != null)
        {
            new_player_support.character.On_Damage += On_Damage;
        }
    }

    /// <summary>
    /// Returns to the base form, recalls the support, then plays the appear effect before
    /// deactivating the player object.
    /// </summary>
    public void HidePlayerController()
    {
        Change_0();

        SummonStop(is_cur);

        if((bool)player && (bool)player.character)
        {
            player.character.AppearFX();
            player.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Runs the base switch first, and a false result returns before any camera or UI work. On
    /// success ChangeAfter retargets the view. A localized notice appears only in game, while
    /// control is possible, for the current team, outside the result screen, and when isRide is
    /// false.
    /// </summary>
    public override bool Change(int sequence_id, bool isMine = true, bool isRide = false, bool ignore_possible = false)
    {
        if (base.Change(sequence_id, isMine, isRide, ignore_possible) == false)
            return false;

        ChangeAfter(isMine);

        if (SingletonBase<GameDataMng>.Get && SingletonBase<GameDataMng>.Get.game_in && SingletonBase<PlayerControllerMng>.Get && SingletonBase<PlayerControllerMng>.Get.is_control_possible && is_cur_team)
        {
            if (is_show_result == false)
            {
                if (isRide == false)
                {
                    string name = player.character.info.GetCharacterName(cur_player_id);
                    string msg = StringMng.Format(I2.Loc.ScriptLocalization.Get("ChangeCreature"), name);
                    SingletonBase<UIMessageboxMng>.Inst.AddMessageBoxSimple(msg, 2f, UIMessageSimple.MessageType.ChangeCreature);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Points everything that follows the active character at the new player.character: camera
    /// target, obstacle fading, skill panel, combo effect and audio listener. Battle zoom, angle
    /// and offset are recomputed only while game_in. In one-on-one, another team's controller sets
    /// the camera's second target instead.
    /// </summary>
    public void ChangeAfter(bool isMine)
    {
        if (is_cur_team)
        {
            if (SingletonBase<CameraMng>.Inst.controller)
            {
                SingletonBase<CameraMng>.Inst.controller.Target = player.character.gameObject;
                SingletonBase<CameraMng>.Inst.controller.SetTargetCharacter();
            }
            if (SingletonBase<CameraMng>.Inst.obstacle_alpha)
            {
                SingletonBase<CameraMng>.Inst.obstacle_alpha.Target = player.character.gameObject;
            }
            if (SingletonBase<GameDataMng>.Inst.game_in)
            {
                BattleCameraChange();

                SingletonBase<CameraMng>.Inst.WorldEnable(true);
            }
            if (SingletonBase<PlayerControllerMng>.Inst.info && (bool)SingletonBase<PlayerControllerMng>.Inst.info.skillMng)
            {
                SingletonBase<PlayerControllerMng>.Inst.info.skillMng.Change(player.character);
            }
            if (SingletonBase<UICombo>.Get)
            {
                SingletonBase<UICombo>.Get.ComboEffectApply(player.character);
            }
            SingletonBase<SoundMng>.Inst.SetAudioListenerParent(player.cached_transform);

            // The point light is switched on only for the owning side, as passed in isMine.
            if (player)
            {
                player.character.SetEnabledPointLight(isMine);
            }
        }
        else if (SingletonBase<GameDataMng>.Inst.pvp_1_1_in && SingletonBase<CameraMng>.Inst.controller)
        {
            SingletonBase<CameraMng>.Inst.controller.Target_2 = player.character.gameObject;
        }
    }

    /// <summary>
    /// Uses the same gating as Change, but the name shown comes from the support character,
    /// player_support.
    /// </summary>
    public override bool Summon(int sequence_id, bool isMine = true, bool ignore_possible = false)
    {
        if (base.Summon(sequence_id, isMine, ignore_possible) == false)
            return false;

        if (SingletonBase<GameDataMng>.Get && SingletonBase<GameDataMng>.Get.game_in && SingletonBase<PlayerControllerMng>.Get && SingletonBase<PlayerControllerMng>.Get.is_control_possible && is_cur_team)
        {
            if (is_show_result == false)
            {
                string name = player_support.character.info.GetCharacterName(cur_player_id);
                string msg = StringMng.Format(I2.Loc.ScriptLocalization.Get("SommonCreature"), name);
                SingletonBase<UIMessageboxMng>.Inst.AddMessageBoxSimple(msg, 2f, UIMessageSimple.MessageType.ChangeCreature);
            }
        }

        return true;
    }

    public override void SummonStop(bool isMine)
    {
        base.SummonStop(isMine);
    }

    /// <summary>
    /// Uses the same gating as Change, with the mount message key.
    /// </summary>
    public override bool Ride(int sequence_id, bool isMine = true, bool ignore_possible = false)
    {
        if (base.Ride(sequence_id, isMine, ignore_possible) == false)
            return false;

        if (SingletonBase<GameDataMng>.Get && SingletonBase<GameDataMng>.Get.game_in && SingletonBase<PlayerControllerMng>.Get && SingletonBase<PlayerControllerMng>.Get.is_control_possible && is_cur_team)
        {
            if (is_show_result == false)
            {
                string name = player.character.info.GetCharacterName(cur_player_id);
                string msg = StringMng.Format(I2.Loc.ScriptLocalization.Get("MountCreature"), name);
                SingletonBase<UIMessageboxMng>.Inst.AddMessageBoxSimple(msg, 2f, UIMessageSimple.MessageType.ChangeCreature);
            }
        }

        return true;
    }

    public override void RideStop(bool isMine = true)
    {
        base.RideStop(isMine);
    }

    /// <summary>
    /// Per-frame input. Only the current team's controller with a nav agent acts. The order
    /// matters: input is read first, then replay or recording may override the attack and skill
    /// flags, then actions fire, then switch presses and movement are handled. Finally the target
    /// ring and camera look-ahead are refreshed.
    /// </summary>
    void Update()
    {
        if (is_cur_team == false || player == null || player.character == null || player.character.nav_agent == null)
            return;

        if (SingletonBase<InputMng>.Inst.enabled && SingletonBase<PlayerControllerMng>.Inst.is_control_possible)
        {
            float horizontal = SingletonBase<InputMng>.Inst.horizontal_l;
            float vertical = SingletonBase<InputMng>.Inst.vertical_l;

            float horizontal_r = SingletonBase<InputMng>.Inst.horizontal_r;
            float vertical_r = SingletonBase<InputMng>.Inst.vertical_r;

            // Moves this frame's values into prev before new ones are read, so the checks below
            // see a change from false to true only on the first frame of a press.
            is_key_change_0_prev = is_key_change_0_curr;
            is_key_change_1_prev = is_key_change_1_curr;
            is_key_change_2_prev = is_key_change_2_curr;
            is_key_change_3_prev = is_key_change_3_curr;

            // Right stick down, right, left and up map to switch slots 0 to 3, alongside F, G, H
            // and J. GetKeyDown is true for one frame, and a held stick stays true until released,
            // so either gives one rising edge per press.
            is_key_change_0_curr = (vertical_r < 0f || Input.GetKeyDown(KeyCode.F));
            is_key_change_1_curr = (horizontal_r > 0f || Input.GetKeyDown(KeyCode.G));
            is_key_change_2_curr = (horizontal_r < 0f || Input.GetKeyDown(KeyCode.H));
            is_key_change_3_curr = (vertical_r > 0f || Input.GetKeyDown(KeyCode.J));

            // LeftShift held becomes attack_E, which later decides between dodge and walk.
            // attack_Q (InputMng E) fires Attack_E, and skill_E (InputMng Q) fires Skill(2, 0).
            bool attack_E = Input.GetKey(KeyCode.LeftShift);
            bool attack_Q = SingletonBase<InputMng>.Inst.is_key_E;

            bool skill_E = SingletonBase<InputMng>.Inst.is_key_Q;
            bool skill_book = SingletonBase<InputMng>.Inst.is_key_down_R;
            bool skill_comboI = SingletonBase<InputMng>.Inst.is_key_1;
            bool skill_comboII = SingletonBase<InputMng>.Inst.is_key_2;
            bool skill_comboIII = SingletonBase<InputMng>.Inst.is_key_3;
            bool skill_comboIV = SingletonBase<InputMng>.Inst.is_key_4;
            bool skill_comboV = SingletonBase<InputMng>.Inst.is_key_5;
            bool skill_end_comboI = SingletonBase<InputMng>.Inst.is_key_up_1;
            bool skill_end_comboII = SingletonBase<InputMng>.Inst.is_key_up_2;
            bool skill_end_comboIII = SingletonBase<InputMng>.Inst.is_key_up_3;
            bool skill_end_comboIV = SingletonBase<InputMng>.Inst.is_key_up_4;
            bool skill_end_comboV = SingletonBase<InputMng>.Inst.is_key_up_5;

            // 기록 및 재생
            if (key_replay_state != key_replay_state_prev)
            {
                // On entering replay: warp the nav agent to the recorded start, restore the
                // rotation, note the replay start time, stop any recording and clear the held
                // keys. Warp places the agent directly instead of walking it there.
                if (key_replay_state)
                {
                    player.character.nav_agent.Warp(key_recode_pos);
                    player.cached_transform.rotation = Quaternion.Euler(key_recode_rot);

                    key_replay_start_time = Time.fixedTime;
                    
                    key_recode_state = false;
                    key_replay_list.Clear();
                }

                key_replay_state_prev = key_replay_state;
            }

            // Replay applies at most one record per frame. The front record fires once the time
            // since replay began passes its offset from recording start. Example: recording began
            // at fixedTime 10.0 and E was pressed at 10.5, an offset of 0.5. Replay began at 20.0,
            // so at 20.52 the elapsed 0.52 exceeds 0.5, E joins the held list and the record is
            // removed.
            if (key_replay_state)
            {
                if (key_recode_list.Count > 0)
                {
                    KEY_RECORD key_record = key_recode_list[0];

                    float delta_time = Time.fixedTime - key_replay_start_time;
                    float recode_time = key_record.time - key_recode_start_time;

                    if (delta_time > recode_time)
                    {
                        if (key_record.down)
                            key_replay_list.Add(key_record.key_code);
                        else
                            key_replay_list.Remove(key_record.key_code);

                        key_recode_list.Remove(key_record);
                    }

                    // While E or Q is held in replay, the attack or skill flag is forced on for
                    // every frame of the hold.
                    if (key_replay_list.Contains(KeyCode.E))
                    {
                        attack_Q = true;
                    }

                    if (key_replay_list.Contains(KeyCode.Q))
                    {
                        skill_E = true;
                    }
                }
                else
                {
                    // An empty list ends replay and releases every held key. The recording has
                    // been used up, so another replay needs a new recording.
                    key_replay_state = false;
                    key_replay_list.Clear();
                }
            }
            else
            {
                // Recording runs only while not replaying. Starting it stores the time, position
                // and rotation and clears the held replay keys.
                if (key_recode_state != key_recode_state_prev)
                {
                    if (key_recode_state)
                    {
                        key_recode_start_time = Time.fixedTime;
                        key_recode_pos = player.cached_transform.position;
                        key_recode_rot = player.cached_transform.rotation.eulerAngles;

                        key_replay_list.Clear();
                    }

                    key_recode_state_prev = key_recode_state;
                }

                // Each watched key adds a down record on the frame it is pressed and an up record
                // on the frame it is released, stamped with Time.fixedTime.
                if (key_recode_state)
                {
                    for (int i = 0; i < key_list.Count; i++)
                    {
                        KeyCode key = key_list[i];

                        if (Input.GetKeyDown(key))
                        {
                            key_recode_list.Add(new KEY_RECORD(key, Time.fixedTime, true));
                        }
                        else if (Input.GetKeyUp(key))
                        {
                            key_recode_list.Add(new KEY_RECORD(key, Time.fixedTime, false));
                        }
                    }
                }
            }

            if (attack_Q)
        		Attack_E();

            if(skill_E)
                Skill(2, 0);

            if (skill_book)
        		Skill_Book();

            // Number keys 1 to 5 pick a book-combo slot. Later checks overwrite earlier ones, so
            // if keys 1 and 3 report together the index is 2. The slot is used only if the skill
            // manager calls it valid, and it is then turned into a book and combo pair for Skill.
            if (SingletonBase<PlayerControllerMng>.Inst.info && SingletonBase<PlayerControllerMng>.Inst.info.skillMng)
            {
                int index = -1;
                if (skill_comboI) index = 0;
                if (skill_comboII) index = 1;
                if (skill_comboIII) index = 2;
                if (skill_comboIV) index = 3;
                if (skill_comboV) index = 4;

                if (index >= 0 && SingletonBase<PlayerControllerMng>.Inst.info.skillMng.IsValidBookComboIndex(index))
                {
                    Skill_List.BOOK_COMBO_INDEX book_combo_index = SingletonBase<PlayerControllerMng>.Inst.info.skillMng.GetBookComboIndex(index);
                    Skill(book_combo_index.book, book_combo_index.combo);
                }

                // 종료스킬
                index = -1;
                // Released number keys pick a slot the same way and end that skill through
                // Skill_End. A press and a release of different keys in the same frame are both
                // handled.
                if (skill_end_comboI) index = 0;
                if (skill_end_comboII) index = 1;
                if (skill_end_comboIII) index = 2;
                if (skill_end_comboIV) index = 3;
                if (skill_end_comboV) index = 4;

                if (index >= 0 && SingletonBase<PlayerControllerMng>.Inst.info.skillMng.IsValidBookComboIndex(index))
                {
                    Skill_List.BOOK_COMBO_INDEX book_combo_index = SingletonBase<PlayerControllerMng>.Inst.info.skillMng.GetBookComboIndex(index);
                    Skill_End(book_combo_index.book, book_combo_index.combo);
                }
            }

            Vector2 move = Vector2.zero;
            move.x = horizontal;
            move.y = vertical;

            // Switch presses go to the current character-change UI only when it exists and the
            // game is running. Each slot fires on the frame its input goes from false to true.
            if(SingletonBase<UICharacterChangeMng>.Get != null && SingletonBase<UICharacterChangeMng>.Get.cur != null && SingletonBase<GameDataMng>.Inst.game_in)
            {
                if (is_key_change_0_prev == false && is_key_change_0_curr)
                    SingletonBase<UICharacterChangeMng>.Get.cur.OnPressImmediate(0);

                if (is_key_change_1_prev == false && is_key_change_1_curr)
                    SingletonBase<UICharacterChangeMng>.Get.cur.OnPressImmediate(1);

                if (is_key_change_2_prev == false && is_key_change_2_curr)
                    SingletonBase<UICharacterChangeMng>.Get.cur.OnPressImmediate(2);

                if (is_key_change_3_prev == false && is_key_change_3_curr)
                    SingletonBase<UICharacterChangeMng>.Get.cur.OnPressImmediate(3);
            }

            // Moving with LeftShift held calls Avoid_V2 once while armed. Moving without LeftShift
            // walks in the camera-relative direction, and moving with LeftShift after the dodge
            // does neither. With no movement, a walk the keyboard started is stopped once.
            bool isMove = move != Vector2.zero;
            if(isMove)
            {
                if(attack_E && keyboard_avoid)
                {
                    Avoid_V2(move);
                    keyboard_avoid = false;
                }
                else if(!attack_E)
                {
                    keyboard_move = true;
                    joystick_move = move.normalized;
                    MoveJoyStick(move.normalized);
                }
            }
            else
            {
                if (keyboard_move)
                {
                    MoveStopJoyStic();
                    joystick_move = Vector3.zero;
                    keyboard_move = false;
                }
            }
            // Re-arms the dodge for the next frame unless both movement and LeftShift are still
            // held. This also overrides the false set right after Avoid_V2.
            keyboard_avoid = (!isMove || !attack_E);
        }
        
        // Runs even when control is off. It keeps the target ring on the current target and,
        // outside one-on-one, pushes the camera look point ahead of a moving character. Example: a
        // move_speed of 6 gives a look point 3 units along the facing, on top of the height
        // offset.
        if(is_cur_team && player != null)
        {
            if (player.sight != null && player.sight.Target != null)
            {
                TargetFXUpdate(player.sight.Target);
            }

            if (player.character != null && player.character.IsMove() && (SingletonBase<GameDataMng>.Inst.pvp_1_1_in == false))
            {
                MoveCameraAtPosOffset(player.cached_transform.forward, (float)player.character.info.move_speed * 0.5f);
            }
        }
    }
    #endregion // system

    #region move
    /// <summary>
    /// Click-to-move helper. The destination marker appears half a unit above the target only if
    /// the move was accepted and the character is now moving.
    /// </summary>
    public void MoveToTarget_With_FX(Vector3 _targetPos)
    {
        if (player == null || player.character == null)
            return;

        if (MoveToTarget(_targetPos) && player.character.IsMove())
        {
            SingletonBase<FXMng>.Inst.FireSingleton("Fx/FxPacks/UI/fxPack_UI_Field_MoveTarget_01", _targetPos + new Vector3(0f, 0.5f, 0f));
        }
    }

    /// <summary>
    /// Refuses while a direction move is in progress, so stick or keyboard movement is not
    /// overridden by a target move. Returns true once Move has been issued.
    /// </summary>
    public bool MoveToTarget(Vector3 _targetPos)
    {
        if (player == null || player.character == null || !player.character.gameObject.activeInHierarchy || player.character.IsMoveDirection())
            return false;

        player.character.Move(_targetPos);

        return true;
    }

    /// <summary>
    /// Steers the character in a world direction. Unless a skill is running that attacking cannot
    /// cancel, it first retargets to the best character within 10 units in that direction.
    /// </summary>
    public void MoveToDirection(Vector3 direction)
    {
        if (player == null || player.character == null || !player.character.gameObject.activeInHierarchy || direction == Vector3.zero)
            return;

        bool skill = player.character.IsSkill();

        if (skill == false || (skill && player.character.info.is_attack_cancel))
        {
            DirectionTargetChange(direction, 10f);
        }

        player.character.MoveDirection(direction);
    }

    /// <summary>
    /// Stick movement takes over from the AI: the AI controller is disabled here and restored to
    /// auto_enabled in MoveStopJoyStic.
    /// </summary>
    public void MoveJoyStick(Vector2 axis)
    {
        if (player == null || player.character == null || axis == Vector2.zero)
            return;

        if (player != null && player.ai_controller != null)
        {
            player.ai_controller.enabled = false;
        }

        Vector3 direction = GetMoveDirection(axis);

        MoveToDirection(direction);
    }

    /// <summary>
    /// Maps a 2D stick value to a flat world direction relative to the camera. Camera forward and
    /// right are flattened to y = 0 and normalized, the axis is normalized, and each part is scaled
    /// by 5. Example: axis (1, 1) becomes about 3.54 times camera right plus 3.54 times camera
    /// forward. A zero axis gives a zero vector, which MoveToDirection ignores.
    /// </summary>
    Vector3 GetMoveDirection(Vector2 axis)
    {
        Vector2 normal = axis.normalized;

        Vector3 direction_y = SingletonBase<CameraMng>.Inst.main.transform.forward;
        direction_y.y = 0f;

        Vector3 direction_x = SingletonBase<CameraMng>.Inst.main.transform.right;
        direction_x.y = 0f;

        return direction_x.normalized * normal.x * 5f + direction_y.normalized * normal.y * 5f;
    }

    public void MoveStop()
    {
        if (player == null || player.character == null || !player.character.gameObject.activeInHierarchy)
            return;

        player.character.MoveStop();
    }

    /// <summary>
    /// Gives control back to the AI as auto_enabled allows, then stops movement.
    /// </summary>
    public void MoveStopJoyStic()
    {
        if (player != null && player.ai_controller != null)
        {
            player.ai_controller.enabled = auto_enabled;
        }

        MoveStop();
    }

    /// <summary>
    /// When the current team's own character starts moving, the camera stops updating in LateUpdate
    /// and updates in FixedUpdate.
    /// </summary>
    protected override void On_Move(Character character, Vector3 targetPos)
    {
        if(is_cur_team && player.character == character)
        {
            if (SingletonBase<CameraMng>.Inst.controller != null)
            {
                SingletonBase<CameraMng>.Inst.controller.m_bLateUpdate = false;
                SingletonBase<CameraMng>.Inst.controller.m_bFixedUpdate = true;
            }
        }
        base.On_Move(character, targetPos);
    }

    protected override void On_MoveDirection(Character character, Vector3 targetPos)
    {
        if(is_cur_team && player.character == character)
        {
            if (SingletonBase<CameraMng>.Inst.controller != null)
            {
                SingletonBase<CameraMng>.Inst.controller.m_bLateUpdate = false;
                SingletonBase<CameraMng>.Inst.controller.m_bFixedUpdate = true;
            }
        }
        base.On_MoveDirection(character, targetPos);
    }

    /// <summary>
    /// On stop, the camera look point returns to its base offset outside one-on-one, and the
    /// destination marker is removed.
    /// </summary>
    protected override void On_MoveStop(Character character, Vector3 targetPos, bool is_direction)
    {
        if(is_cur_team && player.character == character)
        {
            if (SingletonBase<CameraMng>.Inst.controller != null)
            {
                SingletonBase<CameraMng>.Inst.controller.m_bLateUpdate = false;
                SingletonBase<CameraMng>.Inst.controller.m_bFixedUpdate = true;
            }

            if(SingletonBase<GameDataMng>.Inst.pvp_1_1_in == false)
                MoveCameraAtPosOffset(Vector3.zero, 0f);

            SingletonBase<FXMng>.Inst.FireStopSingleton("Fx/FxPacks/UI/fxPack_UI_Field_MoveTarget_01");
        }
        base.On_MoveStop(character, targetPos, is_direction);
    }
    #endregion

    #region attack
    /// <summary>
    /// Basic attack. Auto-aim is on when no direction is held. The target is searched within the
    /// basic skill's maximum distance, but the sight target changes and the attack is sent only if
    /// the character can attack now.
    /// </summary>
    public void Attack_E()
    {
        if(player == null || player.character == null || SingletonBase<GameDataMng>.Inst.agora_in)
            return;

        player.character.info.is_auto_aming = (joystick_move == Vector2.zero);

        Skill skill = player.character.info.skill_list.GetBasicSkill();

        float max_distance = global::Skill.GetMaxDistance(skill);

        Character target = Attack_Pre(max_distance);

        if (player.character.IsAttackPossible())
        {
            player.sight.TargetChange(target);

            player.character.Attack_E();
        }
    }

    /// <summary>
    /// Attack_Q does not attack; it goes through Avoid.
    /// </summary>
    public void Attack_Q()
    {
        Avoid();
    }

    /// <summary>
    /// After the controlled character attacks, Attack_Post may turn it toward the held direction,
    /// before base handling.
    /// </summary>
    protected override void On_Attack(Character character)
    {
        if (player.character == character)
        {
            Attack_Post();
        }
        base.On_Attack(character);
    }

    /// <summary>
    /// Builds the search direction: the character's facing when auto-aiming, otherwise the held
    /// stick direction relative to the flattened camera axes. The vector is not normalized, since
    /// DirectionTarget only compares angles.
    /// </summary>
    public Character Attack_Pre(float distance)
    {
        Vector3 direction = Vector3.zero;

        if (player.character.info.is_auto_aming)
        {
            direction = player.cached_transform.forward;
        }
        else if (player.character.info.is_auto_aming == false)
        {
            Vector3 direction_y = SingletonBase<CameraMng>.Inst.main.transform.forward;
            direction_y.y = 0f;

            Vector3 direction_x = SingletonBase<CameraMng>.Inst.main.transform.right;
            direction_x.y = 0f;

            direction = direction_x * joystick_move.normalized.x + direction_y * joystick_move.normalized.y;
        }

        return DirectionTarget(direction, distance);
    }

    /// <summary>
    /// Uses the basic skill while attacking and the fired skill otherwise, and reads the table's
    /// rotation type for aimed or unaimed use. Only type 2 rotates the character, toward the
    /// camera-relative held direction.
    /// </summary>
    public void Attack_Post()
    {
        Skill skill = player.character.IsAttack() ?
            player.character.info.skill_list.GetBasicSkill() :
            player.character.info.skill_list.GetFiredSkill();

        if (skill != null && skill.tb_skill != null)
        {
            uint need_rotate_type = player.character.info.is_auto_aming ?
                skill.tb_skill.dwNonInputRotationType :
                skill.tb_skill.dwInputRotationType;

            if (need_rotate_type == 2u)
            {
                Vector3 direction_y = SingletonBase<CameraMng>.Inst.main.transform.forward;
                direction_y.y = 0f;

                Vector3 direction_x = SingletonBase<CameraMng>.Inst.main.transform.right;
                direction_x.y = 0f;

                Vector3 direction = direction_x * joystick_move.normalized.x + direction_y * joystick_move.normalized.y;
                player.character.Rotation(direction, false, false);
            }
        }
    }

    /// <summary>
    /// Finds the best target within distance, searching other-party players, then enemies, then
    /// bosses. angle_min and last_character are passed by ref, so one running best score covers all
    /// three lists. Because the comparison is strict, a later equal score does not replace an
    /// earlier one.
    /// </summary>
    Character DirectionTarget(Vector3 direction, float distance)
    {
        Vector3 direction_normalized = direction;
        float angle_min = 360f;

        float angle_limit = 360f;
        Character last_character = null;

        // player
        direction_normalized = GetPlayerDirection(SingletonBase<PlayerRegister>.Inst.GetPlayers(), player.party_id, direction, distance, angle_limit, ref angle_min, ref last_character);
        // enemy
        direction_normalized = GetEnemyDirection(SingletonBase<EnemyMng>.Inst.GetEnemys(), direction, distance, angle_limit, ref angle_min, ref last_character);
        // boss
        direction_normalized = GetEnemyDirection(SingletonBase<EnemyMng>.Inst.GetBosses(), direction, distance, angle_limit, ref angle_min, ref last_character);
        direction_normalized.y = 0f;

        return last_character;
    }

    void DirectionTargetChange(Vector3 direction, float distance)
    {
        Character target = DirectionTarget(direction, distance);

        if (target != null)
        {
            player.sight.TargetChange(target);
        }
    }

    /// <summary>
    /// Skips null, disabled, dying, inactive, trap and riding characters, then scores the rest.
    /// </summary>
    Vector3 GetEnemyDirection(List<Enemy> enemys, Vector3 direction_normalized, float distance_limit, float angle_limit, ref float angle_min, ref Character last_character)
    {
        Vector3 last_direction = direction_normalized;

        last_direction.y = 0f;
        for (int index = 0; index < enemys.Count; index++)
        {
            Enemy enemy = enemys[index];
            if (enemy == null || enemy.enabled == false || enemy.character == null || (bool)enemy.character.info.is_die_process || enemy.character.gameObject.activeInHierarchy == false || enemy.character.IsTrap() || enemy.character.IsRide())
                continue;

            GetCharacterInNearDirection(ref last_direction, direction_normalized, distance_limit, angle_limit, ref angle_min, ref last_character, enemy.character);
        }

        return last_direction;
    }

    /// <summary>
    /// Uses the same filter as for enemies plus a party check, so members of the controller's own
    /// party are skipped.
    /// </summary>
    Vector3 GetPlayerDirection(List<Player> players, int ignore_party_id, Vector3 direction_normalized, float distance_limit, float angle_limit, ref float angle_min, ref Character last_character)
    {
        Vector3 last_direction = direction_normalized;

        for (int index = 0; index < players.Count; index++)
        {
            // Inside this loop the local player hides the field of the same name; the party test
            // compares against ignore_party_id.
            Player player = players[index];
            if (player == null || player.enabled == false || player.character == null || (bool)player.character.info.is_die_process || player.character.info.party_id == ignore_party_id || player.character.gameObject.activeInHierarchy == false || player.character.IsTrap() || player.character.IsRide())
                continue;

            GetCharacterInNearDirection(ref last_direction, direction_normalized, distance_limit, angle_limit, ref angle_min, ref last_character, player.character);
        }

        return last_direction;
    }

    /// <summary>
    /// Scores a candidate inside distance_limit as its angle from the search direction plus ten
    /// degrees per unit of distance, capped at 180; the lowest score wins. Example: an enemy 2
    /// units away at 30 degrees scores 30 + 20 = 50, and one 8 units away at 5 degrees scores 5 +
    /// 80 = 85, so the nearer one is chosen. Beyond 18 units the penalty stays at 180.
    /// Vector3.Angle returns at most 180, so a 360 limit excludes nothing.
    /// </summary>
    void GetCharacterInNearDirection(ref Vector3 last_direction, Vector3 direction_normalized, float distance_limit, float angle_limit, ref float angle_min, ref Character last_character, Character other_character)
    {
        Vector3 delta = other_character.cached_transform.position - player.cached_transform.position;

        float distance = delta.magnitude;
        if (distance < distance_limit)
        {
            float distance_limit_offset = Mathf.Min(delta.magnitude * 10f, 180f);

            float angle = Vector3.Angle(direction_normalized, delta.normalized);
            if (angle < angle_limit && angle + distance_limit_offset < angle_min)
            {
                angle_min = angle + distance_limit_offset;
                last_character = other_character;
                last_direction = delta;
            }
        }
    }
    #endregion

    #region avoid
    /// <summary>
    /// Turns a stick value into a camera-relative direction and passes it to Avoid_V3.
    /// </summary>
    public void Avoid_V2(Vector2 move)
    {
        Vector3 direction = GetMoveDirection(move);

        Avoid_V3(direction);
    }

    public void Avoid_V3(Vector3 move)
    {
    }

    /// <summary>
    /// Passes the character's facing to Avoid_V3 when no direction is held, and the held stick
    /// direction otherwise.
    /// </summary>
    public void Avoid()
    {
        if (player == null || player.character == null || !player.character.gameObject.activeInHierarchy || SingletonBase<GameDataMng>.Inst.agora_in)
            return;

        if(joystick_move == Vector2.zero)
        {
            Avoid_V3(player.cached_transform.forward);
            return;
        }

        Avoid_V2(joystick_move);
    }
    #endregion

    #region skill
    /// <summary>
    /// Slot skill, with the same flow as Attack_E. The target range comes from the slot's next
    /// selected skill, and the possibility check also takes the target.
    /// </summary>
    public void Skill(int slot_index)
    {
        if (player == null || player.character == null || !player.character.gameObject.activeInHierarchy || SingletonBase<GameDataMng>.Inst.agora_in)
            return;

        player.character.info.is_auto_aming = (joystick_move == Vector2.zero);

        Skill skill = player.character.info.skill_list.GetSelectedNextSkill(slot_index);

        float max_distance = global::Skill.GetMaxDistance(skill);

        Character target = Attack_Pre(max_distance);

        if (player.character.IsSkillPossible(slot_index, target))
        {
            player.sight.TargetChange(target);

            player.character.Skill(slot_index);
        }
    }

    /// <summary>
    /// Book-combo skill, with the same flow as the slot version, using the next skill of that book
    /// and combo.
    /// </summary>
    public void Skill(int book_index, int combo_index)
    {
        if (player == null || player.character == null || !player.character.gameObject.activeInHierarchy || SingletonBase<GameDataMng>.Inst.agora_in)
            return;

        player.character.info.is_auto_aming = (joystick_move == Vector2.zero);

        Skill skill = player.character.info.skill_list.GetNextSkill(book_index, combo_index);

        float max_distance = global::Skill.GetMaxDistance(skill);

        Character target = Attack_Pre(max_distance);
        
        if (player.character.IsSkillPossible(book_index, combo_index, target))
        {
            player.sight.TargetChange(target);

            player.character.Skill(book_index, combo_index);
        }
    }

    /// <summary>
    /// When the current player casts the skill or is its target, the fired skill id and the
    /// target's player id go to the arena PvP log, if that UI exists.
    /// </summary>
    protected override void On_Skill(Character character, int slot, int book, int combo, int index)
    {
        if (player.character == character)
        {
            Attack_Post();
        }

        if (character == null || character.sight == null || character.sight.Target == null)
            return;

        if (character.info.is_cur_player || character.sight.Target.info.is_cur_player) // 내가 주체가 되거나 타겟이 되는 스킬 사용 시
        {
            UIArena_PVP_Log Arena_PVP_Log_UI = SingletonBase<UIMng>.Inst.GetUI<UIArena_PVP_Log>(UIMng.UIID.ARENA_PVP_LOG);
            if (character.info.skill_list != null && character.info.skill_list.fired_skill != null && character.info.skill_list.fired_skill.tb_skill != null
                && character.sight.Target != null && Arena_PVP_Log_UI != null)
            {
                Arena_PVP_Log_UI.AddSkill(character.info.skill_list.fired_skill.tb_skill.dwID, (uint)character.sight.Target.info.player_id);
            }
        }

        base.On_Skill(character, slot, book, combo, index);
    }

    /// <summary>
    /// When a skill of the current team's character ends, the battle camera and world view are
    /// restored and the info's zoom, rotate and offset triggers are cleared.
    /// </summary>
    void On_SkillStop(Character character, int slot, int book, int combo, int index)
    {
        if (is_cur_team == false)
            return;

        BattleCameraChange();

        SingletonBase<CameraMng>.Inst.WorldEnable(true);

        PlayerControllerInfo info = SingletonBase<PlayerControllerMng>.Inst.info;

        if (info != null)
        {
            info.is_trigger_zoom = false;
            info.is_trigger_rotate = false;
            info.is_trigger_at_pos_offset = false;
        }
    }

    /// <summary>
    /// Releases a held slot skill through SkillEnd.
    /// </summary>
    public void Skill_End(int slot_index)
    {
        if (player == null || player.character == null || !player.character.gameObject.activeInHierarchy || SingletonBase<GameDataMng>.Inst.agora_in)
            return;

        player.character.SkillEnd(slot_index);
    }

    public void Skill_End(int book_index, int combo_index)
    {
        if (player == null || player.character == null || !player.character.gameObject.activeInHierarchy || SingletonBase<GameDataMng>.Inst.agora_in)
            return;

        player.character.SkillEnd(book_index, combo_index);
    }
    #endregion // skill

    #region joystick
    /// <summary>
    /// Stores the raw joystick value for aiming and moves with the normalized axis.
    /// </summary>
    public void On_JoystickMove(MovingJoystick move)
    {
        joystick_move = move.joystickValue;

        MoveJoyStick(move.joystickAxis.normalized);
    }

    /// <summary>
    /// Clearing joystick_move puts attacks back on auto-aim.
    /// </summary>
    public void On_JoystickMoveEnd(MovingJoystick move)
    {
        joystick_move = Vector2.zero;
        MoveStopJoyStic();
    }

    /// <summary>
    /// A double tap on the joystick calls Avoid_V2 with its direction.
    /// </summary>
    public void On_Joystic_Double_Touch(MovingJoystick move)
    {
        if (player == null || player.character == null || !player.character.gameObject.activeInHierarchy)
            return;

        Avoid_V2(move.joystickAxis.normalized);
    }
    #endregion

    #region hp & combo
    /// <summary>
    /// When the current team's character lands a hit, the monster HP bar follows the defender, the
    /// combo grows and the game rules record the hit.
    /// </summary>
    public void On_AttackerReaction(ReactionInfo reactionInfo, ReactionInfo.RESULT reactionResult)
    {
        if (is_cur_team == false)
            return;

        if (SingletonBase<PlayerControllerMng>.Inst.info && SingletonBase<PlayerControllerMng>.Inst.info.monsterHP)
        {
            SingletonBase<PlayerControllerMng>.Inst.info.monsterHP.SetTarget(reactionInfo.Defender);
        }
        if(SingletonBase<UICombo>.Get)
        {
            SingletonBase<UICombo>.Get.AddCombo();
        }
        SingletonBase<GameRuleMng>.Inst.MonsterHit(reactionInfo, reactionResult);
    }

    /// <summary>
    /// A hit on the current team's character that is not a miss resets the combo.
    /// </summary>
    public void On_DefenderReaction(ReactionInfo reactionInfo, ReactionInfo.RESULT reactionResult)
    {
        if (is_cur_team == false)
            return;

        if (SingletonBase<UICombo>.Get && reactionResult.miss == false)
        {
            SingletonBase<UICombo>.Get.ClearCombo();
        }
    }
    #endregion // hp & combo

    #region die
    /// <summary>
    /// After a kill is handled, the patrol route is read again from the sub-stage.
    /// </summary>
    protected override void On_Kill(Character attacker, Character defender)
    {
        base.On_Kill(attacker, defender);

        if (defender == null)
            return;

        SetPatrolFromSubStage();
    }

    // 자동 캐릭터 변경 시스템 
    public void On_Damage(Character defender, Character attacker, int damage)
    {
        // Damage to the active or support character schedules an automatic-switch check, but only
        // when switching is allowed and the damage is positive. Summon-type characters are
        // ignored.
        if (defender == null)
            return;

        if (is_do_possible == false || auto_change_enabled == false || damage <= 0)
            return;

        int sequence_id = (int)defender.info.sequence_id;

        Player damage_player = SingletonBase<PlayerRegister>.Inst.GetPlayer(cur_player_id, cur_team_id, sequence_id);
        if (damage_player == null || damage_player.character == null ||  damage_player.character.IsSummonType())
            return;

        // Restarting the coroutine by name leaves one pending check, so several hits in one frame
        // collapse into the last hit's sequence id.
        StopCoroutine("DeferredDamagePlayer");
        StartCoroutine("DeferredDamagePlayer", sequence_id);
    }

    /// <summary>
    /// Runs one frame after the damage. It stops if the controller has switched away from that
    /// character, if player 0 or the damaged character is dead, or if a support can be summoned
    /// instead. Otherwise it switches only when hp_percent is above 0 and at most 30/100, that is
    /// 0.3. Example: 0.25 switches, while 0.31 or 0 does not.
    /// </summary>
    IEnumerator DeferredDamagePlayer(int sequence_id)
    {
        yield return null;

        if (player && player.sequence_id != sequence_id)
            yield break;

        if (IsPlayerDie(0))
            yield break;

        Player damage_player = SingletonBase<PlayerRegister>.Inst.GetPlayer(cur_player_id, cur_team_id, sequence_id);
        if (IsPlayerDie(damage_player))
            yield break;

        // Summoning is tried first whenever no support is out, at any hp; a successful summon ends
        // the check without switching.
        if (player_support == null && AutoSummon(sequence_id))
            yield break;

        if (damage_player.character.info.ability.hp_percent > 30.0f / 100.0f || damage_player.character.info.ability.hp_percent <= 0)
            yield break;

        AutoChange(sequence_id);
    }

    /// <summary>
    /// Scans sequence ids 0 to 3, skipping the current one, for the usable, living, non-summon
    /// character with the highest hp_percent. Ties keep the lower id, and 0 hp never wins because
    /// the running maximum starts at 0. If the best character is neither a change nor a ride type,
    /// the maximum still rises but the earlier pick stays. Example: ids 1 and 2 at 0.6 and 0.9,
    /// with 2 a ride type, lead to Ride(2).
    /// </summary>
    bool AutoChange(int cur_sequence_id)
    {
        int change_sequence_id = -1;
        int ride_sequence_id = -1;

        float change_sequence_id_max_hp_prec = 0.0f;

        for (int i = 0; i < 4; i++)
        {
            int next_sequence_id = i;
            if (next_sequence_id == cur_sequence_id)
                continue;

            Player temp_player = SingletonBase<PlayerRegister>.Inst.GetPlayer(cur_player_id, cur_team_id, next_sequence_id);
            if (IsPlayerDie(temp_player) || temp_player.character.IsSummonType())
                continue;

            if (temp_player.character.info.IsUsePossible() && change_sequence_id_max_hp_prec < temp_player.character.info.ability.hp_percent)
            {
                change_sequence_id_max_hp_prec = temp_player.character.info.ability.hp_percent;

                if (temp_player.character.IsChangeType())
                {
                    change_sequence_id = next_sequence_id;
                    ride_sequence_id = -1;
                }
                else if (temp_player.character.IsRideType())
                {
                    change_sequence_id = -1;
                    ride_sequence_id = next_sequence_id;
                }
            }
        }

        // 일반 변신
        if (change_sequence_id >= 0)
        {
            Change(change_sequence_id, is_cur);
            return true;
        }

        // 탈것 변신
        if (ride_sequence_id >= 0)
        {
            Ride(ride_sequence_id, is_cur);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Picks among summon-type characters in ids 0 to 3, other than the current one, that are alive
    /// and not cooling down. The comparison is &lt;=, so an equal hp_percent later in the loop
    /// replaces an earlier one and ties go to the higher id. Returns true after calling Summon.
    /// </summary>
    bool AutoSummon(int cur_sequence_id)
    {
        int change_sequence_id = -1;

        float change_sequence_id_hp_prec = 0.0f;

        for (int i = 0; i < 4; i++)
        {
            int next_sequence_id = i;
            if (next_sequence_id == cur_sequence_id)
                continue;

            Player temp_player = SingletonBase<PlayerRegister>.Inst.GetPlayer(cur_player_id, cur_team_id, next_sequence_id);
            if (IsPlayerDie(temp_player) || temp_player.character.IsSummonType() == false)
                continue;

            if (temp_player.character.info.IsCoolTime() == false && change_sequence_id_hp_prec <= temp_player.character.info.ability.hp_percent)
            {
                change_sequence_id_hp_prec = temp_player.character.info.ability.hp_percent;
                change_sequence_id = next_sequence_id;
            }
        }

        if (change_sequence_id >= 0)
        {
            Summon(change_sequence_id, is_cur);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Death handling after the base. For any character other than sequence 0, a summon-type death
    /// ends here; otherwise an automatic switch is tried, then a forced switch back to a living
    /// sequence 0. If neither switch happens, or sequence 0 itself died, the support is recalled,
    /// the rules judge the result, 3v3 enters observer mode and On_AllDie is raised.
    /// </summary>
    protected override void On_Die(Character defender, Character attacker)
    {
        base.On_Die(defender, attacker);

        if (is_do_possible == false)
            return;

        int sequence_id = (int)defender.info.sequence_id;
        if (sequence_id != 0)
        {
            Player temp_player = SingletonBase<PlayerRegister>.Inst.GetPlayer(cur_player_id, cur_team_id, sequence_id);
            if (temp_player && temp_player.character && temp_player.character.IsSummonType())
                return;

            if (auto_change_enabled && AutoChange(sequence_id))
                return;

            Player player_0 = SingletonBase<PlayerRegister>.Inst.GetPlayer(cur_player_id, cur_team_id, 0);

            // Switches to sequence 0 only when it is not already the controlled player and is
            // still alive; that skips the rest of death handling.
            if (player_0 != player)
            {
                if (IsPlayerDie(player_0) == false) // 죽지 않았으면 기본으로 변경
                {
                    Change(0, is_cur, false, true);
                    return;
                }
            }
        }
        else
        {
            // When sequence 0 dies, the controller still switches to 0 with ignore_possible set.
            // If that succeeds, it kills the resulting character with the same attacker, then
            // continues to the shared end steps.
            if (Change(0, is_cur, false, true)) // 변신 성공시
            {
                if (player && player.character)
                    player.character.Die(attacker, string.Empty);
            }
        }

        SummonStop(is_cur);

        if (is_cur_team)
        {
            SingletonBase<GameRuleMng>.Inst.Judgement();

            if (SingletonBase<GameDataMng>.Inst.pvp_3_3_in && SingletonBase<PlayerControllerMng>.Inst.info)
            {
                SingletonBase<PlayerControllerMng>.Inst.info.SetUIObserverMode(true);
            }
        }

        if (On_AllDie != null)
        {
            On_AllDie(cur_player_id);
        }
    }
    #endregion

    /// <summary>
    /// Prepares AI play. It recalls the support, enables automatic control and skills, and enables
    /// automatic switching only when tutorial_begin is non-zero. The given patrol is copied only
    /// when patrol_setting is true and the player has a patrol component.
    /// </summary>
    public void SetAutoOffline(bool patrol_setting, AIPatrol ai_patrol)
    {
        SummonStop(false);

        SetAutoEnable(true);
        SetAutoSkillEnable(true);

        SetAutoChangeEnable(SingletonBase<GameDataMng>.Inst.my_player.tutorial_begin != 0);

        if (player && player.ai_controller && player.ai_controller.AI_Patrol)
        {
            if (ai_patrol != null)
            {
                if (patrol_setting)
                    player.ai_controller.AI_Patrol.Set(ai_patrol);
            }
        }
    }

    /// <summary>
    /// Zoom is player_zoom_offset plus the larger of the boss's zoom (boss alive and enabled) and
    /// the player's zoom or long zoom. Example: offset 2, boss 8 and player 5 give 10; with no boss
    /// the player's value is used. Without a player the initial zoom is returned.
    /// </summary>
    public float CalcBattleCameraZoom()
    {
        if (player == null)
            return SingletonBase<PlayerControllerMng>.Inst.player_zoom_init;

        Enemy boss = SingletonBase<EnemyMng>.Get == null ? null : SingletonBase<EnemyMng>.Get.GetBoss();

        float boss_zoom = (boss != null && boss.character.IsDie() == false && boss.isEnabled) ? boss.character.zoom : 0.0f;

        float player_zoom = SingletonBase<PlayerControllerMng>.Inst.is_long_zoom ? player.character.long_zoom : player.character.zoom;

        return SingletonBase<PlayerControllerMng>.Inst.player_zoom_offset + Mathf.Max(boss_zoom, player_zoom);
    }

    /// <summary>
    /// The look-point offset is the character's half height upward. In one-on-one it is the mean of
    /// both fighters' half heights. Example: 1.0 and 1.4 give an upward offset of 1.2.
    /// </summary>
    public Vector3 CalcBattleCameraAtPosOffset()
    {
        if (player == null)
            return Vector3.zero;
        
        float half_height_1 = player.character.half_height;
        if (SingletonBase<GameDataMng>.Inst.pvp_1_1_in)
        {
            PlayerControllerBase playerControllerBase = SingletonBase<PlayerControllerMng>.Inst.Find((uint)SingletonBase<GameDataMng>.Inst.enemy_player_id, SingletonBase<GameDataMng>.Inst.enemy_team_id);
            if (playerControllerBase && playerControllerBase.player && playerControllerBase.player.character)
            {
                float half_height_2 = playerControllerBase.player.character.half_height;
                return Vector3.up * (half_height_1 + half_height_2) * 0.5f;
            }
        }
        return Vector3.up * half_height_1;
    }

    /// <summary>
    /// Applies zoom, angle and look offset, in that order.
    /// </summary>
    public void BattleCameraChange()
    {
        BattleCameraZoom();
        BattleCameraAngle();
        BattleCameraAtPosOffset();
    }

    /// <summary>
    /// Applies only while the camera follows this player alone, with multi-target tracking off, and
    /// not on the result screen.
    /// </summary>
    public void BattleCameraZoom()
    {
        if (is_show_result || is_cur_team == false || player == null)
            return;

        float zoom = CalcBattleCameraZoom();

        CameraControl controller = SingletonBase<CameraMng>.Inst.controller;

        if (controller != null && controller.targets_info.enabled == false && controller.Target == player.gameObject)
        {
            controller.ZoomChangeInit();
            controller.SetZoomTarget(zoom);
        }
    }

    /// <summary>
    /// Eases back to the camera's original angle, with a duration value of 0.3.
    /// </summary>
    public void BattleCameraAngle()
    {
        if (is_show_result || is_cur_team == false || player == null)
            return;

        CameraControl controller = SingletonBase<CameraMng>.Inst.controller;
        if (controller != null && controller.targets_info.enabled == false && controller.Target == player.gameObject)
        {
            controller.AngleChangeInit();
            controller.AngleChange(controller.m_vAngle_Origin, 0.3f, true);
        }
    }

    /// <summary>
    /// Unlike zoom and angle, this does not check targets_info, so the offset still updates in
    /// one-on-one.
    /// </summary>
    public void BattleCameraAtPosOffset()
    {
        if (is_show_result || is_cur_team == false || player == null)
            return;

        Vector3 a_pos_offset = CalcBattleCameraAtPosOffset();

        CameraControl controller = SingletonBase<CameraMng>.Inst.controller;
        if (controller != null && controller.Target == player.gameObject)
        {
            controller.PosOffsetChange(a_pos_offset, 0.3f, true);
        }
    }

    /// <summary>
    /// Sets the look offset directly, with no easing, to the base offset plus the direction scaled
    /// to distance. It is skipped while the spring camera is off or a zoom-to-offset effect is
    /// running, so those keep control of the offset.
    /// </summary>
    public void MoveCameraAtPosOffset(Vector3 direction, float distance)
    {
        if (player == null || is_cur_team == false || is_show_result || SingletonBase<CameraMng>.Inst.controller == null || SingletonBase<CameraMng>.Inst.controller.Target != player.gameObject || SingletonBase<CameraMng>.Inst.controller.spring_camera_info.enabled == false || SingletonBase<CameraMng>.Inst.controller.zoom_to_at_pos_offset_info.enabled)
            return;

        direction = direction.normalized * distance;

        Vector3 a_pos_offset = CalcBattleCameraAtPosOffset() + direction;

        SingletonBase<CameraMng>.Inst.controller.m_vAtPos_Offset = a_pos_offset;
    }

    public void TargetChange(Character character)
    {
        if(player == null || player.sight == null || character == null)
            return;

        player.sight.TargetChange(character);
    }

    /// <summary>
    /// The selection ring is shown only when UIDebug.TargetFX is on and for the current team, sized
    /// at twice the target's radius.
    /// </summary>
    public void TargetFXEnable(Character target)
    {
        if (UIDebug.TargetFX == false)
            return;

        if (is_cur_team == false || target == null)
            return;

        SingletonBase<FXMng>.Inst.FireSingleton("Fx/FxPacks/UI/fxPack_UI_Field_SelectionRing_Enemy_01", target.cached_transform.position, target.radius * 2f);
    }

    /// <summary>
    /// Called every frame from Update to move the ring to the target's position.
    /// </summary>
    public void TargetFXUpdate(Character target)
    {
        if (UIDebug.TargetFX == false)
            return;

        if (is_cur_team == false || target == null)
            return;

        SingletonBase<FXMng>.Inst.FireSingleton("Fx/FxPacks/UI/fxPack_UI_Field_SelectionRing_Enemy_01", target.cached_transform.position);
    }

    /// <summary>
    /// Stops the ring when the sight loses its target.
    /// </summary>
    public void TargetFXDisable(Character target)
    {
        if (UIDebug.TargetFX == false)
            return;

        if (is_cur_team == false)
            return;

        SingletonBase<FXMng>.Inst.FireStopSingleton("Fx/FxPacks/UI/fxPack_UI_Field_SelectionRing_Enemy_01");
    }
}
