/*
 * Shows one quest reward as an icon, a localized item name and an "x" count, looking the item up
 * by its index. A null reward leaves the object untouched.
 */
using UnityEngine;

public class UIEventRewardIcon : MonoBehaviour {

    public UIIcon ui_icon = null;
    public UILabel txt_name = null;
    public UILabel txt_count = null;
    public void Set(_TABLE_QUEST.REWARD reward_item)
    {
        if (reward_item == null)
        {
            return;
        }
        Set(reward_item.dwItem_index, reward_item.dwCount);
    }

    void Set(uint dwIndex, uint dwCount)
    {
        // The object is shown before the lookup, so an unknown item index leaves it visible with
        // its previous icon and texts.
        gameObject.SetActive(true);

        _TABLE_ITEM table_item = TableManager.Inst.m_TABLE_ITEM[dwIndex];
        if (table_item == null)
        {
            return;
        }
        // 아이콘 
        if (ui_icon)
        {
            ui_icon.SetTextureFromItemIndex(dwIndex);
        }
        // 이름 
        if (txt_name)
        {
            txt_name.text = I2.Loc.ScriptLocalization.Get(table_item.szItemName);
        }
        // 수량 
        if (txt_count)
        {
            txt_count.text = StringMng.Format("x{0}", dwCount);
        }
    }
}
