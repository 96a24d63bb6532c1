/*
 * Boss cut-scene UI that tags itself with its UI ID and shows a name.
 */
using UnityEngine;

public class UIBossCutScene : UIBase 
{
	public UILabel		txt_name;

	void Awake()
	{
		m_UIID	= UIMng.UIID.BOSS_CUT_SCENE;
	}

	public void Set(string name)
	{
		if(txt_name)
		{
			txt_name.text = name;
		}
	}
}
