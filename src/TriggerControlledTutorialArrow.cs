/*
 * Shows a tutorial arrow when the current player enters, but only on the last stage or on the
 * tutorial stage. object_search_type chooses whether the arrow finds its target by the name string
 * or by the object reference. Direction, offset and scale are passed along in both cases.
 */
using UnityEngine;

public class TriggerControlledTutorialArrow : TriggerControlledBase 
{
	public enum OBJECT_SEARCH_TYPE
	{
		NAME = 0,
		OBJECT
	}
		
	public enum ARROW_DIRECTION
	{
		NONE = 0,
		UP,
		DOWN,
		LEFT,
		RIGHT,
	}

	public OBJECT_SEARCH_TYPE object_search_type;
	public string target_name;
	public GameObject target_object;
	/// <summary>
	/// Passed as an int: NONE is 0, UP 1, DOWN 2, LEFT 3 and RIGHT 4.
	/// </summary>
	public ARROW_DIRECTION arrow_direction;
	public float offset;
	public float fScale			= 1.0f;

	
	
	void OnTriggerEnter( Collider other )
	{
		if( IsPossible( other ) == false || SingletonBase<PlayerControllerMng>.Get == null || SingletonBase<PlayerControllerMng>.Get.cur == null || SingletonBase<PlayerControllerMng>.Get.cur.player == null )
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
			UIArrow ui = SingletonBase<UIMng>.Inst.OpenUI<UIArrow>(UIMng.UIID.ARROW_2, true, true);
			if( ui != null )
			{
				// Init runs before the arrow target is set.
				ui.Init();
				
				switch( object_search_type )
				{
				case OBJECT_SEARCH_TYPE.NAME:
					ui.SetArrowWithString((int)arrow_direction, offset, target_name, fScale);
					break;

				case OBJECT_SEARCH_TYPE.OBJECT:
					ui.SetArrow((int)arrow_direction, offset, target_object, fScale);
					break;
				}
			}
		}
	}
}
