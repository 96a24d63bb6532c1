/*
 * Shows one monster or item of a book entry: its icon, a block cover when the player does not own
 * it, a new badge and a selection check. Set resolves the ID against the creature or item table by
 * book type and reads the current selection from the UIMonsterBook screen. OnClickItem makes this
 * slot the only checked one in its UIBookItem and pushes the choice back to that screen.
 */
using UnityEngine;
using JalbeRix;
using static JalbeRix.Protocol;

public class UIBookItemInfo : MonoBehaviour 
{
	public UIIcon					ui_icon;
	public UISprite					ui_check;
	public UISprite 				ui_block;
	public UISprite					ui_new;
	public UISprite					ui_communion_complete;
	public UICountActiver			ui_grade;

	public UIBookItem				ui_book_item;

	UIMonsterBook.BOOK_TYPE			book_type;
	_TABLE_CREATURE					tb_creature;
	_TABLE_ITEM						tb_item;

	bool							m_Check;

	public void Set(uint type, uint id)
	{
		// The table's type number is cast straight to BOOK_TYPE, so its values must match the
		// enum's values.
		book_type		= (UIMonsterBook.BOOK_TYPE)(int)type;
		bool	isOwner	= false;
		bool	isNew	= false;

		UIMonsterBook	monster_book = SingletonBase<UIMng>.Inst.GetUI<UIMonsterBook>(UIMng.UIID.MONSTERBOOK);

		switch(book_type)
		{
		case UIMonsterBook.BOOK_TYPE.MONSTER:
			tb_creature	= TableManager.Inst.m_TABLE_CREATURE[id];
			if(tb_creature != null)
			{
				if(monster_book)
				{
					m_Check	= monster_book.isSelectMonster(tb_creature);
				}

				if(ui_icon)
				{
					ui_icon.SetTexture(tb_creature);
				}

				if(ui_grade)
				{
					ui_grade.Set((int)tb_creature.dwGrade);
				}

                // Every grade object gets the same sprite, taken from GetGradeSprite(6).
                if (ui_grade != null && ui_grade.list_gameObject != null)
                {
                    for (int i = 0; i < ui_grade.list_gameObject.Length; i++)
                    {
                        if (ui_grade.list_gameObject[i])
                        {
							UISprite		sprite = ui_grade.list_gameObject[i].GetComponent<UISprite>();
                            if (sprite != null)
                            {
								sprite.spriteName = tb_creature.GetGradeSprite(6);
                            }
                        }
                    }
                }

                isOwner	= GameDataMng.Get.cur_player.monster_book.Contains((int)tb_creature.dwID);

				isNew 	= NewImageMng.Inst.CheckBookNewIcon(1, (int)tb_creature.dwID);

				bool	isCommunion	= (GameDataMng.Inst.cur_player.communion_reward.Contains((int)tb_creature.dwID));
				if(ui_communion_complete)
					ui_communion_complete.gameObject.SetActive(isCommunion);
			}
			break;

		case UIMonsterBook.BOOK_TYPE.ITEM:
			tb_item		= TableManager.Inst.m_TABLE_ITEM[id];
			if(tb_item != null)
			{
				if(monster_book)
				{
					m_Check = monster_book.IsSelectItem(tb_item);
				}

				if(ui_icon)
				{
					ui_icon.SetTexture(tb_item);
				}

				isOwner	= GameDataMng.Get.cur_player.item_book.Contains((int)tb_item.dwID);
				isNew = NewImageMng.Inst.CheckBookNewIcon(2, (int)tb_item.dwID );
			}
			break;
		}

		// The block cover hides owned entries; an unknown ID leaves isOwner false, so that slot
		// stays covered.
		if(ui_block)
			ui_block.gameObject.SetActive(!isOwner);

		if(ui_new)
			ui_new.gameObject.SetActive(isNew);

		if(ui_check)
			ui_check.gameObject.SetActive(m_Check);
	}

	public void SetCheck(bool isCheck)
	{
		m_Check		= isCheck;

		if(ui_check)
			ui_check.gameObject.SetActive(m_Check);
	}

	/// <summary>
	/// Unequips and then re-equips this slot's item, and then refreshes the screen's select button.
	/// </summary>
	public void OnClickEquip()
	{
		UIMonsterBook		monster_book = SingletonBase<UIMng>.Inst.GetUI<UIMonsterBook>(UIMng.UIID.MONSTERBOOK);
		
		if(monster_book)
		{
			monster_book.UnEquip(tb_item);
			monster_book.Equip(tb_item);
			monster_book.UpdateSelectItemButton();
		}
	}

	/// <summary>
	/// A slot that is already checked ignores clicks. Siblings are cleared before this slot sets
	/// its own flag; in the other order, ClearCheck would clear this slot as well.
	/// </summary>
	public void OnClickItem()
	{
		if(m_Check)
			return;

		if(ui_book_item)
		{
			ui_book_item.ClearCheck();
		}

		UIMonsterBook		monster_book = SingletonBase<UIMng>.Inst.GetUI<UIMonsterBook>(UIMng.UIID.MONSTERBOOK);
		
		switch(book_type)
		{
		case UIMonsterBook.BOOK_TYPE.MONSTER:
			if(tb_creature == null)
				return;
			
			if(monster_book)
			{
				monster_book.SetCharacter(tb_creature);
			}
			break;
			
		case UIMonsterBook.BOOK_TYPE.ITEM:
			if(tb_item == null)
				return;
			
			if(monster_book)
			{
				monster_book.SetSelectItem(tb_item);
			}
			break;
		}

		m_Check	= true;

		if(ui_check)
			ui_check.gameObject.SetActive(m_Check);
	}
}
