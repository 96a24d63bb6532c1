/*
 * Builds client-to-server request packets for lobby actions (monsters, costumes, item and monster
 * locks, teams, guilds, skills, quests, channels, chat, agora, stage start and end, and multiplay
 * matching) and sends them. Each method follows one pattern: CreateSendPacket<T> yields a typed
 * packet, its fields are filled from the arguments, and Send(packet.nID, packet) dispatches it
 * under the ID the packet itself carries. Several methods first read shared state from the
 * GameDataMng or UIMng singletons and return without sending when a condition fails. The
 * ticket-checking methods call UIMng.OnImportantEnable(true) on failure, and several call
 * OnImportantEnable(false) before sending. A few also write back into GameDataMng: the channel
 * player list, the current ticket type and the last whisper recipient.
 */
using JalbeRix;

using Protocol = JalbeRix.Protocol;

using CodeStage.AntiCheat.ObscuredTypes;

public sealed partial class PacketManager
{
	// 몬스터 환생
	public void Send_Rebirth_Monster( Enum.eMONEYTYPE eMoneyType, int nMonsterSerial, int nMaterialSerial )
	{
		// CreateSendPacket supplies a packet of the requested type with its nID already set, so
		// each method only fills the payload fields before handing it to Send.
		Protocol._PACKET_CLIENT_SERVER_REBIRTH_MONSTER packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_REBIRTH_MONSTER >( );

		packet.eMoneyType = eMoneyType;
		packet.nMonsterSerial = nMonsterSerial;
		packet.nMaterialSerial = nMaterialSerial;

		// Every request in this class goes out this way, keyed by the packet's own nID, except
		// chat, which uses SendDirect.
		Send( packet.nID, packet );
	}

	// 몬스터 판매
	public void Send_Sell_Monster( int[] nSerial )
	{
		Protocol._PACKET_CLIENT_SERVER_SELL_MONSTER packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_SELL_MONSTER >( );

		// The caller's serial array is stored in the packet by reference; it is not copied here.
		packet.nSerial = nSerial;

		Send( packet.nID, packet );
	}

	// 몬스터 도감
	public void Send_Monster_Book( )
	{
		Protocol._PACKET_CLIENT_SERVER_MONSTER_BOOK packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_MONSTER_BOOK >( );

		Send( packet.nID, packet );
	}

	// 몬스터 소각
	public void Send_Recompose_Monster( Enum.eMONEYTYPE eMoneyType, int nMonsterSerial )
	{
		Protocol._PACKET_CLIENT_SERVER_RECOMPOSE_MONSTER packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_RECOMPOSE_MONSTER >( );

		packet.eMoneyType = eMoneyType;
		packet.nMonsterSerial = nMonsterSerial;

		Send( packet.nID, packet );
	}

	// 몬스터 결합
	public void Send_Compose_Success( int nMonsterID )
	{
		Protocol._PACKET_CLIENT_SERVER_COMPOSE_SUCCESS packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_COMPOSE_SUCCESS >( );

		packet.nMonsterID = nMonsterID;

		Send( packet.nID, packet );
	}

	// 몬스터 코스튬 장착
	public void Send_Equip_Costume( int nType, int nSerial, int nCostumeSerial )
	{
		Protocol._PACKET_CLIENT_SERVER_EQUIP_COSTUME packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_EQUIP_COSTUME >( );

		packet.nType = nType;
		packet.nSerial = nSerial;
		packet.nCostumeSerial = nCostumeSerial;

		Send( packet.nID, packet );
	}

	// 몬스터 코스튬 장착 해제
	public void Send_UnEquip_Costume( int nType, int nSerial, int nCostumeSerial )
	{
		Protocol._PACKET_CLIENT_SERVER_UNEQUIP_COSTUME packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_UNEQUIP_COSTUME >( );

		packet.nType = nType;
		packet.nSerial = nSerial;
		packet.nCostumeSerial = nCostumeSerial;

		Send( packet.nID, packet );
	}

	// 몬스터 코스튬 show/hide 토글
	public void Send_Costume_Show( int nSerial, int nSlot, int nCostumeShow )
	{
		Protocol._PACKET_CLIENT_SERVER_COSTUME_SHOW packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_COSTUME_SHOW >( );

		{
			// Before sending, the current costume visibility of the avatar in GameDataMng is
			// compared with the requested value, so a toggle that changes nothing sends no packet.
			GameDataStruct._PLAYER_DATA player_data = SingletonBase<GameDataMng>.Inst.cur_player;

			// If there is no current player or no avatar with this serial, the check is skipped
			// and the request is always sent.
			if( null != player_data )
			{
				JalbeRix.Struct._AVATAR_DATA avatar_data = player_data.GetAvatar( nSerial );

				if( null != avatar_data )
				{
					// nSlot indexes nCostumeShow directly and must be within that array's bounds.
					// Example: slot 2 is already 1, so a request for 1 returns here with nothing
					// sent, while a request for 0 is sent.
					if( avatar_data.nCostumeShow[ nSlot ] == nCostumeShow )
					{
						return;
					}
				}
			}
		}

		packet.nSerial = nSerial;
		packet.nSlot = nSlot;
		packet.nCostumeShow = nCostumeShow;

		Send( packet.nID, packet );
	}

	// 코스튬 강화
	public void Send_Costume_Step( int nCostumeSerial, int nItemSerial, int nMaterialSerial )
	{
		Protocol._PACKET_CLIENT_SERVER_COSTUME_STEP packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_COSTUME_STEP >( );

		packet.nCostumeSerial = nCostumeSerial;
		packet.nItemSerial = nItemSerial;
		packet.nMaterialSerial = nMaterialSerial;

		Send( packet.nID, packet );
	}

	// 아이템 잠금
	public void Send_ItemLock( int[] nSerial )
	{
		Protocol._PACKET_CLIENT_SERVER_ITEM_LOCK packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_ITEM_LOCK >( );

		packet.nSerial = nSerial;

		Send( packet.nID, packet );
	}

	// 몬스터 잠금
	public void Send_monsterLock( int[] nSerial )
	{
		Protocol._PACKET_CLIENT_SERVER_MONSTER_LOCK packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_MONSTER_LOCK >( );

		packet.nSerial = nSerial;

		Send( packet.nID, packet );
	}

	// 몬스터 아이템 잠금
	public void Send_Monster_ItemLock( int[] nSerial )
	{
		Protocol._PACKET_CLIENT_SERVER_MONSTER_ITEM_LOCK packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_MONSTER_ITEM_LOCK >( );

		packet.nSerial = nSerial;

		Send( packet.nID, packet );
	}

	// 유닛 구입
	public void Send_Buy_Team( )
	{
		// The team count is capped on the client: with team_max at 10 or more nothing is sent, and
		// at 9 the buy request goes out. cur_player is read without a null check, so it must
		// already be set.
		if( SingletonBase< GameDataMng >.Inst.cur_player.team_max >= 10 )
		{
			return;
		}

		Protocol._PACKET_CLIENT_SERVER_BUY_TEAM packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_BUY_TEAM >( );

		Send( packet.nID, packet );
	}

	// 유닛 선택
	public void Send_Select_Team( int nTeam )
	{
		Protocol._PACKET_CLIENT_SERVER_SELECT_TEAM packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_SELECT_TEAM >( );

		packet.nTeam = nTeam;

		Send( packet.nID, packet );
	}

	// 친구에게 선물
	public void Send_Gift( uint _friendID, Enum.eGIFTTYPE _type, int _shopID )
	{
		Protocol._PACKET_CLIENT_SERVER_SEND_GIFT packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_SEND_GIFT >( );

		packet.dwFriendID = _friendID;

		Send( packet.nID, packet );
	}

	// 도감 보상
	public void Send_Book_Reward( int _bookID )
	{
		Protocol._PACKET_CLIENT_SERVER_BOOK packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_BOOK >( );

		packet.nBookID = _bookID;

		Send( packet.nID, packet );
	}

	// 도감 모두 받기
	public void Send_Book_All_Reward( int[] _bookID )
	{
		Protocol._PACKET_CLIENT_SERVER_BOOK_ARRAY packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_BOOK_ARRAY >( );

		// The whole array of book IDs goes out in one packet, rather than one request per ID
		// through Send_Book_Reward.
		packet.nBookID = _bookID;

		Send( packet.nID, packet );
	}

	// 길드 정보 갱신
	public void Send_Refresh_Guild( uint guildID )
	{
		Protocol._PACKET_CLIENT_SERVER_REFRESH_GUILD packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_REFRESH_GUILD >( );
		// The guild ID is a uint here, but Send_Join_Guild takes an int, so callers must match
		// each packet's field type.
		packet.dwGuildID = guildID;

		Send( packet.nID, packet );
	}

	// 길드 가입 요청
	public void Send_Join_Guild( int guildID )
	{
		Protocol._PACKET_CLIENT_SERVER_JOINGUILD packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_JOINGUILD >( );
		packet.nGuildID = guildID;

		Send( packet.nID, packet );
	}
	
	// 길드 가입 허용
	public void Send_Allow_Guild( uint memberID )
	{
		Protocol._PACKET_CLIENT_SERVER_ALLOWGUILD packet = CreateSendPacket<Protocol._PACKET_CLIENT_SERVER_ALLOWGUILD>();
		packet.nMemberID = memberID;

		Send( packet.nID, packet );
	}

	// 길드전 버프 등록
	public void Send_Guildwar_Buff_Regist( int nGuildwarBuffID, int nIndex )
	{
		Protocol._PACKET_CLIENT_SERVER_GUILDWAR_BUFF_REGIST packet = CreateSendPacket<Protocol._PACKET_CLIENT_SERVER_GUILDWAR_BUFF_REGIST>();
		packet.nGuildwarBuffID = nGuildwarBuffID;
		packet.nBuffIndex = nIndex;

		Send( packet.nID, packet );
	}

	// 길트 탈퇴
	public void Send_Exit_Guild( int memberID, int dropType )
	{
		// This request is sent using the kick-out packet type, with memberID and dropType passed
		// through unchanged.
		Protocol._PACKET_CLIENT_SERVER_KICKOUTGUILD packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_KICKOUTGUILD >( );
		packet.nMemberID = memberID;
		packet.nDroptype = dropType;
		Send( packet.nID, packet );
	}

	// 길드 출전
	public void Send_Attend_Guild()
	{
		Protocol._PACKET_CLIENT_SERVER_ATTENDGUILD packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_ATTENDGUILD >( );
		Send( packet.nID, packet );
	}

	// 길드 출전철회
	public void Send_UnRegist_Guild()
	{
		Protocol._PACKET_CLIENT_SERVER_UNREGISTGUILD packet = CreateSendPacket<Protocol._PACKET_CLIENT_SERVER_UNREGISTGUILD>();
		Send( packet.nID, packet );
	}

	// 길드장 위임
	public void Send_Delegate_Guild( uint memberID )
	{
		Protocol._PACKET_CLIENT_SERVER_DELEGATEGUILD packet = CreateSendPacket<Protocol._PACKET_CLIENT_SERVER_DELEGATEGUILD>();
		packet.nMemberID = memberID;
		Send( packet.nID, packet );
	}

	// 길드 생성
	public void Send_Make_Guild( string szGuildName, string szMark, string szMessage, string szNotice )
	{
		Protocol._PACKET_CLIENT_SERVER_REGIST_GUILD packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_REGIST_GUILD >( );

		// Each string is written by ref into a byte field of the packet through StringMng. How it
		// is encoded and fitted to the field's length depends on StringToByte.
		StringMng.StringToByte( szGuildName, ref packet.szGuildName );
		StringMng.StringToByte( szMark, ref packet.szMark );
		StringMng.StringToByte( szMessage, ref packet.szMessage ); 
		StringMng.StringToByte( szNotice, ref packet.szNotice ); 

		Send( packet.nID, packet );
	}

	// 길드 스킬 수정
	public void Send_Guild_Skill( int nSkillID )
	{
		Protocol._PACKET_CLIENT_SERVER_REGIST_GUILDSKILL packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_REGIST_GUILDSKILL >( );
		packet.nSkillID = nSkillID;

		Send( packet.nID, packet );
	}

	// 길드 레벨 수정
	public void Send_Guild_Level( int nLevel )
	{
		Protocol._PACKET_CLIENT_SERVER_LEVEL_GUILD packet = CreateSendPacket<Protocol._PACKET_CLIENT_SERVER_LEVEL_GUILD>();
		packet.nLevel = nLevel;
		Send( packet.nID, packet );
	}

	// 길드 수정
	public void Send_Modify_Guild( string szGuildName, string szMark )
	{
		Protocol._PACKET_CLIENT_SERVER_MODIFY_GUILD packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_MODIFY_GUILD >( );

		// Only the name and mark are sent on modify. The message and notice set at creation are
		// not part of this packet.
		StringMng.StringToByte( szGuildName, ref packet.szGuildName );
		StringMng.StringToByte( szMark, ref packet.szMark );

		Send( packet.nID, packet );
	}

	// 랜덤 소모품
	public void Send_Random_Utility()
	{
		Protocol._PACKET_CLIENT_SERVER_RANDOM_UTILITY packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_RANDOM_UTILITY >( );

		// The money type is fixed to gold, so callers cannot choose another currency for this
		// request.
		packet.eMoneyType = Enum.eMONEYTYPE.MONEYTYPE_GOLD;

		Send( packet.nID, packet );
	}

	// 스킬 포인트
	public void Send_Skill_Point( int nSerial, int nSkillComboID )
	{
		Protocol._PACKET_CLIENT_SERVER_SKILLPOINT packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_SKILLPOINT >( );

		packet.nSerial = nSerial;
		packet.nSkillComboID = nSkillComboID;

		Send( packet.nID, packet );
	}

	// 스킬 포인트 초기화
	public void Send_Skill_Point_Clear( int nSerial )
	{
		Protocol._PACKET_CLIENT_SERVER_SKILLPOINT_CLEAR packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_SKILLPOINT_CLEAR >( );

		packet.nSerial = nSerial;

		Send( packet.nID, packet );
	}

	// 스킬 장착
	public void Send_Equip_Skill( int nSerial, int nSlot, int nSkillComboID )
	{
		Protocol._PACKET_CLIENT_SERVER_EQUIP_SKILL packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_EQUIP_SKILL >( );

		// Equip and unequip fill the same three fields, so the server tells the two requests apart
		// by packet type alone.
		packet.nSerial = nSerial;
		packet.nSkillComboID = nSkillComboID;
		packet.nSlot = nSlot;

		Send( packet.nID, packet );
	}

	// 스킬 장착 해제
	public void Send_UnEquip_Skill( int nSerial, int nSlot, int nSkillComboID )
	{
		Protocol._PACKET_CLIENT_SERVER_UNEQUIP_SKILL packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_UNEQUIP_SKILL >( );

		packet.nSerial = nSerial;
		packet.nSkillComboID = nSkillComboID;
		packet.nSlot = nSlot;

		Send( packet.nID, packet );
	}

	// 스킬 슬롯 추가
	public void Send_Skill_Slot( int nSerial )
	{
		Protocol._PACKET_CLIENT_SERVER_SKILL_SLOT packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_SKILL_SLOT >( );

		packet.nSerial = nSerial;
		packet.nCount = 0;		// 무조껀 0

		Send( packet.nID, packet );
	}

	// 스킬 포인트 구매
	public void Send_Buy_Skill_Point( int nSerial, int nCount )
	{
		Protocol._PACKET_CLIENT_SERVER_BUY_SKILLPOINT packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_BUY_SKILLPOINT >( );

		packet.nSerial = nSerial;
		packet.nCount = nCount;		// 구매횟수제한이 없기대문에 nCount값은 의미가 없음.

		Send( packet.nID, packet );
	}

    // 스킬 포인트 구매2
    public void Send_Buy_Skill_Points(int nSerial, int nCount, int nPoint)
    {
        // This variant uses the second buy packet type, which also carries nPoint.
        Protocol._PACKET_CLIENT_SERVER_BUY_SKILLPOINT2 packet = CreateSendPacket<Protocol._PACKET_CLIENT_SERVER_BUY_SKILLPOINT2>();

        packet.nSerial = nSerial;
        packet.nCount = nCount;        // 구매횟수제한이 없기대문에 nCount값은 의미가 없음.
        packet.nPoint = nPoint;

        Send(packet.nID, packet);
    }

    // 일일 미션
    public void Send_Quest( )
	{
		Protocol._PACKET_CLIENT_SERVER_QUEST packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_QUEST >( );

		Send( packet.nID, packet );
	}

	// 일일 미션 보상
	public void Send_Quest_Reward( int nQuestID, int nQuestType )
	{
		Protocol._PACKET_CLIENT_SERVER_QUEST_REWARD packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_QUEST_REWARD >( );

		packet.nQuestID = nQuestID;
        // The quest type is sent together with the ID, so the same quest ID can be claimed under
        // more than one type.
        packet.nQuestType = nQuestType;
		Send( packet.nID, packet );
	}

	// 일일 미션 펑
	public void Send_Quest_Alarm( int nQuestID )
	{
		Protocol._PACKET_CLIENT_SERVER_QUEST_NOTIFICATION packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_QUEST_NOTIFICATION >( );

		packet.nQuestID = nQuestID;

		Send( packet.nID, packet );
	}

	// 일일 미션
	public void Send_Quest_Trigger( int nQuestTrigger )
	{
		Protocol._PACKET_CLIENT_SERVER_QUEST_TRIGGER packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_QUEST_TRIGGER >( );

		packet.nQuestTrigger = nQuestTrigger;

		Send( packet.nID, packet );
	}

	// 아레나 보상 받기
	public void Send_Arena_Reward( int nArenaID, int nType )
	{
		Protocol._PACKET_CLIENT_SERVER_ARENA_REWARD packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_ARENA_REWARD >( );

		packet.nArenaID = nArenaID;
		packet.nType = nType;

		Send( packet.nID, packet );
	}

	// 채널 입장
	public void Send_Channel( Enum.eCHANNELTYPE eChannelType, int nChannelID, string szPassword )
	{
		Protocol._PACKET_CLIENT_SERVER_CHANNEL packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_CHANNEL >( );

        UnityEngine.Vector3 position = UnityEngine.Vector3.zero;

        // The current player ID is cast to uint, because the channel player map and
        // _CHANNEL_PLAYER are keyed by that type.
        uint dwPlayerID = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;

        // 아고라 안에 있을 경우
        if(SingletonBase<GameDataMng>.Inst.multi_play_data.IsInAgora(dwPlayerID))
        {
            // A player already in the agora reuses the first stored position of their own entry,
            // so the channel request carries where they already stand.
            position = SingletonBase<GameDataMng>.Inst.multi_play_data.channel_player_datas[dwPlayerID].positions[0];
        }
        else
        {
            // Otherwise a new position is generated, and the local player is added to
            // multi_play_data with that position and nickname before the request is sent. The
            // local list therefore already holds this player when the server replies.
            position = SingletonBase<GameDataMng>.Inst.multi_play_data.CreateChannelPosition();

            JalbeRix.Struct._CHANNEL_PLAYER info = new JalbeRix.Struct._CHANNEL_PLAYER();

            info.dwPlayerID = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;
            Util.To_VECTOR3(position, ref info.vPosition);
            StringMng.StringToByte(SingletonBase<GameDataMng>.Inst.cur_nick_name, ref info.szNickName );

            SingletonBase<GameDataMng>.Inst.multi_play_data.AddChannelPlayer(info);
        }

        packet.eChannelType = eChannelType;
		packet.nChannelID = nChannelID;
        // Both branches converge here: whichever position was chosen is converted to the protocol
        // vector and sent with the channel type, ID and password.
        Util.To_VECTOR3(position, ref packet.vPosition);
        StringMng.StringToByte( szPassword, ref packet.szPassword );

		Send( packet.nID, packet );
	}

	// 서버 리스트 얻기
	public void send_Territory_list()
	{
		// The request has no payload; only the packet type asks for the territory list.
		Protocol._PACKET_CLIENT_SERVER_TERRITORY_LIST packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_TERRITORY_LIST >( );

		Send( packet.nID, packet );
	}

	// 서버 번경
	public void send_Territory_Change( int serverid )
	{
		// A change to the territory already in use is dropped. Example: territoryNum 3 and
		// serverid 3 send nothing, while serverid 4 sends the change.
		if( SingletonBase<GameDataMng>.Inst.territoryNum == serverid )
			return;

		Protocol._PACKET_CLIENT_SERVER_TERRITORY_CHANGE packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_TERRITORY_CHANGE >( );

		packet.nServerID = serverid;

		Send( packet.nID, packet );
	}

	// 채팅 메세지
	public void Send_Chat_Message( Enum.eCHATTYPE eChatType, string szRecvName, string szMessage )
	{
		Protocol._PACKET_CLIENT_SERVER_CHAT_MESSAGE packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_CHAT_MESSAGE >( );

		// Only the message is trimmed before encoding, not the recipient name. szMessage must not
		// be null, because Trim is called on it.
		szMessage = szMessage.Trim();
		packet.eChatType = eChatType;
		StringMng.StringToByte( szRecvName, ref packet.szRecvName );
		StringMng.StringToByte( szMessage, ref packet.szMessage );

        if (eChatType == Enum.eCHATTYPE.CHATTYPE_WHISPER)
        {
            // For whispers, the recipient is stored in GameDataMng before sending, so later code
            // can read the last whisper target.
            SingletonBase<GameDataMng>.Inst.str_RecChatWhisperName = szRecvName;
        }

        // Unlike every other request in this class, chat is dispatched through SendDirect rather
        // than Send.
        SendDirect( packet.nID, packet );
	}

	// 아고라 입장
	public void Send_Enter_Agora()
	{
		// Entry is gated by the same ticket check used for stages, run against the agora's stage
		// number. On failure the important UI is re-enabled and nothing is sent.
		if( !SingletonBase< UIMng >.Inst.Check_Game_Start( SingletonBase< UIMng >.Inst.GetAgoraStageNumber(), false ) )			// 티겟 조건 체크.
		{
			SingletonBase< UIMng >.Inst.OnImportantEnable( true );

			return;
		}

		// The important UI is disabled only after the check passes, just before the request is
		// built.
		SingletonBase< UIMng >.Inst.OnImportantEnable( false );

		Protocol._PACKET_CLIENT_SERVER_ENTER_AGORA packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_ENTER_AGORA >( );

		Send( packet.nID, packet );
	}

	// 아고라 이동
	public void Send_Move_Agora( uint dwPlayerID, UnityEngine.Vector3 vPosition )
	{
		Protocol._PACKET_CLIENT_SERVER_MOVE_AGORA packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_MOVE_AGORA >( );

		packet.dwPlayerID = dwPlayerID;
		// Unlike Send_Channel, the player ID here is taken from the caller, not from GameDataMng.
		Util.To_VECTOR3( vPosition, ref packet.vPosition );

		Send( packet.nID, packet );
	}
	 
	// 아고라 로딩
	public void Send_Load_Agora()
	{
		Protocol._PACKET_CLIENT_SERVER_LOAD_AGORA packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_LOAD_AGORA >( );

		Send( packet.nID, packet );
	}

	// 게임 시작
	public void Send_Game_Start( int nStageID, int[] nUseUtility, uint dwFriendID, int nTicketType = 0, bool check_arena_ticket = false )
	{
		// Whether this client is the room master is passed to the ticket check as its third
		// argument.
		bool is_master = SingletonBase< GameDataMng >.Inst.multi_play_data.IsRoomMaster();

		// 티겟 조건 체크.
		// 방장이거나 시작 버튼을 눌렀거나!!
		if(false == SingletonBase<UIMng>.Inst.Check_Game_Start( nStageID, check_arena_ticket, is_master ) ) 
		{
			SingletonBase< UIMng >.Inst.OnImportantEnable( true );
			return;
		}

        // Item state is backed up through NewImageMng once the check has passed and before the
        // start request is sent.
        SingletonBase<NewImageMng>.Inst.ItemBackup();

		SingletonBase< UIMng >.Inst.OnImportantEnable( false );

		Protocol._PACKET_CLIENT_SERVER_GAME_START packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_GAME_START >( );

		packet.nStageID = nStageID;
		packet.dwFriendID = dwFriendID;
		// The ticket type is sent to the server and also kept in GameDataMng as an ObscuredInt, so
		// later code can read the ticket used for this run.
		packet.nTicketType = nTicketType;

		// 현재 티켓 타입을 GameDataMng에 저장
		SingletonBase< GameDataMng >.Inst.nTicketType = ( ObscuredInt )nTicketType;

		// A null utility array leaves the packet's own nUseUtility unchanged.
		if( null != nUseUtility )
		{
			packet.nUseUtility = nUseUtility;										// 사용 소모품 정보
		}

		// The start request is sent first; the analytics logging below runs afterwards and does
		// not affect the packet.
		Send( packet.nID, packet );

        // [필드] 대기실 상점
        {
            // 소비성 아이템에 대해서만 구매 리스트 정보 수집
            int[] nShopType = null;
            int[] nShopSerial = null;
            int[] nShopID = null;

            // GetShopItemIndexs fills three parallel arrays by ref with the waiting-room shop's
            // types, IDs and serials.
            UIGameItemShop.GetShopItemIndexs(ref nShopType, ref nShopID, ref nShopSerial);

            if (null != nUseUtility)
            {
                // Entry i of nUseUtility is treated as the count for shop entry nShopID[i], so the
                // two arrays are read in parallel. Example: {0, 2} skips slot 0 and logs only slot
                // 1, looked up through nShopID[1].
                for (int i = 0; i < nUseUtility.Length; ++i)
                {
                    int nUseCount = nUseUtility[i];

                    if (nUseCount != 0)
                    {
                        // 해당 상점의 리스트 위치 얻기
                        _TABLE_SHOP table_shop = TableManager.Inst.m_TABLE_SHOP.Find(nShopID[i]);

                        // Shop IDs missing from the table are skipped. The event carries the item
                        // description, the current avatar level as the label, and fPriceValue cast
                        // to int (the fraction is dropped).
                        if (null != table_shop)
                        {
                            // [필드] 대기실상점
                            SingletonBase<GoogleAnalytics>.Inst.LogEvent("골드", "대기실상점 " + table_shop.szDescription, SingletonBase<GameDataMng>.Inst.cur_avatar.nLevel.ToString(), (int)(table_shop.fPriceValue));
                        }
                    }
                }
            }
        }
    }

    // 게임 종료
    public void Send_Game_End( int nStageID, int nClear, int nClearTime, int nDropCount, int nRewardCount, int nExp, int nGold, 
                                    int nDestroyCount, int nGuildWarTeamIndex )
	{
		// Every result value is copied as given. Only the play key comes from GameDataMng rather
		// than from the caller.
		Protocol._PACKET_CLIENT_SERVER_GAME_END packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_GAME_END >( );

         // 보안을 위해 dwPlayKey로 캐스팅해줌.
        packet.dwPlayKey = ( uint )SingletonBase< GameDataMng >.Inst.dwPlayKey;
        packet.nStageID = nStageID;
		packet.nClear = nClear;
		packet.nClearTime = nClearTime;
        packet.nDropCount = nDropCount;
        packet.nRewardCount = nRewardCount;
        packet.nExp = nExp;
		packet.nGold = nGold;
        packet.nDestroyCount = nDestroyCount;   // 파괴한 건담 개체수
        packet.nGuildWarTeamIndex = nGuildWarTeamIndex;

        Send( packet.nID, packet );
	}

	// 게임 재시도
	public void Send_Game_Retry( int nCount, Enum.eMONEYTYPE eMoneyType )
	{
		// A retry disables the important UI and sends without any ticket check, unlike a first
		// start.
		SingletonBase< UIMng >.Inst.OnImportantEnable( false );

		Protocol._PACKET_CLIENT_SERVER_GAME_RETRY packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_GAME_RETRY >( );

		packet.nCount = nCount;
		packet.eMoneyType = eMoneyType;

		Send( packet.nID, packet );
	}

	// 게임 재시도 보상
	public void Send_Game_Reward( int nCount, Enum.eMONEYTYPE eMoneyType )
	{
		Protocol._PACKET_CLIENT_SERVER_GAME_REWARD packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_GAME_REWARD >( );

		packet.nCount = nCount;
		packet.eMoneyType = eMoneyType;

		Send( packet.nID, packet );
	}

	// 일괄 시작
	public void Send_Clear_Ticket( int nStageID, int nCount )
	{
		// Three gates run in order: the ticket check, CheckClearTicket for the requested count,
		// and a previous clear of the stage.
		if( false == SingletonBase<UIMng>.Inst.Check_Game_Start( nStageID, false) )			// 티겟 조건 체크.
		{
			SingletonBase< UIMng >.Inst.OnImportantEnable( true );

			return;
		}

		if( false == SingletonBase<UIMng>.Inst.CheckClearTicket( nStageID, nCount ) )
		{
			SingletonBase< UIMng >.Inst.OnImportantEnable( true );

			return;
		}

		// A stage never cleared before shows a localized message box and returns. Unlike the two
		// gates above, this path does not re-enable the important UI.
		if( SingletonBase< GameDataMng >.Inst.cur_player.GetCurStageClearCount( nStageID ) == 0 )
		{
			SingletonBase<UIMessageboxMng>.Inst.AddMessageBox( I2.Loc.ScriptLocalization.Get( "StageClearInfoNotFound" ) );

			return;
		}

		Protocol._PACKET_CLIENT_SERVER_CLEARTICKET packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_CLEARTICKET >( );

		packet.nStageID = nStageID;
		// nCount is the same value CheckClearTicket accepted above, so the server gets the count
		// that passed the client check.
		packet.nCount = nCount;

		Send( packet.nID, packet );
	}

	// 스테이지 기록 갱신
	public void Send_Change_Stage_Rank( int nStageID, int nClearTime )
	{
		// The important UI is disabled before the rank update is sent, with no precondition
		// checked.
		SingletonBase< UIMng >.Inst.OnImportantEnable( false );

		Protocol._PACKET_CLIENT_SERVER_CHANGE_STAGE_RANK packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_CHANGE_STAGE_RANK >( );

		packet.nStageID = nStageID;
		packet.nClearTime = nClearTime;

		Send( packet.nID, packet );
	}

	// 이벤트 스테이지
	public void Send_Event_Stage_Data( int nEventStageID )
	{
		Protocol._PACKET_CLIENT_SERVER_EVENET_STAGE_DATA packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_EVENET_STAGE_DATA >( );

		packet.nEventStageID = nEventStageID;

		Send( packet.nID, packet );
	}

	// 도전 모드
	public void Send_Challenge_Mode( )
	{
		Protocol._PACKET_CLIENT_SERVER_CHALLENGE_MODE packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_CHALLENGE_MODE >( );

		Send( packet.nID, packet );
	}

	// 랍비로 가기
	public void Send_Goto_Lobby( )
	{
		// The important UI is disabled before returning to the lobby.
		SingletonBase< UIMng >.Inst.OnImportantEnable( false );

		Protocol._PACKET_CLIENT_SERVER_GOTO_LOBBY packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_GOTO_LOBBY >( );

		Send( packet.nID, packet );
	}

	// 멀티 플레이 게임 신청
	public void Send_Multi_Play_Match( int nStageID, int nAutoMatch, uint dwPlayerID )
	{
		// On failure the important UI is re-enabled and the match request is dropped. On success
		// this method leaves the UI flag as it is.
		if( false == SingletonBase<UIMng>.Inst.Check_Game_Start( nStageID, false ) )			// 티겟 조건 체크.
		{
			SingletonBase< UIMng >.Inst.OnImportantEnable( true );

			return;
		}

		Protocol._PACKET_CLIENT_SERVER_MULTIPLAY_MATCH packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_MULTIPLAY_MATCH >( );

		packet.nStageID = nStageID;
		packet.nAutoMatch = nAutoMatch;
		packet.dwPlayerID = dwPlayerID;

		Send( packet.nID, packet );
	}

	// 멀티 플레이 게임 자동 매칭
	public void Send_Multi_Play_Auto_Match( )
	{
		// The automatic match request has no payload fields.
		Protocol._PACKET_CLIENT_SERVER_MULTIPLAY_AUTO_MATCH packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_MULTIPLAY_AUTO_MATCH >( );

		Send( packet.nID, packet );
	}

	// 멀티 플레이 파티 대기 참가
	public void Send_Multi_Play_Wait( int nStageID )
	{
		// The third argument is false here, as it is for joining a party.
		if( false == SingletonBase<UIMng>.Inst.Check_Game_Start( nStageID, false, false ) )			// 티겟 조건 체크.
		{
            SingletonBase< UIMng >.Inst.OnImportantEnable( true );

            return;
		}

		Protocol._PACKET_CLIENT_SERVER_MULTIPLAY_WAIT packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_MULTIPLAY_WAIT >( );

		packet.nStageID = nStageID;

		Send( packet.nID, packet );
	}

	// 멀티 플레이 파티 대기 취소
	public void Send_Multi_Play_Wait_Cancel( int nStageID )
	{
		// Cancelling runs no ticket check, so a wait can always be cancelled.
		Protocol._PACKET_CLIENT_SERVER_MULTIPLAY_WAIT_CANCEL packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_MULTIPLAY_WAIT_CANCEL >( );

		packet.nStageID = nStageID;

		Send( packet.nID, packet );
	}

	// 멀티 플레이 파티 참여
	public void Send_Multi_Play_Join( int nStageID, string szPartyCode )
	{
		if( false == SingletonBase<UIMng>.Inst.Check_Game_Start( nStageID, false, false ) )			// 티겟 조건 체크.
		{
			SingletonBase< UIMng >.Inst.OnImportantEnable( true );

			return;
		}

		Protocol._PACKET_CLIENT_SERVER_MULTIPLAY_JOIN packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_MULTIPLAY_JOIN >( );

		packet.nStageID = nStageID;
		// The party code is encoded into the packet's byte field the same way as the other strings
		// in this class.
		StringMng.StringToByte( szPartyCode, ref packet.szPartyCode );

		Send( packet.nID, packet );
	}

	// 멀티 플레이 친구에게 초대
	public void Send_Multi_Play_Invite_Friend( uint dwFriendID, int nStageID )
	{
		// The invite is sent without a ticket check; the invited player is checked in
		// Send_Multi_Play_Allow.
		Protocol._PACKET_CLIENT_SERVER_MULTIPLAY_INVITE_FRIEND packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_MULTIPLAY_INVITE_FRIEND >( );

		packet.dwFriendID = dwFriendID;
		packet.nStageID = nStageID;

		Send( packet.nID, packet );
	}

	// 멀티 플레이 초대 수락 또는 거절
	public void Send_Multi_Play_Allow( uint dwFriendID, int nStageID, int nAllow, int nInviteFlag )
	{
		// This check passes true as its second argument. Unlike the other checks, a failure does
		// not return: the reply is still sent.
		bool bCheck = SingletonBase< UIMng >.Inst.Check_Game_Start( nStageID, true, false );			// 티겟 조건 체크.

		if( false == bCheck )
		{
            SingletonBase< UIMng >.Inst.OnImportantEnable( true );
        }

		Protocol._PACKET_CLIENT_SERVER_MULTIPLAY_ALLOW packet = CreateSendPacket< Protocol._PACKET_CLIENT_SERVER_MULTIPLAY_ALLOW >( );

		packet.dwFriendID = dwFriendID;
		packet.nStageID = nStageID;
		// A failed check forces the answer to 0. Example: nAllow 1 is sent as 0 when the ticket
		// check fails, and as 1 when it passes.
		packet.nAllow = ( false == bCheck ) ? 0 : nAllow;
		packet.nInviteFlag = nInviteFlag;

		Send( packet.nID, packet );
	}
}
