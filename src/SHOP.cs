/*
 * Serializable shop rows: a package lists up to five items as parallel arrays sharing one slot
 * position, and a VIP row holds a price type and value.
 */
using UnityEngine;

[System.Serializable]
public class _TABLE_SHOP_PACKAGE_ITEM
{
	public uint			dwpackageID;
	public uint[]		dwItemType = new uint[5];
	public uint[]		dwItemIndex = new uint[5];
	public uint[]		dwitemcount = new uint[5];
	public uint[]		dwstringIndex = new uint[5];

	public _TABLE_SHOP_PACKAGE_ITEM()
	{
	}
}

[System.Serializable]
public class _TABLE_SHOP_VIP
{
	public uint			dwID;
	public uint			dwPriceType;
	public float		fPriceValue;

	public _TABLE_SHOP_VIP()
	{
	}
}
