/*
 * Fills a skill box from an item skill option ID. The option row gives the comment and a skill
 * table index, which leads to the skill name. If either row is missing, it returns and leaves the
 * icon and labels unchanged.
 */
using UnityEngine;
using I2.Loc;

public class UIItemSkillBox : MonoBehaviour 
{
    public UIIcon ui_icon;
    public UILabel txt_skill;
    public UILabel txt_comment;
    public void Set(int nSkillID)
    {
        _TABLE_ITEM_SKILL_OPTION tb_skill_option = TableManager.Inst.m_TABLE_ITEM_SKILL_OPTION.Find(nSkillID);
        if (null == tb_skill_option) return;

        _TABLE_SKILL tb_skill = TableManager.Inst.m_TABLE_SKILL.Find(tb_skill_option.GetSkillTableIndex());
        if (null == tb_skill) return;

        if (ui_icon) ui_icon.SetTextureFromItemSkillIndex(nSkillID);
        if (txt_skill) txt_skill.text = ScriptLocalization.Get(tb_skill.szSkillName);
        if (txt_comment) txt_comment.text = ScriptLocalization.Get(tb_skill_option.szComment);
    }
}
