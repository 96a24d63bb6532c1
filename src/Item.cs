/*
 * Wraps one owned record of a player and joins it to the game tables; each constructor fills just
 * one record field. Items, monster items, costumes and materials go through SetItem, which starts
 * from the item row and reaches the creature row, while monsters, avatars and siege units go
 * through SetCreature, which goes the other way. Both end in CalcAbility, which reads enchant from
 * the record, so every constructor stores its record before the lookup. The value properties take
 * their field from whichever record is set, tested in a fixed order. The widget methods keep at
 * most one UIItem per screen id.
 */
using System.Collections.Generic;
using UnityEngine;
using JalbeRix;
using JalbeRix.Struct;

/// <summary>
/// One thing a player owns: an item, monster, avatar, costume, material, monster item or siege
/// unit, with its table rows and the widgets that show it.
/// </summary>
public class Item
{
    // Whose it is, and where it is worn: on an avatar slot, or on a monster for monster items.
    public class EQUIP_INFO
    {
        /// <summary>
        /// Owner of the thing; Clear leaves it alone, so player_id still answers after an unequip.
        /// </summary>
        public uint dwPlayerID;
        /// <summary>
        /// Non-zero while an avatar wears the thing; Is_Equip reads this and nMonsterSerial.
        /// </summary>
        public int nAvatarSerial;
        public int nMonsterSerial;
        /// <summary>
        /// Avatar slots use _TABLE_ITEM.SLOT numbers as ItemMng sets them; monster items take the
        /// slot passed to ItemMng.EquipItemMonster.
        /// </summary>
        public int nEquip_slot;

        /// <summary>
        /// Resets only the placement fields, so Is_Equip turns false while the owner stays.
        /// </summary>
        public void Clear()
        {
            nAvatarSerial = 0;
            nMonsterSerial = 0;
            nEquip_slot = 0;
        }
    }

    /// <summary>
    /// ItemMng hands this object from a replaced Item to its successor, so the new Item keeps owner
    /// and placement and both Items then refer to the same EQUIP_INFO.
    /// </summary>
    public EQUIP_INFO info = new EQUIP_INFO();
    public uint player_id { get { return info.dwPlayerID; } }

    /// <summary>
    /// Each constructor sets just one of these record fields; the Is_ properties and the value
    /// getters test them for null to tell the kind.
    /// </summary>
    public _ITEM_DATA item_data;
    public _MONSTER_DATA monster_data;
    public _AVATAR_DATA avatar_data;
    public _COSTUME_DATA costume_data;
    public _MATERIAL_DATA material_data;
    public _MONSTER_ITEM_DATA monster_item_data;
    public _SIEGE_TRAP_DATA siege_trap_data;
    public _SIEGE_GUARD_DATA siege_guard_data;
    public _SIEGE_ORDNANCE_DATA siege_ordnance_data;
    public _SIEGE_SERVANT_DATA siege_servant_data;
    public _SKILL_COMBO skill_combo;

    /// <summary>
    /// Table rows found by SetItem or SetCreature, any of which may stay null when a lookup misses.
    /// tb_ability is filled only for creature-based records and tb_item_ability only for item-based
    /// ones, which decides the base CalcAbility starts from.
    /// </summary>
    public _TABLE_ITEM tb_item;
    public _TABLE_CREATURE tb_creature;
    public _TABLE_ABILITY tb_ability;
    public _TABLE_ITEM_ABILITY tb_item_ability;
    /// <summary>
    /// Skills in lookup order: the item's use skill for item-based records, the creature's skill
    /// list for creatures; ids not in the table are dropped.
    /// </summary>
    public List<_TABLE_SKILL> tb_skills = new List<_TABLE_SKILL>();
    public List<_TABLE_ITEM_SKILL_OPTION> tb_item_skill_option_list = new List<_TABLE_ITEM_SKILL_OPTION>();
    /// <summary>
    /// Starts empty so CalcAbility can loop without a null test; SetItem swaps in the record's own
    /// array when it has one, so this then refers to the same array as nRandomAbil.
    /// </summary>
    public int[] random_ability = new int[0];
    /// <summary>
    /// Result of CalcAbility; it stays in its fresh state when the leading item or creature row is
    /// missing, because the set-up methods return before calling CalcAbility.
    /// </summary>
    public _TABLE_ABILITY_INFO total_ability_info = new _TABLE_ABILITY_INFO();

    public GameDataStruct.UPGRADE_TIME upgrade_time = new GameDataStruct.UPGRADE_TIME();
    public bool is_lock;
    public bool is_siege_equip;
    public bool is_guildwar_equip;

    /// <summary>
    /// At most one widget per screen id; an entry may still hold a widget whose object was
    /// destroyed.
    /// </summary>
    private readonly Dictionary<UIMng.UIID, UIItem> m_UIs = new Dictionary<UIMng.UIID, UIItem>();

    /// <summary>
    /// Each constructor stores its record before calling the set-up method, because CalcAbility
    /// reads enchant from that record.
    /// </summary>
    public Item(uint player_id, _ITEM_DATA data)
    {
        info.dwPlayerID = player_id;
        item_data = data;
        SetItem(data.nItemID, data.nRandomAbil, data.nRandomSkill);
    }
    public Item(uint player_id, _MONSTER_ITEM_DATA data)
    {
        info.dwPlayerID = player_id;
        monster_item_data = data;
        SetItem(data.nItemID, null, null);
    }
    public Item(uint player_id, _COSTUME_DATA data)
    {
        info.dwPlayerID = player_id;
        costume_data = data;
        SetItem(data.nCostumeID, data.nRandomAbil, null);
    }
    public Item(uint player_id, _MATERIAL_DATA data)
    {
        info.dwPlayerID = player_id;
        material_data = data;
        SetItem(data.nItemID, null, null);
    }
    public Item(uint player_id, _MONSTER_DATA data)
    {
        info.dwPlayerID = player_id;
        monster_data = data;
        SetCreature(data.nMonsterID);
    }
    public Item(uint player_id, _AVATAR_DATA data)
    {
        info.dwPlayerID = player_id;
        avatar_data = data;
        SetCreature(data.nAvatarID);
    }
    public Item(uint player_id, _SIEGE_TRAP_DATA data)
    {
        info.dwPlayerID = player_id;
        siege_trap_data = data;
        SetCreature(data.nMonsterID);
    }
    public Item(uint player_id, _SIEGE_GUARD_DATA data)
    {
        info.dwPlayerID = player_id;
        siege_guard_data = data;
        SetCreature(data.nMonsterID);
    }
    public Item(uint player_id, _SIEGE_ORDNANCE_DATA data)
    {
        info.dwPlayerID = player_id;
        siege_ordnance_data = data;
        SetCreature(data.nMonsterID);
    }
    public Item(uint player_id, _SIEGE_SERVANT_DATA data)
    {
        info.dwPlayerID = player_id;
        siege_servant_data = data;
        SetCreature(data.nMonsterID);
    }

    /// <summary>
    /// Looks up the item row, then the creature row, ability row and use skill it points to,
    /// collects the random skill options by id, and finally computes the totals. A missing item row
    /// leaves every other row null and the totals uncomputed. Null array arguments keep the
    /// defaults, and unknown option ids are skipped, so three ids with one unknown give two
    /// options.
    /// </summary>
    private void SetItem(int item_id, int[] random_abilities, int[] random_skills)
    {
        tb_item = TableManager.Inst.m_TABLE_ITEM.Find(item_id);
        if (tb_item == null)
            return;
        tb_creature = TableManager.Inst.m_TABLE_CREATURE.Find(tb_item.dwCreature_index);
        tb_item_ability = TableManager.Inst.m_TABLE_ITEM_ABILITY.Find(tb_item.dwItem_Ability_index);
        _TABLE_SKILL tb_skill = TableManager.Inst.m_TABLE_SKILL.Find(tb_item.dwUseSkillID);
        if (tb_skill != null)
            tb_skills.Add(tb_skill);

        if (random_abilities != null) random_ability = random_abilities;
        if (random_skills != null)
        {
            foreach (int id in random_skills)
            {
                _TABLE_ITEM_SKILL_OPTION option = TableManager.Inst.m_TABLE_ITEM_SKILL_OPTION.Find(id);
                if (option != null) tb_item_skill_option_list.Add(option);
            }
        }
        CalcAbility();
    }

    /// <summary>
    /// Mirror of SetItem for creature-based records: the creature row leads to its item row, its
    /// ability row and each listed skill, and unknown skill ids are skipped.
    /// </summary>
    private void SetCreature(int creature_id)
    {
        tb_creature = TableManager.Inst.m_TABLE_CREATURE.Find(creature_id);
        if (tb_creature == null)
            return;
        tb_item = TableManager.Inst.m_TABLE_ITEM.Find(tb_creature.dwItem_index);
        tb_ability = TableManager.Inst.m_TABLE_ABILITY.Find(tb_creature.dwAbility_index);
        foreach (uint skill in tb_creature.dwSkill_index)
        {
            _TABLE_SKILL tb_skill = TableManager.Inst.m_TABLE_SKILL.Find(skill);
            if (tb_skill != null) tb_skills.Add(tb_skill);
        }
        CalcAbility();
    }

    // Base (creature or item) ability with the enchant and the random abilities added.
    public void CalcAbility()
    {
        total_ability_info.Init_0();
        if (tb_ability != null) total_ability_info.Copy(tb_ability.info);
        else if (tb_item_ability != null) total_ability_info.Copy(tb_item_ability.info);
        // Enchant comes from the record through the enchant property, so the record must be stored
        // before this runs.
        Ability.ItemEnchantAbilityApply(ref total_ability_info, enchant);
        // Each random id adds its row to the totals; ids missing from the table are skipped.
        foreach (int id in random_ability)
        {
            _TABLE_ITEM_RANDOM_ABILITY tb_random = TableManager.Inst.m_TABLE_ITEM_RANDOM_ABILITY.Find(id);
            if (tb_random != null) total_ability_info.Add(tb_random);
        }
    }

    #region Values

    /// <summary>
    /// The first non-null record in this order wins. A material has no serial, so its item id is
    /// returned instead, the same key ItemMng files materials under; 0 means no record.
    /// </summary>
    public int serial
    {
        get
        {
            if (item_data != null) return item_data.nSerial;
            if (monster_data != null) return monster_data.nSerial;
            if (avatar_data != null) return avatar_data.nSerial;
            if (costume_data != null) return costume_data.nSerial;
            if (monster_item_data != null) return monster_item_data.nSerial;
            if (siege_trap_data != null) return siege_trap_data.nSerial;
            if (siege_guard_data != null) return siege_guard_data.nSerial;
            if (siege_ordnance_data != null) return siege_ordnance_data.nSerial;
            if (siege_servant_data != null) return siege_servant_data.nSerial;
            if (material_data != null) return material_data.nItemID;
            return 0;
        }
    }

    /// <summary>
    /// Only creature-based records carry a level; items, costumes, materials and monster items
    /// report 0.
    /// </summary>
    public int level
    {
        get
        {
            if (monster_data != null) return monster_data.nLevel;
            if (avatar_data != null) return avatar_data.nLevel;
            if (siege_trap_data != null) return siege_trap_data.nLevel;
            if (siege_guard_data != null) return siege_guard_data.nLevel;
            if (siege_ordnance_data != null) return siege_ordnance_data.nLevel;
            if (siege_servant_data != null) return siege_servant_data.nLevel;
            return 0;
        }
    }

    /// <summary>
    /// Avatars, costumes, materials, ordnance and servants have no enchant here and read 0.
    /// </summary>
    public int enchant
    {
        get
        {
            if (item_data != null) return item_data.nEnchant;
            if (monster_data != null) return monster_data.nEnchant;
            if (monster_item_data != null) return monster_item_data.nEnchant;
            if (siege_trap_data != null) return siege_trap_data.nEnchant;
            if (siege_guard_data != null) return siege_guard_data.nEnchant;
            return 0;
        }
        // Writes every non-null record, which with one record per Item is the one in use. It does
        // not rerun CalcAbility, so total_ability_info keeps the old enchant until that is called.
        set
        {
            if (item_data != null) item_data.nEnchant = value;
            if (monster_data != null) monster_data.nEnchant = value;
            if (monster_item_data != null) monster_item_data.nEnchant = value;
            if (siege_trap_data != null) siege_trap_data.nEnchant = value;
            if (siege_guard_data != null) siege_guard_data.nEnchant = value;
        }
    }

    /// <summary>
    /// Stackable kinds return their stored count, materials first; monsters, avatars and siege
    /// units count as 1.
    /// </summary>
    public int count
    {
        get
        {
            if (material_data != null) return material_data.nCount;
            if (item_data != null) return item_data.nCount;
            if (costume_data != null) return costume_data.nCount;
            if (monster_item_data != null) return monster_item_data.nCount;
            return 1;
        }
    }

    public int step { get { return tb_item != null ? (int)tb_item.dwStep : 0; } }
    public uint creature_table_index { get { return tb_creature != null ? tb_creature.dwID : 0; } }

    /// <summary>
    /// Only ordnance and servants wear down; duration_max and duration_cost come from the creature
    /// row instead.
    /// </summary>
    public int duration
    {
        get
        {
            if (siege_ordnance_data != null) return siege_ordnance_data.nDurability;
            if (siege_servant_data != null) return siege_servant_data.nDurability;
            return 0;
        }
    }

    public uint duration_max { get { return tb_creature != null ? tb_creature.dwDurability : 0; } }
    public uint duration_cost { get { return tb_creature != null ? tb_creature.dwDurabilityCost : 0; } }

    /// <summary>
    /// Reads the record's own nRandomAbil and returns the type of the first id found in the table,
    /// skipping unknown ids; 0 when this is not an item or nothing matches.
    /// </summary>
    public int get_TypeRandomAbility()
    {
        if (item_data == null) return 0;
        foreach (int id in item_data.nRandomAbil)
        {
            _TABLE_ITEM_RANDOM_ABILITY tb_random = TableManager.Inst.m_TABLE_ITEM_RANDOM_ABILITY.Find(id);
            if (tb_random != null) return (int)tb_random.dwType;
        }
        return 0;
    }

    public int getItemAbilityType()
    {
        return tb_item != null ? (int)tb_item.dwItemAbilityType : 0;
    }

    // A skill option is blind while the current avatar has not learnt its skill.
    public bool CheckSkillBlind(uint skill_index)
    {
        // With no current avatar every option is blind.
        _AVATAR_DATA avatar = SingletonBase<GameDataMng>.Inst.cur_avatar;
        if (avatar == null) return true;
        foreach (int skill in avatar.nSkill)
        {
            // Empty entries (0) are skipped. A learnt skill matches either exactly or after
            // dropping its last decimal digit, so a learnt 1203 unblinds option index 120 as well
            // as 1203.
            if (skill != 0 && ((uint)skill == skill_index || (uint)skill / 10 == skill_index)) return false;
        }
        return true;
    }

    #endregion

    #region Kinds and states

    public bool Is_Item { get { return item_data != null; } }
    public bool Is_Monster { get { return monster_data != null; } }
    public bool Is_Avatar { get { return avatar_data != null; } }
    public bool Is_Costume { get { return costume_data != null; } }
    public bool Is_Material { get { return material_data != null; } }
    public bool Is_Monster_Item { get { return monster_item_data != null; } }
    public bool Is_Siege_Trap { get { return siege_trap_data != null; } }
    public bool Is_Siege_Guard { get { return siege_guard_data != null; } }
    public bool Is_Siege_Ordnance { get { return siege_ordnance_data != null; } }
    public bool Is_Siege_Servant { get { return siege_servant_data != null; } }
    public bool Is_Skill_Combo { get { return skill_combo != null; } }
    public bool Is_Special { get { return tb_item != null && tb_item.dwItemType == (uint)_TABLE_ITEM.ITEM_TYPE.DUNGION_TICKET; } }

    /// <summary>
    /// Only avatar or monster placement counts here; siege and guild war places are tracked by
    /// their own flags.
    /// </summary>
    public bool Is_Equip { get { return info.nAvatarSerial != 0 || info.nMonsterSerial != 0; } }

    /// <summary>
    /// True when this serial stands as avatar or monster in one of the owner's teams from index
    /// first to last inclusive; indexes past the end of TeamData are ignored. A missing player or
    /// serial 0 gives false, so empty team entries holding 0 never match.
    /// </summary>
    private bool InTeams(int first, int last)
    {
        GameDataStruct._PLAYER_DATA player = SingletonBase<GameDataMng>.Inst.GetPlayerData(player_id);
        if (player == null || serial == 0) return false;
        for (int i = first; i <= last && i < player.user_data.TeamData.Length; ++i)
        {
            _TEAM_DATA team = player.user_data.TeamData[i];
            if (team.nAvatar == serial || System.Array.IndexOf(team.nMonster, serial) >= 0) return true;
        }
        return false;
    }

    /// <summary>
    /// For the ordinary teams only monsters count, while the challenge test below accepts any kind
    /// whose serial appears.
    /// </summary>
    public bool Is_Monster_Equip { get { return Is_Monster && InTeams(0, Define.MAX_TEAM - 1); } }
    public bool Is_Challenge_Equip { get { return InTeams(Define.CHALLENGE_TEAM_SLOT_1, Define.CHALLENGE_TEAM_SLOT_4); } }
    public bool Is_Siege_Equip { get { return is_siege_equip; } }
    public bool Is_Guildwar_Equip { get { return is_guildwar_equip; } }

    public bool Is_Lock { get { return is_lock; } }
    public bool Is_Item_Lock { get { return Is_Item && is_lock; } }
    public bool Is_Monster_Lock { get { return Is_Monster && is_lock; } }
    public bool Is_Monster_Item_Lock { get { return Is_Monster_Item && is_lock; } }

    /// <summary>
    /// Under way means neither normal nor complete; a finished upgrade is reported by
    /// Is_Upgrade_Complete instead.
    /// </summary>
    public bool Is_Upgrading { get { return !upgrade_time.is_normal && !upgrade_time.is_upgrade_complete; } }
    public bool Is_Upgrade_Complete { get { return upgrade_time.is_upgrade_complete; } }

    /// <summary>
    /// Enchanting needs an enchant row and stops below MAX_ENCHANT; the over form covers
    /// MAX_ENCHANT up to but not including MAX_ENCHANT_OVER, so the two never hold at once.
    /// </summary>
    public bool Is_Item_Enchant_Possigle { get { return Is_Item && tb_item != null && tb_item.dwEnchant_index != 0 && enchant < Define.MAX_ENCHANT; } }
    public bool Is_Item_Enchant_Over_Possible { get { return Is_Item && tb_item != null && tb_item.dwEnchant_index != 0 && enchant >= Define.MAX_ENCHANT && enchant < Define.MAX_ENCHANT_OVER; } }
    public bool is_Item_Upgrade_Possible { get { return Is_Item && tb_item != null && tb_item.dwCanUpgrade != 0 && tb_item.dwUpgradeItem != 0; } }
    /// <summary>
    /// Evolving needs an upgrade target, a soul requirement below MAX_SOUL and an enchant already
    /// at MAX_ENCHANT or above.
    /// </summary>
    public bool is_Item_Evolve_Possible { get { return Is_Item && tb_item != null && tb_item.dwUpgradeItem != 0 && tb_item.dwReqSoul < _TABLE_ITEM.MAX_SOUL && enchant >= Define.MAX_ENCHANT; } }
    public bool is_Monster_Item_Upgrade_Possible { get { return Is_Monster_Item && tb_item != null && tb_item.dwCanUpgrade != 0 && tb_item.dwUpgradeItem != 0; } }
    public bool Is_Monster_Item_Max_Soul { get { return Is_Monster_Item && tb_item != null && tb_item.dwReqSoul >= _TABLE_ITEM.MONSTER_ITEM_MAX_SOUL; } }
    /// <summary>
    /// Any monster item with a row can be composed until it reaches the soul cap tested by
    /// Is_Monster_Item_Max_Soul.
    /// </summary>
    public bool is_Monster_Item_Compose_Possible { get { return Is_Monster_Item && tb_item != null && !Is_Monster_Item_Max_Soul; } }
    /// <summary>
    /// Costume steps rise until MAX_COSTUME_STEP; step reads 0 without a row, but the row check
    /// comes first.
    /// </summary>
    public bool is_Costume_Step_Possible { get { return Is_Costume && tb_item != null && tb_item.dwUpgradeItem != 0 && step < Define.MAX_COSTUME_STEP; } }

    #endregion

    #region Widgets

    /// <summary>
    /// AddUI treats a null result as failure and returns null itself.
    /// </summary>
    public static UIItem CreateUI()
    {
        return Util.InstantiateComponent<UIItem>("UI/Prefab/Lobby/Inventory/UIInventoryInfo.prefab");
    }

    /// <summary>
    /// Reuses the widget already registered for this screen and builds one only when none is live;
    /// either way Init runs with the current count, so calling this again also refreshes a widget
    /// already shown.
    /// </summary>
    public UIItem AddUI(UIMng.UIID ui_id)
    {
        UIItem ui_item = GetUI(ui_id);
        if (ui_item == null)
        {
            ui_item = CreateUI();
            if (ui_item == null) return null;
            ui_item.item = this;
            ui_item.uiID = ui_id;
            m_UIs[ui_id] = ui_item;
        }
        ui_item.Init(null, count);
        return ui_item;
    }

    public UIItem GetUI(UIMng.UIID ui_id)
    {
        UIItem ui_item;
        // The null test also drops widgets that Unity has destroyed, since a destroyed Unity
        // object compares equal to null; such an entry stays in the map until DelUI or RemoveUI
        // takes it out.
        return m_UIs.TryGetValue(ui_id, out ui_item) && ui_item != null ? ui_item : null;
    }

    public void DelUI(UIMng.UIID ui_id)
    {
        UIItem ui_item = GetUI(ui_id);
        // The entry is removed even when its widget is already gone, so no stale key lingers.
        m_UIs.Remove(ui_id);
        if (ui_item != null) Object.Destroy(ui_item.gameObject);
    }

    // An item that leaves the player takes its cells with it; each list drops a destroyed cell (UIItem.On_Destroy).
    public void DelUIs()
    {
        // Keys are copied first, because DelUI removes from m_UIs and a dictionary cannot be
        // changed while it is being enumerated.
        foreach (UIMng.UIID ui_id in new List<UIMng.UIID>(m_UIs.Keys))
        {
            DelUI(ui_id);
        }
    }

    /// <summary>
    /// Forgets the widget without destroying it; its object's lifetime stays with the caller.
    /// </summary>
    public void RemoveUI(UIMng.UIID ui_id)
    {
        m_UIs.Remove(ui_id);
    }

    /// <summary>
    /// Reinitialises every live widget with the current count; destroyed ones are skipped but left
    /// in the map.
    /// </summary>
    public void RefreshUI()
    {
        foreach (UIItem ui_item in m_UIs.Values)
        {
            if (ui_item != null) ui_item.Init(null, count);
        }
    }

    #endregion
}
