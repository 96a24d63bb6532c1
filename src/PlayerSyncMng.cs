/*
 * Relays gameplay events between this client and the other players in a match. Nearly every public
 * method takes isMine: when true it broadcasts the event through SocketMng's PacketManager
 * (skipped when is_alone), and when false it applies an event received from someone else to the
 * local character, stage group or trigger. Movement is throttled per character: Move stores the
 * newest target in a Move_Info and sends it at once only if that character's send interval has
 * passed. FixedUpdate retries every stored Move_Info, so a target held back by the interval goes
 * out on the first fixed step after it expires. The component's enabled flag acts as a master
 * switch, is_alone and is_room_master are refreshed by Init and Disconnect, and OnLoadComplete
 * feeds AllReadyCheck, which starts the match only once.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

// 동기화 타이밍을 관리한다.
public class PlayerSyncMng : SingletonBase<PlayerSyncMng>
{
    /// <summary>
    /// Set to true by AllReadyCheck the first time every player is ready, and reset by Init. It
    /// keeps the start from running twice and lets Disconnect hand a leaving player's characters to
    /// offline AI only after the match has begun.
    /// </summary>
    public bool is_start;

    public bool is_alone;       // 혼자 있다.
    public bool is_room_master; // 방장이다.

    /// <summary>
    /// Pending movement keyed by is_player, then player_id, then team_id, then sequence_id.
    /// GetMoveInfo creates the levels on first use. Entries are removed only by Die when not alone,
    /// so FixedUpdate otherwise keeps visiting every character that has moved.
    /// </summary>
    private Dictionary<bool, Dictionary<uint, Dictionary<int, Dictionary<int, Move_Info>>>> move_infos = new Dictionary<bool, Dictionary<uint, Dictionary<int, Dictionary<int, Move_Info>>>>();

    // 이동 패킷 전송 주기
    private float term_arena_move_sync = 0.033333335f;
    /// <summary>
    /// Intervals in seconds between move packets for one character: arena uses 1/30 s and stage
    /// 1/15 s, so at most about 30 or 15 sends a second.
    /// </summary>
    private float term_stage_move_sync = 0.06666667f;
    /// <summary>
    /// The interval in use, chosen by SetMoveTerm and read by Move_Info.Send when it schedules the
    /// next send.
    /// </summary>
    private float term_move_sync { get; set; }
    /// <summary>
    /// Field interval: at most five move packets a second per character.
    /// </summary>
    private float team_field_move_sync = 0.2f;
    /// <summary>
    /// Agora interval: at most one move packet a second per character.
    /// </summary>
    private float term_agora_move_sync = 1f;

    /// <summary>
    /// Awake calls this with enable false, so the component stays off until something calls
    /// Init(true). While disabled, Unity skips FixedUpdate and every sync method returns at its
    /// enabled check.
    /// </summary>
    public void Init(bool enable = false)
    {
        // base.enabled doubles as the switch that each public sync method tests first.
        base.enabled = enable;
        is_start = false;
        // is_alone is read whether or not syncing is enabled, so Send_Move and the broadcasts stay
        // suppressed for a solo session.
        is_alone = SingletonBase<GameDataMng>.Inst.multi_play_data.IsAlone();
        // Room master can only be true while syncing is enabled; Disconnect later reads it again
        // without this condition.
        is_room_master = enable && SingletonBase<GameDataMng>.Inst.multi_play_data.IsRoomMaster();

        // The interval depends on the mode flags at the time of the call, so it reflects the
        // agora, field or pvp state in effect now.
        SetMoveTerm();

        // 방장 골라!
        SingletonBase<SocketMng>.Inst.SetEnableMasterBeat();
    }

    /// <summary>
    /// Runs Init with syncing off and subscribes to the socket close event; OnDestroy removes the
    /// same handler.
    /// </summary>
    void Awake()
    {
        Init();

        SingletonBase<SocketMng>.Inst.OnClose += On_DisConnect;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Unsubscribes only when Get yields a SocketMng, so the handler added in Awake is removed
        // when that instance is still there.
        if (SingletonBase<SocketMng>.Get)
            SingletonBase<SocketMng>.Get.OnClose -= On_DisConnect;
    }

    /// <summary>
    /// Each fixed step offers every stored Move_Info a chance to send. Send returns unless a target
    /// is pending and the interval has passed. Example at the 1/15 s stage interval: a move sent at
    /// 1.00 sets the next slot to about 1.067; a target stored at 1.02 waits and goes out on the
    /// first fixed step after 1.067.
    /// </summary>
    void FixedUpdate()
    {
        foreach (KeyValuePair<bool, Dictionary<uint, Dictionary<int, Dictionary<int, Move_Info>>>> pair_is_player in move_infos)
        {
            bool is_player = pair_is_player.Key;
            foreach (KeyValuePair<uint, Dictionary<int, Dictionary<int, Move_Info>>> pair_player_id in pair_is_player.Value)
            {
                uint player_id = pair_player_id.Key;
                foreach (KeyValuePair<int, Dictionary<int, Move_Info>> pair_team_id in pair_player_id.Value)
                {
                    int team_id = pair_team_id.Key;
                    foreach (KeyValuePair<int, Move_Info> pair_sequence_id in pair_team_id.Value)
                    {
                        int sequence_id = pair_sequence_id.Key;
                        pair_sequence_id.Value.Send(is_player, player_id, team_id, sequence_id);
                    }
                }
            }
        }
    }

    #region 이동

    /// <summary>
    /// The checks run in priority order: agora, then field, then pvp, with stage as the fallback. A
    /// session with more than one flag set gets the first match.
    /// </summary>
    public void SetMoveTerm()
    {
        if (SingletonBase<GameDataMng>.Inst.agora_in)
            term_move_sync = term_agora_move_sync;
        else if (SingletonBase<GameDataMng>.Inst.field_in)
            term_move_sync = team_field_move_sync;
        else if (SingletonBase<GameDataMng>.Inst.pvp_in)
            term_move_sync = term_arena_move_sync;
        else
            term_move_sync = term_stage_move_sync;
    }

    /// <summary>
    /// Locally created characters are announced to the others. For a remote one, PlayerRegister is
    /// given avatar_serial when it is positive, otherwise monster_serial, in the same argument
    /// slot. When neither is positive, nothing is created.
    /// </summary>
    public void CreatePlayer(bool isMine, int creature_table_index, int party_id, uint player_id, int team_id, int sequence_id, int avatar_serial, int monster_serial)
    {
        if (!base.enabled)
            return;

        if (isMine)
        {
            if (!is_alone)
                SingletonBase<SocketMng>.Inst.PacketManager.Send_Broadcast_Create_Player(player_id, team_id, sequence_id, party_id, creature_table_index, avatar_serial, monster_serial);
        }
        else
        {
            if (avatar_serial > 0)
                SingletonBase<PlayerRegister>.Inst.CreatePlayer(new PlayerRegister.CreatePlayerInfo(creature_table_index, party_id
                                                                                                    , player_id, team_id, sequence_id
                                                                                                    , avatar_serial, false, 0));
            else if (monster_serial > 0)
                SingletonBase<PlayerRegister>.Inst.CreatePlayer(new PlayerRegister.CreatePlayerInfo(creature_table_index, party_id
                                                                                                    , player_id, team_id, sequence_id
                                                                                                    , monster_serial, false, 0));
        }
    }

    // 다른 플레이어에게 변신 명령을 전달
    public void ChangePlayer(bool isMine, uint player_id, int team_id, int sequence_id)
    {
        // In the field the dungeon server is told separately, apart from the broadcast to the
        // other players.
        if (!base.enabled)
            return;

        if (isMine)
        {
            if (!is_alone)
                SingletonBase<SocketMng>.Inst.PacketManager.Send_Broadcast_Change_Player(player_id, team_id, sequence_id);

            // In the field the ride state is sent as -1 before the change packet, so the dungeon
            // server gets both, in that order, whenever the local character changes.
            if (SingletonBase<GameDataMng>.Inst.field_in)
            {
                SingletonBase<SocketMng>.Inst.PacketManager.Send_Dungeon_Ride_Player(-1);
                SingletonBase<SocketMng>.Inst.PacketManager.Send_Dungeon_Change_Player(sequence_id);
            }
        }
        else
        {
            // Remote events look the controller up by player and team. An unknown pair is ignored.
            PlayerControllerBase target_player = SingletonBase<PlayerControllerMng>.Inst.Find(player_id, team_id);
            if (target_player)
            {
                target_player.Change(sequence_id);
            }
        }
    }

    // 다른 플레이어에게 소환 명령을 전달
    public void SummonPlayer(bool isMine, uint player_id, int team_id, int sequence_id)
    {
        // Same local broadcast and field dungeon report as ChangePlayer, but for a summon. A
        // remote summon is applied to the controller found by player and team.
        if (!base.enabled)
            return;

        if (isMine)
        {
            if (!is_alone)
                SingletonBase<SocketMng>.Inst.PacketManager.Send_Broadcast_Summon_Player(player_id, team_id, sequence_id);

            if (SingletonBase<GameDataMng>.Inst.field_in)
                SingletonBase<SocketMng>.Inst.PacketManager.Send_Dungeon_Summon_Player(sequence_id);
        }
        else
        {
            PlayerControllerBase target_player = SingletonBase<PlayerControllerMng>.Inst.Find(player_id, team_id);
            if (target_player)
            {
                target_player.Summon(sequence_id, false, true);
            }
        }
    }

    // 다른 플레이어에게 소환 해제 명령 전달
    public void SummonStopPlayer(bool isMine, uint player_id, int team_id)
    {
        // Mirrors SummonPlayer. In the field, stopping is reported to the dungeon server as a
        // summon with -1 in place of a sequence id.
        if (!base.enabled)
            return;

        if (isMine)
        {
            if (!is_alone)
                SingletonBase<SocketMng>.Inst.PacketManager.Send_Broadcast_Summon_Stop_Player(player_id, team_id);

            if (SingletonBase<GameDataMng>.Inst.field_in)
                SingletonBase<SocketMng>.Inst.PacketManager.Send_Dungeon_Summon_Player(-1);
        }
        else
        {
            PlayerControllerBase target_player = SingletonBase<PlayerControllerMng>.Inst.Find(player_id, team_id);
            if (target_player)
            {
                target_player.SummonStop();
            }
        }
    }

    // 다른 플레이어에게 탑승 상태 알림
    public void RidePlayer(bool isMine, uint player_id, int team_id, int sequence_id)
    {
        // Ride follows the same pattern. The field report carries the ride sequence id, which
        // ChangePlayer sets to -1.
        if (!base.enabled)
            return;

        if (isMine)
        {
            if (!is_alone)
                SingletonBase<SocketMng>.Inst.PacketManager.Send_Broadcast_Ride_Player(player_id, team_id, sequence_id);

            if (SingletonBase<GameDataMng>.Inst.field_in)
                SingletonBase<SocketMng>.Inst.PacketManager.Send_Dungeon_Ride_Player(sequence_id);
        }
        else
        {
            PlayerControllerBase target_player = SingletonBase<PlayerControllerMng>.Inst.Find(player_id, team_id);
            if (target_player)
            {
                target_player.Ride(sequence_id, false, true);
            }
        }
    }

    /// <summary>
    /// Only visibility is synced. A remote character is shown or hidden by toggling its GameObject,
    /// and a null character is ignored.
    /// </summary>
    public void SetActive(bool isMine, Character character, bool active)
    {
        if (!base.enabled)
            return;

        if (isMine)
        {
            if (!is_alone)
                SingletonBase<SocketMng>.Inst.PacketManager.Send_Broadcast_Set_Active(character, active);
        }
        else
        {
            if (character)
                character.gameObject.SetActive(active);
        }
    }

    // 다른 플레이어에게 워프 정보를 전달
    public void Warp(bool isMine, Character character, Vector3 position, Vector3 forward, bool on_floor)
    {
        // A local warp first drops any pending throttled move. Otherwise FixedUpdate could still
        // send the old target after the warp packet.
        if (!base.enabled)
            return;

        if (isMine)
        {
            MoveStop(character);

            if (!is_alone)
                SingletonBase<SocketMng>.Inst.PacketManager.Send_Broadcast_Warp(character, position, forward, on_floor);
        }
        else
        {
            if (character)
                character.Warp(position, forward, on_floor);
        }
    }

    // 다른 플레이어에게 이모션 정보를 전달
    public void Emotion(bool isMine, Character character, int emotion_index)
    {
        // Emotions are handled only in the agora, both for sending and for applying remote ones.
        // Elsewhere the call does nothing.
        if (!base.enabled || !SingletonBase<GameDataMng>.Inst.agora_in)
            return;

        if (isMine)
        {
            MoveStop(character);

            if (!is_alone)
                SingletonBase<SocketMng>.Inst.PacketManager.Send_Broadcast_Emotion(character, emotion_index);
        }
        else
        {
            if (character)
                character.Emotion(emotion_index);
        }
    }

    /// <summary>
    /// Null characters yield null. Otherwise the character's own ids select the entry.
    /// </summary>
    private Move_Info GetMoveInfo(Character character)
    {
        if (character == null)
            return null;

        return GetMoveInfo(character.info.is_player, character.info.player_id, character.info.team_id, character.info.sequence_id);
    }

    /// <summary>
    /// Never returns null: each missing level is created on demand. Repeated calls with the same
    /// four ids return the same Move_Info, so its throttle time carries over between moves.
    /// </summary>
    private Move_Info GetMoveInfo(bool is_player, uint player_id, int team_id, int sequence_id)
    {
        if (!move_infos.ContainsKey(is_player))
            move_infos[is_player] = new Dictionary<uint, Dictionary<int, Dictionary<int, Move_Info>>>();

        if (!move_infos[is_player].ContainsKey(player_id))
            move_infos[is_player][player_id] = new Dictionary<int, Dictionary<int, Move_Info>>();

        if (!move_infos[is_player][player_id].ContainsKey(team_id))
            move_infos[is_player][player_id][team_id] = new Dictionary<int, Move_Info>();

        if (!move_infos[is_player][player_id][team_id].ContainsKey(sequence_id))
            move_infos[is_player][player_id][team_id][sequence_id] = new Move_Info();

        return move_infos[is_player][player_id][team_id][sequence_id];
    }

    /// <summary>
    /// Id-based entry point for moves. It resolves the character through CharacterMng and always
    /// passes is_move as true. If no character is found, the overload below returns at its null
    /// check.
    /// </summary>
    public void Move(bool isMine, bool is_player, uint player_id, int team_id, int sequence_id, Vector3 targetPos, bool ignore_move_command = false, bool immediate_rotation = false, bool move_interpolation = false)
    {
        Character character = SingletonBase<CharacterMng>.Inst.GetCharacter(is_player, player_id, team_id, sequence_id);
        Move(isMine, character, targetPos, true, ignore_move_command, immediate_rotation, move_interpolation);
    }

    /// <summary>
    /// All moves pass through here. Nothing happens when disabled, when the character is null, or
    /// in the lobby.
    /// </summary>
    public void Move(bool isMine, Character character, Vector3 targetPos, bool is_move, bool ignore_move_command = false, bool immediate_rotation = false, bool move_interpolation = false)
    {
        if (!base.enabled || character == null)
            return;

        if (SingletonBase<GameDataMng>.Inst.lobby_in)
            return;

        bool is_player = character.info.is_player;
        uint player_id = character.info.player_id;
        int team_id = character.info.team_id;
        int sequence_id = character.info.sequence_id;
        if (isMine)
        {
            // Solo sessions keep no movement state except in the agora or field. In those modes
            // the Move_Info still updates, but Send_Move sends nothing while is_alone.
            if (is_alone && !SingletonBase<GameDataMng>.Inst.agora_in && !SingletonBase<GameDataMng>.Inst.field_in)
                return;

            Move_Info move_info = GetMoveInfo(is_player, player_id, team_id, sequence_id);
            // Set records the newest target, replacing any unsent one. The immediate Send goes out
            // only if the interval has passed; otherwise the target stays pending for FixedUpdate.
            move_info.Set(targetPos, is_move, ignore_move_command, immediate_rotation, move_interpolation);

            move_info.Send(is_player, player_id, team_id, sequence_id);
        }
        else
        {
            // Remote moves are applied directly to the character, with no throttling on the
            // receiving side.
            if (character)
                character.Move(targetPos, true, ignore_move_command, immediate_rotation, move_interpolation);
        }
    }

    /// <summary>
    /// Called back from Move_Info.Send through the singleton, which is why it is reached from the
    /// nested class.
    /// </summary>
    private void Send_Move(bool is_player, uint player_id, int team_id, int sequence_id, Vector3 position, bool ignore_move_command, bool immediate_rotation, bool move_interpolation)
    {
        if (!is_alone)
            SingletonBase<SocketMng>.Inst.PacketManager.Send_Broadcast_Move(is_player, player_id, team_id, sequence_id, position, ignore_move_command, immediate_rotation, move_interpolation);
    }

    /// <summary>
    /// Null characters are ignored before the id-based overload runs.
    /// </summary>
    private void MoveStop(Character character)
    {
        if (character == null)
            return;

        MoveStop(character.info.is_player, character.info.player_id, character.info.team_id, character.info.sequence_id);
    }

    /// <summary>
    /// Creates the entry if it is missing, then discards any pending target. next_move_sync is left
    /// as it is, so the throttle continues from the last send.
    /// </summary>
    private void MoveStop(bool is_player, uint player_id, int team_id, int sequence_id)
    {
        Move_Info move_info = GetMoveInfo(is_player, player_id, team_id, sequence_id);
        move_info.Stop();
    }

    #endregion

    #region 전투

    /// <summary>
    /// Local entry point: it treats the attack as this client's own and takes position, facing and
    /// auto-aim from the attacker's current state.
    /// </summary>
    public void Attack(Character attacker, Character target)
    {
        if (!base.enabled)
            return;

        if (attacker != null)
        {
            Attack(true
                , attacker
                , target
                , attacker.cached_transform.position
                , attacker.cached_transform.forward
                , attacker.info.is_auto_aming
            );
        }
    }

    /// <summary>
    /// Local attacks cancel the pending move before broadcasting. Remote attacks snap the attacker
    /// to the sent position and direction, retarget its sight, then fire Attack_E for players and
    /// Attack_Q for other characters.
    /// </summary>
    public void Attack(bool isMine, Character attacker, Character target, Vector3 position, Vector3 direction, bool autoAming)
    {
        if (!base.enabled || attacker == null)
            return;

        if (isMine)
        {
            MoveStop(attacker);

            if (!is_alone)
                SingletonBase<SocketMng>.Inst.PacketManager.Send_Broadcast_Attack(attacker, target, position, direction, autoAming);
        }
        else
        {
            if (attacker)
            {
                attacker.MoveSync(position);
                attacker.Rotation(direction);
                if (attacker.sight)
                    attacker.sight.TargetChange(target);

                if (attacker.info != null)
                {
                    attacker.info.is_auto_aming = autoAming;

                    if (attacker.info.is_player)
                        attacker.Attack_E(true);
                    else
                        attacker.Attack_Q(true);
                }
            }
        }
    }

    /// <summary>
    /// Local entry point like Attack. It adds the skill book and combo indices taken from the
    /// caller.
    /// </summary>
    public void Skill(Character attacker, Character target, int book_index, int combo_index)
    {
        if (!base.enabled)
            return;

        if (attacker != null)
        {
            Skill(true, attacker, target, attacker.cached_transform.position, attacker.cached_transform.forward, attacker.info.is_auto_aming, book_index, combo_index);
        }
    }

    /// <summary>
    /// The remote side retargets and sets auto-aim before syncing position and rotation, then
    /// starts the given book and combo.
    /// </summary>
    public void Skill(bool isMine, Character attacker, Character target, Vector3 position, Vector3 direction, bool autoAming, int book_index, int combo_index)
    {
        if (!base.enabled || attacker == null)
            return;

        if (isMine)
        {
            MoveStop(attacker);

            if (!is_alone)
                SingletonBase<SocketMng>.Inst.PacketManager.Send_Broadcast_Skill(attacker, target, position, direction, autoAming, book_index, combo_index);
        }
        else
        {
            if (attacker)
            {
                attacker.sight.TargetChange(target);
                attacker.info.is_auto_aming = autoAming;

                attacker.MoveSync(position);
                attacker.Rotation(direction);
                attacker.Skill(book_index, combo_index);
            }
        }
    }

    /// <summary>
    /// Ending a skill is relayed with the same book and combo indices that started it.
    /// </summary>
    public void SkillEnd(bool isMine, Character character, int book_index, int combo_index)
    {
        if (!base.enabled || character == null)
            return;

        if (isMine)
        {
            if (!is_alone)
                SingletonBase<SocketMng>.Inst.PacketManager.Send_Broadcast_Skill_End(character, book_index, combo_index);
        }
        else
        {
            if (character)
                character.SkillEnd(book_index, combo_index);
        }
    }

    /// <summary>
    /// Relays a skill book offset value; remote characters apply it through SkillBookOffset.
    /// </summary>
    public void SkillBookOffset(bool isMine, Character character, int offset)
    {
        if (!base.enabled || character == null)
            return;

        if (isMine)
        {
            if (!is_alone)
                SingletonBase<SocketMng>.Inst.PacketManager.Send_Broadcast_Skill_Book_Offset(character, offset);
        }
        else
        {
            if (character)
                character.SkillBookOffset(offset);
        }
    }

    /// <summary>
    /// There is no null check on entry; MoveStop ignores a null character. Remote dodges sync
    /// position and facing before Avoid runs with the sent distance.
    /// </summary>
    public void Avoid(bool isMine, Character character, Vector3 position, Vector3 direction, float distance)
    {
        if (!base.enabled)
            return;

        if (isMine)
        {
            MoveStop(character);

            if (!is_alone)
                SingletonBase<SocketMng>.Inst.PacketManager.Send_Broadcast_Avoid(character, position, direction, distance);
        }
        else
        {
            if (character)
            {
                character.MoveSync(position);
                character.Rotation(direction);
                character.Avoid(direction, distance);
            }
        }
    }

    /// <summary>
    /// Relays a creature summon by creature index and sequence id to the remote copy of the
    /// character.
    /// </summary>
    public void Summon(bool isMine, Character character, int creature_index, int sequence_id)
    {
        if (!base.enabled)
            return;

        if (isMine)
        {
            if (!is_alone)
                SingletonBase<SocketMng>.Inst.PacketManager.Send_Broadcast_Summon(character, creature_index, sequence_id);
        }
        else
        {
            if (character)
                character.Summon(creature_index, sequence_id);
        }
    }

    /// <summary>
    /// Remote reactions borrow a pooled ReactionInfo, build it from the broadcast data, apply the
    /// result, and return it to the pool in the same call.
    /// </summary>
    public void Reaction(bool isMine, ReactionInfo.BROADCAST_INFO broadcast_info, ReactionInfo.RESULT reaction_result)
    {
        if (!base.enabled)
            return;

        if (isMine)
        {
            if (!is_alone)
                SingletonBase<SocketMng>.Inst.PacketManager.Send_Broadcast_Reaction(broadcast_info, reaction_result);
        }
        else
        {
            ReactionInfo reaction_info = SingletonBase<ObjectPoolsMng>.Inst.reaction_info.GetObject();
            reaction_info.Init(broadcast_info);
            reaction_info.Broadcast(reaction_result);
            SingletonBase<ObjectPoolsMng>.Inst.reaction_info.PutObject(ref reaction_info);
        }
    }

    /// <summary>
    /// Not gated by enabled or is_alone. If the defender is the current player, its HP is reported.
    /// If the current player hit a non-player, the damage is reported with a final flag of 0 while
    /// HP is above 0 and 1 at 0 or below; for example, HP 0 sends 1.
    /// </summary>
    public void Send_Dungeon_HP(Character attacker, Character defender, int damage)
    {
        if (defender.info.is_player && defender.info.is_cur_player)
        {
            SingletonBase<SocketMng>.Inst.PacketManager.Send_Dungeon_HP(true, (int)defender.info.sequence_id, defender.info.ability.hp);
        }
        else if (attacker != null && attacker.info.is_cur_player && defender != null
                    && !defender.info.is_player)
        {
            SingletonBase<SocketMng>.Inst.PacketManager.Send_Dungeon_Damage((int)defender.info.sequence_id, damage, defender.info.ability.hp > 0 ? (int)0 : (int)1);
        }
    }

    /// <summary>
    /// A local death stops the pending move and, when others are present, deletes the character's
    /// Move_Info so FixedUpdate stops visiting it. The nested ContainsKey checks avoid creating
    /// empty levels.
    /// </summary>
    public void Die(bool isMine, Character defender, Character attacker)
    {
        if (!base.enabled || defender == null)
            return;

        if (isMine)
        {
            MoveStop(defender);

            if (!is_alone)
            {
                bool is_player = defender.info.is_player;
                uint player_id = defender.info.player_id;
                int team_id = defender.info.team_id;
                int sequence_id = defender.info.sequence_id;
                if (move_infos.ContainsKey(is_player) && move_infos[is_player].ContainsKey(player_id)
                    && move_infos[is_player][player_id].ContainsKey(team_id) && move_infos[is_player][player_id][team_id].ContainsKey(sequence_id))
                {
                    move_infos[is_player][player_id][team_id].Remove(sequence_id);
                }

                SingletonBase<SocketMng>.Inst.PacketManager.Send_Broadcast_Die(defender, attacker);
            }
        }
        else
        {
            // The IsDie check keeps a death broadcast from killing an already dead copy a second
            // time.
            if (defender && !defender.IsDie())
                defender.InstantlyDieWithAttacker(attacker);
        }
    }

    /// <summary>
    /// Local revives clear any pending move before broadcasting. Remote revives call Revive on the
    /// character.
    /// </summary>
    public void Revive(bool isMine, Character character)
    {
        if (!base.enabled)
            return;

        if (isMine)
        {
            MoveStop(character);

            if (!is_alone)
                SingletonBase<SocketMng>.Inst.PacketManager.Send_Broadcast_Revive(character);
        }
        else
        {
            if (character)
                character.Revive();
        }
    }

    #endregion

    #region 스테이지

    /// <summary>
    /// Remote messages are bounds-checked at both levels, sub stage and group, and skipped if the
    /// sub stage or group is null. Out-of-range indices are ignored rather than thrown.
    /// </summary>
    public void SubStageGroupContectProcess(bool isMine, int sub_stage_index, int group_index)
    {
        if (!base.enabled)
            return;

        if (isMine)
        {
            if (!is_alone)
                SingletonBase<SocketMng>.Inst.PacketManager.Send_Broadcast_Sub_Stage_Group_Contect(sub_stage_index, group_index);
        }
        else
        {
            if (Util.IsOutOfIndex(SingletonBase<StageMng>.Inst.list_sub_stage.Count, sub_stage_index))
                return;

            NewSubStage sub_stage = SingletonBase<StageMng>.Inst.list_sub_stage[sub_stage_index].sub_stage;
            if (sub_stage == null || Util.IsOutOfIndex(sub_stage.groups.Length, group_index) || sub_stage.groups[group_index] == null)
                return;

            // false is passed here, while the local side only broadcasts.
            sub_stage.groups[group_index].ContectProcess(false);
        }
    }

    /// <summary>
    /// Same validation as SubStageGroupContectProcess, applied to opening the next group.
    /// </summary>
    public void SubStageNextGroupOpen(bool isMine, int sub_stage_index, int group_index)
    {
        if (!base.enabled)
            return;

        if (isMine)
        {
            if (!is_alone)
                SingletonBase<SocketMng>.Inst.PacketManager.Send_Broadcast_Sub_Stage_Next_Group_Open(sub_stage_index, group_index);
        }
        else
        {
            if (Util.IsOutOfIndex(SingletonBase<StageMng>.Inst.list_sub_stage.Count, sub_stage_index))
                return;

            NewSubStage sub_stage = SingletonBase<StageMng>.Inst.list_sub_stage[sub_stage_index].sub_stage;
            if (sub_stage == null || Util.IsOutOfIndex(sub_stage.groups.Length, group_index) || sub_stage.groups[group_index] == null)
                return;

            sub_stage.groups[group_index].NextGroupOpen(false);
        }
    }

    /// <summary>
    /// Remote triggers are fired through TriggerMng by sequence id.
    /// </summary>
    public void OnTrigger(bool isMine, uint sequence_id)
    {
        if (!base.enabled)
            return;

        if (isMine)
        {
            if (!is_alone)
                SingletonBase<SocketMng>.Inst.PacketManager.Send_Broadcast_On_Trigger(sequence_id);
        }
        else
        {
            SingletonBase<TriggerMng>.Inst.OnTrigger(sequence_id);
        }
    }

    #endregion

    /// <summary>
    /// For the local player the field goes to the dungeon server, and other modes send the
    /// multiplayer load packet only when others are present. Every load, local or remote, is
    /// recorded before AllReadyCheck runs.
    /// </summary>
    public void OnLoadComplete(bool isMine, uint player_id)
    {
        if (!base.enabled)
            return;

        if (isMine)
        {
            if (SingletonBase<GameDataMng>.Inst.field_in)
                SingletonBase<SocketMng>.Inst.PacketManager.Send_Dungeon_Load();
            else if (!is_alone)
                SingletonBase<SocketMng>.Inst.PacketManager.Send_Multi_Play_Load();

            SingletonBase<GameDataMng>.Inst.multi_play_data.LoadComplete(player_id);
        }
        else
        {
            SingletonBase<GameDataMng>.Inst.multi_play_data.LoadComplete(player_id);
        }

        AllReadyCheck();
    }

    /// <summary>
    /// Runs at most one start per Init: is_start is set before anything else. In pvp the start
    /// waits dwWaitTime seconds from the dungeon table row, or starts at once when no row exists.
    /// </summary>
    private void AllReadyCheck()
    {
        if (SingletonBase<GameDataMng>.Inst.multi_play_data.IsAllReady() && !is_start)
        {
            is_start = true;

            if (SingletonBase<GameDataMng>.Inst.pvp_in)
            {
                // Invoke calls StartMultiPlay by name, so renaming that method would silently stop
                // delayed pvp starts.
                _TABLE_INDUN data = TableManager.Inst.m_TABLE_INDUN.Find((int)SingletonBase<GameDataMng>.Inst.stage_table_index);
                if (data != null)
                    Invoke("StartMultiPlay", data.dwWaitTime);
                else
                    StartMultiPlay();
            }
            else
            {
                StartMultiPlay();
            }
        }

        int ready_count = SingletonBase<GameDataMng>.Inst.multi_play_data.GetReadyCount();
        int online_count = SingletonBase<GameDataMng>.Inst.multi_play_data.GetOnlineCount();
    }

    /// <summary>
    /// The stage start UI opens only for stages that are not tutorial, siege or guild stages.
    /// </summary>
    private void StartMultiPlay()
    {
        if (SingletonBase<StageMng>.Inst.tb_stage != null && !SingletonBase<StageMng>.Inst.tb_stage.is_tutorial
            && !SingletonBase<StageMng>.Inst.tb_stage.is_siege_stage
            && !SingletonBase<StageMng>.Inst.tb_stage.is_guild_stage)
        {
            SingletonBase<UIMng>.Inst.OpenUI<UIStageStart>(UIMng.UIID.STAGE_START, true, true);
        }

        // Like the check above, tb_stage is null-checked, so the person count alone decides when
        // no stage table is loaded.
        if ((SingletonBase<StageMng>.Inst.tb_stage != null && SingletonBase<StageMng>.Inst.tb_stage.is_siege_stage)
            || _TABLE_STAGE.GetPersonMax((uint)SingletonBase<GameDataMng>.Inst.stage_table_index) > 1)
        {
            UIPlayerOthers ui_player_others = SingletonBase<UIMng>.Inst.GetUI<UIPlayerOthers>(UIMng.UIID.PLAYER_OTHERS);
            if (ui_player_others)
            {
                ui_player_others.Create();
            }
        }
    }

    /// <summary>
    /// Ignores id 0 and the local player's own id. The disconnect is recorded first so that the
    /// is_alone and room master checks below see the smaller group.
    /// </summary>
    public void Disconnect(uint player_id)
    {
        if (player_id <= 0 || player_id == SingletonBase<GameDataMng>.Inst.cur_player_id)
            return;

        SingletonBase<GameDataMng>.Inst.multi_play_data.Disconnect(player_id);
        
        if (is_start)
        {
            // The local player's patrol AI, if any, is passed along to the disconnected player's
            // controllers.
            Player player = SingletonBase<PlayerControllerMng>.Inst.cur ? SingletonBase<PlayerControllerMng>.Inst.cur.player : null;
            AIPatrol _ai_patrol = null;

            if (player != null && player.ai_controller != null && player.ai_controller.AI_Patrol)
                _ai_patrol = player.ai_controller.AI_Patrol;

            // Team ids 0 through 9 are probed for that player. Each controller found switches to
            // offline auto control.
            for (int idx = 0; idx < 10; ++idx)
            {
                PlayerController player_controller = SingletonBase<PlayerControllerMng>.Inst.Find(player_id, idx) as PlayerController;
                if (player_controller)
                {
                    player_controller.SetAutoOffline(true, _ai_patrol);
                }
            }
        }

        // After a leave, master and solo status are recomputed, a master beat is requested again,
        // and readiness is rechecked, since the leaver might have been the only one not yet ready.
        is_room_master = SingletonBase<GameDataMng>.Inst.multi_play_data.IsRoomMaster();
        is_alone = SingletonBase<GameDataMng>.Inst.multi_play_data.IsAlone();

        // 방장 골라!
        SingletonBase<SocketMng>.Inst.SetEnableMasterBeat();

        AllReadyCheck();
    }

    /// <summary>
    /// Handler for the socket closing. It acts only while enabled, during game processing, and not
    /// once results are shown.
    /// </summary>
    public void On_DisConnect()
    {
        if (!base.enabled)
            return;

        if (SingletonBase<SocketMng>.Inst.behaviorState != SocketMng.BehaviorState.GameProcess)
            return;

        if (SingletonBase<PlayerControllerMng>.Get && SingletonBase<PlayerControllerMng>.Get.is_start_control
            && SingletonBase<PlayerControllerMng>.Get.is_result_show)
        {
            return;
        }

        if (SingletonBase<GameDataMng>.Inst.party_stage_in)
        {
            // 나, 적, 몬스터 모두 끊기 처리를 한다.
            foreach (GameDataStruct.MULTI_PLAY_PLAYER_DATA data in SingletonBase<GameDataMng>.Inst.multi_play_data.player_datas.Values)
            {
                // Every listed player is passed to Disconnect, which itself skips the local
                // player.
                Disconnect(data.player_id);
            }
        }
        else if (SingletonBase<GameDataMng>.Inst.pvp_in || SingletonBase<GameDataMng>.Inst.field_in)
        {
            // 플레이어만 관리한다.
            foreach (GameDataStruct.MULTI_PLAY_PLAYER_DATA data in SingletonBase<GameDataMng>.Inst.multi_play_data.player_datas.Values)
            {
                // After marking the others offline, a message box offers the lobby or a soft
                // reboot. Both are methods on SocketMng's GameObject called by name.
                Disconnect(data.player_id);
            }

            UIMessagebox.MessageBox messageBox = new UIMessagebox.MessageBox();
            messageBox.strTitle = I2.Loc.ScriptLocalization.Get("Error");
            messageBox.strMessage = I2.Loc.ScriptLocalization.Get("FailConnectServer");
            messageBox.Type = UIMessagebox.TYPE.BASIC;
            messageBox.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
            messageBox.strOkFuncName = "OnGotoLobby";
            messageBox.strCancelFuncName = "OnSoftReboot";
            messageBox.goTarget = SingletonBase<SocketMng>.Inst.gameObject;

            SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(messageBox);
        }
    }

    /// <summary>
    /// Holds the newest move target for one character and the earliest time the next packet for it
    /// may be sent.
    /// </summary>
    public class Move_Info
    {
        /// <summary>
        /// True while a target is waiting to be sent. Send clears it after sending, and Stop clears
        /// it without sending.
        /// </summary>
        private bool is_valid = false;
        private bool is_move = false;
        /// <summary>
        /// Earliest Time.fixedTime for the next send. It starts at 0, so the first move goes out at
        /// once.
        /// </summary>
        private float next_move_sync;

        private Vector3 targetPos;
        private bool ignore_move_command;
        private bool immediate_rotation;
        private bool move_interpolation;

        public Move_Info()
        {

        }

        /// <summary>
        /// When is_move flips, the next slot is moved one second into the past so the change is
        /// sent at once. For example, at fixedTime 5.0 it becomes 4.0, which is less than 5.0.
        /// </summary>
        public void Set(Vector3 _targetPos, bool _is_move, bool _ignore_move_command, bool _immediate_rotation, bool _move_interpolation)
        {
            if (is_move != _is_move)
                next_move_sync = Time.fixedTime - 1f;

            is_valid = true;
            is_move = _is_move;
            targetPos = _targetPos;
            ignore_move_command = _ignore_move_command;
            immediate_rotation = _immediate_rotation;
            move_interpolation = _move_interpolation;
        }

        public void Stop()
        {
            is_valid = false;
        }

        /// <summary>
        /// Sends only a pending target and only when next_move_sync is strictly earlier than now,
        /// then books the next slot one interval ahead. For example, at 2.0 with the 1/30 s arena
        /// interval, the next send can happen after about 2.033.
        /// </summary>
        public void Send(bool is_player, uint player_id, int team_id, int sequence_id)
        {
            if (!is_valid)
                return;

            if (next_move_sync < Time.fixedTime)
            {
                SingletonBase<PlayerSyncMng>.Inst.Send_Move(is_player, player_id, team_id, sequence_id, targetPos, ignore_move_command, immediate_rotation, move_interpolation);
                next_move_sync = Time.fixedTime + SingletonBase<PlayerSyncMng>.Inst.term_move_sync;
                is_valid = false;
            }
        }

    }
}
