/*
 * Queues message-box requests and shows them one at a time, creating one prefab instance per box
 * type on first use and reusing it after that. Each AddMessageBox overload builds or receives a
 * MessageBox description, adds it to the queue and calls OpenMessageBox, which takes the next
 * request only when no box is showing. CloseMessageBox cancels and hides the current box, then
 * runs OpenMessageBox 0.1 seconds later so the next request appears. AddMessageBoxSimple does not
 * use the queue; it opens a timed simple message through UIMng.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIMessageboxMng : SingletonBase<UIMessageboxMng>
{
	/// <summary>
	/// The box most recently taken from the queue. It stays set after the box is hidden, so whether
	/// its GameObject is active is what decides if a box counts as open. IsOpen, IsEscape, GetType
	/// and IsTitle all read it.
	/// </summary>
	private UIMessagebox m_Cur_uiMessagebox;
	[HideInInspector]
	private Queue m_QueueMessageBox = new Queue();
	/// <summary>
	/// One cached instance per box type, created by GetMessageBox on first use. Two queued requests
	/// of the same type are shown one after the other on this same object.
	/// </summary>
	private UIMessagebox m_uiMessagebox;
	private UIMessagebox m_uiMessagebox_ExitGame;
	private UIMessagebox m_uiMessagebox_InputText;
	private UIMessagebox m_uiMessagebox_TimeOut;
	private UIMessagebox m_uiMessagebox_SelectCount;
	private UIMessagebox m_uiMessagebox_SelectChannel;
	private UIMessagebox m_uiMessagebox_Private;
	private UIMessagebox m_uiMessagebox_Help;
	private UIMessagebox m_uiMessagebox_Coupon;
	private UIMessagebox m_uiMessagebox_MixItem;

	private void Awake()
	{
		// Keeps the manager, with its queue and cached boxes, alive across scene loads.
		UnityEngine.Object.DontDestroyOnLoad(this);
	}

	private void Init()
	{
	}

	private void Start()
	{
	}

	public void AddMessageBox(UIMessagebox.MessageBox messageBox)
	{
		// The request is queued before the open is tried. If another box is showing, it waits
		// until CloseMessageBox runs OpenMessageBox again.
		this.m_QueueMessageBox.Enqueue(messageBox);
		this.OpenMessageBox();
	}

	public void AddMessageBox(string strMessage)
	{
		// Basic OK-only box titled with the localized "Message" entry.
		UIMessagebox.MessageBox messageBox = new UIMessagebox.MessageBox();
		messageBox.strTitle = I2.Loc.ScriptLocalization.Get("Message", false, true);
		messageBox.strMessage = strMessage;
		messageBox.Type = UIMessagebox.TYPE.BASIC;
		messageBox.ButtonType = UIMessagebox.BUTTON_TYPE.OK;
		this.AddMessageBox(messageBox);
	}

	public void AddMessageBox(string strTitle, string strMessage)
	{
		UIMessagebox.MessageBox messageBox = new UIMessagebox.MessageBox();
		messageBox.strTitle = strTitle;
		messageBox.strMessage = strMessage;
		messageBox.Type = UIMessagebox.TYPE.BASIC;
		messageBox.ButtonType = UIMessagebox.BUTTON_TYPE.OK;
		this.AddMessageBox(messageBox);
	}

	public void AddMessageBox(uint nMessage)
	{
		UIMessagebox.MessageBox messageBox = new UIMessagebox.MessageBox();
		messageBox.strTitle = I2.Loc.ScriptLocalization.Get("Message", false, true);
		messageBox.strMessage = I2.Loc.ScriptLocalization.Get("RequireAddTableFunction", false, true);
		messageBox.Type = UIMessagebox.TYPE.BASIC;
		messageBox.ButtonType = UIMessagebox.BUTTON_TYPE.OK;
		this.AddMessageBox(messageBox);
	}

	public void AddMessageBox(uint nTitle, uint nMessage)
	{
		UIMessagebox.MessageBox messageBox = new UIMessagebox.MessageBox();
		messageBox.strTitle = I2.Loc.ScriptLocalization.Get("Message", false, true);
		messageBox.strMessage = I2.Loc.ScriptLocalization.Get("RequireAddTableFunction", false, true);
		messageBox.Type = UIMessagebox.TYPE.BASIC;
		messageBox.ButtonType = UIMessagebox.BUTTON_TYPE.OK;
		this.AddMessageBox(messageBox);
	}

	/// <summary>
	/// Shows a transient message alongside any queued box. If UIMng returns no instance, nothing is
	/// shown and nothing is queued.
	/// </summary>
	public void AddMessageBoxSimple(string strMessage, float time, UIMessageSimple.MessageType messageType)
	{
		UIMessageSimple uIMessageSimple = SingletonBase<UIMng>.Inst.OpenUI<UIMessageSimple>(UIMng.UIID.MESSAGE_SIMPLE, true, true);
		if (uIMessageSimple)
		{
			uIMessageSimple.SetData(strMessage, time, messageType);
		}
	}

	/// <summary>
	/// Returns the cached instance for a type and instantiates its prefab on the first request. Any
	/// type not listed here, BASIC included, uses the default Messagebox prefab.
	/// </summary>
	private UIMessagebox GetMessageBox(UIMessagebox.TYPE Type)
	{
		UIMessagebox result = null;
		switch (Type)
		{
		case UIMessagebox.TYPE.EXIT_GAME:
			if (this.m_uiMessagebox_ExitGame == null)
			{
				this.m_uiMessagebox_ExitGame = Util.InstantiateComponent<UIMessagebox>("ui/prefab/Messagebox/MessageBox_ExitGame.prefab");
			}
			result = this.m_uiMessagebox_ExitGame;
			break;
		case UIMessagebox.TYPE.INPUT_TEXT:
			if (this.m_uiMessagebox_InputText == null)
			{
				this.m_uiMessagebox_InputText = Util.InstantiateComponent<UIMessagebox>("ui/prefab/Messagebox/MessageBox_InputText.prefab");
			}
			result = this.m_uiMessagebox_InputText;
			break;
		case UIMessagebox.TYPE.TIME_OUT:
			if (this.m_uiMessagebox_TimeOut == null)
			{
				this.m_uiMessagebox_TimeOut = Util.InstantiateComponent<UIMessagebox>("ui/prefab/Messagebox/Messagebox_TimeOut.prefab");
			}
			result = this.m_uiMessagebox_TimeOut;
			break;
		case UIMessagebox.TYPE.SELECT_COUNT:
			if (this.m_uiMessagebox_SelectCount == null)
			{
				this.m_uiMessagebox_SelectCount = Util.InstantiateComponent<UIMessagebox>("ui/prefab/Messagebox/Messagebox_SelectCount.prefab");
			}
			result = this.m_uiMessagebox_SelectCount;
			break;
		case UIMessagebox.TYPE.SELECT_CHANNEL:
			if (this.m_uiMessagebox_SelectChannel == null)
			{
				this.m_uiMessagebox_SelectChannel = Util.InstantiateComponent<UIMessagebox>("ui/prefab/Messagebox/Messagebox01.prefab");
			}
			result = this.m_uiMessagebox_SelectChannel;
			break;
		case UIMessagebox.TYPE.PRIVATE:
			if (this.m_uiMessagebox_Private == null)
			{
				this.m_uiMessagebox_Private = Util.InstantiateComponent<UIMessagebox>("ui/prefab/Messagebox/Messagebox02.prefab");
			}
			result = this.m_uiMessagebox_Private;
			break;
		case UIMessagebox.TYPE.HELP:
			if (this.m_uiMessagebox_Help == null)
			{
				this.m_uiMessagebox_Help = Util.InstantiateComponent<UIMessagebox>("ui/prefab/Messagebox/Help_window.prefab");
			}
			result = this.m_uiMessagebox_Help;
			break;
		case UIMessagebox.TYPE.INPUT_COUPON:
			if (this.m_uiMessagebox_Coupon == null)
			{
				this.m_uiMessagebox_Coupon = Util.InstantiateComponent<UIMessagebox>("ui/prefab/Messagebox/Messagebox04.prefab");
			}
			result = this.m_uiMessagebox_Coupon;
			break;
		case UIMessagebox.TYPE.MIX_ITEM:
			if (this.m_uiMessagebox_MixItem == null)
			{
				this.m_uiMessagebox_MixItem = Util.InstantiateComponent<UIMessagebox>("ui/prefab/Messagebox/Messagebox06.prefab");
			}
			result = this.m_uiMessagebox_MixItem;
			break;
		default:
			if (this.m_uiMessagebox == null)
			{
				this.m_uiMessagebox = Util.InstantiateComponent<UIMessagebox>("ui/prefab/Messagebox/Messagebox.prefab");
			}
			result = this.m_uiMessagebox;
			break;
		}
		return result;
	}

	public bool IsOpen()
	{
		// A box hidden with SetActive(false) counts as closed, even though m_Cur_uiMessagebox
		// still points to it.
		return this.m_Cur_uiMessagebox != null && this.m_Cur_uiMessagebox.gameObject.activeInHierarchy;
	}

	public bool IsOpen(UIMessagebox.TYPE type)
	{
		return this.IsOpen() && this.m_Cur_uiMessagebox.type == type;
	}

	public bool IsEscape()
	{
		return !(this.m_Cur_uiMessagebox == null) && this.m_Cur_uiMessagebox.is_escape;
	}

	public UIMessagebox.TYPE GetType()
	{
		// Returns BASIC when no box has been opened yet, so that value alone does not show whether
		// a box exists.
		return (!(this.m_Cur_uiMessagebox == null)) ? this.m_Cur_uiMessagebox.type : UIMessagebox.TYPE.BASIC;
	}

	public bool IsTitle(string title)
	{
		return !(this.m_Cur_uiMessagebox == null) && this.m_Cur_uiMessagebox.title == title;
	}

	/// <summary>
	/// Does nothing if the queue is empty or a box is already visible. This is what keeps boxes
	/// strictly one at a time.
	/// </summary>
	private void OpenMessageBox()
	{
		if (this.m_QueueMessageBox.Count == 0)
		{
			return;
		}
		if (this.IsOpen())
		{
			return;
		}
		UIMessagebox.MessageBox messageBox = (UIMessagebox.MessageBox)this.m_QueueMessageBox.Dequeue();
		this.m_Cur_uiMessagebox = this.GetMessageBox(messageBox.Type);
		if (this.m_Cur_uiMessagebox != null)
		{
			// The object is made active before SetData. UIMessageboxTimeOut.SetData starts a
			// coroutine, and Unity allows that only on an active object.
			this.m_Cur_uiMessagebox.gameObject.SetActive(true);
			this.m_Cur_uiMessagebox.SetData(messageBox);
			// Only a newly instantiated box has no parent. A reused instance keeps the parent it
			// was given on first use.
			if (this.m_Cur_uiMessagebox.gameObject.transform.parent == null)
			{
				SingletonBase<UIMng>.Inst.ParentSet(this.m_Cur_uiMessagebox.gameObject, true);
			}
		}
		else
		{
			// Here m_Cur_uiMessagebox is null, so CloseMessageBox returns at its first check and
			// the dequeued request is dropped.
			this.CloseMessageBox();
		}
	}

	/// <summary>
	/// Closes the visible box as a cancel: OnCancelClick runs before the object is hidden. The next
	/// open is then scheduled even if the box was already hidden, for example by its own OK
	/// handler, so calling this is what moves the queue forward.
	/// </summary>
	public void CloseMessageBox()
	{
		if (this.m_Cur_uiMessagebox == null)
		{
			return;
		}
		if (this.m_Cur_uiMessagebox.gameObject.activeInHierarchy)
		{
			this.m_Cur_uiMessagebox.OnCancelClick();
			this.m_Cur_uiMessagebox.gameObject.SetActive(false);
		}
		// Invoke finds OpenMessageBox by its name string, so renaming that method would stop
		// queued boxes from opening, without any compile error.
		base.Invoke("OpenMessageBox", 0.1f);
	}
}
