/*
 * Fills up to three localized labels for one ability row. It shows a title plus current and next
 * values, taken either from table data by ability index or from ready-made strings.
 */
using UnityEngine;

public class UIAbilityDisplay : MonoBehaviour
{
    public UILabelLocalization txt_title;
    public UILabelLocalization txt_cur_value;
    public UILabelLocalization txt_next_value;

    public void Set(int index, float cur_value, float next_value)
    {
        Set(
            _TABLE_ABILITY_HELPER.title[index],
            _TABLE_ABILITY_INFO.ToString(index, cur_value),
            _TABLE_ABILITY_INFO.ToString(index, next_value));
    }

    public void Set(string title, string cur_value, string next_value)
    {
        // Each label is optional, and an unassigned one is skipped.
        if (txt_title)
        {
            txt_title.Set(title);
        }

        if (txt_cur_value)
        {
            txt_cur_value.Set(cur_value, false);
        }

        if (txt_next_value)
        {
            txt_next_value.Set(next_value, false);
        }
    }
}
