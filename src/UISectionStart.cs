/*
 * Stage start screen set up as the section start variant under its own UI id.
 */
using UnityEngine;
using JalbeRix;

public class UISectionStart : UIStageStart {

	void Awake()
	{
		m_UIID = UIMng.UIID.SECTION_START;
		type = TYPE.SECTION_START;
	}
}
