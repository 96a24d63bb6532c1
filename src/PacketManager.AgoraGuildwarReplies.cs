using System.Collections.Generic;
using UnityEngine;
using static JalbeRix.Protocol;

/// <summary>
/// The replies of the agora, the guild war, the siege upgrade slot and the siege structures' upgrades, as the dispatcher
/// hands them on.
/// </summary>
public sealed partial class PacketManager
{
	// Entering the agora loads its stage (the stage table's first agora), whose load ends in LoadAgoraAfter and
	// UIMng.LoadAgoraUI; the load reply brings the players already there, a join one who came after.
	private void Parse_Agora(int id, int nReturnCode, JalbeRix.Struct._CHANNEL_PLAYER[] players)
	{
		if (nReturnCode <= 0)
		{
			SingletonBase<UIMng>.Inst.OnImportantEnable(true);
			checkErrorCode(id, nReturnCode);
			return;
		}
		if (id != _PACKET_SERVER_CLIENT_ENTER_AGORA_ID)
		{
			Join_Agora(players);
			return;
		}
		uint stage = (uint)UINewStageList.GetStageTableIndex(8, -1, -1, 0);
		SingletonBase<GameDataMng>.Inst.stage_table_index = stage;
		SingletonBase<StageMng>.Inst.LoadStage(stage, true);
	}

	// Each other player is kept in the channel list and asked of the web server, as a party's members are.
	private void Join_Agora(JalbeRix.Struct._CHANNEL_PLAYER[] players)
	{
		GameDataMng data = SingletonBase<GameDataMng>.Inst;
		Dictionary<string, object> another = new Dictionary<string, object>();
		foreach (JalbeRix.Struct._CHANNEL_PLAYER player in players)
		{
			if (player.dwPlayerID == 0 || player.dwPlayerID == (uint)data.cur_player_id)
				continue;
			data.multi_play_data.AddChannelPlayer(player);
			another.Add(StringMng.Format("playerid{0}", another.Count + 1), player.dwPlayerID);
		}
		if (another.Count == 0)
			return;
		another.Add("stageid", (int)data.stage_table_index);
		data.StartCoroutine(JsProtocol.RequestMultiPlayUserData(another, Create_Agora_Players));
	}

	// Each player of the channel list with his data and no character yet stands at his channel position.
	private void Create_Agora_Players()
	{
		GameDataMng data = SingletonBase<GameDataMng>.Inst;
		if (!data.agora_in)
			return;
		foreach (GameDataStruct.MULTI_PLAY_PLAYER_DATA other in data.multi_play_data.channel_player_datas.Values)
		{
			GameDataStruct._PLAYER_DATA player_data = data.GetPlayerData(other.player_id);
			if (other.player_id == (uint)data.cur_player_id || player_data == null)
				continue;
			int team_id = player_data.user_data.nTeam;
			if (PlayerRegister.Inst.GetPlayer(other.player_id, team_id, 0) != null)
				continue;
			PlayerRegister.Inst.CreatePlayer((int)data.cur_party_id, other.player_id, team_id);
			Player plr = PlayerRegister.Inst.GetPlayer(other.player_id, team_id, 0);
			if (plr != null && plr.character != null)
				plr.character.Warp(other.positions[0], Vector3.forward, true, false, true);
		}
		SingletonBase<PlayerSyncMng>.Inst.is_alone = data.multi_play_data.IsAlone();
	}

	// A gift takes the given tokens from the player's guild-war tokens; a gift and a funded upgrade bring the guild's four
	// buff slots as they are now.
	private void Parse_Guildwar_Buff(int id, int nReturnCode, JalbeRix.Struct._GUILDWAR_BUFF[] buffs, _PAKCET_CLIENT_SERVER_GUILDWAR_GIVE_TOKEN gift)
	{
		if (nReturnCode <= 0)
		{
			checkErrorCode(id, nReturnCode);
			return;
		}
		if (gift != null)
			SingletonBase<GameDataMng>.Inst.my_player.user_data.ArenaData[5].nToken -= gift.nTokenCount;
		SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.refreshGuildwarbuff(buffs);
	}

	private void Parse_Guildwar_Search(_PACKET_SERVER_CLIENT_GUILDWAR_SEARCH packet)
	{
		if (packet.nReturnCode <= 0)
		{
			checkErrorCode(packet.nID, packet.nReturnCode);
			return;
		}
		SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.Parse_GuildWar_Search(packet.GuildWarPlayer, packet.nType);
	}

	// A bought siege upgrade slot: the new slot count.
	private void Parse_Siege_Upgrade_Slot(_PACKET_SERVER_CLIENT_SIEGE_UPGRADE_SLOT packet)
	{
		if (packet.nReturnCode <= 0)
		{
			checkErrorCode(packet.nID, packet.nReturnCode);
			return;
		}
		SingletonBase<GameDataMng>.Inst.cur_player.user_data.nMaxSiegeUpgradeSlot = packet.nMaxSiegeUpgradeSlot;
		UISiegeSetting ui = SingletonBase<UIMng>.Inst.GetUI<UISiegeSetting>(UIMng.UIID.SIEGE_SETTING);
		if (ui != null)
			ui.SetUpgradeSlots();
	}

	// A siege structure's upgrade reply, of its kind: the structure and the purse that the reply carries.
	private void Parse_Siege_Upgrade(object o)
	{
		uint pid = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;
		switch (o)
		{
		case _PACKET_SERVER_CLIENT_SIEGE_TRAP_UPGRADE p:
			Parse_Siege_Upgrade(p.nID, p.nReturnCode, p.SiegeTrapData.nSerial, new Item(pid, p.SiegeTrapData), p.nGold, p.nJewel, null);
			break;
		case _PACKET_SERVER_CLIENT_SIEGE_GUARD_UPGRADE p:
			Parse_Siege_Upgrade(p.nID, p.nReturnCode, p.SiegeGuardData.nSerial, new Item(pid, p.SiegeGuardData), p.nGold, p.nJewel, null);
			break;
		case _PACKET_SERVER_CLIENT_SIEGE_ORDNANCE_UPGRADE p:
			Parse_Siege_Upgrade(p.nID, p.nReturnCode, p.SiegeOrdnanceData.nSerial, new Item(pid, p.SiegeOrdnanceData), p.nGold, p.nJewel, null);
			break;
		case _PACKET_SERVER_CLIENT_SIEGE_SERVANT_UPGRADE p:
			Parse_Siege_Upgrade(p.nID, p.nReturnCode, p.SiegeServantData.nSerial, new Item(pid, p.SiegeServantData), p.nGold, p.nJewel, null);
			break;
		case _PACKET_SERVER_CLIENT_SIEGE_TRAP_UPGRADE_COMPLETE p:
			Parse_Siege_Upgrade(p.nID, p.nReturnCode, p.nOldSerial, new Item(pid, p.SiegeTrapData), null, null, null);
			break;
		case _PACKET_SERVER_CLIENT_SIEGE_GUARD_UPGRADE_COMPLETE p:
			Parse_Siege_Upgrade(p.nID, p.nReturnCode, p.nOldSerial, new Item(pid, p.SiegeGuardData), null, null, null);
			break;
		case _PACKET_SERVER_CLIENT_SIEGE_ORDNANCE_UPGRADE_COMPLETE p:
			Parse_Siege_Upgrade(p.nID, p.nReturnCode, p.nOldSerial, new Item(pid, p.SiegeOrdnanceData), null, null, null);
			break;
		case _PACKET_SERVER_CLIENT_SIEGE_SERVANT_UPGRADE_COMPLETE p:
			Parse_Siege_Upgrade(p.nID, p.nReturnCode, p.nOldSerial, new Item(pid, p.SiegeServantData), null, null, null);
			break;
		case _PACKET_SERVER_CLIENT_SIEGE_TRAP_UPGRADE_NOW p:
			Parse_Siege_Upgrade(p.nID, p.nReturnCode, p.nOldSerial, new Item(pid, p.SiegeTrapData), null, null, p.nCash);
			break;
		case _PACKET_SERVER_CLIENT_SIEGE_GUARD_UPGRADE_NOW p:
			Parse_Siege_Upgrade(p.nID, p.nReturnCode, p.nOldSerial, new Item(pid, p.SiegeGuardData), null, null, p.nCash);
			break;
		case _PACKET_SERVER_CLIENT_SIEGE_ORDNANCE_UPGRADE_NOW p:
			Parse_Siege_Upgrade(p.nID, p.nReturnCode, p.nOldSerial, new Item(pid, p.SiegeOrdnanceData), null, null, p.nCash);
			break;
		case _PACKET_SERVER_CLIENT_SIEGE_SERVANT_UPGRADE_NOW p:
			Parse_Siege_Upgrade(p.nID, p.nReturnCode, p.nOldSerial, new Item(pid, p.SiegeServantData), null, null, p.nCash);
			break;
		}
	}

	// A siege structure's upgrade started (gold and jewels after its price), finished, or finished at once (cash after its
	// price): the structure takes the place of the one it was (old_serial) in the player's data, and a started one runs for
	// the time of its level's row of TABLE_SIEGE_LEVEL_UPGRADE (the reply carries no time; the upgrade slots price it by the
	// same row). The lobby's top and the siege screen's upgrade slots show them.
	private void Parse_Siege_Upgrade(int id, int nReturnCode, int old_serial, Item item, int? gold, int? jewel, int? cash)
	{
		if (nReturnCode <= 0)
		{
			checkErrorCode(id, nReturnCode);
			return;
		}
		GameDataStruct._PLAYER_DATA player = SingletonBase<GameDataMng>.Inst.cur_player;
		if (gold != null)
			player.gold = gold.Value;
		if (jewel != null)
			player.jewel = jewel.Value;
		if (cash != null)
			player.cash = cash.Value;
		SingletonBase<ItemMng>.Inst.ChangeSiege(player.user_data, old_serial, item);
		_TABLE_SIEGE_LEVEL_UPGRADE row = TableManager.Inst.m_TABLE_SIEGE_LEVEL_UPGRADE.Find(item.level);
		if (gold != null && row != null)
			item.upgrade_time.Start((int)row.dwCompleteTime);
		UILobbyTop.UpdateUserInfo();
		UISiegeSetting ui = SingletonBase<UIMng>.Inst.GetUI<UISiegeSetting>(UIMng.UIID.SIEGE_SETTING);
		if (ui != null)
			ui.SetUpgradeSlots();
	}
}
