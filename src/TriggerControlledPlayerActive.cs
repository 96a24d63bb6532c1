/*
 * Shows or hides the current player's object when a collider passing IsPossible enters while a
 * current player exists; the entering collider need not be that player.
 */
using UnityEngine;

public class TriggerControlledPlayerActive : TriggerControlledBase
{

	//-------------------------------------------------------------------------------------------
	public bool m_active = false;

	//-------------------------------------------------------------------------------------------
	void OnTriggerEnter(Collider other)
	{
		if (IsPossible(other) == false ||
		    SingletonBase<PlayerControllerMng>.Get  == null ||
		    SingletonBase<PlayerControllerMng>.Get.cur == null ||
		    SingletonBase<PlayerControllerMng>.Get.cur.player == null)
		{
			return;
		}

		OnTrigger();
	}


	//-------------------------------------------------------------------------------------------

	protected override void Apply()
	{
		// The whole player GameObject follows m_active.
		SingletonBase<PlayerControllerMng>.Get.cur.player.gameObject.SetActive(m_active);
	}
}
