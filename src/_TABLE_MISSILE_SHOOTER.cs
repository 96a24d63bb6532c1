/*
 * Serializable row of launch settings for missiles: offsets, angles, slots, counts, timing, speed,
 * homing and target fields, and the missile to fire. Helpers read the flags: dwAutoAming must be
 * exactly 1, and dwType 1 and 2 mark floor and prediction kinds.
 */
using UnityEngine;

[System.Serializable]
public class _TABLE_MISSILE_SHOOTER
{
	public uint			dwID			;
	public uint			dwType			;
	public VECTOR3		vPosition_offset;
	public VECTOR3		vAngle;
	public VECTOR3		vAngle_offset;	
	public uint			dwStartSlot		;
	public uint			dwEndSlot		;
	public uint			dwAutoAming		;	
	public float		fMulti_Missile_angle;	
	public uint			dwCount			;
	public float		fPrediction_Min	;
	public float		fTime			;
	public float		fTime_Delay		;
	public float		fSpeed			;
	public float		fDistance		;
	public float		fGravity_Acceleration;
	public float		fShoot_Interval	;
	public float		fDamageRate		;
	public float		fHommingAngularSpeed;
	public uint			dwHommingTarget;
	public uint			dwDamageTarget;
	public uint			dwRemoveTarget;
	public uint			dwMissile_index	;
	
	public _TABLE_MISSILE_SHOOTER()
	{
		vPosition_offset	= new VECTOR3() 	;
		vAngle				= new VECTOR3() 	;
		vAngle_offset		= new VECTOR3() 	;
		
	}

	public bool IsAutoAming()
	{
		return this.dwAutoAming == 1 ? true : false;
	}

	/// <summary>
	/// dwType holds one value, so a row is never both a floor and a prediction missile.
	/// </summary>
	public bool IsFloorMissile()
	{
		return this.dwType == 1;
	}

	public bool IsPredictionMissle()
	{
		return this.dwType == 2;
	}
};
