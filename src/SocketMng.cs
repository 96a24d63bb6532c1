/*
 * Drives the client's network connection through a state machine held in m_Mode. Update pumps the
 * socket and then the current state's step each frame. The session server is contacted first with
 * a version packet, and its reply gives the game server's address. The game server then gets a
 * login, and while game traffic runs a background thread sends heartbeats. Each phase attaches its
 * own open, close and error handlers to OnOpen, OnClose and OnError and removes them when it ends,
 * so the same socket callbacks lead to different recovery paths. Failed connects are retried until
 * a ten-second window or the retry count runs out, and then a message box offers a relogin or a
 * reboot.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;
using static JalbeRix.Enum;
using static JalbeRix.Protocol;
using Newtonsoft.Json;
using SupportService;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using UnityEngine;

public class SocketMng : SingletonBase<SocketMng>
{
	/// <summary>
	/// JSON shape of the block-info reply. The reason is nested under returncode, which stays null
	/// when the reply lacks that object; ResponceReasonUserBlock then falls back to a generic text.
	/// </summary>
	private class UserBlockResult
	{
		public UserBlockInfo returncode;
	}

	private class UserBlockInfo
	{
		public string nickname;

		public string reason;
	}

	public delegate void OpenHandler();

	public delegate void CloseHandler();

	public delegate void ErrorHandler();

	/// <summary>
	/// Stored in m_Mode as ints. behaviorState casts them back, and Waiting_Init and Error_Init
	/// compare Prev() against the int value of Waiting.
	/// </summary>
	public enum BehaviorState
	{
		Initialize,
		OpenSession,
		OpenGame,
		GameProcess,
		RegisterUser,
		UserBlock,
		Logout,
		Error,
		Waiting,
		Resume,
		Pause
	}

	/// <summary>
	/// Only this class sets these. Connect sets Open, the open callback sets Connected and
	/// Disconnect sets Closing. The close and error callbacks set Closed, and Initialize_Init
	/// resets to None. Every close and error handler below acts only once the state reads Closed.
	/// </summary>
	public enum SocketState
	{
		None,
		Open,
		Connected,
		Closing,
		Closed
	}

	/// <summary>
	/// Indexes m_Points. OnSessionOpen and OnError_Open write m_Points[1] directly, which relies on
	/// Game staying the second member.
	/// </summary>
	public enum Server
	{
		Session,
		Game
	}

	private const int MaxNumberOfRetry = 5;

	/// <summary>
	/// DateTime ticks are 100 ns, so 10,000,000 ticks make one second.
	/// </summary>
	private const long TicksToSeconds = 10000000L;

	/// <summary>
	/// 100,000,000 ticks = 10 s, the same span IsConnectingOverload compares against.
	/// </summary>
	private const long WaitingOfSeconds = 100000000L;

	/// <summary>
	/// 300,000,000 ticks = 30 s, the same span PacketWait compares against.
	/// </summary>
	private const long WaitingOfPacketSeconds = 300000000L;

	/// <summary>
	/// Static selector for which endpoint ip and port return, and so which server OnConnecting
	/// resolves. The state entry steps switch it, and so do OnError_Open and the OnError_Close and
	/// OnError_Error handlers.
	/// </summary>
	private static SocketMng.Server m_Server;

	[JsonIgnore]
	public PacketManager PacketManager;

	/// <summary>
	/// One slot per Server value, filled by SetServerEndPoint or, for the game slot, from a
	/// successful version reply.
	/// </summary>
	private static EndPoint[] m_Points = new EndPoint[Enum.GetValues(typeof(SocketMng.Server)).Length];

	[JsonIgnore]
	public SocketMng.OpenHandler OnOpen;

	[JsonIgnore]
	public SocketMng.CloseHandler OnClose;

	[JsonIgnore]
	public SocketMng.ErrorHandler OnError;

	private bool m_Started;

	/// <summary>
	/// Set just before a request whose reply is awaited and cleared inside that reply's callback.
	/// PacketWait uses it to detect a reply that never came.
	/// </summary>
	private bool is_waiting_packet;

	private Mode<SocketMng, SocketMng.BehaviorState> m_Mode;

	/// <summary>
	/// Counts connect attempts started since the last reset. Each phase start and each relogin
	/// zeroes it together with m_BeginOfTicks.
	/// </summary>
	private int m_NumberOfRetry;

	/// <summary>
	/// Start of the current connect sequence. Both the 10 s retry window and the 30 s reply wait
	/// are measured from here, not from each send.
	/// </summary>
	private long m_BeginOfTicks;

	/// <summary>
	/// Stamped when focus is lost and compared when focus returns. It starts at construction time,
	/// so a focus gain before any loss measures from there.
	/// </summary>
	private DateTime m_PauseTime;

	private Thread mThread;

	/// <summary>
	/// Written on the main thread and read by the heartbeat thread's loop. Volatile makes the loop
	/// see a change without other locking.
	/// </summary>
	private volatile bool mThreadRun;

	/// <summary>
	/// Set from pause and focus events. While true, the heartbeat thread keeps looping but sends
	/// nothing.
	/// </summary>
	private volatile bool mHeartBeatPause;

	/// <summary>
	/// Time after which the heartbeat thread sends the next heartbeat. HeartBeatUpdate pushes it
	/// heart_beat_term seconds ahead.
	/// </summary>
	private DateTime heart_beat_next;

	private float heart_beat_term;

	/// <summary>
	/// Only when true does the heartbeat thread also send master beats, every 3 s.
	/// </summary>
	private bool master_beat_enable;

	private DateTime master_beat_next;

	/// <summary>
	/// State that was active before Error or Waiting took over. A successful game login in
	/// OnError_Open returns to it.
	/// </summary>
	private SocketMng.BehaviorState m_OldState;

	/// <summary>
	/// Player id taken from the blocked version reply and sent with the block-reason request.
	/// </summary>
	private uint m_blockUserID;

	/// <summary>
	/// Both ip and port read the slot that m_Server currently selects.
	/// </summary>
	public static string ip
	{
		get
		{
			return m_Points[(int)m_Server].ip;
		}
	}

	public static int port
	{
		get
		{
			return m_Points[(int)m_Server].port;
		}
	}

	[JsonIgnore]
	public CommonSocket Socket
	{
		get;
		private set;
	}

	public SocketMng.SocketState State
	{
		get;
		private set;
	}

	/// <summary>
	/// Setting this hands the new state to m_Mode.Set. Reading it casts m_Mode's int value back to
	/// BehaviorState.
	/// </summary>
	public SocketMng.BehaviorState behaviorState
	{
		get
		{
			return (SocketMng.BehaviorState)m_Mode.Get();
		}
		set
		{
			m_Mode.Set(value);
		}
	}

	/// <summary>
	/// PacketManager is created here rather than in Awake, so it exists before any state step or
	/// Connect call uses it.
	/// </summary>
	public SocketMng()
	{
		this.m_PauseTime = DateTime.Now;
		this.heart_beat_term = 30f;
		this.PacketManager = new PacketManager();
	}

	/// <summary>
	/// Stores the endpoint for one server slot. The game slot is overwritten again whenever a
	/// version reply succeeds.
	/// </summary>
	public static void SetServerEndPoint(SocketMng.Server server, EndPoint point)
	{
		SocketMng.m_Points[(int)server] = point;
	}

	/// <summary>
	/// The mode starts in Initialize, so Initialize_Init resets the socket state before anything
	/// connects.
	/// </summary>
	private void Awake()
	{
		this.m_Mode = new Mode<SocketMng, SocketMng.BehaviorState>(this);
		this.m_Mode.Init(SocketMng.BehaviorState.Initialize);
	}

	private void Start()
	{
		this.m_Started = true;
	}

	/// <summary>
	/// The socket is closed before the heartbeat thread is stopped. Join then blocks until the
	/// thread's loop sees mThreadRun false, so the thread no longer reads Socket when it is set to
	/// null.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (this.Socket != null)
		{
			this.Socket.Close();
		}
		this.mThreadRun = false;
		if (this.mThread != null)
		{
			this.mThread.Join();
		}
		this.Socket = null;
		this.m_Mode = null;
	}

	/// <summary>
	/// Nothing runs until Start has set m_Started. Each frame the socket is pumped before the
	/// current state's step.
	/// </summary>
	private void Update()
	{
		if (!this.m_Started)
		{
			return;
		}
		if (this.Socket != null)
		{
			this.Socket.Update();
		}
		if (this.m_Mode != null)
		{
			this.m_Mode.Proc();
		}
	}

	/// <summary>
	/// State becomes Open at once, but the socket is created and opened in a coroutine, so Socket
	/// still refers to the previous socket until that coroutine runs.
	/// </summary>
	public void Connect(IPEndPoint[] iPEndPoints, Action linster = null, float waitTime = 0f)
	{
		this.State = SocketMng.SocketState.Open;
		base.StartCoroutine(this.SockeOpen(iPEndPoints, linster, waitTime));
	}

	/// <summary>
	/// Waits waitTime seconds, or one frame when waitTime is zero or less, then opens a new socket
	/// with three callbacks. Socket is assigned only after Open has been called.
	/// </summary>
	IEnumerator SockeOpen(IPEndPoint[] iPEndPoints, Action linster, float waitTime)
	{
		CommonSocket commonSocket = new CommonSocket(iPEndPoints, this.PacketManager);
		if (0f < waitTime)
		{
			yield return new WaitForSeconds(waitTime);
		}
		else
		{
			yield return null;
		}
		// On open the state becomes Connected and the socket is handed to PacketManager. The
		// caller's listener runs next, then the phase's OnOpen handlers.
		commonSocket.Open(delegate
		{
			this.State = SocketMng.SocketState.Connected;
			this.PacketManager.Open(commonSocket);
			if (linster != null)
			{
				linster();
			}
			if (this.OnOpen != null)
			{
				this.OnOpen();
			}
		}, delegate
		{
			// The first close while not Closed sets Closed before calling OnClose, so the
			// handlers' Closed check passes, and afterwards closes PacketManager. A close that
			// arrives when the state already reads Closed only calls OnClose again.
			if (this.State != SocketMng.SocketState.Closed)
			{
				this.State = SocketMng.SocketState.Closed;
				if (this.OnClose != null)
				{
					this.OnClose();
				}
				this.PacketManager.Close();
			}
			else if (this.OnClose != null)
			{
				this.OnClose();
			}
		}, delegate
		{
			// Mirrors the close callback for errors. Only the first error after a live state
			// closes PacketManager.
			if (this.State != SocketMng.SocketState.Closed)
			{
				this.State = SocketMng.SocketState.Closed;
				if (this.OnError != null)
				{
					this.OnError();
				}
				this.PacketManager.Close();
			}
			else if (this.OnError != null)
			{
				this.OnError();
			}
		});
		this.Socket = commonSocket;
	}

	/// <summary>
	/// Only marks the state Closing and asks the socket to close. Closed is set later by the
	/// socket's close or error callback, which is when the phase handlers act.
	/// </summary>
	public void Disconnect()
	{
		if (this.State != SocketMng.SocketState.Closed && this.State != SocketMng.SocketState.Closing)
		{
			this.State = SocketMng.SocketState.Closing;
		}
		if (this.Socket != null)
		{
			this.Socket.Close();
		}
	}

	public void SocketPacketClear()
	{
		if (this.Socket != null)
		{
			this.Socket.PacketClear();
		}
	}

	/// <summary>
	/// Resolves the current server's host through NativeManager and builds one endpoint per
	/// returned address on the same port. For example, two addresses give two endpoints sharing the
	/// port. It then connects after waitTime seconds and counts the attempt.
	/// </summary>
	private void OnConnecting(float waitTime = 0f)
	{
		try
		{
			IPEndPoint[] array = null;
			string[] hostAddress = SingletonBase<NativeManager>.Inst.GetHostAddress(SocketMng.ip, SocketMng.port.ToString());
			if (hostAddress != null && hostAddress.Length > 0)
			{
				int num = hostAddress.Length;
				array = new IPEndPoint[num];
				for (int i = 0; i < num; i++)
				{
					array[i] = new IPEndPoint(IPAddress.Parse(hostAddress[i]), SocketMng.port);
				}
			}
			else
			{
				// An empty or null lookup throws here, and so does an unparsable address in
				// IPAddress.Parse, so both reach the catch and show the failure box instead of
				// connecting.
				throw new Exception("호스트의 이름을 검색 할 수 없습니다.");
			}
			this.Connect(array, null, waitTime);
			// Counted once per call after Connect has started the open coroutine, so the count is
			// of attempts begun, not of attempts that failed.
			this.m_NumberOfRetry++;
		}
		catch
		{
			// The OK button runs the relogin that matches the phase that failed. Button handlers are given
			// as method-name strings, so renaming a method silently breaks its button.
			UIMessagebox.MessageBox messageBox = new UIMessagebox.MessageBox();
			messageBox.strTitle = ScriptLocalization.Get("Error", false);
			messageBox.strMessage = ScriptLocalization.Get("FailConnectServer", false);
			messageBox.Type = UIMessagebox.TYPE.BASIC;
			messageBox.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
			messageBox.strOkFuncName = (this.behaviorState == SocketMng.BehaviorState.OpenSession) ? "OnSessionRelogin" : ((this.behaviorState == SocketMng.BehaviorState.OpenGame) ? "OnGameRelogin" : "OnErrorRelogin");
			messageBox.strCancelFuncName = "OnSoftReboot";
			messageBox.goTarget = base.gameObject;
			SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(messageBox);
		}
	}

	/// <summary>
	/// True once more than 10 s have passed since m_BeginOfTicks or more than 5 attempts have been
	/// started. A phase start makes attempt 1, and each failure retries until the sixth attempt
	/// fails, unless the 10 s run out sooner.
	/// </summary>
	private bool IsConnectingOverload()
	{
		return DateTime.Now.Ticks - this.m_BeginOfTicks > 100000000L || this.m_NumberOfRetry > 5;
	}

	/// <summary>
	/// OK handler of the new-version box. It opens the store page of the service that matches the
	/// current market type.
	/// </summary>
	private void OnUpdate()
	{
		Application.Quit();
		Service service = SingletonBase<StartupServices>.Inst.GetService(Purchase.GetMarkeType());
		Application.OpenURL(service.appUrl);
	}

	private void OnSoftReboot()
	{
		SingletonBase<GameDataMng>.Inst.Reboot(false);
	}

	private void OnHardReboot()
	{
		SingletonBase<GameDataMng>.Inst.Reboot(true);
	}

	private void OnGotoLobby()
	{
		this.PacketManager.Send_Goto_Lobby();
	}

	/// <summary>
	/// Opens the customer-center page, clears the native cache and every PlayerPrefs key, then
	/// quits.
	/// </summary>
	private void OnGotoCustomerCenter()
	{
		string url = SingletonBase<StartupServices>.Inst.GetUrl(StartupServices.URL_TYPE.CUSTOMER_CENTER);
		Application.OpenURL(url);
		SingletonBase<NativeManager>.Inst.CleanCache();
		PlayerPrefs.DeleteAll();
		Application.Quit();
	}

	private void OnQuit()
	{
		Application.Quit();
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		// Heartbeats stop while the app is paused and resume when it is unpaused.
		this.mHeartBeatPause = pauseStatus;
	}

	/// <summary>
	/// Losing focus stamps m_PauseTime and pauses heartbeats. If focus returns after at least
	/// GetDisconnectTime minutes, the app reboots when the service has the REBOOT flag. Otherwise
	/// it drops the connection and queued packets and asks whether a patch is possible. For
	/// example, with a limit of 10 and an absence of 12 minutes, the long path runs, while 5
	/// minutes goes straight to the notice check.
	/// </summary>
	private void OnApplicationFocus(bool focusStatus)
	{
		this.mHeartBeatPause = !focusStatus;
		if (focusStatus)
		{
			Service service = SingletonBase<StartupServices>.Inst.GetService(Purchase.GetMarkeType());
			TimeSpan timeSpan = DateTime.Now - this.m_PauseTime;
			if (timeSpan.TotalMinutes >= (double)SingletonBase<StartupServices>.Inst.GetDisconnectTime())
			{
				if (service != null && service.IsFlag(StartupFlag.REBOOT))
				{
					this.OnSoftReboot();
				}
				else
				{
					this.Disconnect();
					this.SocketPacketClear();
					// A possible patch leads to a soft reboot; otherwise only the notice check can
					// end the session.
					SingletonBase<StartupServices>.Inst.IsPatchPossible(delegate (bool possible)
					{
						if (possible)
						{
							this.OnSoftReboot();
						}
						else
						{
							NotificationQuit(service);
						}
					});
				}
			}
			else
            {
				NotificationQuit(service);
			}
		}
		else
		{
			this.m_PauseTime = DateTime.Now;
		}
	}

	/// <summary>
	/// Runs only when a service exists without the NOTIFICATION flag. A valid notice of type Quit
	/// or QuitMsg causes a soft reboot, and anything else changes nothing.
	/// </summary>
	private void NotificationQuit(Service service)
	{
		if (service != null && !service.IsFlag(StartupFlag.NOTIFICATION))
		{
			SingletonBase<SupportService.SupportService>.Inst.RequestNotic(delegate (ReturnCode result, Notice o)
			{
				if (result == ReturnCode.OK && o != null && o.IsValid())
				{
					SupportService.Type type = o.type;
					if (type == SupportService.Type.Quit || type == SupportService.Type.QuitMsg)
					{
						OnSoftReboot();
					}
				}
			});
		}
	}

	/// <summary>
	/// OK handler of the no-response box. Only from GameProcess or Waiting does it move to Error,
	/// whose entry step starts the reconnect sequence; other states are left as they are.
	/// </summary>
	private void OnReconnect()
	{
		if (SingletonBase<SocketMng>.Inst.behaviorState == SocketMng.BehaviorState.GameProcess || SingletonBase<SocketMng>.Inst.behaviorState == SocketMng.BehaviorState.Waiting)
		{
			SingletonBase<SocketMng>.Inst.behaviorState = SocketMng.BehaviorState.Error;
		}
	}

	/// <summary>
	/// Called from the heartbeat thread after each send, and public so other code can push the next
	/// heartbeat back.
	/// </summary>
	public void HeartBeatUpdate()
	{
		this.heart_beat_next = DateTime.Now;
		this.heart_beat_next = this.heart_beat_next.AddSeconds((double)this.heart_beat_term);
	}

	public void MasterBeatUpdate()
	{
		this.master_beat_next = DateTime.Now;
		this.master_beat_next = this.master_beat_next.AddSeconds(3.0);
	}

	/// <summary>
	/// Resetting master_beat_next to now makes the first master beat go out on the heartbeat
	/// thread's next pass. It is enabled only while in the field with an enabled sync manager whose
	/// player is room master.
	/// </summary>
	public void SetEnableMasterBeat()
	{
		this.master_beat_next = DateTime.Now;
		this.master_beat_enable = (GameDataMng.Get != null && GameDataMng.Get.field_in && PlayerSyncMng.Get != null && PlayerSyncMng.Get.enabled && PlayerSyncMng.Get.is_room_master);
	}

	/// <summary>
	/// Sends the version request. A positive reply stores the game endpoint and player id and moves
	/// to OpenGame. The callback returns the positive code unchanged and 0 for every failure code.
	/// </summary>
	private void OnSessionOpen()
	{
		this.is_waiting_packet = true;
		this.PacketManager.Send_Version(delegate (object o)
		{
			this.is_waiting_packet = false;
			_PACKET_SERVER_CLIENT_VERSION_2 _PACKET_SERVER_CLIENT_VERSION_ = (_PACKET_SERVER_CLIENT_VERSION_2)o;

			int nReturnCode = _PACKET_SERVER_CLIENT_VERSION_.nReturnCode;
			if (nReturnCode > 0)
			{
				// The domain name is preferred, and the IP text is used only when the domain comes
				// back empty.
				string text = StringMng.ByteToString(_PACKET_SERVER_CLIENT_VERSION_.szDomain);
				if (string.IsNullOrEmpty(text))
				{
					text = StringMng.ByteToString(_PACKET_SERVER_CLIENT_VERSION_.szIP);
				}
				SocketMng.m_Points[1] = new EndPoint(text, _PACKET_SERVER_CLIENT_VERSION_.nPort);
				SingletonBase<GameDataMng>.Inst.my_player_id = _PACKET_SERVER_CLIENT_VERSION_.dwPlayerID;
				this.behaviorState = SocketMng.BehaviorState.OpenGame;
			}
			else
			{
				switch (nReturnCode)
				{
					// Each failure code leads to its own path: -103 goes to UserBlock and -104 to
					// RegisterUser. -101 and -102 show boxes that quit or open the store. Any
					// other code points to the customer center.
					case -103:
						this.m_blockUserID = _PACKET_SERVER_CLIENT_VERSION_.dwPlayerID;
						this.behaviorState = SocketMng.BehaviorState.UserBlock;
						break;
					case -104:
						this.behaviorState = SocketMng.BehaviorState.RegisterUser;
						break;
					case -101:
						{
							UIMessagebox.MessageBox messageBox2 = new UIMessagebox.MessageBox();
							messageBox2.strTitle = ScriptLocalization.Get("Alert", false);
							messageBox2.strMessage = ScriptLocalization.Get("Maintenance", false);
							messageBox2.Type = UIMessagebox.TYPE.BASIC;
							messageBox2.ButtonType = UIMessagebox.BUTTON_TYPE.OK;
							messageBox2.strOkFuncName = "OnQuit";
							messageBox2.strCancelFuncName = "OnQuit";
							messageBox2.goTarget = base.gameObject;
							SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(messageBox2);
							break;
						}
					case -102:
						{
							UIMessagebox.MessageBox messageBox2 = new UIMessagebox.MessageBox();
							messageBox2.strTitle = ScriptLocalization.Get("Alert", false);
							messageBox2.strMessage = ScriptLocalization.Get("NewVersionExist", false);
							messageBox2.Type = UIMessagebox.TYPE.BASIC;
							messageBox2.ButtonType = UIMessagebox.BUTTON_TYPE.OK;
							messageBox2.strOkFuncName = "OnUpdate";
							messageBox2.goTarget = base.gameObject;
							SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(messageBox2);
							break;
						}
					default:
						{
							UIMessagebox.MessageBox messageBox2 = new UIMessagebox.MessageBox();
							messageBox2.strTitle = ScriptLocalization.Get("Alert", false);
							messageBox2.strMessage = ScriptLocalization.Get("GotoCustomerCenter", false);
							messageBox2.Type = UIMessagebox.TYPE.BASIC;
							messageBox2.ButtonType = UIMessagebox.BUTTON_TYPE.OK;
							messageBox2.strOkFuncName = "OnGotoCustomerCenter";
							messageBox2.goTarget = base.gameObject;
							SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(messageBox2);
							break;
						}
				}
				nReturnCode = 0;
			}
			return nReturnCode;
		});
	}

	/// <summary>
	/// Acts only after the callback has set Closed. Within the retry budget it reconnects after 1
	/// s; beyond it, it shows the failure box. OnSessionError follows the same logic.
	/// </summary>
	private void OnSessionClose()
	{
		if (this.State != SocketMng.SocketState.Closed)
		{
			return;
		}
		if (this.IsConnectingOverload())
		{
			UIMessagebox.MessageBox messageBox = new UIMessagebox.MessageBox();
			messageBox.strTitle = ScriptLocalization.Get("Error", false);
			messageBox.strMessage = ScriptLocalization.Get("FailConnectServer", false);
			messageBox.Type = UIMessagebox.TYPE.BASIC;
			messageBox.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
			messageBox.strOkFuncName = "OnSessionRelogin";
			messageBox.strCancelFuncName = "OnSoftReboot";
			messageBox.goTarget = base.gameObject;
			SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(messageBox);
		}
		else
		{
			this.Disconnect();
			this.OnConnecting(1f);
		}
	}

	private void OnSessionError()
	{
		if (this.State != SocketMng.SocketState.Closed)
		{
			return;
		}
		if (this.IsConnectingOverload())
		{
			UIMessagebox.MessageBox messageBox = new UIMessagebox.MessageBox();
			messageBox.strTitle = ScriptLocalization.Get("Error", false);
			messageBox.strMessage = ScriptLocalization.Get("FailConnectServer", false);
			messageBox.Type = UIMessagebox.TYPE.BASIC;
			messageBox.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
			messageBox.strOkFuncName = "OnSessionRelogin";
			messageBox.strCancelFuncName = "OnSoftReboot";
			messageBox.goTarget = base.gameObject;
			SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(messageBox);
		}
		else
		{
			this.Disconnect();
			this.OnConnecting(1f);
		}
	}

	/// <summary>
	/// The session handlers are removed before Disconnect, so the close that follows does not start
	/// an automatic retry. Removing them also keeps the later Combine from attaching a second copy,
	/// which would make every callback fire twice. After the socket is down and 1 s has passed, the
	/// retry window is reset and the connection reopens.
	/// </summary>
	private void OnSessionRelogin()
	{
		base.StartCoroutine(CoroutineUtils.Chain(
			CoroutineUtils.Do(delegate
		{
			this.OnOpen = (SocketMng.OpenHandler)Delegate.Remove(this.OnOpen, new SocketMng.OpenHandler(this.OnSessionOpen));
			this.OnClose = (SocketMng.CloseHandler)Delegate.Remove(this.OnClose, new SocketMng.CloseHandler(this.OnSessionClose));
			this.OnError = (SocketMng.ErrorHandler)Delegate.Remove(this.OnError, new SocketMng.ErrorHandler(this.OnSessionError));
			this.Disconnect();
		}),
			CoroutineUtils.WaitForDiconnect(),
			CoroutineUtils.WaitForSeconds(1f),
			CoroutineUtils.Do(delegate
		{
			this.m_BeginOfTicks = DateTime.Now.Ticks;
			this.m_NumberOfRetry = 0;
			this.OnOpen = (SocketMng.OpenHandler)Delegate.Combine(this.OnOpen, new SocketMng.OpenHandler(this.OnSessionOpen));
			this.OnClose = (SocketMng.CloseHandler)Delegate.Combine(this.OnClose, new SocketMng.CloseHandler(this.OnSessionClose));
			this.OnError = (SocketMng.ErrorHandler)Delegate.Combine(this.OnError, new SocketMng.ErrorHandler(this.OnSessionError));
			this.OnConnecting(0f);
		})));
	}

	/// <summary>
	/// Sends the login request. A positive reply loads the user data and then takes one of two
	/// setup paths by avatar count. Either path ends in GameProcess.
	/// </summary>
	private void OnOpenGame_Open()
	{
		this.is_waiting_packet = true;
		this.PacketManager.Send_Login(delegate (object o)
		{
			this.is_waiting_packet = false;
			_PACKET_SERVER_CLIENT_LOGIN_2 _PACKET_SERVER_CLIENT_LOGIN_ = (_PACKET_SERVER_CLIENT_LOGIN_2)o;
			int nReturnCode = _PACKET_SERVER_CLIENT_LOGIN_.nReturnCode;
			if (nReturnCode > 0)
			{
				SingletonBase<GameDataMng>.Inst.my_player_id = _PACKET_SERVER_CLIENT_LOGIN_.UserData.dwPlayerID;
				SingletonBase<GameDataMng>.Inst.Init_USER_DATA(_PACKET_SERVER_CLIENT_LOGIN_.UserData);
				SingletonBase<GameDataMng>.Inst.TimeUpdateStart();
				SingletonBase<GameDataMng>.Inst.mSocialMng.RegisterSocial();
				SingletonBase<GameDataMng>.Inst.my_player.tutorial_type = TutorialMng.eTUTORIAL.END;
				// A player with no avatars goes to the tutorial and skips the lobby setup below.
				if (SingletonBase<GameDataMng>.Inst.cur_player.avatars.Count == 0)
				{
					SingletonBase<UIMng>.Inst.PlayTutorial();
				}
				else
				{
					if (SingletonBase<GameDataMng>.Inst.my_player.tutorial_character_regist == 0)
					{
						SingletonBase<TutorialMng>.Inst.SetTutorialPacket(1, 1000, null);
					}
					JalbeRix.Struct._QUEST_DATA questData = SingletonBase<GameDataMng>.Inst.cur_player.GetQuestData(SingletonBase<GameDataMng>.Inst.cur_attend_type);
					// An attendance quest in state 1 reserves the attendance popup for the lobby,
					// and attend type 11 uses the newer variant.
					if (questData != null && questData.nState == 1)
					{
						if (SingletonBase<GameDataMng>.Inst.cur_attend_type != 11)
						{
							SingletonBase<UIMng>.Inst.lobby_popup_reserve = UIMng.UIID.ATTEND_CHECK;
                        }
                        else
                        {
                            SingletonBase<UIMng>.Inst.lobby_popup_reserve = UIMng.UIID.NEW_ATTEND_CHECK;
                        }
                    }
                    // The package list is requested only after the table list arrives. Its cache
                    // file names are stored without duplicates as a JSON array, so three packages
                    // where two share a file give two entries.
                    SingletonBase<GameDataMng>.Inst.mPackageInfoMng.RequestPackageTableList(delegate
					{
						SingletonBase<GameDataMng>.Inst.mPackageInfoMng.RequestPackageList((uint)SingletonBase<GameDataMng>.Inst.my_player_id, delegate
						{
							List<string> list = new List<string>();
							using (Dictionary<uint, JsonStruct.PackageInfo>.Enumerator enumerator = SingletonBase<GameDataMng>.Inst.mPackageInfoMng.m_PackageInfoList.GetEnumerator())
							{
								while (enumerator.MoveNext())
								{
									if (!list.Contains(enumerator.Current.Value.cacheFile))
									{
										list.Add(enumerator.Current.Value.cacheFile);
									}
								}
							}
							PlayerPrefs.SetString("PackageFiles", JsonConvert.SerializeObject(list));
						});
					});
					// Runs independently of the request chain above and keeps its own file list
					// under a separate key.
					SingletonBase<GameDataMng>.Inst.mPackageInfoMng.RequestPackage(delegate
					{
						List<string> list = new List<string>();
						using (Dictionary<uint, JsonStruct.Package>.Enumerator enumerator2 = SingletonBase<GameDataMng>.Inst.mPackageInfoMng.m_PackageList.GetEnumerator())
						{
							while (enumerator2.MoveNext())
							{
								if (!list.Contains(enumerator2.Current.Value.cacheFile))
								{
									list.Add(enumerator2.Current.Value.cacheFile);
								}
							}
						}
						PlayerPrefs.SetString("PackageFiles2", JsonConvert.SerializeObject(list));
					});
					SingletonBase<GameDataMng>.Inst.isPackageOpen = true;
					SingletonBase<GameDataMng>.Inst.mSlidePopupMng.Init();
					SingletonBase<GameDataMng>.Inst.RequestGifts();
					SingletonBase<GameDataMng>.Inst.mFriendInfoMng.RequestSimpleGameFriendList(true);
					SingletonBase<NewImageMng>.Inst.resetMaterialInfo();
					SingletonBase<NewImageMng>.Inst.Set();
					SingletonBase<GameDataMng>.Inst.mGuildInfoMng.setMyGuildInfo();
					SingletonBase<UIMng>.Inst.LoadLobby(true);
				}
				this.behaviorState = SocketMng.BehaviorState.GameProcess;
			}
			else
			{
				// -203 and -204 show the already-connected box and quit. -1005 shows the
				// social-account box and hard-reboots. Any other code offers a game relogin with
				// the code shown in the message.
				switch (nReturnCode)
				{
					case -204:
					case -203:
						{
							UIMessagebox.MessageBox messageBox2 = new UIMessagebox.MessageBox();
							messageBox2.strTitle = ScriptLocalization.Get("Error", false);
							messageBox2.strMessage = ScriptLocalization.Get("AlreadyConnected", false);
							messageBox2.Type = UIMessagebox.TYPE.BASIC;
							messageBox2.ButtonType = UIMessagebox.BUTTON_TYPE.OK;
							messageBox2.strOkFuncName = "OnQuit";
							messageBox2.strCancelFuncName = "OnQuit";
							messageBox2.goTarget = base.gameObject;
							SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(messageBox2);
							break;
						}
					default:
						if (nReturnCode != -1005)
						{
							UIMessagebox.MessageBox messageBox2 = new UIMessagebox.MessageBox();
							messageBox2.strTitle = ScriptLocalization.Get("Error", false);
							messageBox2.strMessage = StringMng.Format(ScriptLocalization.Get("FailLoginRetry", false), new object[]
							{
									nReturnCode
							});
							messageBox2.Type = UIMessagebox.TYPE.BASIC;
							messageBox2.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
							messageBox2.strOkFuncName = "OnGameRelogin";
							messageBox2.strCancelFuncName = "OnSoftReboot";
							messageBox2.goTarget = base.gameObject;
							SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(messageBox2);
						}
						else
						{
							UIMessagebox.MessageBox messageBox2 = new UIMessagebox.MessageBox();
							messageBox2.strTitle = ScriptLocalization.Get("Error", false);
							messageBox2.strMessage = ScriptLocalization.Get("AlreadyUsedSocialAccount", false);
							messageBox2.Type = UIMessagebox.TYPE.BASIC;
							messageBox2.ButtonType = UIMessagebox.BUTTON_TYPE.OK;
							messageBox2.strOkFuncName = "OnHardReboot";
							messageBox2.strCancelFuncName = "OnHardReboot";
							messageBox2.goTarget = base.gameObject;
							SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(messageBox2);
							break;
						}
                        break;
				}
				nReturnCode = 0;
			}
			return nReturnCode;
		});
	}

	/// <summary>
	/// Same retry logic as the session handlers, but exhausting the budget offers OnGameRelogin,
	/// which reconnects to the game server rather than restarting at the session.
	/// </summary>
	private void OnOpenGame_Close()
	{
		if (this.State != SocketMng.SocketState.Closed)
		{
			return;
		}
		if (this.IsConnectingOverload())
		{
			UIMessagebox.MessageBox messageBox = new UIMessagebox.MessageBox();
			messageBox.strTitle = ScriptLocalization.Get("Error", false);
			messageBox.strMessage = ScriptLocalization.Get("FailConnectServer", false);
			messageBox.Type = UIMessagebox.TYPE.BASIC;
			messageBox.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
			messageBox.strOkFuncName = "OnGameRelogin";
			messageBox.strCancelFuncName = "OnSoftReboot";
			messageBox.goTarget = base.gameObject;
			SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(messageBox);
		}
		else
		{
			this.Disconnect();
			this.OnConnecting(1f);
		}
	}

	private void OnOpenGame_Error()
	{
		if (this.State != SocketMng.SocketState.Closed)
		{
			return;
		}
		if (this.IsConnectingOverload())
		{
			UIMessagebox.MessageBox messageBox = new UIMessagebox.MessageBox();
			messageBox.strTitle = ScriptLocalization.Get("Error", false);
			messageBox.strMessage = ScriptLocalization.Get("FailConnectServer", false);
			messageBox.Type = UIMessagebox.TYPE.BASIC;
			messageBox.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
			messageBox.strOkFuncName = "OnGameRelogin";
			messageBox.strCancelFuncName = "OnSoftReboot";
			messageBox.goTarget = base.gameObject;
			SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(messageBox);
		}
		else
		{
			this.Disconnect();
			this.OnConnecting(1f);
		}
	}

	/// <summary>
	/// Mirrors OnSessionRelogin with the game-phase handlers. m_Server is not touched, so it
	/// reconnects to whichever server is current.
	/// </summary>
	private void OnGameRelogin()
	{
		base.StartCoroutine(CoroutineUtils.Chain(
			CoroutineUtils.Do(delegate
		{
			this.OnOpen = (SocketMng.OpenHandler)Delegate.Remove(this.OnOpen, new SocketMng.OpenHandler(this.OnOpenGame_Open));
			this.OnClose = (SocketMng.CloseHandler)Delegate.Remove(this.OnClose, new SocketMng.CloseHandler(this.OnOpenGame_Close));
			this.OnError = (SocketMng.ErrorHandler)Delegate.Remove(this.OnError, new SocketMng.ErrorHandler(this.OnOpenGame_Error));
			this.Disconnect();
		}),
			CoroutineUtils.WaitForDiconnect(),
			CoroutineUtils.WaitForSeconds(1f),
			CoroutineUtils.Do(delegate
		{
			this.m_BeginOfTicks = DateTime.Now.Ticks;
			this.m_NumberOfRetry = 0;
			this.OnOpen = (SocketMng.OpenHandler)Delegate.Combine(this.OnOpen, new SocketMng.OpenHandler(this.OnOpenGame_Open));
			this.OnClose = (SocketMng.CloseHandler)Delegate.Combine(this.OnClose, new SocketMng.CloseHandler(this.OnOpenGame_Close));
			this.OnError = (SocketMng.ErrorHandler)Delegate.Combine(this.OnError, new SocketMng.ErrorHandler(this.OnOpenGame_Error));
			this.OnConnecting(0f);
		})));
	}

	private void ConnectingChannel()
	{
		// Joins the public channel, passing -1 and an empty string as the remaining arguments.
		this.PacketManager.Send_Channel(eCHANNELTYPE.CHANNELTYPE_PUBLIC, -1, string.Empty);
	}

	private void SendState()
	{
		this.PacketManager.Send_State();
	}

	/// <summary>
	/// Any close or error during GameProcess moves to Error, whose entry step runs the full
	/// reconnect from the session server.
	/// </summary>
	private void OnGameProcess_CloseError()
	{
		this.behaviorState = SocketMng.BehaviorState.Error;
	}

	/// <summary>
	/// With no name, it shows the nickname input box. With a name, it first checks it through a web
	/// request. A positive check sends the registration, and any other result shows the banned-name
	/// text, if string 20000 exists, and reopens the input after 3 s.
	/// </summary>
	private void OnRegist(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			UIMessageboxInputText.MessageBox messageBox = new UIMessageboxInputText.MessageBox();
			messageBox.strTitle = ScriptLocalization.Get("InputNickname", false);
			messageBox.strMessage = ScriptLocalization.Get("InputNicknameText", false);
			messageBox.strInputTitle = string.Empty;
			messageBox.strInputValue = ScriptLocalization.Get("RequestInputNickName", false);
			messageBox.strOkFuncName = "OnRegist";
			messageBox.strCancelFuncName = "OnRegistCancel";
			messageBox.strLogoutFuncName = "OnHardReboot";
			messageBox.Type = UIMessagebox.TYPE.INPUT_TEXT;
			messageBox.ButtonType = UIMessagebox.BUTTON_TYPE.OK_LOGOUT;
			messageBox.goTarget = base.gameObject;
			messageBox.objParam = "TEST_NICK";
			messageBox.bEscape = false;
			SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(messageBox);
		}
		else
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("nickname", name);
			base.StartCoroutine(JsProtocol.RequestNameCheck(dictionary, delegate (string info)
			{
				JsonStruct.nickinfo nickinfo = JsonConvert.DeserializeObject<JsonStruct.nickinfo>(info);
				if (nickinfo.returncode > 0)
				{
					this.is_waiting_packet = true;
					// The nickname sent is the one returned by the name check, not the typed text.
					this.PacketManager.Send_Regist(nickinfo.nickname, delegate (object o)
					{
						this.is_waiting_packet = false;
						_PACKET_SERVER_CLIENT_REGIST _PACKET_SERVER_CLIENT_REGIST_ = (_PACKET_SERVER_CLIENT_REGIST)o;
						// Moves back to OpenSession whatever the return code, so the version
						// exchange runs again and decides what happens next.
						this.behaviorState = SocketMng.BehaviorState.OpenSession;
						return _PACKET_SERVER_CLIENT_REGIST_.nReturnCode;
					});
				}
				else
				{
					_TABLE_STRING result = null;
					if (TableManager.Inst.m_TABLE_STRING.TryGetValue(20000u, out result))
					{
						string text = ScriptLocalization.Get(result.szText, false);
						SingletonBase<UIMessageboxMng>.Inst.AddMessageBoxSimple(text, 3f, UIMessageSimple.MessageType.Banned_Name);
					}
					base.StartCoroutine(CoroutineUtils.Chain(new IEnumerator[]
					{
							CoroutineUtils.WaitForSeconds(3f),
							CoroutineUtils.Do(delegate
							{
								this.OnRegist(null);
							})
					}));
				}
			}, "OnHardReboot"));
		}
	}

	/// <summary>
	/// The name is ignored and the input reopens after 0.5 s, so cancelling cannot skip
	/// registration; only the logout button leaves it.
	/// </summary>
	private void OnRegistCancel(string name)
	{
		base.StartCoroutine(CoroutineUtils.Chain(new IEnumerator[]
		{
		CoroutineUtils.WaitForSeconds(0.5f),
		CoroutineUtils.Do(delegate {OnRegist(null);})
		}));
	}

	/// <summary>
	/// A socket close during registration returns to OpenSession, which reconnects from the start.
	/// </summary>
	public void OnRegist_Close()
	{
		this.behaviorState = SocketMng.BehaviorState.OpenSession;
	}

	public void OnRegist_Error()
	{
		this.behaviorState = SocketMng.BehaviorState.OpenSession;
	}

	/// <summary>
	/// Recovery handshake used by the Error state. On the session server, a good version reply
	/// records the game endpoint, switches to Game and relogs in through OnErrorRelogin, while a
	/// failure soft-reboots. On the game server, a good login returns to m_OldState, -204 quits,
	/// -203 falls back to the session server, and any other code soft-reboots.
	/// </summary>
	public void OnError_Open()
	{
		if (SocketMng.m_Server == SocketMng.Server.Session)
		{
			this.is_waiting_packet = true;
			this.PacketManager.Send_Version(delegate (object o)
			{
				this.is_waiting_packet = false;
				_PACKET_SERVER_CLIENT_VERSION_2 _PACKET_SERVER_CLIENT_VERSION_ = (_PACKET_SERVER_CLIENT_VERSION_2)o;
				if (_PACKET_SERVER_CLIENT_VERSION_.nReturnCode > 0)
				{
					string text = StringMng.ByteToString(_PACKET_SERVER_CLIENT_VERSION_.szDomain);
					if (string.IsNullOrEmpty(text))
					{
						text = StringMng.ByteToString(_PACKET_SERVER_CLIENT_VERSION_.szIP);
					}
					SocketMng.m_Points[1] = new EndPoint(text, _PACKET_SERVER_CLIENT_VERSION_.nPort);
					SocketMng.m_Server = SocketMng.Server.Game;
					// The error handlers are still attached here, so the relogin reuses them
					// against the game server.
					this.OnErrorRelogin();
				}
				else
				{
					this.OnSoftReboot();
				}
				return _PACKET_SERVER_CLIENT_VERSION_.nReturnCode;
			});
		}
		else
		{
			this.is_waiting_packet = true;
			this.PacketManager.Send_Login(delegate (object o)
			{
				this.is_waiting_packet = false;
				_PACKET_SERVER_CLIENT_LOGIN_2 _PACKET_SERVER_CLIENT_LOGIN_ = (_PACKET_SERVER_CLIENT_LOGIN_2)o;
				int nReturnCode = _PACKET_SERVER_CLIENT_LOGIN_.nReturnCode;
				if (nReturnCode > 0)
				{
					this.behaviorState = this.m_OldState;
				}
				else
				{
					int num = nReturnCode;
					switch (num)
					{
						case -204:
							{
								UIMessagebox.MessageBox messageBox = new UIMessagebox.MessageBox();
								messageBox.strTitle = ScriptLocalization.Get("Error", false);
								messageBox.strMessage = ScriptLocalization.Get("AlreadyConnected", false);
								messageBox.Type = UIMessagebox.TYPE.BASIC;
								messageBox.ButtonType = UIMessagebox.BUTTON_TYPE.OK;
								messageBox.strOkFuncName = "OnQuit";
								messageBox.strCancelFuncName = "OnQuit";
								messageBox.goTarget = base.gameObject;
								SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(messageBox);
								break;
							}
						case -203:
							SocketMng.m_Server = SocketMng.Server.Session;
							this.OnErrorRelogin();
							break;
						default:
							this.OnSoftReboot();
							break;
					}
					nReturnCode = 0;
				}
				return nReturnCode;
			});
		}
	}

	/// <summary>
	/// Retries after 1.5 s within the budget. Once the budget is spent, it ends the loading screen
	/// and points m_Server back at Session, so the offered relogin restarts with the version step.
	/// OnError_Error does the same.
	/// </summary>
	public void OnError_Close()
	{
		if (this.State != SocketMng.SocketState.Closed)
		{
			return;
		}
		if (this.IsConnectingOverload())
		{
			SingletonBase<UILoading>.Inst.EndLoading(string.Empty);
			SocketMng.m_Server = SocketMng.Server.Session;
			UIMessagebox.MessageBox messageBox = new UIMessagebox.MessageBox();
			messageBox.strTitle = ScriptLocalization.Get("Error", false);
			messageBox.strMessage = ScriptLocalization.Get("FailConnectServer", false);
			messageBox.Type = UIMessagebox.TYPE.BASIC;
			messageBox.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
			messageBox.strOkFuncName = "OnErrorRelogin";
			messageBox.strCancelFuncName = "OnSoftReboot";
			messageBox.goTarget = base.gameObject;
			SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(messageBox);
		}
		else
		{
			this.Disconnect();
			this.OnConnecting(1.5f);
		}
	}

	public void OnError_Error()
	{
		if (this.State != SocketMng.SocketState.Closed)
		{
			return;
		}
		if (this.IsConnectingOverload())
		{
			SingletonBase<UILoading>.Inst.EndLoading(string.Empty);
			SocketMng.m_Server = SocketMng.Server.Session;
			UIMessagebox.MessageBox messageBox = new UIMessagebox.MessageBox();
			messageBox.strTitle = ScriptLocalization.Get("Error", false);
			messageBox.strMessage = ScriptLocalization.Get("FailConnectServer", false);
			messageBox.Type = UIMessagebox.TYPE.BASIC;
			messageBox.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
			messageBox.strOkFuncName = "OnErrorRelogin";
			messageBox.strCancelFuncName = "OnSoftReboot";
			messageBox.goTarget = base.gameObject;
			SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(messageBox);
		}
		else
		{
			this.Disconnect();
			this.OnConnecting(1.5f);
		}
	}

	/// <summary>
	/// Like the other relogins, but the loading screen is shown only while PacketManager still has
	/// packets waiting to be sent.
	/// </summary>
	private void OnErrorRelogin()
	{
		base.StartCoroutine(CoroutineUtils.Chain(
			CoroutineUtils.Do(delegate
		{
			this.OnOpen = (SocketMng.OpenHandler)Delegate.Remove(this.OnOpen, new SocketMng.OpenHandler(this.OnError_Open));
			this.OnClose = (SocketMng.CloseHandler)Delegate.Remove(this.OnClose, new SocketMng.CloseHandler(this.OnError_Close));
			this.OnError = (SocketMng.ErrorHandler)Delegate.Remove(this.OnError, new SocketMng.ErrorHandler(this.OnError_Error));
			this.Disconnect();
			if (!this.PacketManager.IsEmptySendPackets())
			{
				SingletonBase<UILoading>.Inst.StartLoading();
			}
		}),
			CoroutineUtils.WaitForDiconnect(),
			CoroutineUtils.WaitForSeconds(1f),
			CoroutineUtils.Do(delegate
		{
			this.m_BeginOfTicks = DateTime.Now.Ticks;
			this.m_NumberOfRetry = 0;
			this.OnOpen = (SocketMng.OpenHandler)Delegate.Combine(this.OnOpen, new SocketMng.OpenHandler(this.OnError_Open));
			this.OnClose = (SocketMng.CloseHandler)Delegate.Combine(this.OnClose, new SocketMng.CloseHandler(this.OnError_Close));
			this.OnError = (SocketMng.ErrorHandler)Delegate.Combine(this.OnError, new SocketMng.ErrorHandler(this.OnError_Error));
			this.OnConnecting(0f);
		})));
	}

	/// <summary>
	/// Sends the blocked player id to the block-info request and handles the JSON reply in
	/// ResponceReasonUserBlock.
	/// </summary>
	public void RequstReasonUserBlock()
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("playerid", this.m_blockUserID);
		base.StartCoroutine(JsProtocol.RequestPlayerBlockInfo(dictionary, new JsProtocol.Func_jsResponse_arg(this.ResponceReasonUserBlock)));
	}

	/// <summary>
	/// Shows the server's reason when the reply carries one and the customer-center text otherwise.
	/// Either way OK hard-reboots.
	/// </summary>
	private void ResponceReasonUserBlock(object _arg)
	{
		string text = (string)_arg;
		SocketMng.UserBlockResult userBlockResult = JsonConvert.DeserializeObject<SocketMng.UserBlockResult>(text);
		if (userBlockResult.returncode != null)
		{
			text = userBlockResult.returncode.reason;
		}
		else
		{
			text = ScriptLocalization.Get("GotoCustomerCenter", false);
		}
		UIMessagebox.MessageBox messageBox = new UIMessagebox.MessageBox();
		messageBox.strTitle = ScriptLocalization.Get("Alert", false);
		messageBox.strMessage = text;
		messageBox.Type = UIMessagebox.TYPE.BASIC;
		messageBox.ButtonType = UIMessagebox.BUTTON_TYPE.OK;
		messageBox.strOkFuncName = "OnHardReboot";
		messageBox.goTarget = base.gameObject;
		SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(messageBox);
	}

	/// <summary>
	/// Resets the state to None and closes and drops any socket, so no callback can still assume a
	/// connection.
	/// </summary>
	private void Initialize_Init()
	{
		this.State = SocketMng.SocketState.None;
		if (this.Socket != null)
		{
			this.Socket.Close();
		}
		this.Socket = null;
	}

	/// <summary>
	/// Waits through CoroutineUtils.WaitForDiconnect and one more second, then resets the retry
	/// window, selects the session server, attaches the session handlers and connects.
	/// </summary>
	private void OpenSession_Init()
	{
		base.StartCoroutine(CoroutineUtils.Chain(
			CoroutineUtils.WaitForDiconnect(),
			CoroutineUtils.WaitForSeconds(1f),
			CoroutineUtils.Do(delegate
		{
			this.m_BeginOfTicks = DateTime.Now.Ticks;
			this.m_NumberOfRetry = 0;
			SocketMng.m_Server = SocketMng.Server.Session;
			this.OnOpen = (SocketMng.OpenHandler)Delegate.Combine(this.OnOpen, new SocketMng.OpenHandler(this.OnSessionOpen));
			this.OnClose = (SocketMng.CloseHandler)Delegate.Combine(this.OnClose, new SocketMng.CloseHandler(this.OnSessionClose));
			this.OnError = (SocketMng.ErrorHandler)Delegate.Combine(this.OnError, new SocketMng.ErrorHandler(this.OnSessionError));
			this.OnConnecting(0f);
		})));
	}

	/// <summary>
	/// The socket stays open while behaviorState reads RegisterUser, so the registration packet can
	/// use the session connection; RegisterUser_Term disconnects it afterwards.
	/// </summary>
	private void OpenSession_Term()
	{
		this.OnOpen = (SocketMng.OpenHandler)Delegate.Remove(this.OnOpen, new SocketMng.OpenHandler(this.OnSessionOpen));
		this.OnClose = (SocketMng.CloseHandler)Delegate.Remove(this.OnClose, new SocketMng.CloseHandler(this.OnSessionClose));
		this.OnError = (SocketMng.ErrorHandler)Delegate.Remove(this.OnError, new SocketMng.ErrorHandler(this.OnSessionError));
		if (this.behaviorState != SocketMng.BehaviorState.RegisterUser)
		{
			this.Disconnect();
		}
	}

	/// <summary>
	/// Only watches for a reply timeout; all other progress comes from the socket callbacks.
	/// </summary>
	private void OpenSession_Proc()
	{
		this.PacketWait();
	}

	/// <summary>
	/// Same sequence as OpenSession_Init but against the game endpoint taken from the version
	/// reply.
	/// </summary>
	private void OpenGame_Init()
	{
		base.StartCoroutine(CoroutineUtils.Chain(
			CoroutineUtils.WaitForDiconnect(),
			CoroutineUtils.WaitForSeconds(1f),
			CoroutineUtils.Do(delegate
		{
			this.m_BeginOfTicks = DateTime.Now.Ticks;
			this.m_NumberOfRetry = 0;
			SocketMng.m_Server = SocketMng.Server.Game;
			this.OnOpen = (SocketMng.OpenHandler)Delegate.Combine(this.OnOpen, new SocketMng.OpenHandler(this.OnOpenGame_Open));
			this.OnClose = (SocketMng.CloseHandler)Delegate.Combine(this.OnClose, new SocketMng.CloseHandler(this.OnOpenGame_Close));
			this.OnError = (SocketMng.ErrorHandler)Delegate.Combine(this.OnError, new SocketMng.ErrorHandler(this.OnOpenGame_Error));
			this.OnConnecting(0f);
		})));
	}

	/// <summary>
	/// No disconnect here, so GameProcess keeps using the logged-in game socket.
	/// </summary>
	private void OpenGame_Term()
	{
		this.OnOpen = (SocketMng.OpenHandler)Delegate.Remove(this.OnOpen, new SocketMng.OpenHandler(this.OnOpenGame_Open));
		this.OnClose = (SocketMng.CloseHandler)Delegate.Remove(this.OnClose, new SocketMng.CloseHandler(this.OnOpenGame_Close));
		this.OnError = (SocketMng.ErrorHandler)Delegate.Remove(this.OnError, new SocketMng.ErrorHandler(this.OnOpenGame_Error));
	}

	private void OpenGame_Proc()
	{
		this.PacketWait();
	}

	/// <summary>
	/// Attaches the handlers that send any close or error to Error, joins the public channel, sends
	/// the state and starts the heartbeat thread.
	/// </summary>
	private void GameProcess_Init()
	{
		this.OnClose = (SocketMng.CloseHandler)Delegate.Combine(this.OnClose, new SocketMng.CloseHandler(this.OnGameProcess_CloseError));
		this.OnError = (SocketMng.ErrorHandler)Delegate.Combine(this.OnError, new SocketMng.ErrorHandler(this.OnGameProcess_CloseError));
		this.ConnectingChannel();
		this.SendState();
		this.mThread = new Thread(delegate ()
		{

			// Wakes about once a millisecond. Sends happen only while heartbeats are not paused
			// and the socket reports a connection.
			while (this.mThreadRun)
			{
				if (!this.mHeartBeatPause && this.Socket.IsConnected)
				{
					DateTime now = DateTime.Now;
					// A heartbeat that was never scheduled keeps the field's default, far in the
					// past, so the first pass sends one at once.
					if (now > this.heart_beat_next)
					{
						this.HeartBeatUpdate();
						this.PacketManager.Send_Heart_Beat();
					}
					if (this.master_beat_enable && now > this.master_beat_next)
					{
						this.MasterBeatUpdate();
						this.PacketManager.Send_Master_Beat();
					}
				}
				Thread.Sleep(1);
			}
		});
		// The flag is set before Start, otherwise the loop's first check could see false and the
		// thread would end at once.
		this.mThreadRun = true;
		this.mThread.Start();
	}

	/// <summary>
	/// Runs PacketManager's retransmission and request updates on the main thread every frame,
	/// while the heartbeat sends run on the background thread.
	/// </summary>
	private void GameProcess_Proc()
	{
		this.PacketManager.UpdateRetransmission();
		this.PacketManager.UpdateRequest();
	}

	/// <summary>
	/// Detaches the Error-routing handlers and stops the heartbeat thread. Join blocks the main
	/// thread until the loop exits, roughly one sleep plus any send in progress.
	/// </summary>
	private void GameProcess_Term()
	{
		this.OnClose = (SocketMng.CloseHandler)Delegate.Remove(this.OnClose, new SocketMng.CloseHandler(this.OnGameProcess_CloseError));
		this.OnError = (SocketMng.ErrorHandler)Delegate.Remove(this.OnError, new SocketMng.ErrorHandler(this.OnGameProcess_CloseError));
		this.mThreadRun = false;
		this.mThread.Join();
	}

	/// <summary>
	/// Attaches handlers that send a close or error back to OpenSession, then opens the nickname
	/// input.
	/// </summary>
	private void RegisterUser_Init()
	{
		SingletonBase<GoogleAnalytics>.Inst.LogScreen("닉네임생성", "SocketMngBehavior");
		this.OnClose = (SocketMng.CloseHandler)Delegate.Combine(this.OnClose, new SocketMng.CloseHandler(this.OnRegist_Close));
		this.OnError = (SocketMng.ErrorHandler)Delegate.Combine(this.OnError, new SocketMng.ErrorHandler(this.OnRegist_Error));
		this.OnRegist(null);
	}

	private void RegisterUser_Term()
	{
		this.OnClose = (SocketMng.CloseHandler)Delegate.Remove(this.OnClose, new SocketMng.CloseHandler(this.OnRegist_Close));
		this.OnError = (SocketMng.ErrorHandler)Delegate.Remove(this.OnError, new SocketMng.ErrorHandler(this.OnRegist_Error));
		this.Disconnect();
	}

	private void RegisterUser_Proc()
	{
		this.PacketWait();
	}

	/// <summary>
	/// Drops the session connection, then asks for the block reason, whose reply box leads to a
	/// hard reboot.
	/// </summary>
	private void UserBlock_Init()
	{
		this.Disconnect();
		Service service = SingletonBase<StartupServices>.Inst.GetService(Purchase.GetMarkeType());
		global::Server[] servers = service.servers;
		global::Server server = Array.Find<global::Server>(servers, (global::Server element) => element.id == ServerNode.MAIN_SERVER_ID);
		if (server == null)
		{
			server = service.servers[0];
		}
		this.RequstReasonUserBlock();
	}

	private void Waiting_Init()
	{
		// Re-entering from Waiting keeps the earlier m_OldState, so repeated timeouts still
		// remember the last working state.
		if (this.m_Mode.Prev() != (int)SocketMng.BehaviorState.Waiting)
		{
			this.m_OldState = (SocketMng.BehaviorState)this.m_Mode.Prev();
		}
		UIMessagebox.MessageBox messageBox = new UIMessagebox.MessageBox();
		messageBox.strTitle = ScriptLocalization.Get("Error", false);
		messageBox.strMessage = ScriptLocalization.Get("NoResponse", false);
		messageBox.Type = UIMessagebox.TYPE.BASIC;
		messageBox.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
		// OK leads to Error only from GameProcess or Waiting (see OnReconnect), and cancel
		// soft-reboots.
		messageBox.strOkFuncName = "OnReconnect";
		messageBox.strCancelFuncName = "OnSoftReboot";
		messageBox.goTarget = SingletonBase<SocketMng>.Inst.gameObject;
		SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(messageBox);
	}

	/// <summary>
	/// Records the prior state, then always reconnects from the session server. For example,
	/// GameProcess → Error sets m_OldState to GameProcess; the version reply switches to Game, and
	/// a good login there sets behaviorState back to GameProcess.
	/// </summary>
	private void Error_Init()
	{
		if (this.m_Mode.Prev() != (int)SocketMng.BehaviorState.Waiting)
		{
			this.m_OldState = (SocketMng.BehaviorState)this.m_Mode.Prev();
		}
		base.StartCoroutine(CoroutineUtils.Chain(
			CoroutineUtils.Do(delegate
		{
			this.Disconnect();
		}),
			CoroutineUtils.WaitForDiconnect(),
			CoroutineUtils.WaitForSeconds(1f),
			CoroutineUtils.Do(delegate
		{
			this.m_BeginOfTicks = DateTime.Now.Ticks;
			this.m_NumberOfRetry = 0;
			SocketMng.m_Server = SocketMng.Server.Session;
			this.OnOpen = (SocketMng.OpenHandler)Delegate.Combine(this.OnOpen, new SocketMng.OpenHandler(this.OnError_Open));
			this.OnClose = (SocketMng.CloseHandler)Delegate.Combine(this.OnClose, new SocketMng.CloseHandler(this.OnError_Close));
			this.OnError = (SocketMng.ErrorHandler)Delegate.Combine(this.OnError, new SocketMng.ErrorHandler(this.OnError_Error));
			this.OnConnecting(0f);
		})));
	}

	/// <summary>
	/// Removes the error handlers so they do not fire in the next phase.
	/// </summary>
	private void Error_Term()
	{
		this.OnOpen = (SocketMng.OpenHandler)Delegate.Remove(this.OnOpen, new SocketMng.OpenHandler(this.OnError_Open));
		this.OnClose = (SocketMng.CloseHandler)Delegate.Remove(this.OnClose, new SocketMng.CloseHandler(this.OnError_Close));
		this.OnError = (SocketMng.ErrorHandler)Delegate.Remove(this.OnError, new SocketMng.ErrorHandler(this.OnError_Error));
	}

	private void Error_Proc()
	{
		this.PacketWait();
	}

	private void Resume_Init()
	{
	}

	private void Pause_Init()
	{
	}

	/// <summary>
	/// Moves to Waiting once a reply is awaited and more than 30 s have passed since
	/// m_BeginOfTicks. The flag is cleared first, so this fires once per request. For example, with
	/// a connect begun at 0 s and a version sent at 2 s that gets no reply, Waiting starts just
	/// after 30 s.
	/// </summary>
	private void PacketWait()
	{
		if (this.is_waiting_packet && DateTime.Now.Ticks - this.m_BeginOfTicks > 300000000L)
		{
			this.is_waiting_packet = false;
			SingletonBase<SocketMng>.Inst.behaviorState = SocketMng.BehaviorState.Waiting;
		}
	}
}
