/*
 * Builds client request packets and routes each one through one of two send paths, and dispatches
 * incoming results to registered handlers. Each Send_* method creates a fresh packet object,
 * copies its arguments into the packet's fields and hands it to Send or SendDirect. Send looks at
 * SocketMng.Inst.behaviorState: in GameProcess it writes to the socket at once and, unless the ID
 * is a broadcast one, records the packet as pending and raises the loading screen; in any other
 * state it hands the packet to Push instead. SendDirect writes straight to the socket, and the
 * version, login and register requests register a one-shot reply handler before calling it.
 * RunEvent runs the handlers stored per packet ID in onEvent and returns one-shot entries to a
 * pool, and Open must supply the socket before anything is sent.
 */
using System;
using System.Collections.Generic;

public sealed partial class PacketManager
{
	/// <summary>
	/// 10,000 ticks per millisecond is the same scale as TimeSpan.TicksPerMillisecond, where one
	/// tick is 100 nanoseconds, so these constants can be compared directly with DateTime or
	/// TimeSpan tick values.
	/// </summary>
	private const long ticksToMilliseconds = 10000; // 1 무제한 >> 밀리 초= 10000틱 (=1/10,000초)
	/// <summary>
	/// Worked out: 10,000 × 1,000 = 10,000,000 ticks per second.
	/// </summary>
	private const long ticksToSeconds = ticksToMilliseconds * 1000; // 초 = 밀리 초 * 1000 
	/// <summary>
	/// Worked out: 10,000 × 10 = 100,000 ticks.
	/// </summary>
	private const long ticksToChecking = ticksToMilliseconds * 10; // 10 밀리초
	/// <summary>
	/// Worked out: 10,000 × 10,000 = 100,000,000 ticks, which is 10 seconds at 10,000,000 ticks per
	/// second.
	/// </summary>
	private const long ticksToRetransmission = ticksToMilliseconds * 10000; // 10000 밀리초 = 10초
	private const int countOfRetransmission = 3;

	/// <summary>
	/// Holds ResultEvent wrappers so that RunEvent can hand back one-shot entries once they have
	/// fired, for reuse instead of fresh allocation.
	/// </summary>
	private ObjectPool<ResultEvent> ResultEventPool;
	/// <summary>
	/// Maps a packet ID to its handler list; RunEvent walks each list in index order and removes
	/// the entries whose once flag is set after they run.
	/// </summary>
	private Dictionary<int, List<ResultEvent>> onEvent;
	/// <summary>
	/// Stays null until Open is called; Send and SendDirect both dereference it, so a send made
	/// before Open throws a NullReferenceException.
	/// </summary>
	private CommonSocket Socket;

	/// <summary>
	/// Pool of PacketNode objects; its callback calls Release on a node, so a reused node does not
	/// carry the previous packet's state.
	/// </summary>
	private ObjectPool<PacketNode> m_PacketPools;
	/// <summary>
	/// Created with room for 4096 entries and filled by code outside this file.
	/// </summary>
	private HeapPriorityQueue<PacketNode> m_RetransmissionQueue;
	/// <summary>
	/// Starts with a capacity of 1024; StartLoading and EndLoading change its contents only through
	/// AddSendPacket and RemoveSendPacket.
	/// </summary>
	private List<PacketNode> m_SendPackets;

	/// <summary>
	/// Sets up both pools and all three containers; Socket is left unset until Open runs.
	/// </summary>
	public PacketManager()
	{
		m_PacketPools = new ObjectPool<PacketNode>(null, (o) =>
			{
				o.Release();
			});
		m_RetransmissionQueue = new HeapPriorityQueue<PacketNode>(4096);
		m_SendPackets = new List<PacketNode>(1024);

		// The callback given to this pool nulls the handler delegate and clears the once flag, so
		// a ResultEvent taken from the pool does not still point at an old handler.
		ResultEventPool = new ObjectPool<ResultEvent>(null, (o) =>
			{
				o.@event = null;
				o.onec = false;
			});
		onEvent = new Dictionary<int, List<ResultEvent>>();
	}

	/// <summary>
	/// Runs every handler registered for nID with the payload o and returns the result of the
	/// handler that ran last; an ID with no entry in onEvent returns 0.
	/// </summary>
	private int RunEvent(int nID, object o)
	{
		int nResult = 0;
		if (onEvent.ContainsKey(nID) == true) {
			List<ResultEvent> eves = onEvent[nID];
			int eveCount = eves.Count;
			int i = 0;
			// The index only advances when the entry stays in the list. Example: with [A(once),
			// B], A runs and is removed, the count drops to 1 and i stays 0, so B runs next at
			// index 0 and the loop ends at i = 1.
			while (i < eveCount) {
				ResultEvent node = eves[i];
				// nResult is overwritten on each pass, so the results of earlier handlers for the
				// same ID are dropped.
				nResult = node.@event(o);
				if (node.onec == true) {
					// The entry is removed before it goes back to the pool, so the list never
					// holds a wrapper that the pool may hand out again.
					eves.RemoveAt(i);
					// The count is read again after the removal so the loop bound matches the
					// shortened list.
					eveCount = eves.Count;
					ResultEventPool.PutObject(node);
					// continue skips i++ because RemoveAt has shifted the next handler into the
					// current index.
					continue;
				}

				i++;
			}
		}
		return nResult;
	}

	/// <summary>
	/// Must run before any Send_* call, because both send paths write through the stored socket.
	/// </summary>
	public void Open(CommonSocket NetSocket)
	{
		Socket = NetSocket;
	}

	/// <summary>
	/// Leaves Socket in place and only runs CheckingRetransmission.
	/// </summary>
	public void Close()
	{
		CheckingRetransmission();
	}

	/// <summary>
	/// Marks id as waiting for a reply and raises the loading screen. The id is removed before it
	/// is added again, so sending the same ID twice goes through RemoveSendPacket first; ticks and
	/// count are passed on to AddSendPacket unchanged.
	/// </summary>
	private void StartLoading(int id, object packet, long ticks = 0, int count = 0)
	{
		RemoveSendPacket(id);
		AddSendPacket(id, packet, ticks, count);
		// StartLoading is called once per tracked send, and EndLoading hides the screen only after
		// the pending list has emptied.
		UILoading.Inst.StartLoading();
	}

	/// <summary>
	/// Called when a reply for id arrives. Removing the id first lets the emptiness check see the
	/// updated list, so with two requests pending the first reply keeps the loading screen up and
	/// only the second one hides it.
	/// </summary>
	private void EndLoading(int id)
	{
		RemoveSendPacket(id);
		if (IsEmptySendPackets() == true) {
			UILoading.Inst.EndLoading(string.Empty);
		}
	}

	/// <summary>
	/// Returns a new instance on each call and never reuses one, so a packet already handed to
	/// AddSendPacket or Push is not shared with a later request.
	/// </summary>
	private T CreateSendPacket<T>() where T : class, new()
	{
		return new T();
	}

	/// <summary>
	/// Returns true only for the IDs listed in the switch and false for every other ID. Send uses
	/// it to decide whether a packet is tracked with the loading screen.
	/// </summary>
	private bool IsBroadcastPacket(int nID)
	{
		bool is_result = false;
		switch (nID) {
		case 10853:
		case 30351:
		case 30352:
		case 30353:
		case 30354:
		case 30355:
		case 30356:
		case 99990:
		case 99991:
		case 810001:
		case 810002:
		case 810003:
		case 810004:
		case 810005:
		case 810006:
		case 810101:
		case 810102:
		case 810103:
		case 810201:
		case 810202:
		case 810203:
		case 810204:
		case 810205:
		case 810206:
		case 810207:
		case 810208:
		case 810209:
		case 810210:
		case 810301:
		case 810302:
		case 810303:
		case 810401:
			// Every case above falls through to this single assignment, so adding an ID to the
			// broadcast set only takes one more case label.
			is_result = true;
			break;
		}
		return is_result;
	}

	// 10803 >> 은 ChangePlayerData 로 인하여 10843와 함께 PacketManager.HandlePacket_Result 에서 PlayerSelect.OnSelectTarget 의 LoadScene 를 실행함
	// 10804 >> ChangePlayerData 로 인하여 UserActions.SendReentrance 실행
	public static long GetPriority(int nID)
	{
		// Any ID not matched here gets the default of 10; 10708 gets 50, 10803 and 10804 share
		// 110, and 10843 gets 120.
		switch (nID) {
		case 10708:
			return 50;
		case 10803:
		case 10804:
			return 110;
		case 10843:
			return 120;
		}

		return 10;
	}

	/// <summary>
	/// nID is not used: the packet goes straight to the socket, with no state check, no pending
	/// record and no loading screen.
	/// </summary>
	public void SendDirect(int nID, object Packet)
	{
		Socket.Send(Packet);
	}

	/// <summary>
	/// ticks and count default to 0 and are passed unchanged to StartLoading or Push, depending on
	/// which branch runs.
	/// </summary>
	public void Send(int nID, object Packet, long ticks = 0, int count = 0)
	{
		// GameProcess is the only state in which Send writes to the socket immediately.
		if (SocketMng.Inst.behaviorState == SocketMng.BehaviorState.GameProcess) {
			Socket.Send(Packet);

			// Broadcast IDs are sent without a pending record, so they never raise the loading
			// screen and never keep it open.
			if (IsBroadcastPacket(nID) == false) {
				// 로딩중으로 전환
				StartLoading(nID, Packet, ticks, count);
			}
		} else {
			// Outside GameProcess the packet is not written here; Push receives it with the same
			// ID, ticks and count.
			Push(nID, Packet, ticks, count);

			SocketMng.BehaviorState state = SocketMng.Inst.behaviorState;
			// The loading bar is shown for every state except the enum default, Waiting and Error;
			// in those three the packet is still pushed, but the screen is left as it is.
			if (state != default(SocketMng.BehaviorState)
				&& state != SocketMng.BehaviorState.Waiting
				&& state != SocketMng.BehaviorState.Error) {
				// 로딩바가 출력 되도록
				UILoading.Inst.StartLoading(0.0f);
			}
		}
	}

	// <summary>
	// 버전 요청
	// </summary>
	public void Send_Version(Func<object, int> action)
	{
		// Fills market type, bundle version, auth type, account ID and signed key, then sends
		// through SendDirect, so this request is not tracked by the pending list.
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_VERSION_2 sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_VERSION_2>();

		var bundle = new CurrentBundleVersion();
		var social = GameDataMng.Inst.mSocialMng.MainSocial();

		sendPacket.eMarketType = Purchase.GetMarkeType();
		// StringToByte writes into the packet's byte field through ref; the same helper fills
		// every text field in the requests below.
		StringMng.StringToByte(bundle.version, ref sendPacket.szVersion);
		sendPacket.eAuthType = social.socialType;
		StringMng.StringToByte(social.AccountID, ref sendPacket.szAccountID);
		StringMng.StringToByte(NativeManager.Inst.SecurityKey, ref sendPacket.szSignedKey);

		// 수신 대기
		AddEventOnce(JalbeRix.Protocol._PACKET_SERVER_CLIENT_VERSION_2_ID, action);

		// The one-shot handler was registered on the line above, before this send, so a reply
		// arriving right away already has a handler to run.
		SendDirect(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 날짜시간 요청
	// </summary>
	public void Send_Date_Time()
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_DATETIME sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_DATETIME>();

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 스케줄 요청
	// </summary>
	public void Send_Schedule(int nScheduleID)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_SCHEDULE sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_SCHEDULE>();

		sendPacket.nScheduleID = nScheduleID;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 로그인 요청
	// </summary>
	public void Send_Login(Func<object, int> action)
	{
		// Same pattern as Send_Version: a one-shot handler for the login reply is registered
		// before the packet goes out through SendDirect.
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_LOGIN_2 sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_LOGIN_2>();

		// my_player_id is cast to uint; in an unchecked context a negative ID becomes a large
		// unsigned value.
		sendPacket.dwPlayerID = (uint)GameDataMng.Inst.my_player_id;
		StringMng.StringToByte(UnityEngine.SystemInfo.deviceUniqueIdentifier, ref sendPacket.szDevice);
		StringMng.StringToByte(NativeManager.Inst.SecurityKey, ref sendPacket.szSignedKey);

		// 수신 대기
		AddEventOnce(JalbeRix.Protocol._PACKET_SERVER_CLIENT_LOGIN_2_ID, action);

		SendDirect(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 계정등록 요청
	// </summary>
	public void Send_Regist(string name, Func<object, int> action)
	{
		// Registers a new account with the main social account's auth type and ID plus the chosen
		// nickname, and waits for the reply through a one-shot handler.
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_REGIST sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_REGIST>();

		var social = GameDataMng.Inst.mSocialMng.MainSocial();
		sendPacket.eAuthType = social.socialType;
		StringMng.StringToByte(social.AccountID, ref sendPacket.szAccountID);
		StringMng.StringToByte(name, ref sendPacket.szNickName);

		// 수신 대기
		AddEventOnce(JalbeRix.Protocol._PACKET_SERVER_CLIENT_REGIST_ID, action);

		SendDirect(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 아바타 장착 요청
	// </summary>
	public void Send_Regist_Avatar(int nAvatarID)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_REGIST_AVATAR sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_REGIST_AVATAR>();

		sendPacket.nAvatarID = nAvatarID;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 아바타 탈착 요청
	// </summary>
	public void Send_UnRegist_Avatar(int nSerial, int nShopID)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_UNREGIST_AVATAR sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_UNREGIST_AVATAR>();

		sendPacket.nSerial = nSerial;
		sendPacket.nShopID = nShopID;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 아바타 슬롯 갯수 요청
	// </summary>
	public void Send_Avatar_Slot(int nCount)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_AVATAR_SLOT sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_AVATAR_SLOT>();

		sendPacket.nCount = nCount;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 아바타 의상방으로 이동
	// </summary>
	public void Send_Goto_Avatar()
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_GOTO_AVATAR sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_GOTO_AVATAR>();

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 계정 제거 요청
	// </summary>
	public void Send_UnRegist()
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_UNREGIST sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_UNREGIST>();

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 계정 변경 요청
	// </summary>
	public void Send_Reentrance(MgSocial social)
	{
		// Unlike Send_Regist, this takes the social account as a parameter and goes through Send,
		// so it is tracked with the loading screen when the state is GameProcess.
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_REENTRANCE sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_REENTRANCE>();

		sendPacket.eAuthType = social.socialType;
		StringMng.StringToByte(social.AccountID, ref sendPacket.szAccountID);

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 아바타 구입
	// </summary>
	public void Send_Buy_Avatar(int nAvatarID)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_BUY_AVATAR sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_BUY_AVATAR>();

		sendPacket.nAvatarID = nAvatarID;
		// The count comes from the current player's avatar_max rather than from an argument, so
		// cur_player must be set before this is called.
		sendPacket.nCount = GameDataMng.Inst.cur_player.avatar_max;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 아바타 장착
	// </summary>
	public void Send_Equip_Avatar(int nSerial)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_EQUIP_AVATAR sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_EQUIP_AVATAR>();

		sendPacket.nSerial = nSerial;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 아바타 탈착
	// </summary>
	public void Send_UnEquip_Avatar(int nSerial)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_UNEQUIP_AVATAR sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_UNEQUIP_AVATAR>();

		sendPacket.nSerial = nSerial;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 아바타 임대
	// </summary>
	public void Send_Lease(int nLease)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_LEASE sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_LEASE>();

		sendPacket.nType = nLease;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 아바타 팀 교체
	// </summary>
	public void Send_Swap_team(int Teamid, int Teamid_change)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_SWAP_TEAM sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_SWAP_TEAM>();

		sendPacket.nTeamid = Teamid;
		sendPacket.nTeamid_change = Teamid_change;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 아이템 슬롯 갯수 요청
	// </summary>
	public void Send_Item_Slot(int nCount)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_ITEM_SLOT sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_ITEM_SLOT>();

		sendPacket.nCount = nCount;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 아이템 장착
	// </summary>
	public void Send_Equip_Item(int nType, int nSerial, int nItemSerial)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_EQUIP_ITEM sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_EQUIP_ITEM>();

		sendPacket.nType = nType;
		sendPacket.nSerial = nSerial;
		sendPacket.nItemSerial = nItemSerial;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 아이템 교체
	// </summary>
	public void Send_Equip_Change_Item(int nType, int nSerial, int nItemSerial, int nChangeItemSerial)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_SWAP_ITEM sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_SWAP_ITEM>();

		sendPacket.nType = nType;
		sendPacket.nSerial = nSerial;
		sendPacket.nItemSerial = nItemSerial;
		sendPacket.nChangeItemSerial = nChangeItemSerial;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 아이템 탈착
	// </summary>
	public void Send_UnEquip_Item(int nType, int nSerial, int nItemSerial)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_UNEQUIP_ITEM sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_UNEQUIP_ITEM>();

		sendPacket.nType = nType;
		sendPacket.nSerial = nSerial;
		sendPacket.nItemSerial = nItemSerial;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 상점 아이템 구입
	// </summary>
	public void Send_Buy_Item(uint nShopID, string nickName)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_BUY_ITEM sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_BUY_ITEM>();

		// The uint shop ID is cast to int; in an unchecked context a value above 2,147,483,647
		// comes out negative.
		sendPacket.nShopID = (int)nShopID;
		StringMng.StringToByte(nickName, ref sendPacket.szNickName);

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 인벤토리 아이템 판매
	// </summary>
	public void Send_Sell_Item(int[] nSerial)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_SELL_ITEM sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_SELL_ITEM>();

		// The caller's array is placed in the packet as it is, with no length check; an empty
		// array is sent as is.
		sendPacket.nSerial = nSerial;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 몬스터 아이템 판매
	// </summary>
	public void Send_Sell_Monster_Item(int[] nSerial)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_SELL_MONSTER_ITEM sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_SELL_MONSTER_ITEM>();

		sendPacket.nSerial = nSerial;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 아이템 사용
	// </summary>
	public void Send_Use_Item(int nSerial)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_USE_ITEM sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_USE_ITEM>();

		sendPacket.nSerial = nSerial;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 아이템 인챈트
	// </summary>
	public void Send_Enchant_Item(JalbeRix.Enum.eMONEYTYPE eMoneyType, int nItemSerial, int[] nMaterialSerial)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_ENCHANT_ITEM sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_ENCHANT_ITEM>();

		sendPacket.eMoneyType = eMoneyType;
		sendPacket.nItemSerial = nItemSerial;
		sendPacket.nMaterialSerial = nMaterialSerial;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 몬스터 아이템 인챈트
	// </summary>
	public void Send_Enchant_Monster_Item(JalbeRix.Enum.eMONEYTYPE eMoneyType, int nItemSerial, int[] nMaterialSerial)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_ENCHANT_MONSTER_ITEM sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_ENCHANT_MONSTER_ITEM>();

		sendPacket.eMoneyType = eMoneyType;
		sendPacket.nItemSerial = nItemSerial;
		sendPacket.nMaterialSerial = nMaterialSerial;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 아이템 만들기
	// </summary>
	public void Send_Make_Item(JalbeRix.Enum.eMONEYTYPE eMoneyType, int nItemSerial, bool bIsTutorial = false)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_MAKE_ITEM sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_MAKE_ITEM>();

		sendPacket.eMoneyType = eMoneyType;
		sendPacket.nItemSerial = nItemSerial;
		// The optional flag defaults to false, so callers that do not pass it send a non-tutorial
		// request.
		sendPacket.nTutorial = bIsTutorial;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 아이템 업그레이드
	// </summary>
	public void Send_Upgrade_Item(JalbeRix.Enum.eMONEYTYPE eMoneyType, int nItemSerial)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_UPGRADE_ITEM sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_UPGRADE_ITEM>();

		sendPacket.eMoneyType = eMoneyType;
		sendPacket.nItemSerial = nItemSerial;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 몬스터 조합
	// </summary>
	public void Send_Compose_Monster_Item(JalbeRix.Enum.eMONEYTYPE eMoneyType, int nItemSerial)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_COMPOSE_MONSTER_ITEM sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_COMPOSE_MONSTER_ITEM>();

		sendPacket.eMoneyType = eMoneyType;
		sendPacket.nItemSerial = nItemSerial;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 몬스터 강화
	// </summary>
	public void Send_Upgrade_Monster_Item(JalbeRix.Enum.eMONEYTYPE eMoneyType, int nItemSerial)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_UPGRADE_MONSTER_ITEM sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_UPGRADE_MONSTER_ITEM>();

		sendPacket.eMoneyType = eMoneyType;
		sendPacket.nItemSerial = nItemSerial;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 아이템 조합
	// </summary>
	public void Send_Compose_Item(JalbeRix.Enum.eMONEYTYPE eMoneyType, int nItemSerial)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_COMPOSE_ITEM sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_COMPOSE_ITEM>();

		sendPacket.eMoneyType = eMoneyType;
		sendPacket.nItemSerial = nItemSerial;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 아이템 도감
	// </summary>
	public void Send_Item_Book()
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_ITEM_BOOK sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_ITEM_BOOK>();

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// IAP 영수증 조회 요청
	// </summary>
	public void Send_Verify_IAB(uint nShopID, string signature, string purchaseInfo, uint friendID)
	{
		// Both shop ID and friend ID are unsigned here; only the shop ID is cast to int, so the
		// same wraparound as in Send_Buy_Item applies.
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_VERIFY_IAB sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_VERIFY_IAB>();

		sendPacket.nShopID = (int)nShopID;
		sendPacket.dwFriendID = friendID;
		StringMng.StringToByte(signature, ref sendPacket.szSignature);
		StringMng.StringToByte(purchaseInfo, ref sendPacket.szPurchaseInfo);

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// IAP 영수증 조회 요청(테스트용)
	// </summary>
	public void Send_Verify_IAB2(uint nShopID, string signature, string purchaseInfo, uint friendID)
	{
		// Fills exactly the same fields as Send_Verify_IAB but uses a different packet type, so
		// only the packet's own ID differs.
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_TEST_IAB sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_TEST_IAB>();

		sendPacket.nShopID = (int)nShopID;
		sendPacket.dwFriendID = friendID;
		StringMng.StringToByte(signature, ref sendPacket.szSignature);
		StringMng.StringToByte(purchaseInfo, ref sendPacket.szPurchaseInfo);

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 스킬 리셋
	// </summary>
	public void Send_Skill_Reset(int nItemSerial, int[] nSkillOption)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_ITEM_SKILL_RESET sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_ITEM_SKILL_RESET>();

		sendPacket.nItemSerial = nItemSerial;
		sendPacket.nSkillOption = nSkillOption;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 공성 업그레이드 슬롯 요청
	// </summary>
	public void Send_Siege_Upgrade_Slot()
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_SIEGE_UPGRADE_SLOT sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_SIEGE_UPGRADE_SLOT>();

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 시즈 트랩 업그레이/다운그레이드 (대기열 추가)
	// </summary>
	public void Send_Siege_Trap_Upgrade(int nSerial, int nUpgrade)
	{
		// The four Siege *_Upgrade methods share one shape: a serial and an upgrade value copied
		// into their own packet type and sent through Send.
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_SIEGE_TRAP_UPGRADE sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_SIEGE_TRAP_UPGRADE>();

		sendPacket.nSerial = nSerial;
		sendPacket.nUpgrade = nUpgrade;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 시즈 가드스톤 업그레이/다운그레이드 (대기열 추가)
	// </summary>
	public void Send_Siege_Guard_Upgrade(int nSerial, int nUpgrade)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_SIEGE_GUARD_UPGRADE sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_SIEGE_GUARD_UPGRADE>();

		sendPacket.nSerial = nSerial;
		sendPacket.nUpgrade = nUpgrade;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 시즈 병기 업그레이/다운그레이드 (대기열 추가)
	// </summary>
	public void Send_Siege_Ordnance_Upgrade(int nSerial, int nUpgrade)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_SIEGE_ORDNANCE_UPGRADE sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_SIEGE_ORDNANCE_UPGRADE>();

		sendPacket.nSerial = nSerial;
		sendPacket.nUpgrade = nUpgrade;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 시즈 수호신병 업그레이/다운그레이드 (대기열 추가)
	// </summary>
	public void Send_Siege_Servant_Upgrade(int nSerial, int nUpgrade)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_SIEGE_SERVANT_UPGRADE sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_SIEGE_SERVANT_UPGRADE>();

		sendPacket.nSerial = nSerial;
		sendPacket.nUpgrade = nUpgrade;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 시즈 트랩 업그레아드/다운그레이드 완료
	// </summary>
	public void Send_Siege_Trap_Upgrade_Complete(int nSerial)
	{
		// The *_Upgrade_Complete and *_Upgrade_Now groups below carry only the serial, and each
		// kind (trap, guard, ordnance, servant) has its own packet type.
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_SIEGE_TRAP_UPGRADE_COMPLETE sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_SIEGE_TRAP_UPGRADE_COMPLETE>();

		sendPacket.nSerial = nSerial;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 시즈 가드스톤 업그레아드/다운그레이드 완료
	// </summary>
	public void Send_Siege_Guard_Upgrade_Complete(int nSerial)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_SIEGE_GUARD_UPGRADE_COMPLETE sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_SIEGE_GUARD_UPGRADE_COMPLETE>();

		sendPacket.nSerial = nSerial;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 시즈 병기 업그레아드/다운그레이드 완료
	// </summary>
	public void Send_Siege_Ordnance_Upgrade_Complete(int nSerial)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_SIEGE_ORDNANCE_UPGRADE_COMPLETE sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_SIEGE_ORDNANCE_UPGRADE_COMPLETE>();

		sendPacket.nSerial = nSerial;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 시즈 수호신병 업그레아드/다운그레이드 완료
	// </summary>
	public void Send_Siege_Servant_Upgrade_Complete(int nSerial)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_SIEGE_SERVANT_UPGRADE_COMPLETE sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_SIEGE_SERVANT_UPGRADE_COMPLETE>();

		sendPacket.nSerial = nSerial;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 시즈 트랩 업그레아드/다운그레이드 즉시 완료
	// </summary>
	public void Send_Siege_Trap_Upgrade_Now(int nSerial)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_SIEGE_TRAP_UPGRADE_NOW sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_SIEGE_TRAP_UPGRADE_NOW>();

		sendPacket.nSerial = nSerial;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 시즈 가드스톤 업그레아드/다운그레이드 즉시 완료
	// </summary>
	public void Send_Siege_Guard_Upgrade_Now(int nSerial)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_SIEGE_GUARD_UPGRADE_NOW sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_SIEGE_GUARD_UPGRADE_NOW>();

		sendPacket.nSerial = nSerial;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 시즈 병기 업그레아드/다운그레이드 즉시 완료
	// </summary>
	public void Send_Siege_Ordnance_Upgrade_Now(int nSerial)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_SIEGE_ORDNANCE_UPGRADE_NOW sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_SIEGE_ORDNANCE_UPGRADE_NOW>();

		sendPacket.nSerial = nSerial;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 시즈 수호신병 업그레아드/다운그레이드 즉시 완료
	// </summary>
	public void Send_Siege_Servant_Upgrade_Now(int nSerial)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_SIEGE_SERVANT_UPGRADE_NOW sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_SIEGE_SERVANT_UPGRADE_NOW>();

		sendPacket.nSerial = nSerial;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 시즈 병기 판매 요청
	// </summary>
	public void Send_Sell_Siege_Ordnance(int[] nSerial)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_SELL_SIEGE_ORDNANCE sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_SELL_SIEGE_ORDNANCE>();

		sendPacket.nSerial = nSerial;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 시즈 수호신 판매 요청
	// </summary>
	public void Send_Sell_Siege_Servant(int[] nSerial)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_SELL_SIEGE_SERVANT sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_SELL_SIEGE_SERVANT>();

		sendPacket.nSerial = nSerial;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 시즈 병기 수리 요청
	// </summary>
	public void Send_Repair_Siege_Ordnance(int[] nSerial)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_REPAIR_SIEGE_ORDNANCE sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_REPAIR_SIEGE_ORDNANCE>();

		sendPacket.nSerial = nSerial;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 시즈 수호신 수리 요청
	// </summary>
	public void Send_Repair_Siege_Servant(int[] nSerial)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_REPAIR_SIEGE_SERVANT sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_REPAIR_SIEGE_SERVANT>();

		sendPacket.nSerial = nSerial;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 시즈 병기 내구도 감소 요청
	// </summary>
	public void Send_Dec_Duration_Siege_Ordnance(int nSerial)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_DEC_DUR_SIEGE_ORDNANCE sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_DEC_DUR_SIEGE_ORDNANCE>();

		sendPacket.nSerial = nSerial;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 시즈 수호신 내구도 감소 요청
	// </summary>
	public void Send_Dec_Duration_Siege_Servant(int nSerial)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_DEC_DUR_SIEGE_SERVANT sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_DEC_DUR_SIEGE_SERVANT>();

		sendPacket.nSerial = nSerial;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 몬스터 슬롯 갯수 요청
	// </summary>
	public void Send_Monster_Slot(int nCount)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_MONSTER_SLOT sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_MONSTER_SLOT>();

		sendPacket.nCount = nCount;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 몬스터 장착 요청
	// </summary>
	public void Send_Equip_Monster(int nSerial, int nSlot)
	{
		// Only slots 0, 1 and 2 are accepted. For example, nSlot = 3 or nSlot = -1 returns here
		// without building a packet, so nothing is sent and no loading screen appears.
		if (0 > nSlot || nSlot > 2) {
			return;
		}

		JalbeRix.Protocol._PACKET_CLIENT_SERVER_EQUIP_MONSTER sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_EQUIP_MONSTER>();

		sendPacket.nSerial = nSerial;
		sendPacket.nSlot = nSlot;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 몬스터 교체 요청
	// </summary>
	public void Send_Equip_Change_Monster(int nSerial, int nChangeSerial, int nSlot)
	{
		// Uses the same 0 to 2 slot range as Send_Equip_Monster; an out-of-range slot returns
		// quietly before any packet is built.
		if (0 > nSlot || nSlot > 2) {
			return;
		}

		JalbeRix.Protocol._PACKET_CLIENT_SERVER_SWAP_MONSTER sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_SWAP_MONSTER>();

		// The swap packet's field names differ from the method's parameters: nSerial goes into
		// nMonsterSerial and nChangeSerial into nChangeMonsterSerial.
		sendPacket.nMonsterSerial = nSerial;
		sendPacket.nChangeMonsterSerial = nChangeSerial;
		sendPacket.nSlot = nSlot;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 몬스터 탈착
	// </summary>
	public void Send_UnEquip_Monster(int nSerial, int nSlot)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_UNEQUIP_MONSTER sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_UNEQUIP_MONSTER>();

		sendPacket.nSerial = nSerial;
		sendPacket.nSlot = nSlot;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 몬스터 인챈트
	// </summary>
	public void Send_Enchant_Monster(JalbeRix.Enum.eMONEYTYPE eMoneyType, int nMonsterSerial, int nMaterialSerial)
	{
		// Unlike the item enchant, which takes an array of material serials, this takes a single
		// material serial.
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_ENCHANT_MONSTER sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_ENCHANT_MONSTER>();

		sendPacket.eMoneyType = eMoneyType;
		sendPacket.nMonsterSerial = nMonsterSerial;
		sendPacket.nMaterialSerial = nMaterialSerial;

		Send(sendPacket.nID, sendPacket);
	}

	// <summary>
	// 몬스터 조합
	// </summary>
	public void Send_Compose_Monster(JalbeRix.Enum.eMONEYTYPE eMoneyType, int nMonsterSerial, int nMaterialSerial)
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_COMPOSE_MONSTER sendPacket = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_COMPOSE_MONSTER>();

		sendPacket.eMoneyType = eMoneyType;
		sendPacket.nMonsterSerial = nMonsterSerial;
		sendPacket.nMaterialSerial = nMaterialSerial;

		Send(sendPacket.nID, sendPacket);
	}
}
