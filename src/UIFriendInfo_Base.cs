/*
 * Shared base for friend list rows: it binds a row to one entry of FriendInfoMng's sorted list for
 * a friend type, fills name, last-seen time, leased creature, stars, social badge and face, and
 * handles deleting and visiting. SetFriendListUI is the entry the subclasses' reuse callbacks use;
 * it updates the table count and calls the virtual Set only when the entry changed or a reset is
 * asked for. Deleting runs confirm box, then RequestDeleteFriend by name on OK, then the protocol
 * coroutine, then CallBackDelete, which removes the friend locally and has the owner rebuild the
 * matching list.
 */
using UnityEngine;
using static JalbeRix.Enum;
using System.Collections.Generic;
using I2.Loc;

public class UIFriendInfo_Base : UIBase 
{
    public UIFriendlist mOwner;             //부모 FriendList
    public UIReuseTable mTable;            
    public JsonStruct.SimpleFriendInfo mFriendData;

    public UILabel mName;		
    public UILabel mHelperName;        
    public UILabel mLevel;			    
    public UILabel mDate;
    public UILabel mServer;
    public UICountActiver mStar;
    public UIUserFace mUserFace;

    public UISprite mFacebookImg;
    public UISprite mGoogleImg;

    /// <summary>
    /// Set by SetFriendListUI and read by CallBackDelete and the subclasses to pick type-specific
    /// behaviour.
    /// </summary>
    public FriendInfoMng.FriendType mFriendUIType { get; set; }

    public void SetFriendListUI(FriendInfoMng.FriendType _type, int _index, bool bReset)
    {
        mFriendUIType = _type;

        if(SingletonBase<GameDataMng>.Inst.mFriendInfoMng.mSortedFriendInfoList[(int)_type] != null)
        {
            int cnt = SingletonBase<GameDataMng>.Inst.mFriendInfoMng.mSortedFriendInfoList[(int)_type].Count;
            // The count is set before the index check so the table learns the list size even when
            // this index is out of range.
            mTable.valuecount = cnt;

            if(cnt > 0)
            {
                // An out-of-range index returns with the row still showing its previous friend.
                if (_index < 0 || _index >= cnt) return;

                List<JsonStruct.SimpleFriendInfo> friend_list = SingletonBase<GameDataMng>.Inst.mFriendInfoMng.mSortedFriendInfoList[(int)_type];
                // Reference comparison: the same object is not refilled unless bReset is true, so
                // a scrolled-back row keeps its widgets as they are.
                if (mFriendData != friend_list[_index] || bReset)
                {
                    mFriendData = friend_list[_index];
                    Set ( mFriendData );
                    
                    //Set 설정은 각 자식 클래스에서 한다.
                }    
            }            
        }
    }

    public void HideAllSocialImg()
    {
        if(mFacebookImg)
            mFacebookImg.gameObject.SetActive(false);

        if (mGoogleImg)
            mGoogleImg.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hiding both first keeps at most one badge visible; auth types other than these two show
    /// none.
    /// </summary>
    public void ShowSocialImg(eAUTHTYPE _type)
    {
        HideAllSocialImg();

        switch (_type)
        {
            case eAUTHTYPE.AUTHTYPE_FACEBOOK:
                if (mFacebookImg)
                    mFacebookImg.gameObject.SetActive(true);
                break;
            case eAUTHTYPE.AUTHTYPE_GOOGLEPLUS:
                if (mGoogleImg)
                    mGoogleImg.gameObject.SetActive(true);
                break;
        }

    }


    public virtual void Set (JsonStruct.SimpleFriendInfo friend_info)
    {
        if( friend_info == null ) return;        

        mFriendData = friend_info;
        // Name and last-seen time are filled before the creature lookup, so they appear even when
        // the creature is missing.
        gameObject.name = friend_info.nickname;
        mName.text = friend_info.nickname;
        mDate.text = StringMng.GetTimeGapString(friend_info.lasttime);

        uint lv = friend_info.lease_level;
        uint creature_id = friend_info.lease_creature_id;

        _TABLE_CREATURE table_creature = TableManager.Inst.m_TABLE_CREATURE.Find(creature_id);
        
        // With no creature entry the helper name and stars are cleared and the method returns, so
        // level, social badge and face keep whatever values they had.
        if (table_creature == null)
        {
            if (mHelperName)
                mHelperName.text = string.Empty;

            if(mStar)
                mStar.Set (0);
            return;
        }

        if (mHelperName)
            mHelperName.text = ScriptLocalization.Get(table_creature.szName); ;

        if (mLevel)
            mLevel.text	= StringMng.GetLevelString(lv);	

        if (mStar)
            mStar.Set( (int)table_creature.dwGrade );

        // A non-empty account name is appended to the nickname, for example "nick (account)", and
        // turns on the badge for the friend's auth type.
        if (friend_info.name.Length > 0)
        {
            mName.text = StringMng.Format("{0} ({1})", friend_info.nickname, friend_info.name);
            ShowSocialImg ((eAUTHTYPE)friend_info.authtype);
        }
        else
            HideAllSocialImg();

        if(mUserFace)
            mUserFace.Set (creature_id, friend_info.GetTextureUrl(), friend_info.GetTextureBigUrl ());
    }

    public void OnDeleteFriend()
    {
        UIMessagebox.MessageBox mb = new UIMessagebox.MessageBox();
        mb.strTitle = ScriptLocalization.Get("DeleteFriend");
        mb.strMessage = StringMng.Format(ScriptLocalization.Get("DeleteFriendText"), mFriendData.nickname);
        mb.Type = UIMessagebox.TYPE.BASIC;           //ui타입
        mb.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;  //수락/비수락 버튼 유무
        // The message box calls this method name on goTarget when OK is pressed, so renaming
        // RequestDeleteFriend breaks the confirm step.
        mb.strOkFuncName = "RequestDeleteFriend";
        mb.goTarget = this.gameObject;
        SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(mb);
    }

    void RequestDeleteFriend()
    {
        Dictionary<string, object> dicbody = new Dictionary<string, object>();
        // The body sends the current player id cast to uint and the friend's player id.
        dicbody.Add("playerid", (uint)SingletonBase<GameDataMng>.Inst.cur_player_id);
        dicbody.Add("friendid", mFriendData.playerid);

        SingletonBase<JsProtocol>.Inst.StartCoroutine(JsProtocol.RequestFriendDelete(dicbody, CallBackDelete));
    }

    void CallBackDelete()
    {
        // Without an owner neither the local removal nor the analytics event happens.
        if (mOwner != null)
        {
            SingletonBase<GoogleAnalytics>.Inst.LogEvent("친구맺기", "친구삭제", string.Empty, 1);

            // Each listed type removes the friend from its own list and rebuilds that list; other
            // types change nothing.
            switch (mFriendUIType)
            {
                case FriendInfoMng.FriendType.FT_GAME: 
                    SingletonBase<GameDataMng>.Inst.mFriendInfoMng.RemoveFriend(mFriendUIType, mFriendData);
                    mOwner.Callback_SetFriendList_Game(false);
                    break;
                case FriendInfoMng.FriendType.FT_PERMIT: 
                    SingletonBase<GameDataMng>.Inst.mFriendInfoMng.RemoveFriend(mFriendUIType, mFriendData);
                    mOwner.Callback_SetFriendList_Permit(false);
                    break;
                case FriendInfoMng.FriendType.FT_REQUEST: 
                    SingletonBase<GameDataMng>.Inst.mFriendInfoMng.RemoveFriend(mFriendUIType, mFriendData);
                    mOwner.Callback_SetFriendList_Request(false);
                    break;
            }
        }
    }

    public void OnVisit()
    {
        if( mFriendData == null ) return;
        
        SingletonBase<GoogleAnalytics>.Inst.LogEvent("친구방문", "친구로비방문", string.Empty, 1);

        SingletonBase<UIMng>.Inst.OtherUserLobby(ScriptLocalization.Get("VisitFriend"), mFriendData.nickname, mFriendData.playerid);
    }
}
