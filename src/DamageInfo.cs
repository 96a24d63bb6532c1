/// <summary>
/// Records an attacker's damage figures for a hit. Set reads base damage, stiffen and attack speed
/// rate from the attacker's ability, with 0, 0 and 1 when there is none. It stores the given rate
/// and the current skill sequence, 0 without a skill list. Copy duplicates another record and
/// ignores null.
/// </summary>
public class DamageInfo
{
    public float damage;
    public float damage_rate = 1f;
    public float attack_stiffen;
    public float attack_accelerate_rate = 1f;
    public int skill_sequence_index;

    public void Set(Character attacker, float _damage_rate)
    {
        Ability ability = attacker == null ? null : attacker.info.ability;
        damage = ability == null ? 0f : ability.damage;
        damage_rate = _damage_rate;
        attack_stiffen = ability == null ? 0f : ability.Get(_TABLE_ABILITY_HELPER.AttackStiffen);
        attack_accelerate_rate = ability == null ? 1f : ability.attack_accelerate_rate;
        skill_sequence_index = attacker == null || attacker.info.skill_list == null ? 0 : attacker.info.skill_list.skill_sequence_index;
    }

    public void Copy(DamageInfo other)
    {
        if (other == null) return;
        damage = other.damage;
        damage_rate = other.damage_rate;
        attack_stiffen = other.attack_stiffen;
        attack_accelerate_rate = other.attack_accelerate_rate;
        skill_sequence_index = other.skill_sequence_index;
    }
}
