/*
 * Serializable loot rows: a loot row holds three slots of group index and rate, and a loot group
 * holds money bounds and rate plus 40 item slots of index, count and rate.
 */
using UnityEngine;

[System.Serializable]
public class _TABLE_LOOT
{
	[System.Serializable]
	public class INFO
	{
		public uint		group_index		;
		public uint		rate			;

		public INFO()
		{
            
        }
	};

    public uint			dwID			;
	public	INFO[]		info;

	public _TABLE_LOOT()
	{
		// Every slot is created up front so none is null after construction.
		info = new INFO[3];

		for(int i = 0; i < 3; ++i)
		{
			info[i] = new INFO();
		}
	}
};

[System.Serializable]
public class _TABLE_LOOT_GROUP
{

    [System.Serializable]
    public class ITEM_INFO
    {
        public uint dwIndex;
        public uint dwCount;
        public uint dwRate;

        public ITEM_INFO() { }
    }

    public uint			dwID			;
	public uint			dwMoneyMin		;
	public uint			dwMoneyMax		;
	public uint			dwMoneyRate		;
	public ITEM_INFO[]  Item_Info;

	public _TABLE_LOOT_GROUP()
	{
        Item_Info = new ITEM_INFO[40];

        for (int i = 0; i < 40; ++i)
        {
            Item_Info[i] = new ITEM_INFO();
        }
    }
};
