/*
 * Drives one in-game skill button: it tracks its character and skill through weak references and
 * updates the cooldown overlay, the combo count and the next-combo icon. SetSkill binds the
 * character and skill, and until then IsSkillPossible reports false. LateUpdate then greys the
 * overlay each frame whenever the character can't use the skill. SetFuction sets the press and
 * release message names the cooldown widget sends.
 */
using UnityEngine;

public class UISkillButton : MonoBehaviour
{
	public UICoolTime ui_cool_time;
	public UILabel txt_combo_remain;
	public UIIcon icon_next_skill;
	public TweenStarter tween_skill;
	public TweenStarter tween_next_skill;

	public bool activeAlways = false;
	
	/// <summary>
	/// Weak references let the character and skill be collected while the button lives; the getters
	/// then return null and IsSkillPossible reports false.
	/// </summary>
	private System.WeakReference skill_ref = null;
	private Skill skill { 
		get { return skill_ref == null ? null : skill_ref.Target as Skill; }
		set { skill_ref = new System.WeakReference(value); } }
	
	private System.WeakReference character_ref = null;
	private Character character { 
		get { return character_ref == null ? null : character_ref.Target as Character; }
		set { character_ref = new System.WeakReference(value); } }
	
	void Awake()
	{
		if (icon_next_skill) icon_next_skill.alpha = 0.0f;
	}

	void LateUpdate()
	{
		if (ui_cool_time && ui_cool_time.gameObject.activeSelf) {
			// Usable: clear leftover fill, but leave a running cooldown alone.
			if (IsSkillPossible ()) {
				if (ui_cool_time.img_cool_time && ui_cool_time.img_cool_time.fillAmount > 0.0f && ! ui_cool_time.isCoolTime) {
					ui_cool_time.img_cool_time.fillAmount = 0.0f;
				}
			} else {
				// Not usable and no cooldown running: force a full fill and make sure the overlay
				// is shown.
				if( ui_cool_time.img_cool_time && !ui_cool_time.isCoolTime ) 
				{
					if( ui_cool_time.img_cool_time.fillAmount < 1.0f )
					{
						ui_cool_time.img_cool_time.fillAmount = 1.0f;
					}
					
					if( ui_cool_time.img_cool_time.gameObject.activeSelf == false )
					{
						ui_cool_time.img_cool_time.gameObject.SetActive(true);
					}
				}
			}
		}
		
		if (txt_combo_remain && ui_cool_time) {
			// Hides the combo count while a visible cooldown plays.
			txt_combo_remain.alpha = ui_cool_time.isCoolTime && ui_cool_time.isCoolTimeVisible ? 0.0f : 1.0f;
		}
	}

	bool IsSkillPossible ()
	{
		if (character == null || skill == null)			return false;
		// Basic skills use the plain attack check; others are checked by book and combo.
		if (skill.IsBasicSkill ()) {
			return character.IsAttackPossible();
		}

		return character.IsSkillPossible (skill.book, skill.combo);
	}

	public void SetSkill ( Character _character, Skill _skill, bool active )
	{
		if (ui_cool_time == null) 
			return;
		
		character = _character;
		skill = _skill;
		// A null skill is always inactive, whatever active says.
		bool skill_activated = skill == null ? false : active;
		
		ui_cool_time.SetSkill( skill );
		// With activeAlways the object stays on, but alpha still hides it when the skill isn't
		// activated.
		ui_cool_time.gameObject.SetActive( activeAlways ? true : skill_activated );
		ui_cool_time.cachedRect.alpha = skill_activated ? 1.0f : 0.0f;
		
		if(tween_skill)	tween_skill.Execute();
	}

	public void SetNextSkill(Skill first_skill, Skill cur_skill)
	{
		// Only reacts when the current combo step differs from the first one and isn't passive.
		if (cur_skill != null && first_skill != null && cur_skill != first_skill && cur_skill.IsPassive() == false) {
			// 콤보 스킬 수정.
			if(icon_next_skill)		icon_next_skill.SetTexture ( cur_skill.tb_skill );
			if(tween_next_skill)		tween_next_skill.Execute();
			
			
			// 잠깐 이팩트 출력
			if (icon_next_skill) {
				// The appear effect is scaled to the icon's x scale.
				float scale = icon_next_skill.transform.localScale.x;
				Transform trans = icon_next_skill.transform;
				SingletonBase<FXMng>.Inst.FirePack("Fx/FxPacks/UI_NGUI/Common/fxPack_NGUI_Btn_SkillAppear_01", trans, null, Vector3.zero, Vector3.zero, scale, 2.0F,1.0f, true);
			}
			
		}
	}
	
	public void SetComboRemain(int combo_remain)
	{
		if (txt_combo_remain) {
			txt_combo_remain.text = combo_remain.ToString();
			txt_combo_remain.alpha = combo_remain <= 0 ? 0.0f : 1.0f;
		}
	}
	
	public void SetFuction(int index, int combo_index)
	{
		// combo_index 2 gives the names Skill_2 and Skill_End_2.
		string sSkillName = StringMng.Format("Skill_{0}", combo_index);
		string sSkillEndEventName = StringMng.Format("Skill_End_{0}", combo_index);
		
		ui_cool_time.PressFunctionName = sSkillName;
		ui_cool_time.UnPressFunctionName = sSkillEndEventName;
	}

	public void Hide()
	{
		if(tween_skill)			tween_skill.Stop();
		if(tween_next_skill)		tween_next_skill.Stop();
		if(ui_cool_time)		ui_cool_time.cachedRect.alpha = 0.0f;
	}
}
