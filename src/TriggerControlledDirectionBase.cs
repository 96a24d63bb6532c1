/*
 * Turns a box trigger into a one-way path between two points, so derived triggers can measure
 * progress along it. Calc spans the box through its world-space center along one local axis picked
 * by direction_type, storing start_position, end_position and the vector between them. It runs in
 * Init and again on every gizmo draw, so the editor arrow follows edits. Derived classes fill the
 * distance field and read it together with direction in their own Apply.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[ExecuteInEditMode]
public class TriggerControlledDirectionBase : TriggerControlledBase
{
	public enum Direction
	{
		RIGHT,
		LEFT,
		UP,
		DOWN,
		FORWARD,
		BACKWARD
	}

	public BoxCollider		box_collider;

	public Direction		direction_type = Direction.FORWARD;

	protected Vector3		start_position;
	protected Vector3		end_position;

	protected Vector3		direction;
	protected Vector3		distance;

	//---------------------------------------------------------------------
	protected override void Awake()
	{
		base.Awake();
		if (box_collider == null)
		{
			box_collider = GetComponent<BoxCollider>();
		}
	}
	//---------------------------------------------------------------------

	protected override void Init ()
	{
		base.Init ();
		Calc();
	}

	//---------------------------------------------------------------------
	protected override void Apply()
	{

	}
	//---------------------------------------------------------------------
	void Calc()
	{
		if (box_collider == null)
		{
			return;
		}

		// The box center is given in local space, so it is transformed by the full transform.
		Vector3 center = transform.TransformPoint(box_collider.center);
		switch (direction_type)
		{
		case Direction.RIGHT:
			start_position	= center - box_collider.size.x * 0.5f * transform.right;
			end_position	= center + box_collider.size.x * 0.5f * transform.right;
			break;
			
		case Direction.LEFT:
			start_position	= center + box_collider.size.x * 0.5f * transform.right;
			end_position	= center - box_collider.size.x * 0.5f * transform.right;
			break;
			
		case Direction.UP:
			start_position	= center - box_collider.size.y * 0.5f * transform.up;
			end_position	= center + box_collider.size.y * 0.5f * transform.up;
			break;
			
		case Direction.DOWN:
			start_position	= center + box_collider.size.y * 0.5f * transform.up;
			end_position	= center - box_collider.size.y * 0.5f * transform.up;
			break;
			
		case Direction.FORWARD:
			start_position	= center - box_collider.size.z * 0.5f * transform.forward;
			end_position	= center + box_collider.size.z * 0.5f * transform.forward;
			break;
			
		case Direction.BACKWARD:
			start_position	= center + box_collider.size.z * 0.5f * transform.forward;
			end_position	= center - box_collider.size.z * 0.5f * transform.forward;
			break;
		}

		direction = end_position - start_position;
	}

	//---------------------------------------------------------------------

	void OnDrawGizmos()
	{
		if (!Application.isEditor)
		{
			return;
		}
		Calc();
		Debug.GizmosDrawArrow( start_position, end_position, Color.white );
	}
}
