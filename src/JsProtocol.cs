using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;

/// <summary>
/// Inherits SingletonBase so the instance methods can call StartCoroutine; those methods must
/// therefore be reached through the singleton instance, while the static ones can be started from
/// any MonoBehaviour.
/// </summary>
public class JsProtocol : SingletonBase<JsProtocol> 
{
	/// <summary>
	/// One shared header dictionary is passed to every POST below; because it is static and
	/// mutable, any entry added to it would be sent with all later requests.
	/// </summary>
	static Dictionary<string, string> mPostHeader = new Dictionary<string, string>()
	{{"Content-Type", "application/json; charset=UTF-8"}};
	
	public static string control_url  = "http://127.0.0.1:15002";
	/// <summary>
	/// Base address prepended to every endpoint path, and every path here starts with "/". It is
	/// public and static, so it can be reassigned at runtime; each request builds its full address
	/// when its WWW is created, so requests already in flight keep the old base.
	/// </summary>
	public static string url = "http://127.0.0.1:15002";

    /// <summary>
    /// Callback with no argument, used by methods that call it only after a positive returncode.
    /// </summary>
    public delegate void Func_jsResponse();
    /// <summary>
    /// Callback with one argument; most users pass the raw response text, but RequestaUserData
    /// passes a deserialized dictionary instead.
    /// </summary>
    public delegate void Func_jsResponse_arg(object _arg);

    /// <summary>
    /// Serializes any object with Json.NET default settings and encodes the text as UTF-8 without a
    /// byte order mark; for example a dictionary holding playerid 5 and stageid 3 becomes the bytes
    /// of {"playerid":5,"stageid":3}, and an empty dictionary becomes {}.
    /// </summary>
    static byte[] GenericToJsonByte(object _object)
    {
        string param = Newtonsoft.Json.JsonConvert.SerializeObject(_object);
        byte[] _data = System.Text.Encoding.UTF8.GetBytes(param);
        return _data;
    }

    /// <summary>
    /// Reads only the returncode member of the reply; Json.NET ignores the other members, and a
    /// reply without returncode yields 0, which the callers that test for a value above zero treat
    /// as not successful. Malformed text throws from Json.NET and leaves the calling coroutine.
    /// </summary>
    public static JsReturnCode JsReturn(string _data)
	{
		JsProtocol.JsReturnCode rc = Newtonsoft.Json.JsonConvert.DeserializeObject<JsProtocol.JsReturnCode>(_data);
		return rc;
	}

	#region Coroutine
    public static IEnumerator Request(string url, string _addres, System.Action<object> action, System.Action<object> error)
    {
        // The using block disposes the WWW once the callbacks return; the text string they
        // received stays usable afterward.
        using (var www = new WWW(url + _addres))
        {
            // Yielding the WWW suspends the coroutine until the download finishes or fails.
            yield return www;

            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                if (action != null)
                    action(www.text);
            }
            else
            {
                if (error != null)
                    error(www.error);
            }
        }
    }

    /// <summary>
    /// Same as the GET form but posts _Json as a JSON body when it is non-null, and falls back to a
    /// GET when it is null.
    /// </summary>
    public static IEnumerator Request(string url, string _addres, object _Json, System.Action<object> action, System.Action<object> error)
    {
        // The choice between POST and GET is made here from _Json alone, so a caller that wants an
        // empty POST body must pass an empty object, not null.
        using (var www = _Json != null ? new WWW(url + _addres, GenericToJsonByte(_Json), mPostHeader) : new WWW(url + _addres))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                if (action != null)
                    action(www.text);
            }
            else
            {
                if (error != null)
                    error(www.error);
            }
        }
    }

	/// <summary>
	/// Posts to the static base url; only success reaches _func, and on failure the caller gets no
	/// notice at all.
	/// </summary>
	public static IEnumerator Request(string _addres, object _Json, Func_jsResponse_arg _func )
	{
        byte[] _data = GenericToJsonByte(_Json);

		using (WWW www = new WWW (url + _addres, _data, mPostHeader))
		{
			yield return www;
			
			if(string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
			{
				if(_func != null)
					_func(www.text);
			}
		}
	}
	
	public static IEnumerator Request(string _addres, object _Json, Func_jsResponse_arg _func, object _param)
	{
        byte[] _data = GenericToJsonByte(_Json);
		
		using (WWW www = new WWW (url + _addres, _data, mPostHeader))
		{
			yield return www;
			
			if(string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
			{
				if(_func != null)
					_func(www.text);
			}
		}
	}
	
	#endregion region

    #region 사람 차단
    /// <summary>
    /// Posts the caller's object to the block endpoint and passes the raw text on; interpretation
    /// of the reply is left to _func.
    /// </summary>
    public static IEnumerator RequestPlayerBlockInfo(object _object, Func_jsResponse_arg _func)
    {
        byte[] _data = GenericToJsonByte(_object);
        using (WWW www = new WWW(url + "/users/block", _data, mPostHeader))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                if (_func != null)
                    _func(www.text);
            }
        }
    }
    #endregion

    #region 친구초대
    /// <summary>
    /// Same pattern as the block request, against the invite endpoint; the callback parses the text
    /// itself.
    /// </summary>
    public static IEnumerator RequestFriendInvite(object _object, Func_jsResponse_arg _func)
    {
        byte[] _data = GenericToJsonByte(_object);
        using (WWW www = new WWW(url + "/users/invitefriend", _data, mPostHeader))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                if (_func != null)
                    _func(www.text) ;
            }
        }
    }
    #endregion

    #region 친구허락
    /// <summary>
    /// Unlike the raw-text requests, this one reads the returncode: a positive value runs _func,
    /// and anything else goes to the packet manager's error handler.
    /// </summary>
    public static IEnumerator RequestFriendPermit(object _object, Func_jsResponse _func)
    {
        byte[] _data = GenericToJsonByte(_object);
        using (WWW www = new WWW(url + "/users/allowfriend", _data, mPostHeader))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                JsReturnCode rc = JsReturn(www.text);
                if (rc.returncode > 0)
                {
                    if (_func != null)
                        _func();
                }
                else
                {
                    // The returncode is forwarded unchanged as the second argument, together with
                    // the 0 shown here as the first.
                    SingletonBase<SocketMng>.Inst.PacketManager.checkErrorCode(0, rc.returncode);
                }
            }
        }
    }
    #endregion region

    #region 친구삭제
    /// <summary>
    /// Runs _func only for a positive returncode; a zero or negative code and a failed request are
    /// both dropped without a callback or message.
    /// </summary>
    public static IEnumerator RequestFriendDelete(object _object, Func_jsResponse _func)
    {
        byte[] _data = GenericToJsonByte(_object);
        using (WWW www = new WWW(url + "/users/kickoutfriend", _data, mPostHeader))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                JsReturnCode rc = JsReturn(www.text);
                if (rc.returncode > 0)
                {
                    if (_func != null)
                        _func();
                }
            }
        }
    }
    #endregion

    #region 친구정보, 스테이지 진행정보
    /// <summary>
    /// No callback: completion is visible only through the state the friend manager builds in
    /// ParseSocialFriendList.
    /// </summary>
    public static IEnumerator RequestSocialFriendList(object _object)
    {
        byte[] _data = GenericToJsonByte(_object);
        using (WWW www = new WWW(url + "/users/simplesocial", _data, mPostHeader))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                SingletonBase<GameDataMng>.Inst.mFriendInfoMng.ParseSocialFriendList(www.text);
            }
        }
    }
    #endregion

    #region 선물 정보
    public static IEnumerator RequestFriendGiftInfo(object _object, Func_jsResponse_arg _func)
    {
        byte[] _data = GenericToJsonByte(_object);
        using (WWW www = new WWW(url + "/users/gifts", _data, mPostHeader))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                if (_func != null)
                    _func(www.text);
            }
        }
    }
    #endregion

    #region 길드 정보
    /// <summary>
    /// Stores the reply only through mGuildInfoMng.ParseMyGuild; callers observe the result through
    /// that manager.
    /// </summary>
    public static IEnumerator RequestMyGuild(object _object)
    {
        byte[] _data = GenericToJsonByte(_object);
        using (WWW www = new WWW(url + "/users/guild", _data, mPostHeader))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                SingletonBase<GameDataMng>.Inst.mGuildInfoMng.ParseMyGuild(www.text);
            }
        }
    }
    #endregion

    #region 길드 검색
    /// <summary>
    /// The normal guild list and the name search below share ParseGuildList and differ only in the
    /// endpoint and the SearchType tag, which lets the parser tell the two kinds of result apart.
    /// </summary>
    public static IEnumerator RequestGuildList(object _object)
    {
        byte[] _data = GenericToJsonByte(_object);
        using (WWW www = new WWW(url + "/users/guilds", _data, mPostHeader))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                SingletonBase<GameDataMng>.Inst.mGuildInfoMng.ParseGuildList(www.text, UIGuildSearch.SearchType.NORMAL_SEARCH);
            }
        }
    }

    public static IEnumerator RequestGuildSearchList(object _object)
    {
        byte[] _data = GenericToJsonByte(_object);
        using (WWW www = new WWW(url + "/users/findguilds", _data, mPostHeader))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                SingletonBase<GameDataMng>.Inst.mGuildInfoMng.ParseGuildList(www.text, UIGuildSearch.SearchType.NAME_SEARCH);
            }
        }
    }
    #endregion

    #region 길드 상세보기
    /// <summary>
    /// Only the failure branch hides the native indicator here; on success the reply goes to
    /// ParseGuildMemberList and nothing in this method hides it.
    /// </summary>
    public static IEnumerator RequestGuildMemberList(object _object)
    {
        byte[] _data = GenericToJsonByte(_object);
        using (WWW www = new WWW(url + "/users/simpleguildmembers", _data, mPostHeader))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                SingletonBase<GameDataMng>.Inst.mGuildInfoMng.ParseGuildMemberList(www.text);
            }
            else
            {
                SingletonBase<NativeManager>.Inst.HideIndicator();
            }

        }
    }
    #endregion

    #region 길드 정보 수정
    /// <summary>
    /// Runs _func only for a positive returncode; other codes and failed requests produce no
    /// callback.
    /// </summary>
    public static IEnumerator RequestGuildInfoUpdate(object _object, Func_jsResponse _func)
    {
        byte[] _data = GenericToJsonByte(_object);
        using (WWW www = new WWW(url + "/users/modifyguild", _data, mPostHeader))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                JsReturnCode rc = JsReturn(www.text);
                if (rc.returncode > 0)
                {
                    if (_func != null)
                        _func();
                }
            }
        }
    }
    #endregion

    #region 길드 보상하기
    /// <summary>
    /// The callback always receives a code: the server's returncode when a reply arrived, or -1
    /// when the request failed or came back empty.
    /// </summary>
    public static IEnumerator RequestGuildDailyReward(object _object, System.Action<int> _func)
    {
        byte[] _data = GenericToJsonByte(_object);
        using (WWW www = new WWW(url + "/users/receiptguild", _data, mPostHeader))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                JsReturnCode rc = JsReturn(www.text);
                if (_func != null)
                    _func(rc.returncode);
            }
            else
            {
                if (_func != null)
                    _func(-1);
            }
        }
    }
    #endregion

    #region 길드 게시판 관련
    /// <summary>
    /// The listener runs whether or not the request succeeded, after the board list has been parsed
    /// on success, so it cannot tell from the call alone which case happened.
    /// </summary>
    public static IEnumerator RequestGuildBoardList(System.Action listener, object _object)
    {
        byte[] _data = GenericToJsonByte(_object);
        using (WWW www = new WWW(url + "/users/guildboards", _data, mPostHeader))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                SingletonBase<GameDataMng>.Inst.mChatInfoMng.ParseGuildBoardList(www.text);
            }

            if (listener != null)
                listener();
        }
    }

    /// <summary>
    /// Registering, modifying and removing a board post share one pattern: _func runs only for a
    /// positive returncode and is otherwise skipped.
    /// </summary>
    public static IEnumerator RequestGuildBoardRegist(object _object, Func_jsResponse _func)
    {
        byte[] _data = GenericToJsonByte(_object);
        using (WWW www = new WWW(url + "/users/registguildboard", _data, mPostHeader))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                JsProtocol.JsReturnCode rc = JsReturn(www.text);
                if (rc.returncode > 0)
                {
                    if (_func != null)
                        _func();
                }
            }
        }
    }

    public static IEnumerator RequestGuildBoardModify(object _object, Func_jsResponse _func)
    {
        byte[] _data = GenericToJsonByte(_object);
        using (WWW www = new WWW(url + "/users/modifyguildboard", _data, mPostHeader))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                JsProtocol.JsReturnCode rc = JsReturn(www.text);
                if (rc.returncode > 0)
                {
                    if (_func != null)
                        _func();
                }
            }
        }
    }

    public static IEnumerator RequestGuildBoardUnRegist(object _object, Func_jsResponse _func)
    {
        byte[] _data = GenericToJsonByte(_object);
        using (WWW www = new WWW(url + "/users/unregistguildboard", _data, mPostHeader))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                JsProtocol.JsReturnCode rc = JsReturn(www.text);
                if (rc.returncode > 0)
                {
                    if (_func != null)
                        _func();
                }
            }
        }
    }
    #endregion

    #region 인증하기
    /// <summary>
    /// Passes the server's returncode through unchanged; when no reply arrives, the fixed code
    /// -50006 is passed instead, so the listener always gets exactly one call.
    /// </summary>
    public static IEnumerator RequestAuthAdd(object _object, System.Action<int> _func)
    {
        byte[] _data = GenericToJsonByte(_object);
        using (WWW www = new WWW(url + "/users/auth", _data, mPostHeader))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                JsReturnCode rc = JsReturn(www.text);
                if (_func != null)
                {
                    _func(rc.returncode);
                }
            }
            else
            {
                if (_func != null)
                    _func(-50006);
            }
        }
    }
    #endregion

    #region 유저 정보
    /// <summary>
    /// The players list sits under the top-level key "returncode", so the whole reply is read as a
    /// dictionary of _multiplaydatas rather than through JsReturn.
    /// </summary>
    public static IEnumerator RequestMultiPlayUserData(object _object, Func_jsResponse _func)
    {
        byte[] _data = GenericToJsonByte(_object);
        using (WWW www = new WWW(url + "/users/multiplayers", _data, mPostHeader))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                int count = 0;
                var readinfo  = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, JsonStruct._multiplaydatas>>(www.text);
                if (readinfo != null && readinfo.ContainsKey("returncode"))
                {
                    JsonStruct._multiplaydatas multi_play_datas = readinfo["returncode"];
                    // A missing or empty list skips the loop but still reaches _func below, so the
                    // callback runs after any received reply even when nothing was added.
                    if (multi_play_datas.multiplayers != null && multi_play_datas.multiplayers.Count > 0)
                    {
                        count = multi_play_datas.multiplayers.Count;
                        for (int i = 0; i < count; ++i)
                        {
                            JsonStruct._multiplaydata multi_play_data = multi_play_datas.multiplayers[i];
                            // Entries with a non-positive player id and the local player's own id
                            // are skipped, so only other players are added to the user data.
                            if (multi_play_data.playerid <= 0 ||
                                multi_play_data.playerid == (uint)SingletonBase<GameDataMng>.Inst.cur_player_id)
                            {
                                continue;
                            }

                            // The team field is overwritten by stage kind before the data is
                            // stored: a stage for which IsPvPStage is true gets STAGE_PVP, a party
                            // or days stage gets STAGE_RAID, and any other stage keeps the team
                            // value the server sent.
                            uint stage_index = (uint)multi_play_data.stageid;
                            if (_TABLE_STAGE.IsPvPStage(stage_index))
                            {
                                multi_play_data.data.team = (int)GameDefine.StageKindType.STAGE_PVP;
                            }
                            else if (_TABLE_STAGE.IsPartyStage(stage_index) || _TABLE_STAGE.IsDaysStage(stage_index))
                            {
                                multi_play_data.data.team = (int)GameDefine.StageKindType.STAGE_RAID;
                            }
                            SingletonBase<GameDataMng>.Inst.Add_USER_DATA(multi_play_data.data, true, true);
                        }
                    }
                }

                if(_func != null)
                    _func();
            }
        }
    }

    /// <summary>
    /// GET without a body. Each other player is registered as a tutorial character before its data
    /// is added, in the same order as the reply lists them.
    /// </summary>
    public static IEnumerator RequestTutorialPlayUserData(Func_jsResponse _func)
    {
        using (WWW www = new WWW(url + "/users/tutorialplayers"))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                int count = 0;
                var readinfo = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, JsonStruct._multiplaydatas>>(www.text);
                if (readinfo != null && readinfo.ContainsKey("returncode"))
                {
                    JsonStruct._multiplaydatas multi_play_datas = readinfo["returncode"];
                    if (multi_play_datas.multiplayers != null && multi_play_datas.multiplayers.Count > 0)
                    {
                        count = multi_play_datas.multiplayers.Count;
                        for (int i = 0; i < count; ++i)
                        {
                            JsonStruct._multiplaydata multi_play_data = multi_play_datas.multiplayers[i];
                            if (multi_play_data.playerid <= 0 ||
                                multi_play_data.playerid == (uint)SingletonBase<GameDataMng>.Inst.cur_player_id)
                            {
                                continue;
                            }

                            SingletonBase<TutorialMng>.Inst.Add_Tutorial_Multi_Character(multi_play_data.playerid);
                            SingletonBase<GameDataMng>.Inst.Add_USER_DATA(multi_play_data.data, true, true);
                        }
                    }
                }

                if (_func != null)
                    _func();
            }
            else
            {
                // A failed request shows an error box whose OK action is named OnSoftReboot,
                // targeting the SocketMng game object, instead of calling _func.
                UIMessagebox.MessageBox messagebox = new UIMessagebox.MessageBox();
                messagebox.strTitle = ScriptLocalization.Get("Error");
                messagebox.strMessage = ScriptLocalization.Get("FailConnectServer");
                messagebox.Type = UIMessagebox.TYPE.BASIC;
                messagebox.ButtonType = UIMessagebox.BUTTON_TYPE.OK;
                messagebox.strOkFuncName = "OnSoftReboot";
                messagebox.goTarget = SingletonBase<SocketMng>.Inst.gameObject;
                SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(messagebox);
            }
        }
    }

    /// <summary>
    /// A player id of 0 returns before any request is made. Otherwise the request runs as a
    /// coroutine on this instance, which must stay active until the reply arrives.
    /// </summary>
    public void RequestOtherUserLobby(uint dwPlayerID, int dwStageID)
    {
        if (dwPlayerID == 0)
            return;

        Dictionary<string, object> mainJson = new Dictionary<string, object>();
        mainJson.Add("playerid", dwPlayerID);
        mainJson.Add("stageid", dwStageID);
        StartCoroutine(RequestaUserData(mainJson, CallbackOtherUserLobby)); 
    }

    /// <summary>
    /// Receives the dictionary built by RequestaUserData, not text; a null or empty result ends
    /// here without opening anything.
    /// </summary>
    private void CallbackOtherUserLobby(object _arg)
    {
        var readinfo = _arg as Dictionary<string, JsonStruct._data>;
        if (readinfo == null || readinfo.Count == 0)
            return;

        // When the reply holds several entries, only the one First() yields is passed to
        // OtherUserLobby.
        SingletonBase<UIMng>.Inst.OtherUserLobby(readinfo.First().Value);
    }

    /// <summary>
    /// Unlike the other raw-argument requests, this one deserializes the profile into a
    /// string-to-_data dictionary before calling _func, so the callback must cast its argument to
    /// that type.
    /// </summary>
    public static IEnumerator RequestaUserData(object _object, Func_jsResponse_arg _func)
    {
        byte[] _data = GenericToJsonByte(_object);
        using (WWW www = new WWW(url + "/users/profile", _data, mPostHeader))
        {
            yield return www;
            
            if(string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                var js_user_datas = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, JsonStruct._data>>(www.text);

                if (_func != null)
                    _func(js_user_datas);
            }
        }
    }
    #endregion

    #region 보상캐시
    /// <summary>
    /// The listener always runs once: with the server's returncode after a reply, or with the
    /// initial -1 when the request failed or came back empty.
    /// </summary>
    public static IEnumerator RequestRewardCash(object _object, System.Action<int> listener)
    {
        byte[] _data = GenericToJsonByte(_object);
        using (WWW www = new WWW(url + "/users/packagereward", _data, mPostHeader))
        {
            yield return www;
            int returnCode = -1;
            if(string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                JsReturnCode rc = JsReturn(www.text);
                returnCode = rc.returncode;
            }

            if (listener != null)
                listener(returnCode);
        }
    }
    #endregion region

    #region 데일리리워드
    public static IEnumerator RequestDailyReward(System.Action<JsonStruct.DailyReward> listener )
    {
        // Builds the body by hand; as in string.Format, the doubled braces give literal braces, so
        // player 42 produces {"playerid":42}.
        string strText = StringMng.Format("{{\"playerid\":{0}}}", (uint)SingletonBase<GameDataMng>.Inst.cur_player_id);
        byte[] _data = System.Text.Encoding.UTF8.GetBytes(strText);
        using (WWW www = new WWW(url + "/users/packageboard", _data, mPostHeader))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                JsonStruct.DailyReward reward = null;
                // A parse failure is only logged, leaving reward null; that null is then stored in
                // m_DailyReward and passed to the listener, so both must accept null.
                try
                {
                    reward = Newtonsoft.Json.JsonConvert.DeserializeObject<JsonStruct.DailyReward>(www.text);
                }
                catch (System.Exception e)
                {
                    Debug.Log(e.Message);
                }
                
                SingletonBase<GameDataMng>.Inst.m_DailyReward = reward;
                if (listener != null)
                    listener(reward);

                // The lobby is notified through SendMessage only when it exists and is active; an
                // inactive lobby does not receive OnChangerDailyReward here.
                UILobby ui_lobby = SingletonBase<UIMng>.Inst.GetUI<UILobby>(UIMng.UIID.LOBBY);
                if (ui_lobby != null && ui_lobby.gameObject.activeSelf)
                    ui_lobby.SendMessage("OnChangerDailyReward");
            }
            else
            {
                // On a failed request the listener gets null, but m_DailyReward keeps its previous
                // value because it is not assigned on this path.
                if (listener != null)
                    listener(null);
            }
        }
    }
    #endregion

    #region 인박스
    public static IEnumerator RequestMails(System.Action listener, bool enableUpdateGUI = true)
    {
        string strText = StringMng.Format("{{\"playerid\":{0}}}", (uint)SingletonBase<GameDataMng>.Inst.cur_player_id);
        byte[] _data = System.Text.Encoding.UTF8.GetBytes(strText);
        using (WWW www = new WWW(url + "/users/mails", _data, mPostHeader))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                JsonStruct.Mails mails = null;
                try
                {
                    mails = Newtonsoft.Json.JsonConvert.DeserializeObject<JsonStruct.Mails>(www.text);
                }
                catch (System.Exception e)
                {
                    Debug.Log(e.Message);
                }

                // The local mails are cleared before adding, so a reply that fails to parse still
                // empties the list; a failed request skips this and keeps the old mails.
                SingletonBase<GameDataMng>.Inst.ClearMails(false);
                if (mails != null && mails.mails != null)
                {
                    SingletonBase<GameDataMng>.Inst.AddMails(mails.mails, true);
                }

                // The listener runs in both branches, so it fires once per call whatever the
                // outcome.
                if (listener != null)
                    listener();
            }
            else
            {
                if (listener != null)
                    listener();
            }

        }
    }
    #endregion

    #region 스테이지 랭킹
    /// <summary>
    /// The reply body is read as a bare JSON number; a failed request reports version 0 to the
    /// listener.
    /// </summary>
    public static IEnumerator RequestRankVersion(System.Action<int> listener)
    {
        using (WWW www = new WWW(url + "/users/rankingversion", null, mPostHeader))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                int version = Newtonsoft.Json.JsonConvert.DeserializeObject<int>(www.text);

                if (listener != null)
                    listener(version);
            }
            else
            {
                if (listener != null)
                    listener(0);
            }
        }
    }

    /// <summary>
    /// The reply is parsed twice, first for returncode and then in full as StageDatas; the listener
    /// gets the stages only for a positive code and null in every other case.
    /// </summary>
    public static IEnumerator RequestStageRank(Dictionary<string, object> mainJson, System.Action<JsonStruct.StageDatas> listener)
    {
        byte[] _data = GenericToJsonByte(mainJson);
        using (WWW www = new WWW(url + "/users/getstagerank", _data, mPostHeader))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                JsReturnCode rc = JsReturn(www.text);
                if (rc != null && rc.returncode > 0)
                {
                    JsonStruct.StageDatas stages = Newtonsoft.Json.JsonConvert.DeserializeObject<JsonStruct.StageDatas>(www.text);
                    if (listener != null)
                        listener(stages);
                }
                else
                {
                    if (listener != null)
                        listener(null);
                }
            }
            else
            {
                if (listener != null)
                    listener(null);
            }
        }
    }
    #endregion

    #region 길드전 랭킹
    /// <summary>
    /// The arena data sits under the key "returncode". A failed request passes null, but a reply
    /// that lacks that key calls no listener at all.
    /// </summary>
    public static IEnumerator RequestArenaRank(Dictionary<string, object> mainJson, System.Action<JsonStruct._arenas> listener)
    {
        byte[] _data = GenericToJsonByte(mainJson);
        using (WWW www = new WWW(url + "/users/arenas", _data, mPostHeader))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                var readinfo = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, JsonStruct._arenas>>(www.text);
                if (readinfo != null && readinfo.ContainsKey("returncode"))
                {
                    JsonStruct._arenas arenas = readinfo["returncode"];
                    if (listener != null)
                        listener(arenas);
                }
            }
            else
            {
                if (listener != null)
                    listener(null);
            }
        }
    }
    #endregion

    #region 공성전 기록
    /// <summary>
    /// Same shape as the arena request: data under the "returncode" key, null on a failed request,
    /// and no call when a reply lacks the key.
    /// </summary>
    public static IEnumerator RequestSiegeRecord(Dictionary<string, object> mainJson, System.Action<JsonStruct.SiegeRecords> listener)
    {
        byte[] _data = GenericToJsonByte(mainJson);
        using (WWW www = new WWW(url + "/users/siegewarrecord", _data, mPostHeader))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                var readinfo = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, JsonStruct.SiegeRecords>>(www.text);
                if (readinfo != null && readinfo.ContainsKey("returncode"))
                {
                    JsonStruct.SiegeRecords siege_records = readinfo["returncode"];
                    if (listener != null)
                        listener(siege_records);
                }
            }
            else
            {
                if (listener != null)
                    listener(null);
            }
        }
    }
    #endregion

    #region PackageList
    public static IEnumerator RequestPackageList(System.Action listener )
    {
        // Posts an empty JSON object, {}. The listener is handed to ParsePackage, which decides
        // when to call it; on a failed request it is never called.
        object _object = new Dictionary<string, object>();
        byte[] _data = GenericToJsonByte(_object);
        using (WWW www = new WWW(url + "/users/loadtoolpackagetable2", _data, mPostHeader))
        {
            yield return www;
            
            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                SingletonBase<GameDataMng>.Inst.mPackageInfoMng.ParsePackage(www.text, listener);
            }

        }
    }

    /// <summary>
    /// Builds a body holding the player and package ids; the listener receives the raw text, while
    /// a failed request shows the localized text of error-table row 50006 instead.
    /// </summary>
    public static IEnumerator RequestPackageCount(uint playerid, uint packageid, System.Action<string> listener)
    {
        Dictionary<string, object> mainJson = new Dictionary<string, object>();
        mainJson.Add("playerid", playerid);
        mainJson.Add("packageid", packageid);
        object _object = mainJson;
        byte[] _data = GenericToJsonByte(_object);
        using (WWW www = new WWW(url + "/users/getpackagecount", _data, mPostHeader))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                if (listener != null)
                {
                    listener(www.text);
                }
            }
            else
            {
                _TABLE_ERRORMESSAGE tb_error = TableManager.Inst.m_TABLE_ERRORMESSAGE[50006];
                SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(ScriptLocalization.Get(tb_error.szText));
            }
        }
    }

    /// <summary>
    /// The listener is passed to ParsePackageTableList, which controls when it runs; a failed
    /// request calls nothing.
    /// </summary>
    public static IEnumerator RequestPackageTable(object _object, System.Action listener )
    {
        byte[] _data = GenericToJsonByte(_object);
        using (WWW www = new WWW(url + "/users/packagetables", _data, mPostHeader))
        {
            yield return www;
            
            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                SingletonBase<GameDataMng>.Inst.mPackageInfoMng.ParsePackageTableList(www.text, listener);
            }

        }
    }


    /// <summary>
    /// The listener is passed on to ParsePackageList; nothing here calls it directly.
    /// </summary>
    public static IEnumerator RequestPackage(object _object, System.Action listener)
    {
        byte[] _data = GenericToJsonByte(_object);
        using (WWW www = new WWW(url + "/users/packages", _data, mPostHeader))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                SingletonBase<GameDataMng>.Inst.mPackageInfoMng.ParsePackageList(www.text , listener);
            }
        }
    }
    #endregion

    #region Shop Package
    /// <summary>
    /// The listener is passed to ParseShopPackage; a failed request leaves it uncalled.
    /// </summary>
    public static IEnumerator RequestShopPackage(object _object,  System.Action listener)
    {
        byte[] _data = GenericToJsonByte(_object);
        using (WWW www = new WWW(url + "/users/shoppackage", _data ,mPostHeader))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                SingletonBase<GameDataMng>.Inst.mPackageInfoMng.ParseShopPackage(www.text, listener);
            }
        }
    }

    #endregion

    #region 쿠폰
    /// <summary>
    /// The listener gets the server's returncode only after a reply; a failed request produces no
    /// call.
    /// </summary>
    public static IEnumerator RequestCoupon(object _object, System.Action<int> listener)
    {
        byte[] _data = GenericToJsonByte(_object);
        using (WWW www = new WWW(url + "/users/coupon", _data, mPostHeader))
        {
            yield return www;
           
            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                JsReturnCode rc = JsReturn(www.text);

                if (listener != null)
                    listener(rc.returncode);
            }
        }
    }
    #endregion

    /// <summary>
    /// Holds the one member JsReturn reads from replies; deserializing into it ignores every other
    /// field.
    /// </summary>
    public class JsReturnCode
    {
        public int returncode;
    }

    #region 길드전
    /// <summary>
    /// Important UI input is re-enabled as soon as the reply arrives, before its outcome is
    /// checked, so it happens on success, on error codes and on a failed request alike.
    /// </summary>
    public static IEnumerator RequestGuildwarmatching( object _object)
    {
        byte[] _data = GenericToJsonByte(_object);
        using (var www = new WWW(url + "/users/guildwarmatching", _data, mPostHeader))
        {
            yield return www;
            SingletonBase<UIMng>.Inst.OnImportantEnable(true);
            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                JsReturnCode rc = JsReturn(www.text);
                // A positive code parses the war info and opens the GUILDWAR_START lobby state.
                if(rc.returncode > 0)
                {
                    SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.ParseGuildwarInfo(www.text);
                    UILobbyTop.OnClickLobbyTopUI(UILobbyTop.LOBBY_STATE.GUILDWAR_START);
                }
                else if (rc.returncode == -70007 || rc.returncode == -70002)
                {
                    SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.ParseGuildwarInfo(www.text);

                    if (rc.returncode == -70002)
                        SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(ScriptLocalization.Get("GuildwarError_MemberCount"));
                    else if (rc.returncode == -70007)
                        SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(ScriptLocalization.Get("GuildwarError_NotMatch"));

                    UILobbyTop.OnClickLobbyTopUI(UILobbyTop.LOBBY_STATE.GUILDWAR_START);
                }
                else
                    SingletonBase<SocketMng>.Inst.PacketManager.checkErrorCode(0, rc.returncode);
            }
        }
    }

    //----------------------------------------------------------------
    public static IEnumerator RequestGuildwarboardinfo(object _object)    // 길드전 정보
    {
        // Stores the board info only for a positive returncode; other codes and failed requests
        // change nothing.
        byte[] _data = GenericToJsonByte(_object);
        using (WWW www = new WWW(url + "/users/guildwarboard", _data, mPostHeader))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                JsReturnCode rc = JsReturn(www.text);
                if (rc.returncode > 0)
                {
                    SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.ParseGuildwarboardInfo(www.text);
                }
            }
        }
    }
    //----------------------------------------------------------------
    public static IEnumerator RequestGuildwarRankinfo(object _object)
    {
        // A positive returncode parses the ranking and then switches the lobby top bar to
        // GUILDWARRANKING; parsing comes first so the ranking state opens on fresh data.
        byte[] _data = GenericToJsonByte(_object);
        using (WWW www = new WWW(url + "/users/guildwarrank", _data, mPostHeader))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                JsReturnCode rc = JsReturn(www.text);
                if (rc.returncode > 0)
                {
                    SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.ParseGuildwarRankInfo(www.text);
                    UILobbyTop.OnClickLobbyTopUI(UILobbyTop.LOBBY_STATE.GUILDWARRANKING);
                }
            }
        }
    }
    //---------------------------------------------------------------
    public static IEnumerator RequestGuildwarbuff( object _object )
    {
        // Posts to the guildwarmanage endpoint and parses the reply as buff data only for a
        // positive returncode.
        byte[] _data = GenericToJsonByte(_object);
        using (WWW www = new WWW(url + "/users/guildwarmanage", _data, mPostHeader))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                JsReturnCode rc = JsReturn(www.text);
                if (rc.returncode > 0)
                {
                    SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.ParseGuildwarbuff(www.text);
                }
            }
        }
    }
    //---------------------------------------------------------------
    public static IEnumerator RequestClickGuildwar_findGuild(object _object)
    {
        // On a positive returncode the reply text goes to click_findGuild; other codes are ignored
        // without a message.
        byte[] _data = GenericToJsonByte(_object);
        using (WWW www = new WWW(url + "/users/findguildinfo", _data, mPostHeader))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                JsReturnCode rc = JsReturn(www.text);
                if (rc.returncode > 0)
                {
                    SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.click_findGuild(www.text);
                }
            }
        }
    }
    #endregion

    #region 간략 스테이지 정보
    public void RequestSimpleStageInfo(System.Action _func, int _stage_table_index, int team_slot = -1)
    {
        // The next allowed request time for this stage is set to ten minutes from now before the
        // request is sent, so it is set even if the request later fails; a call at time T stores T
        // plus 10 minutes under _stage_table_index.
        SingletonBase<GameDataMng>.Inst.m_StageInfoRequestTime[_stage_table_index] = System.DateTime.Now.AddMinutes(10);

        Dictionary<string, object> mainJson = new Dictionary<string, object>();

        mainJson.Add("playerid", (uint)SingletonBase<GameDataMng>.Inst.cur_player_id);
        mainJson.Add("stageid", (uint)_stage_table_index);

        // The teamslot key is sent only for a non-negative slot; the default of -1 omits it from
        // the body.
        if (team_slot >= 0)
            mainJson.Add("teamslot", team_slot);

        StartCoroutine(ParseSimpleStageInfo(mainJson, _func));

    }

    /// <summary>
    /// The endpoint path comes from JsContents.JS_SIMPLE_STAGEINFO, and the reply is read as a
    /// dictionary of stage-info lists.
    /// </summary>
    public IEnumerator ParseSimpleStageInfo(object _object, System.Action _func)
    {
        byte[] _data = GenericToJsonByte(_object);
        using (WWW www = new WWW(url + JsContents.JS_SIMPLE_STAGEINFO, _data, mPostHeader))
        {
			yield return www;

            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
			{
                var readinfo = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, List<JsonStruct.SimpleFriendStageInfo>>>(www.text);
                // _func runs only when the reply has a "friendstages" key, and then even if the
                // list is empty; a reply without the key or a failed request never calls it.
                if (readinfo != null && readinfo.ContainsKey("friendstages"))
                {
                    List<JsonStruct.SimpleFriendStageInfo> StageInfo_list = readinfo["friendstages"];
                    if (StageInfo_list != null && StageInfo_list.Count > 0)
                    {
                        for (int i = 0; i < StageInfo_list.Count; ++i)
                        {
                            JsonStruct.SimpleFriendStageInfo info = StageInfo_list[i];

                            // Null list items are skipped; every other item is added through
                            // Add_USER_STAGE_DATA in the order the reply lists them.
                            if (info != null)
                                SingletonBase<GameDataMng>.Inst.Add_USER_STAGE_DATA(info);
                        }
                    }

                    if (_func != null)
                        _func();
                }
			}
		}
	}
    #endregion

    #region InApp Billing
    /// <summary>
    /// The reply text is logged and passed to _func unparsed; a failed request shows
    /// FailedPurchaseItem and does not call _func.
    /// </summary>
    public static IEnumerator RequestInAppBilling(object _object, System.Action<string> _func)
    {
        byte[] _data = GenericToJsonByte(_object);
        string address = url;
        address += "/users/iabverifier2";
        using (WWW www = new WWW(address, _data, mPostHeader))
        {
            yield return www;
            
            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                Debug.Log(www.text);

                if (_func != null)
                    _func(www.text);
            }
            else
            {
                SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(ScriptLocalization.Get("FailedPurchaseItem"));
            }
        }
    }
    #endregion

    #region 닉네임 체크
    /// <summary>
    /// On a failed request the error box's OK action is the caller's funcName, targeting the
    /// SocketMng game object, so each caller chooses what runs after the error; the message text
    /// comes from error-table row 50006.
    /// </summary>
    public static IEnumerator RequestNameCheck(object _object, System.Action<string> _func, string funcName)
    {
        byte[] _data = GenericToJsonByte(_object);
        using (WWW www = new WWW(url + "/users/nickname2", _data, mPostHeader))
        {
            yield return www;
            
            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                if (_func != null)
                    _func(www.text);
            }
            else
            {
                _TABLE_ERRORMESSAGE tb_error = TableManager.Inst.m_TABLE_ERRORMESSAGE[50006];
                UIMessagebox.MessageBox messagebox = new UIMessagebox.MessageBox();
                messagebox.strTitle = ScriptLocalization.Get("Error");
                messagebox.strMessage = ScriptLocalization.Get(tb_error.szText);
                messagebox.Type = UIMessagebox.TYPE.BASIC;
                messagebox.ButtonType = UIMessagebox.BUTTON_TYPE.OK;
                messagebox.strOkFuncName = funcName;
                messagebox.goTarget = SingletonBase<SocketMng>.Inst.gameObject;

                SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(messagebox);
            }
            
        }
    }
    #endregion region

    #region 이벤트
    /// <summary>
    /// Posts an empty JSON object and hands both the reply and _func to ParseEventSchedule; a
    /// failed request shows the localized text of error-table row 50006 and never calls _func.
    /// </summary>
    public static IEnumerator RequestEventSchedule(System.Action _func)
    {
        Dictionary<string, object> _object = new Dictionary<string, object>();
        byte[] _data = GenericToJsonByte(_object);
        using (WWW www = new WWW(url + "/users/eventschedule", _data, mPostHeader))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error) && (!string.IsNullOrEmpty(www.text)))
            {
                SingletonBase<GameDataMng>.Inst.mEventScheduleMng.ParseEventSchedule(www.text, _func);
            }
            else
            {
                _TABLE_ERRORMESSAGE tb_error = TableManager.Inst.m_TABLE_ERRORMESSAGE[50006];
                SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(ScriptLocalization.Get(tb_error.szText));
            }
        }
    }
    #endregion
}
