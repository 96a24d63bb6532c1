/*
 * Facebook invite row that the reuse table shows only at index 0 and that forwards its click to
 * the owning list's Facebook app request.
 */
using UnityEngine;
using System.Collections.Generic;
using static JalbeRix.Enum;

using I2.Loc;

public class UIFriendInfo_InviteFacebook : MonoBehaviour {

	public UIFriendlist mOwner;

    public void UpdateReuseItem(object arg)
    {
        List<object> list = (List<object>)arg;
        int index = (int)list[1];

        // Only the first slot shows this row, so the list holds at most one visible invite button.
        if (index == 0)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

	public void Facebook_AppRequest()
	{
        if(mOwner == null) return;

        mOwner.OnClickFacebook_AppRequest();
	}
}
