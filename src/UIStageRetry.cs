using UnityEngine;
using static JalbeRix.Enum;

// Offers a paid retry after a defeat; the result screen waits for SelectRetry or SelectRetryCancel.
public class UIStageRetry : UIBase
{
	public UILabel txt_price;
	public UISprite img_price;
	public UILabel txt_count;

	int price;
	int retry_count;

	void Awake()
	{
		m_UIID = UIMng.UIID.STAGE_RETRY;
	}

	public void SetCash(int shop_index, int count, int count_max)
	{
		_TABLE_SHOP tb_shop = TableManager.Inst.m_TABLE_SHOP.Find(shop_index);
		price = tb_shop == null ? 0 : (int)tb_shop.fPriceValue;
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
		if (!SingletonBase<UIMng>.Inst.CheckCash(price))
			return;
		SingletonBase<SocketMng>.Inst.PacketManager.Send_Game_Retry(retry_count + 1, eMONEYTYPE.MONEYTYPE_CASH);
	}

	// The server accepted the retry and took the gems.
	public void OnRecvRetry()
	{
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
