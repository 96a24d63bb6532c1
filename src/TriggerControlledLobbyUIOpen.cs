/*
 * Opens a lobby UI state when the current player enters the trigger.
 */
using UnityEngine;

public class TriggerControlledLobbyUIOpen : TriggerControlledBase
{
	public UILobbyTop.LOBBY_STATE lobby_state;

	//-------------------------------------------------------------------------------------------
	
	void OnTriggerEnter(Collider other)
	{
		// Needs a current player with a spawned player object before the collider is checked as
		// that player.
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
		// Ends any active joystick touch before switching the lobby to lobby_state.
		if (SingletonBase<PlayerControllerMng>.Inst.info.joystic)
		{
			SingletonBase<PlayerControllerMng>.Inst.info.joystic.OnTouchEnd();
		}
		
		UILobbyTop.OnClickLobbyTopUI(lobby_state);
	}
}
