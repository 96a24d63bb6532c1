/*
 * Shows an item's soul requirement as a star sprite chosen by the item's set ID, plus a label with
 * the required level. Both are hidden when the level is 0.
 */
using UnityEngine;

public class UIItemSoulGrade : MonoBehaviour
{
    public UILabel txt_soul;
    public UISprite img_soul;

    /// <summary>
    /// Must stay at most 4, the number of star sprite names below.
    /// </summary>
    public int nItemSoulTypeMax = 4;        //종류별 별 수 갯수

    public void SetUIActive(bool bActive)
    {
        if (txt_soul) txt_soul.gameObject.SetActive(bActive);
        if (img_soul) img_soul.gameObject.SetActive(bActive);
    }

    public void SetItemSoulGrade(_TABLE_ITEM tb_item)
    {
        if (null == tb_item) return;
        uint nType = tb_item.dwSetID;
        uint nLevel = tb_item.dwReqSoul;

        SetItemSoulGrade(nType, nLevel);
    }

    public void SetItemSoulGrade(uint nType, uint nLevel)
    {
        if (nLevel < 1) 
        {
            SetUIActive(false);
            return;
        }
        else SetUIActive(true);

        // Set IDs 1 to 4 pick stars 01 to 04. Any other ID falls back to the first star, including
        // 0, which wraps to the largest uint value here.
        nType -= 1;
        if (nType < 0 || nItemSoulTypeMax <= nType) nType = 0;

        if (img_soul)
        {
            string[] spriteName = { "UI_star_01", "UI_star_02", "UI_star_03", "UI_star_04" };
            img_soul.spriteName = spriteName[nType];
            img_soul.gameObject.SetActive(true);
        }

        if(txt_soul)
        {
            txt_soul.text = nLevel.ToString();
            txt_soul.gameObject.SetActive(true);
        }
    }
}
