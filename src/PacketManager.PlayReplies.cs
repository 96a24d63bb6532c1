/*
 * Handles server replies and broadcasts for dungeon play, siege war, monster item equipment, game
 * state checks and in-game character actions, as methods of PacketManager. Each Parse_ method
 * casts the boxed packet to its concrete struct and, where the packet carries a return code,
 * copies it into the ref parameter. Handlers that check that code treat only a positive value as
 * success. Successful replies write into shared singletons, chiefly GameDataMng for current player
 * and stage data, ItemMng for equipment and PlayerSyncMng for character sync, then refresh
 * whichever UI windows are open. Broadcast handlers resolve each Character through CharacterMng
 * and convert wire vectors with Util.To_Vector3 before forwarding them.
 */
using System;
using UnityEngine;
using JalbeRix;
using static JalbeRix.Protocol;
using JalbeRix.Struct;
using CodeStage.AntiCheat.ObscuredTypes;

public sealed partial class PacketManager
{
	//------------------------------------------------------------------------------
	private void DungeonLog(_PACKET_SERVER_CLIENT_DUNGEON_LOAD packet)
	{
		// Builds a multi-line text dump of a loaded dungeon: a header with the stage id, then one
		// appended block per enemy and one per player, each produced by the single-entry
		// DungeonLog overloads.
		string strMessage = string.Empty;
		
		strMessage += "------------DUNGEON INFO------------\n";
		strMessage += StringMng.Format("stage_id : {0}", packet.nDungeonID);
		
		strMessage += "------------DUNGEON ENEMY INFO START------------\n";
		
		// An empty DungeonEnemy array leaves only the start and end markers for the enemy section;
		// the player section behaves the same way.
		int nEnemyCount = packet.DungeonEnemy.Length;
		for (int i = 0; i < nEnemyCount; ++i)
		{
			strMessage += DungeonLog(packet.DungeonEnemy[i]);
		}
		
		strMessage += "------------DUNGEON ENEMY INFO END------------\n";
		strMessage += "\n";
		strMessage += "------------DUNGEON PLAYER INFO START------------\n";
		
		int nPlayerCount = packet.DungeonPlayer.Length;
		for (int i = 0; i < nPlayerCount; ++i)
		{
			strMessage += DungeonLog(packet.DungeonPlayer[i]);
		}
		
		strMessage += "------------DUNGEON PLAYER INFO END------------\n";
	}
	
	//------------------------------------------------------------------------------
	// 던전 입장.
	private void Parse_Dungeon_Enter( object o, ref int nReturnCode )
	{
		_PACKET_SERVER_CLIENT_DUNGEON_ENTER packet = (_PACKET_SERVER_CLIENT_DUNGEON_ENTER)o;
		nReturnCode = packet.nReturnCode;

		// A positive code means entry was accepted; zero or negative skips all setup below and
		// only calls OnImportantEnable(true) on UIMng.
		if (nReturnCode > 0)
		{
			// The enemy, player register and player controller managers are all switched to
			// deferred creation here, before either stage load path below runs and before
			// Parse_Dungeon_Load creates enemies and players.
			SingletonBase<EnemyMng>.Inst.SetCreateDeferred(true);
			SingletonBase<PlayerRegister>.Inst.SetCreateDeferred(true);
			SingletonBase<PlayerControllerMng>.Inst.SetCreateDeferred(true);

			// The battle ID becomes the current party id, stored as an ObscuredInt; the observe
			// flag is copied as it is.
			SingletonBase<GameDataMng>.Inst.cur_party_id = (ObscuredInt)(packet.nBattleID);
			SingletonBase<GameDataMng>.Inst.cur_observer = packet.nObserve;
			
			// 구글 애널리틱스 정보.
			_TABLE_STAGE tStage = TableManager.Inst.m_TABLE_STAGE.Find(packet.nDungeonID);
			// The analytics event is sent only when the stage id exists in the stage table; its
			// label is the stage name with the entry suffix, and its value text is the local
			// player's avatar_max_level.
			if (null != tStage)
			{
				SingletonBase<GoogleAnalytics>.Inst.LogEvent(
					tStage.GetCategory()
					, tStage.szStageName + " 입장"	// 지역이름 + 입장 으로 표시.
					, SingletonBase<GameDataMng>.Inst.my_player.avatar_max_level.ToString()
					, 1);
			}

			// The stage index is stored before the ticket window opens, so both the ticket path
			// and the direct load path below work from the newly entered stage.
			SingletonBase<GameDataMng>.Inst.stage_table_index  = (ObscuredUInt)packet.nDungeonID;
			UITicketUse ticket = SingletonBase<UIMng>.Inst.OpenUI<UITicketUse>(UIMng.UIID.TICKET_USE,true);

			// 유저가 티켓을 사용후 eStageHelp 체크해서 도움말 띄움.
			if (ticket) 
			{
				ticket.Set(packet.nDungeonID);
			}
			else
			{
				// When the ticket window could not be opened, the current stage load is invoked
				// directly after a 0.01 second delay instead of waiting on the ticket.
				SingletonBase<StageMng>.Inst.LoadCurStageInvoke(0.01f);				
			}
		}
		else
		{
			SingletonBase<UIMng>.Inst.OnImportantEnable (true);
		}
	}

	//------------------------------------------------------------------------------
	// 던전 로딩.
	private void Parse_Dungeon_Load( object o, ref int nReturnCode )
	{
		_PACKET_SERVER_CLIENT_DUNGEON_LOAD packet = (_PACKET_SERVER_CLIENT_DUNGEON_LOAD)o;
		nReturnCode = packet.nReturnCode;

		if (nReturnCode > 0)
		{
			// Enemies are created before players, and the log text is built last from the same
			// packet.
			DungeonEnemyCreate(packet.DungeonEnemy);
			DungeonPlayerCreate(packet.DungeonPlayer, packet.MultiPlayerData);

			DungeonLog(packet);
		}
	}

	//------------------------------------------------------------------------------
	// 던전 참가.
	private void Parse_Dungeon_Join( object o, ref int nReturnCode )
	{
		_PACKET_SERVER_CLIENT_DUNGEON_JOIN packet = (_PACKET_SERVER_CLIENT_DUNGEON_JOIN)o;
		// Join has no return code check: the listed players and their multiplayer data are created
		// as soon as the packet arrives.
		DungeonPlayerCreate( packet.DungeonPlayer , packet.MultiPlayerData );
	}


	//------------------------------------------------------------------------------
	// 던전 나감.
	private void Parse_Dungeon_Out( object o, ref int nReturnCode )
	{
		_PACKET_SERVER_CLIENT_DUNGEON_OUT packet = (_PACKET_SERVER_CLIENT_DUNGEON_OUT)o;
		// Removes a single dungeon player, identified only by the packet's player id.
		DungeonPlayerRemove(packet.dwPlayerID);
	}

	//------------------------------------------------------------------------------
	// 적 리스폰.
	private void Parse_Dungeon_Respawn( object o, ref int nReturnCode )
	{
		_PACKET_SERVER_CLIENT_DUNGEON_RESPAWN packet = (_PACKET_SERVER_CLIENT_DUNGEON_RESPAWN)o;
		// A respawn reuses the same enemy creation path as the initial dungeon load.
		DungeonEnemyCreate(packet.DungeonEnemy);
	}
	
	/// <summary>
	/// Looks up the player's team in GameDataMng and hands the player's total experience array to
	/// GameRuleMng.SetExp together with that team.
	/// </summary>
	private void Dungeon_Player_Exp(uint player_id, int[] nTotalExp)
	{
		int team_id = SingletonBase<GameDataMng>.Inst.GetPlayerTeamID(player_id);
		SingletonBase<GameRuleMng>.Inst.SetExp(player_id, team_id, nTotalExp);
	}

	/// <summary>
	/// Same team lookup as Dungeon_Player_Exp, then adds the gold through GameRuleMng, passing true
	/// and the killed character along with it.
	/// </summary>
	private void Dungeon_Player_Gold(uint player_id, int gold, Character defender)
	{		
		int team_id = SingletonBase<GameDataMng>.Inst.GetPlayerTeamID(player_id);
		SingletonBase<GameRuleMng>.Inst.AddGold(player_id, team_id, gold ,true ,defender );
	}
	//------------------------------------------------------------------------------
	// 적 사망.
	private void Parse_Dungeon_Kill_Enemy( object o, ref int nReturnCode )
	{
		_PACKET_SERVER_CLIENT_DUNGEON_KILL_ENEMY packet = (_PACKET_SERVER_CLIENT_DUNGEON_KILL_ENEMY)o;
		// 플레이어 아이디.
		uint player_id = packet.dwPlayerID;
		// 몬스터 아이디.
		int monster_id = packet.nEnemyID;
		
		int team_id = SingletonBase<GameDataMng>.Inst.GetPlayerTeamID(player_id);

		// The killer is found as a player by id and team with monster index 0, while the victim is
		// found as a non-player by monster id alone, with zero player and team ids.
		Character attacker = SingletonBase<CharacterMng>.Inst.GetCharacter(true, player_id, team_id, 0);
		Character defender = SingletonBase<CharacterMng>.Inst.GetCharacter(false, 0, 0, monster_id);
		
		// Death is applied to the victim first; the enemy is collected and the killer's experience
		// and gold are granted only after that.
		SingletonBase<PlayerSyncMng>.Inst.Die(false, defender, attacker);
		SingletonBase<EnemyMng>.Inst.Collection(monster_id);

		Dungeon_Player_Exp(player_id, packet.nTotalExp);
		Dungeon_Player_Gold(player_id, packet.nGold,defender);

		// 플레이어 데이터가 내 데이터라면..
		if ((uint)SingletonBase<GameDataMng>.Inst.cur_player_id == player_id)
		{
			// For the local player the kill's gold is added to the wallet, while the dungeon
			// totals are overwritten with the server's running values. For example, wallet 1000
			// and nGold 50 give 1050, and nDungeonGold replaces the stored dungeon gold as sent.
			SingletonBase<GameDataMng>.Inst.cur_player.gold += packet.nGold;
			// 던전 경험치, 골드 저장.
			SingletonBase<GameDataMng>.Inst.cur_player.user_data.DungeonPlayData.nExp = packet.nDungeonExp;
			SingletonBase<GameDataMng>.Inst.cur_player.user_data.DungeonPlayData.nGold = packet.nDungeonGold;
			
			// SetExp is called only when the character change manager exists and has a current
			// entry; otherwise the stored dungeon experience is still updated above.
			if (SingletonBase<UICharacterChangeMng>.Get && SingletonBase<UICharacterChangeMng>.Get.cur)
			{
				SingletonBase<UICharacterChangeMng>.Get.cur.SetExp(packet.nDungeonExp);
			}
		}		
	}
	
	//------------------------------------------------------------------------------
	// 방장 변경.
	private void Parse_Dungeon_Master( object o, ref int nReturnCode )
	{
		_PACKET_SERVER_CLIENT_DUNGEON_MASTER packet = (_PACKET_SERVER_CLIENT_DUNGEON_MASTER)o;
		
		// 새로운 방장 지정.
		SingletonBase<GameDataMng>.Inst.multi_play_data.room_master_player_id = packet.dwPlayerID;
		// 매치메이킹 변경.
		SingletonBase<PlayerSyncMng>.Inst.is_room_master = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id == packet.dwPlayerID;

		// ping을 지연시키자.
		SingletonBase<SocketMng>.Inst.SetEnableMasterBeat();
	}

	// 스테이지 보스 아이템 
	private void Parse_Dungeon_Boss_Item(object o, ref int nReturnCode)
	{
		// Nothing happens unless the packet names a real item (nItemID above zero) and the drop
		// belongs to the local player.
		_PACKET_SERVER_CLIENT_DUNGEON_BOSS_ITEM packet = (_PACKET_SERVER_CLIENT_DUNGEON_BOSS_ITEM)o;

		// 플레이어 데이터가 내 데이터라면..
		if (packet.nItemID > 0 && packet.dwPlayerID == (uint)SingletonBase<GameDataMng>.Inst.cur_player_id)
		{
			// UIStageItem  창을 띄워준다
			_REWARD tagReward = new _REWARD();
			tagReward.nItemID = packet.nItemID;
			// The reward window shows a single unit of the dropped item.
			tagReward.nCount = 1;

			UIStageItem bossItem = SingletonBase<UIMng>.Inst.OpenUI<UIStageItem>(UIMng.UIID.STAGE_ITEM,true);

			if (bossItem)
			{
				bossItem.Set(ref tagReward, true);
			}

			//이벤트 스테이지 활성화
			_TABLE_ITEM EventStage = TableManager.Inst.m_TABLE_ITEM.Find(packet.nItemID);
			// The event stage window opens whenever the dropped item exists in the item table, and
			// receives that item's dwReserve value cast to int.
			if (null != EventStage)
			{
				UIEventStage eventStage = SingletonBase<UIMng>.Inst.OpenUI<UIEventStage>(UIMng.UIID.EVENT_STAGE, true);

				if (eventStage)
				{
					eventStage.Set((int)EventStage.dwReserve);
				}
			}
		}

	}

	//------------------------------------------------------------------------------
	// 플레이어 사망.
	private void Parse_Dungeon_Kill_Player( object o, ref int nReturnCode )
	{
		_PACKET_SERVER_CLIENT_DUNGEON_KILL_PLAYER packet = (_PACKET_SERVER_CLIENT_DUNGEON_KILL_PLAYER)o;

		// Both names arrive as byte arrays and are turned into strings; the localized
		// PlayerKillMessage then gets the dead player's name as {0} and the attacker's as {1}.
		string strAttackerName = StringMng.ByteToString(packet.szNickName);
		string strDeadName = StringMng.ByteToString(packet.szDeadNickName);
		// UINotice.
		UINotice notice = SingletonBase<UIMng>.Inst.OpenUI<UINotice>(UIMng.UIID.NOTICE, false);
		if (notice)
		{			
			notice.Set(StringMng.Format(I2.Loc.ScriptLocalization.Get("PlayerKillMessage", false, true), strDeadName,  strAttackerName));
		}
	}

	//------------------------------------------------------------------------------
	// 점수 기록.
	private void Parse_Dungeon_Score( object o, ref int nReturnCode )
	{
		_PACKET_SERVER_CLIENT_DUNGEON_SCORE packet = (_PACKET_SERVER_CLIENT_DUNGEON_SCORE)o;
		// Each entry is stored first; the party score is computed once, after the loop, so it is
		// based on all players' scores.
		int nPlayerCount = packet.DungeonScore.Length;
		for (int i = 0; i < nPlayerCount; ++i)
		{
			SingletonBase<GameDataMng>.Inst.multi_play_data.SetScore(packet.DungeonScore[i]);
		}
		
		SingletonBase<GameDataMng>.Inst.multi_play_data.CalcPartyScore();
	}

	//------------------------------------------------------------------------------
	// 공성전
	//------------------------------------------------------------------------------
	// 공성전 정보 요청
	private void Parse_Siege_War( object o, ref int nReturnCode )
	{
		_PACKET_SERVER_CLIENT_SIEGEWAR packet = (_PACKET_SERVER_CLIENT_SIEGEWAR)o;
		nReturnCode = packet.nReturnCode;

		if (nReturnCode > 0)
		{
			// 적 공격 스테이지 ID
			SingletonBase<GameDataMng>.Inst.multi_play_stage_table_index = (ObscuredUInt)UINewStageList.GetStageTableIndex((int)CONTENT_TYPE.ARENA, -1, -1, 0);
			// 적 유저 ID
			SingletonBase<GameDataMng>.Inst.enemy_player_id = 0;

			GameDataStruct._PLAYER_DATA player = SingletonBase<GameDataMng>.Inst.cur_player;
			// The stage index and enemy id above are set before this check, so they change even
			// when there is no current player.
			if (player == null)
				return;
			// 일단 전부 비활성화
			SingletonBase<ItemMng>.Inst.UnEquipSiegeTeam(player.player_id, true, true, player.user_data.SiegeWarData.SiegeWarAttack);
			// Unequip reads the attack and defence lists still held in the player data, so it has
			// to run before the whole SiegeWarData is replaced below; equip then uses the packet's
			// lists.
			SingletonBase<ItemMng>.Inst.UnEquipSiegeTeam(player.player_id, true, false, player.user_data.SiegeWarData.SiegeWarDefence);
			// 값 대입
			player.user_data.SiegeWarData = packet.SiegeWarData;
			// 다시 활성화
			SingletonBase<ItemMng>.Inst.EquipSiegeTeam(player.player_id, true, true, packet.SiegeWarData.SiegeWarAttack);
			SingletonBase<ItemMng>.Inst.EquipSiegeTeam(player.player_id, true, false, packet.SiegeWarData.SiegeWarDefence);

			// The lobby top switches to the current-siege view, then the settings window, if open,
			// is refreshed through DeferredSetUI.
			UILobbyTop.OnClickLobbyTopUI(UILobbyTop.LOBBY_STATE.ARENA_SIEGE_CUR);

			UISiegeSetting ui = SingletonBase<UIMng>.Inst.GetUI<UISiegeSetting>(UIMng.UIID.SIEGE_SETTING);
			if (ui != null)
				ui.DeferredSetUI();
		}
	}

	// 공성전 팀 배치 
	private void Parse_Siege_War_Arrange( object o, ref int nReturnCode )
	{
		_PACKET_SERVER_CLIENT_SIEGEWAR_ARRANGE packet = (_PACKET_SERVER_CLIENT_SIEGEWAR_ARRANGE)o;
		nReturnCode = packet.nReturnCode;
		
		if (nReturnCode > 0)
		{
			GameDataStruct._PLAYER_DATA player = SingletonBase<GameDataMng>.Inst.cur_player;
			if (player == null)
				return;
			// 일단 전부 비활성화
			SingletonBase<ItemMng>.Inst.UnEquipSiegeTeam(player.player_id, true, true, player.user_data.SiegeWarData.SiegeWarAttack);
			// Unlike Parse_Siege_War, only the attack and defence lists are replaced here and the
			// rest of SiegeWarData stays as it was. The old lists are unequipped first because
			// after the assignment they can no longer be read from the player data.
			SingletonBase<ItemMng>.Inst.UnEquipSiegeTeam(player.player_id, true, false, player.user_data.SiegeWarData.SiegeWarDefence);
			// 값 대입
			player.user_data.SiegeWarData.SiegeWarAttack = packet.SiegeWarAttack;
			player.user_data.SiegeWarData.SiegeWarDefence = packet.SiegeWarDefence;
			// 다시 활성화
			SingletonBase<ItemMng>.Inst.EquipSiegeTeam(player.player_id, true, true, packet.SiegeWarAttack);
			SingletonBase<ItemMng>.Inst.EquipSiegeTeam(player.player_id, true, false, packet.SiegeWarDefence);

			UISiegeSetting ui = SingletonBase<UIMng>.Inst.GetUI<UISiegeSetting>(UIMng.UIID.SIEGE_SETTING);
			if (ui != null)
				ui.DeferredSetUI();

			// 완료 메세지
			SingletonBase<UIMessageboxMng>.Inst.AddMessageBoxSimple(I2.Loc.ScriptLocalization.Get("SiegeWarDeploySaveComplete", false, true), 3.0f, UIMessageSimple.MessageType.Lobby_Message);
		}
		else
		{
			// 실패
			SingletonBase<UIMessageboxMng>.Inst.AddMessageBoxSimple(I2.Loc.ScriptLocalization.Get("SiegeWarDeploySaveFail", false, true), 3.0f, UIMessageSimple.MessageType.Lobby_Message);
		}
	}

	// 공성전 생산품 수령
	private void Parse_Siege_War_Collect( object o, ref int nReturnCode )
	{
		_PACKET_SERVER_CLIENT_SIEGEWAR_COLLECT packet = (_PACKET_SERVER_CLIENT_SIEGEWAR_COLLECT)o;
		nReturnCode = packet.nReturnCode;
		
		if (nReturnCode > 0)
		{
			GameDataStruct._PLAYER_DATA player = SingletonBase<GameDataMng>.Inst.cur_player;
			if (player == null)
				return;

			// Differences are taken before the storage is overwritten, or both would come out as
			// zero. For example, server storage gold 500 against local 200 gives nGoldDif 300 for
			// the currency effect.
			int nGoldDif = packet.SiegeWarStorage.nGold - player.siege_data.SiegeWarStorage.nGold;
			int nJewelDif = packet.SiegeWarStorage.nJewel - player.siege_data.SiegeWarStorage.nJewel;

			// The collected pool slot, indexed by packet.nSlot, has its gold and jewel cleared and
			// its nProductTime set to 3600, then the whole storage is taken from the packet.
			player.siege_data.SiegeWarPool[packet.nSlot].Material.nGold = 0;
			player.siege_data.SiegeWarPool[packet.nSlot].Material.nJewel = 0;
			player.siege_data.SiegeWarPool[packet.nSlot].nProductTime = 3600;
			player.siege_data.SiegeWarStorage = packet.SiegeWarStorage;

			UISiegeSetting ui = SingletonBase<UIMng>.Inst.GetUI<UISiegeSetting>(UIMng.UIID.SIEGE_SETTING);
			if (ui != null)
			{
				// The slot and both differences drive the currency effect before the team button
				// and protection display refresh.
				ui.CurrencyEffect(packet.nSlot, nGoldDif, nJewelDif);
				ui.SetTeamButton();
				ui.SetProtection();
			}
		}
	}

	// 공성전 풀 수확
	private void Parse_Siege_War_Harvest( object o, ref int nReturnCode )
	{
		_PACKET_SERVER_CLIENT_SIEGEWAR_HARVEST packet = (_PACKET_SERVER_CLIENT_SIEGEWAR_HARVEST)o;
		nReturnCode = packet.nReturnCode;
		
		if (nReturnCode > 0)
		{
			GameDataStruct._PLAYER_DATA player = SingletonBase<GameDataMng>.Inst.cur_player;
			if (player == null)
				return;

			// Differences use the wallet before it is overwritten: wallet gold 1000 and packet
			// nGold 1500 give nGoldDif 500. The wallet values are then replaced, not added to.
			int nGoldDif = packet.nGold - SingletonBase<GameDataMng>.Inst.cur_player.gold;
			int nJewelDif = packet.nJewel - SingletonBase<GameDataMng>.Inst.cur_player.jewel;

			player.gold = packet.nGold;
			player.jewel = packet.nJewel;
			player.siege_data.SiegeWarStorage = packet.SiegeWarStorage;

			UISiegeSetting ui = SingletonBase<UIMng>.Inst.GetUI<UISiegeSetting>(UIMng.UIID.SIEGE_SETTING);
			if (ui != null)
			{
				ui.CurrencyEffect(nGoldDif, nJewelDif);
				ui.SetGoldJewel();
			}
		}
	}

	// 공성전 스킬 레벨업
	private void Parse_Siege_War_Skill( object o, ref int nReturnCode )
	{
		_PACKET_SERVER_CLIENT_SIEGEWAR_SKILL packet = (_PACKET_SERVER_CLIENT_SIEGEWAR_SKILL)o;
		nReturnCode = packet.nReturnCode;

		if (nReturnCode > 0)
		{
			// 재화 정보
			GameDataStruct._PLAYER_DATA player = SingletonBase<GameDataMng>.Inst.cur_player;
			// Currency and skill data update only when a current player exists, but the lobby top
			// and the skill list refresh either way.
			if (player != null)
			{
				player.gold = packet.nGold;
				player.jewel = packet.nJewel;

				player.siege_data.SiegeWarSkill = packet.SiegeWarSkill;
			}

			// 상단 갱신
			UILobbyTop.UpdateUserInfo();

			// 스킬 리스트 갱신
			UISiegeSkillList ui = SingletonBase<UIMng>.Inst.GetUI<UISiegeSkillList>(UIMng.UIID.SIEGE_SKILL_LIST);
			if (ui)
			{
				ui.Set( );
			}
		}
	}

	// 공성전 상대 찾기
	private void Parse_Siege_War_Search( object o, ref int nReturnCode )
	{
		_PACKET_SERVER_CLIENT_SIEGEWAR_SEARCH packet = (_PACKET_SERVER_CLIENT_SIEGEWAR_SEARCH)o;
		nReturnCode = packet.nReturnCode;
		
		if (nReturnCode > 0)
		{
			// 재화 
			GameDataStruct._PLAYER_DATA player = SingletonBase<GameDataMng>.Inst.cur_player;
			// The search cost shows up as the new gold total from the server; jewel is not touched
			// here.
			if (player != null)
				player.gold = packet.nGold;
			
			// 유저 데이터 갱신.
			SingletonBase<GameDataMng>.Inst.Add_USER_DATA(packet.SiegeWarPlayer, true);
			SingletonBase<GameDataMng>.Inst.enemy_player_id = packet.SiegeWarPlayer.dwPlayerID;

			GameDataStruct._PLAYER_DATA enemy = SingletonBase<GameDataMng>.Inst.GetPlayerData(packet.SiegeWarPlayer.dwPlayerID);

			UILobbyTop.OnClickLobbyTopUI(UILobbyTop.LOBBY_STATE.ARENA_SIEGE_ENEMY);
			UILobbyTop.UpdateUserInfo();

			// 공성전 적 찾기 UI
			UISiegeSearchResult ui = SingletonBase<UIMng>.Inst.OpenUI<UISiegeSearchResult>(UIMng.UIID.SIEGE_SEARCH_RESULT, true);
			if (ui)
			{
				ui.Set(packet.SiegeWarPlayer.dwPlayerID, (uint)packet.SiegeWarPlayer.nAvatarID, enemy.nick_name);
			}

			UISiegeSetting SiegeSetting = SingletonBase<UIMng>.Inst.GetUI<UISiegeSetting>(UIMng.UIID.SIEGE_SETTING);
			if (SiegeSetting != null)
			{
				SiegeSetting.SetUI();
				// The search control is active only when the found player's nRevenge is 0.
				SiegeSetting.SetActiveSearch( packet.SiegeWarPlayer.nRevenge == 0 );
			}
		}
	}

	// 몬스터 아이템 장착
	private void Parse_Equip_Monster_Item(object o, ref int nReturnCode)
	{
		_PACKET_SERVER_CLIENT_EQUIP_MONSTER_ITEM packet = (_PACKET_SERVER_CLIENT_EQUIP_MONSTER_ITEM)o;
		nReturnCode = packet.nReturnCode;

		if (nReturnCode > 0) {

			uint		player_id = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;
			// The item is looked up among the local player's monster items by the packet's item
			// serial.
			Item        objItem   = SingletonBase<ItemMng>.Inst.GetMonsterItem(player_id, packet.nItemSerial );

			if(objItem != null && objItem.tb_item != null)
			{
				// The target slot is the item's table equip slot plus packet.nSlot; for example,
				// dwEquipSlot 4 and nSlot 1 give slot 5. packet.nSerial and the item's own monster
				// serial are passed along.
				SingletonBase<ItemMng>.Inst.EquipItemMonster(player_id, packet.nSerial, (int)objItem.tb_item.dwEquipSlot + packet.nSlot, objItem.monster_item_data.nSerial);
			}
		}
	}

	// 몬스터 아이템 장착 해제
	private void Parse_UnEquip_Monster_Item(object o, ref int nReturnCode)
	{
		_PACKET_SERVER_CLIENT_UNEQUIP_MONSTER_ITEM packet = (_PACKET_SERVER_CLIENT_UNEQUIP_MONSTER_ITEM)o;
		nReturnCode = packet.nReturnCode;
		
		if (nReturnCode > 0)
		{
			uint		player_id = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;
			Item        objItem   = SingletonBase<ItemMng>.Inst.GetMonsterItem(player_id, packet.nItemSerial );

			// Unequip also requires monster_item_data, because its serial is passed to ItemMng.
			if(objItem != null && objItem.tb_item != null && objItem.monster_item_data != null)
			{
				SingletonBase<ItemMng>.Inst.UnEquipItemMonster( player_id, packet.nSerial, (int)objItem.tb_item.dwEquipSlot + packet.nSlot, objItem.monster_item_data.nSerial);
			}
		}

		// 해제 이후에는 메모리 정리!
		System.GC.Collect();
		// Together with GC.Collect above, this runs for every unequip reply, successful or not,
		// because both sit outside the return code check; UnloadUnusedAssets frees assets that
		// nothing references any more.
		Resources.UnloadUnusedAssets();
	}

	// 몬스터 아이템 교체 장착
	private void Parse_Swap_Monster_Item(object o, ref int nReturnCode)
	{
		_PACKET_SERVER_CLIENT_SWAP_MONSTER_ITEM packet = (_PACKET_SERVER_CLIENT_SWAP_MONSTER_ITEM)o;
		nReturnCode = packet.nReturnCode;
		
		if (nReturnCode > 0)
		{
			uint		player_id = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;

			Item        objChangeItem = SingletonBase<ItemMng>.Inst.GetMonsterItem(player_id, packet.nChangeItemSerial );

			if(objChangeItem != null && objChangeItem.tb_item != null && objChangeItem.monster_item_data != null)
			{
				// The replaced item comes off first, at the slot computed from its own table
				// entry, before the new item is equipped with the same packet.nSlot offset.
				SingletonBase<ItemMng>.Inst.UnEquipItemMonster( player_id, packet.nSerial, (int)objChangeItem.tb_item.dwEquipSlot + packet.nSlot, objChangeItem.monster_item_data.nSerial);
			}

			Item        objItem   = SingletonBase<ItemMng>.Inst.GetMonsterItem(player_id, packet.nItemSerial );
			if(objItem != null && objItem.tb_item != null)
			{
				SingletonBase<ItemMng>.Inst.EquipItemMonster(player_id, packet.nSerial, (int)objItem.tb_item.dwEquipSlot + packet.nSlot, objItem.monster_item_data.nSerial);			
			}

			// 해제 이후에는 메모리 정리!
			System.GC.Collect();
			// Unlike the unequip handler, this cleanup runs only on success.
			Resources.UnloadUnusedAssets();
		}
	}

	//==============================================================================
	// 클라이언트 서버 통신.
	//==============================================================================
	// 상태 변화.
	private void Parse_State(object o, ref int nReturnCode) 
	{
		_PACKET_SERVER_CLIENT_STATE packet = (_PACKET_SERVER_CLIENT_STATE)o;
		nReturnCode = packet.nReturnCode;

		// bFail collects both failure cases so that one message box path handles them: a
		// non-positive return code, or a stage id or play key mismatch while the server reports
		// the action, auto or download state. Any other state with a positive code passes
		// unchecked.
		bool bFail = false;
		string strFailMessage = string.Empty;

		// 정상일 때
		if (nReturnCode > 0)
		{
			// 테스트 상태가 액션, 다운로드일때.
			if (packet.nState == (int)eGameState.action || 
				packet.nState == (int)eGameState.auto || 
				packet.nState == (int)eGameState.download) 
			{
				// 플레이 할때 서버 전달 값.
				if ((SingletonBase<GameDataMng>.Inst.stage_table_index != (uint)packet.PlayData.nStageID)
				    || (SingletonBase<GameDataMng>.Inst.dwPlayKey != packet.PlayData.dwPlayKey))
				{
					bFail = true;
					strFailMessage = I2.Loc.ScriptLocalization.Get("InvlidPlayKey", false, true);
				}
			}
		}
		// 비정상일 때
		else
		{
			bFail = true;
			strFailMessage = I2.Loc.ScriptLocalization.Get("FailConnectServer", false, true);
		}
			
		// 비정상적인 상태라면 메시지 박스를 띄우고 초기화면으로.
		if (bFail)
		{
			UIMessagebox.MessageBox tgFailMessageBox = new UIMessagebox.MessageBox();

			tgFailMessageBox.strTitle = I2.Loc.ScriptLocalization.Get("Error", false, true);
			tgFailMessageBox.strMessage = strFailMessage;
			// The failure box is a basic OK dialog; its OK function name is OnSoftReboot, with
			// SocketMng's game object as the target.
			tgFailMessageBox.Type = UIMessagebox.TYPE.BASIC;
			tgFailMessageBox.ButtonType = UIMessagebox.BUTTON_TYPE.OK;
			tgFailMessageBox.strOkFuncName = "OnSoftReboot";
			tgFailMessageBox.goTarget = SingletonBase<SocketMng>.Inst.gameObject;

			SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(tgFailMessageBox);
		}
	}
	
	//------------------------------------------------------------------------------
	// 플레이어 생성.
	private void Parse_Broadcast_Create_Player(object o, ref int nReturnCode)
	{
		_PACKET_CREATE_PLAYER packet = (_PACKET_CREATE_PLAYER)o;

		// Forwards the creature, party and player_info ids plus the avatar and monster serials,
		// with false as the first argument, like every broadcast handler in this file.
		SingletonBase<PlayerSyncMng>.Inst.CreatePlayer(false,
                                                       packet.creature_id,
		                                               packet.party_id,
		                                               packet.player_info.player_id,
		                                               packet.player_info.team_id,
		                                               packet.player_info.sequence_id,
	                                                    packet.avatar_serial,
	                                                    packet.monster_serial);
	}

	//------------------------------------------------------------------------------
	// 플레이어 교체.
	private void Parse_Broadcast_Change_Player(object o, ref int nReturnCode)
	{
		_PACKET_CHANGE_PLAYER packet = (_PACKET_CHANGE_PLAYER)o;

		SingletonBase<PlayerSyncMng>.Inst.ChangePlayer(false,
		                                               packet.player_info.player_id,
		                                               packet.player_info.team_id,
		                                               packet.player_info.sequence_id);
	}

	private void Parse_Broadcast_Summon_Player(object o, ref int nReturnCode)
	{
		_PACKET_SUMMON_PLAYER packet = (_PACKET_SUMMON_PLAYER)o;

		SingletonBase<PlayerSyncMng>.Inst.SummonPlayer(false,
		                                               packet.player_info.player_id,
		                                               packet.player_info.team_id,
		                                               packet.player_info.sequence_id);
	}

	private void Parse_Broadcast_Summon_Stop_Player(object o, ref int nReturnCode)
	{
		_PACKET_SUMMON_STOP_PLAYER packet = (_PACKET_SUMMON_STOP_PLAYER)o;

		// Summon-stop reads the player and team ids directly from the packet rather than from a
		// player_info block, and carries no sequence id.
		SingletonBase<PlayerSyncMng>.Inst.SummonStopPlayer(false,
		                                               packet.player_id,
		                                               packet.team_id);
	}

	//------------------------------------------------------------------------------
	// 캐릭터.
	//------------------------------------------------------------------------------
	// 탑승.
	private void Parse_Broadcast_Ride_Player(object o, ref int nReturnCode)
	{
		_PACKET_RIDE_PLAYER packet = (_PACKET_RIDE_PLAYER)o;

		SingletonBase<PlayerSyncMng>.Inst.RidePlayer(false,
		                                             packet.player_info.player_id,
		                                             packet.player_info.team_id,
		                                             packet.player_info.sequence_id);
	}

	//------------------------------------------------------------------------------
	// 액티브.
	private void Parse_Broadcast_Set_Active(object o, ref int nReturnCode)
	{
		_PACKET_SET_ACTIVE packet = (_PACKET_SET_ACTIVE)o;

		// The character is resolved from the packet's character_info through CharacterMng before
		// being passed on with the active flag.
		SingletonBase<PlayerSyncMng>.Inst.SetActive(false,
		                                            SingletonBase<CharacterMng>.Inst.GetCharacter(packet.character_info),
		                                            packet.is_active);
	}

	//------------------------------------------------------------------------------
	// 워프.
	private void Parse_Broadcast_Warp(object o, ref int nReturnCode)
	{
		_PACKET_WARP packet = (_PACKET_WARP)o;

		// Warp converts both the position and the forward vector, and also forwards whether the
		// character is on the floor.
		SingletonBase<PlayerSyncMng>.Inst.Warp(false,
		                                       SingletonBase<CharacterMng>.Inst.GetCharacter(packet.character_info),
		                                       Util.To_Vector3(packet.position),
		                                       Util.To_Vector3(packet.forward),
		                                       packet.on_floor);
	}

	//------------------------------------------------------------------------------
	// 감정.
	private void Parse_Broadcast_Emotion(object o, ref int nReturnCode)
	{
		_PACKET_EMOTION packet = (_PACKET_EMOTION)o;

		SingletonBase<PlayerSyncMng>.Inst.Emotion(false,
		                                          SingletonBase<CharacterMng>.Inst.GetCharacter(packet.character_info),
		                                          packet.emotion_index);
	}

	//------------------------------------------------------------------------------
	// 이동.
	private void Parse_Broadcast_Move(object o, ref int nReturnCode)
	{
		_PACKET_MOVE packet = (_PACKET_MOVE)o;

		// Move forwards the converted position with the packet's rotation and interpolation
		// values, followed by two fixed false arguments.
		SingletonBase<PlayerSyncMng>.Inst.Move(false,
		                                       SingletonBase<CharacterMng>.Inst.GetCharacter(packet.character_info),
		                                       Util.To_Vector3(packet.position),
		                                       packet.immediate_rotation,
		                                       packet.move_interpolation,
		                                       false,
		                                       false
		                                       );
	}

	//------------------------------------------------------------------------------
	// 공격.
	private void Parse_Broadcast_Attack(object o, ref int nReturnCode)
	{
		_PACKET_ATTACK packet = (_PACKET_ATTACK)o;

		// Attack resolves both the attacker and the target through CharacterMng from their info
		// structs.
		SingletonBase<PlayerSyncMng>.Inst.Attack(false,
		                                         SingletonBase<CharacterMng>.Inst.GetCharacter(packet.attacker_info),
		                                         SingletonBase<CharacterMng>.Inst.GetCharacter(packet.target_info),
		                                         Util.To_Vector3(packet.position),
		                                         Util.To_Vector3(packet.direction),
		                                         packet.auto_aming);
	}

	//------------------------------------------------------------------------------
	// 스킬.
	private void Parse_Broadcast_Skill(object o, ref int nReturnCode)
	{
		_PACKET_SKILL packet = (_PACKET_SKILL)o;

		// Skill takes the same arguments as attack plus the book and combo indexes.
		SingletonBase<PlayerSyncMng>.Inst.Skill(false,
		                                        SingletonBase<CharacterMng>.Inst.GetCharacter(packet.attacker_info),
		                                        SingletonBase<CharacterMng>.Inst.GetCharacter(packet.target_info),
		                                        Util.To_Vector3(packet.position),
		                                        Util.To_Vector3(packet.direction),
		                                        packet.auto_aming,
		                                        packet.book_index,
		                                        packet.combo_index);
	}

	//------------------------------------------------------------------------------
	// 스킬 종료.
	private void Parse_Broadcast_Skill_End(object o, ref int nReturnCode)
	{
		_PACKET_SKILL_END packet = (_PACKET_SKILL_END)o;

		SingletonBase<PlayerSyncMng>.Inst.SkillEnd(false,
		                                           SingletonBase<CharacterMng>.Inst.GetCharacter(packet.character_info),
												   packet.book_index,
												   packet.combo_index);
	}

	//------------------------------------------------------------------------------
	// 스킬 오프셋.
	private void Parse_Broadcast_Skill_Book_Offset(object o, ref int nReturnCode)
	{
		_PACKET_SKILL_BOOK_OFFSET packet = (_PACKET_SKILL_BOOK_OFFSET)o;

		SingletonBase<PlayerSyncMng>.Inst.SkillBookOffset(false,
		                                                  SingletonBase<CharacterMng>.Inst.GetCharacter(packet.character_info),
		                                                  packet.offset);
	}

	//------------------------------------------------------------------------------
	// 회피.
	private void Parse_Broadcast_Avoid(object o, ref int nReturnCode)
	{
		_PACKET_AVOID packet = (_PACKET_AVOID)o;

		SingletonBase<PlayerSyncMng>.Inst.Avoid(false,
		                                        SingletonBase<CharacterMng>.Inst.GetCharacter(packet.character_info),
		                                        Util.To_Vector3(packet.position),
		                                        Util.To_Vector3(packet.direction),
		                                        packet.distance);
	}

	//------------------------------------------------------------------------------
	// 소환.
	private void Parse_Broadcast_Summon(object o, ref int nReturnCode)
	{
		_PACKET_SUMMON packet = (_PACKET_SUMMON)o;

		SingletonBase<PlayerSyncMng>.Inst.Summon(false,
		                                         SingletonBase<CharacterMng>.Inst.GetCharacter(packet.attacker_info),
		                                         packet.creature_index,
		                                         packet.sequence_id);
	}

	//------------------------------------------------------------------------------
	// 리액션.
	private void Parse_Broadcast_Reaction(object o, ref int nReturnCode)
	{
		_PACKET_REACTION packet = (_PACKET_REACTION)o;

		// Both objects are borrowed from pools and returned after Reaction, so Reaction must not
		// hold on to them past the call.
		ReactionInfo.BROADCAST_INFO broadcast_info = SingletonBase<ObjectPoolsMng>.Inst.reaction_info_broadcast_info.GetObject();
		ReactionInfo.RESULT result_info = SingletonBase<ObjectPoolsMng>.Inst.reaction_info_result.GetObject();

		// Any exception while reading is swallowed, so Reaction still runs and both objects still
		// go back to their pools.
		try
		{
			int offset = 0;
			// Both objects are read from the single byte array packet.broadcast_info: the first
			// read returns the offset where it stopped, and the second starts there. For example,
			// if the broadcast info takes 24 bytes, the result is read starting at offset 24.
			offset = CMarshal.getClassFromByte(broadcast_info, (byte[])packet.broadcast_info, offset);
			offset = CMarshal.getClassFromByte(result_info, (byte[])packet.broadcast_info, offset);
		}
		catch(Exception)
		{
		}

		SingletonBase<PlayerSyncMng>.Inst.Reaction(false, broadcast_info, result_info);
		
		// Objects go back to their pools only after Reaction has finished with them.
		SingletonBase<ObjectPoolsMng>.Inst.reaction_info_result.PutObject(result_info);
		SingletonBase<ObjectPoolsMng>.Inst.reaction_info_broadcast_info.PutObject(broadcast_info);
	}

	//------------------------------------------------------------------------------
	// 사망.
	private void Parse_Broadcast_Die(object o, ref int nReturnCode)
	{
		_PACKET_DIE packet = (_PACKET_DIE)o;

		// The defender is passed before the attacker, the same order used for enemy kills in
		// Parse_Dungeon_Kill_Enemy.
		SingletonBase<PlayerSyncMng>.Inst.Die(false,
		                                      SingletonBase<CharacterMng>.Inst.GetCharacter(packet.defender_info),
		                                      SingletonBase<CharacterMng>.Inst.GetCharacter(packet.attacker_info));
	}

	//------------------------------------------------------------------------------
	// 부활.
	private void Parse_Broadcast_Revive(object o, ref int nReturnCode)
	{
		_PACKET_REVIVE packet = (_PACKET_REVIVE)o;

		// Revive needs only the character, resolved from its info struct.
		SingletonBase<PlayerSyncMng>.Inst.Revive(false,
		                                         SingletonBase<CharacterMng>.Inst.GetCharacter(packet.character_info));
	}
}
