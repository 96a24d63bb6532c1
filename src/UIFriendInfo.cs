/*
 * Game-friend list row built on UIFriendInfo_Base. It registers with a UIReuseItem so the reuse
 * table drives it by index, then adds guild name, server status and a heart-cooldown display to
 * the base fields. OnHeart sends a heart, logs an analytics event and updates local gift data so
 * the cooldown text appears without a server round trip. OnBattle sends a PVP request for the
 * shown friend.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

public class UIFriendInfo : UIFriendInfo_Base 
{
	public UILabel mExpireTime;
    public GameObject mHeartImage;
    public UILabel mGuildName;

    void Awake()
    {
        m_UIID = UIMng.UIID.FRIEND_INFO;
        
        // Hooking UpdateReuseItem into the reuse item lets the table refill this row as it
        // scrolls; without a UIReuseItem the row is never refreshed this way.
        UIReuseItem reuseTable = GetComponent<UIReuseItem>();
        if( reuseTable != null )
        {
            reuseTable._UpdateReuseItem = UpdateReuseItem;
        }
    }

    protected override void Start() 
    {
        base.Start();
    }

    public void UpdateReuseItem(object arg)
    {
        // The argument is a list of table, index and reset flag in that order; any other shape
        // fails on these casts.
        List<object> list = (List<object>)arg;
        mTable = (UIReuseTable)list[0];
        int index = (int)list[1];
        bool bReset = (bool)list[2];
        // Nothing is filled without an owner, and this row always reads the FT_GAME list.
        if( mOwner != null )
            SetFriendListUI(FriendInfoMng.FriendType.FT_GAME, index, bReset);
    }

    public override void Set (JsonStruct.SimpleFriendInfo friend_info)
    {
        if( friend_info == null ) return;
        
        base.Set( friend_info );

        if(mGuildName)
        {
            if( string.IsNullOrEmpty(friend_info.guildname) )
            {
                mGuildName.text = string.Empty;
                mGuildName.gameObject.SetActive( false );         
            }
            else
            {
                mGuildName.text = StringMng.Format("({0})", friend_info.guildname);
                mGuildName.gameObject.SetActive( true );         
            }
        }        

        // Both helpers read mFriendData, which base.Set has just stored.
        SetExpireTime();
        SetServerInfo();
    }

    public void SetServerInfo()
    {
        if( mFriendData == null ) return;

        // Both ids zero means offline; otherwise, for example, territory 3 and channel 2 are
        // formatted through the TerritoryNum text.
        if ( mFriendData.territoryid == 0 && mFriendData.channelid == 0 )
        {
            mServer.text = ScriptLocalization.Get("offline");            
        }
        else
        {
            mServer.text = StringMng.Format(ScriptLocalization.Get("TerritoryNum"), mFriendData.territoryid, mFriendData.channelid);
        }
    }

    public void SetExpireTime() 
    {
        if( mFriendData == null || mExpireTime == null ){
			return;
		}

        mExpireTime.text = SingletonBase<UIMng>.Inst.FriendHeartExpireTime(mFriendData.playerid);

        if (mHeartImage == null )
        {
            return;
        }

        // Non-empty expire text means a heart is on cooldown, so the time replaces the heart icon.
        if (mExpireTime.text.Length != 0)
        {
            mHeartImage.SetActive(false);
            mExpireTime.gameObject.SetActive(true);
        }
        else
        {
            mHeartImage.SetActive(true);
            mExpireTime.gameObject.SetActive(false);
        }
    }

	public void OnHeart()
	{
		// Blocks sending while the cooldown text is showing.
		if( mExpireTime.text.Length != 0 ) return;

		if( mFriendData != null )
		{
			SingletonBase<UIMng>.Inst.SendHeart( mFriendData.nickname, mFriendData.playerid);

        }
		SingletonBase<GoogleAnalytics>.Inst.LogEvent("게임친구", "하트보내기", SingletonBase<GameDataMng>.Inst.my_player.avatar_max_level.ToString(), 1);

        // 서버 통신 없이 UI 갱신을 하기 위해 나에게 보낸 하트 목록에 하트를 보낸사람 ID 추가
        SingletonBase<GameDataMng>.Inst.ReflashGiftInfo_ClientOnly(mFriendData.playerid, JalbeRix.Enum.eGIFTTYPE.GIFTTYPE_SOCIAL);

        // Re-reads the expire time after the local gift update so the heart icon switches to the
        // cooldown text.
        SetExpireTime();
    }

    public void OnBattle()
    {
        if( mFriendData == null ) return;

        SingletonBase<SocketMng>.Inst.PacketManager.Send_PVP(mFriendData.playerid);
    }
}
