using static JalbeRix.Protocol;

/// <summary>
/// The replies of the agora, the guild war and the siege upgrade slot, as the dispatcher hands them on.
/// </summary>
public sealed partial class PacketManager
{
	// Entering the agora loads its stage (the stage table's first agora), whose load ends in LoadAgoraAfter and
	// UIMng.LoadAgoraUI; the load and join replies only report a refusal.
	private void Parse_Agora(int id, int nReturnCode)
	{
		if (nReturnCode <= 0)
		{
			SingletonBase<UIMng>.Inst.OnImportantEnable(true);
			checkErrorCode(id, nReturnCode);
			return;
		}
		if (id != _PACKET_SERVER_CLIENT_ENTER_AGORA_ID)
			return;
		uint stage = (uint)UINewStageList.GetStageTableIndex(8, -1, -1, 0);
		SingletonBase<GameDataMng>.Inst.stage_table_index = stage;
		SingletonBase<StageMng>.Inst.LoadStage(stage, true);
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
}
