/*
 * Serializable quest row with five mission slots and six reward slots, all created on
 * construction. Type properties classify the quest by dwType, GetCreatureIndex picks the creature
 * for an in-progress or completed state, and GetPeriod formats the start and end date fields
 * through a localized template.
 */
using UnityEngine;

[System.Serializable]
public class _TABLE_QUEST
{
	public class MISSION
	{
		public string			szComment;						// 설명
		public uint 			dwClearType;					// 클리어 타입 
		public uint				dwCondition;					// 조건
		public uint				dwCountMax;						//count
		public uint				dwZone_index;					// 스테이지 번호
		public uint				dwZoneType;
		public uint				dwZoneGrade;
		public uint				dwZoneDisplay;

		public MISSION()
		{
		}
	};

	public class REWARD
	{
		public uint 			dwType;							// 보상 타입
		public uint 			dwItem_index; 					// 아이템 인덱스 
		public uint				dwValue_index;					
		public uint				dwCount;						// 갯수 
        public uint				dwMailType;						// 지급 타입

		public REWARD()
		{
		}
    };

    /// <summary>
    /// Numbered from 0 with NONE, so LAST_STAGE_PAGE is 1 up to SELECT_STAGE_PAGE at 8.
    /// </summary>
    public enum LINK_PAGE
    {
        NONE,
        LAST_STAGE_PAGE     ,
        FRIEND_PAGE         ,
        PVP_PAGE            ,
        PARTY_STAGE_PAGE    ,
        RUBY_SHOP_PAGE      ,
        TEAM_PVP_PAGE       ,
        DAILY_QUEST_PAGE    ,
        SELECT_STAGE_PAGE   ,
    };

	public uint				dwID;							//  id
	public uint				dwType;							//quest type
	public uint				dwLevelMin;						// 조건 
	public uint				dwLevelMax;						//조건 
	public uint				dwGroup;
	public string			szTitleName;//quest name
	public int				dwVipllevel;
	public int				dwAddprovision;
	public string			szExpression;					// 퀘스트 대화 번호 인덱스
	public uint				dwStartYear;
	public uint				dwStartMonth;
	public uint				dwStartDay;
	public uint				dwEndYear;
	public uint				dwEndMonth;
	public uint				dwEndDay;
	public uint				dwShowPeriod;					
	public uint				dwShowComboID;					
	public uint				dwTagetCreature;				// 퀘스트 진행중 퀘스트 캐릭터
	public uint				dwRewordCreature;				// 퀘스트 완료시 캐릭터
	public string			szChangeTitleName;				//change title name
	public string			szChangeComment;				//change comment
	public uint				dwTutorialStart;
	public uint				dwTutorialEnd;
    public string           szAchievementKey;
	public uint				dwLinkType;
	public uint				dwLinkStage;

    public MISSION[]		mission;
	public REWARD[]			reward;

	/// <summary>
	/// Each type value maps to one property except is_attend, which accepts 5, 11 and 12; any other
	/// value matches none.
	/// </summary>
	public bool is_event{	get{ return dwType == 1; }}
	public bool is_daily{	get{ return dwType == 2; }}
	public bool is_weekly{	get{ return dwType == 3; }}
	public bool is_achievement{ get{ return dwType == 4; }}
	public bool is_attend{	get{ return dwType == 11 || dwType == 12 || dwType == 5; }}
	public bool is_reserve{	get{ return dwType == 6; }}
	public bool is_agora{	get{ return dwType == 7; }}
	public bool is_vip{		get{ return dwType == 8; }}
	public bool is_senario{	get{ return dwType == 9; }}
	public bool is_dungeon{	get{ return dwType == 10; }}


	public _TABLE_QUEST()
	{
		mission = new MISSION[5];

		for(int i = 0; i < 5; ++i)
		{
			this.mission[i] = new MISSION();
		}

		reward = new REWARD[6];

		for(int i = 0; i < 6; ++i)
		{
			this.reward[i] = new REWARD();
		}

	}

	/// <summary>
	/// State 0 gives the in-progress creature and 1 the completion creature; any other state
	/// returns 0.
	/// </summary>
	public uint		GetCreatureIndex(int nState)
	{
		if( 0 == nState )
		{
			return dwTagetCreature;
		}
		else
        if( 1 == nState )
        {
            return dwRewordCreature;
        }

		return 0;
    }

	/// <summary>
	/// Returns empty only when all six date fields are zero; if any is set, all six go into the
	/// Date_Date template in start year, month, day, then end year, month, day order.
	/// </summary>
	public string GetPeriod()
	{
		if( this.dwStartYear == 0 &&
			this.dwStartMonth == 0 &&
			this.dwStartDay == 0 &&
			this.dwEndYear == 0 &&
			this.dwEndMonth == 0 &&
			this.dwEndDay == 0 )
		{
			return string.Empty;
		}
		return StringMng.Format(I2.Loc.ScriptLocalization.Get("Date_Date"), dwStartYear, dwStartMonth, dwStartDay, dwEndYear, dwEndMonth, dwEndDay);
	}
};
