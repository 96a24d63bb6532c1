/*
 * Keeps event schedules keyed by event id, filled from a JSON payload. ParseEventSchedule empties
 * the table, reads the array under "event_schedule", adds each entry through AddEventSchedule and
 * then calls the callback, while RequestEventSchedule only starts the protocol coroutine.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using static JsonStruct;

public class EventScheduleMng : MonoBehaviour 
{
	public Dictionary<uint, EventSchedule> m_EventScheduleList = new Dictionary<uint, EventSchedule>();

	public void AddEventSchedule(EventSchedule schedule)
	{
		if(schedule == null)
			return;
		if(m_EventScheduleList == null)
			m_EventScheduleList = new Dictionary<uint, JsonStruct.EventSchedule>();
		// A duplicate id keeps the first schedule, and the later one is dropped without
		// overwriting it.
		if(!m_EventScheduleList.ContainsKey(schedule.eventid))
		{
			m_EventScheduleList.Add(schedule.eventid, schedule);
		}
	}

	public bool RemoveEventSchedule(EventSchedule schedule)
	{
		if(schedule == null)
			return false;
		return RemoveEventSchedule(schedule.eventid);
	}

	public bool RemoveEventSchedule(uint eventid)
	{
		if(m_EventScheduleList == null)
			return false;
		return m_EventScheduleList.Remove(eventid);
	}

	public void ClearAllData()
	{
		if(m_EventScheduleList != null)
			m_EventScheduleList.Clear();
	}

	public void RequestEventSchedule(Action _func)
	{
		StartCoroutine(JsProtocol.RequestEventSchedule(_func));
	}

	public void ParseEventSchedule(string _data, Action _func)
	{
		// Because the table is cleared first, a payload without "event_schedule" leaves it empty,
		// and malformed JSON throws from JsonConvert before the callback runs.
		if(m_EventScheduleList.Count > 0)
			m_EventScheduleList.Clear();
		
		Dictionary<string, List<EventSchedule>> eventScheduleData = JsonConvert.DeserializeObject<Dictionary<string, List<EventSchedule>>>(_data);
		
		if(eventScheduleData != null && eventScheduleData.ContainsKey("event_schedule"))
		{
			List<EventSchedule> listEvent = eventScheduleData["event_schedule"];
			if(listEvent != null)
			{
				for(int i = 0; i < listEvent.Count; ++i)
				{
					AddEventSchedule(listEvent[i]);					
				}
			}
		}
		
		// The callback runs whether or not any schedule was added.
		if(_func != null)
			_func();
	}
}
