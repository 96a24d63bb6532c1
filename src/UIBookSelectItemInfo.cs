/*
 * Detail panel for the entry selected in the book. It shows either an item's name, soul grade and
 * ability value, or a monster's icon, skills and attack, defence and HP. The equip and unequip
 * buttons act through the UIMonsterBook screen and swap visibility so that only the action that
 * applies is shown.
 */
using UnityEngine;
using I2.Loc;

public class UIBookSelectItemInfo : MonoBehaviour
{
	public UIIcon[]					icon_skills;
	public UILabelLocalization[]	txt_skill_command;
	public UILabelSupport			txt_attack;
	public UILabelSupport			txt_defence;
	public UILabelSupport			txt_hp;
	public UITable					ui_table;

	public UIIcon					ui_icon;
	public UILabelLocalization		txt_item_name;
	public UIItemSoulGrade			itemsoulgrade;
	public UILabelLocalization		txt_item_abillity_title;
	public UILabelSupport			txt_item_abillity;
	public UILabelSupport			txt_item_opt;

	public UIButton					ui_equip_btn;
	public UIButton					ui_unequip_btn;

	_TABLE_ITEM						tb_item;
	_TABLE_CREATURE					tb_creatrue;

	/// <summary>
	/// The title follows the equip type: 1 gives ATK, 2 gives DEF and 3 gives HP; other types leave
	/// the title unchanged.
	/// </summary>
	void LocalizeText()
	{
		if(tb_item == null)
			return;

		if( txt_item_name )
		{
			txt_item_name.Set(tb_item.szItemName);
		}

		switch(tb_item.dwEquipType)
		{
		case 1:		// 무기.
			if(txt_item_abillity_title)
				txt_item_abillity_title.Set("ATK");
			break;

		case 2:		// 방어구.
			if(txt_item_abillity_title)
				txt_item_abillity_title.Set("DEF");
			break;

		case 3:		// 장신구.
			if(txt_item_abillity_title)
				txt_item_abillity_title.Set("HP");
			break;
		}
	}

	public void Set(_TABLE_ITEM _tb_item, bool isEquip)
	{
		if(_tb_item == null)
			return;

		// Stored before the helpers run, because LocalizeText and the equip-type switch in
		// SetItemAbility read this field rather than the argument.
		tb_item			= _tb_item;

		SetBtnState(isEquip);
		SetItemAbility(tb_item);
	}

	public void Set(_TABLE_CREATURE _tb_creature, Ability _ability)
	{
		if(_tb_creature == null)
			return;

		tb_creatrue	= _tb_creature;

		SetMonsterAbility(tb_creatrue, _ability);
	}

	/// <summary>
	/// Exactly one button shows: equip when the item is not equipped, unequip when it is.
	/// </summary>
	public void SetBtnState(bool isEquip)
	{
		if(ui_equip_btn)
			ui_equip_btn.gameObject.SetActive( !isEquip );

		if(ui_unequip_btn)
			ui_unequip_btn.gameObject.SetActive( isEquip );
	}

	/// <summary>
	/// Blanks every skill icon and text so that slots without a skill do not keep the previous
	/// monster's skill.
	/// </summary>
	void InitMonsterSkill()
	{
		for (int i = 0; i < icon_skills.Length; ++i)
		{
			if (icon_skills[i])
				icon_skills[i].Init(true);
		}

		for (int i = 0; i < txt_skill_command.Length; ++i)
		{
			if (txt_skill_command[i])
				txt_skill_command[i].Set(string.Empty);
		}
	}
	
	public void SetMonsterAbility(_TABLE_CREATURE _tb_creature, Ability _ability)
	{
		if(_tb_creature == null)
			return;
		
		if( ui_icon )
		{
			ui_icon.SetTexture(_tb_creature);
		}

		InitMonsterSkill();

		// Requests at most as many skill indexes as there are icons; each slot is still
		// bounds-checked against both arrays, and a missing skill leaves its slot blank.
		uint	[]skill_table_indexs	= _tb_creature.GetMonsterSkillIndexForUI(icon_skills.Length);
		
		for(int count = 0; count < skill_table_indexs.Length; ++count)
		{
			_TABLE_SKILL	tb_skill	= TableManager.Inst.m_TABLE_SKILL.Find(skill_table_indexs[count]);
			
			if(tb_skill == null)
				continue;
			
			if(count < txt_skill_command.Length && txt_skill_command[count])
			{
				string	text;

				// Passive skills use the SkillPassive format with no cooldown; active skills add
				// fCoolTime through SkillCoolTime.
				if( tb_skill.IsPassive() )
					text = StringMng.Format( ScriptLocalization.Get("SkillPassive"), ScriptLocalization.Get(tb_skill.szSkillName), ScriptLocalization.Get(tb_skill.szDescription) );
				else
					text = StringMng.Format( ScriptLocalization.Get("SkillCoolTime"), ScriptLocalization.Get(tb_skill.szSkillName), tb_skill.fCoolTime, ScriptLocalization.Get(tb_skill.szDescription) );

				txt_skill_command[count].Set(text);
			}
			
			if(count < icon_skills.Length && icon_skills[count])
			{
				icon_skills[count].SetTexture(tb_skill);
			}
		}
		
		SetCharacterAbility(_ability);

		// The text lengths have changed, so the table is asked to lay out again.
		if(ui_table)
			ui_table.repositionNow = true;
	}
	
	public void SetItemAbility(_TABLE_ITEM _tb_item)
	{
		if(_tb_item == null)
			return;

		LocalizeText();

		if(itemsoulgrade)
			itemsoulgrade.SetItemSoulGrade(_tb_item);

		_TABLE_ITEM_ABILITY		tb_set	= TableManager.Inst.m_TABLE_ITEM_ABILITY[_tb_item.dwItem_Ability_index];

		if(tb_set != null)
		{
			float	val	= 0.0f;

			// The ability value index depends on equip type: 1 reads value[1], 2 reads value[2]
			// and 3 reads value[0]; other types show 0.
			switch(tb_item.dwEquipType)
			{
			case 1:		// 무기.
				val	= tb_set.info.value[1];
				break;

			case 2:		// 방어구.
				val	= tb_set.info.value[2];
				break;

			case 3:		// 장신구.
				val	= tb_set.info.value[0];
				break;
			}

			if(txt_item_abillity)
			{
				// {0:F0} formats the value with no decimal places.
				txt_item_abillity.Set("{0:F0}", 0.5f, txt_item_abillity.GetCurValue(), val);
			}
		}

		if(txt_item_opt)
		{
			// The option value steps with required soul: 1–2 give 1, 3–4 give 2 and 5–7 give 3;
			// other levels leave the label as it was.
			switch(_tb_item.dwReqSoul)
			{
			case 1:
			case 2:
				txt_item_opt.Set("{0:F0}", 0.5f, txt_item_opt.GetCurValue(), 1);
				break;
			case 3:
			case 4:
				txt_item_opt.Set("{0:F0}", 0.5f, txt_item_opt.GetCurValue(), 2);
				break;
			case 5:
			case 6:
			case 7:
				txt_item_opt.Set("{0:F0}", 0.5f, txt_item_opt.GetCurValue(), 3);
				break;
			}
		}

		if(ui_icon)
		{
			ui_icon.SetTexture(_tb_item);
		}
	}
	
	void SetCharacterAbility(Ability _ability)
	{
		if(_ability == null)
			return;
		
		if(txt_attack)
		{
			txt_attack.Set("{0:F0}", 0.5f, txt_attack.GetCurValue(), _ability.damage);
		}

		if(txt_defence)
		{
			txt_defence.Set("{0:F0}", 0.5f, txt_defence.GetCurValue(), _ability.defence);
		}

		if(txt_hp)
		{
			txt_hp.Set("{0:F0}", 0.5f, txt_hp.GetCurValue(), _ability.hp_max);
		}
	}

	/// <summary>
	/// Unequips the item before equipping it, and then shows the unequip button.
	/// </summary>
	public void OnClickEquip()
	{
		UIMonsterBook	ui_monster_book	= SingletonBase<UIMng>.Inst.GetUI<UIMonsterBook>(UIMng.UIID.MONSTERBOOK);
		if(ui_monster_book)
		{
			ui_monster_book.UnEquip(tb_item);
			ui_monster_book.Equip(tb_item);
		}
		SetBtnState(true);
	}

	public void OnClickUnEquip()
	{
		UIMonsterBook	ui_monster_book	= SingletonBase<UIMng>.Inst.GetUI<UIMonsterBook>(UIMng.UIID.MONSTERBOOK);
		if(ui_monster_book)
		{
			ui_monster_book.UnEquip(tb_item);
		}
		SetBtnState(false);
	}
}
