/*
 * Holds one character's stats. Base info plus aura additions, multiplied by aura weights, gives
 * total, and hp is tracked against the hp_max derived from total. CalcTotalAbility has to run
 * again after any input changes, because only it refreshes total and hp_max. Static helpers build
 * item stat blocks from a table row, enchant level and random options, copy set bonuses, and
 * derive attack interval and DPS.
 */
using System.Collections.Generic;

public class Ability
{
    public class SetItemInfo
    {
        /// <summary>
        /// The array length is the numeric value of the NECKLACE slot.
        /// </summary>
        public uint[] ids = new uint[(int)_TABLE_ITEM.SLOT.NECKLACE];
    }

    public delegate void ChangeHandler(Ability ability);

    public const float ENCHANT_RATE = 0.1f;

    public _TABLE_ABILITY_INFO info = new _TABLE_ABILITY_INFO();
    public _TABLE_ABILITY_INFO aura_ability_info = new _TABLE_ABILITY_INFO();
    /// <summary>
    /// Every weight starts at 1, so the multiply step leaves total unchanged while no aura sets a
    /// weight.
    /// </summary>
    public _TABLE_ABILITY_INFO aura_ability_weight_info = new _TABLE_ABILITY_INFO(1f);
    public _TABLE_ABILITY_INFO total = new _TABLE_ABILITY_INFO();
    public float damage_weight = 1f;
    public float defence_weight = 1f;
    public float critical_hit_rate_offset;
    public int hp;
    public int hp_max;
    public ChangeHandler On_ChangeAbility;
    public ChangeHandler On_ChangeImmune;

    Dictionary<Aura_List.Type, float> aura_immune = new Dictionary<Aura_List.Type, float>();

    public float hp_percent { get { return hp_max <= 0 ? 0f : (float)hp / hp_max; } }
    public float damage { get { return total.Get(_TABLE_ABILITY_HELPER.Attack); } }
    public float defence { get { return total.Get(_TABLE_ABILITY_HELPER.Defence); } }
    public float attack_accelerate_rate { get { return total.Get(_TABLE_ABILITY_HELPER.AttackAccelerateRate); } }
    /// <summary>
    /// A stored rate of zero or less reads as 1, so a character without this stat moves at its base
    /// speed.
    /// </summary>
    public float move_accelerate_rate { get { return total.value[_TABLE_ABILITY_HELPER.MoveAccelerateRate] <= 0f ? 1f : total.Get(_TABLE_ABILITY_HELPER.MoveAccelerateRate); } }

    public Ability() { }

    public Ability(_TABLE_ABILITY_INFO base_info)
    {
        if (base_info != null) info.Copy(base_info);
        CalcTotalAbility();
        // A new Ability starts at full hp; hp is still 0 during CalcTotalAbility, so the clamp
        // there does not touch it.
        hp = hp_max;
    }

    public float Get(int index) { return total.Get(index); }

    public void CalcTotalAbility()
    {
        // The order is copy, add aura, multiply by aura weights, then scale attack and defence.
        // With attack 100, aura +20, weight 1.5 and damage_weight 2, the total attack is 360.
        // hp_max is truncated, and hp is lowered to fit it but never raised.
        total.Copy(info);
        total.Add(aura_ability_info);
        total.Mul(aura_ability_weight_info);
        total.value[_TABLE_ABILITY_HELPER.Attack] *= damage_weight;
        total.value[_TABLE_ABILITY_HELPER.Defence] *= defence_weight;
        hp_max = (int)total.Get(_TABLE_ABILITY_HELPER.HP);
        if (hp > hp_max) hp = hp_max;
    }

    public void ChangeAbilityCall() { if (On_ChangeAbility != null) On_ChangeAbility(this); }
    public void ChangeImmuneCall() { if (On_ChangeImmune != null) On_ChangeImmune(this); }

    public float GetAuraImmune(Aura_List.Type type)
    {
        float value;
        // An aura type with no immunity entry reads as 0.
        return aura_immune.TryGetValue(type, out value) ? value : 0f;
    }

    public void SetAuraImmune(Aura_List.Type type, float value) { aura_immune[type] = value; }

    public static void CalcAbility(ref _TABLE_ABILITY_INFO result, _TABLE_CREATURE tb_creature, _TABLE_ABILITY tb_ability, uint level, int enchant, int[] random_ability)
    {
        if (result == null) result = new _TABLE_ABILITY_INFO();
        result.Init_0();
        if (tb_ability != null) result.Copy(tb_ability.info);
        // Enchanting scales the table values before random options are added, so the options are
        // not scaled. Enchant 3 multiplies every entry by 1.3.
        ItemEnchantAbilityApply(ref result, enchant);
        if (random_ability == null) return;
        foreach (int id in random_ability) result.Add(TableManager.Inst.m_TABLE_ITEM_RANDOM_ABILITY.Find(id));
    }

    public static void ItemEnchantAbilityApply(ref _TABLE_ABILITY_INFO info, int enchant)
    {
        if (info == null || enchant <= 0) return;
        // Enchant 0 or below changes nothing.
        for (int i = 0; i < info.value.Length; i++) info.value[i] *= 1f + enchant * ENCHANT_RATE;
    }

    public static bool GetSetAbility(ref _TABLE_ABILITY_INFO info, uint key, SetItemInfo set_item_info)
    {
        System.Collections.IDictionary table = ITableManager.GetTable("TABLE_SETITEM");
        _TABLE_SETITEM tb_set_item = table == null ? null : table[key] as _TABLE_SETITEM;
        if (tb_set_item == null || set_item_info == null || info == null) return false;
        // The set row's info replaces the caller's block as a whole. The result is false when the
        // row, the set info or the target block is missing.
        info.Copy(tb_set_item.info);
        return true;
    }

    public static float CalcFinalAttackSpeed(_TABLE_ABILITY_INFO info)
    {
        // The table attack speed is divided by the accelerate rate; a rate of 2 halves the
        // interval.
        return info.Get(_TABLE_ABILITY_HELPER.AttackSpeed) / info.Get(_TABLE_ABILITY_HELPER.AttackAccelerateRate);
    }

    public static float CalcDPS(_TABLE_ABILITY_INFO info)
    {
        // Attack divided by the final attack interval gives damage per unit of time.
        return info.Get(_TABLE_ABILITY_HELPER.Attack) / CalcFinalAttackSpeed(info);
    }
}
