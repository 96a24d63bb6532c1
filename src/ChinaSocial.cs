/*
 * Base for the vendor managers that share one Android bridge. Awake fetches a singleton from a
 * fixed Java class and registers this GameObject's name with the LoginResult and LogoutResult
 * method names. Login and Logout store the caller's listener and start the SDK call, and the
 * result methods later update IsLogin and AccountID and invoke that listener. When there is no
 * manager, the listeners receive an immediate false or completion instead.
 */
using UnityEngine;
using System;
using static JalbeRix.Enum;

public class ChinaSocial : MgSocial
{
	protected AndroidJavaObject m_SdkManager = null;

	protected Action<bool> listner_login = null;
	protected Action listner_logout = null;

	/// <summary>
	/// Because this property is private, a subclass's own public package_name hides it rather than
	/// replacing it, and Awake and InitInApplication here keep using this value.
	/// </summary>
	private static string package_name { get { return "com.jalberix.crazydragon"; } }

	public static void InitInApplication()
	{
        using (AndroidJavaClass ajc = new AndroidJavaClass(package_name))
        {
            // Passes the debuggable flag reported by NativeManager to the Java side.
            ajc.CallStatic("InitInApplication", SingletonBase<NativeManager>.Inst.IsDebuggable());
        }
	}

	public void Awake()
	{
        using (AndroidJavaClass ajc = new AndroidJavaClass(package_name))
		{
			this.m_SdkManager = ajc.CallStatic<AndroidJavaObject>("Instance");
		}

        this.m_SdkManager.Call("Setup", gameObject.name, "LoginResult", "LogoutResult");
	}

	public override void InitSocial(Action<bool> listner)
	{
		base.InitSocial(listner);

		Login(listner);
	}

	public override void Login(Action<bool> listner)
	{
		listner_login = listner;

		if (m_SdkManager != null)
			m_SdkManager.Call("doSdkLogin");
        else
            listner_login(false);
	}

	public virtual void LoginResult(string accessToken)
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
		if (m_SdkManager != null)
			m_SdkManager.Call("doSdkLogout");
        else
            listner_logout();
	}

	public virtual void LogoutResult()
	{
		IsLogin = false;

		if (listner_logout != null)
			listner_logout();
	}
}
