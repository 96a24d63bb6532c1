/*
 * Builds the point shop from every shop-table row in group 21, creating one item widget per row
 * and laying them out in a single row of columns. It shows the player's recompose points and
 * refreshes that figure whenever it is enabled and after a buy response with a positive return
 * code.
 */
using UnityEngine;
using System.Collections.Generic;
using Collections		= System.Collections;
using static JalbeRix.Protocol;

public class UIPointShop : UIBase
{
	public const int POINT_SHOP_GROUP	= 21;

	public UILabel		txt_point;
	public UITable		ui_table;

	protected List<UIShopItem> ui_shop_items = new List<UIShopItem>();


	void Awake()
	{
		m_UIID = UIMng.UIID.POINT_SHOP;

		AddVIPShop();

		SingletonBase<SocketMng>.Inst.PacketManager.AddEvent(_PACKET_SERVER_CLIENT_BUY_ITEM_ID, (object o) =>
		{
			_PACKET_SERVER_CLIENT_BUY_ITEM payload	= (_PACKET_SERVER_CLIENT_BUY_ITEM)o;

			// The handler may run after this component is destroyed; in that case it passes the
			// return code through without touching any UI.
			if(this == null)	return	payload.nReturnCode;

			int					ret					= payload.nReturnCode;

			// The point label is refreshed only for positive return codes.
			if(ret > 0)
			{
				if(txt_point)
				{
					txt_point.text					= SingletonBase<GameDataMng>.Inst.cur_player.user_data.nRecomposePoint.ToString();
				}
			}

			return ret;
		});
	}


	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		// Only unregisters when the socket manager still exists.
		if(SingletonBase<SocketMng>.Get)
		{
			SingletonBase<SocketMng>.Get.PacketManager.RemoveEvent(_PACKET_SERVER_CLIENT_BUY_ITEM_ID, (object o) => { return	0; });
		}
	}


	protected override void OnEnable()
	{
		base.OnEnable();
		
		if(txt_point)
		{
			txt_point.text										= SingletonBase<GameDataMng>.Inst.cur_player.user_data.nRecomposePoint.ToString();
		}
	}


	void AddVIPShop()
	{
		int								items_size				= 0;
		foreach(_TABLE_SHOP tb_shop in TableManager.Inst.m_TABLE_SHOP.Find(0, 99999999, "dwShopGroup", POINT_SHOP_GROUP, POINT_SHOP_GROUP))
		{
			if(tb_shop == null)		continue;

			AddItem(ui_shop_items, ui_table, tb_shop, UIShopItem.GAIN_TYPE.BUY);
			++items_size;
		}

		// One column per item makes the table lay all items out in a single row.
		ui_table.columns		= items_size;
		ui_table.repositionNow	= true;
	}


	void AddItem(List<UIShopItem> items, UITable table, _TABLE_SHOP _tb_shop, UIShopItem.GAIN_TYPE _type)
	{
		UIShopItem			ui_shop_item						= Util.InstantiateComponent<UIShopItem>("UI/Prefab/Shop/UIShopItem.prefab");
		// If instantiation fails, the row is skipped and is neither parented nor listed.
		if(ui_shop_item != null)
		{
			ui_shop_item.Set(_tb_shop, _type);
			NGUITools.SetChild(table.gameObject, ui_shop_item.gameObject);
			items.Add(ui_shop_item);
		}
	}
}
