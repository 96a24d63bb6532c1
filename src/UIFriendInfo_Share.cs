/*
 * Social-friend row holding an auth type and account id. Set fills the name and account id from a
 * social friend entry, and SendInvite routes the invite by auth type. mType has to be assigned by
 * the caller before SendInvite, since Set does not touch it.
 */
using UnityEngine;
using System.Collections.Generic;
using static JalbeRix.Enum;


public class UIFriendInfo_Share : MonoBehaviour {


    eAUTHTYPE _mType;
    public eAUTHTYPE mType
    {
        get { return _mType; }
        set { _mType = value; }
    }

    string _socialAccountID = string.Empty;
    public string socialAccountID
    {
        get { return _socialAccountID; }
        set { _socialAccountID = value; }
    }

    public UIFriendlist mOwner;
	
	public UILabel _socialName;
	public UITexture mUserTexture;

	public void Set (MgSocialMng.SocialFriendBaseInfo social_friend_info)
	{
		// The object name becomes the friend's social name.
		gameObject.name = StringMng.Format("{0}", social_friend_info._name);
        socialAccountID = social_friend_info._AccountID;
        _socialName.text = social_friend_info._name;
	}

	public void SendInvite()
	{
		switch(_mType)
		{
			case eAUTHTYPE.AUTHTYPE_FACEBOOK:
			{
				// Facebook invites only this row's account id, passed as a one-element array.
				List<string> lst = new List<string>();
				lst.Add( _socialAccountID );
				SingletonBase<GameDataMng>.Inst.mSocialMng.GetSocial (_mType).SendmessageSocial(lst.ToArray());
			}
			break;

			case eAUTHTYPE.AUTHTYPE_GOOGLEPLUS:
			{
				// Google+ is sent null targets, so this row's account id is not used; other auth
				// types send nothing.
				SingletonBase<GameDataMng>.Inst.mSocialMng.GetSocial (_mType).SendmessageSocial(null);
			}
			break;
		}
	}
}
