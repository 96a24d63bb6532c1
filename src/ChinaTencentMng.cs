/*
 * Manages a vendor login whose Java singleton reports four kinds of event by method name: login,
 * logout, account switch and wake-up. Login and Logout follow the same pattern as the other
 * managers, storing the listener and then calling Java, with an immediate false or completion when
 * the object is missing. A failed switch, a wake-up needing login and any unrecognised wake-up
 * code all end in Logout with a listener that logs an analytics event and reboots the game data.
 * An account mismatch instead shows an OK/Cancel box whose buttons call back into SwitchUser.
 */
using UnityEngine;
using System;
using static JalbeRix.Enum;

public class ChinaTencentMng : MgSocial
{
    // 流程， 初始化，触发登录，登录成功，退出，退出成功。
    private AndroidJavaObject m_ChinaTencentManager = null;

	private Action<bool> listner_login = null;
	private Action listner_logout = null;

    
    /// <summary>
    /// These are the codes WakeupResult compares against, and any other value falls through to the
    /// default branch and forces a logout.
    /// </summary>
    private const int Wakeup_NeedUserLogin = 3301;
    private const int Wakeup_YSDKLogining = 3302;
    private const int Wakeup_NeedUserSelectAccount = 3303;

    public override eAUTHTYPE socialType { get { return eAUTHTYPE.AUTHTYPE_TENCENT; } }

    public void Awake()
    {
        using (AndroidJavaClass ajc = new AndroidJavaClass("com.jalberix.tencentmanager.TencentManager"))
        {
            this.m_ChinaTencentManager = ajc.CallStatic<AndroidJavaObject>("Instance");
        }

		SetupCallback();
    }

	public void SetupCallback()
    {
		if (m_ChinaTencentManager != null)
			m_ChinaTencentManager.Call("SetupCallback", gameObject.name, "LoginResult", "LogoutResult", "SwitchResult", "WakeupResult");
    }

    public override void InitSocial(Action<bool> listner)
    {
        base.InitSocial(listner);

        Login(listner);
    }

    public override void Login(Action<bool> listner)
    {
        listner_login = listner;

        if (m_ChinaTencentManager != null)
            m_ChinaTencentManager.Call("QQLogin");
        else
            listner_login(false);

    }

    public void LoginResult(string accessToken)
    {
        IsLogin = !string.IsNullOrEmpty(accessToken);
        AccountID = accessToken;

        if (listner_login != null)
            listner_login(IsLogin);
    }

    public override void Logout(Action listner)
    {
        base.Logout(listner);

        listner_logout = listner;
		if (m_ChinaTencentManager != null)
			m_ChinaTencentManager.Call("Logout");
        else
            listner_logout();
    }

    public void LogoutResult()
    {
        IsLogin = false;

        if (listner_logout != null)
            listner_logout();
    }

	public void SwitchUser(bool isChange)
	{
		if (m_ChinaTencentManager != null)
			m_ChinaTencentManager.Call("SwitchUser", isChange);
	}

	public void SwitchResult(bool isSuccess)
	{
		// A successful switch does nothing here; only a failure forces the logout and reboot.
		if (!isSuccess) {
			Logout(()=>{
                SingletonBase<GoogleAnalytics>.Inst.LogEvent("계정관리", "로그아웃", string.Empty, 1);
                SingletonBase<GameDataMng>.Inst.Reboot(true);
			});
		}
	}

    public void WakeupResult(int nRet)
    {
		switch(nRet)
		{
		// OK is wired to OnSwtichFalse and Cancel to OnSwtichTrue, named as strings and aimed at
		// the socket manager's GameObject.
		case Wakeup_NeedUserSelectAccount:
			/// 계정 일치하지 않음.
				UIMessagebox.MessageBox mb = new UIMessagebox.MessageBox();
				mb.strTitle = "异账号提示";
				mb.strMessage = "你当前拉起的账号与你本地的账号不一致，请选择使用哪个账号登陆：";
				mb.Type = UIMessagebox.TYPE.BASIC;
				mb.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
				mb.strOkFuncName = "OnSwtichFalse";
				mb.strCancelFuncName = "OnSwtichTrue";
				mb.goTarget = SocketMng.Inst.gameObject;
				SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(mb);

			break;
		// Wakeup_YSDKLogining needs no action, and the current session is left untouched.
		case Wakeup_YSDKLogining:
			/// //QQ Wechat sdk  로그인 중인 경우
			break;
		case Wakeup_NeedUserLogin:
			{
				Logout(()=>{
                    SingletonBase<GoogleAnalytics>.Inst.LogEvent("계정관리", "로그아웃", string.Empty, 1);
                    SingletonBase<GameDataMng>.Inst.Reboot(true);
				});
			}
			break;
		default:
			/// case Wakeup_OtherError
			{
				Logout(()=>{
                    SingletonBase<GoogleAnalytics>.Inst.LogEvent("계정관리", "로그아웃", string.Empty, 1);
                    SingletonBase<GameDataMng>.Inst.Reboot(true);
				});
			}
			break;
		}
    }

	public void OnSwtichFalse()
	{
		SwitchUser(false);
	}

	public void OnSwtichTrue()
	{
		SwitchUser(true);
	}
}
