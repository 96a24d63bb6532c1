/*
 * Keeps a PvP arena log of skill uses and kills. AddSkill or AddKill takes an entry from GetInfo
 * and fills it, then Add parents it under the table, renames it and shows the panel. Entries live
 * in list_infos with the oldest first, and they are recycled once more than 100 exist. OnToggle
 * sets visibility: with the toggle off only the newest entry shows, and with it on every entry
 * shows.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIArena_PVP_Log : UIBase
{
	//-------------------------------------------------------------------------
	public UITable			table_log = null;

	public UIToggle			toggle = null;

	private List<UIArena_PVP_LogInfo>	list_infos = new List<UIArena_PVP_LogInfo>();

	private int				log_count = 0;

	//-------------------------------------------------------------------------
	void Awake()
	{
		m_UIID = UIMng.UIID.ARENA_PVP_LOG;
	}

	private UIArena_PVP_LogInfo GetInfo()
	{
		UIArena_PVP_LogInfo log_info = null;

		// Recycling starts only after the list passes 100, so at most 101 entries exist. The
		// oldest moves to the end, becoming the newest, and the caller refills it.
		if(list_infos.Count > 100) 
		{
			// 오브젝트가 너무 많으니까 옛날꺼는 재활용..?
			log_info = list_infos[0];
			list_infos.RemoveAt(0);
			list_infos.Add(log_info);
			return log_info;
		}

		log_info = Util.InstantiateComponent<UIArena_PVP_LogInfo>("UI/Prefab/Game/UIArena_PVP_LogInfo.prefab");
		if(log_info == null)
		{
			return null;
		}

		list_infos.Add(log_info);
		return log_info;
	}

	private void Add(UIArena_PVP_LogInfo ui_arena_pvp_log_info)
	{
		// The name comes from a counter that only grows, so a recycled entry gets a new name too.
		ui_arena_pvp_log_info.name = (log_count++).ToString();

		if(table_log)
		{
			NGUITools.SetChild(table_log.gameObject, ui_arena_pvp_log_info.gameObject);
			table_log.repositionNow = true;
		}

		// Visibility is applied again after each add, so with the toggle off the entry that was
		// newest is hidden.
		OnToggle();
		gameObject.SetActive(true);
	}

	//-------------------------------------------------------------------------
	public void AddSkill(uint skill_id, uint player_id)
	{
		UIArena_PVP_LogInfo log_info = GetInfo();
		if(log_info != null)
		{
			log_info.SetSkill(skill_id, player_id);
		}

		Add(log_info);
	}

	public void AddKill(uint kill_player_id, uint death_player_id)
	{
		UIArena_PVP_LogInfo log_info = GetInfo();
		if(log_info != null)
		{
			log_info.SetKill(kill_player_id, death_player_id);
		}

		Add(log_info);
	}

	public void OnToggle()
	{
		bool toggle_value = false;
		if (toggle)
		{
			toggle_value = toggle.value;
		}

		int count = list_infos.Count;
		for(int i = 0; i < list_infos.Count; i++)
		{
			if(list_infos[i])
			{
				// The last index is the newest entry, because both GetInfo paths append to the end
				// of the list.
				list_infos[i].gameObject.SetActive(toggle_value || i == count - 1);
			}
		}

		if(table_log)
		{
			table_log.repositionNow = true;
		}
	}
}
