/*
 * Binds one on-screen player panel to a game character and keeps its cooldown button, skill slots,
 * name, level, HP, duration, kill and grade counters and aura display in step with that character.
 * Set is the single entry point: it unhooks the handlers from the previous character, stores the
 * new one behind a weak reference, hooks the new one and pushes its current values into every
 * widget. After that, the character's events drive the panel: skill and cooldown events refill the
 * five skill slots, damage and level-up redraw HP, and death or revival greys out or restores the
 * main icon.
 */
using UnityEngine;
using System;

public class UIPlayer : MonoBehaviour
{
	/// <summary>
	/// Held weakly, so the panel does not keep a character alive on its own; read it only through
	/// the character property.
	/// </summary>
	public WeakReference										character_ref			= null;

	public UICoolTime											uiCoolTime				= null;
	public UICoolTime											uiUseCoolTime			= null;
	public UICoolTime[]											uiSkillCoolTimes		= null;

	public UITable												uiTableSkillCoolTime	= null;

	public UILabelLocalization									txt_name				= null;
	public UILabel												txt_level				= null;
	public UILabel												txt_hp					= null;
	public UIProgressBar										prg_hp					= null;
	public UIFraction											ui_duration				= null;
	public UICountActiver										count_activer_kill		= null;
	public UICountActiver										count_activer_grade		= null;

	public UIAurasDisplay										ui_aura_display			= null;

	public bool													skill_table_reposition	= true;

	public Character character
	{
		get{
			// Yields null both when nothing has been set and when the referenced character has
			// been collected.
			return character_ref != null ? character_ref.Target as Character : null;
		}
		set{
			character_ref		= new WeakReference(value);
		}
	}

	void OnDestroy()
	{
		// Detaches every handler from the current character so none of its events call back into a
		// destroyed panel.
		Set(null);
	}

	/// <summary>
	/// Handlers must be removed from the old character before the field is overwritten, because
	/// afterwards the old character can no longer be reached. Passing null only detaches.
	/// </summary>
	public void Set(Character other_character)
	{
		if(character)
		{
			character.On_Skill					-= On_Skill;
			character.info.skill_list.On_Cancel	-= On_SkillInit;
			character.info.skill_list.On_CoolTimeInit -= On_SkillInit;
			character.info.aura_list.On_Add		-= On_AuraAdd;
			character.info.aura_list.On_Remove	-= On_AuraRemove;
			character.On_LevelUp				-= On_LevelUp;
			character.On_Damage					-= On_Damage;
			character.On_Revive					-= On_Revive;
			character.On_Die					-= On_Die;

			if(SingletonBase<ItemMng>.Get)
			{
				// The siege item events are indexed by player id and serial, so removal only
				// matches if these are the same values that were used when subscribing.
				uint	player_id	= (uint)character.info.player_id;
				int		serial		= (int)character.info.serial;

				// Ordnance is tested first, so a character flagged as both ordnance and servant is
				// only registered with the ordnance event.
				if(character.info.is_ordnance)			{ SingletonBase<ItemMng>.Get.On_ChangePostSiegeOrdnance[player_id, serial]	-= On_ChangePostSiege; }
				else if(character.info.is_servant)		{ SingletonBase<ItemMng>.Get.On_ChangePostSiegeServant[player_id, serial]	-= On_ChangePostSiege; }
			}
		}

		character		= other_character;

		if(character)
		{
			character.On_Skill					+= On_Skill;
			character.info.skill_list.On_Cancel	+= On_SkillInit;
			character.info.skill_list.On_CoolTimeInit += On_SkillInit;
			character.info.aura_list.On_Add		+= On_AuraAdd;
			character.info.aura_list.On_Remove	+= On_AuraRemove;
			character.On_LevelUp				+= On_LevelUp;
			character.On_Damage					+= On_Damage;
			character.On_Revive					+= On_Revive;
			character.On_Die					+= On_Die;

			if(SingletonBase<ItemMng>.Get)
			{
				uint	player_id	= (uint)character.info.player_id;
				int		serial		= (int)character.info.serial;

				if(character.info.is_ordnance)			{ SingletonBase<ItemMng>.Get.On_ChangePostSiegeOrdnance[player_id, serial]	+= On_ChangePostSiege; }
				else if(character.info.is_servant)		{ SingletonBase<ItemMng>.Get.On_ChangePostSiegeServant[player_id, serial]	+= On_ChangePostSiege; }
			}

			SetName				(character.info.GetCharacterNameLocalization((uint)character.info.player_id));
			SetLevel			((uint)character.info.dwLevel);
			SetHP				(character.info.ability.hp, character.info.ability.hp_max);
			SetAlive			(character.info.ability.hp_percent);
			SetGrade			(character.info.tb_creature.dwGrade);
			SetImage			(character.info.tb_creature);
			SetDuration			(character.info.duration, character.info.duration_cost, character.info.duration_max);
			SetAuraDisplay		(character);

			// The use-time and cooldown overlays and the slot visibility are set before the slots
			// are filled with their skills.
			SetUseTime();
			SetCoolTime();
			SetActiveSkill();
			On_SkillInit();
		}
	}

	void On_Skill(Character defender, int slot, int book, int combo, int index)
	{
		if(character == null)		return;
		if(character != defender)	return;
		if(character.info.skill_list == null)	return;

		// Only five slots exist, so the slot number wraps; for example slot 7 refreshes slot 2.
		slot = slot % 5;

		Skill skill = character.info.skill_list.GetSelectedNextSkill(slot);
		SetSkill(slot, skill);
	}

	void On_SkillInit()
	{
		if(character == null)	return;

		// Refreshes all five slots at once; this is used for the initial fill and whenever the
		// skill list cancels or resets its cooldowns.
		for(int i = 0; i < 5; ++i)
		{
			Skill skill = character.info.skill_list.GetSelectedNextSkill(i);
			SetSkill(i, skill);
		}
	}

	public void On_AuraAdd(Character attacker, Character defender, Aura aura)
	{
		SetAuraDisplay(defender);
	}

	public void On_AuraRemove(Character attacker, Character defender, Aura aura)
	{
		SetAuraDisplay(defender);
	}

	public void On_LevelUp(Character defender)
	{
		if(character == defender)
		{
			// The level-up effect plays only while the character's own object is inactive in the
			// hierarchy.
			if(defender.gameObject.activeInHierarchy == false)
				LevelUp();

			SetLevel((uint)defender.info.dwLevel);
			SetHP	(defender.info.ability.hp, defender.info.ability.hp_max);
		}
	}

	public void On_Damage(Character defender, Character attacker, int damage)
	{
		if(character == defender)
		{
			SetHP(character.info.ability.hp, character.info.ability.hp_max);
		}
	}

	void On_Die(Character defender, Character attacker)
	{
		if(character == defender)
		{
			SetDie();
		}
	}

	public void On_Revive(Character defender)
	{
		if(character == defender)
		{
			SetRevive();
		}
	}

	void On_ChangePostSiege(Item item)
	{
		SetDuration(item.duration, item.duration_cost, item.duration_max);
	}

	public bool IsCoolTime()
	{
		return uiCoolTime.isCoolTime;
	}

	public void InitCoolTime()
	{
		if(uiCoolTime)
		{
			uiCoolTime.SetCoolTime(0.0f);
		}
	}

	public void SetCoolTime()
	{
		if(uiCoolTime && character)
		{
			uiCoolTime.SetTime((float)character.info.cool_time_start, (float)character.info.cool_time_end);
		}
	}

	public void SetImage(_TABLE_CREATURE tb_creature)
	{
		if(uiCoolTime)
		{
			uiCoolTime.SetImage(tb_creature.dwIcon_index);
		}
	}

	public void OnPressImmediate()
	{
		if(uiCoolTime)
		{
			uiCoolTime.OnPress(true);
		}
	}

	public void SetUseTime()
	{
		if(uiUseCoolTime && character)
		{
			uiUseCoolTime.SetTime((float)character.info.use_time_start, (float)character.info.use_time_end);

			// The use-time overlay is visible only during use time, and only while the character
			// is neither cooling down nor dead.
			uiUseCoolTime.gameObject.SetActive(				character.info.IsUseTime() &&
															   !character.info.IsCoolTime() &&
															   !character.IsDie());
		}
	}

	public void SetSkill(int index, Skill skill)
	{
		// Indices outside the slot array are ignored, as are empty array entries.
		if(Util.IsOutOfIndex(uiSkillCoolTimes.Length, index) == false)
		{
			if(uiSkillCoolTimes[index])
			{
				uiSkillCoolTimes[index].SetSkill(skill);
			}
		}
	}

	void SetActiveSkill()
	{
		if(character == null)
			return;

		for(int i = 0; i < 5; ++i)
		{
			Skill skill = character.info.skill_list.GetSelectedNextSkill(i);

			// A slot is visible only for a summon-type character that is within its use time and
			// has a next skill in that slot.
			SetActiveSkill(i, character.IsSummonType() &&
							  character.info.IsUseTime() && skill != null);
		}
	}

	public void SetActiveSkill(int index, bool active)
	{
		if(Util.IsOutOfIndex(uiSkillCoolTimes.Length, index) == false)
		{
			if(uiSkillCoolTimes[index])
			{
				uiSkillCoolTimes[index].gameObject.SetActive(active);
			}
		}

		// Reposition Skill Table
		if(uiTableSkillCoolTime && skill_table_reposition)
		{
			// Requested on every call unless skill_table_reposition has been turned off.
			uiTableSkillCoolTime.repositionNow = true;
		}
	}

	public void SetName(string name)
	{
		if(txt_name)
		{
			txt_name.Set(name, false);
		}
	}

	public void SetName(UILabelLocalization.TEXT text)
	{
		if(txt_name)
		{
			txt_name.Set(text);
		}
	}

	public void SetLevel(uint level)
	{
		if(txt_level)
		{
			txt_level.text		= level.ToString();
		}
	}

	public void SetHP(int hp, int hp_max)
	{
		if(txt_hp)
		{
			txt_hp.text			= StringMng.GetFractionString(hp, hp_max);
		}
		if(prg_hp)
		{
			// Gives the bar fill ratio; for example hp 30 of hp_max 120 gives 0.25.
			prg_hp.value		= (float)hp / (float)hp_max;
		}
	}

	public void SetDuration(int duration, uint duration_cost, uint duration_max)
	{
		if(ui_duration)
		{
			ui_duration.Set(duration, (int)duration_max);
		}
	}

	public void SetKill(uint kill)
	{
		if(count_activer_kill)
		{
			count_activer_kill.Set(kill);
		}
	}

	public void SetGrade(uint grade)
	{
		if(count_activer_grade)
		{
			count_activer_grade.Set(grade);
		}
	}

	public void SetAuraDisplay(Character character)
	{
		if(ui_aura_display)
		{
			ui_aura_display.Set(character);
		}
	}

	public void SetAlive(float hp_percent)
	{
		// Any positive percentage counts as alive; zero or a negative value takes the death path.
		if(0.0f < hp_percent)
		{
			SetRevive();
		}
		else
		{
			SetDie();
		}
	}

	public void SetRevive()
	{
		// Clears any running cooldown before showing the overlay again, so a revived character
		// starts ready.
		if(uiCoolTime == null)		return;

		InitCoolTime();

		// Normal
		uiCoolTime.SetCoolTimeVisible(true);

		if(uiCoolTime.img_main)			uiCoolTime.img_main.color		= Color.white;
		if(uiCoolTime.texture_main)		uiCoolTime.texture_main.color	= Color.white;
	}

	public void SetDie()
	{
		if(uiCoolTime == null)		return;

		// Dead characters are drawn at a quarter brightness in each colour channel with full
		// opacity, and their cooldown overlay is hidden.
		float			unable_val	= 0.25f;
		Color			color		= new Color(unable_val, unable_val, unable_val, 1.0f);

		uiCoolTime.SetCoolTimeVisible(false);

		if(uiCoolTime.img_main)			uiCoolTime.img_main.color		= color;
		if(uiCoolTime.texture_main)		uiCoolTime.texture_main.color	= color;
	}

	public void FxFire()
	{
		if(uiCoolTime)
		{
			uiCoolTime.FxFire();
		}
	}

	public void LevelUp()
	{
		// Fx Fire
		FxFire();
	}

	public void SetEnableCollider(bool enable)
	{
		if(collider)
		{
			collider.enabled = enable;
		}
	}

	public void resetSkillTablePos (Vector3 resetPos)
	{
		if (uiTableSkillCoolTime != null)
			uiTableSkillCoolTime.gameObject.transform.position = resetPos;
	}

	public void OnClickChangePlayerController()
	{
		// Ignored when there is no character or when it is dead; otherwise control switches to
		// that character's player and team.
		if(character == null)
			return;

		if(character.IsDie())
			return;

		SingletonBase<PlayerControllerMng>.Inst.ChangeCurPlayerController((uint)character.info.player_id,
		                                                                  (int)character.info.team_id);
	}
}
