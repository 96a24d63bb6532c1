using UnityEngine;

public class UITeamFormationSkillNotice : UISkillNotice
{
	void Awake()
	{
		// Uses the TEAM_FORMATION id rather than its own.
		m_UIID = UIMng.UIID.TEAM_FORMATION;
	}
}
