/*
 * Fills a table with the current player's materials when the window wakes, creating one UI element
 * per material and hooking its click and destroy callbacks. Clicking an element opens an item info
 * window. Each add or removal re-runs HideInventoryItemBack, so hidden placeholder backs follow
 * the element count.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class UIWakeInventory : UIBase
{
	private const int UI_MATERIAL_SIZE = 150;

    public UITable ui_material_table;
    private List<UIItem> ui_materials = new List<UIItem>();
    private List<UIItemBack> ui_material_backs = new List<UIItemBack>();

	
	// Use this for initialization
    void Awake()
    {
        m_UIID = UIMng.UIID.MONSTER_WAKE_INVENTORY;

        // init materials
        if (SingletonBase<ItemMng>.Inst.materials.ContainsKey((uint)SingletonBase<GameDataMng>.Inst.cur_player_id))
        {
            // Only materials stored under the current player's id are loaded.
            foreach (KeyValuePair<int, Item> kvp in SingletonBase<ItemMng>.Inst.materials[(uint)SingletonBase<GameDataMng>.Inst.cur_player_id])
            {
                ItemAdd(kvp.Value);
            }
        }
    }

    private void ItemAdd(Item item)
    {
        // Step 0. filter invalid character
        if (item == null || item.info.dwPlayerID != (uint)SingletonBase<GameDataMng>.Inst.cur_player_id) 
            return;

        ItemAdd(item, ui_material_table, ui_materials, UI_MATERIAL_SIZE);
        HideInventoryItemBack(ui_material_table, ui_material_backs, ui_materials.Count);
    }

    private void ItemAdd(Item _item, UITable _ui_table, List<UIItem> _ui_items, int size)
    {
        UIItem ui_item = _item.AddUI(m_UIID);
        // When AddUI returns null, nothing is tracked or parented.
        if (ui_item == null) return;
        _ui_items.Add(ui_item);

        // Without a table the element is still tracked, but it gets no size, callbacks or parent.
        if (_ui_table)
        {
            ui_item.SetSize(size);
            ui_item.On_Click = new UIItem.OnClickHandler(OnClickItem);
            ui_item.On_Destroy = new UIItem.OnDestroyHandler(OnItemDestroy);
            NGUITools.SetChild(_ui_table.gameObject, ui_item.gameObject);

            _ui_table.repositionNow = true;
        }
    }

    private void HideInventoryItemBack(UITable ui_table, List<UIItemBack> _ui_item_backs, int count)
    {
        int size = _ui_item_backs.Count;
        // The first count backs are hidden and the rest shown; with 5 backs and count 3, backs 0
        // to 2 hide and 3 to 4 show.
        int hi = Mathf.Min(count, size);
        for (int i = 0; i < hi; ++i)
        {
            if (_ui_item_backs[i] != null)
                _ui_item_backs[i].gameObject.SetActive(false);
        }
        for (int i = hi; i < size; ++i)
        {
            if (_ui_item_backs[i] == null)
                continue;
            if (_ui_item_backs[i].gameObject.activeSelf == true)
                break;  // enabled already
            _ui_item_backs[i].gameObject.SetActive(true);
        }

        if (ui_table != null)
        {
            ui_table.repositionNow = true;
        }
    }

    public void OnClickItem(UIItem ui_item)
    {
        SetInventoryItemInfo(ui_item.item);
    }

	public void SetInventoryItemInfo(Item item)
    {
		UIInventoryItemInfo comp = SingletonBase<UIMng>.Inst.OpenUI<UIInventoryItemInfo>(UIMng.UIID.INVENTORY_ITEM_INFO, true, true);
        if (comp)
        {
            comp.Set(item, UIInventoryItemInfo.OWNER.INVENTORY, transform);
        }
    }

    private void OnItemDestroy(UIItem ui_item)
    {
        // Elements without an item are ignored and stay in the list.
        if (ui_item == null || ui_item.item == null) 
            return;

        ui_materials.Remove(ui_item);

        if (ui_material_table)
        {
            ui_material_table.repositionNow = true;
        }

        // Runs after the removal, so one fewer back stays hidden.
        HideInventoryItemBack(ui_material_table, ui_material_backs, ui_materials.Count);
    }
}
