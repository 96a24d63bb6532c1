/*
 * A serializable data row keyed by class and zone type, holding additive and multiplicative
 * attack, defence and HP values.
 */
using System;

[Serializable]
public class _TABLE_ABILITY_CORRECTION
{
	public uint dwID;

	public uint dwClass;

	public uint dwZoneType;

	public float fAdd_Attack;

	public float fAdd_Defence;

	public float fAdd_HP;

	public float fMul_Attack;

	public float fMul_Defence;

	public float fMul_HP;
}
