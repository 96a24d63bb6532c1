/*
 * Builds the 3D character models shown on lobby and book screens and aims a render-texture camera
 * at one of them. Each model lives in a slot of characters under the position anchor with the same
 * index. Start fills slots 0 to 2 with the current team's avatar and two monsters, then subscribes
 * to the ItemMng equip events so those slots are rebuilt when equipment changes; OnDestroy
 * unsubscribes. Slots 3 to 7 are filled on request, the stage boss through an AsyncLoadHelper
 * callback. Whenever slots 0 to 2 change, update_aura is set and the next LateUpdate reapplies the
 * formation-skill aura and passive skills. FocusPosition and ShowAllCharacter pick the visible
 * anchors and configure the camera through SetCamera.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using JalbeRix;

public class UILobbyCharacter : UIBase
{
	/// <summary>
	/// Anchors indexed like CAMERA_POSITION; a slot's model is parented under the anchor with the
	/// same index, so hiding an anchor hides its model.
	/// </summary>
	public GameObject[] position;
	public UICharacterRenderTexture main_character_render_texture;
	public UICharacterRenderTexture character_render_texture;
	public GameObject CameraScript;

	/// <summary>
	/// Indexed by slot from 0 to 7, matching CAMERA_POSITION, so the code expects at least eight
	/// entries; slots 0 to 2 are the party shown in the lobby.
	/// </summary>
	[HideInInspector]
	public Character[] characters;

	/// <summary>
	/// 0 : avatar
	/// 1 ~ : monster
	/// </summary>
	public Vector3[] camera_position;
	/// <summary>
	/// camera_position, camera_angle and camera_offset_ratio share the slot index and are read by
	/// SetCamera; camera_position entries can be overwritten there.
	/// </summary>
	public Vector3[] camera_angle;
	/// <summary>
	/// x and y scale the frustum width and height when SetCamera places the render texture; a
	/// nonzero z turns that recomputation on.
	/// </summary>
	public Vector3[] camera_offset_ratio;
	/// <summary>
	/// Slot last passed to SetCamera.
	/// </summary>
	public int focus_index { get; private set; }

	/// <summary> 스테이지 그림책으로부터 몬스터를 비동기 로드한다 (창조 몬스터 촬영) </summary>
	public int async_load_creature_index { get; private set; }
	/// <summary>
	/// Dirty flag; LateUpdate consumes it once, so several changes in one frame cost a single aura
	/// rebuild.
	/// </summary>
	public bool update_aura { set; get; }
	/// <summary>
	/// Formation skill currently applied, kept so the same skill id can be removed before a new one
	/// is looked up.
	/// </summary>
	private _TABLE_FORMATION_SKILL tb_formationSkill;

	/// <summary>
	/// Player id captured in Start so OnDestroy unsubscribes from the same event keys even if the
	/// current player id has changed since.
	/// </summary>
	private uint cur_player_id;

	/// <summary>
	/// Each value is also the slot index in characters and the anchor index in position.
	/// </summary>
	public enum CAMERA_POSITION
	{
		LOBBY_AVATAR,
		LOBBY_MONSTER_1,
		LOBBY_MONSTER_2,
		BOOK_MONSTER,
		BOOK_AVATAR,
		CHARACTER_CREATOR,
		ENCHANT,
		STAGE_BOSS
	};

	/// <summary>
	/// Returns null for an out-of-range index or an unassigned anchor; callers then pass null as
	/// the parent.
	/// </summary>
	Transform GetPosition( int index )
	{
		if (!Util.IsOutOfIndex(position.Length, index) && position[index] != null)
			return position[index].transform;
		return null;
	}

	void Awake()
	{
		// The UI id must be set before the base Start runs; the overriding Start below never calls
		// base.Start, so Awake is where the base setup happens.
		m_UIID = UIMng.UIID.LOBBY_CHARACTER;
		base.Start();
	}

	protected override void Start()
	{
		// Without user data there is no team to show, so Start returns before loading models or
		// subscribing to any equip event.
		if (SingletonBase<GameDataMng>.Inst.cur_player.user_data == null)
			return;

		int cur_team_avatar_slot = SingletonBase<GameDataMng>.Inst.cur_team.nAvatar;
		if (SingletonBase<GameDataMng>.Inst.cur_player.avatars.ContainsKey(cur_team_avatar_slot))
		{
			JalbeRix.Struct._AVATAR_DATA avatar_data = SingletonBase<GameDataMng>.Inst.cur_player.avatars[cur_team_avatar_slot];
			LoadAvatar(avatar_data, GetPosition(0));
		}

		// Team monster i goes to characters slot i + 1 and anchor i + 1, leaving slot 0 for the
		// avatar.
		for (int i = 0; i < /* MAX_MONSTER */ 2; ++i)
		{
			int cur_team_monster_slot = SingletonBase<GameDataMng>.Inst.cur_team.nMonster[i];
			if (!SingletonBase<GameDataMng>.Inst.cur_player.monsters.ContainsKey(cur_team_monster_slot))
				continue;

			JalbeRix.Struct._MONSTER_DATA monster_data = SingletonBase<GameDataMng>.Inst.cur_player.monsters[cur_team_monster_slot];
			LoadMonster(monster_data, GetPosition(i + 1), i + 1);
		}
		update_aura = true;


		// The id cast to uint selects the event slot; the same value must be used when removing
		// these handlers.
		cur_player_id = (uint)SingletonBase<GameDataMng>.Get.cur_player_id;
		SingletonBase<ItemMng>.Inst.On_EquipAvatar[cur_player_id, 0] += OnEquipAvatar;
		SingletonBase<ItemMng>.Inst.On_UnEquipAvatar[cur_player_id, 0] += OnUnEquipAvatar;
		SingletonBase<ItemMng>.Inst.On_EquipMonster[cur_player_id, 0] += OnEquipMonster;
		SingletonBase<ItemMng>.Inst.On_UnEquipMonster[cur_player_id, 0] += OnUnEquipMonster;
	}

	void LateUpdate()
	{
		if (update_aura)
		{
			// Cleared first so a flag set during this rebuild is not lost.
			update_aura = false;

			// The old aura is removed with the previous skill id and passives are unapplied before
			// anything is reapplied, so no effect is stacked twice.
			if (tb_formationSkill != null)
			{
				SingletonBase<PlayerRegister>.Inst.RemoveStartAura(tb_formationSkill.dwSkillID, characters[0]);
				SingletonBase<PlayerRegister>.Inst.RemoveStartAura(tb_formationSkill.dwSkillID, characters[1]);
				SingletonBase<PlayerRegister>.Inst.RemoveStartAura(tb_formationSkill.dwSkillID, characters[2]);
			}

			if (characters[0] && characters[0].info.skill_list != null)
				characters[0].info.skill_list.PassiveUnApply();
			if (characters[1] && characters[1].info.skill_list != null)
				characters[1].info.skill_list.PassiveUnApply();
			if (characters[2] && characters[2].info.skill_list != null)
				characters[2].info.skill_list.PassiveUnApply();

			// If the player is null the previous formation skill is kept and added back again
			// below.
			GameDataStruct._PLAYER_DATA player = SingletonBase<GameDataMng>.Inst.cur_player;
			if (player != null)
				tb_formationSkill = player.GetFormationSkillApply();

			if (tb_formationSkill != null)
			{
				SingletonBase<PlayerRegister>.Inst.AddStartAura(tb_formationSkill.dwSkillID, characters[0]);
				SingletonBase<PlayerRegister>.Inst.AddStartAura(tb_formationSkill.dwSkillID, characters[1]);
				SingletonBase<PlayerRegister>.Inst.AddStartAura(tb_formationSkill.dwSkillID, characters[2]);
			}

			if (characters[0] && characters[0].info.skill_list != null)
				characters[0].info.skill_list.PassiveApply();
			if (characters[1] && characters[1].info.skill_list != null)
				characters[1].info.skill_list.PassiveApply();
			if (characters[2] && characters[2].info.skill_list != null)
				characters[2].info.skill_list.PassiveApply();

		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		/**
		 * 그림책에서 비동기로 스테이지 보스를 로드하면 해당 컨트롤러는 사라지게 되는데, 3초 내로 로드가 완료되면 UILobbyCharacter.On_LoadStageBossComplete 함수는 호출됨
		 * 위 상황에서 보스가 로드되면서 UILobbyCharacter 와 같이 해제되어야 하는데, 해제되고 로드가 되기 때문에 등록이 남아있음. <- SingletonBase<AsyncLoadHelper>.Inst.Del 를 해줬음에도 불구하고
		 * 보스가 무조건 ON 시켜준 패시브 어빌리티 OFF 를 해주지 않고 게임이 진행됨
		 * */
		if (AsyncLoadHelper.Get)
			AsyncLoadHelper.Get.Del(this);
	}

	/// <summary>
	/// 캐릭터 포인터 참조가 끊어지는 작업은 같이 해주어야함
	/// </summary>
	public void Reset()
	{
		// Rebuilds slots 0 to 2 from the team data. The avatar is replaced only when the team's
		// avatar slot exists in the player's avatars; otherwise the old model is kept. Each
		// monster model is destroyed first and reloaded only when its team slot is found.
		if (SingletonBase<GameDataMng>.Inst.cur_player.user_data == null)
			return;

		uint player_id = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;
		int cur_team_avatar_slot = SingletonBase<GameDataMng>.Inst.cur_team.nAvatar;
		// avatar
		{
			if (SingletonBase<GameDataMng>.Inst.cur_player.avatars.ContainsKey(cur_team_avatar_slot))
			{
				if (characters[0] != null)
				{
					UnloadCharacterPostProcess(characters[0]);
					DestroyImmediate(characters[0].gameObject);
				}

				// The key is checked in the player's avatars but the data is read through
				// ItemMng.GetAvatar.
				JalbeRix.Struct._AVATAR_DATA avatar_data = SingletonBase<ItemMng>.Inst.GetAvatar(player_id, cur_team_avatar_slot).avatar_data;
				LoadAvatar(avatar_data, GetPosition(0));
			}
		}

		for (int i = 0; i < /* MAX_MONSTER */2; ++i)
		{
			// monster
			{
				if (characters[i + 1] != null)
				{
					UnloadCharacterPostProcess(characters[i + 1]);
					DestroyImmediate(characters[i + 1].gameObject);
				}

				int cur_team_monster_slot = SingletonBase<GameDataMng>.Inst.cur_team.nMonster[i];
				if (!SingletonBase<GameDataMng>.Inst.cur_player.monsters.ContainsKey(cur_team_monster_slot))
					continue;

				JalbeRix.Struct._MONSTER_DATA monster_data = SingletonBase<ItemMng>.Inst.GetMonster(player_id, cur_team_monster_slot).monster_data;
				LoadMonster(monster_data, GetPosition(i + 1), i + 1);
			}
		}
		update_aura = true;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Only the render texture reference is cleared here; the equip handlers are removed below.
		character_render_texture = null;

		// ItemMng.Get is checked so unsubscribing is skipped when that singleton no longer exists
		// during teardown.
		if (ItemMng.Get)
		{
			SingletonBase<ItemMng>.Get.On_EquipAvatar[cur_player_id, 0] -= OnEquipAvatar;
			SingletonBase<ItemMng>.Get.On_UnEquipAvatar[cur_player_id, 0] -= OnUnEquipAvatar;
			SingletonBase<ItemMng>.Get.On_EquipMonster[cur_player_id, 0] -= OnEquipMonster;
			SingletonBase<ItemMng>.Get.On_UnEquipMonster[cur_player_id, 0] -= OnUnEquipMonster;
		}
	}

	/// <summary>
	/// Queues the override controller and the creature's FX prefabs for preload and marks both
	/// animator paths as ignored assets in ResourceManager. UnloadCharacterPostProcess must remove
	/// the same two strings, so both methods build them identically.
	/// </summary>
	private void LoadCharacterPostProcess(Character character)
	{
		if (character == null)
			return;

		List<string> preloading_list = new List<string>();

		string animator_path = StringMng.Format("{0}.overridecontroller", character.info.tb_creature.szAnimatorPath);
		// The simple animator path is only marked as ignored; it is not added to the preload list.
		string animator_simple_path = StringMng.Format("{0}.overridecontroller", character.info.tb_creature.szAnimatorSimplePath);

		preloading_list.Add(animator_path);
		SingletonBase<FXMng>.Inst.GetPreloadingList(preloading_list, ".prefab", (int)character.info.tb_creature.dwID);

		// 페어런트들의 모드 변경 로드 스킵
		SingletonBase<ResourceManager>.Inst.AddIgnoreAsset(animator_path);
		SingletonBase<ResourceManager>.Inst.AddIgnoreAsset(animator_simple_path);

		// 비동기 로드 방해 하지 않기 위함
		if (SingletonBase<ResourceManager>.Inst.IsAsyncLoadWarning() == false)
		{
			// Only entries not already cached start an async load, so repeated loads of the same
			// creature do not queue duplicate requests.
			for (int i = 0; i < preloading_list.Count; ++i)
			{
				if (SingletonBase<ResourceManager>.Inst.IsCache(preloading_list[i]) == false)
					SingletonBase<ResourceManager>.Inst.LoadAsync(preloading_list[i], null, 5000);
			}
		}
	}

	/// <summary>
	/// Undoes LoadCharacterPostProcess for a model about to be destroyed: passives are unapplied
	/// first, then the ignore marks are removed.
	/// </summary>
	private void UnloadCharacterPostProcess(Character character)
	{
		if (character == null)
			return;

		if( character.info.skill_list != null )
			character.info.skill_list.PassiveUnApply();

		string animator_path = StringMng.Format("{0}.overridecontroller", character.info.tb_creature.szAnimatorPath);
		string animator_simple_path = StringMng.Format("{0}.overridecontroller", character.info.tb_creature.szAnimatorSimplePath);

		// 로드됐다가 파기되면 오래 걸리기 때문에 다같이 파기 되는게 이득
		SingletonBase<ResourceManager>.Inst.RemoveIgnoreAsset(animator_path);
		SingletonBase<ResourceManager>.Inst.RemoveIgnoreAsset(animator_simple_path);
	}

	Character LoadAvatar(JalbeRix.Struct._AVATAR_DATA avatar_data, Transform parent )
	{
		// The avatar always uses slot 0 and is attached as a player character.
		Character character = LoadCharacter(avatar_data.nAvatarID, avatar_data.nLevel, avatar_data.nSerial, 0, true, parent);
		LoadCharacterPostProcess(character);
		CharacterRotaterLink(character, 0);

		characters[0] = character;
		return character;
	}

	/// <summary>
	/// index is both the slot and the sequence id handed to Player_Attach.
	/// </summary>
	Character LoadMonster(JalbeRix.Struct._MONSTER_DATA monster_data, Transform parent, int index )
	{
		Character character = LoadCharacter(monster_data.nMonsterID, monster_data.nLevel, monster_data.nSerial, index, true, parent);
		LoadCharacterPostProcess(character);
		CharacterRotaterLink(character, index);

		characters[index] = character;
		return character;
	}

	public Character LoadMonsterForBook( int creature_index, int nLevel )
	{
		// Book, creator, enchant and stage boss loaders skip the preload and rotater steps, load
		// as non-player, use serial 0 and overwrite the slot reference.
		int index = 3;
		Character character = LoadCharacter(creature_index, nLevel, 0, index, false, GetPosition(index));

		characters[index] = character;
		return character;
	}

	public Character LoadAvatarForBook( int creature_index, int nLevel )
	{
		int index = 4;
		Character character = LoadCharacter(creature_index, nLevel, 0, index, false, GetPosition(index));

		characters[index] = character;
		return character;
	}

	/// <summary> 캐릭터 창조 </summary>
	public Character LoadCharacterForCreator( int creature_index, int nLevel )
	{
		int index = 5;
		Character character = LoadCharacter(creature_index, nLevel, 0, index, false, GetPosition(index));

		characters[index] = character;
		return character;
	}

	/// <summary> 강화 몬스터 </summary>
	public Character LoadEnchantMonster( int creature_index )
	{
		int index = 6;
		// Enchant and stage boss models are always created at level 1.
		Character character = LoadCharacter(creature_index, 1, 0, index, false, GetPosition(index));

		characters[index] = character;
		return character;
	}

	/// <summary> 스테이지 클리어 보상으로 획득한 몬스터에 대한 그림책 </summary>
	public void LoadStageBossAsync( int creature_index )
	{
		// Set before the table lookup, so the latest request wins even when the creature is
		// unknown; completions for earlier requests are then ignored.
		async_load_creature_index = creature_index;

		_TABLE_CREATURE tb = TableManager.Inst.m_TABLE_CREATURE.Find(creature_index);
		if(tb == null)
			return;

		List<string> preloading_list = new List<string>();
		SingletonBase<FXMng>.Inst.GetPreloadingList(preloading_list, ".prefab", (int)tb.dwID);

		AsyncLoadHelper.Inst.enabled = true;

		// 캐릭터가 리소스를 요청한지 3초가 지나면 리소스 매니저에 의해 해제될 수 있음
		// 로드 요청 중복이 되지 않게 설계됨
		AsyncLoadHelper.Inst.Del(this);

		// The bone prefab, the simple override controller and the FX prefabs are all requested,
		// and user_data carries the creature index back to the callback.
		AsyncLoadHelper.INFO info = new AsyncLoadHelper.INFO();
		info.receiver = this;
		info.user_data = creature_index;
		info.load_infos.Add(new AsyncLoadHelper.LOAD_INFO(false, StringMng.Format("{0}.prefab", tb.szBonePath)));
		info.load_infos.Add(new AsyncLoadHelper.LOAD_INFO(false, StringMng.Format("{0}.overridecontroller", tb.szAnimatorSimplePath)));

		for (int i = 0; i < preloading_list.Count; ++i)
			info.load_infos.Add(new AsyncLoadHelper.LOAD_INFO(false, preloading_list[i]));

		info.On_LoadComplete = On_LoadStageBossComplete;
		AsyncLoadHelper.Inst.Add(info);
		return;
	}

	void On_LoadStageBossComplete( object user_data, Dictionary<string, UnityEngine.Object> loaded_objects)
	{
		// A stale completion whose index differs from the latest request is dropped, e.g. a
		// request for 12 followed by one for 15 loads only 15.
		if (user_data == null || (int)user_data != async_load_creature_index)
			return;

		LoadStageBoss(async_load_creature_index);
	}

	public Character LoadStageBoss(int creature_index)
	{
		int index = 7;
		Character character = LoadCharacter(creature_index, 1, 0, index, false, GetPosition(index));
		if (character)
		{
			// Marks the boss as always inside the camera view.
			character.info.is_camera_in_always = true;
		}

		characters[index] = character;
		return character;
	}

	public void UnloadStageBoss()
	{
		// Uses deferred Destroy and clears the slot; unlike the party slots, no
		// UnloadCharacterPostProcess is run.
		int index = 7;
		if (characters[index] != null)
		{
			Destroy(characters[index].gameObject);
			characters[index] = null;
		}
	}

	/// <summary>
	/// Every model is created on team 1 for the current player and team. Scale comes from the
	/// creature table's fLobbySize clamped to at least 0.1: 0 gives 0.1, 1.5 stays 1.5, and a
	/// missing table row gives 1.0.
	/// </summary>
	Character LoadCharacter(int creature_index, int level, int serial, int sequence_id, bool is_player, Transform parent, bool simpleAnimator = true)
	{
		int team = 1;
		int cur_team_id = SingletonBase<GameDataMng>.Inst.cur_team_id;

		Character character = SingletonBase<CharacterMng>.Inst.CreateCharacter(creature_index, true, team,
			(uint)SingletonBase<GameDataMng>.Inst.cur_player_id,
			cur_team_id,
			level,
			serial,
			simpleAnimator,
			false);

		if (character != null)
		{
			float lobby_size = 1.0f;
			_TABLE_CREATURE tb = TableManager.Inst.m_TABLE_CREATURE.Find(creature_index);
			if (tb != null)
				lobby_size = Mathf.Max(tb.fLobbySize, 0.1f);

			// The AI controller object is switched off, so lobby models are not driven by AI.
			if (character.ai_controller != null)
				character.ai_controller.gameObject.SetActive(false);

			if (is_player)
			{
				character.info.is_player_lobby = true;
				SingletonBase<CharacterMng>.Inst.Player_Attach(character, sequence_id); //< 아바타 구분 안됨
			}

			// The object is deactivated while reparented, reset and scaled, then reactivated
			// before Init.
			character.gameObject.SetActive(false);
			character.cached_transform.parent = parent;
			character.cached_transform.localPosition = Vector3.zero;
			character.cached_transform.localRotation = Quaternion.Euler(Vector3.zero);
			character.cached_transform.localScale = new Vector3(lobby_size, lobby_size, lobby_size);
			character.gameObject.SetActive(true);
			character.Init();
		}
		return character;
	}

	/// <summary>
	/// 캐릭터가 정의된 스킬을 사용하면 로비에서 회전하는 속도를 감소시켜줌.
	/// 사용이 끝나면 기본으로 돌려줌.
	/// </summary>
	void CharacterRotaterLink( Character character, int index )
	{
		// Only when the lobby UI exists and has a rotater at this index is the model linked.
		UILobby lobby = SingletonBase<UIMng>.Inst.GetUI<UILobby>(UIMng.UIID.LOBBY);
		if (lobby && lobby.charcter_rotarter.Length > index)
		{
			lobby.charcter_rotarter[index].character = character;
		}
	}

	/// <summary>
	/// Events for other players are ignored. The current avatar is removed first; if the new serial
	/// is not among the player's avatars, slot 0 stays empty.
	/// </summary>
	public void OnEquipAvatar(uint dwPlayerID, int nAvatarSerial)
	{
		if ((uint)SingletonBase<GameDataMng>.Inst.cur_player_id != dwPlayerID)
			return;

		// The -1 serial is not read by OnUnEquipAvatar.
		OnUnEquipAvatar(dwPlayerID, -1);
		if (SingletonBase<GameDataMng>.Inst.cur_player.avatars.ContainsKey(nAvatarSerial))
		{
			JalbeRix.Struct._AVATAR_DATA avatar_data = SingletonBase<ItemMng>.Inst.GetAvatar(dwPlayerID, nAvatarSerial).avatar_data;
			LoadAvatar(avatar_data, GetPosition(0));
			update_aura = true;
		}
	}

	public void OnUnEquipAvatar(uint dwPlayerID, int nAvatarSerial)
	{
		if ((uint)SingletonBase<GameDataMng>.Inst.cur_player_id != dwPlayerID)
			return;

		// avatar
		if (characters[0] != null)
		{
			UnloadCharacterPostProcess(characters[0]);
			DestroyImmediate(characters[0].gameObject);
			characters[0] = null;
			update_aura = true;
		}
	}

	/// <summary>
	/// nEquip_slot is zero-based, so equip slot 0 maps to characters slot 1 and anchor 1.
	/// </summary>
	public void OnEquipMonster(uint dwPlayerID, int nMonsterSerial, int nEquip_slot)
	{
		if ((uint)SingletonBase<GameDataMng>.Inst.cur_player_id != dwPlayerID)
			return;

		OnUnEquipMonster(dwPlayerID, -1, nEquip_slot);
		if (SingletonBase<GameDataMng>.Inst.cur_player.monsters.ContainsKey(nMonsterSerial))
		{
			JalbeRix.Struct._MONSTER_DATA monster_data = SingletonBase<ItemMng>.Inst.GetMonster(dwPlayerID, nMonsterSerial).monster_data;
			LoadMonster(monster_data, GetPosition(nEquip_slot + 1), nEquip_slot + 1);
			update_aura = true;
		}
	}

	public void OnUnEquipMonster(uint dwPlayerID, int nMonsterSerial, int nEquip_slot)
	{
		// Slot nEquip_slot + 1 is cleared only if it holds a model, and update_aura is set only
		// then.
		if ((uint)SingletonBase<GameDataMng>.Inst.cur_player_id != dwPlayerID)
			return;

		// monster
		if (characters[nEquip_slot + 1] != null)
		{
			UnloadCharacterPostProcess(characters[nEquip_slot + 1]);
			DestroyImmediate(characters[nEquip_slot + 1].gameObject);
			characters[nEquip_slot + 1] = null;
			update_aura = true;
		}
	}

	/// <summary>
	/// A null item is forwarded as a null table with enchant 0.
	/// </summary>
	public void AvatarPartChange(uint dwPlayerID, int nAvatarSerial, int nEquip_slot, Item item, bool is_equip)
	{
		if( item != null )
			AvatarPartChange(dwPlayerID, nAvatarSerial, nEquip_slot, item.tb_item, item.enchant, is_equip);
		else
			AvatarPartChange(dwPlayerID, nAvatarSerial, nEquip_slot, (_TABLE_ITEM)null, 0, is_equip);

	}

	public void AvatarPartChange(uint dwPlayerID, int nAvatarSerial, int nEquip_slot, _TABLE_ITEM tb_item, int enchant, bool is_equip)
	{
		Character character = characters[0];
		// Applies only to the slot-0 avatar whose player id and avatar serial both match.
		if (character == null || character.parts == null || character.info.player_id != dwPlayerID || character.info.avatar_serial != nAvatarSerial)
			return;

		AvatarPartChange( character, nEquip_slot, tb_item, enchant, is_equip);
	}

	/// <summary>
	/// The equip slot is converted to a part type using the creature class; unequipping passes a
	/// null table to InitPart.
	/// </summary>
	public static void AvatarPartChange(Character character, int nEquip_slot, _TABLE_ITEM tb_item, int enchant, bool is_equip)
	{
		if (character == null || character.parts == null)
			return;

		CharacterParts.PART_TYPE part_type = CharacterParts.ITEM_SLOT_to_PART_TYPE((_TABLE_ITEM.SLOT)nEquip_slot, (int)character.info.tb_creature.dwClass);
		character.parts.InitPart(part_type, is_equip ? tb_item : null, enchant, true);
	}

	public void AvatarPartRemove(uint dwPlayerID, int nAvatarSerial, int nEquip_slot, bool is_load)
	{
		Character character = characters[0];
		if (character == null || character.parts == null || character.info.player_id != dwPlayerID || character.info.avatar_serial != nAvatarSerial)
			return;

		// Same guard as AvatarPartChange; the removal is delegated to the model's parts with the
		// is_load flag.
		character.parts.SetRemovePart((_TABLE_ITEM.SLOT)nEquip_slot, is_load);
	}

	public void AvatarInitCostumeShow(uint dwPlayerID, int nAvatarSerial)
	{
		Character character = characters[0];
		if (character == null || character.parts == null || character.info.player_id != dwPlayerID || character.info.avatar_serial != nAvatarSerial)
			return;

		AvatarInitCostumeShow( character );
	}

	public void AvatarInitCostumeShow(Character character)
	{
		if (character != null && character.parts != null )
			character.parts.InitCostumeShow();
	}

	public void FocusPosition(CAMERA_POSITION camera_position_type, UITexture ui_texture)
	{
		FocusPosition((int)camera_position_type, ui_texture);
	}

	/// <summary>
	/// Out-of-range indices do nothing. Otherwise only the anchor at index stays active, and the
	/// focus render texture moves under it.
	/// </summary>
	public void FocusPosition(int index, UITexture ui_texture)
	{
		if (Util.IsOutOfIndex(position.Length, index))
			return;

		for (int i = 0; i < position.Length; ++i)
		{
			position[i].SetActive(i == index);
		}

		if (character_render_texture)
		{
			// Both avatar slots (0 and 4) focus the spine; ENCHANT and STAGE_BOSS turn off the
			// camera script and the world, and only STAGE_BOSS turns off local zoom.
			bool is_player = index == (int)CAMERA_POSITION.LOBBY_AVATAR || index == (int)CAMERA_POSITION.BOOK_AVATAR;
			bool is_custom = index == (int)CAMERA_POSITION.ENCHANT;
			bool is_stage_boss = index == (int)CAMERA_POSITION.STAGE_BOSS;

			bool camera_script_enable = !is_custom && !is_stage_boss;
			bool world_enable = !is_custom && !is_stage_boss;

			// Parenting under the anchor makes the camera_position written by SetCamera local to
			// that anchor.
			character_render_texture.transform.parent = GetPosition(index);
			character_render_texture.gameObject.SetActive(true);

			character_render_texture.uiTexture = ui_texture;
			SetCamera(character_render_texture.camera, world_enable, camera_script_enable, is_player, !is_stage_boss, index);
		}
	}

	public void ShowAllCharacter(UITexture ui_texture)
	{
		ShowAllCharacter(ui_texture, 0);
	}
		
	/// <summary>
	/// Shows the three party anchors and switches from the focus render texture to the main one,
	/// with the camera script and world on, spine focus on and local zoom off.
	/// </summary>
	public void ShowAllCharacter(UITexture ui_texture, int character_index)
	{
		for (int i = 0; i < position.Length; ++i)
		{
			position[i].SetActive(i < /* MAX_PARTY */3);
		}

		if (character_render_texture)
		{
			character_render_texture.gameObject.SetActive(false);
		}

		if (main_character_render_texture)
		{
			main_character_render_texture.gameObject.SetActive(true);
			main_character_render_texture.uiTexture = ui_texture;
			SetCamera(main_character_render_texture.camera, true, true, true, false, character_index);
		}
	}

	public void HideAllCharacter()
	{
		// Anchors are null-checked here, unlike in FocusPosition and ShowAllCharacter.
		for (int i = 0; i < position.Length; ++i)
		{
			if (position[i])
				position[i].SetActive(false);
		}

		if (character_render_texture)
		{
			character_render_texture.gameObject.SetActive(false);
		}

		if (main_character_render_texture)
		{
			main_character_render_texture.gameObject.SetActive(false);
		}

		if (CameraScript)
		{
			CameraScript.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// With the camera script on, the controller targets the slot's model, or its anchor when the
	/// slot is empty. Otherwise the focus render texture is placed directly from the per-slot
	/// position, angle and ratio.
	/// </summary>
	void SetCamera(Camera target_camera, bool camera_script_enable, bool world_enable, bool focused_spine, bool zoom_to_at_pos_offset_local_info_enable, int character_index)
	{
		focus_index = character_index;

		if(CameraScript)
			CameraScript.gameObject.SetActive(camera_script_enable);

		CameraControl camera_controller = SingletonBase<CameraMng>.Inst.controller;
		if (camera_script_enable == true)
		{
			if ( characters[character_index] )
			{
				camera_controller.zoom_to_at_pos_offset_info.focused_spine = focused_spine;
				camera_controller.zoom_to_at_pos_offset_local_info.enabled = zoom_to_at_pos_offset_local_info_enable;
				camera_controller.zoom_to_at_pos_offset_local_info.RatioSync(camera_offset_ratio[character_index]);
				camera_controller.m_vAtPos_Offset_Local = Vector3.zero;
				camera_controller.Target = characters[character_index].gameObject;
			}
			else
			{
				camera_controller.zoom_to_at_pos_offset_info.focused_spine = focused_spine;
				camera_controller.zoom_to_at_pos_offset_local_info.enabled = zoom_to_at_pos_offset_local_info_enable;
				camera_controller.zoom_to_at_pos_offset_local_info.RatioSync(camera_offset_ratio[character_index]);
				camera_controller.m_vAtPos_Offset_Local = Vector3.zero;
				camera_controller.Target = position[character_index];
			}

			camera_controller.SetTargetCharacter();
		}
		else
		{
			// With ratio z nonzero, x and y become the frustum width and height at distance
			// camera_position.z times the ratio, e.g. width 4 and ratio.x 0.25 gives x = 1; the
			// result is stored back into camera_position.
			if ( camera_offset_ratio[character_index].z != 0.0f )
			{
				camera_position[character_index].x = SingletonBase<CameraMng>.Inst.frustum.GetWidth(camera_position[character_index].z)*camera_offset_ratio[character_index].x;
				camera_position[character_index].y = SingletonBase<CameraMng>.Inst.frustum.GetHeight(camera_position[character_index].z)*camera_offset_ratio[character_index].y;
			}

			character_render_texture.transform.localPosition = camera_position[character_index];
			character_render_texture.transform.localRotation = Quaternion.Euler(camera_angle[character_index]);
		}

		// The camera and world toggle are applied on both branches.
		camera_controller.target_camera = target_camera;
		SingletonBase<CameraMng>.Inst.WorldEnable( target_camera, world_enable );
	}
}
