/*
 * Skill screen for the current avatar: it shows gold, skill point totals and three skill combo
 * trees, and starts skill resets and skill point purchases. Awake caches two prices from the shop
 * table. OnEnable refreshes the labels through SetUI and the trees through Set. The reset and
 * purchase buttons open message boxes that name SendSkillPointClear or SendBuySkillPoints as the
 * OK function on this object. Those methods check gold or cash, send the packet and log an
 * analytics event.
 */
using UnityEngine;

using System.Collections.Generic;

using JalbeRix.Struct;

public class UINewSkillList : UIBase
{
    public UISkillComboList[]   ui_skill_combo_list;    // 3개의 스킬 트리
    public UITable              ui_table_position;      // 배치
    
    public UILabel    txt_gold;                 // 황금
    public UILabel    txt_gold_init;            // 황금 (초기화시 소모)
    public UILabel    txt_total_skill_point;    // 스킬 포인트
    public UILabel    txt_remain_skill_point;   // 스킬 포인트
    public UILabel    txt_buy_skill_point;      // 스킬 포인트


    // 스킬 초기화 황금
    int init_skill_gold         = 0;
    // 스킬 포인트 캐쉬 (구매시)
    int skill_point_cash        = 0;


    //============================================================>
    void Awake()
    {
        m_UIID  = UIMng.UIID.SKILL_LIST;

        // Prices are read once and cast from fPriceValue to int; a missing shop row leaves the
        // price at 0.
        _TABLE_SHOP table_shop = TableManager.Inst.m_TABLE_SHOP.Find(10301);
        if (table_shop != null) {
            init_skill_gold = (int)table_shop.fPriceValue;
        }

        // 스킬 포인트 캐쉬
        table_shop = TableManager.Inst.m_TABLE_SHOP.Find(10601);
        if (table_shop != null) {
            skill_point_cash = (int)table_shop.fPriceValue;
        }
    }

    protected override void OnEnable()
    {       
        SingletonBase<GoogleAnalytics>.Inst.LogScreen("스킬", "UINewSkillList");
        base.OnEnable();

        SetUI();

        // Without a current avatar, the labels are still refreshed but the trees keep their
        // previous contents.
        if  (SingletonBase<GameDataMng>.Inst.cur_avatar != null) {
            this.Set(SingletonBase<GameDataMng>.Inst.cur_avatar.nAvatarID);
        }
    }

    protected override void OnDisable()
    {
        // Notifies NewImageMng that the skill screen closed, but only if the manager exists.
        if(SingletonBase<NewImageMng>.Get)
            SingletonBase<NewImageMng>.Get.SkillImage_Disable();
    }

	//============================================================>
    // 스킬 리스트 셋팅
    public void Set(int creature_index)
    {
        _TABLE_SKILL_BOOK table_skill_book = TableManager.Inst.m_TABLE_SKILL_BOOK.Find(creature_index);
        if (table_skill_book == null)
            return;

        // Combo levels come from the current team's avatar, not from creature_index. An avatar
        // with no saved levels gets an empty dictionary.
        int team_avatar = SingletonBase<GameDataMng>.Inst.cur_team.nAvatar;

        Dictionary<int, int> avatar_skill_combo_levels = null;
        if (SingletonBase<GameDataMng>.Inst.cur_player.avatar_skill_combo_levels.ContainsKey(team_avatar))
            avatar_skill_combo_levels = SingletonBase<GameDataMng>.Inst.cur_player.avatar_skill_combo_levels[team_avatar];
        else
            avatar_skill_combo_levels = new Dictionary<int, int>();

        // Fills exactly three trees, one per skill book info entry; each gets its index and the
        // shared position table.
        for (int i = 0; i < 3; ++i)
            ui_skill_combo_list[i].Set(table_skill_book.info[i], ui_table_position, avatar_skill_combo_levels, i);    
    }

    // UI셋팅
    public void SetUI()
    {
        if (txt_gold) txt_gold.text = StringMng.Format("{0:#,##0}", SingletonBase<GameDataMng>.Inst.cur_player.user_data.nGold);
        if (txt_gold_init) txt_gold_init.text = StringMng.Format("{0:#,##0}", init_skill_gold);   
        
        int remain_skill_point  = 0;
        int total_skill_point   = 0;
        if  (SingletonBase<GameDataMng>.Inst.cur_avatar != null) {
            remain_skill_point = SingletonBase<GameDataMng>.Inst.cur_avatar.nSkillPoint;
            // Total points = dwSkillExp from the experience row for the avatar's level + the
            // purchased nSkillPointMax; for example, 20 and 5 give 25. A missing row shows 0.
            _TABLE_EXP table_exp = TableManager.Inst.m_TABLE_EXP.Find(SingletonBase<GameDataMng>.Inst.cur_avatar.nLevel);
            if  (table_exp != null) {
                total_skill_point = (int)table_exp.dwSkillExp + SingletonBase<GameDataMng>.Inst.cur_avatar.nSkillPointMax;
            }
        }
        
        if  (txt_remain_skill_point)  txt_remain_skill_point.text   = StringMng.Format("{0:#,##0}", remain_skill_point);   
        if  (txt_total_skill_point)   txt_total_skill_point.text    = StringMng.Format("{0:#,##0}", total_skill_point);
        if  (txt_buy_skill_point)     txt_buy_skill_point.text      = skill_point_cash.ToString();
    }

    // 스킬 초기화 버튼
    public void OnClickSkillInit()
    {
        if (SingletonBase<GameDataMng>.Inst.cur_avatar == null) 
            return;

        UIMessagebox.MessageBox msg = new UIMessagebox.MessageBox();
        msg.Type = UIMessagebox.TYPE.BASIC;
        msg.ButtonType  = UIMessagebox.BUTTON_TYPE.OK_CANCEL_PRICE;
        msg.strTitle    = I2.Loc.ScriptLocalization.Get("Initialize");
        msg.strMessage  = I2.Loc.ScriptLocalization.Get("WarningInitSkill");
        msg.strPriceTitle = I2.Loc.ScriptLocalization.Get("Initialize");
        msg.goTarget    = gameObject;
        // The OK action is given as this method name with goTarget, so renaming
        // SendSkillPointClear disconnects the button.
        msg.strOkFuncName = "SendSkillPointClear";
        msg.price_type  = 3;
        msg.price       = init_skill_gold;
        SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(msg);
    }

    // 스킬 포인트 구매 버튼
    public void OnClickBuySkillPoint()
    {
        if  (SingletonBase<GameDataMng>.Inst.cur_avatar == null) 
            return;

        // 40 is the cap on bought points; at or above it, only a notice is shown.
        if (SingletonBase<GameDataMng>.Inst.cur_avatar.nSkillPointMax >= 40) {
            SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(I2.Loc.ScriptLocalization.Get("MaxSkillPoint"));
            return;
        }

        {
            string temp = I2.Loc.ScriptLocalization.Get("WarningBuySkillPoint");
            string str  = StringMng.Format(temp, SingletonBase<GameDataMng>.Inst.cur_avatar.nSkillPointMax, 40);
            UIMessageboxSelectCount.MessageBox msg = new UIMessageboxSelectCount.MessageBox();
            msg.Type            = UIMessagebox.TYPE.SELECT_COUNT;
            msg.ButtonType      = UIMessagebox.BUTTON_TYPE.OK_CANCEL_PRICE;
            msg.strTitle        = I2.Loc.ScriptLocalization.Get("Buying");
            msg.strPriceTitle   = I2.Loc.ScriptLocalization.Get("Purchase");
            msg.strMessage      = str;
            msg.goTarget        = gameObject;
            msg.strOkFuncName   = "SendBuySkillPoints";
            msg.price_type      = 1;
            msg.price           = skill_point_cash;
            msg.cur_count       = 1;
            msg.min_count       = 1;
            // The count picker ranges from 1 up to the points left under the cap; for example,
            // nSkillPointMax 37 allows 1 to 3. The OK function named above is SendBuySkillPoints,
            // the version that takes a count.
            msg.max_count       = 40 - SingletonBase<GameDataMng>.Inst.cur_avatar.nSkillPointMax;
            msg.update_price    = true;
            SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(msg);
        }
    }

    void SendSkillPointClear()
    {
        if  (SingletonBase<GameDataMng>.Inst.cur_avatar == null) 
            return;
        // Gold is checked against the cached reset price before the packet is sent.
        if  (!SingletonBase<UIMng>.Inst.CheckGold(init_skill_gold, true))
            return;

        int serial = SingletonBase<GameDataMng>.Inst.cur_avatar.nSerial;
        SingletonBase<SocketMng>.Inst.PacketManager.Send_Skill_Point_Clear(serial);
        SingletonBase<GoogleAnalytics>.Inst.LogEvent("골드", "스킬초기화", SingletonBase<GameDataMng>.Inst.cur_avatar.nLevel.ToString(), init_skill_gold);
    }

    void SendBuySkillPoint()
    {
        if  (SingletonBase<GameDataMng>.Inst.cur_avatar == null) 
            return;
        if  (!SingletonBase<UIMng>.Inst.CheckCash(skill_point_cash, true))
            return;

        int serial = SingletonBase<GameDataMng>.Inst.cur_avatar.nSerial;
        // Sends the current nSkillPointMax with a single-point request, priced at one unit of
        // skill_point_cash.
        SingletonBase<SocketMng>.Inst.PacketManager.Send_Buy_Skill_Point(serial, SingletonBase<GameDataMng>.Inst.cur_avatar.nSkillPointMax);
        SingletonBase<GoogleAnalytics>.Inst.LogEvent("루비", "스킬포인트구매", SingletonBase<GameDataMng>.Inst.cur_avatar.nLevel.ToString(), skill_point_cash);
    }
    
    void SendBuySkillPoints(int count)
    {
        if  (SingletonBase<GameDataMng>.Inst.cur_avatar == null) 
            return;
        // The cash needed scales with the count; for example, a price of 50 and a count of 3
        // require 150.
        if  (!SingletonBase<UIMng>.Inst.CheckCash(skill_point_cash * count, true))
            return;

        int serial = SingletonBase<GameDataMng>.Inst.cur_avatar.nSerial;
        // Sends the current nSkillPointMax along with the count; the local value is not changed
        // here.
        SingletonBase<SocketMng>.Inst.PacketManager.Send_Buy_Skill_Points(serial, SingletonBase<GameDataMng>.Inst.cur_avatar.nSkillPointMax, count);
        SingletonBase<GoogleAnalytics>.Inst.LogEvent("루비", "스킬포인트구매", SingletonBase<GameDataMng>.Inst.cur_avatar.nLevel.ToString(), skill_point_cash * count);
    }

    // 스킬 장착 버튼
    public void OnClickSkillEquip()
    {
        // 스킬은 이 함수 -> 이전 UI닫고
        OnClickClose();
        // 인벤토리 스킬 탭으로 이동,
        UILobbyTop.OnClickLobbyTopUI(UILobbyTop.LOBBY_STATE.INVENTORY);
        // The inventory is looked up after the lobby switch. The tab changes only when the
        // inventory exists and an avatar is selected.
        UIInventory ui_inventory = SingletonBase<UIMng>.Inst.GetUI<UIInventory>(UIMng.UIID.INVENTORY);
        if (ui_inventory && SingletonBase<GameDataMng>.Inst.cur_avatar != null)
            ui_inventory.TabChange(4);
    }

    [ContextMenu("Test")]
    public void Test()
    {
        // Context menu helper that fills the trees from a fixed skill book row.
        Set(100001);
    }

    public void OnClickCloseUI()
    {
        // Exposes base.OnClickClose as a public method of this class.
        base.OnClickClose();
    }
}
