using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
		public class _TABLE_SIEGE_PLACE
		{
			public uint								dwID;								// 공성 배치 인덱스

			/// <summary>
			/// One flag for each of the 12 placement slots.
			/// </summary>
			public bool[]							bPlase   = new bool[12];	
		}
	
		[System.Serializable]
		public class _TABLE_SIEGE_PRODUCTION
		{
			public uint								dwID;								// 공성 생산 인덱스
			
			public uint								dwGold;								// 소환 비용(골드)
			public uint								dwJewel;							// 소환 비용(루비)
		}
	
		[System.Serializable]
		public class _TABLE_SIEGE_SKILL
		{
			public uint								dwID;								// 공성 스킬 인덱스 
			
			public uint								dwPosition;							// 표시 순서
			
			public string							szSkillLevel;						// 오리지날 ::	공성 스킬 레벨
			
			// 슬롯 정보
			public uint								dwReqSkill_index;
			
			// 필요 비용
			public uint								dwReqGold;							// 필요 골드
			public uint								dwReqJewel;							// 필요 루비
		}
	
		[System.Serializable]
		public class _TABLE_SIEGE_STORAGE
		{
			public uint								dwID;								// 레벨 인덱스
			
			public uint								dwGoldMax;							// 골드 저장 가능량
			public uint								dwJewelMax;							// 루비 저장 가능량
			public uint								dwGoldGuard;						// 골드 지키기 필요량 / 시간(2.5초)
			public uint								dwSearchGold;						// 멀티플레이 성공시  들은 골드의 밸런스 공식.
		}

	[System.Serializable]
	public class _TABLE_COMBINE
	{
		public uint							dwID;

		// 기본 정보
		public string						szName;

		public uint							Group;
		public uint							dwcombineId;
		public uint							dwmaterialId1;
		public uint							dwGold;
		public uint							dwjewel;
		public uint							dwchange;
		public uint							dwrepeat;
		public uint							dwday;
		/// <summary>
		/// Fixed at 5 grade entries, and the loader fills them by position.
		/// </summary>
		public uint[]						dwgrade = new uint[5];		
 	}
 
	[System.Serializable]
	public class _TABLE_SKILL
	{
		public enum TYPE
		{
			BASIC_ATTACK				= 0,				// 일반 공격
			GROUND_SKILL				= 1,				// 지상 스킬
			AIR_SKILL					= 2,				// 공중 스킬
			PASSIVE						= 3,				// 패시브 스킬
			SUPER_JUMP					= 4,				// 슈퍼 점프 스킬
		}

		// 사용 요구 상태
		public enum REQ_STATE
		{
			NORMAL						= 0,				// 기본 상태
			NORMAL_HURT					= 1,				// 기본, 맞기 상태
			NORMAL_HURT_KNOCKBACK_RISE	= 2,				// 기본, 맞기, 넉백 상태
		}

		// 스킬에 타겟이 사용되는 경우, 타겟의 종류를 정해줌.
		public enum TARGET_TYPE
		{
			NONE						= 0,				// NONE :: 타겟이 사용되지 않는다.
			ALLY						= 1,				// ALLY :: 타겟의 ID를 아군으로 판정하여 기술이 작용하여야한다.
			TARGET						= 2,				// TARGET :: 타겟의 ID를 적군으로 판정하여 기술이 작용하여야한다.
		}

		public enum ROTATION_TYPE
		{
			TARGET_DIRECTION			= 0,				// 타겟 방향
			TARGET_OPPOSITE_DIRECTION	= 1,				// 타겟 반대방향
			JOYSTIC_DIRECTION			= 2,				// 현 조이틱 방향
		}

		// 스킬의 타겟을 어떻게 잡을지.
		public enum USE_TARGET
		{
			CUR_TARGET					= 0,				// 자신의 현 타겟을 대상으로 공격한다.
			NEAR_TARGET					= 1,				// 자신과 가장 거리가 가까운 타겟을 대상으로 공격한다.
			HP_LOW_TARGET				= 2,				// 현재 상대편 진영에서 HP가 가장 낮은 타겟을 대상으로 한다
			HP_LOW_ALLY					= 3,				// 현재 아군 진영에서 HP가 가장 낮은 타겟을 대상으로 한다
		}

		// 스킬 사용 패턴
		public enum USE_PATTERN
		{
			COOLTIME_POSSIBLE			= 0,				// 쿨타임이 돌아와있으면 무조건 스킬 사용
			TARGET_HP_LOW				= 1,				// 타겟의 체력이 특정 수치 이하면 스킬 사용
			TARGET_UNUSUAL_STATE		= 2,				// 특정 상태이면 무조건 스킬 사용
		}

		public enum AURA_APPLY_TYPE
		{
			ALWAYS						= 0,
			BACK_ATTACK					= 1,
		}

		public uint							dwID;
		public string						szSkillName;			// 기술 명칭
		public string						szDescription;			// 기술 설명
		public uint							dwIcon_index;			// 스킬 아이콘 index
		public uint							dwSkillLevel;			// 스킬레벨
		public float						fWarmTime;				// 기술의 워밍 시간
		public float						fCoolTime;				// 쿨 타임

		public uint							dwType;

		public uint							dwReqState;				// 스킬을 사용할 수 있는 상태

		public uint							dwTargetType;			// 타겟이 사용되는 경우, 타겟의 종류
		public uint							dwUseType;				// 타겟이 사용되는 타입

		public uint							dwInputRotationType;	// 입력에 의한 회전 타입
		public uint							dwNonInputRotationType;	// 비입력일 경우 회전 타입

		public uint							dwUseTarger;			// 타겟 잡는 방법
		public uint							dwUsePattern;			// 어떤 방법으로 스킬을 사용할것인지 패턴
		public float						fUsePatternHP;			// 사용 패턴 일때 상대 체력이 몇퍼센트일 때 발악 할 것인지

		public uint							dwMissile_shooter_index;// 미사일 슈터 index
		public uint							dwScope_index;			// 스킬 사용기 거리 체크 index 

		public float						fMaxAttackDistance;		// 최대 공격 거리
		
		public uint							dwAuraApplyType;		// 발받을 경우 오라가 적용될 시점(항상, or 뒤를 잡았을 때에만)
		
		public float						fSkill_MinTime;			// 스킬 최소 시간
		public float						fSkill_MaxTime;			// 스킬 최대 시간

		public float						fDamage;				// 스킬 데미지
		public uint							dwDamageFX_index;
		
		public uint							dwDashType;				// 돌진 형태

		public float						fDashMinDistance;       // 돌진 최소 거리
		public float						fDashMaxDistance;       // 돌진 최대 거리

		public float						fDashSpeed;             // 돌진 속도
		public float						fMoveSpeed;				// 스킬 사용 중 포지션 이동

		/// <summary>
		/// Up to 5 aura entries. The slots start as null, unlike the INFO arrays, which the
		/// constructors fill.
		/// </summary>
		public AuraInfo[]					aura_infos = new AuraInfo[5];

		/// <summary>
		/// These compare the raw table column to the enum value. Numbers outside the enum match
		/// none of the checks.
		/// </summary>
		public bool IsReqStateNormal()						{ return ((int)REQ_STATE.NORMAL == dwReqState); }
		public bool IsReqStateNormalHurt()					{ return ((int)REQ_STATE.NORMAL_HURT == dwReqState); }
		public bool IsReqStateNormalHurtKnockbackRise()		{ return ((int)REQ_STATE.NORMAL_HURT_KNOCKBACK_RISE == dwReqState); }

		/// <summary>
		/// Raw value 1 in dwUseType means a target is needed. No enum names this.
		/// </summary>
		public bool IsReqTarget()							{ return 1 == dwUseType; }
		public bool IsTargetAlly()							{ return (int)TARGET_TYPE.ALLY == dwTargetType; }
		public bool IsMovePossible()						{ return this.fMoveSpeed > 0.0f; }
		public bool IsGround()								{ return ((int)TYPE.GROUND_SKILL == dwType); }
		public bool IsAir()									{ return ((int)TYPE.AIR_SKILL == dwType); }
		public bool IsPassive()								{ return ((int)TYPE.PASSIVE == dwType); }
		public bool IsSuperJump()							{ return ((int)TYPE.SUPER_JUMP == dwType); }

		public bool IsAuraAlways()							{ return ((int)AURA_APPLY_TYPE.ALWAYS == dwAuraApplyType); }
		public bool IsAuraBackAttack()						{ return ((int)AURA_APPLY_TYPE.BACK_ATTACK == dwAuraApplyType); }
	}

	[System.Serializable]
	public class _TABLE_SKILL_BOOK
	{
		[System.Serializable]
		public class INFO
		{
			public uint							dwBook_index;		// 스킬북 인덱스
			public uint							dwIcon_index;		// 아이콘 인덱스
			public string						szName;

			/// <summary>
			/// Each book owns a block of 100 ids, and its entries are the first ten of them.
			/// Example: book 3 spans 301..310.
			/// </summary>
			public int GetStartIndex()			{ return (int)dwBook_index * 100 + 1; }
			public int GetEndIndex()			{ return (int)dwBook_index * 100 + 10; }
		}

		public uint								dwID;				// 스킬 표 인덱스
		public INFO[]							info				= new INFO[3];

		public _TABLE_SKILL_BOOK()
		{
			// Fills every slot so rows can be read without null checks; this is the same for the
			// other fixed-size INFO arrays below.
			for (int i = 0; i < 3; ++i)
			{
				this.info[i]									= new INFO();
			}
		}
	}

	[System.Serializable]
	public class _TABLE_SKILL_COMBO
	{
		public uint							dwID;				// 스킬콤보 표 인덱스
		
		public uint							dwSkill_index_1;
		public float						fTime_1;					// 다음 스킬 넘버 입력 제한 시간
		public uint							dwSkill_index_2;
		
		public float						fTime_2;		
		public uint							dwSkill_index_3;
		
		public float						fTime_3;		
		public uint							dwSkill_index_4;
		
		public float						fTime_4;		
		public uint							dwSkill_index_5;

		/// <summary>
		/// Index is zero based (0..4 for skills 1..5). Any other value returns 0.
		/// </summary>
		public uint GetSkillTableIndex(int index)
		{
			uint result = 0;
			switch(index)
			{
			case 0:	result = dwSkill_index_1; break;
			case 1:	result = dwSkill_index_2; break;
			case 2:	result = dwSkill_index_3; break;
			case 3:	result = dwSkill_index_4; break;
			case 4:	result = dwSkill_index_5; break;
			}
			
			return result;
		}
		
	}

	[System.Serializable]
	public class _TABLE_SKILL_POINT
	{
		public uint dwID;
		public uint dwCategoryID;
		public uint dwReqLevel;
		public uint dwReqSkill_index_1;
		public uint dwReqSkill_index_2;

		public uint dwPoint;
		public uint dwMaxLevel;
		public uint dwFixed;

		/// <summary>
		/// Combo row ids are this row's id times 100 plus the level. Example: id 12 at level 4
		/// gives 1204. A large id overflows the uint silently.
		/// </summary>
		public uint GetSkillComboTableIndex(uint level) { return (uint)dwID * 100 + level; }
		public uint GetMaxSkillComboTableIndex()		{ return GetSkillComboTableIndex(dwMaxLevel); }
	}

	[System.Serializable]
	public class _TABLE_PRELOAD
	{
		public uint							dwID;				// 프리로딩 표 인덱스
		public string						szPath;				// 프리팹 경로
	}

	[System.Serializable]
	public class _TABLE_SKILL_XP
	{
		public uint dwID;
		public uint dwLevelXp;
		public uint dwReqChrLevel;
		public uint[] dwspell = new uint[20];
		public uint[] dwDeletespell = new uint[20];
	}
	
	[System.Serializable]
	public class _TABLE_SOUND
	{
		public uint							dwID;				// 사운드 bank 인덱스
		public string						szPath;				// 사운드 bank 경로
	}

	[System.Serializable]
	public class _TABLE_STRING
	{
		public uint							dwIndex;			// 사용되는 문자열 각 번호
		public string						szText;			// 각 번호에 있는 문자열
		public uint dwcolor;
	}

    [System.Serializable]
	public class _TABLE_STAGE
	{
		public uint dwID;					// 맵 테이블 ID

		public uint dwPrevStage_index;		// 이전 맵 index
		public uint dwNextStage_index;		// 다음 맵 index
		public uint dwZoneType;
		public uint dwGradeNumber;		// 단계(그레이드) (1:normal, 2:nightmare, 3:hell, 4:inferno, 5:상급 지옥, 6:상급 지옥 1, 7:상급 지옥 2)
		public uint dwZoneNumber;			// 지역(Zone)
		public uint dwStageNumber;			// 스테이지 번호
		public uint dwZoneDisplay;
		public uint dwStageDisplay;
		public uint dwPracticeType;        //1인 경우 연습모드
		public string szZonename;			// 지역 및 스테이지 번호
		public string szStageName;			// 해당 스테이지에 라벨 명
		public string szStageTitle;			// 스테이지를 대표하는 라벨명
		public string szStageNumber;		// 스테이지 번호
		public string szScene;				// 맵 이름
		public uint dwLevelMin;				// 플레이 가능 Level 최소치
		public uint dwLevelMax;				// 플레이 가능 Level 최대치
		public uint dwTicketCount;			// 입장권 갯수
		public uint dwLeaderTicketCount;	// 방장 입장권 갯수
		// 스테이지 진입에 제한
		public uint dwEnterLimit;
		// 스테이지 클리어 시 제거해 주어야 하는 아이템 정보
		public uint dwClearTicketItem_index;
		public uint dwClearTicketCount;					// 제거해 주어야하는 클리어 보상 입장권
		// 스테이지에서 실패 시 할수 있는 최대 재도전 횟수
		public uint dwRetryShop_index;
		public uint dwRetryCount;

		public uint dwExitDelay;				//결과창 대기 시간
		public uint dwAutoMatchPrice;           // 자동매칭 요금
        
		public string	szLoadingImage;


		public uint dwLoot_Index;				//apoint 동시에 받는 추가 보상
		public uint[]	dwFirstItem_index = new uint[2];
		public uint		dwMoney_full;
		public uint		dwExp_full;

		public uint dwDropRate;				// 드랍률 0~20 까지
		public string szComment;			// 기획자 노트 완료 타입:몇 키스를 완료했는지 보상조건: 골드+몇배
		public uint dwBos_creature;        // 보스일경우
		public uint dwConditionType;		//이벤트형 스테이지, 클리어 조건 타입, 스테이지 별 진행 후 끝나는 조건을 선택(0:클리어 이벤트 없음, 1:생존, 2:보스 처치, 3:플래그 획득)
		public uint dwReserve;				// 기획자 노트 예비사항
		public uint dwApoint;
		public uint[] dwItem_index = new uint[18];		// 아이템 index 테이블
		public uint[] dwCreature_index = new uint[7];	// 이 스테이지에 등장할 몬스터들의 값을 넣어 주는 칸이다

		public string szAtlasPath;    // 화면 위에 표시될 정지화면 사진
		public string szNamePrefix;   //정지화면 이미지 네임 프리픽스
		public uint dwFrameRate;
		public string szBackAtlasPath;    // 화면 아래 표시될 정지화면 사진
		public string szBackSpriteName;   //화면 아래 정지화면 이미지 네임
		public VECTOR3 vBackSprite_Position = new VECTOR3();

		public string[] sub_stage_path = new string[5];			// 서브 스테이지 경로 테이블
		

		/// <summary>
		/// Slot 0 is used when is_open is true, and slot 1 otherwise.
		/// </summary>
		public uint GetFirstItemIndex(bool is_open)
		{
			if (is_open)
				return dwFirstItem_index[0];

			return dwFirstItem_index[1];
		}

		public uint GetTicketCount()
		{
			// Picks the leader count when the current player is room master in the multiplayer
			// data.
			return GetTicketCount(SingletonBase<GameDataMng>.Inst.multi_play_data.IsRoomMaster(true));
		}

		public uint GetTicketCount(bool is_leader)
		{
			if (is_leader)
				return dwLeaderTicketCount;

			return dwTicketCount;
		}

		public uint GetCurClearTicketCount()
		{
			return (uint)SingletonBase<ItemMng>.Inst.GetMaterialCount((uint)SingletonBase<GameDataMng>.Inst.cur_player_id, (int)dwClearTicketItem_index);
		}

		public uint GetClearTicketCount(uint nCount /*클리어 횟수*/)
		{
			// Total tickets to remove for nCount clears. Example: 2 per clear times 3 clears gives
			// 6. The product wraps on overflow.
			return (uint)this.dwClearTicketCount * nCount;
		}

        public static int GetStageTableIndex(int type, int grade, int zone, int stage)
        {
            return UINewStageList.GetStageTableIndex(type, grade, zone, stage);
        }

		/// <summary>
		/// Only grades 1..4 have names. Other grades give an empty string, which is then passed to
		/// localization in GetStageNumber.
		/// </summary>
		public string GetGradeName()
		{
			string result = string.Empty;
			switch (dwGradeNumber)
			{				
				case 1:	result = "Normal";		break;
				case 2:	result = "Nightmare";	break;
				case 3:	result = "Hell";		break;
				case 4:	result = "Inferno";		break;
			}
			return result;
		}

		/// <summary>
		/// The first matching type wins. Character-create and challenge stages get no label, so
		/// they give an empty string; the practice suffix can still be appended.
		/// </summary>
		public string GetCategory()
		{
			string result = string.Empty;
			
			if (is_normal_stage)
				result = "스테이지";
			else if (is_party_stage)
				result = "파티 스테이지";
			else if (is_event_stage)
				result = "이벤트 스테이지";
			else if (is_pvp_stage)
				result = "대전";
			else if (is_pvn_stage)
				result = "난투전";
			else if (is_siege_stage)
				result = "공성전";
			else if (is_guild_stage)
				result = "길드 스테이지";
			else if (is_field_stage)
				result = "자유사냥필드";
			else if (is_field_pvp)
				result = "자유대전필드";	
			else if (is_agora)
				result = "광장";
			else if (is_tutorial)
				result = "튜토리얼";
			else if (is_days_stage)
				result = "요일 스테이지";

			if (is_practice)
				result += "연습";
			
			return result;
		}

		public string GetStageTitle()
		{
			string result = string.Empty;			

			if (is_normal_stage || is_tutorial)
				result = "STAGE";
			else if (is_party_stage )
				result = "PARTY";
			else if (is_days_stage )
				result = "DAY";

			return result;
		}

		public string GetStageNumber()
		{
			// Field, field PvP and tutorial stages show the zone name as is. All others show the
			// localized grade with zone-stage numbers, e.g. "Hell 2-5".
			if (is_field_stage || is_field_pvp || is_tutorial) {
				return szZonename;
			}

			return StringMng.Format("[i]{0} {1}-{2}[-]", I2.Loc.ScriptLocalization.Get(GetGradeName(), false, true), dwZoneDisplay, dwStageDisplay);
			
		}

		public bool is_normal_stage
		{
			get { return IsNormalStage(dwID); }
		}

		public bool is_party_stage
		{
			get { return IsPartyStage(dwID); }
		}

		public bool is_event_stage
		{
			get { return IsEventStage(dwID);}
		}
		
		public bool is_pvp_stage
		{
			get { return IsPvPStage(dwID); }
		}

		public bool is_pvp_1_1
		{
			get { return IsPvP_1_1(dwID); }
		}

		public bool is_pvp_3_3
		{
			get { return IsPvP_3_3(dwID); }
		}

		public bool is_pvn_stage
		{
			get { return IsPvNStage(dwID); }
		}

		public bool is_siege_stage
		{
			get { return IsSiegeStage(dwID); }
		}

		public bool is_guild_stage
		{
			get { return IsGuildStage(dwID); }
		}

		public bool is_field_stage
		{
			get { return IsFieldStage(dwID); }
		}

		public bool is_field_pvp
		{
			get { return IsFieldPvP(dwID); }
		}

		public bool is_agora
		{
			get { return IsAgora(dwID); }
		}

		public bool is_tutorial
		{
			get { return IsTutorial(dwID); }			
		}

		public bool is_character_create
		{
			get { return IsCharacterCreate(dwID); }
		}

		public bool is_days_stage
		{
			get { return IsDaysStage(dwID); }
		}

		public bool is_challenge_stage
		{
			get { return IsChallengeStage(dwID); }
		}

		public bool is_practice
		{
            // Any nonzero practice type counts as practice.
            get { bool bResultTmp = dwPracticeType != 0; return bResultTmp; }
		}

		public static uint GetStageType(uint table_index)
		{
			// Stage type is the two decimal digits above the lowest five. Example: 401003 / 100000
			// = 4, % 100 = 4, so it is a PvP stage; 1305001 gives 13, a free PvP field.
			return (table_index / 100000) % 100;
		}
		
		public static bool IsNormalStage(uint table_index)
		{
			return GetStageType(table_index) == 1;
			
		}
		
		public static bool IsPartyStage(uint table_index)
		{
			return GetStageType(table_index) == 2;
		}

		public static bool IsEventStage(uint table_index)
		{
			return GetStageType(table_index) == 3;
		}
		
		public static bool IsPvPStage(uint table_index)
		{
			return GetStageType(table_index) == 4;
		}

		public static bool IsPvP_1_1(uint table_index)
		{
			return IsPvPStage(table_index) && (GetPersonMax(table_index) == 1);
		}

		public static bool IsPvP_3_3(uint table_index)
		{
			return IsPvPStage(table_index) && (GetPersonMax(table_index) == 3);
		}

		public static bool IsPvNStage(uint table_index)
		{
			return GetStageType(table_index) == 5;
		}

		public static bool IsSiegeStage(uint table_index)
		{
			return GetStageType(table_index) == 6;
		}

		public static bool IsGuildStage(uint table_index)
		{
			return GetStageType(table_index) == 7;
		}

		public static bool IsFieldStage(uint table_index)
		{
			return GetStageType(table_index) == 8;
		}

		public static bool IsFieldPvP(uint table_index)
		{
			return GetStageType(table_index) == 13;
		}
		
		public static bool IsAgora(uint table_index)
		{
			return GetStageType(table_index) == 9;
		}
		
		public static bool IsTutorial(uint table_index)
		{
			return GetStageType(table_index) == 10;
		}

		public static bool IsCharacterCreate(uint table_index)
		{
			return GetStageType(table_index) == 11;
		}

		public static bool IsDaysStage(uint table_index)
		{
			return GetStageType(table_index) == 12;
		}

		public static bool IsChallengeStage(uint table_index)
		{
			return GetStageType(table_index) == 14;
		}

		public static int	GetPersonMax(uint table_index)
		{
			// The last decimal digit of the id plus one gives the head count per side. Example:
			// 400000 gives 1 (1 vs 1) and 400002 gives 3 (3 vs 3); any other last digit matches
			// neither PvP size check.
			return (int)((table_index % 10) + 1);
		}

	}

	#region ---------------------------------- _TABLE_ERRORMESSAGE ----------------------------------

	[System.Serializable]
	public class _TABLE_ERRORMESSAGE
	{
		public enum SHOW_TYPE
		{
			DEBUG_LOG				= 1,					// 디버그 로그
			POPUP					= 2,					// 팝업
			CHATTING				= 3,					// 채팅창
			SIMPLE_MESSAGE			= 4,					// 간단 메세지
		}

		public uint							dwID;
		public string						szText;
		public uint							dwShowType;			// 표시 타입
	}	

	#endregion	//ERRORMESSAGE

	#region ---------------------------------- _TABLE_STAGE_WARNING(경고창 메시지) ----------------------------------

	[System.Serializable]
	public class _TABLE_STAGE_WARNING
	{
		[System.Serializable]
		public class INFO
		{
			public string						szFormat;
			public uint							dwCreature_index;
		}

		public uint							dwID;				// 경고창 표 인덱스
		public INFO[]						info				= new INFO[3];

		public _TABLE_STAGE_WARNING()
		{
			for (int i = 0; i < 3; ++i)
				info[i] = new INFO();
		}
		
		
	}

	#endregion	//tABLE_STAGE_WARNING

	#region ---------------------------------- _TABLE_TALK ----------------------------------

	[System.Serializable]
	public class _TABLE_TALK
	{
		public uint							dwID;					// 대화 표 인덱스
		public string						szImagePath;			// 대화 이미지 경로
		public uint							dwNonStop;				// 0은 click해야 다음, 1은 자동
		public uint							dwAutopage;				// paging하는 대사중 사용 0은 click 1은 자동
		public float						fTime;					// millisecond
		public string						szStoryText;			// 대사
		public uint							dwSound;				// 대사에 연결된 사운드
		public string						szHelpimagePath;		// 도움말 이미지 경로
		public string						szUihelpimage;			
		public string[]						szUiimage			= new string[4];// UI설명 이미지 경로
	}
	#endregion	//TALK

	#region ---------------------------------- _TABLE_VIP ------------------------------------
	[System.Serializable]
	public class _TABLE_VIP
	{
		/// <summary>
		/// VIP rows live in ids 1000..9999, and the lookups search only this range.
		/// </summary>
		public const int START_INDEX = 1000;
		public const int END_INDEX = 9999;

		public uint								dwID;				// VIP 표 인덱스
		
		public string							szTitle;			// VIP 대한 설명
		public string							szWarning;			// 구매 시 경고창 메시지
		
		public uint								dwVippoint_Max;		// 이 레벨의 최대 SP 필요량
		public uint								dwPackageID;		// 스페셜 상품 table index		
		public uint								dwFreeGameItem_index; // 매일 무료 지급되는 아이템
		public uint								dwItemSlot_Add;		// 추가되는 장비 슬롯
		public uint								dwMercenarySlot_Add;// 추가되는 용병 슬롯
				
		public uint								dwExp_Add;			// 추가되는 경험치 소모량
		public uint								dwGold_Add;			// 추가되는 골드 소모량
		public uint								dwTicket_hero_Add;	// 추가되는 진입권 소모량
		public uint								dwTicket_team_Add;	// 추가되는 팀런치 입장권 소모량
		
		public uint								dwAutoPlay_NormalStage; // 스테이지 자동진행 횟수
		public uint								dwNextAutoPlay_NormalStage; // 다음단계 스테이지 자동진행 횟수

		public uint								dwAutoPlay_PartyStage;	// 파티던전 자동진행 횟수
		public uint								dwAutoPlay_PVP_1_1;
		public uint								dwAutoPlay_PVP_3_3;
		public uint								dwAutoPlay_ChallengeStage;
		
		public uint								dwMaxClearTicketLimit;	// 최대 클리어 입장권 제한
		public uint[]							dwshop_limit = new uint[3];
											
		/// <summary>
		/// Walks VIP rows in the order Find returns for ids 1000..9999 and stops at the first row
		/// whose point cap is above nVipPoint. Points at or past every cap return the last row, and
		/// an empty range returns null.
		/// </summary>
		public static _TABLE_VIP Get(int nVipPoint)
		{
			_TABLE_VIP result = null;
			foreach (_TABLE_VIP elem in TableManager.Inst.m_TABLE_VIP.Find(START_INDEX, END_INDEX))
			{
				result = elem;

				// Strict less-than: a player holding exactly dwVippoint_Max points falls through
				// to the next level.
				if (nVipPoint < result.dwVippoint_Max)
				{
					break;
				}
			}
			return result;
		}

		public string GetTitle()
		{
			return I2.Loc.ScriptLocalization.Get(szTitle, false, true);	
		}
		public string GetTitle(bool isLocalization)
		{
			if (isLocalization) {
				return I2.Loc.ScriptLocalization.Get (szTitle, false, true);
			} else {
				return szTitle;
			}
		}
		public string GetWarning()
		{
			return I2.Loc.ScriptLocalization.Get(szWarning, false, true); 	
		}
		
		public int GetLevel()
		{
			// The level is the id below 1000. Example: id 1005 gives level 5.
			return (int)dwID % START_INDEX;
		}

		public static _TABLE_VIP IsPossible(string value_name)
		{
			// Returns the first VIP row whose column value_name equals "1", or null when no row
			// matches.
			List<_TABLE_VIP> table = TableManager.Inst.m_TABLE_VIP.Find(value_name, "1");
			if (table != null && table.Count > 0)
			{
				return table[0];
			}
			return null;
		}

		public static void WarningMessageBox(string value_name)
		{
			// Nothing is shown when no row turns on this column.
			_TABLE_VIP table = IsPossible(value_name);

			if (table != null)
			{
				SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(table.GetWarning());
			}
		}
	}


	#endregion	//VIP
#region ---------------------------------- _TABLE_GUILD_BUFF -----------------------------------
	[System.Serializable]
	public class _TABLE_GUILD_BUFF
	{
		public 	uint		dwId;					// 공성 기본 버프 인덱스
		
		public	string		szname;					// 이름
		
		public	uint		dwmax;					// 공성 기본 버프 개선 최대	
		
		public	uint		dwiconID;				// 버프 스킬 스킬아이콘 인덱스
		
		public	uint		dwiconUiposition;		// 버프 아이콘 UI 위치
		
		public	uint		dwjonetype1;			// 버프 1 적용 존 타입
		public 	uint		dwjonetype2;			// 버프 2 적용 존 타입
		public	uint		dwjonetype3;		
		public	uint		dwjonetype4;		
		
		public	uint		dwReqgiuld;				// 필요 길드 레벨
		public	uint		dwReqID;				// 선행 개선 버프 인덱스
		public	uint		dwReqguildcoin;			// 필요 길드 코인
		public	uint		dwguildpoint;			// 필요 길드 포인트
		public	string		szstring;				// 효과
				
		public	uint[]		dwskill = new uint[4];						// 버프 스킬
	}
#endregion	

#region ---------------------------------- _TABLE_EVOLUTION -----------------------------------
	[System.Serializable]
	public class _TABLE_EVOLUTION
	{
		public uint				dwID;					// 진화석 표 ID
		
		public string			szName;					// 임시 이름

		public uint				evolutionType;			// 진화 타입
		public uint				dwenchant;				// 강화 수치
		public uint				dwGold;					// 비용 골드
		public uint[]			dwitemID = new uint[5];					// 재료아이템
		public uint[]			value = new uint[5];
	}
#endregion

#region ---------------------------------- _TABLE_ITEM_MIX -----------------------------------
	[System.Serializable]
	public class _TABLE_ITEM_MIX
	{
		/// <summary>
		/// Inclusive id bounds for recipe lookups.
		/// </summary>
		public const int recipe_start_index = 0;
		public const int recipe_end_index = 999999;

		public uint						dwID;				// ITEM MIX 표 인덱스

		public uint						dwCategoryID;

		public uint						dwOutputID;					// 결과물 ID
		public uint						dwOutput_Item_Count;
		public uint						dwItemMix_MaxCount;			// 조합 가능 횟수

		public uint						dwMaterial_ID1;				// 필요 재료 ID
		public uint						dwMaterial_count1;				// 필요 재료 수

		public uint						dwMaterial_ID2;				// 필요 재료 ID
		public uint						dwMaterial_count2;				// 필요 재료 수

		public uint						dwMaterial_ID3;				// 필요 재료 ID
		public uint						dwMaterial_count3;				// 필요 재료 수
		
		public uint						dwMaterial_ID4;				// 필요 재료 ID
		public uint						dwMaterial_count4;				// 필요 재료 수

		public uint						dwCoinType;					// 합성비용 재화 타입
		public uint						dwCoinValue;				// 소비 재화의 수
	}

#endregion

#region ---------------------------------- _TABLE_ROULETTE-----------------------------------
	[System.Serializable]
	public class _TABLE_ROULETTE
	{
		public class INFO
		{
			public uint						dwItemType;				// 아이템 타입
			public uint						dwItemIndex;			// 아이템 인덱스
			public uint						dwitemcount;			// 아이템 수
			public uint						dwitemRate;				// 아이템 확률
		}
		
		public uint						dwID;					// 룰렛 표 ID
		
		public uint						dwresettime;			// 해당 룰렛이 초기화 되는 시간(12->12시)
		public uint						dwcount;				// 해당 룰렛을 돌릴 수 있는 개수
		public uint						dwPriceType;			// 가격 타입
		public uint						dwPriceValue;			// 가격 수치
	
		public uint						dwstringIndex;			// 공표할 텍스트
		
		public INFO[]					info = new INFO[10];

		
		public _TABLE_ROULETTE()
		{
			for (int i = 0; i < 10; ++i)
			{
				this.info[i] = new INFO();
			}
		}
	}
		
#endregion

#region ---------------------------------- _TABLE_SLIDE_POPUP -----------------------------------
	[System.Serializable]
	// 슬라이드 팝업 표
	public class _TABLE_SLIDE_POPUP
	{
		public enum CODITION_TYPE
		{
			NONE			= 0,
			RUBY			= 1,
			GOLD			= 2,
			TICKET			= 3,
			MVP_LEVEL		= 4,
			CHARACTER_LEVEL	= 5,
			RECOMPOSE_POINT = 6,
		}				

		public uint							dwIndex;				// 인덱스, 팝업 순서
		public uint							dworder;				// 일반적으로 순서대로 출력이 되겠지만, 출력되야할 번호가 있으면 (1, 3) 값을 넣어 준다.
		public uint							dwStoreType;			// 주로 1로 해준다.
		public uint							dwmobile_shop_index;	// 모바일 상품 테이블 인덱스
		public uint							dwType;					// 조건을 0(최초 접속(하루 한번), 1(조건체크))
		public uint							dwCondition;			// 1(유료재화 보유량 조건), 2(골드 보유량 조건), 3(티켓 보유량 조건), 4(VIP 포인트 조건), 5(캐릭터 레벨 조건), 6(재조합 포인트 조건)
		public uint							dwvalue_min;			// 최소		
		public uint							dwvalue_max;			// 최대

		public _TABLE_SLIDE_POPUP()
		{
			
		}

		public bool isOrderEquals(uint order)
		{
			if (dworder == order)
				return true;

			return false;
		}

		public bool isConditionPopup()
		{
			if (dwType == 1)
				return true;
			
			return false;
		}

		public bool isConditionCheck()
		{
			// Returns false when no player or user data is loaded. The inner null test repeats
			// this guard.
			if (SingletonBase<GameDataMng>.Inst.cur_player == null ||
				SingletonBase<GameDataMng>.Inst.cur_player.user_data == null)
				return false;

			bool retVal = false;

			if (isConditionPopup())
			{
				if (SingletonBase<GameDataMng>.Inst != null && SingletonBase<GameDataMng>.Inst.cur_player != null && SingletonBase<GameDataMng>.Inst.cur_player.user_data != null)
				{
					// -1 stays when the condition code is not 1..6.
					int value = -1;

					switch (dwCondition)
					{
						case 1:	value = SingletonBase<GameDataMng>.Inst.cur_player.user_data.nCash; break;
						case 2:	value = SingletonBase<GameDataMng>.Inst.cur_player.user_data.nGold; break;
						case 3:	value = SingletonBase<GameDataMng>.Inst.cur_player.user_data.nTicket; break;
						case 4:	value = SingletonBase<GameDataMng>.Inst.cur_player.user_data.nVipPoint; break;
						// The level comes from cur_avatar, which the guard above does not
						// null-check.
						case 5:	value = SingletonBase<GameDataMng>.Inst.cur_player.cur_avatar.nLevel; break;
						case 6:	value = SingletonBase<GameDataMng>.Inst.cur_player.user_data.nRecomposePoint; break;
					}

					// The value is int and the bounds are uint, so the comparison is done in long.
					// The -1 left by an unknown condition therefore never falls inside the range,
					// and the check fails. Both bounds are inclusive.
					if (dwvalue_min<= value && value <= dwvalue_max)
					{
						retVal = true;
					}
				}
			}

			return retVal;
		}
	}		

#endregion	//슬라이드 팝업 표

#region ---------------------------------- _TABLE_EVENT -----------------------------------
	[System.Serializable]
	public class _TABLE_EVENT
	{
		/// <summary>
		/// Inclusive id bounds for event row lookups.
		/// </summary>
		public const int table_start_index = 0;
		public const int table_end_index = 999999;

		public uint							dwID;						// 테이블 index
		
		public uint							dwQuestType;				// 퀘스트 타입( 1:이벤트, 2:광고(?), 3:알림 )
		
		public uint							nQuestClearType;			// 퀘스트 Clear Type
		public uint							nQuestId;					// 퀘스트 타입( 해당 인덱스로 클라이언트에서 LogServer로 퀘스트 실적정보를 보낸다 )
		public uint							nCount;						// Event Count
		
		public string						szEventName;				// 이벤트 명칭
		public string						szSubEventName;				// 이벤트 서브 명칭
		public uint							dwGroup;					// 이벤트 그룹
		public uint							dwOrder;					// 그룹 내의 순서
		public string						szSubPath;						// Path
		public string[]						szComment = new string[3];	// 설명 텍스트
	}
#endregion	//_TABLE_EVENT

#region ---------------------------------- _TABLE_EVENT_REWARD ------------------------------------
	[System.Serializable]
	public class _TABLE_EVENT_REWARD
	{
		public class INFO
		{
			public uint						dwItemid;		// 보상 아이템 ID
			public uint						dwRate;         // 보상 확률
			public uint						dwReward;		// 보상 값
		}
		public uint 							dwID;                   // 이벤트 보상 테이블 index
		public uint                             dwItem;                 // 아이템보상 타입 인덱스
		public uint                             dwCash;                 // 캐쉬보상 타입 인덱스
		public INFO[]                           info = new INFO[6];

		public _TABLE_EVENT_REWARD()
		{
			for (int i = 0; i < 6; ++i)
			{
				this.info[i] = new INFO();
			}
		}
	}

#endregion	//_TABLE_EVENT_REWARD

#region ---------------------------------- _TABLE_FORMATION -----------------------------------
	[System.Serializable]
	public class _TABLE_FORMATION
	{
		public class TEAM
		{
			public uint							dwID;
			public uint							dwIcon;

			/// <summary>
			/// Matches when the creature's id without its last digit equals this team id.
			/// </summary>
			public bool IsTeam(int creature_id)
			{
				// Team id is the creature id with its last decimal digit dropped. Example:
				// creature 123 belongs to team 12.
				int team_id = creature_id / 10;
				return (team_id == dwID);
			}
		}

		public uint							dwID;					// 포메이션 테이블 index
		public string						szFormationName;		// 포메이션 명칭
		public uint							dwSkillMin;				// 포메이션 스킬관련 정보(0으로 하면 발생하지 않음)
		public uint							dwSkillMax;				// 포메이션 스킬관련 정보(0으로 하면 발생하지 않음)
		/// <summary>
		/// Zero marks an empty slot, and every scan here still checks all 10 slots.
		/// </summary>
		public uint[]						dwCreature_index = new uint[10];		// 몬스터 정보 인덱스(0이면 없는 것)
		
		public string name { get { return I2.Loc.ScriptLocalization.Get(szFormationName, false, true); }}
		
		public bool IsTeam(int creature_id)
		{
			int team_id = creature_id / 10;
			
			for (int i = 0; i < 10; ++i)
			{
				// Empty slots hold 0 and give team 0, so a creature id in 0..9 matches any
				// formation that has an empty slot.
				if ((dwCreature_index[i] / 10) == team_id)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Two creatures share a team when their ids agree in every digit but the last.
		/// </summary>
		public static bool IsTeam(int creature_id_1, int creature_id_2)
		{
			return ((creature_id_1 / 10) == (creature_id_2 / 10));
		}

		/// <summary>
		/// Returns the first formation, with id 1..50, that holds a team of each of the two
		/// monsters. It returns null for an empty table, a zero id, or two monsters from the same
		/// team.
		/// </summary>
		public static _TABLE_FORMATION Get(int monster_1_id, int monster_2_id)
		{
			List<_TABLE_FORMATION> table = TableManager.Inst.m_TABLE_FORMATION.All();
			if (table == null || table.Count == 0)
			{
				return null;
			}
			if (monster_1_id == 0 || monster_2_id == 0)
			{
				return null;
			}
			// Two monsters from one team never form a formation.
			if (IsTeam(monster_1_id, monster_2_id))
			{
				return null;
			}
			for (int i = 0; i < table.Count; ++i)
			{
				_TABLE_FORMATION data = table[i];
				// Only rows with ids 1..50 take part in the pairing search; other rows are
				// skipped.
				if (data == null || data.dwID < 1 || data.dwID > 50)
				{
					continue;
				}
				if (data.IsTeam(monster_1_id) && data.IsTeam(monster_2_id))
				{
					return data;
				}
			}
			return null;
		}

		public bool IsUpgradePossible(int cur_level)
		{
			// True while cur_level is below the level count. The top level cannot be upgraded.
			return (cur_level < this.GetMaxLevel());
		}

		public int GetMaxLevel()
		{
			// Levels run from 1 to the width of the skill index range. Example: min 500 and max
			// 504 give 5 levels. When min is above max, the uint subtraction wraps around before
			// the cast.
			return (int)(dwSkillMax - dwSkillMin) + 1;
		}

		public int GetNextLevel(int cur_level)
		{
			// The next level is kept within 1..max, so at the top level it returns the max itself.
			return Mathf.Clamp(cur_level + 1, 1, this.GetMaxLevel());
		}

		public int GetFormationSkillIndex(int cur_level)
		{
			// Level 1 maps to dwSkillMin, and each later level adds one, capped at dwSkillMax.
			// Example: min 500 at level 3 gives 502.
			return Mathf.Min((int)dwSkillMin + cur_level - 1, (int)dwSkillMax);
		}

		public int GetNextFormationSkillIndex(int cur_level)
		{
			// The same mapping one level ahead. At the top level it stays at dwSkillMax.
			return Mathf.Min((int)dwSkillMin + cur_level, (int)dwSkillMax);
		}
	}
#endregion	//_TABLE_FORMATION

#region ---------------------------------- _TABLE_HELPWINDOW -----------------------------------
			// 도움말 표
			// 마이 페이지 > 도움말
			[System.Serializable]
			public class _TABLE_HELPWINDOW
			{
				public uint							dwIndex;						// 도움말 표 index
				public uint							dwpage;						// 페이지 번호

				public string						sztitle;						// 도움말 검색 단어
				public string						szterm;							// 용어 설명
				public string						szexplanation;					// 설명
				}
#endregion

	#region ---------------------------------- _TABLE_TIME_COMPENSATION ------------------------------------
	[System.Serializable]
	public class _TABLE_TIME_COMPENSATION
	{
		public uint							nQuestId;                   // 퀘스트 인덱스

		public uint							dwTime;                     // 퀘스트 클리어 시등 경과 시간(시간단위)

		public uint[]						dwCompensationType				= new uint[3];
		public uint[]						dwItemIndex						= new uint[3];
		public uint[]						nValueindex						= new uint[3];
		public uint[]						dwCompensationCount				= new uint[3];
		public uint[]						dwMailType						= new uint[3];
	}

#endregion	//_TABLE_TIME_COMPENSATION
