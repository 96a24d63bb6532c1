/*
 * Turns server packets into updates of shared singleton state and UI, covering party games,
 * heartbeats, refreshes, operator commands, connection close, notices and mail. Most Parse_
 * methods cast the boxed packet to its concrete type, copy its nReturnCode into the ref parameter,
 * and act only when that code is positive. Party state lives in GameDataMng.multi_play_data, which
 * the update and start handlers clear and rebuild from each packet's MultiPlayer array. The start
 * handler can first fetch missing member data through a coroutine and then calls
 * Result_Multi_Play_Start to send the game start request. The two Send_ methods build outgoing
 * mail requests.
 */
using UnityEngine;
using System.Collections.Generic;
using static JalbeRix.Protocol;
using static JalbeRix.Enum;
using I2.Loc;


/// MARK: - Recive
public sealed partial class PacketManager
{

	/** 파티게임 참가 */
	private void Parse_Multi_Play_Join(object o, ref int nReturnCode)
	{
		// The boxed packet is cast without a type check, so the caller must pass this packet type
		// or the cast throws InvalidCastException.
		_PACKET_SERVER_CLIENT_MULTIPLAY_JOIN packet = (_PACKET_SERVER_CLIENT_MULTIPLAY_JOIN)o;
		// A positive code switches the team to the joined stage; zero or below only shows the
		// failure text as a five-second lobby message.
		nReturnCode = packet.nReturnCode;

		// 성공
		if( nReturnCode > 0 )
		{
			SingletonBase<UIMng>.Inst.TeamAutoChange( (uint)packet.nStageID );
			SingletonBase<UIMessageboxMng>.Inst.AddMessageBoxSimple( ScriptLocalization.Get("MultiPlayJoinSuccess"), 5.0f, UIMessageSimple.MessageType.Lobby_Message );
		}
		// 실패
		else
		{
			SingletonBase<UIMessageboxMng>.Inst.AddMessageBoxSimple( ScriptLocalization.Get("MultiPlayJoinFail"), 5.0f, UIMessageSimple.MessageType.Lobby_Message );
		}
	}

	/** 친구초대 응답 */
	private void Parse_Multi_Play_Invite_Friend(object o, ref int nReturnCode)
	{
		_PACKET_SERVER_CLIENT_MULTIPLAY_INVITE_FRIEND packet = (_PACKET_SERVER_CLIENT_MULTIPLAY_INVITE_FRIEND)o;
		nReturnCode = packet.nReturnCode;

		// 성공
		if( nReturnCode > 0 )
		{
			// Success closes the invite window, while failure keeps it open so the player can try
			// again.
			SingletonBase<UIMng>.Inst.CloseUI<UIMultiPlayInvite>(UIMng.UIID.MULTI_PLAY_INVITE);
		}
		// 실패
        else
        {
			// If the invite window is already gone, the failure shows no message at all, because
			// the handler returns before the message box.
			UIMultiPlayInvite ui = SingletonBase<UIMng>.Inst.GetUI<UIMultiPlayInvite>(UIMng.UIID.MULTI_PLAY_INVITE);
			if( ui == null )	return;

			// 메세지 및 다시 초대할수 있도록 처리
			ui.OnInviteCancel();
			SingletonBase<UIMessageboxMng>.Inst.AddMessageBox( ScriptLocalization.Get("FailInviteFriend"));
        }
	}

	/** 파티초대 */
	private void Parse_Multi_Play_Invite(object o, ref int nReturnCode)
	{
		// This packet carries no return code, so nReturnCode is left as the caller passed it.
		_PACKET_SERVER_CLIENT_MULTIPLAY_INVITE packet = (_PACKET_SERVER_CLIENT_MULTIPLAY_INVITE)o;
		string szNickName = StringMng.ByteToString(packet.szNickName);
		string dungeonName = ScriptLocalization.Get("PartyDungeonName");

		// The generic party dungeon name stays as the title unless the stage ID has a table row,
		// in which case that row's localized stage name replaces it.
		_TABLE_STAGE table = TableManager.Inst.m_TABLE_STAGE.Find((int)packet.nStageID);
		if( table != null ) 
			dungeonName = ScriptLocalization.Get(table.szStageName);

		string szMessage = StringMng.Format(ScriptLocalization.Get("InvitePartyMessage"), szNickName, dungeonName );		// {0} 님의 {1} 에 초대되었습니다.
		string strToggle = ScriptLocalization.Get("AlwaysRefuseParty");		// 파티초대 항상 거절

		// 파티 초대가 오면 기존 타임아웃 메세지는 무조건 삭제한다.
		if( SingletonBase<UIMessageboxMng>.Inst.IsOpen(UIMessagebox.TYPE.TIME_OUT) )
			SingletonBase<UIMessageboxMng>.Inst.CloseMessageBox();
		
		// Both button handlers are named by string, with the UIMng game object as target, so the
		// compiler does not catch a rename of OnPartyInviteOk or OnPartyInviteCancel.
		UIMessageboxTimeOut.MessageBox box = new UIMessageboxTimeOut.MessageBox();
		box.strTitle = dungeonName;
		box.strMessage = szMessage;
		box.strToggle = strToggle;
		box.Type = UIMessagebox.TYPE.TIME_OUT;
		box.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL_TOGGLE;
		box.strOkFuncName = "OnPartyInviteOk";
		box.strCancelFuncName = "OnPartyInviteCancel";
		box.goTarget = SingletonBase<UIMng>.Inst.gameObject;
		box.objParam = packet;
		// The always-refuse toggle starts unchecked on every invite, whatever was chosen last
		// time.
		box.toggle_value = false;
		box.time = 30;      // 파티초대에 대한 메시지박스 유효시간
		SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(box);
	}

	/** 파티 허용/불가 응답 */
	private void Parse_Multi_Play_Allow(object o, ref int nReturnCode)
	{
		_PACKET_SERVER_CLIENT_MULTIPLAY_ALLOW packet = (_PACKET_SERVER_CLIENT_MULTIPLAY_ALLOW)o;
		nReturnCode = packet.nReturnCode;

		// An accepted invite switches the team to the stage, and a refusal shows a message; a
		// non-positive return code does neither.
		if( nReturnCode > 0 )
		{
			// 초대 수락
			if( packet.nAllow > 0 )
			{
				SingletonBase<UIMng>.Inst.TeamAutoChange( (uint)packet.nStageID );
			}
			// 초대 거절
			else
			{
				SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(ScriptLocalization.Get("CancelInviteParty"));
			}
		}

		// The invite flag is copied whatever the return code, so even a failed reply overwrites
		// the local party-invite option.
		SingletonBase<OptionMng>.Inst.Party_Invite = packet.nInviteFlag;
	}

	/** 강제 퇴장 */
	private void Parse_Multi_Play_KickOut(object o, ref int nReturnCode)
	{
		_PACKET_SERVER_CLIENT_MULTIPLAY_KICKOUT packet = (_PACKET_SERVER_CLIENT_MULTIPLAY_KICKOUT)o;
		nReturnCode = packet.nReturnCode;

		if( nReturnCode > 0 )
		{
			// Kick notices about other members change nothing here; only a kick of the local
			// player resets local party state.
			if( packet.dwPlayerID == (uint)SingletonBase<GameDataMng>.Inst.cur_player_id )
			{
				// 파티 데이터 초기화
				SingletonBase<GameDataMng>.Inst.multi_play_data.InitPlayer();

				// The party info window, if open, drops its player list and delegates right after
				// the roster in multi_play_data is reset.
				UIMultiPlayInfo ui = SingletonBase<UIMng>.Inst.GetUI<UIMultiPlayInfo>(UIMng.UIID.MULTI_PLAY_INFO);
				if( ui )
				{
					ui.ClearMultiPlayPlayer();
					ui.RemoveDelegate();
				}

				// The name stays empty when multi_play_stage_table_index has no stage row, so the
				// message is then formatted with an empty stage name.
				string strStageName = string.Empty;
				_TABLE_STAGE stage = TableManager.Inst.m_TABLE_STAGE.Find((int)SingletonBase<GameDataMng>.Inst.multi_play_stage_table_index);
				if( stage != null )
					strStageName = ScriptLocalization.Get(stage.szStageName);

				// If the kicked ID equals the host ID, the LeaveParty text is used. In that case
				// the lobby steps back only when it is on the party item shop screen; in the other
				// case it returns to its first state and shows ForceLeaveParty.
				if( packet.dwPlayerID == packet.dwHostID )
				{
					// 로비 첫줄로 돌아간다.
					UILobbyTop top = SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
					if( top  &&  top.lobby_state_curr == UILobbyTop.LOBBY_STATE.GAME_ITEM_SHOP_MULTI_PLAY )			top.OnClickPrev();

					SingletonBase<UIMessageboxMng>.Inst.AddMessageBoxSimple(StringMng.Format(ScriptLocalization.Get("LeaveParty"), strStageName), 3.0f, UIMessageSimple.MessageType.Lobby_Message );
				}
				else
				{
					UILobbyTop top = SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
					if( top )		top.FirstLobbyState();

					SingletonBase<UIMessageboxMng>.Inst.AddMessageBoxSimple(StringMng.Format(ScriptLocalization.Get("ForceLeaveParty"), strStageName), 3.0f, UIMessageSimple.MessageType.Lobby_Message );
				}
			}
		}
	}

	/** 파티게임 준비하기 */
	private void Parse_Multi_Play_Ready(object o, ref int nReturnCode)
	{
		_PACKET_SERVER_CLIENT_MULTIPLAY_READY packet = (_PACKET_SERVER_CLIENT_MULTIPLAY_READY)o;
		nReturnCode = packet.nReturnCode;

		if( nReturnCode > 0 )
		{
			// The utility value goes both into the player's user data and into
			// GameDataMng.nUseUtility, and Result_Multi_Play_Start later reads the latter for the
			// game start request.
			SingletonBase<GameDataMng>.Inst.cur_player.user_data.nUtility = packet.nUseUtility;
			SingletonBase<GameDataMng>.Inst.nUseUtility = packet.nUseUtility;

			UILobbyTop top = SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
			if( top ) top.ChangeLobbyState( UILobbyTop.LOBBY_STATE.GAME_ITEM_SHOP_MULTI_PLAY );

			// When the party info window exists, only its ControlStop runs; the control-stop
			// window is reverted and closed only when the info window is missing.
			UIMultiPlayInfo Info = SingletonBase<UIMng>.Inst.GetUI<UIMultiPlayInfo>(UIMng.UIID.MULTI_PLAY_INFO);
			if( Info )
				Info.ControlStop();
			

			//실시간 PVP 일시 정지 상태에서 수정 되었을시 파티정보의 게임 정보 갱신
			else
			{
				UIControlStop con = SingletonBase<UIMng>.Inst.GetUI<UIControlStop>(UIMng.UIID.CONTROL_STOP);
				if(con)
				{
					con.RevertChildAll();
					con.OnClickClose();
				}
			}
		}
	}

	/** 파티 킬수 */
	private void Parse_Multi_Play_Kill(object o, ref int nReturnCode)
	{
		_PACKET_SERVER_CLIENT_MULTIPLAY_KILL packet = (_PACKET_SERVER_CLIENT_MULTIPLAY_KILL)o;
		nReturnCode = packet.nReturnCode;

		if( nReturnCode > 0 )
		{
			UIArena_PVP_Log log = SingletonBase<UIMng>.Inst.GetUI<UIArena_PVP_Log>(UIMng.UIID.ARENA_PVP_LOG);
			// The kill is recorded only when the arena PVP log window exists; otherwise the event
			// is dropped.
			if( log ) 		log.AddKill(packet.dwPlayerID, packet.dwDeadPlayerID);
		}
	}

	/** 아레나 스테이지 */
	private void Parse_Multi_Play_Arena(object o, ref int nReturnCode)
	{
		_PACKET_SERVER_CLIENT_MULTIPLAY_ARENA packet = (_PACKET_SERVER_CLIENT_MULTIPLAY_ARENA)o;
		nReturnCode = packet.nReturnCode;

		if( nReturnCode > 0 )
		{
			// The arena ID becomes the multi-play stage index, which the kick handler later uses
			// to look up the stage name.
			SingletonBase<GameDataMng>.Inst.multi_play_stage_table_index = (uint)packet.ArenaData.nArenaID;
			SingletonBase<GameDataMng>.Inst.cur_player.Add_Arena_Data( packet.ArenaData );

			// Only these three IDs trigger a follow-up: two open lobby states and one requests
			// siege war data. Any other ID only stores the arena data.
			switch( packet.ArenaData.nArenaID )
			{
				case 400000: 		UILobbyTop.OnClickLobbyTopUI( UILobbyTop.LOBBY_STATE.ARENA_PVP ); 	break;
				case 400002:		UILobbyTop.OnClickLobbyTopUI( UILobbyTop.LOBBY_STATE.ARENA_TVT ); 	break;
				case 600001:		SingletonBase<SocketMng>.Inst.PacketManager.Send_Siege_War();		break;	//공성전정보요청
			}
		}
	}

	/** 파티 로딩 */
	private void Parse_Multi_Play_Load(object o, ref int nReturnCode)
	{
		_PACKET_SERVER_CLIENT_MULTIPLAY_LOAD packet = (_PACKET_SERVER_CLIENT_MULTIPLAY_LOAD)o;
		nReturnCode = packet.nReturnCode;

		if( nReturnCode > 0 )
		{

		}
	}

	/** 파티 정보 갱신 */
	private void Parse_Multi_Play_Update(object o, ref int nReturnCode)
	{
		// No return code is read; every update rebuilds the roster and lobby view from the packet
		// alone.
		_PACKET_SERVER_CLIENT_MULTIPLAY_UPDATE packet = (_PACKET_SERVER_CLIENT_MULTIPLAY_UPDATE)o;

		// stage_table_index must be set before GetPersonMax reads it below, or the maximum would
		// come from the previous stage.
		SingletonBase<GameDataMng>.Inst.stage_table_index = (uint)packet.nStageID;
		SingletonBase<GameDataMng>.Inst.multi_play_stage_table_index = (uint)packet.nStageID;

		// The roster and room master are cleared before re-adding, so members missing from this
		// packet do not linger.
		SingletonBase<GameDataMng>.Inst.multi_play_data.InitPlayer();
		SingletonBase<GameDataMng>.Inst.multi_play_data.room_master_player_id = 0;

		int play_ready_cnt = 0;
		int player_cnt = 0;
		int max_player_cnt = _TABLE_STAGE.GetPersonMax((uint)SingletonBase<GameDataMng>.Inst.stage_table_index);
		uint cur_player_id = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;
		bool is_player_ready = false;
		// Every slot is added to multi_play_data, even one with player ID zero, but only non-zero
		// slots count as players. Ready members other than the local player are counted in
		// play_ready_cnt, and the local player's own ready state goes to is_player_ready.
		for( int i = 0, cnt = packet.MultiPlayer.Length ; i < cnt ; ++i )
		{
			if( packet.MultiPlayer[i].dwPlayerID > 0 )
			{
				++player_cnt;
				if( packet.MultiPlayer[i].nReady == (int)eREADY.READY_START )
				{
					if( packet.MultiPlayer[i].dwPlayerID == cur_player_id )
						is_player_ready = true;
					else
						play_ready_cnt++;
				}
			}

			SingletonBase<GameDataMng>.Inst.multi_play_data.Add( packet.MultiPlayer[i] );
		}

		// The +1 counts the local player. Example: with a maximum of 4 and three other members
		// ready, 4 <= 4 gives true whatever the local player's own state.
		bool isAllReady = (max_player_cnt <= (play_ready_cnt +1));
		// isMaxUser is true once the member count reaches the stage maximum; islessUser is true
		// for one member or none, for example a host alone.
		bool isMaxUser = (max_player_cnt <= player_cnt);
		bool islessUser = (player_cnt <= 1);

		UILobbyTop top = SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
		if( top )
		{
			top.ChangeLobbyState( UILobbyTop.LOBBY_STATE.GAME_ITEM_SHOP_MULTI_PLAY );

			UIMultiPlayInfo Info = SingletonBase<UIMng>.Inst.AddUI<UIMultiPlayInfo>(UIMng.UIID.MULTI_PLAY_INFO);
			if( Info )
			{
				Info.SetPartyCode( packet.szPartyCode );
				Info.SetMultiPlayPlayer( packet.MultiPlayer );
				// This passes false whenever the others are not all ready; otherwise it passes the
				// local player's own ready state.
				Info.SetAllReady( isAllReady == false ? false : is_player_ready );
			}

			UIGameItemShop shop = SingletonBase<UIMng>.Inst.AddUI<UIGameItemShop>(UIMng.UIID.GAME_ITEM_SHOP);
			if( shop ) 		shop.SetStageView(GameDataMng.GAME_STATE.STAGE_PARTY, SingletonBase<GameDataMng>.Inst.multi_play_data.IsRoomMaster(true), isAllReady, is_player_ready, isMaxUser, islessUser);
		}

		// An open timed box, such as a pending party invite, is closed on every roster update.
		if( SingletonBase<UIMessageboxMng>.Inst.IsOpen(UIMessagebox.TYPE.TIME_OUT) )		SingletonBase<UIMessageboxMng>.Inst.CloseMessageBox();
	}

	/** 파티 게임 시작 */
	private void Parse_Multi_Play_Start(object o, ref int nReturnCode)
	{
		_PACKET_SERVER_CLIENT_MULTIPLAY_START packet = (_PACKET_SERVER_CLIENT_MULTIPLAY_START)o;
		// stage_table_index is set here because InitScore and Result_Multi_Play_Start read it
		// afterwards.
		SingletonBase<GameDataMng>.Inst.stage_table_index = (uint)packet.nStageID;
		SingletonBase<UIMng>.Inst.TeamAutoChange( (uint)packet.nStageID );

		SingletonBase<GameDataMng>.Inst.multi_play_data.InitPlayer();
		SingletonBase<GameDataMng>.Inst.multi_play_data.InitScore((uint)SingletonBase<GameDataMng>.Inst.stage_table_index);

		// Collects "playerid<slot+1>" keys for members whose full data slot is empty. For example,
		// slot index 2 with a player ID but a zero MultiPlayerData entry adds key "playerid3".
		Dictionary<string, object> dicAnother = new Dictionary<string, object>();
		int playerCount = packet.MultiPlayer.Length;
		int totalCount = 0;
		int joinCount = 0;
		int leaveCount = 0;
		if( playerCount > 0 )
		{
			for( int i = 0 ; i < playerCount ; ++i )
			{

				if( packet.MultiPlayer[i].dwPlayerID > 0 )
				{
					totalCount ++;
					if( packet.MultiPlayer[i].nOnline == 0 )
					{
						leaveCount ++;
					}
					else
					{
						joinCount ++;
					}
					// MultiPlayerData is read with the same index as MultiPlayer, so it must be at
					// least as long as MultiPlayer or an IndexOutOfRangeException is thrown.
					if( packet.MultiPlayerData[i].dwPlayerID == 0 )
					{
						dicAnother.Add( StringMng.Format("playerid{0}", i + 1), packet.MultiPlayer[i].dwPlayerID);
					}
					else
					{
						SingletonBase<GameDataMng>.Inst.Add_USER_DATA( packet.MultiPlayerData[i], true );
					}

					SingletonBase<GameDataMng>.Inst.multi_play_data.Add( packet.MultiPlayer[i] );
				}
			}
		}

		// cur_party_id is read from the rebuilt roster, so this has to follow the loop that
		// refills multi_play_data.
		SingletonBase<GameDataMng>.Inst.cur_party_id = SingletonBase<GameDataMng>.Inst.multi_play_data.cur_player.party_id;

		// If any member lacked data, the stage ID is added and the request runs as a coroutine on
		// GameDataMng with Result_Multi_Play_Start handed to it. Otherwise the game start is sent
		// at once.
		if ( dicAnother.Count > 0 )
		{
			dicAnother.Add( "stageid", packet.nStageID );
			SingletonBase<GameDataMng>.Inst.StartCoroutine( JsProtocol.RequestMultiPlayUserData( dicAnother, Result_Multi_Play_Start ) );
		} else {
			Result_Multi_Play_Start();
		}
	}

	/// <summary>
	/// Stage index, utility, companion ID and ticket type are all read from GameDataMng when this
	/// runs, so the values stored by the ready and start handlers are the ones sent.
	/// </summary>
	private void Result_Multi_Play_Start( )
	{
		SingletonBase<SocketMng>.Inst.PacketManager.Send_Game_Start((int)SingletonBase<GameDataMng>.Inst.stage_table_index, SingletonBase<GameDataMng>.Inst.nUseUtility,
		                                                            SingletonBase<GameDataMng>.Inst.friend_companion_info.player_id, (int)SingletonBase<GameDataMng>.Inst.nTicketType);
	}


	// --------------------
	// 파서
	// --------------------

	/** HeartBeat --> 이제는 인터넷 연결 체크와 유저정보 업데이트 용도*/
	private void Parse_Heart_Beat(object o, ref int nReturnCode)
	{
		// Every heartbeat overwrites currencies and timers with the server's values; InitTime runs
		// only after all timer fields are written.
		_PACKET_SERVER_CLIENT_HEART_BEAT_2 packet = (_PACKET_SERVER_CLIENT_HEART_BEAT_2)o;

		SingletonBase<GameDataMng>.Inst.cur_player.cash = packet.nCash;
		SingletonBase<GameDataMng>.Inst.cur_player.gold = packet.nGold;
		SingletonBase<GameDataMng>.Inst.cur_player.user_data.nTicket = packet.nTicket;
		SingletonBase<GameDataMng>.Inst.cur_player.social = packet.nSocial;

		SingletonBase<GameDataMng>.Inst.cur_player.user_data.nTicketTime = packet.nTicketTime;
		SingletonBase<GameDataMng>.Inst.cur_player.user_data.nExpTime = packet.nExpTime;
		SingletonBase<GameDataMng>.Inst.cur_player.user_data.nFreeTimeItem = packet.nFreeTime_Item;
		SingletonBase<GameDataMng>.Inst.cur_player.user_data.nFreeTimeMonster = packet.nFreeTime_Monster;
		SingletonBase<GameDataMng>.Inst.cur_player.user_data.nRouletteTime = packet.nRouletteTime;
		SingletonBase<GameDataMng>.Inst.cur_player.InitTime();

		UILobbyTop.UpdateUserInfo();


		// The shop toggles are refreshed only when the shop exists and is active in the hierarchy.
		UIGameItemShop _shop = SingletonBase<UIMng>.Inst.GetUI<UIGameItemShop>(UIMng.UIID.GAME_ITEM_SHOP);
		if( _shop  &&  _shop.gameObject.activeInHierarchy ) 		_shop.OnChangeToggles();

		//소원의샘 이벤트 정보
		SingletonBase<GameDataMng>.Inst.m_bIsWishPondOpen = packet.nEventCashTime > 0;
	}

	/** MasterHeartBeat */
	private void Parse_Master_Beat(object o, ref int nReturnCode)
	{
	}

	/** 새로고침 */
	private void Parse_Refresh(object o, ref int nReturnCode)
	{
		_PACKET_SERVER_CLIENT_REFRESH packet = (_PACKET_SERVER_CLIENT_REFRESH)o;
		// Refresh passes true here, while operator commands pass false to the same Goto_Lobby
		// path.
		Goto_Lobby(ref packet.UserData, true);
	}

	/** 운영툴 명령 */
	private void Parse_Command(object o, ref int nReturnCode)
	{
		_PACKET_SERVER_CLIENT_COMMAND packet = (_PACKET_SERVER_CLIENT_COMMAND)o;
		nReturnCode = packet.nReturnCode;

		// Operator data is applied only on success and while the player is in the lobby or agora;
		// at any other time it is dropped.
		if( nReturnCode > 0 )
		{
			// 로비 또는 아지트 에서만 데이터 변경 처리
			if( SingletonBase<GameDataMng>.Inst.lobby_in || SingletonBase<GameDataMng>.Inst.agora_in )
				Goto_Lobby( ref packet.UserData, false );
		}
	}

	/** 테스트 패킷 */
	private void Parse_Test(object o, ref int nReturnCode)
	{
		_PACKET_SERVER_CLIENT_TEST packet = (_PACKET_SERVER_CLIENT_TEST)o;
		// Echo loop: each reply below 100000 sends back the index plus one. For example, 99999
		// sends 100000, and a reply carrying 100000 ends the loop.
		if( packet.nIndex < 100000 )
		{
			Send_Test( ++packet.nIndex );  // 다시 보낸다.
		}
	}

	/** 게임 종료 */
	private void Parse_Close(object o, ref int nReturnCode)
	{
		_PACKET_SERVER_CLIENT_CLOSE packet = (_PACKET_SERVER_CLIENT_CLOSE)o;
		// A non-negative code is a normal close: no message appears, the socket state is left as
		// it is, and nReturnCode becomes 0.
		if( packet.nErrorCode >= 0 )
		{
			// 정상
			nReturnCode = 0;
			return;
		}
		// 로그인
		if( packet.nErrorCode == -204 || packet.nErrorCode == -203 )
		{
			// These two codes show the AlreadyConnected text rather than a table lookup.
			UIMessagebox.MessageBox sbox = new UIMessagebox.MessageBox();
			sbox.strTitle = ScriptLocalization.Get("Error");
			sbox.strMessage = ScriptLocalization.Get("AlreadyConnected");
			sbox.Type = UIMessagebox.TYPE.BASIC;
			sbox.ButtonType = UIMessagebox.BUTTON_TYPE.OK;
			// OK and Cancel both call OnQuit on the SocketMng object, so closing the box either
			// way quits.
			sbox.strOkFuncName = "OnQuit";
			sbox.strCancelFuncName = "OnQuit";
			sbox.goTarget = SingletonBase<SocketMng>.Inst.gameObject;
			SingletonBase<UIMessageboxMng>.Inst.AddMessageBox( sbox );
		}
		else
		{
			// Other negative codes are negated to form the table key; for example, -15 looks up
			// error row 15.
			int index = -1 * packet.nErrorCode;
			_TABLE_ERRORMESSAGE table = TableManager.Inst.m_TABLE_ERRORMESSAGE.Find((uint)index);

			UIMessagebox.MessageBox box = new UIMessagebox.MessageBox();
			box.strTitle = ScriptLocalization.Get("Error");
			// A negative close code with no entry in the error message table shows the generic
			// error text.
			box.strMessage = table != null ? ScriptLocalization.Get(table.szText) : ScriptLocalization.Get("Error");
			box.Type = UIMessagebox.TYPE.BASIC;
			box.ButtonType = UIMessagebox.BUTTON_TYPE.OK;
			box.strOkFuncName = "OnQuit";
			box.strCancelFuncName = "OnQuit";
			box.goTarget = SingletonBase<SocketMng>.Inst.gameObject;
			SingletonBase<UIMessageboxMng>.Inst.AddMessageBox( box );
		}
		// After either error box, the socket state returns to Initialize and nReturnCode is forced
		// to 0.
		SingletonBase<SocketMng>.Inst.behaviorState = SocketMng.BehaviorState.Initialize;
		nReturnCode = 0;
	}

	

	private void Parse_Notice(object o, ref int nReturnCode)
	{
		_PACKET_NOTICE packet = (_PACKET_NOTICE)o;
		// Only notice-type chat opens the notice window; all other chat types are ignored here.
		if( packet.eChatType == eCHATTYPE.CHATTYPE_NOTICE )
		{
			string szMessage = StringMng.ByteToString(packet.szMessage);
			UINotice notice = SingletonBase<UIMng>.Inst.OpenUI<UINotice>(UIMng.UIID.NOTICE, false, true);
			if( notice )
				notice.Set( szMessage );
		}
	}

	/** 메일 요청 */
	public void Send_GetMail(uint mailID, eMAILTYPE eMailType )
	{
		// The mail ID and type are sent in one packet whose ID comes from CreateSendPacket.
		_PACKET_CLIENT_SERVER_RECV_MAIL packet			= this.CreateSendPacket<_PACKET_CLIENT_SERVER_RECV_MAIL>();
		packet.dwMailID			= mailID;
		packet.eMailType		= eMailType;							
		Send( packet.nID, packet, 0, 0);
	}

	/** 모든 메일 요청 */
	public void Send_GetMails( uint[] mailID )
	{
		// The whole ID array is placed into one request packet.
		_PACKET_CLIENT_SERVER_RECV_MAIL_ALL packet			= this.CreateSendPacket<_PACKET_CLIENT_SERVER_RECV_MAIL_ALL>();
		packet.dwMailID			= mailID;							
		Send( packet.nID, packet, 0, 0);
	}

	/** 메일 요청 */
	private void Parse_GetMail(object o, ref int nReturnCode)
	{
		_PACKET_SERVER_CLIENT_RECV_MAIL packet = (_PACKET_SERVER_CLIENT_RECV_MAIL)o;
		nReturnCode = packet.nReturnCode;

		if( nReturnCode > 0 )
		{
			uint playerID = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;
			// These deltas use the values stored before this handler writes the new maxima.
			// Example: old nItemMax 100 and packet 120 give 20, which is passed to AddItemBack on
			// the inventory, item maker and enchant windows.
			int itemMax = packet.nItemMax - SingletonBase<GameDataMng>.Inst.cur_player.user_data.nItemMax;
			int monMax = packet.nMonsterMax - SingletonBase<GameDataMng>.Inst.cur_player.user_data.nMonsterMax;

			SingletonBase<GameDataMng>.Inst.cur_player.cash = packet.nCash;
			SingletonBase<GameDataMng>.Inst.cur_player.gold = packet.nGold;
			SingletonBase<GameDataMng>.Inst.cur_player.user_data.nTicket = packet.nTicket;
			SingletonBase<GameDataMng>.Inst.cur_player.social = packet.nSocial;
					SingletonBase<GameDataMng>.Inst.cur_player.jewel = packet.nJewel;

			SingletonBase<GameDataMng>.Inst.my_player.user_data.nVipPoint = packet.nVipPoint;
			SingletonBase<GameDataMng>.Inst.my_player.user_data.nVipShopPoint = packet.nVipShopPoint;
			SingletonBase<GameDataMng>.Inst.my_player.user_data.nItemMax = packet.nItemMax;
			SingletonBase<GameDataMng>.Inst.my_player.user_data.nMonsterMax = packet.nMonsterMax;
			SingletonBase<GameDataMng>.Inst.my_player.user_data.nMaxHeroTicket = packet.nMaxHeroTicket;
			SingletonBase<GameDataMng>.Inst.my_player.user_data.nMaxTeamTicket = packet.nMaxTeamTicket;
			SingletonBase<GameDataMng>.Inst.my_player.user_data.nMaxItemSlot = packet.nMaxItemSlot;
			SingletonBase<GameDataMng>.Inst.my_player.user_data.nMaxMonsterSlot = packet.nMaxMonsterSlot;

			// The material data is stored on the player and also pushed to ItemMng for the current
			// player ID.
			SingletonBase<GameDataMng>.Inst.cur_player.user_data.MaterialData = packet.MaterialData;
			SingletonBase<GameDataMng>.Inst.cur_player.user_data.nRecomposePoint = packet.nRecomposePoint;

			SingletonBase<ItemMng>.Inst.UpdateMaterial((uint)SingletonBase<GameDataMng>.Inst.cur_player_id, packet.MaterialData);

			SingletonBase<GameDataMng>.Inst.cur_player.user_data.nTicketTime = packet.nTicketTime;
			SingletonBase<GameDataMng>.Inst.cur_player.user_data.nExpTime = packet.nExpTime;
			SingletonBase<GameDataMng>.Inst.cur_player.InitTime();

			UILobbyTop top = SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
			if( top ) 		top.SetVIPGrade(SingletonBase<GameDataMng>.Inst.cur_vip_info);

			UIShop shop = SingletonBase<UIMng>.Inst.GetUI<UIShop>(UIMng.UIID.SHOP);
			if( shop ) 		shop.RequestDailyReward();

			UIInventory inven = SingletonBase<UIMng>.Inst.GetUI<UIInventory>(UIMng.UIID.INVENTORY);
			if( inven )
			{
				inven.AddItemBack( itemMax );
				inven.AddMonsterBack( monMax );
			}

			UIItemMake maker = SingletonBase<UIMng>.Inst.GetUI<UIItemMake>(UIMng.UIID.ITEM_MAKE);
			if( maker ) 	maker.AddItemBack( itemMax );

			UIEnchant enchant = SingletonBase<UIMng>.Inst.GetUI<UIEnchant>(UIMng.UIID.ENCHANT);
			if( enchant )
			{
				enchant.AddItemBack( itemMax );
				enchant.AddMonsterBack( monMax );
			}


			// At most one reward kind is applied: the first with nSerial above zero, checked in
			// the order item, monster item, monster, costume.
			if( packet.ItemData.nSerial > 0 )
			{
				SingletonBase<ItemMng>.Inst.AddItem(playerID, packet.ItemData);
				MonoBehaviour ui = SingletonBase<UIMng>.Inst.GetUI(UIMng.UIID.INVENTORY_ITEM_INFO);
				if( ui  &&  ui.gameObject.activeSelf )	ui.SendMessage("ReSet");

				// 신규표시 추가
				SingletonBase<NewImageMng>.Inst.pushNewInven( NewImageMng.INVENTYPE.ITEM, packet.ItemData.nSerial, true );
				SingletonBase<NewImageMng>.Inst.pushNewBook( NewImageMng.BOOKTYPE.ITEM, packet.ItemData.nItemID, true );

				if( top ) 		top.OnClickEnchantEffect(UIEnchantEffect.Type.ITEM, UIEnchantEffect.State.PICK, null, null, null, SingletonBase<ItemMng>.Inst.GetItem(playerID, packet.ItemData.nSerial), true );
			}
			else if( packet.MonsterItemData.nSerial > 0 )
			{
				SingletonBase<ItemMng>.Inst.AddMonsterItem(playerID, packet.MonsterItemData);
				MonoBehaviour ui = SingletonBase<UIMng>.Inst.GetUI(UIMng.UIID.INVENTORY_ITEM_INFO);
				if( ui  &&  ui.gameObject.activeSelf )	ui.SendMessage("ReSet");
				
				// 신규표시 추가
				SingletonBase<NewImageMng>.Inst.pushNewInven( NewImageMng.INVENTYPE.MONSTER_ITEM, packet.MonsterItemData.nSerial, true );

				if( top ) 		top.OnClickEnchantEffect(UIEnchantEffect.Type.ITEM, UIEnchantEffect.State.PICK, null, null, null, SingletonBase<ItemMng>.Inst.GetMonsterItem(playerID, packet.MonsterItemData.nSerial), true );
			}
			else if( packet.MonsterData.nSerial > 0 )
			{
				// 신규표시 추가 
				SingletonBase<NewImageMng>.Inst.pushNewInven( NewImageMng.INVENTYPE.MONSTER, packet.MonsterData.nSerial, true );
				SingletonBase<NewImageMng>.Inst.pushNewBook( NewImageMng.BOOKTYPE.MONSTER, packet.MonsterData.nMonsterID, true );

				SingletonBase<GameDataMng>.Inst.cur_player.Add_Monster_Data( packet.MonsterData );
				SingletonBase<ItemMng>.Inst.AddMonster(playerID, packet.MonsterData);

				if( top ) 		top.OnClickEnchantEffect(UIEnchantEffect.Type.MONSTER, UIEnchantEffect.State.PICK, null, null, SingletonBase<ItemMng>.Inst.GetMonster(playerID, packet.MonsterData.nSerial), null, true );
			}
			else if( packet.CostumeData.nSerial > 0 )
			{
				// A costume whose ID has no item table row is skipped without any message.
				_TABLE_ITEM table = TableManager.Inst.m_TABLE_ITEM[(uint)packet.CostumeData.nCostumeID];
				if( table != null )
				{
					SingletonBase<ItemMng>.Inst.AddCostume(playerID, packet.CostumeData);
					string strMessage = StringMng.Format(ScriptLocalization.Get("MailGetItem"), ScriptLocalization.Get(table.szItemName));
					SingletonBase<UIMessageboxMng>.Inst.AddMessageBox( strMessage );
				}
			}

			// A mail ID of zero refreshes the open mail list; any other ID removes just that mail
			// from GameDataMng.
			if( packet.dwMailID == 0 )
			{
				UIMailList mailList = SingletonBase<UIMng>.Inst.GetUI<UIMailList>(UIMng.UIID.MAIL_LIST);
				if( mailList ) 		mailList.OnReflash();
			}
			else
				SingletonBase<GameDataMng>.Inst.RemoveMail(packet.dwMailID);
		}
	}

	/** 메일 일괄요청 */
	private void Parse_GetMails(object o, ref int nReturnCode)
	{
		_PACKET_SERVER_CLIENT_RECV_MAIL_ALL packet = (_PACKET_SERVER_CLIENT_RECV_MAIL_ALL)o;
		nReturnCode = packet.nReturnCode;

		if( nReturnCode > 0 )
		{
			// Writes through this reference change the current player's data held by GameDataMng.
			GameDataStruct._PLAYER_DATA player = SingletonBase<GameDataMng>.Inst.cur_player;
			player.user_data.nCash = packet.nCash;
			player.gold = packet.nGold;
			player.ticket = packet.nTicket;
			player.social = packet.nSocial;
			player.jewel = packet.nJewel;

			// Every ID the server lists in the reply is removed from the local mail data.
			SingletonBase<GameDataMng>.Inst.RemoveMails(packet.dwMailID);
		}
	}
}
