/*
 * Drives a monster-combine screen with one recipe per tab. Recipe IDs stored in the player's user
 * data are looked up in the combine table and drawn into UIMixSlot rows. Clicking a slot button in
 * the active row clears the monster table and then refills it with the current player's monsters
 * that fit that slot: the material ID for the first button, a required grade for the others.
 * Clicking a listed monster moves its UIItem into the row and records it in dic_use_monster. Those
 * entries supply the serials sent by SendCombinePacket after the cost checks and the confirmation
 * box.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIMix : UIBase
{
	#region monster
	/// <summary>
	/// Passed to SetSize for every table entry and background tile, and shown as the denominator of
	/// table_size.
	/// </summary>
	private const int ui_monster_size = 150;

	public UILabel					cost_gold;
	public UILabel					cost_ruby;
	public UILabel					cost_change_ruby;
	public UILabel					table_size;
	public UILabel					limit_day;
	public UIButton					btn_mix;
	public UIButton					btn_change;
	/// <summary>
	/// One UIMixSlot row per tab, indexed like cur_tab_index, list_tb_combine, nCombineList and
	/// nCombine.
	/// </summary>
	public UIMixSlot[]				slot_list;
	/// <summary>
	/// Selects the tab that every per-tab lookup in this class reads.
	/// </summary>
	public int						cur_tab_index;
	
	/// <summary>
	/// UIItems currently parented into the monster table; their count decides how many background
	/// tiles are hidden.
	/// </summary>
	private List<UIItem>			ui_monsters = new List<UIItem>();
	private List<UIItemBack>		ui_monster_backs = new List<UIItemBack>();
	public UICustomTable			ui_table_monsters;
	
	/// <summary>
	/// Monsters placed into the active row. ItemAdd skips these items, SendCombinePacket reads them
	/// and InitList empties the dictionary.
	/// </summary>
	private Dictionary<Item, UIItem> dic_use_monster = new Dictionary<Item, UIItem>();

	public UIToggleTab				toggle_tab;
	
	/// <summary>
	/// Combine rows per tab, filled by SetCombineData, which replaces an entry whose index already
	/// exists and appends otherwise.
	/// </summary>
	private List<_TABLE_COMBINE>	list_tb_combine = new List<_TABLE_COMBINE>();

	/// <summary>
	/// isUseIndex true means the table lists monsters matching the recipe's material ID; false
	/// means nGradeIndex picks the required grade.
	/// </summary>
	private struct Filter
	{
		public bool isUseIndex;
		public int nGradeIndex;
	}
	private Filter			table_filter = new Filter();	
	#endregion

	/// <summary>
	/// Both buttons follow the enabled flag. The send methods call UIMng's OnImportantEnable(false)
	/// before a packet goes out.
	/// </summary>
	public override void OnImportantEnable(bool enabled)
	{
		base.OnImportantEnable(enabled);

		if(btn_change)
		{
			btn_change.isEnabled =enabled;
		}

		if(btn_mix)
		{
			btn_mix.isEnabled = enabled;
		}
	}

	void Awake()
	{
		// m_UIID is the key passed to Item.AddUI, GetUI and DelUI throughout this class.
		m_UIID = UIMng.UIID.MONSTER_MIX;
	}
	
	protected override void Start()
	{
		base.Start();

		cur_tab_index = 0;
		
		ChangeCombineDate(
						  SingletonBase<GameDataMng>.Inst.my_player.user_data.nCombineDay
						 );

		// Loads the three tabs in index order, so appended entries in list_tb_combine land at
		// indexes 0, 1 and 2.
		for(int i = 0; i < 3; i++)
		{
			SetCombineData(i, SingletonBase<GameDataMng>.Inst.my_player.user_data.nCombineList[i]);
		}

		// One background tile per cur_monster_max, then as many are hidden as monsters are listed,
		// which is none at this point.
		AddInventoryItemBack(ui_table_monsters, ui_monster_backs, SingletonBase<GameDataMng>.Inst.cur_monster_max, ui_monster_size);

		HideInventoryItemBack(ui_table_monsters, ui_monster_backs, ui_monsters.Count);
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		
		// While this screen is active the lobby top bar hides its right part and shows the jewel
		// display; OnDisable reverses both.
		UILobbyTop ui_lobby_top = SingletonBase<UIMng>.Get.GetUI<UILobbyTop>( UIMng.UIID.LOBBY_TOP );
		if(ui_lobby_top)
		{
			ui_lobby_top.SetActiveRight( false );
			ui_lobby_top.SetActiveJewel( true );
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		
		if(SingletonBase<UIMng>.Get)
		{
			UILobbyTop ui_lobby_top = SingletonBase<UIMng>.Get.GetUI<UILobbyTop>( UIMng.UIID.LOBBY_TOP );
			if(ui_lobby_top)
			{
				ui_lobby_top.SetActiveRight( true );
				ui_lobby_top.SetActiveJewel( false );
			}
		}

		// Slotted items are released from the row first, then table items are cleared.
		InitList();

		ClearTable();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	private void SetCombineData(int nIndex, int nTableID)
	{
		_TABLE_COMBINE tb_combine = TableManager.Inst.m_TABLE_COMBINE.Find( nTableID );
		// An unknown table ID stores nothing and draws nothing.
		if (tb_combine == null)
			return;

		// Writes the ID back so the change and combine packets send the recipe that is on screen.
		SingletonBase<GameDataMng>.Inst.my_player.user_data.nCombineList[nIndex] = nTableID;

		// First load appends at 0, 1 and 2; a later ChangeCombineData for tab 1 replaces entry 1.
		if(list_tb_combine.Count > nIndex && list_tb_combine[nIndex] != null)
		{
			list_tb_combine[nIndex] = tb_combine;
		}
		else
		{
			list_tb_combine.Add(tb_combine);
		}

		_TABLE_CREATURE cr_table = null;
		
		//합성 항목 셋팅
		cr_table = TableManager.Inst.m_TABLE_CREATURE.Find( tb_combine.dwcombineId );
		if(cr_table != null)
		{
			_TABLE_ICON icon = TableManager.Inst.m_TABLE_ICON.Find(cr_table.dwIcon_index);
			if(icon != null)
			{
				SetSlot(nIndex, 0, (int)cr_table.dwGrade, cr_table.dwID, I2.Loc.ScriptLocalization.Get(cr_table.szName));
			}
		}

		// Slot 1 shows the material creature without a name, under the same two lookups.
		cr_table = TableManager.Inst.m_TABLE_CREATURE.Find( tb_combine.dwmaterialId1 );
		if(cr_table != null)
		{
			_TABLE_ICON icon = TableManager.Inst.m_TABLE_ICON.Find(cr_table.dwIcon_index);
			if(icon != null)
			{
				SetSlot(nIndex, 1, (int)cr_table.dwGrade, cr_table.dwID, "");
			}
		}

		// Grade-only requirements start at slot 2, so dwgrade[0] goes to slot 2 and dwgrade[1] to
		// slot 3. Creature ID 0 makes SetSlot show a question mark.
		for(int i = 0; i < tb_combine.dwgrade.Length; i++)
		{
			SetSlot(nIndex, i + 2, (int)tb_combine.dwgrade[i], 0, "");
		}

		if(slot_list[nIndex].txt_remain_count != null)
		{
			slot_list[nIndex].txt_remain_count.text = SingletonBase<GameDataMng>.Inst.my_player.user_data.nCombine[nIndex].ToString();
		}
	}

	/// <summary>
	/// Stores the new remaining count for the current tab, refreshes the lobby ticket display and
	/// the row's count label.
	/// </summary>
	public void ChangeCombineCount(int nCount)
	{
		SingletonBase<GameDataMng>.Inst.my_player.user_data.nCombine[cur_tab_index] = nCount;
		
		UILobbyTop ui_lobby_top = SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
		if (ui_lobby_top)
		{
			ui_lobby_top.ReSetTicket();
		}
		
		if(slot_list[cur_tab_index] != null)
			slot_list[cur_tab_index].txt_remain_count.text = nCount.ToString();
	}
	
	public void ChangeCombineDate(int nDate)
	{
		if(limit_day)
		{
			// Splits the number into value / 10000, then rest / 100 and rest % 100, each padded to
			// two digits: 123456 gives "12-34-56".
			int year = nDate / 10000;
			nDate -= (year * 10000);
			limit_day.text = StringMng.Format("{0:D2}-{1:D2}-{2:D2}", year, (nDate / 100), (nDate % 100));
		}
	}

	/// <summary>
	/// Releases the old row's items and the table before drawing the new recipe, so nothing from
	/// the old recipe stays in dic_use_monster.
	/// </summary>
	public void ChangeCombineData(int nTableID)
	{
		InitList();

		ClearTable();

		SetCombineData(cur_tab_index, nTableID);

		SetCostText();
	}

	/// <summary>
	/// A creature ID above zero shows that creature's picture; zero shows a question mark instead.
	/// Star visibility then follows nGrade.
	/// </summary>
	private void SetSlot(int nListIndex, int nSlotIndex, int nGrade, uint dwCreatureID, string szCharacterName)
	{
		if(slot_list[nListIndex] == null)
			return;
		
		if(dwCreatureID > 0)
		{
			slot_list[nListIndex].slots[nSlotIndex].SetCharacterImg(true);
			slot_list[nListIndex].slots[nSlotIndex].SetStarImg(true);
			slot_list[nListIndex].slots[nSlotIndex].SetLockImg(true);
			slot_list[nListIndex].slots[nSlotIndex].SetQuestionImg(false);
			slot_list[nListIndex].slots[nSlotIndex].spr_character_slot.SetTextureFromCreatureIndex(dwCreatureID);
		}
		else
		{
			slot_list[nListIndex].slots[nSlotIndex].SetCharacterImg(false);
			slot_list[nListIndex].slots[nSlotIndex].SetStarImg(true);
			slot_list[nListIndex].slots[nSlotIndex].SetQuestionImg(true);
			slot_list[nListIndex].slots[nSlotIndex].SetLockImg(true);
		}

		// Rebuilds spr_star from the star_N children before the loop below reads it.
		slot_list[nListIndex].SetSpriteStarGrade(nSlotIndex);

		int star_cnt = slot_list[nListIndex].slots[nSlotIndex].spr_star.Length;

		// The first nGrade stars are shown: grade 3 with seven stars activates 0 to 2 and hides 3
		// to 6. A grade at or above the star count shows all of them.
		for(int i = 0; i < star_cnt; i++)
		{
			if(i < nGrade)
			{
				slot_list[nListIndex].slots[nSlotIndex].spr_star[i].gameObject.SetActive(true);
			}
			else
			{
				slot_list[nListIndex].slots[nSlotIndex].spr_star[i].gameObject.SetActive(false);
			}
		}

		if(slot_list[nListIndex].slots[nSlotIndex].txt_name != null)
		{
			slot_list[nListIndex].slots[nSlotIndex].txt_name.text = szCharacterName;
		}
	}
	
	#region monster
	private void SetTableData()
	{
		// Only runs when the player has an entry in the monster store; each monster still passes
		// through ItemAdd's filter.
		if(SingletonBase<ItemMng>.Inst.monsters.ContainsKey((uint)SingletonBase<GameDataMng>.Inst.cur_player_id))
		{
			foreach(KeyValuePair<int, Item> item in SingletonBase<ItemMng>.Inst.monsters[(uint)SingletonBase<GameDataMng>.Inst.cur_player_id])
			{
				ItemAdd(item.Value);
			}
		}
		
		if(table_size != null)
		{
			// Shows listed monsters over ui_monster_size, for example "12/150".
			table_size.text = ui_monsters.Count.ToString() + "/" + ui_monster_size.ToString();
		}
	}
	
	//몬스터 갯수만큼 몬스터 테이블에 빈 슬롯 추가
	private void AddInventoryItemBack(UITable ui_table, List<UIItemBack> _ui_item_backs, int count, int size)
	{
		if(ui_table == null)
			return;
		
		for(int i = 0; i < count; i ++)
		{
			AddInventoryItemBack(ui_table, _ui_item_backs, size);
		}
	}
	
	//몬스터 1개만큼 몬스터 테이블에 빈 슬롯 추가
	private void AddInventoryItemBack(UITable ui_table, List<UIItemBack> _ui_item_backs, int size)
	{
		if(ui_table == null)
			return;
		
		UIItemBack ib = Util.InstantiateComponent<UIItemBack>("UI/Prefab/Lobby/Inventory/UIInventoryInfoBack.prefab");
		if(ib)
		{
			NGUITools.SetChild(ui_table.gameObject, ib.gameObject);
			ib.name = StringMng.Format("{0}_{0}_UIInventoryInfoBack", 0, 0);
			ib.SetSize(size);
			_ui_item_backs.Add(ib);
		}
		
		// The table is flagged for repositioning even when the prefab did not instantiate.
		ui_table.repositionNow = true;
	}
	
	//몬스터 테이블 뒤에 빈 슬롯 보이기
	private void HideInventoryItemBack(UITable ui_table, List<UIItemBack> _ui_item_backs, int count)
	{
		// Hides the first min(count, tiles) tiles, then shows the following ones until it meets
		// one already active. With 10 tiles and 4 monsters, tiles 0 to 3 are hidden. A count above
		// the tile count hides all of them.
		int item_back_count = _ui_item_backs.Count;
		int hide_count = Mathf.Min(count, item_back_count);
		
		for(int i = 0; i < hide_count; ++ i)
		{
			if(_ui_item_backs[i] != null)
				_ui_item_backs[i].gameObject.SetActive(false);
		}
		
		for(int i = hide_count; i < item_back_count; ++ i)
		{
			if(_ui_item_backs[i] == null)
				continue;
			
			if(_ui_item_backs[i].gameObject.activeSelf == true)
				break;
			
			_ui_item_backs[i].gameObject.SetActive(true);
		}
		
		if(ui_table != null)
			ui_table.repositionNow = true;
	}
	
	/// <summary>
	/// Lists a monster only if it belongs to the current player and is not slotted, equipped or
	/// locked, then applies the active filter.
	/// </summary>
	private void ItemAdd(Item item)
	{
		if (item == null)
			return;
		
		if (item.info.dwPlayerID != (uint)SingletonBase<GameDataMng>.Inst.cur_player_id)
			return;
		
		if (item.Is_Monster)					//	몬스터인가?
		{
			if (dic_use_monster.ContainsKey(item))
				return;

			if (item.Is_Monster_Equip)				//	장비장착중
				return;

			if (item.Is_Lock)				//	잠김
				return;
			
			if(list_tb_combine[cur_tab_index] == null)
				return;

			if(table_filter.isUseIndex == true)
			{
				if(list_tb_combine[cur_tab_index].dwmaterialId1 != item.monster_data.nMonsterID)
					return;
			}
			else
			{
				// Grade mode compares against dwgrade[nGradeIndex - 1]: button 2 checks
				// dwgrade[1]. A monster without a creature row is not filtered out.
				_TABLE_CREATURE cr_table = TableManager.Inst.m_TABLE_CREATURE.Find(item.monster_data.nMonsterID);

				if(cr_table != null)
				{
					if(cr_table.dwGrade != list_tb_combine[cur_tab_index].dwgrade[table_filter.nGradeIndex - 1])
					{
						return;
					}
				}
			}

			// Tiles are updated after each addition so they stay behind the listed monsters.
			ItemAdd(item, ui_table_monsters, ui_monsters, ui_monster_size);
			HideInventoryItemBack(ui_table_monsters, ui_monster_backs, ui_monsters.Count);
		}
	}

	/// <summary>
	/// Creates this screen's UI for the item and lists it; click and destroy callbacks are only
	/// wired when a table is given.
	/// </summary>
	private void ItemAdd(Item _item, UITable _ui_table, List<UIItem> _ui_items, int size)
	{
		UIItem ui_item = _item.AddUI( m_UIID );
		if(ui_item == null)		return;
		
		_ui_items.Add(ui_item);
		
		if(_ui_table)
		{
			ui_item.SetSize(size);
			ui_item.On_Click		= OnClickItem;
			ui_item.On_Destroy	= OnItemDestroy;
			
			NGUITools.SetChild(_ui_table.gameObject, ui_item.gameObject);
			
			_ui_table.repositionNow		= true;
		}
	}
	
	#endregion

	/// <summary>
	/// Sets reverse sorting from the toggle and repositions only while the table is active in the
	/// hierarchy.
	/// </summary>
	public void OnChangeSort_Reverese(UIToggle ui_toggle)
	{
		if(ui_toggle.value)
		{
			if(ui_table_monsters)	{ ui_table_monsters.sorting_reverse = true; }
		}
		else
		{
			if(ui_table_monsters)	{ ui_table_monsters.sorting_reverse = false; }

		}

		if(ui_table_monsters && ui_table_monsters.gameObject.activeInHierarchy)			ui_table_monsters.repositionNow		= true;
	}

	/// <summary>
	/// Toggle on sorts by grade, off by level.
	/// </summary>
	public void OnChangeMonsterSort(UIToggle ui_toggle)
	{
		if(ui_table_monsters == null)
			return;

		if(ui_toggle.value)
		{
			ui_table_monsters.custom_sort = UICustomTable.CustomSorting.Monster_Grade;
		}
		else
		{
			ui_table_monsters.custom_sort = UICustomTable.CustomSorting.Monster_Level;
		}

		ui_table_monsters.repositionNow = true;
	}

	/// <summary>
	/// The target slot is nGradeIndex + 1, so button 0 fills row slot 1 (material) and button n
	/// fills slot n + 1. An occupied slot first sends its monster back to the table and out of
	/// dic_use_monster.
	/// </summary>
	public void OnClickItem(UIItem ui_item)
	{
		int nSlotIndex = table_filter.nGradeIndex + 1;

		if(slot_list[cur_tab_index].slots[nSlotIndex].ui_item != null)
		{
			slot_list[cur_tab_index].slots[nSlotIndex].SetCharacterImg(true);		
			slot_list[cur_tab_index].slots[nSlotIndex].SetLockImg(true);
			slot_list[cur_tab_index].slots[nSlotIndex].ui_item.transform.localScale = new Vector3(1, 1, 1);
			ItemAdd(slot_list[cur_tab_index].slots[nSlotIndex].ui_item.item, ui_table_monsters, ui_monsters, ui_monster_size);
			HideInventoryItemBack(ui_table_monsters, ui_monster_backs, ui_monsters.Count);
			dic_use_monster.Remove(slot_list[cur_tab_index].slots[nSlotIndex].ui_item.item);
			slot_list[cur_tab_index].slots[nSlotIndex].ui_item = null;
		}

		slot_list[cur_tab_index].slots[nSlotIndex].SetCharacterImg(false);
		slot_list[cur_tab_index].slots[nSlotIndex].SetLockImg(false);
		slot_list[cur_tab_index].slots[nSlotIndex].SetQuestionImg(false);

		// Passing false detaches the UI from the table but keeps the item's UI for this screen, so
		// the same object can be parented into the slot.
		ItemDel(ui_item.item, ui_table_monsters, ui_monsters, false);
		NGUITools.SetChild(slot_list[cur_tab_index].slots[nSlotIndex].obj_slot, ui_item.gameObject);
		slot_list[cur_tab_index].slots[nSlotIndex].ui_item = ui_item;
		// Slotted items are shrunk to 0.65; a returned item is set back to scale 1.
		ui_item.transform.localScale = new Vector3(0.65f, 0.65f, 1);

		// The check keeps Dictionary.Add from throwing on a repeated key.
		if(dic_use_monster.ContainsKey(slot_list[cur_tab_index].slots[nSlotIndex].ui_item.item) == false)
		{
			dic_use_monster.Add(slot_list[cur_tab_index].slots[nSlotIndex].ui_item.item, ui_item);
		}

		NGUITools.ImmediatelyCreateDrawCalls(ui_item.gameObject);
	}

	/// <summary>
	/// Callback set in ItemAdd: drops a destroyed monster UI from the list and updates the tiles.
	/// </summary>
	private void OnItemDestroy(UIItem ui_item)
	{
		if(ui_item == null||ui_item.item == null)		return;
		
		if(ui_item.item.Is_Monster)
		{
			ui_monsters.Remove(ui_item);
			
			if(ui_table_monsters)				ui_table_monsters.repositionNow		= true;
			
			HideInventoryItemBack(ui_table_monsters, ui_monster_backs, ui_monsters.Count);
		}
	}
	
	private void ClearTable()
	{
		ItemClear(ui_table_monsters, ui_monsters);
		
		if(ui_table_monsters)				ui_table_monsters.repositionNow		= true;
		
		HideInventoryItemBack(ui_table_monsters, ui_monster_backs, ui_monsters.Count);
	}

	//아이템 UI삭제
	private void ItemClear(UITable _ui_table, List<UIItem> _ui_items)
	{
		// Walks backwards so each Remove does not shift entries not yet visited.
		int count = _ui_items.Count;
		
		for(int i = count - 1; i >= 0 ; i --)
		{
			UIItem ui_item = _ui_items[i];
			if(ui_item == null)
			{
				return;
			}

			if(ui_item != null)					ui_item.transform.parent = null;
			_ui_items[i].item.DelUI(m_UIID);

			_ui_items.Remove(ui_item);
		}
		
		if(_ui_table != null)				_ui_table.repositionNow = true;
	}

	/// <summary>
	/// bIsDelItem decides whether the item's UI for this screen is deleted or only detached for
	/// reuse.
	/// </summary>
	private void ItemDel(Item _item, UITable _ui_table, List<UIItem> _ui_items, bool bIsDelItem)
	{
		UIItem ui_item = _item.GetUI( m_UIID );
		
		if(ui_item == null)		return;
		if(ui_item != null)					ui_item.transform.parent = null;
		if(_ui_table != null)				_ui_table.repositionNow = true;
		
		_ui_items.Remove(ui_item);
		
		if(bIsDelItem)	_item.DelUI(m_UIID);
	}

	/// <summary>
	/// The six button handlers map to slot numbers 0 to 5.
	/// </summary>
	public void OnClickSlot_01()
	{
		OnClickSlot(0);
	}
	
	public void OnClickSlot_02()
	{
		OnClickSlot(1);
	}

	public void OnClickSlot_03()
	{
		OnClickSlot(2);
	}

	public void OnClickSlot_04()
	{
		OnClickSlot(3);
	}

	public void OnClickSlot_05()
	{
		OnClickSlot(4);
	}

	public void OnClickSlot_06()
	{
		OnClickSlot(5);
	}

	private void OnClickSlot(int nSlot)
	{
		ClearTable();

		if(nSlot == 0)
		{
			table_filter.isUseIndex = true;
		}
		else
		{
			table_filter.isUseIndex = false;
		}

		table_filter.nGradeIndex = nSlot;

		// SetTableData is started by name after 0.01 s, so renaming that method breaks this call.
		Invoke ("SetTableData", 0.01f);
	}

	public void OnToggleChange()
	{
		// InitList empties the tab being left, so it runs before the index changes; SetCostText
		// reads the new cur_tab_index.
		int nIndex = toggle_tab.GetUIToggleChecked(false);
		
		// An index outside the toggle array leaves the tab and the row unchanged.
		if(!Util.IsOutOfIndex(toggle_tab.ui_toggle.Length, nIndex))
		{
			InitList();

			cur_tab_index = nIndex;
			
			SetCostText();

			ClearTable();

			slot_list[cur_tab_index] = slot_list[nIndex];

			UILobbyTop ui_lobby_top = SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
			if (ui_lobby_top)
			{
				ui_lobby_top.ReSetTicket();
			}
		}
	}
	
	/// <summary>
	/// Resets the current row: slot 1 shows its character without a question mark, slots 2 and up
	/// show the question mark. Slot 0 is untouched. Slotted UIItems are detached and their screen
	/// UI deleted.
	/// </summary>
	private void InitList()
	{
		if( slot_list[cur_tab_index] != null)
		{
			for(int i = 1; i < slot_list[cur_tab_index].slots.Length; i++)
			{
				if(i == 1)
				{
					slot_list[cur_tab_index].slots[i].SetCharacterImg(true);
					slot_list[cur_tab_index].slots[i].SetQuestionImg(false);
				}
				else
				{
					slot_list[cur_tab_index].slots[i].SetCharacterImg(true);
					slot_list[cur_tab_index].slots[i].SetQuestionImg(true);
				}
				
				slot_list[cur_tab_index].slots[i].SetLockImg(true);
				
				if(slot_list[cur_tab_index].slots[i].ui_item != null)
				{
					slot_list[cur_tab_index].slots[i].ui_item.transform.parent = null;
					slot_list[cur_tab_index].slots[i].ui_item.item.DelUI(m_UIID);
				}
			}
		}

		dic_use_monster.Clear();
	}

	/// <summary>
	/// Shows gold, jewel and change costs of the current tab's recipe; a null recipe leaves the
	/// labels unchanged.
	/// </summary>
	public void SetCostText()
	{
		if(list_tb_combine[cur_tab_index] != null)
		{
			if(cost_gold)
			{
				cost_gold.text = list_tb_combine[cur_tab_index].dwGold.ToString();
			}
			
			if(cost_ruby)
			{
				cost_ruby.text = list_tb_combine[cur_tab_index].dwjewel.ToString();
			}

			if(cost_change_ruby)
			{
				cost_change_ruby.text = list_tb_combine[cur_tab_index].dwchange.ToString();
			}
		}
	}
	
	/// <summary>
	/// Checks the change cost against nCash. If it is too high, an OK box appears; otherwise an
	/// OK_CANCEL box calls SendChangePacket by name on this object.
	/// </summary>
	public void OnClickChange()
	{
		string title, body;
		
		UIMessagebox.MessageBox msgbox = new UIMessagebox.MessageBox();

		if(list_tb_combine[cur_tab_index] != null && list_tb_combine[cur_tab_index].dwchange > SingletonBase<GameDataMng>.Inst.my_player.user_data.nCash)
		{
			title = "";
			body = I2.Loc.ScriptLocalization.Get("NotCash");;
			
			msgbox.strTitle = title;
			msgbox.strMessage = body;
			msgbox.Type = UIMessagebox.TYPE.BASIC;
			msgbox.ButtonType = UIMessagebox.BUTTON_TYPE.OK;
			msgbox.goTarget = this.gameObject;
			SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(msgbox);
			
			return;
		}
		
		title = "";
		body = I2.Loc.ScriptLocalization.Get("ChangeCombine");;
		
		msgbox.strTitle = title;
		msgbox.strMessage = body;
		msgbox.Type = UIMessagebox.TYPE.BASIC;
		msgbox.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
		msgbox.strOkFuncName = "SendChangePacket";
		msgbox.goTarget = this.gameObject;
		SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(msgbox);
	}
	
	/// <summary>
	/// Sends the current tab's recipe ID from user data.
	/// </summary>
	public void SendChangePacket()
	{
		SingletonBase<UIMng>.Inst.OnImportantEnable(false);
		
		SingletonBase<SocketMng>.Inst.PacketManager.Send_Combine_Monster_Change(SingletonBase<GameDataMng>.Inst.my_player.user_data.nCombineList[cur_tab_index]);
	}

	/// <summary>
	/// Jewel is checked before gold, so only the first shortage is reported. A null recipe skips
	/// both checks and goes straight to confirmation.
	/// </summary>
	public void OnClickCombine()
	{
		string title, body;

		UIMessagebox.MessageBox msgbox = new UIMessagebox.MessageBox();

		if(list_tb_combine[cur_tab_index] != null)
		{
			if(list_tb_combine[cur_tab_index].dwjewel > SingletonBase<GameDataMng>.Inst.my_player.jewel)
			{
				title = "";
				body = I2.Loc.ScriptLocalization.Get("NotEnoughJewel");;
				
				msgbox.strTitle = title;
				msgbox.strMessage = body;
				msgbox.Type = UIMessagebox.TYPE.BASIC;
				msgbox.ButtonType = UIMessagebox.BUTTON_TYPE.OK;
				msgbox.goTarget = this.gameObject;
				SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(msgbox);
				
				return;
			}

			if(list_tb_combine[cur_tab_index].dwGold > SingletonBase<GameDataMng>.Inst.my_player.user_data.nGold)
			{
				title = "";
				body = I2.Loc.ScriptLocalization.Get("NotEnoughGold");;
				
				msgbox.strTitle = title;
				msgbox.strMessage = body;
				msgbox.Type = UIMessagebox.TYPE.BASIC;
				msgbox.ButtonType = UIMessagebox.BUTTON_TYPE.OK;
				msgbox.goTarget = this.gameObject;
				SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(msgbox);
				
				return;
			}
		}

		title = "";
		body = I2.Loc.ScriptLocalization.Get("ConfirmCombine");;
		
		msgbox.strTitle = title;
		msgbox.strMessage = body;
		msgbox.Type = UIMessagebox.TYPE.BASIC;
		msgbox.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
		msgbox.strOkFuncName = "SendCombinePacket";
		msgbox.goTarget = this.gameObject;
		SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(msgbox);
	}
	
	public void SendCombinePacket()
	{
		SingletonBase<UIMng>.Inst.OnImportantEnable(false);

		// Serials are copied in the dictionary's enumeration order into six entries; positions not
		// filled stay 0.
		int[] serials = new int[6];
		int index = 0;

		foreach(KeyValuePair<Item, UIItem> item in dic_use_monster)
		{
			serials[index] = item.Value.item.monster_data.nSerial;
			index ++;
		}

		SingletonBase<SocketMng>.Inst.PacketManager.Send_Combine_Monster(SingletonBase<GameDataMng>.Inst.my_player.user_data.nCombineList[cur_tab_index], serials);
	}
}
