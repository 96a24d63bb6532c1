/*
 * Renders one row of the collection book list and drives its reward claim. The reuse table passes
 * a row index to SetBookInfoUI, which looks up the entry in UIMonsterBook's tables and hands it to
 * Set. Set counts how many of the entry's monsters or items the player owns, picks a button state
 * from that count and the claimed-reward list, and refreshes the icons and name label. A click
 * opens the matching UIBookPopup and, in the RECEIVE state, sends a reward request whose reply
 * updates cached currencies and the new-reward badge; Update keeps that badge in sync every frame.
 */
using UnityEngine;
using I2.Loc;
using System.Collections.Generic;
using JalbeRix;
using static JalbeRix.Protocol;

public class UIBookInfo : MonoBehaviour
{
	/// <summary>
	/// Row states: COLLECT while some entries are not owned yet, RECEIVE once all are owned but the
	/// reward is unclaimed, COMPLETE once the book ID is in the player's claimed list.
	/// </summary>
	public enum BUTTON_TYPE
	{
		COLLECT = 0,
		RECEIVE,
		COMPLETE,

		BUTTON_MAX
	}

	public UILabelLocalization	txt_grade;
	public UILabelLocalization	txt_name;
	public UILabelLocalization	txt_count;

	public UIChangeType ui_type;

	public UISprite	ui_new;
	public UISprite	ui_new_reward;
	public UISprite	ui_complete;
	public UISprite	ui_check;
	public UISprite	ui_element;
    public UISprite ui_grade;

    public UIIcon	ui_icon;

	public GameObject[]	obj_btn;

	public UIMonsterBook	ui_monster_book;
	public UIReuseTable		ui_reuse_table;

	/// <summary>
	/// Entry currently shown; while it is null, GetID returns 0 and Update does nothing.
	/// </summary>
	_TABLE_BOOK				tb_book;
	BUTTON_TYPE				state;

	/// <summary>
	/// True when every entry in the book is owned; it is passed to the popup on click.
	/// </summary>
	bool	is_Complete;

	/// <summary>
	/// Number of the book's entries the player owns, recomputed by each Set and shown as the
	/// numerator in the name label.
	/// </summary>
	private int m_Count = 0;

	/// <summary>
	/// Hooks UpdateReuseItem into the UIReuseItem on the same object so the reuse table can refill
	/// this row; without that component the row is only filled by direct calls.
	/// </summary>
	void Awake()
	{
		UIReuseItem		reuse_item = GetComponent<UIReuseItem>();
		if(reuse_item != null)
		{
			reuse_item._UpdateReuseItem = UpdateReuseItem;
		}
	}

	/// <summary>
	/// The argument is a List&lt;object&gt; holding the reuse table at [0] and the row index at
	/// [1]; the table must be stored first because SetBookInfoUI writes its valuecount.
	/// </summary>
	public void UpdateReuseItem(object arg)
	{
		List<object>	list = (List<object>)arg;
		ui_reuse_table = (UIReuseTable)list[0];
		int	index = (int)list[1];

		if(ui_monster_book != null)
		{
			SetBookInfoUI(index);
		}
	}

	/// <summary>
	/// Writes the selected list's length to the reuse table before checking the index, so the table
	/// learns the row count even when this index is out of range; an out-of-range index returns and
	/// leaves the previous entry displayed, and a missing key leaves valuecount untouched.
	/// </summary>
	public void SetBookInfoUI(int _index)
	{
		int		monster_book_type = ui_monster_book.type;

		int			category = 0;
		int			count;

		switch((UIMonsterBook.BOOK_TYPE)monster_book_type)
		{
		case UIMonsterBook.BOOK_TYPE.MONSTER:
			category = ui_monster_book.monster_category;
			if(ui_monster_book.tb_monster_books != null && ui_monster_book.tb_monster_books.ContainsKey(category))
			{
				count = ui_monster_book.tb_monster_books[category].Count;
				ui_reuse_table.valuecount	= count;

				if(count > 0)
				{
					if (_index < 0 || _index >= count)
						return;

					List<_TABLE_BOOK> list = ui_monster_book.tb_monster_books[category];
					tb_book = list[_index];
					Set(tb_book);
				}
			}
			break;
		case UIMonsterBook.BOOK_TYPE.ITEM:
			category 	= ui_monster_book.item_category;
			// Item lists nest three levels deep (category, then current avatar class, then item
			// soul level), and each level must exist before the count is read.
			var curClass = (int)GameDataMng.Inst.cur_avatar_class;
			var itemLevel = (int)ui_monster_book.item_soul;

			if(ui_monster_book.tb_item_books != null && 
				ui_monster_book.tb_item_books.ContainsKey(category) &&
				ui_monster_book.tb_item_books[category].ContainsKey(curClass) &&
				ui_monster_book.tb_item_books[category][curClass].ContainsKey(itemLevel))
			{
				count		= ui_monster_book.tb_item_books[category][curClass][itemLevel].Count;
				ui_reuse_table.valuecount	= count;

				if(count > 0)
				{
					if (_index < 0 || _index >= count)
						return;

					var list = ui_monster_book.tb_item_books[category][curClass][itemLevel];
					tb_book = list[_index];
					Set(tb_book);
				}
			}
			break;
		}
	}
	
	void LocalizeText()
	{
		if (txt_name && tb_book != null)
		{
			UILabelLocalization.TEXT	text = new UILabelLocalization.TEXT();
			// Builds "name (owned/total)"; for example, 3 of 5 owned shows the name followed by
			// (3/5).
			text.Set("{0} ({1}/{2})", false);
			text.CreateParam(3);
			text.param[0].Set(tb_book.szName);
			text.param[1].Set(m_Count.ToString(), false);
			text.param[2].Set(tb_book.dwCount.ToString(), false);
			txt_name.Set(text);
		}
	}

	public void Set(_TABLE_BOOK _tb_book)
	{
		tb_book			= _tb_book;
		if(tb_book == null)
			return;

        // Reset so that a reused row does not add to the previous entry's count.
        m_Count = 0;

        _TABLE_CREATURE tb_creature = null;
        _TABLE_ITEM tb_item = null;

		if(ui_icon != null)
		{
			ui_icon.SetTextureFromItemIndex(tb_book.dwRewardID);
		}

		// The label runs this delegate later, and it reads the tb_book field at that time rather
		// than the value passed in here.
		if (txt_count)
			txt_count.SetAction(() => { return StringMng.GetXCountString((float)tb_book.dwRewardCount); });

		bool		isNew = false;
		bool		isNewReward = false;

		bool		isCheck = false;

		// Type 1 books list creature IDs and type 2 books list item IDs in dwItemID, and only the
		// first dwCount slots are read; the new flag latches, so once one entry reports new, later
		// checks are skipped.
		switch(tb_book.dwBookType)
		{
		case 1:
			if (isNewReward == false)
				isNewReward = NewImageMng.Inst.CheckRewardBookNewIcon(1, (int)tb_book.dwID );
			for(int i = 0; i < tb_book.dwCount; ++i)
			{
				tb_creature	= TableManager.Inst.m_TABLE_CREATURE[tb_book.dwItemID[i]];
				if(tb_creature != null)
				{
					if(ui_type && i == 0)
						ui_type.Set(tb_creature);

					if (isNew == false)
						isNew		= NewImageMng.Inst.CheckBookNewIcon(1, (int)tb_creature.dwID );
					
					isCheck		= GameDataMng.Get.cur_player.monster_book.Contains((int)tb_creature.dwID);

					if(isCheck)
						++m_Count;
				}
			}
			break;
		case 2:
			if (isNewReward == false)
				isNewReward = NewImageMng.Inst.CheckRewardBookNewIcon(2, (int)tb_book.dwID );
			for(int i = 0; i < tb_book.dwCount; ++i)
			{
				tb_item	= TableManager.Inst.m_TABLE_ITEM[tb_book.dwItemID[i]];

				if(tb_item != null)
				{
					// The grade sprite and grade text come from the first item only, while the
					// element sprite is rewritten for every item, so the last valid item wins.
					if(ui_grade && i == 0)
					{
                        ui_grade.spriteName = GetGradeSpriteName(tb_item);
                    }

					if(txt_grade && i == 0)
						txt_grade.Set(tb_item.dwReqSoul.ToString());

					if(ui_element)
						ui_element.spriteName = GetElementSpriteName(tb_item);

					if(isNew == false)
						isNew = NewImageMng.Inst.CheckBookNewIcon(2, (int)tb_item.dwID);

					isCheck	= GameDataMng.Get.cur_player.item_book.Contains((int)tb_item.dwID);

					if(isCheck)
						++m_Count;
				}
			}
			break;
		}

		// Example: with dwCount 4 and 3 owned, the state is COLLECT and only obj_btn[0] shows;
		// with 4 owned, the state is RECEIVE or COMPLETE depending on book_reward. Buttons are
		// toggled only when obj_btn has at least three elements.
		if(m_Count < tb_book.dwCount)
		{
			is_Complete = false;
			state	= BUTTON_TYPE.COLLECT;

			if(obj_btn.Length > 2)
			{
				if(obj_btn[0]) obj_btn[0].SetActive(true);
				if(obj_btn[1]) obj_btn[1].SetActive(false);
				if(obj_btn[2]) obj_btn[2].SetActive(false);
			}
		}
		else
		{
			is_Complete	= true;

			bool	reward	= GameDataMng.Inst.my_player.book_reward.Contains((int)tb_book.dwID);

			if(reward)
			{
				state	= BUTTON_TYPE.COMPLETE;
			}
			else
			{
				state	= BUTTON_TYPE.RECEIVE;
			}

			if(obj_btn.Length > 2)
			{
				if(obj_btn[0]) obj_btn[0].SetActive(false);
				if(obj_btn[1]) obj_btn[1].SetActive(!reward);
				if(obj_btn[2]) obj_btn[2].SetActive(reward);
			}
		}

		if(ui_new)
			ui_new.gameObject.SetActive(isNew);

		if(ui_new_reward)
			ui_new_reward.gameObject.SetActive(isNewReward);

		LocalizeText();
	}

	/// <summary>
	/// Maps dwSetID 1..4 to a star sprite; for example, 2 gives index 1 and "UI_star_02". Because
	/// index is unsigned, dwSetID 0 wraps to a huge value and fails the range check, so it returns
	/// null like any value above 4.
	/// </summary>
	public string GetElementSpriteName(_TABLE_ITEM _tb_item)
	{
		if(_tb_item == null)
			return null;

		uint	index	= _tb_item.dwSetID - 1;

		string	[] arr	= {"UI_star_01", "UI_star_02", "UI_star_03", "UI_star_04"};

		if(index >= arr.Length)
			return null;

		return arr[index];
	}

	public uint	GetID()
	{
		if (tb_book == null)
		{
			return 0;
		}

		uint	id = tb_book.dwID;

		return id;
	}

    /// <summary>
    /// The effect starts at the reward icon's GameObject, so ui_icon must be assigned whenever a
    /// currency effect manager exists.
    /// </summary>
    public void CurrencyEffect(int social, int gold, int ticket, int cash)
    {
        if (UICurrencyEffectMng.Get)
        {
            var from = ui_icon.gameObject;
            UICurrencyEffectMng.Get.Fire(from, social, gold, ticket, cash, 0);
        }
    }

	/// <summary>
	/// Popups are indexed by book type minus one: type 1 uses ui_book_popups[0] and type 2 uses
	/// [1]. BookReward runs after this whether or not a popup was found.
	/// </summary>
	public void OnClickBtn()
	{
		if(ui_monster_book)
		{
			UIBookPopup	popup	= ui_monster_book.ui_book_popups[tb_book.dwBookType-1];

			if(popup)
			{
				popup.Set(tb_book, is_Complete);
				popup.gameObject.SetActive(true);
			}
		}
		BookReward();
	}

	public void BookReward()
	{
		switch (state)
		{
		// There is nothing to claim until every entry is owned, and COMPLETE is ignored as well.
		case BUTTON_TYPE.COLLECT:

			break;

		case BUTTON_TYPE.RECEIVE:
			// The handler is registered before sending so the reply is not missed; it
			// fires once.
			SocketMng.Inst.PacketManager.AddEventOnce(_PACKET_SERVER_CLIENT_BOOK_ID, (object o) =>
			{
				_PACKET_SERVER_CLIENT_BOOK p = (_PACKET_SERVER_CLIENT_BOOK)o;
				// Unity reports a destroyed component as equal to null; the reply is then
				// acknowledged without touching this row's UI.
				if (this == null)
				{
					return p.nReturnCode;
				}

				int		nReturnCode = p.nReturnCode;

				if (nReturnCode > 0)
				{
					// Deltas are taken against the cached values before those values are
					// overwritten below; for example, cached gold 1000 and reply gold 1500 give a
					// +500 effect. Tickets always animate as 0.
					int delta_social = p.nSocial - GameDataMng.Inst.cur_player.user_data.nSocial;
					int delta_gold = p.nGold - GameDataMng.Inst.cur_player.user_data.nGold;
					int delta_ticket = 0;
					int delta_cash = p.nCash - GameDataMng.Inst.cur_player.user_data.nCash;

					GameDataMng.Inst.cur_player.user_data.nCash = p.nCash;
					GameDataMng.Inst.cur_player.user_data.nGold = p.nGold;
					GameDataMng.Inst.cur_player.user_data.nSocial = p.nSocial;

					CurrencyEffect(delta_social, delta_gold, delta_ticket, delta_cash);

					if (NewImageMng.Get != null)
					{
						// The book type comes from the reply's book ID, not from this row's
						// tb_book, so it matches the claimed book even if the row now shows
						// another entry.
						_TABLE_BOOK tbbook = TableManager.Inst.m_TABLE_BOOK.Find(p.nBookID);

						if (tbbook != null)
						{
							NewImageMng.Get.resetBookRewardData((int)tbbook.dwBookType, p.nBookID);
							UINewImage.ProcessAll(UINewImage.TYPE.BOOK_REWARD);

							if (ui_new_reward)
							{
								ui_new_reward.gameObject.SetActive(false);
							}
						}
					}
				}

				return nReturnCode;
			});

			SocketMng.Inst.PacketManager.Send_Book_Reward((int)tb_book.dwID);
			break;
		}
	}
	/// <summary>
	/// Grades 1..5 map to the D..S sprites; a null item (grade 0) or any other grade gives an empty
	/// name.
	/// </summary>
	string GetGradeSpriteName(_TABLE_ITEM tb_item)
	{
		int grade = 0;
		if (tb_item != null)
			grade = (int)tb_item.dwGrade;

		string sprite_name = string.Empty;
		switch (grade)
		{
			case 1: sprite_name = "Grade_D01"; break;
			case 2: sprite_name = "Grade_C01"; break;
			case 3: sprite_name = "Grade_B01"; break;
			case 4: sprite_name = "Grade_A01"; break;
			case 5: sprite_name = "Grade_S01"; break;
		}
		return sprite_name;
	}

	/// <summary>
	/// Polling every frame makes the reward badge follow NewImageMng even when that state changes
	/// outside Set and the claim handler.
	/// </summary>
	void Update()
	{
		if (tb_book == null)
			return;

		bool isNewReward = NewImageMng.Inst.CheckRewardBookNewIcon((int)tb_book.dwBookType, (int)tb_book.dwID);
		if (ui_new_reward)
			ui_new_reward.gameObject.SetActive(isNewReward);
	}
}
