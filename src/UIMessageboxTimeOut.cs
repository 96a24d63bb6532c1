/*
 * Message box that closes itself as a cancel after a set number of seconds, filling a progress bar
 * from 0 to 1 over that time.
 */
using System.Collections;
using UnityEngine;

public class UIMessageboxTimeOut : UIMessagebox
{
	public class MessageBox : UIMessagebox.MessageBox
	{
		public float time;
	}

	public UIProgressBar prg_time;

	protected float start_time;

	protected float end_time;

	private void Awake()
	{
		UIBase component = base.GetComponent<UIBase>();
		if (component != null && component.m_UIID == UIMng.UIID.NONE)
		{
			component.m_UIID = UIMng.UIID.MESSAGEBOX_TIME_OUT;
		}
	}

	private IEnumerator TimeUpdate()
	{
		while (this.end_time > Time.time)
		{
			if (this.prg_time)
			{
				// For example, with time 5 and 2 seconds elapsed, the bar is at 2 / 5 = 0.4.
				this.prg_time.value = (Time.time - this.start_time) / (this.end_time - this.start_time);
			}
			yield return null;
		}
		// Running out of time acts the same as pressing cancel.
		this.OnCancelClick();
		yield break;
	}

	public override void SetData(UIMessagebox.MessageBox messageBox)
	{
		base.SetData(messageBox);
		UIMessageboxTimeOut.MessageBox messageBox2 = (UIMessageboxTimeOut.MessageBox)messageBox;
		this.start_time = Time.time;
		this.end_time = this.start_time + messageBox2.time;
		base.gameObject.SetActive(true);
		// Stopping by name first ends any countdown still running from this instance's previous
		// use.
		base.StopCoroutine("TimeUpdate");
		base.StartCoroutine("TimeUpdate");
	}
}
