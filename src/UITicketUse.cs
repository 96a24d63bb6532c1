/*
 * A popup shows how many tickets a stage costs and which ticket icon applies, then moves itself
 * onto the start button of whichever stage-launching screen it finds. While enabled it registers
 * its class name with the control-stop UI to block input. On disable it unregisters, closes that
 * blocker if no other class still holds it, and asks the stage manager to load the current stage
 * after 0.01 seconds. Call Set after opening; it closes the popup when the stage row is missing or
 * costs zero tickets.
 */
using UnityEngine;

public class UITicketUse : UIBase 
{
	public UILabel				txt_ticket_count;
	public UISprite				img_ticket;
	public UISprite				img_arena_ticket;
	public UISprite				img_cash;

	void Awake()
	{
		m_UIID = UIMng.UIID.TICKET_USE;
	}

	protected override void	OnEnable()
	{
		base.OnEnable();

		UIControlStop	ui = SingletonBase<UIMng>.Inst.OpenUI<UIControlStop>(UIMng.UIID.CONTROL_STOP, true, true);

		if (ui != null)
		{
			// The class name is the key that OnDisable passes to RevertChild to remove this same
			// entry.
			ui.CallControlStop(GetType().ToString());
		}
	}

	protected override void	OnDisable()
	{
		base.OnDisable();

		if (SingletonBase<UIMng>.Get != null)
		{
			UIControlStop	ui = SingletonBase<UIMng>.Get.OpenUI<UIControlStop>(UIMng.UIID.CONTROL_STOP, false, true);

			// The blocker closes only when this class's entry was removed and no other caller is
			// left.
			if (ui != null &&
				ui.RevertChild(GetType().ToString()) == true &&
				ui.CalledClassCount() == 0)
			{
				ui.OnClickClose();
			}
		}

		if (SingletonBase<StageMng>.Get != null)
		{
			// This runs on every disable, including when Set closes the popup early.
			SingletonBase<StageMng>.Inst.LoadCurStageInvoke(0.01f);
		}
	}

	public void	OnTweenEnd()
	{
		OnClickClose();
	}

	public void	Set(uint stage_table_index)
	{
		Set((int)stage_table_index);
	}

	public void	Set(int stage_table_index)
	{
		_TABLE_STAGE	tb = TableManager.Inst.m_TABLE_STAGE.Find(stage_table_index);

		if (tb == null)
		{
			OnClickClose();
			return;
		}

		uint	ticket_count = tb.GetTicketCount();

		if (ticket_count == 0)
		{
			OnClickClose();
			return;
		}

		if (txt_ticket_count)
		{
			txt_ticket_count.text = StringMng.GetXCountString(ticket_count);
		}

		// A ticket type of 1 selects the cash icon, which overrides both ticket icons below.
		bool	is_cash = ((int)SingletonBase<GameDataMng>.Inst.nTicketType == 1);//cash

		bool	is_arena_ticket = (SingletonBase<StageMng>.Inst.tb_stage != null &&
			SingletonBase<StageMng>.Inst.tb_stage.is_pvp_1_1 == true &&
			SingletonBase<GameDataMng>.Inst.is_auto_play == true);

		UILobbyTop	ui_lb_top = SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);

		if (ui_lb_top != null)
		{
			// When the lobby top UI exists, its answer replaces the PvP and auto-play check
			// entirely.
			is_arena_ticket = ui_lb_top.IsArenaUI();
		}

		
		// At most one icon is shown: cash wins; otherwise arena or normal ticket, e.g. not cash
		// with arena true shows only the arena icon.
		if (img_cash) img_cash.gameObject.SetActive(is_cash);
		if (img_ticket) img_ticket.gameObject.SetActive(!is_arena_ticket && !is_cash);
		if (img_arena_ticket) img_arena_ticket.gameObject.SetActive(is_arena_ticket && !is_cash);

		// Anchor screens are tried in this order and the first match returns; if none matches, the
		// position stays unchanged.
		UIEventStage stage = SingletonBase<UIMng>.Inst.GetUI<UIEventStage>(UIMng.UIID.EVENT_STAGE);

		if (stage != null &&
			stage.ui_stage_info != null &&
			stage.ui_stage_info.btn_fast_start != null &&
			stage.gameObject.activeInHierarchy == true)
		{
			SetPosition(stage.ui_stage_info.btn_fast_start.transform.position);
			return;
		}

		UIAdventureResult	result = SingletonBase<UIMng>.Inst.GetUI<UIAdventureResult>(UIMng.UIID.ADVECTURE_RESULT);

		if (result != null)
		{
			// Both buttons must exist, and the last clicked one (current or next stage) is used.
			if (result.ui_button_cur_stage != null &&
				result.ui_button_next_stage != null)
			{
				if (result.is_cur_stage_click == true)
				{
					SetPosition(result.ui_button_cur_stage.transform.position);
				}
				else
				{
					SetPosition(result.ui_button_next_stage.transform.position);
				}

				return;
			}
		}

		UIFriendCompanion	friend = SingletonBase<UIMng>.Inst.GetUI<UIFriendCompanion>(UIMng.UIID.FRIEND_COMPANION);
		if (friend != null &&
			friend.btn_start != null &&
			friend.gameObject.activeInHierarchy == true)
		{
			SetPosition(friend.btn_start.transform.position);
			return;
		}

		UIGameItemShop	shop = SingletonBase<UIMng>.Inst.GetUI<UIGameItemShop>(UIMng.UIID.GAME_ITEM_SHOP);
		if (shop != null &&
			shop.btn_start != null &&
			shop.gameObject.activeInHierarchy == true)
		{
			SetPosition(shop.btn_start.transform.position);
			return;
		}


		UINewStageList	stage_list = SingletonBase<UIMng>.Inst.GetUI<UINewStageList>(UIMng.UIID.STAGE_LIST);

		if (stage_list != null &&
			stage_list.ui_stage_info != null &&
			stage_list.ui_stage_info.btn_fast_start != null &&
			stage_list.gameObject.activeInHierarchy == true)
		{
			SetPosition(stage_list.ui_stage_info.btn_fast_start.transform.position);
			return;
		}

		UISiegeSetting	siege = SingletonBase<UIMng>.Inst.GetUI<UISiegeSetting>(UIMng.UIID.SIEGE_SETTING);

		// Unlike the other screens, the siege screen need not be active in the hierarchy.
		if (siege != null &&
			siege.btn_start)
		{
			SetPosition(siege.btn_start.transform.position);
			return;
		}
	}

	void	SetPosition(Vector3 position)
	{
		// This sets a world position, so the popup lands on the button whatever its parent is.
		this.transform.position = position;
	}

}
