using UnityEngine;

/// <summary>
/// Chat button with a new-message alarm, shown while the chat window is closed.
/// </summary>
public class UIChatNotification : UIBase
{
	public GameObject obj_alarm;

	void Awake()
	{
		m_UIID = UIMng.UIID.CHAT_NOTIFICATION;
	}

	public void SetAlarm(bool on)
	{
		if (obj_alarm)
			obj_alarm.SetActive(on && SingletonBase<UIMng>.Inst.isNoficationAlarm());
	}

	public void OnClickChat()
	{
		SetAlarm(false);
		SingletonBase<UIMng>.Inst.OpenUI<UIChat>(UIMng.UIID.CHAT, true, true);
	}
}
