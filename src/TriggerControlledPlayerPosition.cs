/*
 * Teleports the current player to m_target_position when they enter the trigger, by writing that
 * position onto the player's cached transform.
 */
using UnityEngine;

public class TriggerControlledPlayerPosition : TriggerControlledBase
{

	public Transform		m_target_position;
	
	//---------------------------------------------------------------------
	
	void OnTriggerEnter(Collider other)
	{
		if (IsPossible(other) == false ||
		    SingletonBase<PlayerControllerMng>.Get  == null ||
		    SingletonBase<PlayerControllerMng>.Get.cur == null ||
		    SingletonBase<PlayerControllerMng>.Get.cur.player == null)
		{
			return;
		}
		
		if (IsCurPlayer(other) == false)
		{
			return;
		}

		OnTrigger();
	}
	
	//-------------------------------------------------------------------------------------------
	
	protected override void Apply()
	{
		// Only position is copied; the player's rotation is left as it was.
		SingletonBase<PlayerControllerMng>.Get.cur.player.cached_transform.position	= m_target_position.position;
	}
}
