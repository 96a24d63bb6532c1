/*
 * Sets the current player's camera zoom offset by how far they have walked along the box's
 * direction. Contact records the offset from start_position on enter and on each stay frame. Apply
 * turns that offset into a 0 to 1 fraction and lerps between start_zoom and end_zoom.
 */
using UnityEngine;

public class TriggerControlledDirectionCameraZoom : TriggerControlledDirectionBase
{
	public float start_zoom	= 15.0f;
	public float end_zoom	= 15.0f;
	
	//---------------------------------------------------------------------
	void OnTriggerEnter(Collider other)
	{
		Contact(other);
	}
	//---------------------------------------------------------------------
	void OnTriggerStay(Collider other)
	{
		Contact(other);
	}
	//---------------------------------------------------------------------
	void Contact(Collider other)
	{
		if (IsPossible(other) == false || box_collider == null)
		{
			return;
		}

		if (IsCurPlayer(other) == false)
		{
			return;
		}

		distance = other.transform.position - start_position;
		OnTrigger();
	}

	//---------------------------------------------------------------------

	protected override void Apply()
	{
		// Skipped while is_trigger_zoom is set or the HUD is hidden.
		if (SingletonBase<PlayerControllerMng>.Get  == null ||
		    SingletonBase<PlayerControllerMng>.Get.cur == null ||
		    SingletonBase<PlayerControllerMng>.Get.info == null ||
		    SingletonBase<PlayerControllerMng>.Get.info.is_trigger_zoom  ||  
		    SingletonBase<PlayerControllerMng>.Get.info.is_game_hud_active == false)
		{
			return;
		}

		float progress = Vector3.Dot(distance, direction.normalized);
		float percent = Mathf.Clamp01( progress / direction.magnitude );
		
		// Example: start 15, end 25 and a fraction of 0.4 give 19, which BattleCameraZoom then
		// applies.
		SingletonBase<PlayerControllerMng>.Get.info.player_zoom_offset = Mathf.Lerp(start_zoom, end_zoom, percent);
		SingletonBase<PlayerControllerMng>.Get.cur.BattleCameraZoom();
	}
}
