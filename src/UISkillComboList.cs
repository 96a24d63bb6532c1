/*
 * Fills skill combo buttons either for a guild skill category, placed in a UITable, or for a skill
 * book, placed in fixed position objects. Buttons are built from a prefab on first request and
 * kept in a dictionary, so repeated Set calls reuse the button for the same key. Guild buttons are
 * keyed by guild skill ID and linked through prev to the button of their required skill; book
 * buttons are keyed by their place in the point list.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISkillComboList : MonoBehaviour
{
    [SerializeField]
    public UILabel txt_name;

    [SerializeField]
    public UIIcon icon_skill_book;

    [SerializeField]
    public GameObject[] positions;

    /// <summary>
    /// Keys are guild skill IDs in the guild Set and list positions in the book Set; both kinds
    /// share this one dictionary.
    /// </summary>
    Dictionary<int, UISkillComboButton> ui_skill_combo_buttons = new Dictionary<int, UISkillComboButton>();

    // 길드스킬 세팅
    public void Set(UITable ui_table, int category, bool is_master)
    {
        if (ui_table == null)
            return;

        // Example: category 0 gives 101, and 101 and 105 are passed as the range bounds.
        int base_index = (category + 1) * 100 + 1;              // ex) 101

        // category의 길드 스킬 데이터를 모두 가져옴
        List<_TABLE_GUILD_SKILL> list = TableManager.Inst.m_TABLE_GUILD_SKILL.Find(base_index, base_index + 4);

        // ui_table에 ui_skill_combo_button을 채움
        // ui_skill_combo_button를 ui_table에 넣고, 데이터 세팅(레벨 셋팅)
        for (int i = 0, i_end = list.Count; i < i_end; ++i)
        {
            _TABLE_GUILD_SKILL tb_guild_skill = list[i];
            UISkillComboButton prev = null;

            // A null button stops the loop, leaving later entries unset and the table not
            // repositioned.
            UISkillComboButton button = GetUISkillComboButton((int)tb_guild_skill.dwID);
            if (button == null)
                return;

            // Fetching the required skill's button here creates it early if its own entry hasn't
            // come up yet, so prev links hold whatever order the list is in.
            if (list[i].dwReqSkill_Index > 0)
                prev = GetUISkillComboButton((int)tb_guild_skill.dwReqSkill_Index);


            // ui table 붙이기
            NGUITools.SetChild(ui_table.gameObject, button.gameObject);
            button.prev = prev;
            button.Set(list[i], is_master);
        }

        // ui table 정렬
        ui_table.repositionNow = true;
    }

    // 스킬 콤보 UI 셋팅
    public void Set(_TABLE_SKILL_BOOK.INFO tb_skill_book_info, UITable ui_table_level, Dictionary<int, int> skill_combo_levels, int category)
    {
        if (tb_skill_book_info == null)
            return;

        // 제목, 아이콘 세팅
        if (txt_name)
            txt_name.text = I2.Loc.ScriptLocalization.Get(tb_skill_book_info.szName);

        if (icon_skill_book)
            icon_skill_book.SetTextureFromIconIndex(tb_skill_book_info.dwIcon_index);


        // 스킬포인트 시작, 끝
        int start = tb_skill_book_info.GetStartIndex();
        int end = tb_skill_book_info.GetEndIndex();


        // category의 스킬 포인트를 모두 가져옴
        List<_TABLE_SKILL_POINT> list = TableManager.Inst.m_TABLE_SKILL_POINT.Find(start, end);

        // ui_table에 ui_skill_combo_button을 채움
        // ui_skill_combo_button을 ui_table에 넣고, 데이터를 세팅(스킬, 레벨 셋팅)
        for (int i = 0, i_end = list.Count; i < i_end; ++i)
        {
            int skill_point_index = (int)list[i].dwID;

            // 스킬 레벨(0부터 시작, 글씨는 +1 해줘서 씀)
            int skill_combo_skill_level = skill_combo_levels.ContainsKey(skill_point_index) ? skill_combo_levels[skill_point_index] : 0;

            // skill_combo_table 번호
            int skill_combo_tb_index = (int)list[i].GetSkillComboTableIndex((uint)skill_combo_skill_level);

            // Keyed by loop position i to match positions[i]; positions needs at least as many
            // entries as the list.
            UISkillComboButton ui_skill_combo_button = GetUISkillComboButton(i);
            if (ui_skill_combo_button == null)
                return;

            // position에 붙이기
            NGUITools.SetChild(positions[i], ui_skill_combo_button.gameObject);
            ui_skill_combo_button.Set(skill_combo_tb_index, skill_combo_skill_level, list[i]);
        }
    }

    UISkillComboButton GetUISkillComboButton(int index)
    {
        if (!ui_skill_combo_buttons.ContainsKey(index))
        {
            ui_skill_combo_buttons[index] = Util.InstantiateComponent<UISkillComboButton>("UI/Prefab/Skill/UISkillComboButton.prefab");
        }
        return ui_skill_combo_buttons[index];
    }

}
