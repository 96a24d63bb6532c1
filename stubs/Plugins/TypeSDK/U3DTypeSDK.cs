// Stand-in for the TypeSDK Unity plug-in: U3DTypeSDK signs the local account in and out and raises its events; platform data comes from settings.
using System.Collections.Generic;
using System.Text;

public enum TypeEventType
{
    EVENT_INIT_FINISH,
    EVENT_LOGIN_SUCCESS,
    EVENT_LOGOUT,
    EVENT_RELOGIN,
    EVENT_PAY_RESULT,
}

public delegate void U3DTypeEventDelegate(U3DTypeEvent evt);

public class U3DTypeBaseData
{
    readonly Dictionary<string, string> m_Data = new Dictionary<string, string>();

    // A key that was never set reads as an empty string.
    public string GetData(string key)
    {
        string value;
        return m_Data.TryGetValue(key, out value) ? value : string.Empty;
    }

    public void SetData(string key, object value)
    {
        m_Data[key] = value == null ? string.Empty : value.ToString();
    }

    public string DataToString()
    {
        StringBuilder builder = new StringBuilder("{");
        foreach (KeyValuePair<string, string> pair in m_Data)
            builder.Append(builder.Length > 1 ? "," : "").Append('"').Append(pair.Key).Append("\":\"").Append(pair.Value.Replace("\"", "\\\"")).Append('"');
        return builder.Append('}').ToString();
    }
}

public class U3DTypeEvent
{
    public U3DTypeEvent(TypeEventType type, U3DTypeBaseData data)
    {
        evtType = type;
        evtData = data ?? new U3DTypeBaseData();
    }

    public TypeEventType evtType;
    public U3DTypeBaseData evtData;

    public override string ToString()
    {
        return evtType + " " + evtData.DataToString();
    }
}

public class U3DTypeSDK
{
    static U3DTypeSDK s_Instance;
    readonly Dictionary<TypeEventType, U3DTypeEventDelegate> m_Delegates = new Dictionary<TypeEventType, U3DTypeEventDelegate>();
    readonly U3DTypeBaseData m_PlatformData = new U3DTypeBaseData();
    readonly U3DTypeBaseData m_UserData = new U3DTypeBaseData();
    bool m_Initialized;

    public static U3DTypeSDK Instance
    {
        get { return s_Instance ?? (s_Instance = new U3DTypeSDK()); }
    }

    // The channel and CP ids come from settings (UNITY_STANDIN_TYPESDK_CHANNEL_ID, UNITY_STANDIN_TYPESDK_CP_ID).
    public void InitSDK()
    {
        m_PlatformData.SetData("channel_id", StandInAccount.Setting("UNITY_STANDIN_TYPESDK_CHANNEL_ID", "0"));
        m_PlatformData.SetData("cp_id", StandInAccount.Setting("UNITY_STANDIN_TYPESDK_CP_ID", "0"));
        m_Initialized = true;
        Raise(TypeEventType.EVENT_INIT_FINISH, new U3DTypeBaseData());
    }

    public U3DTypeBaseData GetPlatformData()
    {
        return m_Initialized ? m_PlatformData : null;
    }

    public U3DTypeBaseData GetUserData()
    {
        return m_UserData;
    }

    public void AddEventDelegate(TypeEventType type, U3DTypeEventDelegate handler)
    {
        U3DTypeEventDelegate current;
        m_Delegates.TryGetValue(type, out current);
        m_Delegates[type] = current + handler;
    }

    public void RemoveEventDelegate(TypeEventType type, U3DTypeEventDelegate handler)
    {
        U3DTypeEventDelegate current;
        if (m_Delegates.TryGetValue(type, out current)) m_Delegates[type] = current - handler;
    }

    public void Login()
    {
        m_UserData.SetData("user_id", StandInAccount.Id);
        m_UserData.SetData("user_name", StandInAccount.Name);
        m_UserData.SetData("user_token", StandInAccount.Token);
        U3DTypeBaseData data = new U3DTypeBaseData();
        data.SetData("user_id", StandInAccount.Id);
        data.SetData("user_token", StandInAccount.Token);
        Raise(TypeEventType.EVENT_LOGIN_SUCCESS, data);
    }

    // Only a signed-in user is signed out and reported.
    public void Logout()
    {
        if (string.IsNullOrEmpty(m_UserData.GetData("user_token"))) return;
        m_UserData.SetData("user_token", string.Empty);
        Raise(TypeEventType.EVENT_LOGOUT, new U3DTypeBaseData());
    }

    public void UpdatePlayerInfo()
    {
        UnityEngine.Debug.Log("TypeSDK player info: " + m_UserData.DataToString());
    }

    void Raise(TypeEventType type, U3DTypeBaseData data)
    {
        StandInCallbacks.Post(() =>
        {
            U3DTypeEventDelegate handler;
            if (m_Delegates.TryGetValue(type, out handler) && handler != null) handler(new U3DTypeEvent(type, data));
        });
    }
}
