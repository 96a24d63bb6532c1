/*
 * Fills one reusable row of the help window with a row's term and explanation text. Awake
 * registers UpdateReuseItem as the row's callback. The argument list holds the table, then the row
 * index. SetPannel fetches that index from the window's current page.
 */
using UnityEngine;
using System.Collections.Generic;

public class UILobbyHelpWindowPannel : MonoBehaviour
{
	public UILobbyHelpWindow m_window;

	public UILabel m_txtTitle;	// 타이틀
	public UILabel m_txtInform;	// 설명

	private UIReuseTable mTable = null;
	private int m_Index;
	// Use this for initialization
	void Awake () 
	{
		UIReuseItem item = GetComponent<UIReuseItem>();
		if (item != null) {
			item._UpdateReuseItem = new UIReuseItem.UpdateReuseItem(UpdateReuseItem);
		}
	}

	public void UpdateReuseItem(object arg)
	{
		// The cast fails unless arg is a List<object> with the table at 0 and an int at 1.
		List<object> _arg = (List<object>)arg;

		mTable = (UIReuseTable)_arg[0];
		int nIndex = (int)(_arg[1]);
		m_Index = nIndex;

		SetPannel( m_Index );
	}

	public void SetPannel(int nIndex)
	{
		if (m_window == null) {
			return;
		}

		_TABLE_HELPWINDOW temp_data = m_window.getInfo (nIndex);

		// With no row at this index, the labels keep their previous text.
		if (temp_data != null) 
		{
			if(m_txtTitle != null) 
			{
				m_txtTitle.text =I2.Loc.ScriptLocalization.Get(temp_data.szterm, false, true);
			}

			if(m_txtInform != null) 
			{
				m_txtInform.text =I2.Loc.ScriptLocalization.Get(temp_data.szexplanation, false, true);
			}
		}
	}
}
