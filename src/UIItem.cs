/*
 * Draws one inventory slot for an Item, covering its icon, name, level, enchant, grade, equip and
 * upgrade marks, class restriction, stat-comparison arrow, material count, lock and duration. Init
 * resolves the item, creature and first skill tables, caches the creature table, and then runs
 * each Set step in turn. All of those steps read the shared item field, where null means an empty
 * slot. SetSize lays out children against a 100-pixel baseline, and the toggle's visibility shifts
 * the change-type badge. Static helpers map table indices to icon sprite names and build ability
 * UI table keys.
 */
using UnityEngine;

public class UIItem : MonoBehaviour
{
	/// <summary>
	/// Key this slot is registered under on the item; OnDestroy passes it to RemoveUI to unregister
	/// the slot.
	/// </summary>
	public UIMng.UIID uiID;
	
	public Item item;

	public UISprite img_back;		// 방무늬
	public UISprite img_grade;		// 등급(별표)
	public UISprite img_equip;		// 장비력(착용중 아이템 표시 닻 마크)
	public UISprite img_upgrading;  // 강화 중 아이콘
	public UISprite img_upgrade_complete; // 강화 완료 아이콘
	public UISprite img_communion;	// 동조 가능 몬스터 표시
	
	public UIIcon icon_item;					// 아이템/몬스터 아이콘
	public UIChangeType ui_change_type;			// 소울변신 재료 여부
	public UILabelLocalization txt_name;		// 이름
	public UILabel txt_level;		// 레벨
	public UILabel txt_enchant;		// 강화
	public UILabel txt_enchant_creature; // 몬스터 강화 등급
	public UILabel txt_step_costume; // 코스튬 등급
	public UICountActiver count_activer_grade;	// 등급 갯수 표시

	public UIToggle toggle_select;				// 선택 토글
	public GameObject toggle;					// 선택 토글 오브젝트
	public UISprite img_equipClass;				// 사용가능 클래스
	public UILabelLocalization txt_equipClass;

	public UISprite img_diffStat;            // 장비 차이 스탯
	public UISprite img_diffStat_Down;
	public UISprite img_diffStat_Up;
	public UILabel txt_diffStat_Value;

	/// <summary>
	/// When set, "01" is appended to the grade sprite name.
	/// </summary>
	public bool grade_full;
	public UISprite newImage;
	public UIItemSoulGrade itemsoulgrade;
	public GameObject dummyObj;
	public UILabel txt_team;
	public UILabelLocalization txt_materialname;		// 이름
	public UILabel txt_materialcount;		// 수량

	public UISprite image_lock;		//잠금 이미지
	public UIFraction ui_duration;

	public delegate void OnClickHandler(UIItem ui_item);
	/// <summary>
	/// Called after ItemMng has recorded the selection in OnClick.
	/// </summary>
	public OnClickHandler On_Click;

	public delegate void OnDestroyHandler(UIItem ui_item);
	/// <summary>
	/// Called first in OnDestroy, while item is still linked.
	/// </summary>
	public OnDestroyHandler On_Destroy;

	/// <summary>
	/// Extra gate on the equip mark; when false the mark stays hidden even for equipped items.
	/// </summary>
	public bool equip_visible = true;
	/// <summary>
	/// Edge length in pixels; 100 is the layout baseline, so ratio = size / 100.
	/// </summary>
	public int size = 100;
	/// <summary>
	/// Prefab font size captured in Awake, so repeated SetSize calls scale from it and never
	/// compound.
	/// </summary>
	int level_fontSize = 20;

	/// <summary>
	/// Creature table from the last Init, reused by RefreshCommunion without resolving it again.
	/// </summary>
	_TABLE_CREATURE m_tbcreature = null;	// 굳이 필요한지 모르겠지만 따로 변수로 둠

	/// <summary>
	/// Mirrors MonoBehaviour.enabled; the setter tints the widgets white when enabled and gray when
	/// disabled.
	/// </summary>
	public bool isEnabled
	{
		get
		{
			return enabled;
		}
		set
		{
			// Recolors only on an actual change, so repeated assignments cost nothing.
			if(isEnabled != value)
			{
				if(value)
					SetColor(Color.white);
				else
					SetColor(Color.gray);
				enabled = value;
			}
		}
	}
	
	void Awake()
	{
		// Must run before any SetSize so the stored base size is the unscaled one.
		if(txt_level)
			level_fontSize = txt_level.fontSize;

		SetToggleActive(false);
	}

	void OnDestroy()
	{
		// The listener runs before the item link is cleared, so it can still read item.
		if(On_Destroy != null)
			On_Destroy(this);

		if(item != null)
		{
			item.RemoveUI(uiID);
			item = null;
		}
	}

	void SetColor(Color color)
	{
		if(img_grade)			img_grade.color = color;
		if(img_equip)			img_equip.color = color;

		if(icon_item)			icon_item.color = color;
		if(ui_change_type)		ui_change_type.color = color;
		if(txt_name)			txt_name.label_color = color;
		if(txt_level)			txt_level.color = color;
		if(txt_enchant)			txt_enchant.color = color;
		if(txt_step_costume)	txt_step_costume.color = color;

		if(count_activer_grade)	count_activer_grade.color = color;
	}

	/// <summary>
	/// An explicit _tb_item overrides item.tb_item; with neither present, the slot shows a blank
	/// icon and empty name.
	/// </summary>
	public void Init(_TABLE_ITEM _tb_item = null, int count = 0)
	{
		_TABLE_ITEM tb_item = null;
		_TABLE_CREATURE tb_creature = null;
		_TABLE_SKILL tb_skill = null;
		
		// tb_item
		
		if(_tb_item != null)
			tb_item = _tb_item;
		else if(item != null)
			tb_item = item.tb_item;
		
		// tb_creature
		
		if(item != null && item.tb_creature != null)
			tb_creature = item.tb_creature;
		else if(tb_item != null)
			tb_creature = TableManager.Inst.m_TABLE_CREATURE.Find(tb_item.dwCreature_index);
		
		m_tbcreature = tb_creature;

		// tb_skill
		
		if(item != null && item.tb_skills != null && item.tb_skills.Count > 0)
			tb_skill = item.tb_skills[0];
		
		// Icon priority is creature, then item, then skill, else a blank icon.
		SetTexture(tb_item, tb_creature, tb_skill);
		SetName(tb_item, count);

		SetCommunion(tb_creature);
		SetType(tb_creature);
		SetLevel(tb_item);
		SetEnchant();
		SetStep();
		SetGrade(tb_item, tb_creature);
		SetEquip();
		SetUpgrade();
		SetEnable();
		CheckDiffStat();
		SetMateialInfo();
		ResetImage_lock();
		// Every Init hides the selection toggle, so callers re-show it afterwards if needed.
		SetToggleActive(false);
		SetDuration();
	}

	public void OnClick()
	{
		SingletonBase<ItemMng>.Inst.Select(this);

		if(On_Click != null)
			On_Click(this);
	}

	public bool GetToggleActive()
	{
		return toggle && toggle.gameObject.activeInHierarchy;
	}

	public void SetToggleActive(bool state)
	{
		if(toggle)
			toggle.SetActive(state);

		if(ui_change_type && toggle)
		{
			// Example: size 100 with toggle shown gives ratio 1, fPlusY 30, start 50-10-30 = 10,
			// badge at (-10, 35); toggle hidden gives (-40, 35).
			float ratio = size / 100f;
			// Reads activeInHierarchy after SetActive, so a toggle under an inactive parent counts
			// as hidden.
			float fPlusY = toggle.gameObject.activeInHierarchy ? 30 : 0;
			float fStandardStart = size/2f-10-fPlusY*ratio;
			float fTopPos = (size/2f-15);
			ui_change_type.transform.localPosition = new Vector3(-fStandardStart, fTopPos);
		}
	}

	public void SetToggleActiveWithCheck(bool active, bool toggle)
	{
		if(item != null)
		{
			// Avatar and combo-skill items never show the toggle and are always unselected.
			if(item.Is_Avatar || item.Is_Skill_Combo)
			{
				active = false;
				toggle = false;
			}
		}

		SetToggleActive(active);
		
		if(toggle_select)
			toggle_select.value = toggle;
	}

	/// <summary>
	/// Editor menu entry that reapplies the current size.
	/// </summary>
	[ContextMenu("SetSize")]
	void SetSize()
	{
		SetSize(size);
	}

	public void SetSize(int _size)
	{
		size = _size;
		float ratio = size / 100f;
		if(img_back)
		{
			img_back.width = size;
			img_back.height = size;
		}

		if(icon_item)
		{
			// The icon is inset 15 pixels inside the background, e.g. 85 at size 100.
			icon_item.width = size-15;
			icon_item.height = size-15;
		}

		if(ui_change_type)
		{
			float fPlusY = (toggle && toggle.gameObject.activeInHierarchy) ? 30 : 0;
			float fStandardStart = size/2f-10-fPlusY*ratio;
			float fTopPos = (size/2f-15);
			ui_change_type.transform.localPosition = new Vector3(-fStandardStart, fTopPos);
			ui_change_type.transform.localScale = new Vector3(ratio, ratio, ratio);
		}

		if(txt_level)
		{
			// Example: base font 20 at size 150 gives 30; at size 75 it gives 15 after int
			// truncation.
			txt_level.fontSize = (int)(level_fontSize * (size/100f));
		}

		if(dummyObj)
		{
			dummyObj.transform.localScale = new Vector3(ratio, ratio, ratio);
		}

		if(ui_duration)
		{
			// Pins the duration widget to the slot's bottom edge.
			ui_duration.transform.localPosition = new Vector3(0, -size/2f, 0);
		}
	}
	
	public void SetTexture(_TABLE_ITEM tb_item, _TABLE_CREATURE tb_creature, _TABLE_SKILL tb_skill)
	{
		if(icon_item == null)
			return;
		
		if(tb_creature != null)
			icon_item.SetTexture(tb_creature);
		else if(tb_item != null)
			icon_item.SetTexture(tb_item);
		else if(tb_skill != null)
			icon_item.SetTexture(tb_skill);
		else
			icon_item.Init(true);
	}
	
	public void SetGrade(_TABLE_ITEM tb_item, _TABLE_CREATURE tb_creature)
	{
		// Only non-creature items get a letter grade; creatures show their grade through the count
		// activer instead.
		int grade = tb_creature == null && tb_item != null ? (int)tb_item.dwGrade : 0;
		
		SetGrade(img_grade, grade, grade_full);
		SetGrade(tb_creature, count_activer_grade);
	}
	
	public static void SetGrade(UISprite img_grade, int grade, bool grade_full)
	{
		string spriteName = string.Empty;
		// Grades 1 to 5 map to D through S; any other value leaves the name empty and hides the
		// sprite.
		switch(grade)
		{
		case 1: spriteName = "Grade_D"; break;
		case 2: spriteName = "Grade_C"; break;
		case 3: spriteName = "Grade_B"; break;
		case 4: spriteName = "Grade_A"; break;
		case 5: spriteName = "Grade_S"; break;
		}
		
		if(grade_full && !string.IsNullOrEmpty(spriteName))
			spriteName += "01";
		
		if(img_grade)
		{
			img_grade.spriteName = spriteName;
			img_grade.gameObject.SetActive(!StringMng.IsEmpty(spriteName));
		}
	}
	
	public static void SetGrade(_TABLE_CREATURE tb_creature, UICountActiver count_activer)
	{
		int grade = tb_creature == null ? 0 : (int)tb_creature.dwGrade;
		
		if(count_activer)
		{
			count_activer.Set(grade);
			// With no creature the activer is set to 0 and hidden.
			count_activer.gameObject.SetActive(tb_creature != null);
		}
	}
	
	public void SetName(string name)
	{
		if(txt_name)
			txt_name.Set(name);
	}
	
	public void SetName(_TABLE_ITEM tb_item, int count)
	{
		if(txt_name)
		{
			// A count above 1 replaces the name with the number.
			if (count > 1) {
				txt_name.Set(count.ToString());
			} else {
				txt_name.Set(tb_item == null ? string.Empty : tb_item.szItemName, tb_item != null);
			}
		}
	}

	public void SetNameActive(bool active)
	{
		if(txt_name)
		{
			txt_name.gameObject.SetActive(active);
		}
	}
	
	void SetCommunion(_TABLE_CREATURE tb_creature)
	{
		if(img_communion == null)
			return;

		// Shown only for monsters with a creature table.
		if(item == null || item.Is_Monster == false || tb_creature == null)
		{
			img_communion.gameObject.SetActive(false);
			return;
		}

		img_communion.gameObject.SetActive(true);
		// Enough experience for the creature's dwMix shows the first mark; otherwise a claimed
		// communion reward for this creature ID shows the second; otherwise nothing shows.
		if(item.monster_data.nExp >= tb_creature.dwMix)
			img_communion.spriteName = "Icon_M_64_64";
		else if(SingletonBase<GameDataMng>.Inst.cur_player.communion_reward.Contains((int)tb_creature.dwID))
			img_communion.spriteName = "Icon_M_64_64_1";
		else
			img_communion.gameObject.SetActive(false);
	}
	
	public void SetType(_TABLE_CREATURE tb_creature)
	{
		if(ui_change_type)
			ui_change_type.Set(tb_creature);
	}
	
	public void SetLevel(_TABLE_ITEM tb_item)
	{
		int level = 0;
		string str = string.Empty;
		bool is_skill = false;

		if(item != null)
		{
			level = item.level;
			// Item and monster-item levels use the soul string; every other kind uses the level
			// string.
			if(item.Is_Item || item.Is_Monster_Item)
				str = StringMng.GetSoulString(level);
			else
				str = StringMng.GetLevelString(level);
		}

		if(tb_item != null)
		{
			// Item types 0 and 8 with a nonzero equip slot count as is_skill; for them the level
			// label is hidden and the soul-grade widget is shown instead.
			if(tb_item.dwItemType == 0 || tb_item.dwItemType == 8)
				if(tb_item.dwEquipSlot != 0)
					is_skill = true;
		}

		if(txt_level)
		{
			txt_level.text = str;
			txt_level.gameObject.SetActive(level > 0 && !is_skill && item.Is_Special == false);
		}

		if(itemsoulgrade)
		{
			// Hidden first so a reused slot does not keep a previous item's soul grade.
			itemsoulgrade.SetUIActive(false);
			
			if(tb_item != null && is_skill == true)
			{
				itemsoulgrade.SetItemSoulGrade(tb_item);
			}
		}
	}

	public void SetEnchant()
	{
		int enchant = 0;
		bool is_item = false;
		if(item != null)
		{
			enchant = item.enchant;
			is_item = item.Is_Item || item.Is_Monster_Item;
		}

		if(txt_enchant)
		{
			// One enchant string goes to the item label or the creature label, picked by is_item;
			// an enchant of 0 hides both.
			txt_enchant.text = (enchant >= 1) ? StringMng.GetEnchantString(enchant) : string.Empty;
			txt_enchant.gameObject.SetActive((enchant >= 1) && is_item);
		}

		if(txt_enchant_creature)
		{
			txt_enchant_creature.text = (enchant >= 1) ? StringMng.GetEnchantString(enchant) : string.Empty;
			txt_enchant_creature.gameObject.SetActive((enchant >= 1) && !is_item);
		}
	}

	public void SetStep()
	{
		int step = (item == null) ? 0 : item.step;
		if(txt_step_costume)
		{
			txt_step_costume.text = (step >= 1) ?  StringMng.GetEnchantString(step) : string.Empty; //단계 문자열 적용//안에서 처리
			txt_step_costume.gameObject.SetActive((step > 0) ? true : false);
		}
	}

	public void SetEquip()
	{
		SetEquip(item != null && item.Is_Equip);
	}
	
	public void SetEquipChallenge(bool is_challenge_mode)
	{
		if(is_challenge_mode == true)
		{
			bool is_challenge_equip = (item != null && item.Is_Challenge_Equip);
			SetEquip(is_challenge_equip);

			// In challenge mode the whole slot is hidden for items equipped for the challenge;
			// leaving the mode makes it visible again.
			gameObject.SetActive(!is_challenge_equip);
		}
		else
		{
			SetEquip(item != null && item.Is_Equip);
			gameObject.SetActive(true);
		}
	}
	
	public void SetEquip(bool Is_Equip)
	{
		if(img_equip)
			img_equip.gameObject.SetActive(Is_Equip && equip_visible);
		
		if(txt_team)
			txt_team.gameObject.SetActive(false);
	}
	
	public void SetUpgrade()
	{
		bool is_upgrading = (item != null && item.Is_Upgrading);
		bool is_upgrade_complete = (item != null && item.Is_Upgrade_Complete);
		
		if(img_upgrading)
			img_upgrading.gameObject.SetActive(is_upgrading);
		
		if(img_upgrade_complete)
			img_upgrade_complete.gameObject.SetActive(is_upgrade_complete);
		
		// Cancelling first leaves at most one pending refresh.
		CancelInvoke("SetUpgrade");
		if(item != null)
		{
			if(is_upgrading)
				Invoke("SetUpgrade", item.upgrade_time.remain + 1f);
		}
	}
	
	public void SetEnable()
	{
		// Anything that is not an item, costume or monster item, or has no table, is always
		// enabled, and the class mark is hidden.
		if(item == null || item.tb_item == null || (item.Is_Item == false && item.Is_Costume == false && item.Is_Monster_Item == false))
		{
			isEnabled = true;
			
			if(img_equipClass != null)
				img_equipClass.gameObject.SetActive(!enabled);
			
			return;
		}
		
		_TABLE_CREATURE tb_creature = TableManager.Inst.m_TABLE_CREATURE.Find(SingletonBase<GameDataMng>.Inst.cur_avatar_id);
		uint equip_class = tb_creature == null ? 0 : tb_creature.dwClass;

		// For monster items, when the character info UI is in a monster mode, the class comes from
		// monster 1 or monster 2 instead of the avatar.
		if(item.Is_Monster_Item)
		{
			UICharacterInfo ui_character_info = SingletonBase<UIMng>.Inst.GetUI<UICharacterInfo>(UIMng.UIID.CHARACTER_INFO);
			if(ui_character_info)
			{
				if(ui_character_info.mode == UICharacterInfo.MODE.MONSTER)
				{
					tb_creature = TableManager.Inst.m_TABLE_CREATURE.Find(SingletonBase<GameDataMng>.Inst.cur_monster_1_id);
				}
				else if(ui_character_info.mode == UICharacterInfo.MODE.MONSTER_2)
				{
					tb_creature = TableManager.Inst.m_TABLE_CREATURE.Find(SingletonBase<GameDataMng>.Inst.cur_monster_2_id);
				}

				equip_class = tb_creature == null ? 0 : tb_creature.dwClass;
			}
		}
		
		uint item_class = item.tb_item.dwReqClass;

		// Both classes must be nonzero and equal, e.g. avatar class 2 with item class 2 is
		// enabled, and item class 0 is disabled.
		isEnabled = equip_class != 0 && item_class != 0 && equip_class == item_class;

		// Item class 99 matches every class.
		if(item_class == 99)
			isEnabled = true;
		
		if(img_equipClass != null)
		{
			img_equipClass.gameObject.SetActive(!enabled);
			
			if(txt_equipClass != null && !enabled)
				txt_equipClass.Set("OnlyUseClass", true, true, SingletonBase<ItemMng>.Inst.class_names[item_class]);
		}
	}
	
	//=============================================================================
	
	public static string GetSpriteNameFromCreatureIndex(uint index)
	{
		// The uint overloads here cast to int and defer to the int versions.
		return GetSpriteNameFromCreatureIndex((int)index);
	}
	
	public static string GetSpriteNameFromCreatureIndex(int index)
	{
		_TABLE_CREATURE tb_creature = TableManager.Inst.m_TABLE_CREATURE.Find(index);
		if(tb_creature == null)
			return null;
		return GetSpriteNameFromIconIndex(tb_creature.dwIcon_index);
	}
	
	public static string GetSpriteNameFromItemIndex(uint index)
	{
		return GetSpriteNameFromItemIndex((int)index);
	}
	
	public static string GetSpriteNameFromItemIndex(int index)
	{
		_TABLE_ITEM tb_item = TableManager.Inst.m_TABLE_ITEM.Find(index);
		if(tb_item == null)
			return null;
		return GetSpriteNameFromIconIndex(tb_item.dwIcon_index);
	}
	
	public static string GetSpriteNameFromIconIndex(uint index)
	{
		return GetSpriteNameFromIconIndex((int)index);
	}
	
	public static string GetSpriteNameFromIconIndex(int index)
	{
		return GetSpriteName(TableManager.Inst.m_TABLE_ICON.Find(index));
	}
	
	public static string GetSpriteNameFromSkillIndex(uint index)
	{
		return GetSpriteNameFromSkillIndex((int)index);
	}
	
	public static string GetSpriteNameFromSkillIndex(int index)
	{
		_TABLE_SKILL tb_skill = TableManager.Inst.m_TABLE_SKILL.Find(index);
		if(tb_skill == null)
			return null;
		return GetSpriteNameFromIconIndex(tb_skill.dwIcon_index);
	}
	
	public static string GetSpriteName(_TABLE_ICON tb_icon)
	{
		if(tb_icon == null)
			return string.Empty;
		return tb_icon.name;
	}
	
	public static string GetAtlasName(_TABLE_ICON tb_icon)
	{
		if(tb_icon == null)
			return string.Empty;
		return tb_icon.szatlaspath;
	}
	
	public static _TABLE_ABILITY_UI GetAbilityUITable(Item item)
	{
		if(item == null)
			return null;
		
		// A null item returns null before the table is read.
		return GetAbilityUITable(item.tb_item);
	}
	
	public static _TABLE_ABILITY_UI GetAbilityUITable(_TABLE_ITEM tb_item)
	{
		// Key is class * 10000 plus a type offset: example class 3 gives BOW 30010, HELMET 30020,
		// NECKLACE 30030, and an unlisted type 30000.
		int iValue = (int)tb_item.dwReqClass*10000;
		switch((_TABLE_ITEM.EQUIP_ITEM_TYPE)tb_item.dwEquipItemType)
		{
		case _TABLE_ITEM.EQUIP_ITEM_TYPE.DAGGER:
		case _TABLE_ITEM.EQUIP_ITEM_TYPE.FAN:
		case _TABLE_ITEM.EQUIP_ITEM_TYPE.BELL:
		case _TABLE_ITEM.EQUIP_ITEM_TYPE.BLADE:
		case _TABLE_ITEM.EQUIP_ITEM_TYPE.BOOTS:
		case _TABLE_ITEM.EQUIP_ITEM_TYPE.GAUNTLET:
		case _TABLE_ITEM.EQUIP_ITEM_TYPE.MONSTER_ATTACK:
			iValue += 10;
			break;
		case _TABLE_ITEM.EQUIP_ITEM_TYPE.HELMET:
		case _TABLE_ITEM.EQUIP_ITEM_TYPE.SHIRTS:
		case _TABLE_ITEM.EQUIP_ITEM_TYPE.PANTS:
		case _TABLE_ITEM.EQUIP_ITEM_TYPE.MONSTER_DEFENCE:
			iValue += 20;
			break;
		case _TABLE_ITEM.EQUIP_ITEM_TYPE.BOW:
			iValue += 10;
			break;
		case _TABLE_ITEM.EQUIP_ITEM_TYPE.SHOULDER:
		case _TABLE_ITEM.EQUIP_ITEM_TYPE.MONSTER_HP:
			iValue += 30;
			break;
		case _TABLE_ITEM.EQUIP_ITEM_TYPE.NECKLACE:
		case _TABLE_ITEM.EQUIP_ITEM_TYPE.CLOAK:
			iValue += 30;
			break;
		}
		return TableManager.Inst.m_TABLE_ABILITY_UI.Find(iValue);
	}
	
	public static _TABLE_ABILITY_UI GetAbilityUITable(_TABLE_CREATURE tb_creature)
	{
		// Class is raised to at least 1, so class 0 looks up 10000.
		int iValue = (int)Mathf.Max(1,tb_creature.dwClass)*10000;
		return TableManager.Inst.m_TABLE_ABILITY_UI.Find(iValue);
	}
	
	/// <summary>
	/// Shows an up, level or down arrow for unequipped items compared with what the current team's
	/// avatar wears in the same equip slot.
	/// </summary>
	public void CheckDiffStat()
	{
		// 비교 대상 처리

		if(img_diffStat)
			img_diffStat.gameObject.SetActive(false);

		if(item == null ||item.tb_item == null)
			return;

		// Equipped items and non-items get no arrow; with no current team, no arrow is shown
		// either.
		if(item.Is_Equip || item.Is_Item == false)
			return;

		uint dwPlayerID = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;
		if(SingletonBase<GameDataMng>.Inst.cur_team != null)
		{
			int nAvatar = SingletonBase<GameDataMng>.Inst.cur_team.nAvatar;
			if(!SingletonBase<ItemMng>.Inst.avatar_items.ContainsKey(dwPlayerID) || !SingletonBase<ItemMng>.Inst.avatar_items[dwPlayerID].ContainsKey(nAvatar))
				return;

			int nSlot = (int)item.tb_item.dwEquipSlot;
			int nInd = -1;
			// Maps the equip type to a column of the ability value array: 1 for attack gear, 2 for
			// armor, 0 for shoulder and accessories.
			switch((_TABLE_ITEM.EQUIP_ITEM_TYPE)item.tb_item.dwEquipItemType)
			{
			case _TABLE_ITEM.EQUIP_ITEM_TYPE.DAGGER:
			case _TABLE_ITEM.EQUIP_ITEM_TYPE.FAN:
			case _TABLE_ITEM.EQUIP_ITEM_TYPE.BELL:
			case _TABLE_ITEM.EQUIP_ITEM_TYPE.BLADE:
			case _TABLE_ITEM.EQUIP_ITEM_TYPE.BOOTS:
			case _TABLE_ITEM.EQUIP_ITEM_TYPE.GAUNTLET:
				nInd = 1;
				break;
			case _TABLE_ITEM.EQUIP_ITEM_TYPE.HELMET:
			case _TABLE_ITEM.EQUIP_ITEM_TYPE.SHIRTS:
			case _TABLE_ITEM.EQUIP_ITEM_TYPE.PANTS:
				nInd = 2;
				break;
			case _TABLE_ITEM.EQUIP_ITEM_TYPE.BOW:
				nInd = 1;
				break;
			case _TABLE_ITEM.EQUIP_ITEM_TYPE.SHOULDER:
			case _TABLE_ITEM.EQUIP_ITEM_TYPE.NECKLACE:
			case _TABLE_ITEM.EQUIP_ITEM_TYPE.CLOAK:
				nInd = 0;
				break;
			}
			if(nInd >= 0 && nInd < 3)
			{
				if(!SingletonBase<ItemMng>.Inst.avatar_slot_items[dwPlayerID][nAvatar].ContainsKey(nSlot))
				{
					// With the slot empty, the item is an upgrade only if its value in that column
					// is nonzero.
					if(item.total_ability_info != null && item.total_ability_info.value[nInd] != 0)
					{
						SetDiffStat_Grade(1);
					}
				}
				else
				{
					Item original;
					original = SingletonBase<ItemMng>.Inst.GetItem(dwPlayerID, SingletonBase<ItemMng>.Inst.avatar_slot_items[dwPlayerID][nAvatar][nSlot]);
					if(original != null)
					{
						if(item.tb_item != null && original.tb_item != null)
						{
							// The uint difference wraps, but casting back to int gives the signed
							// gap, e.g. 3 - 5 yields -2.
							int nSoulInd = (int)(item.tb_item.dwReqSoul - original.tb_item.dwReqSoul);
							// Higher required soul wins outright; equal soul falls back to grade,
							// e.g. grade 4 against 2 shows up and 2 against 4 shows down.
							if(nSoulInd > 0)
							{
								SetDiffStat_Grade(1);
							}
							else if(nSoulInd  == 0)
							{
								int nGradeInd = (int)(item.tb_item.dwGrade - original.tb_item.dwGrade);
								if(nGradeInd > 0)
								{
									SetDiffStat_Grade(1);
								}
								else if(nGradeInd  == 0)
								{
									SetDiffStat_Grade(0);
								}
								else
								{
									SetDiffStat_Grade(-1);
								}
							}
							else
							{
								SetDiffStat_Grade(-1);
							}
						}
					}
					else
					{
						// A slot entry whose item cannot be found counts as an upgrade.
						SetDiffStat_Grade(1);
					}
				}
			}
		}
	}

	/// <summary>
	/// A positive value shows the up arrow, zero shows neither arrow with the level text, and a
	/// negative value shows the down arrow.
	/// </summary>
	void SetDiffStat_Grade(int nNum)
	{
		if(nNum > 0)
		{
			img_diffStat.gameObject.SetActive(true);
			if(img_diffStat_Up != null)
				img_diffStat_Up.gameObject.SetActive(true);
			if(img_diffStat_Down != null)
				img_diffStat_Down.gameObject.SetActive(false);
			if(txt_diffStat_Value)
			{
				txt_diffStat_Value.text = StringMng.Format("");
			}
		}
		else if(nNum == 0)
		{
			img_diffStat.gameObject.SetActive(true);
			if(img_diffStat_Up != null)
				img_diffStat_Up.gameObject.SetActive(false);
			if(img_diffStat_Down != null)
				img_diffStat_Down.gameObject.SetActive(false);
			if(txt_diffStat_Value)
			{
				txt_diffStat_Value.text = StringMng.Format("-  ");
			}
		}
		else
		{
			img_diffStat.gameObject.SetActive(true);
			if(img_diffStat_Up != null)
				img_diffStat_Up.gameObject.SetActive(false);
			if(img_diffStat_Down != null)
				img_diffStat_Down.gameObject.SetActive(true);
			if(txt_diffStat_Value)
			{
				txt_diffStat_Value.text = StringMng.Format("");
			}
		}
	}

	/// <summary>
	/// Strips selection, class restriction and comparison marks for a plain display.
	/// </summary>
	public void SetNormalIcon()
	{
		SetToggleActive(false);

		if(img_equipClass)
			img_equipClass.gameObject.SetActive(false);

		if(img_diffStat)
			img_diffStat.gameObject.SetActive(false);
	}
	
	public void ResetCount()
	{
		if(txt_materialcount != null && item.material_data != null && txt_materialcount)
		{
			txt_materialcount.text = StringMng.GetXCountString( item.material_data.nCount );
		}
	}
	
	/// <summary>
	/// Count and name labels are shown only for materials; the count is formatted by
	/// GetXCountString.
	/// </summary>
	void SetMateialInfo()
	{
		bool is_material = false;
		if(item != null)
		{
			is_material = item.Is_Material;
		}
		if(txt_materialcount)
		{
			txt_materialcount.gameObject.SetActive(is_material);
			if(item != null && item.material_data != null && txt_materialcount)
			{
				txt_materialcount.text = StringMng.GetXCountString( item.material_data.nCount );
			}
		}
		if(txt_materialname)
		{
			txt_materialname.gameObject.SetActive(is_material);
			if(item != null && item.tb_item != null)
			{
				if(is_material)
				{
					txt_materialname.Set(item.tb_item == null ? string.Empty : item.tb_item.szItemName, item.tb_item != null);
				}
			}
		}
	}

	public void SetMaterialName(string name)
	{
		if(txt_materialname)
		{
			txt_materialname.Set(name);
			txt_materialname.gameObject.SetActive(!string.IsNullOrEmpty(name));
		}
	}

	public void ResetImage_lock()
	{
		// With no item, the lock image keeps its current state.
		if( image_lock && item != null )
			image_lock.gameObject.SetActive( item.Is_Lock );
	}

	void SetDuration()
	{
		if(ui_duration && item != null)
		{
			if(item != null)
				ui_duration.Set(item.duration, (int)item.duration_max);
			else
				ui_duration.Set(0, 0);
		}
	}

	public void DelDuration()
	{
		// Zero over zero clears the shown duration.
		if(ui_duration)
			ui_duration.Set(0, 0);
	}

	public void RefreshCommunion()
	{
		// Uses the creature table cached by the last Init, so it reflects communion changes
		// without a full Init.
		SetCommunion(m_tbcreature);
	}

	[ContextMenu("FindLocalization")]
	public void FindLocalization()
	{
		if( txt_name == null )
			txt_name = GetComponent<UILabelLocalization>();
		if( txt_equipClass == null )
			txt_equipClass = GetComponent<UILabelLocalization>();
		if( txt_materialname == null )
			txt_materialname = GetComponent<UILabelLocalization>();
	}
}
