/*
 * One reusable row of the formation list. The reuse table calls UpdateReuseItem with the table and
 * a row index. The row then fetches that formation from UITeamFormation and draws its name, the
 * player's current skill for it, its upgrade state and a refresh timer. Clicking the row hands the
 * same formation to UITeamFormation as the selection.
 */
using UnityEngine;
using System.Collections.Generic;

public class UITeamFormationPannel : MonoBehaviour
{
	int							m_Index;
	
	public UITeamFormation		m_UiTeamFormation;

	public UILabel				m_Title;
	public UISkillInfo			ui_skill_info;
	public GameObject[]			states;

	//ITable
	UIReuseTable				mTable;

	//Formation Template
	_TABLE_FORMATION			tb_formation =			null;

	#region AWAKE
	void Awake()
	{
		UIReuseItem item = GetComponent<UIReuseItem>();
		
		if(item != null)
		{
			// Registers UpdateReuseItem so the table can bind this row to a new index.
			item._UpdateReuseItem = new UIReuseItem.UpdateReuseItem(UpdateReuseItem);		
		}
	}
	#endregion

	#region UPDATE RESUE ITEM
	public void UpdateReuseItem(object arg)
	{
		// arg is a list holding the table at index 0 and the row index at index 1.
		List<object> arglist = (List<object>)arg;
		
		mTable = (UIReuseTable)arglist[0];
		int nindex  = (int)arglist[1];
		m_Index = nindex;
		
		if(m_UiTeamFormation != null)
		{
			_TABLE_FORMATION tb_formation =		m_UiTeamFormation.GetTableFormation(nindex);
			SetFormationInfo(tb_formation);
		}
	}
	#endregion

	#region FORMATION INFO SET
	void ResetFormationInfo()
	{
		SetFormationInfo(tb_formation);
	}

	void SetFormationInfo(_TABLE_FORMATION _tb_formation)
	{
		tb_formation = _tb_formation;

		if(tb_formation == null)
			return;

		//	Title
		if(m_Title)
		{
			m_Title.text = tb_formation.name;
		}
		//Formation Skill
		_TABLE_FORMATION_SKILL tb_formation_skill = SingletonBase<GameDataMng>.Inst.cur_player.GetFormationSkill(tb_formation);
		if(ui_skill_info)
		{
			ui_skill_info.Set(tb_formation_skill == null ? 0 : tb_formation_skill.dwSkillID);
		}

		//Formation State
		int state = SingletonBase<GameDataMng>.Inst.cur_player.GetFormationUpgradeState(tb_formation.dwID);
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
		GameDataStruct.UPGRADE_TIME upgrade_time = SingletonBase<GameDataMng>.Inst.cur_player.GetFormationUpgradeTime(tb_formation.dwID);
		// As in UITeamFormation, the old timer is stopped first; when remain is not negative, the
		// row redraws itself after remain real seconds.
		if(upgrade_time != null && upgrade_time.remain >= 0)
		{
			StartCoroutine(CoroutineUtils.Chain(
				CoroutineUtils.WaitForRealSeconds(upgrade_time.remain)
				,CoroutineUtils.Do(() =>
				{
					ResetFormationInfo();
				})
				));
		}
	}
	#endregion

	#region BUTTON METHOD
	public void OnClickItem()
	{
		if(m_UiTeamFormation)
		{
			_TABLE_FORMATION tb_formation = m_UiTeamFormation.GetTableFormation(m_Index);
			m_UiTeamFormation.SetFormationInfo(tb_formation);
		}
	}
	#endregion
}
