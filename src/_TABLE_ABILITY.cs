/*
 * Pairs a numeric row ID with one 26-slot ability value set.
 */
using System;

[Serializable]
public class _TABLE_ABILITY
{
	public uint dwID;

	public _TABLE_ABILITY_INFO info = new _TABLE_ABILITY_INFO();
}
