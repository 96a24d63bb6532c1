/*
 * Drives an enchant screen for items, monster items, monsters and costumes: it mirrors the
 * player's inventories into three selectable tables, keeps the target in slot ITEM_1 and materials
 * in other slots, and sends the matching enchant, compose, rebirth or costume-step request when
 * the button is pressed. ReSet is the main entry point; it empties the slots through Init, picks a
 * mode from the target's kind, filters which inventory entries may be chosen, and sets the gauge
 * and cost. Inventory clicks flow through OnClickItem into the Add/Del material methods, which
 * keep material_count, the gauge and the gold label in step. OnItemEnchantSuccess plays the result
 * effects and then calls ReSet again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIEnchant : UIBase
{
	/// <summary>
	/// Indexes into ui_items, which follows the order of UIItem_slots. ITEM_1 to ITEM_ENCHANT_1 run
	/// 0 to 13; MONSTER_1 and COSTUME_1 reuse index 0, so the target slot serves every mode, and
	/// COSTUME_MATERIAL_1 and _2 take 14 and 15. UIItem_slots therefore needs at least 16 entries
	/// for Init to reach every slot.
	/// </summary>
	public enum SLOT
	{
		ITEM_1 = 0,
		ITEM_MATERIAL_1,
		ITEM_MATERIAL_2,
		ITEM_MATERIAL_3,
		ITEM_MATERIAL_4,
		ITEM_MATERIAL_5,
		ITEM_MATERIAL_6,
		ITEM_MATERIAL_7,
		ITEM_MATERIAL_8,
		ITEM_MATERIAL_9, 
		ITEM_MATERIAL_10,
		MONSTER_2,
		ITEM_COMPOSE_2,
		ITEM_ENCHANT_1,
		MONSTER_1 = 0,

		COSTUME_1 = 0,
		COSTUME_MATERIAL_1 = 14,
		COSTUME_MATERIAL_2,
	}

	public UIProgressSupport progress;
	public GameObject[] UIItem_slots;

	/// <summary>
	/// One UIItem per UIItem_slots entry, created in Awake; the single-slot fields below are
	/// aliases into this array.
	/// </summary>
	private UIItem[] ui_items;
	private UIItem upgradeItemIcon;                    // 강화 아이템 ui
	/// <summary>
	/// Ten material slots filled front to back; entries 0 to material_count - 1 hold the registered
	/// enchant materials.
	/// </summary>
	private UIItem[] materialItemIcons = new UIItem[10]; // 재료 아이템 ui
	private UIItem materialItemIcon;                     // 조합 아이템 ui
	private UIItem materialMonsterIcon;                  // 재료 괴물 ui
	private UIItem ui_item_enchant_icon;                 // 강화 결과 소지 아이템 ui

	public UICountActiver ui_creature_grade;

	public UILabelLocalization[] bonusAbilityText;
	public UILabelLocalization[] bonusAbility;
	public UILabelLocalization[] curAbilityText;
	public UILabelLocalization[] curAbilityValue;
	public UILabelLocalization mainMonsterName;
	public UILabelLocalization materialMonsterName;
	public UILabelLocalization txt_monster_count;
	public UILabelLocalization txt_item_count;
	public UILabelLocalization successRate;               // 강화 성공 확률
	public UILabelLocalization bonusRate;                  // 추가 경험치 확률
	public UILabelLocalization curEnchant;
	public UILabelSupport upgradeGold;
	public UILabelLocalization btnLabel;
	public UILabelLocalization txt_curEnchant;
	public UILabelLocalization txt_nextEnchant;

	public UICustomTable uiTableItem;
	public UICustomTable uiTableMonsters;
	public UICustomTable uiTableMonsterItems;
	public UIScrollView ui_item_scroll_view;
	public UIScrollView ui_monster_scroll_view;
	public UIScrollView ui_monster_item_scroll_view;

	public UITable uiTableItemBack;
	public UITable uiTableMonstersBack;
    public UITable uiTableMonsterItemBack;

	public GameObject touch_screen;

	public GameObject obj_btn_01;
	public GameObject obj_btn_02;
	public GameObject obj_item_compose;
	public GameObject obj_item_enchant;
	public UIEnchant_CostumeStep obj_costume_step;
	public GameObject obj_item;
	public GameObject obj_monster;
	public GameObject obj_item_scroll;
	public GameObject obj_monster_item_scroll;
	public GameObject obj_enchant;
	public GameObject obj_compose;
    public UIEnchant_Rebirth obj_Rebirth;

	private List<UIItem> uiMonsters = new List<UIItem>();
	private List<UIItem> uiItems = new List<UIItem>();
	private List<UIItem> uiMonsterItems = new List<UIItem>();

	/// <summary>
	/// Enchant level of the target when ReSet last ran; FxProccess compares the level after
	/// enchanting with it to decide whether to show the success effect.
	/// </summary>
	public int before_enchant;
	/// <summary>
	/// Number of filled materialItemIcons entries, from 0 to 10; Init resets it to 0.
	/// </summary>
	private int material_count = 0; // 재료 아이템 수
	/// <summary>
	/// For item targets this is the cost per material, and the label shows gold × material_count;
	/// for monster enchants it is the whole cost.
	/// </summary>
	private int gold = 0;           // 강화 비용
	private _TABLE_ENCHANT itemEnchant;
    _TABLE_COSTUME_STEP tb_costume_step;
	private _TABLE_ENCHANT_MONSTER monsterEnchant;

	/// <summary>
	/// Set by the monster setup methods and cleared for item targets; while false, OnClickItem asks
	/// for confirmation before enchanted or high-requirement materials are used.
	/// </summary>
	private bool bIsCompose = false; // 조합시 true
	private uint cur_player_id = 0;

	// Fx
	private csFxPack[] fx = new csFxPack[10];
	/// <summary>
	/// Effects spawned per material slot by FxProccess; OnDisable destroys any still alive so an
	/// interrupted sequence leaves none behind.
	/// </summary>
	private csFxPack[] fxDisappear = new csFxPack[10];
	private csFxPack fxResult;
	
	/// <summary>
	/// Builds one UIItem under each slot object and binds the named aliases; this must happen
	/// before Start or ReSet touch a slot. The material aliases take ten consecutive entries
	/// starting at ITEM_MATERIAL_1, that is indices 1 to 10.
	/// </summary>
	private void Awake()
	{
		m_UIID = UIMng.UIID.ENCHANT;

		if(progress)
		{
			// Keeps curEnchant in step as the gauge crosses each interval, see OnDepthChange; the
			// handler is removed again in OnDestroy.
			progress.OnDepthChange += OnDepthChange;
		}

		int length = UIItem_slots.Length;
		ui_items = new UIItem[UIItem_slots.Length];
		for(int index = 0; index < length; index++)
		{
			ui_items[index] = Item.CreateUI();
			NGUITools.SetChild(UIItem_slots[index], ui_items[index].gameObject);
		}
		
		upgradeItemIcon = ui_items[(int)SLOT.ITEM_1];
		materialMonsterIcon = ui_items[(int)SLOT.MONSTER_2];
		materialItemIcon = ui_items[(int)SLOT.ITEM_COMPOSE_2];
		ui_item_enchant_icon = ui_items[(int)SLOT.ITEM_ENCHANT_1];
		for(int index=0; index<materialItemIcons.Length; index++)
		{
			materialItemIcons[index] = ui_items[(int)SLOT.ITEM_MATERIAL_1 + index];
		}
	}

	protected override void Start()
	{
		base.Start();

		// The player id is kept so OnDestroy can unsubscribe from the same per-player event
		// entries.
		cur_player_id = (uint)GameDataMng.Inst.cur_player_id;

		// Fills the three tables from the current inventories; ItemAdd routes each entry to the
		// items, monsters or monster-items list by its kind.
		if(ItemMng.Inst.items.ContainsKey(cur_player_id))
		{
			foreach(KeyValuePair<int, Item> pair in ItemMng.Inst.items[cur_player_id])
			{
				// #1 Add eTab Items
				ItemAdd(pair.Value);
			}
		}

		if(ItemMng.Inst.monsters.ContainsKey(cur_player_id))
		{
			foreach(KeyValuePair<int, Item> pair in ItemMng.Inst.monsters[cur_player_id])
			{
				// #2 Add Monsters
				ItemAdd(pair.Value);
			}
		}

        if (ItemMng.Inst.monster_items.ContainsKey(cur_player_id))
        {
            foreach (KeyValuePair<int, Item> pair in ItemMng.Inst.monster_items[cur_player_id])
            {
                // #2 Add Monsters
                ItemAdd(pair.Value);
            }
        }

		// #3 Add Back Slot
		AddItemBack(GameDataMng.Inst.cur_item_max);
		AddMonsterBack(GameDataMng.Inst.cur_monster_max);
        AddMonsterItemBack(GameDataMng.Inst.cur_monster_item_max);

		// #4 Set Event Handler
		ItemMng.Inst.On_AddItem[cur_player_id] += On_AddItem;
		ItemMng.Inst.On_AddMonster[cur_player_id] += On_AddMonster;
		ItemMng.Inst.On_AddMonsterItem[cur_player_id] += On_AddMonsterItem;

		// A selection made before the panel opened is applied at once; OnEnable does the same on
		// later openings.
		if(ItemMng.Inst.cur_select_item != null)
		{
			ReSet(ItemMng.Inst.cur_select_item);
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		// Hides the overlay in case an earlier FxProccess was stopped by OnDisable before it could
		// hide it itself.
		touch_screen.SetActive(false);

		if(ItemMng.Inst.cur_select_item != null)
		{
			ReSet(ItemMng.Inst.cur_select_item);
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		// Stopped by name to match how OnItemEnchantSuccess starts it; the string form of
		// StopCoroutine only stops coroutines that were started with a string.
		StopCoroutine("FxProccess");
		for(int index = 0; index < fx.Length; index++)
		{
			if(fx[index] != null)
			{
				fx[index].gameObject.SetActive(false);;
				Destroy(fx[index].gameObject);
			}
			
			if(fxDisappear[index] != null)
			{
				fxDisappear[index].gameObject.SetActive(false);
				Destroy(fxDisappear[index].gameObject);
			}
		}
		
		if(fxResult != null)
		{
			fxResult.gameObject.SetActive(false);
			Destroy(fxResult.gameObject);
		}
	}

	/// <summary>
	/// Empties every slot and label and zeroes gold and material_count. ReSet calls it first, so
	/// each setup starts from empty slots. The numbers are the sizes handed to UIItem.SetSize for
	/// each slot.
	/// </summary>
	private void Init()
	{
		InitUIItem(SLOT.ITEM_1, 140);
		InitUIItem(SLOT.ITEM_ENCHANT_1, 100);
		InitUIItem(SLOT.MONSTER_2, 140);

		InitUIItem(SLOT.COSTUME_MATERIAL_1, 140);
		InitUIItem(SLOT.COSTUME_MATERIAL_2, 100);

		// Ten material slots, indices 1 to 10, matching materialItemIcons.
		for(int index = 0; index < 10; index++)
		{
			InitUIItem((SLOT.ITEM_MATERIAL_1 + index), 95);
		}

		if(materialMonsterName)
		{
			materialMonsterName.Set(string.Empty);
		}

		for(int index = 0; index < bonusAbility.Length; index++)
		{
			if(bonusAbility[index])
			{
				bonusAbility[index].Set(string.Empty);
			}
		}

		for(int index = 0; index < bonusAbilityText.Length; index++)
		{
			if(bonusAbilityText[index])
			{
				bonusAbilityText[index].Set(string.Empty);
			}
		}

		for(int index = 0; index < curAbilityText.Length; index++)
		{
			if(curAbilityText[index])
			{
				curAbilityText[index].Set(string.Empty);
			}
		}

		for(int index = 0; index < curAbilityValue.Length; index++)
		{
			if(curAbilityValue[index])
			{
				curAbilityValue[index].Set(string.Empty);
			}
		}

		gold = 0;
		material_count = 0;
	}

	/// <summary>
	/// Empties one slot, restores its size and routes its click to OnClickUIItem, which removes the
	/// material shown there. A null entry is skipped, but an index past the end of ui_items throws.
	/// </summary>
	private void InitUIItem(SLOT slot, int size)
	{
		UIItem slot_item = ui_items[(int)slot];
		if(slot_item)
		{
			slot_item.uiID = m_UIID;
			slot_item.item = null;
			slot_item.Init();
			slot_item.SetSize(size);
			slot_item.On_Click = OnClickUIItem;
		}
	}

	/// <summary>
	/// Sets up a costume step: reads the step row named by the costume's dwStep, shows the required
	/// material with the owned count, sets the gold and filters the item list. A missing step or
	/// material row stops it early, leaving the slots as Init left them.
	/// </summary>
	public void SetCostumeEvolution(Item item)
	{
        uint costume_step_dwItemIndex = item.tb_item.dwStep;
		tb_costume_step = TableManager.Inst.m_TABLE_COSTUME_STEP.Find(costume_step_dwItemIndex);
        if (tb_costume_step == null){ return; }
		_TABLE_ITEM material_table_item = TableManager.Inst.m_TABLE_ITEM.Find((int)tb_costume_step.dwReqMaterial_index);
        if (material_table_item == null){ return; }

		Item material_item = ItemMng.Inst.GetMaterial((uint)GameDataMng.Inst.cur_player_id, (int)tb_costume_step.dwReqMaterial_index);
		// An unowned material counts as 0, so with five required the label reads 0/5; owning three
		// reads 3/5.
		int material_count = material_item == null ? 0 : material_item.count;
		AddUIItem(SLOT.COSTUME_MATERIAL_2, material_table_item, material_count);
		if(ui_items[(int)SLOT.COSTUME_MATERIAL_2])
		{
			ui_items[(int)SLOT.COSTUME_MATERIAL_2].SetNormalIcon();
			ui_items[(int)SLOT.COSTUME_MATERIAL_2].SetMaterialName(material_count + "/" + tb_costume_step.dwReqMaterial_Count);
		}
		SetUpgradeGold(tb_costume_step.dwReqGold);


        if (obj_costume_step){ obj_costume_step.Set(item, material_table_item, tb_costume_step); }

		// The lambda returns true to hide an entry: only usable materials that are unequipped,
		// unlocked, of the costume's equip type and matching the step's required soul and grade
		// stay visible.
		int valid_item_count = SetActiveUIItems(uiItems, (ui_item)=>
        { return (ui_item.item.tb_item.dwCanMaterial != 1 || ui_item.item.Is_Equip || ui_item.item.Is_Item_Lock || 
                  ui_item.item.tb_item.dwEquipType != item.tb_item.dwEquipType || 
                  ui_item.item.tb_item.dwReqSoul != tb_costume_step.dwReqItemSoul || ui_item.item.tb_item.dwGrade != tb_costume_step.dwReqItemGrade);});

		if(uiTableItem){ uiTableItem.repositionNow = true; }
		if(txt_item_count){ txt_item_count.Set(valid_item_count + "/" + GameDataMng.Inst.cur_item_max); }
	}
	
	/// <summary>
	/// Shows the current and next enchant level, computes the creature's ability at both levels and
	/// lists them side by side, then takes the cost from the enchant table row for the creature's
	/// grade.
	/// </summary>
	public void SetMonsterEnchant(Item item)
	{
		if(obj_enchant){ obj_enchant.SetActive(true); }
		if(obj_compose){ obj_compose.SetActive(false); }
		if(txt_curEnchant){ txt_curEnchant.Set(item.monster_data.nEnchant.ToString()); }
		if(txt_nextEnchant){ txt_nextEnchant.Set((item.monster_data.nEnchant+1).ToString()); }

		int abilityUiIndex = 100000;
		_TABLE_ABILITY_UI itemUI = TableManager.Inst.m_TABLE_ABILITY_UI.Find(abilityUiIndex);
		// Both ability objects are borrowed from a pool and handed back right after the labels are
		// filled.
		_TABLE_ABILITY_INFO next_ability_info = SingletonBase<ObjectPoolsMng>.Inst.ability_info.GetObject();
		_TABLE_ABILITY_INFO cur_ability_info = SingletonBase<ObjectPoolsMng>.Inst.ability_info.GetObject();
		Ability.CalcAbility(ref next_ability_info, item.tb_creature, item.tb_ability, (uint)item.monster_data.nLevel, item.monster_data.nEnchant + 1, item.random_ability);
		Ability.CalcAbility(ref cur_ability_info, item.tb_creature, item.tb_ability, (uint)item.monster_data.nLevel, item.monster_data.nEnchant, item.random_ability);
		// When the ability UI row or the item's total ability is missing, the labels stay empty as
		// Init left them.
		if(itemUI != null && item.total_ability_info != null)
		{
			itemUI.GetAbilityNameAndValue(cur_ability_info, curAbilityText, curAbilityValue, false);
			itemUI.GetAbilityNameAndValue(next_ability_info, bonusAbilityText, bonusAbility, false);
		}
		SingletonBase<ObjectPoolsMng>.Inst.ability_info.PutObject(ref next_ability_info);
		SingletonBase<ObjectPoolsMng>.Inst.ability_info.PutObject(ref cur_ability_info);

		if(btnLabel){ btnLabel.Set("StartStrengthen"); }
		bIsCompose = false;

		if(uiTableMonsters)
		{
			uiTableMonsters.repositionNow = true;
		}

		monsterEnchant = TableManager.Inst.m_TABLE_ENCHANT_MONSTER.Find(item.tb_creature.dwGrade);
		// Without a table row for this grade, gold stays at the 0 that Init set.
		if(monsterEnchant == null)
		{
			return;
		}
		
		// The cost depends on the current enchant level, so it changes after each successful
		// enchant.
		gold = monsterEnchant.GetReqGold(item.monster_data.nEnchant);
		SetUpgradeGold(gold);

		// nEnchantPoint is shown divided by 100, so 2500 shows as 25%.
		if(bonusRate){ bonusRate.Set(item.monster_data.nEnchantPoint/100 + "%"); }
		// The success rate stays 0% until AddMaterialMonster registers a material monster.
		if(successRate){ successRate.Set("0%"); }
	}

	/// <summary>
	/// Switches the monster panel to compose mode and relabels the button. Compose costs nothing at
	/// this stage: gold is 0, so OnClickButton's CheckGold(gold) checks 0.
	/// </summary>
	public void SetMonsterCompose(Item item)
	{
		if(obj_enchant){ obj_enchant.SetActive(false); }
		if(obj_compose){ obj_compose.SetActive(true); }
		if(btnLabel){ btnLabel.Set("StartCompose"); }
		bIsCompose = true;

        if (ui_creature_grade) { ui_creature_grade.Set(item.tb_creature.dwGrade + 1); }
		if(ui_creature_grade != null && ui_creature_grade.list_gameObject != null)
		{
			// Every grade object in the indicator gets the same sprite from GetGradeSprite.
			for(int index = 0; index < ui_creature_grade.list_gameObject.Length; index++)
			{
				if(ui_creature_grade.list_gameObject[index])
				{
					UISprite ui_sprite = ui_creature_grade.list_gameObject[index].GetComponent<UISprite>();
					if(ui_sprite != null)
					{
                        ui_sprite.spriteName = item.tb_creature.GetGradeSprite(5);
					}
					
				}
			}
		}

		if(uiTableMonsters)
		{
			uiTableMonsters.repositionNow = true;
		}

		SetUpgradeGold(0);

		gold = 0;
	}
	
	// #2 UI 다시 설정
	public void ReSet(Item item)
	{
		// Rejects null items, kinds other than item, monster, costume and monster item, and items
		// with neither an item nor a creature table row.
		if(item == null){ return; }
		if(item.Is_Item == false && item.Is_Monster == false && item.Is_Costume == false && item.Is_Monster_Item == false){ return; } 
		if(item.tb_item == null && item.tb_creature == null){ return; }

		// Init must run before any slot is filled, because it empties every slot and zeroes
		// material_count and gold.
		Init();

		if(upgradeItemIcon)
		{
			upgradeItemIcon.uiID = m_UIID;
			upgradeItemIcon.item = item;
			upgradeItemIcon.Init(item.tb_item);
			upgradeItemIcon.SetSize(140);
		}

		if(obj_btn_01){ obj_btn_01.SetActive(true); }
		if(obj_btn_02){ obj_btn_02.SetActive(false); }

		// Item, monster item and costume targets share the item panel; which sub-panels and scroll
		// lists show depends on the kind.
		if(item.Is_Item || item.Is_Monster_Item || item.Is_Costume)
		{
			bIsCompose = false;
			if(obj_item){ obj_item.SetActive(true); }
			if(obj_monster){ obj_monster.SetActive(false); }
			if(obj_item_compose){ obj_item_compose.SetActive(false); }
            if (obj_item_enchant) { obj_item_enchant.SetActive(item.Is_Item || item.Is_Monster_Item); }
			if(obj_costume_step){ obj_costume_step.gameObject.SetActive(item.Is_Costume); }
			if(obj_item_scroll){ obj_item_scroll.SetActive(item.Is_Item || item.Is_Costume); }
			if(obj_monster_item_scroll){ obj_monster_item_scroll.SetActive(item.Is_Monster_Item); }
    

			if(item.Is_Costume)
			{
				SetCostumeEvolution(item);
			}
			else
			{
				if(ui_item_enchant_icon && !item.Is_Costume)
				{
					ui_item_enchant_icon.uiID = m_UIID;
					ui_item_enchant_icon.item = item;
					ui_item_enchant_icon.Init(item.tb_item);
					ui_item_enchant_icon.SetSize(100);
				}

				// 강화석에 해당하는 강화 그레이드 테이블
				itemEnchant = TableManager.Inst.m_TABLE_ENCHANT.Find(item.tb_item.dwEnchant_index);
				// Without an enchant row the method returns before the gauge, cost and filters are
				// set, and the ItemSelectMode call at the end is skipped.
				if(itemEnchant == null)
				{
					return;
				}

				// #2 강화 이전 강화 단계 저장
				before_enchant = upgradeItemIcon.item.enchant;

				// #3 강화 최대 구간 설정
				int max_enchant_depth = 5;
				// Items allowed to go past the normal cap get a ten-interval gauge; other targets
				// keep five.
				if(item.Is_Item)
				{
					max_enchant_depth = item.Is_Item_Enchant_Over_Possible ? 10 : 5;
				}
				else if(item.Is_Costume)
				{
					max_enchant_depth = 10;
				}

				// #4 강화 포인트로 강화 콘트롤 설정 
				if(progress && !item.Is_Costume)
				{
					// The gauge has one interval per enchant level. With dwEnchantpoint 100 and
					// five intervals, max_value is 500; an item at +2 with 30 points starts at
					// 230, and curEnchant shows +2.
					progress.interval_depth = (int)itemEnchant.dwEnchantpoint;
					progress.max_value = progress.interval_depth * max_enchant_depth;
					if(item.Is_Item)
					{
						progress.value = upgradeItemIcon.item.item_data.nEnchant * progress.interval_depth + upgradeItemIcon.item.item_data.nPoint;

					}
					else
					{
						progress.value = upgradeItemIcon.item.monster_item_data.nEnchant * progress.interval_depth + upgradeItemIcon.item.monster_item_data.nPoint;
					}
					// to_value starts equal to value; AddMaterial compares it with max_value to
					// refuse more materials once the gauge is full.
					progress.to_value = progress.value;
					progress.calc = true;
				}


				if(btnLabel){ btnLabel.Set("StartStrengthen"); }
				if(curEnchant){ curEnchant.Set("+" + (int)(progress.value / progress.interval_depth)); }

				// #4 강화 비용
				gold = (int)itemEnchant.ReqMoneyG;
				// ReqMoneyG is a per-material price, so three materials at 500 show 1,500; right
				// after Init material_count is 0 and the label shows 0.
				SetUpgradeGold(gold * material_count);
				
				int valid_item_count = 0;
				if(item.Is_Item)
				{
					// Hides the target itself, non-materials, equipped or locked items and items
					// of another equip type; the number left visible goes into txt_item_count
					// against the item capacity.
					valid_item_count = SetActiveUIItems(uiItems, (ui_item)=>{
					return (ui_item.item.item_data.nSerial == item.item_data.nSerial || ui_item.item.tb_item.dwCanMaterial != 1 || ui_item.item.Is_Equip || ui_item.item.Is_Item_Lock || ui_item.item.tb_item.dwEquipType != item.tb_item.dwEquipType);});
                    if (uiTableItem) { uiTableItem.repositionNow = true; }
                    if (txt_item_count) { txt_item_count.Set(valid_item_count + "/" + GameDataMng.Inst.cur_item_max); }
                }
                else
                {
                    // The same filter for monster items, using their own serial and lock flag and
                    // the monster-item capacity.
                    valid_item_count = SetActiveUIItems(uiMonsterItems, (ui_item) =>
                    {
                        return (ui_item.item.monster_item_data.nSerial == item.monster_item_data.nSerial|| ui_item.item.tb_item.dwCanMaterial != 1 || ui_item.item.Is_Equip || ui_item.item.Is_Monster_Item_Lock || ui_item.item.tb_item.dwEquipType != item.tb_item.dwEquipType);
                    });
                    if (uiTableMonsterItems) { uiTableMonsterItems.repositionNow = true; }
                    if (txt_item_count) { txt_item_count.Set(valid_item_count + "/" + GameDataMng.Inst.cur_monster_item_max); }
                }
			}
		}
        else if (item.Is_Monster)
        {
			// Monsters use their own panel; the rebirth flag on ItemMng switches to a separate
			// flow that filters its own list and returns.
			if(obj_item){ obj_item.SetActive(false); }
			if(obj_monster){ obj_monster.SetActive(true); }

			//강림 강화 일 때
            if (ItemMng.Inst.bRebirthEnchant)
            {
				SetMonsterRebirthEnchant(item);
				View_Inventory_Rebirth(item);
				ItemSelectMode();
                return;
            }
			else
			{
				if (obj_Rebirth) { obj_Rebirth.gameObject.SetActive(false); }
			}
			
			if(mainMonsterName){ mainMonsterName.Set(item.tb_creature.szName); }

			// Below enchant 5 the monster is enchanted; from 5 up, grades below 6 compose and
			// grade 6 or higher keeps enchanting. OnClickButton branches on the same two tests.
			if(item.monster_data.nEnchant < 5)
			{
				SetMonsterEnchant(item);
			}
			else if(item.tb_creature.dwGrade < 6)
			{
				SetMonsterCompose(item);
			}
			else
			{
				SetMonsterEnchant(item);
			}

			int valid_item_count = 0;
			for(int index = 0; index < uiMonsters.Count; index++)
			{
				UIItem ui_item = uiMonsters[index];
				if(ui_item == null)
				{
					continue;
				}

				if(ui_item.item == null || ui_item.item.tb_creature == null)
				{
					ui_item.gameObject.SetActive(false);
					continue;
				}

				ui_item.Init();

				bool bStateEquipItem = ui_item.item.Is_Monster_Equip;
				bool bStateLockItem = ui_item.item.Is_Monster_Lock;

				bool bInvalidItem = false;
				// Filters per mode. For compose, say a grade 3 target at enchant 5, only other
				// grade 3 monsters at enchant 5 or more whose nExp reaches dwMix, unlocked and
				// unequipped, stay visible. Enchanting at grade 6 or higher needs the same
				// creature id.
				if(item.monster_data.nEnchant < 5)
				{
					bInvalidItem = (ui_item.item.monster_data.nSerial == item.monster_data.nSerial || bStateEquipItem || bStateLockItem);
				}
				else if(item.tb_creature.dwGrade < 6)
				{
					bInvalidItem = (ui_item.item.monster_data.nSerial == item.monster_data.nSerial || ui_item.item.tb_creature.dwGrade != item.tb_creature.dwGrade || 
									bStateLockItem || ui_item.item.monster_data.nEnchant < 5|| ui_item.item.monster_data.nExp < ui_item.item.tb_creature.dwMix ||
									bStateEquipItem);
				}
				else
				{
					bInvalidItem = (ui_item.item.monster_data.nSerial == item.monster_data.nSerial || bStateEquipItem || item.tb_creature.dwID != ui_item.item.tb_creature.dwID || bStateLockItem);
				}

				// Entries lacking item, monster or creature data are hidden whatever the filter
				// says.
				if(ui_item.item.tb_item != null && ui_item.item.monster_data != null && ui_item.item.tb_creature != null)
				{
					if(bInvalidItem)
					{
						ui_item.gameObject.SetActive(false);
					}
					else
					{
						ui_item.gameObject.SetActive(true);
						++valid_item_count;
					}
				}
				else
				{
					ui_item.gameObject.SetActive(false);
				}
			}
			
			if(txt_monster_count){ txt_monster_count.Set(valid_item_count + "/" + GameDataMng.Inst.cur_monster_max); }
		}

		ItemSelectMode();
	}

	/// <summary>
	/// Orders by item grade, returning 1 when the first is higher and -1 otherwise, ties included;
	/// returns 0 only when either side lacks item data.
	/// </summary>
	private int CallBackGradeSort(Transform obj_1, Transform obj_2)
	{
		UIItem item_1 = obj_1.GetComponent<UIItem>();
		UIItem item_2 = obj_2.GetComponent<UIItem>();
		if(item_1.item == null || item_2.item == null || item_1.item.tb_item == null || item_2.item.tb_item == null)
		{
			return 0;
		}

		return item_1.item.tb_item.dwGrade > item_2.item.tb_item.dwGrade ? (1) : (-1);
	}

	/// <summary>
	/// Same pattern by monster level: 1 when the first is higher, -1 otherwise, 0 when monster data
	/// is missing.
	/// </summary>
	private int CallBackLevelSort(Transform obj_1, Transform obj_2)
	{
		UIItem item_1 = obj_1.GetComponent<UIItem>();
		UIItem item_2 = obj_2.GetComponent<UIItem>();
		if(item_1.item == null || item_2.item == null || item_1.item.monster_data == null || item_2.item.monster_data == null)
		{
			return 0;
		}
		return item_1.item.monster_data.nLevel > item_2.item.monster_data.nLevel ? (1) : (-1);
	}

	/// <summary>
	/// Waits one frame before writing the toggle, so the value is set after the click that started
	/// it has been handled.
	/// </summary>
	private IEnumerator SetUIItemToggle(UIItem _ui_item, bool bRet)
	{
		yield return null;
		_ui_item.toggle_select.value = bRet;
		yield break;
	}

    #region ## 전용 UIItem 콜백 (강화/합성, 강화석, 재료 등록) ##
	/// <summary>
	/// Handles clicks on the panel's own slots: the clicked material is removed and its inventory
	/// entry is unticked by serial. For items, the removal method depends on the target's kind;
	/// anything that is neither monster nor item is treated as a monster item.
	/// </summary>
	public void OnClickUIItem(UIItem ui_item)
	{
		if(ui_item == null || ui_item.item == null)
		{
			return;
		}

		#region i. UIItem_Monster_Body

		if(ui_item.item.Is_Monster)
		{
			ToggleUnSelect(uiMonsters, ui_item);
			DelMaterialMonster(ui_item);
		}
		#endregion // i. UIItem_Monster_Body

		#region ii. UIItem_Item

		else if(ui_item.item.Is_Item)
		{
			ToggleUnSelect(uiItems, ui_item);
            if (upgradeItemIcon.item != null && upgradeItemIcon.item.Is_Costume){ DelCostumeMaterial(ui_item); }
			else if(upgradeItemIcon.item.is_Item_Evolve_Possible)
			{
				DelMaterialItem(ui_item);
			}
			else
			{
				DelMaterial(ui_item);
			}
		}
		#endregion // ii. UIItem_Item

		#region iii. UIItem_Monster_Item

		else
		{
			ToggleUnSelect(uiMonsterItems, ui_item);
			if(upgradeItemIcon.item.is_Monster_Item_Compose_Possible)
			{
				DelMaterialItem(ui_item);
			}
			else
			{
				DelMaterial(ui_item);
			}
		}
		#endregion // iii. UIItem_Monster_Item
	}

	private void ItemAdd(Item item)
	{
		if(item.Is_Item)
		{
			ItemAdd(item, uiTableItem, uiItems, 150);
		}
		else if(item.Is_Monster)
		{
			ItemAdd(item, uiTableMonsters, uiMonsters, 150);
		}
        else if (item.Is_Monster_Item)
        {
            ItemAdd(item, uiTableMonsterItems, uiMonsterItems, 150);
        }
	}

	/// <summary>
	/// Creates the entry through the item, keyed by m_UIID, so ItemDel can fetch it later with
	/// GetUI. Size, callbacks and parenting are only set when the table exists, but the entry is
	/// added to the list either way.
	/// </summary>
	private void ItemAdd(Item _item, UITable _ui_table, List<UIItem> _ui_items, int size)
	{
		UIItem ui_item = _item.AddUI(m_UIID);
		if(ui_item == null)
		{
			return;
		}

		_ui_items.Add(ui_item);
		if(_ui_table)
		{
			ui_item.SetSize(size);
			ui_item.On_Click = OnClickItem;
			ui_item.On_Destroy = OnItemDestroy;
			NGUITools.SetChild(_ui_table.gameObject, ui_item.gameObject);
			_ui_table.repositionNow = true;
		}
	}

	private void ItemDel(Item item)
	{
		if(item.Is_Item)
		{
			ItemDel(item, uiTableItem, uiItems);
		}
		else if(item.Is_Monster)
		{
			ItemDel(item, uiTableMonsters, uiMonsters);
		}
        else if (item.Is_Monster_Item)
        {
			ItemDel(item, uiTableMonsterItems, uiMonsterItems);
        }
	}

	/// <summary>
	/// Detaches the entry from the table, drops it from the list and lets the item remove its UI
	/// for this id; an item with no UI here does nothing.
	/// </summary>
	private void ItemDel(Item _item, UITable _ui_table, List<UIItem> _ui_items)
	{
		UIItem ui_item = _item.GetUI(m_UIID);
		if(ui_item == null)
		{
			return;
		}

		if(ui_item != null)
		{
			ui_item.transform.parent = null;
		}

		if(_ui_table != null)
		{
			_ui_table.repositionNow = true;
		}

		_ui_items.Remove(ui_item);
		_item.DelUI(m_UIID);
	}

	/// <summary>
	/// Keeps the lists free of entries destroyed elsewhere. Routing is by the item's kind, so an
	/// entry whose item is already null stays listed.
	/// </summary>
	private void OnItemDestroy(UIItem ui_item)
	{
		if(ui_item == null || ui_item.item == null)
		{
			return;
		}

		if(ui_item.item.Is_Item)
		{
			uiItems.Remove(ui_item);
			if(uiTableItem)
			{
				uiTableItem.repositionNow = true;
			}
		}
		else if(ui_item.item.Is_Monster)
		{
			uiMonsters.Remove(ui_item);
			if(uiTableMonsters)
			{
				uiTableMonsters.repositionNow = true;
			}
		}
        else if (ui_item.item.Is_Monster_Item)
        {
			uiMonsterItems.Remove(ui_item);
			if(uiTableMonsterItems)
			{
				uiTableMonsterItems.repositionNow = true;
			}
        }
	}
	#endregion // ## 전용 UIItem 콜백 (강화/합성, 강화석, 재료 등록) ##

    #region ## Event Callback Function ##

	/// <summary>
	/// Inventory additions arrive through the per-player events subscribed in Start; ItemSelectMode
	/// then gives the new entry a selection toggle like the others.
	/// </summary>
	private void On_AddItem(Item item)
	{
		if(item == null)
		{
			return;
		}
		ItemAdd(item);
		ItemSelectMode();
	}

	private void On_AddMonster(Item item)
	{
		if(item == null)
		{
			return;
		}
		ItemAdd(item);
		ItemSelectMode();
	}

    private void On_AddMonsterItem(Item item)
    {
        if (item == null)
        {
            return;
        }
        ItemAdd(item);
        ItemSelectMode();
    }
    #endregion // ## Event Callback Function ##

	// # 등록할 UIItem 선택시 실제로 UI를 재설정할 것인지 아니면 설정만 해놓을 것인지를 결정하는 콜백
	public void OnClickItem(UIItem ui_item)
	{
		// A true toggle sends the entry to a removal method; false takes the add path.
		if(ui_item == null || ui_item.item == null)
		{
			return;
		}

		#region i. UIItem_Item

		if(ui_item.item.Is_Item)
		{
			if(ui_item.toggle_select.value == true)
			{
				if(upgradeItemIcon.item != null && upgradeItemIcon.item.Is_Costume){ DelCostumeMaterial(ui_item); }
				else if(upgradeItemIcon && upgradeItemIcon.item != null && upgradeItemIcon.item.is_Item_Evolve_Possible)
				{
					DelMaterialItem(ui_item);
				}
				else
				{
					DelMaterial(ui_item);
				}
			}
			else
			{
                if (upgradeItemIcon.item != null && upgradeItemIcon.item.Is_Costume){ ToggleUnSelectAllButThis(uiItems, ui_item); AddCostumeMaterial(ui_item); }
				else
				{
					// Outside compose mode, an enchanted material or one with dwReqSoul of 5 or
					// more asks for confirmation first; the popup's OK calls
					// addUpgradeItemMaterial, which runs the add path.
					if(bIsCompose == false && ui_item.item.item_data.nEnchant > 0)
					{
						upgradeitemPopup(I2.Loc.ScriptLocalization.Get("WarningStrengthenMaterial"), ui_item);
						return;
					}
					else if(bIsCompose == false && ui_item.item.tb_item != null && ui_item.item.tb_item.dwReqSoul >= 5)
					{
						upgradeitemPopup(I2.Loc.ScriptLocalization.Get("WarningGradeItem"), ui_item);
						return;
					}
					else if(upgradeItemIcon && upgradeItemIcon.item != null && upgradeItemIcon.item.is_Item_Evolve_Possible)
					{
						// The compose slot holds a single item, so every other entry is unticked
						// first.
						ToggleUnSelectAllButThis(uiItems, ui_item);
						AddMaterialItem(ui_item);
					}
					else
					{
						AddMaterial(ui_item);
					}
				}
			}
		}
		#endregion // i. UIItem_Item

		#region ii. UIItem_Monster_Item

		else if(ui_item.item.Is_Monster_Item)
		{
			if(ui_item.toggle_select.value == true)
			{
				if(upgradeItemIcon && upgradeItemIcon.item != null && upgradeItemIcon.item.is_Monster_Item_Compose_Possible)
				{
					DelMaterialItem(ui_item);
				}
				else
				{
					DelMaterial(ui_item);
				}
			}
			else
			{
				// Monster items follow the same rules as items, using monster item data and the
				// monster-item compose flag.
				if(bIsCompose == false && ui_item.item.monster_item_data.nEnchant > 0)
				{
					upgradeitemPopup(I2.Loc.ScriptLocalization.Get("WarningStrengthenMaterial"), ui_item);
					return;
				}
				else if(bIsCompose == false && ui_item.item.tb_item != null && ui_item.item.tb_item.dwReqSoul >= 5)
				{
					upgradeitemPopup(I2.Loc.ScriptLocalization.Get("WarningGradeItem"), ui_item);
					return;
				}
				else if(upgradeItemIcon && upgradeItemIcon.item != null && upgradeItemIcon.item.is_Monster_Item_Compose_Possible)
				{
					ToggleUnSelectAllButThis(uiMonsterItems, ui_item);
					AddMaterialItem(ui_item);
				}
				else
				{
					AddMaterial(ui_item);
				}
			}
		}
		#endregion // ii. UIItem_Monster_Item

		#region iii. UIItem_Monster

		else if(ui_item.item.Is_Monster)
		{
			if(ui_item.toggle_select.value == true)
			{
				DelMaterialMonster(ui_item);
			}
			else
			{
                // In rebirth mode only guild-war and siege equipped monsters raise a prompt; the
                // enchanted and high-grade prompts apply only outside rebirth.
                if (ItemMng.Inst.bRebirthEnchant)
                {
                    if (ui_item.item.Is_Guildwar_Equip)
                    {
                        upgradeitemPopup(I2.Loc.ScriptLocalization.Get("WarningGuildwarEquipMaterial3"), ui_item);
                        return;
                    }
                    else if (ui_item.item.Is_Siege_Equip)
                    {
                        upgradeitemPopup(I2.Loc.ScriptLocalization.Get("WarningSiegeEquipMaterial3"), ui_item);
                        return;
                    }
                }
                else
                {
                    if (ui_item.item.Is_Guildwar_Equip)
                    {
                        if (bIsCompose == false)
                        {
                            upgradeitemPopup(I2.Loc.ScriptLocalization.Get("WarningGuildwarEquipMaterial"), ui_item);
                        }
                        else
                        {
                            upgradeitemPopup(I2.Loc.ScriptLocalization.Get("WarningGuildwarEquipMaterial2"), ui_item);
                        }
                        return;
                    }
                    else if (ui_item.item.Is_Siege_Equip)
                    {
                        if (bIsCompose == false)
                        {
                            upgradeitemPopup(I2.Loc.ScriptLocalization.Get("WarningSiegeEquipMaterial"), ui_item);
                        }
                        else
                        {
                            upgradeitemPopup(I2.Loc.ScriptLocalization.Get("WarningSiegeEquipMaterial2"), ui_item);
                        }
                        return;
                    }

                    else if (bIsCompose == false && ui_item.item.monster_data.nEnchant > 0)
                    {
                        upgradeitemPopup(I2.Loc.ScriptLocalization.Get("WarningCreatureMaterial"), ui_item);
                        return;
                    }
                    else if (bIsCompose == false && ui_item.item.tb_creature != null && ui_item.item.tb_creature.dwGrade >= 5)
                    {
                        upgradeitemPopup(I2.Loc.ScriptLocalization.Get("WarningGradeCreature"), ui_item);
                        return;
                    }
                }
                // The material monster slot holds one monster, so other monster entries are
                // unticked before this one is registered.
                ToggleUnSelectAllButThis(uiMonsters, ui_item);
				AddMaterialMonster(ui_item);
			}
		}
		#endregion // iii. UIItem_Monster
	}

    #region ## 강화 재료 기능 함수들  ##
	/// <summary>
	/// Shows an OK/Cancel alert whose buttons call addUpgradeItemMaterial or
	/// cancelUpgradeItemMaterial on this object by name, with the UIItem as parameter; renaming
	/// those methods breaks the popup.
	/// </summary>
	private void upgradeitemPopup(string message, UIItem ui_item)
	{
		UIMessagebox.MessageBox msg_box = new UIMessagebox.MessageBox();
        msg_box.strTitle = I2.Loc.ScriptLocalization.Get("Alert");
		msg_box.strMessage = message;
		msg_box.Type = UIMessagebox.TYPE.BASIC;
		msg_box.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
		msg_box.strOkFuncName = "addUpgradeItemMaterial";
		msg_box.strCancelFuncName = "cancelUpgradeItemMaterial";
		msg_box.goTarget = this.gameObject;
		msg_box.objParam = ui_item;
        SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(msg_box);
	}

	/// <summary>
	/// Runs the add path OnClickItem would have taken without the warning.
	/// </summary>
	public void addUpgradeItemMaterial(UIItem ui_item)
	{
        if (ui_item.item.Is_Item)
        {
			if (upgradeItemIcon.item.is_Item_Evolve_Possible)
			{
				ToggleUnSelectAllButThis(uiItems, ui_item);
				AddMaterialItem(ui_item);
			}
			else
			{
				AddMaterial(ui_item);
			}
        }
        else if (ui_item.item.Is_Monster)
        {
			ToggleUnSelectAllButThis(uiMonsters, ui_item);
			AddMaterialMonster(ui_item);
        }
        else if (ui_item.item.Is_Monster_Item)
        {
			if (upgradeItemIcon.item.is_Monster_Item_Compose_Possible)
			{
				ToggleUnSelectAllButThis(uiMonsterItems, ui_item);
				AddMaterialItem(ui_item);
			}
			else
			{
				AddMaterial(ui_item);
			}
        }
	}

	/// <summary>
	/// Matches by serial and stops at the first hit.
	/// </summary>
	public void ToggleUnSelect(List<UIItem> ui_items, UIItem ui_item)
	{
		for(int index = 0; index < ui_items.Count; index++)
		{
			UIItem _ui_item = ui_items[index];
			if(_ui_item != null && _ui_item.item.serial == ui_item.item.serial)
			{
				_ui_item.toggle_select.value = false;
				break;
			}
		}
	}

	/// <summary>
	/// Unticks every entry except the one with the given serial, which keeps single-material slots
	/// to one selection.
	/// </summary>
	public void ToggleUnSelectAllButThis(List<UIItem> ui_items, UIItem ui_item)
	{
		for(int index = 0; index < ui_items.Count; index++)
		{
			UIItem _ui_item = ui_items[index];
			if(_ui_item != null && _ui_item.item.serial != ui_item.item.serial)
			{
				_ui_item.toggle_select.value = false;
			}
		}
	}

	/// <summary>
	/// Unticks the entry so a refused material does not stay shown as selected.
	/// </summary>
	public void cancelUpgradeItemMaterial(UIItem ui_item)
	{
		ui_item.toggle_select.value = false;
	}
	#endregion // ## 강화 재료 기능 함수들  ##

	// # 배낭 인벤토리 아이템 없는 UIItem 슬롯 설정
	public void AddItemBack(int count)
	{
		AddInventoryItemBack(uiTableItemBack, count, 150);
	}

	public void AddMonsterBack(int count)
	{
		AddInventoryItemBack(uiTableMonstersBack, count, 150);
	}

    public void AddMonsterItemBack(int count)
    {
        AddInventoryItemBack(uiTableMonsterItemBack, count, 150);
    }

	/// <summary>
	/// Adds count placeholder backgrounds to a back table, one per inventory capacity slot, so a
	/// capacity of 50 gives 50 backs; a missing table adds none.
	/// </summary>
	private void AddInventoryItemBack(UITable ui_table, int count, int size)
	{
		if(ui_table)
		{
			for(int index = 0; index < count; index++)
			{
				UIItemBack obj_item_back = Util.InstantiateComponent<UIItemBack>("UI/Prefab/Lobby/Inventory/UIInventoryInfoBack.prefab");
				if(obj_item_back)
				{
					NGUITools.SetChild(ui_table.gameObject, obj_item_back.gameObject);
					obj_item_back.SetSize (size);
				}
			}

			ui_table.repositionNow = true;
		}
	}
	#region ## 선택모드 관련 함수  ##
	/// <summary>
	/// Applies the same toggle visibility and value to every entry in all three lists;
	/// ItemSelectMode shows the toggles unticked and ItemSelectAll ticks them all.
	/// </summary>
	private void SetItemSelectMode(bool active, bool toggle)
	{
		for(int index = 0; index < uiItems.Count; index++)
		{
			UIItem ui_item = uiItems[index];
			if(ui_item != null)
			{
				ui_item.SetToggleActiveWithCheck(active, toggle);
			}
		}

		for(int index = 0; index < uiMonsters.Count; index++)
		{
			UIItem ui_item = uiMonsters[index];
			if(ui_item != null)
			{
				ui_item.SetToggleActiveWithCheck(active, toggle);
			}
		}

        for (int index = 0; index < uiMonsterItems.Count; index++)
        {
			UIItem ui_item = uiMonsterItems[index];
			if(ui_item != null)
			{
				ui_item.SetToggleActiveWithCheck(active, toggle);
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
	#endregion // ## 선택모드 관련 함수  ##

	#region ## 강화 아이템 / 재료 아이템 설정 함수 ##

	/// <summary>
	/// Puts a real item in a slot and shows its toggle ticked; a null item clears the table row as
	/// well.
	/// </summary>
	public void AddUIItem(SLOT slot, Item item)
	{
		if(ui_items[(int)slot])
		{
			ui_items[(int)slot].item = item;
			ui_items[(int)slot].Init(item == null ? null : item.tb_item);
			ui_items[(int)slot].SetToggleActiveWithCheck(true, true);
		}
	}

	/// <summary>
	/// Display-only variant: the slot gets a table row and count but no Item, so OnClickUIItem's
	/// null check ignores clicks on it.
	/// </summary>
	public void AddUIItem(SLOT slot, _TABLE_ITEM tb_item, int count)
	{
		if(ui_items[(int)slot])
		{
			ui_items[(int)slot].item = null;
			ui_items[(int)slot].Init(tb_item, count);
			ui_items[(int)slot].SetToggleActiveWithCheck(true, true);
		}
	}

    

	// # 괴물 강화 및 진화 재료로 괴물 등록
	public void AddMaterialMonster(UIItem ui_item)
	{
		// The success rate is looked up by the material's grade in the row SetMonsterEnchant
		// chose; without that row the label keeps its current value.
		AddUIItem(SLOT.MONSTER_2, ui_item.item);

		if(ui_item.item.tb_creature != null)
		{
			if(materialMonsterName){ materialMonsterName.Set(ui_item.item.tb_creature.szName); }
			if(successRate && monsterEnchant != null)
			{
				successRate.Set(monsterEnchant.GetSuccessRate(ui_item.item.tb_creature.dwGrade) + "%");
			}
		}
	}

    

	// # 코스튬 진화에 사용할 재료 아이템 등록
    public void AddCostumeMaterial(UIItem ui_item) 
    {
        // The costume material is shown with the normal icon style like the required-material
        // slot.
        this.AddUIItem(SLOT.COSTUME_MATERIAL_1, ui_item.item);
        if (ui_items[(int)SLOT.COSTUME_MATERIAL_1]) { ui_items[(int)SLOT.COSTUME_MATERIAL_1].SetNormalIcon(); }
    }

	//합성 재료 등록 함수
	public void AddMaterialItem(UIItem ui_item)
	{
		AddUIItem(SLOT.ITEM_COMPOSE_2, ui_item.item);
	}

	// # 강화 재료 아이템 등록
	public void AddMaterial(UIItem ui_item)
	{
		// Refuses once the gauge target has reached max_value and unticks the entry a frame later.
		if(progress.to_value >= progress.max_value)
		{
            SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(I2.Loc.ScriptLocalization.Get("AlreadyMaxStrengthen"));
			StartCoroutine(SetUIItemToggle(ui_item, false));
			return;
		}

		// #1 최대 10개까지만 등록이 가능합니다.
		if(material_count > 9)
		{
			// Ten is the limit because materialItemIcons has ten slots.
			StartCoroutine(SetUIItemToggle(ui_item, false));
			return;
		}

		// #2 재료 UIItem[] 에 강화 재료 등록
		if(materialItemIcons[material_count])
		{
			// New materials always go to index material_count, so the filled slots stay contiguous
			// from 0; AddGauge reads slot material_count - 1, so the count must rise before it
			// runs.
			materialItemIcons[material_count].item = ui_item.item;
			if(ui_item.item.tb_item != null)
			{
				materialItemIcons[material_count].Init(ui_item.item.tb_item);
				materialItemIcons[material_count].SetNormalIcon();
			}
		}
		
		// #3 재료 개수 증가
		material_count++;
		
		// #4 Gauge 설정
		AddGauge();
		
		// #5 강화 비용 설정
		SetUpgradeGold(gold * material_count);
	}

	/// <summary>
	/// Empties a slot and hides its toggle.
	/// </summary>
	public void DelUIItem(SLOT slot)
	{
		if(ui_items[(int)slot])
		{
			ui_items[(int)slot].item = null;
			ui_items[(int)slot].Init();
			ui_items[(int)slot].SetToggleActiveWithCheck(false, false);
		}
	}

    // # 코스튬 진화에 사용할 재료 아이템 제거
    public void DelCostumeMaterial(UIItem ui_item){ this.DelUIItem(SLOT.COSTUME_MATERIAL_1); }

	// # 합성 재료 아이템 제거
	public void DelMaterialItem(UIItem ui_item)
	{
		DelUIItem(SLOT.ITEM_COMPOSE_2);
	}

	// # 합성 괴물 재료 아이템 제거
	public void DelMaterialMonster(UIItem ui_item)
	{
		// Also resets the material name and success-rate labels to their empty state.
		DelUIItem(SLOT.MONSTER_2);

		materialMonsterName.Set(string.Empty);
		successRate.Set("0%");
	}

	// # 강화 재료 아이템 제거
	public void DelMaterial(UIItem ui_item)
	{
		// With nothing registered there is nothing to remove or shift.
		if(material_count < 1)
		{
			return;
		}

		int delMaterialIndex = 0;
		// Finds the slot with the same serial, comparing item data for items and monster item data
		// for monster items. DelGauge then runs before the shift, while material_count still
		// includes the removed material, because it sums every registered one.
		for(int index = 0; index < material_count; index++)
		{
			if(materialItemIcons[index] != null && materialItemIcons[index].item != null && materialItemIcons[index].item.item_data != null && materialItemIcons[index].item.item_data.nSerial == ui_item.item.item_data.nSerial)
			{
				delMaterialIndex = index;
				break;
			}
			else if(materialItemIcons[index] != null && materialItemIcons[index].item != null && materialItemIcons[index].item.monster_item_data != null && materialItemIcons[index].item.monster_item_data.nSerial == ui_item.item.monster_item_data.nSerial)
			{
				delMaterialIndex = index;
				break;
			}
		}

		// #1 게이지 재설정
		DelGauge(delMaterialIndex);

		// #2 삭제될 요소와 이후의 요소들 앞으로 정렬
		for(int index = delMaterialIndex; index < material_count; index++)
		{
			// #3 만약에 삭제될 요소가 맨 마지막 요소이면 리스트에서 아이템 정보 삭제
			if(index == material_count - 1)
			{
				materialItemIcons[index].item = null;
				materialItemIcons[index].Init();
				materialItemIcons[index].SetToggleActiveWithCheck(false, false);
				break;
			}

			// #4 삭제될 요소의 다음 재료 정보 앞의 순서 요소로 이동시킴
			materialItemIcons[index].item = materialItemIcons[index + 1].item;
			// Example: with A, B and C registered and B removed, slot 1 takes C, slot 2 is cleared
			// by the branch above, and the count drops from 3 to 2.
			materialItemIcons[index].Init(materialItemIcons[index + 1].item.tb_item);
			materialItemIcons[index].SetNormalIcon();
		}

		// The count drops only after DelGauge and the shift, which both depend on the old value.
		material_count--;
		
		// #5 강화 비용 재설정
		SetUpgradeGold(gold * material_count);
	}
    #endregion // ## 강화 아이템 / 재료 아이템 설정 함수 ##

	#region ## 비용관리 함수  ##
	/// <summary>
	/// Formats with thousands separators, so 12500 shows as 12,500, and passes the label's current
	/// value along with the new one.
	/// </summary>
	private void SetUpgradeGold(float gold)
	{
		if(upgradeGold)
		{
			upgradeGold.Set("{0:#,##0}", 0.5f, upgradeGold.GetCurValue(), gold);
		}
	}

	// # 재료에서 삭제될 경우
	public void DelGauge(int index)
	{
		// Works out how much of the removed material's points the gauge really shows, since it
		// cannot go past max_value. Each registered material's points are looked up by its enchant
		// level and then added to the target's own points.
		int[] gaugeAdd = new int[material_count];
		for(int index1 = 0; index1 < material_count; index1++)
		{
            if (materialItemIcons[index1].item == null || materialItemIcons[index1].item.tb_item == null) { continue; }
            _TABLE_ENCHANT material_enchant = TableManager.Inst.m_TABLE_ENCHANT.Find(materialItemIcons[index1].item.tb_item.dwEnchant_index);

            if (material_enchant != null)
            {
                int materialItemEnchant = 0;
                if (materialItemIcons[index1].item.Is_Item)
                {
                    materialItemEnchant = materialItemIcons[index1].item.item_data.nEnchant;
                }
                else if (materialItemIcons[index1].item.Is_Monster_Item)
                {
                    materialItemEnchant = materialItemIcons[index1].item.monster_item_data.nEnchant;
                }

                // The material's own enchant level, 0 to 10, picks the matching dwAddPoint column;
                // other levels leave 0.
                switch (materialItemEnchant)
                {
				case 0: gaugeAdd[index1] = (int)material_enchant.dwAddPoint0;  break;
				case 1: gaugeAdd[index1] = (int)material_enchant.dwAddPoint1;  break;
				case 2: gaugeAdd[index1] = (int)material_enchant.dwAddPoint2;  break;
				case 3: gaugeAdd[index1] = (int)material_enchant.dwAddPoint3;  break;
				case 4: gaugeAdd[index1] = (int)material_enchant.dwAddPoint4;  break;
				case 5: gaugeAdd[index1] = (int)material_enchant.dwAddPoint5;  break;
				case 6: gaugeAdd[index1] = (int)material_enchant.dwAddPoint6;  break;
				case 7: gaugeAdd[index1] = (int)material_enchant.dwAddPoint7;  break;
				case 8: gaugeAdd[index1] = (int)material_enchant.dwAddPoint8;  break;
				case 9: gaugeAdd[index1] = (int)material_enchant.dwAddPoint9;  break;
				case 10: gaugeAdd[index1] = (int)material_enchant.dwAddPoint10; break;
                }
            }
		}

		int pointSum = 0;
		if(upgradeItemIcon.item.Is_Item)
		{
			pointSum = upgradeItemIcon.item.item_data.nEnchant * progress.interval_depth + upgradeItemIcon.item.item_data.nPoint;
		}
		else if(upgradeItemIcon.item.Is_Monster_Item)
		{
			pointSum = upgradeItemIcon.item.monster_item_data.nEnchant * progress.interval_depth + upgradeItemIcon.item.monster_item_data.nPoint;
		}

		for(int index1 = 0; index1 < material_count; index1++)
		{
			pointSum += gaugeAdd[index1];
		}

		// Example: max 500, target at 400, materials 60 and 80 give 540. Removing the 80 leaves
		// 460, so only 40 was shown and 40 is taken off. With the target at 300 the sum is 440,
		// the rest is 360, and the full 80 goes. If the rest still reaches 500, nothing changes.
		if(pointSum - gaugeAdd[index] < progress.max_value)
		{
			if(progress.max_value - (pointSum - gaugeAdd[index]) < gaugeAdd[index])
			{
				progress.AddValue(-(progress.max_value - (pointSum - gaugeAdd[index])));
			}
			else
			{
				progress.AddValue(-gaugeAdd[index]);
			}
		}
	}
    
	// # 신규 재료 추가시 그에 따른 강화 게이지 설정 함수
	public void AddGauge()
	{
		// Reads the material registered last, at index material_count - 1. Its points come from
		// its enchant row for its own level; a missing row adds 0.
		int gaugeAdd = 0;
		_TABLE_ENCHANT material_enchant = TableManager.Inst.m_TABLE_ENCHANT.Find(materialItemIcons[material_count - 1].item.tb_item.dwEnchant_index);

        if (material_enchant != null)
        {
            int materialItemEnchant = 0;
            if (materialItemIcons[material_count - 1].item.Is_Item)
            {
                materialItemEnchant = materialItemIcons[material_count - 1].item.item_data.nEnchant;
            }
            else if (materialItemIcons[material_count - 1].item.Is_Monster_Item)
            {
                materialItemEnchant = materialItemIcons[material_count - 1].item.monster_item_data.nEnchant;
            }

            switch (materialItemEnchant)
            {
            case 0: gaugeAdd = (int)material_enchant.dwAddPoint0; break;
            case 1: gaugeAdd = (int)material_enchant.dwAddPoint1; break;
            case 2: gaugeAdd = (int)material_enchant.dwAddPoint2; break;
            case 3: gaugeAdd = (int)material_enchant.dwAddPoint3; break;
            case 4: gaugeAdd = (int)material_enchant.dwAddPoint4; break;
            case 5: gaugeAdd = (int)material_enchant.dwAddPoint5; break;
            case 6: gaugeAdd = (int)material_enchant.dwAddPoint6; break;
            case 7: gaugeAdd = (int)material_enchant.dwAddPoint7; break;
            case 8: gaugeAdd = (int)material_enchant.dwAddPoint8; break;
            case 9: gaugeAdd = (int)material_enchant.dwAddPoint9; break;
            case 10: gaugeAdd = (int)material_enchant.dwAddPoint10; break;
            }
        }
		progress.AddValue(gaugeAdd);
	}
	#endregion // ## 비용관리 함수  ##

	#region ## 조합 강화 버튼 Callback  ##
	// # 아이템 조합
	public void OnClickItemCompose()
	{
		// Opens the confirmation box and names OnClickItemComposeComplete as its OK callback; the
		// compose request is sent only from there.
		if(materialItemIcon == null || materialItemIcon.item == null || materialItemIcon.item.tb_item == null)
		{
            SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(I2.Loc.ScriptLocalization.Get("RequireComposeItem"));
			return;
		}
		
		SingletonBase<UIMng>.Inst.OpenUI<UIComposeBox>(UIMng.UIID.COMPOSE, true, true);
		UIComposeBox ui_compose = SingletonBase<UIMng>.Inst.GetUI<UIComposeBox>(UIMng.UIID.COMPOSE);
		if(ui_compose)
		{
			UIComposeBox.ComposeBox _compose = new UIComposeBox.ComposeBox();
			_compose.mainItem = upgradeItemIcon.item;
			_compose.materialItem = materialItemIcon.item;
			_compose.type = UIComposeBox.ComposeType.ITEM;
			_compose.strOkFuncName = "OnClickItemComposeComplete";
			_compose.goTarget = gameObject;
			ui_compose.Set(_compose);
		}
	}

	private void OnClickItemComposeComplete()
	{
		// Sends only the target's serial, paying in gold.
		SingletonBase<SocketMng>.Inst.PacketManager.Send_Compose_Item(JalbeRix.Enum.eMONEYTYPE.MONEYTYPE_GOLD, upgradeItemIcon.item.item_data.nSerial);
	}
	// # 버튼 클릭 이벤트 함수
	public void OnClickButton()
	{
		// Branches on the target's kind: items and monster items enchant with up to ten materials,
		// monsters enchant, compose or rebirth, and costumes take a step.
		if(upgradeItemIcon == null || upgradeItemIcon.item == null)
		{
			return;
		}

		if(upgradeItemIcon.item.Is_Item || upgradeItemIcon.item.Is_Monster_Item)
		{
			// 튜토리얼
			if(GameDataMng.Inst.my_player.tutorial_enchant_item == 0)
			{
				SingletonBase<TutorialMng>.Inst.SetTutorialPacket(11, SingletonBase<TutorialMng>.Inst.nTutorialEnd);
			}

			// Item cost is gold per material times the count, the same value the label shows.
			if(!SingletonBase<UIMng>.Inst.CheckGold(gold * material_count))
			{
				return;
			}

			// A filled slot 0 means at least one material, since slots fill from the front.
			if(materialItemIcons[0] && materialItemIcons[0].item != null)
			{
				// Always ten serials; empty slots and materials without data are sent as 0.
				int[] materialSerials = new int[10];
				for(int index = 0; index < materialSerials.Length; index++)
				{
					if(materialItemIcons[index].item != null)
					{
                        if (materialItemIcons[index].item.item_data != null)
                        {
                            materialSerials[index] = materialItemIcons[index].item.item_data.nSerial;
                        }
                        else if (materialItemIcons[index].item.monster_item_data != null)
                        {
                            materialSerials[index] = materialItemIcons[index].item.monster_item_data.nSerial;
                        }
                        else
                        {
                            materialSerials[index] = 0;
                        }

					}
					else
					{
						materialSerials[index] = 0;
					}
				}
                if (upgradeItemIcon.item.Is_Item)
                {
                    SingletonBase<SocketMng>.Inst.PacketManager.Send_Enchant_Item(JalbeRix.Enum.eMONEYTYPE.MONEYTYPE_GOLD, upgradeItemIcon.item.item_data.nSerial, materialSerials);
                }
                else
                {
                    SingletonBase<SocketMng>.Inst.PacketManager.Send_Enchant_Monster_Item(JalbeRix.Enum.eMONEYTYPE.MONEYTYPE_GOLD, upgradeItemIcon.item.monster_item_data.nSerial, materialSerials);
                }
                // Logs an analytics event with the avatar level and the gold spent.
                SingletonBase<GoogleAnalytics>.Inst.LogEvent("골드", "아이템강화", GameDataMng.Inst.cur_avatar.nLevel.ToString(), gold * material_count);
			}
			else
			{
                SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(I2.Loc.ScriptLocalization.Get("RequireStrengthenItem"));
			}
		}
		else if(upgradeItemIcon.item.Is_Monster)
		{
			// 튜토리얼
			if(GameDataMng.Inst.my_player.tutorial_creature_strengthen == 0)
			{
				SingletonBase<TutorialMng>.Inst.SetTutorialPacket(22, SingletonBase<TutorialMng>.Inst.nTutorialEnd);
			}

            // Rebirth skips the gold check and needs only a material monster.
            if (ItemMng.Inst.bRebirthEnchant)
            {
                if (materialMonsterIcon && materialMonsterIcon.item != null)
                {
                    SingletonBase<SocketMng>.Inst.PacketManager.Send_Rebirth_Monster(JalbeRix.Enum.eMONEYTYPE.MONEYTYPE_GOLD, upgradeItemIcon.item.monster_data.nSerial, materialMonsterIcon.item.monster_data.nSerial);
                }
                else
                {
                    SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(I2.Loc.ScriptLocalization.Get("RequireRebirthItem"));
                }
                return;
            }

			if(!SingletonBase<UIMng>.Inst.CheckGold(gold))
			{
				return;
			}

			// Mirrors ReSet's choice: grade 6 or higher, or enchant below 5, means enchant;
			// otherwise the compose box opens and OnComposeOK sends the request.
			if(upgradeItemIcon.item.tb_creature.dwGrade >= 6 || upgradeItemIcon.item.monster_data.nEnchant < 5)
			{
				if(materialMonsterIcon && materialMonsterIcon.item != null)
				{
                    SingletonBase<SocketMng>.Inst.PacketManager.Send_Enchant_Monster(JalbeRix.Enum.eMONEYTYPE.MONEYTYPE_GOLD, upgradeItemIcon.item.monster_data.nSerial, materialMonsterIcon.item.monster_data.nSerial);
                    SingletonBase<GoogleAnalytics>.Inst.LogEvent("골드", "용병강화", GameDataMng.Inst.cur_avatar.nLevel.ToString(), gold);
				}
				else
				{
                    SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(I2.Loc.ScriptLocalization.Get("RequireStrengthenItem"));
				}
			}
			else
			{
				if(materialMonsterIcon && materialMonsterIcon.item != null)
				{		
					SingletonBase<UIMng>.Inst.OpenUI<UIComposeBox>(UIMng.UIID.COMPOSE, true, true);
					UIComposeBox ui_compose = SingletonBase<UIMng>.Inst.GetUI<UIComposeBox>(UIMng.UIID.COMPOSE);
					if(ui_compose)
					{
						UIComposeBox.ComposeBox _compose = new UIComposeBox.ComposeBox();
						_compose.mainItem = upgradeItemIcon.item;
						_compose.materialItem = materialMonsterIcon.item;
						_compose.type = UIComposeBox.ComposeType.MONSTER;
						_compose.strOkFuncName = "OnComposeOK";
						_compose.goTarget = this.gameObject;
						ui_compose.Set(_compose);
					}
				}
				else
				{
                    SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(I2.Loc.ScriptLocalization.Get("RequireComposeItem"));
				}
			}
		}
        else if (upgradeItemIcon.item.Is_Costume)
        {
            // The step needs a registered material in COSTUME_MATERIAL_1 and an owned stack of the
            // step's material; otherwise the packet manager's error handler is called with a fixed
            // code.
            UIItem materialItem = ui_items[(int)SLOT.COSTUME_MATERIAL_1];
            Item material_tb_item = ItemMng.Inst.GetMaterial((uint)GameDataMng.Inst.cur_player_id, (int)tb_costume_step.dwReqMaterial_index);
            if (materialItem == null || materialItem.item == null || material_tb_item == null)
            {
                SingletonBase<SocketMng>.Inst.PacketManager.checkErrorCode(0, -367);
                return;
            }
            int costume_id = upgradeItemIcon.item.serial;
            int material_id = (materialItem == null || materialItem.item == null) ? 0 : materialItem.item.serial;
            // Carries the costume serial, the material serial and the material index from the step
            // row SetCostumeEvolution loaded.
            SingletonBase<SocketMng>.Inst.PacketManager.Send_Costume_Step(upgradeItemIcon.item.serial, material_id, (int)tb_costume_step.dwReqMaterial_index);
           
        }
	}

	// # 아이템/괴물 강화 성공시 효과 표시
	public void OnItemEnchantSuccess()
	{		
		// Restarts the effect sequence by name so OnDisable can stop it the same way.
		StopCoroutine("FxProccess");
		StartCoroutine("FxProccess");
	}
    #endregion // ## 조합 강화 버튼 Callback  ##

	// # 아이템 정렬
	public void OnChangeItemSort(UIToggle ui_toggle)
	{
		// Ticked sorts by soul, unticked by grade.
		if(ui_toggle.value)
		{
			uiTableItem.custom_sort = UICustomTable.CustomSorting.Item_Soul;
		}
		else
		{
			uiTableItem.custom_sort = UICustomTable.CustomSorting.Item_Grade;
		}

		uiTableItem.repositionNow = true;
	}

	// # 아이템 정렬
	public void OnChangeOrderSort(UIToggle ui_toggle)
	{
		if(ui_toggle && uiTableItem)
		{
			uiTableItem.sorting_reverse = ui_toggle.value;
			uiTableItem.repositionNow = true;
		}
	}

	// # 아이템 정렬
	public void OnChangeMonsterOrderSort(UIToggle ui_toggle)
	{
		if(ui_toggle && uiTableMonsters)
		{
			uiTableMonsters.sorting_reverse = ui_toggle.value;
			uiTableMonsters.repositionNow = true;
		}
	}

	public void OnChangeMonsterSort(UIToggle ui_toggle)
	{
		// Ticked sorts by level, unticked by grade.
		if(ui_toggle.value)
		{
			uiTableMonsters.custom_sort = UICustomTable.CustomSorting.Monster_Level;
		}
		else
		{
			uiTableMonsters.custom_sort = UICustomTable.CustomSorting.Monster_Grade;
		}

		uiTableMonsters.repositionNow = true;
	}

	private IEnumerator FxProccess()
	{
		// touch_screen stays up for the whole sequence and is hidden at the end; OnEnable also
		// hides it if the sequence was cut short.
		touch_screen.SetActive(true);
		yield return null;
		string fxPath;
		for(int index=0; index<materialItemIcons.Length; index++)
		{			
			// Only registered slots get effects. They are emptied here but material_count is kept,
			// because the loops below still use it; the ReSet at the end zeroes it through Init.
			if(material_count > index)
			{
				// 방출
				fxPath = "Fx/FxPacks/UI_NGUI/Enchant/fxPack_NGUI_Enchant_SlotWisp";
				fx[index] = FXMng.Inst.FirePack(fxPath , materialItemIcons[index].transform, null, Vector3.zero, Vector3.zero, 1, -1, 1, true);
				
				// 강화석 사라짐
				fxPath = "Fx/FxPacks/UI_NGUI/Enchant/fxPack_NGUI_Enchant_SlotDisappear";
				fxDisappear[index] = FXMng.Inst.FirePack(fxPath , materialItemIcons[index].transform, null, Vector3.zero, Vector3.zero, 1, -1, 1, true);

				// 강화석 주머니 재설정
				materialItemIcons[index].item = null;
				materialItemIcons[index].Init();
			}
		}

		// 강화석 이동시간만큼 대기
		yield return new WaitForSeconds(1.0f);

		// 아이템 재설정 - 강화석 합쳐지는 동작
		for(int index=0; index<material_count; index++)
		{
			// Moves each wisp onto the result slot over 0.2 seconds, the length of the wait that
			// follows.
			csFxTween.MoveBy(fx[index].gameObject, fx[index].transform.position, ui_item_enchant_icon.transform.position, 0.2f);
		}

		yield return new WaitForSeconds(0.2f);
		
		// 방출 삭제 - 강화석 합쳐지는 동작
		for(int index=0; index<material_count; index++)
		{
			fx[index].gameObject.SetActive(false);;
			Destroy(fx[index].gameObject);
			
			fxDisappear[index].gameObject.SetActive(false);
			Destroy(fxDisappear[index].gameObject);
		}

		// 강화 결과 이펙트
		fxPath = "Fx/FxPacks/UI_NGUI/Enchant/fxPack_NGUI_Enchant_Result";
		fxResult = FXMng.Inst.FirePack(fxPath , ui_item_enchant_icon.transform, null, Vector3.zero, Vector3.zero, 1, -1, 1, true);

		// 강화 결과 지연
		yield return new WaitForSeconds(1.0f);
		
		int nEnchant = 0;
		// Reads the level now on the result slot's item and compares it with before_enchant; going
		// from 2 to 3, for example, triggers the lobby enchant effect.
		if(ui_item_enchant_icon.item.Is_Item)
		{
			nEnchant = ui_item_enchant_icon.item.item_data.nEnchant;
		}
		else if(ui_item_enchant_icon.item.Is_Monster_Item)
		{
			nEnchant = ui_item_enchant_icon.item.monster_item_data.nEnchant;
		}
		if(before_enchant < nEnchant)
		{
			// 강화
			UILobbyTop ui_lobby_top = SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
			if(ui_lobby_top)
			{
				ui_lobby_top.OnClickEnchantEffect
				(
					UIEnchantEffect.Type.ITEM, UIEnchantEffect.State.ENCHANT,
					null, null, null, upgradeItemIcon.item,
					true
				);
			}
		}

		// Rebuilds the panel around the same item, which stores the new before_enchant and clears
		// the materials.
		ReSet (upgradeItemIcon.item);
		
		if(fxResult != null)
		{
			fxResult.gameObject.SetActive(false);
			Destroy(fxResult.gameObject);
		}
		touch_screen.SetActive(false);
	}

	#region ## 조합 강화 버튼 Callback  ##
	// # 조합 아이템 조합
	private void OnComposeOK()
	{
		// Called by name from the compose box; sends both monster serials and logs the cost, which
		// is 0 in compose mode.
		SingletonBase<SocketMng>.Inst.PacketManager.Send_Compose_Monster(JalbeRix.Enum.eMONEYTYPE.MONEYTYPE_GOLD, upgradeItemIcon.item.monster_data.nSerial, materialMonsterIcon.item.monster_data.nSerial);
        SingletonBase<GoogleAnalytics>.Inst.LogEvent("골드", "용병합성", GameDataMng.Inst.cur_avatar.nLevel.ToString(), gold);
    }
	#endregion // ## 조합 강화 버튼 Callback  ##

	protected override void OnDestroy()
	{
        base.OnDestroy();

        // Unsubscribes with the player id saved in Start, and only while both managers still
        // exist.
        if(ItemMng.Get != null && GameDataMng.Get != null)
        {
			ItemMng.Get.On_AddItem[cur_player_id] -= On_AddItem;
			ItemMng.Get.On_AddMonster[cur_player_id] -= On_AddMonster;
			ItemMng.Get.On_AddMonsterItem[cur_player_id] -= On_AddMonsterItem;
		}

		if(progress)
		{
			// #10 UIProgressSupport의 Depth 별 처리 이벤트 해제
			progress.OnDepthChange -= OnDepthChange;
		}
	}
	
	/// <summary>
	/// Shows the depth reported by the gauge as the enchant level.
	/// </summary>
	private void OnDepthChange(int depth)
	{
		if(curEnchant)
		{
			curEnchant.Set("+" + depth);
		}
	}

    #region ## ETC 함수
	/// <summary>
	/// Snaps the item and monster scroll views back to their start positions.
	/// </summary>
	public void TweenFinished()
	{
		if(ui_item_scroll_view)
		{
			ui_item_scroll_view.ResetPosition();
		}

		if(ui_monster_scroll_view)
		{
			ui_monster_scroll_view.ResetPosition();
		}
	}
	#endregion // ## ETC 함수

    #region ## 몬스터 강림 강화 (강화단계5~6)

    /// <summary>
    /// Hides the enchant and compose panels, passes the monster to the rebirth panel and shows a
    /// cost of 0.
    /// </summary>
    void SetMonsterRebirthEnchant(Item _item)
    {
        if(obj_enchant){ obj_enchant.SetActive(false); }
        if(obj_compose){ obj_compose.SetActive(false); }

        if (obj_Rebirth) 
        { 
            obj_Rebirth.gameObject.SetActive(true);
            obj_Rebirth.reset(_item);
        }

        if (mainMonsterName) { mainMonsterName.Set(_item.tb_creature.szName); }
        if (btnLabel) { btnLabel.Set("StartRebirth"); }

        SetUpgradeGold(0);
    }

    /// <summary>
    /// Shows only monsters usable for rebirth: unequipped, unlocked, nExp at least dwMix, not the
    /// target itself and of the target's grade; the visible count goes into txt_monster_count.
    /// </summary>
    void View_Inventory_Rebirth(Item _item)
    {
        int valid_item_count = 0;
        for(int index = 0; index < uiMonsters.Count; index++)
        {
            UIItem ui_item = uiMonsters[index];
            if(ui_item == null)
            {
                continue;
            }

            if(ui_item.item == null || ui_item.item.tb_creature == null)
            {
                ui_item.gameObject.SetActive(false);
                continue;
            }

            ui_item.Init();

            bool bInvalidItem = false;

            bool bStateEquipItem = ui_item.item.Is_Monster_Equip;
            bool bStateLockItem = ui_item.item.Is_Monster_Lock;

            if(bStateEquipItem || bStateLockItem)
            {
                bInvalidItem = true;
            }
            else
            {
                if(ui_item.item.monster_data.nExp < ui_item.item.tb_creature.dwMix) { bInvalidItem = true; }
                if(ui_item.item.monster_data.nSerial == _item.monster_data.nSerial || 
                   ui_item.item.tb_creature.dwGrade != _item.tb_creature.dwGrade) { bInvalidItem = true; }
            }
        

            if(ui_item.item.tb_item != null && ui_item.item.monster_data != null && ui_item.item.tb_creature != null)
            {
                if(bInvalidItem)
                {
                    ui_item.gameObject.SetActive(false);
                }
                else
                {
                    ui_item.gameObject.SetActive(true);
                    ++valid_item_count;
                }
            }
            else
            {
                ui_item.gameObject.SetActive(false);
            }
        }

        if(uiTableMonsters){ uiTableMonsters.repositionNow = true; }
        if(txt_monster_count){ txt_monster_count.Set(valid_item_count + "/" + GameDataMng.Inst.cur_monster_max); }
    }

	/// <summary>
	/// Shows each listed entry for which inactive returns false and hides the rest, returning how
	/// many are shown; null entries and entries without an item are left untouched. A null
	/// predicate shows everything.
	/// </summary>
	int SetActiveUIItems(List<UIItem> ui_items, System.Func<UIItem, bool> inactive)
	{
		int valid_count = 0;
        for(int index = 0; index < ui_items.Count; index++)
        {
            UIItem ui_item = ui_items[index];
            if(ui_item == null || ui_item.item == null)
            {
                continue;
            }
            ui_item.Init();

            if(inactive != null && inactive(ui_item) == true)
            {
                ui_item.gameObject.SetActive(false);
            }
            else
            {
                ui_item.gameObject.SetActive(true);
                ++valid_count;
            }
        }

		return valid_count;
	}
    #endregion
}
