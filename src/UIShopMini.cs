using UnityEngine;

/// <summary>
/// Gem shop popup opened in battle or from a "not enough gems" box; the shop rows come from UIShop.
/// </summary>
public class UIShopMini : UIShop
{
	// Shop table 0 holds group 5, the gem products.
	const int GEM_GROUP_INDEX = 4;

	void Awake()
	{
		m_UIID = UIMng.UIID.SHOP_MINI;
		AddShopItems(0, GEM_GROUP_INDEX);
	}
}
