/*
 * Serializable icon row: an ID with an atlas path and name.
 */
using UnityEngine;

[System.Serializable]
public class _TABLE_ICON
{
	public uint			dwID;
	public string		szatlaspath;
	public string		name;

	public _TABLE_ICON()
	{
		
	}
};
