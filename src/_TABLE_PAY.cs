/*
 * Serializable payment product row: product ID, pay type and name, count, icon, prices and bonus.
 */
using UnityEngine;

[System.Serializable]
public class _TABLE_PAY
{
	public uint			dwID			;
	public string		szProductId		;
	public uint			dwPayType		;
	public string		szPayName		;
	public uint			dwPayCount		;
	public uint			dwPayIconID		;
	public float		fPayPrice		;
	public uint			dwPayPriceKRW	;
	public float		fBonus			;
	
	public _TABLE_PAY()
	{
	
	}

}
