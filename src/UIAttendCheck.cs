/*
 * Builds the attendance check board. Awake picks the UI ID, switching to the new-user attendance
 * ID when GameDataMng's current attend type calls for it, and base.Start registers under that ID
 * before the icons are built. AddAttendCheckIcons shows the header object that matches the attend
 * type and loads that type's quest rows. It then replaces any previous icons with one prefab per
 * row and lays them out. Closing through OnClickExit also runs the lobby tutorial check and
 * refreshes the lobby quest alarm.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAttendCheck : UIBase
{
	private const int									attend_check_start = 100000;
	private const int									attend_check_end = 199999;

	private List<_TABLE_QUEST>							tb_quests = null;
	private List<UIAttendCheckIcon>						icons = null;

	public UITable										ui_table = null;

	public GameObject[]									obj_attend_type = null;
	void Awake()
	{
		m_UIID = UIMng.UIID.ATTEND_CHECK;

		if(SingletonBase<GameDataMng>.Inst.cur_attend_type == (int)JalbeRix.Enum.eQUESTTYPE.QUESTTYPE_NEWUSER_ATTEND) m_UIID = UIMng.UIID.NEW_ATTEND_CHECK;
	}

	protected override void Start ()
	{
		base.Start();

		AddAttendCheckIcons();
	}

	private void AddAttendCheckIcons()
	{
		int cur_attend_type = SingletonBase<GameDataMng>.Inst.cur_attend_type;

		// 일반 or 뉴인경우
		if (obj_attend_type.Length > 0 && obj_attend_type [0] != null)
		{
			obj_attend_type [0].SetActive ((cur_attend_type == (int)JalbeRix.Enum.eQUESTTYPE.QUESTTYPE_ATTEND || cur_attend_type == (int)JalbeRix.Enum.eQUESTTYPE.QUESTTYPE_NEWUSER_ATTEND));
		}

		// 프리미엄인경우
		if (obj_attend_type.Length > 1 && obj_attend_type [1] != null)
		{
			obj_attend_type [1].SetActive (cur_attend_type == (int)JalbeRix.Enum.eQUESTTYPE.QUESTTYPE_RETURNUSER_ATTEND);
		}
		
		// The same value is passed as lower and upper bound for dwType, so only rows of exactly
		// the current attend type with IDs from 100000 to 199999 come back.
		tb_quests = TableManager.Inst.m_TABLE_QUEST.Find(attend_check_start, attend_check_end, "dwType", cur_attend_type, cur_attend_type);
		if(tb_quests == null)
		{
			return;
		}
		
		if(ui_table == null)
		{
			return;
		}

		if(icons == null)
		{
			icons = new List<UIAttendCheckIcon>();
		}

		// Old icons are destroyed first, so calling this again does not stack duplicates.
		for(int i = 0; i < icons.Count; i++)
		{
			UIAttendCheckIcon icon = icons[i];
			if(icon != null)
			{
				NGUITools.Destroy(icon.gameObject);
			}
		}
		icons.Clear();

		// idx_count is the 1-based day shown on each icon and it skips null rows: rows [quest,
		// null, quest] get days 1 and 2.
		int idx_count = 0;
		for(int i = 0; i < tb_quests.Count; i++)
		{
			_TABLE_QUEST tb_quest = tb_quests[i];
			if(tb_quest == null)
			{
				continue;
			}
			++idx_count;

			// UI Make
			GameObject go = Util.Instantiate<GameObject>("UI/Prefab/Attend/UIAttendIcon.prefab");
			NGUITools.SetChild(ui_table.gameObject, go.gameObject);

			UIAttendCheckIcon icon = go.GetComponent<UIAttendCheckIcon>();
			if(icon != null)
			{
				icon.Set(tb_quest, idx_count);
			}

			icons.Add(icon);
		}

		ui_table.Reposition();
	}

	public void OnClickExit()
	{
		OnClickClose();

		// Tutorial
		SingletonBase<TutorialMng>.Inst.CheckTutorialInLobby();

		// 출석체크 알림
		UILobby ui_lobby = SingletonBase<UIMng>.Inst.GetUI<UILobby>(UIMng.UIID.LOBBY);
		if(ui_lobby)
		{
			ui_lobby.SetQuestAlarm();
		}
	}
}
