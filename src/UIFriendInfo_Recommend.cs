/*
 * Row for recommended or searched players whose list type comes from the owner's
 * mList_RecommendOrFind. OnInvite sends a friend invite; when the server answers with return code
 * 1 the player moves locally into the request list, the source list is rebuilt, and the request
 * list too if it is the one currently selected.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIFriendInfo_Recommend : UIFriendInfo_Base {

    private void Awake()
    {
        m_UIID = UIMng.UIID.FRIEND_INFO_RECOMMEND;
    }
    protected override void Start()
    {
        base.Start();
    }
    public void UpdateReuseItem(object arg)
    {
        List<object> list = (List<object>)arg;
        mTable = (UIReuseTable)list[0];
        int index = (int)list[1];
        bool bReset = (bool)list[2];
        if (mOwner != null)
            SetFriendListUI(mOwner.mList_RecommendOrFind, index, bReset);
    }
	public void OnInvite()
	{
        if (mFriendData == null) return;

        SingletonBase<UIMng>.Inst.SendInvite(mFriendData.nickname, mFriendData.playerid, CallBackInvite);
	}

    void CallBackInvite(object _jsondata)
    {
        // The callback data is cast to a string and parsed into a return code.
        string returnstr = (string)_jsondata;

        JsProtocol.JsReturnCode jsReturn = JsProtocol.JsReturn(returnstr);

        // Any return code other than 1 leaves local lists unchanged.
        if (jsReturn.returncode == 1)
        {
            // Data Refrash
            if (mOwner != null)
            {
                SingletonBase<GameDataMng>.Inst.mFriendInfoMng.MoveFriend(mFriendUIType, FriendInfoMng.FriendType.FT_REQUEST, mFriendData);

                switch (mFriendUIType)
                {
                    // Only the list the row came from is rebuilt; other types rebuild none.
                    case FriendInfoMng.FriendType.FT_RECOMMEND_SOCIAL: mOwner.Callback_SetFriendList_Recommend_Social(false); break;
                    case FriendInfoMng.FriendType.FT_RECOMMEND: mOwner.Callback_SetFriendList_Recommend(false); break;
                    case FriendInfoMng.FriendType.FT_FIND: mOwner.Callback_SetFriendList_Find(false); break;
                }

                // The request list is refreshed only if it is the list shown on the pending side.
                if (mOwner.mList_PermitOrRequest == FriendInfoMng.FriendType.FT_REQUEST)
                {
                    mOwner.Callback_SetFriendList_Request(false);
                }
            }
        }
    }
}
