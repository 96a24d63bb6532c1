/*
 * In-game console that lists Unity log messages in a reusable table and can show one entry's text
 * in a detail label. Messages are stored in a static list shared by all console instances. The
 * table is told the total count but gets only a limited number of row buttons. OnToggleChange
 * keeps the view at the newest entries while the auto-reposition toggle is on.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIConsoleEX : MonoBehaviour {

	public static List<debugmessageinfo> loglist = new List<debugmessageinfo>();
	private int log_index = 0;

	public int max_log;
	public UILabel txt_log;

	public UIReuseTable reuseTable;
	public UIScrollView scroll_view_bottom;
	public UIToggle autoreposition;

	// The game's log comes here while the console is up.
	void Awake()
	{
		Application.logMessageReceived += Add;
	}

	void Start()
	{


		// Reapplies the scroll position 0.1 seconds after Start, on top of the first OnEnable
		// call.
		Invoke("OnEnable", 0.1f);
	}
	
	void OnDestroy()
	{
		Application.logMessageReceived -= Add;
	}

	void OnEnable()
	{
		OnToggleChange();
	}

	public void Add(string condition, string stackTrace, LogType type)
	{
		UIButton log_instance = null;
		// Row buttons are created only while the list holds at most max_log entries; after that a
		// message only raises the table's value count.
		if(loglist.Count <= max_log)
		{
			log_instance = Util.InstantiateComponent<UIButton>("UI/Prefab/Console/btn_log.prefab");
			NGUITools.SetChild(reuseTable.gameObject, log_instance.gameObject);
			reuseTable.ResetChildren();
		}

		string message = condition + "\n" + stackTrace;

		debugmessageinfo info = new debugmessageinfo();
		info.type = type;
		info.message = message;
		info.ui_console = this;
		loglist.Add(info);
		reuseTable.valuecount = loglist.Count;

		OnToggleChange();

		++log_index;
	}

	public void OnClickMoveTop()
	{
		if(autoreposition != null)
		{
			autoreposition.value = false;
		}
		if(reuseTable)
		{
			reuseTable.SetPosition(0);
		}
	}

	public void OnToggleChange()
	{
		if(autoreposition != null)
		{
			if(autoreposition.value && reuseTable != null)
			{
				// Positions the table fourteen entries before the end of the list.
				reuseTable.SetPosition(loglist.Count - 14);
			}
			else
			{
				reuseTable.Reposition();
			}
		}
	}

	public void LogDisplay(UILabel label)
	{
		if(label == null)
		{
			return;
		}
		LogDisplay(label.text, label.color);
	}
	public void LogDisplay(string text, Color color)
	{
		if(txt_log)
		{
			txt_log.text = text;
			txt_log.color = color;
		}
		if(scroll_view_bottom)
		{
			scroll_view_bottom.ResetPosition();
		}
	}
}
