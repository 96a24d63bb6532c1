/*
 * Builds and steps through a character's skills from its creature table: one basic-attack chain
 * plus one combo chain per slot, where the slot equals book times five plus combo. Each chain
 * remembers which step comes next and when it last advanced. Once more than COMBO_KEEP_TIME
 * seconds have passed, the next request starts the chain over. A slot offset shifts which slots
 * the selected-slot methods address. Every created skill is also indexed by its key, which Get,
 * cooldown and passive handling use.
 */
using System.Collections.Generic;
using UnityEngine;

public class Skill_List
{
    public class BOOK_COMBO_INDEX
    {
        public int book;
        public int combo;
        public int key;

        public void Init(int _key)
        {
            key = _key;
            book = Skill.KeyBook(_key);
            combo = Skill.KeyCombo(_key);
        }
    }

    public class SKILL_BOOK
    {
        public _TABLE_SKILL_BOOK tb_skill_book;
        public int book_level;
    }

    public delegate void CancelHandler();
    public delegate void OffsetChangeHandler(int offset);

    public const int SLOT_PER_BOOK = 5;
    const float COMBO_KEEP_TIME = 1.5f;

    public CancelHandler On_Cancel;
    public CancelHandler On_CoolTimeInit;
    public OffsetChangeHandler On_BookComboIndexOffsetChange;
    public Skill fired_skill;
    public int skill_sequence_index;
    public SKILL_BOOK[] skill_books = new SKILL_BOOK[0];

    Character character;
    Skill[] basic = new Skill[0];
    int basic_next;
    float basic_time;
    /// <summary>
    /// These three lists run in parallel, with one entry per slot.
    /// </summary>
    List<Skill[]> chains = new List<Skill[]>();
    List<int> chain_next = new List<int>();
    List<float> chain_time = new List<float>();
    int slot_index_offset;
    Dictionary<int, Skill> skills = new Dictionary<int, Skill>();

    public int skill_slot_max { get { return chains.Count; } }

    public Skill_List(Character _character)
    {
        character = _character;
        _TABLE_CREATURE tb_creature = character == null ? null : character.info.tb_creature;
        if (tb_creature == null) return;
        // The basic chain uses book -1, which keeps it apart from the slot chains.
        basic = CreateChain(tb_creature.dwBasicSkill_index, -1, 0);
        for (int i = 0; i < tb_creature.dwSkill_index.Length; i++)
        {
            // Example: the eighth entry, i 7, becomes book 1, combo 2, slot 7.
            chains.Add(CreateChain(tb_creature.dwSkill_index[i], i / SLOT_PER_BOOK, i % SLOT_PER_BOOK));
            chain_next.Add(0);
            chain_time.Add(0f);
        }
        _TABLE_SKILL_BOOK tb_skill_book = TableManager.Inst.m_TABLE_SKILL_BOOK.Find(tb_creature.dwID);
        // Rounds up, so seven chains give two books; all books share one table row and differ only
        // in level.
        skill_books = new SKILL_BOOK[(chains.Count + SLOT_PER_BOOK - 1) / SLOT_PER_BOOK];
        for (int i = 0; i < skill_books.Length; i++)
        {
            skill_books[i] = new SKILL_BOOK();
            skill_books[i].tb_skill_book = tb_skill_book;
            skill_books[i].book_level = i + 1;
        }
    }

    /// <summary>
    /// An index of zero gives an empty chain. A combo row yields up to five skills, with missing
    /// ones skipped so the indices stay contiguous; otherwise the index is read as a single skill
    /// row. A later skill with the same key replaces the earlier one in the lookup.
    /// </summary>
    Skill[] CreateChain(uint index, int book, int combo)
    {
        List<Skill> list = new List<Skill>();
        _TABLE_SKILL_COMBO tb_combo = index == 0 ? null : TableManager.Inst.m_TABLE_SKILL_COMBO.Find(index);
        if (tb_combo != null)
        {
            for (int i = 0; i < 5; i++)
            {
                _TABLE_SKILL tb_skill = TableManager.Inst.m_TABLE_SKILL.Find(tb_combo.GetSkillTableIndex(i));
                if (tb_skill != null) list.Add(new Skill(tb_skill, book, combo, list.Count));
            }
        }
        else if (index != 0)
        {
            _TABLE_SKILL tb_skill = TableManager.Inst.m_TABLE_SKILL.Find(index);
            if (tb_skill != null) list.Add(new Skill(tb_skill, book, combo, 0));
        }
        for (int i = 0; i < list.Count; i++) skills[list[i].key] = list[i];
        return list.ToArray();
    }

    int Slot(int book, int combo) { return book * SLOT_PER_BOOK + combo; }
    /// <summary>
    /// Empty chains are not usable slots, so lookups on them return null.
    /// </summary>
    bool IsSlot(int slot) { return slot >= 0 && slot < chains.Count && chains[slot].Length > 0; }

    public int GetSlot(int book, int combo) { return Slot(book, combo) - slot_index_offset; }
    public int GetSlotIndexOffset() { return slot_index_offset; }
    public int CalcBookIndex(int offset, int slot) { return (offset + slot) / SLOT_PER_BOOK; }
    public int CalcComboIndex(int offset, int slot) { return (offset + slot) % SLOT_PER_BOOK; }
    public int GetSlotBundleIndex() { return slot_index_offset / SLOT_PER_BOOK; }
    public bool IsLastSlotBundle() { return slot_index_offset + SLOT_PER_BOOK >= chains.Count; }

    public void SetSlotIndexOffset(int offset)
    {
        // Out-of-range offsets fall back to 0; with no chains, only 0 is accepted.
        if (offset < 0 || offset >= Mathf.Max(chains.Count, 1)) offset = 0;
        slot_index_offset = offset;
        if (On_BookComboIndexOffsetChange != null) On_BookComboIndexOffsetChange(offset);
    }

    public Skill Get(int key)
    {
        Skill skill;
        return skills.TryGetValue(key, out skill) ? skill : null;
    }

    public Skill GetBasicSkill()
    {
        if (basic.Length == 0) return null;
        // The basic chain restarts whenever the keep time has passed since its last Advance, even
        // when it is at step zero.
        if (Time.time - basic_time > COMBO_KEEP_TIME) basic_next = 0;
        return basic[basic_next % basic.Length];
    }

    public Skill GetFiredSkill() { return fired_skill; }

    public Skill GetFirstSkill(int book, int combo)
    {
        int slot = Slot(book, combo);
        return IsSlot(slot) ? chains[slot][0] : null;
    }

    public Skill GetNextSkill(int book, int combo)
    {
        int slot = Slot(book, combo);
        if (!IsSlot(slot)) return null;
        // Only a chain that is already past its first step is reset once the keep time has passed.
        if (chain_next[slot] != 0 && Time.time - chain_time[slot] > COMBO_KEEP_TIME) chain_next[slot] = 0;
        return chains[slot][chain_next[slot] % chains[slot].Length];
    }

    public Skill GetNextSkill(Skill skill)
    {
        if (skill == null) return null;
        // Unlike Advance, this does not wrap: the last step of a chain has no next skill.
        Skill[] chain = skill.book < 0 ? basic : (IsSlot(Slot(skill.book, skill.combo)) ? chains[Slot(skill.book, skill.combo)] : null);
        return chain == null || skill.index + 1 >= chain.Length ? null : chain[skill.index + 1];
    }

    public Skill GetSelectedFirstSkill(int slot)
    {
        // Example: offset 5 and slot 2 address book 1, combo 2.
        return GetFirstSkill(CalcBookIndex(slot_index_offset, slot), CalcComboIndex(slot_index_offset, slot));
    }

    public Skill GetSelectedNextSkill(int slot)
    {
        return GetNextSkill(CalcBookIndex(slot_index_offset, slot), CalcComboIndex(slot_index_offset, slot));
    }

    public int GetComboRemain(Skill skill)
    {
        if (skill == null) return 0;
        int slot = Slot(skill.book, skill.combo);
        // A basic skill maps to a negative slot, so its remaining count is 0.
        return IsSlot(slot) ? chains[slot].Length - skill.index - 1 : 0;
    }

    public void Advance(Skill skill)
    {
        // The sequence counter grows on every call, including calls for skills in no usable slot.
        skill_sequence_index++;
        if (skill.book < 0)
        {
            // Steps past the end wrap to the chain's start; the Max keeps the modulo away from
            // zero.
            basic_next = (skill.index + 1) % Mathf.Max(basic.Length, 1);
            basic_time = Time.time;
            return;
        }
        int slot = Slot(skill.book, skill.combo);
        if (!IsSlot(slot)) return;
        chain_next[slot] = (skill.index + 1) % chains[slot].Length;
        chain_time[slot] = Time.time;
    }

    public void Cancel()
    {
        // Clears the next-step indices but leaves the timestamps.
        for (int i = 0; i < chain_next.Count; i++) chain_next[i] = 0;
        basic_next = 0;
        if (On_Cancel != null) On_Cancel();
    }

    public void CoolTimeInit()
    {
        foreach (Skill skill in skills.Values) skill.CoolTimeInit();
        if (On_CoolTimeInit != null) On_CoolTimeInit();
    }

    public void WarmUp()
    {
        foreach (Skill skill in skills.Values) skill.WarmUp();
    }

    public void PassiveApply()
    {
        // Needs a non-null character, which the constructor does not require. The creature's own
        // passive list is applied first, then each passive skill found in the chains.
        _TABLE_CREATURE tb_creature = character.info.tb_creature;
        if (tb_creature != null)
            foreach (uint index in tb_creature.dwPassive_Skill_index) if (index != 0) character.AuraApply(character, TableManager.Inst.m_TABLE_SKILL.Find(index), 0, false);
        foreach (Skill skill in skills.Values)
            if (skill.IsPassive()) character.AuraApply(character, skill.tb_skill, 0, false);
    }

    public void PassiveUnApply()
    {
        _TABLE_CREATURE tb_creature = character.info.tb_creature;
        if (tb_creature != null)
            foreach (uint index in tb_creature.dwPassive_Skill_index) if (index != 0) character.AuraUnApply(character, TableManager.Inst.m_TABLE_SKILL.Find(index), false);
        foreach (Skill skill in skills.Values)
            if (skill.IsPassive()) character.AuraUnApply(character, skill.tb_skill, false);
    }
}
