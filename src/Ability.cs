using System.Collections.Generic;

public class Ability
{
    public delegate void ChangeHandler(Ability ability);

    public _TABLE_ABILITY_INFO info = new _TABLE_ABILITY_INFO();
    public _TABLE_ABILITY_INFO aura_ability_info = new _TABLE_ABILITY_INFO();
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
    public float move_accelerate_rate { get { float v = total.Get(_TABLE_ABILITY_HELPER.MoveAccelerateRate); return v <= 0f ? 1f : v; } }

    public Ability() { }

    public Ability(_TABLE_ABILITY_INFO base_info)
    {
        if (base_info != null) info.Copy(base_info);
        CalcTotalAbility();
        hp = hp_max;
    }

    public float Get(int index) { return total.Get(index); }

    public void CalcTotalAbility()
    {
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
        return aura_immune.TryGetValue(type, out value) ? value : 0f;
    }

    public void SetAuraImmune(Aura_List.Type type, float value) { aura_immune[type] = value; }

    public static void CalcAbility(ref _TABLE_ABILITY_INFO result, _TABLE_CREATURE tb_creature, _TABLE_ABILITY tb_ability, uint level, int enchant, _TABLE_ABILITY_INFO random_ability)
    {
        if (result == null) result = new _TABLE_ABILITY_INFO();
        result.Init_0();
        if (tb_ability != null) result.Copy(tb_ability.info);
        if (random_ability != null) result.Add(random_ability);
    }

    public static float CalcFinalAttackSpeed(_TABLE_ABILITY_INFO info)
    {
        return info.Get(_TABLE_ABILITY_HELPER.AttackSpeed) / info.Get(_TABLE_ABILITY_HELPER.AttackAccelerateRate);
    }

    public static float CalcDPS(_TABLE_ABILITY_INFO info)
    {
        return info.Get(_TABLE_ABILITY_HELPER.Attack) / CalcFinalAttackSpeed(info);
    }
}
