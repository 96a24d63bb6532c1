/*
 * One recyclable row in the VIP reward list. Awake hooks UpdateReuseItem into the row's
 * UIReuseItem, and the table then passes in the table and a row index. The row reads the popup's
 * tb_quests and redraws only when the quest at its index has changed. Set fills the reward icons,
 * names and counts, then shows a marker for the player's quest state. OnClickReward sends the
 * reward request and, for VIP or cash rewards, first reserves the VIP popup to reopen.
 */
using UnityEngine;
using System.Collections.Generic;
using JalbeRix.Struct;
using static JalbeRix.Enum;
using static JalbeRix.Protocol;

public class UIVIPResultInfo : MonoBehaviour 
{
	public UIIcon[] ui_icon;
	public UILabel[] txt_name;
	public UILabel[] txt_count;
	public GameObject[] obj_state; //! 보상가능 OR 배달완료
	public UIVIPPopup ui_vip_popup; //! VIP 상세 UI
	public UIReuseTable ui_table; //! ScrollView UI

	private _TABLE_QUEST tb_quest;

	void Awake ()
	{
		var ru = GetComponent<UIReuseItem>();
		if(ru != null)
		{
			ru._UpdateReuseItem = UpdateReuseItem;
		}
	}

	public void UpdateReuseItem(object arg)
	{
		// arg is expected to be a list holding the table first and the int row index second.
		var list = (List<object>)arg;
		ui_table = (UIReuseTable)list[0];
		int _index = (int)list[1];
		if(ui_vip_popup != null)
		{
			SetVIPRewardUI(_index);
		}
	}

	/// <summary>
	/// _index ScrollView 위치
	/// VIP 보상 정보 설정
	/// </summary>
	public void SetVIPRewardUI(int _index)
	{
		if(ui_vip_popup.tb_quests != null)
		{
			//! 리스트 갯수 설정
			int nCount = ui_vip_popup.tb_quests.Count;
			// Every row also writes the current list length back to the table's row count.
			ui_table.valuecount = nCount;

			if(nCount > 0)
			{
				// An index outside the list leaves the row as it was.
				if(_index < 0 || _index >= nCount)
					return;

				var tb_quests = ui_vip_popup.tb_quests;
				// A reference comparison skips the redraw when this recycled row already shows the
				// same quest.
				if(tb_quest != tb_quests[_index])
				{
					tb_quest = tb_quests[_index];
					//! Set
					Set(tb_quest);
				}
			}
		}
	}

	public void Set(_TABLE_QUEST _tb_quest)
	{
		tb_quest = _tb_quest;
		if(tb_quest == null)
			return;

		int i = 0;

		//! 아이콘
		for(i = 0; i < ui_icon.Length; i++)
		{
			if(ui_icon[i])
			{
				ui_icon[i].SetTextureFromItemIndex(tb_quest.reward[i].dwItem_index);
			}
		}

		//! 이름
		for(i = 0; i < txt_name.Length; i++)
		{
			var tb_item = TableManager.Inst.m_TABLE_ITEM[tb_quest.reward[i].dwItem_index];
			if(txt_name[i] && tb_item != null)
			{
				txt_name[i].text = I2.Loc.ScriptLocalization.Get(tb_item.szItemName);
			}
		}

		//! 개수
		for(i = 0; i < txt_count.Length; i++)
		{
			if(txt_count[i])
			{
				txt_count[i].text = tb_quest.reward[i].dwCount.ToString();
			}
		}

		//! 상태
		for(i = 0; i < obj_state.Length; i++)
		{
			if(obj_state[i])
			{
				obj_state[i].SetActive(false);
			}
		}

		//! 해당 보상 퀘스트 상태
		var _quest = SingletonBase<GameDataMng>.Inst.my_player.GetQuestData(eQUESTTYPE.QUESTTYPE_VIP, (int)tb_quest.dwID);

		// A registered quest shows no marker. The reward state shows obj_state[0], and the
		// complete state shows obj_state[1].
		switch(_quest.nState)
		{
		case (int)eQUESTSTATE.QUESTSTATE_REGIST:
			break;
		case (int)eQUESTSTATE.QUESTSTATE_REWARD:
			if(obj_state[0])
			{
				obj_state[0].SetActive(true);
			}
			break;
		case (int)eQUESTSTATE.QUESTSTATE_COMPLETE:
			if(obj_state[1])
			{
				obj_state[1].SetActive(true);
			}
			break;
		}
	}

	public void OnClickReward()
	{
		//! VIP패키지 검사
		for(int i = 0; i < tb_quest.reward.Length; i++)
		{
			//! 캐쉬, 골드이면 VIP상점 오픈 예약
			if(tb_quest.reward[i].dwType == (int)eQUESTREWARD.QUESTREWARD_VIP ||
				tb_quest.reward[i].dwType == (int)eQUESTREWARD.QUESTREWARD_CASH)
			{
				SingletonBase<UIMng>.Inst.lobby_popup_reserve = UIMng.UIID.VIP;
				// One matching reward is enough to reserve the popup.
				break;
			}
		}

		SingletonBase<SocketMng>.Inst.PacketManager.Send_Quest_Reward ((int)tb_quest.dwID, (int)tb_quest.dwType);
	}
}
