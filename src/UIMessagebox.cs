/*
 * A modal box set up from a MessageBox record. SetData writes the texts and shows the buttons,
 * price and toggle that the button type calls for. Each button leads to Answer, which stores the
 * toggle, hides the box and sends the record's named method to goTarget with a parameter.
 * Subclasses override SetData and the answers to add their own fields and parameters. However the
 * box is hidden, its OnDisable lets UIMessageboxMng move its queue on.
 */
using UnityEngine;

public class UIMessagebox : UIBase
{
	public enum TYPE
	{
		BASIC,
		EXIT_GAME,
		INPUT_TEXT,
		TIME_OUT,
		SELECT_COUNT,
		SELECT_CHANNEL,
		PRIVATE,
		HELP,
		INPUT_COUPON,
		MIX_ITEM,
	}

	public enum BUTTON_TYPE
	{
		OK,
		OK_CANCEL,
		OK_CANCEL_PRICE,
		OK_CANCEL_TOGGLE,
		OK_LOGOUT,
		OK_MOVE,
	}

	public enum MESSAGEBOXEDIT_STATE
	{
		MESSAGEBOXEDIT_STATE_NORMAL,
		MESSAGEBOXEDIT_STATE_CLICK,
	}

	/// <summary>
	/// The request a caller fills in and hands to UIMessageboxMng. The func-name fields are method
	/// names sent to goTarget, and objParam is what the OK, cancel, move and logout answers pass
	/// here.
	/// </summary>
	public class MessageBox
	{
		public string strTitle = string.Empty;
		public string strMessage = string.Empty;
		public TYPE Type = TYPE.BASIC;
		public BUTTON_TYPE ButtonType = BUTTON_TYPE.OK;
		public string strOkFuncName;
		public string strCancelFuncName;
		public string strMoveFuncName;
		public string strMoveTitle;
		public string strLogoutFuncName;
		public GameObject goTarget;
		public object objParam;
		public int price;
		public int price_type;
		public string strPriceTitle;
		public string strToggle;
		public bool toggle_value;
		/// <summary>
		/// True lets the back key close the box; is_escape reports this value.
		/// </summary>
		public bool bEscape = true;
		public object userdata;
	}

	public UILabel m_txt_Title;
	public UILabel m_txt_Msg;
	public UILabel m_txt_Price_Title;
	public UILabel m_txt_Price_Count;
	public UISprite m_spr_Price;
	public string[] price_sprite_names;
	public UILabel m_txt_Move;
	public UILabel m_txt_Toggle;
	public UIToggle m_toggle;
	public GameObject m_btn_OK;
	public GameObject m_btn_Cancel;
	public GameObject m_btn_Move;
	public GameObject m_btn_Logout;
	public GameObject m_obj_Price;

	protected MessageBox m_MessageBox;
	[HideInInspector] public long CurTick;
	[HideInInspector] public MESSAGEBOXEDIT_STATE messageboxInput_state;

	public TYPE type { get { return m_MessageBox != null ? m_MessageBox.Type : TYPE.BASIC; } }
	/// <summary>
	/// Before any record is set, the box counts as closable by the back key.
	/// </summary>
	public bool is_escape { get { return m_MessageBox == null || m_MessageBox.bEscape; } }
	public string title { get { return m_MessageBox != null ? m_MessageBox.strTitle : string.Empty; } }

	public virtual void SetData(MessageBox messageBox)
	{
		m_MessageBox = messageBox;
		ui_type = UI_TYPE.MESSAGEBOX;
		SetText(m_txt_Title, messageBox.strTitle);
		SetText(m_txt_Msg, messageBox.strMessage);
		BUTTON_TYPE buttons = messageBox.ButtonType;
		SetActive(m_btn_OK, true);
		// OK always shows, and Cancel shows for every button type except OK and OK_LOGOUT;
		// OK_CANCEL_PRICE, for example, shows OK, Cancel and the price.
		SetActive(m_btn_Cancel, buttons != BUTTON_TYPE.OK && buttons != BUTTON_TYPE.OK_LOGOUT);
		SetActive(m_btn_Move, buttons == BUTTON_TYPE.OK_MOVE);
		SetActive(m_btn_Logout, buttons == BUTTON_TYPE.OK_LOGOUT);
		SetText(m_txt_Move, messageBox.strMoveTitle);
		bool has_price = buttons == BUTTON_TYPE.OK_CANCEL_PRICE;
		SetActive(m_obj_Price, has_price);
		if (has_price)
		{
			SetText(m_txt_Price_Title, messageBox.strPriceTitle);
			SetText(m_txt_Price_Count, StringMng.GetXCountString(messageBox.price));
			// A price_type outside price_sprite_names leaves the sprite as it was.
			if (m_spr_Price && price_sprite_names != null && 0 <= messageBox.price_type && messageBox.price_type < price_sprite_names.Length)
				m_spr_Price.spriteName = price_sprite_names[messageBox.price_type];
		}
		bool has_toggle = buttons == BUTTON_TYPE.OK_CANCEL_TOGGLE;
		if (m_toggle)
		{
			m_toggle.gameObject.SetActive(has_toggle);
			// The toggle value is written even when the toggle is hidden, so a reused box does not
			// keep the previous answer.
			m_toggle.value = messageBox.toggle_value;
		}
		SetText(m_txt_Toggle, messageBox.strToggle);
	}

	static void SetText(UILabel label, string text)
	{
		if (label)
			label.text = text ?? string.Empty;
	}

	static void SetActive(GameObject go, bool active)
	{
		if (go)
			go.SetActive(active);
	}

	// Hides the box, then calls the named answer on the target with objParam.
	protected void Answer(string func_name, object param)
	{
		// The toggle's state is copied back into the record before the box hides, so the record
		// holds what was picked.
		if (m_toggle && m_MessageBox != null)
			m_MessageBox.toggle_value = m_toggle.value;
		// closeMessageBoxFunc is the subclass hook. Then the box is hidden, which runs OnDisable,
		// and only after that is the named method sent. A null or empty name, or no target, sends
		// nothing, and a target without the method is not an error.
		closeMessageBoxFunc();
		NGUITools.SetActive(gameObject, false);
		if (m_MessageBox != null && m_MessageBox.goTarget != null && !string.IsNullOrEmpty(func_name))
			m_MessageBox.goTarget.SendMessage(func_name, param, SendMessageOptions.DontRequireReceiver);
	}

	public virtual void OnOkClick()
	{
		Answer(m_MessageBox != null ? m_MessageBox.strOkFuncName : null, m_MessageBox != null ? m_MessageBox.objParam : null);
	}

	public virtual void OnCancelClick()
	{
		Answer(m_MessageBox != null ? m_MessageBox.strCancelFuncName : null, m_MessageBox != null ? m_MessageBox.objParam : null);
	}

	public virtual void OnMoveClick()
	{
		Answer(m_MessageBox != null ? m_MessageBox.strMoveFuncName : null, m_MessageBox != null ? m_MessageBox.objParam : null);
	}

	public virtual void OnLogoutClick()
	{
		Answer(m_MessageBox != null ? m_MessageBox.strLogoutFuncName : null, m_MessageBox != null ? m_MessageBox.objParam : null);
	}

	public virtual void closeMessageBoxFunc()
	{
	}

	// However a box goes away, the queue moves on to the next one.
	protected override void OnDisable()
	{
		base.OnDisable();
		UIMessageboxMng boxes = SingletonBase<UIMessageboxMng>.Get;
		// CloseMessageBox is called only once the manager no longer reports a box as open.
		if (boxes != null && !boxes.IsOpen())
			boxes.CloseMessageBox();
	}
}
