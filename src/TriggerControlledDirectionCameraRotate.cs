/*
 * Blends the camera's angles between a start pair and an end pair by how far the current player
 * has walked along the box's direction. Contact runs on enter and on every stay frame, records the
 * offset from start_position and calls OnTrigger. Apply then projects that offset onto direction
 * and drives the CameraMng controller.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TriggerControlledDirectionCameraRotate : TriggerControlledDirectionBase
{
	public float start_angle_y = 0.0f;
	public float end_angle_y = 0.0f;

	public float start_angle_x = 40.0f;
	public float end_angle_x = 40.0f;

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
		// Nothing changes while the player info flags is_trigger_rotate or the game HUD is hidden.
		if (SingletonBase<PlayerControllerMng>.Get  == null || 
		    SingletonBase<PlayerControllerMng>.Get.info == null ||
		    SingletonBase<PlayerControllerMng>.Get.info.is_trigger_rotate  ||  
		    SingletonBase<PlayerControllerMng>.Get.info.is_game_hud_active == false)
		{
			return;
		}

		float progress = Vector3.Dot(distance, direction.normalized);
		// Example: direction 10 long and the player 4 units in gives 0.4; offsets outside the box
		// clamp to 0 or 1.
		float percent = Mathf.Clamp01( progress / direction.magnitude );

		if (SingletonBase<CameraMng>.Get.controller)
		{
			float current_x = MathUtil.GetNearAngle( SingletonBase<CameraMng>.Get.controller.m_vAngle.x, start_angle_x );
			float current_y = MathUtil.GetNearAngle( SingletonBase<CameraMng>.Get.controller.m_vAngle.y, start_angle_y );

			float target_x = MathUtil.GetNearAngle( SingletonBase<CameraMng>.Get.controller.m_vAngle.x, end_angle_x );
			float target_y = MathUtil.GetNearAngle( SingletonBase<CameraMng>.Get.controller.m_vAngle.y, end_angle_y );
			
			Vector3 angle = new Vector3( Mathf.Lerp(current_x, target_x, percent),
			                            Mathf.Lerp(current_y, target_y, percent),
			                            0.0f );
			
			// Angles are rebased with MathUtil.GetNearAngle against the camera's current angle
			// before the lerp, and the blend is then set as both origin and target.
			SingletonBase<CameraMng>.Get.controller.m_vAngle_Origin = angle;
			SingletonBase<CameraMng>.Get.controller.AngleChangeInit();
			SingletonBase<CameraMng>.Get.controller.SetAngleTarget(angle);
		}
	}
}
