/*
 * Declares plain record classes, nested inside Table, that each hold one record as public integer,
 * string and array fields. None of them has behaviour beyond construction. Records that embed
 * element objects in fixed-length arrays allocate every slot in their constructor, so callers can
 * index any slot without a null check. Integer arrays start zero-filled and string fields start
 * null. Every nested class is marked for sequential layout with one-byte packing, so the order in
 * which fields are declared is also their declared memory order.
 */
using System.Runtime.InteropServices;

namespace JalbeRix
{

	/// <summary>
	/// Table has no fields or methods of its own. It only groups the nested record types, so code
	/// outside names them as Table._TABLE_ITEM and so on.
	/// </summary>
	public class Table
	{

        /// <summary>
        /// 주둔지 개방시간관리
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _SCHEDULE  
        {
			/// <summary>
			/// The two ints give this record an 8-byte sequential layout: nOpenTime at offset 0 and
			/// nCloseTime at offset 4. _TABLE_SCHEDULE holds three of these per row.
			/// </summary>
			public int						nOpenTime;
			public int						nCloseTime;
		}

        /// <summary>
        /// 스킬 옵션
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _SKILLOPTION  
        {
			/// <summary>
			/// _TABLE_MAKE embeds seventy of these pairs. Each pair is a separate object created in
			/// that class's constructor.
			/// </summary>
			public int						nSkillOptionID;
			public int						nRate;
		}

        /// <summary>
        /// 뽑기
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _GACHA  
        {
			public int						nGachaID;
			public int						nRate;
		}

        /// <summary>
        /// 루트 그룹
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _LOOT_GROUP
        {
			/// <summary>
			/// _TABLE_LOOT holds exactly two of these id/rate pairs in its Group array. Both are
			/// allocated when a _TABLE_LOOT is built.
			/// </summary>
			public int						nGroupID;
			public int						nRate;
		}

        /// <summary>
        /// 등급 그룹
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _GRADE_GROUP
        {
			/// <summary>
			/// Each instance gets its own seven-element array, all zeros until filled.
			/// _TABLE_GRADE_GROUP embeds five of these, which makes 35 ids per row.
			/// </summary>
			public int[]					nListID = new int[7];	// 등급 
		}

        /// <summary>
        /// 장비 아이템 - 루팅
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _LOOT  
        {
			/// <summary>
			/// This is a 12-byte all-int record: item id, count, then rate. _TABLE_LOOT_GROUP
			/// pre-allocates forty of them per row.
			/// </summary>
			public int						nItemID;
			public int						nCount;
			public int						nRate;
		}

        /// <summary>
        /// 강화 재료
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _MATERIAL  
        {
			/// <summary>
			/// This item-id/count pair is the element type shared by _TABLE_MAKE (4 slots),
			/// _TABLE_EVOLUTION (5 slots) and _TABLE_COMBINE_MATERIAL (4 slots). A change here
			/// changes all three.
			/// </summary>
			public int						nItemID;
			public int						nCount;
		}

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _MONSTER
        {
			/// <summary>
			/// _TABLE_POSITION fills thirty of these monster-id/count pairs in its constructor.
			/// Unused slots stay as zero pairs rather than null.
			/// </summary>
			public int						nMonsterID;
			public int						nCount;
		}

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _DUNGEON_MONSTER
        {
			public int						nMonsterID;
			public int						nLootID;
			public int						nHP;
			public int						nRespawnTime;
			/// <summary>
			/// vPosition is created by the field initializer for each instance, so it is never null
			/// after construction. A _TABLE_DUNGEON_POSITION row with 60 monsters therefore also
			/// holds 60 separate position objects.
			/// </summary>
			public Struct._VECTOR3			vPosition = new Struct._VECTOR3();
		}

        /// <summary>
        /// 스킬 카테고리
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _CATEGORY
        {
			public int						nCategoryID;
			public int						nIconID;
			/// <summary>
			/// The string is left null when _TABLE_SKILL_CATEGORY builds its five categories. Only
			/// the objects are allocated there, not their names.
			/// </summary>
			public string					szCategoryName;
		}

        /// <summary>
        /// 장비랜덤, 스킬랜덤 - 고정옵션
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _RANDOM 
        {
			/// <summary>
			/// The three ints live in an array, not in inline fields, so every _RANDOM owns its own
			/// int[3]. It is used singly as FixAbility and in arrays of 8 or 40 slots.
			/// </summary>
			public int[]					nRandom = new int[3];
		}

        /// <summary>
        /// 우편 - 아이템
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKAGE_ITEM  
        {
			/// <summary>
			/// All four fields are ints, so the record is 16 bytes in sequential layout.
			/// _TABLE_SHOP_PACKAGE_ITEM holds five of them per row.
			/// </summary>
			public int						nMailType;
			public int						nItemID;
			public int						nCount;
			public int						nTitleID;
		}

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_CREATURE
        {
			/// <summary>
			/// This class has twenty-three int fields and no arrays or strings, so its packed
			/// layout is 23 × 4 = 92 bytes. Inserting or reordering a field shifts the offset of
			/// every field after it.
			/// </summary>
			public int						nID;
			public int						nItemID;
			public int						nAppearStage;
			public int						nLevel;
			public int						nGrade;
			public int						nCompose;
			public int						nGender;
			public int						nType;
			public int						nEvolution;
			public int						nGroup;
			public int						nClass;
			public int						nAbility;
			public int						nRandomAbility;
			public int						nAchievement;
			public int						nLoot;
			public int						nExp;
			public int						nGold;
			public int						nRepairGold;
			public int						nDurability;
			public int						nDurabilityCost;
			public int						nGroupID;
			public int						nRepeatGroupID;
			public int						nRebirthGroupID;
		}
		
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _TABLE_ITEM
		{
			/// <summary>
			/// This class has thirty-three int fields, giving a packed size of 33 × 4 = 132 bytes.
			/// Field order defines the layout, so new fields belong at the end if existing offsets
			/// must stay put.
			/// </summary>
			public int						nID;
			public int						nType;
			public int						nMake;
			public int						nGrade;
			public int						nCanEquip;
			public int						nEquipType;
			public int						nEquipSlot;
			public int						nEquip;
			public int						nCreatureID;
			public int						nCanUse;
			public int						nUseSkillID;
			public int						nReqSoul;
			public int						nReqClass;
			public int						nAbilityType;
			public int						nAbilityID;
			public int						nRandomAbility;
			public int						nCanStoreSell;
			public int						nPriceType;
			public int						nSellPrice;
			public int						nBuyPriceGold;
			public int						nBuyPriceCash;
			public int						nCanDivide;
			public int						nMaxCount;
			public int						nCanEnchant;
			public int						nEnchantID;
			public int						nCanMaterial;
			public int						nUpgradeItem;
			public int						nUpgradeGold;
			public int						nSetID;
			public int						nGachaID;
			public int						nValueType;
			public int						nValueIndex;
			public int						nStep;
		}

        /// <summary>
        /// 강화 테이블
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_ENCHANT
        {
			public int						nID;
			public int						nGold; 
			public int						nEnchantPoint; 
			/// <summary>
			/// nAddPoint has eleven entries, indexed 0 to 10. Index 11 or above throws
			/// IndexOutOfRangeException.
			/// </summary>
			public int[]					nAddPoint = new int[11];			
			public int						nMaterialID;
			public int						nMaterialCount;
			public int						nPickGroupID;
		}

        /// <summary>
        /// 몬스터 강화 테이블
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_ENCHANT_MONSTER 
        {
			public int						nID;
			/// <summary>
			/// The three arrays differ in length: seven, seven and ten. An index valid for nGold,
			/// such as 8 or 9, is out of range for nSuccessRate and nAddRate.
			/// </summary>
			public int[]					nSuccessRate = new int[7];			
			public int[]					nAddRate = new int[7];			
			public int[]					nGold = new int[10];			
		}

        /// <summary>
        /// 장비 제작 테이블
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_MAKE  
        {
			public int						nID;
			public int						nSlotCount;
			public int						nResetType;
			public int						nResetCost;
			/// <summary>
			/// Material has four slots and SkillOption has seventy. Each slot is filled with its
			/// own object by the constructor below.
			/// </summary>
			public _MATERIAL[]				Material = new _MATERIAL[4];
			public _SKILLOPTION[]			SkillOption = new _SKILLOPTION[70];
			public int						nShopID;

			/// <summary>
			/// Field initializers run before this body, so both arrays already exist here. The
			/// loops use Length, so resizing an array needs no change to the loop, and every slot
			/// is non-null afterwards.
			/// </summary>
			public _TABLE_MAKE()
			{
				for (int i = 0; i < Material.Length; i++)
				{
					Material[i] = new _MATERIAL();
				}
				for (int i = 0; i < SkillOption.Length; i++)
				{
					SkillOption[i] = new _SKILLOPTION();
				}
			}
		}

        /// <summary>
        /// 장비랜덤, 스킬랜덤 - 랜덤옵션
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_RANDOM  
        {
			public int						nID;
			public int						nCount;
			/// <summary>
			/// FixAbility is a single _RANDOM kept apart from the Ability array. Nothing in this
			/// class ties nCount or nCategoryCount to Ability.Length, so readers must bound those
			/// counts themselves.
			/// </summary>
			public _RANDOM					FixAbility = new _RANDOM();
			public int						nCategoryCount;						// 카테고리 개수
			public _RANDOM[]				Ability = new _RANDOM[8];

			public _TABLE_RANDOM()
			{
				for (int i = 0; i < Ability.Length; i++)
				{
					Ability[i] = new _RANDOM();
				}
			}
		}

        /// <summary>
        /// 스킬 랜덤
        /// </summary>		
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_SKILL_RANDOM  
        {
			/// <summary>
			/// This has the same shape as _TABLE_RANDOM but with 40 Ability slots. A row therefore
			/// owns 41 _RANDOM objects, counting FixAbility, and 41 int[3] arrays.
			/// </summary>
			public int						nID;
			public int						nCount;
			public _RANDOM					FixAbility = new _RANDOM();
			public int						nCategoryCount;						// 카테고리 개수
			public _RANDOM[]				Ability = new _RANDOM[40];

			public _TABLE_SKILL_RANDOM()
			{
				for (int i = 0; i < Ability.Length; i++)
				{
					Ability[i] = new _RANDOM();
				}
			}
		}

        /// <summary>
        /// 계정레벨업 경험치
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_EXP  
        {
			public int						nID;
			public int						nExp;
			public int						nSkillPoint;
			public int						nMonsterExp;
		}

        /// <summary>
        /// 소울 경험치
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_SOUL  
        {
			public int						nID;
			public int						nStage;
		}

        /// <summary>
        /// 스킬 카테고리
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_SKILL_CATEGORY  
        {
			public int						nID;
			/// <summary>
			/// The five category slots are allocated in the constructor, but each category's name
			/// string stays null.
			/// </summary>
			public _CATEGORY[]				Category = new _CATEGORY[5];

			public _TABLE_SKILL_CATEGORY()
			{
				for (int i = 0; i < Category.Length; i++)
				{
					Category[i] = new _CATEGORY();
				}
			}
		}

        /// <summary>
        /// 스킬 포인트
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_SKILL_POINT
        {
			public int						nID;				// 스킬 코드
			public int						nCategoryID;		// 카데고리 분류
			public int						nLevel;				// 스킬 레벨
			/// <summary>
			/// Two prerequisite entries exist per row, indexed 0 and 1. Both start at zero.
			/// </summary>
			public int[]					nReqSkill = new int[2];		// 선행스킬
			public int						nPoint;				// 스킬 포인트
			public int						nMaxLevel;			// 최대 레벨
			public int						nFixed;				// 고정 스킬 사용 유무
			public int						nPassive;			// 패시브 스킬 사용 유무
		}

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_SKILL_XP
        {
			public int						nID;				// 스킬 코드
			public int						nSkillPoint;		// 스킬 Xp
		}
	

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _TABLE_VIP  
		{
			public int						nID;
			/// <summary>
			/// szVipTitle is a reference field that starts null. Every other field in this class is
			/// an int.
			/// </summary>
			public string					szVipTitle;
			public int						nVipPoint;
			public int						nPackageID;
			public int						nAutoSkill;
			public int						nItemSlotAdd;
			public int						nMonsterSlotAdd;
			public int						nExpAdd;
			public int						nGoldAdd;
			public int						nTicketHeroAdd;
			public int						nTicketTeamAdd;
			public int						nClearTicketAdd;
			public int						nPackageID2;
			public int						nEventStageAdd;
		}
	
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _TABLE_SHOP  
		{
			public int						nID;
			public string					szProductID;				// 인앱결제 식별
			public int						nMarketType;				// 마켓 구분. 이걸로 SHOP 목록을 필터링하여 얻어온다.
			public int						nPriceType;					// 가격 타입(ICON)
			/// <summary>
			/// fPrice is the only floating-point field among these nested records. All other
			/// numeric fields are int.
			/// </summary>
			public float					fPrice;						// 가격 
			public int						nShopType;					// 상품 타입(CASH, STORE, ARENA, GUILD, SIEGE, COUPON)
			public int						nShopValue;					// 상품 종류 코드
			public int						nShopBonus;					// 보너스 코드
			public int						nExtend;					// 다중 구매 프로세스
			public int						nOSType;					// I=0, A=1
			public int						nVisible;					// 출력여부
			public int						nEventType;
			public int						nProductID;					// - AnySDK 상점
			public int						nPackageID;					// - 선물 상자
			public int						nVipPoint;					// - VIP
			public int						nVipShopPoint;				// - VIP 
			public int						nVipGroup;					// - VIP
			public int						nGuildReward;				// - 길드 보상
			public int						nLimitCount;				// - 구매 제한
		}


        /// <summary>
        /// 상점 패키지 그룹핑
        /// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _TABLE_SHOP_PACKAGE  
		{
			public int						nID;
			public int						nPackageType;
			public int						nGroup;
			public int						nVisible;
			/// <summary>
			/// The start and end points are each split into two ints, a date field and a time
			/// field. Code comparing ranges has to combine both parts.
			/// </summary>
			public int						nStartDate;
			public int						nStartTime;
			public int						nEndDate;
			public int						nEndTime;
			public string					szImage1;
			public string					szImage2;
		}
	
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _TABLE_SHOP_PACKAGE_ITEM  
		{
			public int						nID;
			/// <summary>
			/// Five package slots are always present. The constructor fills each with its own
			/// _PACKAGE_ITEM.
			/// </summary>
			public _PACKAGE_ITEM[]			PackageItem = new _PACKAGE_ITEM[5];

			public _TABLE_SHOP_PACKAGE_ITEM()
			{
				for (int i = 0; i < PackageItem.Length; i++)
				{
					PackageItem[i] = new _PACKAGE_ITEM();
				}
			}
		}
	

        /// <summary>
        /// 등급 그룹
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_GRADE_GROUP 
        {
			public int						nID;
			public int						nType;
			/// <summary>
			/// nRate has seven entries. Each of the five Group entries also carries a seven-element
			/// nListID, so both arrays accept indexes 0 to 6.
			/// </summary>
			public int[]					nRate = new int[7];
			public _GRADE_GROUP[]			Group = new _GRADE_GROUP[5];

			public _TABLE_GRADE_GROUP()
			{
				for (int i = 0; i < Group.Length; i++)
				{
					Group[i] = new _GRADE_GROUP();
				}
			}
		}

        /// <summary>
        /// 등급 리스트
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_GRADE_LIST
        {
			public int						nID;
			/// <summary>
			/// This nListID has six entries, one fewer than _GRADE_GROUP's seven. An index of 6 is
			/// valid there but throws here.
			/// </summary>
			public int[]					nListID = new int[6];
		}

        /// <summary>
        /// 등급 아이템
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_GRADE_ITEM  
        {
			public int						nID;
			/// <summary>
			/// The row has sixty zero-initialized item slots, indexed 0 to 59.
			/// </summary>
			public int[]					nItemID = new int[60];
		}

        /// <summary>
        /// 직업
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _CLASS  
        {
			/// <summary>
			/// Each _CLASS owns a five-int array. _TABLE_LOOT holds five _CLASS objects, which
			/// makes 25 ints per loot row.
			/// </summary>
			public int[]					nGroup = new int[5];
		}

        /// <summary>
        /// 루트 
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_LOOT
        {
			public int						nID;
			/// <summary>
			/// Group has two slots and Class has five. The constructor below fills both arrays,
			/// Group first.
			/// </summary>
			public _LOOT_GROUP[]			Group = new _LOOT_GROUP[2];
			public _CLASS[]					Class = new _CLASS[5];

			public _TABLE_LOOT()
			{
				for (int i = 0; i < Group.Length; i++)
				{
					Group[i] = new _LOOT_GROUP();
				}
				for (int i = 0; i < Class.Length; i++)
				{
					Class[i] = new _CLASS();
				}
			}
		}

        /// <summary>
        /// 루트 그룹
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_LOOT_GROUP  
        {
			public int						nID;				// 루트 그룹
			public int						nMin;				// 최소 갯수
			public int						nMax;				// 최대 갯수
			public int						nRate;
			/// <summary>
			/// Forty loot slots are always allocated. Nothing here checks nMin or nMax against that
			/// count of 40.
			/// </summary>
			public _LOOT[]					Loot = new _LOOT[40];

			public _TABLE_LOOT_GROUP()
			{
				for (int i = 0; i < Loot.Length; i++)
				{
					Loot[i] = new _LOOT();
				}
			}
		}

        /// <summary>
        /// 던전 시작 위치
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_DUNGEON_POSITION  
        {
			public int						nID;
			/// <summary>
			/// Sixty monster slots are created per row. Each one also allocates its own position
			/// object.
			/// </summary>
			public _DUNGEON_MONSTER[]		Monster = new _DUNGEON_MONSTER[60];		

			public _TABLE_DUNGEON_POSITION()
			{
				for (int i = 0; i < Monster.Length; i++)
				{
					Monster[i] = new _DUNGEON_MONSTER();
				}
			}
		}

        /// <summary>
        /// 몬스터/배치 위치
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_POSITION
        {
			public int						nID;
			public int						nZone;				// 존
			public int						nStage;				// 스테이지
			public int						nLevel;				// 레벨
			public int						nExp;				// 경험치			
			public int						nGold;				// 강화코스트
			public int						nMinGold;			// 강화코스트 하락값(최소값)
			/// <summary>
			/// This row always holds thirty monster pairs. The constructor replaces the null slots
			/// with empty _MONSTER objects.
			/// </summary>
			public _MONSTER[]				Monster = new _MONSTER[30]; //몬스터 (종류, 마릿수)

			public _TABLE_POSITION()
			{
				for (int i = 0; i < Monster.Length; i++)
				{
					Monster[i] = new _MONSTER();
				}
			}
		}

        ////////////////////////////////////////////////////////////////////////////////
        //  라이브 사용 테이블
        ////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// 존-스테이지
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_ZONE  
        {
			public int						nID;
			public int						nZoneID;
			public int						nStageID;
			public int						nPracticeType;
			public int						nLevel;
			public int						nTicketCount;
			public int						nMasterTicketCount;		
			public int						nEventTicketMax;
			public int						nEventStageSlot;
			public int						nClearTicketID;
			public int						nClearTicketCount;
			public int						nRetryShopID;
			public int						nMatchGold;
			public int						nLootIndex;
			/// <summary>
			/// nDropItem has four int entries, indexed 0 to 3, all zero until set.
			/// </summary>
			public int[]					nDropItem = new int[4];
			public int						nConditionType;
			public int						nReserve;
            public int						nApoint;						// 아레나 점수
            public int						nGold;
			public int						nExp;
			public int						nZoneType;
		}
	
		
		/// <summary>
		/// 퀘스트
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _QUEST_MISSION		
		{
			public int						nQuestTrigger;		// 퀘스트 진행 트리거
			public int						nObjectID;			// 오브젝트(존, 스킬레벨, ...)
			public int						nClearCount;		// 달성도
			public int						nReqZoneID;			// 요구 Zone ID
			public int						nReqZoneType;		// 요구 Zone Type
			public int						nReqZoneLevel;		// 요구 Zone Level
			public int						nReqStageType;		// 요구 Stage Type
		}

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _QUEST_REWARD		
		{
			public int						nRewardType;		// 보상 타입
			public int						nItemID;			// 보상 아이템코드
			public int						nValue;				// 보상 개별콤보
			public int						nCount;				// 보상 수량
			public int						nMailType;			// 보상 메일타입
		}

	
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _TABLE_QUEST 
		{
			public int						nID;				// 퀘스트 고유 ID
			public int						nQuestType;			// 퀘스트 분류
			public int						nMinLevel;			// 퀘스트 수행을 위한 최소 레벨
			public int						nMaxLevel;			// 퀘스트 수행을 위한 최대 레벨 -1 인 경우는 무제한
			public int						nQuestGroup;		// 퀘스트 그룹 코드
			public string					szTitle;			// 퀘스트 타이틀
			/// <summary>
			/// Quest has five slots and Reward has six. Both are filled in the constructor;
			/// nPeriod, being an int array, needs no filling.
			/// </summary>
			public _QUEST_MISSION[]			Quest = new _QUEST_MISSION[5];
			public int						nVIPLevel;			// VIP 진행 보상 테이블 레벨
			public int						nVIPReward;			// VIP 레벨일 때 추가 제공할 보상코드
			public _QUEST_REWARD[]			Reward = new _QUEST_REWARD[6];
			public int						nTitleID;			// 타이틀 아이콘
			public int[]					nPeriod = new int[7];
			public int						nReqCompleteID;
			public int						nNextQuestID;		// 다음 단계 퀘스트

			public _TABLE_QUEST()
			{
				for (int i = 0; i < Quest.Length; i++)
				{
					Quest[i] = new _QUEST_MISSION();
				}
				for (int i = 0; i < Reward.Length; i++)
				{
					Reward[i] = new _QUEST_REWARD();
				}
			}
		}

        /// <summary>
        /// 초기지급
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_INIT  
        {
			public int						nID;
			/// <summary>
			/// The four arrays have lengths 2, 9, 2 and 3. Each is separately allocated and
			/// zero-filled per instance.
			/// </summary>
			public int[]					nMonster = new int[2];
			public int[]					nItem = new int[9];
			public int[]					nSkill = new int[2];
			public int[]					nCostume = new int[3];
			public int						nSiegeGuard;
			public int						nSiegeTrap;
		}

        /// <summary>
        /// 길드 레벨
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_GUILD_LEVEL  
        {
			public int						nID;
			public int						nPoint;
		}

        /// <summary>
        /// 길드 스킬
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_GUILD_SKILL  
        {
			public int						nID;
			public string					szName;
			public string					szComment;
			public int						nIcon;
			public int						nType;
			public int						nValue;
			public int						nLevel;
			public int						nReqSkill;
			public int						nReqPoint;
		}

        /// <summary>
        /// 아레나 포인트
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_ARENA_POINT  
        {
			public int						nID;
			public int						nSlot;
			public int						nWinPoint;
			public int						nWinInc;
			public int						nWinDec;
			public int						nLosePoint;
			public int						nLoseInc;
			public int						nLoseDec;
			public int						nWinMVP;
			public int						nLoseMVP;
			public int						nWinSiege;
			public int						nLoseSiege;
		}

        /// <summary>
        /// 아레나 일일퀘스트
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_ARENA_QUEST  
        {
			public int						nID;
			public int						nClearCount;
			public int						nRewardType;
			public int						nItemID;
			public int						nCount;
			public string					szTitleName;
			public string					szCondition;
			public string					szQuestComment;
			public int						nTitleID;
		}

        /// <summary>
        /// 아레나 단계
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_ARENA_LEVEL  
        {
			public int						nID;
			/// <summary>
			/// These placeholder fields still take 4 bytes each in sequential layout. Removing one
			/// would move nUpgradePoint and every later field to a new offset.
			/// </summary>
			public int						nNotUse1;
			public int						nNotUse2;
			public int						nNotUse3;
			public int						nUpgradePoint;
			public int						nDowngradePoint;
			public int						nDownLevel;
			public int						nDwonPoint;
			public int						nNotUse4;
			public int						nNotUse5;
			public string					szNotUse6;
		}

        /// <summary>
        /// 콤보시스템
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_BOOK		
		{
			public int						nID;
			public int						nBookType;		// 북타입 -> 세부종류 구분
			public int						nClass;
			public int						nCategoryID;
			public int						nItemGetType;
			public int						nCount;			// 획득유닛, 획득아이템 종류 개수 (스킬북은 걍 절반으로)
			public string					szGroupName;	
			/// <summary>
			/// nItemid has nine entries, indexed 0 to 8.
			/// </summary>
			public int[]					nItemid = new int[9];
			public int						nRewardID;
			public int						nRewardType;
			public int						nRewardCount;
		}

        /// <summary>
        /// 주둔지 점령전
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_SIEGE 
        {
			public int						nID;	
			public int						nType;
			public int						nOpenAvatar;
			public int						nMaxAvatar;
		}

            /// <summary>
        /// 주둔지 보관량
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_SIEGE_STORAGE  
        {
			public int						nID;	
 			/// <summary>
 			/// This is an all-int record of five fields, 20 bytes in packed sequential layout.
 			/// </summary>
 			public int						nGold;
			public int						nJewel;
			public int						nProtect;
			public int						nSearchGold;
		}

        /// <summary>
        /// 주둔지 생산량
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_SIEGE_PRODUCTION
        {
			public int						nID;	
			public int						nGold;
			public int						nJewel;
		}
		
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _TABLE_SIEGE_SKILL  
		{
			public int						nID;
			public int						nSlot;
			public int						nSkillLevel;
			public int						nReqSkillID;
			public int						nReqGold;
			public int						nReqJewel;
		}
		
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _TABLE_SIEGE_LOOT  
		{
		    public int						nID;
			public int						nRate;
			public int						nGold;
			public int						nJewel;
			public int						nBonus;
		}
		

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _TABLE_UTILITY  
		{
			public int						nID;
			public int[]					nUtility = new int[5];
		}

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _TABLE_GUILDWAR_BUFF  
		{
			public int						nID;				// 스킬 코드
			public string					szBuffName;			// 버프 이름
			public int						ndwmax;				// 버프 지속시간
			public int						niconid;			// 버프 아이콘
			public int						niconposition;		// 표시 방법
            /// <summary>
            /// nSKill and nJonetype both have four entries, so the same index 0 to 3 is valid in
            /// each.
            /// </summary>
            public int[]					nSKill = new int[4];
            public int[]					nJonetype = new int[4];				// 스킬 수치 속성
			public int						nLevel;				// 레벨업 버프
			public int						nRewID;				// 보상코드
			public int						nCount;				// 보상 수량
			public int						nPoint;				// 버프 포인트
			public string					szNotice;			// 버프 설명

		}

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _TABLE_COMMUNE_REWARD  
		{
			public int						nID;
			public int						nFirstRewardType;   
			public int						nFirstRewardCount;  
			public int						nRepeatRewardType;  
			public int						nRepeatRewardCount; 
		}

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _TABLE_SIEGE_GUARDTRAP_UPGRADE_COST  
		{
			public int						nID;
			public int						nGold;
			public int						nJewel;
			public int						nCompleteTimeSec;
			public int						nCashComplete;
		}
		

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _TABLE_SIEGE_GUARD_PLACE  
		{
			public int						nID;
			/// <summary>
			/// Twelve place entries exist per row, indexed 0 to 11.
			/// </summary>
			public int[]					nPlace = new int[12];
		}

		
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _TABLE_GUILDWAR  
		{
			public int						nID;
			public int						nType;
			public int						nOpenAvatar;
			public int						nMaxAvatar;
		}

		
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _TABLE_EVOLUTION  
		{
			public int						nID;			// 고유 코드
			public string					szName;
			public int						nEvoutionType;
			public int						nEnchant;
			/// <summary>
			/// Five material slots are allocated by the constructor, one more than _TABLE_MAKE
			/// uses.
			/// </summary>
			public _MATERIAL[]				Material = new _MATERIAL[5];
			public int						nPayCount;

			public _TABLE_EVOLUTION()
			{
				for (int i = 0; i < Material.Length; i++)
				{
					Material[i] = new _MATERIAL();
				}
			}
		}

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _TABLE_COMBINE  
		{
			public int						nID;
			public string					szName;
			public int						nGroup;
			public int						nCombineID;
			/// <summary>
			/// Here nMaterial is a plain int[6]. In _TABLE_COMBINE_MATERIAL the same name is a
			/// _MATERIAL[4] of item/count pairs.
			/// </summary>
			public int[]					nMaterial = new int[6];			
			public int						nGold;
			public int						nJewel;			
            public int						nChange;
			public int						nRepeat;			
			public int						nDay;
		}

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _TABLE_COMBINE_MATERIAL
		{
			public int						nID;
			public int						nCategory;
			public int						nOutput;
			public int						nCount;
            public int						nMaxCount;
            /// <summary>
            /// This nMaterial holds four _MATERIAL objects, all created in the constructor. It is
            /// not an int array like the one in _TABLE_COMBINE.
            /// </summary>
            public _MATERIAL[]				nMaterial = new _MATERIAL[4];
			public int						nMoneyType;
			public int						nMoneyValue;

			public _TABLE_COMBINE_MATERIAL()
			{
				for (int i = 0; i < nMaterial.Length; i++)
				{
					nMaterial[i] = new _MATERIAL();
				}
			}
		}


		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _EVENT_CASH
		{
			public int						nItemID;
			public int						nRate;
            public int						nCount;
		}

        /// <summary>
        /// 시간 보상 테이블
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_EVENT_CASH  
        {
			public int						nID;
			public int						nItem;
			public int						nCash;
			/// <summary>
			/// Six _EVENT_CASH slots are always allocated per row, each with its own object.
			/// </summary>
			public _EVENT_CASH[]			nEventCash = new _EVENT_CASH[6];

			public _TABLE_EVENT_CASH()
			{
				for (int i = 0; i < nEventCash.Length; i++)
				{
					nEventCash[i] = new _EVENT_CASH();
				}
			}
		}

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _ROULETTE
		{
			public int						nMailType;
			public int						nItemID;
			public int						nCount;
			public int						nRate;
		}

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _TABLE_ROULETTE  
		{
			public int						nID;
			public int						nResetTime;
			public int						nCount;
			public int						nPriceType;
			public int						nItemID;
			public int						nPriceValue;
			public int						nStringIndex;
			/// <summary>
			/// Ten roulette slots are filled with fresh _ROULETTE objects when a row is built.
			/// </summary>
			public _ROULETTE[]				nRoulette = new _ROULETTE[10];

			public _TABLE_ROULETTE()
			{
				for (int i = 0; i < nRoulette.Length; i++)
				{
					nRoulette[i] = new _ROULETTE();
				}
			}
		}


        /// <summary>
        /// 주둔지 개방 시간 관리
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_SCHEDULE  
        {
			public int						nID;
			public int						nZoneID;
			/// <summary>
			/// nWeek has seven int entries, and Schedule has three open/close pairs allocated in
			/// the constructor.
			/// </summary>
			public int[]					nWeek = new int[7];
			public _SCHEDULE[]				Schedule = new _SCHEDULE[3];

			public _TABLE_SCHEDULE()
			{
				for (int i = 0; i < Schedule.Length; i++)
				{
					Schedule[i] = new _SCHEDULE();
				}
			}
		}

        /// <summary>
        /// 몬스터 강화 랜덤
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_MONSTER_RANDOM  
        {
			public int						nID;
			/// <summary>
			/// The three MinMax slots are each filled with a new Struct._MINMAX in the constructor
			/// below.
			/// </summary>
			public Struct._MINMAX[]			MinMax = new Struct._MINMAX[3];

			public _TABLE_MONSTER_RANDOM()
			{
				for (int i = 0; i < MinMax.Length; i++)
				{
					MinMax[i] = new Struct._MINMAX();
				}
			}
		}

        /// <summary>
        /// 포메이션
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _FORMATION  
        {
            public int nID;
        }

        /// <summary>
        /// 포메이션 테이블
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_FORMATION
        {
            public int						nID;
            public string					szFormationName;
            public int						nSkillMin;
            public int						nSkillMax;
            /// <summary>
            /// This is a rectangular 10 × 50 array, so each row allocates 500 _FORMATION objects on
            /// construction.
            /// </summary>
            public _FORMATION[,]			nFormation = new _FORMATION[10, 50];

            public _TABLE_FORMATION()
            {
                // The loop bounds are the literals 10 and 50, not GetLength. If the array
                // dimensions change, these must change too, or slots stay null or the loop throws
                // IndexOutOfRangeException.
                for (int i = 0; i < 10; i++)
                {
                    for (int j = 0; j < 50; j++)
                    {
                        nFormation[i, j] = new _FORMATION();
                    }
                }
            }
        }

        /// <summary>
        /// 포메이션 스킬
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_FORMATION_SKILL  
        {
			public int						nID;
			public int						nSkillID;
			public int						nReqGold;
			public int						nReqJewel;
			public int						nCompleteTime;
			public int						nCompleteCash;
		}

        /// <summary>
        /// 유저 복귀보상 테이블
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TIME_COMPENSATION
        {
            public int nCompensationType;
            public int nItemID;
            public int nValue;
            public int nCount;
            public int nMailType;
        }

        /// <summary>
        /// 유저 복귀보상 테이블
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_TIME_COMPENSATION
        {
            public int nID;
            public int nTime;
            /// <summary>
            /// Three compensation slots exist per row. Each is created in the constructor.
            /// </summary>
            public _TIME_COMPENSATION[] nTimeCompensation = new _TIME_COMPENSATION[3];

            public _TABLE_TIME_COMPENSATION()
            {
                for (int i = 0; i < nTimeCompensation.Length; i++)
                {
                    nTimeCompensation[i] = new _TIME_COMPENSATION();
                }
            }
        }

        /// <summary>
        /// 횟수조건아이템 테이블
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_LIMIT_COUNT  
        {
			public int						nID;
			/// <summary>
			/// This is an all-int record of two fields, 8 bytes in packed layout.
			/// </summary>
			public int						nCount;
        }

        /// <summary>
        /// 코스튬 강화
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _TABLE_COSTUME_STEP
        {
            /// <summary>
            /// This is an all-int record of six fields, so its packed sequential size is 6 × 4 = 24
            /// bytes.
            /// </summary>
            public int nID;
            public int nGrade;
            public int nEnchant;
            public int nMaterialID;
            public int nMaterialCount;
            public int nGold;
        }
        
	}	
}
