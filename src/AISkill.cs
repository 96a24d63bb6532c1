/*
 * Chooses and fires skills for a character from the skill_infos table, whose skill_index values
 * are one-based. IsPossible first lets BookChange switch a player's skill book, then reports
 * whether any listed skill is usable. Process prefers the combo slot kept in skill_index_last and
 * otherwise rolls each entry's percent. IsSkillPossible checks attack state, the caster's HP
 * ceiling and cooldown, then picks a target by the table's use-target type and checks range and
 * use pattern. On_Skill and On_SkillCancel keep skill_index_last in step with the skill list, and
 * SkillReserve retries air follow-ups.
 */
using UnityEngine;
using System.Collections.Generic;

public class AISkill : AIBase
{
    [System.Serializable]
    public class Skill_Info
    {
        public int      skill_index = 0;
        public float    percent = 0.0f;
        public float    hp_percent = 1f;
    }

    public float        m_BookChangeTerm = 5f;                  // 스킬북 우선순위 변경 텀.

    [HideInInspector]
    public float        m_NextBookChangeTerm;                   // 다음 스킬 변경 시간.

    public float        MaxDistance;
    public float        MinDistance = 0.0f;
    public bool         TargetDirectionRotation = true;         // 스킬 사용 시 자동으로 방향 회전할지 여부

    /// <summary>
    /// Slot of a combo still in progress, or -1 when the next skill would restart the combo; it is
    /// 0 until the first On_Skill.
    /// </summary>
    int                 skill_index_last = 0;
    public Skill_Info[] skill_infos;

    /// <summary>
    /// Distance limits scaled by the inherited scale factor.
    /// </summary>
    public float        real_min_distacne { get { return MinDistance * scale; } }
    public float        real_max_distacne { get { return MaxDistance * scale; } }
    

    public override void StartDeferred()
    {
        base.StartDeferred();

        if (character)
        {
            character.On_Skill += On_Skill;

            // Attack acceleration becomes the update-term speed; the division by 1 leaves the rate
            // as it is.
            if(character.info.ability != null)
                m_UpdateTermSpeed = character.info.ability.attack_accelerate_rate / 1f;

            // A cancelled skill clears the stored combo slot through On_SkillCancel.
            if (character.info.skill_list != null)            
                character.info.skill_list.On_Cancel += On_SkillCancel;
        }
    }

    void OnDestroy()
    {
        if (character)
        {
            character.On_Skill -= On_Skill;

            if (character.info.skill_list != null)
                character.info.skill_list.On_Cancel -= On_SkillCancel;
        }
    }
    
    public override bool IsPossible()
    {
        if (base.IsPossible() == false || target == null || target.IsObject() == true || character == null)
            return false;

        // Runs before the checks so a book swap can make skills available in this same pass.
        BookChange();

        int skill_infos_length = skill_infos.Length;
        for (int i=0 ; i < skill_infos_length ; i++)
        {
            int skill_index = skill_infos[i].skill_index - 1;
            if (IsSkillPossible(skill_index))
                return true;
        }
        
        return false;
    }

    public override void Process()
    {
        if (sight == null || character == null)
            return;

        float percent = 0f;
        int skill_index = -1;

        // A combo in progress is continued before any random choice.
        if(skill_index_last >= 0 && IsSkillPossible(skill_index_last))
        {
            skill_index = skill_index_last;
        }
        else
        {
            int skill_infos_length = skill_infos.Length;
            for (int i = 0; i < skill_infos_length; i++)
            {
                int _skill_index = skill_infos[i].skill_index - 1;
                // Each usable entry rolls its percent, and the highest percent among the successes
                // wins; the strict comparison keeps the earlier entry on ties. With entries at 30
                // and 60, two successes pick 60, and a success for only the 30 entry picks 30.
                if (IsSkillPossible(_skill_index) == true && Util.IsRandomSuccess(skill_infos[i].percent) == true && percent < skill_infos[i].percent)
                {
                    percent = skill_infos[i].percent;
                    skill_index = skill_infos[i].skill_index - 1;
                }
            }
        }

        // No roll succeeded, so nothing is cast this pass.
        if (skill_index == -1)
            return;

        // TargetDirectionRotation decides whether the cast turns toward its target.
        character.info.is_auto_aming = TargetDirectionRotation;
        character.Skill(skill_index, false);
    }

    bool IsSkillPossible(int skill_index)
    {
        if (character == null)
            return false;

        // While attacking, a new skill is only allowed if the current attack can be cancelled.
        if (character.IsAttack() == true)
        {
            if (character.info.is_attack_cancel == false)
                return false;
        }
        
        // hp_percent is a ceiling: at 0.5 the skill waits until the caster is at or below half HP,
        // and the default 1 allows it at full HP.
        if(character.info.ability.hp_percent > skill_infos[skill_index].hp_percent)
            return false;
        
        Skill skill = character.info.skill_list.GetSelectedNextSkill(skill_index);
        if (skill == null || skill.tb_skill == null)
            return false;

        if (skill.IsCoolTimePossible() == false)
            return false;

        Character skill_target_character = null;
        // The use-target type decides whom the skill is checked against; a type not listed leaves
        // no target and fails below.
        switch((_TABLE_SKILL.USE_TARGET)skill.tb_skill.dwUseTarger)
        {
            case _TABLE_SKILL.USE_TARGET.CUR_TARGET:
            {
                skill_target_character = target;                
                break;
            }

            case _TABLE_SKILL.USE_TARGET.NEAR_TARGET:
            {
                // Nearest opponent in sight that is alive, enabled and active, measured without
                // the defender's radius; members of the caster's party_id are skipped.
                float near_distance = float.MaxValue;
                foreach(KeyValuePair<GameObject, Character> pair in sight.targets)
                {
                    Character other = pair.Value;
                    if (other == null || other.enabled == false || other == null || other.IsDie() == true || other.gameObject.activeInHierarchy == false)
                        continue;

                    if (other.info.party_id == character.info.party_id) continue;

                    float diff = Character.GetDistanceWithoutDefenderRadius(character, other);
                    if (near_distance > diff)
                    {
                        skill_target_character = other;
                        near_distance = diff;
                    }
                }

                break;
            }

            case _TABLE_SKILL.USE_TARGET.HP_LOW_TARGET:
            {
                // Picks the opponent in sight with the lowest absolute hp, not the lowest percent.
                float min_hp = float.MaxValue;
                foreach (KeyValuePair<GameObject, Character> pair in sight.targets)
                {
                    Character other = pair.Value;
                    if (other == null)
                        continue;

                    if (other.info.party_id == character.info.party_id) continue;

                    skill_target_character = GetLowHPCharacter(skill_target_character, other, ref min_hp);
                }
                break;
            }

            case _TABLE_SKILL.USE_TARGET.HP_LOW_ALLY:
            {
                // The caster is only the fallback: min_hp starts at the maximum, so the first
                // valid ally found replaces it, even one with more HP.
                skill_target_character = character;

                float min_hp = float.MaxValue;
                // Players search every player of the caster's party in multi play, or the current
                // player otherwise; enemies search all enemies and then all bosses.
                if (character.info.is_player == true)
                {                    
                    if(GameDataMng.Inst.multi_play_in == true)
                    {
                        int party_id = character.info.party_id;
                        foreach (KeyValuePair<uint, GameDataStruct.MULTI_PLAY_PLAYER_DATA> pair in GameDataMng.Inst.multi_play_data.player_datas)
                        {
                            if (party_id != pair.Value.party_id) continue;

                            uint player_id = pair.Key;
                            int team_id = pair.Value.team_id;

                            skill_target_character = GetLowHPPlayer(skill_target_character, player_id, team_id, ref min_hp);
                        }
                    }
                    else
                    {
                        skill_target_character = GetLowHPPlayer(skill_target_character, (uint)GameDataMng.Inst.cur_player_id, GameDataMng.Inst.cur_team_id, ref min_hp);
                    }
                }
                else
                {
                    skill_target_character = GetLowHPEnemy(skill_target_character, EnemyMng.Inst.GetEnemys(), ref min_hp);
                    skill_target_character = GetLowHPEnemy(skill_target_character, EnemyMng.Inst.GetBosses(), ref min_hp);
                }
                break;
            }
        }

        // The skill, distance and use-pattern checks all apply to the chosen target.
        if (skill_target_character == null)
            return false;

        if (character.IsSkillPossible(skill_index, skill_target_character) == false)
            return false;

        if (skill.IsPossibleDistance(character, skill_target_character) == false)
            return false;


        switch ((_TABLE_SKILL.USE_PATTERN)skill.tb_skill.dwUsePattern)
        {
            case _TABLE_SKILL.USE_PATTERN.COOLTIME_POSSIBLE:
            {
                break;
            }

            case _TABLE_SKILL.USE_PATTERN.TARGET_HP_LOW:
            {
                // TARGET_HP_LOW passes only when the target's HP percent is at or below
                // fUsePatternHP.
                if (skill_target_character.info.ability.hp_percent > skill.tb_skill.fUsePatternHP)
                    return false;

                break;
            }

            case _TABLE_SKILL.USE_PATTERN.TARGET_UNUSUAL_STATE:
            {
                // TARGET_UNUSUAL_STATE needs the target to carry a BAD aura.
                if (skill_target_character.info.aura_list.IsInAuraState(_TABLE_AURA.STATE.BAD) == false)
                    return false;

                break;
            }
        }        

        return true;
    }

    Character GetLowHPPlayer(Character target_character, uint player_id, int team_id, ref float min_hp)
    {
        // Checks character indexes 0 to 3 of the given player.
        for (int i = 0; i < 4; i++)
        {
            Player player = PlayerRegister.Inst.GetPlayer(player_id, team_id, i);
            if (player != null)
            {
                target_character = GetLowHPCharacter(target_character, player.character, ref min_hp);
            }
        }

        return target_character;
    }

    Character GetLowHPEnemy(Character target_character, List<Enemy> enemys, ref float min_hp)
    {
        for (int i = 0; i < enemys.Count; i++)
        {
            if (enemys[i] != null)
            {
                target_character = GetLowHPCharacter(target_character, enemys[i].character, ref min_hp);
            }
        }
        return target_character;
    }

    /// <summary>
    /// Keeps the candidate with strictly lower hp, so ties keep the earlier one, and skips dead,
    /// inactive or ability-less characters. min_hp is passed by ref so a chain of calls shares one
    /// minimum.
    /// </summary>
    Character GetLowHPCharacter(Character target_character, Character other_character, ref float min_hp)
    {
        if (other_character != null && other_character.IsDie() == false && other_character.gameObject.activeInHierarchy && other_character.info.ability != null && other_character.info.ability.hp < min_hp)
        {
            min_hp = other_character.info.ability.hp;
            return other_character;
        }
        return target_character;
    }

    /// <summary>
    /// Only players with at least 10 skill slots switch books, and never mid-combo or during a
    /// super jump start.
    /// </summary>
    void BookChange()
    {        
        if (skill_index_last >= 0 || character.IsSuperJumpStart() == true || character.info.is_player == false || character.info.skill_list.skill_slot_max < 10)
            return;

        int cur_slot_offset = character.info.skill_list.GetSlotIndexOffset();

        // A switch is due when the term has run out or no skill in the current book is off
        // cooldown.
        if (m_NextBookChangeTerm < Time.fixedTime || (GetCurBookSkillCoolTimePossible(cur_slot_offset) == false))
        {
            int next_slot_offset = cur_slot_offset;
            // Books start every 5 slots; with BOOK_COUNT 2 the loop rerolls until it lands on the
            // other book, so offset 0 always leads to 5. An offset other than 0 or 5 leaves the
            // loop on the first roll.
            while (cur_slot_offset == next_slot_offset)
            {
                const int BOOK_COUNT = 2;
                int book_index = Random.Range(0, BOOK_COUNT);
                next_slot_offset = book_index * 5;
            }

            // The book changes only if the new one has a ready skill, but the term is reset either
            // way.
            if(GetCurBookSkillCoolTimePossible(next_slot_offset))
                character.SkillBookOffset(next_slot_offset);

            m_NextBookChangeTerm = CalcUpdateTerm( m_BookChangeTerm);
        }
    }

    bool GetCurBookSkillCoolTimePossible(int offset)
    {
        int skill_infos_length = skill_infos.Length;
        for (int i = 0; i < skill_infos_length; i++)
        {
            // For each table entry, looks at the first skill of its combo in the book at this
            // offset; returns true as soon as one is ready.
            int book_index = character.info.skill_list.CalcBookIndex(offset, i);
            int combo_index = character.info.skill_list.CalcComboIndex(offset, i);

            Skill skill = character.info.skill_list.GetFirstSkill(book_index, combo_index);
            if (skill != null && skill.IsCoolTimePossible() == true)
                return true;
        }
        return false;
    }

    void SkillReserve()
    {
        if (enabled == false)
            return;

        // Retries every 0.01 s while the cast fails and a super jump has started; disabling the
        // component ends the chain.
        if(character.Skill(skill_index_last) == false && character.IsSuperJumpStart() == true)
        {
            Invoke("SkillReserve", 0.01f);
        }
    }

    void On_Skill(Character character, int slot, int book, int combo, int index)
    {
        if (slot < 0)
            return;

        // Slots wrap modulo 5, so a slot in the second book maps to its book-local index; slot 7
        // becomes 2.
        slot %= 5;
        Skill first_skill = character.info.skill_list.GetSelectedFirstSkill(slot);
        Skill next_skill = character.info.skill_list.GetSelectedNextSkill(slot);
        // Identical first and next skills mean the combo restarts, so no combo is pending.
        if(first_skill == next_skill)
            skill_index_last = -1;
        else
        {
            skill_index_last = slot;

            // An air follow-up is reserved for half a second later.
            if (next_skill != null && next_skill.tb_skill.IsAir() == true)
            {                
                Invoke("SkillReserve", 0.5f);
            }
        }
    }    

    void On_SkillCancel()
    {
        skill_index_last = -1;
    }
} //---------------------------------------------------------------------
