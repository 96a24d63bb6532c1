/*
 * Holds one bool, int, float and string result slot; Init resets all four so the same object can
 * be reused.
 */
using UnityEngine;

//==========================================
// SendMessageReturnValue
//==========================================
public class SendMessageReturnValue
{
	public bool bValue;
	public int nValue;
	public float fValue;
	public string strValue = string.Empty;
	
	public void Init()
	{
		bValue = false;
		nValue = 0;
		fValue = 0.0f;
		strValue = string.Empty;
	}
}
