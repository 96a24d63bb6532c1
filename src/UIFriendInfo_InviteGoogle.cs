/*
 * Google+ friend row for a reuse table. Index 0 is a slot kept hidden and index n shows social
 * friend n-1, so the table count is the friend count plus one. SendInvite messages the shown
 * friend's account id when Google+ authentication holds.
 */
using UnityEngine;
using System.Collections.Generic;
using static JalbeRix.Enum;

using I2.Loc;

public class UIFriendInfo_InviteGoogle : MonoBehaviour
{
    public UIFriendlist mOwner;

    public UIReuseTable mTable;

    public MgSocialMng.SocialFriendBaseInfo mFriendData;

    public UILabel mName;
    public UIUserFace mUserFace;

    public void UpdateReuseItem(object arg)
    {
        // Without an owner or social manager the row is left untouched.
        if (mOwner == null || SingletonBase<GameDataMng>.Inst.mSocialMng == null ) return;

        List<object> list = (List<object>)arg;
        mTable = (UIReuseTable)list[0];
        int index = (int)list[1];

        MgSocial social = SingletonBase<GameDataMng>.Inst.mSocialMng.GetSocial(eAUTHTYPE.AUTHTYPE_GOOGLEPLUS);
        if (social != null)
        {
            // For example 5 social friends give a count of 6, with indices 1 to 5 mapping to list
            // entries 0 to 4.
            mTable.valuecount = social.mSocialFriendInfoList.Count + 1;
        }
        else
        {
            // With no Google+ social the table holds only the hidden slot.
            mTable.valuecount = 1;
            if (index == 0)
            {
                gameObject.SetActive(false);
            }
            return;
        }

        if (index == 0)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);


        // 생성된 UI는 최초 한번만 세팅되게 하고, 이후는 세팅 없이 보여주기만 해준다
        if (social != null && social.mSocialFriendInfoList.Count > 0 &&
            mFriendData != social.mSocialFriendInfoList[index - 1])
        {
            // A row is filled only when its entry changes, so revisiting the same index skips
            // reloading name and texture.
            mFriendData = social.mSocialFriendInfoList[index - 1];

            mName.text = mFriendData._name;
            if (mUserFace)
                mUserFace.SetTexture(mFriendData.GetTextureUrl());
        }
    }

    public void SendInvite()
    {
        if (mFriendData == null) return;

        // Nothing is sent unless Google+ authentication holds.
        if (SingletonBase<GameDataMng>.Inst.mSocialMng.IsAuthentication(eAUTHTYPE.AUTHTYPE_GOOGLEPLUS))
        {
            List<string> _lstSendMessageTargetName = new List<string>();
            _lstSendMessageTargetName.Add(mFriendData._AccountID);

            SingletonBase<GameDataMng>.Inst.mSocialMng.GetSocial (eAUTHTYPE.AUTHTYPE_GOOGLEPLUS).SendmessageSocial( _lstSendMessageTargetName );
        }
    }
}
