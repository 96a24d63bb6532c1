/*
 * Message box with a text field that accepts the text only if it is at least four characters long;
 * the text then goes to the caller's target through SendMessage. OnOkClick either raises a warning
 * and keeps the box open, or forwards the text and hides the box. Update shows the localized
 * warning and removes it after three seconds or as soon as the text differs from what was
 * submitted. When the on-screen keyboard opens, the box clears its input and tweens up to a fixed
 * position; it tweens back when the keyboard closes or the background is tapped.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIMessageboxPrivate : UIMessagebox
{
	public class MessageBox : UIMessagebox.MessageBox
	{
		public string strInputTitle;

		public string strInputValue;
	}

	public UIInput txt_input_value;

	private bool bWarring;

	/// <summary>
	/// Text as it was at the last OK press. Update compares the field against it so the warning
	/// disappears once the user edits.
	/// </summary>
	private string Prev_value = string.Empty;

	/// <summary>
	/// Position captured in Awake; the box returns here when the keyboard closes.
	/// </summary>
	private Vector2 vec_OriginMessageBoxPos = new Vector2(0f, 0f);

	private Vector2 vec_EditClickMessageBoxPos = new Vector2(0f, 0f);

	private void Awake()
	{
		UIBase component = base.GetComponent<UIBase>();
		if (component != null && component.m_UIID == UIMng.UIID.NONE)
		{
			component.m_UIID = UIMng.UIID.MESSAGEBOX_SELECT_CHANNEL;
		}
		base.messageboxInput_state = UIMessagebox.MESSAGEBOXEDIT_STATE.MESSAGEBOXEDIT_STATE_NORMAL;
		this.vec_OriginMessageBoxPos.Set(base.gameObject.transform.localPosition.x, base.gameObject.transform.localPosition.y);
		// Raised position used while the keyboard is open.
		this.vec_EditClickMessageBoxPos.Set(0f, 180f);
		TweenPosition component2 = TweenPosition.Begin(base.gameObject, 0.1f, this.vec_OriginMessageBoxPos);
		component2.style = UITweener.Style.Once;
		this.txt_input_value.On_AddKeyBoardMessage += new UIInput.AddKeyBoardMessage(this.AddKeyBoardMessage);
	}

	private void Update()
	{
		// A tick is 100 ns, so 30,000,000 ticks is 3 seconds since CurTick was set by a failed OK.
		// closeMessageBoxFunc sets CurTick to 0, which makes this true at once.
		if (DateTime.Now.Ticks - base.CurTick >= 30000000L)
		{
			if (this.m_txt_Msg)
			{
				this.m_txt_Msg.text = string.Empty;
			}
			this.bWarring = false;
		}
		if (this.Prev_value != this.txt_input_value.value)
		{
			if (this.m_txt_Msg)
			{
				this.m_txt_Msg.text = string.Empty;
			}
			this.bWarring = false;
		}
		if (this.bWarring)
		{
			if (this.m_txt_Msg)
			{
				this.m_txt_Msg.gameObject.SetActive(true);
				this.m_txt_Msg.text = I2.Loc.ScriptLocalization.Get("RetryInsertMore4", false, true);
			}
		}
		else if (this.m_txt_Msg)
		{
			this.m_txt_Msg.gameObject.SetActive(false);
		}
	}

	public override void SetData(UIMessagebox.MessageBox messageBox)
	{
		base.SetData(messageBox);
		if (this.m_txt_Msg != null)
		{
			this.m_txt_Msg.text = string.Empty;
		}
		if (this.txt_input_value != null)
		{
			this.txt_input_value.value = string.Empty;
		}
	}

	public override void OnOkClick()
	{
		UIMessagebox.MessageBox messageBox = base.m_MessageBox;
		this.bWarring = false;
		if (this.txt_input_value != null)
		{
			this.Prev_value = this.txt_input_value.value;
			// For example, "abc" (3 characters) shows the warning and keeps the box open, while
			// "abcd" is forwarded.
			if (this.txt_input_value.value.Length < 4)
			{
				this.bWarring = true;
				base.CurTick = DateTime.Now.Ticks;
				return;
			}
		}
		if (messageBox.goTarget != null)
		{
			if (this.txt_input_value != null)
			{
				// The method named by strOkFuncName receives the input string. If the target has
				// no such method, nothing happens and no error is raised.
				messageBox.goTarget.SendMessage(messageBox.strOkFuncName, this.txt_input_value.value, SendMessageOptions.DontRequireReceiver);
			}
		}
		NGUITools.SetActive(base.gameObject, false);
	}

	public override void closeMessageBoxFunc()
	{
		base.messageboxInput_state = UIMessagebox.MESSAGEBOXEDIT_STATE.MESSAGEBOXEDIT_STATE_NORMAL;
		// Snaps back to the original position and sets the existing tween's target there, so
		// replaying the tween will not move the box up again.
		base.gameObject.transform.localPosition = new Vector2(this.vec_OriginMessageBoxPos.x, this.vec_OriginMessageBoxPos.y);
		TweenPosition component = base.gameObject.GetComponent<TweenPosition>();
		component.to = new Vector3(this.vec_OriginMessageBoxPos.x, this.vec_OriginMessageBoxPos.y);
		if (this.m_txt_Msg)
		{
			this.m_txt_Msg.text = string.Empty;
		}
		base.CurTick = 0L;
		this.bWarring = false;
	}

	public void OnClickBackGround()
	{
		if (base.messageboxInput_state == UIMessagebox.MESSAGEBOXEDIT_STATE.MESSAGEBOXEDIT_STATE_CLICK)
		{
			base.StartCoroutine(this.movingNormal());
		}
	}

	public void AddKeyBoardMessage(bool bOpen)
	{
		if (bOpen)
		{
			base.StartCoroutine(this.movingUp());
		}
		else
		{
			base.StartCoroutine(this.movingNormal());
		}
	}

	private IEnumerator movingUp()
	{
		yield return new WaitForSeconds(0.1f);
		if (this.txt_input_value != null)
		{
			// The field is cleared once the keyboard has opened, just before the box moves up.
			this.txt_input_value.value = string.Empty;
		}
		base.messageboxInput_state = UIMessagebox.MESSAGEBOXEDIT_STATE.MESSAGEBOXEDIT_STATE_CLICK;
		TweenPosition.Begin(base.gameObject, 0.1f, this.vec_EditClickMessageBoxPos);
		yield break;
	}

	private IEnumerator movingNormal()
	{
		yield return new WaitForSeconds(0.05f);
		base.messageboxInput_state = UIMessagebox.MESSAGEBOXEDIT_STATE.MESSAGEBOXEDIT_STATE_NORMAL;
		TweenPosition.Begin(base.gameObject, 0.1f, this.vec_OriginMessageBoxPos);
		yield break;
	}
}
