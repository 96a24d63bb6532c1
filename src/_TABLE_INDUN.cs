/*
 * Serializable row of timing, elimination-count and arena-point settings keyed by ID.
 */
using UnityEngine;

[System.Serializable]
public class _TABLE_INDUN
{
	public uint			dwID			;
	public uint			dwWaitTime		;
	public uint			dwSuperiorTime	;
	public uint			dwSuperiorTimeType;
	public uint			dwEliminate_Count;
	public uint			dwArena_Point;

	public _TABLE_INDUN()
	{
		
	}
};
