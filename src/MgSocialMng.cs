/*
 * Tracks which login and social providers the player is signed in to, saves that state as JSON in
 * PlayerPrefs, and routes login, logout and friend-list requests to provider components on the
 * same GameObject. GetSocial only finds an existing component, while CreateSocial adds one when it
 * is missing, so Login, CheckSocialLogedIn and the bulk loops can bring providers into being.
 * m_States holds the main provider plus one authenticated flag per enum member. Login, both Logout
 * overloads and Reentrance save it after changing it. At startup CheckSocialLogedIn restores the
 * saved state, initialises the main provider and, on success, starts SubSocialInit to bring up the
 * other flagged providers one at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class MgSocialMng : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key under which SaveAuthStates writes and ReadAuthStates reads the JSON form of
    /// m_States.
    /// </summary>
    const string AuthStateKey = "AuthStates";
    /// <summary>
    /// Fallback JSON, used when nothing is saved yet or serialization throws. Its six flags need
    /// not match the enum, because ReadAuthStates resizes the array to the enum's member count
    /// after parsing.
    /// </summary>
    const string AuthStateDefaultValue = @"{'main':0,'authenticated':[false,false,false,false,false,false]}";
		
	/// <summary>
	/// Current main provider and per-type flags; ReadAuthStates replaces this object as a whole
	/// rather than updating it.
	/// </summary>
	AuthStates m_States = new AuthStates();

    /// <summary>
    /// Friend cache keyed by account ID alone, so entries from different providers that share an ID
    /// overwrite each other.
    /// </summary>
    public Dictionary<string, SocialFriendBaseInfo> mSocialFriendBaseInfo = new Dictionary<string, SocialFriendBaseInfo>(); // 친구정보 넣는 맵
    
    public enum SocialFriendListType
    {
        SFLT_GOOGLE = 0,
        SFLT_FACEBOOK,
        SFLT_RANDOM,
        SFLT_MAX
    }

    /// <summary>
    /// One cached friend; the provider type decides how GetTextureUrl builds a picture URL when
    /// _tex_url is empty.
    /// </summary>
    public class SocialFriendBaseInfo
	{
        public JalbeRix.Enum.eAUTHTYPE     _socialtype;
        public string   _AccountID     = string.Empty; // 계정 번호
		public string   _name          = string.Empty; // 이름
        public string   _tex_url       = string.Empty; // 이미지

        public string   GetTextureUrl()
        {
            return MgSocialMng.GetTextureUrl(_socialtype, _AccountID, _tex_url);
        }
	};

    /// <summary>
    /// A non-empty tex_url always wins. For Facebook and Google Plus an empty one is replaced by a
    /// built URL, and for any other type tex_url is returned as is, even when empty. Example:
    /// Facebook, ID "123", empty URL, default size 64 gives the graph picture URL with width=64 and
    /// height=64.
    /// </summary>
    static public string GetTextureUrl(JalbeRix.Enum.eAUTHTYPE auth_type, string accound_id, string tex_url, int size = 64)
    {
        if (auth_type == JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_FACEBOOK)
            return GetFacebookTextureUrl(accound_id, tex_url, size);
        else if (auth_type == JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_GOOGLEPLUS)
            return GetGooglePlusTextureUrl(accound_id, tex_url, size);
        return tex_url;
    }

    static public string GetFacebookTextureUrl(string accound_id, string tex_url, int size)
    {
        if (!string.IsNullOrEmpty(tex_url))
            return tex_url;
        // Placeholder {1} appears twice, so the picture is requested square, with width and height
        // both equal to size.
        return StringMng.Format("https://graph.facebook.com/{0}/picture?width={1}&height={1}", accound_id, size);
    }

    static public string GetGooglePlusTextureUrl(string accound_id, string tex_url, int size)
    {
        if (!string.IsNullOrEmpty(tex_url))
            return tex_url;
        // The request URL embeds GooglePlusMng.API_KEY along with the account ID and size.
        return StringMng.Format("https://www.googleapis.com/plus/v1/people/{0}?fields=image&key={1}&sz={2}", accound_id, GooglePlusMng.API_KEY, size);
    }


    public MgSocial MainSocial()
	{
        return GetSocial(m_States.main);
	}

    public JalbeRix.Enum.eAUTHTYPE MainSocialType()
    {
        return m_States.main;
    }

    /// <summary>
    /// Checks the main provider only; when main has no attached component, the result is false.
    /// </summary>
    public bool IsAuthentication()
    {
        return IsAuthentication(m_States.main);
    }

    /// <summary>
    /// Uses GetSocial, which never adds a component, so a provider that was never created reports
    /// false rather than being created here.
    /// </summary>
    public bool IsAuthentication(JalbeRix.Enum.eAUTHTYPE _type)
    {
        MgSocial mgsocial = GetSocial(_type);
        return mgsocial != null && mgsocial.IsLogin;
    }

    /// <summary>
    /// Returns an empty string both when the component is missing and when it is not logged in.
    /// </summary>
    public string GetSocialID(JalbeRix.Enum.eAUTHTYPE _type)
    {
         MgSocial mgsocial = GetSocial(_type);
         if (mgsocial != null && mgsocial.IsLogin)
             return mgsocial.AccountID;
         return string.Empty;
    }

    public void ClearAllData()
    {
        if (mSocialFriendBaseInfo != null)
            mSocialFriendBaseInfo.Clear();
    }

    /// <summary>
    /// CreateSocial adds the provider component if needed. For a type with no mapping it returns
    /// null, and then nothing happens and the listener is never called.
    /// </summary>
    public void Login(JalbeRix.Enum.eAUTHTYPE _type, Action<bool> listner)
    {
        MgSocial mgsocial = CreateSocial(_type);
        if (mgsocial != null)
        {
            mgsocial.Login(result =>
                {
                    if (result)
                    {
                        // The first successful login becomes main only while no main is set; later
                        // successful logins never displace it.
                        if (m_States.main == JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_NONE)
                           m_States.main = _type;
                    }
                    else
                    {
                        // A failed login clears main only when main was this same type, leaving
                        // another provider's main status alone.
                        if (m_States.main == _type)
							m_States.main = JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_NONE;
                    }
					
                    // The flag array is indexed by the enum's integer value, so it must be at
                    // least that long; the constructor and ReadAuthStates size it to the enum's
                    // member count.
                    m_States.authenticated[(int)_type] = result;
					SaveAuthStates();
					
                    if (null != listner)
                        listner(result);
                }
            );
        }
    }

	/// <summary>
	/// The flag and main are cleared and saved right after the provider's Logout is called, not in
	/// its callback. When no component exists, nothing changes and the listener is not passed on.
	/// </summary>
	public void Logout(JalbeRix.Enum.eAUTHTYPE _type, Action listner)
	{				
		MgSocial mgsocial = GetSocial(_type);
		if (mgsocial != null)
		{
			mgsocial.Logout( listner );
			m_States.authenticated[(int)_type] = false;
            if (m_States.main == _type)
				m_States.main = JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_NONE;
			SaveAuthStates();
		}
	}
	
	public void Logout(Action listner)
	{
		// The enum's member count serves as the exclusive upper bound on integer values, starting
		// from the FACEBOOK value.
		int count = Enum.GetValues(typeof(JalbeRix.Enum.eAUTHTYPE)).Length;
		for (int index = (int)JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_FACEBOOK; index < count; ++index) // 0은 NONE이니까 뺀다
		{
			if (m_States.authenticated[index] == false)
				continue;
			m_States.authenticated[index] = false;
			// CreateSocial is used so a provider flagged in saved state gets a component even if
			// none was attached in this session.
			MgSocial mgsocial = CreateSocial((JalbeRix.Enum.eAUTHTYPE)index);
			mgsocial.Logout( null );
		}

        // After the loop main is cleared and saved, and the listener is called immediately; the
        // providers' logouts were given null callbacks, so nothing here waits for them.
        m_States.main = JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_NONE;
		SaveAuthStates();
		
        if (null != listner)
			listner();
	}

    /// <summary>
    /// The listener always receives true. When not yet authenticated, a login is attempted first,
    /// and its callback requests the friend list whatever the login result was.
    /// </summary>
    public void RequestSocialFriends(JalbeRix.Enum.eAUTHTYPE _type, Action<bool> listner)
    {
        if(IsAuthentication(_type) == false)
        {
            Login(_type, result =>
            {
                MgSocial mgsocial = GetSocial(_type);
				// Unity's bool conversion on a component is false for null and for destroyed
				// objects, so the request is skipped in both cases.
				if(mgsocial)
                mgsocial.RequestFriendList();

                if (null != listner)
                    listner(true);
            });
        }
        else
        {
            MgSocial mgsocial = GetSocial(_type);
			if(mgsocial)
            mgsocial.RequestFriendList();
            
            if (null != listner)
                listner(true);
        }
    }

	/// <summary>
	/// Requests friend lists from every flagged provider, creating components as needed; results
	/// come back through the providers, not through a listener here.
	/// </summary>
	public void RequestAllSocialFriends()
	{
		int count = Enum.GetValues (typeof(JalbeRix.Enum.eAUTHTYPE)).Length;
		for(int index=(int)JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_FACEBOOK ; index < count ; ++index )  // 0은 NONE이니까 뺀다
		{		
			
			if(m_States.authenticated[index] == false)
				continue;
			
			MgSocial mgsocial = CreateSocial((JalbeRix.Enum.eAUTHTYPE)index);
			if(mgsocial)
				mgsocial.RequestFriendList ();
		}
	}
	
	public void ResponseSocialFriends()
	{
	}
	
    /// <summary>
    /// Both branches build the same Facebook entry; they differ only in replacing or adding, so the
    /// latest data for an ID always wins.
    /// </summary>
    public void AddSocialFriendBaseInfo(JsonStruct.fb_user_data _user)
    {
        if(mSocialFriendBaseInfo.ContainsKey(_user.id))
        {
            SocialFriendBaseInfo sbase  = new SocialFriendBaseInfo();
            sbase._socialtype           = JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_FACEBOOK;
            sbase._AccountID            = _user.id;
            sbase._name                 = _user.name;
            sbase._tex_url              = _user.picture["data"].url;
            mSocialFriendBaseInfo[_user.id] = sbase;
        }
        else
        {
            SocialFriendBaseInfo sbase  = new SocialFriendBaseInfo();
            sbase._socialtype           = JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_FACEBOOK;
            sbase._AccountID            = _user.id;
            sbase._name                 = _user.name;
            sbase._tex_url              = _user.picture["data"].url;
            mSocialFriendBaseInfo.Add(_user.id, sbase);
        }

    }

    /// <summary>
    /// Stores the caller's own object, not a copy, so later changes to that instance show up in the
    /// cache.
    /// </summary>
    public void AddSocialFriendBaseInfo(SocialFriendBaseInfo _user)
    {
        if (mSocialFriendBaseInfo.ContainsKey(_user._AccountID))
	    {
            mSocialFriendBaseInfo[_user._AccountID] = _user;
	    }
        else
        {
            mSocialFriendBaseInfo.Add(_user._AccountID, _user);
        }
    }

    /// <summary>
    /// Returns an empty string for an unknown ID; for a known one GetTextureUrl may still fall back
    /// to a built URL.
    /// </summary>
    public string GetSocialFriendUrl(string _id)
    {
        if(mSocialFriendBaseInfo.ContainsKey(_id))
        {
            return mSocialFriendBaseInfo[_id].GetTextureUrl();
        }
        return string.Empty;
    }

    public string GetSocialFriendName(string _id)
    {
        if(mSocialFriendBaseInfo.ContainsKey(_id))
        {
            return mSocialFriendBaseInfo[_id]._name;
        }
        return string.Empty;
    }

	/// <summary>
	/// If serialization throws, the default JSON is written instead, so the saved state resets
	/// while the in-memory m_States stays as it was.
	/// </summary>
	void SaveAuthStates()
	{
		try
		{
			string json = LitJson.JsonMapper.ToJson(m_States);
			PlayerPrefs.SetString(AuthStateKey, json); // 저장
			PlayerPrefs.Save();
		}
		catch(Exception)		
		{
			PlayerPrefs.SetString(AuthStateKey, AuthStateDefaultValue);
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// A missing key yields the default JSON. Any exception while reading or parsing replaces
	/// m_States with a fresh AuthStates, with every flag false.
	/// </summary>
	void ReadAuthStates()
	{
		try
		{
			string json = PlayerPrefs.GetString(AuthStateKey, AuthStateDefaultValue);
			m_States = LitJson.JsonMapper.ToObject<AuthStates>(json);
			// Array.Resize pads with false or truncates. Example: six saved flags against a larger
			// enum gain false entries, so indexing by any enum value stays in range.
			if (m_States.authenticated.Length != Enum.GetValues (typeof(JalbeRix.Enum.eAUTHTYPE)).Length)
				Array.Resize (ref m_States.authenticated, Enum.GetValues (typeof(JalbeRix.Enum.eAUTHTYPE)).Length);
		}
		catch(Exception)
		{
			m_States = new AuthStates();
		}
	}

    /// <summary>
    /// Makes the given provider main and saves; the authenticated flags are left untouched.
    /// </summary>
    public void Reentrance(MgSocial social)
    {
        m_States.main = social.socialType;
        SaveAuthStates();
	}

    /// <summary>
    /// Lookup only; returns null for types outside the switch and when the component is absent. All
    /// the channel types below share one TypeSDKMng component, and so share its login state.
    /// </summary>
    public MgSocial GetSocial(JalbeRix.Enum.eAUTHTYPE type)
    {
        MgSocial social = null;

        switch (type)
        {
            case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_FACEBOOK:
                social = gameObject.GetComponent<FacebookMng>();
                break;
            case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_GOOGLEPLUS:
                social = gameObject.GetComponent<GooglePlusMng>();
                break;
            case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_DEVICE:
                social = gameObject.GetComponent<PhoneDeviceMng>();
                break;
            case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_JALBERIX:
                social = gameObject.GetComponent<IDPWMng>();
                break;
            case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_GAMECENTER:
                social = gameObject.GetComponent<iPhoneGameCenterMng>();
                break;
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_TYPESDK:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_360:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_BAIDU:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_COOLPAD:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_GIONEE:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_HUAWEI:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_LENOVO:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_MEIZU:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_OPPO:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_TENCENT:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_UC:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_VIVO:
            case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_XIAOMI:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_NOCHANNEL:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_YXFAN:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_LEHIHI:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_SOUGOU:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_MUMAYI:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_DOWNJOY:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_LEHIHI_TW:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_TT:
					social = gameObject.GetComponent<TypeSDKMng>();
                    break;
        }

        return social;
    }


    /// <summary>
    /// Same mapping as GetSocial, but it adds a missing component, so repeated calls reuse one
    /// component per class.
    /// </summary>
    private MgSocial CreateSocial(JalbeRix.Enum.eAUTHTYPE type)
    {
        MgSocial social = null;

        switch (type)
        {
            case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_FACEBOOK:
                social = gameObject.GetComponent<FacebookMng>();
                if(social == null)
                  social = gameObject.AddComponent<FacebookMng>();
                break;
            case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_GOOGLEPLUS:
                social = gameObject.GetComponent<GooglePlusMng>();
                if (social == null)
                   social = gameObject.AddComponent<GooglePlusMng>();
                break;
            case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_DEVICE:
                social = gameObject.GetComponent<PhoneDeviceMng>();
                if (social == null)
                    social = gameObject.AddComponent<PhoneDeviceMng>();
                break;
            case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_JALBERIX:
                social = gameObject.GetComponent<IDPWMng>();
                if (social == null)
                    social = gameObject.AddComponent<IDPWMng>();
                break;
            case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_GAMECENTER:
                social = gameObject.GetComponent<iPhoneGameCenterMng>();
                if (social == null)
                    social = gameObject.AddComponent<iPhoneGameCenterMng>();
                break;
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_TYPESDK:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_360:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_BAIDU:			
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_COOLPAD:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_GIONEE:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_HUAWEI:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_LENOVO:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_MEIZU:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_OPPO:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_TENCENT:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_UC:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_VIVO:
            case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_XIAOMI:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_NOCHANNEL:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_YXFAN:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_LEHIHI:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_SOUGOU:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_MUMAYI:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_DOWNJOY:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_LEHIHI_TW:
			case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_TT:
					social = gameObject.GetComponent<TypeSDKMng>();
                    if(social == null)
					   social = gameObject.AddComponent<TypeSDKMng>();
                    break;
        }

        return social;
    }

	// SocialMng체크는 마지막에 연결이 되었으면 true, 처음시작일경우 0 으로 리턴해준다
    public void CheckSocialLogedIn(Action<bool> listner)
    {		
		// Reloads the saved state, discarding whatever m_States held in memory.
		ReadAuthStates();

        // NONE and JALBERIX both report false without initialising anything, so the ID/password
        // account is never restored automatically.
        if (m_States.main == JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_NONE || m_States.main == JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_JALBERIX)
        {
            if (listner != null)
                listner(false);
            return;
        }

        // Example: a saved main of FACEBOOK creates or finds the FacebookMng component and
        // initialises it.
        MgSocial social = CreateSocial(m_States.main);

        if (social != null)
        {
            social.InitSocial(result =>
            {
                if (result)
                {
                    // The other flagged providers are initialised in a coroutine; the listener
                    // below runs right away, not after they finish.
                    StartCoroutine(SubSocialInit());
                }
                else
                {
                	// The check skips the write if this component was destroyed before the
                	// callback arrived. On failure main is cleared but not saved, so the next
                	// launch tries the saved main again.
                	if(this)
					m_States.main = JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_NONE;
                }

                if (listner != null)
					listner(result);
            }
            );
        }
        else
        {
            if (listner != null)
                listner(false);
            return;
        }
    }

	
	/// <summary>
	/// Sends the player ID, provider type as int and account ID to the server; the response
	/// callback is null, and the coroutine runs on this component.
	/// </summary>
	public void RequestAuthAdd(MgSocial social)
	{	
		if(social == null)
			return;

        Dictionary<string, System.Object> _param = new Dictionary<string, System.Object>();
		
        _param.Add("playerid", (uint)SingletonBase<GameDataMng>.Inst.my_player_id);

        _param.Add("authtype", (int)social.socialType);
        _param.Add("account", social.AccountID);

		this.StartCoroutine(JsProtocol.RequestAuthAdd(_param, null));
	}
	
	/// <summary>
	/// Same parameters as RequestAuthAdd, but sent as the logout request with the caller's response
	/// handler.
	/// </summary>
	public void RequestSocialFriendsLogout(MgSocial social, JsProtocol.Func_jsResponse_arg _func)
	{		
		if(social == null)
			return;

        Dictionary<string, System.Object> _param = new Dictionary<string, System.Object>();
		
        _param.Add("playerid", (uint)SingletonBase<GameDataMng>.Inst.my_player_id);

        _param.Add("authtype", (int)social.socialType);
        _param.Add("account", social.AccountID);
		
		this.StartCoroutine(JsProtocol.Request(JsContents.JS_LOGOUT, _param, _func));
	}
		
	/// <summary>
	/// The OK button calls SocialFriendLogout by name on this GameObject, passing objParam. The
	/// list order [type, handler] must match the indices read there.
	/// </summary>
	public void SocialFriendLogoutMessagebox(JalbeRix.Enum.eAUTHTYPE _type, JsProtocol.Func_jsResponse_arg _func)
	{
		UIMessagebox.MessageBox msg = new UIMessagebox.MessageBox();
		msg.strTitle		= I2.Loc.ScriptLocalization.Get("logout");
		msg.strMessage		= I2.Loc.ScriptLocalization.Get("LogoutSocialAccount");
		msg.Type			= UIMessagebox.TYPE.BASIC;
		msg.ButtonType		= UIMessagebox.BUTTON_TYPE.OK_CANCEL;
		msg.strOkFuncName	= "SocialFriendLogout";
		msg.goTarget		= gameObject;
		
		List<System.Object> param = new List<System.Object>();		
		param.Add(_type);//0
		param.Add(_func);//1
		msg.objParam = param;
		
		SingletonBase<UIMessageboxMng>.Inst.AddMessageBox( msg );
	}
	
	public void SocialFriendLogout(System.Object _arg)
	{
		List<System.Object> param = _arg as List<System.Object>;
		// Unpacks the list built in SocialFriendLogoutMessagebox: index 0 is the boxed type, index
		// 1 the response handler.
		JalbeRix.Enum.eAUTHTYPE _type = (JalbeRix.Enum.eAUTHTYPE)((int)param[0]);
		JsProtocol.Func_jsResponse_arg _func = (JsProtocol.Func_jsResponse_arg)param[1];
		
		// The server logout request is sent only from the local Logout callback, which Logout
		// passes on only when a component exists.
		Logout(_type, () => 
			{
				var social = GetSocial(_type);
				if(social)
				RequestSocialFriendsLogout(social, _func);
			});
	}
				
	/// <summary>
	/// Sends an add request for each flagged, non-main provider that is currently logged in, and
	/// logs nothing out. It stops early if the flag array is shorter than the enum.
	/// </summary>
	public void RegisterSocial() // 로그아웃 없이 계정 연결만 해준다.
	{
		int count = Enum.GetValues (typeof(JalbeRix.Enum.eAUTHTYPE)).Length;
		for (int index = (int)JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_FACEBOOK; index < count; ++index) {
			if (index == (int)m_States.main)
				continue; // 메인 어카운트 에서는 등록 요청을 보낼 필요 없음
			if (m_States.authenticated.Length <= index)
				break;
			if (m_States.authenticated[index] == false)
				continue;
			MgSocial social = GetSocial ((JalbeRix.Enum.eAUTHTYPE)index);
			if (social && social.IsLogin)
				RequestAuthAdd (social);
		}
	}
	
	/// <summary>
	/// The main provider is skipped because CheckSocialLogedIn has already initialised it before
	/// starting this coroutine.
	/// </summary>
	IEnumerator SubSocialInit()
	{
		int count = Enum.GetValues(typeof(JalbeRix.Enum.eAUTHTYPE)).Length;
		for(int index = (int)JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_FACEBOOK ; index < count ; ++index )  // 0은 NONE이니까 뺀다
		{						
			if ((int)index == (int)m_States.main)
				continue;   // 메인 어카운트 에서는 등록 요청을 보낼 필요 없음

			if (m_States.authenticated.Length <= index)
				break;

			if (m_States.authenticated[index] == false)
				continue;
			
			MgSocial social = CreateSocial((JalbeRix.Enum.eAUTHTYPE)index);
			if (social)
			{
				// Accounts are initialised one at a time. Each wait lasts until IsLogin turns
				// true or InitSocial reports its result, whether it succeeded or failed.
				bool initDone = false;
				social.InitSocial(result => initDone = true);
				while (initDone == false && social.IsLogin == false)
					yield return null;
			}
		}
	}
	
	/// <summary>
	/// On resume (pauseStatus false) with the main provider authenticated, FacebookMng.ActiveApp is
	/// called whichever provider is main.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus == false && IsAuthentication() == true)
		{
			FacebookMng.ActiveApp();
		}
	}

    /// <summary>
    /// Saved state serialized through LitJson by its public fields: the main provider type and one
    /// flag per enum member.
    /// </summary>
    public class AuthStates
	{
        public JalbeRix.Enum.eAUTHTYPE          main;
        /// <summary>
        /// Sized to the enum's member count so every enum value can be used as an index. The
        /// constructor loop only sets the default false again.
        /// </summary>
        public bool[]           authenticated = new bool[Enum.GetValues(typeof(JalbeRix.Enum.eAUTHTYPE)).Length];

        public AuthStates()
		{
			int count = Enum.GetValues(typeof(JalbeRix.Enum.eAUTHTYPE)).Length;
			for(int index = 0 ; index < count ; ++index )			
			{				
				authenticated[index] = false;
			}
		}		
    };
}
