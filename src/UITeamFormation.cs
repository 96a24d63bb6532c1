/*
 * Shows a scrollable list of team formations and a detail view for the selected one: its creature
 * icons, upgrade cost, next skill, upgrade state and remaining upgrade time. Awake fills
 * tb_formations from the formation table. List rows call GetTableFormation and SetFormationInfo.
 * SetFormationInfo stores the selection in tb_formation, together with the level, skill rows and
 * upgrade_time that the buttons and Update read. Update redraws the instant-finish cash and the
 * time text every frame, and a timer coroutine re-runs SetFormationInfo when the upgrade time has
 * passed.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

public class UITeamFormation : UIBase
{
	public UITeamFormationIcon[]			m_Iconcharacter;
	public UISkillInfo						ui_skill_info;
	public UILabel							txt_formation_apply;
	public UILabelSupport					txt_req_gold;
	public UILabelSupport					txt_req_jewel;
	public UILabelSupport					txt_req_cash;
	public UILabel							txt_remain_time;
	public GameObject[]						states;
	public UIButton[]						btns;
	public UIReuseTable						m_Table;

	/// <summary>
	/// Every formation row in table order; row i of m_Table shows tb_formations[i].
	/// </summary>
	List<_TABLE_FORMATION>					tb_formations				= new List<_TABLE_FORMATION>();
	/// <summary>
	/// The selected formation; the buttons, Update and the timer all act on it, and null means
	/// nothing is selected.
	/// </summary>
	_TABLE_FORMATION						tb_formation				= null;
	_TABLE_FORMATION_SKILL					tb_formation_skill			= null;
	_TABLE_FORMATION_SKILL					tb_formation_skill_next		= null;
	int										cur_level					= 0;
	int										next_level					= 0;
	bool									is_upgrade_possible			= false;

#region Template
	GameDataStruct._PLAYER_DATA				my_player	{ get { return SingletonBase<GameDataMng>.Inst.cur_player; } }
#endregion

#region Complete Remain Time
	GameDataStruct.UPGRADE_TIME				upgrade_time { get; set; }
	/// <summary>
	/// Cash to finish the upgrade at once, priced by the current-level skill row from the remaining
	/// time; 0 when no skill row is loaded.
	/// </summary>
	int										upgrade_now_cash { get { return (int)(tb_formation_skill == null ? 0 : tb_formation_skill.CalcCash(upgrade_time.remain)); } }
#endregion

	#region AWAKE
	void Awake()
	{
		m_UIID = UIMng.UIID.TEAM_FORMATION;

		AddFormationList();
	}
	#endregion

	#region ENABLE / DISABLE
	protected override void OnEnable()
	{
		base.OnEnable();

		// Re-centres the list on the applied formation each time the screen opens.
		ResetFormationInfo(true);

		//상위 UI에 Form 버튼을 보이지 않도록 셋팅
		UILobbyTop ui_lobby_top = SingletonBase<UIMng>.Get.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
		if(ui_lobby_top)
		{
			ui_lobby_top.SetActiveRight(false);
			ui_lobby_top.SetActiveJewel(true);
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		// Skips restoring the lobby top when no UIMng instance exists.
		if(SingletonBase<UIMng>.Get == null)
			return;

		//상위 UI에 Form 버튼을 보이도록 셋팅
		UILobbyTop ui_lobby_top = SingletonBase<UIMng>.Get.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
		if(ui_lobby_top)
		{
			ui_lobby_top.SetActiveRight(true);
			ui_lobby_top.SetActiveJewel(false);
		}
	}
	#endregion

	public override void OnImportantEnable(bool enabled)
	{
		base.OnImportantEnable(enabled);

		// Applies the same enabled flag to every button in btns.
		for(int i = 0; i < btns.Length; i++)
		{
			btns[i].isEnabled = enabled;
		}
	}

	#region UPDATE
	void Update()
	{
		// With nothing selected or no timer data, the cost shows 0 and the time text is cleared.
		if(tb_formation == null || upgrade_time == null)
		{
			SetSimpleNumberString(txt_req_cash, 0);
			if(txt_remain_time)
				txt_remain_time.text = string.Empty;
			return;
		}

		// In the is_normal case the label shows the total time with a cost of 0; otherwise it
		// shows remain and the cash from upgrade_now_cash.
		if(upgrade_time.is_normal)
		{
			SetSimpleNumberString(txt_req_cash, 0);
			if(txt_remain_time)
				txt_remain_time.text = StringMng.GetTimeString(upgrade_time.total);
		}
		else
		{
			SetSimpleNumberString(txt_req_cash, upgrade_now_cash);
			if(txt_remain_time)
				txt_remain_time.text = StringMng.GetTimeString(upgrade_time.remain);
		}
	}
	#endregion

	#region 리스트 & 테이블 셋팅
	void AddFormationList()
	{
		tb_formations.Clear();

		// Replaces the list with all formation rows and sizes the reuse table to match; only Awake
		// calls this, so the list stays fixed for the component's life.
		tb_formations = TableManager.Inst.m_TABLE_FORMATION.All();

		if(m_Table)
		{
			m_Table.valuecount = tb_formations.Count;
		}
	}

	void ResetTable(UIReuseTable _table, bool bReset)
	{
		if(_table != null)
		{
			if(bReset)
			{
				_table.ResetPosition();
			}
			else
			{
				_table.Reposition();
			}
		}		
	}
	#endregion
	
	#region 테이블 셋팅
	#region 테이블 셋팅
	/// <summary>
	/// With reposition true, it resets the table position, scrolls to the applied formation (or the
	/// first row if none is applied) and selects it; the row is dwID - 1, so dwID 3 scrolls to row
	/// 2. With false, it only repositions the table and refreshes the current selection.
	/// </summary>
	public void ResetFormationInfo(bool reposition)
	{
		if(reposition)
		{
			ResetTable(m_Table, true);
			
			// Only lists with more than one row take this selection step.
			if(tb_formations.Count > 1)
			{
				_TABLE_FORMATION tb_formation = my_player.GetFormationApply();
				if(tb_formation == null)
					tb_formation = tb_formations[0];
				
				if(m_Table && tb_formation != null)
				{
					m_Table.SetPosition((int)tb_formation.dwID - 1);
				}					
	
				SetFormationInfo(tb_formation);
			}
		}
		else
		{
			ResetTable(m_Table, false);
		
			SetFormationInfo(tb_formation);
		}
	}

	/// <summary>
	/// Parameterless refresh used by the expiry timer; it keeps the current selection.
	/// </summary>
	void ResetFormationInfo()
	{
		SetFormationInfo(tb_formation);
	}
	#endregion

	#region FORMATION 정보 셋팅
	public void SetFormationInfo(_TABLE_FORMATION _tb_formation)
	{
		if(my_player == null)
			return;

		// The applied-formation label is refreshed even when _tb_formation is null.
		if(txt_formation_apply)
		{
			var tb_applyFormation = my_player.GetFormationApply();
			
			if(tb_applyFormation != null)
			{
				txt_formation_apply.text = StringMng.Format(ScriptLocalization.Get("FormationApply") ,tb_applyFormation.name);
			}
			else
			{
				txt_formation_apply.text = ScriptLocalization.Get("FormationApplyNone");
			}
		}

		if(_tb_formation == null)
			return;

		tb_formation = _tb_formation;
		// IDs outside 1 to 50 stop here, after tb_formation has already been replaced.
		if(tb_formation.dwID <= 0 || tb_formation.dwID > 50)
			return;

		//	Character Image
		SetCharacterInfo();

		//Level Info
		cur_level = my_player.GetFormationLevel(tb_formation.dwID);
		upgrade_time = my_player.GetFormationUpgradeTime(tb_formation.dwID);

		is_upgrade_possible = tb_formation.IsUpgradePossible(cur_level);

		// The current skill index prices the upgrade and goes into every upgrade request; the next
		// index picks the skill previewed in ui_skill_info.
		int cur_formation_skill_index = tb_formation.GetFormationSkillIndex(cur_level);
		int nxt_formation_skill_index = tb_formation.GetNextFormationSkillIndex(cur_level);

		//	Formation Skill
		tb_formation_skill = TableManager.Inst.m_TABLE_FORMATION_SKILL.Find(cur_formation_skill_index);
		SetSimpleNumberString(txt_req_gold, tb_formation_skill == null ? 0 : (double)tb_formation_skill.dwReqGold);
		SetSimpleNumberString(txt_req_jewel, tb_formation_skill == null ? 0 : (double)tb_formation_skill.dwReqJewel);

		//	Next Formation Skill
		tb_formation_skill_next = TableManager.Inst.m_TABLE_FORMATION_SKILL.Find(nxt_formation_skill_index);
		if(ui_skill_info)
		{
			ui_skill_info.Set(tb_formation_skill_next == null ? 0 : tb_formation_skill_next.dwSkillID);
		}
		
		//Formation State
		int state = my_player.GetFormationUpgradeState(tb_formation.dwID, is_upgrade_possible);

		// Only the child whose index equals state is active, so an out-of-range state hides them
		// all.
		for(int i = 0; i < states.Length; ++i)
		{
			if(states[i])
			{
				states[i].gameObject.SetActive(state == i);
			}
		}

		//Complete state Reset
		StopAllCoroutines();

		//Compete time request
		if(upgrade_time != null && upgrade_time.remain >= 0)
		{
			// A negative remain starts no timer; otherwise the view refreshes itself after remain
			// real seconds. The StopAllCoroutines call above leaves only the latest selection's
			// timer running.
			StartCoroutine(CoroutineUtils.Chain(
				CoroutineUtils.WaitForRealSeconds(upgrade_time.remain)
				,CoroutineUtils.Do(() =>
				{
					ResetFormationInfo();
				})
			));
		}
	}

	public _TABLE_FORMATION GetTableFormation(int nIndex)
	{
		// Returns null for indexes at or past the end of the list.
		if(nIndex < tb_formations.Count)
		{
			return tb_formations[nIndex];
		}

		return null;
	}

	void SetSimpleNumberString(UILabelSupport ui_label_support, double cur_value)
	{
		if(ui_label_support)
		{
			// Update calls this every frame, so the label is restarted only when the target value
			// changes; it counts from the shown value to the new one, formatted with thousands
			// separators.
			if(ui_label_support.GetEndValue() != cur_value)
			{
				ui_label_support.Set("{0:#,##0}", 0.3f, ui_label_support.GetCurValue(), cur_value);
			}
		}
	}

	void SetCharacterInfo()
	{
		if(tb_formation == null)
			return;

		// Ten creature slots: a zero creature index hides that slot's icon, and slots without an
		// icon are skipped.
		for(int i = 0; i < 10; ++i)
		{
			if(i < m_Iconcharacter.Length && m_Iconcharacter[i] != null)
			{
				if(tb_formation.dwCreature_index[i] != 0)
				{
					m_Iconcharacter[i].SetCreatureInfo((int)tb_formation.dwCreature_index[i]);
					m_Iconcharacter[i].gameObject.SetActive(true);
				}
				else
				{
					m_Iconcharacter[i].gameObject.SetActive(false);
				}
			}
		}
	}
	#endregion
	#endregion

	#region 버튼 이벤트
	public void OnClickUpgradeStart()
	{
		// With no selection, the prompt is shown without an OK method name.
		if(tb_formation == null)
		{
			UIMessagebox.MessageBox msg = new UIMessagebox.MessageBox();
			msg.strTitle = ScriptLocalization.Get("FormationEnchant");
			msg.strMessage = StringMng.Format(ScriptLocalization.Get("FormationSelect"));
			msg.Type = UIMessagebox.TYPE.BASIC;
			msg.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
			msg.goTarget = this.gameObject;
			SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(msg);
		}
		else
		{
			UIMessagebox.MessageBox msg = new UIMessagebox.MessageBox();
			msg.strTitle = ScriptLocalization.Get("FormationEnchant");
			msg.strMessage = StringMng.Format(ScriptLocalization.Get("FormationEnchantGrade"), tb_formation.name);
			msg.Type = UIMessagebox.TYPE.BASIC;
			msg.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
			// The message box receives this method name as a string along with goTarget, so
			// renaming Send_FormationUpgrade must be matched here.
			msg.strOkFuncName = "Send_FormationUpgrade";
			msg.goTarget = this.gameObject;
			SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(msg);
		}		
	}

	public void Send_FormationUpgrade()
	{
		// All three upgrade requests send the skill index for the current level and the formation
		// ID.
		if(tb_formation != null)
		{
			SingletonBase<SocketMng>.Inst.PacketManager.Send_FormationUpgrade(tb_formation.GetFormationSkillIndex(cur_level), (int)tb_formation.dwID);
		}
	}

	public void OnClickUpgradeComplete()
	{
		if(tb_formation != null)
		{
			SingletonBase<SocketMng>.Inst.PacketManager.Send_FormationUpgradeComplete(tb_formation.GetFormationSkillIndex(cur_level), (int)tb_formation.dwID);
		}
	}

	public void OnClickUpgradeCompleteNow()
	{
		// Stops before sending when CheckCash rejects the instant-finish price.
		if(!SingletonBase<UIMng>.Inst.CheckCash(upgrade_now_cash))
			return;

		if(tb_formation != null)
		{
			SingletonBase<SocketMng>.Inst.PacketManager.Send_FormationUpgradeCompleteNow(tb_formation.GetFormationSkillIndex(cur_level), (int)tb_formation.dwID);
		}
	}

	//Notice
	public void OnSkillLevelUp(int formation_skill_index)
	{
		_TABLE_FORMATION_SKILL tb_formation_skill = TableManager.Inst.m_TABLE_FORMATION_SKILL.Find(formation_skill_index);
		if(tb_formation_skill == null)
			return;

		UITeamFormationSkillNotice ui_skill_notice = SingletonBase<UIMng>.Inst.OpenUI<UITeamFormationSkillNotice>(UIMng.UIID.TEAM_FORMATION_SKILL_NOTICE);
		if(ui_skill_notice)
		{
			ui_skill_notice.Set(tb_formation_skill.dwSkillID);
		}

		// Refreshes the current selection without scrolling the list back to its start.
		ResetFormationInfo(false);
	}
	#endregion
}
