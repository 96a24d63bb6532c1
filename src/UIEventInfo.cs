/*
 * Fills one row of the event quest list. The reuse table calls UpdateReuseItem with itself and a
 * row index, and the row takes the quest at that index from the parent UIEvent's tb_quests. It
 * shows the quest's localized name, reward icons and a button state from the player's quest data.
 * Claiming a reward sends a request, and a positive reply refreshes the buttons and the lobby top
 * info and shows a message. The name is localized again whenever the language changes.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;
using static JalbeRix.Enum;
using JalbeRix.Struct;
using static JalbeRix.Protocol;

public class UIEventInfo : MonoBehaviour
{
	public UILabel							txt_name = null;					// 퀘스트 명    
	public UIEventRewardIcon[]				ui_event_reward_icons = null;		// 리워드
	public GameObject[]						btn_state = null;					// 버튼 상태
	public UIEvent							ui_event = null;

	public UIReuseTable						ui_reuse_table = null;

	private _QUEST_DATA						quest_data = null;
	private _TABLE_QUEST					tb_quest = null;					// 퀘스트 정보


	private void Awake()
	{
		var uiReuseItem = GetComponent<UIReuseItem>();
		if(null != uiReuseItem)
		{
			// Routes the reuse table's row updates to this component.
			uiReuseItem._UpdateReuseItem = UpdateReuseItem;
		}

		LocalizationManager.OnLocalizeEvent += OnLocalizeEvent;
	}

	private void OnDestroy()
	{
		LocalizationManager.OnLocalizeEvent -= OnLocalizeEvent;
	}

	private void OnLocalizeEvent()
	{
		if (null == tb_quest)
			return;

		if (txt_name)
			txt_name.text = ScriptLocalization.Get(tb_quest.mission[0].szComment);
	}

	public void UpdateReuseItem(object arg)
	{
		// The argument is a list holding the table first and the row index second.
		List<object> param = (List<object>)arg;
		ui_reuse_table = (UIReuseTable)param[0];
		int _index = (int)param[1];

		if(null != ui_event)
			SetEventUI(_index);
	}

	// 퀘스트 설정
	public void SetEventUI(int _index)
	{
		if (null != ui_event.tb_quests)
		{
			int maxCount = ui_event.tb_quests.Count;

			// Every row writes the table's item count as the number of collected quests.
			ui_reuse_table.valuecount = maxCount;

			if (maxCount > 0)
			{
				if (_index < 0 || _index >= maxCount) return;
				var df = ui_event.tb_quests;
				_TABLE_QUEST tb_quest = df[_index];

				// Rows are rebuilt only when they switch to a different quest. The same quest only
				// refreshes its button.
				if (this.tb_quest != tb_quest)
					Set(tb_quest);
				else
					ResetButton();
			}
		}
	}

	// 데이터 세팅
	private void Set(_TABLE_QUEST _tb_quest)
	{
		tb_quest = _tb_quest;

		if (null == tb_quest)
			return;

		if (txt_name)
			txt_name.text = ScriptLocalization.Get(tb_quest.mission[0].szComment);

		ResetButton();

		if (null == ui_event_reward_icons)
			return;
		
		// Only as many rewards as there are both icons and entries are filled; for example, 4
		// icons and 3 rewards fill 3 and leave the fourth untouched. An entry with item index zero
		// hides its icon.
		int min = Mathf.Min(ui_event_reward_icons.Length, tb_quest.reward.Length);
		for (int i = 0; i < min; i++)
		{
			if (ui_event_reward_icons[i])
			{
				if(tb_quest.reward[i].dwItem_index > 0)
					ui_event_reward_icons[i].Set(tb_quest.reward[i]);
				else
					ui_event_reward_icons[i].gameObject.SetActive(false);
			}
		}
	}

	private void ResetButton()
	{
		quest_data = SingletonBase<GameDataMng>.Inst.cur_player.GetQuestData((eQUESTTYPE)tb_quest.dwType, (int)tb_quest.dwID);
		// Without quest data for this quest, state 2 is used.
		SetButtonState(null != quest_data ? quest_data.nState : 2);
	}

	// 보상받기 버튼 상태
	private void SetButtonState(int nState)
	{
		// Only the button whose array index equals the state is active; for example, state 1 shows
		// only the second object.
		for (int i = 0; i < btn_state.Length; i++)
		{
			if (btn_state[i])
				btn_state[i].SetActive(i == nState);
		}
	}

	// 보상받기 버튼
	public void OnClickReward()
	{
		SingletonBase<SocketMng>.Inst.PacketManager.AddEventOnce(_PACKET_SERVER_CLIENT_QUEST_REWARD_ID, (o) =>
		{
			_PACKET_SERVER_CLIENT_QUEST_REWARD data = (_PACKET_SERVER_CLIENT_QUEST_REWARD)o;
			// A destroyed row just passes the return code back without touching UI.
			if (null == this)
				return data.nReturnCode;

			if (data.nReturnCode > 0)
			{
				ResetButton();
				
				UILobbyTop ui_lobby_top = SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
				if (ui_lobby_top)
					ui_lobby_top.SetUserInfo();
				SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(ScriptLocalization.Get("eventRewardSuccess"));
			}
			return data.nReturnCode;
		});
		SingletonBase<SocketMng>.Inst.PacketManager.Send_Quest_Reward((int)tb_quest.dwID, (int)tb_quest.dwType);
	}
}
