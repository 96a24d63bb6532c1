/*
 * Popup with one enlarged face. Clicking anywhere closes it.
 */
using UnityEngine;

public class UIUserFacePopup : UIBase
{
	public UIUserFace	user_face;
	
	void Awake()
	{
		m_UIID = UIMng.UIID.USER_FACE_POPUP;
	}
	
	public void Set(uint creature_id, string texture_url)
	{
		if ( user_face )
		{
			// The empty big URL stops the enlarged face from opening yet another popup.
			user_face.Set( creature_id, texture_url, string.Empty );
		}
	}
	
	public void OnClick()
	{
		OnClickClose();
	}
}
