/*
 * Holds each loaded player's things in one two-level map per kind, player id then serial, with
 * materials keyed by item id, plus per-avatar slot maps that mirror what each avatar wears.
 * Add_USER_DATA rebuilds a player from a full snapshot, while the Add, Upgrade, Change and Equip
 * methods apply single server changes by building fresh Item objects and handing over the old
 * EQUIP_INFO where placement must survive. Changes are announced through Fire, which calls
 * listeners on [player, serial] and then on [player, 0]. Loading order matters: items and costumes
 * must be in their maps before avatars mark what they wear, and every list must be filled before
 * siege teams are flagged.
 */
using System;
using System.Collections.Generic;
using JalbeRix;
using JalbeRix.Struct;

/// <summary>
/// Every player's inventory, by player id and serial (materials by item id), and the equip
/// events that screens and characters listen to per [player, serial] (serial 0 hears them all).
/// </summary>
public class ItemMng : SingletonBase<ItemMng>
{
    public delegate void AddHandler(Item item);
    public delegate void EquipAvatarHandler(uint dwPlayerID, int nAvatarSerial);
    public delegate void EquipMonsterHandler(uint dwPlayerID, int nMonsterSerial, int nEquip_slot);
    public delegate void EquipItemHandler(uint dwPlayerID, int nAvatarSerial, int nEquip_slot, int nSerial);
    public delegate void ShowCostumeHandler(uint dwPlayerID, int nAvatarSerial, int nEquip_slot, int nCostumeSerial, int nCostumeShow);

    /// <summary>
    /// Inner maps are created on demand by Of, so a player can be present with an empty inventory
    /// of a kind.
    /// </summary>
    public Dictionary<uint, Dictionary<int, Item>> items = new Dictionary<uint, Dictionary<int, Item>>();
    public Dictionary<uint, Dictionary<int, Item>> monsters = new Dictionary<uint, Dictionary<int, Item>>();
    public Dictionary<uint, Dictionary<int, Item>> avatar_items = new Dictionary<uint, Dictionary<int, Item>>();
    public Dictionary<uint, Dictionary<int, Item>> costumes = new Dictionary<uint, Dictionary<int, Item>>();
    /// <summary>
    /// Keyed by item id, not serial, so a player holds one stack per material id.
    /// </summary>
    public Dictionary<uint, Dictionary<int, Item>> materials = new Dictionary<uint, Dictionary<int, Item>>();
    public Dictionary<uint, Dictionary<int, Item>> monster_items = new Dictionary<uint, Dictionary<int, Item>>();
    public Dictionary<uint, Dictionary<int, Item>> siege_traps = new Dictionary<uint, Dictionary<int, Item>>();
    public Dictionary<uint, Dictionary<int, Item>> siege_guards = new Dictionary<uint, Dictionary<int, Item>>();
    public Dictionary<uint, Dictionary<int, Item>> siege_ordnances = new Dictionary<uint, Dictionary<int, Item>>();
    public Dictionary<uint, Dictionary<int, Item>> siege_servants = new Dictionary<uint, Dictionary<int, Item>>();

    // player -> avatar serial -> slot (_TABLE_ITEM.SLOT) -> item or costume serial
    public Dictionary<uint, Dictionary<int, Dictionary<int, int>>> avatar_slot_items = new Dictionary<uint, Dictionary<int, Dictionary<int, int>>>();
    /// <summary>
    /// Same shape for costumes, whose slot keys start at COSTUME_WEAPON.
    /// </summary>
    public Dictionary<uint, Dictionary<int, Dictionary<int, int>>> avatar_slot_costumes = new Dictionary<uint, Dictionary<int, Dictionary<int, int>>>();

    /// <summary>
    /// The add events are fired with serial 0, so only listeners on [player, 0] hear them.
    /// </summary>
    public MultiKeyDictionary<uint, AddHandler> On_AddItem = new MultiKeyDictionary<uint, AddHandler>();
    public MultiKeyDictionary<uint, AddHandler> On_AddMonster = new MultiKeyDictionary<uint, AddHandler>();
    public MultiKeyDictionary<uint, AddHandler> On_AddMonsterItem = new MultiKeyDictionary<uint, AddHandler>();
    public MultiKeyDictionary<uint, EquipAvatarHandler> On_EquipAvatar = new MultiKeyDictionary<uint, EquipAvatarHandler>();
    public MultiKeyDictionary<uint, EquipAvatarHandler> On_UnEquipAvatar = new MultiKeyDictionary<uint, EquipAvatarHandler>();
    public MultiKeyDictionary<uint, EquipMonsterHandler> On_EquipMonster = new MultiKeyDictionary<uint, EquipMonsterHandler>();
    public MultiKeyDictionary<uint, EquipMonsterHandler> On_UnEquipMonster = new MultiKeyDictionary<uint, EquipMonsterHandler>();
    public MultiKeyDictionary<uint, EquipItemHandler> On_EquipItemAvatar = new MultiKeyDictionary<uint, EquipItemHandler>();
    public MultiKeyDictionary<uint, EquipItemHandler> On_UnEquipItemAvatar = new MultiKeyDictionary<uint, EquipItemHandler>();
    public MultiKeyDictionary<uint, EquipItemHandler> On_EquipCostumeAvatar = new MultiKeyDictionary<uint, EquipItemHandler>();
    public MultiKeyDictionary<uint, EquipItemHandler> On_UnEquipCostumeAvatar = new MultiKeyDictionary<uint, EquipItemHandler>();
    public MultiKeyDictionary<uint, ShowCostumeHandler> On_ShowCostumeAvatar = new MultiKeyDictionary<uint, ShowCostumeHandler>();
    /// <summary>
    /// On_ChangePostItem fires from UpgradeItem under the new serial and On_ChangePostCostume from
    /// AddCostume only when a costume is replaced; Fire also reaches [player, 0].
    /// </summary>
    public MultiKeyDictionary<uint, AddHandler> On_ChangePostItem = new MultiKeyDictionary<uint, AddHandler>();
    public MultiKeyDictionary<uint, AddHandler> On_ChangePostCostume = new MultiKeyDictionary<uint, AddHandler>();
    public MultiKeyDictionary<uint, AddHandler> On_ChangePostSiegeOrdnance = new MultiKeyDictionary<uint, AddHandler>();
    public MultiKeyDictionary<uint, AddHandler> On_ChangePostSiegeServant = new MultiKeyDictionary<uint, AddHandler>();

    /// <summary>
    /// Follows the item through UpgradeItem and is cleared when RemoveItem drops it.
    /// </summary>
    public Item cur_select_item;
    public bool bRebirthEnchant;

    private Dictionary<uint, string> m_ClassNames;

    /// <summary>
    /// Built once on first read from every REQ_CLASS value and then kept; a class whose
    /// localisation comes back empty shows its enum name.
    /// </summary>
    public Dictionary<uint, string> class_names
    {
        get
        {
            if (m_ClassNames == null)
            {
                m_ClassNames = new Dictionary<uint, string>();
                foreach (_TABLE_ITEM.REQ_CLASS c in System.Enum.GetValues(typeof(_TABLE_ITEM.REQ_CLASS)))
                {
                    string name = I2.Loc.ScriptLocalization.Get(c.ToString());
                    m_ClassNames[(uint)c] = string.IsNullOrEmpty(name) ? c.ToString() : name;
                }
            }
            return m_ClassNames;
        }
    }

    /// <summary>
    /// Returns the player's inner map, adding an empty one first when none exists, so even
    /// read-only callers such as GetMonsterCount register the player.
    /// </summary>
    private static Dictionary<int, Item> Of(Dictionary<uint, Dictionary<int, Item>> all, uint player_id)
    {
        Dictionary<int, Item> list;
        if (!all.TryGetValue(player_id, out list))
        {
            list = new Dictionary<int, Item>();
            all[player_id] = list;
        }
        return list;
    }

    /// <summary>
    /// Read-only counterpart of Of: returns null when either key is absent and never adds entries.
    /// </summary>
    private static Item Find(Dictionary<uint, Dictionary<int, Item>> all, uint player_id, int key)
    {
        Dictionary<int, Item> list;
        Item item;
        return all.TryGetValue(player_id, out list) && list.TryGetValue(key, out item) ? item : null;
    }

    // Handlers on [player, serial] and then on [player, 0].
    private static void Fire<T>(MultiKeyDictionary<uint, T> events, uint player_id, int serial, Action<T> call) where T : class
    {
        // A null handler means nobody listens on that key.
        T handler = events[player_id, serial];
        if (handler != null) call(handler);
        // Skipped for serial 0 so listeners on [player, 0] run once, not twice; for serial 42 of
        // player 7, [7, 42] runs and then [7, 0].
        if (serial != 0)
        {
            handler = events[player_id, 0];
            if (handler != null) call(handler);
        }
    }

    /// <summary>
    /// A new array on every read, in a fixed order; the whole-player methods and SetTeam walk it,
    /// and it includes materials, whose keys are item ids.
    /// </summary>
    private Dictionary<uint, Dictionary<int, Item>>[] all_lists
    {
        get { return new[] { items, monsters, avatar_items, costumes, materials, monster_items, siege_traps, siege_guards, siege_ordnances, siege_servants }; }
    }

    #region Whole players

    // A manager made after the login still starts with the current player's inventory.
    void Awake()
    {
        if (SingletonBase<GameDataMng>.Get != null) Init();
    }

    /// <summary>
    /// Loads the current player; nothing happens when there is none.
    /// </summary>
    public void Init()
    {
        GameDataStruct._PLAYER_DATA player = SingletonBase<GameDataMng>.Inst.cur_player;
        if (player == null) return;
        Add_USER_DATA(player.user_data);
    }

    /// <summary>
    /// Rebuilds one player from a full snapshot.
    /// </summary>
    public void Add_USER_DATA(_USER_DATA user_data)
    {
        if (user_data == null) return;
        uint pid = user_data.dwPlayerID;
        // Dropping the player first makes a second load replace rather than merge, so serials
        // absent from the new snapshot disappear.
        Del_USER_DATA(user_data);
        // Every kind gets an empty map, so lookups on a kind the snapshot lacks find an empty
        // list.
        foreach (var list in all_lists) Of(list, pid);
        avatar_slot_items[pid] = new Dictionary<int, Dictionary<int, int>>();
        avatar_slot_costumes[pid] = new Dictionary<int, Dictionary<int, int>>();

        // Null entries and serial 0 are skipped, and a repeated serial keeps the last record;
        // materials also need an item id and a positive count.
        foreach (_ITEM_DATA data in user_data.ItemData) if (data != null && data.nSerial != 0) Of(items, pid)[data.nSerial] = new Item(pid, data);
        foreach (_MONSTER_DATA data in user_data.MonsterData) if (data != null && data.nSerial != 0) Of(monsters, pid)[data.nSerial] = new Item(pid, data);
        foreach (_COSTUME_DATA data in user_data.CostumeData) if (data != null && data.nSerial != 0) Of(costumes, pid)[data.nSerial] = new Item(pid, data);
        foreach (_MATERIAL_DATA data in user_data.MaterialData) if (data != null && data.nItemID != 0 && data.nCount > 0) Of(materials, pid)[data.nItemID] = new Item(pid, data);
        foreach (_SIEGE_TRAP_DATA data in user_data.SiegeTrapData) if (data != null && data.nSerial != 0) Of(siege_traps, pid)[data.nSerial] = new Item(pid, data);
        foreach (_SIEGE_GUARD_DATA data in user_data.SiegeGuardData) if (data != null && data.nSerial != 0) Of(siege_guards, pid)[data.nSerial] = new Item(pid, data);
        // Avatars come after items and costumes because SetAvatarSlots marks the worn things,
        // which must already be in their maps.
        foreach (_AVATAR_DATA data in user_data.AvatarData)
        {
            if (data == null || data.nSerial == 0) continue;
            Of(avatar_items, pid)[data.nSerial] = new Item(pid, data);
            SetAvatarSlots(pid, data);
        }
        // Teams are flagged last, once every list they search is filled; siege and guild war teams
        // set separate flags on their members.
        EquipSiegeTeam(pid, true, true, user_data.SiegeWarData.SiegeWarAttack);
        EquipSiegeTeam(pid, true, false, user_data.SiegeWarData.SiegeWarDefence);
        EquipSiegeTeam(pid, false, true, user_data.GuildwarData.GuildWarAttackTeam);
        EquipSiegeTeam(pid, false, false, user_data.GuildwarData.GuildwarDefenceTeam);
    }

    /// <summary>
    /// Removes the player from every kind and both slot maps; the widgets of the dropped Items are
    /// not touched here.
    /// </summary>
    public void Del_USER_DATA(_USER_DATA user_data)
    {
        if (user_data == null) return;
        foreach (var list in all_lists) list.Remove(user_data.dwPlayerID);
        avatar_slot_items.Remove(user_data.dwPlayerID);
        avatar_slot_costumes.Remove(user_data.dwPlayerID);
    }

    /// <summary>
    /// Returns one avatar's slot map, creating the player and avatar levels as needed.
    /// </summary>
    private static Dictionary<int, int> Slots(Dictionary<uint, Dictionary<int, Dictionary<int, int>>> all, uint pid, int avatar_serial)
    {
        Dictionary<int, Dictionary<int, int>> avatars;
        if (!all.TryGetValue(pid, out avatars)) all[pid] = avatars = new Dictionary<int, Dictionary<int, int>>();
        Dictionary<int, int> slots;
        if (!avatars.TryGetValue(avatar_serial, out slots)) avatars[avatar_serial] = slots = new Dictionary<int, int>();
        return slots;
    }

    // nEquip[i] is slot i + 1 (WEAPON..NECKLACE); nCostume[i] is COSTUME_WEAPON + i.
    private void SetAvatarSlots(uint pid, _AVATAR_DATA avatar)
    {
        Dictionary<int, int> item_slots = Slots(avatar_slot_items, pid, avatar.nSerial);
        Dictionary<int, int> costume_slots = Slots(avatar_slot_costumes, pid, avatar.nSerial);
        // Cleared first so slots emptied since the last call drop out; the things that sat in them
        // keep their EQUIP_INFO here, which ChangeAvatar clears.
        item_slots.Clear();
        costume_slots.Clear();
        for (int i = 0; i < avatar.nEquip.Length; ++i)
        {
            if (avatar.nEquip[i] == 0) continue;
            // For example nEquip[0] = 15 puts serial 15 in slot 1 and marks item 15 as worn by
            // this avatar in slot 1. A serial not found among the items still fills the slot, only
            // without marking.
            item_slots[i + 1] = avatar.nEquip[i];
            SetEquipInfo(GetItem(pid, avatar.nEquip[i]), avatar.nSerial, i + 1);
        }
        for (int i = 0; i < avatar.nCostume.Length; ++i)
        {
            if (avatar.nCostume[i] == 0) continue;
            // For example nCostume[2] lands in slot COSTUME_WEAPON + 2.
            int slot = (int)_TABLE_ITEM.SLOT.COSTUME_WEAPON + i;
            costume_slots[slot] = avatar.nCostume[i];
            SetEquipInfo(GetCostume(pid, avatar.nCostume[i]), avatar.nSerial, slot);
        }
    }

    /// <summary>
    /// Sets only the avatar placement; owner and monster serial are left as they were, and a null
    /// item is ignored.
    /// </summary>
    private static void SetEquipInfo(Item item, int avatar_serial, int slot)
    {
        if (item == null) return;
        item.info.nAvatarSerial = avatar_serial;
        item.info.nEquip_slot = slot;
    }

    #endregion

    #region Lookups

    public Item GetItem(uint pid, int serial) { return Find(items, pid, serial); }
    public Item GetMonster(uint pid, int serial) { return Find(monsters, pid, serial); }
    public Item GetAvatar(uint pid, int serial) { return Find(avatar_items, pid, serial); }
    public Item GetCostume(uint pid, int serial) { return Find(costumes, pid, serial); }
    public Item GetMaterial(uint pid, int item_id) { return Find(materials, pid, item_id); }
    public Item GetMonsterItem(uint pid, int serial) { return Find(monster_items, pid, serial); }
    public Item GetSiegeTrap(uint pid, int serial) { return Find(siege_traps, pid, serial); }
    public Item GetSiegeGuard(uint pid, int serial) { return Find(siege_guards, pid, serial); }
    public Item GetSiegeOrdnance(uint pid, int serial) { return Find(siege_ordnances, pid, serial); }
    public Item GetSiegeServant(uint pid, int serial) { return Find(siege_servants, pid, serial); }

    private static int SlotSerial(Dictionary<uint, Dictionary<int, Dictionary<int, int>>> all, uint pid, int avatar_serial, int slot)
    {
        Dictionary<int, Dictionary<int, int>> avatars;
        Dictionary<int, int> slots;
        int serial;
        return all.TryGetValue(pid, out avatars) && avatars.TryGetValue(avatar_serial, out slots) && slots.TryGetValue(slot, out serial) ? serial : 0;
    }

    /// <summary>
    /// A slot missing at any level yields serial 0, and none of the methods that fill items or
    /// costumes stores serial 0, so an empty slot gives null.
    /// </summary>
    public Item GetItemAvatarEquip(uint pid, int avatar_serial, int slot) { return GetItem(pid, SlotSerial(avatar_slot_items, pid, avatar_serial, slot)); }
    public Item GetCostumeAvatarEquip(uint pid, int avatar_serial, int slot) { return GetCostume(pid, SlotSerial(avatar_slot_costumes, pid, avatar_serial, slot)); }

    /// <summary>
    /// Returns null when the player or avatar is unknown, otherwise a fresh list of the worn item
    /// serials in the dictionary's order, not sorted by slot.
    /// </summary>
    public List<int> GetAvatarItemSerials(uint pid, int avatar_serial)
    {
        Dictionary<int, Dictionary<int, int>> avatars;
        Dictionary<int, int> slots;
        if (!avatar_slot_items.TryGetValue(pid, out avatars) || !avatars.TryGetValue(avatar_serial, out slots)) return null;
        return new List<int>(slots.Values);
    }

    /// <summary>
    /// A missing material counts as 0.
    /// </summary>
    public int GetMaterialCount(uint pid, int item_id)
    {
        Item item = GetMaterial(pid, item_id);
        return item != null ? item.count : 0;
    }

    public int MaterialCount(uint pid, int item_id)
    {
        return GetMaterialCount(pid, item_id);
    }

    /// <summary>
    /// Uses Of, so asking about an unknown player adds an empty monster map for them.
    /// </summary>
    public int GetMonsterCount(uint pid)
    {
        return Of(monsters, pid).Count;
    }

    /// <summary>
    /// Counts items with no avatar or monster placement; siege and guild war flags are not
    /// considered.
    /// </summary>
    public int UnEquipItemCount(uint pid)
    {
        int count = 0;
        foreach (Item item in Of(items, pid).Values) if (!item.Is_Equip) ++count;
        return count;
    }

    /// <summary>
    /// Returns the first matching costume in map order, or 0 when the player owns none of that id.
    /// </summary>
    public int GetCostumeSerial(uint pid, int costume_id)
    {
        foreach (Item item in Of(costumes, pid).Values) if (item.costume_data.nCostumeID == costume_id) return item.serial;
        return 0;
    }

    /// <summary>
    /// Each matching costume adds at least 1, so records with counts 0 and 3 give 4.
    /// </summary>
    public int GetCostumeCount(uint pid, int costume_id)
    {
        int count = 0;
        foreach (Item item in Of(costumes, pid).Values) if (item.costume_data.nCostumeID == costume_id) count += Math.Max(1, item.count);
        return count;
    }

    /// <summary>
    /// Always counts for the current player, whatever players the list holds; an absent player gets
    /// an empty map added by Of.
    /// </summary>
    public int GetUpgradeCompleteCount(Dictionary<uint, Dictionary<int, Item>> list)
    {
        int count = 0;
        foreach (Item item in Of(list, (uint)SingletonBase<GameDataMng>.Inst.cur_player_id).Values) if (item.Is_Upgrade_Complete) ++count;
        return count;
    }

    public void Select(UIItem ui_item)
    {
        // A null widget clears the selection.
        cur_select_item = ui_item != null ? ui_item.item : null;
    }

    #endregion

    #region Changes from the server

    // A zero count removes the entry.
    public void AddItem(uint pid, _ITEM_DATA data)
    {
        // A serial of 0 is ignored outright.
        if (data == null || data.nSerial == 0) return;
        // A zero item id also removes the entry, and a negative count is treated like zero.
        if (data.nItemID == 0 || data.nCount <= 0)
        {
            RemoveItem(items, pid, data.nSerial);
            return;
        }
        Item item = new Item(pid, data);
        Item old = GetItem(pid, data.nSerial);
        // The old placement object is handed over, so a re-sent record keeps its equip state and
        // both Items share it.
        if (old != null) item.info = old.info;
        Of(items, pid)[data.nSerial] = item;
        // Fired on [player, 0] only.
        Fire(On_AddItem, pid, 0, h => h(item));
    }

    public void AddItem(uint pid, _ITEM_DATA[] datas) { foreach (_ITEM_DATA data in datas) AddItem(pid, data); }

    public void AddMonster(uint pid, _MONSTER_DATA data)
    {
        if (data == null || data.nSerial == 0) return;
        // A monster is removed only through monster id 0, and the new Item starts with fresh
        // EQUIP_INFO.
        if (data.nMonsterID == 0)
        {
            RemoveItem(monsters, pid, data.nSerial);
            return;
        }
        Item item = new Item(pid, data);
        Of(monsters, pid)[data.nSerial] = item;
        Fire(On_AddMonster, pid, 0, h => h(item));
    }

    public void AddMonster(uint pid, _MONSTER_DATA[] datas) { foreach (_MONSTER_DATA data in datas) AddMonster(pid, data); }

    public void AddMonsterItem(uint pid, _MONSTER_ITEM_DATA data)
    {
        if (data == null || data.nSerial == 0) return;
        if (data.nItemID == 0 || data.nCount <= 0)
        {
            RemoveItem(monster_items, pid, data.nSerial);
            return;
        }
        Item item = new Item(pid, data);
        Item old = GetMonsterItem(pid, data.nSerial);
        if (old != null) item.info = old.info;
        Of(monster_items, pid)[data.nSerial] = item;
        Fire(On_AddMonsterItem, pid, 0, h => h(item));
    }

    public void AddCostume(uint pid, _COSTUME_DATA data)
    {
        if (data == null || data.nSerial == 0) return;
        if (data.nCostumeID == 0)
        {
            RemoveItem(costumes, pid, data.nSerial);
            return;
        }
        Item item = new Item(pid, data);
        Item old = GetCostume(pid, data.nSerial);
        // Placement carries over as it does for items.
        if (old != null) item.info = old.info;
        Of(costumes, pid)[data.nSerial] = item;
        // Only a replacement is announced, under the costume's serial and on [player, 0]; a new
        // costume fires nothing.
        if (old != null) Fire(On_ChangePostCostume, pid, data.nSerial, h => h(item));
    }

    public void AddCostume(uint pid, _COSTUME_DATA[] datas) { foreach (_COSTUME_DATA data in datas) AddCostume(pid, data); }

    /// <summary>
    /// Materials are keyed and removed by item id; zero or negative counts remove, and no event is
    /// fired.
    /// </summary>
    public void AddMaterial(uint pid, _MATERIAL_DATA data)
    {
        if (data == null || data.nItemID == 0) return;
        if (data.nCount <= 0)
        {
            RemoveItem(materials, pid, data.nItemID);
            return;
        }
        Of(materials, pid)[data.nItemID] = new Item(pid, data);
    }

    /// <summary>
    /// Clears the player's materials first, so afterwards only the entries in datas with a positive
    /// count remain.
    /// </summary>
    public void UpdateMaterial(uint pid, _MATERIAL_DATA[] datas)
    {
        Of(materials, pid).Clear();
        foreach (_MATERIAL_DATA data in datas) AddMaterial(pid, data);
    }

    /// <summary>
    /// Does nothing for an unknown key; otherwise drops the entry, destroys its widgets and clears
    /// the selection if it pointed there.
    /// </summary>
    private void RemoveItem(Dictionary<uint, Dictionary<int, Item>> list, uint pid, int key)
    {
        Item item = Find(list, pid, key);
        if (item == null) return;
        Of(list, pid).Remove(key);
        item.DelUIs();
        if (cur_select_item == item) cur_select_item = null;
    }

    /// <summary>
    /// The old serial is removed first, even when the new data is empty, since the upgraded item
    /// may carry a new serial. Placement and selection move to the new Item, and the change is
    /// fired under the new serial.
    /// </summary>
    public void UpgradeItem(uint pid, int serial, _ITEM_DATA data)
    {
        Item old = GetItem(pid, serial);
        Of(items, pid).Remove(serial);
        if (data == null || data.nSerial == 0) return;
        Item item = new Item(pid, data);
        if (old != null) item.info = old.info;
        Of(items, pid)[data.nSerial] = item;
        if (cur_select_item == old) cur_select_item = item;
        Fire(On_ChangePostItem, pid, data.nSerial, h => h(item));
    }

    // A siege structure as the server keeps it now, in place of the one it was (old_serial), in its list and, for traps and
    // guards, in the player's data; it stays where the old one was placed, with no upgrade under way.
    public void ChangeSiege(_USER_DATA user_data, int old_serial, Item item)
    {
        uint pid = user_data.dwPlayerID;
        // The kind picks the list; anything that is not a trap, guard or ordnance is filed as a
        // servant.
        Dictionary<uint, Dictionary<int, Item>> list = item.Is_Siege_Trap ? siege_traps : item.Is_Siege_Guard ? siege_guards : item.Is_Siege_Ordnance ? siege_ordnances : siege_servants;
        Item old = Find(list, pid, old_serial);
        if (old != null)
        {
            // The team flags are copied before RemoveItem drops the old entry and its widgets.
            item.is_siege_equip = old.is_siege_equip;
            item.is_guildwar_equip = old.is_guildwar_equip;
        }
        RemoveItem(list, pid, old_serial);
        Of(list, pid)[item.serial] = item;
        // The kind test inside the predicate keeps a guard's old serial from matching a trap
        // entry, and the reverse below; ordnance and servants are not written back.
        int trap = Array.FindIndex(user_data.SiegeTrapData, x => item.Is_Siege_Trap && x.nSerial == old_serial);
        if (trap >= 0)
            user_data.SiegeTrapData[trap] = item.siege_trap_data;
        int guard = Array.FindIndex(user_data.SiegeGuardData, x => item.Is_Siege_Guard && x.nSerial == old_serial);
        if (guard >= 0)
            user_data.SiegeGuardData[guard] = item.siege_guard_data;
    }

    // The avatar's new equipment and costumes are compared with the old, and each change is told.
    public void ChangeAvatar(uint pid, int serial, _AVATAR_DATA data)
    {
        if (data == null || serial == 0) return;
        Item old = GetAvatar(pid, serial);
        // An unknown avatar is compared against a freshly constructed _AVATAR_DATA.
        _AVATAR_DATA before = old != null ? old.avatar_data : new _AVATAR_DATA();
        Of(avatar_items, pid)[serial] = new Item(pid, data);

        for (int i = 0; i < data.nEquip.Length; ++i)
        {
            int slot = i + 1, was = before.nEquip[i], now = data.nEquip[i];
            // Per slot, the old occupant is unmarked and announced before the new one is marked:
            // if slot 1 goes from 10 to 12, item 10 is cleared and unequip fires with 10, then
            // item 12 is marked and equip fires with 12.
            if (was == now) continue;
            if (was != 0)
            {
                Item item = GetItem(pid, was);
                if (item != null) item.info.Clear();
                Fire(On_UnEquipItemAvatar, pid, serial, h => h(pid, serial, slot, was));
            }
            if (now != 0)
            {
                SetEquipInfo(GetItem(pid, now), serial, slot);
                Fire(On_EquipItemAvatar, pid, serial, h => h(pid, serial, slot, now));
            }
        }
        for (int i = 0; i < data.nCostume.Length; ++i)
        {
            int slot = (int)_TABLE_ITEM.SLOT.COSTUME_WEAPON + i, was = before.nCostume[i], now = data.nCostume[i], show = data.nCostumeShow[i];
            if (was != now)
            {
                if (was != 0)
                {
                    Item costume = GetCostume(pid, was);
                    if (costume != null) costume.info.Clear();
                    Fire(On_UnEquipCostumeAvatar, pid, serial, h => h(pid, serial, slot, was));
                }
                if (now != 0)
                {
                    SetEquipInfo(GetCostume(pid, now), serial, slot);
                    Fire(On_EquipCostumeAvatar, pid, serial, h => h(pid, serial, slot, now));
                }
            }
            // Visibility changes are announced separately, even when the costume itself stayed.
            if (before.nCostumeShow[i] != show)
                Fire(On_ShowCostumeAvatar, pid, serial, h => h(pid, serial, slot, now, show));
        }
        // Runs after the slot events, so listeners calling GetItemAvatarEquip during them still
        // see the old slots. It also re-marks every worn serial, which restores an item moved from
        // slot 2 to slot 1: slot 1 marks it, then slot 2's unequip clears it, and this pass sets
        // it again.
        SetAvatarSlots(pid, data);
        // A general avatar notice fires last, whether or not any slot changed.
        Fire(On_EquipAvatar, pid, serial, h => h(pid, serial));
    }

    /// <summary>
    /// The event fires under the monster's serial even when the monster item is not in the map.
    /// </summary>
    public void EquipItemMonster(uint pid, int monster_serial, int slot, int item_serial)
    {
        Item item = GetMonsterItem(pid, item_serial);
        if (item != null)
        {
            item.info.nMonsterSerial = monster_serial;
            item.info.nEquip_slot = slot;
        }
        Fire(On_EquipMonster, pid, monster_serial, h => h(pid, monster_serial, slot));
    }

    public void UnEquipItemMonster(uint pid, int monster_serial, int slot, int item_serial)
    {
        Item item = GetMonsterItem(pid, item_serial);
        // Clear keeps the owner, so the item stays tied to its player.
        if (item != null) item.info.Clear();
        Fire(On_UnEquipMonster, pid, monster_serial, h => h(pid, monster_serial, slot));
    }

    // Marks the members of siege (or guild war) teams as placed there.
    private void SetTeam(uint pid, bool is_siege, _SIEGEWAR_TEAM[] teams, bool equip)
    {
        if (teams == null) return;
        foreach (_SIEGEWAR_TEAM team in teams)
        {
            if (team == null) continue;
            foreach (int serial in team.nMemberSerial)
            {
                if (serial == 0) continue;
                foreach (var list in all_lists)
                {
                    Item item = Find(list, pid, serial);
                    if (item == null || item.Is_Material) continue;
                    if (is_siege) item.is_siege_equip = equip;
                    else item.is_guildwar_equip = equip;
                }
            }
        }
    }

    /// <summary>
    /// Attack and defence teams set the same flag, so unequipping one team clears members that also
    /// stand in the other.
    /// </summary>
    public void EquipSiegeTeam(uint pid, bool is_siege, bool is_attack, _SIEGEWAR_TEAM[] teams) { SetTeam(pid, is_siege, teams, true); }
    public void UnEquipSiegeTeam(uint pid, bool is_siege, bool is_attack, _SIEGEWAR_TEAM[] teams) { SetTeam(pid, is_siege, teams, false); }

    // The communion mark of the two rewarded monsters is redrawn.
    public void RefreshCommunion(uint pid, int creature_id_1, int creature_id_2)
    {
        // Matches by creature table id, so every monster of either kind is refreshed; monsters
        // without a creature row report 0 and are skipped.
        foreach (Item item in Of(monsters, pid).Values)
        {
            if (item.creature_table_index != 0 && (item.creature_table_index == creature_id_1 || item.creature_table_index == creature_id_2))
                item.RefreshUI();
        }
    }

    #endregion
}
