/*
 * Builds client requests for multiplayer rooms, dungeons, siege and guild wars, monster items,
 * tutorials and combining, plus the room master's broadcasts of in-game actions, and sends them to
 * the server. Most methods get a typed packet from CreateSendPacket, fill it from their arguments
 * or from the GameDataMng, UIMng and PlayerRegister singletons, then pass it to Send with its nID
 * and two zeros. The two beat methods hand the packet straight to Socket.Send instead. The ready
 * and dungeon-enter requests first gate on UIMng.Check_Game_Start and return without sending when
 * it fails. Send_Dungeon_Load and Send_Change_Tutorial_State also write shared GameDataMng state
 * as a side effect.
 */
using UnityEngine;
using static JalbeRix.Protocol;
using JalbeRix.Struct;

public sealed partial class PacketManager
{
	public void Send_Multi_Play_KickOut(uint dwPlayerID)
	{
		_PACKET_CLIENT_SERVER_MULTIPLAY_KICKOUT packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_MULTIPLAY_KICKOUT>();
		packet.dwPlayerID = dwPlayerID;
		// Nearly every request in this file ends with this same call, passing the packet's own nID
		// and zeros for the last two arguments.
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Multi_Play_Ready(int[] nUseUtility, bool check_arena_ticket)
	{
		// Check_Game_Start gets the current stage index, the arena-ticket flag, whether the local
		// player is room master, and true. On false the ready packet is never built, and
		// OnImportantEnable(true) runs before returning.
		if (!SingletonBase<UIMng>.Inst.Check_Game_Start((int)SingletonBase<GameDataMng>.Inst.stage_table_index, check_arena_ticket, SingletonBase<GameDataMng>.Inst.multi_play_data.IsRoomMaster(), true))
		{
			SingletonBase<UIMng>.Inst.OnImportantEnable(true);

			return;
		}

		// nTicketType is written only after the check passes, so a rejected ready keeps the
		// previous value. True maps to 0 and false to 1; for example check_arena_ticket = false
		// stores 1.
		SingletonBase<GameDataMng>.Inst.nTicketType = check_arena_ticket ? 0 : 1;

		_PACKET_CLIENT_SERVER_MULTIPLAY_READY packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_MULTIPLAY_READY>();
		// The caller's array is assigned as it is. Its length is not checked or copied here.
		packet.nUseUtility = nUseUtility;
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Multi_Play_Kill(uint dwPlayerID, uint dwDeadPlayerID)
	{
		_PACKET_CLIENT_SERVER_MULTIPLAY_KILL packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_MULTIPLAY_KILL>();
		packet.dwPlayerID = dwPlayerID;
		packet.dwDeadPlayerID = dwDeadPlayerID;
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Multi_Play_Arena(int nArenaID)
	{
		_PACKET_CLIENT_SERVER_MULTIPLAY_ARENA packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_MULTIPLAY_ARENA>();
		packet.nArenaID = nArenaID;
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Multi_Play_Load()
	{
		_PACKET_CLIENT_SERVER_MULTIPLAY_LOAD packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_MULTIPLAY_LOAD>();
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_PVP(uint dwPlayerID)
	{
		// Delegates to the match request with the fixed arguments 400010 and 0, forwarding
		// dwPlayerID as the third argument.
		this.Send_Multi_Play_Match(400010, 0, dwPlayerID);
	}

	// Dungeon
	public void Send_Dungeon_Enter(int nDungeonID, int nObserve)
	{
		// Unlike the ready request, this check uses the single-argument overload with the agora
		// stage number rather than stage_table_index.
		if (!SingletonBase<UIMng>.Inst.Check_Game_Start(SingletonBase<UIMng>.Inst.GetAgoraStageNumber()))
		{
			SingletonBase<UIMng>.Inst.OnImportantEnable(true);

			return;
		}
		// The two paths set opposite values: true when the check fails and the method returns,
		// false just before the enter packet is sent.
		SingletonBase<UIMng>.Inst.OnImportantEnable(false);

		_PACKET_CLIENT_SERVER_DUNGEON_ENTER packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_DUNGEON_ENTER>();
		packet.nDungeonID = nDungeonID;
		packet.nObserve = nObserve;
		this.Send(packet.nID, packet, 0, 0);
	}

	////////////////////////////////////////////////////////////

	public void Send_Dungeon_Load()
	{
		_PACKET_CLIENT_SERVER_DUNGEON_LOAD packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_DUNGEON_LOAD>();
		// player_id and team_id are cached because they are needed both for the packet fields and
		// for every PlayerRegister lookup in the loop below.
		uint player_id = SingletonBase<GameDataMng>.Inst.cur_player_id;
		int team_id = SingletonBase<GameDataMng>.Inst.cur_team_id;
		// The stage table index doubles as the dungeon ID and is cast to int for the packet.
		packet.nDungeonID = (int)SingletonBase<GameDataMng>.Inst.stage_table_index;
		packet.DungeonPlayer.nTeam = team_id;
		packet.DungeonPlayer.nObserve = (int)SingletonBase<GameDataMng>.Inst.cur_observer;
		packet.DungeonPlayer.nBattleID = (int)SingletonBase<GameDataMng>.Inst.cur_party_id;
		packet.DungeonPlayer.dwPlayerID = SingletonBase<GameDataMng>.Inst.cur_player_id;
		// The main sequence ID starts at 0, while the support and vehicle sequence IDs start at
		// -1. Each of the three has its own single-field request further down.
		packet.DungeonPlayer.nCurSequenceID = 0;
		packet.DungeonPlayer.nCurSupportSequenceID = -1;
		packet.DungeonPlayer.nCurVehicleSequenceID = -1;
		{
			// The slot count comes from nHP, and the loop indexes vPosition with the same i.
			// vPosition must therefore hold at least as many entries as nHP.
			int max_count = packet.DungeonPlayer.nHP.Length;
			for (int i = 0; i < max_count; ++i)
			{
				// Each slot i is looked up as a separate registered player of this player and
				// team. A null result skips the slot, leaving its position and HP as
				// CreateSendPacket produced them. For example, with nHP.Length 3 and only slots 0
				// and 1 registered, slot 2 goes out unchanged.
				Player player = SingletonBase<PlayerRegister>.Inst.GetPlayer(player_id, team_id, i);
				if (player != null)
				{
					// Position is written in place into the slot through ref, and HP is read from
					// the character's ability data.
					Util.To_VECTOR3(player.transform.position, ref packet.DungeonPlayer.vPosition[i]);
					packet.DungeonPlayer.nHP[i] = player.character.info.ability.hp;
				}
			}
		}
		// The completed DungeonPlayer entry is recorded in multi_play_data before the packet is
		// sent.
		SingletonBase<GameDataMng>.Inst.multi_play_data.Add(packet.DungeonPlayer);
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Dungeon_Change_Player(int nCurSequenceID)
	{
		_PACKET_CLIENT_SERVER_DUNGEON_CHANGE packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_DUNGEON_CHANGE>();
		packet.nCurSequenceID = nCurSequenceID;
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Dungeon_Summon_Player(int nCurSupportSequenceID)
	{
		_PACKET_CLIENT_SERVER_DUNGEON_SUPPORT packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_DUNGEON_SUPPORT>();
		packet.nCurSupportSequenceID = nCurSupportSequenceID;
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Dungeon_Ride_Player(int nCurVehicleSequenceID)
	{
		_PACKET_CLIENT_SERVER_DUNGEON_RIDE packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_DUNGEON_RIDE>();
		packet.nCurVehicleSequenceID = nCurVehicleSequenceID;
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Dungeon_Move(uint player_id, int sequence_id, Vector3 vPosition)
	{
		_PACKET_CLIENT_SERVER_DUNGEON_MOVE packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_DUNGEON_MOVE>();
		packet.dwPlayerID = player_id;
		packet.nSequenceID = sequence_id;
		// The Unity position is converted into the packet's vector type, written directly into the
		// packet field through ref.
		Util.To_VECTOR3(vPosition, ref packet.vPosition);
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Dungeon_Damage(int nEnemyID, int nDamage, int nKill)
	{
		// Negative enemy IDs are dropped without sending anything. For example, -1 returns
		// immediately, while 0 is sent normally.
		if (nEnemyID < 0) return;
		_PACKET_CLIENT_SERVER_DUNGEON_DAMAGE packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_DUNGEON_DAMAGE>();
		packet.nEnemyID = nEnemyID;
		packet.nDamage = nDamage;
		packet.nKill = nKill;	// 1이면 이번 타격으로 몬스터가 죽었다
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Dungeon_HP(bool is_player, int sequence_id, int hp)
	{
		_PACKET_CLIENT_SERVER_DUNGEON_HP packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_DUNGEON_HP>();
		// The boolean is encoded inverted relative to its name: is_player true sends 0, false
		// sends 1.
		packet.nType = is_player ? 0 : 1;
		packet.nSequenceID = sequence_id;
		packet.nHP = hp;
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Dungeon_Kill_Player(uint dwPlayerID, uint dwDeadPlayerID)
	{
		_PACKET_CLIENT_SERVER_DUNGEON_KILL_PLAYER packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_DUNGEON_KILL_PLAYER>();
		packet.dwPlayerID = dwPlayerID;
		packet.dwDeadPlayerID = dwDeadPlayerID;
		// Both nicknames are looked up by player ID and copied into fixed byte fields.
		// GetPlayerData must return data for both dwPlayerID and dwDeadPlayerID, because nick_name
		// is read from the result directly.
		StringMng.StringToByte(SingletonBase<GameDataMng>.Inst.GetPlayerData(dwPlayerID).nick_name, ref packet.szNickName);
		StringMng.StringToByte(SingletonBase<GameDataMng>.Inst.GetPlayerData(dwDeadPlayerID).nick_name, ref packet.szDeadNickName);
		this.Send(packet.nID, packet, 0, 0);
	}

	////////////////////////////////////////////////////////////

	public void Send_Siege_War()
	{
		_PACKET_CLIENT_SERVER_SIEGEWAR packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_SIEGEWAR>();
		this.Send(packet.nID, packet, 0, 0);
	}
	public void Send_Siege_War_Arrange(_SIEGEWAR_TEAM[] SiegeWarAttack, _SIEGEWAR_TEAM[] SiegeWarDefence)
	{
		_PACKET_CLIENT_SERVER_SIEGEWAR_ARRANGE packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_SIEGEWAR_ARRANGE>();
		// Both team arrays are assigned to the packet as given, with no length or content check in
		// this method.
		packet.SiegeWarAttack = SiegeWarAttack;
		packet.SiegeWarDefence = SiegeWarDefence;
		this.Send(packet.nID, packet, 0, 0);
	}
	public void Send_Siege_War_Collect(int nSlot)
	{
		_PACKET_CLIENT_SERVER_SIEGEWAR_COLLECT packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_SIEGEWAR_COLLECT>();
		packet.nSlot = nSlot;
		this.Send(packet.nID, packet, 0, 0);
	}
	public void Send_Siege_War_Harvest(int nType)
	{
		_PACKET_CLIENT_SERVER_SIEGEWAR_HARVEST packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_SIEGEWAR_HARVEST>();
		packet.nType = nType;	// 1이면 전체 수확, 0이면 base지역 수확
		this.Send(packet.nID, packet, 0, 0);
	}
	public void Send_Siege_War_Skill(int nSkillID)
	{
		_PACKET_CLIENT_SERVER_SIEGEWAR_SKILL packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_SIEGEWAR_SKILL>();
		packet.nSkillID = nSkillID;
		this.Send(packet.nID, packet, 0, 0);
	}
	public void Send_Siege_War_Search(uint dwPlayerID)
	{
		_PACKET_CLIENT_SERVER_SIEGEWAR_SEARCH packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_SIEGEWAR_SEARCH>();
		packet.dwPlayerID = dwPlayerID;
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Equip_Monster_Item(int nSerial, int nItemSerial)
	{
		_PACKET_CLIENT_SERVER_EQUIP_MONSTER_ITEM packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_EQUIP_MONSTER_ITEM>();
		packet.nSerial = nSerial;
		packet.nItemSerial = nItemSerial;
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_UnEquip_Monster_Item(int nSerial, int nItemSerial)
	{
		_PACKET_CLIENT_SERVER_UNEQUIP_MONSTER_ITEM packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_UNEQUIP_MONSTER_ITEM>();
		packet.nSerial = nSerial;
		packet.nItemSerial = nItemSerial;
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Swap_Monster_Item(int nSerial, int nItemSerial, int nChangeItemSerial)
	{
		_PACKET_CLIENT_SERVER_SWAP_MONSTER_ITEM packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_SWAP_MONSTER_ITEM>();
		packet.nSerial = nSerial;
		packet.nItemSerial = nItemSerial;
		packet.nChangeItemSerial = nChangeItemSerial;
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_GuildwarTeamSetting(_SIEGEWAR_TEAM[] GuildWarAttackTeam, _SIEGEWAR_TEAM[] GuildwarDefenceTeam)
	{
		_PACKET_CLIENT_SERVER_GUILD_WAR_SET_TEAM packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_GUILD_WAR_SET_TEAM>();
		// Same shape as the siege arrangement request: the attack and defence team arrays are
		// assigned unchanged.
		packet.GuildWarAttackTeam = GuildWarAttackTeam;
		packet.GuildwarDefenceTeam = GuildwarDefenceTeam;
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Guildwar_Search(uint playerid, int nType)
	{
		// The loading display is started before the packet is built. Nothing in this method stops
		// it again.
		SingletonBase<UILoading>.Inst.StartLoading();
		_PACKET_CLIENT_SERVER_GUILDWAR_SEARCH packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_GUILDWAR_SEARCH>();
		packet.dwPlayerID = playerid;
		packet.nType = nType;
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Guildwar_GiveToken(int nBuffID, int nBuffIndex, int nTokenCount)
	{
		_PAKCET_CLIENT_SERVER_GUILDWAR_GIVE_TOKEN packet = this.CreateSendPacket<_PAKCET_CLIENT_SERVER_GUILDWAR_GIVE_TOKEN>();
		packet.nBuffID = nBuffID;
		packet.nBuffIndex = nBuffIndex;
		packet.nTokenCount = nTokenCount;
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Guildwar_Reward()
	{
		_PACKET_CLIENT_SERVER_GUILDWAR_REWARD packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_GUILDWAR_REWARD>();
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Refresh_Limit()
	{
		_PACKET_CLIENT_SERVER_SHOP_LIMIT_COUNT packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_SHOP_LIMIT_COUNT>();
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_State()
	{
		_PACKET_CLIENT_SERVER_STATE packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_STATE>();
		// The packet is created before this guard. With no my_player, or one with an empty avatars
		// list, the method returns and that packet is never sent.
		if (SingletonBase<GameDataMng>.Inst.my_player == null || SingletonBase<GameDataMng>.Inst.my_player.avatars.Count == 0)
		{
			return;
		}
		// The flags are tested in a fixed priority order, so the first true one wins: lobby 0,
		// character creation 1, agora 2, normal stage 3, party stage 4, siege 5. For example,
		// lobby_in and agora_in both true yields 0. If no flag is set, nState keeps the value
		// CreateSendPacket gave it.
		if (SingletonBase<GameDataMng>.Inst.lobby_in)
		{
			packet.nState = 0;
		}
		else if (SingletonBase<GameDataMng>.Inst.character_create_in)
		{
			packet.nState = 1;
		}
		else if (SingletonBase<GameDataMng>.Inst.agora_in)
		{
			packet.nState = 2;
		}
		else if (SingletonBase<GameDataMng>.Inst.normal_stage_in)
		{
			packet.nState = 3;
		}
		else if (SingletonBase<GameDataMng>.Inst.party_stage_in)
		{
			packet.nState = 4;
		}
		else if (SingletonBase<GameDataMng>.Inst.siege_in)
		{
			packet.nState = 5;
		}
		// Only the three in-stage codes 3, 4 and 5 are affected by is_game_end, and an ended game
		// reports the lobby code 0 instead. For example, party_stage_in with is_game_end true
		// sends 0. Codes 0 to 2 ignore is_game_end.
		if (packet.nState == 3 || packet.nState == 4 || packet.nState == 5)
		{
			if (SingletonBase<GameDataMng>.Inst.is_game_end)
			{
				packet.nState = 0;
			}
		}
		// The current play key from GameDataMng goes with every state report.
		packet.dwPlayKey = SingletonBase<GameDataMng>.Inst.dwPlayKey;
		
		this.Send(packet.nID, packet, 0, 0);
	}

	////////////////////////////////////////////////////////////

	///// Broadcast : 방장 --> 클라이언트
	public void Send_Broadcast_Create_Player_Controller(uint player_id, int team_id)
	{
		_PACKET_CREATE_PLAYER_CONTROLLER packet = this.CreateSendPacket<_PACKET_CREATE_PLAYER_CONTROLLER>();
		// This packet carries player_id and team_id as flat fields, with no sequence ID.
		packet.player_id = player_id;
		packet.team_id = team_id;
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Broadcast_Create_Player(uint player_id, int team_id, int sequence_id, int party_id, int creature_id, int avatar_serial, int monster_serial)
	{
		_PACKET_CREATE_PLAYER packet = this.CreateSendPacket<_PACKET_CREATE_PLAYER>();
		// Identity (player, team, sequence) sits in the nested player_info, while party, creature,
		// avatar serial and monster serial are top-level packet fields.
		packet.player_info.player_id = player_id;
		packet.player_info.team_id = team_id;
		packet.player_info.sequence_id = sequence_id;

		packet.party_id = party_id;
		packet.creature_id = creature_id;
		packet.avatar_serial = avatar_serial;
		packet.monster_serial = monster_serial;
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Broadcast_Change_Player(uint player_id, int team_id, int sequence_id)
	{
		_PACKET_CHANGE_PLAYER packet = this.CreateSendPacket<_PACKET_CHANGE_PLAYER>();
		// Change, summon and ride all share the player_info layout with a sequence ID, so a
		// receiver can identify which character of the player is meant.
		packet.player_info.player_id = player_id;
		packet.player_info.team_id = team_id;
		packet.player_info.sequence_id = sequence_id;
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Broadcast_Summon_Player(uint player_id, int team_id, int sequence_id)
	{
		_PACKET_SUMMON_PLAYER packet = this.CreateSendPacket<_PACKET_SUMMON_PLAYER>();
		packet.player_info.player_id = player_id;
		packet.player_info.team_id = team_id;
		packet.player_info.sequence_id = sequence_id;
		this.Send(packet.nID, packet, 0, 0);
	}


	public void Send_Broadcast_Summon_Stop_Player(uint player_id, int team_id)
	{
		_PACKET_SUMMON_STOP_PLAYER packet = this.CreateSendPacket<_PACKET_SUMMON_STOP_PLAYER>();
		// Unlike the summon broadcast, stopping a summon carries only player and team IDs, with no
		// sequence ID.
		packet.player_id = player_id;
		packet.team_id = team_id;
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Broadcast_Ride_Player(uint player_id, int team_id, int sequence_id)
	{
		_PACKET_RIDE_PLAYER packet = this.CreateSendPacket<_PACKET_RIDE_PLAYER>();
		packet.player_info.player_id = player_id;
		packet.player_info.team_id = team_id;
		packet.player_info.sequence_id = sequence_id;
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Broadcast_Set_Active(Character character, bool is_active)
	{
		_PACKET_SET_ACTIVE packet = this.CreateSendPacket<_PACKET_SET_ACTIVE>();
		// To_CHARACTER_INFO is passed the packet's field without ref, unlike the To_VECTOR3 calls,
		// which pass theirs by ref.
		Util.To_CHARACTER_INFO(character, packet.character_info);
		packet.is_active = is_active;
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Broadcast_Warp(Character character, Vector3 position, Vector3 forward, bool on_floor)
	{
		_PACKET_WARP packet = this.CreateSendPacket<_PACKET_WARP>();
		Util.To_CHARACTER_INFO(character, packet.character_info);
		Util.To_VECTOR3(position, ref packet.position);
		Util.To_VECTOR3(forward, ref packet.forward);
		packet.on_floor = on_floor;
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Broadcast_Emotion(Character character, int emotion_index)
	{
		_PACKET_EMOTION packet = this.CreateSendPacket<_PACKET_EMOTION>();
		Util.To_CHARACTER_INFO(character, packet.character_info);
		packet.emotion_index = emotion_index;
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Broadcast_Move(bool is_player, uint player_id, int team_id, int sequence_id, Vector3 position, bool ignore_move_command, bool immediate_rotation, bool move_interpolation)
	{
		_PACKET_MOVE packet = this.CreateSendPacket<_PACKET_MOVE>();
		// Character identity is filled field by field from plain arguments instead of from a
		// Character, so a move can be broadcast from just the player, team and sequence IDs.
		packet.character_info.is_player = is_player;
		packet.character_info.player_id = player_id;
		packet.character_info.team_id = team_id;
		packet.character_info.sequence_id = sequence_id;
		Util.To_VECTOR3(position, ref packet.position);
		// The three flags travel with the position unchanged. Their effect depends on how the
		// receiver applies the move.
		packet.ignore_move_command = ignore_move_command;
		packet.immediate_rotation = immediate_rotation;
		packet.move_interpolation = move_interpolation;
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Broadcast_Attack(Character attacker, Character target, Vector3 position, Vector3 direction, bool auto_aming)
	{
		_PACKET_ATTACK packet = this.CreateSendPacket<_PACKET_ATTACK>();
		// Attacker and target are converted into separate info fields, and both Character
		// arguments are passed to the converter.
		Util.To_CHARACTER_INFO(attacker, packet.attacker_info);
		Util.To_CHARACTER_INFO(target, packet.target_info);
		Util.To_VECTOR3(position, ref packet.position);
		Util.To_VECTOR3(direction, ref packet.direction);
		packet.auto_aming = auto_aming;
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Broadcast_Skill(Character attacker, Character target, Vector3 position, Vector3 direction, bool auto_aming, int book_index, int combo_index)
	{
		_PACKET_SKILL packet = this.CreateSendPacket<_PACKET_SKILL>();
		// Carries the same attacker, target, position, direction and aiming data as the attack
		// broadcast, plus the book and combo indexes that pick the skill.
		Util.To_CHARACTER_INFO(attacker, packet.attacker_info);
		Util.To_CHARACTER_INFO(target, packet.target_info);
		Util.To_VECTOR3(position, ref packet.position);
		Util.To_VECTOR3(direction, ref packet.direction);
		packet.auto_aming = auto_aming;
		packet.book_index = book_index;
		packet.combo_index = combo_index;
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Broadcast_Skill_End(Character character, int book_index, int combo_index)
	{
		_PACKET_SKILL_END packet = this.CreateSendPacket<_PACKET_SKILL_END>();
		// The book and combo indexes here identify which skill step is ending.
		Util.To_CHARACTER_INFO(character, packet.character_info);
		packet.book_index = book_index;
		packet.combo_index = combo_index;
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Broadcast_Skill_Book_Offset(Character character, int offset)
	{
		_PACKET_SKILL_BOOK_OFFSET packet = this.CreateSendPacket<_PACKET_SKILL_BOOK_OFFSET>();
		// Sends only the character identity and an integer offset for its skill book.
		Util.To_CHARACTER_INFO(character, packet.character_info);
		packet.offset = offset;
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Broadcast_Avoid(Character character, Vector3 position, Vector3 direction, float distance)
	{
		_PACKET_AVOID packet = this.CreateSendPacket<_PACKET_AVOID>();
		Util.To_CHARACTER_INFO(character, packet.character_info);
		Util.To_VECTOR3(position, ref packet.position);
		Util.To_VECTOR3(direction, ref packet.direction);
		// Distance is sent as a float alongside the start position and direction vectors.
		packet.distance = distance;
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Broadcast_Summon(Character character, int creature_index, int sequence_id)
	{
		_PACKET_SUMMON packet = this.CreateSendPacket<_PACKET_SUMMON>();
		// The summoning character goes into attacker_info. The creature index and the new sequence
		// ID identify what was summoned.
		Util.To_CHARACTER_INFO(character, packet.attacker_info);
		packet.creature_index = creature_index;
		packet.sequence_id = sequence_id;
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Broadcast_Reaction(ReactionInfo.BROADCAST_INFO broadcast_info, ReactionInfo.RESULT reaction_info_result)
	{
		_PACKET_REACTION packet = this.CreateSendPacket<_PACKET_REACTION>();
		// start_index is the running write offset into one shared byte buffer.
		int start_index = 0;
		{
			// Both objects are marshalled back to back into broadcast_info, and the ref offset
			// advanced by the first call places the result right after it. Swapping the two calls
			// would swap their byte positions. The buffer size is not checked here.
			CMarshal.getByteFromObject(broadcast_info, packet.broadcast_info, ref start_index);
			CMarshal.getByteFromObject(reaction_info_result, packet.broadcast_info, ref start_index);
		}
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Broadcast_Die(Character defender, Character attacker)
	{
		_PACKET_DIE packet = this.CreateSendPacket<_PACKET_DIE>();
		// Defender and attacker are written into distinct fields, defender first.
		Util.To_CHARACTER_INFO(defender, packet.defender_info);
		Util.To_CHARACTER_INFO(attacker, packet.attacker_info);
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Broadcast_Revive(Character character)
	{
		_PACKET_REVIVE packet = this.CreateSendPacket<_PACKET_REVIVE>();
		Util.To_CHARACTER_INFO(character, packet.character_info);
		this.Send(packet.nID, packet, 0, 0);
	}

	///////////////////////////////////////////////////////////////

	public void Send_Broadcast_Sub_Stage_Group_Contect(int sub_stage_index, int group_index)
	{
		_PACKET_SUB_STAGE_GROUP_CONTECT packet = this.CreateSendPacket<_PACKET_SUB_STAGE_GROUP_CONTECT>();
		// Sub-stage index and group index are sent as a pair to identify one group within a
		// sub-stage.
		packet.sub_stage_index = sub_stage_index;
		packet.group_index = group_index;
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Broadcast_Sub_Stage_Next_Group_Open(int sub_stage_index, int group_index)
	{
		_PACKET_SUB_STAGE_NEXT_GROUP_OPEN packet = this.CreateSendPacket<_PACKET_SUB_STAGE_NEXT_GROUP_OPEN>();
		packet.sub_stage_index = sub_stage_index;
		packet.group_index = group_index;
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Broadcast_Stage_Ready(uint player_id)
	{
		_PACKET_STAGE_READY packet = this.CreateSendPacket<_PACKET_STAGE_READY>();
		// Only the player ID is sent; there is no team or sequence data.
		packet.player_id = player_id;
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Broadcast_On_Trigger(uint sequence_id)
	{
		_PACKET_ON_TRIGGER packet = this.CreateSendPacket<_PACKET_ON_TRIGGER>();
		// This sequence ID is unsigned, whereas the other sequence IDs in this file are int.
		packet.sequence_id = sequence_id;
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Option(int nInviteFlag)
	{
		_PACKET_CLIENT_SERVER_OPTION packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_OPTION>();
		// Only the invite flag comes from the caller. nPushFlag is set to 1 on every call.
		packet.OptionData.nInviteFlag = nInviteFlag;
		packet.OptionData.nPushFlag = 1;
		this.Send(packet.nID, packet, 0, 0);
	}

	////////////////////////////////////////////////////////////

	public void Send_Heart_Beat()
	{
		_PACKET_CLIENT_SERVER_HEART_BEAT_2 packet_data = this.CreateSendPacket<_PACKET_CLIENT_SERVER_HEART_BEAT_2>();
		// Both beat methods bypass the nID-based Send overload and pass the packet object directly
		// to the socket.
		this.Socket.Send(packet_data);
	}

	// 방장 전용
	public void Send_Master_Beat()
	{
		_PACKET_CLIENT_SERVER_MASTER_BEAT packet_data = this.CreateSendPacket<_PACKET_CLIENT_SERVER_MASTER_BEAT>();
		// Same direct socket path as the heart beat, using the master-beat packet type.
		this.Socket.Send(packet_data);
	}

	public void Send_Refresh()
	{
		_PACKET_CLIENT_SERVER_REFRESH packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_REFRESH>();
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Command(string commend)
	{
		_PACKET_CLIENT_SERVER_COMMAND packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_COMMAND>();
		// The command text is copied into the packet's fixed byte field before sending.
		StringMng.StringToByte(commend, ref packet.szCommand);
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Test(int nIndex)
	{
		_PACKET_CLIENT_SERVER_TEST packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_TEST>();
		// Carries only the caller's index.
		packet.nIndex = nIndex;
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Change_Tutorial_State(int nIndex, int nState = 0)
	{
		// A nonzero saved tutorial player ID overwrites the shared cur_player_id before the packet
		// is built. Later readers such as Send_Dungeon_Load then see that ID. A saved ID of 0
		// leaves cur_player_id unchanged.
		if (SingletonBase<TutorialMng>.Inst.save_my_player_id != 0)
			SingletonBase<GameDataMng>.Inst.cur_player_id = SingletonBase<TutorialMng>.Inst.save_my_player_id;
		_PACKET_CLIENT_SERVER_TUTORIAL packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_TUTORIAL>();
		packet.nIndex = nIndex;
		// nState defaults to 0 when the caller omits it.
		packet.nState = nState;
		this.Send(packet.nID, packet, 0, 0);
	}
	public void Send_Request_Tutorial_Item()
	{
		_PACKET_CLIENT_SERVER_TUTORIAL_ITEM packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_TUTORIAL_ITEM>();
		this.Send(packet.nID, packet, 0, 0);
	}
	public void Send_Request_Tutorial_Monster()
	{
		_PACKET_CLIENT_SERVER_TUTORIAL_MONSTER packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_TUTORIAL_MONSTER>();
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Event_Time()
	{
		_PACKET_CLIENT_SERVER_EVENT_TIME packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_EVENT_TIME>();
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Evolution_Monster(int nMainSerial)
	{
		_PACKET_CLIENT_SERVER_EVOLUTION packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_EVOLUTION>();
		// Only the main monster's serial is sent with this request.
		packet.nMainSerial = nMainSerial;
		this.Send(packet.nID, packet, 0, 0);
	}

	public void Send_Combine_Monster(int nCombineID, int [] nMaterialSerial)
	{
		_PACKET_CLIENT_SERVER_COMBINE_MONSTER packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_COMBINE_MONSTER>();
		// The combine ID is stored in the field named nCombineList.
		packet.nCombineList = nCombineID;
		// The material serial array is assigned as given, with no length check here.
		packet.nMaterialSerial = nMaterialSerial;
		this.Send(packet.nID, packet, 0, 0);

	}

	public void Send_Combine_Monster_Change(int nCombineID)
	{
		_PACKET_CLIENT_SERVER_COMBINE_MONSTER_CHANGE packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_COMBINE_MONSTER_CHANGE>();
		// Sends only the combine ID, in the same nCombineList field used by the monster combine
		// request.
		packet.nCombineList = nCombineID;
		this.Send(packet.nID, packet, 0, 0);

	}

	public void Send_Combine_Item(int nCombineID, int nCount)
	{
		_PACKET_CLIENT_SERVER_COMBINE_MATERIAL packet = this.CreateSendPacket<_PACKET_CLIENT_SERVER_COMBINE_MATERIAL>();
		packet.nCombineList = nCombineID;
		// The count travels with the combine ID, so one request can cover several combines.
		packet.nCombineCount = nCount;
		this.Send(packet.nID, packet, 0, 0);

	}
}
