/*
 * Drives the friend screen, with its game-friend, follow (permit/request), recommend/find and
 * invite tabs plus the Google and Facebook social actions. OnEnable subscribes handlers to the
 * friend manager's response events, requests the game friend list and refreshes the social login
 * labels; OnDisable removes the same handlers. Every list is drawn through UIReuseTable:
 * ResetTable sets the table's valuecount from the size of the matching sorted list and then calls
 * ResetPosition or Reposition. The recommend tab merges server recommendations with Google and
 * Facebook friends into FT_RECOMMEND_SOCIAL, filtered by CheckRegistCondition. Three renewal flags
 * decide whether a tab click re-sends the random, Google or Facebook request or reuses data
 * already loaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static JalbeRix.Enum;
using Newtonsoft.Json;
using static JsonStruct;

public class UIFriendlist : UIBase
{
	#region member field

	#region public

    /// <summary>
    /// Shows the game friend count as "n/50"; written by SetListCount.
    /// </summary>
    public UILabel mListCount;
	/// <summary>
	/// Shared by the permit and request sub-lists, each written as "n/25" by SetListCount.
	/// </summary>
	public UILabel mPermitCount;
    /// <summary>
    /// Written only by UpdateSocialInviteCount.
    /// </summary>
    public UILabel mSocialInviteCount;
    /// <summary>
    /// Input read by OnClickFriendFind, which always clears it after reading a non-empty value.
    /// </summary>
    public UILabel mFriendFind_NickName;

    /// <summary>
    /// Holds the FT_GAME list; its row count comes from the sorted FT_GAME list in ResetTable.
    /// </summary>
    public UIReuseTable mUIList_table;
	/// <summary>
	/// One table serves both FT_PERMIT and FT_REQUEST; mList_PermitOrRequest records which of the
	/// two it shows.
	/// </summary>
	public UIReuseTable mUIPermit_table;
    /// <summary>
    /// One table serves FT_RECOMMEND_SOCIAL, FT_RECOMMEND and FT_FIND; the last callback to run
    /// decides its contents.
    /// </summary>
    public UIReuseTable mUIRecommend_table;
    /// <summary>
    /// Only repositioned by Callback_SetFriendList_Invite; no method here sets its valuecount.
    /// </summary>
    public UIReuseTable mUIInvite_table;

    public UIToggle mTBList;
	public UIToggle mTBFollow;
	public UIToggle mTBPermit;
	public UIToggle mTBRequest;
    public UIToggle mTBInvite;
    /// <summary>
    /// On means sort by name and off means sort by last time; read in OnClickSort.
    /// </summary>
    public UIToggle mTBSort;

    /// <summary>
    /// Shown while the friend manager reports a new friend request, and updated by
    /// CheckFriendRequest.
    /// </summary>
    public GameObject newFriendMark;
    /// <summary>
    /// Text and color set by CheckSocialLogin, together with mFacebookLogin.
    /// </summary>
    public UILabel mGoogleLogin;
    public UILabel mFacebookLogin;
    #endregion
    
    #region private

    /// <summary>
    /// While true, OnClickRenewalFriends keeps the renewal flags and FT_RECOMMEND_SOCIAL data. It
    /// starts true, and OnClickFollow sets it true around its own renewal call, then false. After
    /// that the renewal button forces fresh requests.
    /// </summary>
    private bool bFollowButton = true;
    /// <summary>
    /// When true, the next OnClickRequestRandomFriends call sends a server request and clears the
    /// flag. While false, that call rebuilds from cached data.
    /// </summary>
    private bool bRecommend_Renewal = true;
    /// <summary>
    /// Same gate as bRecommend_Renewal, for the Facebook friend request; OnClickRenewalFriends sets
    /// all three flags back to true.
    /// </summary>
    private bool bFacebook_Renewal = true;
    private bool bGoogle_Renewal = true;

    #endregion

    //friend list type
    public FriendInfoMng.FriendType mList_PermitOrRequest = FriendInfoMng.FriendType.FT_PERMIT;
    /// <summary>
    /// Set by the recommend, recommend-social and find callbacks to record which list
    /// mUIRecommend_table last received.
    /// </summary>
    public FriendInfoMng.FriendType mList_RecommendOrFind = FriendInfoMng.FriendType.FT_RECOMMEND;

    #endregion

    #region member method
    /// <summary>
    /// Awake()
    /// </summary>
    private void Awake()
    {
        // Awake runs before the first OnEnable, so the screen ID is set before the base class
        // enable logic sees it.
        m_UIID = UIMng.UIID.FRIEND_LIST;
    }

    protected override void OnEnable()
    {
        // Logs a screen view each time the panel is enabled, not only on first creation.
        SingletonBase<GoogleAnalytics>.Inst.LogScreen("친구", "UIFriendList");
        base.OnEnable();

        // Two handlers on the same event run in subscription order: the new-request mark is
        // updated, then the game list is redrawn. These += calls are matched one for one by the -=
        // calls in OnDisable, so re-enabling does not stack handlers.
        GameDataMng.Inst.mFriendInfoMng.CBL_Response_Game_Permit += CheckFriendRequest;
        GameDataMng.Inst.mFriendInfoMng.CBL_Response_Game_Permit += Callback_SetFriendList_Game;
        GameDataMng.Inst.mFriendInfoMng.CB_Response_Random_Friend += Callback_SetFriendList_Recommend_Social; //추천 친구 리스트 받아오기
        GameDataMng.Inst.mFriendInfoMng.CB_Response_Find_Friend += Callback_SetFriendList_Find;     //친구 찾기

        // Sent after the subscriptions above, so a response delivered through those events already
        // finds its handlers attached.
        SingletonBase<GameDataMng>.Inst.mFriendInfoMng.RequestSimpleGameFriendList(true);

        CheckSocialLogin();
        SingletonBase<GameDataMng>.Inst.mFriendInfoMng.SocialInvitedInfo();
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // Checked before unsubscribing, so disabling the panel while the data manager is absent
        // does not touch a missing instance.
        if (GameDataMng.Get)
        {
            GameDataMng.Get.mFriendInfoMng.CBL_Response_Game_Permit -= CheckFriendRequest;
            GameDataMng.Get.mFriendInfoMng.CBL_Response_Game_Permit -= Callback_SetFriendList_Game;
            GameDataMng.Get.mFriendInfoMng.CB_Response_Random_Friend -= Callback_SetFriendList_Recommend_Social; //추천 친구 리스트 받아오기
            GameDataMng.Get.mFriendInfoMng.CB_Response_Find_Friend -= Callback_SetFriendList_Find;     //친구 찾기
            // This is a single-assigned callback slot rather than an event, so it is cleared
            // outright. OnClickRequestGoogleFriends and OnClickRequestFacebookFriends store this
            // screen's methods in it.
            GameDataMng.Get.mFriendInfoMng.CB_Response_Social_Friend = null;
        }
    }

    /// <summary>
    /// For each provider, the label shows "MainAccount" in yellow when the provider is
    /// authenticated and is the main account. It shows "logout" in white when authenticated but not
    /// main, and "login" otherwise. The login branch changes only the text, so the label keeps
    /// whatever color it had before.
    /// </summary>
    public void CheckSocialLogin()
    {
        // If either label is unassigned, neither is updated.
        if(mGoogleLogin == null || mFacebookLogin == null)
        {
            return;
        }

        if (SingletonBase<GameDataMng>.Inst.mSocialMng.IsAuthentication(eAUTHTYPE.AUTHTYPE_GOOGLEPLUS))
        {
            if (SingletonBase<GameDataMng>.Inst.mSocialMng.MainSocialType() == eAUTHTYPE.AUTHTYPE_GOOGLEPLUS)
            {
                mGoogleLogin.text = I2.Loc.ScriptLocalization.Get("MainAccount");
                mGoogleLogin.color = Color.yellow;
            }
            else
            {
                mGoogleLogin.text = I2.Loc.ScriptLocalization.Get("logout");
                mGoogleLogin.color = Color.white;
            }
            
        }
        else
        {
            mGoogleLogin.text = I2.Loc.ScriptLocalization.Get("login");            
        }

        if (SingletonBase<GameDataMng>.Inst.mSocialMng.IsAuthentication(eAUTHTYPE.AUTHTYPE_FACEBOOK))
        {
            if (SingletonBase<GameDataMng>.Inst.mSocialMng.MainSocialType() == eAUTHTYPE.AUTHTYPE_FACEBOOK)
            {
                mFacebookLogin.text = I2.Loc.ScriptLocalization.Get("MainAccount");
                mFacebookLogin.color = Color.yellow;
            }
            else
            {
                mFacebookLogin.text = I2.Loc.ScriptLocalization.Get("logout");
                mFacebookLogin.color = Color.white;
            }            
        }
        else
        {
            mFacebookLogin.text = I2.Loc.ScriptLocalization.Get("login");            
        }
    }

    /// <summary>
    /// Passed as the callback of the logout confirmation box; it ignores the argument and only
    /// refreshes the labels.
    /// </summary>
    public void ResponseLogout(object _arg)
    {
        CheckSocialLogin();
    }
    /// <summary>
    /// Does nothing when Google is the main account, since that label reads "MainAccount". When
    /// Google is already authenticated, it asks for logout confirmation. Otherwise it logs in and
    /// then links the account through RequestAuthAdd.
    /// </summary>
    public void GoogleFriendLogin()
    {
        if (SingletonBase<GameDataMng>.Inst.mSocialMng.MainSocialType() == eAUTHTYPE.AUTHTYPE_GOOGLEPLUS)
        {
            return;
        }

        if (SingletonBase<GameDataMng>.Inst.mSocialMng.IsAuthentication(eAUTHTYPE.AUTHTYPE_GOOGLEPLUS) == true)
        {            
            SingletonBase<GameDataMng>.Inst.mSocialMng.SocialFriendLogoutMessagebox(eAUTHTYPE.AUTHTYPE_GOOGLEPLUS, ResponseLogout);
        }
        else
        {
            SingletonBase<GameDataMng>.Inst.mSocialMng.Login(eAUTHTYPE.AUTHTYPE_GOOGLEPLUS, (bool bReturn) =>
                {
                    // The login callback can arrive after the panel is destroyed, and Unity
                    // reports a destroyed component as equal to null, so the method stops here.
                    if (this == null)
                    {
                        return;
                    }
                    
                    // bReturn is not checked; RequestAuthAdd runs whenever a Google social object
                    // exists, and the labels are refreshed in any case.
                    MgSocial tmpGoogle = SingletonBase<GameDataMng>.Inst.mSocialMng.GetSocial(eAUTHTYPE.AUTHTYPE_GOOGLEPLUS);
                    if (tmpGoogle != null)
                    {
                        SingletonBase<GameDataMng>.Inst.mSocialMng.RequestAuthAdd(tmpGoogle);
                    }
                    CheckSocialLogin();
                }
            );
        }
    }
    /// <summary>
    /// Mirrors GoogleFriendLogin for Facebook: no action when Facebook is the main account, logout
    /// confirmation when authenticated, otherwise login followed by RequestAuthAdd.
    /// </summary>
    public void FacebookFriendLogin()
    {
        if (SingletonBase<GameDataMng>.Inst.mSocialMng.MainSocialType() == eAUTHTYPE.AUTHTYPE_FACEBOOK)
        {
            return;
        }

        if (SingletonBase<GameDataMng>.Inst.mSocialMng.IsAuthentication(eAUTHTYPE.AUTHTYPE_FACEBOOK) == true)
        {
            SingletonBase<GameDataMng>.Inst.mSocialMng.SocialFriendLogoutMessagebox(eAUTHTYPE.AUTHTYPE_FACEBOOK, ResponseLogout);
        }
        else
        {
            SingletonBase<GameDataMng>.Inst.mSocialMng.Login(eAUTHTYPE.AUTHTYPE_FACEBOOK, (bool bReturn) =>
                {
                    if (this == null)
                    {
                        return;
                    }
                    
                    MgSocial tmpFacebook = SingletonBase<GameDataMng>.Inst.mSocialMng.GetSocial(eAUTHTYPE.AUTHTYPE_FACEBOOK);
                    if (tmpFacebook != null)
                    {
                        SingletonBase<GameDataMng>.Inst.mSocialMng.RequestAuthAdd(tmpFacebook);
                    }
                    CheckSocialLogin();
                }
            );            
        }
    }

    /// <summary>
    /// The bool is unused. It lets this method be subscribed to CBL_Response_Game_Permit next to
    /// Callback_SetFriendList_Game, which takes the same bool.
    /// </summary>
    void CheckFriendRequest(bool bReSet = true)
    {
        if (newFriendMark != null)
        {
            if (SingletonBase<GameDataMng>.Inst.mFriendInfoMng.IsNewFriendRequest() == true)
            {
                newFriendMark.SetActive(true);
            }
            else
            {
                newFriendMark.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 정렬 방식 토클
    /// </summary>
    public void OnClickSort()
    {
        if(mTBSort == null)
        {
            return;
        }

        // The sort type is stored on UIMng first, then the friend manager re-sorts and the game
        // table is redrawn with a scroll reset (default true).
        if (mTBSort.value == true)
        {
            SingletonBase<UIMng>.Inst.mSortType = UIMng.FriendSortType.FST_NAME;
        }
        else
        {
            SingletonBase<UIMng>.Inst.mSortType = UIMng.FriendSortType.FST_LASTTIME;
        }
        SingletonBase<GameDataMng>.Inst.mFriendInfoMng.SortFriendList(FriendInfoMng.FriendType.FT_MAX);

        Callback_SetFriendList_Game();
    }

    /// <summary>
    /// No-op when the label is unassigned; otherwise shows the count as plain digits, so 3 becomes
    /// "3".
    /// </summary>
    public void UpdateSocialInviteCount(int _count)
    {
        if(mSocialInviteCount == null)
        {
            return;
        }

        mSocialInviteCount.text = _count.ToString();
    }

	//리스트 조작 함수

	/// <summary>
	/// 게임 친구 토글
	/// </summary>
	/// <param name="value"></param>
	public void OnChangeList(bool value = true)
	{
		// Sets the toggle from code; the Unity null check skips an unassigned toggle. This family
		// of OnChange methods defaults to switching the tab on.
		if (mTBList)
		{
			mTBList.value = value;
        }
	}

	/// <summary>
	/// 관심 친구 토글
	/// </summary>
	/// <param name="value"></param>
	public void OnChangeFollow(bool value = true)
	{
		if (mTBFollow)
		{
			mTBFollow.value = value;
		}
	}

	/// <summary>
	/// 친구 신청 목록 토글
	/// </summary>
	/// <param name="value"></param>
	public void OnChangePermit(bool value = true)
	{
		if (mTBPermit)
		{
			mTBPermit.value = value;
		}
	}

	/// <summary>
	/// 수락 대기 목록 토글
	/// </summary>
	/// <param name="value"></param>
	public void OnChangeRequest(bool value = true)
	{
		if (mTBRequest)
		{
			mTBRequest.value = value;
		}
	}

    /// <summary>
    /// 초대 목록 토글
    /// </summary>
    /// <param name="value"></param>
    public void OnChangeInvite(bool value = true)
    {
        if (mTBInvite)
        {
            mTBInvite.value = value;
        }
    }

	/// <summary>
	/// 게임 친구 리스트 버튼 클릭 이벤트
	/// </summary>
	public void OnClickList()
	{
		// Toggle callbacks also fire when a tab is switched off, so the method acts only when this
		// toggle is on.
		if (mTBList && mTBList.value)
		{
            SingletonBase<UIMng>.Inst.mFriendTabType = UIMng.FriendTabType.FTT_GAME;

			// Passes false so the table is repositioned rather than reset when returning to this
			// tab.
			Callback_SetFriendList_Game(false);
		}
	}

	/// <summary>
	/// 관심 친구 리스트 버튼 클릭 이벤트
	/// </summary>
	public void OnClickFollow()
	{
		// Reopens whichever of permit or request was chosen last, updates its count and refreshes
		// recommendations. Raising bFollowButton for the duration makes OnClickRenewalFriends
		// reuse already loaded data instead of clearing it.
		if (mTBFollow && mTBFollow.value )
		{
			SingletonBase<UIMng>.Inst.mFriendTabType = UIMng.FriendTabType.FTT_FOLLOW;

			ResetTable(mUIPermit_table, mList_PermitOrRequest, true);

			SetListCount(mList_PermitOrRequest);

			bFollowButton = true;

			//친구 정보 갱신
			OnClickRenewalFriends();

            bFollowButton = false;
        }
	}

	/// <summary>
	/// 친구 신청 목록 버튼 클릭 이벤트
	/// </summary>
	public void OnCheckPermit()
	{
        if (mTBPermit && mTBPermit.value )
        {
            // Recorded so that OnClickFollow reopens this sub-list the next time the follow tab is
            // shown.
            mList_PermitOrRequest = FriendInfoMng.FriendType.FT_PERMIT;
			ResetTable(mUIPermit_table, FriendInfoMng.FriendType.FT_PERMIT, true);

			SetListCount(FriendInfoMng.FriendType.FT_PERMIT);
        }
	}

	/// <summary>
	/// 수락 대기 목록 버튼 클릭 이벤트
	/// </summary>
	public void OnCheckRequest()
	{
        if (mTBRequest && mTBRequest.value )
        {
            // Same pattern as OnCheckPermit, for the request sub-list.
            mList_PermitOrRequest = FriendInfoMng.FriendType.FT_REQUEST;
			ResetTable(mUIPermit_table, FriendInfoMng.FriendType.FT_REQUEST, true);

			SetListCount(FriendInfoMng.FriendType.FT_REQUEST);
        }
	}

    /// <summary>
    /// 초대하기 목록 버튼 클릭 이벤트
    /// </summary>
    public void OnClickInvite()
    {
        // Google friends are fetched only when Google is authenticated; otherwise the invite table
        // is left as it was.
        if (mTBInvite && mTBInvite.value)
        {
            SingletonBase<UIMng>.Inst.mFriendTabType = UIMng.FriendTabType.FTT_INVITE;

            if (SingletonBase<GameDataMng>.Inst.mSocialMng.IsAuthentication(eAUTHTYPE.AUTHTYPE_GOOGLEPLUS))
            {
                OnClickRequestGoogleFriends(Callback_SetFriendList_Invite);
            }
        }
    }

    /// <summary>
    /// The first call after a renewal sends the random-friend request. Its response handler,
    /// subscribed in OnEnable, is Callback_SetFriendList_Recommend_Social. Later calls rebuild the
    /// recommend list from data already held.
    /// </summary>
    public void OnClickRequestRandomFriends()
    {
        if (bRecommend_Renewal == true)
        {
            SingletonBase<GameDataMng>.Inst.mFriendInfoMng.RequestSimpleRandomFriendList(true);
            bRecommend_Renewal = false;
        }
        else
        {
            Callback_SetFriendList_Recommend_Social();
        }
    }

    /// <summary>
    /// When renewal is pending, _response is stored in the friend manager's shared social callback
    /// slot before the request is sent; the completion lambda passed to RequestSocialFriends
    /// ignores its result. Otherwise _response(true) is called immediately, and a null _response is
    /// skipped.
    /// </summary>
    public void OnClickRequestFacebookFriends(FriendInfoMng.Func_Response _response = null)
    {
        if (bFacebook_Renewal == true)
        {
            SingletonBase<GameDataMng>.Inst.mFriendInfoMng.CB_Response_Social_Friend = _response;
            SingletonBase<GameDataMng>.Inst.mSocialMng.RequestSocialFriends(eAUTHTYPE.AUTHTYPE_FACEBOOK, (bool result) => { return; });
            bFacebook_Renewal = false;
        }
        else
        {
            if (_response != null)
            {
                _response(true);
            }
        }
    }

    public void OnClickRequestGoogleFriends(FriendInfoMng.Func_Response _response = null)
    {
        if (bGoogle_Renewal == true)
        {
            // Google and Facebook write the same callback slot, so when both requests are sent the
            // later assignment is the one kept. OnClickRenewalFriends passes the same method to
            // both.
            SingletonBase<GameDataMng>.Inst.mFriendInfoMng.CB_Response_Social_Friend = _response;
            SingletonBase<GameDataMng>.Inst.mSocialMng.RequestSocialFriends(eAUTHTYPE.AUTHTYPE_GOOGLEPLUS, (bool result) => { return; });
            bGoogle_Renewal = false;
        }
        else
        {     
            if (_response != null)
            {
                _response(true);
            }
        }
    }

    /// <summary>
    /// Example: after the follow tab has been opened once, bFollowButton is false, so pressing
    /// renewal sets all three flags, clears FT_RECOMMEND_SOCIAL and re-sends each authenticated
    /// social request plus the random request. When called from OnClickFollow, the flags are kept,
    /// so already loaded sources call Callback_SetFriendList_Recommend_Social directly, up to three
    /// times.
    /// </summary>
    public void OnClickRenewalFriends()
    {        
        if (bFollowButton == false)
        {
            bRecommend_Renewal = true;
            bFacebook_Renewal = true;
            bGoogle_Renewal = true;

            // Needed because Callback_SetFriendList_Recommend_Social only adds entries; without
            // clearing, players from an earlier fetch would stay in the list.
            SingletonBase<GameDataMng>.Inst.mFriendInfoMng.ClearAllData(FriendInfoMng.FriendType.FT_RECOMMEND_SOCIAL);
        }

        //구글 친구 목록 갱신
        if (SingletonBase<GameDataMng>.Inst.mSocialMng.IsAuthentication(eAUTHTYPE.AUTHTYPE_GOOGLEPLUS))
        {
            OnClickRequestGoogleFriends(Callback_SetFriendList_Recommend_Social);
        }
     
        //페이스북 친구 목록 갱신
        if (SingletonBase<GameDataMng>.Inst.mSocialMng.IsAuthentication(eAUTHTYPE.AUTHTYPE_FACEBOOK))
        {
            OnClickRequestFacebookFriends(Callback_SetFriendList_Recommend_Social);
        }
        
        // Runs whether or not any social provider is authenticated, so the recommend list always
        // gets at least the random source.
        OnClickRequestRandomFriends();
    }

	/// <summary>
	/// 구글 친구 초대 버튼 클릭 이벤트
	/// </summary>
	public void OnClickGoogle_Share()
	{
        // If Google is not authenticated, it logs in first and shares only when the login reports
        // success.
        if (SingletonBase<GameDataMng>.Inst.mSocialMng.IsAuthentication(eAUTHTYPE.AUTHTYPE_GOOGLEPLUS))
        {
            Google_Share();
        }
        else
        {
            //로그인 먼저
            SingletonBase<GameDataMng>.Inst.mSocialMng.Login(eAUTHTYPE.AUTHTYPE_GOOGLEPLUS, (bool bReturn) =>
            {
                if (this == null)
                    return;

                if (bReturn)
                {
                    Google_Share();
                }                   
            });
        }
	}

    /// <summary>
    /// Reached only after authentication is confirmed or a login succeeded, which is the state
    /// OnClickGoogle_Share checks before calling it.
    /// </summary>
    void Google_Share()
    {
        MgSocial tmpGoogle = SingletonBase<GameDataMng>.Inst.mSocialMng.GetSocial(eAUTHTYPE.AUTHTYPE_GOOGLEPLUS);
        tmpGoogle.SendmessageSocial(null);
    }

	/// <summary>
	/// 페이스북 친구 초대 버튼 클릭 이벤트
	/// </summary>
	public void OnClickFacebook_AppRequest()
	{
        // Same login-then-act pattern as OnClickGoogle_Share, for the Facebook app request.
        if (SingletonBase<GameDataMng>.Inst.mSocialMng.IsAuthentication(eAUTHTYPE.AUTHTYPE_FACEBOOK))
        {
            Facebook_AppRequest();
        }
        else
        {
            //로그인 먼저
            SingletonBase<GameDataMng>.Inst.mSocialMng.Login(eAUTHTYPE.AUTHTYPE_FACEBOOK, (bool bReturn) =>
            {
                if (this == null)
                    return;

                if (bReturn)
                {
                    Facebook_AppRequest();
                }
            });
        }
	}

    /// <summary>
    /// The analytics event is logged even when the Facebook SDK is not initialized, but the dialog
    /// opens only after initialization. The loading indicator started here is ended in
    /// appRequestCallback.
    /// </summary>
    void Facebook_AppRequest()
    {
        SingletonBase<GoogleAnalytics>.Inst.LogEvent("친구초대", "페이스북친구초대입장");
        if (FB.IsInitialized == true)
        {
            FB.AppRequest( I2.Loc.ScriptLocalization.Get("invitemessage"),
                null, null, null, null, null, I2.Loc.ScriptLocalization.Get("Title"), appRequestCallback);
            SingletonBase<UILoading>.Inst.StartLoading();
        }
    }

	/// <summary>
	/// 페이스북 타임라인에 게시 버튼 클릭 이벤트
	/// </summary>
	public void OnClickFacebook_Timeline()
	{
        // Same login-then-act pattern, for posting to the Facebook timeline.
        if (SingletonBase<GameDataMng>.Inst.mSocialMng.IsAuthentication(eAUTHTYPE.AUTHTYPE_FACEBOOK))
        {
            Facebook_Timeline();
        }
        else
        {
            //로그인 먼저
            SingletonBase<GameDataMng>.Inst.mSocialMng.Login(eAUTHTYPE.AUTHTYPE_FACEBOOK, (bool bReturn) =>
            {
                if (this == null)
                    return;

                if (bReturn)
                {
                    Facebook_Timeline();
                }
            });
        }
		
	}

    /// <summary>
    /// Posts a feed entry with the share URL from StartupServices and the localized title, leaving
    /// the other text fields empty. The loading indicator is ended in appFeedCallback.
    /// </summary>
    void Facebook_Timeline()
    {
        SingletonBase<GoogleAnalytics>.Inst.LogEvent("친구초대", "페이스북타임라인입장");
        if (FB.IsInitialized == true)
        {
            string tmpUrl = SingletonBase<StartupServices>.Inst.GetUrl(StartupServices.URL_TYPE.SHARE);
            FB.Feed(string.Empty,
                tmpUrl,
                I2.Loc.ScriptLocalization.Get("Title"),
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                null,
                appFeedCallback);
            SingletonBase<UILoading>.Inst.StartLoading();
        }
        
    }

    /// <summary>
    /// Whitespace is not trimmed, so any non-empty text triggers the search. Searching for one's
    /// own nickname shows the DontFindSelf message instead of sending a request, and the input is
    /// cleared in both cases. The find handler subscribed in OnEnable is
    /// Callback_SetFriendList_Find.
    /// </summary>
    public void OnClickFriendFind()
    {
        if (mFriendFind_NickName != null && mFriendFind_NickName.text.Length > 0 )
        {
            if (GameDataMng.Inst.my_player.NickName != mFriendFind_NickName.text)
            {
                SingletonBase<GameDataMng>.Inst.mFriendInfoMng.RequestSimpleGameFriendFind(mFriendFind_NickName.text);
            }
            else
            {
                SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(I2.Loc.ScriptLocalization.Get("DontFindSelf"));
            }

            mFriendFind_NickName.text = string.Empty;
        }   
    }

    /// <summary>
    /// 캘백 : 페이스북 친구 초대 결과
    /// </summary>
    /// <param name="result"></param>
    void appRequestCallback(FBResult result)
    {
        // Ended before any check, so the indicator closes for null, cancelled and completed
        // results alike.
        SingletonBase<UILoading>.Inst.EndLoading();
        if (result != null)
        {
            // Returns early when "cancelled" appears in the result text after its first character.
            if (result.Text.IndexOf("cancelled") > 0)
                return;

            JsonStruct.fb_request_feed_id data = JsonConvert.DeserializeObject<JsonStruct.fb_request_feed_id>(result.Text);
            if (data != null)
            {
                SingletonBase<GoogleAnalytics>.Inst.LogEvent("친구초대", "페이스북친구초대진행");
                // Sends one invite record to the server for each account in the result's to list,
                // each with the player's id cast to uint and type 1. Results go to the friend
                // manager's ResurltSocialRequest.
                for (int index = 0; index < data.to.Count; index++)
                {
                    Dictionary<string, object> query = new Dictionary<string, object>();
                    query.Add("playerid", (uint)SingletonBase<GameDataMng>.Inst.my_player_id);
                    query.Add("type", (int)1);
                    query.Add("account", data.to[index]);
                    SingletonBase<JsProtocol>.Inst.StartCoroutine(JsProtocol.Request(JsContents.JS_INVITESOCIAL, query, SingletonBase<GameDataMng>.Inst.mFriendInfoMng.ResurltSocialRequest));
                }
            }
        }
    }

    /// <summary>
    /// 캘백 : 페이스북 타임라인 등록 결과
    /// </summary>
    /// <param name="result"></param>
    void appFeedCallback(FBResult result)
    {
        // Parses the feed result in the same way as appRequestCallback, but only logs an analytics
        // event.
        SingletonBase<UILoading>.Inst.EndLoading();
        if (result != null)
        {
            if (result.Text.IndexOf("cancelled") > 0)
                return;

            JsonStruct.fb_request_feed_id data = JsonConvert.DeserializeObject<JsonStruct.fb_request_feed_id>(result.Text);
            if (data != null)
            {
                SingletonBase<GoogleAnalytics>.Inst.LogEvent("친구초대", "페이스북타임라인등록");
            }
        }
    }

    /// <summary>
    /// 친구 리스트 추가 조건 체크
    /// </summary>
    /// <param name="_type"></param>
    /// <param name="_playerID"></param>
    /// <returns></returns>
    bool CheckRegistCondition(FriendInfoMng.FriendType _type, uint _playerID)
    {
        // Only FT_RECOMMEND_SOCIAL is filtered. A player already held in the game, permit or
        // request list is refused; for example, id 1234 found in FT_PERMIT returns false and is
        // not recommended. The other listed types always pass, and any unlisted type returns
        // false.
        switch (_type)
        {
            case FriendInfoMng.FriendType.FT_GAME:
                return true;

            case FriendInfoMng.FriendType.FT_PERMIT:
                return true;

            case FriendInfoMng.FriendType.FT_REQUEST:
                return true;

            case FriendInfoMng.FriendType.FT_RECOMMEND:
                return true;

            case FriendInfoMng.FriendType.FT_RECOMMEND_SOCIAL:
                {
                    if (SingletonBase<GameDataMng>.Inst.mFriendInfoMng.GetFriend(FriendInfoMng.FriendType.FT_GAME, _playerID) != null)
                    {
                        return false;
                    }
                    if (SingletonBase<GameDataMng>.Inst.mFriendInfoMng.GetFriend(FriendInfoMng.FriendType.FT_PERMIT, _playerID) != null)
                    {
                        return false;
                    }
                    if (SingletonBase<GameDataMng>.Inst.mFriendInfoMng.GetFriend(FriendInfoMng.FriendType.FT_REQUEST, _playerID) != null)
                    {
                        return false;
                    }
                }
                return true;

            case FriendInfoMng.FriendType.FT_FIND:
                return true;

            default:
                return false;
        }
    }

    /// <summary>
    /// 리스트 갯수 설정
    /// </summary>
    /// <param name="_type"></param>
    void SetListCount(FriendInfoMng.FriendType _type)
    {
        // Counts come from the unsorted mFriendInfoList, while the tables use the sorted list; for
        // example, 12 game friends show "12/50". The permit case also refreshes the new-request
        // mark. Recommend, find and any other type leave the labels unchanged.
        switch (_type)
        {
            case FriendInfoMng.FriendType.FT_GAME:
                {
                    if (mListCount)
                    {
                        int ncount = GameDataMng.Inst.mFriendInfoMng.mFriendInfoList[(int)_type].Count;
                        mListCount.text = ncount.ToString() + "/50";
                    }
                }
                break;

            case FriendInfoMng.FriendType.FT_PERMIT:
                {
                    if (mPermitCount)
                    {
                        int tempValue = GameDataMng.Inst.mFriendInfoMng.mFriendInfoList[(int)_type].Count;
                        mPermitCount.text = tempValue.ToString() + "/25";
                        CheckFriendRequest();
                    }
                }
                break;

            case FriendInfoMng.FriendType.FT_REQUEST:
                {
                    if (mPermitCount)
                    {
                        int tempValue = GameDataMng.Inst.mFriendInfoMng.mFriendInfoList[(int)_type].Count;
                        mPermitCount.text = tempValue.ToString() + "/25";
                    }
                }
                break;
            case FriendInfoMng.FriendType.FT_RECOMMEND:
            case FriendInfoMng.FriendType.FT_FIND:
                break;
        }
    }

    /// <summary>
    /// A null table is skipped. Callers must sort the list first, because valuecount is read from
    /// mSortedFriendInfoList. bReset true calls ResetPosition and false calls Reposition.
    /// </summary>
    public void ResetTable(UIReuseTable _table, FriendInfoMng.FriendType _type, bool bReset)
    {
        if(_table == null)
        {
            return;
        }

        _table.valuecount = GameDataMng.Inst.mFriendInfoMng.mSortedFriendInfoList[(int)_type].Count;

        if (bReset)
        {
            _table.ResetPosition();
        }
        else
        {
            _table.Reposition();
        }
    }

	/// <summary>
	/// 친구 리스트 갱신
	/// </summary>
	public void Callback_SetFriendList_Game(bool bReset = true)
	{
		SetListCount(FriendInfoMng.FriendType.FT_GAME);

		ResetTable(mUIList_table, FriendInfoMng.FriendType.FT_GAME, bReset);
	}

	/// <summary>
	/// 친구 신청 목록 갱신
	/// </summary>
	public void Callback_SetFriendList_Permit(bool bReset = true)
	{
        // Also sets mList_PermitOrRequest, so a later OnClickFollow reopens the permit list.
        mList_PermitOrRequest = FriendInfoMng.FriendType.FT_PERMIT;
		SetListCount(FriendInfoMng.FriendType.FT_PERMIT);

		ResetTable(mUIPermit_table, FriendInfoMng.FriendType.FT_PERMIT, bReset);
	}

	/// <summary>
	/// 수락 대기 목록 갱신
	/// </summary>
	public void Callback_SetFriendList_Request(bool bReset = true)
	{
        // Same as Callback_SetFriendList_Permit, for the request list.
        mList_PermitOrRequest = FriendInfoMng.FriendType.FT_REQUEST;
		SetListCount(FriendInfoMng.FriendType.FT_REQUEST);
		ResetTable(mUIPermit_table, FriendInfoMng.FriendType.FT_REQUEST, bReset);
	}

    /// <summary>
    /// 추천 목록 갱신
    /// </summary>
    public void Callback_SetFriendList_Recommend_Social(bool bReset = true)
    {
        // Merges FT_RECOMMEND entries with the Google and Facebook friend lists of authenticated
        // providers into FT_RECOMMEND_SOCIAL, skipping anyone CheckRegistCondition refuses. It
        // adds without clearing; clearing happens only in OnClickRenewalFriends.
        mList_RecommendOrFind = FriendInfoMng.FriendType.FT_RECOMMEND_SOCIAL;

        //data add
        foreach (KeyValuePair<uint, JsonStruct.SimpleFriendInfo> kv in SingletonBase<GameDataMng>.Inst.mFriendInfoMng.mFriendInfoList[(int)FriendInfoMng.FriendType.FT_RECOMMEND])
        {
            if (CheckRegistCondition(FriendInfoMng.FriendType.FT_RECOMMEND_SOCIAL, kv.Key))
            {
                SingletonBase<GameDataMng>.Inst.mFriendInfoMng.AddFriend(FriendInfoMng.FriendType.FT_RECOMMEND_SOCIAL, kv.Value);
            }
        }

        if (SingletonBase<GameDataMng>.Inst.mSocialMng.IsAuthentication(eAUTHTYPE.AUTHTYPE_GOOGLEPLUS))
        {
            MgSocial tmpGoogle = SingletonBase<GameDataMng>.Inst.mSocialMng.GetSocial(eAUTHTYPE.AUTHTYPE_GOOGLEPLUS);
            foreach (KeyValuePair<uint, JsonStruct.SimpleFriendInfo> nParticipatorInfo in tmpGoogle.mFriendInfoList)
            {
                if (CheckRegistCondition(FriendInfoMng.FriendType.FT_RECOMMEND_SOCIAL, nParticipatorInfo.Key))
                {
                    SingletonBase<GameDataMng>.Inst.mFriendInfoMng.AddFriend(FriendInfoMng.FriendType.FT_RECOMMEND_SOCIAL, nParticipatorInfo.Value);
                }
            }
        }

        if (SingletonBase<GameDataMng>.Inst.mSocialMng.IsAuthentication(eAUTHTYPE.AUTHTYPE_FACEBOOK))
        {
            MgSocial tmpFacebook = SingletonBase<GameDataMng>.Inst.mSocialMng.GetSocial(eAUTHTYPE.AUTHTYPE_FACEBOOK);
            foreach (KeyValuePair<uint, JsonStruct.SimpleFriendInfo> nParticipatorInfo in tmpFacebook.mFriendInfoList)
            {
                if (CheckRegistCondition(FriendInfoMng.FriendType.FT_RECOMMEND_SOCIAL, nParticipatorInfo.Key))
                {
                    SingletonBase<GameDataMng>.Inst.mFriendInfoMng.AddFriend(FriendInfoMng.FriendType.FT_RECOMMEND_SOCIAL, nParticipatorInfo.Value);
                }
            }
        }
        // Sorting must come before ResetTable, which sizes the table from the sorted list.
        SingletonBase<GameDataMng>.Inst.mFriendInfoMng.SortFriendList(FriendInfoMng.FriendType.FT_RECOMMEND_SOCIAL);

        ResetTable(mUIRecommend_table, FriendInfoMng.FriendType.FT_RECOMMEND_SOCIAL, bReset);
    }
    /// <summary>
    /// 추천 목록 갱신
    /// </summary>
    public void Callback_SetFriendList_Recommend(bool bReset = true)
    {
        // Re-sorts the existing FT_RECOMMEND data without merging social friends.
        mList_RecommendOrFind = FriendInfoMng.FriendType.FT_RECOMMEND;

        SingletonBase<GameDataMng>.Inst.mFriendInfoMng.SortFriendList(FriendInfoMng.FriendType.FT_RECOMMEND);

        ResetTable(mUIRecommend_table, FriendInfoMng.FriendType.FT_RECOMMEND, bReset);
    }

    public void Callback_SetFriendList_Social(bool bReset = true)
    {
    }

    public void Callback_SetFriendList_Find(bool bReset = true)
    {
        // Shows search results in the shared recommend table, replacing whatever list it held.
        mList_RecommendOrFind = FriendInfoMng.FriendType.FT_FIND;

        SingletonBase<GameDataMng>.Inst.mFriendInfoMng.SortFriendList(FriendInfoMng.FriendType.FT_FIND);
        ResetTable(mUIRecommend_table, FriendInfoMng.FriendType.FT_FIND, bReset);
    }

    /// <summary>
    /// 초대 목록 갱신
    /// </summary>
    public void Callback_SetFriendList_Invite(bool bReset = true)
    {
        // Only moves the table; it does not change valuecount, which stays as the table already
        // holds it.
        if (mUIInvite_table == null)
        {
            return;
        }

        if (bReset)
        {
            mUIInvite_table.ResetPosition();
        }
        else
        {
            mUIInvite_table.Reposition();
        }
    }

    /// <summary>
    /// For each game friend whose heart expire time is empty, it updates gift info on the client
    /// and shows a message with the friend's nickname. Example: three friends with one expire time
    /// still set produce two messages, nValue 2, and a single SendFriendHeart(0) call followed by a
    /// game-list redraw.
    /// </summary>
    public void SendHeartToAllFriend()
    {
        int nValue = 0;
        foreach (KeyValuePair<uint, SimpleFriendInfo> nParticipatorInfo in SingletonBase<GameDataMng>.Inst.mFriendInfoMng.mFriendInfoList[(int)FriendInfoMng.FriendType.FT_GAME])
        {
            if (string.IsNullOrEmpty(SingletonBase<UIMng>.Inst.FriendHeartExpireTime(nParticipatorInfo.Key)) == false)
            {
                continue;
            }
            SingletonBase<GameDataMng>.Inst.ReflashGiftInfo_ClientOnly(nParticipatorInfo.Key, eGIFTTYPE.GIFTTYPE_SOCIAL);

            string strMessage = StringMng.Format(I2.Loc.ScriptLocalization.Get("SendHeartText"), nParticipatorInfo.Value.nickname);
            SingletonBase<UIMessageboxMng>.Inst.AddMessageBoxSimple(strMessage, 1f, UIMessageSimple.MessageType.Lobby_Message); 
            ++nValue;
        }

        // With no eligible friend, nothing is sent and the list is not redrawn.
        if (nValue > 0)
        {
            SingletonBase<UIMng>.Inst.SendFriendHeart(0);
            Callback_SetFriendList_Game();        
        }
    }
	#endregion
}
