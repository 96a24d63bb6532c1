/*
 * Opens the stage-start or section-start UI on contact, but only once CameraMng has a cutscene.
 * Enter and stay both call Contact, so a collider already inside still fires once the cutscene
 * exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class TriggerControlledStageStart : TriggerControlledBase 
{		
	public UIStageStart.TYPE type;

	void OnTriggerEnter( Collider other )
	{
		Contact( other );
	}

	void OnTriggerStay( Collider other )
	{
		Contact( other );		
	}

	void Contact( Collider other )
	{
		if( IsPossible(other) == false || SingletonBase<CameraMng>.Get == null || SingletonBase<CameraMng>.Get.cutscene == null )
		{
			return;
		}

		OnTrigger( true );
	}

	protected override void Apply()
	{
		switch( type )
		{
		case UIStageStart.TYPE.STAGE_START:
			SingletonBase<UIMng>.Inst.OpenUI<UIStageStart>(UIMng.UIID.STAGE_START, false, true);
			break;
			
		case UIStageStart.TYPE.SECTION_START:
			SingletonBase<UIMng>.Inst.OpenUI<UISectionStart>(UIMng.UIID.SECTION_START, false, true);
			break;
		}
	}

	/// <summary>
	/// Returns true at the first trigger in the list whose type matches, and false for an empty
	/// list.
	/// </summary>
	public static bool IsInType( List<TriggerControlledStageStart> triggers, UIStageStart.TYPE other_type )
	{
		for( int ii = 0; ii < triggers.Count; ii++ )
		{
			if( triggers[ii].type == other_type )
			{
				return true;			
			}
		}
		
		return false;
	}
}
