/*
 * Popup for choosing an auto play mode in PvP stages and buying auto play items. Awake picks the
 * 1:1 or 3:3 UI ID from the current multiplay stage and leaves the default otherwise. Start writes
 * each shop item's localized description and price into the labels at the same index.
 * OnClickAutoPlay stores the checked tab as the auto play mode.
 */
using UnityEngine;

public class UIAutoPlayPopup : UIBase
{
	public int[]									item_shop_index;
	public UILabel[]								txt_item_title;
	public UILabel[]								txt_item_price;

	public UIToggleTab								ui_toggles;

	void Awake()
	{
		uint stage_table_index = SingletonBase<GameDataMng>.Inst.multi_play_stage_table_index;

		if(_TABLE_STAGE.IsPvP_1_1(stage_table_index))
		{
			m_UIID = UIMng.UIID.AUTO_PLAY_POPUP_1_1;
		}else 
		if(_TABLE_STAGE.IsPvP_3_3(stage_table_index))
		{
			m_UIID = UIMng.UIID.AUTO_PLAY_POPUP_3_3;
		}
	}

	protected override void Start()
	{
		base.Start();
		if(item_shop_index == null)
		{
			return;
		}

		for(int i = 0; i < item_shop_index.Length; i++)
		{
			_TABLE_SHOP table_data = TableManager.Inst.m_TABLE_SHOP.Find(item_shop_index[i]);
			if(table_data == null)
			{
				continue;
			}

			// The label arrays may be shorter than item_shop_index, and indexes without a label
			// are skipped.
			if(Util.IsInOfIndex(txt_item_title.Length, i) && txt_item_title[i])
			{
				txt_item_title[i].text = I2.Loc.ScriptLocalization.Get(table_data.szDescription);
			}

			if(Util.IsInOfIndex(txt_item_price.Length, i) && txt_item_price[i])
			{
				txt_item_price[i].text = StringMng.GetXCountString(table_data.fPriceValue);
			}
		}
	}

	//------------------------------------------------------------------
	public void OnClickAutoPlay()
	{
		if(ui_toggles)
		{
			/// <summary>
			/// Enum plus 1 값 ( 1 : 자동1.5 , 2 : 자동플레이 2배속 )
			/// </summary>
			int toggle_index = ui_toggles.GetUIToggleChecked(false) + 1;
			
			SingletonBase<GameDataMng>.Inst.auto_play = (GameDataMng.AUTO_PLAY)toggle_index;
		}
	}

	public void OnToggleValueChange(UIToggle ui_toggle)
	{
		if(ui_toggle == null || ui_toggles == null)
		{
			return;
		}

		// Whenever a toggle is switched on while the VIP flag is not 1, tab 0 is forced back on
		// and the VIP warning is shown.
		if(ui_toggle.value && SingletonBase<GameDataMng>.Inst.cur_vip_info.dwNextAutoPlay_NormalStage != 1) // 0 사용불가, 1 사용가능
		{
			ui_toggles.SetUIToggleCheck(0, true);
			string tmp_txt = "dwNextAutoPlay_NormalStage"; // Text_Common.xlsx - Common
			_TABLE_VIP.WarningMessageBox(tmp_txt);
		}
	}

	public void OnClickBuyItem0()
	{
		OnClickBuyItem(item_shop_index[0]);
	}

	public void OnClickBuyItem1()
	{
		OnClickBuyItem(item_shop_index[1]);
	}

	private void OnClickBuyItem(int index)
	{
		_TABLE_SHOP table_data = TableManager.Inst.m_TABLE_SHOP.Find(index);
		if(table_data == null)
		{
			return;
		}

		// The price is cast to int for the cash check, so any fractional part is dropped. The
		// purchase is requested with the shop ID and the current nickname.
		if(SingletonBase<UIMng>.Inst.CheckCash((int)table_data.fPriceValue))
		{
			SingletonBase<SocketMng>.Inst.PacketManager.Send_Buy_Item(table_data.dwShopID, SingletonBase<GameDataMng>.Inst.cur_nick_name);
		}
	}
}
