/*
 * Holds one event for a tab, shows its localized name on both labels, and forwards toggle changes
 * to the event popup.
 */
using UnityEngine;

public class UIEventMainTab : MonoBehaviour
{
	public UILabel				ui_up_name = null;
	public UILabel				ui_down_name = null;
	public UIEventPopup			ui_event_popup = null;

	protected _TABLE_EVENT		tb_event = null;

	/// <summary>
	/// A null event is still stored, but the labels keep their previous text.
	/// </summary>
	public virtual void Set(_TABLE_EVENT _tb_event)
	{
		tb_event = _tb_event;

		if (null == tb_event)
			return;

		ChangeName(tb_event.szEventName);
	}

	protected void ChangeName(string szName)
	{
		if (ui_up_name)
			ui_up_name.text = I2.Loc.ScriptLocalization.Get(szName);

		if (ui_down_name)
			ui_down_name.text = I2.Loc.ScriptLocalization.Get(szName);
	}

	public void OnChangeToggle()
	{
		if (ui_event_popup)
			ui_event_popup.OnChangeToggle();
	}

	public _TABLE_EVENT GetTableEvent()
	{
		return tb_event;
	}
}
