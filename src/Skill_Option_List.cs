/*
 * Tracks the skill options granted by the items an avatar has equipped and keeps a running total
 * per skill index and option type. Entries come from an item's skill option tables through the Add
 * overloads and leave through the matching Del overloads, and each change recalculates the total
 * for the affected skill and type. GetValue and GetAuraInfo read only those totals. The character
 * constructor loads the currently equipped items and then follows equip and unequip events until
 * the character is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

//스킬옵션 정보 리스크
public class Skill_Option_List
{
    /// <summary>
    /// Null when built from ids alone, which makes the equip and unequip handlers ignore every
    /// event.
    /// </summary>
    public Character character;
    public uint orig_player_id;
    public int avatar_serial;
    //                   스킬인덱스    타입            아이템시퀀스
    private Dictionary<uint, Dictionary<uint, List<_TABLE_ITEM_SKILL_OPTION.INFO>>> option_infos = new Dictionary<uint, Dictionary<uint, List<_TABLE_ITEM_SKILL_OPTION.INFO>>>();
    //                    스킬인덱스    타입            합산
    private Dictionary<uint, Dictionary<uint, _TABLE_ITEM_SKILL_OPTION.INFO>> total_option_infos = new Dictionary<uint, Dictionary<uint, _TABLE_ITEM_SKILL_OPTION.INFO>>(); //합산된 정보

    /// <summary>
    /// Does nothing beyond storing the character unless it is an avatar; only avatars subscribe to
    /// item events and load their equipped items.
    /// </summary>
    public Skill_Option_List(Character _character)
    {
        character = _character;
        if (character && character.info.is_avatar)
        {
            orig_player_id = (uint)character.info.orig_player_id;
            avatar_serial = (int)character.info.serial;
            AddDelegate();
            Init();
        }
    }

    /// <summary>
    /// Subscribes to nothing and loads nothing; the caller must call Init to fill the options.
    /// </summary>
    public Skill_Option_List(uint _orig_player_id, int _avatar_serial)
    {
        character = null;
        orig_player_id = _orig_player_id;
        avatar_serial = _avatar_serial;

    }

    public void Init()
    {
        Init_Skill_Option(SingletonBase<ItemMng>.Inst.GetAvatarItemSerials(orig_player_id, avatar_serial));
    }


    void On_Destroy(Character character)
    {
        DelDelegate();
    }

    //아이템 장착 이벤트를 추가
    void AddDelegate()
    {
        if (character)
        {
            uint orig_player_id = (uint)character.info.orig_player_id;
            int avatar_serial = (int)character.info.serial;

            if (character.info.is_avatar && orig_player_id > 0u && avatar_serial > 0)
            {
                SingletonBase<ItemMng>.Inst.On_EquipItemAvatar[orig_player_id, avatar_serial] += On_EquipItemAvatar;
                SingletonBase<ItemMng>.Inst.On_UnEquipItemAvatar[orig_player_id, avatar_serial] += On_UnEquipItemAvatar;
            }

            // Subscribed even when the ids fail the check above, so DelDelegate still runs when
            // the character is destroyed.
            character.On_Destroy += On_Destroy;
        }
    }

    void DelDelegate()
    {
        if (character)
        {
            uint orig_player_id = (uint)character.info.orig_player_id;
            int avatar_serial = (int)character.info.serial;

            // Uses Get instead of Inst and checks it first, so unsubscribing is skipped when no
            // ItemMng instance is returned.
            if (SingletonBase<ItemMng>.Get && character.info.is_avatar && orig_player_id > 0u && avatar_serial > 0)
            {
                SingletonBase<ItemMng>.Get.On_EquipItemAvatar[orig_player_id, avatar_serial] -= On_EquipItemAvatar;
                SingletonBase<ItemMng>.Get.On_UnEquipItemAvatar[orig_player_id, avatar_serial] -= On_UnEquipItemAvatar;
            }

            character.On_Destroy -= On_Destroy;
        }
    }

    void Init_Skill_Option(List<int> nSerials)
    {
        if (nSerials == null) { return; }

        // Clears only the per-item entries; totals are rebuilt key by key as each entry is added
        // below.
        option_infos.Clear();

        for (int i = 0; i < nSerials.Count; i++)
        {
            int nSerial = nSerials[i];
            Add(nSerial);
        }
    }

    void Add(int nSerial)
    {
        Item item = SingletonBase<ItemMng>.Inst.GetItem(orig_player_id, nSerial);

        if (item == null) { return; }

        for (int i = 0, imax = item.tb_item_skill_option_list.Count; i < imax; ++i)
        {
            Add(item.tb_item_skill_option_list[i]);
        }
    }

    void Add(_TABLE_ITEM_SKILL_OPTION tb_item_skill_option)
    {
        for (int i = 0, imax = tb_item_skill_option.infos.Length; i < imax; ++i)
        {
            Add(tb_item_skill_option.infos[i]);
        }
    }

    public void Add(_TABLE_ITEM_SKILL_OPTION.INFO tb_item_skill_option_info)
    {
        uint dwSkill_index = tb_item_skill_option_info.dwSkill_index;
        uint dwType = tb_item_skill_option_info.dwType;

        // Entries with a zero skill index or zero type are ignored. Duplicates are kept, so the
        // same entry added twice counts twice in the total.
        if (dwSkill_index == 0u || dwType == 0u) { return; }

        if (!option_infos.ContainsKey(dwSkill_index)) { option_infos[dwSkill_index] = new Dictionary<uint, List<_TABLE_ITEM_SKILL_OPTION.INFO>>(); }
        if (!option_infos[dwSkill_index].ContainsKey(dwType)) { option_infos[dwSkill_index][dwType] = new List<_TABLE_ITEM_SKILL_OPTION.INFO>(); }

        option_infos[dwSkill_index][dwType].Add(tb_item_skill_option_info);

        // The total is recalculated after every single entry, so an item with several entries
        // recalculates several times.
        CalcOption(dwSkill_index, dwType);
    }

    void Del(int nSerial)
    {
        Item item = SingletonBase<ItemMng>.Inst.GetItem(orig_player_id, nSerial);

        if (item == null) { return; }

        for (int i = 0, imax = item.tb_item_skill_option_list.Count; i < imax; ++i)
        {
            Del(item.tb_item_skill_option_list[i]);
        }
    }

    void Del(_TABLE_ITEM_SKILL_OPTION tb_item_skill_option)
    {
        for (int i = 0, imax = tb_item_skill_option.infos.Length; i < imax; ++i)
        {
            Del(tb_item_skill_option.infos[i]);
        }
    }

    public void Del(_TABLE_ITEM_SKILL_OPTION.INFO tb_item_skill_option_info)
    {
        if (tb_item_skill_option_info == null) { return; }

        uint dwSkill_index = tb_item_skill_option_info.dwSkill_index;
        uint dwType = tb_item_skill_option_info.dwType;

        // Missing keys are ignored, and a list left empty by removal stays in place, so IsIn still
        // reports it.
        if (dwSkill_index == 0u || dwType == 0u || !IsIn(dwSkill_index, dwType)) { return; }

        // Removes only the first matching entry; for example, with entries worth 5 and 3, removing
        // the 5 leaves a total of 3.
        option_infos[dwSkill_index][dwType].Remove(tb_item_skill_option_info);

        CalcOption(tb_item_skill_option_info.dwSkill_index, tb_item_skill_option_info.dwType);
    }

    /// <summary>
    /// Counts a key as present even if its list is empty.
    /// </summary>
    public bool IsIn(uint skill_index, uint type)
    {
        if (!option_infos.ContainsKey(skill_index)) { return false; }
        if (!option_infos[skill_index].ContainsKey(type)) { return false; }

        return true;
    }

    public List<_TABLE_ITEM_SKILL_OPTION.INFO> Get(uint skill_index, uint type)
    {
        if (IsIn(skill_index, type)) { return option_infos[skill_index][type]; }

        // Integer division drops the last digit, so skill 1234 falls back to the entries stored
        // under 123. The fallback happens only when no list, not even an empty one, exists for the
        // full index.
        skill_index /= 10u;     //각성여도 비각성 스킬 효과에 영향

        if (IsIn(skill_index, type)) { return option_infos[skill_index][type]; }

        return null;
    }

    //최종 합산
    public float GetValue(uint skill_index, uint type)
    {
        float value = 0f;

        if (total_option_infos.ContainsKey(skill_index) && total_option_infos[skill_index].ContainsKey(type))
        {
            value = total_option_infos[skill_index][type].fValue;
        }

        return value;
    }

    /// <summary>
    /// Returns null, not an empty aura, when no total exists.
    /// </summary>
    public AuraInfo GetAuraInfo(uint skill_index, uint type)
    {
        if (total_option_infos.ContainsKey(skill_index) && total_option_infos[skill_index].ContainsKey(type))
        {
            return total_option_infos[skill_index][type].aura_info;
        }

        return null;
    }

    /// <summary>
    /// Creates the total entry on first use and resets it before summing, so totals are always
    /// rebuilt from the current lists rather than adjusted.
    /// </summary>
    public void CalcOption(uint skill_index, uint type)
    {
        if (!total_option_infos.ContainsKey(skill_index)) { total_option_infos[skill_index] = new Dictionary<uint, _TABLE_ITEM_SKILL_OPTION.INFO>(); }
        if (!total_option_infos[skill_index].ContainsKey(type)) { total_option_infos[skill_index][type] = new _TABLE_ITEM_SKILL_OPTION.INFO(); }

        total_option_infos[skill_index][type].Init();

        total_option_infos[skill_index][type].dwSkill_index = skill_index;
        total_option_infos[skill_index][type].dwType = type;

        // Totals are stored under the requested skill index even when Get found its entries under
        // the index divided by ten.
        CalcValue(skill_index, type);
        CalcAuraInfo(skill_index, type);
    }

    public void CalcValue(uint skill_index, uint type)
    {
        float value = 0f;

        List<_TABLE_ITEM_SKILL_OPTION.INFO> list = Get(skill_index, type);

        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                // Sums all entries; two entries worth 5 and 3 give a total of 8.
                value += list[i].fValue;
            }
        }
        total_option_infos[skill_index][type].fValue = value;
    }

    public void CalcAuraInfo(uint skill_index, uint type)
    {
        List<_TABLE_ITEM_SKILL_OPTION.INFO> list = Get(skill_index, type);

        // With no list found, aura_info is left as CalcOption's Init left it.
        if (list != null)
        {
            total_option_infos[skill_index][type].aura_info.Init();

            for (int i = 0; i < list.Count; i++)
            {
                total_option_infos[skill_index][type].aura_info.Add(list[i].aura_info);
            }
        }
    }

    //아이템 장착시
    public void On_EquipItemAvatar(uint dwPlayerID, int nAvatarSerial, int nEquip_slot, int nSerial)
    {
        // Events carry ids for any player and avatar, so only those matching this list's ids are
        // applied.
        if (character != null && orig_player_id == dwPlayerID && avatar_serial == nAvatarSerial)
        {
            Add(nSerial);
        }
    }

    //아이템 해제시
    public void On_UnEquipItemAvatar(uint dwPlayerID, int nAvatarSerial, int nEquip_slot, int nSerial)
    {
        if (character != null && orig_player_id == dwPlayerID && avatar_serial == nAvatarSerial)
        {
            Del(nSerial);
        }
    }
}
