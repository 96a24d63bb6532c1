using UnityEngine;

/// <summary>
/// Shows the opponent a siege search found; closes by itself after a moment.
/// </summary>
public class UISiegeSearchResult : UIBase
{
	const float SHOW_TIME = 3f;

	public UIUserFace ui_user_face;
	public UILabel txt_name;

	void Awake()
	{
		m_UIID = UIMng.UIID.SIEGE_SEARCH_RESULT;
	}

	public void Set(uint player_id, uint avatar_id, string nick_name)
	{
		if (ui_user_face)
			ui_user_face.Set(player_id, avatar_id);
		if (txt_name)
			txt_name.text = nick_name;
		CancelInvoke("OnClickClose");
		Invoke("OnClickClose", SHOW_TIME);
	}
}
