/*
 * Fills one row of the reusable recipe list and links it to the parent UIItemMix. UIReuseItem
 * calls UpdateReuseItem with the table and a row index. The row reads that recipe from the
 * parent's list for its current tab and shows the output icon, the name with grade and count, a
 * class note and the owned count. The row's toggle comes from the parent's CheckMixData, and a
 * checked row pushes its recipe back to the parent through resetMixData.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIItemMixInfo : MonoBehaviour
{
    [SerializeField]
    public UILabelLocalization txt_recipe_name;     // 레시피 이름
    [SerializeField]
    public UILabel label_hold_count;
    [SerializeField]
    public UILabelLocalization txt_equip_type;      // 장착가능한 무기 타입
    [SerializeField]
    public UILabelLocalization txt_hold_count;      // 보유 수량

    [SerializeField]
    public UIIcon ui_icon;                          // 프리뷰 아이콘
    [SerializeField]
    public GameObject obj_select_effect;            // 선택 이펙트

    [SerializeField]
    public UIItemMix ui_item_mix;                       // UI_ITEM_MIX 스크립트
    [SerializeField]
    public UIReuseTable ui_reuse_table;
    [SerializeField]
    public UIToggle toggle_item_mix_info;

    private _TABLE_ITEM tb_item;
    private _TABLE_ITEM_MIX tb_item_mix;

    /// <summary>
    /// Registers this row's update method with UIReuseItem, which supplies the row data.
    /// </summary>
    void Awake()
    {
        // 재사용
        UIReuseItem reuse = GetComponent<UIReuseItem>();
        if (reuse != null)
        {
            reuse._UpdateReuseItem = UpdateReuseItem;
        }
    }

    public void UpdateReuseItem(object arg)
    {
        // The argument must be a list holding the UIReuseTable at index 0 and the int row index at
        // index 1; any other shape makes these casts throw.
        List<object> parms = (List<object>)arg;

        ui_reuse_table = (UIReuseTable)parms[0];
        int nIndex = (int)parms[1];

        // 재사용 UI이므로 활/비활이 없다. 데이터 세팅만 한다.
        if (ui_item_mix != null)
        {
            SetItemMixUI(nIndex);
        }
    }

    public void SetItemMixUI(int _index)
    {
        int tab_index = ui_item_mix.cur_tab_index;

        if (ui_item_mix.tb_item_mixs != null && ui_item_mix.tb_item_mixs.ContainsKey(tab_index))
        {
            int count = ui_item_mix.tb_item_mixs[tab_index].Count;

            // 재사용 UI라서 카운트 갯수를 넘기면 스크롤 뷰 멈춘다.
            ui_reuse_table.valuecount = count;
            if (count > 0)
            {
                // An index outside the list leaves the row showing its previous recipe.
                if (_index < 0 || _index >= count)
                    return;

                List<_TABLE_ITEM_MIX> list = ui_item_mix.tb_item_mixs[tab_index];

                tb_item_mix = list[_index];
                Set(tb_item_mix);
            }
        }
    }

    /// <summary>
    /// The grade comes from dwGrade when the item type is 1, and from dwReqSoul otherwise. Only a
    /// grade above 0 adds the level text in front of the name and count.
    /// </summary>
    void LocalizeText()
    {
        if (txt_recipe_name && tb_item != null && tb_item_mix != null)
        {
            int nGrade = 0;

            //아이템 : Grade , 보석 또는 %...: ReqSoul 열 확인
            if (tb_item.dwItemType == 1u)
            {
                nGrade = (int)tb_item.dwGrade;
            }
            else
            {
                nGrade = (int)tb_item.dwReqSoul;
            }

            if (nGrade > 0)
            {
                txt_recipe_name.SetAction(
                () =>
                    {
                        return StringMng.Format("{0} {1} {2}", StringMng.GetSkillBookLevelString(nGrade),
                            I2.Loc.ScriptLocalization.Get(tb_item.szItemName), StringMng.GetXCountString((float)tb_item_mix.dwOutput_Item_Count));
                    }
                );
            }
            else
            {
                txt_recipe_name.SetAction(() => { return StringMng.Format("{0} {1}", I2.Loc.ScriptLocalization.Get(tb_item.szItemName), StringMng.GetXCountString((float)tb_item_mix.dwOutput_Item_Count)); });

            }
        }
    }

    public void Set(_TABLE_ITEM_MIX _tb_item_mix)
    {
        tb_item_mix = _tb_item_mix;
        if (tb_item_mix == null)
            return;

        // 아이콘 설정
        tb_item = TableManager.Inst.m_TABLE_ITEM.Find(tb_item_mix.dwOutputID);
        if (ui_icon != null)
        {
            if (tb_item != null)
            {
                ui_icon.SetTextureFromItemIndex(tb_item.dwID);
            }
        }

        // 장착가능 클래스 표시
        if (txt_equip_type)
        {
            // Only category 3 recipes show the class note, using the output's dwReqClass as the
            // key into class_names.
            if (tb_item_mix.dwCategoryID == 3u && tb_item != null)
            {
                txt_equip_type.gameObject.SetActive(true);
                txt_equip_type.Set("OnlyUseClass", true, true, SingletonBase<ItemMng>.Inst.class_names[tb_item.dwReqClass]);
            }
            else
            {
                txt_equip_type.gameObject.SetActive(false);
            }
        }

        // 수량 설정
        if (txt_hold_count && label_hold_count)
        {
            string strHaveCount = string.Empty;

            // Data Table 생성 규칙 때문에 소재 아이템에 대해서만 보유 수량 표시
            if (tb_item != null)
            {
                // The owned count is shown only for outputs whose creature index and equip flag
                // are both 0. With no inventory entry, the count text is empty.
                if (tb_item.dwCreature_index != 0 || tb_item.dwCanEquip != 0)
                {
                    label_hold_count.gameObject.SetActive(false);
                    txt_hold_count.gameObject.SetActive(false);
                }
                else
                {
                    txt_hold_count.gameObject.SetActive(true);
                    label_hold_count.gameObject.SetActive(true);

                    Item item = SingletonBase<ItemMng>.Inst.GetMaterial((uint)SingletonBase<GameDataMng>.Inst.cur_player_id, (int)tb_item.dwID);
                    if (item != null)
                    {
                        strHaveCount = item.material_data.nCount.ToString();
                    }

                    txt_hold_count.Set(StringMng.Format("{0}", strHaveCount));
                }
            }
        }

        // 선택 이펙트 출력은 일단 여기서 처리
        toggle_item_mix_info.value = ui_item_mix.CheckMixData(tb_item_mix);

        LocalizeText();
        OnChangeToggle();

    }

    /// <summary>
    /// Only a checked row refreshes the parent's slots, and this resets the parent's quantity to 1.
    /// </summary>
    public void OnChangeToggle()
    {
        if (toggle_item_mix_info != null && toggle_item_mix_info.value == true)
        {
            if (tb_item_mix != null && ui_item_mix != null)
                ui_item_mix.resetMixData(tb_item_mix);
        }
    }
}
