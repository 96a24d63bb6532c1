/*
 * Adds a token-to-profile step to the shared Android login flow. LoginResult receives the access
 * token from the SDK and starts the GetUserInfo coroutine, which posts the token to a user-info
 * endpoint and deserializes the JSON reply. Success copies the reply's id, avatar and name into
 * the base profile, and every failure path clears them. Login passes an extra true to doSdkLogin,
 * and Login and Logout call their listener at once with false or completion when no Java manager
 * object exists.
 */
using UnityEngine;
using System;
using System.Collections;
using static JalbeRix.Enum;

using Newtonsoft.Json;
using static JsonStruct;

public class China360Mng : ChinaSocial
{
	private China360UserInfo user_info;

    public override eAUTHTYPE socialType { get { return eAUTHTYPE.AUTHTYPE_360; } }

    public static string package_name { get { return "com.jalberix.china360.China360Manager"; } }

    private void OnDestroy()
    {
        if (m_SdkManager != null)
            m_SdkManager.Call("OnDestroy");
    }

    public override void Login(Action<bool> listner)
    {
        listner_login = listner;

     	if (m_SdkManager != null)
			m_SdkManager.Call("doSdkLogin" , true);
        else
            listner_login(false);   
    }

    public override void LoginResult(string accessToken)
    {
        Debug.Log("China360Mng LoginResult");
		if(!string.IsNullOrEmpty(accessToken))
		{
			// The coroutine is started by its name as a string, so renaming GetUserInfo breaks
			// this call without a compile error; a null or empty token skips the request entirely.
			StartCoroutine("GetUserInfo", accessToken);
		}
		else
		{
			LoginResultFail();
		}
    }

	private void LoginResultSuccess()
	{
		Debug.Log("China360Mng LoginResultSuccess");
		AccountID = user_info.id;
		Profile = user_info.avatar;
		Name = user_info.name;

		// A reply that parses but carries no id still counts as a failed login, and the listener
		// receives false.
		IsLogin = !string.IsNullOrEmpty(AccountID);
		if (listner_login != null)
			listner_login(IsLogin);
	}

	private void LoginResultFail()
	{
		Debug.Log("China360Mng LoginResultFail");
		IsLogin = false;
		AccountID = string.Empty;
		Profile = string.Empty;
		Name = string.Empty;

		if (listner_login != null)
			listner_login(IsLogin);
	}

	private IEnumerator GetUserInfo(string access_token)
	{
		Debug.Log("China360Mng GetUserInfo Start");
		string url = "https://openapi.360.cn/user/me.json";

		WWWForm form = new WWWForm();
		form.AddField("access_token", access_token);
		form.AddField("fields", "id,name,avatar,sex,area,nick");

		using (WWW www = new WWW(url, form))
		{
			yield return www;

			if (string.IsNullOrEmpty(www.error))
			{
				Debug.Log("China360Mng GetUserInfo " + www.text);
				try
				{
					// A malformed body is caught as JsonException and treated the same as no user,
					// so it goes through LoginResultFail.
					user_info = JsonConvert.DeserializeObject<China360UserInfo>(www.text);
				}
				catch (JsonException)
				{
					user_info = null;
				}
				if (user_info == null)
				{
					LoginResultFail();
				}
				else
				{
					LoginResultSuccess();
				}
			}
			else
			{
				Debug.Log("China360Mng GetUserInfo " + www.error);
				LoginResultFail();
			}
		}
	}

	public override void Logout(Action listner)
    {      
        base.Logout(listner);

        listner_logout = listner;
        if (m_SdkManager != null)
            m_SdkManager.Call("doSdkLogout" , true);
        else
            listner_logout();  
    }

    public void PayFor360()
    {
    }

    public void PayForWeixinPay()
    {
    }
    public void PayForAlipay()
    {
    }
}
