/*
 * Groups help-window table rows by page number once on Awake and shows page 1 each time the window
 * is enabled. SetPage sets the title from the page's first row, the page label and the arrow
 * visibility, then resets the reuse table to the current page's row count. Row panels read their
 * data back through getInfo, which always reads from the current page.
 */
using UnityEngine;
using System.Collections.Generic;

public class UILobbyHelpWindow : UIBase
{
	public UILabel m_TitleLabel;
	public UILabel m_PageLabel;
	public UIReuseTable m_table;
	public UIButton m_RightArrow;
	public UIButton m_LeftArrow;

	private int m_nCurPage = 0;

	/// <summary>
	/// Page number to the rows of that page, in the order All() returns them.
	/// </summary>
	private Dictionary<int, List<_TABLE_HELPWINDOW>> tableinfo = new Dictionary<int, List<_TABLE_HELPWINDOW>>();

	// Use this for initialization

	void Awake()
	{
		m_UIID = UIMng.UIID.LOBBY_HELP_WINDOW;
		addHelpWindowList ();
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();

		SetPage (1);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
	}

	public _TABLE_HELPWINDOW getInfo( int nIndex )
	{
		// The index is taken within the current page; a missing page or an out-of-range index
		// gives null.
		if (tableinfo.ContainsKey (m_nCurPage) == false)
			return null;

		if (Util.IsOutOfIndex (tableinfo [m_nCurPage].Count, nIndex))
			return null;
		
		return tableinfo[m_nCurPage][nIndex];
	}

	int getMaxCount( int nIndex )
	{
		if (tableinfo.ContainsKey (m_nCurPage) == false)
			return 0;
		
		// Row count of the current page, not of the argument; 0 when that page has no entry.
		return tableinfo [m_nCurPage].Count;
	}

	void addHelpWindowList()
	{
		foreach( var table in tableinfo.Values )
		{
			// Existing lists are emptied so a repeated fill does not duplicate rows.
			table.Clear();
		}

		List<_TABLE_HELPWINDOW> temp_list = TableManager.Inst.m_TABLE_HELPWINDOW.All ();

		for (int nIndex = 0; nIndex < temp_list.Count; nIndex++) 
		{
			int nPage = (int)temp_list[nIndex].dwpage;
			if (tableinfo.ContainsKey(nPage) == false)
				tableinfo[nPage] = new List<_TABLE_HELPWINDOW>();

			tableinfo[nPage].Add(temp_list[nIndex]);
		}
	}

	void SetPage(int nNum)
	{
		// A page with no entry or no rows leaves the current page and display unchanged.
		if (tableinfo.ContainsKey (nNum) == false || tableinfo [nNum].Count <= 0)
			return;
		
		m_nCurPage = nNum;

		if (m_TitleLabel != null) 
		{
			m_TitleLabel.text = I2.Loc.ScriptLocalization.Get(tableinfo [nNum] [0].sztitle, false, true);
		}

		if (m_PageLabel != null) 
		{
			m_PageLabel.text = m_nCurPage.ToString();
		}

		if (m_RightArrow != null) {
			// Shown only when the next page number has an entry, so a gap in the numbering hides
			// it.
			m_RightArrow.gameObject.SetActive (IsRightArrow (m_nCurPage + 1));
		}

		if (m_LeftArrow != null) {
			// Shown whenever the previous number is above 0, e.g. page 2 shows it and page 1 hides
			// it.
			m_LeftArrow.gameObject.SetActive (IsLeftArrow (m_nCurPage - 1));
		}

		// Runs after m_nCurPage is set, because both the row count and the panels' getInfo calls
		// depend on it.
		ResetTable (m_table, true);
	}



	public void Click_RightArrow()
	{
		int nPage = m_nCurPage + 1;
		if (IsRightArrow (nPage) == false)
			return;

		SetPage (nPage);
	}

	public void Click_LeftArrow()
	{
		int nPage = m_nCurPage - 1;
		if (IsLeftArrow (nPage) == false)
			return;

		SetPage (nPage);
	}
		
	bool IsLeftArrow(int page)
	{
		if (page <= 0)
			return false;

		return true;
	}

	bool IsRightArrow(int page)
	{
		if (tableinfo == null)
			return false;

		return tableinfo.ContainsKey (page);
	}

	// 테이블 재정렬
	void ResetTable(UIReuseTable _table, bool bReset)
	{
		if (_table != null) 
		{
			// 테이블 카운팅
			_table.valuecount = getMaxCount( m_nCurPage );

			// 테이블 리셋
			if(bReset)
				_table.ResetPosition();
			else	
				_table.Reposition();
		}
	}

}
