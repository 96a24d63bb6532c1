/*
 * Lists every skill option an item can roll, taken from the skill book table, below the item's
 * icon, soul grade, grade badge and name. Options that share a skill table index are merged into
 * one UIItemSkillInfo row, each adding a comment line to it. Rows are pooled: existing ones are
 * reused in order, new ones are created from a prefab under ui_table, and leftover ones are
 * hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

public class UIItemSkillList : MonoBehaviour
{
    public UIIcon ui_item_icon;
    public UIItemSoulGrade ui_item_soul;
    public UISprite ui_item_grade;
    public UILabel txt_item_name;
    public UITable ui_table;

    /// <summary>
    /// Maps a skill table index to the row position it was given in the current load; it is cleared
    /// at the start of every load.
    /// </summary>
    private Dictionary<uint, int> ui_item_pos = new Dictionary<uint, int>();
    /// <summary>
    /// Row widgets kept across loads. Their order matches the positions stored in ui_item_pos.
    /// </summary>
    private List<UIItemSkillInfo> ui_item_skill_infos = new List<UIItemSkillInfo>();

    public void Set(Item _item)
    {
        if (null == _item || null == _item.tb_item) return;

        if (ui_item_icon) ui_item_icon.SetTexture(_item.tb_item);
        if (ui_item_soul) ui_item_soul.SetItemSoulGrade(_item.tb_item);
        if (ui_item_grade) ui_item_grade.spriteName = GetGradeSpriteName(_item.tb_item);
        if (txt_item_name) txt_item_name.text = ScriptLocalization.Get(_item.tb_item.szItemName);

        LoadItemSkillInfo(_item.tb_item.dwID);
    }

    private bool LoadItemSkillInfo(uint id)
    {
        if(null != ui_item_pos) ui_item_pos.Clear();

        _TABLE_BOOK_ITEM_SKILL tb_book = TableManager.Inst.m_TABLE_BOOK_ITEM_SKILL[id];
        if (null == tb_book) return false;

        int nCount = 0;

        for (int i = 0; i < tb_book.nSkill_OptionID.Length; i++)
        {
            // A zero entry is an empty book slot.
            if (0 == tb_book.nSkill_OptionID[i]) continue;

            UIItemSkillInfo ui_item_skill_info = null;
            _TABLE_ITEM_SKILL_OPTION tb_item_skill_option = TableManager.Inst.m_TABLE_ITEM_SKILL_OPTION[tb_book.nSkill_OptionID[i]];
            if (null == tb_item_skill_option) continue;
            
            bool bApply = false;
            // If this skill already has a row in this load, the option is added to that row as its
            // next comment line instead of getting a new row.
            if (null != ui_item_pos && null != ui_item_skill_infos && ui_item_pos.ContainsKey(tb_item_skill_option.GetSkillTableIndex()))
            {
                int nPos = ui_item_pos[tb_item_skill_option.GetSkillTableIndex()];
                if (nPos < ui_item_skill_infos.Count)
                {
                    ui_item_skill_info = ui_item_skill_infos[nPos];
                    bApply = null != ui_item_skill_info;
                }
                else
                {
                    bApply = false;
                }
            }
            
            // For a new skill, take the next pooled row, or create one when the pool is used up.
            if (false == bApply)
            {
                if (ui_item_skill_infos.Count > nCount)
                {
                    ui_item_skill_info = ui_item_skill_infos[nCount];
                }
                else
                {
                    ui_item_skill_info = Util.InstantiateComponent<UIItemSkillInfo>("UI/Prefab/ItemMake/UIItemSkillInfo.prefab");
                    ui_item_skill_infos.Add(ui_item_skill_info);
                    if(ui_table) NGUITools.SetChild(ui_table.gameObject, ui_item_skill_info.gameObject);
                }

                // Init resets the row's comment cursor, so the Set below also fills its icon and
                // name.
                ui_item_skill_info.Init();
                // Example: options A, B and C with skill indexes 5, 7 and 5 put A and C on row 0
                // and B on row 1, leaving nCount at 2.
                ui_item_pos.Add(tb_item_skill_option.GetSkillTableIndex(), nCount);
                nCount++;
            }

            if (null != ui_item_skill_info)
            {
                ui_item_skill_info.Set(tb_item_skill_option);
                ui_item_skill_info.gameObject.SetActive(true);
            }
        }

        // Rows from nCount on still hold a previous item's skills. For example, with a pool of 5
        // after a 2-row load, rows 2 to 4 are hidden.
        int overCount = ui_item_skill_infos.Count;
        if (nCount < ui_item_skill_infos.Count)
        {
            for (int i = nCount; i < overCount; i++)
            {
                if(ui_item_skill_infos[i]) ui_item_skill_infos[i].gameObject.SetActive(false);
            }
        }
        // Repositioning is needed because rows were shown, hidden or added.
        if (ui_table) ui_table.repositionNow = true;
        return true;
    }

    /// <summary>
    /// Grades 1 to 5 map to the D to S badges; a null row or any other grade gives an empty sprite
    /// name.
    /// </summary>
    private string GetGradeSpriteName(_TABLE_ITEM tb_item)
    {
        int nGrade = 0;
        if(null != tb_item) nGrade = (int)tb_item.dwGrade;

        string spriteName = string.Empty;
        switch (nGrade)
        {
            case 1: spriteName = "Grade_D01"; break;
            case 2: spriteName = "Grade_C01"; break;
            case 3: spriteName = "Grade_B01"; break;
            case 4: spriteName = "Grade_A01"; break;
            case 5: spriteName = "Grade_S01"; break;

            default:
                break;
        }

        return spriteName;
    }
}
