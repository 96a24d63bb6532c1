namespace JalbeRix
{
    /// <summary>
    /// Every value here is a const, so C# copies it into each caller when that caller is compiled;
    /// any assembly that uses these must be rebuilt after a value changes.
    /// </summary>
    public class Define
    {
        public enum CHARACter_CHANGE { CUR, SUB1, SUB2, SUB3, MAX }
        public const int VIP_SHOP_COUNT_MAX = 5;

        public const int MAX_DUNGEON_PLAYER_ALL = 10;
        /// <summary>
        /// These four are shop ids, not counts, and they run 104 to 107. They only change when the
        /// shop ids themselves change.
        /// </summary>
        public const int REWARD_SHOPID = 105;
        public const int RECOMPOSE_SHOPID = 106;
        public const int RETRY_SHOPID = 104;
        public const int MAKEITEM_SHIPID = 107;

        public const int LIMIT_BUY_SLOT = 60;
        public const int RESET_ITEM_SKILL_LIMITID = 1;

        public const int MAX_COSTUME_STEP = 10;             //! 의상강화의 경우 최대 단계
        public const int MAX_CHALLENGE_MEMBER = 4;          //! 챌린지 유저의 숫자

        public const int MAX_FORMATION = 50;                //! 포메이션 타입 사용횟수
        public const int MAX_MATERIAL_ALL = 109;            //! 퀘스트 중 명예로 사용되는 재료템 
        public const int MAX_RECV_MAIL = 100;           //!< 메일 최대 개수
        public const int MAX_TERRITORY = 20;             //!< 점령지 최대 개수
        public const int MAX_TEAM = 10;             //!< 팀 최대 개수
        public const int MAX_AVATAR = 10;           //!< 마스터 최대
        public const int MAX_AVATAR_EQUIP = 9;      //!< 아바타 착용
        public const int MAX_AVATAR_SKILL = 10;      //!< 아바타 배운 최대 기술수(2.0 스킬수와 다름 1.0에서는 전직으로 최대스킬이 정해지지 않았는데 중요한건 아니라서 처리하지 않음)
        public const int MAX_CREATURE_EQUIP = 3;      //!< 크리쳐 착용
        /// <summary>
        /// This must keep matching the sum named beside it, so a change to either database maximum
        /// needs this number changed as well.
        /// </summary>
        public const int MAX_CREATURE_ITEM = 464;    //!< 크리쳐가 갖고 있는 아이템 수( == jalbeRixDB.m_dbCreatureItem.m_maxNum + jalbeRixDB.m_dbMonster.m_maxSkillgroupNum )
        public const int MAX_CREATURE_ITEM_INVENTORY = 80;  //!< 크리쳐가 갖고 있는 아이템 수

        public const int BASE_COSTUME = 200;         //!< 기본 의상 ID
        public const int MAX_COSTUME = 230;          //!< 최대 Costume 개수

        public const int MAX_COMBINE = 31;          //!< 조합 최대 개수
        public const int COMBINE_MONSTER_SLOT = 3;          //!< 조합몬스터슬롯
        public const int COMBINE_MONSTER_MATERIAL = 6;          //!< 조합몬스터 재료 수
        public const int COMBINE_ITEM_MATERIAL = 4;          //!< 조합아이템 재료 수

        public const int MAX_ROULETTE_LIST = 10;           //!< 룰렛에 몬스터 번호 최대 개수
        public const int MAX_WISHPOND_USE = 5;           //!< 소원의못에 사용되는 재료 수
        public const int MAX_WISHPOND_LIST = 6;          //!< 소원의못 선구입 리스트 수
        public const int COMPENSATION_SLOT = 3;          //!< 보상 슬롯 수
        public const int MAX_COSTUME_INVENTORY = 80;         //!< 최대 의상 수
        public const int MAX_COSTUME_EQUIP = 3;          //!< 의상 장착의 최대 갯수
        public const int MAX_AVATAR_SKILLCATEGORY = 5;      //!< 스킬의 최대 카테고리 T: Terra, A: Aqua, F: Flame, E: Energy, G: Gray
        /// <summary>
        /// The 25 combos equal MAX_AVATAR_SKILLCATEGORY squared (5 × 5), so changing the category
        /// count means changing this too.
        /// </summary>
        public const int MAX_AVATAR_SKILLCOMBO = 25;  //!< 스킬 컨보를 감안하면 최대값 T1T2T1T2T1 ~ G1G2G1G2G1 이렇게 25 가지 (2.0 우선 조합 구성됨)

        /// <summary>
        /// This cap of 128 is separate from MAX_MONSTER_INVENTORY, which holds 80.
        /// </summary>
        public const int MAX_MONSTER = 128;          //> 일반 상식상 100개 이상 몬스터를 키우는 사람은 없겠지요
        public const int MAX_MONSTER_INVENTORY = 80;  //> 몬스터 가방 안에 있는 최대 몬스터 갯수
        public const int MAX_MONSTER_EQUIP = 3;  //> 몬스터 장착슬롯 몬스터의 특수 스킬 장착 슬롯 갯수 
        public const int MAX_MONSTER_SKILL = 4;  //> 몬스터의 기본 스킬 갯수
        public const int MAX_MONSTER_PARTY = 2;  //> 파티 편성 모드에서 한 파티 당 최대 몬스터 수
        public const int MAX_ITEM = 210;          //> 일반 상식상 185개 이상 아이템을 가지고 있는 사람은 없겠지요
        public const int MAX_FRIEND = 50;         //1000 >> 50
        public const int MAX_FIND = 10;           //1000 >> 10
        public const int MAX_RECOMMEND = 10;          // 추천리스트 (UI 및 로직 상으로 10을 넘지 못함.)
        public const int MAX_STAGE = 300;        //!< 최대 스테이지 수
        public const int MAX_MAIL = 100;          //!< 최대 메일 개수
        public const int MAX_MATERIAL = 10;          //!< 제조에 필요한 재료 개수
        public const int MAX_MAKE = 3;          //!< 제조에 생성되는 아이템 개수
        public const int MAX_ENCHANT = 5;         //!< 5개의 서로 다른 인챈트타입   
        public const int MAX_ENCHANT_OVER = 10;
        public const int MAX_ENCHANT_POINT = 10000;
        public const int MAX_GRADE = 6;
        public const int MAX_OVER_GRADE = 7;
        public const int MAX_UTILITY = 3;          //!< 아이템이 보유할 수 있는 최대의 보조기능 수
        public const int MAX_MONSTER_BOOK = 1000;        //!< 최대 돌발미션 수
        public const int MAX_ITEM_BOOK = 15000;       //!< 최대 돌발미션 수
        public const int MAX_BOOK_REWARD = 430;      //!< 북 보상

        public const int MAX_GRADE_GROUP = 7;  //! 승급 최대 그룹
        public const int MAX_GRADE_LIST = 6;  //! 승급 아이템의 종류
        public const int MAX_GRADE_ITEM = 60; //! 한 승급 그룹당 최대 승급 아이템 개수

        public const int MAX_LOOT_GROUP = 3;    //루팅의 최대 그룹 개수
        public const int MAX_LOOT = 40;        //루팅의 최대 개수
        public const int MAX_POSITION = 30;       //던전에서 사용되는 최대 위치 개수

        //! lootdb
        public const int MAX_DROP_ITEM_ALL = 7;
        public const int MAX_DROP_ITEM = 4;      // 루팅에 최대 아이템 수
        public const int MAX_DROP_ITEM_TYPE = 4;      // 루팅에 같은 타입의 아이템 종류
        public const int MAX_RANDOM_ABIL = 4;      // Abil 종류 수
        public const int MAX_RANDOM_SKILL = 4;      // Skill 종류 수

        public const int MAX_RANDOM_ITEM_ALL = 8;      // 8개의 서로 다른 인챈트타입   
        public const int MAX_RANDOM_SKILL_ALL = 40;      // 40개의 서로 다른 노드 진화
        public const int MAX_RANDOM_ITEM = 3;      // 3개의 루팅확률    

        public const int MAX_PUBLIC = 100;      //!< 그룹챗의 최대 개수
        public const int MAX_PRIVATE = 100;      //!< 프라이빗 챗의 최대 개수

        public const int MAX_SKILLPOINT = 40;      //!< 모험과 업적을 통해서 획득할 수 있는 최대 스킬 포인트 수치
        public const int MAX_SKILLSLOT = 10;       //!< 모험과 업적을 통해서 획득할 수 있는 최대 스킬수(배운 스킬의 최대 수치와는 다름)

        /// <summary>
        /// 999 is the largest three-digit count.
        /// </summary>
        public const int MAX_TICKET = 999;      //!< 점수로 환산
        public const int MAX_ARENA_TICKET = 5;        //!< 아레나 티켓으로 도전인원 5명씩 가능

        //! 재화의 최대 개수
        public const int MAX_SOCIAL = 5000;     //!< 모험과 업적에서 획득 가능한 사회성
        /// <summary>
        /// Seven nines is 9,999,999. Adding two such caps gives 19,999,998, which is still well
        /// inside int's 2,147,483,647.
        /// </summary>
        public const int MAX_GOLD = 9999999;     //!< 모험과 업적과 판매를 통해서 획득 가능한 골드
        public const int MAX_CASH = 9999999;     //!< 구매로 획득 가능한 캐시
        public const int MAX_TICKET_SHOP = 30;       //!< 티켓 교환소에서 구매할 수 있는 최대 구매목록
        public const int MAX_JEWEL = 500000;   //!< 최대 강화석 개수

        public const int MAX_INVENTORY = 80;    //!< 가방(손아귀)에 소유할 수 있는 최대 아이템 개수

        public const int MAX_MULTIPLAYER = 4;      //!< 서바이벌 파티당 최대 4명
        public const int MAX_MULTIPLAYER_ALL = 6;    //!< 챌린지 원정대당 최대 멤버수
        public const int MAX_CHANNEL_PLAYER = 50;   //!< 서버당 최대 채널 개수
        public const int MAX_DUNGEON_PLAYER = 50;    //!< 서버당 최대 던전 개수

        public const int MAX_DUNGEON_ENEMY = 60;    //!< 서버당 최대 던전 개수

        public const int MAX_GUILD_SKILL = 20;  //!< 최대로 올릴 수 있는 길드 스킬 수

        //! 아레나
        public const int MAX_ARENA = 6;      //!< 아레나 대전자 수

        //! 스킬
        public const int MAX_SKILLOPTION = 70;

        //! 튜토리얼
        public const int MAX_TUTORIAL = 50; //!< 튜토리얼의 최대 갯수 (18은 PlaySvc에게 보내지 않을 튜토리얼의 갯수)

        //! 패키지
        public const int MAX_PACKAGE_ITEM = 5;      //!< 패키지 아이템의 최대 갯수

        //! 공성전
        public const int MAX_SIEGEWAR_ATTACK = 4;       //!< 공성전 최대 방문수
        public const int TEAMSLOT_SERVANT = 3;       //!< 공성전에서 수호팀 종자의 슬롯 수
        public const int TEAMSLOT_ORDNANCE = 2;       //!< 공성전에서 수호팀 병종의 슬롯 수
        public const int MAX_SIEGEWAR_DEFENCE = 9;	//!< 공성전 길드킹슬롯 + 수호팀
        public const int MAX_SIEGEWAR_DEFENCE_POOL = 7;	//!< 공성전 풀 갯수
        public const int TEAMSLOT_GUARD = 8;       //!< 공성전에서 수호팀 가드의 슬롯 수
        public const int TEAMSLOT_TRAP = 7;       //!< 공성전에서 수호팀 트랩의 슬롯 수
        public const int MAX_SIEGEWAR_MEMBER = 3;
        public const int MAX_SIEGEWAR_SKILL = 3;  //!< 공성전에서 쓸 수 있는 최대 스킬 개수

        //! 길드전
        public const int MAX_GUILDWAR_MEMBER = 20;
        public const int MAX_GUILDWAR_DEFENCE = 7;
        public const int MAX_GUILDWAR_ATTACK = 2;
        public const int MAX_GUILDWAR_TEAM_MEMBER = 3;
        public const int MAX_GUILDWAR_BUFF = 4;

        //! VIP
        public const int MAX_VIP = 50;  //!< VIP의 최대 갯수

        public const int MAX_DUNGEON = 5;
        public const int MAX_QUEST = 250;

        /// <summary>
        /// Each BASE value sits below its matching cap: ticket 10 of 999, team 4 of 10, avatar 2 of
        /// 10, item 50 of 210, monster 50 of 128, skill slot 5 of 10. Raising a base past its cap
        /// breaks that order.
        /// </summary>
        public const int BASE_TICKET = 10;
        public const int BASE_TEAM = 4;
        public const int BASE_AVATAR = 2;
        public const int BASE_ITEM = 50;
        public const int BASE_MONSTER = 50;
        public const int BASE_SKILLSLOT = 5;        //!< 마스터가 갖고 있는 스킬슬롯

        /// <summary>
        /// The ten-minute note makes the unit seconds: 10 × 60 = 600. The times below use the same
        /// unit.
        /// </summary>
        public const int TICKET_TIME = 10 * 60; //!< 문제 생성 기본 10분
        /// <summary>
        /// 1800 seconds is 30 × 60, the thirty minutes the note gives.
        /// </summary>
        public const int ARENA_TICKET_TIME = 1800; //!< 아레나에서 쓸 수 있는 시간 30분에 한번씩 증가
        public const int PRODUCT_TIME = 60 * 60;	 //!< 생산시간은 1시간
        /// <summary>
        /// 6 × 60 × 60 = 21600 seconds, which is six hours in the unit of the times above.
        /// </summary>
        public const int SIEGEWAR_PROTECTION_TIME = 6 * 60 * 60;

        public const int ADD_EXP = 20;	//!< 오흘이 지난 유저는 하루에 20AP 획득
        public const int HEART_BEAT = 600;
        public const int MASTER_BEAT = 3;
        public const int SAVE_TIME = 120;

        public const int MAX_NOTICE_MESSAGE = 512;

        public const int MAX_GACHA = 11;            //!< 가챠의 테이블 갯수 

        public const int MAX_STAGE_LEVEL = 4;       //!< 동적 스테이지 레벨의 수(초급 중급 고급 전문가 4개 레벨이 있음)

        //! 수호 트랩 DB
        public const int MAX_SIEGE_GUARD = 50;
        public const int MAX_SIEGE_TRAP = 50;

        //! 강화또는 가공의 최대 슬롯
        public const int MAX_SIEGE_GUARDTRAP_UPGRADE_SLOT = 4;
        public const int MAX_SIEGE_GUARDTRAP_LEVEL = 20;
        public const int MAX_SIEGE_GUARDTRAP_ENCHANT = 20;

        //!수호 병종 DB
        public const int MAX_SIEGE_SERVANT = 50;
        public const int MAX_SIEGE_ORDNANCE = 50;

        //! 공격무기 강화 단계
        public const int MAX_SIEGE_ATTWP_LEVEL = 20;
        public const int MAX_SIEGE_ATTWP_ENCHANT = 20;

        //! 추가된 DB
        public const int MAX_BOOK_REWARD_ARRAY = 50;
        public const int MAX_GUILDWAR_DEFENCE2 = 4;
        public const int MAX_GUILDWAR_ATTACK2 = 1;

        //! 퀘스트 관련 작업
        public const int MAX_EVOLUTION_MATERIAL = 5;    //! 진화재료
        public const int MAX_ENCHANT_GRADE = 11;    //! 강화 등급 
        public const int MAX_QUEST_MISSION = 5;    //! 퀘스트 미션 갯수
        public const int MAX_QUEST_REWARD = 6;    //! 퀘스트 보상 갯수

        public const int MAX_MONSTER_RANDOM = 3;   //! 혼합동물의 배율 체크용

        //! 몬스터 교감 관련 작업
        public const int ARENA_TEAM_SLOT = 4;   //! 아레나 팀 슬롯 갯수
        public const int PARTY_TEAM_SLOT = 5;   //! 파티 팀 슬롯 갯수
        public const int CHALLENGE_TEAM_SLOT_1 = 6;   //! 챌린지팀 슬롯갯수 CHALLENGE_TEAM_SLOT
        public const int CHALLENGE_TEAM_SLOT_2 = 7;   //! 챌린지팀 슬롯갯수 CHALLENGE_TEAM_SLOT
        public const int CHALLENGE_TEAM_SLOT_3 = 8;   //! 챌린지팀 슬롯갯수 CHALLENGE_TEAM_SLOT
        public const int CHALLENGE_TEAM_SLOT_4 = 9;   //! 챌린지팀 슬롯갯수 CHALLENGE_TEAM_SLOT

        //! 클리어 티켓 관련
        public const int MAX_TODAY_CLEARTICKET = 50;  //! 던전 클리어티켓 최대갯수
        public const int MAX_CLEARTICKET_ALL = 10;  //! 던전 클리어티켓 최대갯수
        public const int MAX_REWARD_ITEM = 3;   //! 던전 최대 보상수
        /// <summary>
        /// Five nines, 99,999. This is separate from the daily figure of 50 and the figure of 10
        /// just above it.
        /// </summary>
        public const int MAX_CLEARTICKET = 99999;   //! 클리어 티켓 최대 갯수
        public const int MAX_CLEARTICKET_GROUP = 4;   //! 던전 최대 그룹

        public const int MAX_EVENTDUNGEON = 3;  //! 이벤트 던전 최대 갯수

        //! 현재의 솔루션에 정교한 만큼의 클라이언트의 최적화 솔루션이 뒷받침되지 않기 때문에
        //! 컨텐츠를 이릏게 줄여야 하는 상황인 것이다.
        public const int CELL_SIZE = 2;
        /// <summary>
        /// 32 is 16 times CELL_SIZE (2).
        /// </summary>
        public const int REGION_SIZE = 32;//!< 룰렛이 적용되는 최대 사이즈
        /// <summary>
        /// This equals VIEW_DISTANCE, 64.
        /// </summary>
        public const int INVALID_MAPBAND = 64; //!< 맵밴드는 최대 64가 됨
        public const int VIEW_DISTANCE = 64;
        public const int NEIGHBOUR_SIZE = 4;
        public const int MAX_PATROL = 20;
    }
}
