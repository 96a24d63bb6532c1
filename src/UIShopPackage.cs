/*
 * Fills a limited package popup from a shop row, the package data, a sold count and a price
 * string, then lets the player buy it or close it. Set stores the row, the package and the close
 * callback, which OnClickBuy and OnClickClose read later. The table rows read the package back
 * through GetPackge, so Set has to run before they refresh.
 */
using UnityEngine;

/// <summary>
/// Limited package popup of the shop: title, items (rows read GetPackge), sold count, price and the store purchase.
/// </summary>
public class UIShopPackage : UIBase
{
	public UILabel txt_title;
	public UILabel txt_count;
	public UILabel txt_price;
	public UIReuseTable ui_table;

	_TABLE_SHOP shop_info;
	JsonStruct.Package package;
	System.Action on_close;

	void Awake()
	{
		m_UIID = UIMng.UIID.WEB_PACKAGE;
	}

	public JsonStruct.Package GetPackge()
	{
		return package;
	}

	public void Set(_TABLE_SHOP _shop_info, JsonStruct.Package _package, JsonStruct.Count count, string price, System.Action _on_close)
	{
		shop_info = _shop_info;
		package = _package;
		on_close = _on_close;
		if (txt_title)
			txt_title.text = package == null ? string.Empty : package.packagetitle;
		if (txt_count && count != null)
			txt_count.text = StringMng.Format("{0}/{1}", count.mycount, count.totalcount);
		if (txt_price)
			txt_price.text = price;
		if (ui_table)
		{
			// One table row per package item id; a null package gives an empty table.
			ui_table.valuecount = package == null ? 0 : package.itemid.Count;
			ui_table.ResetPosition();
		}
	}

	public void OnClickBuy()
	{
		if (shop_info == null)
			return;
		// The result handler is assigned before the payment call starts, so the purchase has a
		// handler to report to.
		SingletonBase<Purchase>.Inst.onResult = UIShopItem.PurchaseResult(shop_info, (uint)SingletonBase<GameDataMng>.Inst.cur_player_id);
		SingletonBase<Purchase>.Inst.payForProduct(shop_info, ((uint)SingletonBase<GameDataMng>.Inst.cur_player_id).ToString());
	}

	public override void OnClickClose()
	{
		base.OnClickClose();
		// The callback is cleared before it runs, so a second close call does not fire it again.
		System.Action callback = on_close;
		on_close = null;
		if (callback != null)
			callback();
	}
}
