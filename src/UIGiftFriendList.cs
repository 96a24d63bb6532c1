/*
 * Lists the player's game friends, sorted by nickname, next to the item to give. Tapping a name
 * asks for confirmation. On OK the gift goes either as a store purchase paid for that friend or as
 * a buy request naming him, and the window then closes.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Picks the game friend who receives a shop item as a present.
/// </summary>
public class UIGiftFriendList : UIBase
{
	public UILabel[] txt_friends;
	public UILabelLocalization txt_item_name;

	_TABLE_SHOP shop_info;
	/// <summary>
	/// Kept sorted; txt_friends[i] shows friends[i], so a click is mapped back to a friend by its
	/// row index.
	/// </summary>
	List<JsonStruct.SimpleFriendInfo> friends = new List<JsonStruct.SimpleFriendInfo>();

	void Awake()
	{
		m_UIID = UIMng.UIID.GIFT_FRIEND_LIST;
	}

	public void Set(_TABLE_SHOP _shop_info)
	{
		shop_info = _shop_info;
		if (txt_item_name && shop_info != null)
			txt_item_name.Set(shop_info.szShopName);
		friends.Clear();
		List<Dictionary<uint, JsonStruct.SimpleFriendInfo>> lists = SingletonBase<GameDataMng>.Inst.mFriendInfoMng.mFriendInfoList;
		// The friend lists are indexed by FriendType; a missing or null game list leaves the list
		// empty and hides every row.
		if ((int)FriendInfoMng.FriendType.FT_GAME < lists.Count && lists[(int)FriendInfoMng.FriendType.FT_GAME] != null)
			friends.AddRange(lists[(int)FriendInfoMng.FriendType.FT_GAME].Values);
		// An ordinal compare gives a fixed order that does not depend on culture.
		friends.Sort((a, b) => string.Compare(a.nickname, b.nickname, System.StringComparison.Ordinal));
		for (int i = 0; txt_friends != null && i < txt_friends.Length; ++i)
		{
			if (txt_friends[i] == null)
				continue;
			txt_friends[i].gameObject.SetActive(i < friends.Count);
			if (i < friends.Count)
				txt_friends[i].text = friends[i].nickname;
		}
	}

	// The clicked row is one of txt_friends; asks before sending the present.
	public void OnClickFriend(GameObject row)
	{
		int index = -1;
		// Matches the clicked object against the rows; an unknown object leaves -1 and nothing
		// happens.
		for (int i = 0; txt_friends != null && i < txt_friends.Length; ++i)
			if (txt_friends[i] && txt_friends[i].gameObject == row)
				index = i;
		if (index < 0 || index >= friends.Count || shop_info == null)
			return;
		UIMessagebox.MessageBox box = new UIMessagebox.MessageBox();
		box.strTitle = I2.Loc.ScriptLocalization.Get("Present");
		box.strMessage = StringMng.Format(I2.Loc.ScriptLocalization.Get("PresentConfirm"), friends[index].nickname);
		box.Type = UIMessagebox.TYPE.BASIC;
		box.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
		// Names OnPresentOK with this object as target and the chosen friend as the parameter it
		// later receives.
		box.strOkFuncName = "OnPresentOK";
		box.goTarget = gameObject;
		box.objParam = friends[index];
		SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(box);
	}

	// Store products are paid with the friend as receiver; the others are bought in his name.
	void OnPresentOK(object param)
	{
		JsonStruct.SimpleFriendInfo friend = param as JsonStruct.SimpleFriendInfo;
		if (shop_info == null || friend == null)
			return;
		if (shop_info.dwPriceType == (uint)JalbeRix.Enum.eMONEYTYPE.MONEYTYPE_PURCHASE)
		{
			// The result callback is set before payment starts, with the friend's playerid as the
			// receiver.
			SingletonBase<Purchase>.Inst.onResult = UIShopItem.PurchaseResult(shop_info, friend.playerid);
			SingletonBase<Purchase>.Inst.payForProduct(shop_info, friend.playerid.ToString());
		}
		else
			SingletonBase<SocketMng>.Inst.PacketManager.Send_Buy_Item(shop_info.dwShopID, friend.nickname);
		OnClickClose();
	}
}
