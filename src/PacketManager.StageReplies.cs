/*
 * Handles server replies and broadcasts for stage play, matchmaking and the return to the lobby.
 * Each handler unboxes its packet struct and copies the reply code into nReturnCode when the
 * packet carries one. A positive code is treated as success. On success it writes server values
 * into the GameDataMng singleton, updates managers such as ItemMng and PlayerSyncMng, and
 * refreshes whichever UI panel is currently open. Several handlers chain to the next request, so
 * is_fast_start, is_fast_agora and is_fast_pvp steer the flow from Parse_Goto_Lobby on to a stage,
 * agora or PvP match. Parse_Multi_Play_Match later clears the PvP flag.
 */
using UnityEngine;
using System;
using static JalbeRix.Enum;
using static JalbeRix.Protocol;
using JalbeRix.Struct;

using CodeStage.AntiCheat.ObscuredTypes;



public sealed partial class PacketManager
{
    #region parse
    /// <summary>
    /// A broadcast from another player in the session, so nReturnCode is not touched. Each of the
    /// four broadcast handlers passes false as the first argument to PlayerSyncMng, unlike a
    /// locally raised event.
    /// </summary>
    private void Parse_Broadcast_Sub_Stage_Group_Contect(System.Object o, ref int nReturnCode)
    {
        // Unboxing throws if the dispatcher passes a different packet type, so the handler must be
        // registered against this exact struct.
        _PACKET_SUB_STAGE_GROUP_CONTECT read_data = (_PACKET_SUB_STAGE_GROUP_CONTECT)o;

        SingletonBase<PlayerSyncMng>.Inst.SubStageGroupContectProcess(false, read_data.sub_stage_index, read_data.group_index);
    }
    private void Parse_Broadcast_Sub_Stage_Next_Group_Open(System.Object o, ref int nReturnCode)
    {
        _PACKET_SUB_STAGE_NEXT_GROUP_OPEN read_data = (_PACKET_SUB_STAGE_NEXT_GROUP_OPEN)o;

        SingletonBase<PlayerSyncMng>.Inst.SubStageNextGroupOpen(false, read_data.sub_stage_index, read_data.group_index);
    }
    private void Parse_Broadcast_On_Trigger(System.Object o, ref int nReturnCode)
    {
        _PACKET_ON_TRIGGER read_data = (_PACKET_ON_TRIGGER)o;

        SingletonBase<PlayerSyncMng>.Inst.OnTrigger(false, read_data.sequence_id);
    }

    private void Parse_Broadcast_Stage_Ready(System.Object o, ref int nReturnCode)
    {
        _PACKET_STAGE_READY read_data = (_PACKET_STAGE_READY)o;

        // Reports that the player named by player_id finished loading the stage, so PlayerSyncMng
        // can track who is ready.
        SingletonBase<PlayerSyncMng>.Inst.OnLoadComplete(false, read_data.player_id);
    }

    private void Parse_Option(System.Object o, ref int nReturnCode)
    {
        _PACKET_SERVER_CLIENT_OPTION read_data = (_PACKET_SERVER_CLIENT_OPTION)o;

        // Only the reply code is consumed. No client state changes here for any result.
        nReturnCode = read_data.nReturnCode;
        if (0 < nReturnCode)
        {
 
        }
    }

    /// <summary>
    /// Builds a chat notice announcing that a user obtained an item. The text and colour depend on
    /// whether the item is found in the item table and on its dwItemType.
    /// </summary>
    private void Parse_System_Message(System.Object o, ref int nReturnCode)
    {
        _PACKET_SERVER_CLIENT_SYSTEM_MESSAGE read_data = (_PACKET_SERVER_CLIENT_SYSTEM_MESSAGE)o;

        _TABLE_ITEM table_item;
        // Find may return null for an unknown nItemID. Every later use of table_item checks for
        // that, and AddMessage receives the possibly null entry.
        table_item = TableManager.Inst.m_TABLE_ITEM.Find(read_data.nItemID);
        string userNickname = StringMng.Format("{0}"                                                           , StringMng.ByteToString(read_data.szNickName));
        // The same drop-path helper is called again below with true to build the title. This false
        // variant goes into the message body.
        string enteringLine = Util.GetItemDropPath(read_data.eSystemType, read_data.nStageID, false);
        string soulLank = string.Empty; 
        string itemName = StringMng.Format("{0}"                                                               , table_item == null ? string.Empty : I2.Loc.ScriptLocalization.Get(table_item.szItemName));
        string Noitce2 = string.Empty;
        // Default title, kept as is unless the dwItemType == 0 branch replaces it. An unknown item
        // still gets this title with an empty item name.
        string NoticeTitle = StringMng.Format(I2.Loc.ScriptLocalization.Get("SystemNoticeTargetUser"),userNickname,Util.GetItemDropPath(read_data.eSystemType, read_data.nStageID, true));
        if (table_item != null)
        {
            if (table_item.dwItemType == 0)
            {
                string color = string.Empty;
                string grade = string.Empty;

                // Colour tag by required soul level: cases 1 to 6 each have a tag, and any other
                // value falls back to the same tag as case 1.
                switch (table_item.dwReqSoul)
                {
                    case 6: color =   "[ffdd00]"; break;
                    case 5: color =   "[ff0000]"; break;
                    case 4: color =   "[ff5e00]"; break;
                    case 3: color =   "[0000ff]"; break;
                    case 2: color =   "[00ff00]"; break;
                    case 1: color =   "[ffffff]"; break;
                    default: color =  "[ffffff]"; break;
                }

                // Grades 5 down to 1 map to the S to D localization keys. Anything else, including
                // 0, shows GradeF.
                switch (table_item.dwGrade)
                {
                    case 5: grade = I2.Loc.ScriptLocalization.Get("GradeS"); break;
                    case 4: grade = I2.Loc.ScriptLocalization.Get("GradeA"); break;
                    case 3: grade = I2.Loc.ScriptLocalization.Get("GradeB"); break;
                    case 2: grade = I2.Loc.ScriptLocalization.Get("GradeC"); break;
                    case 1: grade = I2.Loc.ScriptLocalization.Get("GradeD"); break;
                    default: grade = I2.Loc.ScriptLocalization.Get("GradeF"); break;
                }
                // Example: dwReqSoul 4 and dwGrade 3 give "[soulgrade]     [ff5e00]" plus the
                // localized GradeB text plus "[-]". The trailing tag closes the colour.
                soulLank = StringMng.Format("[soulgrade]     {0}{1}[-]"                                                     ,      color, grade);
                Noitce2 =  StringMng.Format(I2.Loc.ScriptLocalization.Get("SystemNoticeGetItem"   ), userNickname, enteringLine,      color, itemName, soulLank);
                // Only this branch replaces the title, passing the raw dwReqSoul number as the
                // fourth format argument.
                NoticeTitle = StringMng.Format(I2.Loc.ScriptLocalization.Get("SystemNoticeGetItemName"), userNickname,enteringLine, itemName, table_item.dwReqSoul);
            }
            else
            {
                string color = string.Empty;
                // For non-zero item types, dwGrade picks the colour: 7 and 6 have their own tags,
                // and every lower grade shares the last one.
                if (table_item.dwGrade == 7)
                {
                    color = "[99004C]";
                }
                else if(table_item.dwGrade == 6)
                {
                    color = "[ffdd00]";
                }
                else
                {
                    color = "[ff0000]";
                }


                // Example: dwGrade 6 gives "[stargrade]    [ffdd00]x 6[-]", so the grade number
                // itself is printed rather than a letter.
                soulLank = StringMng.Format("[stargrade]    {0}x {1}[-]"                                                     , color,                      table_item.dwGrade.ToString());
                Noitce2 = StringMng.Format (I2.Loc.ScriptLocalization.Get("SystemNoticeGetItem2"    )       , userNickname, enteringLine, soulLank, color, itemName);
            }
        }
        else
        {
            // Unknown item: the body becomes the not-found text while the title still names the
            // user.
            Noitce2 = I2.Loc.ScriptLocalization.Get("NotExistItemInfo");
        }

        SingletonBase<GameDataMng>.Inst.mChatInfoMng.AddMessage(eCHATTYPE.CHATTYPE_NOTICE, NoticeTitle, Noitce2, ChatInfoMng.LOCALIZE.NONE, string.Empty, table_item);
    }

    /// <summary>
    /// A positive code moves the client into the stage. -70010 is ignored. Any other code,
    /// including 0, re-enables the important UI so the player can try again.
    /// </summary>
    private void Parse_Game_Start(System.Object o, ref int nReturnCode)
    {
        _PACKET_SERVER_CLIENT_GAME_START read_data = (_PACKET_SERVER_CLIENT_GAME_START)o;

        nReturnCode = read_data.nReturnCode;
        if (0 < nReturnCode)
        {
            // Closes the control-stop overlay, if one exists, before the stage loads.
            UIControlStop ui = SingletonBase<UIMng>.Inst.GetUI<UIControlStop>(UIMng.UIID.CONTROL_STOP);
            if (ui)
            {
                ui.RevertChildAll();
                ui.OnClickClose();
            }

            // Party id 0 is replaced with 1 so later party lookups have a valid slot.
            if (SingletonBase<GameDataMng>.Inst.cur_party_id == 0)
                SingletonBase<GameDataMng>.Inst.cur_party_id =  1;


            // Copies the session values from the reply (play key, stage, tickets, utility,
            // companion, drop and reward lists). Per-stage exp and gold counters restart at 0 for
            // the new run.
            SingletonBase<GameDataMng>.Inst.dwPlayKey                                               = read_data.dwPlayKey;
            SingletonBase<GameDataMng>.Inst.stage_table_index                                       = (uint)read_data.nStageID;
            SingletonBase<GameDataMng>.Inst.cur_player.user_data.nTicket                            = read_data.nTicket;
            SingletonBase<GameDataMng>.Inst.cur_player.user_data.nUtility                           = read_data.nUseUtility;
            SingletonBase<GameDataMng>.Inst.friend_companion_info.player_id                         = read_data.dwFriendID;
            SingletonBase<GameDataMng>.Inst.BossDropItem                                            = read_data.BossDropItem;
            SingletonBase<GameDataMng>.Inst.DropItem                                                = read_data.DropItem;
            SingletonBase<GameDataMng>.Inst.Reward                                                  = read_data.Reward;
            SingletonBase<GameDataMng>.Inst.stage_exp                                               = 0;
            SingletonBase<GameDataMng>.Inst.stage_gold                                              = 0;
            SingletonBase<GameDataMng>.Inst.InitSiegeKillTeam();
            SingletonBase<GameDataMng>.Inst.cur_player.user_data.GuildData.nGuildSkillValue         = read_data.nGuildSkillValue;


            // The stage row may be missing. The utility copy and the analytics call below are
            // skipped in that case.
            _TABLE_STAGE stage_table = TableManager.Inst.m_TABLE_STAGE.Find(read_data.nStageID);

            // nUseUtility is stored on GameDataMng for event stages, guild stages and any
            // non-siege stage. A siege stage that is neither event nor guild leaves the previous
            // value.
            if (stage_table != null && 
                (stage_table.is_event_stage == true || 
                stage_table.is_siege_stage == false || stage_table.is_guild_stage == true))
            {
                SingletonBase<GameDataMng>.Inst.nUseUtility = read_data.nUseUtility;
            }

            if (0 < read_data.dwFriendID)
            {
            }

            // Deferred creation is switched on for enemies, players and controllers before loading
            // begins.
            SingletonBase<EnemyMng>.Inst.SetCreateDeferred(true);
            SingletonBase<PlayerRegister>.Inst.SetCreateDeferred(true);
            SingletonBase<PlayerControllerMng>.Inst.SetCreateDeferred(true);

            // If the ticket-use popup opens, it receives the stage id. Otherwise the stage load is
            // started directly with a 0.01 argument.
            UITicketUse ticket_use_ui = SingletonBase<UIMng>.Inst.OpenUI<UITicketUse>(UIMng.UIID.TICKET_USE, true);
            if (ticket_use_ui)
            {
                ticket_use_ui.Set(read_data.nStageID);
            }
            else
            {
                SingletonBase<StageMng>.Inst.LoadCurStageInvoke(0.01f);
            }

            if (stage_table != null)
            {
				// Logs a stage-entry event with the stage name plus a fixed suffix and the
				// player's highest avatar level as label.
				SingletonBase<GoogleAnalytics>.Inst.LogEvent ( stage_table.GetCategory( ), stage_table.szStageName + " 입장", SingletonBase<GameDataMng>.Inst.my_player.avatar_max_level.ToString(), 1 );
            }

        }
        else if (nReturnCode == -70010)
        {

        }
        else
        {
            SingletonBase<UIMng>.Inst.OnImportantEnable(true);
        }

    }

    /// <summary>
    /// On success, finalises the run: it marks the game ended, feeds the result screen, records the
    /// clear and refreshes gifts. On failure it asks the server for the lobby instead.
    /// </summary>
    private void Parse_Game_End(System.Object o, ref int nReturnCode)
    {
        _PACKET_SERVER_CLIENT_GAME_END read_data = (_PACKET_SERVER_CLIENT_GAME_END)o;

        nReturnCode = read_data.nReturnCode;
        if (0 < nReturnCode)
        {
            // Both flags are set to true together here.
            SingletonBase<GameDataMng>.Inst.is_game_start       = true;
            SingletonBase<GameDataMng>.Inst.is_game_end         = true;
            SingletonBase<PlayerSyncMng>.Inst.Init(false);
            SingletonBase<GameRuleMng>.Inst.TimerEnd();

            // Either communion reward slot above zero raises the communion alarm. The amounts are
            // not added to the player here.
            if(0<read_data.nCommuneReward[0]||0<read_data.nCommuneReward[1])
                SingletonBase<GameDataMng>.Inst.isCommunionAlarm = true;

            // The result panel computes is_win inside SetResult, so is_win is read only after that
            // call. A missing panel counts as a loss.
            UIAdventureResult ui = SingletonBase<UIMng>.Inst.GetUI<UIAdventureResult>(UIMng.UIID.ADVECTURE_RESULT);
            if (ui)
            {
                ui.SetResult(read_data);
            }

 

			bool is_win = ui != null && ui.is_win;

				// Clear data is recorded whether or not the run was won.
				SingletonBase<GameDataMng>.Inst.cur_player.Add_Stage_Data(read_data.nStageID, read_data.nClearTime);

            // Uses the stage already loaded in StageMng, not a lookup by read_data.nStageID.
            _TABLE_STAGE stage_table = SingletonBase<StageMng>.Inst.tb_stage;
            if (stage_table != null &&
                stage_table.is_party_stage &&
                is_win)
            {
                // After a won party stage, each teammate who is in the first friend list gets a
                // client-side party gift refresh. Players not in that list are skipped.
                foreach (var it in SingletonBase<GameDataMng>.Inst.multi_play_data.player_datas)
                {
                    if (!SingletonBase<GameDataMng>.Inst.mFriendInfoMng.mFriendInfoList[0].ContainsKey(it.Value.player_id))
                        continue;

                    SingletonBase<GameDataMng>.Inst.ReflashGiftInfo_ClientOnly(it.Value.player_id, eGIFTTYPE.GIFTTYPE_PARTY);
                }
            }

            // Same rule for PvP stages, with the arena gift type.
            if (stage_table != null && stage_table.is_pvp_stage && is_win)
            {
                foreach (var it in SingletonBase<GameDataMng>.Inst.multi_play_data.player_datas)
                {
                    if (!SingletonBase<GameDataMng>.Inst.mFriendInfoMng.mFriendInfoList[0].ContainsKey(it.Value.player_id))
                        continue;

                    SingletonBase<GameDataMng>.Inst.ReflashGiftInfo_ClientOnly(it.Value.player_id, eGIFTTYPE.GIFTTYPE_ARENA);
                }
            }

            if (stage_table != null &&
                stage_table.is_normal_stage &&
                is_win)
            {
                // On a won normal stage, only the companion friend from the reply is refreshed,
                // and only if the id is non-zero and in the first friend list.
                if (0 < read_data.dwFriendID && SingletonBase<GameDataMng>.Inst.mFriendInfoMng.mFriendInfoList[0].ContainsKey(read_data.dwFriendID))
                    SingletonBase<GameDataMng>.Inst.ReflashGiftInfo_ClientOnly(read_data.dwFriendID, eGIFTTYPE.GIFTTYPE_FRIEND);
            }

            if(stage_table != null)
            {
                // Logs the stage result with value 1 for a win and 0 otherwise.
                SingletonBase<GoogleAnalytics>.Inst.LogEvent(stage_table.GetCategory(), stage_table.szStageName, SingletonBase<GameDataMng>.Inst.my_player.avatar_max_level.ToString(), is_win ? 1 : 0);
            }

        }
        else
        {
            // A failed end reply falls back to requesting the lobby, which is handled by
            // Parse_Goto_Lobby.
            Send_Goto_Lobby();
        }
    }

    /// <summary>
    /// Re-enables the important UI before checking the code, so both success and failure unlock
    /// input.
    /// </summary>
    private void Parse_Game_Retry(System.Object o, ref int nReturnCode)
    {
        _PACKET_SERVER_CLIENT_GAME_RETRY read_data = (_PACKET_SERVER_CLIENT_GAME_RETRY)o;

        nReturnCode = read_data.nReturnCode;

        SingletonBase<UIMng>.Inst.OnImportantEnable(true);

        if (0 < nReturnCode)
        {
            // Cash is replaced with the server total rather than reduced locally.
            SingletonBase<GameDataMng>.Inst.cur_player.cash                                         = read_data.nCash;
            SingletonBase<GameDataMng>.Inst.cur_player.Add_Limit_Data(read_data.LimitData);

            UIStageRetry ui = SingletonBase<UIMng>.Inst.GetUI<UIStageRetry>(UIMng.UIID.STAGE_RETRY);
            if (ui)
            {
                // Lets the retry panel continue its flow now that the purchase went through.
                ui.OnRecvRetry();
            }
        }

        else
        {
            SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(I2.Loc.ScriptLocalization.Get("CanNotRestart"));
        }
    }

    /// <summary>
    /// Applies cash and limit data like the retry reply, then lets the result panel offer another
    /// selection. Failure does nothing here.
    /// </summary>
    private void Parse_Game_Reward(System.Object o, ref int nReturnCode)
    {
        _PACKET_SERVER_CLIENT_GAME_REWARD read_data = (_PACKET_SERVER_CLIENT_GAME_REWARD)o;

        nReturnCode = read_data.nReturnCode;
        if (0 < nReturnCode)
        {
            SingletonBase<GameDataMng>.Inst.cur_player.cash                                         = read_data.nCash;
            SingletonBase<GameDataMng>.Inst.cur_player.Add_Limit_Data(read_data.LimitData);
    
            UIAdventureResult ui = SingletonBase<UIMng>.Get.GetUI<UIAdventureResult>(UIMng.UIID.ADVECTURE_RESULT);
            if (ui)
            {
                ui.MoreSelect();
            }
        }
    }

    /// <summary>
    /// Instant clear by ticket. Positive codes and the two specific codes -503 and -504 all open
    /// the result panel and apply the rewards. Any other code changes nothing.
    /// </summary>
    private void Parse_Clear_Ticket(System.Object o, ref int nReturnCode)
    {
        _PACEKT_SERVER_CLIENT_CLEARTICKET read_data = (_PACEKT_SERVER_CLIENT_CLEARTICKET)o;

        nReturnCode = read_data.nReturnCode;
        if (0 < nReturnCode || nReturnCode == -503 || nReturnCode == -504)
        {
            UIInstantStageClearResult ui = SingletonBase<UIMng>.Inst.OpenUI<UIInstantStageClearResult>(UIMng.UIID.INSTANT_STAGE_CLEAR_RESULT, false);
            if (ui)
            {
                ui.Set(read_data);
            }

            // Each positive communion slot is added on its own. RefreshCommunion then gets both
            // raw values, including a slot that is 0.
            if (0 < read_data.nCommuneReward[0] || 0 < read_data.nCommuneReward[1])
            {
                SingletonBase<GameDataMng>.Inst.isCommunionAlarm = true;

                if (0 < read_data.nCommuneReward[0])
                    SingletonBase<GameDataMng>.Inst.cur_player.Addcommunion(read_data.nCommuneReward[0]);

                if (0 < read_data.nCommuneReward[1])
                    SingletonBase<GameDataMng>.Inst.cur_player.Addcommunion(read_data.nCommuneReward[1]);

                SingletonBase<ItemMng>.Inst.RefreshCommunion((uint)SingletonBase<GameDataMng>.Inst.my_player_id,read_data.nCommuneReward[0], read_data.nCommuneReward[1]);
            }

            // Gold and the ticket counters are overwritten with the server totals.
            SingletonBase<GameDataMng>.Inst.cur_player.gold                                         = read_data.nGold;
            SingletonBase<GameDataMng>.Inst.cur_player.user_data.nTicket                           = read_data.nTicket;
            SingletonBase<GameDataMng>.Inst.cur_player.user_data.nTicketMax                        = read_data.nTicketMax;
            SingletonBase<GameDataMng>.Inst.cur_player.user_data.nTodayUseClearTicket              = read_data.nTodayUseClearTicket;

            // Inventory updates below are keyed by cur_player_id, while the communion refresh
            // above uses my_player_id.
            uint player_id = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;

            // The avatar is stored on the player and also swapped in ItemMng by its serial.
            SingletonBase<GameDataMng>.Inst.cur_player.Add_Avatar_Data(read_data.AvatarData);
            SingletonBase<ItemMng>.Inst.ChangeAvatar(player_id, read_data.AvatarData.nSerial, read_data.AvatarData);

            // Monsters go to both the player data and ItemMng. Items and materials below go only
            // to ItemMng.
            for (int i = 0; i < read_data.MonsterData.Length; i++)
            {
                SingletonBase<GameDataMng>.Inst.cur_player.Add_Monster_Data(read_data.MonsterData[i]);
                SingletonBase<ItemMng>.Inst.AddMonster(player_id, read_data.MonsterData[i]);
            }

            for (int i = 0; i < read_data.ItemData.Length; i++)
            {
                SingletonBase<ItemMng>.Inst.AddItem(player_id, read_data.ItemData[i]);
            }

            for (int i = 0; i < read_data.MaterialData.Length; i++)
            {
                SingletonBase<ItemMng>.Inst.AddMaterial(player_id, read_data.MaterialData[i]);
            }


            // Refreshes the lobby header so the new gold and ticket counts show.
            UILobbyTop.UpdateUserInfo();
        }
    }

    private void Parse_Change_Stage_Rank(System.Object o, ref int nReturnCode)
    {
        _PACKET_SERVER_CLIENT_CHANGE_STAGE_RANK read_data = (_PACKET_SERVER_CLIENT_CHANGE_STAGE_RANK)o;

        // Input is re-enabled for every result. Only the code is stored.
        SingletonBase<UIMng>.Inst.OnImportantEnable(true);

        nReturnCode = read_data.nReturnCode;
        if (0 < read_data.nReturnCode)
        {

        }
    }

    /// <summary>
    /// Stage rank prompt. It closes an open box with the same title first, so only one rank box is
    /// shown at a time.
    /// </summary>
    private void Parse_Stage_Rank(System.Object o, ref int nReturnCode)
    {
        _PACKET_SERVER_CLIENT_STAGE_RANK read_data = (_PACKET_SERVER_CLIENT_STAGE_RANK)o;

        string title = I2.Loc.ScriptLocalization.Get("StageRank");
        string message = string.Empty;

        _TABLE_STAGE before_stage_table = TableManager.Inst.m_TABLE_STAGE.Find(read_data.nBeforeStageID);
        _TABLE_STAGE after_stage_table = TableManager.Inst.m_TABLE_STAGE.Find(read_data.nAfterStageID);

        if (SingletonBase<UIMessageboxMng>.Inst.IsOpen() == true && SingletonBase<UIMessageboxMng>.Inst.IsTitle(title) == true)
        {
            SingletonBase<UIMessageboxMng>.Inst.CloseMessageBox();
        }

        // Both stages known: show the old and new stage names with their clear times, and let the
        // player confirm the change.
        if (before_stage_table != null && after_stage_table != null)
        {
            message = StringMng.Format(I2.Loc.ScriptLocalization.Get("StageRankChange"),
                                        I2.Loc.ScriptLocalization.Get(before_stage_table.szStageName),
                                        StringMng.GetTimeString(read_data.nBeforeClearTIme),
                                        I2.Loc.ScriptLocalization.Get(after_stage_table.szStageName),
                                        StringMng.GetTimeString(read_data.nAfterClearTime));

            UIMessagebox.MessageBox data = new UIMessagebox.MessageBox();
            data.strTitle = title;
            data.strMessage = message;
            data.Type = UIMessagebox.TYPE.BASIC;
            data.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;

            // OK is wired by method name with goTarget set to the UIMng object. The string must
            // match the handler name exactly, and objParam supplies the new stage id and clear
            // time in that order.
            data.strOkFuncName = "Send_Change_Stage_Rank";
            
            data.objParam = new int[] { read_data.nAfterStageID, read_data.nAfterClearTime };
            
            data.goTarget = SingletonBase<UIMng>.Inst.gameObject;

            SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(data);
        }
        else if (after_stage_table != null)
        {
            message = StringMng.Format(I2.Loc.ScriptLocalization.Get("StageRankUpdate"),
                                        I2.Loc.ScriptLocalization.Get(after_stage_table.szStageName),
                                        StringMng.GetTimeString(read_data.nAfterClearTime));

            SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(title, message);
        }
        else
        {
            // Reached when the after-stage is unknown, even if the before-stage exists.
            message = "Stage ID is invalid";

            SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(title, message);
        }
    }

    private void Parse_Event_Stage_Data(System.Object o, ref int nReturnCode)
    {
        _PACKET_SERVER_CLIENT_EVENT_STAGE_DATA read_data = (_PACKET_SERVER_CLIENT_EVENT_STAGE_DATA)o;

        nReturnCode = read_data.nReturnCode;
        if (0 < nReturnCode)
        {
            SingletonBase<GameDataMng>.Inst.cur_player.Add_Event_Stage_Data(read_data.EventStage);

            UIEventStageList ui = SingletonBase<UIMng>.Inst.GetUI<UIEventStageList>(UIMng.UIID.EVENT_STAGE_LIST);
            if (ui)
            {
                // Updates the entry count shown for this event stage, if the list panel is loaded.
                ui.SetEnterCount(read_data.EventStage.nEventStageID);
            }
        }
    }

    private void Parse_Challenge_Mode(System.Object o, ref int nReturnCode)
    {
        _PACKET_SERVER_CLIENT_CHALLENGE_MODE read_data = (_PACKET_SERVER_CLIENT_CHALLENGE_MODE)o;

        nReturnCode = read_data.nReturnCode;
        if (0 < nReturnCode)
        {
            // Replaces the whole challenge team slot in TeamData with the server copy.
            SingletonBase<GameDataMng>.Inst.cur_player.user_data.TeamData[(int)eTEAM_TYPE.CHALLENGE]          = read_data.TeamData;
        }
    }

    /// <summary>
    /// On success, the fast-start paths are checked in order: start, agora, PvP. Each reinitialises
    /// user data, companion, multiplayer players and sync, then sends its next request instead of
    /// loading the lobby. Without a flag the full lobby load runs. Failure sends a refresh request.
    /// </summary>
    private void Parse_Goto_Lobby(System.Object o, ref int nReturnCode)
    {
        _PACKET_SERVER_CLIENT_GOTO_LOBBY read_data = (_PACKET_SERVER_CLIENT_GOTO_LOBBY)o;

        nReturnCode = read_data.nReturnCode;
        if (0 < nReturnCode)
        {
            if (SingletonBase<GameDataMng>.Inst.is_fast_start)
            {
                // The start and agora flags are cleared here. The PvP flag stays set until
                // Parse_Multi_Play_Match consumes it.
                SingletonBase<GameDataMng>.Inst.is_fast_start = false;

                SingletonBase<GameDataMng>.Inst.Init_USER_DATA(read_data.UserData);
                SingletonBase<GameDataMng>.Inst.friend_companion_info.Init();
                SingletonBase<GameDataMng>.Inst.multi_play_data.InitPlayer();
                SingletonBase<PlayerSyncMng>.Inst.Init(false);

                UINewStageInfo.OnFastGameStart();
            }
            else if (SingletonBase<GameDataMng>.Inst.is_fast_agora)
            {
				SingletonBase<GameDataMng>.Inst.is_fast_agora = false;

				SingletonBase<GameDataMng>.Inst.Init_USER_DATA(read_data.UserData);
				SingletonBase<GameDataMng>.Inst.friend_companion_info.Init();
				SingletonBase<GameDataMng>.Inst.multi_play_data.InitPlayer();
				SingletonBase<PlayerSyncMng>.Inst.Init(false);

				Send_Enter_Agora();
            }
            else if (SingletonBase<GameDataMng>.Inst.is_fast_pvp)
            {
                SingletonBase<GameDataMng>.Inst.Init_USER_DATA(read_data.UserData);
                SingletonBase<GameDataMng>.Inst.friend_companion_info.Init();
                SingletonBase<GameDataMng>.Inst.multi_play_data.InitPlayer();
                SingletonBase<PlayerSyncMng>.Inst.Init(false);

                // Requests a match for the stage stored in stage_table_index. The zeros are fixed
                // arguments.
                Send_Multi_Play_Match((int)SingletonBase<GameDataMng>.Inst.stage_table_index, 0, 0);
            }
            else
            {
                Goto_Lobby(ref read_data.UserData);
            }
        }
        else
        {
            Send_Refresh();
        }
    }

    /// <summary>
    /// Tears down the stage and loads the lobby between ShowIndicator and HideIndicator. reload is
    /// passed straight to LoadLobby and is false from Parse_Goto_Lobby.
    /// </summary>
    void Goto_Lobby(ref _USER_DATA UserData, bool reload = false)
    {
        SingletonBase<NativeManager>.Inst.ShowIndicator();

        // UI, enemies, sync, registered players and controllers are cleared before the new user
        // data is applied.
        SingletonBase<UIMng>.Inst.UnloadUI();
        SingletonBase<EnemyMng>.Inst.Clear();
        SingletonBase<PlayerSyncMng>.Inst.Init(false);
        SingletonBase<PlayerRegister>.Inst.Clear();
        SingletonBase<PlayerControllerMng>.Inst.Clear();
       
        // Receives the incoming user data before Init_USER_DATA stores it. The inventory check
        // below runs after the store.
        SingletonBase<NewImageMng>.Inst.checkNewBookItem_Dungeon(UserData);
        SingletonBase<GameDataMng>.Inst.my_player_id                                            = UserData.dwPlayerID;

        SingletonBase<GameDataMng>.Inst.Init_USER_DATA(UserData);
        SingletonBase<GameDataMng>.Inst.friend_companion_info.Init();
        SingletonBase<GameDataMng>.Inst.multi_play_data.InitPlayer();

        SingletonBase<NewImageMng>.Inst.checkNewInvenItem_Dungeon();
        SingletonBase<NewImageMng>.Inst.resetMaterialInfo();

        // If the current attendance quest is ready for reward, the matching attendance popup is
        // reserved for the lobby. QUESTTYPE_ATTEND gets NEW_ATTEND_CHECK, and every other type
        // gets ATTEND_CHECK.
        _QUEST_DATA quest = SingletonBase<GameDataMng>.Inst.cur_player.GetQuestData(SingletonBase<GameDataMng>.Inst.cur_attend_type);
        if (quest != null && quest.nState == (int)JalbeRix.Enum.eQUESTSTATE.QUESTSTATE_REWARD)
        {
            if (SingletonBase<GameDataMng>.Inst.cur_attend_type == (int)JalbeRix.Enum.eQUESTTYPE.QUESTTYPE_ATTEND)
            {
                SingletonBase<UIMng>.Inst.lobby_popup_reserve = UIMng.UIID.NEW_ATTEND_CHECK;
            }
            else
            {
                SingletonBase<UIMng>.Inst.lobby_popup_reserve = UIMng.UIID.ATTEND_CHECK;
            }

            SingletonBase<GameDataMng>.Inst.auto_play = GameDataMng.AUTO_PLAY.NONE;                 //오늘 출석을 본 후 실행될 함수가 있으면 모두 취소하고 로비로 보낸다.
            SingletonBase<UIMng>.Inst.ui_command_reserve.Clear();
        }

        SingletonBase<GameDataMng>.Inst.mSlidePopupMng.Init();

        SingletonBase<UIMng>.Inst.LoadLobby(reload);

        SingletonBase<NativeManager>.Inst.HideIndicator();
    }

    /// <summary>
    /// On success, enters the multiplayer item-shop view for the matched stage, sends a friend
    /// invite if one is named, and auto-assigns PvP teams. On failure, a pending fast-PvP request
    /// is cancelled and input re-enabled.
    /// </summary>
    private void Parse_Multi_Play_Match(System.Object o, ref int nReturnCode)
    {
        _PACKET_SERVER_CLIENT_MULTIPLAY_MATCH read_data = (_PACKET_SERVER_CLIENT_MULTIPLAY_MATCH)o;

        nReturnCode = read_data.nReturnCode;
        if (0 < nReturnCode)
        {
            SingletonBase<GameDataMng>.Inst.cur_player.gold = read_data.nGold;
            // The same stage id goes into both the general and the multiplayer stage index.
            SingletonBase<GameDataMng>.Inst.stage_table_index = (uint)read_data.nStageID;
            SingletonBase<GameDataMng>.Inst.multi_play_stage_table_index = (uint)read_data.nStageID;

            UILobbyTop.OnClickLobbyTopUI(UILobbyTop.LOBBY_STATE.GAME_ITEM_SHOP_MULTI_PLAY);
            UILobbyTop.UpdateUserInfo();

            UIGameItemShop ui = SingletonBase<UIMng>.Inst.GetUI<UIGameItemShop>(UIMng.UIID.GAME_ITEM_SHOP);
            if (ui)
            {
                // Switches the shop panel to the party-stage view before its toggles are
                // refreshed.
                ui.SetStageView(GameDataMng.GAME_STATE.STAGE_PARTY, true, false, false, false, true);

                ui.OnChangeToggles();
            }

            // A non-zero player id means a friend should be invited to this stage.
            if (0 < read_data.dwPlayerID)
            {
                Send_Multi_Play_Invite_Friend(read_data.dwPlayerID, read_data.nStageID);
            }

            //  여러명 매치 메이킹 시 자동 팀변경
            uint multiPlayStageTableIndex = (uint)read_data.nStageID;
            if (_TABLE_STAGE.IsPvPStage(multiPlayStageTableIndex))
            {
                SingletonBase<UIMng>.Inst.TeamAutoChange(multiPlayStageTableIndex);
            }

            // Completes the fast-PvP chain started in Parse_Goto_Lobby: the flag is cleared so it
            // fires once, then ready is sent with the stored utility value.
            if(SingletonBase<GameDataMng>.Inst.is_fast_pvp)
            {
                SingletonBase<GameDataMng>.Inst.is_fast_pvp = false;

                Send_Multi_Play_Ready(SingletonBase<GameDataMng>.Inst.nUseUtility, true);
            }
        }

        else
        {
            if(SingletonBase<GameDataMng>.Inst.is_fast_pvp)
            {
                SingletonBase<GameDataMng>.Inst.is_fast_pvp = false;
                SingletonBase<UIMng>.Inst.OnImportantEnable(true);
            }
        }
    }

    private void Parse_Multi_Play_Auto_Match(System.Object o, ref int nReturnCode)
    {
        _PACKET_SERVER_CLIENT_MULTIPLAY_AUTO_MATCH read_data = (_PACKET_SERVER_CLIENT_MULTIPLAY_AUTO_MATCH)o;

        nReturnCode = read_data.nReturnCode;
        if (0 < nReturnCode)
        {
            SingletonBase<GameDataMng>.Inst.cur_player.gold = read_data.nGold;

            UILobbyTop.UpdateUserInfo();

            UIGameItemShop ui = SingletonBase<UIMng>.Inst.GetUI<UIGameItemShop>(UIMng.UIID.GAME_ITEM_SHOP);
            // Toggles are refreshed only when the shop panel exists and is active, unlike the
            // match reply.
            if (ui && ui.gameObject.activeInHierarchy)
            {
                ui.OnChangeToggles();
            }
        }
    }

    private void Parse_Multi_Play_Wait(System.Object o, ref int nReturnCode)
    {
        _PACKET_SERVER_CLIENT_MULTIPLAY_WAIT read_data = (_PACKET_SERVER_CLIENT_MULTIPLAY_WAIT)o;

        nReturnCode = read_data.nReturnCode;
        if (0 < nReturnCode)
        {
            UIDayStageEnter ui = SingletonBase<UIMng>.Inst.GetUI<UIDayStageEnter>(UIMng.UIID.DAY_STAGE_ENTER);
            if (ui != null)
            {
                // Puts the day-stage entry panel into waiting state. The cancel reply below sets
                // it back to false.
                ui.SetWait(true);
            }

            // Shows a short lobby message with a 5.0 duration argument.
            SingletonBase<UIMessageboxMng>.Inst.AddMessageBoxSimple(I2.Loc.ScriptLocalization.Get("MultiPlayWait"), 5.0f, UIMessageSimple.MessageType.Lobby_Message);
        }
    }

    private void Parse_Multi_Play_Wait_Cancel(System.Object o, ref int nReturnCode)
    {
        _PACKET_SERVER_CLIENT_MULTIPLAY_WAIT_CANCEL read_data = (_PACKET_SERVER_CLIENT_MULTIPLAY_WAIT_CANCEL)o;

        nReturnCode = read_data.nReturnCode;
        if (0 < nReturnCode)
        {
            UIDayStageEnter ui = SingletonBase<UIMng>.Inst.GetUI<UIDayStageEnter>(UIMng.UIID.DAY_STAGE_ENTER);
            if (ui != null)
            {
                ui.SetWait(false);
            }

            SingletonBase<UIMessageboxMng>.Inst.AddMessageBoxSimple(I2.Loc.ScriptLocalization.Get("MultiPlayWaitCancel"), 5.0f, UIMessageSimple.MessageType.Lobby_Message);
        }
    }

	#endregion
}
