using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Skip button over cut scenes; it skips every sequence that registered itself and hides when none is left.
/// </summary>
public class UITriggerSkip : UIBase
{
	List<TriggerControlledBase> triggers = new List<TriggerControlledBase>();

	void Awake()
	{
		m_UIID = UIMng.UIID.TRIGGER_SKIP;
	}

	public void Add(TriggerControlledBase trigger)
	{
		if (trigger != null && !triggers.Contains(trigger))
			triggers.Add(trigger);
		gameObject.SetActive(true);
	}

	public void Del(TriggerControlledBase trigger)
	{
		triggers.Remove(trigger);
		if (triggers.Count == 0)
			gameObject.SetActive(false);
	}

	public void OnClickSkip()
	{
		List<TriggerControlledBase> list = new List<TriggerControlledBase>(triggers);
		triggers.Clear();
		foreach (TriggerControlledBase trigger in list)
			if (trigger != null)
				trigger.Skip();
		gameObject.SetActive(false);
	}
}
