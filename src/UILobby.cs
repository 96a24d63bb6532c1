using UnityEngine;

public class UILobby : UIBase
{
	public UICharacterRotater[] charcter_rotarter = new UICharacterRotater[0];
	// What the lobby shows only while no tab is open over it.
	public GameObject obj_lobby_ui;
	public UITweener[] tween_quest;
	public GameObject obj_daily_reward;
	// The entry to the events, shown while the server's schedule has an event open.
	public GameObject obj_event;
	// The offline-time compensation: its wait and its three rewards.
	public UITimeCompensation ui_time_compensation;

	void Awake()
	{
		m_UIID = UIMng.UIID.LOBBY;
	}

	protected override void Start()
	{
		base.Start();
		SetQuestAlarm();
		OnChangerDailyReward();
		RequestEventSchedule(false);
	}

	public void ShowLobbyUI(bool show = true)
	{
		if (obj_lobby_ui)
			obj_lobby_ui.SetActive(show);
	}

	public void OnClickMission()
	{
		UILobbyTop.OnClickLobbyTopUI(UILobbyTop.LOBBY_STATE.QUEST_LIST);
	}

	public void OnClickEvent()
	{
		RequestEventSchedule(true);
	}

	// The events window reads the schedule, so it is asked for first; the window opens on the reply when open_popup.
	void RequestEventSchedule(bool open_popup)
	{
		SingletonBase<GameDataMng>.Inst.mEventScheduleMng.RequestEventSchedule(() =>
		{
			if (this == null)
				return;
			if (obj_event)
				obj_event.SetActive(UIEventPopup.IsExistEvent());
			if (open_popup)
				SingletonBase<UIMng>.Inst.OpenUI(UIMng.UIID.EVENT_POPUP, true);
		});
	}

	public void SetQuestAlarm()
	{
		UINewImage.ProcessAll(UINewImage.TYPE.QUEST);
	}

	public void PauseQuestTween(bool pause)
	{
		if (tween_quest == null)
			return;
		foreach (UITweener tween in tween_quest)
		{
			if (tween)
				tween.enabled = !pause;
		}
	}

	void OnChangerDailyReward()
	{
		JsonStruct.DailyReward reward = SingletonBase<GameDataMng>.Inst.m_DailyReward;
		if (obj_daily_reward)
			obj_daily_reward.SetActive(reward != null && (Unclaimed(reward.coupon) || Unclaimed(reward.package) || Unclaimed(reward.package2)));
	}

	static bool Unclaimed(JsonStruct.RewardInfo info)
	{
		return info != null && info.packageid != 0 && info.rewardcheck == 0;
	}
}
