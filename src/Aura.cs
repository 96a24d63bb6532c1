/*
 * Models one status effect on a character: a table row, an effect type, a value and a duration,
 * plus the state it needs to schedule periodic ticks and to hold its visual effect. Create takes
 * an instance from the object pool, and the Set overloads fill it, resolving a table row and
 * deriving the type from that row; Start then fixes the time window. Apply switches on the type to
 * change the target's Ability sums, immunities, HP or status, starts the table's FX pack and shows
 * a floating number or name, and UnApply undoes the reversible parts. The private apply flag pairs
 * the two calls, so each Apply is undone at most once. The periodic types reschedule themselves
 * through CalcNextApply, and update_possible reports when the next tick is due.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Aura
{
    /// <summary>
    /// Empty constructor. Every field keeps its language default until Set or Init runs, so
    /// time_next_apply starts at 0, the "not scheduled" marker.
    /// </summary>
    public Aura() { }

    /// <summary>
    /// Weak handle to the character that cast this aura, so an aura left in the pool does not keep
    /// that character alive. Use the caster property rather than reading this directly.
    /// </summary>
    public                  System.WeakReference    caster_ref;

    /// <summary>
    /// Returns null in three cases: no reference was ever set, the target has been collected, or
    /// the target is not a Character. Code that reads caster, such as ToString and the DamageApply
    /// calls, must allow for null.
    /// </summary>
    public Character        caster { get { return (caster_ref != null) ? (caster_ref.Target as Character) :  null; }
                                     // Each assignment wraps the value in a new WeakReference,
                                     // including null. Assigning null makes the getter return null
                                     // through the Target check, not through the caster_ref null
                                     // check.
                                     set { caster_ref = new System.WeakReference(value); }
    }

    /// <summary>
    /// Table row this aura was built from. It supplies the type in the table-based Set, and the FX
    /// index, FX slot, FX scale and display name. It can be null, and every use below checks for
    /// that.
    /// </summary>
    public                  _TABLE_AURA             tb_aura;

    /// <summary>
    /// Selects the branch taken in Apply, UnApply, ApplyAbility and ApplyImmune. Those branches
    /// depend on the enum's numeric layout through fixed offsets.
    /// </summary>
    public Aura_List.Type   type;
    /// <summary>
    /// Raw magnitude taken from the table or caller. Depending on the type it is added to an
    /// ability slot as is, scaled through Util.BasisPoint, or used as a flat damage amount.
    /// </summary>
    public float            value;
    /// <summary>
    /// Duration in seconds. Start adds it to time_start to get time_end. A value of 0 makes
    /// update_possible ignore time_end, so periodic ticks are not limited by it.
    /// </summary>
    public float            time;

    /// <summary>
    /// Set by Start to Time.fixedTime. It is only read here to derive time_end.
    /// </summary>
    public float	time_start;
    /// <summary>
    /// time_start + time, set by Start. update_possible requires the next tick to fall strictly
    /// before this value unless time is 0.
    /// </summary>
    public float	time_end;
    /// <summary>
    /// Fixed time of the next periodic tick. 0 means no tick is scheduled. CalcNextApply sets it
    /// and InitNextApply pulls it forward.
    /// </summary>
    public float	time_next_apply;

    /// <summary>
    /// Stored by Set and printed by ToString. Nothing else in this class reads these two indices.
    /// </summary>
    public int		skill_index;
    public int		skill_sequence_index;

    /// <summary>
    /// True between a successful Apply and the matching UnApply. It blocks a second Apply from
    /// stacking the effect and stops UnApply from reversing an effect that was never applied.
    /// OnFire also reads it to decide whether to keep an FX pack.
    /// </summary>
    private bool    apply;

    /// <summary>
    /// Reports whether a periodic tick is due. It is true only once a tick has been scheduled, its
    /// time has been reached, and, for a timed aura, the tick still falls inside the window.
    /// </summary>
    public bool     update_possible {
                                        get {
                                            // 0 is the unscheduled marker. Time.fixedTime is never
                                            // negative and CalcNextApply adds at least one second,
                                            // so a real schedule is never 0.
                                            if (time_next_apply == 0.0f)    return false;

                                            bool valid_time = time_next_apply <= Time.fixedTime;

                                            // Worked example: time 5, started at 10.0, so time_end
                                            // is 15.0. If ticks are scheduled at 11, 12, 13 and
                                            // 14, this returns true at each of them. Once
                                            // time_next_apply reaches 15, 15 < 15 fails and it
                                            // stays false. With time 0 only the due-time test
                                            // applies.
                                            return (valid_time && (time == 0 || time_next_apply < time_end));
                                        }
                    }

    /// <summary>
    /// FX pack currently held for this aura. OnFire stores it, and FxCollection returns it and
    /// clears this field. While it is non-null, Apply does not request another pack.
    /// </summary>
    private csFxPack fx_pack;

    /// <summary>
    /// Builds a multi-line debug string. The caster line and the table line appear only when those
    /// are present, and the final line with indices, type, value and time is always added.
    /// </summary>
    public string ToString()
    {
        string buf = string.Empty;

        // Reading caster through the weak reference can give null after the caster is collected,
        // so the caster's name and info are read only inside this check.
        if( caster != null )
        {
            buf += string.Format( "Caster : {0} is_player : {1} sequence_id : {2}\n", caster.name, caster.info.is_player, caster.info.sequence_id );
        }

        if ( tb_aura != null )
        {
            buf += string.Format( "ID : {0} Name : {1} Comment : {2}\n", tb_aura.dwID, tb_aura.szName, tb_aura.szComment );
        }

        // The label text "skill_sequence_inde" is printed exactly as written here.
        buf += string.Format( "skill_index : {0} skill_sequence_inde : {1} Type : {2} Value : {3} Time : {4}", skill_index, skill_sequence_index, type, value, time );

        return buf;
    }
    
    /// <summary>
    /// Returns every field to its default, including the scheduling times, the apply flag and the
    /// FX pack. The Set overloads do not touch those fields, so a reused instance keeps stale
    /// timing and flag state unless this runs first.
    /// </summary>
    public void Init()
    {
        // Clearing caster_ref itself, rather than assigning caster = null, leaves no WeakReference
        // object behind. The getter then returns null through its first check.
        caster_ref              = null;
        tb_aura                 = null;
        type                    = Aura_List.Type.NONE;
        value                   = 0.0f;
        time                    = 0.0f;
        time_start              = 0.0f;
        time_end                = 0.0f;
        time_next_apply         = 0.0f;
        skill_index             = 0;
        skill_sequence_index    = 0;

        // Clearing the flag without calling UnApply drops the pairing. An effect applied before
        // Init will not be reversed through this instance afterwards.
        apply                   = false;

        // The reference is dropped without FxCollection, so a pack still held at this point is not
        // returned by this method.
        fx_pack                 = null;
    }

    /// <summary>
    /// Builds an aura from an AuraInfo record. The table row is resolved by dwIndex first, then a
    /// pooled instance is filled with the record's value and time.
    /// </summary>
    public static Aura Create(Character _caster, AuraInfo aura_info, int _skill_index, int _skill_sequence_index)
    {
        _TABLE_AURA tb_aura = TableManager.Inst.m_TABLE_AURA.Find(aura_info.dwIndex);
        
        // When no table row matches, this returns null before touching the pool, so an unknown
        // index uses no pooled object. Callers must check the result.
        if (tb_aura == null) {  return null;    }

        // Takes an instance from the shared aura pool. This method does not call Init, so any
        // reset depends on the pool.
        Aura new_instance = SingletonBase<ObjectPoolsMng>.Inst.aura.GetObject();

        // Goes through the table-based Set, which stores tb_aura and derives type from the row's
        // dwType.
        new_instance.Set(_caster, tb_aura, aura_info.fValue, aura_info.fTime, _skill_index, _skill_sequence_index);
        
        return new_instance;
    }

    /// <summary>
    /// Same as the overload above, but the caller supplies the table row. There is no null check
    /// here: a null row becomes type 0 inside Set, and tb_aura stays null.
    /// </summary>
    public static Aura Create(Character _caster, _TABLE_AURA _tb_aura, float _value, float _time, int _skill_index, int _skill_sequence_index)
    {
        Aura new_instance = SingletonBase<ObjectPoolsMng>.Inst.aura.GetObject();

        new_instance.Set(_caster, _tb_aura, _value, _time, _skill_index, _skill_sequence_index);

        return new_instance;
    }

    /// <summary>
    /// First step of a chain: AuraInfo becomes an ID, the ID becomes a table row, the row becomes a
    /// type, and the last overload stores the fields.
    /// </summary>
    public void Set(Character _caster, AuraInfo aura_info, int _skill_index, int _skill_sequence_index)
    {
        Set(_caster, aura_info.dwIndex, aura_info.fValue, aura_info.fTime, _skill_index, _skill_sequence_index);
    }

    /// <summary>
    /// Looks the ID up in the aura table. An unknown ID passes null on, which yields type 0 and a
    /// null tb_aura.
    /// </summary>
    public void Set(Character _caster, uint dwID, float _value, float _time, int _skill_index, int _skill_sequence_index)
    {
        Set(  _caster
            , TableManager.Inst.m_TABLE_AURA.Find(dwID)
            , _value
            , _time
            , _skill_index
            , _skill_sequence_index
            );
    }

	/// <summary>
	/// Stores the table row before deriving the type, so the row is available to Apply's FX and UI
	/// steps even when dwType maps to an unhandled type.
	/// </summary>
	public void Set(Character _caster, _TABLE_AURA _tb_aura, float _value, float _time, int _skill_index, int _skill_sequence_index)
    {
        tb_aura = _tb_aura;

        // The row's dwType is cast straight to Aura_List.Type. A null row gives the enum value 0.
        Set(  _caster
            , (Aura_List.Type)((tb_aura != null) ? tb_aura.dwType : 0)
            , _value
            , _time
            , _skill_index
            , _skill_sequence_index
            );
    }

	/// <summary>
	/// Final overload. It writes caster, type, value, time and the skill indices. It does not touch
	/// tb_aura, so calling it directly keeps whatever row the instance held before. It also leaves
	/// timing, the apply flag and the FX pack unchanged.
	/// </summary>
	public void Set(Character _caster, Aura_List.Type _type, float _value, float _time, int _skill_index, int _skill_sequence_index)
    {
        // Goes through the caster setter, which wraps the character in a new WeakReference.
        caster                  = _caster;
        type                    = _type;
        value                   = _value;
        time                    = _time;

        skill_index             = _skill_index;
        skill_sequence_index    = _skill_sequence_index;
	}

    /// <summary>
    /// Plain accessors for time and value.
    /// </summary>
    public float GetTime()  { return time; }
    public float GetValue() { return value; }

    /// <summary>
    /// Opens the aura's time window at the current fixed time. Call it after Set and before relying
    /// on update_possible, because time_end stays at its old value until then.
    /// </summary>
    public void Start()
    {
        time_start  = Time.fixedTime;
        // Example: time 5 at fixedTime 10.0 gives time_end 15.0. Time 0 gives time_end equal to
        // time_start.
        time_end    = time_start + time;
    }

    /// <summary>
    /// Pulls an overdue tick forward to now. A schedule that fell behind then yields one tick
    /// instead of staying due across several checks. An unscheduled aura (0) and a future schedule
    /// are left alone.
    /// </summary>
    public void InitNextApply()
    {
        // Example: time_next_apply 12.0 and fixedTime 14.5 gives 14.5. CalcNextApply's next
        // increment then schedules 15.5.
        if (0.0f < time_next_apply && time_next_apply < Time.fixedTime) { time_next_apply = Time.fixedTime;  }
    }

    /// <summary>
    /// Schedules the next periodic tick. The first call counts from now; later calls step one
    /// second from the previous schedule, so the cadence stays on whole-second steps from the first
    /// tick.
    /// </summary>
    private void CalcNextApply()
    {
        // Example: the first tick at fixedTime 10.2 schedules 11.2, and later ticks step to 12.2,
        // 13.2 and so on, even if a tick is handled late. Without InitNextApply, a late tick can
        // leave the next schedule already due.
        if (time_next_apply == 0.0f) {  time_next_apply = Time.fixedTime + 1.0f; }
        else                         {  time_next_apply++;  }

    }

    /// <summary>
    /// Clears the applied flag without reversing anything. The next Apply then runs its whole
    /// switch again, and UnApply will do nothing until that Apply has run. For the ability types
    /// this means the value is added again on the next Apply.
    /// </summary>
    public void ApplyCancel()
    {
        apply = false;
    }

    /// <summary>
    /// Applies this aura's effect to character and ability, then starts its FX and shows a floating
    /// number or name. It returns the amount used, which is the raw value for most types and the
    /// computed HP amount for heal and damage-over-time types.
    /// </summary>
    public float Apply(Aura_List aura_list, Character character, Ability ability, bool ui_show)
    {
        // Returns 0 with no effect when there is no Ability or the aura is already applied. A
        // caller cannot tell this apart from a zero-valued effect.
        if ( ability == null || apply == true )  return 0.0f;

        // The flag is set before the switch runs. OnFire reads it later to decide whether a
        // deferred FX pack should be kept.
        apply = true;

        // damage starts as the raw value and is returned unchanged unless a branch below rewrites
        // it.
        float damage = this.value;

        // The case lists must match those in UnApply and ApplyAbility. A type handled here but
        // missing from UnApply is never reversed.
        switch (type)
        {
            #region 어빌리티 합연산
            // All six ability groups share one body. ApplyAbility chooses the slot and the add,
            // subtract or weight rule from the type, so adding a group needs a matching case block
            // there as well.
            case Aura_List.Type.ABILITY_ADD_START                   :
            case Aura_List.Type.ABILITY_ADD_ATTACK                  :
            case Aura_List.Type.ABILITY_ADD_DEFENCE                 :
            case Aura_List.Type.ABILITY_ADD_CRITICAL_HIT_RATE       :
            case Aura_List.Type.ABILITY_ADD_ATTACK_ACCELERATE_RATE  :
            case Aura_List.Type.ABILITY_ADD_CRITICAL_DAMAGE_RATE    :
            case Aura_List.Type.ABILITY_ADD_CRITICAL_DEFENCE        :
            case Aura_List.Type.ABILITY_ADD_ADD_DAMAGE              :
            case Aura_List.Type.ABILITY_ADD_DECREASE_DAMAGE         :
            case Aura_List.Type.ABILITY_ADD_PENETRATE               :
            case Aura_List.Type.ABILITY_ADD_HIT_RATE                :
            case Aura_List.Type.ABILITY_ADD_AVOID_RATE              :
            case Aura_List.Type.ABILITY_ADD_HP_RECOVERY             :
            case Aura_List.Type.ABILITY_ADD_HP_STEAL_RATE           :
            case Aura_List.Type.ABILITY_ADD_REFLECTRATE             :
            case Aura_List.Type.ABILITY_ADD_MOVE_ACCELERATE_RATE    :
            case Aura_List.Type.ABILITY_ADD_ATTACK_SPEED            :
            case Aura_List.Type.ABILITY_ADD_ATTACK_STIFFEN          :
            case Aura_List.Type.ABILITY_ADD_FIRE_DAMAGE             :
            case Aura_List.Type.ABILITY_ADD_WATER_DAMAGE            :
            case Aura_List.Type.ABILITY_ADD_WIND_DAMAGE             :
            case Aura_List.Type.ABILITY_ADD_GROUND_DAMAGE           :
            case Aura_List.Type.ABILITY_ADD_FIRE_DEFENCE            :
            case Aura_List.Type.ABILITY_ADD_WATER_DEFENCE           :
            case Aura_List.Type.ABILITY_ADD_WIND_DEFENCE            :
            case Aura_List.Type.ABILITY_ADD_GROUND_DEFENCE          :
            #endregion
            #region 어빌리티 곱연산
            case Aura_List.Type.ABILITY_MUL_START                   :
            case Aura_List.Type.ABILITY_MUL_ATTACK                  :
            case Aura_List.Type.ABILITY_MUL_DEFENCE                 :
            case Aura_List.Type.ABILITY_MUL_CRITICAL_HIT_RATE       :
            case Aura_List.Type.ABILITY_MUL_ATTACK_ACCELERATE_RATE  :
            case Aura_List.Type.ABILITY_MUL_CRITICAL_DAMAGE_RATE    :
            case Aura_List.Type.ABILITY_MUL_CRITICAL_DEFENCE        :
            case Aura_List.Type.ABILITY_MUL_ADD_DAMAGE              :
            case Aura_List.Type.ABILITY_MUL_DECREASE_DAMAGE         :
            case Aura_List.Type.ABILITY_MUL_PENETRATE               :
            case Aura_List.Type.ABILITY_MUL_HIT_RATE                :
            case Aura_List.Type.ABILITY_MUL_AVOID_RATE              :
            case Aura_List.Type.ABILITY_MUL_HP_RECOVERY             :
            case Aura_List.Type.ABILITY_MUL_HP_STEAL_RATE           :
            case Aura_List.Type.ABILITY_MUL_REFLECTRATE             :
            case Aura_List.Type.ABILITY_MUL_MOVE_ACCELERATE_RATE    :
            case Aura_List.Type.ABILITY_MUL_ATTACK_SPEED            :
            case Aura_List.Type.ABILITY_MUL_ATTACK_STIFFEN          :
            case Aura_List.Type.ABILITY_MUL_FIRE_DAMAGE             :
            case Aura_List.Type.ABILITY_MUL_WATER_DAMAGE            :
            case Aura_List.Type.ABILITY_MUL_WIND_DAMAGE             :
            case Aura_List.Type.ABILITY_MUL_GROUND_DAMAGE           :
            case Aura_List.Type.ABILITY_MUL_FIRE_DEFENCE            :
            case Aura_List.Type.ABILITY_MUL_WATER_DEFENCE           :
            case Aura_List.Type.ABILITY_MUL_WIND_DEFENCE            :
            case Aura_List.Type.ABILITY_MUL_GROUND_DEFENCE          :
            #endregion
            #region 어빌리티 빼기
            case Aura_List.Type.ABILITY_SUB_START                   :
            case Aura_List.Type.ABILITY_SUB_ATTACK                  :
            case Aura_List.Type.ABILITY_SUB_DEFENCE                 :
            case Aura_List.Type.ABILITY_SUB_CRITICAL_HIT_RATE       :
            case Aura_List.Type.ABILITY_SUB_ATTACK_ACCELERATE_RATE  :
            case Aura_List.Type.ABILITY_SUB_CRITICAL_DAMAGE_RATE    :
            case Aura_List.Type.ABILITY_SUB_CRITICAL_DEFENCE        :
            case Aura_List.Type.ABILITY_SUB_ADD_DAMAGE              :
            case Aura_List.Type.ABILITY_SUB_DECREASE_DAMAGE         :
            case Aura_List.Type.ABILITY_SUB_PENETRATE               :
            case Aura_List.Type.ABILITY_SUB_HIT_RATE                :
            case Aura_List.Type.ABILITY_SUB_AVOID_RATE              :
            case Aura_List.Type.ABILITY_SUB_HP_RECOVERY             :
            case Aura_List.Type.ABILITY_SUB_HP_STEAL_RATE           :
            case Aura_List.Type.ABILITY_SUB_REFLECTRATE             :
            case Aura_List.Type.ABILITY_SUB_MOVE_ACCELERATE_RATE    :
            case Aura_List.Type.ABILITY_SUB_ATTACK_SPEED            :
            case Aura_List.Type.ABILITY_SUB_ATTACK_STIFFEN          :
            case Aura_List.Type.ABILITY_SUB_FIRE_DAMAGE             :
            case Aura_List.Type.ABILITY_SUB_WATER_DAMAGE            :
            case Aura_List.Type.ABILITY_SUB_WIND_DAMAGE             :
            case Aura_List.Type.ABILITY_SUB_GROUND_DAMAGE           :
            case Aura_List.Type.ABILITY_SUB_FIRE_DEFENCE            :
            case Aura_List.Type.ABILITY_SUB_WATER_DEFENCE           :
            case Aura_List.Type.ABILITY_SUB_WIND_DEFENCE            :
            case Aura_List.Type.ABILITY_SUB_GROUND_DEFENCE          :
            #endregion
            #region 어빌리티 나누기
            case Aura_List.Type.ABILITY_DIV_START                   :
            case Aura_List.Type.ABILITY_DIV_ATTACK                  :
            case Aura_List.Type.ABILITY_DIV_DEFENCE                 :
            case Aura_List.Type.ABILITY_DIV_CRITICAL_HIT_RATE       :
            case Aura_List.Type.ABILITY_DIV_ATTACK_ACCELERATE_RATE  :
            case Aura_List.Type.ABILITY_DIV_CRITICAL_DAMAGE_RATE    :
            case Aura_List.Type.ABILITY_DIV_CRITICAL_DEFENCE        :
            case Aura_List.Type.ABILITY_DIV_ADD_DAMAGE              :
            case Aura_List.Type.ABILITY_DIV_DECREASE_DAMAGE         :
            case Aura_List.Type.ABILITY_DIV_PENETRATE               :
            case Aura_List.Type.ABILITY_DIV_HIT_RATE                :
            case Aura_List.Type.ABILITY_DIV_AVOID_RATE              :
            case Aura_List.Type.ABILITY_DIV_HP_RECOVERY             :
            case Aura_List.Type.ABILITY_DIV_HP_STEAL_RATE           :
            case Aura_List.Type.ABILITY_DIV_REFLECTRATE             :
            case Aura_List.Type.ABILITY_DIV_MOVE_ACCELERATE_RATE    :
            case Aura_List.Type.ABILITY_DIV_ATTACK_SPEED            :
            case Aura_List.Type.ABILITY_DIV_ATTACK_STIFFEN          :
            case Aura_List.Type.ABILITY_DIV_FIRE_DAMAGE             :
            case Aura_List.Type.ABILITY_DIV_WATER_DAMAGE            :
            case Aura_List.Type.ABILITY_DIV_WIND_DAMAGE             :
            case Aura_List.Type.ABILITY_DIV_GROUND_DAMAGE           :
            case Aura_List.Type.ABILITY_DIV_FIRE_DEFENCE            :
            case Aura_List.Type.ABILITY_DIV_WATER_DEFENCE           :
            case Aura_List.Type.ABILITY_DIV_WIND_DEFENCE            :
            case Aura_List.Type.ABILITY_DIV_GROUND_DEFENCE          :
            #endregion
            #region 스테이지 어빌리티 곱연산
            case Aura_List.Type.STAGE_ABILITY_MUL_START                     :
            case Aura_List.Type.STAGE_ABILITY_MUL_ATTACK                    :
            case Aura_List.Type.STAGE_ABILITY_MUL_DEFENCE                   :
            case Aura_List.Type.STAGE_ABILITY_MUL_CRITICAL_HIT_RATE         :
            case Aura_List.Type.STAGE_ABILITY_MUL_ATTACK_ACCELERATE_RATE    :
            case Aura_List.Type.STAGE_ABILITY_MUL_CRITICAL_DAMAGE_RATE      :
            case Aura_List.Type.STAGE_ABILITY_MUL_CRITICAL_DEFENCE          :
            case Aura_List.Type.STAGE_ABILITY_MUL_ADD_DAMAGE                :
            case Aura_List.Type.STAGE_ABILITY_MUL_DECREASE_DAMAGE           :
            case Aura_List.Type.STAGE_ABILITY_MUL_PENETRATE                 :
            case Aura_List.Type.STAGE_ABILITY_MUL_HIT_RATE                  :
            case Aura_List.Type.STAGE_ABILITY_MUL_AVOID_RATE                :
            case Aura_List.Type.STAGE_ABILITY_MUL_HP_RECOVERY               :
            case Aura_List.Type.STAGE_ABILITY_MUL_HP_STEAL_RATE             :
            case Aura_List.Type.STAGE_ABILITY_MUL_REFLECTRATE               :
            case Aura_List.Type.STAGE_ABILITY_MUL_MOVE_ACCELERATE_RATE      :
            case Aura_List.Type.STAGE_ABILITY_MUL_ATTACK_SPEED              :
            case Aura_List.Type.STAGE_ABILITY_MUL_ATTACK_STIFFEN            :
            case Aura_List.Type.STAGE_ABILITY_MUL_FIRE_DAMAGE               :
            case Aura_List.Type.STAGE_ABILITY_MUL_WATER_DAMAGE              :
            case Aura_List.Type.STAGE_ABILITY_MUL_WIND_DAMAGE               :
            case Aura_List.Type.STAGE_ABILITY_MUL_GROUND_DAMAGE             :
            case Aura_List.Type.STAGE_ABILITY_MUL_FIRE_DEFENCE              :
            case Aura_List.Type.STAGE_ABILITY_MUL_WATER_DEFENCE             :
            case Aura_List.Type.STAGE_ABILITY_MUL_WIND_DEFENCE              :
            case Aura_List.Type.STAGE_ABILITY_MUL_GROUND_DEFENCE            :
            #endregion
            #region 포메이션 어빌리티 합연산
            case Aura_List.Type.FORMATION_ABILITY_ADD_START                     :
            case Aura_List.Type.FORMATION_ABILITY_ADD_ATTACK                    :
            case Aura_List.Type.FORMATION_ABILITY_ADD_DEFENCE                   :
            case Aura_List.Type.FORMATION_ABILITY_ADD_CRITICAL_HIT_RATE         :
            case Aura_List.Type.FORMATION_ABILITY_ADD_ATTACK_ACCELERATE_RATE    :
            case Aura_List.Type.FORMATION_ABILITY_ADD_CRITICAL_DAMAGE_RATE      :
            case Aura_List.Type.FORMATION_ABILITY_ADD_CRITICAL_DEFENCE          :
            case Aura_List.Type.FORMATION_ABILITY_ADD_ADD_DAMAGE                :
            case Aura_List.Type.FORMATION_ABILITY_ADD_DECREASE_DAMAGE           :
            case Aura_List.Type.FORMATION_ABILITY_ADD_PENETRATE                 :
            case Aura_List.Type.FORMATION_ABILITY_ADD_HIT_RATE                  :
            case Aura_List.Type.FORMATION_ABILITY_ADD_AVOID_RATE                :
            case Aura_List.Type.FORMATION_ABILITY_ADD_HP_RECOVERY               :
            case Aura_List.Type.FORMATION_ABILITY_ADD_HP_STEAL_RATE             :
            case Aura_List.Type.FORMATION_ABILITY_ADD_REFLECTRATE               :
            case Aura_List.Type.FORMATION_ABILITY_ADD_MOVE_ACCELERATE_RATE      :
            case Aura_List.Type.FORMATION_ABILITY_ADD_ATTACK_SPEED              :
            case Aura_List.Type.FORMATION_ABILITY_ADD_ATTACK_STIFFEN            :
            case Aura_List.Type.FORMATION_ABILITY_ADD_FIRE_DAMAGE               :
            case Aura_List.Type.FORMATION_ABILITY_ADD_WATER_DAMAGE              :
            case Aura_List.Type.FORMATION_ABILITY_ADD_WIND_DAMAGE               :
            case Aura_List.Type.FORMATION_ABILITY_ADD_GROUND_DAMAGE             :
            case Aura_List.Type.FORMATION_ABILITY_ADD_FIRE_DEFENCE              :
            case Aura_List.Type.FORMATION_ABILITY_ADD_WATER_DEFENCE             :
            case Aura_List.Type.FORMATION_ABILITY_ADD_WIND_DEFENCE              :
            case Aura_List.Type.FORMATION_ABILITY_ADD_GROUND_DEFENCE            :
            #endregion
                {
                    // Adds this aura's value into the Ability's aura sums. UnApply passes the
                    // negated value through the same call.
                    ApplyAbility(ref ability.aura_ability_info, ref ability.aura_ability_weight_info, type, damage);
                    // Totals are recomputed before ChangeAbilityCall, the order every
                    // ability-changing branch in this file uses.
                    ability.CalcTotalAbility();
                    ability.ChangeAbilityCall();
                }
                break;
            // AUTO_SKILL changes nothing here. Only the FX and UI steps below run for it.
            case Aura_List.Type.AUTO_SKILL                          :
                break;
            // aura_list is checked for null here. UnApply runs the same call, so it happens both
            // when the effect starts and when it ends.
            case Aura_List.Type.INVINCIBLE                          :
                if (aura_list != null)   { aura_list.ApplyRimUnusableState(); }
                break;
            // Removes every aura of the given state from the list and recomputes totals so they
            // reflect the removal. UnApply has nothing to reverse for these two types.
            case Aura_List.Type.BAD_AURA_REMOVE                     :
                {
                    aura_list.RemoveAll(_TABLE_AURA.STATE.BAD);
                    ability.CalcTotalAbility();
                    ability.ChangeAbilityCall();
                }
                break;
            case Aura_List.Type.GOOD_AURA_REMOVE                    :
                {
                    aura_list.RemoveAll(_TABLE_AURA.STATE.GOOD);
                    ability.CalcTotalAbility();
                    ability.ChangeAbilityCall();
                }
                break;
            // These types change nothing here. Only the FX and UI steps below run for them.
            case Aura_List.Type.REACTION_TO_HURT                    :
            case Aura_List.Type.REACTION_TO_HURT_BREAK              :
            case Aura_List.Type.REACTION_IGNORE                     :
            case Aura_List.Type.REACTION_IGNORE_BREAK               :
            case Aura_List.Type.DAMAGE_TO_HP                        :
                break;
            // Paired with StunStop in UnApply.
            case Aura_List.Type.STUN            : character.Stun(); break;
            case Aura_List.Type.FREEZING        : 
                            {   // 돌과 얼어붙음은 동시에 적용 될 수 없다.
                                aura_list.RemoveAll(Aura_List.Type.STONE);
                                character.FreezingEffect(true);
                            }
                            break;
            case Aura_List.Type.SILENCE         :
            case Aura_List.Type.BLIND           :
                            break;
            // Enables the panic behaviour only when the AI_Panic component is present. UnApply
            // disables it through the same check.
            case Aura_List.Type.PANIC           : if (character.ai_controller.AI_Panic)  { character.ai_controller.AI_Panic.enabled = true; }
                            break;
            // BONDAGE, like SILENCE and BLIND above, changes nothing here.
            case Aura_List.Type.BONDAGE         : break;
            case Aura_List.Type.STONE           :
                            {   // 돌과 얼어붙음은 동시에 적용 될 수 없다.
                                aura_list.RemoveAll(Aura_List.Type.FREEZING);
                                character.StoneEffect(true);
                            }
                            break;

            // Raises the resistance to the matching effect type through ApplyImmune. UnApply
            // passes the negated value through the same call, so a matched Apply and UnApply leave
            // the total as it was.
            case Aura_List.Type.IMMUNE_STUN     :
            case Aura_List.Type.IMMUNE_FREEZING :
            case Aura_List.Type.IMMUNE_SILENCE  :
            case Aura_List.Type.IMMUNE_BLIND    :
            case Aura_List.Type.IMMUNE_PANIC    :
            case Aura_List.Type.IMMUNE_BONDAGE  :
            case Aura_List.Type.IMMUNE_STONE    :
                {   ApplyImmune(ability, type, value);  ability.ChangeImmuneCall(); }
                break;

            // Heals a share of maximum HP. The amount is passed negated to DamageApply, and the
            // int cast truncates toward zero. Example: hp_max 2000 with Util.BasisPoint(value)
            // giving 0.05 yields 100, sent as -100.
            case Aura_List.Type.HP_RECOVERY             :
                                            damage = character.info.ability.hp_max * Util.BasisPoint(damage);
                                            character.DamageApply(caster, (int)-damage);
                                            break;
            // Same heal as above, then the list's schedule for this type and this aura's own next
            // tick are both advanced.
            case Aura_List.Type.HP_RECOVERY_PER_SECOND  :
                                            damage = character.info.ability.hp_max * Util.BasisPoint(damage);
                                            character.DamageApply(caster, (int)-damage);
                                            // The list is updated before CalcNextApply changes
                                            // time_next_apply.
                                            aura_list.SetNextApplyTime(type);
                                            CalcNextApply();
                                            break;
            // Instead of healing, this adds the computed share of hp_max into an aura ability slot
            // and recomputes totals. UnApply subtracts a share computed the same way. The UI step
            // below treats this type under default, so it shows the aura name.
            case Aura_List.Type.HP_RECOVERY_PER_SECOND_BREAK_TIME   :
                                            damage = character.info.ability.hp_max * Util.BasisPoint(damage);
                                            // Unlike ApplyAbility, this writes into the Ability's
                                            // sum directly. It is skipped when that info is null,
                                            // while the recompute still runs.
                                            if (ability.aura_ability_info != null)
                                            {   ability.aura_ability_info.value[12] += damage;  }
                                            ability.CalcTotalAbility();
                                            ability.ChangeAbilityCall();
                                            break;

            // These three types run the same list call as INVINCIBLE, in both Apply and UnApply.
            case Aura_List.Type.INSTANT_INVINCIBLE      :
            case Aura_List.Type.INSTANT_SUPER_ARMOR     :
            case Aura_List.Type.INSTANT_HYPER_ARMOR     :
                                            if (aura_list != null)   { aura_list.ApplyRimUnusableState(); }
                                            break;

            // 데미지를 입힘.
            case Aura_List.Type.BLEEDING        :
            case Aura_List.Type.POISON          :
                                            // Damage is a share of current HP, not maximum HP,
                                            // floored, so each tick shrinks as HP falls. Example:
                                            // hp 1500 with Util.BasisPoint(value) giving 0.02
                                            // deals 30.
                                            damage = Mathf.Floor(character.info.ability.hp * Util.BasisPoint(value));
                                            character.DamageApply(caster, (int)damage);
                                            aura_list.SetNextApplyTime(type);
                                            CalcNextApply();
                                            break;
            // Constant variants deal the raw value as damage. The int cast drops any fraction, and
            // the same schedule updates as above follow.
            case Aura_List.Type.BLEEDING_CONST  :
            case Aura_List.Type.POISON_CONST    :
                                            character.DamageApply(caster, (int)damage);
                                            aura_list.SetNextApplyTime(type);
                                            CalcNextApply();
                                            break;

            // Same immunity handling as the status immunities above, for the damage-over-time
            // types.
            case Aura_List.Type.IMMUNE_BLEEDING     :
            case Aura_List.Type.IMMUNE_POISON       :
            case Aura_List.Type.IMMUNE_BLEEDING_CONST   :
            case Aura_List.Type.IMMUNE_POISON_CONST     :
                {   ApplyImmune(ability, type, value);  ability.ChangeImmuneCall();    }
                break;
        }

        // FX is requested only when the table row names a positive FX index and no pack is held
        // yet, so repeated Apply calls do not stack packs.
        if (tb_aura != null && tb_aura.dwFX_index > 0 &&  fx_pack == null)
        {
            // The table row chooses which of the character's slots the effect is attached to.
            Transform   fxslot      = character.slots[tb_aura.dwFXSlot];
            float       fxOffScale  = tb_aura.GetFxScale(character);

            FxCollection();

            // A missing slot skips the request entirely, and fx_pack stays null.
            if (null != fxslot  )
            {
                // The request is deferred and keyed by this aura. The pack arrives later through
                // OnFire, and UnApply cancels a pending request with FirePackDeferredCancel(this).
                SingletonBase<FXMng>.Inst.FirePackDeferred(  tb_aura.dwFX_index
                                                           , this
                                                           , fxslot
                                                           , null
                                                           , Vector3.zero
                                                           , character.cached_transform.rotation.eulerAngles
                                                           , fxOffScale
                                                           , 0.0f 
                                                           , 1.0f
                                                           , true
                                                           , (_fx_pack) => { OnFire(_fx_pack); }
                                                           );
            }
        }

        // The whole display block is skipped when no UIDamageNumberMng instance exists. Inside it,
        // ui_show gates each branch.
        if (SingletonBase<UIDamageNumberMng>.Get)
        {
            switch (type)
            {
                case Aura_List.Type.BLEEDING        :
                case Aura_List.Type.POISON          :
                case Aura_List.Type.BLEEDING_CONST  :
                case Aura_List.Type.POISON_CONST    :

                    // Damage-over-time shows the amount computed above. The colour depends on
                    // whether the damaged character is the player.
                    if (ui_show)
                    {
                        if (character.info.is_player)
                        {
                            character.uiDamageNumberAgent.StartDamage(  (int)damage
                                                                      , character.cached_transform
                                                                      , UIDamageNumberMng.offset_damage
                                                                      , 1.0f
                                                                      , SingletonBase<UIDamageNumberMng>.Get.color_hit_player
                                                                      , true
                                                                      , false
                                                                      , false
                                                                      );
                        }
                        else
                        {
                            character.uiDamageNumberAgent.StartDamage(  (int)damage
                                                                      , character.cached_transform
                                                                      , UIDamageNumberMng.offset_damage
                                                                      , 1.0f
                                                                      , SingletonBase<UIDamageNumberMng>.Get.color_hit_enemy
                                                                      , true
                                                                      , false
                                                                      , false
                                                                      );
                        }
                    }
                    break;

                // Heals show the positive amount computed above, in the heal colour, even though
                // DamageApply received it negated.
                case Aura_List.Type.HP_RECOVERY             :
                case Aura_List.Type.HP_RECOVERY_PER_SECOND  :

                    if (ui_show)
                        character.uiDamageNumberAgent.StartDamage((int)damage, character.cached_transform, UIDamageNumberMng.offset_damage, 1.0f, SingletonBase<UIDamageNumberMng>.Get.color_heal, true, false, false);
                    break;

                // Every other type, including the ability types and the break-time heal, shows the
                // localized table name. Nothing is shown when there is no table row.
                default :

                        if (tb_aura != null)
                        {
                            if (ui_show)
                                character.uiDamageNumberAgent.StartAura(I2.Loc.ScriptLocalization.Get(tb_aura.szName, false, true), character.cached_transform, UIDamageNumberMng.offset_damage, 1.0f, SingletonBase<UIDamageNumberMng>.Get.color_aura, false);
                        }

                    break;
            }
        }

        // For types no branch rewrote, this is the raw value.
        return damage;
    }

    /// <summary>
    /// Reverses what Apply did for the reversible types, then releases the held FX pack and cancels
    /// any pending FX request. Heals, aura removals and damage-over-time are not reversed.
    /// </summary>
    public void UnApply(Aura_List aura_list, Character character, Ability ability, bool ui_show)
    {
        // Does nothing when there is no Ability or the aura is not currently applied. An aura
        // whose flag was cleared by ApplyCancel or Init is therefore not reversed here.
        if ( ability == null || apply == false ) { return; }

        apply = false;

        // Reads value at removal time. The reversal matches Apply only if value has not changed in
        // between.
        float applied_value = this.value;

        switch (type)
        {
            #region 어빌리티 합연산
            // The same six ability groups as in Apply. ApplyAbility receives the negated value, so
            // each group's add or subtract runs with the opposite sign.
            case Aura_List.Type.ABILITY_ADD_START                   :
            case Aura_List.Type.ABILITY_ADD_ATTACK                  :
            case Aura_List.Type.ABILITY_ADD_DEFENCE                 :
            case Aura_List.Type.ABILITY_ADD_CRITICAL_HIT_RATE       :
            case Aura_List.Type.ABILITY_ADD_ATTACK_ACCELERATE_RATE  :
            case Aura_List.Type.ABILITY_ADD_CRITICAL_DAMAGE_RATE    :
            case Aura_List.Type.ABILITY_ADD_CRITICAL_DEFENCE        :
            case Aura_List.Type.ABILITY_ADD_ADD_DAMAGE              :
            case Aura_List.Type.ABILITY_ADD_DECREASE_DAMAGE         :
            case Aura_List.Type.ABILITY_ADD_PENETRATE               :
            case Aura_List.Type.ABILITY_ADD_HIT_RATE                :
            case Aura_List.Type.ABILITY_ADD_AVOID_RATE              :
            case Aura_List.Type.ABILITY_ADD_HP_RECOVERY             :
            case Aura_List.Type.ABILITY_ADD_HP_STEAL_RATE           :
            case Aura_List.Type.ABILITY_ADD_REFLECTRATE             :
            case Aura_List.Type.ABILITY_ADD_MOVE_ACCELERATE_RATE    :    
            case Aura_List.Type.ABILITY_ADD_ATTACK_SPEED            :
            case Aura_List.Type.ABILITY_ADD_ATTACK_STIFFEN          :
            case Aura_List.Type.ABILITY_ADD_FIRE_DAMAGE             :
            case Aura_List.Type.ABILITY_ADD_WATER_DAMAGE            :
            case Aura_List.Type.ABILITY_ADD_WIND_DAMAGE             :
            case Aura_List.Type.ABILITY_ADD_GROUND_DAMAGE           :
            case Aura_List.Type.ABILITY_ADD_FIRE_DEFENCE            :
            case Aura_List.Type.ABILITY_ADD_WATER_DEFENCE           :
            case Aura_List.Type.ABILITY_ADD_WIND_DEFENCE            :
            case Aura_List.Type.ABILITY_ADD_GROUND_DEFENCE          :
            #endregion
            #region 어빌리티 곱연산
            case Aura_List.Type.ABILITY_MUL_START                   :
            case Aura_List.Type.ABILITY_MUL_ATTACK                  :
            case Aura_List.Type.ABILITY_MUL_DEFENCE                 :
            case Aura_List.Type.ABILITY_MUL_CRITICAL_HIT_RATE       :
            case Aura_List.Type.ABILITY_MUL_ATTACK_ACCELERATE_RATE  :
            case Aura_List.Type.ABILITY_MUL_CRITICAL_DAMAGE_RATE    :
            case Aura_List.Type.ABILITY_MUL_CRITICAL_DEFENCE        :
            case Aura_List.Type.ABILITY_MUL_ADD_DAMAGE              :
            case Aura_List.Type.ABILITY_MUL_DECREASE_DAMAGE         :
            case Aura_List.Type.ABILITY_MUL_PENETRATE               :
            case Aura_List.Type.ABILITY_MUL_HIT_RATE                :
            case Aura_List.Type.ABILITY_MUL_AVOID_RATE              :
            case Aura_List.Type.ABILITY_MUL_HP_RECOVERY             :
            case Aura_List.Type.ABILITY_MUL_HP_STEAL_RATE           :
            case Aura_List.Type.ABILITY_MUL_REFLECTRATE             :
            case Aura_List.Type.ABILITY_MUL_MOVE_ACCELERATE_RATE    :
            case Aura_List.Type.ABILITY_MUL_ATTACK_SPEED            :
            case Aura_List.Type.ABILITY_MUL_ATTACK_STIFFEN          :
            case Aura_List.Type.ABILITY_MUL_FIRE_DAMAGE             :
            case Aura_List.Type.ABILITY_MUL_WATER_DAMAGE            :
            case Aura_List.Type.ABILITY_MUL_WIND_DAMAGE             :
            case Aura_List.Type.ABILITY_MUL_GROUND_DAMAGE           :
            case Aura_List.Type.ABILITY_MUL_FIRE_DEFENCE            :
            case Aura_List.Type.ABILITY_MUL_WATER_DEFENCE           :
            case Aura_List.Type.ABILITY_MUL_WIND_DEFENCE            :
            case Aura_List.Type.ABILITY_MUL_GROUND_DEFENCE          :
            #endregion
            #region 어빌리티 빼기
            case Aura_List.Type.ABILITY_SUB_START                   :
            case Aura_List.Type.ABILITY_SUB_ATTACK                  :
            case Aura_List.Type.ABILITY_SUB_DEFENCE                 :
            case Aura_List.Type.ABILITY_SUB_CRITICAL_HIT_RATE       :
            case Aura_List.Type.ABILITY_SUB_ATTACK_ACCELERATE_RATE  :
            case Aura_List.Type.ABILITY_SUB_CRITICAL_DAMAGE_RATE    :
            case Aura_List.Type.ABILITY_SUB_CRITICAL_DEFENCE        :
            case Aura_List.Type.ABILITY_SUB_ADD_DAMAGE              :
            case Aura_List.Type.ABILITY_SUB_DECREASE_DAMAGE         :
            case Aura_List.Type.ABILITY_SUB_PENETRATE               :
            case Aura_List.Type.ABILITY_SUB_HIT_RATE                :
            case Aura_List.Type.ABILITY_SUB_AVOID_RATE              :
            case Aura_List.Type.ABILITY_SUB_HP_RECOVERY             :
            case Aura_List.Type.ABILITY_SUB_HP_STEAL_RATE           :
            case Aura_List.Type.ABILITY_SUB_REFLECTRATE             :
            case Aura_List.Type.ABILITY_SUB_MOVE_ACCELERATE_RATE    :
            case Aura_List.Type.ABILITY_SUB_ATTACK_SPEED            :
            case Aura_List.Type.ABILITY_SUB_ATTACK_STIFFEN          :
            case Aura_List.Type.ABILITY_SUB_FIRE_DAMAGE             :
            case Aura_List.Type.ABILITY_SUB_WATER_DAMAGE            :
            case Aura_List.Type.ABILITY_SUB_WIND_DAMAGE             :
            case Aura_List.Type.ABILITY_SUB_GROUND_DAMAGE           :
            case Aura_List.Type.ABILITY_SUB_FIRE_DEFENCE            :
            case Aura_List.Type.ABILITY_SUB_WATER_DEFENCE           :
            case Aura_List.Type.ABILITY_SUB_WIND_DEFENCE            :
            case Aura_List.Type.ABILITY_SUB_GROUND_DEFENCE          :
            #endregion
            #region 어빌리티 나누기
            case Aura_List.Type.ABILITY_DIV_START                   :
            case Aura_List.Type.ABILITY_DIV_ATTACK                  :
            case Aura_List.Type.ABILITY_DIV_DEFENCE                 :
            case Aura_List.Type.ABILITY_DIV_CRITICAL_HIT_RATE       :
            case Aura_List.Type.ABILITY_DIV_ATTACK_ACCELERATE_RATE  :
            case Aura_List.Type.ABILITY_DIV_CRITICAL_DAMAGE_RATE    :
            case Aura_List.Type.ABILITY_DIV_CRITICAL_DEFENCE        :
            case Aura_List.Type.ABILITY_DIV_ADD_DAMAGE              :
            case Aura_List.Type.ABILITY_DIV_DECREASE_DAMAGE         :
            case Aura_List.Type.ABILITY_DIV_PENETRATE               :
            case Aura_List.Type.ABILITY_DIV_HIT_RATE                :
            case Aura_List.Type.ABILITY_DIV_AVOID_RATE              :
            case Aura_List.Type.ABILITY_DIV_HP_RECOVERY             :
            case Aura_List.Type.ABILITY_DIV_HP_STEAL_RATE           :
            case Aura_List.Type.ABILITY_DIV_REFLECTRATE             :
            case Aura_List.Type.ABILITY_DIV_MOVE_ACCELERATE_RATE    :
            case Aura_List.Type.ABILITY_DIV_ATTACK_SPEED            :
            case Aura_List.Type.ABILITY_DIV_ATTACK_STIFFEN          :
            case Aura_List.Type.ABILITY_DIV_FIRE_DAMAGE             :
            case Aura_List.Type.ABILITY_DIV_WATER_DAMAGE            :
            case Aura_List.Type.ABILITY_DIV_WIND_DAMAGE             :
            case Aura_List.Type.ABILITY_DIV_GROUND_DAMAGE           :
            case Aura_List.Type.ABILITY_DIV_FIRE_DEFENCE            :
            case Aura_List.Type.ABILITY_DIV_WATER_DEFENCE           :
            case Aura_List.Type.ABILITY_DIV_WIND_DEFENCE            :
            case Aura_List.Type.ABILITY_DIV_GROUND_DEFENCE          :
            #endregion
            #region 스테이지 어빌리티 곱연산
            case Aura_List.Type.STAGE_ABILITY_MUL_START                     :
            case Aura_List.Type.STAGE_ABILITY_MUL_ATTACK                    :
            case Aura_List.Type.STAGE_ABILITY_MUL_DEFENCE                   :
            case Aura_List.Type.STAGE_ABILITY_MUL_CRITICAL_HIT_RATE         :
            case Aura_List.Type.STAGE_ABILITY_MUL_ATTACK_ACCELERATE_RATE    :
            case Aura_List.Type.STAGE_ABILITY_MUL_CRITICAL_DAMAGE_RATE      :
            case Aura_List.Type.STAGE_ABILITY_MUL_CRITICAL_DEFENCE          :
            case Aura_List.Type.STAGE_ABILITY_MUL_ADD_DAMAGE                :
            case Aura_List.Type.STAGE_ABILITY_MUL_DECREASE_DAMAGE           :
            case Aura_List.Type.STAGE_ABILITY_MUL_PENETRATE                 :
            case Aura_List.Type.STAGE_ABILITY_MUL_HIT_RATE                  :
            case Aura_List.Type.STAGE_ABILITY_MUL_AVOID_RATE                :
            case Aura_List.Type.STAGE_ABILITY_MUL_HP_RECOVERY               :
            case Aura_List.Type.STAGE_ABILITY_MUL_HP_STEAL_RATE             :
            case Aura_List.Type.STAGE_ABILITY_MUL_REFLECTRATE               :
            case Aura_List.Type.STAGE_ABILITY_MUL_MOVE_ACCELERATE_RATE      :
            case Aura_List.Type.STAGE_ABILITY_MUL_ATTACK_SPEED              :
            case Aura_List.Type.STAGE_ABILITY_MUL_ATTACK_STIFFEN            :
            case Aura_List.Type.STAGE_ABILITY_MUL_FIRE_DAMAGE               :
            case Aura_List.Type.STAGE_ABILITY_MUL_WATER_DAMAGE              :
            case Aura_List.Type.STAGE_ABILITY_MUL_WIND_DAMAGE               :
            case Aura_List.Type.STAGE_ABILITY_MUL_GROUND_DAMAGE             :
            case Aura_List.Type.STAGE_ABILITY_MUL_FIRE_DEFENCE              :
            case Aura_List.Type.STAGE_ABILITY_MUL_WATER_DEFENCE             :
            case Aura_List.Type.STAGE_ABILITY_MUL_WIND_DEFENCE              :
            case Aura_List.Type.STAGE_ABILITY_MUL_GROUND_DEFENCE            :
            #endregion
            #region 포메이션 어빌리티 합연산
            case Aura_List.Type.FORMATION_ABILITY_ADD_START                     :
            case Aura_List.Type.FORMATION_ABILITY_ADD_ATTACK                    :
            case Aura_List.Type.FORMATION_ABILITY_ADD_DEFENCE                   :
            case Aura_List.Type.FORMATION_ABILITY_ADD_CRITICAL_HIT_RATE         :
            case Aura_List.Type.FORMATION_ABILITY_ADD_ATTACK_ACCELERATE_RATE    :
            case Aura_List.Type.FORMATION_ABILITY_ADD_CRITICAL_DAMAGE_RATE      :
            case Aura_List.Type.FORMATION_ABILITY_ADD_CRITICAL_DEFENCE          :
            case Aura_List.Type.FORMATION_ABILITY_ADD_ADD_DAMAGE                :
            case Aura_List.Type.FORMATION_ABILITY_ADD_DECREASE_DAMAGE           :
            case Aura_List.Type.FORMATION_ABILITY_ADD_PENETRATE                 :
            case Aura_List.Type.FORMATION_ABILITY_ADD_HIT_RATE                  :
            case Aura_List.Type.FORMATION_ABILITY_ADD_AVOID_RATE                :
            case Aura_List.Type.FORMATION_ABILITY_ADD_HP_RECOVERY               :
            case Aura_List.Type.FORMATION_ABILITY_ADD_HP_STEAL_RATE             :
            case Aura_List.Type.FORMATION_ABILITY_ADD_REFLECTRATE               :
            case Aura_List.Type.FORMATION_ABILITY_ADD_MOVE_ACCELERATE_RATE      :
            case Aura_List.Type.FORMATION_ABILITY_ADD_ATTACK_SPEED              :
            case Aura_List.Type.FORMATION_ABILITY_ADD_ATTACK_STIFFEN            :
            case Aura_List.Type.FORMATION_ABILITY_ADD_FIRE_DAMAGE               :
            case Aura_List.Type.FORMATION_ABILITY_ADD_WATER_DAMAGE              :
            case Aura_List.Type.FORMATION_ABILITY_ADD_WIND_DAMAGE               :
            case Aura_List.Type.FORMATION_ABILITY_ADD_GROUND_DAMAGE             :
            case Aura_List.Type.FORMATION_ABILITY_ADD_FIRE_DEFENCE              :
            case Aura_List.Type.FORMATION_ABILITY_ADD_WATER_DEFENCE             :
            case Aura_List.Type.FORMATION_ABILITY_ADD_WIND_DEFENCE              :
            case Aura_List.Type.FORMATION_ABILITY_ADD_GROUND_DEFENCE            :
            #endregion
                {
                    ApplyAbility(ref ability.aura_ability_info, ref ability.aura_ability_weight_info, type, -applied_value);
                    ability.CalcTotalAbility();
                    ability.ChangeAbilityCall();
                }
                break;
            // AUTO_SKILL has nothing to reverse.
            case Aura_List.Type.AUTO_SKILL                  :
                break;
            // Same list call as in Apply, so it runs at the start and at the end of the effect.
            case Aura_List.Type.INVINCIBLE                  :
                if (aura_list != null)   { aura_list.ApplyRimUnusableState(); }
                break;
            // Removals, reactions and DAMAGE_TO_HP have nothing to reverse.
            case Aura_List.Type.BAD_AURA_REMOVE             :
            case Aura_List.Type.GOOD_AURA_REMOVE            :
            case Aura_List.Type.REACTION_TO_HURT            :
            case Aura_List.Type.REACTION_TO_HURT_BREAK      :
            case Aura_List.Type.REACTION_IGNORE             :
            case Aura_List.Type.REACTION_IGNORE_BREAK       :
            case Aura_List.Type.DAMAGE_TO_HP                :
                break;
            // Each status with an on-state in Apply is switched off here: stun stops, and the
            // freezing and stone effects are cleared.
            case Aura_List.Type.STUN                    : character.StunStop(); break;
            case Aura_List.Type.FREEZING                : character.FreezingEffect(false); break;
            case Aura_List.Type.SILENCE                 :
            case Aura_List.Type.BLIND                   :
                            break;
            // Disables the panic behaviour, guarded by the same component check as in Apply.
            case Aura_List.Type.PANIC                   : if (character.ai_controller.AI_Panic)  { character.ai_controller.AI_Panic.enabled = false; }
                            break;
            case Aura_List.Type.BONDAGE                 : break;
            case Aura_List.Type.STONE                   : character.StoneEffect(false); break;
            // Subtracts the resistance that Apply added, using the negated value.
            case Aura_List.Type.IMMUNE_STUN             :
            case Aura_List.Type.IMMUNE_FREEZING         :
            case Aura_List.Type.IMMUNE_SILENCE          :
            case Aura_List.Type.IMMUNE_BLIND            :
            case Aura_List.Type.IMMUNE_PANIC            :
            case Aura_List.Type.IMMUNE_BONDAGE          :
            case Aura_List.Type.IMMUNE_STONE            :
                                        {   ApplyImmune(ability, type, -value); ability.ChangeImmuneCall(); }
                                        break;

            // Heals already done are not taken back.
            case Aura_List.Type.HP_RECOVERY             :
            case Aura_List.Type.HP_RECOVERY_PER_SECOND  :
                break;
            // The share is recomputed from hp_max at removal time, not stored from Apply.
            case Aura_List.Type.HP_RECOVERY_PER_SECOND_BREAK_TIME   :
                                            applied_value = character.info.ability.hp_max * Util.BasisPoint(applied_value);
                                            // Removal subtracts this aura's share from slot 12,
                                            // leaving whatever any other aura added to that slot.
                                            if (ability.aura_ability_info != null)
                                            {   ability.aura_ability_info.value[12] -= applied_value;  }
                                            ability.CalcTotalAbility();
                                            ability.ChangeAbilityCall();
                                            break;

            // Same list call as in Apply.
            case Aura_List.Type.INSTANT_INVINCIBLE       :
            case Aura_List.Type.INSTANT_SUPER_ARMOR      :
            case Aura_List.Type.INSTANT_HYPER_ARMOR      :
                                        if (aura_list != null)   { aura_list.ApplyRimUnusableState(); }
                                        break;


            // Damage already dealt is not reversed.
            case Aura_List.Type.BLEEDING        :
            case Aura_List.Type.POISON          :
            case Aura_List.Type.BLEEDING_CONST  :
            case Aura_List.Type.POISON_CONST    :
                break;

            // Subtracts the damage-over-time resistance that Apply added.
            case Aura_List.Type.IMMUNE_BLEEDING     :
            case Aura_List.Type.IMMUNE_POISON       :
            case Aura_List.Type.IMMUNE_BLEEDING_CONST   :
            case Aura_List.Type.IMMUNE_POISON_CONST     :
                                            {   ApplyImmune(ability, type, -value); ability.ChangeImmuneCall();  }
                                            break;
        }

        // Returns the held FX pack, if any, and clears the field, so a later Apply can request a
        // new one.
        FxCollection();

        // Cancels a deferred FX request that has not arrived yet. Without this, OnFire could still
        // run for this aura, though it discards the pack once apply is false.
        if (SingletonBase<FXMng>.Get) { SingletonBase<FXMng>.Get.FirePackDeferredCancel(this); }

        if (character.IsDie()) { ui_show = false; }
    }

    /// <summary>
    /// Adds fValue into the aura's base or weight sums for one ability slot. Each of the six groups
    /// maps its types to a slot index by subtracting a fixed offset from the enum's numeric value.
    /// UnApply calls it with the negated value to reverse Apply.
    /// </summary>
    public static void ApplyAbility(ref _TABLE_ABILITY_INFO _aura_ability_info, ref _TABLE_ABILITY_INFO _aura_ability_weight_info, Aura_List.Type type, float fValue)
    {
        // Both sums must exist; if either is null nothing changes, even for a group that only uses
        // one of them.
        if (_aura_ability_info == null || _aura_ability_weight_info == null) {  return;  }

        // index stays 0 and unused for types outside the six groups. Those types change nothing
        // here.
        int index = 0;
        switch (type)
        {
            #region 어빌리티 합연산
            // Additive group: the raw value is added to the base sums. Example: a type whose
            // numeric value is 510 writes slot 9. The slot therefore follows the enum's numbers,
            // and renumbering the enum moves the slot.
            case Aura_List.Type.ABILITY_ADD_START                   :
            case Aura_List.Type.ABILITY_ADD_ATTACK                  :
            case Aura_List.Type.ABILITY_ADD_DEFENCE                 :
            case Aura_List.Type.ABILITY_ADD_CRITICAL_HIT_RATE       :
            case Aura_List.Type.ABILITY_ADD_ATTACK_ACCELERATE_RATE  :
            case Aura_List.Type.ABILITY_ADD_CRITICAL_DAMAGE_RATE    :
            case Aura_List.Type.ABILITY_ADD_CRITICAL_DEFENCE        :
            case Aura_List.Type.ABILITY_ADD_ADD_DAMAGE              :
            case Aura_List.Type.ABILITY_ADD_DECREASE_DAMAGE         :
            case Aura_List.Type.ABILITY_ADD_PENETRATE               :
            case Aura_List.Type.ABILITY_ADD_HIT_RATE                :
            case Aura_List.Type.ABILITY_ADD_AVOID_RATE              :
            case Aura_List.Type.ABILITY_ADD_HP_RECOVERY             :
            case Aura_List.Type.ABILITY_ADD_HP_STEAL_RATE           :
            case Aura_List.Type.ABILITY_ADD_REFLECTRATE             :
            case Aura_List.Type.ABILITY_ADD_MOVE_ACCELERATE_RATE    :
            case Aura_List.Type.ABILITY_ADD_ATTACK_SPEED            :
            case Aura_List.Type.ABILITY_ADD_ATTACK_STIFFEN          :
            case Aura_List.Type.ABILITY_ADD_FIRE_DAMAGE             :
            case Aura_List.Type.ABILITY_ADD_WATER_DAMAGE            :
            case Aura_List.Type.ABILITY_ADD_WIND_DAMAGE             :
            case Aura_List.Type.ABILITY_ADD_GROUND_DAMAGE           :
            case Aura_List.Type.ABILITY_ADD_FIRE_DEFENCE            :
            case Aura_List.Type.ABILITY_ADD_WATER_DEFENCE           :
            case Aura_List.Type.ABILITY_ADD_WIND_DEFENCE            :
            case Aura_List.Type.ABILITY_ADD_GROUND_DEFENCE          :
                                {   index = (int)type - 501; _aura_ability_info.value[index] += fValue;    }
                                break;
            #endregion
            #region 어빌리티 곱연산
            // Multiplicative group: the value goes through Util.BasisPoint and is added to the
            // weight sums, at the slot given by subtracting 551.
            case Aura_List.Type.ABILITY_MUL_START                   :
            case Aura_List.Type.ABILITY_MUL_ATTACK                  :
            case Aura_List.Type.ABILITY_MUL_DEFENCE                 :
            case Aura_List.Type.ABILITY_MUL_CRITICAL_HIT_RATE       :
            case Aura_List.Type.ABILITY_MUL_ATTACK_ACCELERATE_RATE  :
            case Aura_List.Type.ABILITY_MUL_CRITICAL_DAMAGE_RATE    :
            case Aura_List.Type.ABILITY_MUL_CRITICAL_DEFENCE        :
            case Aura_List.Type.ABILITY_MUL_ADD_DAMAGE              :
            case Aura_List.Type.ABILITY_MUL_DECREASE_DAMAGE         :
            case Aura_List.Type.ABILITY_MUL_PENETRATE               :
            case Aura_List.Type.ABILITY_MUL_HIT_RATE                :
            case Aura_List.Type.ABILITY_MUL_AVOID_RATE              :
            case Aura_List.Type.ABILITY_MUL_HP_RECOVERY             :
            case Aura_List.Type.ABILITY_MUL_HP_STEAL_RATE           :
            case Aura_List.Type.ABILITY_MUL_REFLECTRATE             :
            case Aura_List.Type.ABILITY_MUL_MOVE_ACCELERATE_RATE    :
            case Aura_List.Type.ABILITY_MUL_ATTACK_SPEED            :
            case Aura_List.Type.ABILITY_MUL_ATTACK_STIFFEN          :
            case Aura_List.Type.ABILITY_MUL_FIRE_DAMAGE             :
            case Aura_List.Type.ABILITY_MUL_WATER_DAMAGE            :
            case Aura_List.Type.ABILITY_MUL_WIND_DAMAGE             :
            case Aura_List.Type.ABILITY_MUL_GROUND_DAMAGE           :
            case Aura_List.Type.ABILITY_MUL_FIRE_DEFENCE            :
            case Aura_List.Type.ABILITY_MUL_WATER_DEFENCE           :
            case Aura_List.Type.ABILITY_MUL_WIND_DEFENCE            :
            case Aura_List.Type.ABILITY_MUL_GROUND_DEFENCE          :
                                {   index = (int)type - 551; _aura_ability_weight_info.value[index] += Util.BasisPoint(fValue);    }
                                break;
            #endregion
            #region 어빌리티 빼기
            // Subtractive group: the raw value is subtracted from the base sums, at the slot given
            // by subtracting 601. A negative fValue from UnApply turns this into an add.
            case Aura_List.Type.ABILITY_SUB_START                   :
            case Aura_List.Type.ABILITY_SUB_ATTACK                  :
            case Aura_List.Type.ABILITY_SUB_DEFENCE                 :
            case Aura_List.Type.ABILITY_SUB_CRITICAL_HIT_RATE       :
            case Aura_List.Type.ABILITY_SUB_ATTACK_ACCELERATE_RATE  :
            case Aura_List.Type.ABILITY_SUB_CRITICAL_DAMAGE_RATE    :
            case Aura_List.Type.ABILITY_SUB_CRITICAL_DEFENCE        :
            case Aura_List.Type.ABILITY_SUB_ADD_DAMAGE              :
            case Aura_List.Type.ABILITY_SUB_DECREASE_DAMAGE         :
            case Aura_List.Type.ABILITY_SUB_PENETRATE               :
            case Aura_List.Type.ABILITY_SUB_HIT_RATE                :
            case Aura_List.Type.ABILITY_SUB_AVOID_RATE              :
            case Aura_List.Type.ABILITY_SUB_HP_RECOVERY             :
            case Aura_List.Type.ABILITY_SUB_HP_STEAL_RATE           :
            case Aura_List.Type.ABILITY_SUB_REFLECTRATE             :
            case Aura_List.Type.ABILITY_SUB_MOVE_ACCELERATE_RATE    :
            case Aura_List.Type.ABILITY_SUB_ATTACK_SPEED            :
            case Aura_List.Type.ABILITY_SUB_ATTACK_STIFFEN          :
            case Aura_List.Type.ABILITY_SUB_FIRE_DAMAGE             :
            case Aura_List.Type.ABILITY_SUB_WATER_DAMAGE            :
            case Aura_List.Type.ABILITY_SUB_WIND_DAMAGE             :
            case Aura_List.Type.ABILITY_SUB_GROUND_DAMAGE           :
            case Aura_List.Type.ABILITY_SUB_FIRE_DEFENCE            :
            case Aura_List.Type.ABILITY_SUB_WATER_DEFENCE           :
            case Aura_List.Type.ABILITY_SUB_WIND_DEFENCE            :
            case Aura_List.Type.ABILITY_SUB_GROUND_DEFENCE          :
                                {   index = (int)type - 601; _aura_ability_info.value[index] -= fValue;    }
                                break;
            #endregion
            #region 어빌리티 나누기
            // Division group: the Util.BasisPoint-scaled value is subtracted from the weight sums,
            // at the slot given by subtracting 651.
            case Aura_List.Type.ABILITY_DIV_START                   :
            case Aura_List.Type.ABILITY_DIV_ATTACK                  :
            case Aura_List.Type.ABILITY_DIV_DEFENCE                 :
            case Aura_List.Type.ABILITY_DIV_CRITICAL_HIT_RATE       :
            case Aura_List.Type.ABILITY_DIV_ATTACK_ACCELERATE_RATE  :
            case Aura_List.Type.ABILITY_DIV_CRITICAL_DAMAGE_RATE    :
            case Aura_List.Type.ABILITY_DIV_CRITICAL_DEFENCE        :
            case Aura_List.Type.ABILITY_DIV_ADD_DAMAGE              :
            case Aura_List.Type.ABILITY_DIV_DECREASE_DAMAGE         :
            case Aura_List.Type.ABILITY_DIV_PENETRATE               :
            case Aura_List.Type.ABILITY_DIV_HIT_RATE                :
            case Aura_List.Type.ABILITY_DIV_AVOID_RATE              :
            case Aura_List.Type.ABILITY_DIV_HP_RECOVERY             :
            case Aura_List.Type.ABILITY_DIV_HP_STEAL_RATE           :
            case Aura_List.Type.ABILITY_DIV_REFLECTRATE             :
            case Aura_List.Type.ABILITY_DIV_MOVE_ACCELERATE_RATE    :
            case Aura_List.Type.ABILITY_DIV_ATTACK_SPEED            :
            case Aura_List.Type.ABILITY_DIV_ATTACK_STIFFEN          :
            case Aura_List.Type.ABILITY_DIV_FIRE_DAMAGE             :
            case Aura_List.Type.ABILITY_DIV_WATER_DAMAGE            :
            case Aura_List.Type.ABILITY_DIV_WIND_DAMAGE             :
            case Aura_List.Type.ABILITY_DIV_GROUND_DAMAGE           :
            case Aura_List.Type.ABILITY_DIV_FIRE_DEFENCE            :
            case Aura_List.Type.ABILITY_DIV_WATER_DEFENCE           :
            case Aura_List.Type.ABILITY_DIV_WIND_DEFENCE            :
            case Aura_List.Type.ABILITY_DIV_GROUND_DEFENCE          :
                                {   index = (int)type - 651; _aura_ability_weight_info.value[index] -= Util.BasisPoint(fValue);    }
                                break;
            #endregion
            #region 스테이지 어빌리티 곱연산
            // Stage group: same rule as the multiplicative group, adding to the weight sums at the
            // slot given by subtracting 751. Its contributions land in the same weight slots as
            // the plain multiplicative types.
            case Aura_List.Type.STAGE_ABILITY_MUL_START                     :
            case Aura_List.Type.STAGE_ABILITY_MUL_ATTACK                    :
            case Aura_List.Type.STAGE_ABILITY_MUL_DEFENCE                   :
            case Aura_List.Type.STAGE_ABILITY_MUL_CRITICAL_HIT_RATE         :
            case Aura_List.Type.STAGE_ABILITY_MUL_ATTACK_ACCELERATE_RATE    :
            case Aura_List.Type.STAGE_ABILITY_MUL_CRITICAL_DAMAGE_RATE      :
            case Aura_List.Type.STAGE_ABILITY_MUL_CRITICAL_DEFENCE          :
            case Aura_List.Type.STAGE_ABILITY_MUL_ADD_DAMAGE                :
            case Aura_List.Type.STAGE_ABILITY_MUL_DECREASE_DAMAGE           :
            case Aura_List.Type.STAGE_ABILITY_MUL_PENETRATE                 :
            case Aura_List.Type.STAGE_ABILITY_MUL_HIT_RATE                  :
            case Aura_List.Type.STAGE_ABILITY_MUL_AVOID_RATE                :
            case Aura_List.Type.STAGE_ABILITY_MUL_HP_RECOVERY               :
            case Aura_List.Type.STAGE_ABILITY_MUL_HP_STEAL_RATE             :
            case Aura_List.Type.STAGE_ABILITY_MUL_REFLECTRATE               :
            case Aura_List.Type.STAGE_ABILITY_MUL_MOVE_ACCELERATE_RATE      :
            case Aura_List.Type.STAGE_ABILITY_MUL_ATTACK_SPEED              :
            case Aura_List.Type.STAGE_ABILITY_MUL_ATTACK_STIFFEN            :
            case Aura_List.Type.STAGE_ABILITY_MUL_FIRE_DAMAGE               :
            case Aura_List.Type.STAGE_ABILITY_MUL_WATER_DAMAGE              :
            case Aura_List.Type.STAGE_ABILITY_MUL_WIND_DAMAGE               :
            case Aura_List.Type.STAGE_ABILITY_MUL_GROUND_DAMAGE             :
            case Aura_List.Type.STAGE_ABILITY_MUL_FIRE_DEFENCE              :
            case Aura_List.Type.STAGE_ABILITY_MUL_WATER_DEFENCE             :
            case Aura_List.Type.STAGE_ABILITY_MUL_WIND_DEFENCE              :
            case Aura_List.Type.STAGE_ABILITY_MUL_GROUND_DEFENCE            :
                                {   index = (int)type - 751; _aura_ability_weight_info.value[index] += Util.BasisPoint( fValue );   }
                                break;
            #endregion
            #region 포메이션 어빌리티 합연산
            // Formation group: same rule as the additive group, adding to the base sums at the
            // slot given by subtracting 801.
            case Aura_List.Type.FORMATION_ABILITY_ADD_START                     :
            case Aura_List.Type.FORMATION_ABILITY_ADD_ATTACK                    :
            case Aura_List.Type.FORMATION_ABILITY_ADD_DEFENCE                   :
            case Aura_List.Type.FORMATION_ABILITY_ADD_CRITICAL_HIT_RATE         :
            case Aura_List.Type.FORMATION_ABILITY_ADD_ATTACK_ACCELERATE_RATE    :
            case Aura_List.Type.FORMATION_ABILITY_ADD_CRITICAL_DAMAGE_RATE      :
            case Aura_List.Type.FORMATION_ABILITY_ADD_CRITICAL_DEFENCE          :
            case Aura_List.Type.FORMATION_ABILITY_ADD_ADD_DAMAGE                :
            case Aura_List.Type.FORMATION_ABILITY_ADD_DECREASE_DAMAGE           :
            case Aura_List.Type.FORMATION_ABILITY_ADD_PENETRATE                 :
            case Aura_List.Type.FORMATION_ABILITY_ADD_HIT_RATE                  :
            case Aura_List.Type.FORMATION_ABILITY_ADD_AVOID_RATE                :
            case Aura_List.Type.FORMATION_ABILITY_ADD_HP_RECOVERY               :
            case Aura_List.Type.FORMATION_ABILITY_ADD_HP_STEAL_RATE             :
            case Aura_List.Type.FORMATION_ABILITY_ADD_REFLECTRATE               :
            case Aura_List.Type.FORMATION_ABILITY_ADD_MOVE_ACCELERATE_RATE      :
            case Aura_List.Type.FORMATION_ABILITY_ADD_ATTACK_SPEED              :
            case Aura_List.Type.FORMATION_ABILITY_ADD_ATTACK_STIFFEN            :
            case Aura_List.Type.FORMATION_ABILITY_ADD_FIRE_DAMAGE               :
            case Aura_List.Type.FORMATION_ABILITY_ADD_WATER_DAMAGE              :
            case Aura_List.Type.FORMATION_ABILITY_ADD_WIND_DAMAGE               :
            case Aura_List.Type.FORMATION_ABILITY_ADD_GROUND_DAMAGE             :
            case Aura_List.Type.FORMATION_ABILITY_ADD_FIRE_DEFENCE              :
            case Aura_List.Type.FORMATION_ABILITY_ADD_WATER_DEFENCE             :
            case Aura_List.Type.FORMATION_ABILITY_ADD_WIND_DEFENCE              :
            case Aura_List.Type.FORMATION_ABILITY_ADD_GROUND_DEFENCE            :
                                {    index = (int)type - 801; _aura_ability_info.value[index] += fValue;    }
                                break;
            #endregion
        }
    }

    /// <summary>
    /// Adds fValue, scaled through Util.BasisPoint, to the Ability's resistance against the effect
    /// that the immunity type covers. Apply passes the value and UnApply its negation.
    /// </summary>
    public static void ApplyImmune(Ability ability, Aura_List.Type immune_type, float fValue)
    {
        // Types outside the two immunity groups leave this as NONE and change nothing.
        Aura_List.Type  type    = Aura_List.Type.NONE;
        switch (immune_type)
        {
            // Both immunity groups use the same body, repeated in two case blocks.
            case Aura_List.Type.IMMUNE_STUN             :
            case Aura_List.Type.IMMUNE_FREEZING         :
            case Aura_List.Type.IMMUNE_SILENCE          :
            case Aura_List.Type.IMMUNE_BLIND            :
            case Aura_List.Type.IMMUNE_PANIC            :
            case Aura_List.Type.IMMUNE_BONDAGE          :
            case Aura_List.Type.IMMUNE_STONE            :
                                        {
                                            // The covered effect is found by subtracting 1000, so
                                            // each immunity type's numeric value must be its
                                            // effect type's value plus 1000. Example: an immunity
                                            // valued 1050 maps to the effect valued 50.
                                            type = (Aura_List.Type)((int)immune_type - 1000);
                                            // Read-modify-write through Ability's getter and
                                            // setter, so contributions from several auras add up.
                                            ability.SetAuraImmune(type, ability.GetAuraImmune(type) + Util.BasisPoint(fValue));
                                        }
                                        break;
            case Aura_List.Type.IMMUNE_BLEEDING     :
            case Aura_List.Type.IMMUNE_POISON       :
            case Aura_List.Type.IMMUNE_BLEEDING_CONST   :
            case Aura_List.Type.IMMUNE_POISON_CONST     :
                                        {
                                            type = (Aura_List.Type)((int)immune_type - 1000);
                                            ability.SetAuraImmune(type, ability.GetAuraImmune(type) + Util.BasisPoint(fValue));
                                        }
                                        break;
        }
    }
    
    /// <summary>
    /// Callback for the deferred FX request. It keeps the pack only if it matches this aura's FX
    /// index and the aura is still applied; otherwise the pack is returned.
    /// </summary>
    private void OnFire(csFxPack _fx_pack)
    {
        // A pack that arrives after tb_aura was cleared, or belongs to a different FX index, is
        // not this aura's.
        if( tb_aura == null || FXMng.IsSamePack( tb_aura.dwFX_index, _fx_pack) == false  )
        {
            // The truthiness check guards against a missing or destroyed pack before returning it.
            if (_fx_pack)   {   _fx_pack.Collection();   }
        }
        else
        {
            // Releases any pack already held before deciding on the new one, so at most one pack
            // is held.
            FxCollection();

            // After the release above fx_pack is null, so this keeps the pack exactly when the
            // aura is still applied. If UnApply ran while the request was pending, the pack is
            // returned instead.
            if (apply == true && fx_pack == null)   {   fx_pack = _fx_pack; }
            else
            {
                if (_fx_pack)   {   _fx_pack.Collection();   }
            }
        }
    }

    /// <summary>
    /// Returns the held pack and clears the field so it is not returned twice. Apply's FX check
    /// also relies on the cleared field to allow a new request.
    /// </summary>
    public void FxCollection()
    {
        // Does nothing when no pack is held, so calling it again is harmless.
        if (fx_pack != null)
        {
            fx_pack.Collection();
            fx_pack = null;
        }
    }
}
