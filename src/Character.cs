/*
 * Component for each combatant, from players to traps. INFO holds its ability, aura list, skill
 * lists, table row and flags. A small state machine in Update ends timed states and moves the
 * transform toward a target point or along a direction. Action methods check the query methods
 * before changing state and then raise the matching On_ event for other code to follow. CalcDamage
 * computes a hit into a result that DefenderReaction then applies. Init has to run after info is
 * filled in; it sets Initialized, which AIController waits for.
 */
using System.Collections.Generic;
using UnityEngine;
using JalbeRix.Struct;

public class Character : MonoBehaviour
{
    public static class eABILITY
    {
        /// <summary>
        /// The critical rate offset reads the same stat index as CriticalHitRate.
        /// </summary>
        public const int CRITICAL_RATE_OFFSET = _TABLE_ABILITY_HELPER.CriticalHitRate;
    }

    public enum STATE
    {
        IDLE, MOVE, MOVE_DIRECTION, ATTACK, SKILL, HIT, DOWN, WAKE_UP, AIR, SUPER_JUMP, DIE,
    }

    public class MOVE_INFO
    {
        public Vector3 gravity = new Vector3(0f, -9.8f, 0f);
    }

    public class UIDamageNumberAgent
    {
        public void StartDamage(int damage, Transform target, Vector3 offset, float scale, Color color, bool plus, bool critical, bool block)
        {
            if (SingletonBase<UIDamageNumberMng>.Get == null || target == null) return;
            // The "+" prefix appears only when plus is set and the damage is positive; a critical
            // is shown at 1.5 times the scale.
            string text = (plus && damage > 0 ? "+" : string.Empty) + damage.ToString();
            SingletonBase<UIDamageNumberMng>.Get.StartDamage(text, target, offset, critical ? scale * 1.5f : scale, color);
        }

        public void StartAura(string text, Transform target, Vector3 offset, float scale, Color color, bool show)
        {
            if (SingletonBase<UIDamageNumberMng>.Get == null || target == null) return;
            SingletonBase<UIDamageNumberMng>.Get.StartDamage(text, target, offset, scale, color);
        }
    }

    public class INFO
    {
        public Ability ability;
        public Aura_List aura_list;
        public Skill_List skill_list;
        public Skill_Option_List skill_option_list;
        public _TABLE_CREATURE tb_creature;
        // The avatar's data as the player's data holds it (costumes, their show flags).
        public _AVATAR_DATA avatar_data
        {
            get
            {
                // Looked up again on every read from orig_player_id and avatar_serial; null when
                // that player is unknown.
                GameDataStruct._PLAYER_DATA player = SingletonBase<GameDataMng>.Inst.GetPlayerData(orig_player_id);
                return player != null ? player.GetAvatar(avatar_serial) : null;
            }
        }
        public int avatar_serial;
        public int serial;
        public int monster_serial;
        public uint player_id;
        public uint orig_player_id;
        public int team_id;
        public int party_id;
        public int sequence_id { get; set; }
        public int key;
        public int dwLevel = 1;
        public int exp;
        public float move_speed;
        public float move_speed_origin;
        public Vector3 last_move;
        public bool is_player;
        public bool is_cur_player;
        public bool is_cur_party;
        public bool is_online = true;
        public bool is_gm;
        public bool is_player_lobby;
        public bool is_avatar;
        public bool is_one_part_enable;
        public bool is_siege_attack_team;
        public bool is_camera_in = true;
        public bool is_camera_in_always;
        public bool is_die_process;
        public bool is_do_possible = true;
        public bool is_attack_cancel;
        public bool is_auto_aming;
        public bool is_move_speed_update = true;
        public bool is_ordnance { get { return tb_creature != null && tb_creature.IsOrdnance(); } }
        public bool is_servant { get { return tb_creature != null && tb_creature.IsServant(); } }
        public AnimatorStateInfo cur_stateInfo;
        public AnimatorStateInfo next_stateInfo;
        public AnimationInfo[] cur_animationInfos;
        public AnimationInfo[] next_animationInfos;
        public int duration;
        public uint duration_cost;
        public uint duration_max;
        public float cool_time_start;
        public float cool_time_end;
        public float use_time_start;
        public float use_time_end;
        public float skill_charge_start;
        public float skill_charge_time;

        public string GetCharacterName(uint id)
        {
            // The name comes from tb_creature's own dwID; without a row it is empty.
            return tb_creature == null ? string.Empty : _TABLE_CREATURE.GetName(tb_creature.dwID);
        }

        public string GetCharacterNameLocalization(uint id) { return GetCharacterName(id); }

        public string GetUserName()
        {
            // A nickname is used only for players that have a non-empty one; otherwise the
            // creature name is returned.
            GameDataStruct._PLAYER_DATA data = is_player ? SingletonBase<GameDataMng>.Inst.GetPlayerData(player_id) : null;
            if (data != null && !StringMng.IsEmpty(data.NickName)) return data.NickName;
            return GetCharacterName(player_id);
        }

        public UILabelLocalization.TEXT GetUserNameLocalization()
        {
            UILabelLocalization.TEXT text = new UILabelLocalization.TEXT();
            text.text = GetUserName();
            return text;
        }

        public float GetSkillChargePercent()
        {
            // With no charge time the charge reads full. A 2 s charge started at 10 s reads 0.5 at
            // 11 s and is clamped at 1 after that.
            if (skill_charge_time <= 0f) return 1f;
            return Mathf.Clamp01((Time.time - skill_charge_start) / skill_charge_time);
        }

        public bool IsCoolTime() { return Time.time < cool_time_end; }
        public bool IsUseTime() { return Time.time < use_time_end; }
        /// <summary>
        /// duration_max 0 means the skill has no duration cost.
        /// </summary>
        public bool IsDurationCostPossible() { return duration_max == 0 || duration >= duration_cost; }
        /// <summary>
        /// Use also requires the ability to exist with hp above 0.
        /// </summary>
        public bool IsUsePossible() { return !IsCoolTime() && IsDurationCostPossible() && ability != null && ability.hp > 0; }

        public void AddExp(int add) { exp += add; }
        public void SetExp(int value) { exp = value; }
    }

    public delegate void AttackHandler(Character character);
    public delegate void SkillHandler(Character character, int slot, int book, int combo, int index);
    public delegate void SkillEndHandler(Character character, int slot, int book, int combo, int index);
    public delegate void SkillBookOffsetHandler(Character character, int offset);
    public delegate void MoveHandler(Character character, Vector3 targetPos);
    public delegate void MoveDirectionHandler(Character character, Vector3 targetPos);
    public delegate void MoveStopHandler(Character character, Vector3 targetPos, bool is_direction);
    public delegate void WarpHandler(Character character, Vector3 position, Vector3 forward, bool on_floor, bool broadcast_possible);
    public delegate void SummonHandler(Character character, int creature_index, int sequence_id);
    public delegate void DamageHandler(Character defender, Character attacker, int damage);
    public delegate void KillHandler(Character attacker, Character defender);
    public delegate void DieHandler(Character defender, Character attacker);
    public delegate void ReviveHandler(Character character);
    public delegate void EmotionHandler(Character character, int index);
    public delegate void DestroyHandler(Character character);
    public delegate void EnableHandler(Character character, bool enable);
    public delegate void LevelUpHandler(Character character);
    public delegate void ReactionHandler(ReactionInfo reactionInfo, ReactionInfo.RESULT reactionResult);
    public delegate void GoalHandler();

    public AttackHandler On_Attack;
    public SkillHandler On_Skill;
    public SkillEndHandler On_SkillEnd;
    public SkillEndHandler On_SkillStop;
    public SkillBookOffsetHandler On_SkillBookOffsetHandler;
    public MoveHandler On_Move;
    public MoveDirectionHandler On_MoveDirection;
    public MoveStopHandler On_MoveStop;
    public WarpHandler On_Warp;
    public SummonHandler On_Summon;
    public DamageHandler On_Damage;
    public KillHandler On_Kill;
    public DieHandler On_Die;
    public ReviveHandler On_Revive;
    public EmotionHandler On_Emotion;
    public DestroyHandler On_Destroy;
    public EnableHandler On_Enable;
    public LevelUpHandler On_LevelUp;
    public ReactionHandler On_AttackerReaction;
    public ReactionHandler On_DefenderReaction;
    public GoalHandler On_Goal;

    public INFO info = new INFO();
    public Transform cached_transform;
    public Sight sight;
    public Slots slots = new Slots();
    public CharacterParts parts;
    public NavMeshAgent nav_agent;
    public Animator animator;
    public Animator animator_cloak;
    public AttackBox attackbox;
    public MissileShooter missile_shooter;
    public AttackerPosition attacker_position;
    public CharacterController controller;
    public MOVE_INFO controller_move_info = new MOVE_INFO();
    public Player player;
    public Enemy enemy;
    public Npc npc;
    public AIController ai_controller;
    public float radius = 0.5f;
    public float ring_radius = 0.5f;
    public float half_height = 1f;
    public float zoom;
    public float long_zoom;
    public UIDamageNumberAgent uiDamageNumberAgent = new UIDamageNumberAgent();
    public Light character_point_light;
    public Light bg_point_light;
    public bool Initialized;

    internal Character ride_vehicle;
    internal bool summoned;
    const float AVOID_DISTANCE = 3f;
    /// <summary>
    /// A state_end_time of 0 means the current state has no timer; Update resets a state when that
    /// time has passed.
    /// </summary>
    STATE state = STATE.IDLE;
    float state_end_time;
    Vector3 move_target;
    Vector3 move_direction;
    /// <summary>
    /// True while not walking toward a point; Move and MoveSync clear it and arrival sets it again.
    /// </summary>
    bool is_goal = true;
    bool is_super_jump_start;
    Skill cur_skill;
    float skill_min_end;
    /// <summary>
    /// A cur_slot of -1 means no skill is running.
    /// </summary>
    int cur_slot = -1;
    CharacterAttach attach;
    Vector3 attach_velocity;
    /// <summary>
    /// Looping effects are grouped by an int key and collected all together when an attack, skill
    /// or timed state ends, or on death.
    /// </summary>
    Dictionary<int, List<csFxPack>> loop_fxs = new Dictionary<int, List<csFxPack>>();

    public static float GetDistanceWithoutDefenderRadius(Character attacker, Character defender)
    {
        // Missing characters read as infinitely far. Otherwise it is the horizontal distance minus
        // the defender's radius, floored at 0; 3 units apart with radius 0.5 gives 2.5.
        if (attacker == null || defender == null) return float.MaxValue;
        Vector3 diff = defender.cached_transform.position - attacker.cached_transform.position;
        diff.y = 0f;
        return Mathf.Max(0f, diff.magnitude - defender.radius);
    }

    void Awake()
    {
        if (cached_transform == null) cached_transform = transform;
    }

    void OnEnable()
    {
        if (On_Enable != null) On_Enable(this, true);
    }

    void OnDisable()
    {
        if (On_Enable != null) On_Enable(this, false);
    }

    void OnDestroy()
    {
        if (On_Destroy != null) On_Destroy(this);
    }

    public void Init()
    {
        if (cached_transform == null) cached_transform = transform;
        // Slots are set up only once.
        if (slots.Count == 0) slots.Init(cached_transform);
        if (info.ability != null && info.aura_list == null) info.aura_list = new Aura_List(this, info.ability);
        if (info.tb_creature != null)
        {
            // Table sizes of 0 keep the current values. The radius is scaled by the root's x
            // scale, the ring radius falls back to the radius, and half the table height becomes
            // half_height.
            radius = info.tb_creature.fRadius > 0f ? info.tb_creature.fRadius * cached_transform.localScale.x : radius;
            ring_radius = info.tb_creature.fRingRadius > 0f ? info.tb_creature.fRingRadius : radius;
            half_height = info.tb_creature.fHeight > 0f ? info.tb_creature.fHeight * 0.5f : half_height;
            zoom = info.tb_creature.fZoom;
            long_zoom = info.tb_creature.fLongZoom;
            // The table speed is used only when no base speed was set before Init.
            if (info.move_speed_origin <= 0f) info.move_speed_origin = info.tb_creature.fMoveSpeed;
        }
        UpdateMoveSpeed();
        if (nav_agent) nav_agent.radius = radius;
        // Passive skills are applied and the state reset before Initialized is set, so AI does not
        // act on a half-built character.
        if (info.skill_list != null) info.skill_list.PassiveApply();
        InitState(true, false);
        Initialized = true;
    }

    public void InitState(bool idle, bool revive)
    {
        state = STATE.IDLE;
        state_end_time = 0f;
        cur_skill = null;
        cur_slot = -1;
        is_goal = true;
        if (revive) info.is_die_process = false;
    }

    void Update()
    {
        // Auras keep updating even after death; everything below stops for a dead character.
        if (info.aura_list != null) info.aura_list.Update();
        if (IsDie()) return;
        if (info.is_move_speed_update) UpdateMoveSpeed();
        float dt = Time.deltaTime;
        // When a timer runs out, a skill ends through SkillFinish and raises On_SkillEnd. Moving
        // states ignore the timer; any other state returns to IDLE and its looping effects are
        // collected.
        if (state_end_time > 0f && Time.time >= state_end_time)
        {
            state_end_time = 0f;
            if (state == STATE.SKILL) SkillFinish(false);
            else if (state != STATE.MOVE && state != STATE.MOVE_DIRECTION)
            {
                state = STATE.IDLE;
                LoopFxCollection();
            }
        }
        // While attached, the character is pushed by attach_velocity and skips its own movement.
        // AttachStop clears the attachment; the state timer alone does not.
        if (attach != null)
        {
            cached_transform.position += attach_velocity * dt;
            return;
        }
        if (state == STATE.MOVE || state == STATE.MOVE_DIRECTION)
        {
            Vector3 diff = state == STATE.MOVE ? move_target - cached_transform.position : move_direction;
            diff.y = 0f;
            float step = info.move_speed * dt;
            // Arrival is detected within one step or 0.05 units, which prevents overshoot. At
            // speed 5 and a 0.02 s frame the step is 0.1. The character then snaps to the target,
            // stops without broadcasting, and raises On_Goal.
            if (state == STATE.MOVE && diff.magnitude <= Mathf.Max(step, 0.05f))
            {
                info.last_move = move_target - cached_transform.position;
                cached_transform.position = move_target;
                MoveStop(false);
                is_goal = true;
                if (On_Goal != null) On_Goal();
                return;
            }
            // Direction mode keeps moving until MoveStop, always facing the way it moves.
            info.last_move = diff.normalized * step;
            cached_transform.position += info.last_move;
            if (diff != Vector3.zero) cached_transform.rotation = Quaternion.LookRotation(diff.normalized);
        }
        else
        {
            info.last_move = Vector3.zero;
        }
    }

    #region queries
    int UnusualState() { return info.aura_list == null ? 0 : info.aura_list.unusual_state; }
    bool IsBlocked(Aura_List.Unusual_State s) { return info.aura_list != null && info.aura_list.GetUnusualState(s); }

    /// <summary>
    /// Dead means the DIE state, or hp at 0 once the die process has started; hp 0 alone is not
    /// enough.
    /// </summary>
    public bool IsDie() { return state == STATE.DIE || (info.ability != null && info.ability.hp <= 0 && info.is_die_process); }
    public bool IsIdle() { return state == STATE.IDLE; }
    public bool IsMove() { return state == STATE.MOVE || state == STATE.MOVE_DIRECTION; }
    public bool IsMoveDirection() { return state == STATE.MOVE_DIRECTION; }
    public bool IsGoal() { return is_goal; }
    public bool IsAttack() { return state == STATE.ATTACK; }
    public bool IsSkill() { return state == STATE.SKILL; }
    public bool IsHit() { return state == STATE.HIT; }
    public bool IsDown() { return state == STATE.DOWN; }
    public bool IsWakeUp() { return state == STATE.WAKE_UP; }
    public bool IsAir() { return state == STATE.AIR || state == STATE.SUPER_JUMP; }
    public bool IsSuperJumpStart() { return is_super_jump_start; }
    public bool IsOnFloor() { return !IsAir(); }
    public bool IsAttach() { return attach != null; }
    public bool IsAnimatorValid() { return animator != null && animator.runtimeAnimatorController != null; }
    public bool IsAnimatorCloakValid() { return animator_cloak != null && animator_cloak.runtimeAnimatorController != null; }
    public bool IsObject() { return info.tb_creature != null && info.tb_creature.IsStageObject(); }
    public bool IsTrap() { return info.tb_creature != null && (info.tb_creature.IsTrap() || info.tb_creature.IsStageTrap()); }
    public bool IsEventMonster() { return info.tb_creature != null && info.tb_creature.IsEventMonster(); }
    public bool IsChangeType() { return info.tb_creature != null && info.tb_creature.IsChangeType(); }
    public bool IsRideType() { return info.tb_creature != null && info.tb_creature.IsRideType(); }
    public bool IsSummonType() { return info.tb_creature != null && info.tb_creature.IsSummonType(); }
    public bool IsRide() { return ride_vehicle != null; }
    public bool IsSummon() { return summoned; }
    public bool IsSyncPossible() { return Initialized && !IsDie() && gameObject.activeInHierarchy; }

    public bool IsMissileAttacker()
    {
        Skill skill = info.skill_list == null ? null : info.skill_list.GetBasicSkill();
        return skill != null && skill.tb_skill != null && skill.tb_skill.dwMissile_shooter_index != 0;
    }

    public bool IsMovePossible(Vector3 direction) { return IsMovePossible(direction, true); }

    public bool IsMovePossible(Vector3 direction, bool ignore_wall)
    {
        if (IsDie() || !info.is_do_possible || IsBlocked(Aura_List.Unusual_State.MOVE)) return false;
        // A table row with dwCanMove 0 never moves, unless it is an avatar.
        if (info.tb_creature != null && info.tb_creature.dwCanMove == 0 && !info.tb_creature.IsAvatar()) return false;
        if (state == STATE.ATTACK || state == STATE.SKILL || state == STATE.HIT || state == STATE.DOWN || state == STATE.WAKE_UP) return false;
        // The wall check casts a ray from half height, radius plus 0.1 long. The one-argument
        // overload passes ignore_wall true, so it skips this check.
        if (!ignore_wall && direction != Vector3.zero)
        {
            RaycastHit hit;
            if (Physics.Raycast(cached_transform.position + Vector3.up * half_height, direction.normalized, out hit, radius + 0.1f, SingletonBase<LayerMaskNumber>.Inst.physics_Col_Wall)) return false;
        }
        return true;
    }

    public bool IsAttackPossible()
    {
        if (IsDie() || !info.is_do_possible || IsBlocked(Aura_List.Unusual_State.ATTACK)) return false;
        if (state == STATE.HIT || state == STATE.DOWN || state == STATE.WAKE_UP || state == STATE.SKILL) return false;
        // Attacking during an attack needs is_attack_cancel, which Attack_E clears on every
        // attack.
        return state != STATE.ATTACK || info.is_attack_cancel;
    }

    public bool IsSkillPossible(int book, int combo) { return IsSkillPossible(book, combo, false); }

    public bool IsSkillPossible(int book, int combo, bool ignore_possible)
    {
        if (info.skill_list == null) return false;
        return IsSkillPossible(info.skill_list.GetNextSkill(book, combo), ignore_possible);
    }

    public bool IsSkillPossible(int slot, Character target)
    {
        if (info.skill_list == null) return false;
        Skill skill = info.skill_list.GetSelectedNextSkill(slot);
        // A skill whose row requires a target is refused when none is given.
        if (skill != null && skill.tb_skill != null && skill.tb_skill.IsReqTarget() && target == null) return false;
        return IsSkillPossible(skill, false);
    }

    bool IsSkillPossible(Skill skill, bool ignore_possible)
    {
        if (skill == null || skill.tb_skill == null || skill.tb_skill.IsPassive() || IsDie()) return false;
        // ignore_possible bypasses every check below; only a passive skill, a missing row or death
        // still refuses.
        if (ignore_possible) return true;
        if (!info.is_do_possible || IsBlocked(Aura_List.Unusual_State.SKILL) || !skill.IsCoolTimePossible()) return false;
        // During a skill only the same book and combo may follow, and only after the current
        // skill's minimum time, which lets a combo chain.
        if (state == STATE.SKILL && cur_skill != null && (cur_skill.book != skill.book || cur_skill.combo != skill.combo || Time.time < skill_min_end)) return false;
        if (state == STATE.ATTACK && !info.is_attack_cancel) return false;
        // While hit, only skills that allow the hurt state can fire; while down or waking up, only
        // those that allow knockback-rise.
        if (state == STATE.HIT) return skill.tb_skill.IsReqStateNormalHurt() || skill.tb_skill.IsReqStateNormalHurtKnockbackRise();
        if (state == STATE.DOWN || state == STATE.WAKE_UP) return skill.tb_skill.IsReqStateNormalHurtKnockbackRise();
        return true;
    }

    public bool IsHitPossible()
    {
        // A character whose die process has begun cannot be hit, even before its state is DIE.
        return !IsDie() && gameObject.activeInHierarchy && !info.is_die_process;
    }

    public bool IsHitPossible(_TABLE_SKILL.TARGET_TYPE target_type, int attacker_party_id)
    {
        if (!IsHitPossible()) return false;
        switch (target_type)
        {
            // ALLY hits only the attacker's party and TARGET only other parties; any other target
            // type hits anyone.
            case _TABLE_SKILL.TARGET_TYPE.ALLY: return info.party_id == attacker_party_id;
            case _TABLE_SKILL.TARGET_TYPE.TARGET: return info.party_id != attacker_party_id;
        }
        return true;
    }

    public bool IsHitPossible(uint target_type, int attacker_party_id) { return IsHitPossible((_TABLE_SKILL.TARGET_TYPE)target_type, attacker_party_id); }
    #endregion

    #region actions
    public void Idle()
    {
        if (IsDie()) return;
        state = STATE.IDLE;
        state_end_time = 0f;
    }

    public void Move(Vector3 targetPos) { Move(targetPos, false, false, false, false); }

    public void Move(Vector3 targetPos, bool ignore_possible, bool ignore_move_command, bool immediate_rotation, bool move_interpolation)
    {
        // ignore_possible skips the movement checks, and ignore_move_command skips the
        // MOVE_COMMAND aura block. The nav agent gets the same destination while Update also moves
        // the transform.
        if (!ignore_possible && !IsMovePossible(targetPos - cached_transform.position)) return;
        if (ignore_move_command == false && IsBlocked(Aura_List.Unusual_State.MOVE_COMMAND)) return;
        move_target = targetPos;
        is_goal = false;
        state = STATE.MOVE;
        if (nav_agent) nav_agent.destination = targetPos;
        if (immediate_rotation) Rotation(targetPos - cached_transform.position, false, true);
        if (On_Move != null) On_Move(this, targetPos);
    }

    public void MoveDirection(Vector3 direction)
    {
        if (!IsMovePossible(direction)) return;
        move_direction = direction;
        state = STATE.MOVE_DIRECTION;
        if (On_MoveDirection != null) On_MoveDirection(this, direction);
    }

    public void MoveStop() { MoveStop(true); }

    public void MoveStop(bool broadcast)
    {
        bool was_direction = state == STATE.MOVE_DIRECTION;
        // MoveStop outside a moving state leaves the state alone but still broadcasts when asked.
        if (IsMove()) state = STATE.IDLE;
        if (broadcast && On_MoveStop != null) On_MoveStop(this, cached_transform.position, was_direction);
    }

    public void MoveSync(Vector3 position) { MoveSync(position, 0f); }

    public void MoveSync(Vector3 position, float time)
    {
        // A time of 0, or a gap under 0.01 units (0.0001 squared), places the character directly;
        // any positive time makes it walk there at its own speed.
        if (time <= 0f || (position - cached_transform.position).sqrMagnitude < 0.0001f) cached_transform.position = position;
        else
        {
            move_target = position;
            is_goal = false;
            if (!IsMove()) state = STATE.MOVE;
        }
    }

    public void SetMoveSpeed(float speed, float weight, bool nav_update, bool origin)
    {
        info.move_speed = speed;
        // While is_move_speed_update is set, the next Update recomputes move_speed from
        // move_speed_origin, so only origin changes last.
        if (origin) info.move_speed_origin = speed;
        if (nav_update && nav_agent) nav_agent.speed = speed;
    }

    void UpdateMoveSpeed()
    {
        // Base speed times the accelerate rate: an origin of 4 at rate 1.25 gives 5.
        info.move_speed = info.move_speed_origin * (info.ability == null ? 1f : info.ability.move_accelerate_rate);
        if (nav_agent) nav_agent.speed = info.move_speed;
    }

    public void Rotation(Vector3 direction) { Rotation(direction, false, false); }

    public void Rotation(Vector3 direction, bool ignore_possible, bool immediate)
    {
        direction.y = 0f;
        // A purely vertical or zero direction leaves the facing unchanged; the ROTATION aura
        // blocks turning unless ignore_possible is set.
        if (direction == Vector3.zero) return;
        if (!ignore_possible && IsBlocked(Aura_List.Unusual_State.ROTATION)) return;
        cached_transform.rotation = Quaternion.LookRotation(direction.normalized);
    }

    public Vector3 GetWarpPosition(Vector3 position, Vector3 direction)
    {
        RaycastHit hit;
        // Casts from 10 units above straight down onto the floor layer; with no floor hit the
        // given position is used.
        if (Physics.Raycast(position + Vector3.up * 10f, -Vector3.up, out hit, Mathf.Infinity, SingletonBase<LayerMaskNumber>.Inst.physics_Col_Floor)) return hit.point;
        return position;
    }

    public void Warp(Vector3 position, Vector3 forward) { Warp(position, forward, true, true, true); }

    public void Warp(Vector3 position, Vector3 forward, bool on_floor) { Warp(position, forward, on_floor, true, true); }

    public void Warp(Vector3 position, Vector3 forward, bool on_floor, bool broadcast_possible, bool stop)
    {
        if (cached_transform == null) cached_transform = transform;
        cached_transform.position = on_floor ? GetWarpPosition(position, forward) : position;
        forward.y = 0f;
        if (forward != Vector3.zero) cached_transform.rotation = Quaternion.LookRotation(forward.normalized);
        if (nav_agent) nav_agent.Warp(cached_transform.position);
        // Only a moving state is reset by stop. move_target is reset in every case, so a later
        // walk does not pull the character back.
        if (stop && IsMove()) state = STATE.IDLE;
        move_target = cached_transform.position;
        if (On_Warp != null) On_Warp(this, position, forward, on_floor, broadcast_possible);
    }

    public void SuperJump(Vector3 direction, float distance, float height, float time, bool broadcast)
    {
        if (IsDie()) return;
        is_super_jump_start = false;
        Rotation(direction, true, true);
        cached_transform.position = GetWarpPosition(cached_transform.position + direction.normalized * distance, direction);
        state = STATE.SUPER_JUMP;
        // The jump relocates the character at once onto the floor; SUPER_JUMP lasts at least 0.01
        // s before Update returns it to IDLE.
        state_end_time = Time.time + Mathf.Max(time, 0.01f);
    }

    public void Attach(CharacterAttach _attach, Vector3 direction, Vector3 attack_pos, float stiffen_time, bool reaction_to_hurt_break, bool reaction_ignore_break)
    {
        if (IsDie()) return;
        attach = _attach;
        // The whole displacement is spread over the stiffen time: direction (2,0,0) over 0.5 s
        // gives 4 units per second.
        attach_velocity = stiffen_time > 0f ? direction / stiffen_time : Vector3.zero;
        state = STATE.HIT;
        state_end_time = Time.time + Mathf.Max(stiffen_time, 0.01f);
    }

    public void AttachStop()
    {
        attach = null;
        attach_velocity = Vector3.zero;
    }

    public bool Attack_E() { return Attack_E(false); }

    public bool Attack_E(bool ignore_possible)
    {
        if (!ignore_possible && !IsAttackPossible()) return false;
        Skill skill = info.skill_list == null ? null : info.skill_list.GetBasicSkill();
        state = STATE.ATTACK;
        info.is_attack_cancel = false;
        // The attack lock is the basic skill's minimum time, at least 0.3 s (0.5 s without a
        // skill), divided by attack speed. A minimum of 0.6 at rate 1.5 gives 0.4 s.
        float time = skill != null && skill.tb_skill != null ? Mathf.Max(skill.tb_skill.fSkill_MinTime, 0.3f) : 0.5f;
        state_end_time = Time.time + time / AttackSpeed();
        if (sight != null && sight.Target != null && info.is_auto_aming) Rotation(sight.Target.cached_transform.position - cached_transform.position, false, true);
        if (skill != null)
        {
            skill.Fire();
            // fired_skill is set before FireHit, so skill option lookups made during the hit see
            // this skill.
            info.skill_list.fired_skill = skill;
            info.skill_list.Advance(skill);
            FireHit(skill);
        }
        if (On_Attack != null) On_Attack(this);
        return true;
    }

    // An animation event on the character's clip ("TriggerFire" with the trigger's string, AnimationTriggerBase.BuildTo).
    public void TriggerFire(string parameter) { SingletonBase<AnimationTriggerMng>.Inst.Fire(this, parameter); }

    public void Attack_Q() { Attack_Q(false); }

    public void Attack_Q(bool ignore_possible)
    {
        // A row with dwCanAvoid 0 cannot dodge unless forced. The distance comes from the avoid
        // skill's dash maximum, else 3, and dodging is also allowed while hit.
        if (info.tb_creature == null || (!ignore_possible && info.tb_creature.dwCanAvoid == 0)) return;
        _TABLE_SKILL tb_avoid = TableManager.Inst.m_TABLE_SKILL.Find(info.tb_creature.dwAvoid_Skill_Index);
        float distance = tb_avoid != null && tb_avoid.fDashMaxDistance > 0f ? tb_avoid.fDashMaxDistance : AVOID_DISTANCE;
        if (ignore_possible || IsMovePossible(cached_transform.forward) || state == STATE.HIT) Avoid(cached_transform.forward, distance);
    }

    public void Avoid(Vector3 direction, float distance)
    {
        if (IsDie()) return;
        Rotation(direction, true, true);
        cached_transform.position = GetWarpPosition(cached_transform.position + direction.normalized * distance, direction);
        // The dodge is an instant floor-snapped relocation that leaves the character idle.
        state = STATE.IDLE;
    }

    public void AttackStop()
    {
        if (state == STATE.ATTACK)
        {
            state = STATE.IDLE;
            state_end_time = 0f;
            LoopFxCollection();
        }
    }

    /// <summary>
    /// The 0.01 floor keeps the divisions by attack speed finite.
    /// </summary>
    float AttackSpeed() { return info.ability == null ? 1f : Mathf.Max(info.ability.attack_accelerate_rate, 0.01f); }

    public bool Skill(int slot) { return Skill(slot, false); }

    public bool Skill(int slot, bool ignore_possible)
    {
        if (info.skill_list == null) return false;
        Skill skill = info.skill_list.GetSelectedNextSkill(slot);
        if (skill == null || !IsSkillPossible(skill, ignore_possible)) return false;
        return SkillFire(slot, skill);
    }

    public bool Skill(int book, int combo) { return Skill(book, combo, false); }

    public bool Skill(int book, int combo, bool ignore_possible)
    {
        if (info.skill_list == null) return false;
        Skill skill = info.skill_list.GetNextSkill(book, combo);
        if (skill == null || !IsSkillPossible(skill, ignore_possible)) return false;
        return SkillFire(info.skill_list.GetSlot(book, combo), skill);
    }

    bool SkillFire(int slot, Skill skill)
    {
        // is_super_jump_start is true only while SkillFire runs, so handlers called from here can
        // see it.
        if (skill.tb_skill.IsSuperJump()) is_super_jump_start = true;
        cur_skill = skill;
        cur_slot = slot;
        state = STATE.SKILL;
        // The skill lasts the largest of its max time, its min time and 0.3 s, over attack speed;
        // skill_min_end gates the next combo step. With max 1.2, min 0.4 and speed 2, that is 0.6
        // s and 0.2 s.
        state_end_time = Time.time + Mathf.Max(skill.tb_skill.fSkill_MaxTime, skill.tb_skill.fSkill_MinTime, 0.3f) / AttackSpeed();
        skill_min_end = Time.time + skill.tb_skill.fSkill_MinTime / AttackSpeed();
        if (sight != null && sight.Target != null && info.is_auto_aming) Rotation(sight.Target.cached_transform.position - cached_transform.position, false, true);
        skill.Fire();
        info.skill_list.fired_skill = skill;
        info.skill_list.Advance(skill);
        FireHit(skill);
        info.skill_charge_start = Time.time;
        info.skill_charge_time = skill.TimeMax();
        if (On_Skill != null) On_Skill(this, slot, skill.book, skill.combo, skill.index);
        is_super_jump_start = false;
        return true;
    }

    void SkillFinish(bool stop)
    {
        Skill skill = cur_skill;
        int slot = cur_slot;
        // Fields are cleared before the events fire, so handlers see an idle character. stop
        // chooses On_SkillStop over On_SkillEnd.
        cur_skill = null;
        cur_slot = -1;
        state = STATE.IDLE;
        state_end_time = 0f;
        info.skill_charge_time = 0f;
        LoopFxCollection();
        if (skill == null) return;
        if (stop) { if (On_SkillStop != null) On_SkillStop(this, slot, skill.book, skill.combo, skill.index); }
        else if (On_SkillEnd != null) On_SkillEnd(this, slot, skill.book, skill.combo, skill.index);
    }

    public void SkillEnd(int slot)
    {
        // A negative slot ends whatever skill is running.
        if (cur_skill != null && (slot < 0 || slot == cur_slot)) SkillFinish(false);
    }

    public void SkillEnd(int book, int combo)
    {
        if (cur_skill != null && cur_skill.book == book && cur_skill.combo == combo) SkillFinish(false);
    }

    public void SkillBookOffset(int offset)
    {
        if (info.skill_list == null) return;
        info.skill_list.SetSlotIndexOffset(offset);
        if (On_SkillBookOffsetHandler != null) On_SkillBookOffsetHandler(this, offset);
    }

    public void Emotion(int index)
    {
        // Emotions play only while alive and idle.
        if (IsDie() || !IsIdle()) return;
        if (On_Emotion != null) On_Emotion(this, index);
    }

    public void Summon(int creature_index, int sequence_id)
    {
        if (On_Summon != null) On_Summon(this, creature_index, sequence_id);
    }

    // The skill's hit goes out through the part its row names: the missile shooter (dwMissile_shooter_index), the scope
    // (dwScope_index), else the attack box row of the skill's own id. Each part hits what it touches, at the part's
    // damage rate and at the scale of the charge (full when none runs).
    void FireHit(Skill skill)
    {
        if (skill == null || skill.tb_skill == null) return;
        _TABLE_SKILL tb_skill = skill.tb_skill;
        float scale = info.GetSkillChargePercent();
        // A scope row takes precedence. It fires at the target's transform when the row uses the
        // defender position and a target exists, else at this character, and no pooled param is
        // taken.
        if (tb_skill.dwScope_index != 0)
        {
            _TABLE_SCOPE tb_scope = TableManager.Inst.m_TABLE_SCOPE.Find(tb_skill.dwScope_index);
            Character target = sight == null ? null : sight.Target;
            Transform at = tb_scope != null && tb_scope.IsDefenderPosition() && target != null ? target.cached_transform : cached_transform;
            SingletonBase<ScopeMng>.Inst.Fire(this, at, tb_skill, tb_scope, skill.AuraInfos(), scale, false, at.position, cached_transform.rotation);
            return;
        }
        // The pooled param is returned at the end of every path below, even when neither a shooter
        // nor an attack box exists.
        ReactionInfo.PARAM param = SingletonBase<ObjectPoolsMng>.Inst.reaction_info_param.GetObject();
        if (tb_skill.dwMissile_shooter_index != 0)
        {
            _TABLE_MISSILE_SHOOTER tb_missile_shooter = TableManager.Inst.m_TABLE_MISSILE_SHOOTER.Find(tb_skill.dwMissile_shooter_index);
            MissileInfo.SkillOption skill_option = MissileInfo.SkillOption.Create(this);
            // The damage rate comes from the shooter row, 0 when that row is missing.
            param.Set(this, null, skill.AuraInfos(), 0, tb_skill.dwID, tb_skill.dwDamageFX_index, tb_missile_shooter == null ? 0f : tb_missile_shooter.fDamageRate, ReactionInfo.Type.Missle);
            if (missile_shooter != null) missile_shooter.ShootForCharacter(ref skill_option, ref param, tb_missile_shooter);
        }
        else if (attackbox != null)
        {
            // The attack box row shares the skill's id.
            _TABLE_ATTACKBOX tb_attackbox = TableManager.Inst.m_TABLE_ATTACKBOX.Find(tb_skill.dwID);
            param.Set(this, attackbox.character_attach, skill.AuraInfos(), 0, tb_skill.dwID, tb_skill.dwDamageFX_index, tb_attackbox == null ? 0f : tb_attackbox.fDamageRate, ReactionInfo.Type.AttackBox);
            attackbox.SetAttackSpeed(AttackSpeed());
            attackbox.SetAttackBoxInfo(ref param, tb_attackbox, tb_skill.dwTargetType, scale);
        }
        SingletonBase<ObjectPoolsMng>.Inst.reaction_info_param.PutObject(ref param);
    }

    public void Appear(bool fx)
    {
        if (!gameObject.activeSelf) gameObject.SetActive(true);
        if (fx) AppearFX();
        InitState(true, false);
    }

    public void AppearFX()
    {
        if (SingletonBase<FXMng>.Get != null && cached_transform != null)
            SingletonBase<FXMng>.Inst.FireSingleton("Fx/FxPacks/Common/fxPack_Appear_01", cached_transform.position);
    }

    public void Stun()
    {
        // Stun ends a running skill with the stop event and makes any other living state idle.
        if (state == STATE.SKILL) SkillFinish(true);
        else if (!IsDie()) state = STATE.IDLE;
    }

    public void StunStop()
    {
        // StunStop acts only on an idle character; Idle clears its timer.
        if (!IsDie() && state == STATE.IDLE) Idle();
    }

    public void FreezingEffect(bool enable)
    {
        if (animator) animator.speed = enable ? 0f : 1f;
        if (parts != null) parts.Illumination(enable ? 1f : 0f);
    }

    public void StoneEffect(bool enable)
    {
        if (animator) animator.speed = enable ? 0f : 1f;
        // Stone differs from freezing only in a half illumination instead of full.
        if (parts != null) parts.Illumination(enable ? 0.5f : 0f);
    }

    public void Die(Character attacker, string reason)
    {
        if (state == STATE.DIE) return;
        // The order matters: the skill is stopped first, then the die flag is set, effects are
        // collected and hp drops to 0. The kill event goes to the attacker (never to a character
        // killing itself) before On_Die.
        if (cur_skill != null) SkillFinish(true);
        info.is_die_process = true;
        LoopFxCollection();
        state = STATE.DIE;
        state_end_time = 0f;
        if (info.ability != null) info.ability.hp = 0;
        if (attacker != null && attacker != this && attacker.On_Kill != null) attacker.On_Kill(attacker, this);
        if (On_Die != null) On_Die(this, attacker);
    }

    public void InstantlyDie() { InstantlyDieWithAttacker(null); }

    public void InstantlyDieWithAttacker(Character attacker)
    {
        // A character already dead is left alone, so no second death event fires.
        if (IsDie()) return;
        if (info.ability != null) info.ability.hp = 0;
        Die(attacker, string.Empty);
    }

    // The attacker reaction "Suicide" of an attack box row (AttackBoxInfo.AttackerReaction_Type): the box's hit ends its
    // attacker, whose body breaks apart.
    public void Suicide()
    {
        if (IsDie()) return;
        // The break effect starts along the facing before the death.
        SingletonBase<MeshBreakEffectMng>.Inst.Fire(this, cached_transform.forward);
        InstantlyDie();
    }

    public void Revive()
    {
        if (info.ability != null) info.ability.hp = info.ability.hp_max;
        // InitState with revive clears the die flag, so IsDie turns false again after hp is
        // restored to the maximum.
        InitState(true, true);
        if (!gameObject.activeSelf) gameObject.SetActive(true);
        if (On_Revive != null) On_Revive(this);
    }

    public void SuccessComplete()
    {
        // Success and failure end alike: a living character stops without broadcasting and goes
        // idle.
        if (!IsDie())
        {
            MoveStop(false);
            Idle();
        }
    }
    public void FailComplete()
    {
        if (!IsDie())
        {
            MoveStop(false);
            Idle();
        }
    }
    #endregion

    #region combat
    public void CalcDamage(ReactionInfo reaction, ReactionInfo.RESULT result)
    {
        Ability defence = info.ability;
        Character attacker = reaction.Attacker;
        Ability attack = attacker == null ? null : attacker.info.ability;
        result.OnReset();
        if (defence == null) return;
        result.hp_prev = defence.hp;
        // The DAMAGE unusual state makes the hit invincible; the result then keeps only the
        // previous hp.
        if (IsBlocked(Aura_List.Unusual_State.DAMAGE))
        {
            result.invincible = true;
            return;
        }

        DamageInfo damage_info = reaction.damageInfo;
        float hit_rate = attack == null ? 0f : attack.Get(_TABLE_ABILITY_HELPER.HitRate);
        // Unless the MISS state is set, the hit misses with a chance of the defender's miss rate
        // minus the attacker's hit rate.
        if (!IsBlocked(Aura_List.Unusual_State.MISS) && Util.IsRandomSuccess(defence.Get(_TABLE_ABILITY_HELPER.MissRate) - hit_rate))
        {
            result.miss = true;
            return;
        }

        // A positive damage in the hit's own info overrides the attacker's attack stat.
        float atk = damage_info.damage > 0f ? damage_info.damage : (attack == null ? 0f : attack.damage);
        // Penetration lowers defence, never below 0.
        float def = Mathf.Max(0f, defence.defence - (attack == null ? 0f : attack.Get(_TABLE_ABILITY_HELPER.Penetrate)));
        float damage = atk * Mathf.Max(damage_info.damage_rate, 0f);
        // Defence softens the hit: attack 100 at rate 1 against defence 50 gives 100·100/151,
        // about 66; against defence 0, about 99.
        damage = damage * damage / (damage + def + 1f);
        if (attack != null)
        {
            damage += attack.Get(_TABLE_ABILITY_HELPER.AddDamage);
            // Four elemental pairs at consecutive indices after FireDamage and FireDefence each
            // add their surplus, never less than 0.
            for (int i = 0; i < 4; i++)
                damage += Mathf.Max(0f, attack.Get(_TABLE_ABILITY_HELPER.FireDamage + i) - defence.Get(_TABLE_ABILITY_HELPER.FireDefence + i));
            // The critical chance is the attacker's rate plus its offset minus the defender's
            // critical defence; a critical multiplies damage by 1 plus the critical damage rate.
            float crit_rate = attack.Get(_TABLE_ABILITY_HELPER.CriticalHitRate) + attack.critical_hit_rate_offset - defence.Get(_TABLE_ABILITY_HELPER.CriticalDefence);
            if (Util.IsRandomSuccess(crit_rate))
            {
                result.critical = true;
                damage *= 1f + attack.Get(_TABLE_ABILITY_HELPER.CriticalDamageRate);
            }
        }
        // DecreaseDamage comes off last, and every hit does at least 1.
        damage = Mathf.Max(1f, damage - defence.Get(_TABLE_ABILITY_HELPER.DecreaseDamage));

        for (int i = 0; i < reaction.tb_auras.Length; i++)
        {
            _TABLE_AURA tb_aura = reaction.tb_auras[i];
            AuraInfo aura_info = reaction.aura_infos[i];
            if (tb_aura == null || aura_info == null) continue;
            // Back-attack auras apply only when the attacker is behind; a dot product of 0 or less
            // means front or side and skips the aura.
            if (reaction.tb_skill != null && reaction.tb_skill.IsAuraBackAttack() && attacker != null
                && Vector3.Dot(cached_transform.forward, cached_transform.position - attacker.cached_transform.position) <= 0f) continue;
            // Each aura lands with a chance of 1 minus the defender's immunity to that aura type.
            result.aura_apply[i] = aura_info.dwIndex != 0 && Util.IsRandomSuccess(1f - defence.GetAuraImmune((Aura_List.Type)tb_aura.dwType));
        }

        if (info.aura_list != null && info.aura_list.IsInAura(Aura_List.Type.DAMAGE_TO_HP))
        {
            // A DAMAGE_TO_HP aura turns the hit into healing and skips steal, reflect and the
            // death check.
            result.damage = -(int)damage;
            return;
        }
        result.damage = (int)damage;
        if (attack != null)
        {
            result.hp_steal = (int)(damage * attack.Get(_TABLE_ABILITY_HELPER.HPStealRate));
            result.reflectrate = (int)(damage * defence.Get(_TABLE_ABILITY_HELPER.ReflectRate));
        }
        // Only predicts death; DefenderReaction applies the result.
        result.die = defence.hp - result.damage - result.add_damage <= 0;
    }

    public void DefenderReaction(ReactionInfo reaction, ReactionInfo.RESULT result, bool broadcast)
    {
        Character attacker = reaction.Attacker;
        if (info.ability == null || IsDie()) return;

        // A miss or an invincible hit skips auras and damage, but the reaction events below still
        // fire.
        if (!result.miss && !result.invincible)
        {
            for (int i = 0; i < reaction.tb_auras.Length; i++)
            {
                if (!result.aura_apply[i] || reaction.tb_auras[i] == null || reaction.aura_infos[i] == null) continue;
                AuraInfo aura_info = reaction.aura_infos[i];
                info.aura_list.Add(attacker, reaction.tb_auras[i], aura_info.fValue, aura_info.fTime, reaction.tb_skill == null ? 0 : (int)reaction.tb_skill.dwID, reaction.damageInfo.skill_sequence_index);
            }

            int total = result.damage + result.add_damage;
            if (total != 0)
            {
                // Only positive damage staggers, for at least 0.1 s, and not during a skill or
                // under HURT immunity.
                if (total > 0 && !IsBlocked(Aura_List.Unusual_State.HURT) && state != STATE.SKILL)
                {
                    state = STATE.HIT;
                    state_end_time = Time.time + Mathf.Max(reaction.GetDefenderStiffenTime(), 0.1f);
                }
                DamageApply(attacker, total);
                if (uiDamageNumberAgent != null && info.is_camera_in && SingletonBase<UIDamageNumberMng>.Get != null)
                {
                    uiDamageNumberAgent.StartDamage(total, cached_transform, UIDamageNumberMng.offset_damage, 1f,
                        info.is_player ? SingletonBase<UIDamageNumberMng>.Get.color_hit_player : SingletonBase<UIDamageNumberMng>.Get.color_hit_enemy, false, result.critical, result.block);
                }
            }
            if (attacker != null && !attacker.IsDie())
            {
                // Steal heals the attacker and reflect damages it, only while the attacker is
                // alive.
                if (result.hp_steal > 0) attacker.HP_Apply(attacker, result.hp_steal);
                if (result.reflectrate > 0) attacker.DamageApply(this, result.reflectrate);
            }
        }

        if (On_DefenderReaction != null) On_DefenderReaction(reaction, result);
        if (attacker != null && attacker.On_AttackerReaction != null) attacker.On_AttackerReaction(reaction, result);
    }

    public void DamageApply(Character attacker, int damage)
    {
        if (info.ability == null || IsDie()) return;
        if (damage > 0 && IsBlocked(Aura_List.Unusual_State.DAMAGE)) return;
        // hp is clamped to between 0 and hp_max, so negative damage heals. DAMAGE immunity blocks
        // only positive damage.
        info.ability.hp = Mathf.Clamp(info.ability.hp - damage, 0, info.ability.hp_max);
        if (On_Damage != null) On_Damage(this, attacker, damage);
        if (info.ability.hp <= 0) Die(attacker, string.Empty);
    }

    public void HP_Apply(Character caster, int value)
    {
        if (info.ability == null || IsDie()) return;
        info.ability.hp = Mathf.Clamp(info.ability.hp + value, 0, info.ability.hp_max);
        // Healing is reported to On_Damage as negative damage.
        if (On_Damage != null) On_Damage(this, caster, -value);
        if (info.ability.hp <= 0) Die(caster, string.Empty);
    }

    public void AuraApply(Character caster, _TABLE_SKILL tb_skill, int skill_sequence_index, bool ui_show)
    {
        if (tb_skill == null || info.aura_list == null) return;
        for (int i = 0; i < tb_skill.aura_infos.Length; i++)
        {
            AuraInfo aura_info = tb_skill.aura_infos[i];
            if (aura_info == null || aura_info.dwIndex == 0) continue;
            info.aura_list.Add(caster, aura_info.dwIndex, aura_info.fValue, aura_info.fTime, (int)tb_skill.dwID, skill_sequence_index);
        }
    }

    public void AuraUnApply(Character caster, _TABLE_SKILL tb_skill, bool ui_show)
    {
        if (tb_skill == null || info.aura_list == null) return;
        for (int i = 0; i < tb_skill.aura_infos.Length; i++)
        {
            AuraInfo aura_info = tb_skill.aura_infos[i];
            if (aura_info == null || aura_info.dwIndex == 0) continue;
            _TABLE_AURA tb_aura = TableManager.Inst.m_TABLE_AURA.Find(aura_info.dwIndex);
            // Auras are removed by type, value, time and skill id, with no sequence index.
            if (tb_aura != null) info.aura_list.Remove(caster, (Aura_List.Type)tb_aura.dwType, aura_info.fValue, aura_info.fTime, (int)tb_skill.dwID, 0);
        }
    }

    public float GetSkillOptionAbilityValue(_TABLE_ITEM_SKILL_OPTION.TYPE type)
    {
        // Option values are read for the last fired skill; the id is 0 when none has fired.
        return info.skill_option_list == null ? 0f : info.skill_option_list.GetValue(FiredSkillIndex(), (uint)type);
    }

    public AuraInfo GetSkillOptionAuraInfo(_TABLE_ITEM_SKILL_OPTION.TYPE type)
    {
        return info.skill_option_list == null ? null : info.skill_option_list.GetAuraInfo(FiredSkillIndex(), (uint)type);
    }

    uint FiredSkillIndex()
    {
        Skill skill = info.skill_list == null ? null : info.skill_list.fired_skill;
        return skill == null || skill.tb_skill == null ? 0 : skill.tb_skill.dwID;
    }

    public void ApplyRimUnusableState(RimEffectInfo rim, bool enable)
    {
        if (parts == null) return;
        // The same rim info is passed as both colours.
        if (enable) parts.ApplyRimColor(rim, rim, 1f);
        else parts.OriginalRimColor();
    }

    public void SetIgnoreCharacterCollision(Character other, bool ignore)
    {
        if (other == null || collider == null || other.collider == null) return;
        Physics.IgnoreCollision(collider, other.collider, ignore);
    }
    #endregion

    #region visuals
    public void SetEnabledPointLight(bool enable)
    {
        if (character_point_light) character_point_light.enabled = enable;
        if (bg_point_light) bg_point_light.enabled = enable;
    }

    public Light CreatePointLight(string name, int layer, float intensity)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = cached_transform;
        // The light sits at the top of the character, at twice half_height.
        go.transform.localPosition = Vector3.up * half_height * 2f;
        Light light = go.AddComponent<Light>();
        light.type = LightType.Point;
        light.intensity = intensity;
        // The light shines only on the given layer.
        light.cullingMask = 1 << layer;
        return light;
    }

    public void AddLoopFx(int group, csFxPack fx_pack)
    {
        if (fx_pack == null) return;
        // A group's list is made on its first effect; null effects are ignored.
        if (!loop_fxs.ContainsKey(group)) loop_fxs[group] = new List<csFxPack>();
        loop_fxs[group].Add(fx_pack);
    }

    void LoopFxCollection()
    {
        foreach (List<csFxPack> packs in loop_fxs.Values)
            foreach (csFxPack pack in packs) if (pack) pack.Collection();
        // All effects are collected and the groups emptied together.
        loop_fxs.Clear();
    }

    public void WeaponReset()
    {
        if (parts == null || info.tb_creature == null) return;
        _TABLE_CREATURE.CLASS c = (_TABLE_CREATURE.CLASS)info.tb_creature.dwClass;
        // In game both hands use the equip parents; elsewhere the class-specific unequip parents.
        // Costume weapons follow the same parents.
        bool equip = SingletonBase<GameDataMng>.Inst.game_in;
        Transform right = equip ? slots.GetWeaponEquipParent_R() : slots.GetWeaponUnEquipParent_R(c);
        Transform left = equip ? slots.GetWeaponEquipParent_L() : slots.GetWeaponUnEquipParent_L(c);
        parts.ParentChange(CharacterParts.PART_TYPE.WEAPON_R, right);
        parts.ParentChange(CharacterParts.PART_TYPE.COSTUME_WEAPON_R, right);
        parts.ParentChange(CharacterParts.PART_TYPE.WEAPON_L, left);
        parts.ParentChange(CharacterParts.PART_TYPE.COSTUME_WEAPON_L, left);
    }

    public void AnimatorCloakChange()
    {
        // The cloak animator shares the body's controller.
        if (animator_cloak && animator) animator_cloak.runtimeAnimatorController = animator.runtimeAnimatorController;
    }

    public void BossCutScene()
    {
        MoveStop(false);
        Idle();
    }

    public void DistortionEffect(float time, float from, float to)
    {
        if (parts != null) parts.SetDistortionShaders(from);
    }

    public void SetDefaultShaders()
    {
        if (parts != null) parts.SetDefaultShaders();
    }

    public void SetDistortionShaders()
    {
        if (parts != null) parts.SetDistortionShaders(1f);
    }
    #endregion

    #region camera
    /// <summary>
    /// Camera changes apply only to the current player while a camera controller exists.
    /// </summary>
    bool IsCameraOwner() { return info.is_cur_player && SingletonBase<CameraMng>.Get != null && SingletonBase<CameraMng>.Inst.controller != null; }

    public void CameraZoom(float _zoom, float duration, bool enabled_spring)
    {
        if (IsCameraOwner()) SingletonBase<CameraMng>.Inst.controller.ZoomChange(_zoom, duration, enabled_spring);
    }

    public void CameraZoomInit()
    {
        if (IsCameraOwner()) SingletonBase<CameraMng>.Inst.controller.ZoomChangeInit();
    }

    public void CameraAngle(Vector3 angle, float duration, bool enabled_spring)
    {
        if (IsCameraOwner()) SingletonBase<CameraMng>.Inst.controller.AngleChange(angle, duration, enabled_spring);
    }

    public void CameraAtPosOffset(Vector3 offset, float duration, bool enabled_spring)
    {
        if (IsCameraOwner()) SingletonBase<CameraMng>.Inst.controller.PosOffsetChange(offset, duration, enabled_spring);
    }

    public void CameraShaking(int count, float speed, float decrease, float power, Vector3 direction)
    {
        if (SingletonBase<CameraMng>.Get == null || SingletonBase<CameraMng>.Get.shake == null) return;
        CameraShake shake = SingletonBase<CameraMng>.Get.shake;
        shake.shakeCount = count;
        shake.shakeSpeed = speed;
        shake.decreasePercentage = decrease;
        shake.startingPower = power;
        shake.startingShakeDirection = direction;
        // The fields are set first, and bShake starts the shake with them.
        shake.bShake = true;
    }
    #endregion
}
