/*
 * Builds the VIP shop once in Awake from the shop table rows whose dwShopGroup is 22. It
 * instantiates a UIShopItem for each row under ui_table, laid out as a single row. A handler for
 * buy-item replies refreshes the VIP shop point label after a successful purchase, and OnEnable
 * refreshes the label as well.
 */
using UnityEngine;
using System.Collections.Generic;
using static JalbeRix.Protocol;

public class UIVIPShop : MonoBehaviour
{
	public const int VIP_SHOP_GROUP = 22;

	public UILabel txt_vip_point;
	public UITable ui_table;

	protected List<UIShopItem> ui_shop_items = new List<UIShopItem> ();

	void Awake ()
	{
		AddVIPShop ();
		SingletonBase<SocketMng>.Inst.PacketManager.AddEvent (_PACKET_SERVER_CLIENT_BUY_ITEM_ID, o => {
			var data = (_PACKET_SERVER_CLIENT_BUY_ITEM)o;
			// The handler can outlive this component. The return code is still passed through so
			// other listeners see the same result.
			if (this == null) return data.nReturnCode;
			var ret = data.nReturnCode;
			if (ret > 0)
			{
				if (txt_vip_point)
					txt_vip_point.text = SingletonBase<GameDataMng>.Inst.cur_player.user_data.nVipShopPoint.ToString();
			}
			return ret;
		});
	}

	void OnDestroy()
	{
		// SocketMng may already be gone during teardown, hence the Get check before using it.
		if (SingletonBase<SocketMng>.Get)
			SingletonBase<SocketMng>.Get.PacketManager.RemoveEvent (_PACKET_SERVER_CLIENT_BUY_ITEM_ID, o => 0);
	}

	void OnEnable()
	{
		if (txt_vip_point)
			txt_vip_point.text = SingletonBase<GameDataMng>.Inst.cur_player.user_data.nVipShopPoint.ToString();
	}

	private void AddVIPShop ()
	{
		int column = 0;

		// The whole ID range is searched, filtered by the dwShopGroup column where both the lower
		// and upper bounds are 22.
		var cur_list = TableManager.Inst.m_TABLE_SHOP.Find (0, 99999999, "dwShopGroup", VIP_SHOP_GROUP, VIP_SHOP_GROUP);
		foreach (var tb_temp in cur_list) {
		
			if (tb_temp == null)
					continue;	

			AddItem (ui_shop_items, ui_table, tb_temp, UIShopItem.GAIN_TYPE.BUY);

			column++;
		}	

		// Setting columns to the item count puts every item on one row; four items give four
		// columns.
		ui_table.columns = column;

		ui_table.repositionNow = true;
	}

	private void AddItem (List<UIShopItem> items, UITable table, _TABLE_SHOP _tb_shop, UIShopItem.GAIN_TYPE _type)
	{
		var _item = Util.InstantiateComponent<UIShopItem> ("UI/Prefab/Shop/UIShopItem.prefab");
		if (_item != null) {
			_item.Set (_tb_shop, _type);
			NGUITools.SetChild (table.gameObject, _item.gameObject);
			items.Add (_item);
		}
	}
}
