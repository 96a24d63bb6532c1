/*
 * Reuses the siege team-setting screen for guild war, siege mode off.
 */
using UnityEngine;

public class UIGuildwarTeamSetting : UISiegeTeamSetting {

	// Use this for initialization
	void Awake () {
		m_UIID = UIMng.UIID.GUILDWAR_TEAM_SETTING;
		is_siege = false;
		
		SetDelegate(true);
	}
	
}
