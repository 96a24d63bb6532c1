/*
 * Drives the item smelting screen: it lists the current player's equipment, lets one item be
 * selected, shows that item's recipe, and sends smelt or skill-reset requests whose results are
 * animated. Start fills the list from ItemMng and subscribes to its add and equip events for the
 * player id captured there, and OnDestroy unsubscribes from them. Clicking a list entry goes
 * through OnClickItem to Set, which rebuilds the detail panel and recomputes the is_lack_material
 * and is_full_slot flags that MakeOK checks. Server replies come back in OnResult or
 * Callback_SkillResetComplete, which store the new item data and run a coroutine that ends by
 * calling Set again. Count and reselection work is deferred through flags that Update consumes
 * once per frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

public class UIItemMake : UIBase
{
	public UIIcon ui_select_item_icon;

	public UISprite ui_select_item_grade;

	/// <summary>
	/// Shows the soul grade of the selected item; Init hides it and Set fills it.
	/// </summary>
	public UIItemSoulGrade select_itemsoulgrade;

	public UILabel txt_select_item_name;

	public UILabel txt_select_item_ability_title;

	public UILabel txt_select_item_ability_value;

	/// <summary>
	/// The material arrays, ui_items_skill and ui_items_skill_block are all indexed by the same
	/// index in Init, so each must be at least as long as this one.
	/// </summary>
	public UIIcon[] ui_material_items_icon;

	public UILabel[] txt_material_items_count;

	public UIItemSkillInfo[] ui_items_skill;

	public UISprite[] ui_items_skill_block;

	public UIIcon ui_select_skill;

	/// <summary>
	/// Icons on the roulette strip, one per recipe skill option. PickSkill slides them left and
	/// wraps them around to make them spin.
	/// </summary>
	public UIIcon[] ui_items_random_skill;

	public GameObject obj_button;

	public GameObject obj_button_ad;

	public GameObject obj_block;

	public GameObject obj_init;

	public GameObject obj_skill_option;

	public UITable ui_skill_table;

	public UITable ui_table_skills;

	public UIScrollView ui_scroll_view;

	public UIToggle toggle_all;

	public UIToggle toggle_weapon;

	public UIToggle toggle_armor;

	public UIToggle toggle_accessory;

	public UIPanel ui_panel_items;

	public UITable ui_table_items;

	public UITable ui_table_items_back;

	public UILabel txt_items_count;

	public UIItemSkillInit ui_item_skill_init;

	public UIItemSkillBox ui_item_skill_box;

	public UIItemSkillList ui_item_skill_list;

	/// <summary>
	/// Every list entry created by ItemAdd, including entries hidden by the type filter. Entries
	/// leave the list only through OnItemDestroy.
	/// </summary>
	private List<UIItem> ui_items = new List<UIItem>();

	private List<UIItemBack> ui_items_back = new List<UIItemBack>();

	private UIItem ui_item;

	/// <summary>
	/// Recipe for the selected item. It is null when nothing is selected or when the item has no
	/// recipe row.
	/// </summary>
	private _TABLE_RECIPE tb_recipe;

	private UIInventory.SORT sort_type;

	/// <summary>
	/// Index in tb_recipe.dwSkillOptionID and ui_items_random_skill of the option the server
	/// rolled. OnResult sets it, PickSkill stops the strip on it, and Init resets it to 0.
	/// </summary>
	private int m_skill_index;

	/// <summary>
	/// Set raises this when any recipe material is short. MakeOK then refuses a gold smelt but
	/// still allows an ad smelt.
	/// </summary>
	private bool is_lack_material;

	/// <summary>
	/// Set raises this when the item already has as many skill options as the recipe has slots.
	/// MakeOK refuses both kinds of smelt in that case.
	/// </summary>
	private bool is_full_slot;

	private bool is_avatar_change;

	/// <summary>
	/// Asks Update to recount the visible items on its next run, so several changes within one
	/// frame lead to a single count.
	/// </summary>
	private bool is_count_update;

	/// <summary>
	/// Player id captured in Start. OnDestroy uses this same key to remove the handlers Start
	/// added, even if the current player changes in between.
	/// </summary>
	private uint cur_player_id;

	private void Awake()
	{
		m_UIID = UIMng.UIID.ITEM_MAKE;
	}

	protected override void OnEnable()
	{
		// Logs a screen view with the analytics singleton each time the screen opens.
		SingletonBase<GoogleAnalytics>.Inst.LogScreen("제련", "UIItemMake");
		base.OnEnable();
		if ((bool)obj_block)
		{
			obj_block.gameObject.SetActive(false);
		}
		is_count_update = true;
		// Re-renders whatever item was selected before the screen closed. On the first enable
		// ui_item is null, so this only clears the panel.
		Set(ui_item);
		SingletonBase<SocketMng>.Inst.PacketManager.Send_Refresh_Limit();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
	}

	protected override void Start()
	{
		base.Start();
		cur_player_id = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;
		if (SingletonBase<ItemMng>.Inst.items.ContainsKey(cur_player_id))
		{
			foreach (KeyValuePair<int, Item> item in SingletonBase<ItemMng>.Inst.items[cur_player_id])
			{
				ItemAdd(item.Value);
			}
		}
		// Gives every entry its sort name before the table is first laid out.
		SortToggleValueChange();
		// Adds background slots for the full capacity of cur_item_max + 9. For example, a
		// cur_item_max of 41 gives 50 backs.
		AddItemBack(SingletonBase<GameDataMng>.Inst.cur_item_max + 9);
		SingletonBase<ItemMng>.Inst.On_AddItem[cur_player_id] = (ItemMng.AddHandler)Delegate.Combine(SingletonBase<ItemMng>.Inst.On_AddItem[cur_player_id], new ItemMng.AddHandler(On_AddItem));
		SingletonBase<ItemMng>.Inst.On_EquipAvatar[cur_player_id, 0] = (ItemMng.EquipAvatarHandler)Delegate.Combine(SingletonBase<ItemMng>.Inst.On_EquipAvatar[cur_player_id, 0], new ItemMng.EquipAvatarHandler(On_EquipAvatar));
		SingletonBase<ItemMng>.Inst.On_UnEquipAvatar[cur_player_id, 0] = (ItemMng.EquipAvatarHandler)Delegate.Combine(SingletonBase<ItemMng>.Inst.On_UnEquipAvatar[cur_player_id, 0], new ItemMng.EquipAvatarHandler(On_UnEquipAvatar));
		SingletonBase<ItemMng>.Inst.On_EquipItemAvatar[cur_player_id, 0] = (ItemMng.EquipItemHandler)Delegate.Combine(SingletonBase<ItemMng>.Inst.On_EquipItemAvatar[cur_player_id, 0], new ItemMng.EquipItemHandler(On_EquipItemAvatar));
		SingletonBase<ItemMng>.Inst.On_UnEquipItemAvatar[cur_player_id, 0] = (ItemMng.EquipItemHandler)Delegate.Combine(SingletonBase<ItemMng>.Inst.On_UnEquipItemAvatar[cur_player_id, 0], new ItemMng.EquipItemHandler(On_UnEquipItemAvatar));
		if ((bool)ui_item_skill_box)
		{
			ui_item_skill_box.gameObject.SetActive(false);
		}
		// Auto-selects the first item that the current avatar class can use.
		SetInitItem();
		// Delayed by 0.1 s, which gives the entries time to be laid out before select-mode toggles
		// are turned on.
		Invoke("ItemSelectMode", 0.1f);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// ItemMng may already be destroyed when this screen is torn down, so the handlers are only
		// removed if it still exists.
		if ((bool)SingletonBase<ItemMng>.Get)
		{
			SingletonBase<ItemMng>.Get.On_AddItem[cur_player_id] = (ItemMng.AddHandler)Delegate.Remove(SingletonBase<ItemMng>.Get.On_AddItem[cur_player_id], new ItemMng.AddHandler(On_AddItem));
			SingletonBase<ItemMng>.Get.On_EquipAvatar[cur_player_id, 0] = (ItemMng.EquipAvatarHandler)Delegate.Remove(SingletonBase<ItemMng>.Get.On_EquipAvatar[cur_player_id, 0], new ItemMng.EquipAvatarHandler(On_EquipAvatar));
			SingletonBase<ItemMng>.Get.On_UnEquipAvatar[cur_player_id, 0] = (ItemMng.EquipAvatarHandler)Delegate.Remove(SingletonBase<ItemMng>.Get.On_UnEquipAvatar[cur_player_id, 0], new ItemMng.EquipAvatarHandler(On_UnEquipAvatar));
			SingletonBase<ItemMng>.Get.On_EquipItemAvatar[cur_player_id, 0] = (ItemMng.EquipItemHandler)Delegate.Remove(SingletonBase<ItemMng>.Get.On_EquipItemAvatar[cur_player_id, 0], new ItemMng.EquipItemHandler(On_EquipItemAvatar));
			SingletonBase<ItemMng>.Get.On_UnEquipItemAvatar[cur_player_id, 0] = (ItemMng.EquipItemHandler)Delegate.Remove(SingletonBase<ItemMng>.Get.On_UnEquipItemAvatar[cur_player_id, 0], new ItemMng.EquipItemHandler(On_UnEquipItemAvatar));
		}
	}

	/// <summary>
	/// Walks the table's children in their current order. The first item whose required class
	/// equals the avatar class is clicked and its toggle is forced on. If no item matches, nothing
	/// is selected.
	/// </summary>
	private void SetInitItem()
	{
		for (int i = 0; i < ui_table_items.children.Count; i++)
		{
			UIItem component = ui_table_items.children[i].GetComponent<UIItem>();
			if (component != null && component.item != null && component.item.tb_item != null && SingletonBase<GameDataMng>.Inst.cur_avatar_class == component.item.tb_item.dwReqClass)
			{
				component.OnClick();
				component.toggle_select.value = true;
				break;
			}
		}
	}

	/// <summary>
	/// Returns the detail panel to the "nothing selected" state. It clears every widget and resets
	/// the selection and the recipe flags. Set calls it first, so no value from the previous
	/// selection is left behind.
	/// </summary>
	private void Init()
	{
		if ((bool)obj_init)
		{
			obj_init.SetActive(false);
		}
		if ((bool)ui_select_item_icon)
		{
			ui_select_item_icon.Init(true);
		}
		if ((bool)ui_select_item_grade)
		{
			ui_select_item_grade.gameObject.SetActive(false);
		}
		if ((bool)ui_select_skill)
		{
			ui_select_skill.gameObject.SetActive(false);
		}
		if ((bool)obj_skill_option)
		{
			obj_skill_option.SetActive(false);
		}
		if ((bool)txt_select_item_name)
		{
			txt_select_item_name.text = string.Empty;
		}
		if ((bool)txt_select_item_ability_title)
		{
			txt_select_item_ability_title.text = string.Empty;
		}
		if ((bool)txt_select_item_ability_value)
		{
			txt_select_item_ability_value.text = string.Empty;
		}
		for (int i = 0; i < ui_material_items_icon.Length; i++)
		{
			if ((bool)ui_material_items_icon[i])
			{
				ui_material_items_icon[i].Init(true);
			}
			if ((bool)txt_material_items_count[i])
			{
				txt_material_items_count[i].text = string.Empty;
			}
			if ((bool)ui_items_skill[i])
			{
				ui_items_skill[i].gameObject.SetActive(false);
				ui_items_skill[i].Init();
			}
			if ((bool)ui_items_skill_block[i])
			{
				ui_items_skill_block[i].gameObject.SetActive(false);
			}
		}
		for (int j = 0; j < ui_items_random_skill.Length; j++)
		{
			if ((bool)ui_items_random_skill[j])
			{
				ui_items_random_skill[j].Init(true);
			}
		}
		if ((bool)obj_button)
		{
			obj_button.SetActive(false);
		}
		if ((bool)obj_button_ad)
		{
			obj_button_ad.SetActive(false);
		}
		if ((bool)obj_init)
		{
			obj_init.SetActive(false);
		}
		ui_item = null;
		tb_recipe = null;
		m_skill_index = 0;
		is_lack_material = false;
		is_full_slot = false;
		if ((bool)select_itemsoulgrade)
		{
			select_itemsoulgrade.SetUIActive(false);
		}
	}

	/// <summary>
	/// Selects _ui_item and fills the detail panel from its recipe. If the item, its table row or
	/// its data is missing, or if it has no recipe, the panel stays in the state Init left it in.
	/// In the recipe case ui_item is already assigned while the buttons stay hidden, so MakeOK
	/// cannot be reached from the buttons.
	/// </summary>
	private void Set(UIItem _ui_item)
	{
		Init();
		if (_ui_item == null || _ui_item.item == null || _ui_item.item.tb_item == null || _ui_item.item.item_data == null)
		{
			return;
		}
		ui_item = _ui_item;
		tb_recipe = TableManager.Inst.m_TABLE_RECIPE[ui_item.item.tb_item.dwID];
		if (tb_recipe == null)
			return;
		if ((bool)obj_skill_option)
		{
			obj_skill_option.SetActive(true);
		}
		if ((bool)ui_select_item_icon)
		{
			ui_select_item_icon.SetTexture(ui_item.item.tb_item);
		}
		if ((bool)ui_select_item_grade)
		{
			ui_select_item_grade.gameObject.SetActive(true);
			ui_select_item_grade.spriteName = GetGradeSpriteName(ui_item.item.tb_item);
		}
		if ((bool)select_itemsoulgrade)
		{
			select_itemsoulgrade.SetItemSoulGrade(ui_item.item.tb_item);
		}
		if ((bool)txt_select_item_name)
		{
			txt_select_item_name.text = ScriptLocalization.Get(ui_item.item.tb_item.szItemName);
		}
		_TABLE_ABILITY_UI abilityUITable = UIItem.GetAbilityUITable(ui_item.item.tb_item);
		_TABLE_ITEM_ABILITY itemAbility = TableManager.Inst.m_TABLE_ITEM_ABILITY[ui_item.item.tb_item.dwItem_Ability_index];
		if (abilityUITable != null && itemAbility != null && (bool)txt_select_item_ability_title && (bool)txt_select_item_ability_value)
		{
			abilityUITable.GetAbilityNameAndValue(itemAbility.info, txt_select_item_ability_title, txt_select_item_ability_value);
		}
		for (int i = 0; i < ui_material_items_icon.Length; i++)
		{
			// A material id of 0 or less marks an unused recipe slot. Its icon and count stay
			// cleared.
			if (tb_recipe.dwMaterial[i] <= 0)
			{
				continue;
			}
			if ((bool)ui_material_items_icon[i])
			{
				ui_material_items_icon[i].SetTextureFromItemIndex(tb_recipe.dwMaterial[i]);
			}
			if (!txt_material_items_count[i])
			{
				continue;
			}
			string text = string.Empty;
			// Reads the owned amount of this material from the current player's material stock.
			Item material = SingletonBase<ItemMng>.Inst.GetMaterial((uint)SingletonBase<GameDataMng>.Inst.cur_player_id, (int)tb_recipe.dwMaterial[i]);
			if (material != null)
			{
				text = material.material_data.nCount.ToString();
				// For example, owning 3 of a material the recipe needs 5 of shows "3/5" and marks
				// the material as short.
				if (tb_recipe.dwMaterialCount[i] > material.material_data.nCount)
				{
					is_lack_material = true;
				}
			}
			else if (tb_recipe.dwMaterialCount[i] > 0)
			{
				is_lack_material = true;
			}
			txt_material_items_count[i].text = StringMng.Format("{0}/{1}", text, tb_recipe.dwMaterialCount[i]);
		}
		// Shows one skill row for each slot in the recipe. The rows beyond dwSlotCount stay hidden
		// from Init.
		for (int j = 0; j < ui_items_skill.Length; j++)
		{
			if (j < tb_recipe.dwSlotCount && (bool)ui_items_skill[j])
			{
				ui_items_skill[j].gameObject.SetActive(true);
			}
		}
		uint key = 0u;
		// Fills the rows from the item's existing options. The option count must not exceed the
		// length of ui_items_skill or of ui_items_skill_block.
		for (int k = 0; k < ui_item.item.tb_item_skill_option_list.Count; k++)
		{
			if ((bool)ui_items_skill[k])
			{
				ui_items_skill[k].Set(ui_item.item.tb_item_skill_option_list[k]);
			}
			key = ui_item.item.tb_item_skill_option_list[k].GetSkillTableIndex();
			// The blind check takes the skill table index divided by 10. For example, 4521 is
			// checked as 452.
			bool is_blind = ui_item.item.CheckSkillBlind(key / 10u);
			if ((bool)ui_items_skill_block[k])
			{
				ui_items_skill_block[k].gameObject.SetActive(is_blind);
			}
		}
		// The reset-skills control is only offered when the item has at least one option.
		if ((bool)obj_init)
		{
			if (ui_item.item.tb_item_skill_option_list.Count > 0)
			{
				obj_init.SetActive(true);
			}
			else
			{
				obj_init.SetActive(false);
			}
		}
		// The check uses an exact equality, so the flag is only set when the option count equals
		// the slot count.
		if (tb_recipe.dwSlotCount == ui_item.item.tb_item_skill_option_list.Count)
		{
			is_full_slot = true;
		}
		// Loads one roulette icon for each recipe option. ui_items_random_skill must be at least
		// as long as dwSkillOptionID.
		for (int l = 0; l < tb_recipe.dwSkillOptionID.Length; l++)
		{
			if ((bool)ui_items_random_skill[l])
			{
				ui_items_random_skill[l].SetTextureFromItemSkillIndex(tb_recipe.dwSkillOptionID[l]);
			}
		}
		if ((bool)ui_table_skills)
		{
			ui_table_skills.repositionNow = true;
		}
		if ((bool)obj_button)
		{
			obj_button.SetActive(true);
		}
		if ((bool)obj_button_ad)
		{
			obj_button_ad.SetActive(true);
		}
		if ((bool)ui_item_skill_list)
		{
			ui_item_skill_list.Set(ui_item.item);
		}
	}

	/// <summary>
	/// Writes "visible/capacity". For example, 12 usable items with a cur_item_max of 41 shows
	/// "12/50".
	/// </summary>
	private void SetItemCount(int value)
	{
		if ((bool)txt_items_count)
		{
			txt_items_count.text = StringMng.Format("{0}/{1}", value, SingletonBase<GameDataMng>.Inst.cur_item_max + 9);
		}
	}

	/// <summary>
	/// Maps grades 1 to 5 onto the D, C, B, A and S sprites. A null row or any other grade gives an
	/// empty sprite name.
	/// </summary>
	private string GetGradeSpriteName(_TABLE_ITEM tb_item)
	{
		int num = 0;
		if (tb_item != null)
		{
			num = (int)tb_item.dwGrade;
		}
		string result = string.Empty;
		switch (num)
		{
		case 1:
			result = "Grade_D01";
			break;
		case 2:
			result = "Grade_C01";
			break;
		case 3:
			result = "Grade_B01";
			break;
		case 4:
			result = "Grade_A01";
			break;
		case 5:
			result = "Grade_S01";
			break;
		}
		return result;
	}

	/// <summary>
	/// Ignores items that belong to other players, because ItemMng events can carry them.
	/// </summary>
	private void ItemAdd(Item item)
	{
		if (item != null && item.info.dwPlayerID == (uint)SingletonBase<GameDataMng>.Inst.cur_player_id)
		{
			ItemAdd(item, ui_table_items, ui_items, 150);
		}
	}

	/// <summary>
	/// AddUI can return null, in which case nothing is added. Otherwise the entry is sized, wired
	/// for clicks and destruction, parented under the table, and the table is marked for a new
	/// layout.
	/// </summary>
	private void ItemAdd(Item _item, UITable _ui_table, List<UIItem> _ui_items, int size)
	{
		UIItem uIItem = _item.AddUI(m_UIID);
		if (!(uIItem == null))
		{
			_ui_items.Add(uIItem);
			SetSortName(uIItem);
			if ((bool)_ui_table)
			{
				uIItem.SetSize(size);
				uIItem.On_Click = OnClickItem;
				uIItem.On_Destroy = OnItemDestroy;
				NGUITools.SetChild(_ui_table.gameObject, uIItem.gameObject);
				_ui_table.repositionNow = true;
			}
		}
	}

	/// <summary>
	/// Drops the destroyed entry and reapplies the active filter so that the shown entries and the
	/// count stay correct.
	/// </summary>
	private void OnItemDestroy(UIItem ui_item)
	{
		if (!(ui_item == null) && ui_item.item != null)
		{
			ui_items.Remove(ui_item);
			is_count_update = true;
			ToggleValueChange();
		}
	}

	/// <summary>
	/// A new item joins the list, gets a select-mode toggle and is filtered like the existing
	/// entries.
	/// </summary>
	private void On_AddItem(Item item)
	{
		ItemAdd(item);
		is_count_update = true;
		ItemSelectMode();
		ToggleValueChange();
	}

	private void On_EquipItemAvatar(uint dwPlayerID, int nAvatarSerial, int nEquip_slot, int nSerial)
	{
		if ((uint)SingletonBase<GameDataMng>.Inst.cur_player_id != dwPlayerID)
		{
			return;
		}
		SetEquipItem(nSerial);
		checkDiffStat(nEquip_slot);
	}

	private void On_UnEquipItemAvatar(uint dwPlayerID, int nAvatarSerial, int nEquip_slot, int nSerial)
	{
		if ((uint)SingletonBase<GameDataMng>.Inst.cur_player_id != dwPlayerID)
		{
			return;
		}
		SetEquipItem(nSerial);
		checkDiffStat(nEquip_slot);
	}

	/// <summary>
	/// After an avatar change the filter goes back to "all" and the enable and stat-compare state
	/// of every entry is refreshed. Reselecting an item is left to Update, which runs after the
	/// list has been refiltered.
	/// </summary>
	private void On_EquipAvatar(uint dwPlayerID, int nAvatarSerial)
	{
		if ((uint)SingletonBase<GameDataMng>.Inst.cur_player_id != dwPlayerID)
		{
			return;
		}
		toggle_all.value = true;
		toggle_weapon.value = false;
		toggle_armor.value = false;
		toggle_accessory.value = false;
		is_count_update = true;
		ToggleValueChange();
		ResetEnable();
		checkDiffStat();
		is_avatar_change = true;
	}

	private void On_UnEquipAvatar(uint dwPlayerID, int nAvatarSerial)
	{
		if ((uint)SingletonBase<GameDataMng>.Inst.cur_player_id != dwPlayerID)
		{
			return;
		}
		is_count_update = true;
		ToggleValueChange();
		checkDiffStat();
		// Unequipping an avatar clears the selection and the detail panel.
		Set(null);
	}

	public void ResetEnable()
	{
		for (int i = 0; i < ui_items.Count; i++)
		{
			ui_items[i].SetEnable();
		}
	}

	public void AddItemBack(int count)
	{
		AddInventoryItemBack(ui_table_items_back, count, 150);
		is_count_update = true;
	}

	/// <summary>
	/// Instantiates count background prefabs under the table. A failed instantiate is skipped, so
	/// fewer backs than requested can appear.
	/// </summary>
	private void AddInventoryItemBack(UITable ui_table, int count, int size)
	{
		if ((bool)ui_table)
		{
			for (int i = 0; i < count; i++)
			{
				UIItemBack uIItemBack = Util.InstantiateComponent<UIItemBack>("UI/Prefab/Lobby/Inventory/UIInventoryInfoBack.prefab");
				if ((bool)uIItemBack)
				{
					NGUITools.SetChild(ui_table.gameObject, uIItemBack.gameObject);
					uIItemBack.SetSize(size);
				}
			}
			ui_table.repositionNow = true;
		}
	}

	/// <summary>
	/// Applies one toggle state to every entry. The three public wrappers below differ only in the
	/// flag pair they pass.
	/// </summary>
	private void SetItemSelectMode(bool active, bool toggle)
	{
		for (int i = 0; i < ui_items.Count; i++)
		{
			UIItem uIItem = ui_items[i];
			if (uIItem != null)
			{
				uIItem.SetToggleActiveWithCheck(active, toggle);
			}
		}
	}

	public void ItemSelectMode()
	{
		SetItemSelectMode(true, false);
	}

	public void ItemUnSelectMode()
	{
		SetItemSelectMode(false, false);
	}

	public void ItemSelectAll()
	{
		SetItemSelectMode(true, true);
	}

	private void OnClick_PlayerItemAll()
	{
		if (!(SingletonBase<GameDataMng>.Get == null) && SingletonBase<GameDataMng>.Get.cur_player != null)
		{
			// NONE matches every equip type, so only class and avatar ownership filter the list
			// here.
			int num = SetActiveTypeAndClass(_TABLE_ITEM.EQUIP_TYPE.NONE, (int)SingletonBase<GameDataMng>.Get.cur_avatar_class);
			HideInventoryItemBack(ui_table_items, ui_items_back, num);
			// Only the "all" filter requests a recount; the other filter handlers do not set the
			// flag.
			is_count_update = true;
		}
	}

	private void OnClick_PlayerItemWeapon()
	{
		if (!(SingletonBase<GameDataMng>.Get == null) && SingletonBase<GameDataMng>.Get.cur_player != null)
		{
			int num = SetActiveTypeAndClass(_TABLE_ITEM.EQUIP_TYPE.WEAPON, (int)SingletonBase<GameDataMng>.Get.cur_avatar_class);
			HideInventoryItemBack(ui_table_items, ui_items_back, num);
		}
	}

	private void OnClick_PlayerItemArmor()
	{
		if (!(SingletonBase<GameDataMng>.Get == null) && SingletonBase<GameDataMng>.Get.cur_player != null)
		{
			int num = SetActiveTypeAndClass(_TABLE_ITEM.EQUIP_TYPE.ARMOR, (int)SingletonBase<GameDataMng>.Get.cur_avatar_class);
			HideInventoryItemBack(ui_table_items, ui_items_back, num);
		}
	}

	private void OnClick_PlayerItemAccessory()
	{
		if (!(SingletonBase<GameDataMng>.Get == null) && SingletonBase<GameDataMng>.Get.cur_player != null)
		{
			int num = SetActiveTypeAndClass(_TABLE_ITEM.EQUIP_TYPE.ACCESSORY, (int)SingletonBase<GameDataMng>.Get.cur_avatar_class);
			HideInventoryItemBack(ui_table_items, ui_items_back, num);
		}
	}

	/// <summary>
	/// Counts entries whose required class equals avatar_class, whether or not the type filter
	/// currently hides them. Update shows this number.
	/// </summary>
	private int GetCurCount(int avatar_class)
	{
		int num = 0;
		for (int i = 0; i < ui_items.Count; i++)
		{
			UIItem uIItem = ui_items[i];
			if (uIItem != null && uIItem.item != null && uIItem.item.tb_item != null && avatar_class == (long)uIItem.item.tb_item.dwReqClass)
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Shows an entry only when three things hold: its equip type matches (NONE matches any type),
	/// its required class equals avatar_class, and it is either unassigned (avatar serial 0) or
	/// assigned to the current avatar. It returns how many entries stayed visible.
	/// </summary>
	private int SetActiveTypeAndClass(_TABLE_ITEM.EQUIP_TYPE equip_type, int avatar_class)
	{
		int result = 0;
		int num = (SingletonBase<GameDataMng>.Get ? SingletonBase<GameDataMng>.Get.cur_avatar_serial : 0);
		for (int i = 0; i < ui_items.Count; i++)
		{
			UIItem uIItem = ui_items[i];
			if (uIItem == null || uIItem.item == null || uIItem.item.tb_item == null)
			{
				continue;
			}
			bool flag = true;
			flag = ((equip_type == _TABLE_ITEM.EQUIP_TYPE.NONE) ? true : (equip_type == (_TABLE_ITEM.EQUIP_TYPE)uIItem.item.tb_item.dwEquipType));
			if (flag)
			{
				flag = avatar_class == (long)uIItem.item.tb_item.dwReqClass && (uIItem.item.info.nAvatarSerial == 0 || uIItem.item.info.nAvatarSerial == num);
			}
			uIItem.gameObject.SetActive(flag);
			if (flag)
			{
				result++;
			}
		}
		if ((bool)ui_table_items)
		{
			ui_table_items.repositionNow = true;
		}
		return result;
	}

	/// <summary>
	/// Hides the first min(count, list size) backs. It then shows the following backs until it
	/// reaches one that is already active. For example, with count 3 and 5 backs, backs 0 to 2 are
	/// hidden and backs 3 and 4 are shown.
	/// </summary>
	private void HideInventoryItemBack(UITable ui_table, List<UIItemBack> _ui_item_backs, int count)
	{
		int count2 = _ui_item_backs.Count;
		int num = Mathf.Min(count, count2);
		for (int i = 0; i < num; i++)
		{
			_ui_item_backs[i].gameObject.SetActive(false);
		}
		for (int j = num; j < count2 && !_ui_item_backs[j].gameObject.activeSelf; j++)
		{
			_ui_item_backs[j].gameObject.SetActive(true);
		}
		ui_table.repositionNow = true;
	}

	/// <summary>
	/// Swaps the refreshed Item into the entry with the same serial so that the equip marker
	/// reflects the change. An unknown serial leaves the list unchanged.
	/// </summary>
	private void SetEquipItem(int nSerial)
	{
		if (SingletonBase<ItemMng>.Get == null)
		{
			return;
		}
		Item item = SingletonBase<ItemMng>.Get.GetItem((uint)SingletonBase<GameDataMng>.Inst.cur_player_id, nSerial);
		if (item != null)
		{
			for (int i = 0; i < ui_items.Count; i++)
			{
				if (ui_items[i].item.item_data.nSerial == item.item_data.nSerial)
				{
					ui_items[i].item = item;
					ui_items[i].SetEquip();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Encodes the sort keys into the GameObject name. A prefix of 10 goes to items of the current
	/// class; any other item gets 10 minus its required class, so class 3 gives 7. GRADE puts the
	/// required soul before the grade, while the other mode puts the grade first. Then come the
	/// equip slot and the name key.
	/// </summary>
	private void SetSortName(UIItem ui_item)
	{
		if (ui_item.item == null)
		{
			return;
		}
		if (sort_type == UIInventory.SORT.GRADE)
		{
			uint num = 10 - ui_item.item.tb_item.dwReqClass;
			if (SingletonBase<GameDataMng>.Inst.cur_avatar_class != 0 && ui_item.item.tb_item.dwReqClass != 0 && ui_item.item.tb_item.dwReqClass == SingletonBase<GameDataMng>.Inst.cur_avatar_class)
			{
				num = 10u;
			}
			ui_item.gameObject.name = StringMng.Format("{0}_{1}_{2}_{3}_{4}", num, ui_item.item.tb_item.dwReqSoul, ui_item.item.tb_item.dwGrade, ui_item.item.tb_item.dwEquipSlot, ui_item.item.tb_item.szItemName);
		}
		else
		{
			uint num2 = 10 - ui_item.item.tb_item.dwReqClass;
			if (SingletonBase<GameDataMng>.Inst.cur_avatar_class != 0 && ui_item.item.tb_item.dwReqClass != 0 && ui_item.item.tb_item.dwReqClass == SingletonBase<GameDataMng>.Inst.cur_avatar_class)
			{
				num2 = 10u;
			}
			ui_item.gameObject.name = StringMng.Format("{0}_{1}_{2}_{3}_{4}", num2, ui_item.item.tb_item.dwGrade, ui_item.item.tb_item.dwReqSoul, ui_item.item.tb_item.dwEquipSlot, ui_item.item.tb_item.szItemName);
		}
	}

	/// <summary>
	/// UIToggle.current is only set while a toggle callback is running. When Start calls this,
	/// current is null, so the order falls back to LEVEL.
	/// </summary>
	public void SortToggleValueChange()
	{
		if ((bool)UIToggle.current && UIToggle.current.value)
		{
			sort_type = UIInventory.SORT.GRADE;
		}
		else
		{
			sort_type = UIInventory.SORT.LEVEL;
		}
		for (int i = 0; i < ui_items.Count; i++)
		{
			SetSortName(ui_items[i]);
		}
		if ((bool)ui_table_items)
		{
			ui_table_items.repositionNow = true;
		}
	}

	/// <summary>
	/// Runs the handler of the first toggle that is on, checking all, weapon, armor and accessory
	/// in that order. If none is on, the list keeps its current filtering.
	/// </summary>
	public void ToggleValueChange()
	{
		if ((bool)ui_scroll_view)
		{
			ui_scroll_view.ResetPosition();
		}
		if ((bool)toggle_all && toggle_all.value)
		{
			OnClick_PlayerItemAll();
		}
		else if ((bool)toggle_weapon && toggle_weapon.value)
		{
			OnClick_PlayerItemWeapon();
		}
		else if ((bool)toggle_armor && toggle_armor.value)
		{
			OnClick_PlayerItemArmor();
		}
		else if ((bool)toggle_accessory && toggle_accessory.value)
		{
			OnClick_PlayerItemAccessory();
		}
	}

	/// <summary>
	/// Turns off the toggle of every other entry, compared by serial, so that at most one item
	/// stays selected. It then shows the chosen one.
	/// </summary>
	private void AddSelectItem(UIItem ui_item)
	{
		if (ui_item == null || ui_item.item == null || ui_item.item.item_data == null)
		{
			return;
		}
		for (int i = 0; i < ui_items.Count; i++)
		{
			UIItem uIItem = ui_items[i];
			if (uIItem != null && uIItem.item != null && uIItem.item.item_data != null && uIItem.item.item_data.nSerial != ui_item.item.item_data.nSerial)
			{
				uIItem.toggle_select.value = false;
			}
		}
		Set(ui_item);
	}

	private void DelSelectItem()
	{
		Init();
	}

	/// <summary>
	/// Handles the smelt reply. It finds the newly rolled skill, finds which recipe option it
	/// belongs to, and stores the new data. It then shows the roulette while obj_block covers the
	/// screen.
	/// </summary>
	public void OnResult(JalbeRix.Struct._ITEM_DATA data)
	{
		if (data == null)
		{
			return;
		}
		if ((bool)obj_block)
		{
			obj_block.gameObject.SetActive(true);
		}
		int num = 0;
		// The rolled skill is taken from the first index where the old and new random skills
		// differ. If no index differs, num stays 0.
		for (int i = 0; i < ui_item.item.item_data.nRandomSkill.Length; i++)
		{
			if (ui_item.item.item_data.nRandomSkill[i] != data.nRandomSkill[i])
			{
				num = data.nRandomSkill[i];
				break;
			}
		}
		// Options are matched by id / 100. For example, a rolled 3051 matches the option 3000. If
		// no option matches, m_skill_index keeps its previous value.
		for (int j = 0; j < tb_recipe.dwSkillOptionID.Length; j++)
		{
			if (tb_recipe.dwSkillOptionID[j] / 100 == num / 100)
			{
				m_skill_index = j;
				break;
			}
		}
		SingletonBase<ItemMng>.Inst.UpgradeItem((uint)SingletonBase<GameDataMng>.Inst.cur_player_id, data.nSerial, data);
		ui_item.item.item_data = data;
		ui_item.SetToggleActiveWithCheck(active: true, toggle: true);
		if ((bool)ui_select_skill)
		{
			ui_select_skill.SetTextureFromItemSkillIndex(num);
			ui_select_skill.gameObject.SetActive(false);
		}
		if ((bool)ui_item_skill_box)
		{
			ui_item_skill_box.Set(num);
		}
		// Stops any roulette that is still spinning so that only one run moves the strip.
		StopCoroutine("PickSkill");
		StartCoroutine("PickSkill");
	}

	/// <summary>
	/// Moves every strip icon left by fSpeedX. An icon that passes x = -39 wraps to 1935 plus its
	/// overshoot, so x = -45 becomes 1929.
	/// </summary>
	private void SlotSkillPosition(float fSpeedX)
	{
		for (int i = 0; i < ui_items_random_skill.Length; i++)
		{
			ui_items_random_skill[i].transform.localPosition = new Vector3(ui_items_random_skill[i].transform.localPosition.x - fSpeedX, ui_items_random_skill[i].transform.localPosition.y, ui_items_random_skill[i].transform.localPosition.z);
			if (ui_items_random_skill[i].transform.localPosition.x < -39f)
			{
				ui_items_random_skill[i].transform.localPosition = new Vector3(1935f + (ui_items_random_skill[i].transform.localPosition.x + 39f), ui_items_random_skill[i].transform.localPosition.y, ui_items_random_skill[i].transform.localPosition.z);
			}
		}
	}

	/// <summary>
	/// Spins the strip and stops with the chosen option at x = 118, then plays the result effect
	/// and unblocks the screen. It runs only from OnResult.
	/// </summary>
	private IEnumerator PickSkill()
	{
		yield return null;
		int move_index = 10;
		int length = ui_items_random_skill.Length;
		// One step is an icon's width plus the table padding. The first shift brings the chosen
		// icon near the stopping point before the spin starts.
		float width = (float)ui_items_random_skill[0].width + ui_table_skills.padding.x;
		float fSpeedX = width * (float)(m_skill_index - move_index);
		if (fSpeedX < 0f)
		{
			// For example, with width 100, 20 icons and index 3, the result 100 × (3 − 10) is
			// negative, so the shift becomes 100 × (20 − 10 + 3) = 1300.
			fSpeedX = width * (float)(length - move_index + m_skill_index);
		}
		float decrease_time = Time.time + 1f;
		// A random total distance of 2400 to 2600 makes the spin length differ from one run to the
		// next.
		float end_move = UnityEngine.Random.Range(2400f, 2600f);
		SlotSkillPosition(fSpeedX);
		fSpeedX = 1200f;
		float total_move = 0f;
		while (true)
		{
			// The speed falls from 1200 toward 120 according to where total_move stands between
			// 1200 and end_move, as reported by Util.Percentage.
			fSpeedX = Mathf.Lerp(1200f, 120f, Util.Percentage(total_move, 1200f, end_move));
			// The strip can stop only after at least one second and only when this frame's step
			// would carry the chosen icon past 118. The last step then moves exactly the remaining
			// distance, so the icon lands on 118.
			if (Time.time >= decrease_time && ui_items_random_skill[m_skill_index].transform.localPosition.x >= 118f && ui_items_random_skill[m_skill_index].transform.localPosition.x < 118f + fSpeedX * Time.deltaTime)
			{
				fSpeedX = ui_items_random_skill[m_skill_index].transform.localPosition.x - 118f;
				total_move += fSpeedX;
				SlotSkillPosition(fSpeedX);
				break;
			}
			total_move += fSpeedX * Time.deltaTime;
			SlotSkillPosition(fSpeedX * Time.deltaTime);
			yield return null;
		}
		string fxPath = "Fx/FxPacks/UI_NGUI/Enchant/fxPack_NGUI_Enchant_Result";
		SingletonBase<FXMng>.Inst.FirePack(fxPath, ui_items_random_skill[m_skill_index].transform.position);
		if ((bool)ui_select_skill)
		{
			ui_select_skill.gameObject.SetActive(true);
		}
		yield return new WaitForSeconds(0.75f);
		if ((bool)obj_block)
		{
			obj_block.gameObject.SetActive(false);
		}
		if ((bool)ui_item_skill_box)
		{
			ui_item_skill_box.gameObject.SetActive(true);
		}
		// Marks tutorial entry 12 as finished if it is not finished yet.
		if (SingletonBase<GameDataMng>.Inst.my_player.user_data.nTutorial[12] != SingletonBase<TutorialMng>.Inst.nTutorialEnd)
		{
			SingletonBase<TutorialMng>.Inst.SetTutorialPacket(12, SingletonBase<TutorialMng>.Inst.nTutorialEnd, null);
		}
		UILobbyTop ui_lobby_top = SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
		if ((bool)ui_lobby_top)
		{
			SingletonBase<TutorialMng>.Inst.EnableTrigger(ui_lobby_top.lobby_state_curr, false);
		}
		yield return new WaitForSeconds(0.5f);
		// Refreshes the panel so that it shows the item's new options after the animation.
		Set(ui_item);
	}

	private void ItemMakeMessage()
	{
		UIMessageboxInputText.MessageBox messageBox = new UIMessageboxInputText.MessageBox();
		messageBox.strTitle = ScriptLocalization.Get("SmeltItem");
		messageBox.strMessage = ScriptLocalization.Get("SmeltItemText");
		messageBox.Type = UIMessagebox.TYPE.BASIC;
		messageBox.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
		// The message box calls MakeOK by name on this GameObject when OK is pressed.
		messageBox.strOkFuncName = "MakeOK";
		messageBox.objParam = SingletonBase<GameDataMng>.Inst.cur_nick_name;
		messageBox.goTarget = base.gameObject;
		SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(messageBox);
	}

	private void OnMoveClick()
	{
		UILobbyTop.OnClickLobbyTopUI(UILobbyTop.LOBBY_STATE.ARENA_LIST);
	}

	/// <summary>
	/// Sends the smelt request. During the smelting tutorial, while tutorial entry 12 is below
	/// 1000, it sends immediately with the tutorial flag and skips every check. Otherwise a short
	/// material stops only gold smelts, and full slots stop both kinds.
	/// </summary>
	private void MakeOK(bool is_ad = false)
	{
		// An ad-paid request is sent with MONEYTYPE_VIDEOREWARD as its money type.
		JalbeRix.Enum.eMONEYTYPE money_type = (is_ad ? JalbeRix.Enum.eMONEYTYPE.MONEYTYPE_VIDEOREWARD : JalbeRix.Enum.eMONEYTYPE.MONEYTYPE_GOLD);

		if (SingletonBase<GameDataMng>.Inst.my_player.tutorial_type == TutorialMng.eTUTORIAL.SMELTING_ITEM && SingletonBase<GameDataMng>.Inst.my_player.user_data.nTutorial[12] < 1000)
		{
			SingletonBase<SocketMng>.Inst.PacketManager.Send_Make_Item(money_type, ui_item.item.item_data.nSerial, true);
			return;
		}

		if (!is_ad && is_lack_material)
		{
			UIMessagebox.MessageBox messageBox = new UIMessagebox.MessageBox();
			messageBox.strMessage = ScriptLocalization.Get("NotEnoughMaterial");
			messageBox.ButtonType = UIMessagebox.BUTTON_TYPE.OK_MOVE;
			messageBox.strMoveTitle = ScriptLocalization.Get("PVPMove");
			messageBox.strMoveFuncName = "OnMoveClick";
			messageBox.goTarget = base.gameObject;
			SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(messageBox);
			return;
		}
		if (is_full_slot)
		{
			SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(ScriptLocalization.Get("MaxSmeltItem"));
			return;
		}

		// For an ad smelt the request is sent from the reward-ad callback rather than right away.
		// The analytics event below is logged either way before that callback runs.
		if (is_ad)
		{
			// 광고 보기 후 결과 처리
			SingletonBase<AdMng>.Inst.LoadRewardBasedAd(delegate
			{
				SingletonBase<SocketMng>.Inst.PacketManager.Send_Make_Item(money_type, ui_item.item.item_data.nSerial, false);
			});
		}
		else
		{
			SingletonBase<SocketMng>.Inst.PacketManager.Send_Make_Item(money_type, ui_item.item.item_data.nSerial, false);
		}

		SingletonBase<GoogleAnalytics>.Inst.LogEvent("아이템", "제련", SingletonBase<GameDataMng>.Inst.my_player.avatar_max_level.ToString());
	}

	public void OnClickMakeItem()
	{
		MakeOK();
	}

	/// <summary>
	/// The ad smelt is only attempted when the shop limit check for 107 passes.
	/// </summary>
	public void OnClickMakeItemAd()
	{
		if (SingletonBase<UIMng>.Inst.CheckShopLimitCount(107))
		{
			MakeOK(true);
		}
	}

	/// <summary>
	/// Opens the skill-reset dialog for the selected item only if the limit check for 1 passes.
	/// Otherwise it shows a failure message and keeps the dialog closed.
	/// </summary>
	public void OnClickInitSkill()
	{
		if (!SingletonBase<UIMng>.Inst.CheckLimitCount(1))
		{
			SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(ScriptLocalization.Get("LimitCountResetFail"));
			if ((bool)ui_item_skill_init)
			{
				ui_item_skill_init.gameObject.SetActive(false);
			}
		}
		else if ((bool)ui_item_skill_init)
		{
			ui_item_skill_init.gameObject.SetActive(true);
			ui_item_skill_init.Set(ui_item);
		}
	}

	/// <summary>
	/// An entry whose toggle is already on is deselected and the panel is cleared; any other entry
	/// becomes the selection.
	/// </summary>
	public void OnClickItem(UIItem ui_item)
	{
		if ((bool)ui_item)
		{
			if ((bool)ui_table_skills)
			{
				ui_table_skills.repositionNow = true;
			}
			if (ui_item.toggle_select.value)
			{
				DelSelectItem();
			}
			else
			{
				AddSelectItem(ui_item);
			}
		}
	}

	/// <summary>
	/// Refreshes the stat comparison only for unequipped items in the slot that changed. Equipped
	/// items are skipped.
	/// </summary>
	private void checkDiffStat(int nEquipSlot)
	{
		for (int i = 0; i < ui_items.Count; i++)
		{
			UIItem uIItem = ui_items[i];
			if (uIItem == null || uIItem.item.item_data == null || uIItem.item.tb_item == null || uIItem.item.Is_Equip)
			{
				continue;
			}
			if ((long)uIItem.item.tb_item.dwEquipSlot == nEquipSlot)
			{
				uIItem.CheckDiffStat();
			}
		}
	}

	/// <summary>
	/// Refreshes the enable state and stat comparison of every unequipped item, for changes that
	/// affect all slots.
	/// </summary>
	private void checkDiffStat()
	{
		for (int i = 0; i < ui_items.Count; i++)
		{
			UIItem uIItem = ui_items[i];
			if (uIItem != null && uIItem.item.item_data != null && uIItem.item.tb_item != null && !uIItem.item.Is_Equip)
			{
				uIItem.SetEnable();
				uIItem.CheckDiffStat();
			}
		}
	}

	public void TweenFinished()
	{
		if ((bool)ui_scroll_view)
		{
			ui_scroll_view.ResetPosition();
		}
	}

	private void Update()
	{
		// Reselects only after the avatar handlers have refiltered the list, so that SetInitItem
		// sees the new class.
		if (is_avatar_change)
		{
			SetInitItem();
			is_avatar_change = false;
		}
		if (is_count_update)
		{
			is_count_update = false;
			int curCount = GetCurCount((int)SingletonBase<GameDataMng>.Inst.cur_avatar_class);
			SetItemCount(curCount);
		}
	}

	/// <summary>
	/// Handles the skill-reset reply. It marks which of four slots lost their skill, stores the new
	/// data, and plays an effect on those slots.
	/// </summary>
	public void Callback_SkillResetComplete(JalbeRix.Struct._ITEM_DATA ItemData)
	{
		if ((bool)obj_block)
		{
			obj_block.gameObject.SetActive(true);
		}
		if ((bool)ui_item_skill_init)
		{
			ui_item_skill_init.gameObject.SetActive(false);
		}
		bool[] array = new bool[4];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = true;
		}
		// A slot is marked when its old skill is above 0 and appears nowhere in the new data.
		// Empty slots are never marked. For example, old skills {11, 22, 0, 0} and new skills {11,
		// 33, 0, 0} give {false, true, false, false}.
		for (int j = 0; j < ui_item.item.item_data.nRandomSkill.Length; j++)
		{
			if (ui_item.item.item_data.nRandomSkill[j] > 0)
			{
				for (int k = 0; k < ItemData.nRandomSkill.Length; k++)
				{
					if (ui_item.item.item_data.nRandomSkill[j] == ItemData.nRandomSkill[k])
					{
						array[j] = false;
						break;
					}
				}
			}
			else
			{
				array[j] = false;
			}
		}
		SingletonBase<ItemMng>.Inst.UpgradeItem((uint)SingletonBase<GameDataMng>.Inst.my_player_id, ItemData.nSerial, ItemData);
		ui_item.item.item_data = ItemData;
		ui_item.SetToggleActiveWithCheck(active: true, toggle: true);
		StopCoroutine(InitSkillEffect(array));
		StartCoroutine(InitSkillEffect(array));
	}

	public void OnDisableSkill()
	{
		if ((bool)ui_select_skill)
		{
			ui_select_skill.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Waits one frame and fires the effect on each marked skill row. After one second it refreshes
	/// the panel, then removes obj_block.
	/// </summary>
	private IEnumerator InitSkillEffect(bool[] bInit)
	{
		yield return null;
		string fxPath = "Fx/FxPacks/UI_NGUI/Enchant/fxPack_NGUI_Enchant_Result";
		for (int i = 0; i < bInit.Length; i++)
		{
			if (bInit[i])
			{
				SingletonBase<FXMng>.Inst.FirePack(fxPath, ui_items_skill[i].transform.position);
			}
		}
		yield return new WaitForSeconds(1f);
		Set(ui_item);
		if ((bool)obj_block)
		{
			obj_block.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// A toggle that is on gives the normal order; a toggle that is off reverses the table.
	/// </summary>
	public void OnChangeOrderSort(UIToggle ui_toggle)
	{
		if ((bool)ui_toggle && (bool)ui_table_items)
		{
			ui_table_items.sorting_reverse = !ui_toggle.value;
			ui_table_items.repositionNow = true;
		}
	}

}
