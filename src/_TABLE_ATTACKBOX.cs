/*
 * A serializable hit-box row with center and size vectors, a damage rate, a start and end time,
 * and uint codes for attack direction, knockback index and attacker reaction.
 */
using System;

[Serializable]
public class _TABLE_ATTACKBOX
{
	public enum DIRECTION
	{
		BEFORE_AFTER,
		LEFT_RIGHT,
		RIGHT_LEFT,
		DOWN_UP,
		UP_DOWN,
		AFTER_BEFORE,
		NONE
	}

	public uint dwID;

	public VECTOR3 vCenter = new VECTOR3();

	public VECTOR3 vSize = new VECTOR3();

	public float fDamageRate;

	public float fStartTime;

	public float fEndTime;

	/// <summary>
	/// Stored as a raw uint; the DIRECTION values run from 0 (BEFORE_AFTER) to 6 (NONE).
	/// </summary>
	public uint dwAttackDirection;

	public uint dwKnockback_index;

	public uint dwAttackerReaction;
}
