/*
 * Shows each siege skill's level and lets the player ask the server to level a skill up. Set runs
 * on every enable and reads the skill array from the player's siege data. Each of the three click
 * handlers passes its fixed index to LevelUp, which sends that skill's id.
 */
using UnityEngine;
using JalbeRix.Struct;

/// <summary>
/// The three siege skills with their levels; each button levels its skill up for gold and jewels.
/// </summary>
public class UISiegeSkillList : UIBase
{
	public UILabel[] txt_skill_levels;
	public UIButton[] btn_level_up;

	void Awake()
	{
		m_UIID = UIMng.UIID.SIEGE_SKILL_LIST;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		Set();
	}

	public void Set()
	{
		_SIEGEWAR_SKILL[] skills = SingletonBase<GameDataMng>.Inst.cur_player.siege_data.SiegeWarSkill;
		for (int i = 0; i < skills.Length; ++i)
		{
			if (txt_skill_levels != null && i < txt_skill_levels.Length && txt_skill_levels[i])
				txt_skill_levels[i].text = StringMng.GetLevelString(skills[i].nLevel);
			if (btn_level_up != null && i < btn_level_up.Length && btn_level_up[i])
				btn_level_up[i].isEnabled = skills[i].nSkillID != 0;
		}
	}

	void LevelUp(int index)
	{
		_SIEGEWAR_SKILL[] skills = SingletonBase<GameDataMng>.Inst.cur_player.siege_data.SiegeWarSkill;
		// The length check also covers a skill array shorter than the three buttons.
		if (index < skills.Length && skills[index].nSkillID != 0)
			SingletonBase<SocketMng>.Inst.PacketManager.Send_Siege_War_Skill(skills[index].nSkillID);
	}

	public void OnClickLevelUp0() { LevelUp(0); }
	public void OnClickLevelUp1() { LevelUp(1); }
	public void OnClickLevelUp2() { LevelUp(2); }
}
