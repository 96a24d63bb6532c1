/*
 * Fills one PvP log row in one of two layouts. SetSkill shows a skill icon, the localized skill
 * name on the left and the user's name on the right. SetKill shows the kill image, resets the icon
 * and puts the killer left and the victim right. Player names are colored by whether the player
 * belongs to the current party.
 */
using UnityEngine;

public class UIArena_PVP_LogInfo : MonoBehaviour
{
	//-------------------------------------------------------------------------
	public UILabel			txt_left = null;
	public UILabel			txt_right = null;
	public UIIcon			icon_skill = null;
	public UISprite			img_kill = null;

	public Color			color_skill = Color.white;
	public Color			color_cur_party = Color.blue;
	public Color			color_other_party = Color.red;

	//-------------------------------------------------------------------------
	private void SetTextSkill(UILabel txt, uint skill_id)
	{
		if(txt == null)
		{
			return;
		}

		// If the skill is not in the table the label is left as it was, so a recycled row keeps
		// its earlier text.
		_TABLE_SKILL tb_skill = TableManager.Inst.m_TABLE_SKILL.Find(skill_id);
		if(tb_skill == null)
		{
			return;
		}

		txt.text = I2.Loc.ScriptLocalization.Get(tb_skill.szSkillName);
		txt.color = color_skill;
	}

	private void SetTextPlayer(UILabel txt, uint player_id)
	{
		if(txt == null)
		{
			return;
		}

		// The player is looked up by first getting the team ID from GameDataMng, then by ID plus
		// team in PlayerRegister. On a failed lookup the label keeps its previous text and color.
		int team_id = SingletonBase<GameDataMng>.Inst.GetPlayerTeamID(player_id);
		Player player = SingletonBase<PlayerRegister>.Inst.GetPlayer(player_id, team_id);
		if(player == null || player.character == null)
		{
			return;
		}

		string name = player.character.info.GetUserName();
		Color color = (player.character.info.is_cur_party) ? color_cur_party : color_other_party;

		txt.text = name;
		txt.color = color;
	}

	public void SetSkill(uint skill_id, uint player_id)
	{
		if(img_kill)
		{
			img_kill.gameObject.SetActive(false);
		}

		if(icon_skill)
		{
			icon_skill.SetTextureFromSkillIndex(skill_id);
		}

		SetTextSkill(txt_left, skill_id);
		SetTextPlayer(txt_right, player_id);
	}

	public void SetKill(uint kill_player_id, uint death_player_id)
	{
		if(img_kill)
		{
			img_kill.gameObject.SetActive(true);
		}

		if(icon_skill)
		{
			icon_skill.Init();
		}

		SetTextPlayer(txt_left, kill_player_id);
		SetTextPlayer(txt_right, death_player_id);
	}
}
