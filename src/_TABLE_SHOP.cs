/*
 * Holds one row of a shop table as a serializable record. Its public fields carry a product's IDs,
 * grouping, icons, text, price, purchase and display settings, and nested enums and constants
 * define shop categories and reserved ID ranges. Rows are created with the empty constructor and
 * filled field by field. Small helpers compare the product field, trim the store product ID and
 * map a price type to a sprite name.
 */
using UnityEngine;

[System.Serializable]
public class _TABLE_SHOP {

    /// <summary>
    /// The numbering skips values such as 4 and 8 to 10, so an enum's position in the list does not
    /// match its number.
    /// </summary>
    public enum SHOP_TYPE
    {
        NONE = 0,
        GACHA = 1,
        FUNCTIONALITY = 2,     //기능성
        GOLD = 3,
        RUBY = 5,
        PACKAGE = 6,
        SIEGE = 7,
        COSTUME_WEAPONS = 11,       //의상
        COSTUME_CLOTHES = 12,       //외형
        COSTUME_WINGS = 13,         //날개
        POINT = 21,        //상점 포인트
        MVP = 22,        //MVP 상점
    }
    public enum EVENT_TYPE
    {
        NORMAL_ITEM,
        PACKAGE_ITEM,
        FIRST_ITEM,
        LIMIT_ITEM
    }
    // 클라이언트에서 추가한 상점 아이템
    public const int monter_root_up_start   = 1000;
    public const int monter_root_up_end     = 1100;
    public const int item_root_up_start     = 1100;
    public const int item_root_up_end       = 2000;
    /// <summary>
    /// The monster range ends at 1100, the same value where the item range starts, so the two
    /// ranges share that boundary number.
    /// </summary>
    public const int one_more_monster_start = 10901;
    public const int one_more_monster_end   = 10902;
    public const int one_more_item_start    = 10903;
    public const int one_more_item_end      = 10908;

    public const int costume_item_start     = 200000;
    public const int costume_item_end       = 299999;

    public const int shop_start_index= 0;
    public const int shop_end_index = 99999999;


	public uint dwShopID;
    public uint dwShopGroup;
    public uint dwGrouptype;
	public string szShopName;
	public string szDescription;
    public uint dwIcon;
    public uint dwIcon1;
    public uint dwIcon2;
    public uint dwIcon3;
	public uint dwClass;
	public uint dwSoul;
    public uint dwAppType;
    public string dwProductID;
	public uint dwStoreType;
	public uint dwPriceType;
    public float fPriceValue;
	public uint dwPayPrice;
    public uint dwBuyType;
	public uint dwBuyValue;
    public uint dwAddprovision;
    public uint dwReserve;
    public uint dwOSType;    
    public uint dwVisible;
    public uint dwproduct;
    /// <summary>
    /// 해당 상품을 고유Id로 가진상품의 목록
    /// </summary>
    public uint dwpackageID;
    public uint dwvipshoppoint;
    public uint dwVipGroup;
    public uint dweventType;
    public uint dwMinishoptype;
    public uint dwLimitCount_index;  
    public uint dwshopvip_index;


    // -----------------------------------------------------------------------
    public _TABLE_SHOP() { 
		
		
	}

    // -----------------------------------------------------------------------
    public bool isEqualsPackage(uint _packageid)
    {
        // Compares against dwproduct; dwpackageID is not consulted here.
        return (dwproduct == _packageid);
    }

    // -----------------------------------------------------------------------
    public string GetProductID()
    {
        // Returns a trimmed copy of the product ID, so surrounding spaces from the table never
        // reach callers, and it throws if dwProductID is null.
        return dwProductID.Trim();
    }

    // -----------------------------------------------------------------------
    public string GetPriceSpriteName() {

        return GetPriceSpriteName(dwPriceType);
    }

    // -----------------------------------------------------------------------
    public static string GetPriceSpriteName(uint dwPriceType)
    {
        string priceName = string.Empty;
        // Values 0, 5 and anything above 8 fall to the default and yield an empty string; for
        // example 7 yields "ui_vipcoin02" while 5 yields "".
        switch (dwPriceType)
        {
            case 1: priceName = "gamble_03"; break;
            case 2: priceName = "ui_friend03"; break;
            case 3: priceName = "UI_pvp_15"; break;
            case 4: priceName = "ui_map_11"; break;
            case 6: priceName = "WAR_005"; break;
            case 7: priceName = "ui_vipcoin02"; break;
            case 8: priceName = "UI_shoppoint_01"; break;
            default: priceName = string.Empty; break;
        }
        return priceName;
    }
}
