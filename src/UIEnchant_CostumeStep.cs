using UnityEngine;

/// <summary>
/// Costume step-up panel of the enchant screen: current and next step, the material and the gold it takes.
/// </summary>
public class UIEnchant_CostumeStep : MonoBehaviour
{
	public UILabel txt_cur_step;
	public UILabel txt_next_step;
	public UILabelLocalization txt_material_name;
	public UILabel txt_material_count;
	public UILabel txt_gold;

	public void Set(Item item, _TABLE_ITEM material, _TABLE_COSTUME_STEP tb_step)
	{
		if (item == null || tb_step == null)
			return;
		if (txt_cur_step)
			txt_cur_step.text = item.step.ToString();
		if (txt_next_step)
			txt_next_step.text = (item.step + 1).ToString();
		if (material != null)
		{
			int have = SingletonBase<ItemMng>.Inst.GetMaterialCount((uint)SingletonBase<GameDataMng>.Inst.cur_player_id, (int)material.dwID);
			if (txt_material_name)
				txt_material_name.Set(material.szItemName);
			if (txt_material_count)
				txt_material_count.text = StringMng.Format("{0}/{1}", have, tb_step.dwReqMaterial_Count);
		}
		if (txt_gold)
			txt_gold.text = tb_step.dwReqGold.ToString();
	}
}
