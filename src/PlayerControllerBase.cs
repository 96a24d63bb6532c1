/*
 * Switches which of a team's characters is the active one; each character is looked up by player
 * id, team id and a slot from 0 to SEQUENCE_MAX-1. It also manages a vehicle the active one rides
 * and one summoned support beside it. Change is the core step: it moves the new character to the
 * old one's place, hides the old one, moves the character event handlers and reapplies the AI
 * settings. Ride and RideStop build on Change and keep the rider's slot, while Summon and
 * SummonStop handle player_support apart from player. LateUpdate ends a summon or ride once its
 * use time runs out.
 */
using UnityEngine;

public class PlayerControllerBase : MonoBehaviour
{
    public delegate void ChangeHandler(uint player_id, int team_id, int new_sequence_id, int prev_sequence_id);
    public delegate void SummonHandler(uint player_id, int team_id, int sequence_id);
    public delegate void AllDieHandler(uint player_id);

    public const int SEQUENCE_MAX = 4;

    public ChangeHandler On_Change;
    public ChangeHandler On_Ride;
    public ChangeHandler On_RideStop;
    public SummonHandler On_Summon;
    public SummonHandler On_SummonStop;
    public AllDieHandler On_AllDie;

    public Player player;
    public Player player_support;
    public uint cur_player_id;
    public int cur_team_id;
    public int owner_team_id;
    public bool is_show_result;
    public bool is_do_possible = true;
    public bool auto_enabled;
    public bool auto_skill_enabled = true;
    public bool auto_change_enabled;
    /// <summary>
    /// Slot of the character that mounted the current vehicle, or -1 when there is none; RideStop
    /// returns to this slot.
    /// </summary>
    int rider_sequence_id = -1;

    /// <summary>
    /// False when no GameDataMng exists; otherwise true when this controller's player id is the
    /// current player's.
    /// </summary>
    public bool is_cur { get { return SingletonBase<GameDataMng>.Get != null && cur_player_id == (uint)SingletonBase<GameDataMng>.Get.cur_player_id; } }
    public bool is_cur_team { get { return is_cur && cur_team_id == SingletonBase<GameDataMng>.Get.cur_team_id; } }

    /// <summary>
    /// A null player or character counts as dead, and IsPlayerDie is tested first, so IsSummonType
    /// is never reached on a null. Summon-type characters never keep the team alive.
    /// </summary>
    public bool is_all_die
    {
        get
        {
            for (int i = 0; i < SEQUENCE_MAX; i++)
            {
                Player p = GetPlayer(i);
                if (!IsPlayerDie(p) && !p.character.IsSummonType()) return false;
            }
            return true;
        }
    }

    public void Init()
    {
        is_do_possible = true;
        is_show_result = false;
    }

    protected Player GetPlayer(int sequence_id)
    {
        // May return null for an empty slot, which every caller checks before use.
        return SingletonBase<PlayerRegister>.Inst.GetPlayer(cur_player_id, cur_team_id, sequence_id);
    }

    public bool IsPlayerDie(int sequence_id) { return IsPlayerDie(GetPlayer(sequence_id)); }

    public bool IsPlayerDie(Player p)
    {
        return p == null || p.character == null || p.character.IsDie();
    }

    /// <summary>
    /// Forced switch to slot 0: it goes ahead even if that character is dead, already active or not
    /// usable.
    /// </summary>
    public void Change_0()
    {
        Change(0, is_cur, false, true);
    }

    /// <summary>
    /// Returns false and changes nothing when the slot is empty. Unless ignore_possible is set, it
    /// also refuses the already active player, a dead one, or one whose info reports it unusable.
    /// </summary>
    public virtual bool Change(int sequence_id, bool isMine = true, bool isRide = false, bool ignore_possible = false)
    {
        Player next = GetPlayer(sequence_id);
        if (next == null || next.character == null) return false;
        if (!ignore_possible && (next == player || IsPlayerDie(next) || !next.character.info.IsUsePossible())) return false;
        Player prev = player;
        int prev_sequence_id = prev == null ? -1 : prev.sequence_id;
        // Skipped on the first switch and when the active player is reselected, so a character is
        // never warped onto itself or hidden while it is being shown.
        if (prev != null && prev != next && prev.character != null)
        {
            next.character.Warp(prev.cached_transform.position, prev.cached_transform.forward, false, false, true);
            // Change and ride types start their cooldown when left. For example, Time.time 10 and
            // dwCoolTime 5 give cool_time_end 15.
            if (prev.character.IsChangeType() || prev.character.IsRideType())
            {
                prev.character.info.cool_time_start = Time.time;
                prev.character.info.cool_time_end = Time.time + prev.character.info.tb_creature.dwCoolTime;
            }
            prev.gameObject.SetActive(false);
        }
        // Only a checked switch spends duration; forced switches such as Change_0 and RideStop
        // cost nothing.
        if (!ignore_possible && next.character.info.duration_cost > 0) next.character.info.duration -= (int)next.character.info.duration_cost;
        next.gameObject.SetActive(true);
        player = next;
        // A plain switch forgets the rider. Ride passes isRide and stores the rider itself right
        // after.
        if (!isRide) rider_sequence_id = -1;
        // When prev and next are the same, the handlers are removed and then added, which leaves
        // one subscription.
        SetDelegate(prev, next, isMine);
        ApplyAuto(next);
        // Listeners get -1 as the previous slot when nobody was active before.
        if (On_Change != null) On_Change(cur_player_id, cur_team_id, sequence_id, prev_sequence_id);
        return true;
    }

    /// <summary>
    /// Fails with no change when the slot holds no ride-type character or when Change refuses the
    /// switch.
    /// </summary>
    public virtual bool Ride(int sequence_id, bool isMine = true, bool ignore_possible = false)
    {
        Player vehicle = GetPlayer(sequence_id);
        if (vehicle == null || vehicle.character == null || !vehicle.character.IsRideType()) return false;
        // Captured before Change replaces player, because afterwards player is the vehicle.
        int rider = player == null ? -1 : player.sequence_id;
        if (!Change(sequence_id, isMine, true, ignore_possible)) return false;
        rider_sequence_id = rider;
        Player rider_player = GetPlayer(rider);
        if (rider_player != null && rider_player != vehicle && rider_player.character != null) rider_player.character.ride_vehicle = vehicle.character;
        // Opens the vehicle's use window; for example, Time.time 10 and dwUseTime 30 end it at 40,
        // after which LateUpdate calls RideStop.
        vehicle.character.info.use_time_start = Time.time;
        vehicle.character.info.use_time_end = Time.time + vehicle.character.info.tb_creature.dwUseTime;
        if (On_Ride != null) On_Ride(cur_player_id, cur_team_id, sequence_id, rider);
        return true;
    }

    /// <summary>
    /// Acts only while the active character is a ride type. It returns to the stored rider, or to
    /// slot 0 when none was stored, and forces the switch past the usual checks. Change then starts
    /// the vehicle's cooldown, because it is a ride type.
    /// </summary>
    public virtual void RideStop(bool isMine = true)
    {
        if (player == null || player.character == null || !player.character.IsRideType()) return;
        int vehicle = player.sequence_id;
        int rider = rider_sequence_id < 0 ? 0 : rider_sequence_id;
        rider_sequence_id = -1;
        Player rider_player = GetPlayer(rider);
        if (rider_player != null && rider_player.character != null) rider_player.character.ride_vehicle = null;
        // On_RideStop fires only if the switch back succeeded.
        if (!Change(rider, isMine, false, true)) return;
        if (On_RideStop != null) On_RideStop(cur_player_id, cur_team_id, vehicle, rider);
    }

    /// <summary>
    /// Shows a summon-type character as player_support and leaves player untouched. Unless forced,
    /// it refuses the current support, a dead one, or one still cooling down.
    /// </summary>
    public virtual bool Summon(int sequence_id, bool isMine = true, bool ignore_possible = false)
    {
        Player next = GetPlayer(sequence_id);
        if (next == null || next.character == null || !next.character.IsSummonType()) return false;
        if (!ignore_possible && (next == player_support || IsPlayerDie(next) || next.character.info.IsCoolTime())) return false;
        Player prev = player_support;
        if (prev != null && prev != next) prev.gameObject.SetActive(false);
        if (player != null && player.cached_transform != null)
            next.character.Warp(player.cached_transform.position + player.cached_transform.right * (player.character.radius + next.character.radius), player.cached_transform.forward, false, false, true);
        next.gameObject.SetActive(true);
        next.character.info.use_time_start = Time.time;
        next.character.info.use_time_end = Time.time + next.character.info.tb_creature.dwUseTime;
        if (prev != null && prev.character != null) prev.character.summoned = false;
        next.character.summoned = true;
        player_support = next;
        SetDelegateSummon(prev, next, isMine);
        // A summon's AI is switched on regardless of auto_enabled, unlike the active player's in
        // ApplyAuto.
        if (next.ai_controller != null) next.ai_controller.enabled = true;
        if (On_Summon != null) On_Summon(cur_player_id, cur_team_id, sequence_id);
        return true;
    }

    /// <summary>
    /// Does nothing without a support. Otherwise it clears the summoned flag, starts the cooldown,
    /// hides the character and unhooks its handlers before notifying listeners.
    /// </summary>
    public virtual void SummonStop(bool isMine)
    {
        Player prev = player_support;
        if (prev == null) return;
        player_support = null;
        if (prev.character != null)
        {
            prev.character.summoned = false;
            prev.character.info.cool_time_start = Time.time;
            prev.character.info.cool_time_end = Time.time + prev.character.info.tb_creature.dwCoolTime;
        }
        prev.gameObject.SetActive(false);
        SetDelegateSummon(prev, null, isMine);
        if (On_SummonStop != null) On_SummonStop(cur_player_id, cur_team_id, prev.sequence_id);
    }

    public void SummonStop() { SummonStop(is_cur); }

    /// <summary>
    /// A use_time_end of 0 means the timer was never started, so it is not treated as expired. The
    /// summon is checked before the ride.
    /// </summary>
    protected virtual void LateUpdate()
    {
        if (player_support != null && player_support.character != null && player_support.character.info.use_time_end > 0f && !player_support.character.info.IsUseTime())
            SummonStop(is_cur);
        if (player != null && player.character != null && player.character.IsRideType() && player.character.info.use_time_end > 0f && !player.character.info.IsUseTime())
            RideStop(is_cur);
    }

    /// <summary>
    /// Revives only slots whose character is dead and then makes sure the active player's object is
    /// shown.
    /// </summary>
    public void ReviveAll()
    {
        for (int i = 0; i < SEQUENCE_MAX; i++)
        {
            Player p = GetPlayer(i);
            if (p != null && p.character != null && p.character.IsDie()) p.character.Revive();
        }
        if (player != null) player.gameObject.SetActive(true);
    }

    /// <summary>
    /// AI runs when auto is on or when this controller is not the current player's current team, so
    /// other teams stay AI-driven; each AISkill follows the same rule. The AI object is activated
    /// only when the player's own object is active.
    /// </summary>
    void ApplyAuto(Player p)
    {
        if (p == null || p.ai_controller == null) return;
        if (p.gameObject.activeSelf) p.ai_controller.gameObject.SetActive(true);
        p.ai_controller.enabled = auto_enabled || !is_cur_team;
        foreach (AISkill ai in p.ai_controller.GetComponents<AISkill>()) ai.enabled = auto_skill_enabled || !is_cur_team;
    }

    public void SetAutoEnable(bool enable)
    {
        auto_enabled = enable;
        ApplyAuto(player);
    }

    public void SetAutoSkillEnable(bool enable)
    {
        auto_skill_enabled = enable;
        ApplyAuto(player);
    }

    public void SetAutoChangeEnable(bool enable)
    {
        auto_change_enabled = enable;
    }

    public void AutoPatrolEnable()
    {
        if (player == null || player.ai_controller == null || player.ai_controller.AI_Patrol == null) return;
        player.ai_controller.AI_Patrol.enabled = true;
    }

    public void AutoPatrolDisable()
    {
        if (player == null || player.ai_controller == null || player.ai_controller.AI_Patrol == null) return;
        player.ai_controller.AI_Patrol.enabled = false;
    }

    public void SetPatrolFromSubStage()
    {
        if (SingletonBase<StageMng>.Get != null) SetPatrolFromSubStage(SingletonBase<StageMng>.Get.GetCurSubStage());
    }

    /// <summary>
    /// Does nothing if the sub-stage, its end transform, the player or its patrol is missing.
    /// </summary>
    public void SetPatrolFromSubStage(StageMng.SubStage sub_stage)
    {
        if (sub_stage == null || sub_stage.trans_end == null || player == null || player.ai_controller == null || player.ai_controller.AI_Patrol == null) return;
        player.ai_controller.AI_Patrol.Set(false, 0, new Transform[] { sub_stage.trans_end }, null);
    }

    /// <summary>
    /// Moves to the next book of skill slots and wraps to 0 at skill_slot_max. For example, with 4
    /// slots per book and 12 slots, the offsets go 0, 4, 8, 0.
    /// </summary>
    public void Skill_Book()
    {
        if (player == null || player.character == null || player.character.info.skill_list == null) return;
        Skill_List list = player.character.info.skill_list;
        int offset = list.GetSlotIndexOffset() + Skill_List.SLOT_PER_BOOK;
        player.character.SkillBookOffset(offset >= list.skill_slot_max ? 0 : offset);
    }

    public void Skill_Book(int book)
    {
        if (player == null || player.character == null) return;
        // Book n starts at slot n times SLOT_PER_BOOK.
        player.character.SkillBookOffset(book * Skill_List.SLOT_PER_BOOK);
    }

    public void Emotion(int index)
    {
        if (player != null && player.character != null) player.character.Emotion(index);
    }

    /// <summary>
    /// Moves movement, attack, skill, kill and die handlers from the old active character to the
    /// new one, so only the active character reports to this controller.
    /// </summary>
    protected virtual void SetDelegate(Player prev_player, Player new_player, bool isMine)
    {
        if (prev_player != null && prev_player.character != null)
        {
            Character c = prev_player.character;
            c.On_Move -= On_Move;
            c.On_MoveDirection -= On_MoveDirection;
            c.On_MoveStop -= On_MoveStop;
            c.On_Attack -= On_Attack;
            c.On_Skill -= On_Skill;
            c.On_Kill -= On_Kill;
            c.On_Die -= On_Die;
        }
        if (new_player != null && new_player.character != null)
        {
            Character c = new_player.character;
            c.On_Move += On_Move;
            c.On_MoveDirection += On_MoveDirection;
            c.On_MoveStop += On_MoveStop;
            c.On_Attack += On_Attack;
            c.On_Skill += On_Skill;
            c.On_Kill += On_Kill;
            c.On_Die += On_Die;
        }
    }

    /// <summary>
    /// A support reports only its death and kills. Its death ends the summon through On_DieSupport.
    /// </summary>
    protected virtual void SetDelegateSummon(Player prev_player_support, Player new_player_support, bool isMine)
    {
        if (prev_player_support != null && prev_player_support.character != null)
        {
            prev_player_support.character.On_Die -= On_DieSupport;
            prev_player_support.character.On_Kill -= On_Kill;
        }
        if (new_player_support != null && new_player_support.character != null)
        {
            new_player_support.character.On_Die += On_DieSupport;
            new_player_support.character.On_Kill += On_Kill;
        }
    }

    void On_DieSupport(Character defender, Character attacker)
    {
        // Acts only when the dying character is still the current support.
        if (player_support != null && player_support.character == defender) SummonStop(is_cur);
    }

    protected virtual void On_Move(Character character, Vector3 targetPos) { }
    protected virtual void On_MoveDirection(Character character, Vector3 targetPos) { }
    protected virtual void On_MoveStop(Character character, Vector3 targetPos, bool is_direction) { }
    protected virtual void On_Attack(Character character) { }
    protected virtual void On_Skill(Character character, int slot, int book, int combo, int index) { }
    protected virtual void On_Kill(Character attacker, Character defender)
    {
        // Needs both characters and a GameRuleMng. Kills of non-player characters go to
        // MonsterKill.
        if (attacker == null || defender == null || SingletonBase<GameRuleMng>.Get == null) return;
        if (!defender.info.is_player) SingletonBase<GameRuleMng>.Inst.MonsterKill(attacker, defender);
        // A player's first fall to the current player's hand in PvP goes to the server for the match's kill log.
        else if (defender.player != null && SingletonBase<GameRuleMng>.Inst.PlayerKill(attacker.info.player_id, defender.player)
            && attacker.info.is_cur_player && SingletonBase<GameDataMng>.Inst.pvp_in)
            SingletonBase<SocketMng>.Inst.PacketManager.Send_Multi_Play_Kill(attacker.info.player_id, defender.info.player_id);
    }

    protected virtual void On_Die(Character defender, Character attacker)
    {
        // If the vehicle being ridden dies, the rider slot is forgotten, so a later RideStop
        // returns to slot 0.
        if (player != null && player.character == defender && player.character.IsRideType()) rider_sequence_id = -1;
    }
}
