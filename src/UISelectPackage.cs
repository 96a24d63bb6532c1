/*
 * Package UI that registers itself under the select-package UI id on Awake.
 */
using UnityEngine;

public class UISelectPackage : UIPackage {

	
	void Awake()
	{
		m_UIID = UIMng.UIID.SELECT_PACKAGE;
	}
}
