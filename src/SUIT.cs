/*
 * Serializable set-item rows; each pairs an ID with one ability info object created with the row,
 * so it is not null at construction.
 */
using UnityEngine;

[System.Serializable]
public class _TABLE_SETITEM
{
	public uint					dwID			;
	public _TABLE_ABILITY_INFO	info			= new _TABLE_ABILITY_INFO();
	
	public _TABLE_SETITEM()
	{
		
	}
};

[System.Serializable]
public class _TABLE_SETITEM_CONTROL
{
	public uint					dwID			;
	public _TABLE_ABILITY_INFO	info			= new _TABLE_ABILITY_INFO();

	public _TABLE_SETITEM_CONTROL()
	{

	}
};
