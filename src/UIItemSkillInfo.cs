/*
 * Shows one skill's icon, its name and a stack of comment labels. Init clears everything and
 * resets the comment cursor. Each later Set call with a skill option fills the next comment label,
 * and the icon and name come from the first option only.
 */
using UnityEngine;
using I2.Loc;

public class UIItemSkillInfo : MonoBehaviour 
{
    public UIIcon ui_icon;
    public UILabel txt_skill_name;
    public UILabel[] txt_skill_comment;
    /// <summary>
    /// Index of the next comment label to fill. Set with a skill option advances it, and Init
    /// resets it to 0.
    /// </summary>
    private int nCommentNumber = 0;

    public void Init()
    {
        if (ui_icon) ui_icon.Init(true);
        if (txt_skill_name) txt_skill_name.text = string.Empty;
        for (int i = 0; i < txt_skill_comment.Length; i++)
        {
            if (txt_skill_comment[i])
            {
                txt_skill_comment[i].text = string.Empty;
            }
        }
        nCommentNumber = 0;
    }

    public void Set(_TABLE_SKILL _tb_skill)
    {
        if (null == _tb_skill) return;

        if (ui_icon) ui_icon.SetTexture(_tb_skill);
        if (txt_skill_name) txt_skill_name.text = ScriptLocalization.Get(_tb_skill.szSkillName);
        // Writes into the current slot without advancing it, so a following option call overwrites
        // this description.
        if (txt_skill_comment[nCommentNumber]) txt_skill_comment[nCommentNumber].text = ScriptLocalization.Get(_tb_skill.szDescription);
    }

    public void Set(_TABLE_ITEM_SKILL_OPTION _tb_item_skill_option)
    {
        if (null == _tb_item_skill_option) return;
        // For example, with three labels, a fourth option call after Init is ignored.
        if (nCommentNumber > txt_skill_comment.Length - 1) return;

        if (0 == nCommentNumber)
        {
            if (ui_icon)
            {
                ui_icon.gameObject.SetActive(true);
                ui_icon.SetTextureFromItemSkillIndex(_tb_item_skill_option.dwID);
            }
            // If no skill row is found, the name label keeps its previous text.
            _TABLE_SKILL tb_skill = TableManager.Inst.m_TABLE_SKILL[_tb_item_skill_option.GetSkillTableIndex()];
            if (txt_skill_name && null != tb_skill) txt_skill_name.text = ScriptLocalization.Get(tb_skill.szSkillName);
        }
        if (txt_skill_comment[nCommentNumber]) txt_skill_comment[nCommentNumber].text = ScriptLocalization.Get(_tb_item_skill_option.szComment);
        nCommentNumber++;
    }
}
