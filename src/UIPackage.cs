/*
 * Fills up to two package slots and buys from them. Set keeps the package infos, turning null into
 * an empty array. A title shows for each slot whose package id is in the package manager's list. A
 * buy button shows for each slot that has a matching shop row. The buy buttons pass their slot to
 * Buy, and closing hands off to the package manager's ShowNext, if it exists, for the next offer.
 */
using UnityEngine;

/// <summary>
/// Package offer popup (special or select package): title, image name and items of up to two packages, bought through the store.
/// </summary>
public class UIPackage : UIBase
{
	public UILabel[] txt_titles;
	public UIButton[] btn_buy;

	JsonStruct.PackageInfo[] infos = new JsonStruct.PackageInfo[0];

	public void Set(JsonStruct.PackageInfo[] _infos)
	{
		infos = _infos ?? new JsonStruct.PackageInfo[0];
		PackageInfoMng mng = SingletonBase<GameDataMng>.Inst.mPackageInfoMng;
		for (int i = 0; txt_titles != null && i < txt_titles.Length; ++i)
		{
			if (txt_titles[i] == null)
				continue;
			JsonStruct.Package package;
			// A slot is shown only if its index is inside infos, its info is not null and its
			// package id is in m_PackageList; any other title label is hidden.
			bool show = i < infos.Length && infos[i] != null && mng.m_PackageList.TryGetValue(infos[i].packageid, out package);
			txt_titles[i].gameObject.SetActive(show);
			if (show)
				txt_titles[i].text = mng.m_PackageList[infos[i].packageid].packagetitle;
		}
		for (int i = 0; btn_buy != null && i < btn_buy.Length; ++i)
			if (btn_buy[i])
				btn_buy[i].gameObject.SetActive(i < infos.Length && infos[i] != null && FindShop(infos[i].packageid) != null);
	}

	static _TABLE_SHOP FindShop(uint packageid)
	{
		// Returns the first shop row that matches the package, or null; a null result hides that
		// slot's buy button and makes Buy do nothing.
		return TableManager.Inst.m_TABLE_SHOP.All().Find(x => x != null && x.isEqualsPackage(packageid));
	}

	void Buy(int index)
	{
		// A slot with no package does nothing, such as button 1 when only one package was given.
		if (index >= infos.Length || infos[index] == null)
			return;
		_TABLE_SHOP tb_shop = FindShop(infos[index].packageid);
		if (tb_shop == null)
			return;
		// The result handler for this shop row and player is set before payment starts, so it is
		// already in place when the purchase reports back.
		SingletonBase<Purchase>.Inst.onResult = UIShopItem.PurchaseResult(tb_shop, (uint)SingletonBase<GameDataMng>.Inst.cur_player_id);
		SingletonBase<Purchase>.Inst.payForProduct(tb_shop, ((uint)SingletonBase<GameDataMng>.Inst.cur_player_id).ToString());
	}

	public void OnClickBuy0() { Buy(0); }
	public void OnClickBuy1() { Buy(1); }

	public override void OnClickClose()
	{
		base.OnClickClose();
		if (SingletonBase<UIPackageMng>.Get != null)
			SingletonBase<UIPackageMng>.Get.ShowNext();
	}
}
