/*
 * Serializable minimap row: a texture path and four corner positions, each created with the row so
 * none is null.
 */
using UnityEngine;

[System.Serializable]
public class _TABLE_MINI_MAP
{
	public uint			dwID			;
	public	string		szPathTexture	;

	public	VECTOR3		vPosition_LT;
	public	VECTOR3		vPosition_RT;
	public	VECTOR3		vPosition_LB;
	public	VECTOR3		vPosition_RB;
	
	public _TABLE_MINI_MAP()
	{
		vPosition_LT	= new VECTOR3() 	;
		vPosition_RT	= new VECTOR3() 	;
		vPosition_LB	= new VECTOR3() 	;
		vPosition_RB	= new VECTOR3() 	;
	}
};
