/*
 * Channel picker that reads the typed text as an integer channel number. It shows a localized
 * warning if the text is not a number, is outside 1..200, or equals the channel saved in
 * GameDataMng; otherwise it sends the number to the caller's target and hides itself. Update
 * builds the warning from nWarringType and removes it after three seconds or once the field text
 * differs from the submitted text. When the keyboard opens the box clears its input and tweens up
 * to a fixed offset, and it tweens back when the keyboard closes or the background is tapped.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIMessageboxSelectChannel : UIMessagebox
{
	public class MessageBox : UIMessagebox.MessageBox
	{
		public string strInputTitle;

		public string strInputValue;
	}

	public UIInput txt_input_value;

	private bool bWarring;

	/// <summary>
	/// Chooses the warning text in Update: 0 means not a number, 2 means out of range, 3 means the
	/// same as the saved channel.
	/// </summary>
	private int nWarringType;

	private string Prev_value = string.Empty;

	/// <summary>
	/// Last parsed channel number, set to -1 after a parse failure.
	/// </summary>
	private int nChannelNum = -1;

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
		this.vec_EditClickMessageBoxPos.Set(0f, 180f);
		TweenPosition component2 = TweenPosition.Begin(base.gameObject, 0.1f, this.vec_OriginMessageBoxPos);
		component2.style = UITweener.Style.Once;
		// The keyboard handler is attached only when the input field is assigned.
		if (this.txt_input_value)
		{
			this.txt_input_value.On_AddKeyBoardMessage += new UIInput.AddKeyBoardMessage(this.AddKeyBoardMessage);
		}
	}

	private void Update()
	{
		// A tick is 100 ns, so 30,000,000 ticks is 3 seconds since the last warning.
		// closeMessageBoxFunc resets CurTick to 0 so this is true at once.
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
			string text = string.Empty;
			// The warning text is rebuilt every frame while bWarring is set.
			switch (this.nWarringType)
			{
			case 0:
				text = I2.Loc.ScriptLocalization.Get("ErrorChannelNumber", false, true) + ", " + I2.Loc.ScriptLocalization.Get("OnlyUseNumberChannel", false, true);
				break;
			case 1:
				text = I2.Loc.ScriptLocalization.Get("ErrorChannelNumber", false, true) + ", " + I2.Loc.ScriptLocalization.Get("ChnnelSizeOver", false, true);
				break;
			case 2:
				text = I2.Loc.ScriptLocalization.Get("ErrorChannelNumber", false, true) + ", " + I2.Loc.ScriptLocalization.Get("PublicChnnelSizeOver", false, true);
				break;
			case 3:
				text = I2.Loc.ScriptLocalization.Get("ErrorSameChannel", false, true);
				break;
			}
			if (this.m_txt_Msg)
			{
				this.m_txt_Msg.gameObject.SetActive(true);
				this.m_txt_Msg.text = text;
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
			// int.Parse throws on empty text, on non-digits, or on a value too large for Int32,
			// for example "" or "abc". The catch turns every one of these into warning 0.
			try
			{
				this.nChannelNum = int.Parse(this.Prev_value);
			}
			catch (Exception)
			{
				this.nChannelNum = -1;
				this.bWarring = true;
				this.nWarringType = 0;
				base.CurTick = DateTime.Now.Ticks;
				return;
			}
		}
		// For example, "0" or "201" gives warning 2, while "7" passes this check.
		if (this.nChannelNum < 1 || this.nChannelNum > 200)
		{
			this.bWarring = true;
			this.nWarringType = 2;
			base.CurTick = DateTime.Now.Ticks;
			return;
		}
		// Entering the channel already stored in saveChannel gives warning 3 and keeps the box
		// open.
		if (SingletonBase<GameDataMng>.Inst.saveChannel == this.nChannelNum)
		{
			this.bWarring = true;
			this.nWarringType = 3;
			base.CurTick = DateTime.Now.Ticks;
			return;
		}
		if (messageBox.goTarget != null)
		{
			if (this.txt_input_value != null)
			{
				// The receiver gets the parsed int, not the raw text.
				messageBox.goTarget.SendMessage(messageBox.strOkFuncName, this.nChannelNum, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				// Without an input field, the target receives -1 instead of a channel number.
				messageBox.goTarget.SendMessage(messageBox.strOkFuncName, -1, SendMessageOptions.DontRequireReceiver);
			}
		}
		NGUITools.SetActive(base.gameObject, false);
	}

	public override void closeMessageBoxFunc()
	{
		base.messageboxInput_state = UIMessagebox.MESSAGEBOXEDIT_STATE.MESSAGEBOXEDIT_STATE_NORMAL;
		// Snaps back to the original position and sets the existing tween's target there, so a
		// later replay does not raise the box again.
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
