using UnityEngine;
using static JalbeRix.Enum;

/// <summary>
/// Offers a paid retry after a defeat; the result screen waits for SelectRetry or SelectRetryCancel.
/// </summary>
public class UIStageRetry : UIBase
{
	public UILabel txt_price;
	public UISprite img_price;
	public UILabel txt_count;

	int price;
	eMONEYTYPE price_type = eMONEYTYPE.MONEYTYPE_CASH;
	int retry_count;

	void Awake()
	{
		m_UIID = UIMng.UIID.STAGE_RETRY;
	}

	public void SetCash(int shop_index, int count, int count_max)
	{
		_TABLE_SHOP tb_shop = TableManager.Inst.m_TABLE_SHOP.Find(shop_index);
		price = tb_shop == null ? 0 : (int)tb_shop.fPriceValue;
		price_type = tb_shop == null ? eMONEYTYPE.MONEYTYPE_CASH : (eMONEYTYPE)tb_shop.dwPriceType;
		retry_count = count;
		if (txt_price)
			txt_price.text = price.ToString();
		if (img_price && tb_shop != null)
			img_price.spriteName = tb_shop.GetPriceSpriteName();
		if (txt_count)
			txt_count.text = StringMng.Format("{0}/{1}", count_max - count, count_max);
	}

	public void OnClickRetry()
	{
		if (!CheckPrice())
			return;
		SingletonBase<SocketMng>.Inst.PacketManager.Send_Game_Retry(retry_count + 1, price_type);
	}

	// The balance of the money that the row is priced in.
	bool CheckPrice()
	{
		UIMng ui = SingletonBase<UIMng>.Inst;
		switch (price_type)
		{
			case eMONEYTYPE.MONEYTYPE_GOLD: return ui.CheckGold(price);
			case eMONEYTYPE.MONEYTYPE_SOCIAL: return ui.CheckSocial(price);
			case eMONEYTYPE.MONEYTYPE_JEWEL: return ui.CheckJewel(price);
			default: return ui.CheckCash(price);
		}
	}

	// The server accepted the retry and took the price; its reply carries the gems only, so another money is taken off here.
	public void OnRecvRetry()
	{
		GameDataStruct._PLAYER_DATA player = SingletonBase<GameDataMng>.Inst.cur_player;
		if (price_type == eMONEYTYPE.MONEYTYPE_GOLD)
			player.gold -= price;
		else if (price_type == eMONEYTYPE.MONEYTYPE_SOCIAL)
			player.social -= price;
		else if (price_type == eMONEYTYPE.MONEYTYPE_JEWEL)
			player.jewel -= price;
		UILobbyTop.UpdateUserInfo();
		UIAdventureResult result = SingletonBase<UIMng>.Inst.GetUI<UIAdventureResult>(UIMng.UIID.ADVECTURE_RESULT);
		if (result)
			result.SelectRetry();
		base.OnClickClose();
	}

	// Answers "no" only while the offer is still up.
	public void OnClickCancel()
	{
		if (!gameObject.activeSelf)
			return;
		UIAdventureResult result = SingletonBase<UIMng>.Inst.GetUI<UIAdventureResult>(UIMng.UIID.ADVECTURE_RESULT);
		if (result)
			result.SelectRetryCancel();
		base.OnClickClose();
	}

	public override void OnClickClose()
	{
		OnClickCancel();
	}
}
