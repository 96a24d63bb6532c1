/*
 * Set shows one material row from the item table and compares the owned count with the count
 * needed.
 */
using UnityEngine;

/// <summary>
/// One awakening material: icon, name and owned/needed count; isEnableWake tells whether enough is owned.
/// </summary>
public class UIWakeMaterial : MonoBehaviour
{
	public UIIcon icon_item;
	public UILabelLocalization txt_name;
	public UILabel txt_count;

	public bool isEnableWake { get; private set; }

	public void Set(uint item_index, uint need)
	{
		_TABLE_ITEM tb_item = TableManager.Inst.m_TABLE_ITEM.Find(item_index);
		// An unknown item or a need of 0 hides the row and counts as satisfied, so it does not
		// hold awakening back.
		gameObject.SetActive(tb_item != null && need > 0);
		if (tb_item == null || need == 0)
		{
			isEnableWake = true;
			return;
		}
		int have = SingletonBase<ItemMng>.Inst.GetMaterialCount((uint)SingletonBase<GameDataMng>.Inst.cur_player_id, (int)item_index);
		isEnableWake = have >= need;
		if (icon_item)
			icon_item.SetTexture(tb_item);
		if (txt_name)
			txt_name.Set(tb_item.szItemName);
		if (txt_count)
		{
			txt_count.text = StringMng.Format("{0}/{1}", have, need);
			// Example: 3 owned of 5 needed shows "3/5" in red, with isEnableWake false.
			txt_count.color = isEnableWake ? Color.white : Color.red;
		}
	}
}
