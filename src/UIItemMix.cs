/*
 * Runs the item-combining screen. It sorts the recipes returned by the recipe table's Find(0,
 * 999999) into lists keyed by category, skipping recipes whose output belongs to another class. It
 * feeds the current tab's list to a reusable table and fills the result slot and four material
 * slots for the selected recipe. The selected recipe is kept in m_tb_item_mix and the quantity in
 * m_curMixNumber, and SetMix always refreshes the slots and the cost together. Pressing combine
 * checks the cost, locks input and sends a combine request. ShowResult then plays the slot
 * effects, and ShowResultData refreshes the materials, opens a result message box and unlocks
 * input.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIItemMix : UIBase
{
    /// <summary>
    /// SetMode tests only PLAYER_ITEM, so NONE is handled the same way as MONSTER_ITEM. PLAYER_ITEM
    /// shows every tab except the last one, and MONSTER_ITEM shows only the last one.
    /// </summary>
    public enum MODE
    {
        NONE,
        PLAYER_ITEM,
        MONSTER_ITEM,
    }
    MODE mode;

    [System.Serializable]
    public struct SlotData
    {
        public UIIcon spr_icon;
        public UILabel txt_name;
        public UILabel txt_out_count;
        public GameObject spr_lock;
        public GameObject spr_no_img;
    }

    [SerializeField]
    public GameObject touch_screen;
    [SerializeField]
    public UIReuseTable[] ui_item_mix_table;
    [SerializeField]
    public UIToggleTab ui_toggle_tab;
    [SerializeField]
    public int cur_tab_index;
    [SerializeField] public SlotData[] slot_data; // 조합슬롯 데이터
    [SerializeField] public UISprite spr_cost_type; // 조합비용 Type
    [SerializeField] public UILabel txt_cost_value; // 조합비용 
    [SerializeField] public UIButton btn_combine;
    [SerializeField] public UILabel txt_MixNumber; // 조합개수
    [SerializeField] public GameObject m_CountScrollbar;
    /// <summary>
    /// Recipes are keyed by category id, and the 1-based cur_tab_index reads the key with the same
    /// number. OnEnable fills this map. OnDisable empties each list but keeps the keys, so
    /// reopening the screen does not add duplicate entries.
    /// </summary>
    public Dictionary<int, List<_TABLE_ITEM_MIX>> tb_item_mixs = new Dictionary<int, List<_TABLE_ITEM_MIX>>();
    /// <summary>
    /// This is the selected recipe. While it is null, CheckMixData adopts the first recipe it is
    /// asked about.
    /// </summary>
    _TABLE_ITEM_MIX m_tb_item_mix = null;
    /// <summary>
    /// Holds one effect per material slot: slot i uses index i - 1, because slot 0 is the result
    /// slot.
    /// </summary>
    private csFxPack[] fx = new csFxPack[4];
    private csFxPack[] fxDisappear = new csFxPack[4];
    private csFxPack fxResult;
    /// <summary>
    /// SetMixData multiplies every slot count by this value, and SetMixButton multiplies the cost
    /// by it.
    /// </summary>
    private int m_curMixNumber = 1; // 조합개수

	void Awake()
    {
        m_UIID = UIMng.UIID.ITEM_MIX;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        SetRecipeList();
        // cur_tab_index is 1-based; when it is still 0, the clamp uses table 0 instead of index
        // -1.
        ResetTable(ui_item_mix_table[cur_tab_index - 1 < 0 ? 0 : cur_tab_index - 1], true);

        if (null != m_tb_item_mix)
            resetMixData(m_tb_item_mix);

    }

    protected override void OnDisable()
    {
        base.OnDisable();

        if (tb_item_mixs != null && tb_item_mixs.Count > 0)
        {
            // Only the lists are cleared, not the dictionary, so AddRecipe reuses the existing
            // keys the next time the screen opens.
            foreach (var elem in tb_item_mixs)
            {
                elem.Value.Clear();
            }
        }

        m_tb_item_mix = null;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// Shows or hides tabs for the mode, makes sure a visible tab is checked, clears the selection,
    /// and then schedules a list refresh through OnChangeToggle. With four toggles, player mode
    /// shows toggles 0 to 2 and monster mode shows and checks only toggle 3.
    /// </summary>
    public void SetMode(MODE _mode)
    {
        mode = _mode;
        if (ui_toggle_tab != null && ui_toggle_tab.ui_toggle != null)
        {
            int len = ui_toggle_tab.ui_toggle.Length;
            int checkedIndex = ui_toggle_tab.GetUIToggleChecked(false);
            bool bCheck = false;
            for (int i = 0; i < len; i++)
            {
                if (ui_toggle_tab.ui_toggle[i] != null)
                {
                    if (mode == MODE.PLAYER_ITEM)
                    {
                        // 플레이어 아이템(소재/포션) 생성 전용
                        ui_toggle_tab.ui_toggle[i].gameObject.SetActive((i < len - 1));
                        // In player mode the last tab is hidden. If it was the checked one, the
                        // first non-null toggle is set on and the others off, and toggle 0 is
                        // forced on after the loop.
                        if (checkedIndex == len - 1)
                        {
                            ui_toggle_tab.ui_toggle[i].value = !bCheck;
                            bCheck = true;
                        }
                    }
                    else
                    {
                        // 몬스터 아이템(인형) 생성 전용
                        ui_toggle_tab.ui_toggle[i].gameObject.SetActive((i >= len - 1));
                        ui_toggle_tab.ui_toggle[i].value = (i >= len - 1);
                    }
                }
            }

            if (mode == MODE.PLAYER_ITEM && checkedIndex == len - 1)
            {
                if (ui_toggle_tab.ui_toggle[0])
                {
                    ui_toggle_tab.ui_toggle[0].value = true;
                }
            }
        }
        
        m_tb_item_mix = null;

        OnChangeToggle();
    }

    void SetRecipeList()
    {
        // AddRecipe appends without checking for duplicates, so this relies on OnDisable having
        // emptied the lists first.
        List<_TABLE_ITEM_MIX> recipeList = TableManager.Inst.m_TABLE_ITEM_MIX.Find(0, 999999);
        foreach (_TABLE_ITEM_MIX e in recipeList)
        {
            do
            {
                if (e == null)
                    break;

                AddRecipe(e.dwCategoryID, e);
            } while (false);
        }

        // Tab CheckBox는 레시피가 하나도 없으면 비활성화
        if (ui_toggle_tab != null && ui_toggle_tab.ui_toggle != null)
        {
            bool firstCheck = false;
            // Toggle i maps to category i + 1. A tab with no recipes gets its collider disabled so
            // it cannot be clicked. Among tabs that do have recipes, only the first one whose
            // GameObject is active starts checked.
            for (int i = 0; i < ui_toggle_tab.ui_toggle.Length; ++i)
            {
                if (tb_item_mixs.ContainsKey(i + 1) == false || tb_item_mixs[i + 1].Count == 0)
                {
                    ui_toggle_tab.ui_toggle[i].startsActive = false;
                    BoxCollider boxCollider = ui_toggle_tab.ui_toggle[i].gameObject.GetComponent<BoxCollider>();
                    if (boxCollider)
                        boxCollider.enabled = false;
                }
                else
                {
                    if (firstCheck == false && ui_toggle_tab.ui_toggle[i].gameObject.activeSelf)
                    {
                        ui_toggle_tab.ui_toggle[i].startsActive = true;
                        firstCheck = true;
                    }
                    else
                        ui_toggle_tab.ui_toggle[i].startsActive = false;

                    BoxCollider boxCollider = ui_toggle_tab.ui_toggle[i].gameObject.GetComponent<BoxCollider>();
                    if (boxCollider)
                        boxCollider.enabled = true;
                }
            }
        }
    }

    void AddRecipe(uint dwCategoryID, _TABLE_ITEM_MIX _tb_item_mix)
    {
        AddRecipe((int)dwCategoryID, _tb_item_mix);
    }

    void AddRecipe(int nCategoryID, _TABLE_ITEM_MIX _tb_item_mix)
    {
        if (_tb_item_mix != null)
        {
            _TABLE_ITEM tb_item = TableManager.Inst.m_TABLE_ITEM.Find(_tb_item_mix.dwOutputID);
            if (tb_item == null)
                return;

            // isMyClass is true when the output needs a class other than 0, 99 or the current
            // avatar's class, and in that case the recipe is skipped. For example, an output whose
            // required class is 0 or 99 is always added.
            bool isMyClass = tb_item.dwReqClass != 99u && tb_item.dwReqClass != 0u &&
                !(SingletonBase<GameDataMng>.Inst.my_player.cur_avatar_class == tb_item.dwReqClass);

            // 카테고리 3 레시피는 클래스와 관계없이 추가
            if (nCategoryID == 3)
                isMyClass = false;

            if (isMyClass)
                return;

            // key에 해당하는 정보가 없으면 생성
            if (tb_item_mixs == null || tb_item_mixs.ContainsKey(nCategoryID) == false)
            {
                tb_item_mixs.Add(nCategoryID, new List<_TABLE_ITEM_MIX>());
            }

            // 리스트에 해당 정보 추가
            tb_item_mixs[nCategoryID].Add(_tb_item_mix);
        }
    }



    /// <summary>
    /// This is called by name through Invoke from OnChangeToggle, which has already set
    /// cur_tab_index to 1 or more, so the array index is at least 0. If the tab has no key, the
    /// table keeps its previous valuecount.
    /// </summary>
    public void ResetListUI()
    {

        // 재사용 테이블에 아이템 수 세팅 후
        if (ui_item_mix_table[cur_tab_index - 1])
        {
            // 리스트에서 현재 인덱스에 맞는 카테고리 아이템의 갯수
            if (tb_item_mixs != null && tb_item_mixs.ContainsKey(cur_tab_index))
                ui_item_mix_table[cur_tab_index - 1].valuecount = tb_item_mixs[cur_tab_index].Count;
            // 리스트 재정렬
            ResetTable(ui_item_mix_table[cur_tab_index - 1], true);
        }
    }



    /// <summary>
    /// true resets the table's position, and false only repositions the rows in place.
    /// </summary>
    public void ResetTable(UIReuseTable _table, bool bReset)
    {
        if (_table == null)
            return;

        if (bReset)
            _table.ResetPosition();
        else
        {
            _table.Reposition();
        }
    }



    /// <summary>
    /// The delayed call uses the method name as a string, so renaming ResetListUI would silently
    /// stop the refresh.
    /// </summary>
    public void OnChangeToggle()
    {
        if (ui_toggle_tab == null)
            return;

        int nToggleIndex = ui_toggle_tab.GetUIToggleChecked(false);
        if (nToggleIndex < 0)
            return;

        // 0 부터
        cur_tab_index = nToggleIndex + 1;

        // ResetListUI 함수가 늦게 불러져야 하는 문제가 있어서, 0.01초 늦게 불러줌.
        Invoke("ResetListUI", 0.01f);
    }

    /// <summary>
    /// The cost is the coin value times the quantity; for example, a value of 500 with a count of 3
    /// shows 1500. A coin type other than 1, 2, 3 or 6 leaves the previous sprite in place.
    /// OnClickBtnMix parses this text back to an int.
    /// </summary>
    public void SetMixButton(_TABLE_ITEM_MIX _tb_item_mix, int count)
    {
        if (_tb_item_mix == null)
            return;

        if (spr_cost_type != null && txt_cost_value != null)
        {
            switch (_tb_item_mix.dwCoinType)
            {
                case 1:
                    spr_cost_type.spriteName = "gamble_03";
                    break;
                case 2:
                    spr_cost_type.spriteName = "ui_friend03";
                    break;
                case 3:
                    spr_cost_type.spriteName = "UI_pvp_15";
                    break;
                case 6:                // 팀전 재경쟁전 코인
                    spr_cost_type.spriteName = "WAR_005";
                    break;
            }

            // The uint is cast to int before it is multiplied by the count.
            int nCost = (int)_tb_item_mix.dwCoinValue *count;
            txt_cost_value.text = nCost.ToString();
        }
    }

    /// <summary>
    /// Returns true when the given recipe is the same instance as the selected one. When nothing is
    /// selected, it adopts the given recipe and returns true. UIItemMixInfo uses this result to set
    /// each row's toggle.
    /// </summary>
    public bool CheckMixData(_TABLE_ITEM_MIX _tb_item_mix)
    {
        if (_tb_item_mix != null && ReferenceEquals(_tb_item_mix, m_tb_item_mix))
        {
            return true;
        }
        else if (m_tb_item_mix == null)
        {
            m_tb_item_mix = _tb_item_mix;

            return true;
        }
        return false;
    }


    /// <summary>
    /// Sets the quantity back to 1. The quantity scrollbar is hidden only when the recipe's max
    /// count is exactly 1.
    /// </summary>
    public void resetMixData(_TABLE_ITEM_MIX _tb_item_mix)
    {
        SetMix(_tb_item_mix, 1);

        // 갯수 스크롤바 활성화 여부
        if (_tb_item_mix != null)
        {
            m_CountScrollbar.gameObject.SetActive(!(_tb_item_mix.dwItemMix_MaxCount == 1));
        }
    }

    private void SetMix(_TABLE_ITEM_MIX _tb_item_mix, int count)
    {
        SetMixData(_tb_item_mix, count);
        SetMixButton(_tb_item_mix, count);
    }

    /// <summary>
    /// Slot 0 shows the output and slots 1 to 4 show the materials, each count multiplied by
    /// mixnumber. For example, an output count of 2 at quantity 3 shows 6. A null recipe clears the
    /// selection but leaves the slots and the quantity unchanged.
    /// </summary>
    private void SetMixData(_TABLE_ITEM_MIX _tb_item_mix, int mixnumber)
    {
        if ( slot_data == null )
            return;

        m_tb_item_mix = _tb_item_mix;

        if ( m_tb_item_mix != null )
        {
            _TABLE_ITEM _tb_item = null;

            // 아웃풋 아이템 세팅
            _tb_item = TableManager.Inst.m_TABLE_ITEM.Find(m_tb_item_mix.dwOutputID);
            SetIcon(_tb_item, 0, (int)m_tb_item_mix.dwOutput_Item_Count * mixnumber);

            // 재료 아이템1 세팅
            _tb_item = TableManager.Inst.m_TABLE_ITEM.Find(m_tb_item_mix.dwMaterial_ID1);
            SetIcon(_tb_item, 1, (int)m_tb_item_mix.dwMaterial_count1 * mixnumber);

            // 재료 아이템2 세팅
            _tb_item = TableManager.Inst.m_TABLE_ITEM.Find(m_tb_item_mix.dwMaterial_ID2);
            SetIcon(_tb_item, 2, (int)m_tb_item_mix.dwMaterial_count2 * mixnumber);

            // 재료 아이템3 세팅
            _tb_item = TableManager.Inst.m_TABLE_ITEM.Find(m_tb_item_mix.dwMaterial_ID3);
            SetIcon(_tb_item, 3, (int)m_tb_item_mix.dwMaterial_count3 * mixnumber);

            // 재료 아이템4 세팅
            _tb_item = TableManager.Inst.m_TABLE_ITEM.Find(m_tb_item_mix.dwMaterial_ID4);
            SetIcon(_tb_item, 4, (int)m_tb_item_mix.dwMaterial_count4 * mixnumber);

            m_curMixNumber = mixnumber;
            if (txt_MixNumber)
                txt_MixNumber.text = m_curMixNumber.ToString();
        }
    }


    /// <summary>
    /// 아이템 조합 슬롯 세팅
    /// </summary>
    /// <param name="_tb_item"></param>
    /// <param name="nSlotIndex"></param>
    /// <param name="nCount"></param>
    public void SetIcon(_TABLE_ITEM _tb_item, int nSlotIndex, int nCount = 0)
    {
        if (_tb_item == null)
        {
            // 데이터가 없으면 빈슬롯 아이콘 보이게 하고 아이템 이름 비운다.
            slot_data[nSlotIndex].spr_no_img.SetActive(true);
            slot_data[nSlotIndex].txt_name.text = string.Empty;
            return;
        }

        if (slot_data[nSlotIndex].spr_no_img != null)
        {
            slot_data[nSlotIndex].spr_no_img.SetActive(false);
        }
        // (결과 슬롯, 재료 슬롯) 공통 처리
        if (slot_data[nSlotIndex].spr_icon != null)
        {
            slot_data[nSlotIndex].spr_icon.SetTextureFromItemIndex(_tb_item.dwID);
        }

        // 결과 슬롯 일경우
        if (nSlotIndex == 0)
        {
            slot_data[nSlotIndex].txt_out_count.text = StringMng.GetXCountString(nCount);
            slot_data[nSlotIndex].txt_name.text = StringMng.Format("{0}", I2.Loc.ScriptLocalization.Get(_tb_item.szItemName));
        }
        else
        {
            string strHaveCount = string.Empty;
            // If the player holds none of the material, the owned text stays empty and the lock
            // is shown whenever any amount is needed.
            Item item = SingletonBase<ItemMng>.Inst.GetMaterial((uint)SingletonBase<GameDataMng>.Inst.cur_player_id, (int)_tb_item.dwID);
            if (item != null)
            {
                strHaveCount = item.material_data.nCount.ToString();

                // The lock turns on only when more is needed than is owned, so owning exactly the
                // needed amount leaves it off.
                if (nCount > item.material_data.nCount)
                {
                    slot_data[nSlotIndex].spr_lock.SetActive(true);
                }
                else
                {
                    slot_data[nSlotIndex].spr_lock.SetActive(false);
                }
            }
            else
            {
                slot_data[nSlotIndex].spr_lock.SetActive(nCount > 0);
            }
            slot_data[nSlotIndex].txt_name.text = StringMng.Format("{0}/{1}", strHaveCount, nCount);
        }


    }

    /// <summary>
    /// CheckGold receives the number parsed from the displayed cost. Input is disabled before the
    /// request is sent, and it is turned back on by ShowResultData and at the end of FxProccess.
    /// </summary>
    public void OnClickBtnMix()
    {
        if (!SingletonBase<UIMng>.Inst.CheckGold(int.Parse(txt_cost_value.text)))
            return;

        SingletonBase<UIMng>.Inst.OnImportantEnable(false);

        if (m_tb_item_mix != null && m_curMixNumber > 0)
            SingletonBase<SocketMng>.Inst.PacketManager.Send_Combine_Item((int)m_tb_item_mix.dwID, m_curMixNumber);
    }

    /// <summary>
    /// The effect sequence runs first and then hands the id and count to ShowResultData.
    /// </summary>
    public void ShowResult(int nTableID, int nCount)
    {
        StopCoroutine("FxProccess");
        StartCoroutine(FxProccess(nTableID, nCount)); // 제작 연출
    }

    public void ShowResultData(int nTableID, int nCount)
    {
        // 조합 이펙트가 끝난 후 UI 터치 가능
        SingletonBase<UIMng>.Inst.OnImportantEnable(true);

        // 조합이 끝나면 재료 갱신, 2017.10.25 해당 재료만 갱신함
        resetMixData(m_tb_item_mix);

        // If the table has no entry for this id, the method returns after the material refresh,
        // without a message box or a table reset.
        _TABLE_ITEM table_item = TableManager.Inst.m_TABLE_ITEM.Find(nTableID);
        if (table_item == null)
        {
            return;
        }


        UIMessageboxMixItem.MessageBox messageBox = new UIMessageboxMixItem.MessageBox();
        messageBox.strMessage = StringMng.Format("{0} {1}", I2.Loc.ScriptLocalization.Get(table_item.szItemName), StringMng.GetXCountString(nCount));
        messageBox.nItemTableID = nTableID;
        messageBox.Type = UIMessagebox.TYPE.MIX_ITEM;
        messageBox.ButtonType = UIMessagebox.BUTTON_TYPE.OK;
        messageBox.goTarget = this.gameObject;
        SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(messageBox);

        ResetTable(ui_item_mix_table[cur_tab_index - 1 < 0 ? 0 : cur_tab_index - 1], true);
    }

    /// <summary>
    /// Besides the base behaviour, this turns the combine button and the lobby top bar's back
    /// button on or off with the same flag.
    /// </summary>
    public override void OnImportantEnable(bool enabled)
    {
        base.OnImportantEnable(enabled);

        // 조합 버튼도 같이 활/비활성화
        if (btn_combine != null) btn_combine.isEnabled = enabled;

        // 타이틀 뒤로가기 버튼도 처리
        UILobbyTop uiLobbyTop = SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
        if (null != uiLobbyTop && null != uiLobbyTop.btn_prev) uiLobbyTop.btn_prev.isEnabled = enabled;

    }

    /// <summary>
    /// touch_screen blocks taps for the whole sequence. For each filled material slot, it fires a
    /// wisp and a disappear effect 0.1 s apart, waits 0.45 s, then moves each wisp to the result
    /// icon over 0.2 s. After that it destroys the wisps, shows the result effect for 1 s and then
    /// calls ShowResultData. With two materials, this takes about 0.2 + 0.45 + 0.4 + 1.0 = 2.05 s.
    /// </summary>
    private IEnumerator FxProccess(int nTableID, int nCount)
    {
        // 연출 중 터치 막기
        touch_screen.SetActive(true);

        yield return null;

        string fxPath;
        for (int i = 1; i < slot_data.Length; i++)
        {
            if (slot_data[i].spr_no_img.activeSelf)
                continue;

            fxPath = "Fx/FxPacks/UI_NGUI/Enchant/fxPack_NGUI_Enchant_SlotWisp";

            fx[i - 1] = SingletonBase<FXMng>.Inst.FirePack(fxPath, slot_data[i].spr_icon.transform, null,
                Vector3.zero, Vector3.zero, 1.0f, -1.0f, 1.0f, true); // GUI FX이므로 UI상에 출력

            fxPath = "Fx/FxPacks/UI_NGUI/Enchant/fxPack_NGUI_Enchant_SlotDisappear";

            fxDisappear[i - 1] = SingletonBase<FXMng>.Inst.FirePack(fxPath, slot_data[i].spr_icon.transform, null,
                Vector3.zero, Vector3.zero, 1.0f, -1.0f, 1.0f, true); // GUI FX이므로 UI상에 출력            

            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(0.45f); // 이펙트 끝나는 시간과 동일하게

        for (int i = 1; i < slot_data.Length; i++)
        {
            // All three loops use the same empty-slot check, so fx[i - 1] is read only for slots
            // that created an effect in the first loop.
            if (slot_data[i].spr_no_img.activeSelf)
                continue;

            csFxTween.MoveBy(fx[i - 1].gameObject,
                fx[i - 1].transform.position,
                slot_data[0].spr_icon.transform.position,
                0.2f);

            yield return new WaitForSeconds(0.2f);
        }

        for (int i = 1; i < slot_data.Length; i++)
        {
            if (slot_data[i].spr_no_img.activeSelf)
                continue;

            fx[i - 1].gameObject.SetActive(false);
            Destroy(fx[i - 1].gameObject);
            fxDisappear[i - 1].gameObject.SetActive(false);
            Destroy(fxDisappear[i - 1].gameObject);
        }

        fxPath = "Fx/FxPacks/UI_NGUI/Enchant/fxPack_NGUI_Enchant_Result";

        fxResult = SingletonBase<FXMng>.Inst.FirePack(fxPath, slot_data[0].spr_icon.transform, null,
            Vector3.zero, Vector3.zero, 1.0f, -1.0f, 1.0f, true); // GUI FX이므로 UI상에 출력

        yield return new WaitForSeconds(1.0f);

        if (fxResult != null)
        {
            fxResult.gameObject.SetActive(false);
            Destroy(fxResult.gameObject);
        }

        ShowResultData(nTableID, nCount);
        touch_screen.SetActive(false);
        SingletonBase<UIMng>.Inst.OnImportantEnable(true);
    }

    /// <summary>
    /// The quantity changes only if the next value does not go past GetMaxMixNumber, so at the max
    /// a press does nothing.
    /// </summary>
    public void BaBtnClick_Plus()
    {
        int nMixNumber = m_curMixNumber + 1; // 일단 증가
        if (nMixNumber <= GetMaxMixNumber(m_tb_item_mix))
            SetMix(m_tb_item_mix, nMixNumber);
    }

    /// <summary>
    /// The quantity never goes below 1, and the slots are refreshed even when it stays at 1.
    /// </summary>
    public void BaBtnClick_Minus()
    {
        int nMixNumber = m_curMixNumber - 1; // 일단 감소
        if (nMixNumber < 1)
            nMixNumber = 1;

        SetMix(m_tb_item_mix, nMixNumber);
    }

    /// <summary>
    /// A result of 0, which happens when a needed material is not owned, is raised to 1, so the
    /// slots show single amounts with the lock on.
    /// </summary>
    public void SetMaxMaterial()
    {
        int nMaxMixNumber = GetMaxMixNumber(m_tb_item_mix);
        if (nMaxMixNumber < 1)
            nMaxMixNumber = 1;
        SetMix(m_tb_item_mix, nMaxMixNumber);
    }

    /// <summary>
    /// The quantity is the smallest owned / needed across the materials, capped by the recipe's max
    /// count. Example: max 10; material 1 needs 3 with 10 owned, giving 3; material 2 needs 2 with
    /// 9 owned, giving 4. The result is 3. A material with no table row or a count of 0 sets no
    /// limit; one with no inventory entry gives 0. A null recipe gives 1.
    /// </summary>
    private int GetMaxMixNumber(_TABLE_ITEM_MIX _tb_maxitem)
    {
        if (_tb_maxitem == null)
            return 1;

        _TABLE_ITEM tb_item = null;

        tb_item = TableManager.Inst.m_TABLE_ITEM.Find(_tb_maxitem.dwMaterial_ID1);
        int nMaxItem_MixCount = (int)_tb_maxitem.dwItemMix_MaxCount;


        // The recipe's max is the starting value, and each material can only lower it.
        int nMaxCount = nMaxItem_MixCount;
        MaxMixNumber(tb_item, (int)_tb_maxitem.dwMaterial_count1, ref nMaxCount);


        tb_item = TableManager.Inst.m_TABLE_ITEM.Find(_tb_maxitem.dwMaterial_ID2);
        MaxMixNumber(tb_item, (int)_tb_maxitem.dwMaterial_count2, ref nMaxCount);


        tb_item = TableManager.Inst.m_TABLE_ITEM.Find(_tb_maxitem.dwMaterial_ID3);
        MaxMixNumber(tb_item, (int)_tb_maxitem.dwMaterial_count3, ref nMaxCount);


        tb_item = TableManager.Inst.m_TABLE_ITEM.Find(_tb_maxitem.dwMaterial_ID4);
        MaxMixNumber(tb_item, (int)_tb_maxitem.dwMaterial_count4, ref nMaxCount);

        if (nMaxCount >= nMaxItem_MixCount)
            nMaxCount = nMaxItem_MixCount;

        return nMaxCount;
    }

    /// <summary>
    /// Integer division rounds down; for example, 9 owned / 2 needed gives 4. A material that is
    /// needed but has no inventory entry sets the limit to 0.
    /// </summary>
    private void MaxMixNumber(_TABLE_ITEM tb_item, int nMaterialCount, ref int maxCount)
    {
        if (tb_item != null && nMaterialCount > 0)
        {
            Item item = SingletonBase<ItemMng>.Inst.GetMaterial((uint)SingletonBase<GameDataMng>.Inst.cur_player_id, (int)tb_item.dwID);
            if (item != null)
            {
                int mixNumber = item.material_data.nCount / nMaterialCount;
                if (mixNumber < maxCount)
                    maxCount = mixNumber;
            }
            else
            {
                maxCount = 0;
            }
        }
    }
}
