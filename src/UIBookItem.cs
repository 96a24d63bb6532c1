/*
 * Fills a row of per-entry slots from one book entry and coordinates their selection and
 * equipping. Set passes each of the first dwCount IDs to the slot at the same index, so the array
 * needs at least that many elements, and then it auto-selects the first slot.
 */
using UnityEngine;
using JalbeRix;
using static JalbeRix.Protocol;

public class UIBookItem : MonoBehaviour
{
	public UIBookItemInfo[]			ui_book_item_infos;

	_TABLE_BOOK	tb_book;

	public void Set(_TABLE_BOOK _tb_book)
	{
		tb_book			= _tb_book;
		if(tb_book == null)
			return;

		for(int count = 0; count < tb_book.dwCount; ++count)
		{
			if(ui_book_item_infos[count])
				ui_book_item_infos[count].Set(tb_book.dwBookType, tb_book.dwItemID[count]);
		}

		if(ui_book_item_infos[0])
			ui_book_item_infos[0].OnClickItem();
	}

	public void ClearCheck()
	{
		for (int i = 0; i < ui_book_item_infos.Length; i++)
		{
			if (ui_book_item_infos[i])
			{
				ui_book_item_infos[i].SetCheck(false);
			}
		}
	}

	public void OnClickAllEquip()
	{
		for (int i = 0; i < ui_book_item_infos.Length; i++)
		{
			if (ui_book_item_infos[i])
			{
				ui_book_item_infos[i].OnClickEquip();
			}
		}
	}
}
