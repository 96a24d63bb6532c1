/*
 * Pairs one skill table row with its place in a combo chain, and tracks its cooldown times. The
 * key packs book, combo and chain index into one int, which Skill_List uses for lookup. Fire and
 * WarmUp set the next usable time from the table's cool time or warm time.
 */
using UnityEngine;

public class Skill
{
    public _TABLE_SKILL tb_skill;
    public int book;
    public int combo;
    public int index;
    public float fLastTime;
    public float fNextTime;

    public int key { get { return Key(book, combo, index); } }

    public Skill(_TABLE_SKILL _tb_skill, int _book, int _combo, int _index)
    {
        tb_skill = _tb_skill;
        book = _book;
        combo = _combo;
        index = _index;
    }

    /// <summary>
    /// Example: book 0, combo 2, index 1 gives 10201; KeyBook returns 0 and KeyCombo returns 2.
    /// Basic skills use book -1, so their key is just the index. Decoding holds only while combo
    /// and index stay below 100.
    /// </summary>
    public static int Key(int book, int combo, int index) { return (book + 1) * 10000 + combo * 100 + index; }
    public static int KeyBook(int key) { return key / 10000 - 1; }
    public static int KeyCombo(int key) { return key / 100 % 100; }

    public static float GetMaxDistance(Skill skill)
    {
        return skill == null || skill.tb_skill == null ? 0f : skill.tb_skill.fMaxAttackDistance;
    }

    public bool IsPassive() { return tb_skill != null && tb_skill.IsPassive(); }
    public bool IsBasicSkill() { return tb_skill != null && tb_skill.dwType == (uint)_TABLE_SKILL.TYPE.BASIC_ATTACK; }
    public float TimeMin() { return tb_skill == null ? 0f : tb_skill.fSkill_MinTime; }
    public float TimeMax() { return tb_skill == null ? 0f : tb_skill.fSkill_MaxTime; }
    public bool IsCoolTimePossible() { return Time.time >= fNextTime; }

    public void Fire()
    {
        fLastTime = Time.time;
        fNextTime = fLastTime + (tb_skill == null ? 0f : tb_skill.fCoolTime);
    }

    public void WarmUp()
    {
        fLastTime = Time.time;
        fNextTime = fLastTime + (tb_skill == null ? 0f : tb_skill.fWarmTime);
    }

    public void CoolTimeInit()
    {
        fLastTime = 0f;
        fNextTime = 0f;
    }

    public bool IsPossibleDistance(Character attacker, Character target)
    {
        if (attacker == null || target == null) return false;
        if (tb_skill == null || tb_skill.fMaxAttackDistance <= 0f) return true;
        // The allowed distance scales with the attacker's x scale; a missing or non-positive table
        // distance allows any range.
        return Character.GetDistanceWithoutDefenderRadius(attacker, target) <= tb_skill.fMaxAttackDistance * attacker.cached_transform.localScale.x;
    }

    public AuraInfo[] AuraInfos()
    {
        // Null entries are replaced in the table's own array.
        if (tb_skill == null || tb_skill.aura_infos == null) return null;
        for (int i = 0; i < tb_skill.aura_infos.Length; i++)
            if (tb_skill.aura_infos[i] == null) tb_skill.aura_infos[i] = new AuraInfo();
        return tb_skill.aura_infos;
    }
}
