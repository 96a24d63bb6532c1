/*
 * Holds the client's service configuration: endpoints, the game server list, startup flags and the
 * store type. Server keeps one EndPoint per ServerEndPoint value and fills the lobby and web slots
 * from a JsonStruct.Server. ServerInfoRefresh asks the control server for the lobby server list.
 * On success, GetServerInfo replaces the servers array. On failure, GetServerInfoError shows a
 * localized dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static JalbeRix.Enum;
using LitJson;
using Newtonsoft.Json;
using I2.Loc;

[Serializable]
public class EndPoint
{
    public string ip = "127.0.0.1";
    public int port = 15000;

    public EndPoint()
    {
    }

    public EndPoint(string ip, int port)
    {
        this.ip = ip;
        this.port = port;
    }

    public string GetUrl()
    {
        return StringMng.Format("http://{0}:{1}", ip, port);
    }
}

[Serializable]
public class Server
{
    public int id = 0;
    public string name = string.Empty;
    /// <summary>
    /// Copy indexes this array by casting a ServerEndPoint value, so each value used must be below
    /// the enum's count.
    /// </summary>
    public EndPoint[] points = new EndPoint[System.Enum.GetValues(typeof(ServerEndPoint)).Length];
    public int state = 0;
    public int use = 1;
    public int traffic = 0;

    public Server()
    {
        // Each slot starts as a default EndPoint, so Copy can set fields without null checks;
        // slots other than LOBBY and WEB keep the defaults.
        for (var i = 0; i < System.Enum.GetValues(typeof(ServerEndPoint)).Length; ++i)
            points[i] = new EndPoint();
    }

    public void Copy(JsonStruct.Server other)
    {
        id = other.serverid;
        use = other.use;
        state = other.state;
        traffic = other.traffic;
        name = other.name;

        points[(int)ServerEndPoint.LOBBY].ip = other.lobbyip;
        points[(int)ServerEndPoint.LOBBY].port = other.lobbyport;
        points[(int)ServerEndPoint.WEB].ip = other.webip;
        points[(int)ServerEndPoint.WEB].port = other.webport;
    }
}

[Serializable]
public class Service
{
    public string version = string.Empty;
    public string url = string.Empty;
    public string appUrl = string.Empty;
    public EndPoint control_server = new EndPoint();
    public bool servers_from_control_server = true;
    /// <summary>
    /// One byte per StartupFlag value, indexed by the enum cast to int; 1 means set.
    /// </summary>
    public byte[] flag = new byte[System.Enum.GetValues(typeof(StartupFlag)).Length];
    public eMARKETTYPE store;
    public Server[] servers;
    public Service()
    {
        for (var i = 0; i < System.Enum.GetValues(typeof(StartupFlag)).Length; ++i)
            flag[i] = 0;
    }

    public bool IsFlag(StartupFlag key)
    {
        bool ret;
        // A null array or an index past its end throws, and that is reported as false; any byte
        // other than 1 also reads as false.
        try
        {
            ret = flag[(int)key] == 1;
        }
        catch
        {
            ret = false;
        }

        return ret;
    }

    public void SetFlag(StartupFlag key, bool value)
    {
        // With a null or too-short array the write is dropped silently.
        try
        {
            flag[(int)key] = (byte)(value == true ? 1 : 0);
        }
        catch
        {
            // nothing
        }
    }

    public void VerifyFlags()
    {
        int length = System.Enum.GetValues(typeof(StartupFlag)).Length;
        // A null array becomes a zero-filled array of the enum's length; a shorter one is padded
        // with zeros (unset), and a longer one is truncated.
        if (flag == null || flag.Length != length)
        {
            Array.Resize(ref flag, length);
        }
    }

	/// <summary>
	/// Only the store values listed here count as Android; every other value returns false.
	/// </summary>
	public bool IsAndroidMarket()
	{
		return store == eMARKETTYPE.MARKETTYPE_PLAYSTORE || store == eMARKETTYPE.MARKETTYPE_NSTORE
			|| store == eMARKETTYPE.MARKETTYPE_ONESTORE || store == eMARKETTYPE.MARKETTYPE_MYCARD
			|| store == eMARKETTYPE.MARKETTYPE_360 || store == eMARKETTYPE.MARKETTYPE_BAIDU
			|| store == eMARKETTYPE.MARKETTYPE_COOLPAD || store == eMARKETTYPE.MARKETTYPE_GIONEE
			|| store == eMARKETTYPE.MARKETTYPE_HUAWEI || store == eMARKETTYPE.MARKETTYPE_LENOVO
			|| store == eMARKETTYPE.MARKETTYPE_MEIZU || store == eMARKETTYPE.MARKETTYPE_OPPO
			|| store == eMARKETTYPE.MARKETTYPE_TENCENT || store == eMARKETTYPE.MARKETTYPE_UC
			|| store == eMARKETTYPE.MARKETTYPE_VIVO || store == eMARKETTYPE.MARKETTYPE_XIAOMI
			|| store == eMARKETTYPE.MARKETTYPE_TYPESDK || store == eMARKETTYPE.MARKETTYPE_NOCHANNEL
			|| store == eMARKETTYPE.MARKETTYPE_YXFAN || store == eMARKETTYPE.MARKETTYPE_LEHIHI
			|| store == eMARKETTYPE.MARKETTYPE_SOUGOU || store == eMARKETTYPE.MARKETTYPE_MUMAYI
			|| store == eMARKETTYPE.MARKETTYPE_DOWNJOY || store == eMARKETTYPE.MARKETTYPE_LEHIHI_TW
			|| store == eMARKETTYPE.MARKETTYPE_TT;
	}

	public bool IsIPhoneMarket()
	{
		return store == eMARKETTYPE.MARKETTYPE_APPSTORE;
	}

	public void SetUrlVersion(string version)
	{
		const string strBackUp = "Services/";
		// Keeps everything up to and including "Services/" and appends the version, e.g. url
		// ".../Services/1.0/" with version "1.1" becomes ".../Services/1.1/"; if the marker is
		// absent, IndexOf gives -1 and the cut falls after the first 8 characters.
		int nIndex = url.IndexOf(strBackUp) + strBackUp.Length;
		url = url.Remove(nIndex, url.Length - nIndex);
		url = url + version + "/";
	}

    public IEnumerator ServerInfoRefresh()
    {
        // When the list is not taken from the control server, the existing servers array is left
        // as it is.
        if (!servers_from_control_server)
            yield break;

        // Running the request on JsProtocol's instance makes the caller's coroutine wait until it
        // finishes; GetServerInfo and GetServerInfoError are passed as its handlers.
        yield return JsProtocol.Inst.StartCoroutine(JsProtocol.Request(JsProtocol.control_url, "/users/lobbyserver", null, GetServerInfo, GetServerInfoError));
    }

    private void GetServerInfo(object _arg)
    {
        servers.Initialize();

        // Expects a JSON object whose "servers" key holds a list of server records, e.g. two
        // records yield a two-element array.
        var result = (string)_arg;
        var json = JsonConvert.DeserializeObject<Dictionary<string, List<JsonStruct.Server>>>(result);
        if (json != null && json.ContainsKey("servers"))
        {
            var _servers = json["servers"];

            // A missing or empty list leaves the previous servers array in place.
            if (_servers != null && _servers.Count > 0)
            {
                servers = new Server[_servers.Count];

                for (var i = 0; i < _servers.Count; ++i)
                {
                    servers[i] = new Server();
                    servers[i].Copy(_servers[i]);
                }
            }
        }
    }

    private void GetServerInfoError(object _arg)
    {
        // The close callback does nothing, so after a failed request the servers array stays as it
        // was.
        NativeManager.Inst.showDialog("Error", ScriptLocalization.Get("ServerListRequestFail", false, true), "Close", string.Empty, false, delegate (string result)
        {
            return;
        });
    }
}
