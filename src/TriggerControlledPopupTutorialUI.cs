/*
 * Switches the player info UI into tutorial or skill prompt modes when the current player enters
 * the trigger. Apply acts only on the last stage or on the tutorial stage. The ALL type sets both
 * modes. AUTO and CHANGE set tutorial mode only. Every other type sets skill mode with the effect
 * pack, offset and scale.
 */
using UnityEngine;

public class TriggerControlledPopupTutorialUI : TriggerControlledBase
{
	public enum ePOPUP_UI_TYPE
	{
		ePOPUP_UI_TYPE_ALL = 0,
		ePOPUP_UI_TYPE_AUTO,
		ePOPUP_UI_TYPE_CHANGE,
		ePOPUP_UI_TYPE_SKILL_0,
		ePOPUP_UI_TYPE_SKILL_1,
		ePOPUP_UI_TYPE_SKILL_2,
		ePOPUP_UI_TYPE_SKILL_3,
		ePOPUP_UI_TYPE_SKILL_4,
		ePOPUP_UI_TYPE_SKILL_5,
		ePOPUP_UI_TYPE_ATTACK,
		ePOPUP_UI_TYPE_JOYSTICK,
	};	
	
	public bool b_is_start_check;
	public bool b_is_popup; 
	public bool b_use_arrow; 
	public float f_arrow_time; 	
	public bool b_is_force_touch;

	/// <summary>
	/// Passed to the info methods as an int, so ALL is 0, AUTO is 1, and the SKILL values run from
	/// 3 to 8.
	/// </summary>
	public ePOPUP_UI_TYPE e_popup_ui_type = ePOPUP_UI_TYPE.ePOPUP_UI_TYPE_AUTO;

	public csFxPack			cs_fx_pack;
	public float			f_fxScale		= 1.0f;
	public Vector3			f_fxPosOffset	= Vector3.zero;
	
	void OnTriggerEnter( Collider other )
	{
		// Bails out unless a player controller manager with a current controller and player
		// exists.
		if( IsPossible(other) == false || SingletonBase<PlayerControllerMng>.Get == null || SingletonBase<PlayerControllerMng>.Get.cur == null || SingletonBase<PlayerControllerMng>.Get.cur.player == null )
		{
			return;
		}

		if( IsCurPlayer(other) == false )
		{
			return;
		}

        OnTrigger(true);
    }

	protected override void Apply()
	{		
		if( SingletonBase<GameDataMng>.Inst.is_last_stage == true || 
			SingletonBase<GameDataMng>.Inst.stage_table_index == SingletonBase<TutorialMng>.Inst.tutorial_table_index )
		{
            // Nothing is shown if the info object is missing.
            if (SingletonBase<PlayerControllerMng>.Inst.info)
            {
                if ( e_popup_ui_type == ePOPUP_UI_TYPE.ePOPUP_UI_TYPE_ALL )
                {
                    SingletonBase<PlayerControllerMng>.Inst.info.SetUITutorialMode(b_is_popup, b_is_start_check, (int)e_popup_ui_type);
                    // In the ALL case the skill mode call leaves out the effect pack, offset and
                    // scale.
                    SingletonBase<PlayerControllerMng>.Inst.info.SetUISkillMode(b_is_popup, b_is_force_touch, b_use_arrow, f_arrow_time, (int)e_popup_ui_type);
                }
                else
                {
                    if( e_popup_ui_type == ePOPUP_UI_TYPE.ePOPUP_UI_TYPE_AUTO ||
				        e_popup_ui_type == ePOPUP_UI_TYPE.ePOPUP_UI_TYPE_CHANGE )
                    {
                        SingletonBase<PlayerControllerMng>.Inst.info.SetUITutorialMode(b_is_popup, b_is_start_check, (int)e_popup_ui_type);
                    }
                    else
                    {
                        SingletonBase<PlayerControllerMng>.Inst.info.SetUISkillMode(b_is_popup, b_is_force_touch, b_use_arrow, f_arrow_time, (int)e_popup_ui_type, cs_fx_pack, f_fxPosOffset, f_fxScale);
                    }
                }
            }
		}		
	}
}
