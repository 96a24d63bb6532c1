/*
 * Switches between a PVP intro view and normal play when the current player enters or stays in the
 * trigger. Apply sets the intro UI and game HUD visibility from its flags. It then either turns
 * the camera controller on and toggles its spring camera, or turns the controller off and places
 * the main camera at a fixed position and Euler rotation.
 */
using UnityEngine;

public class TriggerControlledPVPIntro : TriggerControlledBase
{
	//---------------------------------------------------------------------

	public bool	intro_active;
	public bool game_hud_active;

	public bool camera_controller_enable;

	public Vector3 camera_position;
	public Vector3 camera_rotation;

	//-------------------------------------------------------------------------------------------
	
	void OnTriggerEnter(Collider other)
	{
		Contact(other);
	}
	//-------------------------------------------------------------------------------------------
	void OnTriggerStay(Collider other)
	{
		Contact(other);
	}
	//-------------------------------------------------------------------------------------------
	void Contact(Collider other)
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
		SingletonBase<UIMng>.Inst.SetActiveUI<UIArena_PVP_Intro>(UIMng.UIID.ARENA_PVP_INTRO, intro_active, true);
		
		if (SingletonBase<PlayerControllerMng>.Inst.info.game_hud != null)
		{
			SingletonBase<PlayerControllerMng>.Inst.info.game_hud.SetActive(game_hud_active);
		}

		CameraControl controller = SingletonBase<CameraMng>.Inst.controller;
		// The spring camera is switched off and then back on, with the second argument flipped
		// between the two calls.
		if (camera_controller_enable)
		{
			controller.gameObject.SetActive(true);
			controller.SetSpringCameraEnable(false, true);
			controller.SetSpringCameraEnable(true, false);
		}
		else
		{
			controller.gameObject.SetActive(false);
			SingletonBase<CameraMng>.Inst.main.transform.position = camera_position;
			// camera_rotation holds Euler angles in degrees, converted here.
			SingletonBase<CameraMng>.Inst.main.transform.rotation = Quaternion.Euler(camera_rotation);
		}

	}
	
	//-------------------------------------------------------------------------------------------
}
