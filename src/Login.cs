/*
 * Drives the startup login screen. The Start coroutine waits for startup services, resolves the
 * market's service and refreshes its server info, then creates a state machine that Update
 * advances each frame. The Start state picks and saves a server, wires the socket and JSON
 * endpoints and fetches a notice; a valid notice is shown before Login, while a debuggable or
 * detected build goes to Detection and quits. Login skips straight to Next for an existing social
 * login; otherwise it shows the end-user panels, then the server list and login buttons, whose
 * handlers all go through OnClickLogin. Next loads the Patch scene.
 */
using static JalbeRix.Enum;
using SupportService;
using I2.Loc;
using System.Collections;
using UnityEngine;

public class Login : MonoBehaviour
{
    /// <summary>
    /// States of the login flow; the methods below are named after the states they serve, and the
    /// flow moves between states only through m_Mode.Set once Init(State.Start) has run.
    /// </summary>
    private enum State
    {
        Start,
        Notice,
        GameCenter,
        Login,
        FirstLogin,
        ActiveLogin,
        Next,
        Detection,
    }
    /// <summary>
    /// Stays null until Start has finished its server setup, which keeps Update idle until then.
    /// </summary>
    private Mode<Login, State> m_Mode = null;

    /// <summary>
    /// Per-platform button groups; Awake hides all three, and ActiveLogin later shows the Android
    /// group.
    /// </summary>
    public GameObject m_Editor;
    public GameObject m_Android;
    public GameObject m_iPhone;

    /// <summary>
    /// End-user panels; FirstLogin shows the notice panel and then waits until both panels are
    /// inactive.
    /// </summary>
    public GameObject m_EndUserLicense;
    public GameObject m_EndUserNotice;

    public GameObject m_ServerChanger;
    public GameObject m_ServerList;

    /// <summary>
    /// Set by the notice request callback, which may arrive on a later frame; Start_Proc polls it.
    /// </summary>
    private bool m_CompletedNotic = false;
    private Notice m_Notice;
    private ReturnCode m_NoticeResult;

    private float m_NoticeTimeLeft = 0f;

    /// <summary>
    /// Hides every login button group so none can be used before the flow reaches ActiveLogin.
    /// </summary>
    private void Awake()
    {
        m_Android.SetActive(false);
        m_iPhone.SetActive(false);
        m_Editor.SetActive(false);
    }

    /// <summary>
    /// Runs as a coroutine: it polls each frame until startup services are complete. If no service
    /// exists for the market type, it stops with a toast and leaves m_Mode null, so the screen does
    /// nothing further.
    /// </summary>
    private IEnumerator Start()
    {
        NativeManager.Inst.ShowIndicator();
        while (StartupServices.Inst.startup_complete == false)
        {
            yield return null;
        }

        eMARKETTYPE market_type = Purchase.GetMarkeType();
        Debug.Log(string.Format("{0} {1}", (int)market_type, market_type.ToString()));
        Service service = StartupServices.Inst.GetService(market_type);
        if (service == null)
        {
            Debug.Log("Service is null : " + market_type.ToString());
            NativeManager.Inst.ShowToast(StringMng.Format("{0} Service is not found", market_type.ToString()));
            yield break;
        }

        // The control URL is set here before ServerInfoRefresh runs, and set again in Start_Init
        // from the same service.
        JsProtocol.control_url = service.control_server.GetUrl();
        yield return StartCoroutine(service.ServerInfoRefresh());

        // Popups and ends are requested without waiting for them; the ends callback only clears
        // the support cache.
        SupportService.SupportService.Inst.RequestPopups(null);
        SupportService.SupportService.Inst.RequestEnds((result, items) => { SupportService.SupportService.Inst.CleanCache(); });
        NativeManager.Inst.HideIndicator();

        // Created only after the server info refresh, so Start_Init reads the refreshed server
        // list.
        m_Mode = new Mode<Login, State>(this);
        m_Mode.Init(State.Start);
    }

    private void OnEnable()
    {
        GoogleAnalytics.Inst.LogScreen("로그인", "Login");
    }

    /// <summary>
    /// The back key is handled only in the three login states; earlier states such as Notice and
    /// Detection ignore it.
    /// </summary>
    private void Update()
    {
        if (m_Mode == null) return;
        if (m_Mode != null) m_Mode.Proc();

        if (m_Mode.Get() == (int)State.Login ||
            m_Mode.Get() == (int)State.FirstLogin ||
            m_Mode.Get() == (int)State.ActiveLogin)
        {
            // 안드로이드에서 뒤로가기 버튼 입력
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                NativeManager.Inst.showDialog(ScriptLocalization.Get("Title"),
                                              ScriptLocalization.Get("QuitTheGame"),
                                              ScriptLocalization.Get("Quit"),
                                              ScriptLocalization.Get("Cancel"),
                                              true,
                                              (result) =>
                                              {
                                                  // A result of 0 quits the application; any other
                                                  // value closes the dialog and leaves the login
                                                  // screen as it was.
                                                  if (int.Parse(result) == 0)
                                                  {
                                                      Application.Quit();
                                                  }
                                              });
            }
        }
    }

    /// <summary>
    /// Shared path for every login button: it optionally shows the busy indicator and asks the
    /// social manager to log in with auth_type. On success it logs an analytics event under name
    /// and moves to Next; on failure only login_fail runs, so a button without one leaves the user
    /// on the screen with no message.
    /// </summary>
    private void OnClickLogin(eAUTHTYPE auth_type, string name, bool show_indicator = true, System.Action login_fail = null)
    {
        Debug.Log(string.Format("========= OnClickLogin {0}", auth_type.ToString()));
        if (show_indicator == true)
        {
            NativeManager.Inst.ShowIndicator();
        }

        GameDataMng.Inst.mSocialMng.Login(auth_type, (result) =>
        {
            if (show_indicator == true)
            {
                NativeManager.Inst.HideIndicator();
            }

            if (result == true)
            {
                GoogleAnalytics.Inst.LogEvent("로그인", name, string.Empty, (long)1);

                // Unity's bool test is false once this component has been destroyed, so a late
                // callback does not drive the state machine of a destroyed screen.
                if (this)
                {
                    m_Mode.Set(State.Next);
                }
            }
            else
            {
                if (login_fail != null)
                {
                    login_fail();
                }
            }
        });
    }

    public void OnClickFacebook()
    {
        OnClickLogin(eAUTHTYPE.AUTHTYPE_FACEBOOK, "페이스북");
    }

    public void OnClickGoogle()
    {
        OnClickLogin(eAUTHTYPE.AUTHTYPE_GOOGLEPLUS, "구글");
    }

    public void OnClickiPhone()
    {
        // Game Center and device logins show an error dialog when login fails; the buttons below
        // pass no failure handler.
        OnClickLogin(eAUTHTYPE.AUTHTYPE_GAMECENTER, "IOS", true,
                     () =>
                     {
                         NativeManager.Inst.showDialog(ScriptLocalization.Get("Error"),
                                                       ScriptLocalization.Get("GameCenterError"),
                                                       ScriptLocalization.Get("Close"),
                                                       string.Empty);
                     });
    }

    public void OnClickPhoneDevice()
    {
        OnClickLogin(eAUTHTYPE.AUTHTYPE_DEVICE, "디바이스", true,
                     () =>
                     {
                         NativeManager.Inst.showDialog(ScriptLocalization.Get("Error"),
                                                       ScriptLocalization.Get("UnsupportGenymotion"),
                                                       ScriptLocalization.Get("Close"),
                                                       string.Empty);
                     });
    }

    public void OnClickIDPW()
    {
        OnClickLogin(eAUTHTYPE.AUTHTYPE_JALBERIX, "IDPW");
    }

    /// <summary>
    /// These platform logins pass false, so no indicator is shown or hidden around them.
    /// </summary>
    public void OnClick360()
    {
        OnClickLogin(eAUTHTYPE.AUTHTYPE_360, "360", false);
    }

    public void OnClickBaido()
    {
        OnClickLogin(eAUTHTYPE.AUTHTYPE_BAIDU, "Baido", false);
    }

    public void OnClickCoolpad()
    {
        OnClickLogin(eAUTHTYPE.AUTHTYPE_COOLPAD, "Coolpad", false);
    }

    public void OnClickGionee()
    {
        OnClickLogin(eAUTHTYPE.AUTHTYPE_GIONEE, "Gionee", false);
    }

    public void OnClickHuawei()
    {
        OnClickLogin(eAUTHTYPE.AUTHTYPE_HUAWEI, "Huawei", false);
    }

    public void OnClickLenovo()
    {
        OnClickLogin(eAUTHTYPE.AUTHTYPE_LENOVO, "Lenovo", false);
    }

    public void OnClickMeizu()
    {
        OnClickLogin(eAUTHTYPE.AUTHTYPE_MEIZU, "Meizu", false);
    }

    public void OnClickOPPO()
    {
        OnClickLogin(eAUTHTYPE.AUTHTYPE_OPPO, "OPPO", false);
    }

    public void OnClickTencent()
    {
        OnClickLogin(eAUTHTYPE.AUTHTYPE_TENCENT, "Tencent", false);
    }

    public void OnClickUC()
    {
        OnClickLogin(eAUTHTYPE.AUTHTYPE_UC, "UC", false);
    }

    public void OnClickVIVO()
    {
        OnClickLogin(eAUTHTYPE.AUTHTYPE_VIVO, "VIVO", false);
    }

    public void OnClickXiaomi()
    {
        OnClickLogin(eAUTHTYPE.AUTHTYPE_XIAOMI, "Xiaomi", false);
    }

    public void OnClickTypeSDK()
    {
        OnClickLogin(eAUTHTYPE.AUTHTYPE_TYPESDK, "TypeSDK", false);
    }

    public void OnClickYXFan()
    {
        OnClickLogin(eAUTHTYPE.AUTHTYPE_YXFAN, "YXFan", false);
    }

    public void OnClickLeHiHi()
    {
        OnClickLogin(eAUTHTYPE.AUTHTYPE_LEHIHI, "LeHiHi", false);
    }

    public void OnClickSouGou()
    {
        OnClickLogin(eAUTHTYPE.AUTHTYPE_SOUGOU, "SouGou", false);
    }

    public void OnClickMuMaYi()
    {
        OnClickLogin(eAUTHTYPE.AUTHTYPE_MUMAYI, "MuMaYi", false);
    }

    public void OnClickDownjoy()
    {
        OnClickLogin(eAUTHTYPE.AUTHTYPE_DOWNJOY, "Downjoy", false);
    }

    public void OnClickLeHiHi_TW()
    {
        OnClickLogin(eAUTHTYPE.AUTHTYPE_LEHIHI_TW, "LeHiHi_TW", false);       
    }

    public void OnClickTT()
    {
        OnClickLogin(eAUTHTYPE.AUTHTYPE_TT, "TT", false);
    }

    public void OnClickServerSelect()
    {
        m_ServerList.SetActive(true);
    }

    /// <summary>
    /// Shows the notice as a native dialog. Close and CloseMsg continue to Login once the dialog is
    /// dismissed, while Quit and QuitMsg end the application; in the Msg variants a result of 0
    /// first opens notice.link. A type not listed here shows nothing and leaves the state
    /// unchanged.
    /// </summary>
    private void ViewNotice(Notice notice)
    {
        switch (notice.type)
        {
            case Type.Close:
                NativeManager.Inst.showDialog(ScriptLocalization.Get("Notifications"),
                                              notice.message,
                                              ScriptLocalization.Get("Close"),
                                              string.Empty, true, (result) =>
                                              {
                                                  m_Mode.Set(State.Login);
                                              });
                break;

            case Type.CloseMsg:
                NativeManager.Inst.showDialog(ScriptLocalization.Get("Notifications"),
                                              notice.message,
                                              ScriptLocalization.Get("View"),
                                              ScriptLocalization.Get("Close"),
                                              true, (result) =>
                                              {
                                                  if (int.Parse(result) == 0)
                                                      Application.OpenURL(notice.link);

                                                  m_Mode.Set(State.Login);
                                              });
                break;

            case Type.Quit:
                NativeManager.Inst.showDialog(ScriptLocalization.Get("Notifications"),
                                              notice.message,
                                              ScriptLocalization.Get("Quit"),
                                              string.Empty, true, (result) =>
                                              {
                                                  Application.Quit();
                                              });
                break;

            case Type.QuitMsg:
                NativeManager.Inst.showDialog(ScriptLocalization.Get("Notifications"),
                                              notice.message,
                                              ScriptLocalization.Get("View"),
                                              ScriptLocalization.Get("Quit"),
                                              true, (result) =>
                                              {
                                                  if (int.Parse(result) == 0)
                                                      Application.OpenURL(notice.link);

                                                  Application.Quit();
                                              });
                break;
        }
    }

    #region Start
    /// <summary>
    /// Entered once from Start; a debuggable build or a positive detection check goes straight to
    /// Detection before any server is chosen.
    /// </summary>
    private void Start_Init()
    {
        Notification.Inst.Setup();
        NativeManager.Inst.Setup();

        if (NativeManager.Inst.IsDebuggable())
        {
            m_Mode.Set(State.Detection);
            return;
        }
        else if (NativeManager.Inst.IsDectection())
        {
            m_Mode.Set(State.Detection);
            return;
        }

        // 서버 리스트 초기화
        ServerNode.MAIN_SERVER_ID = PlayerPrefs.GetInt("server_id", 1);
        // The saved server_id, default 1, is looked up in the market service's server list. If it
        // is not found, the first server is used and saved back, so the list must not be empty;
        // for example, a stored 7 with servers 1 and 2 becomes 1.
        Service service = StartupServices.Inst.GetService(Purchase.GetMarkeType());
        Server target = System.Array.Find(service.servers, (element) => { return element.id == ServerNode.MAIN_SERVER_ID; });
        if (target == null)
        {
            target = service.servers[0];
            ServerNode.MAIN_SERVER_ID = target.id;
            PlayerPrefs.SetInt("server_id", ServerNode.MAIN_SERVER_ID);
            PlayerPrefs.Save();
        }
        // Two points are read per server: the first is the session socket endpoint and the second
        // is the JSON protocol URL.
        SocketMng.SetServerEndPoint(SocketMng.Server.Session, target.points[0]);
        JsProtocol.control_url = service.control_server.GetUrl();
        JsProtocol.url = target.points[1].GetUrl();

        // With the NOTIFICATION flag set, no notice is requested: the result counts as OK and
        // m_Notice stays null, so Start_Proc goes straight to Login.
        if (service.IsFlag(StartupFlag.NOTIFICATION) == true)
        {
            m_NoticeResult = ReturnCode.OK;
            m_CompletedNotic = true;
        }
        else
        {
            m_CompletedNotic = false;
            // The callback stores the notice only on OK and sets the completion flag after the
            // result, which Start_Proc polls.
            SupportService.SupportService.Inst.RequestNotic((result, o) =>
            {
                m_NoticeResult = result;
                if (m_NoticeResult == ReturnCode.OK)
                {
                    m_Notice = o;
                }

                m_CompletedNotic = true;
            });
        }

        // Activates the Play Games platform here only when the native side reports Google
        // services, the same check AchievementsManager makes.
        if (NativeManager.Inst.IsGoogleServices())
        {
            GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = false;
            GooglePlayGames.PlayGamesPlatform.Activate();
        }

    }

    /// <summary>
    /// A notice is shown only when the request returned OK with a notice whose IsValid is true; a
    /// failed request or an invalid notice still goes to Login.
    /// </summary>
    private void Start_Proc()
    {
        m_NoticeTimeLeft += Time.deltaTime;

        if (m_CompletedNotic == true)
        {
            if (m_NoticeResult == ReturnCode.OK
                && m_Notice != null && m_Notice.IsValid() == true)
            {
                m_Mode.Set(State.Notice);
            }
            else
            {
                m_Mode.Set(State.Login);
            }
        }
    }
    #endregion

    #region Notice
    private void Notice_Init()
    {
        if (m_Notice != null)
        {
            ViewNotice(m_Notice);
        }
        else
        {
            m_Mode.Set(State.Login);
        }
    }
    #endregion

    #region Login
    /// <summary>
    /// Checks for an existing social login behind the indicator. A returning user runs
    /// AchievementsManager.Initialiaztion and jumps to Next without seeing any button; anyone else
    /// goes through FirstLogin.
    /// </summary>
    private void Login_Init()
    {
        NativeManager.Inst.ShowIndicator();
        GameDataMng.Inst.mSocialMng.CheckSocialLogedIn(
            (hasLogin) =>
            {
                NativeManager.Inst.HideIndicator();

                if (hasLogin == true)
                {
                    AchievementsManager.Inst.Initialiaztion();

                    if (this)
                    {
                        m_Mode.Set(State.Next);
                    }
                }
                else
                {
                    if (this)
                    {
                        m_Mode.Set(State.FirstLogin);
                    }
                }
            });
    }

    /// <summary>
    /// Shows only the notice panel; FirstLogin_Proc checks the license panel too, but this method
    /// does not open it.
    /// </summary>
    private void FirstLogin_Init()
    {
        if (m_EndUserNotice)
        {
            m_EndUserNotice.SetActive(true);
        }
    }

    /// <summary>
    /// Moves on once both end-user panels have been closed by their own UI, in either order.
    /// </summary>
    private void FirstLogin_Proc()
    {
        if (m_EndUserLicense.activeSelf == false
           && m_EndUserNotice.activeSelf == false)
        {
            m_Mode.Set(State.ActiveLogin);
        }
    }

    /// <summary>
    /// AchievementsManager.Initialiaztion signs in to Google here only on first run or when its
    /// saved flag records an earlier successful authentication. The Android group is shown on every
    /// platform, and the iPhone and Editor groups stay hidden.
    /// </summary>
    private void ActiveLogin_Init()
    {
        AchievementsManager.Inst.Initialiaztion();

        m_ServerChanger.SetActive(true);
        // Opens the server list panel straight away, alongside the server changer.
        OnClickServerSelect();

        m_Android.SetActive(true);
        m_iPhone.SetActive(false);
        m_Editor.SetActive(false);
    }
    #endregion

    #region Next
    /// <summary>
    /// Loads the patch scene by the enum member's name, so a scene must exist under exactly that
    /// name.
    /// </summary>
    private void Next_Init()
    {
        FacebookMng.ActiveApp();
        InvitesManager.Inst.Initialiaztion();
        UnityEngine.Application.LoadLevel(SceneChanger.Scene_Number.Patch.ToString());
    }

    private void Next_Proc()
    {

    }
    #endregion

    #region Detection
    /// <summary>
    /// Shows a toast, waits 0.3 seconds and then quits the application; no other state follows.
    /// </summary>
    private void Detection_Init()
    {
        StartCoroutine(CoroutineUtils.Chain(
            CoroutineUtils.Do(() =>
            {
                NativeManager.Inst.ShowToast("This program has been tamper detection!");
            }),
            CoroutineUtils.WaitForSeconds(0.3f),
            CoroutineUtils.Do(() =>
            {
                Application.Quit();
            })));
    }
    #endregion
}
