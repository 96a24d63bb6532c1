/*
 * Shows one shop entry built from a _TABLE_SHOP row and runs its purchase flow. Set stores the
 * row, subscribes to VIP count updates for the shop id, and fills the icons, price label, event
 * badges and limited-package visuals; OnEnable and the free-item timers keep the buttons current.
 * OnBuyItem checks limits, capacity and currency, then opens a confirm box whose OK handler is
 * ItemPurchase. ItemPurchase either starts a store payment, after saving a payload to PlayerPrefs
 * and waiting once for the TEST_IAB packet, or sends a buy packet, possibly after a nickname check
 * or a rewarded ad. One-shot reply handlers then refresh the buttons, clear first-purchase badges
 * and offer to equip a bought costume.
 */
using I2.Loc;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using System.Linq.Expressions;
using static JalbeRix.Protocol;
using static JalbeRix.Enum;

public class UIShopItem : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key under which ItemPurchase stores the JSON payload (shop, product, receiver)
    /// before it hands the payment to the store.
    /// </summary>
    public const string PURCHASE_KEY    = "shop_purchase_key";
    public const string TXID_LIST_KEY   = "txid_list_key";
    /// <summary>
    /// Free slots a gacha purchase needs. With 45 monsters and a cap of 50, 45 + 11 = 56 &gt; 50,
    /// so OnBuyItem opens slot expansion instead of buying.
    /// </summary>
    private const int MAX_CONTINUITY_GACHA = 11;
    /// <summary>
    /// Passed as the message box objParam to ItemPurchase. is_ad makes the buy packet wait for a
    /// rewarded ad, and nick_name is the name sent with Send_Buy_Item.
    /// </summary>
    public struct BUY_INFO
    {
        public bool is_ad;
        public string nick_name;
        public BUY_INFO(bool ad, string name)
        {
            is_ad = ad;
            nick_name = name;
        }
    }
    /// <summary>
    /// Chooses the description text in LocalizeText and the payment receiver in OnBuyItem. BUY
    /// clears present_id, PRESENT_MINI sets it to the current player, and PRESENT opens the friend
    /// list instead of paying.
    /// </summary>
    public enum GAIN_TYPE
    {
        BUY,
        PRESENT,
        PRESENT_MINI
    }
    /// <summary>
    /// Selects which button group SetButtonState shows: the buy buttons, the equip button or the
    /// unequip button.
    /// </summary>
    public enum BUTTON_STATE
    {
        BUY,
        EQUIP,
        UNEQUIP
    };

    /// <summary>
    /// Culture used to format an in-app price with "C" when the store gives no localized price. For
    /// example, 4.99 becomes "$4.99", whatever the device culture is.
    /// </summary>
    public static readonly CultureInfo DefaultPriceCulture = new CultureInfo("en-US");

    // ========================================================
    // 속성 변수
    public UISprite[] itemValueType;
    public UISprite bonus;
    public UISprite ui_present;
    public UIIcon itemImage;
    public UIIcon[] ui_creature_icon;
    public UICountActiver[] ui_creature_grade;
    public UILabelLocalization itemText;
    public UILabelLocalization itemTitle;    
    public UILabelLocalization itemValue;
    public UILabelLocalization bonusNumber;
    public UILabelLocalization txt_comment;
    public UILimitCount ui_limit_count;
    public UIButton ui_buy;
    public UIButton ui_buy_ad;
    public UIButton ui_free_item;
    public UIButton ui_btn_equip;
    public UIButton ui_btn_unequip;
    public UIButton ui_btn_preview;
    public GameObject obj_block;
    public GameObject obj_creatures;
    public GameObject obj_event;
    public UILabelLocalization txt_not_grade;
    public UILabelLocalization txt_event;

    /// <summary>
    /// Null until Set runs. Most display methods return early on null, but OnBuyItem, ItemPurchase
    /// and RefreshFirst_Item read it directly, so they need Set to have run first.
    /// </summary>
    public _TABLE_SHOP shopInfo;    
    /// <summary>
    /// Item row for costume entries, looked up by dwBuyValue in Set; stays null for other entries.
    /// The costume paths check it before use.
    /// </summary>
    _TABLE_ITEM tb_item = null;
    GAIN_TYPE type;
    /// <summary>
    /// Set by SetButtonState when the price type is free: dwClass 0 marks a free monster, any other
    /// dwClass a free item. Nothing in this class sets these flags back to false.
    /// </summary>
    bool is_free_item       = false;
    bool is_free_monster    = false;
    /// <summary>
    /// Receiver id sent with an in-app payment: 0 for the player's own purchase, the current player
    /// id for PRESENT_MINI.
    /// </summary>
    uint present_id;

    private bool is_costume
    {
        get { return shopInfo != null && shopInfo.dwBuyType == (uint)MGlobalDefine.EUserBuyType.USERBUY_COSTUME; }
    }

    // ========================================================    
    private void Awake()
    {        
        // OnDestroy removes both handlers. It reaches the manager through Get and checks it for
        // null first.
        SingletonBase<GameDataMng>.Inst.On_FreeItemUpdate += On_FreeItemUpdate;
        SingletonBase<GameDataMng>.Inst.On_FreeMonsterUpdate += On_FreeMonsterUpdate;
    }
    
    /// <summary>
    /// Runs again on every re-enable, so the free countdown and the VIP lock reflect any changes
    /// made while the entry was hidden.
    /// </summary>
    void OnEnable ()
    {
        // 아이템 구입
        SetButtonState();
        
        // VIP 제한 체크
        VIPGradeCheck ();
    }

    /// <summary>
    /// Stops the one-second countdowns started by SetButtonState. OnEnable calls SetButtonState
    /// again, which restarts them if the free time has not yet passed.
    /// </summary>
    void OnDisable()
    {
        if (is_free_item)
            CancelInvoke("ResetItemTime");

        if (is_free_monster)
            CancelInvoke("ResetMonsterTime");
    }

    void OnDestroy()
    {
        if (SingletonBase<GameDataMng>.Get != null)
        {
            // Skipped outside play mode. shopInfo is also needed because the refresh handler is
            // keyed by its shop id.
            if (Application.isPlaying && shopInfo != null)
                RemoveRefreshCount((int)shopInfo.dwShopID);

            SingletonBase<GameDataMng>.Get.On_FreeItemUpdate        -= On_FreeItemUpdate;
            SingletonBase<GameDataMng>.Get.On_FreeMonsterUpdate     -= On_FreeMonsterUpdate;
        }
    }

    /// <summary>
    /// Raised when the free item becomes available. It stops the countdown and shows the free
    /// button, and the paid buy button is disabled because is_free is true.
    /// </summary>
    private void On_FreeItemUpdate()
    {
        if (is_free_item)
        {
            CancelInvoke("ResetItemTime");
            SetButtonState(BUTTON_STATE.BUY, true, false);
        }
    }

    private void On_FreeMonsterUpdate()
    {
        if (is_free_monster)
        {
            CancelInvoke("ResetMonsterTime");
            SetButtonState(BUTTON_STATE.BUY, true, false);
        }
    }

    public _TABLE_SHOP GetTableShop()
    {
        return shopInfo;
    }
    /// <summary>
    /// The entry is locked while its required dwVipGroup exceeds the player's nVipPoint. The block
    /// overlay is toggled either way, and the text shown comes from the string row at
    /// DICTIONARY_NOT_RANK plus the VIP grade for that requirement.
    /// </summary>
    private void VIPGradeCheck()
    {
        if (shopInfo == null)
            return;

        bool lock_state         = shopInfo.dwVipGroup > SingletonBase<GameDataMng>.Inst.cur_player.user_data.nVipPoint;    

        // 블럭 사용 체크
        if (obj_block)
            obj_block.SetActive(lock_state);
        
        // VIP 체크
        if (lock_state)
        {            
            uint grade  = GetVIPGrade(shopInfo.dwVipGroup);
            uint dic    = (uint)((int)MGlobalDefine.EDictionaryType.DICTIONARY_NOT_RANK + grade);

            if (txt_not_grade)
                txt_not_grade.Set(TableManager.Inst.m_TABLE_STRING[dic].szText);
        }            
    }

    /// <summary>
    /// Counts VIP rows in id range 1000–9999, in the order Find returns them, until the first row
    /// whose dwVippoint_Max exceeds the points. Null rows are skipped without counting. With maxima
    /// 100, 500, 1000 and 300 points, the first row counts, the second stops the walk, and the
    /// result is 1.
    /// </summary>
    uint GetVIPGrade(uint dwVipPoint)
    {
        // VIP 레벨 찾기.        
        uint index = 0;
        foreach (_TABLE_VIP iter in TableManager.Inst.m_TABLE_VIP.Find(1000,9999))
        {
            if (iter == null)
                continue;

            if (dwVipPoint < iter.dwVippoint_Max)
                break;

            ++index;
        }

        return index;
    }

    /// <summary>
    /// Works out the free flags and whether the free time has passed. While it has not, a
    /// one-second repeating countdown runs. CancelInvoke before InvokeRepeating keeps a second call
    /// from stacking timers. If both flags were set, the monster check runs last and decides
    /// is_free.
    /// </summary>
    public void SetButtonState()
    {
        if (shopInfo == null)
            return;

        BUTTON_STATE button_state = BUTTON_STATE.BUY;

        if (shopInfo.dwPriceType == (uint)MGlobalDefine.EUserBuyRes.USERBUY_RES_FREE)
        {
            if( shopInfo.dwClass == 0)
                is_free_monster = true;
            else
                is_free_item    = true;
        }

        bool is_free = false;
        if (is_free_item)
        {
            is_free = DateTime.Now > SingletonBase<GameDataMng>.Inst.cur_player.next_free_item_time;
            if (!is_free)
            {
                CancelInvoke("ResetItemTime");
                InvokeRepeating("ResetItemTime", 0.0f, 1.0f);
            }
        }

        if (is_free_monster)
        {
            is_free = DateTime.Now > SingletonBase<GameDataMng>.Inst.cur_player.next_free_monster_time;
            if (!is_free)
            {
                CancelInvoke("ResetMonsterTime");
                InvokeRepeating("ResetMonsterTime", 0.0f, 1.0f);
            }
        }

        // The button group is always BUY from here. The preview button is shown only for costume
        // entries.
        SetButtonState(button_state, is_free, is_costume);
    }

    /// <summary>
    /// An ad price swaps ui_buy for ui_buy_ad. When is_free is true, the buy button stays visible
    /// but disabled and the free button appears beside it. When is_free is false, the buy button is
    /// enabled and the free button is hidden.
    /// </summary>
    public void SetButtonState(BUTTON_STATE button_state, bool is_free, bool is_preview)
    {
        bool is_ad = shopInfo != null && shopInfo.dwPriceType == (uint)MGlobalDefine.EUserBuyRes.USERBUY_RES_VAD;

        if (ui_buy)
        {
            ui_buy.isEnabled = !is_free;
            ui_buy.gameObject.SetActive(button_state == BUTTON_STATE.BUY && !is_ad);
        }
        if (ui_buy_ad)
        {
            ui_buy_ad.isEnabled = !is_free;
            ui_buy_ad.gameObject.SetActive(button_state == BUTTON_STATE.BUY && is_ad);
        }
        if (ui_free_item)
            ui_free_item.gameObject.SetActive(button_state == BUTTON_STATE.BUY && is_free);        

        if (ui_btn_equip)
            ui_btn_equip.gameObject.SetActive(button_state == BUTTON_STATE.EQUIP);
        if (ui_btn_unequip)
            ui_btn_unequip.gameObject.SetActive(button_state == BUTTON_STATE.UNEQUIP);
        if (ui_btn_preview)
            ui_btn_preview.gameObject.SetActive(is_preview);
    }

    /// <summary>
    /// Hooks On_RefreshCount into the count event stored under this shop id in On_VipCountUpdate,
    /// so a server-side count change updates the VIP price label.
    /// </summary>
    void AddRefreshCount(int index)
    {
        if (index == 0)
            return; // update index가 설정 안된 경우 null로 되는것을 방지 하기 위해  

        SingletonBase<GameDataMng>.Inst.On_VipCountUpdate[index] += On_RefreshCount;
    }

    /// <summary>
    /// Uses Get, not Inst, and skips the removal when the manager is already gone during teardown.
    /// </summary>
    void RemoveRefreshCount(int index)
    {
        if (index == 0)
            return; // update index가 설정 안된 경우 null로 되는것을 방지 하기 위해  

        if (SingletonBase<GameDataMng>.Get)
            SingletonBase<GameDataMng>.Get.On_VipCountUpdate[index] -= On_RefreshCount;
    }

    /// <summary>
    /// Receives the new purchase count and redraws the VIP price tier and remaining count for it.
    /// </summary>
    void On_RefreshCount(int count)
    {
        if (shopInfo != null)
            SetVipItem((int)shopInfo.dwBuyType, (int)shopInfo.dwshopvip_index, count);
    }
    
    /// <summary>
    /// Order matters here. The fields must be stored first because is_costume reads shopInfo.
    /// LocalizeText runs after the images so its text is current. SetVipItem runs last so that, for
    /// VIP-count items, the tier row's price icon and label override the values set earlier from
    /// the shop row.
    /// </summary>
    public void Set(_TABLE_SHOP _shop, GAIN_TYPE _type)
    {
        // ------------------------------------------------------------------------
        if (_shop == null)
            return;

        // ------------------------------------------------------------------------
        type = _type;
        shopInfo = _shop;

        // Only costume entries resolve an item row. dwBuyValue holds the item id for them.
        tb_item = is_costume 
            ? TableManager.Inst.m_TABLE_ITEM.Find(shopInfo.dwBuyValue) 
            : null;

        AddRefreshCount((int)_shop.dwShopID);
        SetButtonState();

        // ------------------------------------------------------------------------
        // text부분 (버튼 타입)
        if (bonus)
        {
            if (_shop.dwBuyType == 23 || _shop.dwBuyType == 28) 
             // 하트, 상점입장권은 따로 '+' 표시 않함
               

                bonus.gameObject.SetActive(false);
            else if (shopInfo.dwAddprovision == 0)
                bonus.gameObject.SetActive(false);
            else
            {
                // The bonus badge shows dwAddprovision with a plus sign; for example, 50 is shown
                // as "+50".
                bonus.gameObject.SetActive(true);

                if (bonusNumber)
                    bonusNumber.Set("+" + shopInfo.dwAddprovision, false);
            }
        }

        // ------------------------------------------------------------------------
        itemValueType[0].gameObject.SetActive (shopInfo.dwPriceType == (uint)MGlobalDefine.EUserBuyRes.USERBUY_RES_RU);
        // itemValueType is indexed by currency: 0 RU, 1 GOLD, 2 WAD, 3 JWL, 4 VIP, 5 RCP. It needs
        // six entries. No icon is lit for in-app, ad or free prices.
        itemValueType[1].gameObject.SetActive (shopInfo.dwPriceType == (uint)MGlobalDefine.EUserBuyRes.USERBUY_RES_GOLD);
        itemValueType[2].gameObject.SetActive (shopInfo.dwPriceType == (uint)MGlobalDefine.EUserBuyRes.USERBUY_RES_WAD);
        itemValueType[3].gameObject.SetActive(shopInfo.dwPriceType == (uint)MGlobalDefine.EUserBuyRes.USERBUY_RES_JWL);
        itemValueType[4].gameObject.SetActive(shopInfo.dwPriceType == (uint)MGlobalDefine.EUserBuyRes.USERBUY_RES_VIP);
        itemValueType[5].gameObject.SetActive(shopInfo.dwPriceType == (uint)MGlobalDefine.EUserBuyRes.USERBUY_RES_RCP);

        // ------------------------------------------------------------------------        
        bool is_item = (shopInfo.dwShopGroup != (uint)MGlobalDefine.EShopGroup.SHOPGROUP_CREATURE) || (shopInfo.dwBuyType == (uint)MGlobalDefine.EUserBuyType.USERBUY_PETEGG);

        // itemImage 부분
        if (obj_creatures)
            obj_creatures.SetActive(!is_item);

        // Creature-group rows, except pet eggs, show up to four creature icons under obj_creatures
        // instead of the single item icon.
        if (itemImage)
        {
            itemImage.gameObject.SetActive(is_item);

            if (is_item)
                itemImage.SetTextureFromIconIndex(shopInfo.dwIcon);
            else
            {
                // The four icon ids fill the creature slots in order, so ui_creature_icon must
                // hold no more than four entries.
                uint[] icon_list = { shopInfo.dwIcon, shopInfo.dwIcon1, shopInfo.dwIcon2, shopInfo.dwIcon3 };
                for (int i = 0; i < ui_creature_icon.Length; ++i)
                {
                    if (ui_creature_icon[i])
                        ui_creature_icon[i].SetTextureFromCreatureIndex(icon_list[i]);

                    // Grade widgets exist only for the slots covered by ui_creature_grade. A slot
                    // whose creature id has no table row has its grade widget hidden.
                    if (i < ui_creature_grade.Length && ui_creature_grade[i])
                    {
                        _TABLE_CREATURE tb_creature = TableManager.Inst.m_TABLE_CREATURE[icon_list[i]];

                        if (tb_creature != null)
                        {
                            ui_creature_grade[i].Set(tb_creature.dwGrade);

                            if (ui_creature_grade[i].list_gameObject != null)
                            {
                                for (int j = 0; j < ui_creature_grade[i].list_gameObject.Length; j++)
                                {
                                    if (ui_creature_grade[i].list_gameObject[j])
                                    {
                                        UISprite sprite = ui_creature_grade[i].list_gameObject[j].GetComponent<UISprite>();
                                        if (sprite != null)
                                        {
                                            // Every active star object in the grade widget gets
                                            // this creature's half-high-grade sprite.
                                            sprite.spriteName = tb_creature.GetGradeSprite((uint)MGlobalDefine.EGradeStarType.HALF_HIGH_GRADE);
                                        }
                                    }
                                }
                            }
                        }
                        else
                            ui_creature_grade[i].gameObject.SetActive(false);
                    }
                }
            }
        }

        // 최초 구입
        if (shopInfo.dweventType == 2 && !SingletonBase<GameDataMng>.Inst.mPackageInfoMng.m_PackageRemoveList.Contains(shopInfo.dwproduct))
        {
            // Event type 2 shows the first-purchase badge until the product enters
            // m_PackageRemoveList; OnIABResult adds it there after a successful payment.
            if (obj_event)
                obj_event.SetActive(true);
        }

        // 기간 패키지 부분
        SetLimitedPackage();

        // ------------------------------------------------------------------------
        LocalizeText();
        VIPGradeCheck();

        // The count passed here is the player's recorded purchase count for this shop id, which
        // selects the current price tier.
        if (shopInfo != null)
            SetVipItem((int)shopInfo.dwBuyType, (int)shopInfo.dwshopvip_index, GetVipUseCount(shopInfo.dwShopID));
    }

    /// <summary>
    /// Number of times the current player has bought this shop id. SetVipItem and OnBuyItem use it
    /// as the offset into the tier table.
    /// </summary>
    int GetVipUseCount(uint shopid)
    {
        return SingletonBase<GameDataMng>.Inst.cur_player.GetVipCount(shopid);
    }

    /// <summary>
    /// The limit index is the buy type minus USERBUY_VIPCNT_ADD. With a limit of 5 at that index
    /// and 2 purchases, the result is 3. Without VIP info the result is -1, which OnBuyItem treats
    /// as no purchases left.
    /// </summary>
    int GetVipRemainCount(int type, int count)
    {
        _TABLE_VIP vip_info = SingletonBase<GameDataMng>.Inst.cur_vip_info;
        if (vip_info == null)
            return -1;

        int idx = type - (int)MGlobalDefine.EUserBuyType.USERBUY_VIPCNT_ADD;
        return (int)vip_info.dwshop_limit[(uint)idx] - count;
    }

    /// <summary>
    /// The tier row is start index plus count: with start 300 and 2 purchases, row 302 is used, so
    /// each purchase moves to the next price row.
    /// </summary>
    _TABLE_SHOP_VIP GetShopVipTable(int start_idx,int count)
    {
        return TableManager.Inst.m_TABLE_SHOP_VIP[(uint)(start_idx + count)];
    }

    /// <summary>
    /// Acts only for buy types between USERBUY_VIPCNT_ADD and USERBUY_VIPCNT_USE. A negative count
    /// or a missing tier row leaves the display unchanged.
    /// </summary>
    void SetVipItem(int buy_type,int start_vip_index,int buy_count)
    {
        if(buy_type < (int)MGlobalDefine.EUserBuyType.USERBUY_VIPCNT_ADD || 
            buy_type > (int)MGlobalDefine.EUserBuyType.USERBUY_VIPCNT_USE)
        {
            return;
        }

        if (buy_count >= 0)
        {
            _TABLE_SHOP_VIP _tb_shop_vip = GetShopVipTable(start_vip_index, buy_count);

            if (_tb_shop_vip == null)
                return;

            itemValueType[0].gameObject.SetActive(_tb_shop_vip.dwPriceType == (uint)MGlobalDefine.EUserBuyRes.USERBUY_RES_RU);
            itemValueType[1].gameObject.SetActive(_tb_shop_vip.dwPriceType == (uint)MGlobalDefine.EUserBuyRes.USERBUY_RES_GOLD);
            itemValueType[2].gameObject.SetActive(_tb_shop_vip.dwPriceType == (uint)MGlobalDefine.EUserBuyRes.USERBUY_RES_WAD);
            itemValueType[3].gameObject.SetActive(_tb_shop_vip.dwPriceType == (uint)MGlobalDefine.EUserBuyRes.USERBUY_RES_JWL);
            itemValueType[4].gameObject.SetActive(_tb_shop_vip.dwPriceType == (uint)MGlobalDefine.EUserBuyRes.USERBUY_RES_VIP);
            itemValueType[5].gameObject.SetActive(_tb_shop_vip.dwPriceType == (uint)MGlobalDefine.EUserBuyRes.USERBUY_RES_RCP);

            if (itemValue)
            {
                // The label gets a function that captures buy_type and buy_count from this call.
                // It formats the price with thousands separators followed by the remaining count,
                // for example "1,200(...)" for a price of 1200.
                itemValue.SetAction(() =>
                {
                    var text = StringMng.Format("{0}({1})", _tb_shop_vip.fPriceValue.ToString("#,##0"), StringMng.Format(I2.Loc.ScriptLocalization.Get("LoopCount"), GetVipRemainCount(buy_type, buy_count)));
                    return text;
                });
            }                       
        }
    }

    /// <summary>
    /// Applies only to event type 3. The package data supplies the image, title and sale period.
    /// The whole entry is shown or hidden depending on whether the package list holds this product.
    /// </summary>
    public void SetLimitedPackage()
    {
        if (shopInfo != null && shopInfo.dweventType == 3)
        {
            // 패키지 없으면 사라져라
            if (!SingletonBase<GameDataMng>.Inst.mPackageInfoMng.m_PackageList.ContainsKey(shopInfo.dwproduct))
            {
                gameObject.SetActive(false);                
                return; // 리턴 하지 않으면 nullpoiner exceptipon
            }
            else
            {
                gameObject.SetActive(true);
            }

            if (itemImage)
            {
                SetTexture(itemImage.GetComponent<UITexture>(),
                    SingletonBase<GameDataMng>.Inst.mPackageInfoMng.m_PackageList[shopInfo.dwproduct],
                    itemImage.width, itemImage.height);
            }

            if(obj_event)
                obj_event.SetActive(true);

            if (txt_event)
                txt_event.Set("Limitededition");

            if (itemTitle)
                itemTitle.Set(SingletonBase<GameDataMng>.Inst.mPackageInfoMng.m_PackageList[shopInfo.dwproduct].packagetitle, false);

            // The start and end times have their "T" separator replaced by a space before being
            // joined with " ~ ".
            if (itemText)
                itemText.Set(StringMng.Format("{0} ~ {1}",
                    SingletonBase<GameDataMng>.Inst.mPackageInfoMng.m_PackageList[shopInfo.dwproduct].starttime.Replace("T", " "),
                    SingletonBase<GameDataMng>.Inst.mPackageInfoMng.m_PackageList[shopInfo.dwproduct].endtime.Replace("T", " ")), false);
        }
    }

    /// <summary>
    /// Does nothing until the package image is cached on disk. It reads the cached file into a new
    /// Texture2D; LoadImage resizes that texture to the image's own size, so width and height only
    /// set its initial size.
    /// </summary>
    void SetTexture(UITexture _texture,JsonStruct.Package info,int width,int height)
    {
        if (_texture == null)
            return;
        
        if (info.cached)
        {
            Texture2D bg = new Texture2D(width, height, TextureFormat.RGB24, false);            
            byte[] readBinary = System.IO.File.ReadAllBytes(info.cacheFile);
            bg.LoadImage(readBinary);

            _texture.mainTexture = bg;
        }
    }

    /// <summary>
    /// Shows the first-purchase badge when the event-type-2 condition holds, using the same test as
    /// Set.
    /// </summary>
    public void RefreshFirst_Item()
    {        
        if(shopInfo.dweventType == 2 && 
            !SingletonBase<GameDataMng>.Inst.mPackageInfoMng.m_PackageRemoveList.Contains(shopInfo.dwproduct))
        {
            if (obj_event)
                obj_event.SetActive(true);
            else
            {
                if (obj_event)
                    obj_event.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The store's answer to a purchase of shop for receiver: a paid one goes to the server with its receipt (its reply is
    /// the TEST_IAB that the buyer waits for), a refused one tells the player.
    /// </summary>
    public static Action<Purchase.eResultCode, string> PurchaseResult(_TABLE_SHOP shop, uint receiver)
    {
        return delegate (Purchase.eResultCode code, string receipt)
        {
            if (code == Purchase.eResultCode.eSuccess)
                SingletonBase<SocketMng>.Inst.PacketManager.Send_Verify_IAB2(shop.dwShopID, string.Empty, receipt, receiver);
            else
                SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(I2.Loc.ScriptLocalization.Get("FailedPurchaseItem"));
        };
    }

    /// <summary>
    /// Registered once just before a payment starts. It acts only on a positive return code whose
    /// shop id matches this entry. The return code is passed back to the packet manager unchanged.
    /// </summary>
    private int OnIABResult(object o)
    {
        _PACKET_SERVER_CLIENT_TEST_IAB p = (_PACKET_SERVER_CLIENT_TEST_IAB)o;
        int result = p.nReturnCode;

        if (!(result <= 0 || p.nShopID != shopInfo.dwShopID))
        {
            // 최초 구입 표시를 삭제 시킨다.
            if (shopInfo.dweventType == 2 && !SingletonBase<GameDataMng>.Inst.mPackageInfoMng.m_PackageRemoveList.Contains(shopInfo.dwproduct))
            {
                SingletonBase<GameDataMng>.Inst.mPackageInfoMng.m_PackageRemoveList.Add(shopInfo.dwproduct);

                if (obj_event)
                    obj_event.SetActive(false);
            }
            
            // A costume bought by in-app payment is added to ItemMng when the reply carries a
            // serial. The OK button then calls OnClickCostumeEquip with that serial.
            if (is_costume && tb_item != null)
            {
                if (p.CostumeData.nSerial > 0)
                    SingletonBase<ItemMng>.Inst.AddCostume((uint)SingletonBase<GameDataMng>.Inst.cur_player_id, p.CostumeData);

                UIMessagebox.MessageBox msg_box = new UIMessagebox.MessageBox();
                msg_box.strTitle            = I2.Loc.ScriptLocalization.Get("Alarm");
                msg_box.strMessage          = StringMng.Format(I2.Loc.ScriptLocalization.Get("PurchasedItemEquip"), I2.Loc.ScriptLocalization.Get(tb_item.szItemName));
                msg_box.Type                = UIMessagebox.TYPE.BASIC;
                msg_box.ButtonType          = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
                msg_box.strOkFuncName       = "OnClickCostumeEquip";
                msg_box.objParam            = p.CostumeData.nSerial;
                msg_box.goTarget            = gameObject;
                SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(msg_box);
            }
        }

        return result;
    }  
    
    // --------------------------------------------------------------------    
    void LocalizeText()
    {
        if (shopInfo == null)
            return;

        string priceString = string.Empty;
        if (shopInfo.dwPriceType == (uint)MGlobalDefine.EUserBuyRes.USERBUY_RES_IAB)
        {
            Purchase.PrudctDetail detail = null;
            if (SingletonBase<Purchase>.Inst.GetPrudctDetail(shopInfo, out detail))
            {
                priceString = detail.price;
            }
            else if (Purchase.GetMarkeType() == eMARKETTYPE.MARKETTYPE_ONESTORE)
            {
                priceString = shopInfo.fPriceValue.ToString("C", NativeManager.KoreaCultureInfo);
            }
            else
            {
                priceString = shopInfo.fPriceValue.ToString("C", DefaultPriceCulture);
            }            
        }
        else if (shopInfo.dwPriceType == (uint)MGlobalDefine.EUserBuyRes.USERBUY_RES_VAD)
        {
            priceString = I2.Loc.ScriptLocalization.Get("WatchVideoAd");
        }
        else
        {
            priceString = shopInfo.fPriceValue.ToString("#,##0");
        }

        // Free entries keep itemValue for the countdown or free display, so the price is not
        // written over it.
        if (!this.is_free_item && !this.is_free_monster && itemValue)
            itemValue.Set(priceString, false);

        // 아이템 제목
        string title_text = shopInfo.szShopName.Replace("\\n", string.Empty);
        // The table text contains literal backslash-n sequences. The title drops them, while
        // ItemBuyMessagebox turns them into real line breaks.
        if (itemTitle)
            itemTitle.Set(title_text);
                
        // BUY shows the costume's ability list or the row description and hides the present mark.
        // Both present types show the "RubyPresent" text with dwBuyValue as its parameter and show
        // the present mark.
        switch (type)
        {
            case GAIN_TYPE.BUY:
                {
                    if (is_costume && tb_item != null)
                    {
                        _TABLE_ABILITY_UI tb_ability_ui         = UIItem.GetAbilityUITable(tb_item);
                        _TABLE_ITEM_ABILITY tb_item_ability     = TableManager.Inst.m_TABLE_ITEM_ABILITY.Find(tb_item.dwItem_Ability_index);

                        if (tb_item_ability != null && tb_ability_ui != null)
                        {
                            if (itemText)
                                itemText.SetAction(() => { return tb_item_ability.info.ToString(tb_ability_ui, "\n", '\n'); });
                        }
                        else
                        {
                            if (itemText)
                                itemText.Set(string.Empty, false);
                        }                   
                    }
                    else
                    {
                        string sub_title = shopInfo.szDescription.Replace("\\n", string.Empty);

                        if (itemText)
                            itemText.Set(sub_title);

                        if (txt_comment)
                            txt_comment.Set(sub_title);
                    }

                    if (ui_present)
                        ui_present.gameObject.SetActive(false);
                }
                break;
            case GAIN_TYPE.PRESENT:
            case GAIN_TYPE.PRESENT_MINI:
                {
                    if (itemText)
                    {
                        var text = new UILabelLocalization.TEXT();
                        text.Set("RubyPresent");
                        text.CreateParam(1);
                        text.param[0].Set(shopInfo.dwBuyValue.ToString(), false);

                        itemText.Set(text);
                    }

                    if (ui_present)
                        ui_present.gameObject.SetActive(true);
                }
                break;
        }
               
        // The limit widget reads its count data from dwLimitCount_index.
        if (ui_limit_count)
            ui_limit_count.SetLimitCountIndex((int)shopInfo.dwLimitCount_index);

        if (shopInfo.dweventType == 2 && !SingletonBase<GameDataMng>.Inst.mPackageInfoMng.m_PackageRemoveList.Contains(shopInfo.dwproduct))
        {
            if(txt_event)
                txt_event.Set("FirstPurchase");
        }

        // Earlier in this method, itemTitle and itemText were set from the shop row. The
        // limited-package title and period are applied again here so they are not left
        // overwritten.
        if (shopInfo.dweventType == 3 && SingletonBase<GameDataMng>.Inst.mPackageInfoMng.m_PackageList.ContainsKey(shopInfo.dwproduct))
        {
            if (txt_event)
                txt_event.Set("Limitededition");

            if(itemTitle)
                itemTitle.Set(SingletonBase<GameDataMng>.Inst.mPackageInfoMng.m_PackageList[shopInfo.dwproduct].packagetitle,false);

            if(itemText)
                itemText.Set(StringMng.Format("{0} ~ {1}",
                    SingletonBase<GameDataMng>.Inst.mPackageInfoMng.m_PackageList[shopInfo.dwproduct].starttime.Replace("T", " "),
                    SingletonBase<GameDataMng>.Inst.mPackageInfoMng.m_PackageList[shopInfo.dwproduct].endtime.Replace("T", " ")),false);
        }
    }

    /// <summary>
    /// Called every second by InvokeRepeating while the free item is waiting.
    /// </summary>
    void ResetItemTime()
    {
        ResetTime(SingletonBase<GameDataMng>.Inst.cur_player.next_free_item_time);
    }

    void ResetMonsterTime()
    {
        ResetTime(SingletonBase<GameDataMng>.Inst.cur_player.next_free_monster_time);
    }

    /// <summary>
    /// The span is measured once per call. Because the call repeats every second, the label's
    /// function is replaced each tick with the new days, hours, minutes and seconds.
    /// </summary>
    void ResetTime(DateTime next_time)
    {
        if (itemValue)
        {
            DateTime now    = DateTime.Now;
            TimeSpan ts     = next_time - now;

            itemValue.SetAction(() =>
            {
                var text = StringMng.GetSimpleTimeString(ts.Days, ts.Hours, ts.Minutes, ts.Seconds);
                return text;
            });
        }
    }

    /// <summary>
    /// The OK handler is ItemBuyMessagebox on this object, so confirming the notice leads into the
    /// normal purchase prompt.
    /// </summary>
    void CBTMessagebox()
    {
        UIMessagebox.MessageBox msg_box = new UIMessagebox.MessageBox();
        msg_box.strTitle = I2.Loc.ScriptLocalization.Get("Alarm");
        msg_box.strMessage = I2.Loc.ScriptLocalization.Get("CBTMessage");
        msg_box.Type = UIMessagebox.TYPE.BASIC;
        msg_box.ButtonType = UIMessagebox.BUTTON_TYPE.OK;
        msg_box.strOkFuncName = "ItemBuyMessagebox";
        msg_box.goTarget = gameObject;
        SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(msg_box);
    }

    /// <summary>
    /// The confirm text depends on type. Presents name the player's own nickname, and scroll
    /// purchases add the MAX_SCROLL cap to the message. objParam carries the ad flag and the own
    /// nickname to ItemPurchase, which the OK button calls.
    /// </summary>
    void ItemBuyMessagebox(bool is_ad = false)
    {
        string message          = string.Empty;
        string item_name        = I2.Loc.ScriptLocalization.Get(shopInfo.szShopName);

        switch (type)
        {
            case GAIN_TYPE.BUY:
                {
                    // Literal "\n" sequences in the localized name become real line breaks in the
                    // dialog.
                    message = StringMng.Format(I2.Loc.ScriptLocalization.Get("WarningPurchaseProduct"), item_name.Replace("\\n", "\n"));

                    if (shopInfo.dwPriceType == (uint)MGlobalDefine.EUserBuyRes.USERBUY_RES_IAB
                        && Purchase.GetMarkeType() == eMARKETTYPE.MARKETTYPE_COOLPAD)
                    {
                        message += I2.Loc.ScriptLocalization.Get("MailCoolpadMessage");
                    }

                    if(shopInfo.dwBuyType == (uint)MGlobalDefine.EUserBuyType.USERBUY_SCROLL)
                    {
                        message += StringMng.Format(I2.Loc.ScriptLocalization.Get("MaxSword"), (int)MGlobalDefine.EUser.MAX_SCROLL);
                    }
                }
                break;
            case GAIN_TYPE.PRESENT:
            case GAIN_TYPE.PRESENT_MINI:
                message = StringMng.Format(I2.Loc.ScriptLocalization.Get("WarningPresentItem"),
                    StringMng.ByteToString(SingletonBase<GameDataMng>.Inst.cur_player.user_data.szNickName), item_name.Replace("\\n", "\n"));
                break;
        }

        UIMessagebox.MessageBox msg_box = new UIMessagebox.MessageBox();
        msg_box.strTitle    = I2.Loc.ScriptLocalization.Get("BuyItem");
        msg_box.strMessage  = message;
        msg_box.Type        = UIMessagebox.TYPE.BASIC;
        msg_box.ButtonType  = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
        msg_box.strOkFuncName   = "ItemPurchase";
        msg_box.objParam    = new BUY_INFO(is_ad ,SingletonBase<GameDataMng>.Inst.my_nick_name);
        msg_box.goTarget    = gameObject;
        SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(msg_box);

    }
    /// <summary>
    /// Text-input box whose OK handler is ItemPurchase. The string overload below wraps the entered
    /// name into a BUY_INFO with no ad.
    /// </summary>
    void NickNameChangeMessagebox()
    {
        UIMessageboxInputText.MessageBox msg_box = new UIMessageboxInputText.MessageBox();
        msg_box.strTitle        = I2.Loc.ScriptLocalization.Get("ChangeNickName");
        msg_box.strMessage      = I2.Loc.ScriptLocalization.Get("InputNicknameText");
        msg_box.strInputTitle   = string.Empty;
        msg_box.strInputValue   = I2.Loc.ScriptLocalization.Get("RequestInputNickName");
        msg_box.strOkFuncName   = "ItemPurchase";
        msg_box.objParam        = SingletonBase<GameDataMng>.Inst.my_nick_name;
        msg_box.goTarget        = gameObject;
        msg_box.Type            = UIMessagebox.TYPE.INPUT_TEXT;
        msg_box.ButtonType      = UIMessagebox.BUTTON_TYPE.OK_CANCEL;

        SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(msg_box);
    }

    void ItemPurchase(string nickName)
    {
        ItemPurchase(new BUY_INFO(false, nickName));
    }

    /// <summary>
    /// Rejects scroll purchases once nTicketMax is at MAX_SCROLL. In-app prices go to the store
    /// flow. Other prices go through one registered BUY_ITEM reply handler and then a nickname
    /// check, a rewarded ad, or a direct buy packet.
    /// </summary>
    void ItemPurchase(BUY_INFO buy_info)
    {        
        if(shopInfo.dwBuyType ==(uint)MGlobalDefine.EUserBuyType.USERBUY_SCROLL)
        {
            if(SingletonBase<GameDataMng>.Inst.cur_player.user_data.nTicketMax >= (uint)MGlobalDefine.EUser.MAX_SCROLL)
            {
                SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(I2.Loc.ScriptLocalization.Get("NotBuyMaxSword"));
                return;
            }
        }

        if (shopInfo.dwPriceType == (uint)MGlobalDefine.EUserBuyRes.USERBUY_RES_IAB)
        {
            // Returns without a message when the package costume slot already holds a costume.
            if (is_costume && SingletonBase<GameDataMng>.Inst.cur_player.user_data.CostumeData[_COSTUME_INFO.PACKAGE_COSTUME_INDEX].nSerial > 0)
                return;

            // --------------------------------------------------------------------------------------------------
            // 일일보상 패키지 구매 체크 // 이미 일일보상 상품을 구매했는지 체크
            bool is_package_1 = SingletonBase<GameDataMng>.Inst.m_DailyReward.package != null   && shopInfo.dwproduct == SingletonBase<GameDataMng>.Inst.m_DailyReward.package.packageid;
            bool is_package_2 = SingletonBase<GameDataMng>.Inst.m_DailyReward.package2 != null  && shopInfo.dwproduct == SingletonBase<GameDataMng>.Inst.m_DailyReward.package2.packageid;
            
            // Blocks a repeat purchase of either daily-reward package and tells the player its
            // time value from the matching package.
            if (is_package_1 == true || is_package_2 == true)
            {
                uint time = 0;
                if (is_package_1)
                {
                    time = SingletonBase<GameDataMng>.Inst.m_DailyReward.package.time;
                }
                else
                {
                    time = SingletonBase<GameDataMng>.Inst.m_DailyReward.package2.time;
                }
                string msg = StringMng.Format(I2.Loc.ScriptLocalization.Get("PackageRewardAlready"), time);
                SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(msg);
                return;
            }
            // --------------------------------------------------------------------------------------------------

            Dictionary<string, object> payLoadJson = new Dictionary<string, object>();
            payLoadJson.Add("shop", shopInfo.dwShopID);

            payLoadJson.Add("product", shopInfo.GetProductID());
            
            payLoadJson.Add("receiver", present_id);
            
            // Written before payForProduct, so the shop, product and receiver are already saved
            // when the store flow begins.
            PlayerPrefs.SetString(UIShopItem.PURCHASE_KEY, JsonConvert.SerializeObject(payLoadJson));

            // The reply handler and onResult are registered before the payment starts, so the
            // verify reply sent from PurchaseResult finds its handler.
            SingletonBase<SocketMng>.Inst.PacketManager.AddEventOnce(_PACKET_SERVER_CLIENT_TEST_IAB_ID, OnIABResult);

            SingletonBase<Purchase>.Inst.onResult = PurchaseResult(shopInfo, present_id);
            SingletonBase<Purchase>.Inst.payForProduct(shopInfo, present_id.ToString());
        }
        else
        {
            // Registered before any buy packet is sent. The this == null test catches a destroyed
            // Unity object, and the return code is still handed back in that case.
            SingletonBase<SocketMng>.Inst.PacketManager.AddEventOnce(_PACKET_SERVER_CLIENT_BUY_ITEM_ID, delegate( object o )
            {
                _PACKET_SERVER_CLIENT_BUY_ITEM p = (_PACKET_SERVER_CLIENT_BUY_ITEM)o;

                if (this == null || this.gameObject == null)
                    return p.nReturnCode;

                int result = p.nReturnCode;

                if (result > 0)
                {
                    // After a successful free claim, the countdown restarts so the label shows the
                    // wait until the next free time.
                    if (this.is_free_item)
                        InvokeRepeating("ResetItemTime", 0.0f, 1.0f);

                    if (this.is_free_monster)
                        InvokeRepeating("ResetMonsterTime", 0.0f, 1.0f);

                    if (is_costume && tb_item != null)
                    {
                        UIMessagebox.MessageBox msg_box = new UIMessagebox.MessageBox();
                        msg_box.strTitle        = I2.Loc.ScriptLocalization.Get("Alarm");
                        msg_box.strMessage      = StringMng.Format(I2.Loc.ScriptLocalization.Get("PurchasedItemEquip"), I2.Loc.ScriptLocalization.Get(tb_item.szItemName));
                        msg_box.Type            = UIMessagebox.TYPE.BASIC;
                        msg_box.ButtonType      = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
                        msg_box.strOkFuncName   = "OnClickCostumeEquip";
                        msg_box.objParam        = p.CostumeData.nSerial;
                        msg_box.goTarget        = gameObject;
                        SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(msg_box);
                    }

                    // 코스치유비는 구입시 횟수가 변경되기 때문에 표시 갱신을 해준다.
                    SetButtonState();
                }

                return result;
            });

            // The name check runs as a coroutine on the JsProtocol singleton. A positive
            // returncode sends the buy packet with the name returned by the check. Otherwise a
            // three-second banner shows the text from string row 20000, if that row exists.
            if (shopInfo.dwBuyType == (uint)MGlobalDefine.EUserBuyType.USERBUY_NICKNAME)
            {
                Dictionary<string, object> payLoadJson = new Dictionary<string, object>();
                payLoadJson.Add("nickname", buy_info.nick_name);

                SingletonBase<JsProtocol>.Inst.StartCoroutine(JsProtocol.RequestNameCheck(
                payLoadJson,
                delegate( string info )
                {
                    if (this == null || this.gameObject == null)
                        return;

                    JsonStruct.nickinfo nickInfo = JsonConvert.DeserializeObject<JsonStruct.nickinfo>(info);
                
                    if (nickInfo.returncode > 0)
                    {
                        SingletonBase<SocketMng>.Inst.PacketManager.Send_Buy_Item(shopInfo.dwShopID, nickInfo.nickname);
                    }
                    else
                    {
                        _TABLE_STRING table_string = null;
                        if (TableManager.Inst.m_TABLE_STRING.TryGetValue(20000, out table_string))
                        {
                            string str = I2.Loc.ScriptLocalization.Get(table_string.szText);
                            SingletonBase<UIMessageboxMng>.Inst.AddMessageBoxSimple(str,3.0f,UIMessageSimple.MessageType.Banned_Name);
                        }                   
                    }
                },
                null));
            }
            else if (buy_info.is_ad)
            {
                // The buy packet is sent from the ad callback; the reply handler registered above
                // receives its answer.
                SingletonBase<AdMng>.Inst.LoadRewardBasedAd( () => { SingletonBase<SocketMng>.Inst.PacketManager.Send_Buy_Item(shopInfo.dwShopID, buy_info.nick_name); });
            }
            else
            {
                SingletonBase<SocketMng>.Inst.PacketManager.Send_Buy_Item(shopInfo.dwShopID, buy_info.nick_name);
            }
        }
    }

    public void OnClickFreeItem()
    {
        ItemBuyMessagebox();
    }

    /// <summary>
    /// A disabled buy button means the free countdown is running, so the click is ignored. The shop
    /// limit is checked next, then VIP-count items take their own branch, and the remaining items
    /// are split by price type.
    /// </summary>
    public void OnBuyItem()
    {
        if (!ui_buy.isEnabled)
            return;

        if(!SingletonBase<UIMng>.Inst.CheckShopLimitCount((int)shopInfo.dwShopID, true))
        {
            return;
        }

        // VIP-count items price by tier row. Only RU, WAD and GOLD tier prices lead to the confirm
        // box; other tier price types end the click with nothing shown.
        if ((uint)MGlobalDefine.EUserBuyType.USERBUY_VIPCNT_ADD
            <= shopInfo.dwBuyType && shopInfo.dwBuyType <= (uint)MGlobalDefine.EUserBuyType.USERBUY_VIPCNT_USE)
        {
            _TABLE_SHOP_VIP _tb_shop_vip = GetShopVipTable((int)shopInfo.dwshopvip_index, GetVipUseCount(shopInfo.dwShopID));
            if (_tb_shop_vip == null)
                return;

            if(GetVipRemainCount((int)shopInfo.dwBuyType, GetVipUseCount(shopInfo.dwShopID)) < 1)
            {
                SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(I2.Loc.ScriptLocalization.Get("LimitCountPurchaseFail"));
                return;
            }

            if(_tb_shop_vip.dwPriceType == (uint)MGlobalDefine.EUserBuyRes.USERBUY_RES_RU)
            {
                if(SingletonBase<UIMng>.Inst.CheckCash((int)_tb_shop_vip.fPriceValue, true))
                    ItemBuyMessagebox();
            }
            else if(_tb_shop_vip.dwPriceType == (uint)MGlobalDefine.EUserBuyRes.USERBUY_RES_WAD)
            {
                if (SingletonBase<UIMng>.Inst.CheckSocial((int)_tb_shop_vip.fPriceValue, true))
                    ItemBuyMessagebox();
            }
            else if (_tb_shop_vip.dwPriceType == (uint)MGlobalDefine.EUserBuyRes.USERBUY_RES_GOLD)
            {
                if (SingletonBase<UIMng>.Inst.CheckGold((int)_tb_shop_vip.fPriceValue, true))
                    ItemBuyMessagebox();
            }
            return;
        }

        if (shopInfo.dwPriceType == (uint)MGlobalDefine.EUserBuyRes.USERBUY_RES_GOLD)
        {
            if (SingletonBase<UIMng>.Inst.CheckGold((int)shopInfo.fPriceValue, true))
            {
                // 닉네임 변경시 정해진 닉네임이 없다면 요청 메세지 박스를 띄워주고, 닉네임이 있다면 바로 변경 요청.
                if (shopInfo.dwBuyType == (uint)MGlobalDefine.EUserBuyType.USERBUY_NICKNAME)
                    NickNameChangeMessagebox();
                else
                    ItemBuyMessagebox();
            }
        }
        else if (shopInfo.dwPriceType == (uint)MGlobalDefine.EUserBuyRes.USERBUY_RES_RU)
        {
            if (SingletonBase<UIMng>.Inst.CheckCash((int)shopInfo.fPriceValue, true))
            {
                // 캡룸, 보석 상점에서 구매하는 몬스터 슬롯, 인벤토리 슬롯 10개 연차. (코스튬 상점의 인벤짱은 아이템 팔면 되니까 예외)
                if (1000 < shopInfo.dwShopID && shopInfo.dwShopID <= 1100)
                {
                    if (shopInfo.dwBuyType == (uint)MGlobalDefine.EUserBuyType.USERBUY_GACHA)
                    {
                        if (SingletonBase<ItemMng>.Inst.GetMonsterCount((uint)SingletonBase<GameDataMng>.Inst.my_player_id) + MAX_CONTINUITY_GACHA > SingletonBase<GameDataMng>.Inst.my_monster_max)
                        {
                            SingletonBase<UIMng>.Inst.AddMonsterSlot();
                            return;
                        }
                    }
                    else if (SingletonBase<ItemMng>.Inst.GetMonsterCount((uint)SingletonBase<GameDataMng>.Inst.my_player_id) >= SingletonBase<GameDataMng>.Inst.my_monster_max)
                    {
                        SingletonBase<UIMng>.Inst.AddMonsterSlot();
                        return;
                    }
                }
                else if (1100 < shopInfo.dwShopID && shopInfo.dwShopID <= 2000)
                {
                    if (shopInfo.dwBuyType == (uint)MGlobalDefine.EUserBuyType.USERBUY_GACHA)
                    {
                        if (SingletonBase<ItemMng>.Inst.UnEquipItemCount((uint)SingletonBase<GameDataMng>.Inst.my_player_id) + MAX_CONTINUITY_GACHA > SingletonBase<GameDataMng>.Inst.my_item_max)
                        {
                            SingletonBase<UIMng>.Inst.AddItemSlot();
                            return;
                        }
                    }
                    else if (SingletonBase<ItemMng>.Inst.UnEquipItemCount((uint)SingletonBase<GameDataMng>.Inst.my_player_id) >= SingletonBase<GameDataMng>.Inst.my_item_max)
                    {
                        SingletonBase<UIMng>.Inst.AddItemSlot();
                        return;
                    }
                }
                else if (shopInfo.dwBuyType == (uint)MGlobalDefine.EUserBuyType.USERBUY_NICKNAME)
                {
                    NickNameChangeMessagebox();
                    return;
                }

                ItemBuyMessagebox();
            }
        }
        else if (shopInfo.dwPriceType == (uint)MGlobalDefine.EUserBuyRes.USERBUY_RES_WAD)
        {
            if (SingletonBase<UIMng>.Inst.CheckSocial((int)shopInfo.fPriceValue, true))
            {
                // Social 상점에서 구매하는 몬스터 슬롯, 인벤토리 슬롯 10개 연차.
                if (1000 < shopInfo.dwShopID && shopInfo.dwShopID <= 1100)
                {
                    if (SingletonBase<ItemMng>.Inst.GetMonsterCount((uint)SingletonBase<GameDataMng>.Inst.my_player_id) >= SingletonBase<GameDataMng>.Inst.my_monster_max)
                    {
                        SingletonBase<UIMng>.Inst.AddMonsterSlot();
                        return;
                    }
                }
                else if (1100 < shopInfo.dwShopID && shopInfo.dwShopID <= 2000)
                {
                    if (SingletonBase<ItemMng>.Inst.UnEquipItemCount((uint)SingletonBase<GameDataMng>.Inst.my_player_id) >= SingletonBase<GameDataMng>.Inst.my_item_max)
                    {
                        SingletonBase<UIMng>.Inst.AddItemSlot();
                        return;
                    }                        
                }
                
                ItemBuyMessagebox();
            }
        }
        else if (shopInfo.dwPriceType == (uint)MGlobalDefine.EUserBuyRes.USERBUY_RES_IAB)
        {
            // Limited packages ask the server for a purchase count first. On success, the package
            // UI opens with the current price text and a callback that reloads package data. On
            // failure, the player sees a message and the data is reloaded.
            if (shopInfo.dweventType == (uint)MGlobalDefine.ePackageItemType.PACKAGE_LIMITED)
            {
                if (SingletonBase<GameDataMng>.Inst.mPackageInfoMng.m_PackageList.ContainsKey(shopInfo.dwproduct))
                {
                    SingletonBase<GameDataMng>.Inst.mPackageInfoMng.RequestPackageCount(
                       (uint)SingletonBase<GameDataMng>.Inst.my_player_id,
                       shopInfo.dwproduct,
                       delegate( string o )
                       {
                           if (this == null || this.gameObject == null)
                               return;

                           JsonStruct.Count count = JsonConvert.DeserializeObject<JsonStruct.Count>(o);
                           if (count.returncode > 0)
                           {
                               UIShopPackage ui = SingletonBase<UIMng>.Inst.OpenUI<UIShopPackage>(UIMng.UIID.WEB_PACKAGE,true,true);
                               ui.Set(shopInfo,
                                   SingletonBase<GameDataMng>.Inst.mPackageInfoMng.m_PackageList[shopInfo.dwproduct],
                                   count, 
                                   itemValue.ui_label.text,
                                   delegate ()
                                   {
                                       if (this == null || this.gameObject == null)
                                           return;

                                       InitPackageData();
                                   });
                           }
                           else
                           {
                               SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(I2.Loc.ScriptLocalization.Get("FailpackagePurchase"));

                               InitPackageData();
                           }
                       });
                }
                else
                {
                    SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(I2.Loc.ScriptLocalization.Get("FailpackagePurchase"));

                    InitPackageData();
                }
            }
            else
            {
                switch (type)
                {
                    case GAIN_TYPE.BUY:
                        {
                            present_id = 0;
                            ItemBuyMessagebox(false);
                        }
                        break;
                    // Opens the friend list with this row; this branch itself starts no payment.
                    case GAIN_TYPE.PRESENT:
                        {
                            UIGiftFriendList ui_friend_list = SingletonBase<UIMng>.Inst.OpenUI<UIGiftFriendList>(UIMng.UIID.GIFT_FRIEND_LIST, true, true);
                            if (ui_friend_list)
                            {
                                ui_friend_list.Set(shopInfo);
                            }
                        }
                        break;
                    case GAIN_TYPE.PRESENT_MINI:
                        {
                            present_id = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;
                            ItemBuyMessagebox(false);
                        }
                        break;
                }
            }
        }
        else if (shopInfo.dwPriceType == (uint)MGlobalDefine.EUserBuyRes.USERBUY_RES_JWL)
        {
            if (SingletonBase<UIMng>.Inst.CheckJewel((int)shopInfo.fPriceValue, true))
                ItemBuyMessagebox();
        }
        else if (shopInfo.dwPriceType == (uint)MGlobalDefine.EUserBuyRes.USERBUY_RES_VIP)
        {
            if (SingletonBase<UIMng>.Inst.CheckVIPPoint((int)shopInfo.fPriceValue, true))
                ItemBuyMessagebox();
        }
        else if(shopInfo.dwPriceType == (uint)MGlobalDefine.EUserBuyRes.USERBUY_RES_RCP)
        {
            if (SingletonBase<UIMng>.Inst.CheckRecomposePoint((int)shopInfo.fPriceValue, true))
                ItemBuyMessagebox();
        }
        else if (shopInfo.dwPriceType == (uint)MGlobalDefine.EUserBuyRes.USERBUY_RES_VAD)
        {
            // Ad items run the same limit check as at the start of this method, then open the
            // confirm box with the ad flag set.
            if (!SingletonBase<UIMng>.Inst.CheckShopLimitCount((int)shopInfo.dwShopID, true))
                return;

            ItemBuyMessagebox(true);
        }
    }

    /// <summary>
    /// Entry for the ad button. It skips the currency checks that OnBuyItem runs.
    /// </summary>
    public void OnBuyItemAd()
    {
        if (!SingletonBase<UIMng>.Inst.CheckShopLimitCount((int)shopInfo.dwShopID, true))
            return;

        ItemBuyMessagebox(true);
    }

    /// <summary>
    /// Called from the purchase dialog with the bought serial. It sends the unequip for the slot
    /// and then the equip, without waiting for the unequip reply in between.
    /// </summary>
    public void OnClickCostumeEquip(int costume_serial)
    {
        uint player_id  = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;
        int avatar_serial = SingletonBase<GameDataMng>.Inst.cur_avatar_serial;

        if (is_costume && costume_serial > 0)
        {
            SendCostumeUnEquip(player_id, avatar_serial);
            SendCostumeEquip(player_id, avatar_serial, costume_serial);
        }
    }

    /// <summary>
    /// The reply handler is registered before the equip is sent. On success, the costume is shown
    /// in slot dwEquipSlot minus COSTUMESLOT_OFFSET; with a slot of OFFSET + 2, index 2 is shown.
    /// The serial sent is looked up in ItemMng by tb_item.dwID.
    /// </summary>
    public void SendCostumeEquip(uint player_id, int avatar_serial, int costume_serial)
    {
        if (tb_item == null)
            return;
        
        SingletonBase<SocketMng>.Inst.PacketManager.AddEventOnce(
            _PACKET_SERVER_CLIENT_EQUIP_COSTUME_ID,
            delegate (object o)
            {
                _PACKET_SERVER_CLIENT_EQUIP_COSTUME p = (_PACKET_SERVER_CLIENT_EQUIP_COSTUME)o;
                if (this == null || this.gameObject == null)
                    return p.nReturnCode;

                int result = p.nReturnCode;
                if (result > 0)
                {
                    SingletonBase<SocketMng>.Inst.PacketManager.Send_Costume_Show(avatar_serial, (int)(tb_item.dwEquipSlot - (int)MGlobalDefine.EItemEquipSlot.COSTUMESLOT_OFFSET), 1);
                    SetButtonState();
                }
                return result;
            });

        int item_serial = SingletonBase<ItemMng>.Inst.GetCostumeSerial(player_id, (int)tb_item.dwID);
        SingletonBase<SocketMng>.Inst.PacketManager.Send_Equip_Costume(0, avatar_serial, item_serial);
    }

    /// <summary>
    /// Sends the unequip only when the player owns at least one costume with this item id.
    /// </summary>
    public void OnClickCostumeUnEquip()
    {
        uint player_id = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;
        int avatar_serial = SingletonBase<GameDataMng>.Inst.cur_avatar_serial;

        if (is_costume && SingletonBase<ItemMng>.Inst.GetCostumeCount(player_id, (int)shopInfo.dwBuyValue) > 0)
        {
            SendCostumeUnEquip(player_id, avatar_serial);
        }
    }
    
    /// <summary>
    /// Looks up the costume the avatar wears in this item's slot and sends the unequip only when
    /// one is found.
    /// </summary>
    public void SendCostumeUnEquip(uint player_id, int avatar_serial)
    {
        if (tb_item == null)
            return;
        
        Item disarm_costume = SingletonBase<ItemMng>.Inst.GetCostumeAvatarEquip(player_id, avatar_serial, (int)tb_item.dwEquipSlot);
        if (disarm_costume != null)
        {
            SingletonBase<SocketMng>.Inst.PacketManager.Send_UnEquip_Costume(0, avatar_serial, disarm_costume.serial);
        }
    }

    /// <summary>
    /// Swaps the lobby character's part in this item's slot for the previewed costume. Removal
    /// comes first so the new part replaces the old one.
    /// </summary>
    public void OnClickEquipPreview()
    {
        if (shopInfo == null || tb_item == null || !is_costume)
            return;

        UILobbyCharacter ui_chr = SingletonBase<UIMng>.Inst.GetUI<UILobbyCharacter>(UIMng.UIID.LOBBY_CHARACTER);
        if (ui_chr)
        {
            uint player_id      = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;
            int avatar_serial   = SingletonBase<GameDataMng>.Inst.cur_avatar_serial;

            ui_chr.AvatarPartRemove(player_id, avatar_serial, (int)tb_item.dwEquipSlot, true);
            ui_chr.AvatarPartChange(player_id, avatar_serial, (int)tb_item.dwEquipSlot, tb_item, 0, true);
        }
    }

    public void OnClick()
    {
        OnClickEquipPreview();
    }

    /// <summary>
    /// Requests the package list again. On reply, it stores the distinct cached image paths as JSON
    /// under "PackageFiles2", then reruns SetLimitedPackage to show or hide this entry.
    /// </summary>
    void InitPackageData()
    {        
        SingletonBase<GameDataMng>.Inst.mPackageInfoMng.RequestPackage(() =>
        {
            if (this == null || this.gameObject == null)
                return;

            List<string> item = new List<string>();
            foreach (var pair in SingletonBase<GameDataMng>.Inst.mPackageInfoMng.m_PackageList)
            {
                if (!item.Contains(pair.Value.cacheFile))
                    item.Add(pair.Value.cacheFile);
            }
            
            PlayerPrefs.SetString("PackageFiles2", JsonConvert.SerializeObject(item));

            SetLimitedPackage();
            
        });
    }
}
