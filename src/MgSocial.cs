/*
 * Base component for every login provider: it holds the shared account state and both friend
 * lists. Subclasses override socialType, InitSocial, Login, Logout and the friend requests.
 * Subclass logouts call the base Logout to reset state and then invoke the listener themselves,
 * since the base never does.
 */
using UnityEngine;
using System.Collections.Generic;

public class MgSocial : MonoBehaviour {
    public bool isInit = false;
    public bool IsLogin = false;
    public string ChannelID = string.Empty;
    public string AccountID = string.Empty;
    public string AccountToken = string.Empty;
    public string Profile = string.Empty;
    public string Profile_Big = string.Empty;
    public string Name = string.Empty;
    public string Email = string.Empty;
    public Dictionary<uint, JsonStruct.SimpleFriendInfo> mFriendInfoList = new Dictionary<uint, JsonStruct.SimpleFriendInfo>();

    public List<MgSocialMng.SocialFriendBaseInfo> mSocialFriendInfoList = new List<MgSocialMng.SocialFriendBaseInfo>();

    public virtual JalbeRix.Enum.eAUTHTYPE socialType { get { return JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_NONE; } }

    public virtual void InitSocial(System.Action<bool> listner) { }

    public virtual void Login(System.Action<bool> listner) { }
    public virtual void Logout(System.Action listner) {

        // Name, ChannelID and AccountToken are not reset here, so they keep their values after a
        // logout.
        isInit = false;
        IsLogin = false;
		AccountID = string.Empty;
        Profile = string.Empty;
        Profile_Big = string.Empty;
        Email = string.Empty;

        mFriendInfoList.Clear();
        mSocialFriendInfoList.Clear();

        SingletonBase<GameDataMng>.Inst.mFriendInfoMng.ClearAllData(FriendInfoMng.FriendType.FT_RECOMMEND_SOCIAL);
    }

    public virtual void SetAcountInfo(string id, string token) {

		AccountID = id;
        AccountToken = token;
    }

    public void RemoveAllFriends() {
        if(mFriendInfoList==null)
            return;
        mFriendInfoList.Clear();
    }

	/// <summary>
	/// Friends are keyed by playerid. A second entry with the same ID replaces the first instead of
	/// throwing.
	/// </summary>
	public void AddFriend(JsonStruct.SimpleFriendInfo _info) {
        if (_info == null)
			return;
		if(mFriendInfoList==null)
			return;
		if (mFriendInfoList.ContainsKey (_info.playerid) == true) {
			mFriendInfoList [_info.playerid] = _info;
		} else {
            mFriendInfoList.Add (_info.playerid, _info);
		}
    }
    public virtual void RequestFriendList() {

    }
    public virtual void RequestInstanceFriendList() {

    }

	/// <summary>
	/// Asks the game-wide friend manager to refresh its social friend list for this provider's
	/// socialType.
	/// </summary>
	public virtual void ResponseFriendList() {
        SingletonBase<GameDataMng>.Inst.mFriendInfoMng.RequestSocialFriendList(socialType, true);
    }

    public virtual void SendmessageSocial(object _data) { }
}
