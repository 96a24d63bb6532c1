/*
 * Builds the inventory once in Start. Each item of the current player in ItemMng's item, monster,
 * material and siege dictionaries becomes a UIItem in its tab's table, and empty slots are then
 * added to the equipment and monster tables. A cell's GameObject name is its sort key, so changing
 * the sort renames every cell. The count labels are updated whenever a cell or slot is added or a
 * cell is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's inventory: one table per tab, each filled from ItemMng and padded with empty slots up to the slot limit.
/// </summary>
public class UIInventory : UIBase
{
	public enum SORT
	{
		GRADE,
		LEVEL,
	}

	/// <summary>
	/// Size given to both item cells and empty slots.
	/// </summary>
	const int ITEM_SIZE = 150;
	const string BACK_PATH = "UI/Prefab/Lobby/Inventory/UIInventoryInfoBack.prefab";

	// Tabs: 0 equipment, 1 monsters, 2 monster items, 3 materials, 4 skill combos.
	public UIToggleTab ui_toggle_tab;
	public UITable[] ui_tables;
	public UILabel txt_item_count;
	public UILabel txt_monster_count;

	SORT sort_type = SORT.GRADE;
	uint player_id;
	/// <summary>
	/// Every cell made here, kept so that a sort change can rename them; a destroyed cell is
	/// removed through OnItemDestroy.
	/// </summary>
	List<UIItem> ui_items = new List<UIItem>();

	void Awake()
	{
		m_UIID = UIMng.UIID.INVENTORY;
	}

	protected override void Start()
	{
		base.Start();
		// Read before the adds, since each dictionary is looked up by this player id.
		player_id = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;
		ItemMng mng = SingletonBase<ItemMng>.Inst;
		AddItems(mng.items);
		AddItems(mng.monsters);
		AddItems(mng.materials);
		// The siege structures, on the equipment tab: a cell's tap picks one for a siege upgrade slot (UISiegeSetting).
		foreach (Dictionary<uint, Dictionary<int, Item>> kind in new[] { mng.siege_traps, mng.siege_guards, mng.siege_ordnances, mng.siege_servants })
			AddItems(kind);
		AddItemBack(SingletonBase<GameDataMng>.Inst.cur_item_max);
		AddMonsterBack(SingletonBase<GameDataMng>.Inst.cur_monster_max);
		// A negative result from the toggle tab is clamped to tab 0.
		TabChange(ui_toggle_tab ? Mathf.Max(0, ui_toggle_tab.GetUIToggleChecked()) : 0);
	}

	void AddItems(Dictionary<uint, Dictionary<int, Item>> source)
	{
		Dictionary<int, Item> items;
		if (source == null || !source.TryGetValue(player_id, out items))
			return;
		foreach (KeyValuePair<int, Item> kvp in items)
			ItemAdd(kvp.Value);
	}

	/// <summary>
	/// The first matching flag wins, so an item that is both monster and material goes to tab 1;
	/// anything matching no flag goes to tab 0.
	/// </summary>
	static int GetTab(Item item)
	{
		if (item.Is_Monster) return 1;
		if (item.Is_Monster_Item) return 2;
		if (item.Is_Material) return 3;
		if (item.Is_Skill_Combo) return 4;
		return 0;
	}

	UITable GetTable(int tab)
	{
		return ui_tables != null && tab >= 0 && tab < ui_tables.Length ? ui_tables[tab] : null;
	}

	void ItemAdd(Item item)
	{
		// Avatars and costumes never get a cell.
		if (item == null || item.Is_Avatar || item.Is_Costume)
			return;
		UIItem ui_item = item.AddUI(m_UIID);
		if (ui_item == null)
			return;
		ui_items.Add(ui_item);
		ui_item.SetSize(ITEM_SIZE);
		ui_item.On_Click = OnClickItem;
		ui_item.On_Destroy = OnItemDestroy;
		SetSortName(ui_item);
		UITable table = GetTable(GetTab(item));
		if (table)
		{
			NGUITools.SetChild(table.gameObject, ui_item.gameObject);
			// Asks the table to lay out again so the new cell takes its place by name.
			table.repositionNow = true;
		}
		SetCount();
	}

	void OnItemDestroy(UIItem ui_item)
	{
		ui_items.Remove(ui_item);
		SetCount();
	}

	public void OnClickItem(UIItem ui_item)
	{
		UIInventoryItemInfo info = SingletonBase<UIMng>.Inst.OpenUI<UIInventoryItemInfo>(UIMng.UIID.INVENTORY_ITEM_INFO, true, true);
		if (info)
			info.Set(ui_item.item, UIInventoryItemInfo.OWNER.INVENTORY, ui_item.transform);
	}

	public void TabChange(int tab)
	{
		if (ui_toggle_tab)
			ui_toggle_tab.SetUIToggleCheck(tab, true);
		if (ui_tables == null)
			return;
		for (int i = 0; i < ui_tables.Length; ++i)
		{
			if (ui_tables[i] == null)
				continue;
			ui_tables[i].gameObject.SetActive(i == tab);
			if (i == tab)
				ui_tables[i].repositionNow = true;
		}
	}

	public void OnChangeTab()
	{
		if (ui_toggle_tab)
			TabChange(ui_toggle_tab.GetUIToggleChecked());
	}

	public void AddItemBack(int count)
	{
		AddBack(GetTable(0), count);
	}

	public void AddMonsterBack(int count)
	{
		AddBack(GetTable(1), count);
	}

	void AddBack(UITable table, int count)
	{
		if (table == null)
			return;
		for (int i = 0; i < count; ++i)
		{
			UIItemBack back = Util.InstantiateComponent<UIItemBack>(BACK_PATH);
			// Stops adding slots as soon as the prefab fails to load.
			if (back == null)
				break;
			NGUITools.SetChild(table.gameObject, back.gameObject);
			back.SetSize(ITEM_SIZE);
			// The leading '~' sorts after the digits that begin every real cell's name.
			back.gameObject.name = "~back";
		}
		table.repositionNow = true;
		SetCount();
	}

	// Rows sort by name: the sort key first, the empty slots ("~back") last.
	void SetSortName(UIItem ui_item)
	{
		Item item = ui_item.item;
		if (item == null)
			return;
		int grade = item.tb_item != null ? (int)item.tb_item.dwGrade : (item.tb_creature != null ? (int)item.tb_creature.dwGrade : 0);
		// Both keys are inverted and zero-padded so that higher grades and levels sort first:
		// grade 5, level 30, serial 77 gives 94_969_77 in grade order and 969_94_77 in level
		// order.
		int a = 99 - Mathf.Clamp(grade, 0, 99);
		int b = 999 - Mathf.Clamp(item.level, 0, 999);
		ui_item.gameObject.name = sort_type == SORT.GRADE ? StringMng.Format("{0:D2}_{1:D3}_{2}", a, b, item.serial) : StringMng.Format("{0:D3}_{1:D2}_{2}", b, a, item.serial);
	}

	public void SortToggleValueChange()
	{
		// The toggle that raised the event decides: on means grade, off or none means level; then
		// every cell is renamed and every table laid out again.
		sort_type = UIToggle.current != null && UIToggle.current.value ? SORT.GRADE : SORT.LEVEL;
		foreach (UIItem ui_item in ui_items)
			if (ui_item)
				SetSortName(ui_item);
		if (ui_tables != null)
			foreach (UITable table in ui_tables)
				if (table)
					table.repositionNow = true;
	}

	void SetCount()
	{
		ItemMng mng = SingletonBase<ItemMng>.Inst;
		if (txt_item_count)
			txt_item_count.text = StringMng.Format("{0}/{1}", mng.UnEquipItemCount(player_id), SingletonBase<GameDataMng>.Inst.cur_item_max);
		if (txt_monster_count)
			txt_monster_count.text = StringMng.Format("{0}/{1}", mng.GetMonsterCount(player_id), SingletonBase<GameDataMng>.Inst.cur_monster_max);
	}
}
