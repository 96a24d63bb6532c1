/*
 * Serializable rows for effect tables: one gives an effect's asset path, position, scale and
 * linked sound and camera indices, the other lists assets to preload.
 */
using UnityEngine;

[System.Serializable]
public class _TABLE_FX
{
	public uint			dwID;
	public	string		path;
	public	uint		dwType;
	public	VECTOR3		vPos;
	public	float		fScale;
	public	uint		dwSound_index;
	public	uint		dwCamera_Blur_index;
	public	uint		dwCamera_Shake_index;
	
	public _TABLE_FX()
	{
		vPos = new VECTOR3();
	}
};

[System.Serializable]
public class _TABLE_FX_PRELOAD
{
	public uint			dwID;
	public	string		path;
	public	string		animator_path;

	public _TABLE_FX_PRELOAD()
	{
	}
};
