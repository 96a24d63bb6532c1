/*
 * Fills one skill slot (icon, name, level, description, chain marker) from a skill table entry
 * looked up by index, or hides the slot when no entry is found. The learn effect fires only when
 * the caller passes bEffect true.
 */
using UnityEngine;

public class UISkillInfo : MonoBehaviour
{
    [SerializeField]
    public UIIcon icon_skill;

    [SerializeField]
    public UILabel txt_name;

    [SerializeField]
    public UILabel txt_level;

    [SerializeField]
    public UILabel txt_comment;

    [SerializeField]
    public UIActiver activer_chain;

    [SerializeField]
    public UIFxAgent ui_fx_skill_learn;


    public void Set(uint skill_index, bool bEffect = false)
    {
        _TABLE_SKILL tb_skill = TableManager.Inst.m_TABLE_SKILL.Find(skill_index);

        Set(tb_skill, bEffect);
    }

    // 스킬 인덱스로 스킬 UI 셋팅
    public void Set(int skill_index, bool bEffect = false)
    {
        _TABLE_SKILL tb_skill = TableManager.Inst.m_TABLE_SKILL.Find(skill_index);

        Set(tb_skill, bEffect);
    }

    // 스킬 테이블 데이터로 스킬 UI 셋팅
    public void Set(_TABLE_SKILL tb_skill, bool bEffect)
    {
        // A null entry hides the slot; each successful Set reactivates it at the end, so one
        // object can be reused across skills.
        if (tb_skill == null)
        {
            gameObject.SetActive(false);
            return;
        }

        // 스킬 아이콘 설정
        if (icon_skill)
            icon_skill.SetTexture(tb_skill);

        // 스킬 이름 설정
        if (txt_name)
            txt_name.text = I2.Loc.ScriptLocalization.Get(tb_skill.szSkillName);

        // 스킬 레벨 설정
        if (txt_level)
            txt_level.text = StringMng.GetLevelString((int)tb_skill.dwSkillLevel);

        // 스킬 설명 설정
        if (txt_comment)
            txt_comment.text = I2.Loc.ScriptLocalization.Get(tb_skill.szDescription);

        // 스킬 콤보 설정
        if (activer_chain)
            activer_chain.gameObject.SetActive(tb_skill.IsAir());

        // 버튼을 누른게 아니고 효과가 가능할때
        if (bEffect && ui_fx_skill_learn )
            ui_fx_skill_learn.Fire();

        gameObject.SetActive(true);
    }
}
