/*
 * Serializable damage area row: offset, position mode, effect, damage rate, radius, timing, hit
 * limits and linked knockback and missile shooter, with helpers that read dwPosition.
 */
using UnityEngine; 


[System.Serializable]
public class _TABLE_SCOPE
{
	public uint				dwID			;
	public VECTOR3			vPosition_offset	;
	public uint				dwPosition		;
	public uint				dwFX_index		;
	public float			fDamageRate		;
	public float			fRadius			;
	public float			fTime			;
	public float			fHit_Interval	;
	public uint				dwHit_Max		;
	public uint				dwKnockback_index;
	public uint				dwMissile_shooter_index;

	/// <summary>
	/// Numbered from 0 in declaration order; the helpers cast these to uint to compare with
	/// dwPosition.
	/// </summary>
	public enum POSITION_TYPE
	{
		DEFENDER_STAY,
		DEFENDER_FOLLOW,
		ATTACKER_STAY,
		ATTACKER_FOLLOW,
	}

	public _TABLE_SCOPE()
	{
		vPosition_offset	= new VECTOR3() 	;
	}

	public bool IsDefenderStay()
	{
		return (this.dwPosition == (uint)POSITION_TYPE.DEFENDER_STAY);
	}

	public bool IsDefenderFollow()
	{
		return (this.dwPosition == (uint)POSITION_TYPE.DEFENDER_FOLLOW);
	}

	public bool IsAttackerStay()
	{
		return (this.dwPosition == (uint)POSITION_TYPE.ATTACKER_STAY);
	}

	public bool IsAttackerFollow()
	{
		return (this.dwPosition == (uint)POSITION_TYPE.ATTACKER_FOLLOW);
	}

	public bool IsDefenderPosition()
	{
		return (IsDefenderStay() || IsDefenderFollow());
	}

	public bool IsAttackerPosition()
	{
		return (IsAttackerStay() || IsAttackerFollow());
	}

	/// <summary>
	/// True for either stay mode, defender or attacker; a dwPosition above 3 matches none of the
	/// helpers.
	/// </summary>
	public bool IsStay()
	{
		return (IsDefenderStay() || IsAttackerStay());
	}
};
