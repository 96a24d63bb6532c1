/*
 * Damped spring integrator for camera movement, angle and zoom, each keeping its own velocity
 * between calls. It also keeps an enabled flag that can be saved and restored, plus the positions
 * recorded when the spring is switched off.
 */
using UnityEngine;

[System.Serializable]
public class SpringCameraInfo
{
	[HideInInspector]
	public bool enabled_original = false;
	public bool enabled = false;

	public bool enabled_move_trans = true;
	public bool enabled_angle_trans = true;
	public bool enabled_zoom_trans = true;

	public float stiffness              = 1800f;
	public float damping                = 600f;
	public float mass                   = 50f;
	public Vector3 disable_at_pos_calc  = Vector3.zero;
	public Vector3 disable_at_pos_target = Vector3.zero;

	private Vector3 move_velocity = Vector3.zero;
	private Vector3 angle_velocity = Vector3.zero;
	private float zoom_velocity = 0f;

	/// <summary>
	/// Uses force = -stiffness*stretch - damping*velocity, updates the velocity, then returns this
	/// step's displacement. With stretch 1, velocity 0 and dt 0.02: acceleration is -36, velocity
	/// becomes -0.72, and the result is -0.0144. A zero stretch returns zero and leaves the stored
	/// velocity unchanged.
	/// </summary>
	public Vector3 ClacMoveVelocity(Vector3 stretch, float deltaTime)
	{
		if(deltaTime <= 0f || stretch == Vector3.zero)
			return Vector3.zero;
		
		Vector3 force = -stiffness * stretch - damping * move_velocity;
		Vector3 acceleration = force / mass;
		
		move_velocity += acceleration * deltaTime;
		return move_velocity * deltaTime;
	}
	
	public Vector3 CalcAngleVelocity(Vector3 stretch, float deltaTime)
	{
		if(deltaTime <= 0f || stretch == Vector3.zero)
			return Vector3.zero;

		Vector3 force = -stiffness * stretch - damping * angle_velocity;
		Vector3 acceleration = force / mass;

		angle_velocity += acceleration * deltaTime;
		return angle_velocity * deltaTime;
	}
	
	public float CalcZoomVelocity(float stretch, float deltaTime)
	{
		if(deltaTime <= 0f || stretch == 0f)
			return 0f;

		float force = -stiffness * stretch - damping * zoom_velocity;
		float acceleration = force / mass;
		
		zoom_velocity += acceleration * deltaTime;
		return zoom_velocity * deltaTime;
	}

	public void MoveVelocityZero()
	{
		move_velocity = Vector3.zero;
	}
	
	public void AngleVelocityZero()
	{
		angle_velocity = Vector3.zero;
	}
	
	public void ZoomVelocityZero()
	{
		zoom_velocity = 0f;
	}
	
	public void EnabledSave()
	{
		enabled_original = enabled;
	}
	
	public void EnabledRevert()
	{
		enabled = enabled_original;
	}
	
	/// <summary>
	/// Returns false when nothing changes. Disabling always records both positions, and an
	/// immediate disable also zeroes all three velocities.
	/// </summary>
	public bool SetEnable(bool _enabled, bool immediate, Vector3 at_pos_calc, Vector3 at_pos_target)
	{
		if( enabled == _enabled)
			return false;
		
		enabled = _enabled;
		
		if( !enabled)
		{
			if( immediate)
			{
				MoveVelocityZero();
				AngleVelocityZero();
				ZoomVelocityZero();
				
				disable_at_pos_calc = at_pos_calc;
				disable_at_pos_target = at_pos_target;
			}
			else
			{
				disable_at_pos_calc = at_pos_calc;
				disable_at_pos_target = at_pos_target;
			}
		}
		
		return true;
	}
}
