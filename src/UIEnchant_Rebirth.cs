using UnityEngine;

/// <summary>
/// Rebirth (high enchant) panel of the enchant screen for one monster: name, current and next enchant.
/// </summary>
public class UIEnchant_Rebirth : MonoBehaviour
{
	public UIIcon icon_monster;
	public UILabelLocalization txt_name;
	public UILabel txt_cur_enchant;
	public UILabel txt_next_enchant;

	public void reset(Item monster)
	{
		if (monster == null || monster.tb_creature == null)
			return;
		if (icon_monster)
			icon_monster.SetTexture(monster.tb_creature);
		if (txt_name)
			txt_name.Set(monster.tb_creature.szName);
		if (txt_cur_enchant)
			txt_cur_enchant.text = "+" + monster.enchant;
		if (txt_next_enchant)
			txt_next_enchant.text = "+" + (monster.enchant + 1);
	}
}
