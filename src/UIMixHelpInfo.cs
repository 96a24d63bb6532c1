/*
 * Shows one combine recipe's result creature, its grade through StringMng.GetXCountString and its
 * localized name; with no recipe or no creature row the labels keep their text.
 */
using UnityEngine;

public class UIMixHelpInfo : MonoBehaviour
{
	public UILabel txt_grade;
	public UILabel txt_creature_name;

	public void SetData(_TABLE_COMBINE _tb_combine)
	{
		if(_tb_combine == null)
			return;
		
		_TABLE_CREATURE tb_creature = TableManager.Inst.m_TABLE_CREATURE.Find(_tb_combine.dwcombineId);

		if(tb_creature != null)
		{
			if(txt_grade)
			{
				txt_grade.text = StringMng.GetXCountString(tb_creature.dwGrade);
			}

			if(txt_creature_name)
			{
				txt_creature_name.text = I2.Loc.ScriptLocalization.Get(tb_creature.szName);
			}
		}
	}
}
