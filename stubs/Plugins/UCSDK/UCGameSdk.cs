// Stand-in for the UC (9Game) Unity SDK and its sample glue (UCConfig, UCCallbackMessage): login answers with the local account's id as its token, logout signs it out.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum UCOrientation { PORTRAIT, LANDSCAPE }

public class GameParamInfo
{
    public int GameId;
    public bool EnablePayHistory;
    public bool EnableUserChange;
    public UCOrientation Orientation;
}

public class SDKParams : Dictionary<string, object> { }

// The developer's settings from the UC console; UNITY_STANDIN_UC_GAME_ID stands in for the game id.
public static class UCConfig
{
    public static int gameId = int.Parse(StandInAccount.Setting("UNITY_STANDIN_UC_GAME_ID", "0"));
    public static bool enablePayHistory = true;
    public static bool enableUserChange = true;
}

// Receives the SDK's answers (the native side sends them to this component) and hands them on.
public class UCCallbackMessage : MonoBehaviour
{
    internal static readonly List<UCCallbackMessage> Receivers = new List<UCCallbackMessage>();
    Action<string> m_Login;
    Action m_Logout;

    public void SetupCallback(Action<string> login, Action logout)
    {
        m_Login = login;
        m_Logout = logout;
    }

    void OnEnable() { Receivers.Add(this); }
    void OnDisable() { Receivers.Remove(this); }

    internal void OnLoginSucc(string token) { if (m_Login != null) m_Login(token); }
    internal void OnLogoutSucc() { if (m_Logout != null) m_Logout(); }
}

public static class UCGameSdk
{
    static SDKParams s_Params;

    public static void initSDK(SDKParams sdkParams)
    {
        s_Params = sdkParams;
    }

    public static void login()
    {
        if (s_Params == null) { Debug.LogWarning("UCGameSdk.login before initSDK"); return; }
        StandInCallbacks.Post(() => { foreach (UCCallbackMessage r in UCCallbackMessage.Receivers.ToArray()) r.OnLoginSucc(StandInAccount.Id); });
    }

    public static void logout()
    {
        StandInCallbacks.Post(() => { foreach (UCCallbackMessage r in UCCallbackMessage.Receivers.ToArray()) r.OnLogoutSucc(); });
    }

    public static void exitSDK()
    {
        s_Params = null;
    }
}
