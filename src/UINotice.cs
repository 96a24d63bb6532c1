using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Server notice and kill messages, shown one after another for a few seconds each.
/// </summary>
public class UINotice : UIBase
{
	const float SHOW_TIME = 5f;

	public UILabel txt_notice;

	Queue<string> messages = new Queue<string>();
	bool is_showing;

	void Awake()
	{
		m_UIID = UIMng.UIID.NOTICE;
	}

	public void Set(string message)
	{
		messages.Enqueue(message);
		if (!is_showing)
			ShowNext();
	}

	void ShowNext()
	{
		if (messages.Count == 0)
		{
			is_showing = false;
			gameObject.SetActive(false);
			return;
		}
		is_showing = true;
		if (txt_notice)
			txt_notice.text = messages.Dequeue();
		else
			messages.Dequeue();
		Invoke("ShowNext", SHOW_TIME);
	}

	protected override void OnDisable()
	{
		CancelInvoke("ShowNext");
		messages.Clear();
		is_showing = false;
		base.OnDisable();
	}
}
