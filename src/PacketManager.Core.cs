/*
 * Routes each server reply through Parse in a fixed order. First, a few replies update the
 * player's balances. Then the handlers registered for that id run, and a switch hands the reply to
 * its built-in parser. Last, if a request whose id is one below the reply's is still waiting,
 * EndLoading is called for it. Requests made outside the game state wait in m_RequestPackets until
 * UpdateRequest passes them to Send; sent requests sit both in m_SendPackets and in
 * m_RetransmissionQueue under the lock on m_SendPackets. UpdateRetransmission resends the due
 * ones, and CheckingRetransmission moves every waiting one back to the request queue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using static JalbeRix.Protocol;
using JalbeRix.Struct;

public sealed partial class PacketManager
{
	/// <summary>
	/// Filled by Push and drained by UpdateRequest; every access locks the queue itself.
	/// </summary>
	private Queue<PacketNode> m_RequestPackets = new Queue<PacketNode>();

	public void AddEvent(int nID, Func<object, int> action)
	{
		AddEvent(nID, action, false);
	}

	public void AddEventOnce(int nID, Func<object, int> action)
	{
		// The once flag is kept on the pooled node for RunEvent to act on; otherwise the handler
		// stays until RemoveEvent.
		AddEvent(nID, action, true);
	}

	private void AddEvent(int nID, Func<object, int> action, bool once)
	{
		if (action == null)
		{
			// A null handler is ignored without taking a node from the pool.
			return;
		}
		List<ResultEvent> eves;
		if (onEvent.TryGetValue(nID, out eves) == false)
		{
			eves = new List<ResultEvent>();
			// A list is made on first use for an id and stays in onEvent even after RemoveEvent
			// empties it.
			onEvent.Add(nID, eves);
		}
		ResultEvent node = ResultEventPool.GetObject();
		node.@event = action;
		node.onec = once;
		// Nothing checks for duplicates, so adding the same handler twice adds two nodes.
		eves.Add(node);
	}

	// A handler written again at the call site is a new delegate, so the handlers that the same
	// class registered for nID are removed along with an equal one.
	public void RemoveEvent(int nID, Func<object, int> action)
	{
		List<ResultEvent> eves;
		if (action == null || onEvent.TryGetValue(nID, out eves) == false)
		{
			return;
		}
		Type owner = OwnerOf(action);
		// Walking backwards keeps the indexes of entries not yet visited valid while RemoveAt
		// shifts the later ones. Example: a screen that registered two handlers for one id loses
		// both when it removes either one.
		for (int i = eves.Count - 1; i >= 0; --i)
		{
			ResultEvent node = eves[i];
			if (node.@event == action || OwnerOf(node.@event) == owner)
			{
				eves.RemoveAt(i);
				ResultEventPool.PutObject(node);
			}
		}
	}

	/// <summary>
	/// Climbs from the method's declaring type to its outermost enclosing type, so a method of
	/// Outer.Inner counts as Outer's. A method of a top-level class gives that class.
	/// </summary>
	private static Type OwnerOf(Delegate action)
	{
		Type type = action.Method.DeclaringType;
		while (type != null && type.DeclaringType != null)
		{
			type = type.DeclaringType;
		}
		return type;
	}

	public void Parse(int id, object o)
	{
		// The screens' handlers read the new balances, so they are applied first.
		if (id == _PACKET_SERVER_CLIENT_BUY_ITEM_ID)
		{
			Parse_Buy_Item((_PACKET_SERVER_CLIENT_BUY_ITEM)o);
		}
		else if (id == _PACKET_SERVER_CLIENT_QUEST_REWARD_ID)
		{
			// A request's id is one below its reply's. The quest to mark complete is taken from
			// the request while it still waits in m_SendPackets. Once that request is gone, none
			// of the rewards are applied.
			Parse_Quest_Reward((_PACKET_SERVER_CLIENT_QUEST_REWARD)o, Pending(id - 1) as _PACKET_CLIENT_SERVER_QUEST_REWARD);
		}
		else if (id == _PACKET_SERVER_CLIENT_EVENT_TIME_ID)
		{
			// UIHotTime's handler reads the hot time that the reply brings.
			SingletonBase<GameDataMng>.Inst.eEventTime = ((_PACKET_SERVER_CLIENT_EVENT_TIME)o).eEventTime;
		}
		// Registered handlers see the balances set just above, but none of the changes made by the
		// switch below.
		RunEvent(id, o);

		int nReturnCode = 0;
		switch (id)
		{
		case _PACKET_SERVER_CLIENT_ENCHANT_ITEM_ID:
			Parse_Enchant_Item(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_DUNGEON_ENTER_ID:
			Parse_Dungeon_Enter(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_DUNGEON_LOAD_ID:
			Parse_Dungeon_Load(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_DUNGEON_JOIN_ID:
			Parse_Dungeon_Join(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_DUNGEON_OUT_ID:
			Parse_Dungeon_Out(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_DUNGEON_RESPAWN_ID:
			Parse_Dungeon_Respawn(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_DUNGEON_KILL_ENEMY_ID:
			Parse_Dungeon_Kill_Enemy(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_DUNGEON_MASTER_ID:
			Parse_Dungeon_Master(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_DUNGEON_BOSS_ITEM_ID:
			Parse_Dungeon_Boss_Item(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_DUNGEON_KILL_PLAYER_ID:
			Parse_Dungeon_Kill_Player(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_DUNGEON_SCORE_ID:
			Parse_Dungeon_Score(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_SIEGEWAR_ID:
			Parse_Siege_War(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_SIEGEWAR_ARRANGE_ID:
			Parse_Siege_War_Arrange(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_SIEGEWAR_COLLECT_ID:
			Parse_Siege_War_Collect(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_SIEGEWAR_HARVEST_ID:
			Parse_Siege_War_Harvest(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_SIEGEWAR_SKILL_ID:
			Parse_Siege_War_Skill(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_SIEGEWAR_SEARCH_ID:
			Parse_Siege_War_Search(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_EQUIP_MONSTER_ITEM_ID:
			Parse_Equip_Monster_Item(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_UNEQUIP_MONSTER_ITEM_ID:
			Parse_UnEquip_Monster_Item(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_SWAP_MONSTER_ITEM_ID:
			Parse_Swap_Monster_Item(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_EQUIP_ITEM_ID:
			nReturnCode = ((_PACKET_SERVER_CLIENT_EQUIP_ITEM)o).nReturnCode;
			// nSerial names the avatar and nItemSerial the item; the two flags choose costume or
			// equipment slots, and equip or unequip.
			Parse_Avatar_Equip(nReturnCode, ((_PACKET_SERVER_CLIENT_EQUIP_ITEM)o).nSerial, ((_PACKET_SERVER_CLIENT_EQUIP_ITEM)o).nItemSerial, false, true);
			break;
		case _PACKET_SERVER_CLIENT_UNEQUIP_ITEM_ID:
			nReturnCode = ((_PACKET_SERVER_CLIENT_UNEQUIP_ITEM)o).nReturnCode;
			Parse_Avatar_Equip(nReturnCode, ((_PACKET_SERVER_CLIENT_UNEQUIP_ITEM)o).nSerial, ((_PACKET_SERVER_CLIENT_UNEQUIP_ITEM)o).nItemSerial, false, false);
			break;
		case _PACKET_SERVER_CLIENT_EQUIP_COSTUME_ID:
			nReturnCode = ((_PACKET_SERVER_CLIENT_EQUIP_COSTUME)o).nReturnCode;
			Parse_Avatar_Equip(nReturnCode, ((_PACKET_SERVER_CLIENT_EQUIP_COSTUME)o).nSerial, ((_PACKET_SERVER_CLIENT_EQUIP_COSTUME)o).nCostumeSerial, true, true);
			break;
		case _PACKET_SERVER_CLIENT_UNEQUIP_COSTUME_ID:
			nReturnCode = ((_PACKET_SERVER_CLIENT_UNEQUIP_COSTUME)o).nReturnCode;
			Parse_Avatar_Equip(nReturnCode, ((_PACKET_SERVER_CLIENT_UNEQUIP_COSTUME)o).nSerial, ((_PACKET_SERVER_CLIENT_UNEQUIP_COSTUME)o).nCostumeSerial, true, false);
			break;
		case _PACKET_SERVER_CLIENT_REGIST_AVATAR_ID:
			Parse_Regist_Avatar((_PACKET_SERVER_CLIENT_REGIST_AVATAR)o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_BUY_AVATAR_ID:
			Parse_Buy_Avatar((_PACKET_SERVER_CLIENT_BUY_AVATAR)o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_SCHEDULE_ID:
			Parse_Schedule((_PACKET_SERVER_CLIENT_SCHEDULE)o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_COSTUME_SHOW_ID:
		{
			_PACKET_SERVER_CLIENT_COSTUME_SHOW show = (_PACKET_SERVER_CLIENT_COSTUME_SHOW)o;
			nReturnCode = show.nReturnCode;
			// The slot comes from the reply. An index outside nCostumeShow makes the change return
			// false, so nothing is stored.
			Change_Avatar(nReturnCode, show.nSerial, data =>
			{
				if (show.nSlot < 0 || show.nSlot >= data.nCostumeShow.Length)
					return false;
				data.nCostumeShow[show.nSlot] = show.nCostumeShow;
				return true;
			});
			break;
		}
		case _PACKET_SERVER_CLIENT_SKILLPOINT_ID:
			nReturnCode = ((_PACKET_SERVER_CLIENT_SKILLPOINT)o).nReturnCode;
			Parse_Skill_Point((_PACKET_SERVER_CLIENT_SKILLPOINT)o);
			break;
		case _PACKET_SERVER_CLIENT_SKILLPOINT_CLEAR_ID:
			nReturnCode = ((_PACKET_SERVER_CLIENT_SKILLPOINT_CLEAR)o).nReturnCode;
			// The three skill-point replies pass their id, gold, cash and avatar data to one
			// shared parser.
			Parse_Skill_Avatar(id, nReturnCode, ((_PACKET_SERVER_CLIENT_SKILLPOINT_CLEAR)o).nGold, ((_PACKET_SERVER_CLIENT_SKILLPOINT_CLEAR)o).nCash, ((_PACKET_SERVER_CLIENT_SKILLPOINT_CLEAR)o).AvatarData);
			break;
		case _PACKET_SERVER_CLIENT_BUY_SKILLPOINT_ID:
			nReturnCode = ((_PACKET_SERVER_CLIENT_BUY_SKILLPOINT)o).nReturnCode;
			Parse_Skill_Avatar(id, nReturnCode, ((_PACKET_SERVER_CLIENT_BUY_SKILLPOINT)o).nGold, ((_PACKET_SERVER_CLIENT_BUY_SKILLPOINT)o).nCash, ((_PACKET_SERVER_CLIENT_BUY_SKILLPOINT)o).AvatarData);
			break;
		case _PACKET_SERVER_CLIENT_BUY_SKILLPOINT2_ID:
			nReturnCode = ((_PACKET_SERVER_CLIENT_BUY_SKILLPOINT2)o).nReturnCode;
			Parse_Skill_Avatar(id, nReturnCode, ((_PACKET_SERVER_CLIENT_BUY_SKILLPOINT2)o).nGold, ((_PACKET_SERVER_CLIENT_BUY_SKILLPOINT2)o).nCash, ((_PACKET_SERVER_CLIENT_BUY_SKILLPOINT2)o).AvatarData);
			break;
		case _PACKET_SERVER_CLIENT_MONSTER_BOOK_ID:
		case _PACKET_SERVER_CLIENT_ITEM_BOOK_ID:
		case _PACKET_SERVER_CLIENT_BOOK_ID:
		case _PACKET_SERVER_CLIENT_BOOK_ARRAY_ID:
			// The four book replies share one parser, which is given the id so it can tell them
			// apart.
			Parse_Book(id, o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_COMBINE_MATERIAL_ID:
			Parse_Combine_Material((_PACKET_SERVER_CLIENT_COMBINE_MATERIAL)o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_COMBINE_MONSTER_ID:
			Parse_Combine_Monster((_PACKET_SERVER_CLIENT_COMBINE_MONSTER)o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_MAKE_ITEM_ID:
			Parse_Make_Item((_PACKET_SERVER_CLIENT_MAKE_ITEM)o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_STATE_ID:
			Parse_State(o, ref nReturnCode);
			break;
		case _PACKET_CREATE_PLAYER_ID:
			Parse_Broadcast_Create_Player(o, ref nReturnCode);
			break;
		case _PACKET_CHANGE_PLAYER_ID:
			Parse_Broadcast_Change_Player(o, ref nReturnCode);
			break;
		case _PACKET_SUMMON_PLAYER_ID:
			Parse_Broadcast_Summon_Player(o, ref nReturnCode);
			break;
		case _PACKET_SUMMON_STOP_PLAYER_ID:
			Parse_Broadcast_Summon_Stop_Player(o, ref nReturnCode);
			break;
		case _PACKET_RIDE_PLAYER_ID:
			Parse_Broadcast_Ride_Player(o, ref nReturnCode);
			break;
		case _PACKET_SET_ACTIVE_ID:
			Parse_Broadcast_Set_Active(o, ref nReturnCode);
			break;
		case _PACKET_WARP_ID:
			Parse_Broadcast_Warp(o, ref nReturnCode);
			break;
		case _PACKET_EMOTION_ID:
			Parse_Broadcast_Emotion(o, ref nReturnCode);
			break;
		case _PACKET_MOVE_ID:
			Parse_Broadcast_Move(o, ref nReturnCode);
			break;
		case _PACKET_ATTACK_ID:
			Parse_Broadcast_Attack(o, ref nReturnCode);
			break;
		case _PACKET_SKILL_ID:
			Parse_Broadcast_Skill(o, ref nReturnCode);
			break;
		case _PACKET_SKILL_END_ID:
			Parse_Broadcast_Skill_End(o, ref nReturnCode);
			break;
		case _PACKET_SKILL_BOOK_OFFSET_ID:
			Parse_Broadcast_Skill_Book_Offset(o, ref nReturnCode);
			break;
		case _PACKET_AVOID_ID:
			Parse_Broadcast_Avoid(o, ref nReturnCode);
			break;
		case _PACKET_SUMMON_ID:
			Parse_Broadcast_Summon(o, ref nReturnCode);
			break;
		case _PACKET_REACTION_ID:
			Parse_Broadcast_Reaction(o, ref nReturnCode);
			break;
		case _PACKET_DIE_ID:
			Parse_Broadcast_Die(o, ref nReturnCode);
			break;
		case _PACKET_REVIVE_ID:
			Parse_Broadcast_Revive(o, ref nReturnCode);
			break;
		case _PACKET_SUB_STAGE_GROUP_CONTECT_ID:
			Parse_Broadcast_Sub_Stage_Group_Contect(o, ref nReturnCode);
			break;
		case _PACKET_SUB_STAGE_NEXT_GROUP_OPEN_ID:
			Parse_Broadcast_Sub_Stage_Next_Group_Open(o, ref nReturnCode);
			break;
		case _PACKET_ON_TRIGGER_ID:
			Parse_Broadcast_On_Trigger(o, ref nReturnCode);
			break;
		case _PACKET_STAGE_READY_ID:
			Parse_Broadcast_Stage_Ready(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_OPTION_ID:
			Parse_Option(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_SYSTEM_MESSAGE_ID:
			Parse_System_Message(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_GAME_START_ID:
			Parse_Game_Start(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_GAME_END_ID:
			Parse_Game_End(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_GAME_RETRY_ID:
			Parse_Game_Retry(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_GAME_REWARD_ID:
			Parse_Game_Reward(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_CLEARTICKET_ID:
			Parse_Clear_Ticket(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_CHANGE_STAGE_RANK_ID:
			Parse_Change_Stage_Rank(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_STAGE_RANK_ID:
			Parse_Stage_Rank(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_EVENT_STAGE_DATA_ID:
			Parse_Event_Stage_Data(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_CHALLENGE_MODE_ID:
			Parse_Challenge_Mode(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_GOTO_LOBBY_ID:
			Parse_Goto_Lobby(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_MULTIPLAY_MATCH_ID:
			Parse_Multi_Play_Match(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_MULTIPLAY_AUTO_MATCH_ID:
			Parse_Multi_Play_Auto_Match(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_MULTIPLAY_WAIT_ID:
			Parse_Multi_Play_Wait(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_MULTIPLAY_WAIT_CANCEL_ID:
			Parse_Multi_Play_Wait_Cancel(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_MULTIPLAY_JOIN_ID:
			Parse_Multi_Play_Join(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_MULTIPLAY_INVITE_FRIEND_ID:
			Parse_Multi_Play_Invite_Friend(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_MULTIPLAY_INVITE_ID:
			Parse_Multi_Play_Invite(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_MULTIPLAY_ALLOW_ID:
			Parse_Multi_Play_Allow(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_MULTIPLAY_KICKOUT_ID:
			Parse_Multi_Play_KickOut(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_MULTIPLAY_READY_ID:
			Parse_Multi_Play_Ready(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_MULTIPLAY_KILL_ID:
			Parse_Multi_Play_Kill(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_MULTIPLAY_ARENA_ID:
			Parse_Multi_Play_Arena(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_MULTIPLAY_LOAD_ID:
			Parse_Multi_Play_Load(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_MULTIPLAY_UPDATE_ID:
			Parse_Multi_Play_Update(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_MULTIPLAY_START_ID:
			Parse_Multi_Play_Start(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_HEART_BEAT_2_ID:
			Parse_Heart_Beat(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_MASTER_BEAT_ID:
			Parse_Master_Beat(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_REFRESH_ID:
			Parse_Refresh(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_COMMAND_ID:
			Parse_Command(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_TEST_ID:
			Parse_Test(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_CLOSE_ID:
			Parse_Close(o, ref nReturnCode);
			break;
		case _PACKET_NOTICE_ID:
			Parse_Notice(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_RECV_MAIL_ID:
			Parse_GetMail(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_RECV_MAIL_ALL_ID:
			Parse_GetMails(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_CHAT_BROADCAST_ID:
			Parse_Chat_Broadcast(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_CHANNEL_ID:
			Parse_Channel(o, ref nReturnCode);
			break;
		case _PACKET_SERVER_CLIENT_TERRITORY_LIST_ID:
		case _PACKET_SERVER_CLIENT_TERRITORY_CHANGE_ID:
			Parse_Territory(id, o);
			break;
		case _PACKET_SERVER_CLIENT_QUEST_ID:
		// A reward reply reaches this case after Parse_Quest_Reward ran at the top of Parse, so
		// the window is redrawn with the quest already complete.
		case _PACKET_SERVER_CLIENT_QUEST_REWARD_ID:
			Parse_Quest_List();
			break;
		case _PACKET_SERVER_CLIENT_ENTER_AGORA_ID:
			// The enter reply carries no players, so null is passed; Parse_Agora hands players on
			// only for the other two ids.
			Parse_Agora(id, ((_PACKET_SERVER_CLIENT_ENTER_AGORA)o).nReturnCode, null);
			break;
		case _PACKET_SERVER_CLIENT_LOAD_AGORA_ID:
			Parse_Agora(id, ((_PACKET_SERVER_CLIENT_LOAD_AGORA)o).nReturnCode, ((_PACKET_SERVER_CLIENT_LOAD_AGORA)o).ChannelPlayer);
			break;
		case _PACKET_SERVER_CLIENT_AGORA_JOIN_ID:
			// A join reply brings one player, wrapped in an array so it follows the same path as
			// the load reply's list.
			Parse_Agora(id, ((_PACKET_SERVER_CLIENT_AGORA_JOIN)o).nReturnCode, new[] { ((_PACKET_SERVER_CLIENT_AGORA_JOIN)o).ChannelPlayer });
			break;
		case _PACKET_SERVER_CLIENT_GUILDWAR_GIVE_TOKEN_ID:
			// Only the gift reply looks up its request, which holds the number of tokens to take
			// from the player. The buff registration passes null and takes none.
			Parse_Guildwar_Buff(id, ((_PACKET_SERVER_CLIENT_GUILDWAR_GIVE_TOKEN)o).nReturnCode, ((_PACKET_SERVER_CLIENT_GUILDWAR_GIVE_TOKEN)o).GuildWarBuff, Pending(id - 1) as _PAKCET_CLIENT_SERVER_GUILDWAR_GIVE_TOKEN);
			break;
		case _PACKET_SERVER_CLIENT_GUILDWAR_BUFF_REGIST_ID:
			Parse_Guildwar_Buff(id, ((_PACKET_SERVER_CLIENT_GUILDWAR_BUFF_REGIST)o).nReturnCode, ((_PACKET_SERVER_CLIENT_GUILDWAR_BUFF_REGIST)o).GuildWarBuff, null);
			break;
		case _PACKET_SERVER_CLIENT_GUILDWAR_SEARCH_ID:
			Parse_Guildwar_Search((_PACKET_SERVER_CLIENT_GUILDWAR_SEARCH)o);
			break;
		case _PACKET_SERVER_CLIENT_SIEGE_UPGRADE_SLOT_ID:
			Parse_Siege_Upgrade_Slot((_PACKET_SERVER_CLIENT_SIEGE_UPGRADE_SLOT)o);
			break;
		case _PACKET_SERVER_CLIENT_SIEGE_TRAP_UPGRADE_ID:
		case _PACKET_SERVER_CLIENT_SIEGE_GUARD_UPGRADE_ID:
		case _PACKET_SERVER_CLIENT_SIEGE_ORDNANCE_UPGRADE_ID:
		case _PACKET_SERVER_CLIENT_SIEGE_SERVANT_UPGRADE_ID:
		case _PACKET_SERVER_CLIENT_SIEGE_TRAP_UPGRADE_COMPLETE_ID:
		case _PACKET_SERVER_CLIENT_SIEGE_GUARD_UPGRADE_COMPLETE_ID:
		case _PACKET_SERVER_CLIENT_SIEGE_ORDNANCE_UPGRADE_COMPLETE_ID:
		case _PACKET_SERVER_CLIENT_SIEGE_SERVANT_UPGRADE_COMPLETE_ID:
		case _PACKET_SERVER_CLIENT_SIEGE_TRAP_UPGRADE_NOW_ID:
		case _PACKET_SERVER_CLIENT_SIEGE_GUARD_UPGRADE_NOW_ID:
		case _PACKET_SERVER_CLIENT_SIEGE_ORDNANCE_UPGRADE_NOW_ID:
		case _PACKET_SERVER_CLIENT_SIEGE_SERVANT_UPGRADE_NOW_ID:
			Parse_Siege_Upgrade(o);
			break;
		}

		bool pending;
		lock (m_SendPackets)
		{
			// Broadcasts, and replies whose request no longer waits, find no entry and end no
			// loading. The list is searched under its lock, as it is everywhere else.
			pending = FindSendPacket(id - 1) >= 0;
		}
		if (pending)
		{
			EndLoading(id - 1);
		}
	}

	// A chat line from the server goes into its channel's history.
	private void Parse_Chat_Broadcast(object o, ref int nReturnCode)
	{
		_PACKET_SERVER_CLIENT_CHAT_BROADCAST packet = (_PACKET_SERVER_CLIENT_CHAT_BROADCAST)o;
		// The nickname and message arrive as bytes and are turned into strings; the line is not
		// localized.
		SingletonBase<GameDataMng>.Inst.mChatInfoMng.AddMessage(packet.eChatType, StringMng.ByteToString(packet.szNickName), StringMng.ByteToString(packet.szMessage), ChatInfoMng.LOCALIZE.NONE, string.Empty);
	}

	// The channel joined, in its territory: kept for the chat and the settings, and told in the notices.
	private void Parse_Channel(object o, ref int nReturnCode)
	{
		_PACKET_SERVER_CLIENT_CHANNEL packet = (_PACKET_SERVER_CLIENT_CHANNEL)o;
		nReturnCode = packet.nReturnCode;
		// A failed channel reply changes nothing and shows no message.
		if (nReturnCode <= 0)
			return;
		GameDataMng data = SingletonBase<GameDataMng>.Inst;
		data.saveChannel = packet.nChannelID;
		data.territoryNum = packet.nServerID;
		// The notice text is built from the channel and server ids just stored.
		data.mChatInfoMng.AddMessage(JalbeRix.Enum.eCHATTYPE.CHATTYPE_NOTICE, "System", data.mChatInfoMng.GetChannelNotify(packet.nChannelID, packet.nServerID), ChatInfoMng.LOCALIZE.CHANNELNOTICE, string.Empty);
	}

	private void Parse_Buy_Item(_PACKET_SERVER_CLIENT_BUY_ITEM packet)
	{
		if (packet.nReturnCode <= 0)
		{
			// A failed purchase changes nothing here and shows no error box.
			return;
		}
		GameDataStruct._PLAYER_DATA player = SingletonBase<GameDataMng>.Inst.cur_player;
		// Every balance is overwritten with the reply's value, not added to it.
		player.cash = packet.nCash;
		player.gold = packet.nGold;
		player.social = packet.nSocial;
		player.user_data.nTicket = packet.nTicket;
		player.user_data.nTicketMax = packet.nTicketMax;
		player.user_data.nVipShopPoint = packet.nVipShopPoint;
		player.user_data.nRecomposePoint = packet.nRecomposePoint;
		player.Add_Limit_Data(packet.LimitData);
		// What the row sold: items, monsters, a costume, and the materials as they are now.
		uint pid = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;
		SingletonBase<ItemMng>.Inst.AddItem(pid, packet.ItemData);
		SingletonBase<ItemMng>.Inst.AddItem(pid, packet.ItemDataSequence);
		SingletonBase<ItemMng>.Inst.AddMonster(pid, packet.MonsterData);
		SingletonBase<ItemMng>.Inst.AddMonster(pid, packet.MonsterSequence);
		SingletonBase<ItemMng>.Inst.AddCostume(pid, packet.CostumeData);
		// The materials are replaced as a whole by the reply's list, and ItemMng is then given the
		// same list.
		player.user_data.MaterialData = packet.MaterialData;
		SingletonBase<ItemMng>.Inst.UpdateMaterial(pid, packet.MaterialData);
		UILobbyTop.UpdateUserInfo();
	}

	// A registered character: the reply holds the player's data with it. The creator's buttons, off while it was asked,
	// come back either way.
	private void Parse_Regist_Avatar(_PACKET_SERVER_CLIENT_REGIST_AVATAR packet, ref int nReturnCode)
	{
		nReturnCode = packet.nReturnCode;
		// The buttons come back before the return code is checked, so a failure does not leave the
		// creator locked.
		SingletonBase<UIMng>.Inst.OnImportantEnable(true);
		if (nReturnCode <= 0)
		{
			checkErrorCode(packet.nID, nReturnCode);
			return;
		}
		// Read before Init_USER_DATA takes in the reply's data, so it reflects the tutorial state
		// in which the request was made.
		bool in_tutorial = SingletonBase<GameDataMng>.Inst.my_player.tutorial_type == TutorialMng.eTUTORIAL.CHARACTER_CREATE;
		SingletonBase<GameDataMng>.Inst.Init_USER_DATA(packet.UserData);
		// The tutorial's character is made: its creation and its registration are done (the login records the registration
		// of an account that has a character the same way), so later stages are past the intro.
		TutorialMng tutorial = SingletonBase<TutorialMng>.Inst;
		// The registration step is sent only from the creation step's callback, so the two are
		// recorded in that order.
		if (in_tutorial)
			tutorial.SetTutorialPacket((int)TutorialMng.eTUTORIAL.CHARACTER_CREATE, tutorial.nTutorialEnd, () => tutorial.SetTutorialPacket((int)TutorialMng.eTUTORIAL.CHARACTER_REGIST, tutorial.nTutorialEnd));
	}

	// A scheduled content's opening days and hours: the row is kept where the limits read it, and the day-stage card of
	// that stage shows its limit.
	private void Parse_Schedule(_PACKET_SERVER_CLIENT_SCHEDULE packet, ref int nReturnCode)
	{
		nReturnCode = packet.nReturnCode;
		if (nReturnCode <= 0)
		{
			checkErrorCode(packet.nID, nReturnCode);
			return;
		}
		((System.Collections.IDictionary)TableManager.Inst.m_TABLE_SCHEDULE)[packet.Schedule.nID] = packet.Schedule;
		// The row above goes in through the non-generic IDictionary indexer, which adds it or
		// replaces one with the same id. The list is told only when it exists.
		UIDayStageList list = SingletonBase<UIMng>.Inst.GetUI<UIDayStageList>(UIMng.UIID.DAY_STAGE_LIST);
		if (list != null)
			list.SetLimit((uint)packet.Schedule.nID);
	}

	// A bought character: the price is paid from the cash shown, and the character, the teams and what it comes with are
	// the player's.
	private void Parse_Buy_Avatar(_PACKET_SERVER_CLIENT_BUY_AVATAR packet, ref int nReturnCode)
	{
		nReturnCode = packet.nReturnCode;
		SingletonBase<UIMng>.Inst.OnImportantEnable(true);
		if (nReturnCode <= 0)
		{
			checkErrorCode(packet.nID, nReturnCode);
			return;
		}
		GameDataStruct._PLAYER_DATA player = SingletonBase<GameDataMng>.Inst.cur_player;
		player.cash = packet.nCash;
		// Copies only as many teams as both arrays hold: a reply with 5 teams copied into 4 slots
		// copies the first 4, and any extra local slots keep their values.
		Array.Copy(packet.TeamData, player.user_data.TeamData, Math.Min(packet.TeamData.Length, player.user_data.TeamData.Length));
		player.Add_Avatar_Data(packet.AvatarData);
		SingletonBase<ItemMng>.Inst.AddItem(player.player_id, packet.ItemData);
		SingletonBase<ItemMng>.Inst.AddCostume(player.player_id, packet.CostumeData);
		UILobbyTop.UpdateUserInfo();
	}

	// The enchanted item takes its new level and points, the materials are used up, and the open enchant screen plays
	// its result.
	private void Parse_Enchant_Item(object o, ref int nReturnCode)
	{
		_PACKET_SERVER_CLIENT_ENCHANT_ITEM packet = (_PACKET_SERVER_CLIENT_ENCHANT_ITEM)o;
		nReturnCode = packet.nReturnCode;
		if (nReturnCode <= 0)
		{
			checkErrorCode(packet.nID, nReturnCode);
			return;
		}
		uint player_id = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;
		SingletonBase<GameDataMng>.Inst.cur_player.cash = packet.nCash;
		SingletonBase<GameDataMng>.Inst.cur_player.gold = packet.nGold;
		Item item = SingletonBase<ItemMng>.Inst.GetItem(player_id, packet.nItemSerial);
		if (item != null)
		{
			item.item_data.nEnchant = packet.nEnchant;
			item.item_data.nPoint = packet.nPoint;
		}
		// A serial of 0 is an empty material slot and is skipped. Each other serial goes to
		// AddItem as item data with only its serial set.
		for (int i = 0; i < packet.nMaterialSerial.Length; ++i)
		{
			if (packet.nMaterialSerial[i] != 0)
			{
				SingletonBase<ItemMng>.Inst.AddItem(player_id, new _ITEM_DATA { nSerial = packet.nMaterialSerial[i] });
			}
		}
		UILobbyTop.UpdateUserInfo();
		UIEnchant enchant = SingletonBase<UIMng>.Inst.GetUI<UIEnchant>(UIMng.UIID.ENCHANT);
		// The result plays only when the enchant screen exists and is active; otherwise only the
		// data changes.
		if (enchant && enchant.gameObject.activeInHierarchy)
		{
			enchant.OnItemEnchantSuccess();
		}
	}

	// The request that a reply answers, while it waits for that reply.
	private object Pending(int id)
	{
		lock (m_SendPackets)
		{
			int index = FindSendPacket(id);
			// Returns the packet of the first node with that id while one is still in
			// m_SendPackets, and null when none waits.
			return index >= 0 ? m_SendPackets[index].packet : null;
		}
	}

	// The claimed quest is then complete, and the reply's balances hold its currency rewards (UIEventInfo then refreshes
	// the top bar).
	private void Parse_Quest_Reward(_PACKET_SERVER_CLIENT_QUEST_REWARD packet, _PACKET_CLIENT_SERVER_QUEST_REWARD request)
	{
		// Without the request nothing is applied, balances included.
		if (packet.nReturnCode <= 0 || request == null)
		{
			return;
		}
		GameDataStruct._PLAYER_DATA player = SingletonBase<GameDataMng>.Inst.cur_player;
		player.cash = packet.nCash;
		player.gold = packet.nGold;
		player.social = packet.nSocial;
		player.user_data.nJewel = packet.nJewel;
		player.user_data.nTicket = packet.nTicket;
		player.user_data.nVipPoint = packet.nVipPoint;
		// The quest's type and id come from the request; a quest that is not found is left as it
		// is.
		_QUEST_DATA quest = SingletonBase<GameDataMng>.Inst.cur_player.GetQuestData((JalbeRix.Enum.eQUESTTYPE)request.nQuestType, request.nQuestID);
		if (quest != null)
		{
			quest.nState = (int)JalbeRix.Enum.eQUESTSTATE.QUESTSTATE_COMPLETE;
		}
	}

	// The quest window's rows follow the quest list that the quest and reward replies bring up to date.
	private void Parse_Quest_List()
	{
		UIQuest ui = SingletonBase<UIMng>.Inst.GetUI<UIQuest>(UIMng.UIID.QUEST);
		if (ui)
			ui.SetQuestsAll();
	}

	// The territory list and change replies go to the territory screen, when it is up.
	private void Parse_Territory(int id, object o)
	{
		UITerritorySelect ui = SingletonBase<UIMng>.Inst.GetUI<UITerritorySelect>(UIMng.UIID.TERRITORY_SELECT);
		if (ui == null)
			return;
		if (id == _PACKET_SERVER_CLIENT_TERRITORY_LIST_ID)
			ui.receive_Territorylist_Pakect((_PACKET_SERVER_CLIENT_TERRITORY_LIST)o);
		else
			ui.receive_TerritoryChange_Pakect((_PACKET_SERVER_CLIENT_TERRITORY_CHANGE)o);
	}

	public void checkErrorCode(int nID, int nReturnCode)
	{
		// Only negative codes are errors. A code of 0, which callers treat as failure, shows
		// nothing here.
		if (nReturnCode >= 0)
		{
			return;
		}
		// The table row is the negated code, so -12 looks up row 12. With no row, the text is the
		// localized Error word followed by the code, as in "Error (-12)".
		_TABLE_ERRORMESSAGE table = TableManager.Inst.m_TABLE_ERRORMESSAGE.Find((uint)(-nReturnCode));
		string text = table != null ? ScriptLocalization.Get(table.szText) : StringMng.Format("{0} ({1})", ScriptLocalization.Get("Error"), nReturnCode);
		// Rows marked DEBUG_LOG go only to the console; every other case becomes a message box
		// with one OK button.
		if (table != null && table.dwShowType == (uint)_TABLE_ERRORMESSAGE.SHOW_TYPE.DEBUG_LOG)
		{
			Debug.Log(StringMng.Format("packet {0}: {1}", nID, text));
			return;
		}
		UIMessagebox.MessageBox box = new UIMessagebox.MessageBox();
		box.strTitle = ScriptLocalization.Get("Error");
		box.strMessage = text;
		box.Type = UIMessagebox.TYPE.BASIC;
		box.ButtonType = UIMessagebox.BUTTON_TYPE.OK;
		SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(box);
	}

	// Requests made outside GameProcess wait here until UpdateRequest sends them.
	private void Push(int nID, object packet, long ticks, int count)
	{
		// The node comes from the pool and goes back to it in UpdateRequest once its fields are
		// read.
		PacketNode node = m_PacketPools.GetObject();
		node.id = nID;
		node.packet = packet;
		node.ticks = ticks;
		node.count = count;
		lock (m_RequestPackets)
		{
			m_RequestPackets.Enqueue(node);
		}
	}

	private void AddSendPacket(int id, object packet, long ticks, int count)
	{
		PacketNode node = m_PacketPools.GetObject();
		node.id = id;
		node.packet = packet;
		// A ticks value of 0, which requeued requests carry, means now. The retransmission due
		// time counts from this value.
		node.ticks = ticks > 0 ? ticks : DateTime.Now.Ticks;
		node.count = count;
		lock (m_SendPackets)
		{
			m_SendPackets.Add(node);
			// The same node sits in both the list and the retransmission queue, so both are
			// changed under the one lock.
			m_RetransmissionQueue.Enqueue(node, node.ticks + ticksToRetransmission);
		}
	}

	private void RemoveSendPacket(int id)
	{
		lock (m_SendPackets)
		{
			int index;
			// The loop removes every node with this id, not just the first.
			while ((index = FindSendPacket(id)) >= 0)
			{
				// The node stays in the retransmission queue until it is due; with no packet it is
				// only given back to the pool then.
				m_SendPackets[index].packet = null;
				m_SendPackets.RemoveAt(index);
			}
		}
	}

	private int FindSendPacket(int id)
	{
		// A linear search that returns the first match, or -1 when there is none. It is called
		// under the m_SendPackets lock.
		for (int i = 0; i < m_SendPackets.Count; ++i)
		{
			if (m_SendPackets[i].id == id)
			{
				return i;
			}
		}
		return -1;
	}

	public bool IsEmptySendPackets()
	{
		lock (m_SendPackets)
		{
			// Both locks are taken in the same order as in CheckingRetransmission, which calls
			// Push and so takes m_RequestPackets while holding m_SendPackets.
			lock (m_RequestPackets)
			{
				return m_SendPackets.Count == 0 && m_RequestPackets.Count == 0;
			}
		}
	}

	// On close, the requests still waiting for a reply go back to the request queue, to be sent
	// again once the game connection is back; those already sent countOfRetransmission times are
	// dropped.
	private void CheckingRetransmission()
	{
		lock (m_SendPackets)
		{
			for (int i = 0; i < m_SendPackets.Count; ++i)
			{
				PacketNode node = m_SendPackets[i];
				// count is the number of tries so far. Example: with countOfRetransmission at 3, a
				// node at count 2 is pushed with count 3, and one already at 3 is dropped.
				if (node.count < countOfRetransmission)
				{
					Push(node.id, node.packet, 0, node.count + 1);
				}
				// Nulling the packet means the node's entry in the retransmission queue is only
				// pooled when due, not resent.
				node.packet = null;
			}
			m_SendPackets.Clear();
		}
	}

	// Resends a request whose reply has not come within ticksToRetransmission, at most
	// countOfRetransmission times; after that the request is given up.
	public void UpdateRetransmission()
	{
		// Read once, so every node in this pass is judged against the same time.
		long now = DateTime.Now.Ticks;
		List<PacketNode> expired = null;
		lock (m_SendPackets)
		{
			// First is the earliest-due node, so the loop stops at the first node not yet due.
			while (m_RetransmissionQueue.Count > 0 && m_RetransmissionQueue.First.Priority <= now)
			{
				PacketNode node = m_RetransmissionQueue.Dequeue();
				if (node.packet == null)
				{
					// Nodes emptied by RemoveSendPacket or CheckingRetransmission come back to the
					// pool only here.
					m_PacketPools.PutObject(node);
				}
				else if (node.count < countOfRetransmission)
				{
					node.count++;
					node.ticks = now;
					// With no socket, the try is still counted and the node rescheduled, so tries
					// run out even while nothing is sent.
					if (Socket != null)
					{
						Socket.Send(node.packet);
					}
					m_RetransmissionQueue.Enqueue(node, now + ticksToRetransmission);
				}
				else
				{
					if (expired == null)
					{
						expired = new List<PacketNode>();
					}
					// Expired nodes are neither resent nor rescheduled; EndLoading runs for their
					// ids after the lock is let go.
					expired.Add(node);
				}
			}
		}
		if (expired != null)
		{
			for (int i = 0; i < expired.Count; ++i)
			{
				EndLoading(expired[i].id);
			}
		}
	}

	public void UpdateRequest()
	{
		// Drains the queue only while the socket manager is in GameProcess. If the state changes
		// mid-loop, the rest of the queue waits for a later call.
		while (SocketMng.Inst.behaviorState == SocketMng.BehaviorState.GameProcess)
		{
			PacketNode node;
			lock (m_RequestPackets)
			{
				if (m_RequestPackets.Count == 0)
				{
					return;
				}
				node = m_RequestPackets.Dequeue();
			}
			int id = node.id;
			object packet = node.packet;
			long ticks = node.ticks;
			int count = node.count;
			// The node is pooled before Send, so only the copied values are used from here on.
			m_PacketPools.PutObject(node);
			Send(id, packet, ticks, count);
		}
	}

	private string DungeonLog(_DUNGEON_ENEMY enemy)
	{
		return StringMng.Format("enemy creature:{0} sequence:{1} hp:{2}\n", enemy.dwCreatureID, enemy.nSequenceID, enemy.nHP);
	}

	private string DungeonLog(_DUNGEON_PLAYER player)
	{
		return StringMng.Format("player id:{0} team:{1} battle:{2} sequence:{3}\n", player.dwPlayerID, player.nTeam, player.nBattleID, player.nCurSequenceID);
	}

	private void DungeonEnemyCreate(_DUNGEON_ENEMY[] enemies)
	{
		for (int i = 0; i < enemies.Length; ++i)
		{
			DungeonEnemyCreate(enemies[i]);
		}
	}

	private void DungeonEnemyCreate(_DUNGEON_ENEMY enemy)
	{
		// Null entries in the array are skipped.
		if (enemy != null)
		{
			SingletonBase<EnemyMng>.Inst.CreateEnemy(enemy);
		}
	}

	private void DungeonPlayerCreate(_DUNGEON_PLAYER[] players, _MULTIPLAY_PLAYER_DATA[] datas)
	{
		for (int i = 0; i < players.Length; ++i)
		{
			// Players and datas are paired by index, and when datas is shorter the remaining
			// players get null. Example: 4 players with 2 datas gives players 2 and 3 no data.
			DungeonPlayerCreate(players[i], i < datas.Length ? datas[i] : null);
		}
	}

	// The own player is already in the field; others get their data stored and are spawned.
	private void DungeonPlayerCreate(_DUNGEON_PLAYER player, _MULTIPLAY_PLAYER_DATA data)
	{
		if (player == null || player.dwPlayerID == 0)
		{
			return;
		}
		GameDataMng game = SingletonBase<GameDataMng>.Inst;
		// The data is stored only when its id matches the player's, so a misaligned pair stores
		// nothing.
		if (data != null && data.dwPlayerID == player.dwPlayerID)
		{
			game.Add_USER_DATA(data, true);
		}
		// The own player is added to multi_play_data too, but no new character is created for it.
		game.multi_play_data.Add(player);
		if (player.dwPlayerID != (uint)game.cur_player_id)
		{
			SingletonBase<PlayerRegister>.Inst.CreatePlayer(player.nBattleID, player.dwPlayerID, player.nTeam);
		}
	}

	private void DungeonPlayerRemove(uint player_id)
	{
		SingletonBase<PlayerRegister>.Inst.Remove(player_id);
		SingletonBase<GameDataMng>.Inst.multi_play_data.Disconnect(player_id);
	}

	// An equip reply changes one slot of the avatar (the item's table slot).
	private void Parse_Avatar_Equip(int nReturnCode, int avatar_serial, int serial, bool costume, bool equip)
	{
		uint player_id = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;
		Item item = costume ? SingletonBase<ItemMng>.Inst.GetCostume(player_id, serial) : SingletonBase<ItemMng>.Inst.GetItem(player_id, serial);
		// An item that is not found, or one with no table row, changes nothing; this path shows no
		// error box on failure.
		if (item == null || item.tb_item == null)
			return;
		// Equipment slots count from 1, so dwEquipSlot 3 is index 2; costume slots count from
		// COSTUME_WEAPON, which is index 0.
		int index = costume ? (int)item.tb_item.dwEquipSlot - (int)_TABLE_ITEM.SLOT.COSTUME_WEAPON : (int)item.tb_item.dwEquipSlot - 1;
		Change_Avatar(nReturnCode, avatar_serial, data =>
		{
			int[] slots = costume ? data.nCostume : data.nEquip;
			// Unequip clears a slot only while it still holds this serial. A slot holding another
			// item returns false, and the avatar is left as it was.
			if (index < 0 || index >= slots.Length || (!equip && slots[index] != serial))
				return false;
			slots[index] = equip ? serial : 0;
			return true;
		});
	}

	// The node's new level and the points left; the skill screen and the node's popup show them.
	private void Parse_Skill_Point(_PACKET_SERVER_CLIENT_SKILLPOINT packet)
	{
		Change_Avatar(packet.nReturnCode, packet.nSerial, data =>
		{
			// Takes the combo with the reply's id, or else the first empty one (id 0). With
			// neither, the change returns false and nothing is stored.
			_SKILL_COMBO combo = Array.Find(data.SkillCombo, c => c.nID == packet.nSkillComboID) ?? Array.Find(data.SkillCombo, c => c.nID == 0);
			if (combo == null)
				return false;
			combo.nID = packet.nSkillComboID;
			combo.nLevel = packet.nLevel;
			data.nSkillPoint = packet.nSkillPoint;
			return true;
		});
		// The error is shown after Change_Avatar, which already does nothing for a failed code.
		if (packet.nReturnCode <= 0)
		{
			checkErrorCode(packet.nID, packet.nReturnCode);
			return;
		}
		RefreshSkillScreens();
	}

	private void RefreshSkillScreens()
	{
		UINewSkillList list = SingletonBase<UIMng>.Inst.GetUI<UINewSkillList>(UIMng.UIID.SKILL_LIST);
		// Only active screens are refreshed; hidden ones are left as they are.
		if (list && list.gameObject.activeInHierarchy)
		{
			list.SetUI();
			list.Set(SingletonBase<GameDataMng>.Inst.cur_avatar_id);
		}
		UISkillComboInfo info = SingletonBase<UIMng>.Inst.GetUI<UISkillComboInfo>(UIMng.UIID.SKILL_COMBO_INFO);
		if (info && info.gameObject.activeInHierarchy)
			info.ReSet(true);
	}

	// ItemMng compares the changed avatar data with the old and tells each change to the avatar's
	// looks and skills.
	private void Change_Avatar(int nReturnCode, int avatar_serial, Func<_AVATAR_DATA, bool> change)
	{
		uint player_id = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;
		Item avatar = SingletonBase<ItemMng>.Inst.GetAvatar(player_id, avatar_serial);
		if (nReturnCode <= 0 || avatar == null || avatar.avatar_data == null)
			return;
		// The round trip through bytes gives a separate copy, so change edits the copy while the
		// avatar's own data stays as it was for ItemMng to compare.
		_AVATAR_DATA data = Parse<_AVATAR_DATA>(CMarshal.getByteFromObject(avatar.avatar_data));
		// When change returns false, nothing is stored.
		if (data == null || !change(data))
			return;
		// The player's data takes the copy before ItemMng is given it.
		SingletonBase<GameDataMng>.Inst.cur_player.Add_Avatar_Data(data);
		SingletonBase<ItemMng>.Inst.ChangeAvatar(player_id, avatar_serial, data);
	}
}
