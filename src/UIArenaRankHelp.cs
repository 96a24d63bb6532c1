/*
 * Panel that only registers its UI id on Awake.
 */
using UnityEngine;

public class UIArenaRankHelp : UIBase {
	void Awake() {
		m_UIID = UIMng.UIID.ARENA_RANK_HELP;
	}
}
