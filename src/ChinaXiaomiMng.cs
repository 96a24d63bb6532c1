/*
 * Runs a vendor login through an Android Java singleton in two steps. First, the static
 * InitInApplication passes APP_ID and APP_KEY to the Java class without needing an instance.
 * Later, Awake fetches the singleton and registers this object's name with the LoginResult and
 * LogoutResult callback names. Login and Logout store their listener and call the Java side,
 * falling back to an immediate false or completion when the instance is missing. OnDestroy clears
 * both listeners first, so the Logout that Exit sends can no longer reach a listener here.
 */
using UnityEngine;
using System;
using static JalbeRix.Enum;

public class ChinaXiaomiMng : MgSocial
{
    // 流程， 初始化，触发登录，登录成功，退出，退出成功。
    private AndroidJavaObject m_ChinaXiaomiManager = null;
    public const string APP_ID = "YOUR_XIAOMI_APP_ID";
    public const string APP_KEY = "YOUR_XIAOMI_APP_KEY";
    public const string SECRET = "YOUR_XIAOMI_SECRET";

    private Action<bool> listner_login = null;
    private Action listner_logout = null;

    public override eAUTHTYPE socialType { get { return eAUTHTYPE.AUTHTYPE_XIAOMI; } }

    public static void InitInApplication()
    {
        using (AndroidJavaClass ajc = new AndroidJavaClass("com.jalberix.xiaomimanager.XiaomiManager"))
        {
            ajc.CallStatic("InitInApplication", APP_ID, APP_KEY);
        }
    }

    public void Awake()
    {
        using (AndroidJavaClass ajc = new AndroidJavaClass("com.jalberix.xiaomimanager.XiaomiManager"))
        {
            this.m_ChinaXiaomiManager = ajc.CallStatic<AndroidJavaObject>("Instance");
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
        if (m_ChinaXiaomiManager != null)
            m_ChinaXiaomiManager.Call("SetupCallback", gameObject.name, "LoginResult", "LogoutResult");
    }

    public override void InitSocial(Action<bool> listner)
    {
        base.InitSocial(listner);

        Login(listner);
    }

    public override void Login(Action<bool> listner)
    {
        listner_login = listner;

        if (m_ChinaXiaomiManager != null)
            m_ChinaXiaomiManager.Call("Login");
        else
            listner_login(false);
    }

    public void LoginResult(string accessToken)
    {
        // For example, a token "abc" sets IsLogin true and AccountID "abc", while an empty token
        // sets IsLogin false and AccountID empty.
        IsLogin = !string.IsNullOrEmpty(accessToken);
        AccountID = accessToken;

        if (listner_login != null)
            listner_login(IsLogin);
    }

    public override void Logout(Action listner)
    {
        base.Logout(listner);

        listner_logout = listner;
        if (m_ChinaXiaomiManager != null)
            m_ChinaXiaomiManager.Call("Logout");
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
        if (m_ChinaXiaomiManager != null)
            m_ChinaXiaomiManager.Call("Logout");
    }
}
