/*
 * Builds the friend invitation list for a multiplayer stage and sends invitations by share, SMS or
 * e-mail. SetUIMultiPlayInviteInfo first hides every existing row. It then shows one row per
 * friend in the first friend list who passes the stage filters, creating rows keyed by player id
 * on first use. The three send handlers share GetInviteParameter, which assembles the sender name,
 * the stage name, an app link and a web link from the current player, the stage table and the
 * party code on UIMultiPlayInfo.
 */
using System.Collections.Generic;
using UnityEngine;
using JalbeRix;
using JalbeRix.Struct;
using static JalbeRix.Enum;
using GameDataStruct;

public class UIMultiPlayInvite : UIBase
{
	public UIToggleTab ui_toggle_tab_sort;
	public UITable ui_table;

    //htmlEncodedText
    private static readonly string HtmlData = "<html><head><meta http-equiv='Content-Type' content='text/html; charset=UTF-8'>" +
                                            "<meta name='viewport' content='width=device-width'></head><body>" +
                                            "<div style='max-width:720px;margin:0 auto'>" +
                                            "<table width='100%' border='0' cellpadding='0' cellspacing='0'>" +
                                            "<tr><td style='font:0/0 dotum'><img src='http://images.example/banner/adbanner/img1.jpg' " +
											"alt='세상에 없던 전쟁 전쟁 RPG 크레이지 드래곤!' style='width:100%; vertical-align:top' /></td></tr>" +
                                            "<tr><td style='background:#000;font-weight:bold;font-family:dotum;font-size:1em;line-height:1.6em; " +
											"text-align:center;letter-spacing:-1px;color:#d0edf3'>{0}</td></tr>" +
                                            "<tr><td style='font:0/0 dotum'><img src='http://images.example/banner/adbanner/img2.jpg' " +
											"alt='' style='width:100%;vertical-align:top' /></td></tr>" +
                                            "<tr>\t" +
                                                "<td style='font:0/0 dotum'><a href='{1}'><img src='http://images.example/banner/adbanner/btn.jpg' " +
												"alt='바로 접속' style='width:100%;vertical-align:top;border:0' /></a></td></tr>" +
                                            "<tr><td style='font:0/0 dotum'><img " +
											"src='http://images.example/banner/adbanner/img3.jpg' alt='' style='width:100%;vertical-align:top' /></td></tr>" +
                                            "<tr>\t<td style='font:0/0 dotum'><a " +
											"href='https://play.google.com/store/apps/details?id=com.jalberix.crazydragon'><img " +
											"src='http://images.example/banner/adbanner/btn_google.jpg' alt='Google Play' style='width:100%;vertical-align:top; " +
												"border:0' /></a></td></tr>" +
                                            "<tr>\t<td style='font:0/0 dotum'><a " +
											"href='https://itunes.apple.com/kr/app/keuleijideulaegon/id960959691?mt=8'><img " +
											"src='http://images.example/banner/adbanner/btn_app.jpg' alt='App Store' " +
												"style='width:100%;vertical-align:top;border:0' /></a></td></tr>" +
                                            "<tr><td style='font:0/0 dotum'><img " +
											"src='http://images.example/banner/adbanner/img4.jpg' alt='' style='width:100%;vertical-align:top' /></td></tr>" +
                                            "</table></div></body></html>";
	
	/// <summary>
	/// The placeholders are {0} the sender's player id, {1} the stage table index and {2} the party
	/// code, as filled in GetInviteParameter. RedirectURL takes the same three values.
	/// </summary>
	private static readonly string DeepLink = "crazydragon://applink?id={0}&stage_index={1}&party_code={2}";	
	private static readonly string RedirectURL = "http://game.example/link/?id={0}&stage_index={1}&party_code={2}";
    /// <summary>
    /// This is passed as the second argument of the localized link template in the share, SMS and
    /// e-mail bodies.
    /// </summary>
    private static readonly string UrlInstall = "http://game.example/2016/store";	


    /// <summary>
    /// This is the requested stage index; 0 turns off the per-friend stage check in the row filter.
    /// </summary>
    uint req_stage_index ;
	// 친구 리스트
	Dictionary< uint , UIMultiPlayInviteInfo > ui_multi_play_invite_infos = new Dictionary<uint, UIMultiPlayInviteInfo>();

	#region FRAMEWORK
	void Awake()
	{
		m_UIID = UIMng.UIID.MULTI_PLAY_INVITE ;		
	}
	protected override void OnEnable()
	{
		base.OnEnable();
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
	}

	#endregion

	public void SetUIMultiPlayInviteInfo( uint _req_stage_index  )
	{		
		req_stage_index = _req_stage_index ;

		this.SetUIMultiPlayInviteInfo();
	}

	void SetUIMultiPlayInviteInfo()
	{
		// Passing null makes each row hide itself. Rows that pass the filters below are shown
		// again, and the others stay hidden.
		foreach( UIMultiPlayInviteInfo invite_info in ui_multi_play_invite_infos.Values )
		{
			invite_info.Set( null ) ;
		}

		// The stage type comes from the current stage index, not from req_stage_index.
		bool is_pvp_stage = _TABLE_STAGE.IsPvPStage( (uint)SingletonBase<GameDataMng>.Inst.stage_table_index ) ;
		bool is_day_stage = _TABLE_STAGE.IsDaysStage( (uint)SingletonBase<GameDataMng>.Inst.stage_table_index ) ;
		bool is_party_stage = _TABLE_STAGE.IsPartyStage( (uint)SingletonBase<GameDataMng>.Inst.stage_table_index );

		// Only the first friend list is read.
		Dictionary< uint , JsonStruct.SimpleFriendInfo > my_friend_info_list = SingletonBase<GameDataMng>.Inst.mFriendInfoMng.mFriendInfoList[0];// MainSocial

		if( my_friend_info_list.Count > 0 )
		{
			foreach( JsonStruct.SimpleFriendInfo friend_info in my_friend_info_list.Values )
			{
				// A friend is skipped when a gift record of the stage's type exists (arena for PvP
				// stages, party for party stages) or when the friend is already in a multiplayer
				// session. Every other friend goes on to the row builder.
				if( is_pvp_stage && SingletonBase<GameDataMng>.Inst.GetPlayerGiftInfo( friend_info.playerid ,eGIFTTYPE.GIFTTYPE_ARENA ) != null  )
				{
				}
				else if( is_party_stage && SingletonBase<GameDataMng>.Inst.GetPlayerGiftInfo( friend_info.playerid ,eGIFTTYPE.GIFTTYPE_PARTY ) != null  )
				{

				}
				else if( !SingletonBase<GameDataMng>.Inst.multi_play_data.IsInMultiPlay( friend_info.playerid ) )
				{
					this.SetUIMultiPlayInviteInfo( friend_info , req_stage_index , is_pvp_stage , is_day_stage , is_party_stage );				   
				}
			}
		}
	}

	void SetUIMultiPlayInviteInfo( JsonStruct.SimpleFriendInfo friend_info , uint req_stage_index , bool is_pvp_stage ,bool is_day_stage , bool is_party_stage )
	{
		if( friend_info == null )
		{
			return ;
		}

		// With a nonzero stage index, the friend needs team data for exactly that stage: arena
		// team data on PvP stages, or party team data on day or party stages. For example,
		// req_stage_index 3 on a PvP stage needs key 3 in arena_team_stage_datas. A friend without
		// player data is dropped.
		if( req_stage_index != 0 )
		{
			bool bFound = false ;

			GameDataStruct._PLAYER_DATA player_data = SingletonBase<GameDataMng>.Inst.GetPlayerData( friend_info.playerid ) ;

			if( player_data != null )
			{
				if( is_pvp_stage && player_data.arena_team_stage_datas != null
				   && player_data.arena_team_stage_datas.ContainsKey( (int)req_stage_index ))
				{
					bFound = true ;
				}
				else if( ( is_day_stage || is_party_stage ) && player_data.party_team_stage_datas != null
				   && player_data.party_team_stage_datas.ContainsKey( (int)req_stage_index ) )
				{
					bFound = true ;
				}
			}

			if( !bFound )
			{
				return ;
			}
		}

		// UIMultiPlayInviteInfo
		UIMultiPlayInviteInfo ui_multi_play_invite_info = null;
		// Rows are created once per player id and parented under the table, and later rebuilds
		// reuse them.
		if( ui_multi_play_invite_infos.ContainsKey( friend_info.playerid ) )
		{
			ui_multi_play_invite_info = ui_multi_play_invite_infos[ friend_info.playerid ];
		}
		else
		{
			ui_multi_play_invite_info = Util.InstantiateComponent<UIMultiPlayInviteInfo>("UI/Prefab/Lobby/MultiPlay/UIMultiPlayInviteInfo.prefab");
			ui_multi_play_invite_infos.Add( friend_info.playerid, ui_multi_play_invite_info);

			if( ui_table && ui_multi_play_invite_info )
			{
				NGUITools.SetChild( ui_table.gameObject , ui_multi_play_invite_info.gameObject );
			}
		}
		
		if(ui_multi_play_invite_info)
		{
			ui_multi_play_invite_info.Set( friend_info );
		}

		if( ui_table )
		{
			// After each row change the table is asked to reposition its children.
			ui_table.repositionNow = true ;
		}
	}

	/// <summary>
	/// Clears every row's invite toggle; rows whose toggle is already off are left as they are.
	/// </summary>
	public void OnInviteCancel()
	{
		foreach( UIMultiPlayInviteInfo invite_info in ui_multi_play_invite_infos.Values )
		{
			if( invite_info )
			{
				invite_info.OnInviteCancel() ;
			}
		}
	}

	#region FUNCTION

	public void OnChangeSort()
	{
		if( ui_toggle_tab_sort == null )
			return ;

		int yymmdd = ui_toggle_tab_sort.GetUIToggleChecked( false ) ;

		if( yymmdd < 0 )
			return ;

		// 시리얼 넘버 순  
		if( yymmdd == 0 )
		{

		}
	}
	#endregion 

	#region OnClick
	/// <summary>
	/// Fills all four outputs. The display name falls back to the player's nickname when the social
	/// account has no name. The stage name is empty when the multiplayer stage index has no table
	/// row, and the party code is empty when UIMultiPlayInfo is unavailable. The stage name uses
	/// the multiplayer stage index, while both links use the current stage index.
	/// </summary>
	void GetInviteParameter( ref string userDisplayName , ref string stageName , ref string deepLink ,ref string redirectURL   )
    {
        //Invite parameters
        var Social = SingletonBase<GameDataMng>.Inst.mSocialMng.MainSocial();
        userDisplayName = Social.Name;
        if (string.IsNullOrEmpty(userDisplayName))
        {
            userDisplayName = SingletonBase<GameDataMng>.Inst.cur_nick_name;
        }

        _TABLE_STAGE table_stage = TableManager.Inst.m_TABLE_STAGE.Find( (int)SingletonBase<GameDataMng>.Inst.multi_play_stage_table_index ) ;

        stageName = table_stage == null ? string.Empty : I2.Loc.ScriptLocalization.Get(table_stage.szStageName);

		UIMultiPlayInfo ui_multi_play_info = SingletonBase<UIMng>.Inst.GetUI<UIMultiPlayInfo>(UIMng.UIID.MULTI_PLAY_INFO) ;		
        
		uint stage_index = (uint)SingletonBase<GameDataMng>.Inst.stage_table_index ;

		string party_code = ui_multi_play_info == null ? string.Empty : ui_multi_play_info.GetPartyCode() ;

        deepLink = string.Format(DeepLink, SingletonBase<GameDataMng>.Inst.cur_player_id , stage_index , party_code );
        redirectURL = string.Format(RedirectURL, SingletonBase<GameDataMng>.Inst.cur_player_id , stage_index , party_code);
    }

    /// <summary>
    /// 초대 버튼
    /// </summary>
	public void OnClickInvites()
    {
        string userDisplayName = string.Empty;
        string stageName = string.Empty;
        string deepLink = string.Empty;
        string redirectURL = string.Empty;
        
        this.GetInviteParameter(ref userDisplayName, ref stageName, ref deepLink, ref redirectURL);
		
        // The share invite sends the plain message, the app link and a subject, plus HtmlData
        // filled with a localized mail message and the web link.
        string text = string.Format(I2.Loc.ScriptLocalization.Get("초대메시지"), userDisplayName, stageName);                    
        string body = string.Format(I2.Loc.ScriptLocalization.Get("초대링크"), redirectURL, UrlInstall);// 문자만 들어갈 경우 사용
        string subject = string.Format(I2.Loc.ScriptLocalization.Get("초대제목"), userDisplayName);
		string htmlData = string.Format(I2.Loc.ScriptLocalization.Get("메일메시지"), userDisplayName, stageName);
        string htmlDataTemp = string.Format(HtmlData, htmlData , redirectURL );
		SingletonBase<InvitesManager>.Inst.SendInvite(I2.Loc.ScriptLocalization.Get("친구초대"), text, deepLink, subject, htmlDataTemp);
    }

	/// <summary>
	/// 초대 버튼2
	/// </summary>
	public void OnClickInvitesSMS()
    {
        string userDisplayName = string.Empty;
        string stageName = string.Empty;
        string deepLink = string.Empty;
        string redirectURL = string.Empty;

        this.GetInviteParameter(ref userDisplayName, ref stageName, ref deepLink, ref redirectURL);

        // The SMS text is the plain message followed directly by the link text, with no separator
        // between them.
        string text = string.Format(I2.Loc.ScriptLocalization.Get("초대메시지"), userDisplayName, stageName);
        string body = string.Format(I2.Loc.ScriptLocalization.Get("초대링크"), redirectURL, UrlInstall);
		SingletonBase<InvitesManager>.Inst.SendSMS(text+body);
    }

	/// <summary>
	/// 초대 버튼
	/// </summary>
	public void OnClickInvitesEmail()
    {
        string userDisplayName = string.Empty;
        string stageName = string.Empty;
        string deepLink = string.Empty;
        string redirectURL = string.Empty;

        this.GetInviteParameter(ref userDisplayName, ref stageName, ref deepLink, ref redirectURL);

        // Send
        string subject = string.Format(I2.Loc.ScriptLocalization.Get("초대제목"), userDisplayName);
        // The e-mail body is the same message-plus-link text as the SMS, and the subject carries
        // the sender's name.
        string text = string.Format(I2.Loc.ScriptLocalization.Get("초대메시지"), userDisplayName, stageName);
        string body = string.Format(I2.Loc.ScriptLocalization.Get("초대링크"), redirectURL, UrlInstall);
        SingletonBase<InvitesManager>.Inst.SendEmail(I2.Loc.ScriptLocalization.Get("친구초대"), subject, text + body);
    }
	#endregion
}
