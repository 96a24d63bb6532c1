public static class MGlobalDefine
{
    public enum EDictionaryType
    {
        DICTIONARY_NOT_RANK = 2000 + JalbeRix.Define.MAX_VIP,
    }

    /// <summary>
    /// A shop row's price type (dwPriceType): the server's money types. A free row is claimed on its timer (MONEYTYPE_TIME).
    /// </summary>
    public enum EUserBuyRes
    {
        USERBUY_RES_RU = JalbeRix.Enum.eMONEYTYPE.MONEYTYPE_CASH,
        USERBUY_RES_WAD = JalbeRix.Enum.eMONEYTYPE.MONEYTYPE_SOCIAL,
        USERBUY_RES_GOLD = JalbeRix.Enum.eMONEYTYPE.MONEYTYPE_GOLD,
        USERBUY_RES_IAB = JalbeRix.Enum.eMONEYTYPE.MONEYTYPE_PURCHASE,
        USERBUY_RES_FREE = JalbeRix.Enum.eMONEYTYPE.MONEYTYPE_TIME,
        USERBUY_RES_JWL = JalbeRix.Enum.eMONEYTYPE.MONEYTYPE_JEWEL,
        USERBUY_RES_VIP = JalbeRix.Enum.eMONEYTYPE.MONEYTYPE_VIPSHOPPOINT,
        USERBUY_RES_RCP = JalbeRix.Enum.eMONEYTYPE.MONEYTYPE_RECOMPOSEPOINT,
        USERBUY_RES_VAD = JalbeRix.Enum.eMONEYTYPE.MONEYTYPE_VIDEOREWARD,
    }

    /// <summary>
    /// A shop row's buy type (dwBuyType): the server's shop types. The VIP-counted buys are the three whose daily count the
    /// VIP row limits (dwshop_limit, in this order).
    /// </summary>
    public enum EUserBuyType
    {
        USERBUY_GACHA = JalbeRix.Enum.eSHOPTYPE.SHOPTYPE_GACHA,
        USERBUY_NICKNAME = JalbeRix.Enum.eSHOPTYPE.SHOPTYPE_NICKNAME,
        USERBUY_SCROLL = JalbeRix.Enum.eSHOPTYPE.SHOPTYPE_TICKETMAX,
        USERBUY_PETEGG = JalbeRix.Enum.eSHOPTYPE.SHOPTYPE_RANDOMITEM,
        USERBUY_COSTUME = JalbeRix.Enum.eSHOPTYPE.SHOPTYPE_COSTUME,
        USERBUY_VIPCNT_ADD = JalbeRix.Enum.eSHOPTYPE.SHOPTYPE_CHINA_TICKET,
        USERBUY_VIPCNT_USE = JalbeRix.Enum.eSHOPTYPE.SHOPTYPE_CHINA_CLEARTICKET,
    }

    /// <summary>
    /// A shop row's group (dwShopGroup).
    /// </summary>
    public enum EShopGroup
    {
        SHOPGROUP_CREATURE = _TABLE_SHOP.SHOP_TYPE.GACHA,
    }

    /// <summary>
    /// The grade above which a creature's star shows its "up" frame, as the book's creature stars use it.
    /// </summary>
    public enum EGradeStarType
    {
        HALF_HIGH_GRADE = 6,
    }

    /// <summary>
    /// The player's caps.
    /// </summary>
    public enum EUser
    {
        MAX_SCROLL = JalbeRix.Define.MAX_TICKET,
    }

    /// <summary>
    /// The first costume slot: a costume's index among an avatar's costumes is its equip slot less this.
    /// </summary>
    public enum EItemEquipSlot
    {
        COSTUMESLOT_OFFSET = _TABLE_ITEM.SLOT.COSTUME_WEAPON,
    }

    /// <summary>
    /// A shop row's event type (dweventType).
    /// </summary>
    public enum ePackageItemType
    {
        PACKAGE_LIMITED = _TABLE_SHOP.EVENT_TYPE.LIMIT_ITEM,
    }
}
