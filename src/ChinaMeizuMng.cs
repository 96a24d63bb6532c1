/*
 * Drives a vendor login through its own Android Java singleton instead of the shared base. Awake
 * fetches the instance and hands it this GameObject's name together with the LoginResult and
 * LogoutResult method names, so the Java side answers through those public methods. InitSocial
 * goes straight into Login, and each request stores its listener for the matching result method to
 * invoke later. InitInApplication passes the app ID and key to the Java class statically, and
 * OnDestroy drops both listeners before Exit, so any callback arriving after that finds no
 * listener.
 */
using UnityEngine;
using System;
using static JalbeRix.Enum;

public class ChinaMeizuMng : MgSocial
{
    // 流程， 初始化，触发登录，登录成功，退出，退出成功。
    private AndroidJavaObject m_ChinaMeizuManager = null;
    public const string APP_ID = "YOUR_MEIZU_APP_ID";
    public const string APP_KEY = "YOUR_MEIZU_APP_KEY";
    public const string HOST = "";

	private Action<bool> listner_login = null;
	private Action listner_logout = null;

    public override eAUTHTYPE socialType { get { return eAUTHTYPE.AUTHTYPE_MEIZU; } }

    public static void InitInApplication()
    {
        using (AndroidJavaClass ajc = new AndroidJavaClass("com.jalberix.meizumanager.MeizuManager"))
        {
            ajc.CallStatic("InitInApplication", APP_ID, APP_KEY);
        }
    }

    public void Awake()
    {
        using (AndroidJavaClass ajc = new AndroidJavaClass("com.jalberix.meizumanager.MeizuManager"))
        {
            this.m_ChinaMeizuManager = ajc.CallStatic<AndroidJavaObject>("Instance");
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
		if (m_ChinaMeizuManager != null)
	        m_ChinaMeizuManager.Call("SetupCallback", gameObject.name, "LoginResult", "LogoutResult");
    }

    public override void InitSocial(Action<bool> listner)
    {
        base.InitSocial(listner);

        Login(listner);
    }

    public override void Login(Action<bool> listner)
    {
        listner_login = listner;

		if (m_ChinaMeizuManager != null)
			m_ChinaMeizuManager.Call("Login");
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
		if (m_ChinaMeizuManager != null)
			m_ChinaMeizuManager.Call("Logout");
        else
            listner_logout();
	}

	public void LogoutResult()
	{
		IsLogin = false;

		if (listner_logout != null)
			listner_logout();
	}

	public void Exit()
	{
		if (m_ChinaMeizuManager != null)
			m_ChinaMeizuManager.Call("Exit");
	}
}
