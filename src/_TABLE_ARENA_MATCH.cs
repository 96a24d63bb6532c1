/*
 * A serializable data row with an ID, rank and grade-point min/max pairs, two demotion values, an
 * icon index, a sub rank and a title.
 */
using System;

[Serializable]
public class _TABLE_ARENA_MATCH
{
	public uint dwID;

	public uint dwRank_Min;

	public uint dwRank_Max;

	public uint dwGrade_Point_Min;

	public uint dwGrade_Point_Max;

	public uint dwDeGrade_Point;

	public uint dwDeGrade_Rank;

	public uint dwIcon_index;

	public uint dwRank_Sub;

	public string szTitle;
}
