/*
 * Runs a vendor login through an Android Java singleton. Awake fetches the instance and registers
 * this object's name with the LoginResult and LogoutResult callback names, and InitSocial starts
 * Login immediately. Each result callback updates IsLogin and AccountID, or clears IsLogin, before
 * invoking the stored listener. Logout sends Exit to the Java side and then waits for LogoutResult
 * to fire its listener. SendRoleInfo forwards four role strings unchanged.
 */
using UnityEngine;
using System;
using static JalbeRix.Enum;

public class ChinaOPPOMng : MgSocial
{
    // 流程， 初始化，触发登录，登录成功，退出，退出成功。
    private AndroidJavaObject m_ChinaOPPOManager = null;

	private Action<bool> listner_login = null;
	private Action listner_logout = null;

    public override eAUTHTYPE socialType { get { return eAUTHTYPE.AUTHTYPE_OPPO; } }


    public void Awake()
    {
        using (AndroidJavaClass ajc = new AndroidJavaClass("com.jalberix.oppomanager.OPPOManager"))
        {
            this.m_ChinaOPPOManager = ajc.CallStatic<AndroidJavaObject>("Instance");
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
		if (m_ChinaOPPOManager != null)
	        m_ChinaOPPOManager.Call("SetupCallback", gameObject.name, "LoginResult", "LogoutResult");
    }

    public override void InitSocial(Action<bool> listner)
    {
        base.InitSocial(listner);

        Login(listner);
    }

    public override void Login(Action<bool> listner)
    {
        listner_login = listner;

		if (m_ChinaOPPOManager != null)
			m_ChinaOPPOManager.Call("Login");
    }

    public void LoginResult(string accessToken)
    {
        IsLogin = !string.IsNullOrEmpty(accessToken);
        // The raw token becomes AccountID. For example, "abc" gives IsLogin true, while an empty
        // or null token gives IsLogin false.
        AccountID = accessToken;

        if (listner_login != null)
            listner_login(IsLogin);
    }

	public override void Logout(Action listner)
	{
		base.Logout(listner);

		listner_logout = listner;
		if (m_ChinaOPPOManager != null)
			m_ChinaOPPOManager.Call("Exit");
        else
            listner_logout();
	}

	public void LogoutResult()
	{
		IsLogin = false;

		if (listner_logout != null)
			listner_logout();
	}

	/// <summary>
	/// Skipped without error when the Java manager is missing.
	/// </summary>
	public void SendRoleInfo(string game_id, string service, string role, string grade)
	{
		if (m_ChinaOPPOManager != null)
			m_ChinaOPPOManager.Call("SendRoleInfo", game_id, service, role, grade);
	}

	public void Exit()
	{
		if (m_ChinaOPPOManager != null)
			m_ChinaOPPOManager.Call("Exit");
	}
}
