/*
 * Detail popup for one book entry. It reuses UIBookInfo for the header, shows a single entry row
 * and a complete/incomplete label, and forwards selection details to UIBookSelectItemInfo.
 */
using UnityEngine;

public class UIBookPopup : MonoBehaviour 
{
	public UILabel					[]txt_states;
	public UIBookItem				[]ui_book_items;
	public UIBookInfo				ui_book_info;
    public UIBookSelectItemInfo		ui_book_select_item_info;

	_TABLE_BOOK						tb_book;

	public void Set(_TABLE_BOOK _tb_book, bool is_Complete)
	{
		tb_book			= _tb_book;
		if(tb_book == null)
			return;

		if(ui_book_info)
		{
			ui_book_info.Set(tb_book);
		}

		// Every row is hidden first so that only the row picked below is visible.
		for(int count = 0; count < ui_book_items.Length; ++count)
		{
			if(ui_book_items[count])
			{
				ui_book_items[count].gameObject.SetActive( false );
			}
		}

		switch(tb_book.dwBookType)
		{
		// Monster books pick the row by entry count (for example, dwCount 3 shows
		// ui_book_items[2]); item books always use row 0.
		case 1:
			if(ui_book_items[(tb_book.dwCount)-1])
			{
				ui_book_items[(tb_book.dwCount)-1].gameObject.SetActive( true );
				ui_book_items[(tb_book.dwCount)-1].Set(tb_book);
			}
			break;
		case 2:
			if(ui_book_items[0])
			{
				ui_book_items[0].gameObject.SetActive( true );
				ui_book_items[0].Set(tb_book);
			}
			break;
		}

		// txt_states[1] shows for a completed book and txt_states[0] otherwise.
		if(is_Complete)
		{
			if(txt_states[0])
				txt_states[0].gameObject.SetActive( false );
			if(txt_states[1])
				txt_states[1].gameObject.SetActive( true );
		}
		else
		{
			if(txt_states[0])
				txt_states[0].gameObject.SetActive( true );
			if(txt_states[1])
				txt_states[1].gameObject.SetActive( false );
		}
	}

	public void SetSelectItemInfo(_TABLE_ITEM _tb_item, bool isEquip)
	{
		if(_tb_item == null)
			return;

		if(ui_book_select_item_info)
		{
			ui_book_select_item_info.Set(_tb_item, isEquip);
			return;
		}
	}

	public void SetSelectMonsterInfo(_TABLE_CREATURE _tb_creature, Ability _ability)
	{
		if(_tb_creature == null)
			return;

		if(ui_book_select_item_info)
		{
			ui_book_select_item_info.Set(_tb_creature, _ability);
			return;
		}
	}

	public void SetBtnState(bool isEquip)
	{
		if(ui_book_select_item_info)
		{
			ui_book_select_item_info.SetBtnState(isEquip);
		}
	}
}
