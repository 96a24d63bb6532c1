/*
 * Shows one event's details: its name and type, remaining time, attendance count and a reusable
 * list sized to the event's quest count. The public Set stores the event, registers a one-shot
 * handler for the quest packet and sends the quest request. When the reply arrives, the private
 * Set fills the labels, collects the quests and starts a countdown that updates once a second.
 * When the countdown runs out, ResetUI stops it and asks the event popup to request the schedule
 * again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIEvent : MonoBehaviour
{
	protected _TABLE_EVENT		tb_event = null;

	public UILabel				txt_total_type = null;		// 구분
	public UILabel				txt_event_name = null;		// 이벤트 명
	public UILabel				txt_remain_day = null;		// 이벤트 남은 시간
	public UILabel				txt_attned		= null;		// 출석일
	public UIReuseTable			ui_reuse_table = null;		// 리스트 세팅

	/// <summary>
	/// Filled from consecutive quest table ids and read by each UIEventInfo row to pick its quest.
	/// </summary>
	public List<_TABLE_QUEST>	tb_quests;					// 이벤트 퀘스트를 담는다.

	private void Awake()
	{
		tb_quests = new List<_TABLE_QUEST>();
	}

	private void OnDisable()
	{
		CancelInvoke("TimeUpdate");
	}

	public void Set(_TABLE_EVENT _tb_event)
	{
		if (0 < tb_quests.Count)
			tb_quests.Clear();

		tb_event = _tb_event;

		if (null == tb_event)
			return;

		SingletonBase<SocketMng>.Inst.PacketManager.AddEventOnce(JalbeRix.Protocol._PACKET_SERVER_CLIENT_QUEST_ID, (o) =>
		{
			// The reply can arrive after this component is destroyed. Unity's overloaded null
			// check then makes this compare equal to null, so the reply is ignored.
			if (null == this)
				return 0;

			Set();
			return 0;
		});

		SingletonBase<SocketMng>.Inst.PacketManager.Send_Quest();
	}

	TimeSpan GetTime()
	{
		// The schedule's end date is parsed after replacing "T" with a space and compared with
		// UtcNow. Without a schedule entry the result is zero, which TimeUpdate treats as expired.
		if (SingletonBase<GameDataMng>.Inst.mEventScheduleMng.m_EventScheduleList.ContainsKey(tb_event.dwID))
		{
			JsonStruct.EventSchedule schedule = SingletonBase<GameDataMng>.Inst.mEventScheduleMng.m_EventScheduleList[tb_event.dwID];
			DateTime endDate = DateTime.Parse(schedule.dateend.Replace("T", " "));
			DateTime nowDate = DateTime.UtcNow;
			return endDate - nowDate;
		}

		return TimeSpan.Zero;
	}

	private void TimeUpdate()
	{
		var span = GetTime();
		if(span.Ticks > 0)
		{
			if (txt_remain_day)
			{
				txt_remain_day.text = StringMng.GetSimpleTimeString(span.Days, span.Hours, span.Minutes, span.Seconds);
			}
		}
		else
		{
			// The refresh waits one second. The repeating countdown keeps running until ResetUI
			// cancels it.
			Invoke("ResetUI", 1f);
		}
	}

	void ResetUI()
	{
		CancelInvoke("TimeUpdate");
		
		var popup = SingletonBase<UIMng>.Inst.GetUI<UIEventPopup>(UIMng.UIID.EVENT_POPUP);
		if (popup)
			popup.RequestEventSchedule();
	}

	private void Set()
	{
		if (txt_event_name)
			txt_event_name.text = I2.Loc.ScriptLocalization.Get(tb_event.szComment[0]);
		if (txt_total_type)
			txt_total_type.text = StringMng.Format("{0} :", I2.Loc.ScriptLocalization.Get(tb_event.szComment[1]));

		var span = GetTime();
		if (txt_remain_day)
		{
			txt_remain_day.text = StringMng.GetSimpleTimeString(span.Days, span.Hours, span.Minutes, span.Seconds);
		}

		// Quests are read from consecutive table ids; for example, nQuestId 100 with nCount 3
		// reads 100, 101 and 102. Missing entries are skipped.
		for (uint i = 0; i < tb_event.nCount; ++i)
		{
			var tb_quest = TableManager.Inst.m_TABLE_QUEST[tb_event.nQuestId + i];
			if (null != tb_quest)
				tb_quests.Add(tb_quest);
		}

		if(tb_quests.Count > 0)
		{
			// The attendance figure comes from the first count of the player's data for the last
			// collected quest.
			JalbeRix.Struct._QUEST_DATA questData = SingletonBase<GameDataMng>.Inst.cur_player.GetQuestData((JalbeRix.Enum.eQUESTTYPE)tb_quests[tb_quests.Count - 1].dwType, (int)tb_quests[tb_quests.Count - 1].dwID);
			if (txt_attned && null != questData)
			{
				txt_attned.text = StringMng.Format(I2.Loc.ScriptLocalization.Get(tb_event.szComment[2]), questData.nCount[0]);
			}
		}

		ResetReuseTable((int)tb_event.nCount);
		// Any earlier timer is cancelled first, so calling Set again does not stack several
		// countdowns.
		CancelInvoke("TimeUpdate");
		InvokeRepeating("TimeUpdate", 1f, 1f);
	}

	// 리스트 재설정    
	private void ResetReuseTable(int nCount)
	{
		if (ui_reuse_table)
		{
			ui_reuse_table.valuecount = nCount;
			ResetTable(ui_reuse_table, true);
		}
	}

	/// <summary>
	/// A true flag resets the table's position, and a false flag only repositions the items.
	/// </summary>
	private void ResetTable(UIReuseTable _table, bool bReset)
	{
		if (null != _table)
		{
			if (bReset)
				_table.ResetPosition();
			else
				_table.Reposition();
		}
	}
}
