/*
 * Draws one node of a skill tree, either an avatar combo skill or a guild skill, depending on
 * which Set overload ran. Each Set works out the node's level, then tints the icon, labels and add
 * button grey when the prerequisite or required level isn't met. Link stretches the connecting
 * line back to the previous node and stores it for the guild prerequisite check. OnClickPlus opens
 * the matching popup with the node's level and validity flags.
 */
using UnityEngine;

public class UISkillComboButton : MonoBehaviour
{
	public UISprite btn_add;
	public UIIcon icon_skill;
	public UISprite img_back;
	public UISprite img_line;
	public UILabel txt_level;
	public UILabel txt_req_level;

	public UISkillComboButton prev;
	
	private int level;
	private int level_max;
	private int skill_combo_index;
	private Color original_line_color;
	
	private _TABLE_SKILL tb_skill;
	private _TABLE_SKILL_POINT tb_skill_point;
	
	private _TABLE_GUILD_SKILL tb_guild_skill;
	private bool is_master;
	
	public int skill_level { get { return level; } }
	public bool is_guild_skill { get { return tb_guild_skill != null; } }
	public bool is_valid { get { return is_valid_prev_skill && is_valid_level; } }
	
	/// <summary>
	/// Guild nodes need the previous node at level 1 or more, or no previous node; avatar nodes
	/// need either required skill owned, or both requirement ids at 0.
	/// </summary>
	public bool is_valid_prev_skill
	{
		get
		{
			if (is_guild_skill) {
				return prev == null || prev.skill_level > 0;
			}
			
			if (SingletonBase<GameDataMng>.Inst.cur_player != null) {
				if (SingletonBase<GameDataMng>.Inst.cur_player.ContainsCurAvatarSkill((int)tb_skill_point.dwReqSkill_index_1) 
					|| SingletonBase<GameDataMng>.Inst.cur_player.ContainsCurAvatarSkill((int)tb_skill_point.dwReqSkill_index_2))
				{
					return true;
				}
			}
			
			return tb_skill_point.dwReqSkill_index_1 == 0 
				&& tb_skill_point.dwReqSkill_index_2 == 0;
		}
	}
	
	public bool is_valid_level
	{
		get
		{
			// The avatar level check wins when a skill point row exists; otherwise the guild level
			// is compared, and with no guild row the node counts as valid.
			if (SingletonBase<GameDataMng>.Inst.cur_avatar != null && tb_skill_point != null) {
				return SingletonBase<GameDataMng>.Inst.cur_avatar.nLevel >= tb_skill_point.dwReqLevel;
			}
			
			return tb_guild_skill == null || SingletonBase<GameDataMng>.Inst.mGuildInfoMng.mMyGuildInfo.level >= tb_guild_skill.dwReqLevel;
		}
	}

	void Awake()
	{
		if (img_line) {
			// Kept so a valid node can get its original line colour back after being greyed.
			original_line_color = img_line.color;
		}
	}

	public void Set(_TABLE_GUILD_SKILL _tb_guild_skill, bool _is_master)
	{
		tb_guild_skill = _tb_guild_skill;
		if (tb_guild_skill == null)
			return;
		
		is_master = _is_master;
		level = 0;
		if (SingletonBase<GameDataMng>.Inst.mGuildInfoMng.mMyGuildInfo.skills != null)
		{
			int nCount = SingletonBase<GameDataMng>.Inst.mGuildInfoMng.mMyGuildInfo.skills.Count;
			for(int i = 0 ; i < nCount; ++i)
			{
				// The last matching entry wins, and no match leaves level 0.
				if (SingletonBase<GameDataMng>.Inst.mGuildInfoMng.mMyGuildInfo.skills[i].skillid == tb_guild_skill.dwID) {
					level = SingletonBase<GameDataMng>.Inst.mGuildInfoMng.mMyGuildInfo.skills[i].level;
				}
			}
		}
		 
		bool valid = is_valid;		// 0 레벨 이하여도 선행/레벨제한 만족하면, 선행가지 텍스쳐변경 O

		Color new_skill_color = valid == false ? Color.gray : Color.white;
		// A non-master viewer sees any unlearned guild skill grey, even when it is valid.
		if (is_master == false && skill_level <= 0) {
			new_skill_color = Color.gray;		// 마스터가 아니면, 레벨 0 이하면 무조건 회색
		}
		
		Color new_line_color = valid == false ? Color.gray : original_line_color;
		
		if (icon_skill) {
			_TABLE_ICON iconInfo = TableManager.Inst.m_TABLE_ICON[tb_guild_skill.dwIcon];
			icon_skill.SetTexture(iconInfo);
			icon_skill.color = new_skill_color;
		}
		
		if (img_line)		img_line.color = new_line_color;
		
		if (txt_req_level) {
			txt_req_level.text = StringMng.GetLevelString( tb_guild_skill.dwReqLevel );
			txt_req_level.color = new_skill_color;
		}

		if (txt_level) {
			// Guild nodes hide the level text.
			txt_level.gameObject.SetActive(false);
			txt_level.color = new_skill_color;
		}
		
		if (btn_add) {
			btn_add.color = new_skill_color;
			NGUITools.SetActive (btn_add.gameObject, level < level_max);
		}
	}
	
	public void Set(int _skill_combo_index, int _level, _TABLE_SKILL_POINT _tb_skill_point)
	{
		tb_skill_point = _tb_skill_point;
		if (tb_skill_point == null)			return;
		
		level = _level;
		level_max = (int)tb_skill_point.dwMaxLevel;
		skill_combo_index = _skill_combo_index;

		// At level 0 the node shows the next combo entry: index 5 with level 0 looks up row 6.
		_TABLE_SKILL_COMBO tb_skill_combo = level > 0 ? TableManager.Inst.m_TABLE_SKILL_COMBO.Find( skill_combo_index ) :	TableManager.Inst.m_TABLE_SKILL_COMBO.Find (skill_combo_index + 1);
	
		if (tb_skill_combo == null)		return;
		
		tb_skill = TableManager.Inst.m_TABLE_SKILL.Find ( tb_skill_combo.dwSkill_index_1 );
		
		if (tb_skill == null)		return;
		
		bool valid = is_valid;
		
		Color new_skill_color = valid == false ? Color.gray : Color.white;
		Color new_line_color = valid == false ? Color.gray : original_line_color;
		
		if (icon_skill) {
			icon_skill.SetTexture(tb_skill);
			icon_skill.color = new_skill_color;
		}
		if (img_line)		img_line.color = new_line_color;
		
		if (txt_req_level) {
			txt_req_level.text = StringMng.GetLevelString( tb_skill_point.dwReqLevel );
			txt_req_level.color = new_skill_color;
		}
		
		if (txt_level) {
			txt_level.text = StringMng.Format("{0}/{1}", level, level_max);
			txt_level.color = new_skill_color;
		}
		
		if (btn_add) {
			btn_add.color = new_skill_color;
			NGUITools.SetActive (btn_add.gameObject, level < level_max);
		}
	}


	public void Link(UISkillComboButton prev_skill_combo_button, bool link)
	{
		if( img_line == null )
			return;
		
		// Hides the line and returns without touching prev.
		if (prev_skill_combo_button == null || link == false) {
			img_line.gameObject.SetActive(false);
			return;
		}
		
		img_line.gameObject.SetActive(true);
		
		prev = prev_skill_combo_button;
		int width_plus = img_back.width;
		
		Vector3 ppp = prev.transform.position;
		
		// Width is the world x gap to prev in local units minus one back sprite width: a gap of
		// 300 at scale 1 with a 100-wide back gives 200.
		img_line.width = (int)((transform.position - ppp).x / transform.lossyScale.x) - width_plus;
		
		// The line starts half a back width right of prev's centre, at prev.x + 50 in that
		// example.
		img_line.transform.position = new Vector3( ppp.x + width_plus * 0.5f * transform.lossyScale.x, ppp.y, ppp.z );
	}
	
	public void OnClickPlus()
	{
		if (is_guild_skill == false) {
			if (tb_skill == null || tb_skill_point == null || SingletonBase<GameDataMng>.Inst.cur_avatar == null)		return;
			
			UISkillComboInfo skillInfo = SingletonBase<UIMng>.Inst.AddUI<UISkillComboInfo>(UIMng.UIID.SKILL_COMBO_INFO);
			
			if(skillInfo)
			{
				SingletonBase<UIMng>.Inst.ParentSet(skillInfo.gameObject, SingletonBase<UIMng>.Inst.mainCamera.gameObject);
				skillInfo.gameObject.SetActive(true);
				
				// Passes this node's combo index and the next one.
				skillInfo.Set(skill_combo_index, skill_combo_index + 1);
				skillInfo.SetUI(level, level_max, (int)tb_skill_point.dwPoint, SingletonBase<GameDataMng>.Inst.cur_avatar.nSkillPoint, is_valid_prev_skill, is_valid_level, tb_skill.IsPassive(), tb_skill.IsSuperJump());
				skillInfo.ui_skill_combo_button = this;
			}
		} else {
			if (tb_guild_skill == null)		return;
			
			UISkillGuildPopup skillInfo = SingletonBase<UIMng>.Inst.OpenUI<UISkillGuildPopup>(UIMng.UIID.GUILD_SKILL_POPUP);
			if (skillInfo) {
				skillInfo.gameObject.SetActive (true);
				skillInfo.Set (tb_guild_skill, skill_level, is_master, is_valid_prev_skill, is_valid_level);
			}
		}
	}
}
