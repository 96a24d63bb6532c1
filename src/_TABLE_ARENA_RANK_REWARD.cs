/*
 * A serializable reward row with a title and sixteen entries, each holding a match index, an item
 * index and a count. The constructor allocates every entry up front.
 */
using System;

[Serializable]
public class _TABLE_ARENA_RANK_REWARD
{
	[Serializable]
	public class INFO
	{
		public uint dwMatch_index;

		public uint dwItem_index;

		public uint dwItem_count;
	}

	public uint dwID;

	/// <summary>
	/// Always 16 slots, and the constructor fills each one so readers never see a null entry.
	/// </summary>
	public _TABLE_ARENA_RANK_REWARD.INFO[] infos = new _TABLE_ARENA_RANK_REWARD.INFO[16];

	public string szTitle;

	public _TABLE_ARENA_RANK_REWARD()
	{
		for (int i = 0; i < 16; i++)
		{
			this.infos[i] = new _TABLE_ARENA_RANK_REWARD.INFO();
		}
	}
}
