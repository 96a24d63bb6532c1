/*
 * A serializable data row with a clear count, a compensation type, an item index and count, and
 * four text fields.
 */
using System;

[Serializable]
public class _TABLE_ARENA_QUEST
{
	public uint dwID;

	public uint dwClear_Count;

	public uint dwCompensationType;

	public uint dwItem_index;

	public uint dwItem_Count;

	public string szTitleName;

	public string szCondition;

	public string szQuestComment;

	public string szMailComment;
}
