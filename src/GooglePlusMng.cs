/*
 * Signs players in to Google+ on Android through a Java plugin object, and posts invite shares
 * through the same object. Each call into the plugin passes the name of a method in this class,
 * such as GooglePlusFinishedWithAuth. That method then deserializes a JSON reply string into one
 * of the small result classes. The login listener and the first shared friend's ID are kept in
 * fields between the outgoing call and its reply. When the device lacks Google services, login
 * reports false and the services setup is started instead.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using I2.Loc;


public class GooglePlusMng : MgSocial {

    /// <summary>
    /// Shape of the login reply. A result equal to 1 means success, and the remaining fields become
    /// the account fields.
    /// </summary>
    private class resultAuth
    {
        public int result;
        public int code;
        public string msg;

        public string id;
        public string displayName;
        public string url;
        public string email;
    }

    private class resultFriends
    {
        public int result;
        public int code;
        public string msg;

        public Person[] friends;
    }

    public class Person
    {
        public string id;
        public string displayName;
        public string url;
        public string email;
    }

    /// <summary>
    /// Serialized with Newtonsoft's default naming, so the plugin receives the keys friends, text
    /// and url. A null friends array is written as null.
    /// </summary>
    public class Share
    {
        public string[] friends;
        public string text;
        public string url;
    }

    public class resultShare {
        public int result;
    }

    private const int SUCCESS = 1;
    private const int FAIL = 0;

    public static string API_KEY = "YOUR_GOOGLE_API_KEY";
    /// <summary>
    /// ID of the first selected friend from the latest share; empty means a share without a chosen
    /// friend. It is reset after every share reply.
    /// </summary>
    private string m_SharedfriendID = string.Empty;

    AndroidJavaObject mGooglePlus = null;

    /// <summary>
    /// Held until GooglePlusFinishedWithAuth runs. A new login overwrites it, so only the latest
    /// caller hears the result.
    /// </summary>
    System.Action<bool> mLoginResultListner;

	#region override method
	public override JalbeRix.Enum.eAUTHTYPE socialType { 
		get { 
			return JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_GOOGLEPLUS;
		}
	}

    #region 플러그인 초기화
    /// <summary>
    /// Runs the plugin setup when the component is created; LoginGooglePlus retries it if the
    /// object is still missing.
    /// </summary>
    void Awake() {
        InitGooglePlus();
    }
    #endregion


    public override void InitSocial(System.Action<bool> listner) {
        LoginGooglePlus(listner,true);
    }

    public override void Login(System.Action<bool> listner) {
        LoginGooglePlus(listner, false);
    }

    public override void Logout(System.Action listner) {

        LogoutGooglePlus();

        base.Logout(listner);

        if(listner != null) {
            listner();
        }
    }

    /// <summary>
    /// mGooglePlus stays null when Google services are missing, and every later plugin call checks
    /// for that. The object's name is handed to the plugin along with the title.
    /// </summary>
    void InitGooglePlus() {
        if (SingletonBase<NativeManager>.Inst.IsGoogleServices()) {
            string title = "Crazy Dragon";

            AndroidJavaClass jc = new AndroidJavaClass("com.jalberix.googleplus.GooglePlusPlugin");
            mGooglePlus = jc.CallStatic<AndroidJavaObject>("Instance");
            mGooglePlus.Call("InitGoogle", new object[] { title, false, gameObject.name });
        }
        else {
            SingletonBase<NativeManager>.Inst.SetupGooglePlayServices();
        }
    }

    /// <summary>
    /// When the plugin object is still null, setup is retried once; if it stays null, no login call
    /// is made and the listener is never called. Without Google services, the listener gets false
    /// right away.
    /// </summary>
    public void LoginGooglePlus(System.Action<bool> listner, bool silent) {
        mLoginResultListner = listner;

        if (SingletonBase<NativeManager>.Inst.IsGoogleServices()) {
            if (mGooglePlus != null) {
                mGooglePlus.Call("Login", new object[] { "GooglePlusFinishedWithAuth" });
            }
            else {
                InitGooglePlus();
                if (mGooglePlus != null) mGooglePlus.Call("Login", new object[] { "GooglePlusFinishedWithAuth" });
            }
        }
        else {
            if(listner != null) {
                listner(false);
            }
            SingletonBase<NativeManager>.Inst.SetupGooglePlayServices();
        }
    }

    public void LogoutGooglePlus() {
        if(mGooglePlus != null) {
            mGooglePlus.Call("Logout", new object[]{"GooglePlusFinishedWithLogout"});
        }
    }

    protected void GooglePlusFinishedWithLogout(string result) {
        Debug.Log(result);
    }





    /// <summary>
    /// Shows the loading UI, which GooglePlusResultShare hides again; if there is no plugin object,
    /// it is hidden at once. Only the first friend in the list is remembered for the invite record,
    /// even when several are shared.
    /// </summary>
    public override void SendmessageSocial(object value) {
        SingletonBase<UILoading>.Inst.StartLoading();
        List<string> friends = value as List<string>;
        if (friends != null && friends.Count > 0) {
            SingletonBase<GoogleAnalytics>.Inst.LogEvent("친구초대", "구글친구공유입장", string.Empty, 1);
            m_SharedfriendID = friends[0];
        }
        else {
            SingletonBase<GoogleAnalytics>.Inst.LogEvent("친구초대", "구글공유입장", string.Empty, 1);
            m_SharedfriendID = string.Empty;
        }

        Share share = new Share();
        if (friends != null && friends.Count > 0)
            share.friends = friends.ToArray();
        else
            share.friends = null;
        share.text = ScriptLocalization.Get("invitemessage");
        share.url = SingletonBase<StartupServices>.Inst.GetUrl(StartupServices.URL_TYPE.SHARE);
        string parameter = JsonConvert.SerializeObject(share);
        //friends null일 경우 전체, 선택된 친구는 스트링으로 변환 하지 않고 배열로 보낸다.
        if (mGooglePlus != null) mGooglePlus.Call("FriendsSharePost", new object[] { "GooglePlusResultShare", parameter });
        else SingletonBase<UILoading>.Inst.EndLoading(string.Empty);

    }

    /// <summary>
    /// A successful share with a remembered friend also sends an invite record to the game server.
    /// The record carries this player's ID, the Google+ auth type as an int and the friend's ID.
    /// The server's reply goes to the friend manager's ResurltSocialRequest.
    /// </summary>
    public void GooglePlusResultShare(string result) {
        SingletonBase<UILoading>.Inst.EndLoading(string.Empty);
        resultShare resultShare = JsonConvert.DeserializeObject<resultShare>(result);
        if (resultShare.result == SUCCESS) {
            

            if (string.IsNullOrEmpty(m_SharedfriendID)) {
                SingletonBase<GoogleAnalytics>.Inst.LogEvent("친구초대", "구글공유진행", string.Empty, 1);
            }
            else {
                SingletonBase<GoogleAnalytics>.Inst.LogEvent("친구초대", "구글친구공유진행", string.Empty, 1);
                Dictionary<string, object> psend = new Dictionary<string, object>();
                psend.Add("playerid", SingletonBase<GameDataMng>.Inst.my_player_id);
                psend.Add("type", (int)JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_GOOGLEPLUS);
                psend.Add("account", m_SharedfriendID);
                StartCoroutine(JsProtocol.Request(JsContents.JS_INVITESOCIAL, psend, SingletonBase<GameDataMng>.Inst.mFriendInfoMng.ResurltSocialRequest));
            }
            m_SharedfriendID = string.Empty;
        }
        else {

            m_SharedfriendID = string.Empty;
        }
    }

    public override void RequestFriendList() { }

    void GooglePlusFinishedWithAuth(string result) {
        resultAuth resultAuth = JsonConvert.DeserializeObject<resultAuth>(result);

        if (resultAuth.result == 1) {
            IsLogin = true;

            AccountID = resultAuth.id;
            Email = resultAuth.email;
            Profile = resultAuth.url;
            Name = resultAuth.displayName;

            // Missing photo URLs are rebuilt from the account ID, at 64 pixels for Profile and 512
            // for Profile_Big. Profile_Big is filled only when it is empty.
            if (string.IsNullOrEmpty(Profile) == true) {
                Profile = MgSocialMng.GetGooglePlusTextureUrl(AccountID, Profile, 64);
            }
            if (string.IsNullOrEmpty(Profile_Big) == true) {
                Profile_Big = MgSocialMng.GetGooglePlusTextureUrl(AccountID, Profile_Big, 512);
            }

            if(mLoginResultListner != null) {
                mLoginResultListner(true);
            }
        }
        else {
            if(mLoginResultListner != null) {
                mLoginResultListner(false);
            }
        }
    }

    /// <summary>
    /// The list is cleared before the result is checked, so a failed reply leaves it empty and
    /// skips ResponseFriendList.
    /// </summary>
    void GooglePlusResultFriends(string result) {

        resultFriends resultFriends = JsonConvert.DeserializeObject<resultFriends>(result);
        mSocialFriendInfoList.Clear();

        if (resultFriends.result == SUCCESS) {
            for (int i = 0; i < resultFriends.friends.Length; i++) {

                Person friend = resultFriends.friends[i];

                if (friend != null) {

                    MgSocialMng.SocialFriendBaseInfo friendinfo = new MgSocialMng.SocialFriendBaseInfo();

                    friendinfo._socialtype = JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_GOOGLEPLUS;
                    friendinfo._AccountID = friend.id;
                    friendinfo._name = friend.displayName;
                    // Photo URLs are requested at 64 pixels: a URL containing sz=50 gets sz=64
                    // instead, and an absent URL becomes empty.
                    if (string.IsNullOrEmpty(friend.url))
                        friendinfo._tex_url = string.Empty;
                    else
                        friendinfo._tex_url = friend.url.Replace("sz=50", "sz=64");
                    
                    SingletonBase<GameDataMng>.Inst.mSocialMng.AddSocialFriendBaseInfo(friendinfo);
                    mSocialFriendInfoList.Add(friendinfo);
                }
            }
            ResponseFriendList();
        }
    }
    #endregion
}
