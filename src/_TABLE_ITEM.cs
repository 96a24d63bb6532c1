/*
 * Serializable item row with the enums its numeric fields are read against, plus static lookups.
 * Most fields are raw table values; GetName fetches a row from TableManager's item table and can
 * localize its name key through I2 Localization, and MAX_SOUL depends on whether UILimit restricts
 * item evolution.
 */
using System;

[System.Serializable]
public class _TABLE_ITEM
{
    /// <summary>
    /// Fixed at 5, unlike MAX_SOUL, which varies with UILimit.
    /// </summary>
    public static int MONSTER_ITEM_MAX_SOUL {
        get {
            return 5;
        }
    }
    /// <summary>
    /// Numbering skips 8 and 9, so DUNGION_TICKET is 10.
    /// </summary>
    public enum ITEM_TYPE
    {
        NORMAL              = 0,
        CREATURE            = 1,
        MATERIAL            = 2,
        COSTUME             = 3,
        TRAP                = 4,
        GUARD               = 5,
        ORDNANCE            = 6,
        SERVANT             = 7,
        DUNGION_TICKET      = 10,
    };

    public enum EQUIP_TYPE
    {
        NONE                = 0,
        WEAPON              = 1,
        ARMOR               = 2,
        ACCESSORY           = 3,
    };

    /// <summary>
    /// Values are sparse and grouped, the weapon kinds below 40, armor kinds 40 to 45 and monster
    /// items from 120, so a stored value between them has no named member.
    /// </summary>
    public enum EQUIP_ITEM_TYPE
    {
        NONE                = 00,
        DAGGER              = 2,
        FAN                 = 4,
        BELL                = 5,
        BLADE               = 8,
        BOW                 = 13,
        HELMET              = 40,
        SHIRTS              = 41,
        PANTS               = 42,
        BOOTS               = 43,
        GAUNTLET            = 44,
        SHOULDER            = 45,
        NECKLACE            = 100,
        CLOAK               = 111,
        MONSTER_ATTACK      = 120,
        MONSTER_DEFENCE     = 121,
        MONSTER_HP          = 122,
    };


    /// <summary>
    /// Consecutive from 0 to 13, unlike EQUIP_ITEM_TYPE; costume slots are 10 to 12 here but 0 to 2
    /// in COSTUME_SLOT.
    /// </summary>
    public enum SLOT
    {
        NONE                = 0,
        WEAPON              = 1,
        CLOAK               = 2,
        HELMET              = 3,
        SHIRTS              = 4,
        PANTS               = 5,
        BOOTS               = 6,
        GAUNTLET            = 7,
        SHOULDER            = 8,
        NECKLACE            = 9,
        COSTUME_WEAPON      = 10,
        COSTUME_CLOTH       = 11,
        COSTUME_CLOAK       = 12,
        MONSTER_ITEM        = 13,
    };

    /// <summary>
    /// ALL is 99, not the next number after ASSASSIN.
    /// </summary>
    public enum REQ_CLASS
    {
        WARRIOR             = 1,
        MAGICIAN            = 2,
        ASSASSIN            = 3,
        ALL                 = 99,
    }

    public enum COSTUME_SLOT
    {
        WEAPON              = 0,
        CLOTH               = 1,
        CLOAK               = 2,
    }

    /// <summary>
    /// Price kinds of a shop row's dwPriceType, numbered as _TABLE_SHOP.GetPriceSpriteName shows them.
    /// </summary>
    public enum TYPE
    {
        GOLD                = 1,
        GEM                 = 2,
        SP                  = 3,
        TP                  = 4,
    }

    public uint dwID;
    public string szItemName;
    public uint dwItemType;
    public uint dwItemGetType;
    public uint dwReserve;
    public uint dwCanEquip;
    public uint dwEquipItemType;
    public uint dwEquipSlot;
    public uint dwEquipType;
    public string szOMWResource;
    public string szOMMResource;
    public string szOMAResource;
    public string szOMTResource;
    public string szOMDResource;
    public string szOFWResource;
    public string szOFMResource;
    public string szOFAResource;
    public string szOFTResource;
    public string szOFDResource;
    public string szOMAResource_2;
    public string szOFAResource_2;
    public uint dwCreature_index;
    public string szItemComment;
    public uint dwIcon_index;
    public uint dwCanUse;
    public uint dwGrade;
    public uint dwStep;
    public uint dwUseSkillID;
    public uint dwReqSoul;
    public uint dwReqClass;
    public uint dwItemAbilityType;
    public uint dwItem_Ability_index;
    public uint dwItem_Random_Ability_index;
    public uint dwItem_Effect_index;
    public uint dwCanStoreSell;
    public uint dwPriceType;
    public uint dwSellPriceGold;
    public uint dwBuyPriceGold;
    public uint dwBuyPriceStone;
    public uint dwCanDivide;
    public uint dwMaxOverlapCount;
    public uint dwCanUpgrade;
    public uint dwEnchant_index;
    public uint dwCanMaterial;
    public uint dwUpgradeItem;
    public uint dwUpgradeGold;
    public uint dwSetID;
    public string szSubPath;
    public uint dwBook_index;


    /// <summary>
    /// Evaluated on every read: 6 when UILimit.limitContents reports item evolution as limited,
    /// otherwise 7.
    /// </summary>
    public static int MAX_SOUL {
        get {
            return UILimit.limitContents(UILimit.Type.ITEM_EVOLUTION)
                ? 6
                : 7;
        }
    }

    public _TABLE_ITEM()
    {

    }

    /// <summary>
    /// Returns an empty string when no row has this index; otherwise the name key, passed through
    /// ScriptLocalization.Get unless is_localization is false.
    /// </summary>
    public static string	GetName(uint index, bool is_localization = true)
    {
        _TABLE_ITEM data = TableManager.Inst.m_TABLE_ITEM.Find(index);

        if(data == null)
            return string.Empty;

        return is_localization ? I2.Loc.ScriptLocalization.Get(data.szItemName) : data.szItemName;
    }
}
