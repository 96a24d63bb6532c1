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

	// The button is up while the chat window is closed: a message that comes meanwhile lights its alarm.
	protected override void OnEnable()
	{
		base.OnEnable();
		SingletonBase<GameDataMng>.Inst.mChatInfoMng.On_AddMessage += On_AddMessage;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		if (SingletonBase<GameDataMng>.Get && SingletonBase<GameDataMng>.Get.mChatInfoMng != null)
			SingletonBase<GameDataMng>.Get.mChatInfoMng.On_AddMessage -= On_AddMessage;
	}

	void On_AddMessage(ChatInfoMng.CHANNEL channel, ChatInfoMng._CHAT_MESSAGE chat_message)
	{
		SetAlarm(true);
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
