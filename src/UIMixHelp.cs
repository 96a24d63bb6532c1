/*
 * Fills three help lists with combine recipes. Each row returned by the ranged Find is opened as a
 * UIMixHelpInfo and parented to the list matching its Group, and each list is then repositioned.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMixHelp : MonoBehaviour
{
	/// <summary>
	/// Indexes 0, 1 and 2 receive groups 1001, 1002 and 1003.
	/// </summary>
	public UITable[] total_combine_list = new UITable[3];
	
	void Start()
	{
		AddList();
	}

	private void AddList()
	{
		// All three lists must be assigned, or nothing is built.
		if(total_combine_list[0] == null || total_combine_list[1] == null || total_combine_list[2] == null)
			return;

		List<_TABLE_COMBINE> tb_combine_set = TableManager.Inst.m_TABLE_COMBINE.Find( 4, 999999 );

		foreach( _TABLE_COMBINE tb_combine in tb_combine_set)
		{
			if (tb_combine == null)
				continue;
			
			AddList(tb_combine);
		}

		for(int i = 0; i < 3; i++)
		{
			total_combine_list[i].repositionNow = true;
		}
	}

	private void AddList(_TABLE_COMBINE _tb_combine)
	{
		UIMixHelpInfo ui_mixhelp = SingletonBase<UIMng>.Inst.OpenUI<UIMixHelpInfo>(UIMng.UIID.MONSTER_MIX_HELP_INFO, false);
		if(ui_mixhelp)
		{
			ui_mixhelp.SetData(_tb_combine);

			// Rows with any other group are opened and filled but not parented to a list.
			switch(_tb_combine.Group)
			{
			case 1001: NGUITools.SetChild(total_combine_list[0].gameObject, ui_mixhelp.gameObject); break;
			case 1002: NGUITools.SetChild(total_combine_list[1].gameObject, ui_mixhelp.gameObject); break;
			case 1003: NGUITools.SetChild(total_combine_list[2].gameObject, ui_mixhelp.gameObject); break;
			}
		}
	}
}
