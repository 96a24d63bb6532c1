/*
 * Runs a vendor login through an Android Java singleton. Awake fetches the instance and registers
 * this GameObject's name with LoginResult and LogoutResult, and InitSocial goes straight to Login.
 * Each request stores its listener for the matching result method to invoke. Without the Java
 * object, Login reports false and Logout completes at once. ReportRoleInfo forwards five strings
 * unchanged. OnDestroy clears the listeners before Exit, which sends the same Logout call as
 * Logout.
 */
using UnityEngine;
using System;
using static JalbeRix.Enum;

public class ChinaVIVOMng : MgSocial
{
    // 流程， 初始化，触发登录，登录成功，退出，退出成功。
    private AndroidJavaObject m_ChinaVIVOManager = null;
    public const string APP_ID = "YOUR_VIVO_APP_ID";
    public const string APP_KEY = "YOUR_VIVO_APP_KEY";
    public const string CP_ID = "YOUR_VIVO_CP_ID";

	private Action<bool> listner_login = null;
	private Action listner_logout = null;

    public override eAUTHTYPE socialType { get { return eAUTHTYPE.AUTHTYPE_VIVO; } }

    public void Awake()
    {
        using (AndroidJavaClass ajc = new AndroidJavaClass("com.jalberix.vivomanager.VIVOManager"))
        {
            this.m_ChinaVIVOManager = ajc.CallStatic<AndroidJavaObject>("Instance");
        }

		SetupCallback();
    }

	private void OnDestroy()
	{
		listner_login = null;
		listner_logout = null;

		Exit();
	}

	public void SetupCallback()
    {
		if (m_ChinaVIVOManager != null)
	        m_ChinaVIVOManager.Call("SetupCallback", gameObject.name, "LoginResult", "LogoutResult");
    }

    public override void InitSocial(Action<bool> listner)
    {
        base.InitSocial(listner);

        Login(listner);
    }

    public override void Login(Action<bool> listner)
    {
        listner_login = listner;

		if (m_ChinaVIVOManager != null)
			m_ChinaVIVOManager.Call("Login");
        else
            listner_login(false);
    }

    public void LoginResult(string accessToken)
    {
        IsLogin = !string.IsNullOrEmpty(accessToken);
        // AccountID holds the raw token. A null or empty token makes IsLogin false, and the
        // listener then receives false.
        AccountID = accessToken;

        if (listner_login != null)
            listner_login(IsLogin);
    }

	public override void Logout(Action listner)
	{
		base.Logout(listner);

		listner_logout = listner;
		if (m_ChinaVIVOManager != null)
        {
			m_ChinaVIVOManager.Call("Logout");
        }
        else
        {
            listner_logout();
        }
	}

	public void LogoutResult()
	{
		IsLogin = false;

		if (listner_logout != null)
			listner_logout();
	}

    /// <summary>
    /// The five arguments pass through in order with no checks, and the call is skipped when the
    /// Java object is missing.
    /// </summary>
    public void ReportRoleInfo(string arg0, string arg1, string arg2, string arg3, string arg4)
    {
        if (m_ChinaVIVOManager != null)
            m_ChinaVIVOManager.Call("ReportRoleInfo", arg0, arg1, arg2, arg3, arg4);
    }
	
    public void Exit()
	{
		if (m_ChinaVIVOManager != null)
			m_ChinaVIVOManager.Call("Logout");
	}
}
