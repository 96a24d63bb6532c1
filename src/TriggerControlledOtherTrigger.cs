/*
 * Arms other triggers off the current player's actions inside this zone. On entry it subscribes to
 * the character's attack or skill event by type, halts the character and clears camera, joystick
 * and UI touch input. On exit it unsubscribes, or for PLAYER_MOVE releases this object's entry in
 * the control-stop UI. A matching action calls OnTrigger(true), and Apply enables each listed
 * trigger and fires it.
 */
using UnityEngine;
using System.Collections.Generic;

public class TriggerControlledOtherTrigger : TriggerControlledBase
{
	//---------------------------------------------------------------------
	
	public enum TYPE
	{
		NONE,
		PLAYER_ATTACK,
		PLAYER_SKILL,
		PLAYER_MOVE
	}

	public TYPE type = TYPE.NONE;
	/// <summary>
	/// Only skill events from this slot fire; the default -1 matches only an event that reports
	/// slot -1.
	/// </summary>
	public int skill_slot_index = -1;

	public List<TriggerControlledBase> other_triggers = new List<TriggerControlledBase>();

	//-------------------------------------------------------------------------------------------
	void OnTriggerEnter(Collider other)
	{
		if (IsPossible(other) == false || IsCurPlayer(other) == false)
		{
			return;
		}
		
		Character character = SingletonBase<CharacterMng>.Inst.GetCharacter(other);
		if (character)
		{
			switch (type)
			{
			case TYPE.PLAYER_ATTACK:
				character.On_Attack += new Character.AttackHandler(On_Attack);
				break;
			case TYPE.PLAYER_SKILL:
				character.On_Skill += new Character.SkillHandler(On_Skill);
				break;

			}
			
			character.Idle();
			
			if (SingletonBase<CameraMng>.Get.controller)
			{
				SingletonBase<CameraMng>.Get.controller.OnPressImmediate(false);
			}
			
			if (SingletonBase<PlayerControllerMng>.Inst.info.joystic)
			{
				SingletonBase<PlayerControllerMng>.Inst.info.joystic.OnTouchEnd();
			}
			
			SingletonBase<UIMng>.Inst.RemoveTouchAll();
		}
		
	}

	//-------------------------------------------------------------------------------------------
	void OnTriggerExit(Collider other)
	{
		// Exit does not filter by IsPossible or the current player, so any character leaving with
		// a matching type is unsubscribed.
		Character character = SingletonBase<CharacterMng>.Inst.GetCharacter(other);
		if (character)
		{
			switch (type)
			{
			case TYPE.PLAYER_ATTACK:
				// Removing a fresh delegate works because C# delegate equality compares target and
				// method.
				character.On_Attack -= new Character.AttackHandler(On_Attack);
				break;
			case TYPE.PLAYER_SKILL:
				character.On_Skill -= new Character.SkillHandler(On_Skill);
				break;
			case TYPE.PLAYER_MOVE:
				RevertControl();
				break;
			}
		}
	}

	//---------------------------------------------------------------------
	
	void On_Attack( Character character )
	{
		OnTrigger(true);
	}

	//---------------------------------------------------------------------
	
	void On_Skill(Character character, int slot, int book, int combo, int index)
	{
		if (skill_slot_index == slot)
		{
			OnTrigger(true);
		}
	}

	//---------------------------------------------------------------------
	
	void RevertControl()
	{
		UIControlStop ui_control_stop = SingletonBase<UIMng>.Inst.OpenUI<UIControlStop>(UIMng.UIID.CONTROL_STOP, true, true);
		if (ui_control_stop != null )
		{
			// The UI is closed only when RevertChild accepts this object's name and
			// CalledClassCount then reports zero.
			if (ui_control_stop.RevertChild(name) && ui_control_stop.CalledClassCount() == 0)
			{
				ui_control_stop.OnClickClose();
			}
		}
	}
	
	//-------------------------------------------------------------------------------------------
	
	protected override void Apply()
	{
		for (int i = 0; i < other_triggers.Count; ++i)
		{
			other_triggers[i].enabled = true;
			other_triggers[i].OnTrigger();
		}

	}


}
