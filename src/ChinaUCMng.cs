/*
 * Wraps a vendor SDK that is called through a C# API rather than a Java object. InitInApplication
 * builds landscape game parameters from UCConfig and initialises the SDK. Awake hands LoginResult
 * and LogoutResult as delegates to a UCCallbackMessage component on the same GameObject. Login and
 * Logout store the listener and call the SDK with no fallback, so a listener is invoked only when
 * a callback arrives.
 */
using UnityEngine;
using System;
using static JalbeRix.Enum;

public class ChinaUCMng : MgSocial
{
	private Action<bool> listner_login = null;
	private Action listner_logout = null;

    public override eAUTHTYPE socialType { get { return eAUTHTYPE.AUTHTYPE_UC; } }

    public static void InitInApplication()
    {
		GameParamInfo gameParamInfo = new GameParamInfo();
		gameParamInfo.GameId = UCConfig.gameId;
		gameParamInfo.EnablePayHistory = UCConfig.enablePayHistory;
		gameParamInfo.EnableUserChange = UCConfig.enableUserChange;
		gameParamInfo.Orientation = UCOrientation.LANDSCAPE;

		SDKParams sdkParams = new SDKParams();
		sdkParams.Add( "gameParams", gameParamInfo );

		UCGameSdk.initSDK( sdkParams );
    }

    public void Awake()
    {
		// GetComponent yields null when the component is absent, and SetupCallback then registers
		// nothing, so no results reach this object through it.
		UCCallbackMessage ucCallback = this.gameObject.GetComponent<UCCallbackMessage>();
		
		SetupCallback( ucCallback );
    }

	private void OnDestroy()
	{
		listner_login = null;
		listner_logout = null;

		Exit();
	}

	public void SetupCallback( UCCallbackMessage callback )
    {
		if ( callback != null ) 
		{
			callback.SetupCallback( LoginResult, LogoutResult );
		}
    }

    public override void InitSocial(Action<bool> listner)
    {
        base.InitSocial(listner);

        Login(listner);
    }

    public override void Login(Action<bool> listner)
    {
        listner_login = listner;

		UCGameSdk.login();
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

		UCGameSdk.logout();
	}

	public void LogoutResult()
	{
		IsLogin = false;

		if (listner_logout != null)
			listner_logout();
	}

	public void Exit()
	{
		UCGameSdk.exitSDK();
	}
}
