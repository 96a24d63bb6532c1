/*
 * Fills a shop entry's widgets from table rows: the icon and name come from an item row, and the
 * price sprite and text come from game-item and shop rows. The int overloads look rows up through
 * TableManager and pass them to the row overloads, which skip any widget left unassigned.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIGameItem : MonoBehaviour
{
	public UIIcon icon_item;
	public UISprite img_price;
	public UILabelLocalization txt_name;
	public UILabel txt_price;

	private int item_table_index;
	//============================================================================
	public void Set ( int _item_table_index )		// item index
	{
		item_table_index = _item_table_index;
		Set( TableManager.Inst.m_TABLE_ITEM.Find( item_table_index ) );
	}

	public void Set ( _TABLE_ITEM tb_item )		// item table class
	{
		// A null row, such as from a failed lookup, leaves every widget as it was.
		if ( tb_item == null ) return;

		if ( icon_item )							// update icon
			icon_item.SetTexture( tb_item );

		if ( txt_name )								// update name
			txt_name.Set( tb_item.szItemName );
	}

	public void SetPrice ( int game_item_index, int shop_index )
	{
		SetPrice( TableManager.Inst.m_TABLE_GAME_ITEM.Find(game_item_index), TableManager.Inst.m_TABLE_SHOP.Find(shop_index) );
	}

	public void SetPrice ( _TABLE_GAME_ITEM tb_game_item, _TABLE_SHOP tb_shop )
	{
		if ( img_price && tb_shop != null )
			img_price.spriteName = tb_shop.GetPriceSpriteName();

		// The text is written even without a shop row; GetPrice then returns 0, so the label shows
		// 0.
		var price = GetPrice( tb_game_item, tb_shop );
		if ( txt_price )
			txt_price.text = price.ToString();
	}
	//============================================================================
	public static float GetPrice ( int game_item_index, int shop_index )
	{
		return GetPrice( TableManager.Inst.m_TABLE_GAME_ITEM.Find(game_item_index), TableManager.Inst.m_TABLE_SHOP.Find(shop_index) );
	}

	public static float GetPrice ( _TABLE_GAME_ITEM tb_game_item, _TABLE_SHOP tb_shop )
	{
		// The price is 0 unless both rows and the VIP info exist and the item is not the VIP's
		// free item. For example, an item whose dwID equals dwFreeGameItem_index costs 0.
		return (tb_game_item != null && tb_shop != null && SingletonBase<GameDataMng>.Inst.cur_vip_info != null && tb_game_item.dwID != SingletonBase<GameDataMng>.Inst.cur_vip_info.dwFreeGameItem_index )? tb_shop.fPriceValue : 0f;
	}
}
