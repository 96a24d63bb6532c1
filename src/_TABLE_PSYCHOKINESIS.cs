/*
 * Serializable row linking an ID to a knockback index and damage rate.
 */
using UnityEngine;


[System.Serializable]
public class _TABLE_PSYCHOKINESIS
{
	public uint				dwID					;
	public	uint		    dwKnockback_index		;
	public float			fDamageRate			;

	public _TABLE_PSYCHOKINESIS()
	{

	}

};
