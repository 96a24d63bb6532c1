using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Guild-war start screen. The top shows both guilds side by side; the bottom shows 20 member icons
/// for either our team or the enemy team.
/// </summary>
public class UIGuildWar_Start : UIBase
{
	// 위쪽
	public UIGuildWarStart_Guildvs MyGuildvsinfo = null;							// 우리길드의 정보를 나타내는 UI(왼쪽)
	public UIGuildWarStart_Guildvs EnemyGuildvsinfo = null;							// 상대 길드의 정보를 나타내는 UI(오른쪽)
	
	// 아래쪽
	public UIGuildWarStart_MemberIconInfo[] guildWarStart_Memberinfo;				// 멤버 아이콘
	public UILabel txt_Point = null;												// 내가 오늘 획득한 점수

	// 팀 버튼
	public UISprite myTeamBackimg = null;
	public UISprite enemyTeamBackimg = null;

	#region UI method
	private void Awake()
	{
		m_UIID = UIMng.UIID.GUILDWAR_START;
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void OnEnable()
	{
		// Member lists must be rebuilt before the vs panel and the icons read them for counts and
		// scores.
		if(SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng != null)
			SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.setMemberData();

		settingGuildVs();
		// Restores the last team view where possible, rather than always opening on our team.
		setting_MembericonInfo(MyGuildFormation());
		
		#region 오늘 총 획득한 점수
		if(txt_Point != null)
			txt_Point.text = StringMng.GetPointString(SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.getMyTodayScore());
		#endregion
	}

	/// <summary>
	/// 현재 보이는 팀의 정보가 맞는 정보인지(아군/적군인지)
	/// </summary>
	/// <returns>bool - 헝재 보이는 팀이 아군이면 true, 적군이면 false</returns>
	bool MyGuildFormation()
	{
		// With no matched enemy, only our team can be shown. The stored choice is reused only if
		// the same player made it; otherwise isMyTeamMember decides.
		if(SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.m_guildwarmatchingInfo == null ||
			SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.m_guildwarmatchingInfo.enermy == null)
			return true;

		// 내가 마지막에 설정한 유저의 uid가 정상적인 값이면
		if((uint)SingletonBase<GameDataMng>.Inst.cur_player_id == SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.cur_SettingPlayerid)
			return SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.beforeUIMyGuildFormation;
		
		return SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.isMyTeamMember();
	}
	#endregion

	#region Guild vs
	void settingGuildVs()															// 길드 대전 정보 표시
	{
		UIGuildWarStart_Guildvs.st_info MyGuildInfo = new UIGuildWarStart_Guildvs.st_info();
		UIGuildWarStart_Guildvs.st_info EnemyGuildInfo = new UIGuildWarStart_Guildvs.st_info();

		// 우리 길드의 상세 정보
		if(SingletonBase<GameDataMng>.Inst.mGuildInfoMng != null && SingletonBase<GameDataMng>.Inst.mGuildInfoMng.mMyGuildInfo != null &&
			SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng != null && SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.m_guildwarmatchingInfo != null)
		{		
			// Only our guild shows the join count. The enemy st_info leaves bViewJoinCount and
			// guildDailyMyScore at their defaults.
			MyGuildInfo.bViewJoinCount = true;
			MyGuildInfo.joinCount = SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.nGuildwarJoinCount;					// 현재까지 길드전에 참여한 횟수
			MyGuildInfo.strguildName = SingletonBase<GameDataMng>.Inst.mGuildInfoMng.mMyGuildInfo.name;						// 길드 이름
			MyGuildInfo.strguildMark = SingletonBase<GameDataMng>.Inst.mGuildInfoMng.mMyGuildInfo.mark;						// 길드 마크

			if(SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.aliencememberdata != null)
				MyGuildInfo.maxMeberNum = (uint)SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.aliencememberdata.Count;		// 길드원
			else
				MyGuildInfo.maxMeberNum = 0;
			
			MyGuildInfo.guildBattleScore = SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.m_guildwarmatchingInfo.guildwartotalpoint;	// 길드전 총 획득 점수
			MyGuildInfo.battleRecord_Win = SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.m_guildwarmatchingInfo.guildwarrecord[0];		// 길드전 총 승리 수
			MyGuildInfo.battleRecord_Draw = SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.m_guildwarmatchingInfo.guildwarrecord[1];		// 길드전 총 무승부 수
			MyGuildInfo.battleRecord_Lose = SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.m_guildwarmatchingInfo.guildwarrecord[2];		// 길드전 총 패배 수
		}
		else
		{
			MyGuildInfo.bViewJoinCount = false;
			MyGuildInfo.joinCount = 0;
			MyGuildInfo.strguildName = string.Empty;
			MyGuildInfo.strguildMark = string.Empty;
			MyGuildInfo.maxMeberNum = 0;
			MyGuildInfo.guildBattleScore = 0;
			MyGuildInfo.battleRecord_Win = 0;
			MyGuildInfo.battleRecord_Draw = 0;
			MyGuildInfo.battleRecord_Lose = 0;
		}
		// These four values are read outside the null check above, so mGuildWarInfoMng is used
		// even when that check failed.
		MyGuildInfo.finishMemberNum = SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.getfinishMemberCount(true);				// 대전 현재 완료된 길드 멤버 수
		MyGuildInfo.remainGuildScore = (uint)SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.getGuildRemainScore(true);		// 남은 길드전 점수	
		MyGuildInfo.maxGuildScore = (uint)SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.getGuildMaxScore(true);				// 최대 길드전 점수
		MyGuildInfo.guildDailyMyScore =	(uint)SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.getMyTodayScore();				// 오늘 내가 획득한 길드 점수


		// 적 길드의 상세 정보
		if(SingletonBase<GameDataMng>.Inst.mGuildInfoMng != null && SingletonBase<GameDataMng>.Inst.mGuildInfoMng.mMyGuildInfo != null &&
			SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng != null && SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.m_guildwarmatchingInfo != null &&
			SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.m_guildwarmatchingInfo.enermy != null)
		{
			EnemyGuildInfo.strguildName = SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.m_guildwarmatchingInfo.enermy.name;					// 길드 이름
			EnemyGuildInfo.strguildMark = SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.m_guildwarmatchingInfo.enermy.mark;					// 길드 마크

			if(SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.enermymemberdata != null)
				EnemyGuildInfo.maxMeberNum = (uint)SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.enermymemberdata.Count;				// 길드원
			else
				EnemyGuildInfo.maxMeberNum = 0;
			
			EnemyGuildInfo.guildBattleScore = SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.m_guildwarmatchingInfo.enermy.guildwartotalpoint;		// 길드전 총 획득 점수
			EnemyGuildInfo.battleRecord_Win = SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.m_guildwarmatchingInfo.enermy.guildwarrecord[0];			// 길드전 총 승리 수
			EnemyGuildInfo.battleRecord_Draw = SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.m_guildwarmatchingInfo.enermy.guildwarrecord[1];			// 길드전 총 무승부 수
			EnemyGuildInfo.battleRecord_Lose = SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.m_guildwarmatchingInfo.enermy.guildwarrecord[2];			// 길드전 총 패배 수
		}
		else
		{
			EnemyGuildInfo.strguildName = string.Empty;
			EnemyGuildInfo.strguildMark = string.Empty;
			EnemyGuildInfo.maxMeberNum = 0;
			EnemyGuildInfo.guildBattleScore = 0;
			EnemyGuildInfo.battleRecord_Win = 0;
			EnemyGuildInfo.battleRecord_Draw = 0;
			EnemyGuildInfo.battleRecord_Lose = 0;
		}
		EnemyGuildInfo.finishMemberNum = SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.getfinishMemberCount(false);				// 대전 현재 완료된 길드 멤버 수
		EnemyGuildInfo.remainGuildScore = (uint)SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.getGuildRemainScore(false);		// 남은 길드전 점수
		EnemyGuildInfo.maxGuildScore = (uint)SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.getGuildMaxScore(false);				// 최대 길드전 점수

		setGuildVsInfo(MyGuildInfo, EnemyGuildInfo);
	}

	/// <summary>
	/// 실질적으로 길드 대전 정보를 갱신
	/// </summary>
	/// <param name="MyGuildInfo">우리 길드 정보</param>
	/// <param name="enemyGuildinfo">상대 길드 정보</param>
	public void setGuildVsInfo(UIGuildWarStart_Guildvs.st_info MyGuildInfo, UIGuildWarStart_Guildvs.st_info enemyGuildinfo)
	{
		MyGuildvsinfo.setInfo(MyGuildInfo);

		EnemyGuildvsinfo.setInfo(enemyGuildinfo);
	}
	#endregion

	#region Guild member
	void setting_MembericonInfo(bool bMyTeam)															// 멤버 표시
	{
		if(SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng == null || SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.m_guildwarmatchingInfo == null)
			return;

		if(myTeamBackimg != null)
			myTeamBackimg.gameObject.SetActive(bMyTeam);
		
		if(enemyTeamBackimg != null)
			enemyTeamBackimg.gameObject.SetActive(!bMyTeam);

		if(bMyTeam)
		{
			seMemberIcon(SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.aliencememberdata, bMyTeam);
		}
		else
		{
			seMemberIcon(SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.enermymemberdata, bMyTeam);
		}

		// Stored together with the player check in MyGuildFormation, so that reopening the screen
		// keeps the same team view.
		SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.beforeUIMyGuildFormation = bMyTeam;
	}

	/// <summary>
	/// 실질적으로 해당 길드원 icon에 대한 update
	/// </summary>
	/// <param name="memberinfo">표시할 대상 길드원 리스트</param>
	/// <param name="bMyTeam">표시할 대상 길드원 list가 아군이면 true, 적군이면 false</param>
	void seMemberIcon(List<JsonStruct.guildwarMemberinfo> memberinfo, bool bMyTeam)
	{
		// memberinfo must not be null, and must hold no more entries than guildWarStart_Memberinfo
		// has icons.
		int nCount = memberinfo.Count;

		for(int i = 0; i < nCount; ++i)
		{
			JsonStruct.guildwarMemberinfo member_info = memberinfo[i];

			if(member_info == null || member_info.arena == null)
			{
				// A null entry or a member with no arena data still clears its slot, so stale
				// icons from the other team do not remain.
				guildWarStart_Memberinfo[i].setMemberInfo(null, 0, string.Empty, 0, false, false);
				continue;
			}
			
			_TABLE_CREATURE tbCreature = TableManager.Inst.m_TABLE_CREATURE.Find(member_info.avatar.avatarid);

			if(tbCreature == null)
			{
				guildWarStart_Memberinfo[i].setMemberInfo(null, 0, string.Empty, 0, false, false);
			}
			else
			{
				bool blose = false;

				// 해당 인원이 마지막에 진 인원일 경우
				if(member_info.arena.guildwartoken <= 0)
					blose = true;

				guildWarStart_Memberinfo[i].setMemberInfo(tbCreature, member_info.playerid, member_info.nickname, member_info.arena.guildwartoken, bMyTeam, blose);
			}
		}

		// Clears the remaining slots up to 20, which assumes the icon array holds exactly 20
		// entries.
		for(int i = nCount; i < 20; ++i)
		{
			guildWarStart_Memberinfo[i].setMemberInfo(null, 0, string.Empty, 0, false, false);
		}
	}
	#endregion
	#region UI Event
	#region Event
	public void OnClick_BattleInfo()																			// 대전 정보 확인
	{
		Dictionary<string, object> param = new Dictionary<string, object>();

		param.Add("playerid", (uint)SingletonBase<GameDataMng>.Inst.cur_player_id);
		param.Add("guildid", SingletonBase<GameDataMng>.Inst.cur_player.user_data.GuildData.dwGuildID);

		// Runs on the JsProtocol singleton, so the request keeps going even if this screen is
		// disabled.
		SingletonBase<JsProtocol>.Inst.StartCoroutine(JsProtocol.RequestGuildwarboardinfo(param));
	}

	public void OnClick_GuildWarBuff()																			// 길드전 버프
	{
		SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.OnClick_GuildwarBuff();
	}

	public void OnClick_TeamSetting()																			// 팀 설정
	{
		SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.clickMyTeam();
	}

	public void OnClick_GotoLobby()																				// 로비창으로 이동
	{
		UILobbyTop.OnClickLobbyTopUI(UILobbyTop.LOBBY_STATE.LOBBY);
	}

	public void OnClick_GotoRanking()																			// 랭킹 정보 확인
	{
		Dictionary<string, object> param = new Dictionary<string, object>();

		param.Add("playerid", (uint)SingletonBase<GameDataMng>.Inst.cur_player_id);
		param.Add("guildid", SingletonBase<GameDataMng>.Inst.cur_player.user_data.GuildData.dwGuildID);
		
		// Runs on this component. Unity stops the coroutine if this GameObject is deactivated
		// before the reply arrives.
		StartCoroutine(JsProtocol.RequestGuildwarRankinfo(param));
	}

	public void OnClick_Prev()																					// 뒤로가기
	{
		UILobbyTop top_ui = SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);

		if(top_ui != null)
		{
			top_ui.OnClickPrev();
		}
	}

	/// <summary>
	/// Only the member icons switch teams; the vs panel always shows both guilds.
	/// </summary>
	public void OnClick_MyTeam()																				// 아군 정보 확인
	{
		setting_MembericonInfo(true);
	}

	public void OnClick_EnemyTeam()																				// 적군 정보 확인
	{
		setting_MembericonInfo(false);
	}
	#endregion
	#endregion
}
