/*
 * Fills one reward-item cell of a recycled list with an icon, a localized name and a count, taking
 * item IDs and counts from whichever popup package is assigned. Awake hooks UpdateReuseItem into
 * the UIReuseItem only when a table and a package source are both set. The table then calls it
 * with the table and an index, which sets the row count and redraws the cell only when its item
 * changed.
 */
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

public class UIItemIcon : MonoBehaviour
{
	public UIIcon ui_icon;
	public UILabel txt_name;
	public UILabel txt_count;
	public UIShopPackage ui_shop_package;
	public UIVIPPopup ui_vip_popup;

    public UIReuseTable ui_table;

	private uint m_ItemID;
    private uint m_ItemCount;
	

	void Awake()
    {
        if(ui_table == null)
		{
			return;
		}
		if(ui_vip_popup == null && ui_shop_package == null)
		{
			return;
		}
        UIReuseItem reuse_item = GetComponent<UIReuseItem>();
        if(reuse_item != null)
        {
            reuse_item._UpdateReuseItem = UpdateReuseItem;
        }
	}
    void UpdateReuseItem(object arg)
    {
        // The argument must be a List<object> holding the table first and a boxed int index
        // second; any other shape throws at these casts.
        List<object> arg_list = (List<object>)arg;

        ui_table = (UIReuseTable)arg_list[0];
        int i = (int)arg_list[1];

        if(ui_vip_popup != null || ui_shop_package != null)
        {
            SetRewardItemUI(i);
        }        
    }

    void SetRewardItemUI(int _index)
    {
        //****************************** 玩家奖励列表
        int itemIDListCount = 0;
		List<uint> itemids = null;
		List<uint> itemcounts = null;
		// The VIP popup's package takes priority over the shop package; with neither set, the
		// count stays 0 and the table is given zero rows.
		if(ui_vip_popup != null && ui_vip_popup.m_Package != null)
		{
			itemIDListCount = ui_vip_popup.m_Package.itemid.Count;
			itemids = ui_vip_popup.m_Package.itemid;
			itemcounts = ui_vip_popup.m_Package.itemcount;
		}
		else if(ui_shop_package != null && ui_shop_package.GetPackge() != null)
		{
			itemIDListCount = ui_shop_package.GetPackge().itemid.Count;
			itemids = ui_shop_package.GetPackge().itemid;
			itemcounts = ui_shop_package.GetPackge().itemcount;
		}

        ui_table.valuecount = itemIDListCount;
        if (itemIDListCount > 0)
		{
			if(_index < 0 || _index >= itemIDListCount)
			{
				return;
			}
            // Comparing against the cached pair skips redrawing when a recycled cell shows the
            // same entry again.
            if (m_ItemID != itemids[_index] || m_ItemCount != itemcounts[_index])
            {
                m_ItemID = itemids[_index];
                m_ItemCount = itemcounts[_index];

                Set(m_ItemID, m_ItemCount);
            }
        }
    }

    private void Set(uint itemid, uint itemcount)
	{
        Set(TableManager.Inst.m_TABLE_ITEM[itemid], itemcount, -1);
    }

	private void Set( _TABLE_ITEM tb_item, uint count)
	{
		Set(tb_item, count, -1);
	}
	
	public void Set(_TABLE_ITEM tb_item, uint count, int type)
	{
		if(tb_item == null)
		{
			return;
		}
		if(ui_icon)
		{
			ui_icon.SetTexture(tb_item);
		}
		if(txt_name)
		{
			txt_name.text = ScriptLocalization.Get(tb_item.szItemName, false, true);
		}
		// A type of -1, which both private overloads pass, shows the bare count such as "5"; any
		// type of 0 or more shows "x5".
		if(type > -1)
		{
			if(txt_count)
			{
				txt_count.text = StringMng.Format("x{0}",count);
			}
		}
		else
		{
			if(txt_count)
			{
				txt_count.text = count.ToString();
			}
		}
	}
}
