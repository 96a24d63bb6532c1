/*
 * Registers the skill notice under its own screen ID; UITeamFormation.OnSkillLevelUp opens it.
 */
using UnityEngine;

public class UITeamFormationSkillNotice : UISkillNotice
{
	void Awake()
	{
		m_UIID = UIMng.UIID.TEAM_FORMATION_SKILL_NOTICE;
	}
}
