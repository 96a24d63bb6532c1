/*
 * Connects the game's social-login layer to the U3DTypeSDK for Android store channels. Awake
 * subscribes to the SDK's login, pay, logout and relogin events and OnDestroy unsubscribes them.
 * Login either replays cached credentials or asks the SDK to log in; the SDK's login event then
 * reaches NotifyLogin, which funnels into LoginResult. LoginResult stores the account in the base
 * class and reports success to the saved listener. Static helpers push player details to the SDK
 * and build HTTP URLs from the control server of the current market's service.
 */
using static JalbeRix.Enum;
using JalbeRix.Struct;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TypeSDKMng : MgSocial
{
    /// <summary>
    /// Reads channel_id from the SDK's platform data on every access. For example "9" yields
    /// AUTHTYPE_HUAWEI. Missing platform data or an unlisted channel yields AUTHTYPE_TYPESDK.
    /// </summary>
    public override eAUTHTYPE socialType
    {
        get
        {
            eAUTHTYPE type = eAUTHTYPE.AUTHTYPE_TYPESDK;
            U3DTypeBaseData platformData = U3DTypeSDK.Instance.GetPlatformData();
            if (platformData != null)
            {
                string strData = platformData.GetData("channel_id");
                string key = strData;
                switch (key)
                {
                    case "3":
                        type = eAUTHTYPE.AUTHTYPE_360;
                        break;

                    case "5":
                        type = eAUTHTYPE.AUTHTYPE_BAIDU;
                        break;

                    case "17":
                        type = eAUTHTYPE.AUTHTYPE_COOLPAD;
                        break;

                    case "19":
                        type = eAUTHTYPE.AUTHTYPE_GIONEE;
                        break;

                    case "9":
                        type = eAUTHTYPE.AUTHTYPE_HUAWEI;
                        break;

                    case "18":
                        type = eAUTHTYPE.AUTHTYPE_LENOVO;
                        break;

                    case "75":
                        type = eAUTHTYPE.AUTHTYPE_MEIZU;
                        break;

                    case "10":
                        type = eAUTHTYPE.AUTHTYPE_OPPO;
                        break;

                    case "2":
                        type = eAUTHTYPE.AUTHTYPE_TENCENT;
                        break;

                    case "1":
                        type = eAUTHTYPE.AUTHTYPE_UC;
                        break;

                    case "14":
                        type = eAUTHTYPE.AUTHTYPE_VIVO;
                        break;

                    case "7":
                        type = eAUTHTYPE.AUTHTYPE_XIAOMI;
                        break;

                    case "318":
                        type = eAUTHTYPE.AUTHTYPE_YXFAN;
                        break;

                    case "310":
                        type = eAUTHTYPE.AUTHTYPE_LEHIHI;
                        break;

                    case "38":
                        type = eAUTHTYPE.AUTHTYPE_SOUGOU;
                        break;

                    case "66":
                        type = eAUTHTYPE.AUTHTYPE_MUMAYI;
                        break;

                    case "47":
                        type = eAUTHTYPE.AUTHTYPE_DOWNJOY;
                        break;

                    case "1000":
                        type = eAUTHTYPE.AUTHTYPE_LEHIHI_TW;
                        break;

                    case "94":
                        type = eAUTHTYPE.AUTHTYPE_TT;
                        break;

                    default:
                        type = eAUTHTYPE.AUTHTYPE_TYPESDK;
                        break;
                }
            }
            return type;
        }
    }
    /// <summary>
    /// Set by Login and invoked once LoginResult has stored the account.
    /// </summary>
    protected Action<bool> listner_login;
    /// <summary>
    /// Invoked by LogoutResult when it is set.
    /// </summary>
    protected Action listner_logout;

    public static void InitInApplication()
    {
        U3DTypeSDK.Instance.InitSDK();
    }

    /// <summary>
    /// Each subscription here has a matching removal in OnDestroy with the same event type and
    /// handler.
    /// </summary>
    private void Awake()
    {
        U3DTypeSDK.Instance.AddEventDelegate(TypeEventType.EVENT_LOGIN_SUCCESS, new U3DTypeEventDelegate(this.NotifyLogin));
        U3DTypeSDK.Instance.AddEventDelegate(TypeEventType.EVENT_PAY_RESULT, new U3DTypeEventDelegate(this.NotifyPayResult));
        U3DTypeSDK.Instance.AddEventDelegate(TypeEventType.EVENT_LOGOUT, new U3DTypeEventDelegate(this.NotifyLogout));
        U3DTypeSDK.Instance.AddEventDelegate(TypeEventType.EVENT_RELOGIN, new U3DTypeEventDelegate(this.NotifyRelogin));
    }

    private void OnDestroy()
    {
        U3DTypeSDK.Instance.RemoveEventDelegate(TypeEventType.EVENT_LOGIN_SUCCESS, new U3DTypeEventDelegate(this.NotifyLogin));
        U3DTypeSDK.Instance.RemoveEventDelegate(TypeEventType.EVENT_PAY_RESULT, new U3DTypeEventDelegate(this.NotifyPayResult));
        U3DTypeSDK.Instance.RemoveEventDelegate(TypeEventType.EVENT_LOGOUT, new U3DTypeEventDelegate(this.NotifyLogout));
        U3DTypeSDK.Instance.RemoveEventDelegate(TypeEventType.EVENT_RELOGIN, new U3DTypeEventDelegate(this.NotifyRelogin));
    }

    /// <summary>
    /// Takes the channel from the SDK's platform data and the account from the event payload, then
    /// routes them through LoginResult.
    /// </summary>
    private void NotifyLogin(U3DTypeEvent evt)
    {
        Debug.Log("TypeSDKMng NotifyLogin");
        U3DTypeBaseData platformData = U3DTypeSDK.Instance.GetPlatformData();
        string strData = platformData.GetData("channel_id");
        string id = evt.evtData.GetData("user_id");
        string token = evt.evtData.GetData("user_token");
        this.LoginResult(strData, id, token);
    }

    /// <summary>
    /// Copies the account into the SDK's user data as well, keeping the SDK's user_id and
    /// user_token aligned with the base class.
    /// </summary>
    public override void SetAcountInfo(string id, string token)
    {
        base.SetAcountInfo(id, token);
        Debug.Log(string.Format("TypeSDKMng SetUserData {0}", id));
        U3DTypeBaseData userData = U3DTypeSDK.Instance.GetUserData();
        userData.SetData("user_id", id);
        userData.SetData("user_token", token);
    }

    /// <summary>
    /// Does nothing until the player's data exists. Otherwise it fills the SDK's user fields and
    /// sends them with UpdatePlayerInfo.
    /// </summary>
    public static void UpdatePlayerInfo(string role_type)
    {
        GameDataStruct._PLAYER_DATA my_player = SingletonBase<GameDataMng>.Inst.my_player;
        if (my_player != null)
        {
            Debug.Log("TypeSDKMng UpdatePlayerInfo");
            U3DTypeBaseData userData = U3DTypeSDK.Instance.GetUserData();
            // Writes user_name back with its current value.
            userData.SetData("user_name", userData.GetData("user_name"));
            userData.SetData("saved_balance", 0);
            userData.SetData("party_name", my_player.GuildName);
            userData.SetData("role_type", role_type);
            userData.SetData("role_id", my_player.player_id.ToString());
            userData.SetData("role_name", my_player.NickName);
            _AVATAR_DATA cur_avatar = my_player.cur_avatar;
            if (cur_avatar != null)
            {
                // The SDK gets nLevel plus one, so nLevel 0 is sent as level 1; with no avatar it
                // also gets 1.
                userData.SetData("role_level", my_player.cur_avatar.nLevel + 1);
            }
            else
            {
                userData.SetData("role_level", 1);
            }
            Service service = SingletonBase<StartupServices>.Inst.GetService(Purchase.GetMarkeType());
            // Only the main server's id and name are sent; if it is absent from the service's
            // list, the server fields are left unchanged.
            Server server = Array.Find<Server>(service.servers, element => element.id == ServerNode.MAIN_SERVER_ID);
            if (server != null)
            {
                userData.SetData("server_id", server.id);
                userData.SetData("server_name", server.name);
            }
            _TABLE_VIP vIPTable = my_player.GetVIPTable();
            if (vIPTable != null)
            {
                userData.SetData("vip_level", my_player.GetVIPTable().GetLevel());
            }
            U3DTypeSDK.Instance.UpdatePlayerInfo();
        }
    }

    /// <summary>
    /// A pay_result of "1" shows the purchase message, "-1" shows nothing and any other value shows
    /// the failure message. The shop is refreshed in every case.
    /// </summary>
    private void NotifyPayResult(U3DTypeEvent evt)
    {
        Debug.Log(evt.evtData.DataToString());
        string a = evt.evtData.GetData("pay_result");
        if (a.Equals("1"))
        {
            SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(global::I2.Loc.ScriptLocalization.Get("MailPurchaseMessage", false, true));
        }
        else if (!a.Equals("-1"))
        {
            SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(global::I2.Loc.ScriptLocalization.Get("FailedPurchaseItem", false, true));
        }
        this.RefreshFirst_Item();
    }

    /// <summary>
    /// Requests the player's shop packages. When they arrive, it refreshes whichever of the full
    /// and mini shop screens exists; Unity's bool test on the UI objects skips any that are
    /// missing.
    /// </summary>
    private void RefreshFirst_Item()
    {
        SingletonBase<GameDataMng>.Inst.mPackageInfoMng.RequestShopPackage((uint) SingletonBase<GameDataMng>.Inst.my_player_id, delegate {
            UIShop uI = SingletonBase<UIMng>.Inst.GetUI<UIShop>(UIMng.UIID.SHOP);
            if (uI)
            {
                uI.RefreshFirst_Item();
            }
            UIShopMini mini = SingletonBase<UIMng>.Inst.GetUI<UIShopMini>(UIMng.UIID.SHOP_MINI);
            if (mini)
            {
                mini.RefreshFirst_Item();
            }
        });
    }

    /// <summary>
    /// Logs the player out through the social manager. Only after that completes does it record an
    /// analytics event and reboot the game.
    /// </summary>
    private void NotifyLogout(U3DTypeEvent evt)
    {
        Debug.Log("TypeSDKMng NotifyLogout " + evt.ToString());
        SingletonBase<GameDataMng>.Inst.mSocialMng.Logout(delegate {
            SingletonBase<GoogleAnalytics>.Inst.LogEvent("계정관리", "로그아웃", string.Empty, 1L);
            SingletonBase<GameDataMng>.Inst.Reboot(true);
        });
    }

    /// <summary>
    /// A relogin reboots right away and skips the logout step.
    /// </summary>
    private void NotifyRelogin(U3DTypeEvent evt)
    {
        Debug.Log("TypeSDKMng NotifyRelogin " + evt.ToString());
        SingletonBase<GameDataMng>.Inst.Reboot(true);
    }

    public override void InitSocial(Action<bool> listner)
    {
        base.InitSocial(listner);
        this.Login(listner);
    }

    /// <summary>
    /// The listener is stored before either path runs, because both reach it only through
    /// LoginResult. A session that is already logged in replays its cached channel, id and token at
    /// once. Otherwise the result arrives later through the SDK's login event.
    /// </summary>
    public override void Login(Action<bool> listner)
    {
        this.listner_login = listner;
        if (base.IsLogin)
        {
            this.LoginResult(base.ChannelID, base.AccountID, base.AccountToken);
        }
        else
        {
            U3DTypeSDK.Instance.Login();
        }
    }

    /// <summary>
    /// A login counts as successful only when the token is non-empty. The channel, id and token are
    /// stored even on failure, so a failed call overwrites earlier values.
    /// </summary>
    public virtual void LoginResult(string channelID, string accountID, string accountToken)
    {
        Debug.Log(string.Format("TypeSDKMng LoginResult {0} {1}", channelID, accountID));
        base.IsLogin = !string.IsNullOrEmpty(accountToken);
        base.ChannelID = channelID;
        base.AccountID = accountID;
        base.AccountToken = accountToken;
        if (this.listner_login != null)
        {
            this.listner_login(base.IsLogin);
        }
    }

    /// <summary>
    /// Lets the base class handle the listener first, then asks the SDK to log out.
    /// </summary>
    public override void Logout(Action listner)
    {
        base.Logout(listner);
        U3DTypeSDK.Instance.Logout();
    }

    /// <summary>
    /// Clears only the login flag; the stored account fields are kept.
    /// </summary>
    public virtual void LogoutResult()
    {
        base.IsLogin = false;
        if (this.listner_logout != null)
        {
            this.listner_logout();
        }
    }

    public string GetServerIP()
    {
        Service service = SingletonBase<StartupServices>.Inst.GetService(Purchase.GetMarkeType());
        return service.control_server.ip;
    }

    /// <summary>
    /// Uses the control server's IP with a fixed port written in hex, and the path /game.
    /// </summary>
    public string GetBaseURL()
    {
        return StringMng.Format("http://{0}:{1}/game", new object[] { this.GetServerIP(), 0x9c41 });
    }

    public string GetLoginURL()
    {
        return StringMng.Format("{0}/login", new object[] { this.GetBaseURL() });
    }

    public string GetPayURL()
    {
        U3DTypeBaseData platformData = U3DTypeSDK.Instance.GetPlatformData();
        string strData = platformData.GetData("cp_id");
        string str2 = platformData.GetData("channel_id");
        return StringMng.Format("http://{0}/{1}/{2}/Pay", new object[] { this.GetServerIP(), strData, str2 });
    }

    /// <summary>
    /// A coroutine, so it must be started with StartCoroutine to run. It sends a POST when a form
    /// is given and a GET otherwise. The callback receives either the error text or the response
    /// body, with callback_data passed through unchanged.
    /// </summary>
    public IEnumerator HttpProtocol(string url, WWWForm form, UnityEngine.Object callback_data, Action<string, UnityEngine.Object> callback)
    {
        Debug.Log("Http Get URL " + url);
        using (WWW www = (form != null) ? new WWW(url, form) : new WWW(url))
        {
            yield return www;
            // The same callback gets both outcomes, so callers can tell an error from a response
            // only by the string they receive.
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log("error is :" + www.error);
                callback(www.error, callback_data);
            }
            else
            {
                Debug.Log("request ok : " + www.text);
                callback(www.text, callback_data);
            }
        }
    }
}
