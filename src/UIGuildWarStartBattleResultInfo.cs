using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Guild war battle log: the attack and defence records of the board, one line each.
/// </summary>
public class UIGuildWarStartBattleResultInfo : UIBase
{
	public UILabel txt_attack;
	public UILabel txt_defence;

	void Awake()
	{
		m_UIID = UIMng.UIID.GUILDWAR_START_BATTLERESULTINFO;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		GuildWarInfoMng mng = SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng;
		if (txt_attack)
			txt_attack.text = Join(mng == null ? null : mng.mGuildWar_AttackInfoList);
		if (txt_defence)
			txt_defence.text = Join(mng == null ? null : mng.mGuildWar_DefenceInfoList);
	}

	static string Join(List<string> lines)
	{
		return lines == null ? string.Empty : string.Join("\n", lines.ToArray());
	}
}
