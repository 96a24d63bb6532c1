/*
 * Row for pending friendships whose list type comes from the owner's mList_PermitOrRequest. Set
 * shows the permit button for received requests and the request message for sent ones. Accepting
 * runs confirm box, then RequestPermit by name on OK, then the protocol coroutine, then
 * CallBackPermit, which moves the friend into the game list locally and refreshes both game and
 * permit lists.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

public class UIFriendInfo_Permition : UIFriendInfo_Base {

    public UIButton mBtPermit;
    public UILabel mRequestMessage;

    private void Awake()
    {
        m_UIID = UIMng.UIID.FRIEND_INFO_PERMITION;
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
        // The list type follows the owner's current selection, permit or request.
        if (mOwner != null)
            SetFriendListUI(mOwner.mList_PermitOrRequest, index, bReset);
    }
    public override void Set(JsonStruct.SimpleFriendInfo friend_info)
    {
        if (friend_info == null) return;

        base.Set(friend_info);

        // Types other than these two leave both widgets as they were.
        switch (mFriendUIType)
        {
            case FriendInfoMng.FriendType.FT_PERMIT: 
                mRequestMessage.gameObject.SetActive(false);
                mBtPermit.gameObject.SetActive(true);
                break;
            case FriendInfoMng.FriendType.FT_REQUEST: 
                mRequestMessage.gameObject.SetActive(true);
                mBtPermit.gameObject.SetActive(false);
                break;
        }
    }
    public void OnPermit()
    {
        UIMessagebox.MessageBox mb = new UIMessagebox.MessageBox();
        mb.strTitle = ScriptLocalization.Get("RequestFriend");
        mb.strMessage = StringMng.Format(ScriptLocalization.Get("RequestFriendText"), mFriendData.nickname);
        mb.Type = UIMessagebox.TYPE.BASIC;           //ui타입
        mb.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;  //수락/비수락 버튼 유무
        // The message box calls this method name on goTarget when OK is pressed, so renaming
        // RequestPermit breaks the confirm step.
        mb.strOkFuncName = "RequestPermit";
        mb.goTarget = this.gameObject;
        SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(mb);
    }

    void RequestPermit()
    {
        Dictionary<string, object> dicbody = new Dictionary<string, object>();
        // Same body shape as the delete request: current player id and friend id.
        dicbody.Add("playerid", (uint)SingletonBase<GameDataMng>.Inst.cur_player_id);
        dicbody.Add("friendid", mFriendData.playerid);

        SingletonBase<JsProtocol>.Inst.StartCoroutine(JsProtocol.RequestFriendPermit(dicbody, CallBackPermit));
    }

    void CallBackPermit()
    {
        if (mOwner != null)
        {
            // Moves the friend from the row's current list type into FT_GAME before both lists
            // rebuild from the manager.
            SingletonBase<GameDataMng>.Inst.mFriendInfoMng.MoveFriend(mFriendUIType, FriendInfoMng.FriendType.FT_GAME, mFriendData);
            mOwner.Callback_SetFriendList_Game(false);
            mOwner.Callback_SetFriendList_Permit(false);
        }
    }
}
