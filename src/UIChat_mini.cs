using UnityEngine;

/// <summary>
/// Small chat bar of the agora; a click opens the full chat window.
/// </summary>
public class UIChat_mini : UIBase
{
	void Awake()
	{
		m_UIID = UIMng.UIID.CHAT_MINI;
	}

	public void OnClickChat()
	{
		SingletonBase<UIMng>.Inst.OpenUI<UIChat>(UIMng.UIID.CHAT, true, true);
		OnClickClose();
	}
}
