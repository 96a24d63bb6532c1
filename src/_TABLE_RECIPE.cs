/*
 * Serializable recipe row: slot and reset settings, four parallel material and count entries, and
 * 25 skill option IDs.
 */
using UnityEngine;

[System.Serializable]
public class _TABLE_RECIPE
{
	public uint			dwItemID;
	public uint 		dwSlotCount;
	public uint			dwResetType;
	public uint 		dwResetCost;
	public uint[] 		dwMaterial         = new uint[4];
	public uint[] 		dwMaterialCount    = new uint[4];
	public uint[] 		dwSkillOptionID    = new uint[25];

	public _TABLE_RECIPE()
	{
		

	}
};
