/*
 * Panel for resetting an item's random skills. Set shows one row per skill option on the item,
 * marks rows the item reports as blind, and reads the reset price from the recipe table. Toggling
 * a row's icon changes the selected count and the shown price. OnClickInitSkill checks the
 * player's currency for that price, then sends the item serial with the chosen slots' random skill
 * values to the server.
 */
using UnityEngine;

public class UIItemSkillInit : MonoBehaviour 
{
    public UISprite ui_type;
    public UISprite[] ui_icon_block;
    public UILabel txt_count;
    public UIItemSkillInfo[] ui_skills;
    public UITable ui_table;

    private _TABLE_RECIPE tb_recipe = null;
    private UIItem ui_item;
    /// <summary>
    /// Number of toggled rows; the price shown and charged is dwResetCost times this.
    /// </summary>
    private int m_Count = 0;

    void Init()
    {
        // The count and every toggle are reset together, so the price starts at zero for each
        // item.
        m_Count = 0;
        UIToggle ui_toggle = null;
        for (int i = 0; i < ui_skills.Length; i++)
        {
            if (ui_skills[i])
            {
                ui_skills[i].gameObject.SetActive(false);
                // Each row's icon is expected to carry a UIToggle, whose state marks that slot for
                // reset.
                ui_toggle = ui_skills[i].ui_icon.GetComponent<UIToggle>();
                ui_toggle.value = false;
            }
            if (ui_icon_block[i]) ui_icon_block[i].gameObject.SetActive(false);
        }
    }
    
    public void Set(UIItem _ui_item)
    {
        if (null == _ui_item || null == _ui_item.item || null == _ui_item.item.tb_item || null == _ui_item.item.item_data) return;
        ui_item = _ui_item;
        Init();
        
        tb_recipe = TableManager.Inst.m_TABLE_RECIPE[ui_item.item.tb_item.dwID];
        if (null != tb_recipe)
        {
            if (ui_type) ui_type.spriteName = GetPriceSpriteName(tb_recipe.dwResetType);
            // m_Count is 0 here after Init, so the price first shows as zero.
            if (txt_count) txt_count.text = StringMng.GetXCountString(tb_recipe.dwResetCost * m_Count);
        }

        uint skillOption = 0;
        // Rows follow the item's option list by index, so ui_skills and ui_icon_block need at
        // least as many entries as the list.
        for (int i = 0; i < ui_item.item.tb_item_skill_option_list.Count; i++)
        {
            if (ui_skills[i])
            {
                ui_skills[i].gameObject.SetActive(true);
                ui_skills[i].Init();
                ui_skills[i].Set(ui_item.item.tb_item_skill_option_list[i]);
            }
            
            skillOption = ui_item.item.tb_item_skill_option_list[i].GetSkillTableIndex();
            // Integer division drops the last digit of the skill table index, so 12345 is checked
            // as 1234.
            bool bCompare = ui_item.item.CheckSkillBlind(skillOption / 10);

            if (ui_icon_block[i])
                ui_icon_block[i].gameObject.SetActive(bCompare);
        }

        if (ui_table) ui_table.repositionNow = true;
    }

    /// <summary>
    /// Maps a reset price type to a currency icon; any value other than 1, 2 or 3 gives an empty
    /// name.
    /// </summary>
    public string GetPriceSpriteName(uint dwPriceType)
    {
        string spriteName = string.Empty;
        switch (dwPriceType)
        {
            case 1: spriteName = "UI_pvpicon01"; break;
            case 2: spriteName = "ui_friend03"; break;
            case 3: spriteName = "gamble_03"; break;
        }

        return spriteName;
    }

    public void OnToggleChange(UIToggle toggle)
    {
        if (null == toggle) return;

        if (toggle.value) m_Count++;
        else m_Count--;

        // The clamp keeps an extra off notification from driving the price negative.
        if (0 > m_Count) m_Count = 0;
        if (null != tb_recipe && txt_count) txt_count.text = StringMng.GetXCountString(tb_recipe.dwResetCost * m_Count);
    }

    public void OnClickInitSkill()
    {
        if (1 > m_Count || null == tb_recipe) return;
        // For example, a reset cost of 100 with two rows toggled needs 200 of the recipe's
        // currency.
        int useCashCount = (int)(tb_recipe.dwResetCost * m_Count);
        switch (tb_recipe.dwResetType)
        {
            // A false result from the currency check stops the click before anything is sent.
            case (uint)RECIPE_RESET_TYPE.POINT: if (false == SingletonBase<UIMng>.Inst.CheckGold(useCashCount, true)) return; break;
            case (uint)RECIPE_RESET_TYPE.SOCIAL: if (false == SingletonBase<UIMng>.Inst.CheckSocial(useCashCount, true)) return; break;
            case (uint)RECIPE_RESET_TYPE.CASH: if (false == SingletonBase<UIMng>.Inst.CheckCash(useCashCount, true)) return; break;
            default:
                break;
        }

        // One entry per slot. Untoggled slots stay 0, and toggled ones carry that slot's current
        // random skill value. With four entries, ui_skills must not have more rows than that.
        int[] nReset = new int[4];
        for (int i = 0; i < nReset.Length; i++) { nReset[i] = 0; }

        UIToggle ui_toggle = null;
        for (int i = 0; i < ui_skills.Length; i++ )
        {
            if (ui_skills[i])
            {
                ui_toggle = ui_skills[i].ui_icon.GetComponent<UIToggle>();
                if (ui_toggle.value) nReset[i] = ui_item.item.item_data.nRandomSkill[i];
            }
        }
        SocketMng.Inst.PacketManager.Send_Skill_Reset(ui_item.item.item_data.nSerial, nReset);
    }
}
