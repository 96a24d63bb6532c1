using UnityEngine;

public class UILobby : UIBase
{
	public UICharacterRotater[] charcter_rotarter = new UICharacterRotater[0];
	// What the lobby shows only while no tab is open over it.
	public GameObject obj_lobby_ui;
	public UITweener[] tween_quest;
	public GameObject obj_daily_reward;

	void Awake()
	{
		m_UIID = UIMng.UIID.LOBBY;
	}

	protected override void Start()
	{
		base.Start();
		SetQuestAlarm();
		OnChangerDailyReward();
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
