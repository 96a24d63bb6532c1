/*
 * Keeps every spawned Player unit in a lookup by owner id, team and slot, plus a flat list, and
 * builds those units from game data. The create methods read each owner's avatar, monster,
 * ordnance, servant, trap or guard data and pass a CreatePlayerInfo to one central CreatePlayer,
 * which can queue requests while deferral is on. That method places a CreateCharacter component
 * under a shared "Players" root object. Register and UnRegister keep the lookup and the list in
 * step, and StartAuraApply adds item, formation, siege, guild and guild-war auras to a registered
 * unit before recomputing its total ability.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using System.Linq;
using JalbeRix.Struct;

/// <summary>
/// Player register.
/// </summary>
public class PlayerRegister : SingletonBase<PlayerRegister>
{
	GameObject players_parent;//플레이어들 부모

	// 형식 : players[_PLAYER_DATA.player_id][team_id][sequence_id]
	Dictionary<uint, Dictionary<int, Dictionary<int, Player>>> players = new Dictionary<uint, Dictionary<int, Dictionary<int, Player>>>();
	/// <summary>
	/// Flat list of the same registered units, kept in step with the dictionary by Register and
	/// UnRegister and returned as the live list by GetPlayers.
	/// </summary>
	List<Player> list_players = new List<Player>();

	/// <summary>
	/// While true, CreatePlayer queues requests in create_player_infos instead of spawning;
	/// SetCreateDeferred(false) replays them.
	/// </summary>
	bool create_deferred;
	/// <summary>
	/// Pending spawn requests, replayed in insertion order and then cleared when deferral is
	/// switched off.
	/// </summary>
	List<CreatePlayerInfo> create_player_infos = new List<CreatePlayerInfo>();

	GameObject Players_Parent
	{
		get
		{
			// Unity's overloaded == also reports a destroyed object as null, so after Clear
			// destroys the root, the next access builds a new one.
			if(players_parent == null)
			{
				players_parent = new GameObject("Players");
			}
			return players_parent;
		}
	}

	#region AURA

	// ITEM ID를 이용하여 Aura를 붙여준다.
	void AddStartAura(int item_index, Player player)
	{
		if(player == null)
			return;

		// The item's dwUseSkillID is passed on as a skill index; items not found in the table add
		// nothing.
		_TABLE_ITEM item = TableManager.Inst.m_TABLE_ITEM.Find(item_index);
		if(item != null)
			AddStartAura(item.dwUseSkillID, player);
	}

	// SKILL ID를 이용하여 Aura를 붙여준다.
	void AddStartAura(uint skill_index, Player player)
	{
		if(player == null)
			return;

		// Both int and uint overloads end here, so each item or skill id becomes one AuraApply on
		// the character.
		AddStartAura(skill_index, player.character);
	}

	public void AddStartAura(uint skill_index, Character character)
	{
		if(character == null)
			return;

		_TABLE_SKILL skill = TableManager.Inst.m_TABLE_SKILL.Find(skill_index);
		if(skill == null)
			return;

		// The null source and 0 argument mark the aura as self-applied at start; RemoveStartAura
		// undoes it with the matching AuraUnApply.
		character.AuraApply(null, skill, 0, false);
	}

	public void RemoveStartAura(uint skill_index, Character character)
	{
		if(character == null)
			return;

		_TABLE_SKILL skill = TableManager.Inst.m_TABLE_SKILL.Find(skill_index);
		if(skill == null)
			return;

		character.AuraUnApply(null, skill, false);
	}

	void AddGuildSkill(Player player, int[] nGuildSkillValue)
	{
		if(player == null || player.character == null || player.character.info.ability == null || nGuildSkillValue == null || nGuildSkillValue.Length == 0)
			return;

		// 공격력, 방어력은 10개 중 2, 3번지에 있음
		player.character.info.ability.damage_weight += nGuildSkillValue[2] / 1000f;	// 공격력 1# 배율 값
		player.character.info.ability.defence_weight += nGuildSkillValue[3] / 1000f;	// 방어력 1# 배율 값
	}
	
	void RemoveGuildSkill(Player player, int[] nGuildSkillValue)
	{
		if(player == null || player.character == null || player.character.info.ability == null || nGuildSkillValue == null || nGuildSkillValue.Length == 0)
			return;
		
		// 공격력, 방어력은 10개 중 2, 3번지에 있음
		player.character.info.ability.damage_weight -= nGuildSkillValue[2] / 1000f;	// 공격력 1# 배율 값
		player.character.info.ability.defence_weight -= nGuildSkillValue[3] / 1000f;	// 방어력 1# 배율 값
	}
	
	void AddGuildwarBuff(Player player)
	{
		if(player == null || player.character == null || player.character.info.ability == null || SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng == null)
			return;

		// 현재 본인의 팀 버프. 매치인포 데이터를 갖고있다.
		List<JsonStruct.guildbuff> guildbuff_list = SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.getGuildbuffbymatchinfo();

		if(guildbuff_list == null)
			return;

		for (int count = guildbuff_list.Count, i = 0; i < count; i++)
		{
			int buffid = guildbuff_list[i].buffid;
			_TABLE_GUILD_BUFF tb_guild_buff = TableManager.Inst.m_TABLE_GUILD_BUFF.Find(buffid);
			if(tb_guild_buff != null)
			{
				// Each guild buff row holds four skill slots in dwskill; slots whose id has no
				// skill row are skipped.
				for(int j = 0;j < 4;j++)
				{
					_TABLE_SKILL skill = TableManager.Inst.m_TABLE_SKILL.Find(tb_guild_buff.dwskill[j]);
					if(skill != null)
						player.character.AuraApply(null, skill, 0, false);
				}
			}
		}
	}

	public void AddFormationAura(Character character, GameDataStruct._PLAYER_DATA player_data)
	{
		//적용시킬 진형 스킬 테이블
		_TABLE_FORMATION_SKILL tb_formation_skill = player_data.GetFormationSkillApply();
		if(tb_formation_skill != null)
		{
			//스킬로 Aura붙여준다.
			AddStartAura(tb_formation_skill.dwSkillID, character);
		}
	}

	#endregion

	public void StartAuraApply(Player player)
	{
		// 로비에서 출전/배치 할 때는 SceneMng.Scene_Number가 갱신되지 않았기 때문에 따로 검사
		if(!SingletonBase<GameDataMng>.Inst.game_in || player == null || player.character == null)
			return;

		uint player_id = player.id;
		GameDataStruct._PLAYER_DATA player_data = SingletonBase<GameDataMng>.Inst.GetPlayerData(player_id);

		// Auras are applied only when the stored player data belongs to this unit's owner id.
		if(player != null && player.character != null && player.character.info != null && player_data != null && player_data.user_data != null && player_data.user_data.dwPlayerID == player_id)
		{
			// Equipment (utility item) auras and the transform aura are added in stage and PvP
			// play only.
			if(SingletonBase<GameDataMng>.Inst.stage_in || SingletonBase<GameDataMng>.Inst.pvp_in)
			{
				//장비 스킬 - 투척기 - 전투 AURA
				for(int i = 0; i < player_data.user_data.nUtility.Length; i++)
				{
					int item_index = player_data.user_data.nUtility[i];
					AddStartAura(item_index, player);
				}
				
				// 변신
				AddStartAura(player_data.user_data.nRandomUtility, player);
			}

			if(SingletonBase<GameDataMng>.Inst.stage_in || SingletonBase<GameDataMng>.Inst.pvp_in)
			{
				// 진형 스킬 - 전투 AURA
				AddFormationAura(player.character, player_data);			
			}

			if(SingletonBase<GameDataMng>.Inst.siege_in && player.character.info.is_siege_attack_team)
			{
				// 군단전 출전 대원의 스킬
				for(int i = 0; i < 3; i++)
				{
					// Exactly three siege skill slots are read from siege_data for units on the
					// siege attack team.
					AddStartAura((uint)player_data.siege_data.SiegeWarSkill[i].nSkillID, player);
				}
			}

			// 길드 스킬 버프
			AddGuildSkill(player, player_data.user_data.GuildData.nGuildSkillValue);

			// 길드전 버프는 길드전맵이고, 군단전 탑승 및 수비 유닛
			if(SingletonBase<GameDataMng>.Inst.siege_in && SingletonBase<StageMng>.Inst.tb_stage != null && SingletonBase<StageMng>.Inst.tb_stage.is_guild_stage
			  && player.character.info.is_siege_attack_team)
			{
				AddGuildwarBuff(player);			
			}

			//AURA를 적용시켰다면 TOTAL능력치를 다시 계산해주어야한다.
			player.character.info.ability.CalcTotalAbility();
		}
	}

	public void SetIgnoreCharacterCollision(Player player)
	{
		// Walks every registered unit, the given player included, and turns off physical collision
		// between each of them and the given player.
		foreach(var value1 in players.Values)
		{
			foreach(var value2 in value1.Values)
			{
				foreach(var value3 in value2.Values)
				{
					player.character.SetIgnoreCharacterCollision(value3.character, true);
				}
			}
		}
	}

	#region REGISTER

	public void Register(Player player)
	{
		// Null input is ignored; the slot used is whatever sequence_id the player carries, unless
		// that slot is taken.
		if(player == null)
			return;

		uint id = player.id;
		int team_id = player.team_id;
		int sequence_id = player.sequence_id;

		if(!players.ContainsKey(id))
			players[id] = new Dictionary<int, Dictionary<int, Player>>();
		
		if(!players[id].ContainsKey(team_id))
			players[id][team_id] = new Dictionary<int, Player>();
		
		// 이미 있으면 등록되지 않도록 Sequence_id 재 설정
		if(players.ContainsKey(id) && players[id].ContainsKey(team_id) && players[id][team_id].ContainsKey(sequence_id))
		{
			sequence_id = players[id][team_id].Count;
			player.sequence_id = sequence_id;
		}

		// An existing entry at the final key is overwritten without notice.
		players[id][team_id][sequence_id] = player;

		if(!list_players.Contains(player))
		{
			list_players.Add(player);
		}
	}

	public void UnRegister(Player player)
	{
		if(player == null)
			return;

		uint id = player.id;
		int team_id = player.team_id;
		int sequence_id = player.sequence_id;

		// The guild skill weights are removed only while GameDataMng still exists and has data for
		// this owner.
		if(SingletonBase<GameDataMng>.Get)
		{
			// 길드 스킬 외부에서 중복 버프 처리시 사용
			var player_data = SingletonBase<GameDataMng>.Get.GetPlayerData(id);
			if(player_data != null)
			{
				RemoveGuildSkill(player, player_data.user_data.GuildData.nGuildSkillValue);
			}
		}

		// Removes only the exact slot; empty inner dictionaries are left in place.
		if(players.ContainsKey(id) && players[id].ContainsKey(team_id) && players[id][team_id].ContainsKey(sequence_id))
		{
			players[id][team_id].Remove(sequence_id);
		}

		if(list_players.Contains(player))
		{
			list_players.Remove(player);
		}
	}

	/// <summary>
	/// Returns the internal list itself, so callers see later Register and UnRegister changes.
	/// </summary>
	public List<Player> GetPlayers() { return list_players; }

	public Player GetPlayer(uint id, int team_id, int sequence_id = 0)
	{
		// Returns null unless all three keys exist; sequence_id defaults to the first slot, 0.
		if(players.ContainsKey(id) && players[id].ContainsKey(team_id) && players[id][team_id].ContainsKey(sequence_id))
		{
			return players[id][team_id][sequence_id];
		}
		return null;
	}

	public Player GetPlayerOfAvatarSerial(int avatar_serial)
	{
		// Linear scan over all registered units; the first match in dictionary order is returned,
		// null when none match.
		foreach(var value0 in players.Values)
		{
			foreach(var value1 in value0.Values)
			{
				foreach(var value2 in value1.Values)
				{
					if(value2.character.info.avatar_serial == avatar_serial)
						return value2;
				}
			}
		}

		return null;
	}
	
	/// <summary>
	/// Same scan as GetPlayerOfAvatarSerial, matched on monster_serial instead.
	/// </summary>
	public Player GetPlayerOfMonsterSerial(int monster_serial)
	{
		foreach(var value0 in players.Values)
		{
			foreach(var value1 in value0.Values)
			{
				foreach(var value2 in value1.Values)
				{
					if(value2.character.info.monster_serial == monster_serial)
						return value2;
				}
			}
		}

		return null;
	}

	#endregion

	#region CREATE PLAYER

	//군단전 - 공격팀 생성
	public void CreateSiegeAttackPlayer(uint player_id, int team_id, int team_offset)
	{
		var player_data = SingletonBase<GameDataMng>.Get.GetPlayerData(player_id);
		if(player_data == null) return;
		
		// Data for one siege attack team: one avatar and three monsters, looked up by team_id and
		// slot 0 to 2.
		_AVATAR_DATA avatar = player_data.GetAvatarBySiegeAttackTeam(team_id);
		_MONSTER_DATA monster_1 = player_data.GetMonsterBySiegeAttackTeam(team_id, 0);
		_MONSTER_DATA monster_2 = player_data.GetMonsterBySiegeAttackTeam(team_id, 1);
		_MONSTER_DATA monster_3 = player_data.GetMonsterBySiegeAttackTeam(team_id, 2);

		// 군단전 공격팀은 party id 1
		int party_id = 1;
		// Units are stored under team_id + team_offset. The avatar and first monster both ask for
		// sequence 0 and the other monsters for 1 and 2; null data is skipped by the overloads.
		CreatePlayer(party_id, player_id, team_id + team_offset, 0, avatar);
		CreatePlayer(party_id, player_id, team_id + team_offset, 0, monster_1);
		CreatePlayer(party_id, player_id, team_id + team_offset, 1, monster_2);
		CreatePlayer(party_id, player_id, team_id + team_offset, 2, monster_3);
	}

	//군단전 - 공격팀 장비 생성
	public void CreateSiegeAttackOrdnancePlayer(uint player_id, int team_id, int team_offset)
	{
		var player_data = SingletonBase<GameDataMng>.Get.GetPlayerData(player_id);
		if(player_data == null)
			return;
		
		// 군단전 공격팀은 party id 1
		int party_id = 1;
		// Three ordnance slots per team; team_offset is also passed as the owner team, so these
		// spawn as ORDNANCE support units.
		for(int j = 0; j < 3; j++)
		{
			_SIEGE_ORDNANCE_DATA ordnance = player_data.GetOrdnanceBySiegeAttackTeam(team_id, j);
			CreatePlayer(party_id, player_id, team_id + team_offset, team_offset, j, ordnance);
		}
	}

	//군단전 - 공격팀 용병 생성
	public void CreateSiegeAttackServantPlayer(uint player_id, int team_id, int team_offset)
	{
		var player_data = SingletonBase<GameDataMng>.Get.GetPlayerData(player_id);
		if(player_data == null)
			return;
		
		// 군단전 공격팀은 party id 1
		int party_id = 1;
		// Same pattern as ordnance: three servant slots, spawned as SERVANT support units owned by
		// team_offset.
		for(int j = 0; j < 3; j++)
		{
			_SIEGE_SERVANT_DATA servant = player_data.GetServantBySiegeAttackTeam(team_id, j);
			CreatePlayer(party_id, player_id, team_id + team_offset, team_offset, j, servant);
		}
	}

	//군단전 - 수비팀 생성
	public void CreateSiegeDefencePlayer(uint player_id, int team_id, int team_offset)
	{
		var player_data = SingletonBase<GameDataMng>.Get.GetPlayerData(player_id);
		if(player_data == null)
			return;
		
		_AVATAR_DATA avatar = player_data.GetAvatarBySiegeDefenceTeam(team_id);
		_MONSTER_DATA monster_1 = player_data.GetMonsterBySiegeDefenceTeam(team_id, 0);
		_MONSTER_DATA monster_2 = player_data.GetMonsterBySiegeDefenceTeam(team_id, 1);
		_MONSTER_DATA monster_3 = player_data.GetMonsterBySiegeDefenceTeam(team_id, 2);

		// 군단전 수비팀은 party id 0
		int party_id = 0;
		// Same slot layout as the attack team, but in party 0.
		CreatePlayer(party_id, player_id, team_id + team_offset, 0, avatar);
		CreatePlayer(party_id, player_id, team_id + team_offset, 0, monster_1);
		CreatePlayer(party_id, player_id, team_id + team_offset, 1, monster_2);
		CreatePlayer(party_id, player_id, team_id + team_offset, 2, monster_3);
	}

	// 군단전 함정, 경비 생성
	public void CreateSiegeTrapGuard(GameDataStruct._PLAYER_DATA player_data, uint player_id, int team_offset, int team_max, Item item)
	{
		if(player_data == null)
			return;
		
		if(item == null || item.tb_item == null)
			return;

		// The placement row key is creature type * 100 + item level, so type 3 at level 2 looks up
		// row 302.
		_TABLE_SIEGE_PLACE tb_place = TableManager.Inst.m_TABLE_SIEGE_PLACE.Find((int)item.tb_creature.dwType * 100 + item.level);
		if(tb_place == null)
			return;

		// The item's sub-path names a prefab whose CreateTransforms component gives the spawn
		// points and optional patrol routes.
		CreateTransforms create_transforms = Util.InstantiateComponent<CreateTransforms>(StringMng.Format("{0}.prefab", item.tb_item.szSubPath));
		if(create_transforms == null)
			return;

		int sequence_id = 0;
		// At most team_max slots are used, fewer if the prefab has fewer spawn transforms.
		for(int i = 0, max = Mathf.Min(team_max, create_transforms.transforms.Length); i < max; i++)
		{
			// A false entry in the placement row leaves that spawn slot empty.
			if(tb_place.bPlase[i] == false)
				continue;

			int team_id = i;
			Transform[] patrolWayPoints = null;
			// Patrol routes are optional per slot; a missing index or a null entry leaves
			// patrolWayPoints null.
			if(!Util.IsOutOfIndex(create_transforms.patrolWayPoints.Length, i))
			{
				if(create_transforms.patrolWayPoints[i] != null)
				{
					patrolWayPoints = create_transforms.patrolWayPoints[i].value;
				}
			}

			if(item.Is_Siege_Trap == true)
			{
				// Each placed slot becomes its own team, offset by team_offset, with sequence 0;
				// the spawn transform gives position and facing.
				SingletonBase<PlayerRegister>.Inst.CreatePlayer(sequence_id, player_id, team_id + team_offset, 0, item.siege_trap_data, create_transforms.transforms[i], patrolWayPoints);
			}
			else if(item.Is_Siege_Guard == true)
			{
				SingletonBase<PlayerRegister>.Inst.CreatePlayer(sequence_id, player_id, team_id + team_offset, 0, item.siege_guard_data, create_transforms.transforms[i], patrolWayPoints);
			}
		}
	}

	//길드전 - 공격팀 생성
	public void CreateGuildAttackPlayer(uint player_id, int team_id, int team_offset)
	{
		var player_data = SingletonBase<GameDataMng>.Get.GetPlayerData(player_id);
		if(player_data == null) return;
		
		// Guild-war attack teams use the same avatar plus three monster layout as siege, in party
		// 1.
		_AVATAR_DATA avatar = player_data.GetAvatarByGuildAttackTeam(team_id);
		_MONSTER_DATA monster_1 = player_data.GetMonsterByGuildAttackTeam(team_id, 0);
		_MONSTER_DATA monster_2 = player_data.GetMonsterByGuildAttackTeam(team_id, 1);
		_MONSTER_DATA monster_3 = player_data.GetMonsterByGuildAttackTeam(team_id, 2);

		// 길드전 공격팀은 party id 1
		int party_id = 1;
		CreatePlayer(party_id, player_id, team_id + team_offset, 0, avatar);
		CreatePlayer(party_id, player_id, team_id + team_offset, 0, monster_1);
		CreatePlayer(party_id, player_id, team_id + team_offset, 1, monster_2);
		CreatePlayer(party_id, player_id, team_id + team_offset, 2, monster_3);
	}
	
	//길드전 - 수비팀 생성
	public void CreateGuildDefencePlayer(uint player_id, int team_id, int team_offset)
	{
		var player_data = SingletonBase<GameDataMng>.Get.GetPlayerData(player_id);
		if(player_data == null) return;
		
		// Guild-war defence teams mirror the attack layout, in party 0.
		_AVATAR_DATA avatar = player_data.GetAvatarByGuildDefenceTeam(team_id);
		_MONSTER_DATA monster_1 = player_data.GetMonsterByGuildDefenceTeam(team_id, 0);
		_MONSTER_DATA monster_2 = player_data.GetMonsterByGuildDefenceTeam(team_id, 1);
		_MONSTER_DATA monster_3 = player_data.GetMonsterByGuildDefenceTeam(team_id, 2);

		// 길드전 수비팀은 party id 0
		int party_id = 0;
		CreatePlayer(party_id, player_id, team_id + team_offset, 0, avatar);
		CreatePlayer(party_id, player_id, team_id + team_offset, 0, monster_1);
		CreatePlayer(party_id, player_id, team_id + team_offset, 1, monster_2);
		CreatePlayer(party_id, player_id, team_id + team_offset, 2, monster_3);
	}

	public bool CreatePlayer(int party_id, uint player_id, int team_id)
	{
		// Returns false when there is no player data or the team has no avatar; missing monsters
		// do not change the result.
		bool result = false;

		var player_data = SingletonBase<GameDataMng>.Get.GetPlayerData(player_id);
		if(player_data == null) return result;

		// 3:3 전투는 파트너 슬롯을 사용 하지 않는다.
		if(SingletonBase<GameDataMng>.Inst.pvp_3_3_in)
		{
			// In 3v3 PvP only the avatar in slot 0 is spawned; partner slots stay empty.
			_AVATAR_DATA avatar = player_data.GetAvatarByTeam(team_id);
			CreatePlayer(party_id, player_id, team_id, 0, avatar);
			
			result = (avatar != null);
		}
		else
		{
			_AVATAR_DATA avatar = player_data.GetAvatarByTeam(team_id);
			_MONSTER_DATA monster_1 = player_data.GetMonster_1(team_id);
			_MONSTER_DATA monster_2 = player_data.GetMonster_2(team_id);
			
			// Standard layout: avatar in slot 0, then the two monsters in slots 1 and 2.
			CreatePlayer(party_id, player_id, team_id, 0, avatar);
			CreatePlayer(party_id, player_id, team_id, 1, monster_1);
			CreatePlayer(party_id, player_id, team_id, 2, monster_2);
			
			result = (avatar != null);
		}

		return result;
	}

	void CreatePlayer(int party_id, uint player_id, int team_id, int sequence_id, _AVATAR_DATA avatar)
	{
		// Null data is skipped; the avatar id is the creature table index and its serial is
		// carried through.
		if(avatar != null)
			SingletonBase<PlayerRegister>.Inst.CreatePlayer(new CreatePlayerInfo(avatar.nAvatarID, party_id, player_id, team_id, sequence_id, avatar.nSerial));
	}
	
	void CreatePlayer(int party_id, uint player_id, int team_id, int sequence_id, _MONSTER_DATA monster)
	{
		if(monster != null)
			SingletonBase<PlayerRegister>.Inst.CreatePlayer(new CreatePlayerInfo(monster.nMonsterID, party_id, player_id, team_id, sequence_id, monster.nSerial));
	}

	public void CreatePlayer(int party_id, uint player_id, int team_id, int sequence_id, _SIEGE_TRAP_DATA trap, Transform transform, Transform[] patrolWayPoints)
	{
		if(trap != null)
			SingletonBase<PlayerRegister>.Inst.CreatePlayer(new CreatePlayerInfo(trap.nMonsterID, party_id, player_id, team_id, sequence_id, trap.nSerial, transform.position, transform.forward, patrolWayPoints));
	}
	
	public void CreatePlayer(int party_id, uint player_id, int team_id, int sequence_id, _SIEGE_GUARD_DATA guard, Transform transform, Transform[] patrolWayPoints)
	{
		if(guard != null)
			SingletonBase<PlayerRegister>.Inst.CreatePlayer(new CreatePlayerInfo(guard.nMonsterID, party_id, player_id, team_id, sequence_id, guard.nSerial, transform.position, transform.forward, patrolWayPoints));
	}
	public void CreatePlayer(int party_id, uint player_id, int team_id, int owner_team_id, int sequence_id, _SIEGE_ORDNANCE_DATA ordnance)
	{
		if(ordnance != null)
			SingletonBase<PlayerRegister>.Inst.CreatePlayer(new CreatePlayerInfo(ordnance.nMonsterID, party_id, player_id, team_id, sequence_id, ordnance.nSerial, true, owner_team_id, SupportPlayerController.TYPE.ORDNANCE));
	}

	public void CreatePlayer(int party_id, uint player_id, int team_id, int owner_team_id, int sequence_id, _SIEGE_SERVANT_DATA servant)
	{
		if(servant != null)
			SingletonBase<PlayerRegister>.Inst.CreatePlayer(new CreatePlayerInfo(servant.nMonsterID, party_id, player_id, team_id, sequence_id, servant.nSerial, true, owner_team_id, SupportPlayerController.TYPE.SERVANT));
	}

	public void CreatePlayer(CreatePlayerInfo create_player_info)
	{
		// The PlayerControllerMng call runs before the deferral check, so it happens both when a
		// request is queued and again when it is replayed.
		if(create_player_info.support_type == SupportPlayerController.TYPE.DEFAULT)
		{
			SingletonBase<PlayerControllerMng>.Inst.Create(create_player_info.player_id, create_player_info.team_id);
		}
		else
		{
			SingletonBase<PlayerControllerMng>.Inst.CreateSupport(create_player_info.player_id, create_player_info.team_id, create_player_info.owner_team_id, create_player_info.support_type);
		}
		
		// Entries with a creature index of 0 or less, or whose owner has no player data, spawn
		// nothing.
		if(create_player_info == null || create_player_info.creature_table_index <= 0)
			return;

		if(!SingletonBase<GameDataMng>.Inst.players.ContainsKey(create_player_info.player_id))
			return;

		GameDataStruct._PLAYER_DATA player_data = SingletonBase<GameDataMng>.Inst.GetPlayerData(create_player_info.player_id);
		if(player_data == null)
			return;

		if(create_deferred)
		{
			create_player_infos.Add(create_player_info);
		}
		else
		{
			GameDataStruct.MULTI_PLAY_PLAYER_DATA multi_play_player_data = SingletonBase<GameDataMng>.Inst.GetMultiPlayPlayerData(create_player_info.player_id);
			// With multiplayer data, HP and position come from its arrays indexed by sequence_id;
			// without it, HP is -1 and the request's own position is used.
			int hp = create_player_info.GetHP(multi_play_player_data);
			Vector3 position = create_player_info.GetPosition(multi_play_player_data);
			
			var created_player_obj = new GameObject("create_player");

			// Every spawned unit goes under the shared root, so SetActive and Clear affect all of
			// them together.
			created_player_obj.transform.parent = Players_Parent.transform;
			created_player_obj.transform.position = position;
			created_player_obj.transform.forward = create_player_info.forward;

			//생성 정보
			CreateCharacter create_character = created_player_obj.AddComponent<CreateCharacter>();
			create_character.player = true;
			create_character.creature_table_index = create_player_info.creature_table_index;

			create_character.party_id = create_player_info.party_id;
			create_character.player_id = create_player_info.player_id;
			create_character.team_id = create_player_info.team_id;
			create_character.sequence_id = create_player_info.sequence_id;

			create_character.serial = create_player_info.serial;
			// Level 0 and the HP value are handed to CreateCharacter as they stand; how 0 and -1
			// are read depends on CreateCharacter.
			create_character.creature_level = 0;
			create_character.hp = hp;

			create_character.patrolWayPoints = create_player_info.patrolWayPoints;

			//생성.
			create_character.Create(true);
		}
	}

	public void ParentRestore(uint id, int team_id, int sequence_id)
	{
		Player player = GetPlayer(id, team_id, sequence_id);
		// Nothing is done if the unit is missing or already under the root.
		if(player == null || player.cached_transform.parent == Players_Parent.transform)
			return;

		float scale = 1f;
		if(player.character.info.tb_creature != null)
		{
			// The unit is re-parented with a uniform scale from the creature's fUnitsize, or 1
			// when it has no creature row.
			scale = player.character.info.tb_creature.fUnitsize;
		}

		player.cached_transform.parent = Players_Parent.transform;
		player.cached_transform.localScale = new Vector3(scale, scale, scale);
	}

	public void SetCreateDeferred(bool deferred)
	{
		create_deferred = deferred;
		// Turning deferral off replays every queued request in order, then empties the queue;
		// turning it on only sets the flag.
		if(!create_deferred)
		{
			for(int i = 0; i < create_player_infos.Count; i++)
			{
				CreatePlayerInfo createPlayerInfo = create_player_infos[i];
				if(createPlayerInfo != null)
					CreatePlayer(createPlayerInfo);
			}
			create_player_infos.Clear();
		}
	}

	#endregion

	#region REMOVE PLAYER

	public void Remove(uint player_id)
	{
		// Tries teams 0 to 9 and slots 0 to 3 for this owner; units outside that range are not
		// removed here.
		for(int team_id = 0; team_id < 10; ++team_id)
		{
			for(int sequence_id = 0, max = 4; sequence_id < max; ++sequence_id)
			{
				Remove(player_id, team_id, sequence_id);
			}
		}
	}
	
	public void Remove(uint player_id, int team_id)
	{
		// Tries slots 0 to 3 for one team.
		for(int sequence_id = 0, max = 4; sequence_id < max; ++sequence_id)
		{
			Remove(player_id, team_id, sequence_id);
		}
	}

	public void Remove(uint player_id, int team_id, int sequence_id)
	{
		Player player = GetPlayer(player_id, team_id, sequence_id);
		// Destroys the unit's GameObject at once; it is removed from the lookup only if UnRegister
		// runs as part of that destruction.
		if(player)
			Object.DestroyImmediate(player.gameObject);
	}

	public void SetActive(bool active)
	{
		// Shows or hides every spawned unit at once through the shared root.
		if(Players_Parent)
			Players_Parent.SetActive(active);
	}

	#endregion


	// ONLY 3:3  PVP
	// CharacterMng.SortByDistanceInfo에 player.character추가
	public void AddSortByDistanceInfo(List<CharacterMng.SortByDistanceInfo> list_sort_distance, Player player_compare)
	{
		if(player_compare == null)
			return;

		foreach(var value1 in players.Values)
		{
			foreach(var value2 in value1.Values)
			{
				foreach(var value3 in value2.Values)
				{
					// Skips the compared player's own party, disabled or inactive units, traps and
					// dead units.
					if(value3 == null || !value3.enabled == true || value3.character == null || value3.party_id == player_compare.party_id || !value3.gameObject.activeInHierarchy || value3.character.IsTrap() || value3.character.IsDie())
						continue;

					CharacterMng.SortByDistanceInfo new_sort_info = new CharacterMng.SortByDistanceInfo();
					// Each entry is built from the candidate's character and the compared player's
					// current position.
					new_sort_info.Set(value3.character, player_compare.cached_transform.position);
					list_sort_distance.Add(new_sort_info);
				}
			}
		}
	}

	public void Clear()
	{
		// Destroys the root and its spawned units; the root is rebuilt the next time
		// Players_Parent is read.
		Object.DestroyImmediate(players_parent);
	}

	void OnLevelWasLoaded(int level)
	{
		// Only a load of the Lobby scene clears the lookup; list_players and the deferred queue
		// are left as they are.
		if(Application.loadedLevelName == SceneChanger.Scene_Number.Lobby.ToString())
		{
			players.Clear();
		}
	}

	/// <summary>
	/// A single spawn request; position, forward and patrolWayPoints apply only when no multiplayer
	/// data overrides them.
	/// </summary>
	public class CreatePlayerInfo
	{
		public int creature_table_index;
		public int party_id;
		public uint player_id;
		public int team_id;
		public int sequence_id;
		public int serial;
		public Vector3 position;
		public Vector3 forward;
		public Transform[] patrolWayPoints;
		public bool isMine;
		public bool useEquip;

		public int owner_team_id;
		public SupportPlayerController.TYPE support_type;

		/// <summary>
		/// For table-driven spawns: position defaults to the origin, facing to Vector3.forward, and
		/// patrolWayPoints stays null.
		/// </summary>
		public CreatePlayerInfo(int _creature_table_index, int _party_id, uint _player_id, int _team_id, int _sequence_id, int _serial, bool _isMine = true, int _owner_team_id = 0, SupportPlayerController.TYPE _support_type = SupportPlayerController.TYPE.DEFAULT, bool useEquip = false)
		{
			creature_table_index = _creature_table_index;
			party_id = _party_id;
			player_id = _player_id;
			team_id = _team_id;
			sequence_id = _sequence_id;
			serial = _serial;
			position = Vector3.zero;
			forward = Vector3.forward;

			isMine = _isMine;
			this.useEquip = useEquip;

			owner_team_id = _owner_team_id;
			support_type = _support_type;
		}

		/// <summary>
		/// For placed spawns (traps and guards) that take position, facing and patrol route from a
		/// scene transform; useEquip stays false.
		/// </summary>
		public CreatePlayerInfo(int _creature_table_index, int _party_id, uint _player_id, int _team_id, int _sequence_id, int _serial, 
		                        Vector3 _position, Vector3 _forward, Transform[] _patrolWayPoints, bool _isMine = true, int _owner_team_id = 0, SupportPlayerController.TYPE _support_type = SupportPlayerController.TYPE.DEFAULT)
		{
			creature_table_index = _creature_table_index;
			party_id = _party_id;
			player_id = _player_id;
			team_id = _team_id;
			sequence_id = _sequence_id;
			serial = _serial;
			position = _position;
			forward = _forward;
			patrolWayPoints = _patrolWayPoints;
			isMine = _isMine;

			owner_team_id = _owner_team_id;
			support_type = _support_type;
		}

		/// <summary>
		/// Reads HP for this request's slot from the multiplayer data, or returns -1 when there is
		/// none.
		/// </summary>
		public int GetHP(GameDataStruct.MULTI_PLAY_PLAYER_DATA multi_play_player_data)
		{
			if(multi_play_player_data == null)
				return -1;
			else
				return multi_play_player_data.hps[sequence_id];
		}

		/// <summary>
		/// Uses the multiplayer position for this slot when present, otherwise the position stored
		/// at construction.
		/// </summary>
		public Vector3 GetPosition(GameDataStruct.MULTI_PLAY_PLAYER_DATA multi_play_player_data)
		{
			if(multi_play_player_data == null)
				return position;
			else
				return multi_play_player_data.positions[sequence_id];
		}
	}
}
