/*
 * Tracks the timed status effects ("auras") on one character, applies them, and folds their
 * control restrictions into a single bitmask. New auras are taken from an object pool and kept per
 * type in dictionary_list_aura; the ones actually in effect are also kept in dictionary_aura. For
 * most types only the highest-valued listed aura is applied at a time, while the two
 * damage/recovery ranges apply every aura. Update re-runs periodic auras registered through
 * SetNextApplyTime and removes expired ones. Every removal unapplies the aura, rebuilds
 * unusual_state, promotes the next-best aura of the same type, and returns the aura to the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class Aura_List
{
    /// <summary>
    /// Values are grouped by hundreds. Callers compare them with range checks such as IsOnlyOne, so
    /// a new member's number decides which group's rules it falls under.
    /// </summary>
    public enum Type
    {
        NONE = 0,
        //이상상태1xx
        STUN = 101,//cc
        FREEZING = 102,//cc
        SILENCE = 103,//cc
        BLIND = 104,//cc
        PANIC = 105,//cc
        BONDAGE = 106,//cc
        STONE = 107,//cc
        SAFETY_ZONE = 120,//진입불가세이프존
        //지속데미지2xx
        BLEEDING = 201,//독
        POISON = 202,//맹독
        BLEEDING_CONST = 251,//독
        POISON_CONST = 252,//맹독
        //3xx
        INVINCIBLE = 301,//무적
        BAD_AURA_REMOVE = 303,//디버프전체삭제
        GOOD_AURA_REMOVE = 304,//버프전체삭제
        REACTION_TO_HURT = 305,//경직화
        REACTION_TO_HURT_BREAK = 306,//경직화 취소
        REACTION_IGNORE = 307,//경직방어
        REACTION_IGNORE_BREAK = 308,//경직방어 취소
        DAMAGE_TO_HP = 309,//딜을 체력으로 받는
        //4xx
        HP_RECOVERY = 401,//순수체력회복
        HP_RECOVERY_PER_SECOND = 402,//틱당피해회복
        HP_RECOVERY_PER_SECOND_BREAK_TIME = 403,//틱당피해회복 시전시 멈춤
        //5xx 어빌리티 계산
        ABILITY_ADD_START = 501,
        ABILITY_ADD_HP = ABILITY_ADD_START,
        ABILITY_ADD_ATTACK,
        ABILITY_ADD_DEFENCE,
        ABILITY_ADD_CRITICAL_HIT_RATE,
        ABILITY_ADD_ATTACK_ACCELERATE_RATE,
        ABILITY_ADD_CRITICAL_DAMAGE_RATE,
        ABILITY_ADD_CRITICAL_DEFENCE,
        ABILITY_ADD_ADD_DAMAGE,
        ABILITY_ADD_DECREASE_DAMAGE,
        ABILITY_ADD_PENETRATE,
        ABILITY_ADD_HIT_RATE,
        ABILITY_ADD_AVOID_RATE,
        ABILITY_ADD_HP_RECOVERY,
        ABILITY_ADD_HP_STEAL_RATE,
        ABILITY_ADD_REFLECTRATE,
        ABILITY_ADD_MOVE_ACCELERATE_RATE,
        ABILITY_ADD_ATTACK_SPEED,
        ABILITY_ADD_ATTACK_STIFFEN,
        ABILITY_ADD_FIRE_DAMAGE,
        ABILITY_ADD_WATER_DAMAGE,
        ABILITY_ADD_WIND_DAMAGE,
        ABILITY_ADD_GROUND_DAMAGE,
        ABILITY_ADD_FIRE_DEFENCE,
        ABILITY_ADD_WATER_DEFENCE,
        ABILITY_ADD_WIND_DEFENCE,
        ABILITY_ADD_GROUND_DEFENCE,
        //
        ABILITY_MUL_START = 551,
        ABILITY_MUL_HP = ABILITY_MUL_START,
        ABILITY_MUL_ATTACK,
        ABILITY_MUL_DEFENCE,
        ABILITY_MUL_CRITICAL_HIT_RATE,
        ABILITY_MUL_ATTACK_ACCELERATE_RATE,
        ABILITY_MUL_CRITICAL_DAMAGE_RATE,
        ABILITY_MUL_CRITICAL_DEFENCE,
        ABILITY_MUL_ADD_DAMAGE,
        ABILITY_MUL_DECREASE_DAMAGE,
        ABILITY_MUL_PENETRATE,
        ABILITY_MUL_HIT_RATE,
        ABILITY_MUL_AVOID_RATE,
        ABILITY_MUL_HP_RECOVERY,
        ABILITY_MUL_HP_STEAL_RATE,
        ABILITY_MUL_REFLECTRATE,
        ABILITY_MUL_MOVE_ACCELERATE_RATE,
        ABILITY_MUL_ATTACK_SPEED,
        ABILITY_MUL_ATTACK_STIFFEN,
        ABILITY_MUL_FIRE_DAMAGE,
        ABILITY_MUL_WATER_DAMAGE,
        ABILITY_MUL_WIND_DAMAGE,
        ABILITY_MUL_GROUND_DAMAGE,
        ABILITY_MUL_FIRE_DEFENCE,
        ABILITY_MUL_WATER_DEFENCE,
        ABILITY_MUL_WIND_DEFENCE,
        ABILITY_MUL_GROUND_DEFENCE,
        //
        ABILITY_SUB_START = 601,
        ABILITY_SUB_HP = ABILITY_SUB_START,
        ABILITY_SUB_ATTACK,
        ABILITY_SUB_DEFENCE,
        ABILITY_SUB_CRITICAL_HIT_RATE,
        ABILITY_SUB_ATTACK_ACCELERATE_RATE,
        ABILITY_SUB_CRITICAL_DAMAGE_RATE,
        ABILITY_SUB_CRITICAL_DEFENCE,
        ABILITY_SUB_ADD_DAMAGE,
        ABILITY_SUB_DECREASE_DAMAGE,
        ABILITY_SUB_PENETRATE,
        ABILITY_SUB_HIT_RATE,
        ABILITY_SUB_AVOID_RATE,
        ABILITY_SUB_HP_RECOVERY,
        ABILITY_SUB_HP_STEAL_RATE,
        ABILITY_SUB_REFLECTRATE,
        ABILITY_SUB_MOVE_ACCELERATE_RATE,
        ABILITY_SUB_ATTACK_SPEED,
        ABILITY_SUB_ATTACK_STIFFEN,
        ABILITY_SUB_FIRE_DAMAGE,
        ABILITY_SUB_WATER_DAMAGE,
        ABILITY_SUB_WIND_DAMAGE,
        ABILITY_SUB_GROUND_DAMAGE,
        ABILITY_SUB_FIRE_DEFENCE,
        ABILITY_SUB_WATER_DEFENCE,
        ABILITY_SUB_WIND_DEFENCE,
        ABILITY_SUB_GROUND_DEFENCE,
        //
        ABILITY_DIV_START = 651,
        ABILITY_DIV_HP = ABILITY_DIV_START,
        ABILITY_DIV_ATTACK,
        ABILITY_DIV_DEFENCE,
        ABILITY_DIV_CRITICAL_HIT_RATE,
        ABILITY_DIV_ATTACK_ACCELERATE_RATE,
        ABILITY_DIV_CRITICAL_DAMAGE_RATE,
        ABILITY_DIV_CRITICAL_DEFENCE,
        ABILITY_DIV_ADD_DAMAGE,
        ABILITY_DIV_DECREASE_DAMAGE,
        ABILITY_DIV_PENETRATE,
        ABILITY_DIV_HIT_RATE,
        ABILITY_DIV_AVOID_RATE,
        ABILITY_DIV_HP_RECOVERY,
        ABILITY_DIV_HP_STEAL_RATE,
        ABILITY_DIV_REFLECTRATE,
        ABILITY_DIV_MOVE_ACCELERATE_RATE,
        ABILITY_DIV_ATTACK_SPEED,
        ABILITY_DIV_ATTACK_STIFFEN,
        ABILITY_DIV_FIRE_DAMAGE,
        ABILITY_DIV_WATER_DAMAGE,
        ABILITY_DIV_WIND_DAMAGE,
        ABILITY_DIV_GROUND_DAMAGE,
        ABILITY_DIV_FIRE_DEFENCE,
        ABILITY_DIV_WATER_DEFENCE,
        ABILITY_DIV_WIND_DEFENCE,
        ABILITY_DIV_GROUND_DEFENCE,
        //
        AUTO_SKILL = 707,

        //스테이지 버프
        STAGE_ABILITY_MUL_START = 751,
        STAGE_ABILITY_MUL_HP = STAGE_ABILITY_MUL_START,
        STAGE_ABILITY_MUL_ATTACK,
        STAGE_ABILITY_MUL_DEFENCE,
        STAGE_ABILITY_MUL_CRITICAL_HIT_RATE,
        STAGE_ABILITY_MUL_ATTACK_ACCELERATE_RATE,
        STAGE_ABILITY_MUL_CRITICAL_DAMAGE_RATE,
        STAGE_ABILITY_MUL_CRITICAL_DEFENCE,
        STAGE_ABILITY_MUL_ADD_DAMAGE,
        STAGE_ABILITY_MUL_DECREASE_DAMAGE,
        STAGE_ABILITY_MUL_PENETRATE,
        STAGE_ABILITY_MUL_HIT_RATE,
        STAGE_ABILITY_MUL_AVOID_RATE,
        STAGE_ABILITY_MUL_HP_RECOVERY,
        STAGE_ABILITY_MUL_HP_STEAL_RATE,
        STAGE_ABILITY_MUL_REFLECTRATE,
        STAGE_ABILITY_MUL_MOVE_ACCELERATE_RATE,
        STAGE_ABILITY_MUL_ATTACK_SPEED,
        STAGE_ABILITY_MUL_ATTACK_STIFFEN,
        STAGE_ABILITY_MUL_FIRE_DAMAGE,
        STAGE_ABILITY_MUL_WATER_DAMAGE,
        STAGE_ABILITY_MUL_WIND_DAMAGE,
        STAGE_ABILITY_MUL_GROUND_DAMAGE,
        STAGE_ABILITY_MUL_FIRE_DEFENCE,
        STAGE_ABILITY_MUL_WATER_DEFENCE,
        STAGE_ABILITY_MUL_WIND_DEFENCE,
        STAGE_ABILITY_MUL_GROUND_DEFENCE,

        //포메이션
        FORMATION_ABILITY_ADD_START = 801,
        FORMATION_ABILITY_ADD_HP = FORMATION_ABILITY_ADD_START,
        FORMATION_ABILITY_ADD_ATTACK,
        FORMATION_ABILITY_ADD_DEFENCE,
        FORMATION_ABILITY_ADD_CRITICAL_HIT_RATE,
        FORMATION_ABILITY_ADD_ATTACK_ACCELERATE_RATE,
        FORMATION_ABILITY_ADD_CRITICAL_DAMAGE_RATE,
        FORMATION_ABILITY_ADD_CRITICAL_DEFENCE,
        FORMATION_ABILITY_ADD_ADD_DAMAGE,
        FORMATION_ABILITY_ADD_DECREASE_DAMAGE,
        FORMATION_ABILITY_ADD_PENETRATE,
        FORMATION_ABILITY_ADD_HIT_RATE,
        FORMATION_ABILITY_ADD_AVOID_RATE,
        FORMATION_ABILITY_ADD_HP_RECOVERY,
        FORMATION_ABILITY_ADD_HP_STEAL_RATE,
        FORMATION_ABILITY_ADD_REFLECTRATE,
        FORMATION_ABILITY_ADD_MOVE_ACCELERATE_RATE,
        FORMATION_ABILITY_ADD_ATTACK_SPEED,
        FORMATION_ABILITY_ADD_ATTACK_STIFFEN,
        FORMATION_ABILITY_ADD_FIRE_DAMAGE,
        FORMATION_ABILITY_ADD_WATER_DAMAGE,
        FORMATION_ABILITY_ADD_WIND_DAMAGE,
        FORMATION_ABILITY_ADD_GROUND_DAMAGE,
        FORMATION_ABILITY_ADD_FIRE_DEFENCE,
        FORMATION_ABILITY_ADD_WATER_DEFENCE,
        FORMATION_ABILITY_ADD_WIND_DEFENCE,
        FORMATION_ABILITY_ADD_GROUND_DEFENCE,

        //면역상태
        IMMUNE_UNUSUAL_OFFSET = 1000,
        IMMUNE_STUN = 1101,
        IMMUNE_FREEZING = 1102,
        IMMUNE_SILENCE = 1103,
        IMMUNE_BLIND = 1104,
        IMMUNE_PANIC = 1105,
        IMMUNE_BONDAGE = 1106, 
        IMMUNE_STONE = 1107,

        //면역디버프
        IMMUNE_DEBUF_OFFSET = 1000,
        IMMUNE_BLEEDING = 1201,
        IMMUNE_POISON = 1202,
        IMMUNE_BLEEDING_CONST = 1251,
        IMMUNE_POISON_CONST = 1252, 

        //즉시적용 (리스트에 없이 바로 적용만하고 사라지는 버프)
        INSTANT_INVINCIBLE = 10001,//무적
        INSTANT_SUPER_ARMOR = 10002,//슈퍼아머
        INSTANT_HYPER_ARMOR = 10003,//하이퍼아머

        MAX = 10004,
    }

    /// <summary>
    /// Each member is a single bit, so several can be OR-ed into one int mask. MOTION_SPEED is bit
    /// 16 (0x10000), which still fits in the int used by unusual_state.
    /// </summary>
    public enum Unusual_State
    {
        MOVE                = 0x0001,
        MOVE_OTHER          = 0x0002,
        MOVE_COMMAND        = 0x0004,
        ROTATION            = 0x0008,
        ATTACK              = 0x0010,
        SKILL               = 0x0020,
        HURT                = 0x0040,
        KNOCK_BACK          = 0x0080,
        KNOCK_BACK_TO_HURT  = 0x0100,
        KNOCK_DOWN          = 0x0200,
        KNOCK_DOWN_TO_HURT  = 0x0400,
        RISE                = 0x0800,
        RISE_TO_HURT        = 0x1000,
        DIE                 = 0x2000,
        MISS                = 0x4000,
        DAMAGE              = 0x8000,
        MOTION_SPEED        = 0x10000,
    }
    /// <summary>
    /// On_Add and On_Remove are invoked with the aura's caster as attacker and the owning character
    /// as defender.
    /// </summary>
    public delegate void AuraAddHandler(Character attacker, Character defender, Aura aura);
    public delegate void AuraRemoveHandler(Character attacker, Character defender, Aura aura);
    public delegate void AuraApplyHandler(Character attacker, Character defender, Aura aura, float value);

    /// <summary>
    /// Worked values: s_unusual_reaction = 0x40|0x80|0x200|0x800 = 0xAC0 and
    /// s_unusual_reaction_to_hurt = 0x100|0x400|0x1000 = 0x1500. GetUnusualState with one of these
    /// masks is true if any one of its bits is set.
    /// </summary>
    public static readonly int s_unusual_reaction = (int)(Unusual_State.KNOCK_BACK | Unusual_State.KNOCK_DOWN | Unusual_State.RISE | Unusual_State.HURT);
    public static readonly int s_unusual_reaction_to_hurt = (int)(Unusual_State.RISE_TO_HURT | Unusual_State.KNOCK_DOWN_TO_HURT | Unusual_State.KNOCK_BACK_TO_HURT);

    /// <summary>
    /// Maps an aura type number to the Unusual_State bits it blocks or alters while applied; filled
    /// once by the static constructor.
    /// </summary>
    public static readonly Dictionary<int, int> s_unusual_state = new Dictionary<int, int>();
    /// <summary>
    /// Only the control, zone, invincibility, reaction and instant armor types get an entry. Every
    /// other type, including all ability stat types, contributes no bits.
    /// </summary>
    static Aura_List()
    {
        s_unusual_state[(int)Type.STUN] = (int)(Unusual_State.MOVE | Unusual_State.MOVE_COMMAND | Unusual_State.ATTACK | Unusual_State.SKILL | Unusual_State.MISS);
        s_unusual_state[(int)Type.FREEZING] = (int)(Unusual_State.MOVE | Unusual_State.MOVE_OTHER | Unusual_State.MOVE_COMMAND | Unusual_State.ROTATION | Unusual_State.ATTACK | Unusual_State.SKILL | Unusual_State.HURT | Unusual_State.KNOCK_BACK | Unusual_State.KNOCK_DOWN | Unusual_State.RISE | Unusual_State.MISS | Unusual_State.MOTION_SPEED);
        s_unusual_state[(int)Type.BONDAGE] = (int)(Unusual_State.MOVE | Unusual_State.MOVE_OTHER | Unusual_State.MOVE_COMMAND | Unusual_State.MISS);
        s_unusual_state[(int)Type.SILENCE] = (int)(Unusual_State.SKILL);
        s_unusual_state[(int)Type.BLIND] = (int)(Unusual_State.ATTACK);
        s_unusual_state[(int)Type.STONE] = (int)(Unusual_State.MOVE | Unusual_State.MOVE_OTHER | Unusual_State.MOVE_COMMAND | Unusual_State.ROTATION | Unusual_State.ATTACK | Unusual_State.SKILL | Unusual_State.HURT | Unusual_State.KNOCK_BACK | Unusual_State.KNOCK_DOWN | Unusual_State.RISE | Unusual_State.MOTION_SPEED);
        s_unusual_state[(int)Type.PANIC] = (int)(Unusual_State.MOVE_COMMAND | Unusual_State.ATTACK | Unusual_State.SKILL);
        s_unusual_state[(int)Type.SAFETY_ZONE] = (int)(Unusual_State.ATTACK | Unusual_State.SKILL | Unusual_State.HURT | Unusual_State.KNOCK_BACK | Unusual_State.KNOCK_DOWN | Unusual_State.RISE | Unusual_State.DAMAGE);
        s_unusual_state[(int)Type.INVINCIBLE] = (int)(Unusual_State.HURT | Unusual_State.KNOCK_BACK | Unusual_State.KNOCK_DOWN | Unusual_State.RISE | Unusual_State.DAMAGE);
        s_unusual_state[(int)Type.REACTION_TO_HURT] = (int)(Unusual_State.KNOCK_BACK_TO_HURT | Unusual_State.KNOCK_DOWN_TO_HURT | Unusual_State.RISE_TO_HURT);
        s_unusual_state[(int)Type.REACTION_IGNORE] = (int)(Unusual_State.HURT | Unusual_State.KNOCK_BACK | Unusual_State.KNOCK_DOWN | Unusual_State.RISE);

        s_unusual_state[(int)Type.INSTANT_INVINCIBLE] = (int)(Unusual_State.HURT | Unusual_State.KNOCK_BACK | Unusual_State.KNOCK_DOWN | Unusual_State.RISE | Unusual_State.DAMAGE);
        s_unusual_state[(int)Type.INSTANT_SUPER_ARMOR] = (int)(Unusual_State.HURT | Unusual_State.KNOCK_BACK | Unusual_State.KNOCK_DOWN | Unusual_State.RISE);
        s_unusual_state[(int)Type.INSTANT_HYPER_ARMOR] = (int)(Unusual_State.HURT);


    }

    /// <summary>
    /// Returns the mask for a type, or 0 when unmapped. For example STUN gives
    /// 0x0001|0x0004|0x0010|0x0020|0x4000 = 0x4035, while ABILITY_ADD_HP gives 0.
    /// </summary>
    public static int UnusualState(int type)
    {
        if (s_unusual_state.ContainsKey(type))
            return s_unusual_state[type];
        return 0;
    }

    //지속 시킬수 있음
    [System.NonSerialized]
    private Ability ability = null;

    //oa : Old Aura 기존에 있는거
    public Dictionary<Type, List<Aura>> dictionary_aura = new Dictionary<Type, List<Aura>>();
    //새로 주입시키는 aura_list
    Dictionary<Type, List<Aura>> dictionary_list_aura = new Dictionary<Type, List<Aura>>();
    /// <summary>
    /// Owner whose On_Destroy event this list subscribes to; it is passed to every Aura.Apply and
    /// UnApply call. dictionary_aura holds only applied auras and is always a subset of
    /// dictionary_list_aura, because ApplyAura is reached only after Add has listed the aura.
    /// </summary>
    private Character character = null;
    /// <summary>
    /// Scratch list Update fills with expired auras so they are removed after iteration instead of
    /// while the dictionary lists are being walked.
    /// </summary>
    private List<Aura> remove_list = new List<Aura>();
    /// <summary>
    /// Scratch snapshot of dictionary_aura keys for the bulk RemoveAll overloads; it is cleared
    /// after each use.
    /// </summary>
    private List<Type> remove_type_list = new List<Type>();
    /// <summary>
    /// Types whose applied auras Update re-applies periodically. A type is dropped once its listed
    /// auras run out.
    /// </summary>
    private List<Type> next_apply_update_list = new List<Type>();
    public AuraAddHandler On_Add;
    public AuraRemoveHandler On_Remove;
    public AuraApplyHandler On_Apply;

    /// <summary>
    /// Union of UnusualState bits of all applied auras. ApplyAura only ORs bits in, and Remove
    /// rebuilds it from scratch.
    /// </summary>
    public int unusual_state = 0;
    /// <summary>
    /// Construction never clears auras; only a later Init with remove_all_aura true does.
    /// </summary>
    public Aura_List(Character _character, Ability _ability)
    {
        Init(_character, _ability, false);
    }
    /// <summary>
    /// Can re-target an existing list to another character.
    /// </summary>
    public void Init(Character _character, Ability _ability, bool remove_all_aura)
    {
        // Unsubscribing from the previous character before overwriting the field keeps an old
        // character from calling On_Destroy on this list.
        DelDelegate();
        character = _character;
        ability = _ability;
        AddDelegate();
        // Unapplies and pools every aura before zeroing the flag mask, so UnApply still sees the
        // old state.
        if (remove_all_aura)
        {
            RemoveAll(true);
            InitUnusualState();
        }
    }
    /// <summary>
    /// Subscription is skipped when there is no character, as is the matching unsubscription in
    /// DelDelegate.
    /// </summary>
    void AddDelegate()
    {
        if (character)
        {
            character.On_Destroy += On_Destroy;
        }
    }
    void DelDelegate()
    {
        if (character)
            character.On_Destroy -= On_Destroy;
    }
    /// <summary>
    /// On owner destruction auras are pooled without UnApply (RemoveAll(false)), since the
    /// character is going away.
    /// </summary>
    void On_Destroy(Character character)
    {
        DelDelegate();
        RemoveAll(false);
    }

    /// <summary>
    /// The three builder overloads take a pooled Aura, fill it from a table row, an id or a bare
    /// type, and pass it to Add(Aura).
    /// </summary>
    public void Add(Character _caster, _TABLE_AURA _tb_aura, float _value, float _time, int _skill_index, int _skill_sequence_index)
    {
        Aura aura = SingletonBase<ObjectPoolsMng>.Inst.aura.GetObject();
        aura.Set(_caster, _tb_aura, _value, _time, _skill_index, _skill_sequence_index);
        Add(aura);
    }
    public void Add(Character _caster, uint dwID, float _value, float _time, int _skill_index, int _skill_sequence_index)
    {
        Aura aura = SingletonBase<ObjectPoolsMng>.Inst.aura.GetObject();
        aura.Set(_caster, dwID, _value, _time, _skill_index, _skill_sequence_index);
        Add(aura);
    }
    public void Add(Character _caster, Type _type, float _value, float _time, int _skill_index, int _skill_sequence_index)
    {
        Aura aura = SingletonBase<ObjectPoolsMng>.Inst.aura.GetObject();
        aura.Set(_caster, _type, _value, _time, _skill_index, _skill_sequence_index);
        Add(aura);
    }
    /// <summary>
    /// Registers an aura and applies it right away or as a top-value candidate; fires On_Add except
    /// when the aura is rejected early.
    /// </summary>
    public void Add(Aura aura)
    {
        if (aura == null) return;
        // A NONE aura is handed straight back to the pool and never listed.
        if(aura.type == Type.NONE)
        {
            SingletonBase<ObjectPoolsMng>.Inst.aura.PutObject(aura);
            return;
        }
        // For the multi-apply damage/recovery types, an applied aura with the same caster, value,
        // time and skill sequence index makes this call return before listing the new one.
        if (IsOnlyOne(aura.type) == false && IsInAura(aura.caster, aura.type, aura.value, aura.time, aura.skill_sequence_index))
            return;

        Aura_List.Type type = aura.type;

        aura.Start();

        //새로운 aura
        if (dictionary_list_aura.ContainsKey(type) == false)
            dictionary_list_aura[type] = new List<Aura>();

        // Guards against the same pooled instance being listed twice.
        if (dictionary_list_aura[type].Contains(aura))
            return;

        //기존에 걸려있는 아우라들

        /////////
        ///////// 뉴비치명상 등에서 무제한인 버프가 여러번 걸리는 버그있었음. 일단 체크해서 경고찍어놓음
        if (aura.time == 0 && IsOnlyOne(type))
        {
            // Only logs when another unlimited (time 0) aura of a single-apply type from the same
            // caster is already listed; the new one is still added.
            for (int i = 0; i < dictionary_list_aura[type].Count; ++i)
            {
                Aura old_aura = dictionary_list_aura[type][i];
                if (old_aura.time == 0 && old_aura.caster == aura.caster)
                {
                    Debug.LogError("무제한 오라가 여러번 걸리네\n" + aura.ToString());
                }
            }
        }
        //////////
        /////////

        dictionary_list_aura[type].Add(aura);

        //도트는 여러개 걸리는것을 가장 높은수치로 하나만 적용 해야함
        if (IsOnlyOne(type))
        {
            // Single-apply types may not change what is applied: the new aura only takes effect if
            // it beats the current one.
            ApplyByTopValue(type);
        }
        //적용하자
        else
        {
            // Damage/recovery types stack, so every instance is applied with UI shown.
            ApplyAura(aura, true);
        }

        if (On_Add != null)
            On_Add(aura.caster, character, aura);
    }

    /// <summary>
    /// False only for BLEEDING..POISON_CONST (201..252) and
    /// HP_RECOVERY..HP_RECOVERY_PER_SECOND_BREAK_TIME (401..403); every other type, including
    /// ability and instant types, is single-apply.
    /// </summary>
    public static bool IsOnlyOne(Type type)
    {
        //도트
        if ((Type.BLEEDING <= type && type <= Type.POISON_CONST) ||
            (Type.HP_RECOVERY <= type && type <= Type.HP_RECOVERY_PER_SECOND_BREAK_TIME))
            return false;
        return true;
    }

    /// <summary>
    /// Keeps exactly one applied aura for a single-apply type: the highest-valued listed one. A tie
    /// never replaces the current aura.
    /// </summary>
    void ApplyByTopValue(Type type, bool ui_show = true)
    {
        Aura aura = FindAuraByTopValue(type);
        if (aura == null) return;

        if (IsInAura(type))
        {
            Aura old_aura = dictionary_aura[type][0];
            if (old_aura == aura) return;
            // Example: applied value 5, new listed value 8 — the 5 is unapplied and dropped from
            // dictionary_aura but stays listed, and the 8 is applied with UI hidden. A new 3
            // changes nothing; it waits in the list as a candidate for when the 5 is removed.
            if (aura.GetValue() > old_aura.GetValue())
            {
                ui_show = false;
                old_aura.UnApply(this, character, ability, ui_show);
                dictionary_aura[type].Remove(old_aura);
            }
            else
                return;
        }

        ApplyAura(aura, ui_show);
    }

    /// <summary>
    /// Sets the type's flag bits, records the aura as applied and calls Aura.Apply, in that order.
    /// </summary>
    void ApplyAura(Aura aura, bool ui_show)
    {
        Type type = aura.type;

        unusual_state |= UnusualState((int)type);

        if (dictionary_aura.ContainsKey(type) == false)
            dictionary_aura[type] = new List<Aura>();
        dictionary_aura[type].Add(aura);

        float apply_value = aura.Apply(this, character, ability, ui_show);
    }

    //효과의 레벨에 의존하는 것 같으나.. 똑같은 버프가 다른장비에서 적용된다면(예:법규) 둘중 어느것이 적용되는지 값이 불안정할수 있음
    private Aura FindAuraByTopValue(Type type)
    {
        // Scans listed auras, not just applied ones. Returns null when the type has none.
        if (dictionary_list_aura.ContainsKey(type) == false || dictionary_list_aura[type].Count <= 0) return null;

        Aura aura = null;
        float top = float.MinValue;
        int count = dictionary_list_aura[type].Count;
        for (int i = 0; i < count; ++i)
        {
            Aura other = dictionary_list_aura[type][i];
            // Strict comparison keeps the earliest listed aura on equal values: for values 5, 8, 8
            // the first 8 is returned.
            if (top < other.GetValue())
            {
                aura = other;
                top = other.GetValue();
            }
        }

        return aura;
    }

    /// <summary>
    /// Removes at most one aura of the type, and does nothing unless some aura of the type is
    /// applied.
    /// </summary>
    public void Remove(Type type, System.Func<Aura, bool> condition)
    {
        if (IsInAura(type) == false) return;

        Aura aura = GetAura(type);
        if (aura != null)
        {
            // The currently applied aura is tested first, so a match there is preferred over
            // listed ones.
            if (condition == null || condition(aura))
            {
                Remove(aura);
                return;
            }
        }
        //멈추지 말고 넘어가자
        int count = dictionary_list_aura[type].Count;
        // Falls back to the first matching listed aura. The loop breaks right after Remove, so the
        // shrinking list never indexes past its end.
        for (int i = 0; i < count; ++i)
        {
            aura = dictionary_list_aura[type][i];
            if (aura != null)
            {
                if (condition == null || condition(aura))
                {
                    Remove(aura);
                    break;
                }
            }
        }
    }
    public void Remove(Type type)
    {
        Remove(type, null);
    }
    public void Remove(Character caster, Type type)
    {
        Remove(type, (aura) =>
          {
              return aura.caster == caster;
          });
    }
    /// <summary>
    /// Matching uses exact float equality, so value and time must be the same numbers the aura was
    /// added with.
    /// </summary>
    public void Remove(Character caster, Type type, float value, float time, int skill_index, int skill_sequence_index)
    {
        Remove(type, (aura) =>
        {
            return aura.caster == caster && aura.value == value && aura.time == time && aura.skill_index == skill_index && aura.skill_sequence_index == skill_sequence_index;
        });
    }
    public void Remove(Type type, float value, float time)
    {
        Remove(type, (aura) =>
        {
            return aura.value == value && aura.time == time;
        });
    }
    //특정 aura를 제거 하면 dictionary_aura에 있는 UnAply가 발생하여 Remove는 문제가 될수 있음
    void Remove(List<Aura> list)
    {
        // Each slot is set to null before its aura is removed and pooled, and the list is cleared
        // at the end, so the caller's list holds no pooled auras afterwards.
        if (list.Count > 0)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                Aura aura = list[i];
                if (aura != null)
                {
                    list[i] = null;
                    Remove(aura);
                }
            }
            list.Clear();
        }
    }

    /// <summary>
    /// Full removal path used by every other remover: unapply if applied, unlist, rebuild flags,
    /// promote a replacement, notify, pool.
    /// </summary>
    public void Remove(Aura aura)
    {
        Type type = aura.type;
        if (IsInAura(aura))
        {
            dictionary_aura[type].Remove(aura);
            // UI is shown only when no other aura of this type is listed; example: two STUN auras
            // listed, removing the applied one passes false and the other is then applied silently
            // below.
            bool ui_show = dictionary_list_aura.ContainsKey(type) == false || dictionary_list_aura[type].Count <= 1 ? true : false;
            aura.UnApply(this, character, ability, ui_show);
        }

        if (dictionary_list_aura.ContainsKey(type))
            dictionary_list_aura[type].Remove(aura);

        // Once nothing of this type is listed, periodic updates for it stop.
        if (dictionary_list_aura.ContainsKey(type) == false || dictionary_list_aura[type].Count == 0)
            next_apply_update_list.Remove(type);

        // Flags are rebuilt from all remaining applied auras because several types can set the
        // same bit. One non-null aura per type is enough, since the bits depend only on the type.
        unusual_state = 0;

        foreach (var pair in dictionary_aura)
        {
            List<Aura> list = pair.Value;
            for (int i = 0; i < list.Count; ++i)
            {
                Aura aura2 = list[i];
                if (aura2 != null)
                {
                    unusual_state |= UnusualState((int)aura2.type);
                    break;
                }
            }
        }

        // Applies the next highest listed aura of a single-apply type, if any; UI stays hidden.
        if (IsOnlyOne(type))
        {
            ApplyByTopValue(type, false);
        }

        if (On_Remove != null)
            On_Remove(aura.caster, character, aura);

        // The pool is only touched if its singleton is present.
        if (SingletonBase<ObjectPoolsMng>.Get)
            SingletonBase<ObjectPoolsMng>.Get.aura.PutObject(ref aura);
    }

    /// <summary>
    /// With unApply true every applied type is fully removed through the normal path first. Then
    /// whatever is still listed is pooled and all containers are emptied.
    /// </summary>
    public void RemoveAll(bool unApply)
    {
        if (dictionary_aura == null) return;

        if (unApply)
        {
            // Keys are copied first so the per-type removals run over a fixed list rather than the
            // live dictionary.
            remove_type_list.AddRange(dictionary_aura.Keys);
            for (int i = 0; i < remove_type_list.Count; ++i)
            {
                RemoveAll(remove_type_list[i]);
            }
            remove_type_list.Clear();
        }

        // Pools listed auras directly without UnApply or On_Remove; with unApply false this is the
        // only cleanup.
        if (SingletonBase<ObjectPoolsMng>.Get)
        {
            foreach (var item in dictionary_list_aura)
            {
                Type type = item.Key;
                int count = dictionary_list_aura[type].Count;
                for (int i = 0; i < count; ++i)
                {
                    Aura aura = dictionary_list_aura[type][i];
                    SingletonBase<ObjectPoolsMng>.Get.aura.PutObject(ref aura);
                }
            }
        }

        dictionary_aura.Clear();
        dictionary_list_aura.Clear();
        remove_list.Clear();

        next_apply_update_list.Clear();
    }
    /// <summary>
    /// Removes every matching aura of a type, leaving the currently applied one for last.
    /// </summary>
    public void RemoveAll(Type type, System.Func<Aura, bool> condition)
    {
        if (IsInAura(type) == false) return;

        Aura best_value = null;
        Aura aura = GetAura(type);

        int count = dictionary_list_aura[type].Count;
        for (int i = count - 1; i >= 0; --i)//역순으로 해주면 중간에 remove되어도 index가 문제되지않음
        {
            best_value = dictionary_list_aura[type][i];
            if (best_value != null && best_value != aura)
            {
                if (condition == null || condition(best_value))
                    Remove(best_value);
            }
        }

        // Removing the applied aura last means each earlier removal finds it still on top, so
        // ApplyByTopValue does not apply and then unapply each lower candidate in turn.
        if (aura != null)
        {
            if (condition == null || condition(aura))
                Remove(aura);
        }
    }
    public void RemoveAll(Type type)
    {
        RemoveAll(type, null);
    }
    public void RemoveAll(Type type, float value, float time)
    {
        RemoveAll(type, (aura) =>
        {
            return aura.value == value && aura.time == time;
        });
    }
    /// <summary>
    /// Removes, across all applied types, auras whose table row has the given state and a positive
    /// time; unlimited (time 0) auras and auras without a table row are kept.
    /// </summary>
    public void RemoveAll(_TABLE_AURA.STATE state)
    {
        if (dictionary_aura == null) return;

        uint dwState = (uint)state;
        remove_type_list.AddRange(dictionary_aura.Keys);
        for (int i = 0; i < remove_type_list.Count; ++i)
        {
            RemoveAll(remove_type_list[i], (aura) =>
            {
                return aura.tb_aura != null && aura.tb_aura.dwState == dwState && aura.time > 0f;
            });
        }
        remove_type_list.Clear();
    }


    /// <summary>
    /// Calls InitNextApply on every applied aura of each type registered for periodic updates.
    /// </summary>
    public void InitNextApplyTime()
    {
        for (int j = 0; j < next_apply_update_list.Count; ++j)
        {
            Aura_List.Type type = next_apply_update_list[j];
            if (IsInAura(type) == false) continue;
            List<Aura> list_aura = dictionary_aura[type];
            for (int i = 0; i < list_aura.Count; ++i)
            {
                Aura aura = list_aura[i];
                if (aura != null)
                    aura.InitNextApply();
            }
        }
    }
    /// <summary>
    /// Registers a type for periodic re-apply in Update; repeated calls keep a single entry.
    /// </summary>
    public void SetNextApplyTime(Aura_List.Type type)
    {
        if (next_apply_update_list.Contains(type) == false) next_apply_update_list.Add(type);
    }

    /// <summary>
    /// Checks applied auras only; a lower-valued aura that is listed but not applied does not
    /// count.
    /// </summary>
    public bool IsInAura(Type type)
    {
        return dictionary_aura.ContainsKey(type) && dictionary_aura[type].Count > 0;
    }
    /// <summary>
    /// 포문 쓰기 성능이슈+ 메모리할당으로인해 안전하다는 보장을 받기전까지 사용을 주의해주세요. 포문x
    /// </summary>
    public bool IsInAura(Type type, System.Func<Aura, bool> condition)
    {
        if (IsInAura(type))
        {
            List<Aura> list = dictionary_aura[type];
            for (int i = 0; i < list.Count; ++i)
            {
                Aura aura = list[i];
                if (aura != null)
                {
                    if (condition == null || condition(aura))
                        return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Both overloads match on exact float equality against applied auras only.
    /// </summary>
    public bool IsInAura(Type type, float value, float time)
    {
        return IsInAura(type, (aura) =>
        {
            return aura.value == value && aura.time == time;
        });
    }
    public bool IsInAura(Character caster, Type type, float value, float time, int skill_sequence_index)
    {
        return IsInAura(type, (aura) =>
        {
            return aura.caster == caster && aura.value == value && aura.time == time && aura.skill_sequence_index == skill_sequence_index;
        });
    }
    /// <summary>
    /// False for an aura that is listed but not currently applied.
    /// </summary>
    public bool IsInAura(Aura other_aura)
    {
        return IsInAura(other_aura.type) && dictionary_aura[other_aura.type].Contains(other_aura);
    }

    /// <summary>
    /// Returns true if any applied aura's table row has the given state; unlike RemoveAll(state),
    /// time is not checked.
    /// </summary>
    public bool IsInAuraState(_TABLE_AURA.STATE state)
    {
        uint dwState = (uint)state;
        foreach (var item in dictionary_aura)
        {
            List<Aura> list = item.Value;
            for (int i = 0; i < list.Count; ++i)
            {
                Aura aura = list[i];
                if (aura.tb_aura != null && aura.tb_aura.dwState == dwState)
                {
                    return true;
                }
            }

        }
        return false;
    }

    public void InitUnusualState()
    {
        unusual_state = 0;
    }

    public bool GetUnusualState(Unusual_State state)
    {
        return GetUnusualState((int)state);
    }
    public bool GetUnusualState(int state)
    {
        // True if any bit of the mask is set, not all of them.
        return (unusual_state & state) > 0;
    }

    /// <summary>
    /// Returns the first applied aura; for single-apply types that is the one aura in effect.
    /// </summary>
    public Aura GetAura(Type type)
    {
        if (IsInAura(type) == false) return null;
        return dictionary_aura[type][0];
    }
    public float GetAuraValue(Type type)
    {
        if (IsInAura(type) == false) return 0f;
        return GetAura(type).GetValue();
    }
    public float GetAuraTime(Type type)
    {
        if (IsInAura(type) == false) return 0f;
        return GetAura(type).GetTime();
    }

    /// <summary>
    /// Intended to run each tick: first catches up periodic effects, then expires timed auras.
    /// </summary>
    public void Update()
    {
        for (int j = 0; j < next_apply_update_list.Count; ++j)
        {
            Aura_List.Type type = next_apply_update_list[j];
            if (IsInAura(type) == false) continue;
            List<Aura> list_aura = dictionary_aura[type];
            for (int i = 0; i < list_aura.Count; ++i)
            {
                Aura aura = list_aura[i];
                if (aura != null)
                {
                    // Repeats ApplyCancel then Apply while the aura reports update_possible, so
                    // several overdue ticks can be processed in one call. The loop ends only when
                    // one of those calls clears the flag.
                    while (aura.update_possible)
                    {
                        aura.ApplyCancel();
                        float apply_value = aura.Apply(this, character, ability, true);
                    }
                }
            }
        }

        // Auras with time 0 never expire here; others expire once time_end is before Unity's
        // Time.fixedTime.
        foreach (var pair in dictionary_aura)
        {
            List<Aura> list = pair.Value;
            for (int i = 0; i < list.Count; ++i)
            {
                Aura aura = list[i];
                if (aura.time > 0f && aura.time_end < Time.fixedTime)
                {
                    if (remove_list.Contains(aura) == false)
                        remove_list.Add(aura);
                }
            }
        }
        // Expired auras are removed only after the scan, because removal edits these lists and may
        // apply a replacement.
        Remove(remove_list);
    }

    /// <summary>
    /// Picks one rim effect by priority: invincibility from either INVINCIBLE or
    /// INSTANT_INVINCIBLE, then super armor, otherwise clear.
    /// </summary>
    public void ApplyRimUnusableState()
    {
        bool invincibel = IsInAura(Type.INVINCIBLE) || IsInAura(Type.INSTANT_INVINCIBLE);
        bool super_armor = IsInAura(Type.INSTANT_SUPER_ARMOR);
        bool hyper_armor = IsInAura(Type.INSTANT_HYPER_ARMOR);

        if(invincibel == true)
        {
            //무적
            character.ApplyRimUnusableState(RimEffectInfo.invincible, true);
        }
        else if (super_armor == true)
        {
            //슈퍼아머
            character.ApplyRimUnusableState(RimEffectInfo.super_armor, true);
        }
        else
        {
            //그외
            character.ApplyRimUnusableState(RimEffectInfo.clear, false);
        }

    }
}
