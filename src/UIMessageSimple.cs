/*
 * A short message that closes itself: SetData writes the text, shows the look for its MessageType
 * and schedules OnClickClose after the given seconds.
 */
using UnityEngine;

public class UIMessageSimple : UIBase
{
	public enum MessageType
	{
		Lobby_Message,
		Banned_Name,
		ChangeCreature,
	}

	public UILabel txt_message;
	// One look per MessageType, in the enum's order.
	public GameObject[] obj_types;

	public void SetData(string message, float time, MessageType type)
	{
		if (txt_message)
			txt_message.text = message;
		if (obj_types != null)
		{
			for (int i = 0; i < obj_types.Length; ++i)
			{
				if (obj_types[i])
					obj_types[i].SetActive(i == (int)type);
			}
		}
		gameObject.SetActive(true);
		// A new message cancels the pending close, so it gets its full time.
		CancelInvoke("OnClickClose");
		Invoke("OnClickClose", time);
	}
}
