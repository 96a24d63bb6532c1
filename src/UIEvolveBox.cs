/*
 * Shows the item of a pending evolution and, on OK, closes and calls the method named in
 * strOkFuncName on goTarget with objParam.
 */
using UnityEngine;

/// <summary>
/// Confirmation box for a monster evolution; OK calls back the requesting screen.
/// </summary>
public class UIEvolveBox : UIBase
{
	public class EvolveBox
	{
		public _TABLE_ITEM item;
		public GameObject goTarget = null;
		public string strOkFuncName;
		public object objParam = null;
	}

	public GameObject UIItem_slot;
	public UIItem item = null;
	public UILabelLocalization txt_name;

	protected EvolveBox m_EvolveBox = null;

	void Awake()
	{
		m_UIID = UIMng.UIID.EVOLVE;
		item = Item.CreateUI();
		if (item && UIItem_slot)
			NGUITools.SetChild(UIItem_slot, item.gameObject);
	}

	public void Set(EvolveBox evolve)
	{
		m_EvolveBox = evolve;
		if (evolve == null || evolve.item == null)
			return;
		if (item)
		{
			item.Init(evolve.item, 0);
			item.SetSize(140);
		}
		if (txt_name)
			txt_name.Set(evolve.item.szItemName);
	}

	public void OnOkClick()
	{
		// The request is read into a local before OnClickClose runs, and the callback fires after
		// the box is closed; a missing target or an empty method name skips it, and
		// DontRequireReceiver allows a target without that method.
		EvolveBox cache = m_EvolveBox;
		OnClickClose();
		if (cache != null && cache.goTarget != null && !string.IsNullOrEmpty(cache.strOkFuncName))
			cache.goTarget.SendMessage(cache.strOkFuncName, cache.objParam, SendMessageOptions.DontRequireReceiver);
	}

	public void OnCancelClick()
	{
		OnClickClose();
	}
}
