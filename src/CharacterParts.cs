/*
 * Builds and maintains a character's visible equipment pieces, one CharacterPart per PART_TYPE
 * slot. Init picks one of three modes: a single basic part, a full set built from the parts-basic
 * table plus equipped items and costumes, or the CharacterPart components already under the
 * character. Every slot is built through the Change overloads, which create the prefab, attach it
 * to bones or slots, skin it and apply shaders and enchant effects, and torn down through Remove.
 * Two per-slot request lists gate each slot: one blocks loading, the other hides a loaded part,
 * and a slot is usable only while its list is empty. Item-manager events keep the set in step with
 * later equipment changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameDataStruct;

using JalbeRix;
using JalbeRix.Struct;

public class CharacterParts
{
	/// <summary>
	/// Values double as array indexes: NONE is -1, ONE_PART is 0 and MAX (16) sizes the per-slot
	/// arrays. The code relies on each left weapon coming right after its right weapon, so WEAPON_R
	/// + 1 is WEAPON_L (10 to 11) and COSTUME_WEAPON_R + 1 is COSTUME_WEAPON_L (12 to 13).
	/// </summary>
	public enum PART_TYPE : int
	{
		NONE = -1,
		ONE_PART,
		HELMET,
		HAIR,
		FACE,
		UP,
		DOWN,
		ARM,
		SHOES,
		SHOULDER,
		CLOAK,
		WEAPON_R,
		WEAPON_L,
		COSTUME_WEAPON_R,
		COSTUME_WEAPON_L,
		COSTUME_CLOTH,
		COSTUME_CLOAK,
		MAX
	};

	/// <summary>
	/// Owner of every part, set by Init. Many methods use it without a null check, so Init with a
	/// non-null character must run first.
	/// </summary>
	Character character = null;

	/// <summary>
	/// Default per-slot prefab paths, looked up in Init from dwPartsBasic_index. szPart is indexed
	/// by PART_TYPE and supplies the fallback whenever a slot is changed with an empty path.
	/// </summary>
	_TABLE_CREATURE_PARTS_BASIC tb_creature_parts_basic;

	// 부품 정보
	Dictionary<PART_TYPE, CharacterPart> dic_parts = new Dictionary<PART_TYPE, CharacterPart>();

	// 부품에서 가린 부품 관련.
	Dictionary<PART_TYPE, List<PART_TYPE>> dic_parts_active = new Dictionary<PART_TYPE, List<PART_TYPE>>();
	/// <summary>
	/// Per-slot list of requesters that block the slot from being loaded at all, with
	/// PART_TYPE.NONE as the requester for external switches such as costume display. Unlike
	/// dic_parts_active, a block here removes the part, and lifting the block rebuilds it.
	/// </summary>
	Dictionary<PART_TYPE, List<PART_TYPE>> dic_parts_remove = new Dictionary<PART_TYPE, List<PART_TYPE>>();

	/// <summary>
	/// Global visibility switch set by SetActive; ApplyActive combines it with the per-slot hide
	/// lists.
	/// </summary>
	bool all_active = true;

	/// <summary>
	/// Per-slot arrays of length MAX, indexed by PART_TYPE, filled by CostumePartsRequest and read
	/// by PartsRequest and PartsRecieve during the asynchronous load chain.
	/// </summary>
	_TABLE_ITEM_EFFECT[] tb_item_effects;
	string[] parts_path;
	int[] parts_enchant;
	/// <summary>
	/// Set once the asynchronous load chain starts, so repeated SetOnePart calls don't queue it
	/// again.
	/// </summary>
	bool all_parts_request = false;
	/// <summary>
	/// True once every slot has been built, either synchronously in InitAllParts or when the async
	/// chain reaches RequestComplete; SetOnePart only toggles visibility after this.
	/// </summary>
	bool all_parts_loaded = false;
	/// <summary>
	/// Last requested one-part mode, remembered so RequestComplete and InitAllParts can reapply it
	/// after loading.
	/// </summary>
	bool one_part_active = false;
	/// <summary>
	/// Row index into the parts-basic table; it must be set before Init. With 0, Init keeps any
	/// table found by an earlier Init, or gathers the existing CharacterPart children if there is
	/// none.
	/// </summary>
	public UInt32 dwPartsBasic_index = 0;

	public CharacterParts() { }

	/// <summary>
	/// Returns null rather than throwing for a slot with no part.
	/// </summary>
	public CharacterPart this[PART_TYPE part_type]
	{
		get
		{
			if(dic_parts.ContainsKey(part_type))
				return dic_parts[part_type];
			return null;
		}
	}

	/// <summary>
	/// Subscribes to the item manager's per-avatar equip, costume and post-change events, keyed by
	/// [original player id, serial], only for avatars whose id and serial are both positive. The
	/// destroy hook is subscribed for any non-null character, so On_Destroy can undo the whole
	/// registration.
	/// </summary>
	void AddDelegate(Character character)
	{
		if(character)
		{
			UInt32 dwPlayer_id = (UInt32)character.info.orig_player_id;
			int nSerial = (int)character.info.serial;
			if(character.info.is_avatar && dwPlayer_id > 0 && nSerial > 0)
			{
				SingletonBase<ItemMng>.Inst.On_EquipItemAvatar[dwPlayer_id, nSerial] += On_EquipItemAvatar;
				SingletonBase<ItemMng>.Inst.On_UnEquipItemAvatar[dwPlayer_id, nSerial] += On_UnEquipItemAvatar;
				SingletonBase<ItemMng>.Inst.On_EquipCostumeAvatar[dwPlayer_id, nSerial] += On_EquipCostumeAvatar;
				SingletonBase<ItemMng>.Inst.On_UnEquipCostumeAvatar[dwPlayer_id, nSerial] += On_UnEquipCostumeAvatar;
				SingletonBase<ItemMng>.Inst.On_ShowCostumeAvatar[dwPlayer_id, nSerial] += On_ShowCostumeAvatar;
				SingletonBase<ItemMng>.Inst.On_ChangePostItem[dwPlayer_id, nSerial] += On_ChangePostItem;
				SingletonBase<ItemMng>.Inst.On_ChangePostCostume[dwPlayer_id, nSerial] += On_ChangePostCostume;
			}
			
			character.On_Destroy += On_Destroy;
		}
	}

	/// <summary>
	/// Mirror of AddDelegate with the same avatar, id and serial test, so it removes the handlers
	/// that were added. The manager is checked through Get before unsubscribing, and the destroy
	/// hook is removed even when the manager is gone.
	/// </summary>
	void DelDelegate(Character character)
	{
		if(character)
		{
			if(SingletonBase<ItemMng>.Get)
			{
				UInt32 dwPlayer_id = (UInt32)character.info.orig_player_id;
				int nSerial = (int)character.info.serial;
				if(character.info.is_avatar && dwPlayer_id > 0 && nSerial > 0)
				{
					SingletonBase<ItemMng>.Get.On_EquipItemAvatar[dwPlayer_id, nSerial] -= On_EquipItemAvatar;
					SingletonBase<ItemMng>.Get.On_UnEquipItemAvatar[dwPlayer_id, nSerial] -= On_UnEquipItemAvatar;
					SingletonBase<ItemMng>.Get.On_EquipCostumeAvatar[dwPlayer_id, nSerial] -= On_EquipCostumeAvatar;
					SingletonBase<ItemMng>.Get.On_UnEquipCostumeAvatar[dwPlayer_id, nSerial] -= On_UnEquipCostumeAvatar;
					SingletonBase<ItemMng>.Get.On_ShowCostumeAvatar[dwPlayer_id, nSerial] -= On_ShowCostumeAvatar;
					SingletonBase<ItemMng>.Get.On_ChangePostItem[dwPlayer_id, nSerial] -= On_ChangePostItem;
					SingletonBase<ItemMng>.Get.On_ChangePostCostume[dwPlayer_id, nSerial] -= On_ChangePostCostume;
				}
			}

			character.On_Destroy -= On_Destroy;
		}
	}

	public void Init(Character _character)
	{
		// Unsubscribes from the previous character before subscribing to the new one, so a
		// repeated Init doesn't leave stale or doubled handlers; both calls ignore a null
		// character.
		DelDelegate(character);
		AddDelegate(_character);


		if(_character == null)
			return;

		character = _character;

		// Costume-show flags are applied before any part is built, so costume slots that are
		// switched off are already blocked when Change checks IsLoadPossible.
		InitCostumeShow();


		if(dwPartsBasic_index > 0)
			tb_creature_parts_basic = TableManager.Inst.m_TABLE_CREATURE_PARTS_BASIC.Find(dwPartsBasic_index);

		if(tb_creature_parts_basic != null)
		{
			// 한 슬롯만 생성이 가능 할경우.
			if((bool)character.info.is_one_part_enable)
			{
				InitOnePart();
			}
			// 모든 슬롯 생성이 가능 할경우.
			else
			{
				InitAllParts();
			}
		}
		else
		{
			// 몬스터, 꾸밈 NPC, 플레이어, 용병일 경우..
			CharacterPart[] character_parts = character.gameObject.GetComponentsInChildren<CharacterPart>(true);
			// Without a table, the character's own CharacterPart children, inactive ones included,
			// are registered by their order: the first goes to ONE_PART (0), the second to HELMET
			// (1), and so on.
			for(int i = 0, size = character_parts.Length; i < size; i++)
			{
				dic_parts[(PART_TYPE)i] = character_parts[i];
				character_parts[i].MakeCurrentShadersToDefault();
			}
		}
	}
	
	/**
	 * 한 슬롯 부품만 생성 가능.
	 * 기본 슬롯(캐릭터만의 슬롯으로 고유함)의 부품만 생성.
	 * TITLE, 광산, 파티리스트, 월드맵.
	 */
	void InitOnePart()
	{
		// Builds only ONE_PART from szPart[0], with no item effect and enchant 0.
		if(tb_creature_parts_basic != null)
		{
			Change(PART_TYPE.ONE_PART,
				tb_creature_parts_basic.szPart[0],
				null,
				0
				);
		}			
	}
	
	/**
	 * 한슬롯 부품 생성 가능이 아닐 경우 처리.
	 * 모든 부품 생성.
	 * 월드맵
	 */
	void InitAllParts()
	{
		// These locals shadow the fields of the same names, so this synchronous build leaves the
		// fields used by the async chain untouched.
		int[] parts_enchant = null;
		string[] path = null;
		_TABLE_ITEM_EFFECT[] tb_item_effects = null;

		GetPartsPath(
			(UInt32)character.info.orig_player_id,
			(int)character.info.avatar_serial,
			tb_creature_parts_basic,
			ref path,
			ref tb_item_effects,
			ref parts_enchant);

		// GetPartsPath leaves path null when the player data, avatar entry or creature row isn't
		// found.
		if(path != null)
		{
			// Walks from the last slot down to 1 and skips ONE_PART, so the costume slots (12 to
			// 15) are built before the base slots. A costume's remove_parts is therefore
			// registered before Change checks the base slots it blocks.
			for(int i = path.Length - 1; i > 0; --i)
				Change((PART_TYPE)i, path[i], tb_item_effects[i], parts_enchant[i]);
		}
		else
		{
			// With no paths, each slot from 1 to MAX-1 gets an empty path, which Change replaces
			// with that slot's table default.
			for(int i = 1; i < (int)PART_TYPE.MAX; ++i)
				Change((PART_TYPE)i, string.Empty, null, 0);
		}

		// Marks loading as done and reapplies the stored one-part mode, so whichever of ONE_PART
		// or the full set was requested is the one shown.
		all_parts_loaded = true;
		SetOnePart(one_part_active);
	}

	/// <summary>
	/// Convenience overload that reads the table row and enchant from an item; a null item means an
	/// empty slot.
	/// </summary>
	public void InitPart(PART_TYPE part_type, Item item, bool left_weapon_change = true)
	{
		_TABLE_ITEM tb_item = item == null ? null : item.tb_item;
		int enchant = item == null ? 0 : item.enchant;
		InitPart(part_type, tb_item, enchant, true);
	}

	/// <summary>
	/// Resolves the prefab path for this character's class and sex, plus the item effect, then
	/// rebuilds the slot. A null row yields an empty path, so Change falls back to the parts-basic
	/// default.
	/// </summary>
	public void InitPart(PART_TYPE part_type, _TABLE_ITEM tb_item, int enchant, bool left_weapon_change = true)
	{		
		int nClass = (int)character.info.tb_creature.dwClass;
		int nSex = (int)character.info.tb_creature.dwSexType;

		string part_path = GetPartPath(tb_item, nClass, nSex, part_type);
		_TABLE_ITEM_EFFECT item_effect = GetItemEffect(tb_item);

		Change(part_type, part_path, item_effect, enchant);
		
		// 기본 무기 변화 처리.
		// 로그, 랭커등 플레이어 처리.
		if(character.info.tb_creature.IsAssassin())
		{
			if(left_weapon_change)
			{
				if(part_type == PART_TYPE.WEAPON_R || part_type == PART_TYPE.COSTUME_WEAPON_R)
				{
					part_path = GetPartPath(tb_item, nClass, nSex, part_type + 1);
					Change(part_type + 1, part_path, item_effect, enchant);
				}
			}
		}

		// Any weapon slot change makes the character reset its weapon state.
		switch(part_type)
		{
		case PART_TYPE.WEAPON_R:
		case PART_TYPE.COSTUME_WEAPON_R:
		case PART_TYPE.WEAPON_L:
		case PART_TYPE.COSTUME_WEAPON_L:
			character.WeaponReset();
			break;
		}
	}

	/**
	 * 한슬롯에 부품 생성 가능 처리.
	 */
	public void SetOnePart(bool _one_part_active)
	{
		// Acts only on initialized avatars; otherwise even the requested mode isn't stored.
		if(character == null || !character.Initialized || !character.info.is_avatar)
			return;

		one_part_active = _one_part_active;
		// One-part mode: SetHideParts(NONE, ONE_PART, true) drops the external hide on ONE_PART,
		// and only if that actually makes ONE_PART visible are the slots in its hide_parts hidden
		// by it. If ONE_PART was never built, it is built now.
		if(one_part_active && (bool)character.info.is_one_part_enable)
		{
			if(dic_parts.ContainsKey(PART_TYPE.ONE_PART))
			{
				if(SetHideParts(PART_TYPE.NONE, PART_TYPE.ONE_PART, true))
					SetHideParts(PART_TYPE.ONE_PART, false);
			}
			else
			{
				InitOnePart();
			}
		}
		else if(all_parts_loaded)
		{
			// Full mode with all parts present: ONE_PART is hidden by the external request and, if
			// its visibility changed, the slots it was hiding are released so the full set shows.
			if(SetHideParts(PART_TYPE.NONE, PART_TYPE.ONE_PART, false))
				SetHideParts(PART_TYPE.ONE_PART, true);
		}
		else if(all_parts_request == false)
		{
			// Full mode requested before any full set exists: the async chain is started once, and
			// its completion calls back into SetOnePart.
			all_parts_request = true;
			CostumePartsRequest();
		}
	}

	public void InitCostumeShow()
	{
		// Only player avatars with avatar data apply the flags. nCostumeShow[0] controls both
		// costume weapons, [1] the costume cloth and [2] the costume cloak. A value above 0 lifts
		// the external block and 0 adds it, so nCostumeShow[1] = 0 keeps COSTUME_CLOTH from
		// loading.
		if(character.info.is_player && character.info.is_avatar && character.info.avatar_data != null)
		{
			_AVATAR_DATA avatar_data = character.info.avatar_data;
			SetRemovePart(PART_TYPE.NONE, PART_TYPE.COSTUME_WEAPON_R, avatar_data.nCostumeShow[0] > 0);
			SetRemovePart(PART_TYPE.NONE, PART_TYPE.COSTUME_WEAPON_L, avatar_data.nCostumeShow[0] > 0);
			SetRemovePart(PART_TYPE.NONE, PART_TYPE.COSTUME_CLOTH, avatar_data.nCostumeShow[1] > 0);
			SetRemovePart(PART_TYPE.NONE, PART_TYPE.COSTUME_CLOAK, avatar_data.nCostumeShow[2] > 0);
		}
	}

	/// <summary>
	/// Queues one asynchronous load for each slot in [start, end] that has a path and isn't
	/// blocked; the handler receives the loaded objects keyed by "{path}.prefab". If both arrays
	/// are null, the whole chain ends at once.
	/// </summary>
	void PartsRequest(PART_TYPE start_part_type, PART_TYPE end_part_type, AsyncLoadHelper.LoadCompleteHandler On_LoadCompleteHandler, bool is_add)
	{
		if(parts_path == null && tb_item_effects == null)
		{
			RequestComplete();
			return;
		}

		AsyncLoadHelper.INFO load_info = new AsyncLoadHelper.INFO();
		load_info.receiver = character;
		
		if(parts_path != null)
		{
			for(PART_TYPE part_type = start_part_type; part_type <= end_part_type; ++part_type)
			{
				int part_index = ((int)part_type);
				if(StringMng.IsEmpty(parts_path[part_index]) || IsLoadPossible(part_type) == false)
					continue;
				string path = StringMng.Format("{0}.prefab", parts_path[part_index]);
				load_info.load_infos.Add(new AsyncLoadHelper.LOAD_INFO(true, path));
			}
		}

		// With nothing to load, the handler is called synchronously with nulls, so the chain still
		// moves on to its next step.
		if(load_info.load_infos.Count > 0)
		{
			load_info.On_LoadComplete = On_LoadCompleteHandler;
			if(is_add) SingletonBase<AsyncLoadHelper>.Inst.Add(load_info);
			else       SingletonBase<AsyncLoadHelper>.Inst.Insert(load_info);
		}
		else
		{
			load_info = null;
			if(On_LoadCompleteHandler != null) On_LoadCompleteHandler(null, null);
		}
	}

	/// <summary>
	/// Matches loaded objects to slots by the same "{path}.prefab" key that PartsRequest used.
	/// Slots blocked since the request have their loaded object destroyed, and slots whose object
	/// didn't arrive are built through the synchronous Change, which creates the prefab itself.
	/// </summary>
	void PartsRecieve(PART_TYPE start_part_type, PART_TYPE end_part_type, Dictionary<string, UnityEngine.Object> loaded_objects)
	{
		if(parts_path != null)
		{
			for(PART_TYPE part_type = start_part_type; part_type <= end_part_type; ++part_type)
			{
				int part_index = ((int)part_type);
				string path = StringMng.Format("{0}.prefab", parts_path[part_index]);
				
				if(StringMng.IsEmpty(parts_path[part_index]))
					continue;

				if(IsLoadPossible(part_type) == false)
				{
					if(loaded_objects != null && loaded_objects.ContainsKey(path))
						GameObject.Destroy(loaded_objects[path]);
					continue;
				}

				GameObject obj = null;
				if(StringMng.IsEmpty(path) == false && loaded_objects != null && loaded_objects.ContainsKey(path))
					obj = loaded_objects[path] as GameObject;
				
				if(obj != null)
					Change(part_type, parts_path[part_index], obj, tb_item_effects[part_index], parts_enchant[part_index]);
				else
					Change(part_type, parts_path[part_index], tb_item_effects[part_index], parts_enchant[part_index]);
			}

			// Emptied after every slot in the range has either taken or destroyed its object.
			if(loaded_objects != null)
				loaded_objects.Clear();
		}
	}

	/// <summary>
	/// First step of the async chain: the path, effect and enchant fields are rebuilt from current
	/// equipment, then the costume slots COSTUME_WEAPON_R..COSTUME_CLOAK are loaded. The order is
	/// costume request, CostumePartsRecieve, NormalPartsRequest, NormalPartsRecieve, then
	/// RequestComplete.
	/// </summary>
	void CostumePartsRequest()
	{
		GetPartsPath(
			(UInt32)character.info.orig_player_id,
			(int)character.info.avatar_serial,
			tb_creature_parts_basic,
			ref parts_path,
			ref tb_item_effects,
			ref parts_enchant);

		PartsRequest(PART_TYPE.COSTUME_WEAPON_R, PART_TYPE.COSTUME_CLOAK, CostumePartsRecieve, true);
	}

	void CostumePartsRecieve(object user_data, Dictionary<string, UnityEngine.Object> loaded_objects)
	{
		// Costume parts are built before the normal slots are requested, so their remove_parts
		// already block base slots when PartsRequest checks IsLoadPossible.
		PartsRecieve(PART_TYPE.COSTUME_WEAPON_R, PART_TYPE.COSTUME_CLOAK, loaded_objects);
		NormalPartsRequest();
	}

	void NormalPartsRequest()
	{
		// Second step: loads HELMET..WEAPON_L, handing the request to the loader with Insert
		// rather than Add.
		PartsRequest(PART_TYPE.HELMET, PART_TYPE.WEAPON_L, NormalPartsRecieve, false);

	}
	
	void NormalPartsRecieve(object user_data, Dictionary<string, UnityEngine.Object> loaded_objects)
	{
		PartsRecieve(PART_TYPE.HELMET, PART_TYPE.WEAPON_L, loaded_objects);
		RequestComplete();
	}

	/**
	 * 부품 생성 요청 완료.
	 */
	void RequestComplete()
	{
		all_parts_loaded = true;
		SetOnePart(one_part_active);
	}

	/// <summary>
	/// Runs on the character's destroy event: drops every event subscription and asks the loader to
	/// delete the requests made for this character.
	/// </summary>
	public void On_Destroy(Character character)
	{
		DelDelegate(character);

		if(SingletonBase<AsyncLoadHelper>.Inst)
			SingletonBase<AsyncLoadHelper>.Inst.Del(character);
	}

	/// <summary>
	/// Moves an existing part under a new transform and makes the character's slots rescan bones
	/// there; weapon slots also reinitialise the slot locus. Does nothing for an empty slot.
	/// </summary>
	public void ParentChange(PART_TYPE part_type, Transform parent)
	{
		CharacterPart character_part = null;
		dic_parts.TryGetValue(part_type, out character_part);
		if(character_part == null)
			return;

		character_part.ParentChange(parent);
		character.slots.BoneSearch(parent, false);
		switch(part_type)
		{
		case PART_TYPE.COSTUME_WEAPON_L:
		case PART_TYPE.COSTUME_WEAPON_R:
		case PART_TYPE.WEAPON_L:
		case PART_TYPE.WEAPON_R:
			character.slots.InitSlotLocus();
			break;
		}
	}

	public void Change(PART_TYPE part_type, string part_path, _TABLE_ITEM_EFFECT tb_item_effect, int enchant)
	{
		// Synchronous rebuild of one slot; a slot blocked by any load request is left alone.
		if(IsLoadPossible(part_type) == false)
			return;

		// An empty path is replaced by the parts-basic default for slots 1..MAX-1 within szPart's
		// length, so HELMET (1) uses szPart[1]; ONE_PART and NONE get no default.
		if(string.IsNullOrEmpty(part_path) && tb_creature_parts_basic != null)
		{
			if((0 < (int)part_type) && ((int)part_type < (int)PART_TYPE.MAX) && Util.IsOutOfIndex(tb_creature_parts_basic.szPart.Length, (int)part_type) == false)
				part_path = tb_creature_parts_basic.szPart[(int)part_type];
			else
				part_path = string.Empty;
		}

		if(dic_parts.ContainsKey(part_type) && dic_parts[part_type].path == part_path)
			return;

		// The old part is removed before anything new is created, and an empty resulting path
		// leaves the slot empty.
		Remove(part_type);
		
		if(string.IsNullOrEmpty(part_path))
			return;
		
		string add_path = string.Empty;
		GameObject go_character_part = null;

		bool is_cloak = part_type == PART_TYPE.CLOAK || part_type == PART_TYPE.COSTUME_CLOAK;
		// Cloaks in the lobby or in character creation try the "_Lobby" prefab variant first; if
		// that creates nothing, the normal prefab is used.
		if(is_cloak)
		{
			if(SingletonBase<GameDataMng>.Inst.lobby_in
					|| SingletonBase<GameDataMng>.Inst.character_create_in)
			{
				add_path = StringMng.Format("{0}_Lobby.prefab", part_path);
				go_character_part = SingletonBase<CharacterMng>.Inst.CreateGameObject(add_path, (uint)character.info.player_id);
			}
		}
		if(go_character_part == null)
		{
			add_path = StringMng.Format("{0}.prefab", part_path);
			go_character_part = SingletonBase<CharacterMng>.Inst.CreateGameObject(add_path, (uint)character.info.player_id);
		}
		
		Change(part_type, add_path, go_character_part, tb_item_effect, enchant);
	}

	/// <summary>
	/// Attaches a created prefab. A CharacterPart on the root means the whole object is the part.
	/// Otherwise the part sits deeper, and a separate bone object is attached to a character slot
	/// and recorded in add_bone so Remove can destroy it.
	/// </summary>
	void Change(PART_TYPE part_type, string part_path, GameObject go_character_part, _TABLE_ITEM_EFFECT tb_item_effect, int enchant)
	{
		if(go_character_part == null)
			return;
		
		CharacterPart character_part = go_character_part.GetComponent<CharacterPart>();
		bool is_cloak = part_type == PART_TYPE.CLOAK || part_type == PART_TYPE.COSTUME_CLOAK;
		if(character_part == null)
		{
			character_part = go_character_part.GetComponentInChildren<CharacterPart>();
			if(character_part != null)
				SetRemoveParts(part_type, character_part.remove_parts, false);

			Transform go_bone = null;
			Transform slot = null;
			if(is_cloak)
			{
				go_bone = go_character_part.transform;
			}
			else
			{
				// For non-cloak prefabs, the last direct child whose name ends in "_COM" becomes
				// the bone; cloaks use the prefab root itself.
				for(int i = 0; i < go_character_part.transform.childCount; ++i)
				{
					Transform child_tr = go_character_part.transform.GetChild(i);
					if(child_tr && child_tr.name.EndsWith("_COM"))
						go_bone = child_tr;
				}
			}

			// The bone is attached only when the character's slots don't already know a bone by
			// that name; part types not listed in the switch get no slot and stay unattached.
			if(go_bone != null && character != null && !character.slots.Is_bone(go_bone.name))
			{
				switch(part_type)
				{
				case PART_TYPE.HELMET:
				case PART_TYPE.HAIR:
					slot = character.slots[Slots.Type.Head];
					break;
				case PART_TYPE.CLOAK:
				case PART_TYPE.COSTUME_CLOAK:
					slot = character.slots[Slots.Type.Spine2];
					break;
				case PART_TYPE.WEAPON_R:
				case PART_TYPE.COSTUME_WEAPON_R:
					slot = character.slots[Slots.Type.WTR];
					break;
				case PART_TYPE.WEAPON_L:
				case PART_TYPE.COSTUME_WEAPON_L:
					slot = character.slots[Slots.Type.WTL];
					break;
				}

				if(slot)
				{
					// Assigning Transform.parent keeps the world scale, which would change
					// localScale under a scaled slot; restoring the saved value keeps the prefab's
					// own scale.
					Vector3 default_scale = go_bone.localScale;
					go_bone.parent = slot;
					go_bone.localScale = default_scale; // 스케일이 변경됨을 방지.
					go_bone.localPosition = Vector3.zero;
					go_bone.localRotation = Quaternion.identity;

					if(is_cloak == true)
					{
						for(int i = 0, count = go_bone.childCount; i < count; ++i)
						{
							Transform child = go_bone.GetChild(i);
							if(child == null)
								continue;

							child.localPosition = Vector3.zero;
							child.localRotation = Quaternion.identity;
						}
					}

					// Bone and slot caches are rebuilt so the newly attached bone is found.
					character.slots.InitBone();
					// 애니메이터는 컨테이너에서 설정되었을 수 있으므로 초기화 하지 않는다.
					// 프로젝터를 위해 애니메이터 처리 해줌.
					character.slots.InitSlot();

					character_part.add_bone = go_bone;
				}
			}

			if(character_part != null)
				character_part.path = part_path;

			// Non-cloak parts are reparented onto the character and the leftover wrapper is
			// destroyed at once. Cloak parts stay under the cloak bone, which is the wrapper
			// itself, so the wrapper must survive.
			Change(part_type, character_part, tb_item_effect, enchant, !is_cloak);
			
			if(is_cloak == false)
				GameObject.DestroyImmediate(go_character_part);
		}
		else
		{
			// Root case: the part's own remove_parts are applied before it is positioned under the
			// character.
			SetRemoveParts(part_type, character_part.remove_parts, false);

			if(character_part != null)
				character_part.path = part_path;

			Change(part_type, character_part, tb_item_effect, enchant, true);
		}
	}

	/// <summary>
	/// Final step of every build: when asked, the part's local transform is reset under the
	/// character, then it is skinned to the character. MatCap shaders from the item effect are
	/// applied and kept as the defaults, enchant effects are added, and the part is registered.
	/// Visibility is applied, and its own hide_parts are hidden with this slot as requester.
	/// </summary>
	void Change(PART_TYPE part_type, CharacterPart character_part, _TABLE_ITEM_EFFECT tb_item_effect, int enchant, bool parent_change)
	{
		if(character != null && character_part != null)
		{
			if(parent_change)
			{
				character_part.transform.parent = character.cached_transform;
				character_part.transform.localRotation = Quaternion.identity;
				character_part.transform.localPosition = Vector3.zero;
				character_part.transform.localScale = Vector3.one;
			}
		
			character_part.Skinning(character);		
			character_part.ToMatCapShaders(tb_item_effect);
			character_part.MakeCurrentShadersToDefault();
			character_part.SetEnchantEffect(character, part_type, tb_item_effect, enchant);
		}

		if(character_part != null)
			dic_parts[part_type] = character_part;
		
		if(character != null)
		{
			if(part_type == PART_TYPE.CLOAK || part_type == PART_TYPE.COSTUME_CLOAK)
				character.AnimatorCloakChange();
		}

		ApplyActive(part_type);
		SetHideParts(part_type, character_part, false);
	}

	/// <summary>
	/// Tears a slot down roughly in reverse build order: effects are collected, the part is hidden,
	/// and the slots it hid are released. Any added bone is destroyed and the slot caches are
	/// rebuilt, then the part is destroyed and the load blocks it placed are lifted. Lifting a
	/// block can rebuild another slot through SetRemovePart, so this can re-enter InitPart. The
	/// dictionary entry goes last.
	/// </summary>
	void Remove(PART_TYPE part_type)
	{
		CharacterPart character_part = null;
		dic_parts.TryGetValue(part_type, out character_part);
		if(character_part == null)
			return;

		character_part.FxCollection();
		character_part.gameObject.SetActive(false);
		SetHideParts(part_type, character_part, true);
		
		if(character_part.add_bone)
		{
			character_part.add_bone.parent = null;
			GameObject.DestroyImmediate(character_part.add_bone.gameObject);
			character.slots.InitBone();
			character.slots.InitSlot();
		}
		
		if(character_part != null)
			GameObject.DestroyImmediate(character_part.gameObject);

		SetRemoveParts(part_type, character_part.remove_parts, true);

		if(part_type == PART_TYPE.CLOAK || part_type == PART_TYPE.COSTUME_CLOAK)
			character.AnimatorCloakChange();

		dic_parts.Remove(part_type);
	}

	// 부품노출 - 꾸민 부품이 기존 외형의 부품을 가릴때의 처리.
	// 같은 슬롯끼린 사용 해선 안된다.
	//  ㄴ 현재 같은 슬롯에서 사용하는 CharacterParts.PART_TYPE은 없다.
	//  ㄴ 만약 기존에 숨긴 외형 정보들을 다른 슬롯 정보로 바꿔줄 경우
	//      다른 슬롯으로 다시 바꿔 줄 수 있어야 한다.
	void SetHideParts(PART_TYPE req_part_type, bool active)
	{
		// The overloads funnel down to the per-slot version: a slot's part, then its hide_parts
		// list, then each listed slot. active true withdraws this requester's hide, and false adds
		// it.
		if(dic_parts.ContainsKey(req_part_type) == false)
			return;
		
		SetHideParts(req_part_type, dic_parts[req_part_type], active);
	}

	void SetHideParts(PART_TYPE req_part_type, CharacterPart character_part, bool active)
	{
		if(character_part == null)
			return;
		
		SetHideParts(req_part_type, character_part.hide_parts, active);
	}

	void SetHideParts(PART_TYPE req_part_type, List<PART_TYPE> parts_type, bool active)
	{
		if(parts_type == null || parts_type.Count == 0)
			return;
		
		for(int size = parts_type.Count, i = 0; i < size; i++)
			SetHideParts(req_part_type, parts_type[i], active);
	}

	/**
	 * 현재 해당 슬롯에 부품이 숨겨져 있는지 여부를 체크.
	 */
	bool SetHideParts(PART_TYPE req_part_type, PART_TYPE part_type, bool active)
	{
		// Each requester appears at most once per slot, so repeated hides or reveals by the same
		// requester have no further effect. Returns true only when the slot's visibility flipped:
		// for a slot hidden only by ONE_PART, revealing with ONE_PART empties its list,
		// IsActivePossible goes from false to true, and the result is true.
		if(dic_parts_active.ContainsKey(part_type) == false)
			dic_parts_active[part_type] = new List<PART_TYPE>();

		// 부품 활성화 가능한지.
		// 다른 부품에 가려졌는지 여부를 체크.
		bool add_possible = IsActivePossible(part_type);

		bool is_requested = dic_parts_active[part_type].Contains(req_part_type);
		if(active == true && is_requested == true)
		{
			dic_parts_active[part_type].Remove(req_part_type);
		}
		else if(active == false && is_requested == false)
		{
			dic_parts_active[part_type].Add(req_part_type);
		}

		ApplyActive(part_type);

		// 숨기기 반영전과 후 가 다를 경우만 초기화.
		return add_possible != IsActivePossible(part_type);
	}

	/**
	 * 해당 슬롯이 보여질 수 있는지 여부를 체크.
	 */
	bool IsActivePossible(PART_TYPE part_type)
	{
		// A slot with no list or an empty list counts as not hidden.
		return (dic_parts_active.ContainsKey(part_type) == false || dic_parts_active[part_type].Count == 0);
	}

	/**
	 * 부품 활성화 여부 - 캐릭터의 모든 슬롯에 적용.
	 */
	public void SetActive(bool _all_active)
	{
		// Every slot from 0 to MAX-1 is reapplied, but only when the switch actually changes. The
		// per-slot hide lists are kept, so switching back on restores the earlier visibility.
		if(all_active == _all_active)
			return;

		all_active = _all_active;

		for(int i = 0; i < (int)PART_TYPE.MAX; ++i)
			ApplyActive((PART_TYPE)i);
	}

	/**
	 * 부품 숨김 처리.
	 */
	void ApplyActive(PART_TYPE part_type)
	{
		// Visible only when the global switch is on and no hide request remains; an empty slot is
		// ignored.
		bool is_add = IsActivePossible(part_type);
		if(dic_parts.ContainsKey(part_type) && dic_parts[part_type] != null)
			dic_parts[part_type].gameObject.SetActive(all_active == true && is_add == true);
	}

	/**
	 * 코스튬 보임 여부.
	 */
	public void SetRemovePart(_TABLE_ITEM.SLOT slot, bool is_load)
	{
		// Maps an item slot to part slots for costume-show toggles: the weapon and costume-weapon
		// slots affect both hands, and other slots go through ITEM_SLOT_to_PART_TYPE with the
		// character's class.
		switch(slot)
		{
		case _TABLE_ITEM.SLOT.WEAPON:
			SetRemovePart(PART_TYPE.NONE, PART_TYPE.WEAPON_L, is_load);
			SetRemovePart(PART_TYPE.NONE, PART_TYPE.WEAPON_R, is_load);
			break;
		case _TABLE_ITEM.SLOT.COSTUME_WEAPON:
			SetRemovePart(PART_TYPE.NONE, PART_TYPE.COSTUME_WEAPON_L, is_load);
			SetRemovePart(PART_TYPE.NONE, PART_TYPE.COSTUME_WEAPON_R, is_load);
			break;
		default:
			PART_TYPE part_type = CharacterParts.ITEM_SLOT_to_PART_TYPE(slot, (int)character.info.tb_creature.dwClass);
			SetRemovePart(PART_TYPE.NONE, part_type, is_load);
			break;
		}
	}

	void SetRemoveParts(PART_TYPE req_part_type, List<PART_TYPE> parts_type, bool active)
	{
		if(parts_type == null || parts_type.Count == 0)
			return;
		
		for(int size = parts_type.Count, i = 0; i < size; i++)
			SetRemovePart(req_part_type, parts_type[i], active);
	}

	/// <summary>
	/// Adds or withdraws a load block on part_type for req_part_type and reacts only to a change.
	/// When the slot becomes loadable, it is rebuilt from the avatar's current equipment, or from
	/// the parts-basic default for non-avatars. When it becomes blocked, the part is removed:
	/// hiding costume cloth adds NONE, the list grows from 0 to 1 entry, and COSTUME_CLOTH is
	/// removed.
	/// </summary>
	public void SetRemovePart(PART_TYPE req_part_type, PART_TYPE part_type, bool load)
	{
		if(dic_parts_remove.ContainsKey(part_type) == false)
			dic_parts_remove[part_type] = new List<PART_TYPE>();

		// 부품 활성화 가능한지.
		// 다른 보이지 않도록 되어있는지 여부를 체크.
		bool add_possible = IsLoadPossible(part_type);

		bool is_requested = dic_parts_remove[part_type].Contains(req_part_type);
		if(load == true && is_requested == true)
		{
			dic_parts_remove[part_type].Remove(req_part_type);
		}
		else if(load == false && is_requested == false)
		{
			dic_parts_remove[part_type].Add(req_part_type);
		}

		bool load_possible = IsLoadPossible(part_type);
		if(load_possible == true && add_possible == false)
		{
			// 보여지게 되어서 추가.
			if(character.info.is_avatar == true)
			{
				_TABLE_ITEM.SLOT slot = CharacterParts.PART_TYPE_to_ITEM_SLOT(part_type);
				if(part_type == PART_TYPE.COSTUME_WEAPON_R || part_type == PART_TYPE.COSTUME_WEAPON_L
					|| part_type == PART_TYPE.COSTUME_CLOTH || part_type == PART_TYPE.COSTUME_CLOAK)
				{
					// Passing false for left_weapon_change keeps the rebuild to this one slot.
					Item costume = SingletonBase<ItemMng>.Inst.GetCostumeAvatarEquip((UInt32)character.info.orig_player_id, (int)character.info.serial, (int)slot);
					InitPart(part_type, costume, false);
				}
				else
				{
					Item item = SingletonBase<ItemMng>.Inst.GetItemAvatarEquip((UInt32)character.info.orig_player_id, (int)character.info.serial, (int)slot);
					InitPart(part_type, item, false);
				}
			}
			else
			{
				InitPart(part_type, null, false);
			}
		}
		else if(load_possible == false)
		{
			if(add_possible == true)
				Remove(part_type);
		}
	}

	bool IsLoadPossible(PART_TYPE part_type)
	{
		// Slots with no list or an empty list are loadable.
		return (dic_parts_remove.ContainsKey(part_type) == false || dic_parts_remove[part_type].Count == 0);
	}





	// 기타.
	public void SetMaterial(Material material)
	{
		// This and the material, shader, light, rim and illumination methods below forward the
		// call to every registered non-null part.
		foreach(CharacterPart child in dic_parts.Values)
		{
			if(child != null)
				child.SetMaterial(material);
		}
	}

	public void SetMaterialOriginal()
	{
		foreach(CharacterPart child in dic_parts.Values)
		{
			if(child != null)
				child.SetMaterialOriginal();
		}
	}

	public void SetShaders()
	{
		if(character == null)
		{
			return;
		}

		// Non-player characters get default shaders first; every character then receives the
		// current specular colour.
		if(character.info.is_player == false)
		{
			SetDefaultShaders();
		}

		SetCharacterLightInfo();
	}

	public void SetDefaultShaders()
	{
		foreach(CharacterPart child in dic_parts.Values)
		{
			if(child != null)
				child.ToDefaultShaders();
		}
	}

	public void SetDistortionShaders(float blend_weight)
	{
		foreach(CharacterPart child in dic_parts.Values)
		{
			if(child != null)
				child.ToDistortionShaders(blend_weight);
		}
	}

	public void SetCharacterLightInfo()
	{
		// Without light info from LightMng, nothing is changed.
		if(SingletonBase<LightMng>.Inst.character_light_info == null)
			return;

		Color specular_color = SingletonBase<LightMng>.Inst.character_light_info.SpecularColor;
		foreach(CharacterPart child in dic_parts.Values)
		{
			if(child != null)
				child.SetCharacterLightInfo(specular_color);
		}
	}

	public void SetMaterialColor(Color color)
	{
		foreach(CharacterPart child in dic_parts.Values)
		{
			if(child != null)
				child.SetMaterialColor(color);
		}
	}

	public void ApplyRimColor(RimEffectInfo rimEffectInfo, RimEffectInfo rimEffectInfo_aura, float percent)
	{
		foreach(CharacterPart child in dic_parts.Values)
		{
			if(child != null)
				child.ApplyRimColor(rimEffectInfo, rimEffectInfo_aura, percent);
		}
	}

	public void OriginalRimColor()
	{
		foreach(CharacterPart child in dic_parts.Values)
		{
			if(child != null)
				child.OriginalRimColor();
		}
	}

	public void Illumination(float weight)
	{
		foreach(CharacterPart child in dic_parts.Values)
		{
			if(child != null)
				child.Illumination(weight);
		}
	}

	public int Count()
	{
		// Counts registered slots, not visible ones.
		return dic_parts.Count;
	}

	public void On_EquipItemAvatar(UInt32 dwPlayerID, int nAvatarSerial, int nEquip_slot, int nSerial)
	{		
		// The equip slot is mapped through the character's class, and the slot is rebuilt from the
		// item fetched by serial.
		PART_TYPE part_type = ITEM_SLOT_to_PART_TYPE((_TABLE_ITEM.SLOT)nEquip_slot, (int)character.info.tb_creature.dwClass);
		Item item = SingletonBase<ItemMng>.Inst.GetItem(dwPlayerID, nSerial);
		InitPart(part_type, item);
	}

	public void On_UnEquipItemAvatar(UInt32 dwPlayerID, int nAvatarSerial, int nEquip_slot, int nSerial)
	{
		PART_TYPE part_type = ITEM_SLOT_to_PART_TYPE((_TABLE_ITEM.SLOT)nEquip_slot, (int)character.info.tb_creature.dwClass);
		// Unequip passes a null item, which gives an empty path, so Change falls back to the
		// slot's parts-basic default or leaves the slot empty.
		InitPart(part_type, null);
	}

	public void On_EquipCostumeAvatar(UInt32 dwPlayerID, int nAvatarSerial, int nEquip_slot, int nSerial)
	{
		PART_TYPE part_type = ITEM_SLOT_to_PART_TYPE((_TABLE_ITEM.SLOT)nEquip_slot, (int)character.info.tb_creature.dwClass);
		Item item = SingletonBase<ItemMng>.Inst.GetCostume(dwPlayerID, nSerial);
		InitPart(part_type, item);
	}

	public void On_UnEquipCostumeAvatar(UInt32 dwPlayerID, int nAvatarSerial, int nEquip_slot, int nSerial)
	{
		PART_TYPE part_type = ITEM_SLOT_to_PART_TYPE((_TABLE_ITEM.SLOT)nEquip_slot, (int)character.info.tb_creature.dwClass);
		InitPart(part_type, null);
	}

	public void On_ShowCostumeAvatar(UInt32 dwPlayerID, int nAvatarSerial, int nEquip_slot, int nCostumeSerial, int nCostumeShow)
	{
		// A positive flag lifts the external block on the slot; 0 blocks it and removes the part.
		SetRemovePart((_TABLE_ITEM.SLOT)nEquip_slot, nCostumeShow > 0);
	}

	public void On_ChangePostItem(Item item)
	{
		// Post-change events take the slot from the item's own info.
		PART_TYPE part_type = ITEM_SLOT_to_PART_TYPE((_TABLE_ITEM.SLOT)item.info.nEquip_slot, (int)character.info.tb_creature.dwClass);
		InitPart(part_type, item);
	}

	public void On_ChangePostCostume(Item item)
	{
		PART_TYPE part_type = ITEM_SLOT_to_PART_TYPE((_TABLE_ITEM.SLOT)item.info.nEquip_slot, (int)character.info.tb_creature.dwClass);
		InitPart(part_type, item);
	}





	/// <summary>
	/// Static곳.
	/// </summary>
	public static Slots.Type PART_TYPE_to_Slot_Type(_TABLE_CREATURE.CLASS character_class, PART_TYPE part_type, Slots.Type slot_type)
	{
		// Only weapon parts are remapped, through the class-specific weapon slot; any other part
		// returns slot_type unchanged.
		switch(part_type)
		{
		case PART_TYPE.WEAPON_R:
		case PART_TYPE.COSTUME_WEAPON_R:
			slot_type = Slots.GetSlotTypeWeaponR(character_class);
			break;
		case PART_TYPE.WEAPON_L:
		case PART_TYPE.COSTUME_WEAPON_L:
			slot_type = Slots.GetSlotTypeWeaponL(character_class);
			break;
		}
		return slot_type;
	}

	public static _TABLE_ITEM.SLOT PART_TYPE_to_ITEM_SLOT(PART_TYPE part_type)
	{
		// Reverse of ITEM_SLOT_to_PART_TYPE. Both hands map to one weapon slot, and ONE_PART, HAIR
		// and FACE have no item slot (NONE).
		_TABLE_ITEM.SLOT slot = _TABLE_ITEM.SLOT.NONE;
		switch(part_type)
		{
		case PART_TYPE.HELMET:				slot = _TABLE_ITEM.SLOT.HELMET;				break;
		case PART_TYPE.UP:					slot = _TABLE_ITEM.SLOT.SHIRTS;				break;
		case PART_TYPE.DOWN:				slot = _TABLE_ITEM.SLOT.PANTS;				break;
		case PART_TYPE.SHOULDER:			slot = _TABLE_ITEM.SLOT.SHOULDER;			break;
		case PART_TYPE.ARM:					slot = _TABLE_ITEM.SLOT.GAUNTLET;			break;
		case PART_TYPE.SHOES:				slot = _TABLE_ITEM.SLOT.BOOTS;				break;
		case PART_TYPE.CLOAK:				slot = _TABLE_ITEM.SLOT.CLOAK;				break;
		case PART_TYPE.WEAPON_R:	
		case PART_TYPE.WEAPON_L:			slot = _TABLE_ITEM.SLOT.WEAPON;				break;
		case PART_TYPE.COSTUME_WEAPON_R:
		case PART_TYPE.COSTUME_WEAPON_L:	slot = _TABLE_ITEM.SLOT.COSTUME_WEAPON;		break;
		case PART_TYPE.COSTUME_CLOTH:		slot = _TABLE_ITEM.SLOT.COSTUME_CLOTH;		break;
		case PART_TYPE.COSTUME_CLOAK:		slot = _TABLE_ITEM.SLOT.COSTUME_CLOAK;		break;
		}
		return slot;
	}

	public static PART_TYPE ITEM_SLOT_to_PART_TYPE(_TABLE_ITEM.SLOT item_slot, int nClass)
	{
		// Weapon and costume-weapon slots depend on the class: W, M, A and D map to the right
		// hand, T to the left, and any other class to NONE. Unlisted item slots also give NONE,
		// which GetPartsPath skips.
		PART_TYPE part_type = PART_TYPE.NONE;
		switch(item_slot)
		{
		case _TABLE_ITEM.SLOT.WEAPON:
			switch((_TABLE_CREATURE.CLASS)nClass)
			{
			case _TABLE_CREATURE.CLASS.W: case _TABLE_CREATURE.CLASS.M: 
			case _TABLE_CREATURE.CLASS.A: case _TABLE_CREATURE.CLASS.D:	part_type = PART_TYPE.WEAPON_R;		break;
			case _TABLE_CREATURE.CLASS.T:								part_type = PART_TYPE.WEAPON_L;		break;
			}
			break;

		case _TABLE_ITEM.SLOT.CLOAK:				part_type = PART_TYPE.CLOAK;			break;
		case _TABLE_ITEM.SLOT.HELMET:				part_type = PART_TYPE.HELMET;			break;
		case _TABLE_ITEM.SLOT.SHIRTS:				part_type = PART_TYPE.UP;				break;
		case _TABLE_ITEM.SLOT.PANTS:				part_type = PART_TYPE.DOWN;				break;
		case _TABLE_ITEM.SLOT.BOOTS:				part_type = PART_TYPE.SHOES;			break;
		case _TABLE_ITEM.SLOT.GAUNTLET:				part_type = PART_TYPE.ARM;				break;
		case _TABLE_ITEM.SLOT.SHOULDER:				part_type = PART_TYPE.SHOULDER;			break;
		case _TABLE_ITEM.SLOT.COSTUME_WEAPON:
			switch((_TABLE_CREATURE.CLASS)nClass)
			{
			case _TABLE_CREATURE.CLASS.W: case _TABLE_CREATURE.CLASS.M: 
			case _TABLE_CREATURE.CLASS.A: case _TABLE_CREATURE.CLASS.D:	part_type = PART_TYPE.COSTUME_WEAPON_R;		break;
			case _TABLE_CREATURE.CLASS.T:								part_type = PART_TYPE.COSTUME_WEAPON_L;		break;
			}
			break;

		case _TABLE_ITEM.SLOT.COSTUME_CLOTH:		part_type = PART_TYPE.COSTUME_CLOTH;	break;
		case _TABLE_ITEM.SLOT.COSTUME_CLOAK:		part_type = PART_TYPE.COSTUME_CLOAK;	break;
		}
		return part_type;
	}

	/// <summary>
	/// Builds per-slot arrays for an avatar, with table defaults first, then equipped items, then
	/// costumes written over them. The ref arrays are replaced with new MAX-length arrays only when
	/// the player data, a positive avatar serial and the creature row are all found; otherwise they
	/// are left as they were.
	/// </summary>
	public static void GetPartsPath(
		UInt32 dwPlayerID,
		int nAvatarSerial,
		_TABLE_CREATURE_PARTS_BASIC tb_creature_parts_basic,
		ref string[] parts_path,
		ref _TABLE_ITEM_EFFECT[] tb_item_effects,
		ref int[] parts_enchant)
	{
		_PLAYER_DATA player_data = SingletonBase<GameDataMng>.Inst.GetPlayerData(dwPlayerID);
		if(nAvatarSerial > 0 && player_data != null && player_data.avatars.ContainsKey(nAvatarSerial))
		{
			_TABLE_CREATURE _creature = TableManager.Inst.m_TABLE_CREATURE.Find(player_data.avatars[nAvatarSerial].nAvatarID);
			if(_creature == null)
				return;

			bool assassin = _creature.IsAssassin();
			int nClass = (int)_creature.dwClass;
			int nSex = (int)_creature.dwSexType;

			parts_enchant = new int[(int)PART_TYPE.MAX];
			parts_path = new string[(int)PART_TYPE.MAX];
			tb_item_effects = new _TABLE_ITEM_EFFECT[(int)PART_TYPE.MAX];

			if(tb_creature_parts_basic != null)
			{
				// Copies defaults for HELMET..WEAPON_L (1 to 11), so szPart needs at least 12
				// entries; the costume slots start empty.
				for(int i = (int)PART_TYPE.HELMET, size = (int)PART_TYPE.WEAPON_L; i <= size; ++i)
					parts_path[i] = tb_creature_parts_basic.szPart[i];
			}

			if(SingletonBase<ItemMng>.Inst.avatar_slot_items.ContainsKey(dwPlayerID)
				&& SingletonBase<ItemMng>.Inst.avatar_slot_items[dwPlayerID].ContainsKey(nAvatarSerial))
			{
				// 보여지려는 정보.
				foreach (KeyValuePair<int, int> pair in SingletonBase<ItemMng>.Inst.avatar_slot_items[dwPlayerID][nAvatarSerial])
				{
					int item_serial = pair.Value;
					Item item = SingletonBase<ItemMng>.Inst.GetItem(dwPlayerID, item_serial);
					if (item != null && item.tb_item != null)
						GetPartsPath(item, nClass, nSex, assassin, ref parts_path, ref tb_item_effects, ref parts_enchant);
				}
			}

			if(SingletonBase<ItemMng>.Inst.avatar_slot_costumes.ContainsKey(dwPlayerID)
				&& SingletonBase<ItemMng>.Inst.avatar_slot_costumes[dwPlayerID].ContainsKey(nAvatarSerial))
			{
				// 보여지려는 정보.
				foreach(KeyValuePair<int, int> pair in SingletonBase<ItemMng>.Inst.avatar_slot_costumes[dwPlayerID][nAvatarSerial])
				{
					int item_serial = pair.Value;
					Item costume = SingletonBase<ItemMng>.Inst.GetCostume(dwPlayerID, item_serial);
					// Costume items land in slots chosen from their own equip slot, usually the
					// COSTUME_* ones.
					if(costume != null && costume.tb_item != null)
						GetPartsPath(costume, nClass, nSex, assassin, ref parts_path, ref tb_item_effects, ref parts_enchant);
				}
			}
		}
	}

	public static void GetPartsPath(
		Item item,
		int nClass,
		int nSex,
		bool bAssassin,
		ref string[] parts_path,
		ref _TABLE_ITEM_EFFECT[] tb_item_effects,
		ref int[] parts_enchant)
	{
		// Items whose slot maps to NONE are skipped. For IsAssassin creatures, a right weapon also
		// fills the next slot (the left hand) with the same effect and the left-hand path from
		// GetPartPath.
		PART_TYPE part_type = ITEM_SLOT_to_PART_TYPE((_TABLE_ITEM.SLOT)item.tb_item.dwEquipSlot, nClass);
		if(part_type == PART_TYPE.NONE)
			return;

		parts_enchant[(int)part_type] = item.enchant;
		tb_item_effects[(int)part_type] = GetItemEffect(item);
		parts_path[(int)part_type] = GetPartPath(item, nClass, nSex, part_type);

		if(bAssassin)
		{
			if(part_type == PART_TYPE.WEAPON_R || part_type == PART_TYPE.COSTUME_WEAPON_R)
			{
				tb_item_effects[(int)part_type + 1] = GetItemEffect(item);
				parts_path[(int)part_type + 1] = GetPartPath(item, nClass, nSex, part_type + 1);
			}
		}
	}

	public static string GetPartPath(Item item, int nClass, int nSex, PART_TYPE part_type)
	{
		// Null item or missing table row gives an empty path.
		if(item != null && item.tb_item != null)
			return GetPartPath(item.tb_item, nClass, nSex, part_type);
		return string.Empty;
	}

	public static string GetPartPath(_TABLE_ITEM tb_item, int nClass, int nSex, PART_TYPE part_type)
	{
		string part_path = string.Empty;
		if(tb_item == null)
			return part_path;

		// nSex 0 or 1 selects the OM* resource fields, and anything above selects the OF* ones.
		// Non-weapon slots take the class resource directly. W, M and D put weapons on the right
		// hand only; A uses the resource on the right and the _2 resource on the left; T uses it
		// on the left only. Thus class A with nSex 2 and WEAPON_L returns szOFAResource_2, and an
		// unknown class returns an empty path.
		bool man = nSex <= 1;
		bool l = part_type == PART_TYPE.WEAPON_L || part_type == PART_TYPE.COSTUME_WEAPON_L;
		bool r = part_type == PART_TYPE.WEAPON_R || part_type == PART_TYPE.COSTUME_WEAPON_R;
		bool lr = l ? true : r;
		switch((_TABLE_CREATURE.CLASS)nClass)
		{
		case _TABLE_CREATURE.CLASS.W:
			if(man) part_path = !lr ? tb_item.szOMWResource : (!l? tb_item.szOMWResource : string.Empty);
			else    part_path = !lr ? tb_item.szOFWResource : (!l? tb_item.szOFWResource : string.Empty);
			break;
		case _TABLE_CREATURE.CLASS.M:
			if(man) part_path = !lr ? tb_item.szOMMResource : (!l? tb_item.szOMMResource : string.Empty);
			else    part_path = !lr ? tb_item.szOFMResource : (!l? tb_item.szOFMResource : string.Empty);
			break;
		case _TABLE_CREATURE.CLASS.A:
			if(man) part_path = !lr ? tb_item.szOMAResource : (!l? tb_item.szOMAResource : tb_item.szOMAResource_2);
			else    part_path = !lr ? tb_item.szOFAResource : (!l? tb_item.szOFAResource : tb_item.szOFAResource_2);
			break;
		case _TABLE_CREATURE.CLASS.T:
			if(man) part_path = !lr ? tb_item.szOMTResource : (!l? string.Empty : tb_item.szOMTResource);
			else    part_path = !lr ? tb_item.szOFTResource : (!l? string.Empty : tb_item.szOFTResource);
			break;
		case _TABLE_CREATURE.CLASS.D:
			if(man) part_path = !lr ? tb_item.szOMDResource : (!l? tb_item.szOMDResource : string.Empty);
			else    part_path = !lr ? tb_item.szOFDResource : (!l? tb_item.szOFDResource : string.Empty);
			break;
		}
		return part_path;
	}

	public static _TABLE_ITEM_EFFECT GetItemEffect(Item item)
	{
		if(item == null || item.tb_item == null)
			return null;

		return GetItemEffect(item.tb_item);
	}

	public static _TABLE_ITEM_EFFECT GetItemEffect(_TABLE_ITEM tb_item)
	{
		if(tb_item == null)
			return null;

		// Looks up the effect row by dwItem_Effect_index; a null table row gives null.
		return TableManager.Inst.m_TABLE_ITEM_EFFECT.Find(tb_item.dwItem_Effect_index);
	}
}
