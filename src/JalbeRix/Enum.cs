/*
 * Defines, as enums nested in one class, the numeric codes for login providers, stores, chat,
 * quests, shops, mail, logs and client states. From outside the namespace each is reached as
 * Enum.eNAME. The class has no fields, methods or logic, so only the numbers themselves matter.
 * Several enums share one numbering scheme across their members. Some end with a TOTAL or COUNT
 * member that is either the count of real members or a repeat of the last one.
 */
using UnityEngine;


namespace JalbeRix
{
	/// <summary>
	/// Inside namespace JalbeRix an unqualified Enum names this class rather than System.Enum, so
	/// calls like Parse or GetValues must be written as System.Enum. Each value below is the fixed
	/// number the server expects. Renumbering or reordering a member changes what is sent and read,
	/// so add new members with new numbers.
	/// </summary>
	public class Enum
	{
		/// <summary>
		/// Login providers. Values 6 through 26 have the same names and numbers as eMARKETTYPE; for
		/// example, 14 is TENCENT in both. Values 1 through 5 differ: 1 is FACEBOOK here and
		/// APPSTORE there. A number cast from one enum to the other therefore lands on the matching
		/// name only at 0 and from 6 upward.
		/// </summary>
		public enum eAUTHTYPE {
		AUTHTYPE_NONE			=	0,
		AUTHTYPE_FACEBOOK		=	1,
		AUTHTYPE_GOOGLEPLUS		=	2,
		AUTHTYPE_GAMECENTER		=	3,
		AUTHTYPE_JALBERIX			=	4,
		AUTHTYPE_DEVICE			=	5,
		AUTHTYPE_360			=	6,
		AUTHTYPE_BAIDU			=	7,
		AUTHTYPE_COOLPAD		=	8,
		AUTHTYPE_GIONEE			=	9,
		AUTHTYPE_HUAWEI			=	10,
		AUTHTYPE_LENOVO			=	11,
		AUTHTYPE_MEIZU			=	12,
		AUTHTYPE_OPPO			=	13,
		AUTHTYPE_TENCENT		=	14,
		AUTHTYPE_UC				=	15,
		AUTHTYPE_VIVO			=	16,
		AUTHTYPE_XIAOMI			=	17,
		AUTHTYPE_TYPESDK		=	18,
		AUTHTYPE_NOCHANNEL		=	19,
		AUTHTYPE_YXFAN			=	20,
		AUTHTYPE_LEHIHI			=	21,
		AUTHTYPE_SOUGOU			=	22,
		AUTHTYPE_MUMAYI			=	23,
		AUTHTYPE_DOWNJOY		=	24,
		AUTHTYPE_LEHIHI_TW		=	25,
		AUTHTYPE_TT				=	26,
		};

		/// <summary>
		/// PUBLIC is 0, the default of the type, so a field that was never set reads as a public
		/// channel.
		/// </summary>
		public enum eCHANNELTYPE {
		CHANNELTYPE_PUBLIC		=	0,
		CHANNELTYPE_PRIVATE		=	1,
		};
		
		/// <summary>
		/// CHANNEL is 0, so an unset chat type reads as channel chat rather than a whisper or guild
		/// message.
		/// </summary>
		public enum eCHATTYPE {
		CHATTYPE_CHANNEL		=	0,
		CHATTYPE_WHISPER		=	1,	//	귓속말
		CHATTYPE_NOTICE			=	2,
		CHATTYPE_GUILD			=	3,	//	길드챗
		};
		
		/// <summary>
		/// Classes start at 1, so default(eCLASS), which is 0, names no member, and
		/// System.Enum.IsDefined returns false for it.
		/// </summary>
		public enum eCLASS {
		CLASS_WARRIOR			=	1,
		CLASS_MAGICIAN			=	2,
		CLASS_ASSASSIN			=	3,
		CLASS_TRAPPER			=	4,
		CLASS_DOCTOR			=	5,
		/// <summary>
		/// Shares the value 5 with CLASS_DOCTOR, so it is both the highest class and the number of
		/// classes. A loop from 1 to TOTAL_CLASS inclusive visits all five classes. ToString on 5
		/// may return either name. System.Enum.GetValues lists 5 twice.
		/// </summary>
		TOTAL_CLASS				=	5,
		};
		
		/// <summary>
		/// Uses its own numbering, unrelated to eSTATE. The lobby is 0 here and 3 there, and the
		/// agora is 2 here and 6 there, so a value of one must not be cast to the other.
		/// </summary>
		public enum eCLIENTSTATE {
		CLIENTSTATE_LOBBY		=	0,
		CLIENTSTATE_AVATAR		=	1,
		CLIENTSTATE_AGORA		=	2,
		CLIENTSTATE_STAGE		=	3,
		CLIENTSTATE_PARY		=	4,
		CLIENTSTATE_SIEGEWAR	=	5,
		CLIENRSTATE_GUILDWAR	=	6,
		};
		
		/// <summary>
		/// Slots run from 1 and TOTAL_EQUIP repeats the last value, 3. An array of TOTAL_EQUIP
		/// entries indexed by slot needs the slot minus one, because index 3 would be out of range.
		/// </summary>
		public enum eEQUIP {
		EQUIP_1		=	1,
		EQUIP_2		=	2,
		EQUIP_3		=	3,
		TOTAL_EQUIP	=	3,
		};
		
		/// <summary>
		/// Events run without gaps from 0 to 14, so EVENT_COUNT (15) equals the number of real
		/// events and fits as the length of a table indexed by event.
		/// </summary>
		public enum eEVENT {
		EVENT_DISCONNECT		=	0,
		EVENT_CONNECT			=	1,
		EVENT_LOGIN_SUCCESS		=	2,
		EVENT_LOGIN_FAIL		=	3,
		EVENT_LOGIN_REGIST		=	4,
		EVENT_LOGIN_AVATAR		=	5,
		EVENT_UNREGIST_SUCCESS	=	6,
		EVENT_UNREGIST_FAIL		=	7,
		EVENT_GOTO_AVATAR		=	8,
		EVENT_GOTO_LOBBY		=	9,
		EVENT_GOTO_AGORA		=	10,
		EVENT_GOTO_DUNGEON		=	11,
		EVENT_AVATAR_SUCCESS	=	12,
		EVENT_AVATAR_FAIL		=	13,
		EVENT_PLAY_START		=	14,
		EVENT_COUNT				=	15,
		};
		
		/// <summary>
		/// EVENT_ALL is 3, which is EVENT_EXP (1) | EVENT_GOLD (2). A bitwise test with &amp; on
		/// EVENT_ALL therefore finds both parts, and a test against EVENT_NONE (0) matches nothing.
		/// </summary>
		public enum eEVENTTIME {
		EVENT_NONE		=	0,
		EVENT_EXP		=	1,
		EVENT_GOLD		=	2,
		EVENT_ALL		=	3,
		};
		
		/// <summary>
		/// Values 0 to 5 carry the same names and numbers as eMAILTYPE, from TICKET to GACHA. From
		/// 6 on the two diverge: 6 is FRIEND here and JEWEL there.
		/// </summary>
		public enum eGIFTTYPE {
		GIFTTYPE_TICKET			=	0,
		GIFTTYPE_SOCIAL			=	1,
		GIFTTYPE_GOLD			=	2,
		GIFTTYPE_CASH			=	3,
		GIFTTYPE_ITEM			=	4,
		GIFTTYPE_GACHA			=	5,
		GIFTTYPE_FRIEND			=	6,
		GIFTTYPE_REWARD			=	7,
		GIFTTYPE_PARTY			=	8,
		GIFTTYPE_ARENA			=	9,
		};
		
		/// <summary>
		/// -1 is allowed because the underlying type is int. The default, 0, is GRADE_NORMAL, so an
		/// unset grade is neither blocked nor GM.
		/// </summary>
		public enum eGRADE {
		GRADE_BLOCK				=	-1,
		GRADE_NORMAL			=	0,
		GRADE_GM				=	1,
		};
		
		/// <summary>
		/// Zero-based, unlike eCLASS and eEQUIP. TOTAL_GUILDSKILLTYPE (4) is therefore a count, one
		/// past the last skill (3), and fits directly as an array length.
		/// </summary>
		public enum eGUILDSKILLTYPE {
		GUILDSKILLTYPE_1		=	0,
		GUILDSKILLTYPE_2		=	1,
		GUILDSKILLTYPE_3		=	2,
		GUILDSKILLTYPE_4		=	3,
		TOTAL_GUILDSKILLTYPE	=	4,
		};
		
		/// <summary>
		/// Numbers are grouped by area and leave gaps, such as account actions at 11–16, character
		/// at 21–22, guild at 31–39, match at 51–55 and stage at 61–68. An int cast to this type
		/// may name no member, and ToString then prints the bare number.
		/// </summary>
		public enum eLOG {
		LOG_NONE						=	0,
		LOG_REGIST						=	11,
		LOG_UNREGIST					=	12,
		LOG_REENTRANCE					=	13,
		LOG_LOGIN						=	14,
		LOG_LOGOUT						=	15,
		LOG_NICKNAME					=	16,
		LOG_CHARACTER_CREATE			=	21,
		LOG_CHARACTER_LEVELUP			=	22,
		LOG_GUILD_CREATE				=	31,
		LOG_GUILD_DELEGATE				=	32,
		LOG_GUILD_BREAK					=	33,
		LOG_GUILD_LEVELUP				=	34,
		LOG_GUILD_SKILL_ADD				=	35,
		LOG_GUILD_JOIN					=	36,
		LOG_GUILD_DROP					=	37,
		LOG_GUILD_ATTEND				=	38,
		LOG_GUILD_DEPORT				=	39,
		LOG_MAIL_RECEIVE				=	41,
		LOG_MISSION						=	45,
		LOG_MATCH_START					=	51,
		LOG_MATCH_START_RUBY		    =	52,
		LOG_MATCH_END					=	53,
		LOG_MATCH_WINNER				=	54,
		LOG_MATCH_LOSER					=	55,
		/// <summary>
		/// Normal and party stages follow the same four-step order: start, continue, again reward,
		/// end. Each party code is four above its normal one; for example, start is 61 and 65.
		/// </summary>
		LOG_STAGE_START_NORMAL			=	61,
		LOG_STAGE_CONTINUE_NORMAL		=	62,
		LOG_STAGE_AGAIN_REWARD_NORMAL	=	63,
		LOG_STAGE_END_NORMAL			=	64,
		LOG_STAGE_START_PARTY			=	65,
		LOG_STAGE_CONTINUE_PARTY		=	66,
		LOG_STAGE_AGAIN_REWARD_PARTY	=	67,
		LOG_STAGE_END_PARTY				=	68,
		LOG_RUBY_BUY_ITEM				=	70,
		LOG_RUBY_EXTEND_TEAM_INVENTORY	=	71,
		LOG_RUBY_EXTEND_ITEM_INVENTORY	=	72,
		LOG_RUBY_EXTEND_SKILL_INVENTORY	=	73,
		LOG_RUBY_ADD_SKILL_POINT		=	74,
		LOG_RUBY_ADD_CHARACTER			=	75,
		LOG_RUBY_ADD_SKILL_TYPE			=	76,
		LOG_HEART_BUY_ITEM				=	77,
		LOG_RUBY_EXTEND_MONSTER_INVENTORY   =   78,
		LOG_RUBY_EXTEND_COSTUME_INVENTORY	=	79,
		LOG_RUBY_EXTEND_SIEGE_UPGRADE_SLOT  =   80,
		LOG_MONSTER_GET_STAGE			=		81,
		LOG_MONSTER_STAGE_AGAIN_REWARD	=		82,
		LOG_MONSTER_MISSION_REWARD		=		83,
		LOG_MONSTER_MAIL_RECEIVE			=	84,
		LOG_MONSTER_SHOP_BUY				=	85,
		LOG_MONSTER_DAY_REWARD			=		86,
		LOG_MONSTER_SHOP_SELL				=	87,
		LOG_MONSTER_ENCHANT_SUCCESS		=		88,
		LOG_MONSTER_ENCHANT_FAIL			=	89,
		LOG_MONSTER_ENCHANT_MAIN			=	90,
		LOG_MONSTER_ENCHANT_MATERIAL 		=	91,
		LOG_MONSTER_FUSION_SUCCESS			=	92,
		LOG_MONSTER_FUSION_MATERIAL			=	93,
		LOG_MONSTER_FUSION_MAIN				=	94,
		LOG_MONSTER_LEVEL					=	95,
		LOG_MONSTER_REBIRTH_MAIN			=	96,
		LOG_MONSTER_REBIRTH_MATERIAL		=	97,
		LOG_MONSTER_REBIRTH_SUCCESS			=	98,
		LOG_ITEM_ITEMTYPE_GET_STAGE			=	101,
		LOG_ITEM_ITEMTYPE_STAGE_AGAIN_REWARD	=	102,
		LOG_ITEM_ITEMTYPE_MISSION_REWARD		=	103,
		LOG_ITEM_ITEMTYPE_MAIL_RECEIVE			=	104,
		LOG_ITEM_ITEMTYPE_SHOP_BUY				=	105,
		LOG_ITEM_ITEMTYPE_DAY_REWARD			=	106,
		LOG_ITEM_ITEMTYPE_SHOP_SELL				=	107,
		LOG_ITEM_ITEMTYPE_ENCHANT_SUCCESS		=	108,
		LOG_ITEM_ITEMTYPE_ENCHANT_MAIN			=	109,
		LOG_ITEM_ITEMTYPE_ENCHANT_MATERIAL 		=	110,
		LOG_ITEM_ITEMTYPE_EVOLUTION_SUCCESS		=	111,
		LOG_ITEM_ITEMTYPE_EVOLUTION_MAIN		=	112,
		LOG_ITEM_ITEMTYPE_EVOLUTION_MATERIAL	=	113,
		LOG_ITEM_ITEMTYPE_ADVANCE_SUCCESS		=	114,
		LOG_ITEM_ITEMTYPE_ADVANCE_MAIN			=	115,
		LOG_ITEM_ITEMTYPE_ADD_SKILL				=	116,
		LOG_ITEM_ITEMTYPE_ADD_SKILL_SUCCESS		=	117,
		LOG_ITEM_ITEMTYPE_ADD_SKILL_MAIN		=	118,
		LOG_ITEM_ITEMTYPE_ADD_SKILL_MATERIAL	=	119,
		LOG_ITEM_GAMEMONEYTYPE_GET_STAGE		=	120,
		LOG_ITEM_GAMEMONEYTYPE_STAGE_AGAIN_REWARD	=	121,
		LOG_ITEM_GAMEMONEYTYPE_MISSION_REWARD		=	122,
		LOG_ITEM_GAMEMONEYTYPE_MAIL_RECEIVE			=	123,
		LOG_ITEM_GAMEMONEYTYPE_SHOP_BUY				=	124,
		LOG_ITEM_GAMEMONEYTYPE_DAY_REWARD			=	125,
		LOG_SIEGE_TRAP_SHOP_BUY						=	126,
		LOG_SIEGE_GUARD_SHOP_BUY					=	127,
		LOG_SIEGE_TRAP_SHOP_SELL					=	128,
		LOG_SIEGE_GUARD_SHOP_SELL					=	129,
		LOG_SIEGE_TRAP_UPGRADE_START				=	130,
		LOG_SIEGE_GUARD_UPGRADE_START				=	131,
		LOG_SIEGE_TRAP_UPGRADE_COMPLETE				=	132,
		LOG_SIEGE_GUARD_UPGRADE_COMPLETE			=	133,
		LOG_SIEGE_TRAP_UPGRADE_RUBY_COMPLETE		=	134,
		LOG_SIEGE_GUARD_UPGRADE_RUBY_COMPLETE		=	135,
		LOG_RUBY_BUY_COSTUME						=	136,
		LOG_VIPSHOPPOINT_BUY_MATERIAL				=	137,
		/// <summary>
		/// Four store types each get a purchase code from 138 to 141 and a gift code from 144 to
		/// 147. Each gift code is six above its purchase code; for example, 138 and 144.
		/// </summary>
		LOG_APPSTORE_BUY_CASH						=	138,
		LOG_PLAYSTORE_BUY_CASH						=	139,
		LOG_NSTORE_BUY_CASH							=	140,
		LOG_TSTORE_BUY_CASH							=	141,
		LOG_MONSTER_RECOMPOSE		                =   142,
		LOG_BOOK_REWARD								=	143,
		LOG_APPSTORE_GIFT_CASH						=	144,
		LOG_PLAYSTORE_GIFT_CASH						=	145,
		LOG_NSTORE_GIFT_CASH						=	146,
		LOG_TSTORE_GIST_CASH						=	147,
		LOG_LOADPLAYER								=	148,
		LOG_SAVEPLAYER								=	149,
		LOG_MONSTER_COMMUNE_FIRST					=	150,
		LOG_MONSTER_COMMUNE_REPEAT					=	151,
		LOG_RECOMPOSEPOINT_BUY_MONSTER				=	152,
		LOG_RESET_ITEM_SKILL_MAIN					=	153,
		LOG_RESET_ITEM_SKILL_SUCCESS				=	154,
		LOG_COMBINE_MONSTER							=	155,
		LOG_COMBINE_MATERIAL_MONSTER				=	156,
		LOG_COMBINE_CHANGE							=	157,
		LOG_COMBINE_MATERIAL						=	158,
		LOG_COMBINE_ITEM_MATERIAL					=	159,
		LOG_PUSH_MESSAGE_LOGIN						=	161,
		LOG_MONSTER_EVOLUTION_MAIN					=	162,
		LOG_MONSTER_EVOLUTION_1						=	163,
		LOG_MONSTER_EVOLUTION_2						=	164,
		LOG_ROULETTE_REWARD							=	165,
		LOG_WISHPOND_REWARD						=	166,
		LOG_FORMATION_SKILL_UPGRADE					=	167,
		LOG_REST_REWARD								=	168,
		LOG_GACHA_COSTUME							=	169,
		LOG_CHAT_MESSAGE							=	170,
		LOG_REWARD_ROULETTE_MATERIAL				=	172,

		LOG_SOCIAL_GIFT_FRIEND						=	173,
		LOG_SOCIAL_GIFT_GAME_END					=	174,

		/// <summary>
		/// From 175 to 198, each store channel gets two consecutive numbers: the odd one for a
		/// purchase and the even one for a gift. They follow the order of eMARKETTYPE 6 to 17, so
		/// purchase = 175 + 2 × (market − 6). For HUAWEI, market 10 gives 183, and its gift is 184.
		/// </summary>
		LOG_360_BUY_CASH							=	175,
		LOG_360_GIFT_CASH							=	176,
		LOG_BAIDU_BUY_CASH							=	177,
		LOG_BAIDU_GIFT_CASH							=	178,
		LOG_COOLPAD_BUY_CASH						=	179,
		LOG_COOLPAD_GIFT_CASH						=	180,
		LOG_GIONEE_BUY_CASH							=	181,
		LOG_GIONEE_GIFT_CASH						=	182,
		LOG_HUAWEI_BUY_CASH							=	183,
		LOG_HUAWEI_GIFT_CASH						=	184,
		LOG_LENOVO_BUY_CASH							=	185,
		LOG_LENOVO_GIFT_CASH						=	186,
		LOG_MEIZU_BUY_CASH							=	187,
		LOG_MEIZU_GIFT_CASH							=	188,
		LOG_OPPO_BUY_CASH							=	189,
		LOG_OPPO_GIFT_CASH							=	190,
		LOG_TENCENT_BUY_CASH						=	191,
		LOG_TENCENT_GIFT_CASH						=	192,
		LOG_UC_BUY_CASH								=	193,
		LOG_UC_GIFT_CASH							=	194,
		LOG_VIVO_BUY_CASH							=	195,
		LOG_VIVO_GIFT_CASH							=	196,
		LOG_XIAOMI_BUY_CASH							=	197,
		LOG_XIAOMI_GIFT_CASH						=	198,
		LOG_CHINA_BUY_TOOL_PAKCAGE_38				=	199,
		LOG_CHARACTER_DELETE						=	200,
		LOG_COSTUME_STEP_SUCCESS					=	201,
		LOG_COSTUME_STEP_MAIN						=	202,
		LOG_COSTUME_STEP_MATERIAL					=	203,
		}
		
		/// <summary>
		/// Contiguous from 0 to 12, so TOTAL_MAILTYPE (13) equals the member count and can size a
		/// table indexed by mail type.
		/// </summary>
		public enum eMAILTYPE {
		MAILTYPE_TICKET			=	0,
		MAILTYPE_SOCIAL			=	1,
		MAILTYPE_GOLD			=	2,
		MAILTYPE_CASH			=	3,
		MAILTYPE_ITEM			=	4,
		MAILTYPE_GACHA			=	5,
		MAILTYPE_JEWEL			=	6,
		MAILTYPE_VIP			=	7,
		MAILTYPE_MATERIAL		=	8,
		MAILTYPE_EXP			=	9,
		MAILTYPE_RECOMPOSE		=	10,
		MATILTYPE_CLEARTICKET	=	11,
		MAILTYPE_MONSTERITEM	=	12,
		TOTAL_MAILTYPE			=	13,
		};
		
		/// <summary>
		/// Values 1 to 5 are store codes found only here. From 6 on, the names and numbers match
		/// eAUTHTYPE.
		/// </summary>
		public enum eMARKETTYPE {
		MARKETTYPE_NONE			=	0,
		MARKETTYPE_APPSTORE		=	1,
		MARKETTYPE_PLAYSTORE	=	2,
		MARKETTYPE_NSTORE		=	3,
		MARKETTYPE_ONESTORE		=	4,
		MARKETTYPE_MYCARD		=	5,
		MARKETTYPE_360			=	6,
		MARKETTYPE_BAIDU		=	7,
		MARKETTYPE_COOLPAD		=	8,
		MARKETTYPE_GIONEE		=	9,
		MARKETTYPE_HUAWEI		=	10,
		MARKETTYPE_LENOVO		=	11,
		MARKETTYPE_MEIZU		=	12,
		MARKETTYPE_OPPO			=	13,
		MARKETTYPE_TENCENT		=	14,
		MARKETTYPE_UC			=	15,
		MARKETTYPE_VIVO			=	16,
		MARKETTYPE_XIAOMI		=	17,
		MARKETTYPE_TYPESDK		=	18,
		MARKETTYPE_NOCHANNEL	=	19,
		MARKETTYPE_YXFAN		=	20,
		MARKETTYPE_LEHIHI		=	21,
		MARKETTYPE_SOUGOU		=	22,
		MARKETTYPE_MUMAYI		=	23,
		MARKETTYPE_DOWNJOY		=	24,
		MARKETTYPE_LEHIHI_TW	=	25,
		MARKETTYPE_TT			=	26,
		};
		
		/// <summary>
		/// Starts at 1 with no zero member, so an unset value names no currency. The same currency
		/// has different numbers in other enums: gold is 3 here, 1 in eQUESTREWARD and 2 in
		/// eMAILTYPE, so values must not be cast between them.
		/// </summary>
		public enum eMONEYTYPE {
		MONEYTYPE_CASH					=	1,
		MONEYTYPE_SOCIAL				=	2,
		MONEYTYPE_GOLD					=	3,
		MONEYTYPE_PURCHASE				=	4,
		MONEYTYPE_TIME					=	5,
		MONEYTYPE_JEWEL					=	6,
		MONEYTYPE_VIPSHOPPOINT			=	7,
		MONEYTYPE_RECOMPOSEPOINT		=	8,
		MONEYTYPE_VIDEOREWARD			=	9,
		};
		
		public enum eOSTYPE {
		OSTYPE_COMMON			=	0,
		OSTYPE_ANDROID			=	1,
		OSTYPE_IOS				=	2,
		};
		
		/// <summary>
		/// Reward kinds are numbered on their own scheme, with NONE at 0 as the default. CASH is 2
		/// here but 1 in eMONEYTYPE and 3 in eMAILTYPE.
		/// </summary>
		public enum eQUESTREWARD {
		QUESTREWARD_NONE		=	0,
		QUESTREWARD_GOLD		=	1,
		QUESTREWARD_CASH		=	2,
		QUESTREWARD_TICKET		=	3,
		QUESTREWARD_MONSTER		=	4,
		QUESTREWARD_ITEM		=	5,
		QUESTREWARD_SOCIAL		=	6,
		QUESTREWARD_JEWEL		=	7,
		QUESTREWARD_VIP			=	8,
		QUESTREWARD_MATERIAL	=	9,
		};
		
		public enum eQUESTSTATE {
		QUESTSTATE_REGIST	=	0,
		QUESTSTATE_REWARD	=	1,
		QUESTSTATE_COMPLETE	=	2,
		};
		
		/// <summary>
		/// Triggers are sparse and grouped in bands of tens and hundreds. TOTAL_QUESTTRIGGER (200)
		/// is not a count. It sits above the largest trigger, 163, so a table of 200 entries can be
		/// indexed directly by any trigger value.
		/// </summary>
		public enum eQUESTTRIGGER {
		QUESTTRIGGER_NONE						=	0,
		QUESTTRIGGER_RANDOM_ITEM				=	2,		//	뽑기해라
		QUESTTRIGGER_AGORA						=	3,		//	아고라방문해라
		QUESTTIRGGER_POPUP						=	4,		//	타이틀창가라(팝업)
		QUESTTRIGGER_PARTY_FRIEND				=	10,		//	친구와 플레이해라
		QUESTTRIGGER_SEND_SOCIAL				=	11,		//	소셜선물보내라
		QUESTTRIGGER_RECV_SOCIAL				=	12,		//	소셜선물받아라
		QUESTTRIGGER_VIP						=	30,		//	VIP해라
		QUESTTRIGGER_COLLECT_ALL_MONSTER		=	100,	//	아무몬스터수집해라
		QUESTTRIGGER_COLLECT_GRADE_MONSTER		=	101,	//	몬스터등급수집해라
		QUESTTRIGGER_COLLECT_ID_MONSTER			=	102,	//	아이디(이름)수집해라
		QUESTTRIGGER_GET_ALL_MONSTER			=	103,	//	몬스터들고있어라
		QUESTTRIGGER_GET_GRADE_MONSTER			=	104,	//	몬스터등급들고있어라
		QUESTTRIGGER_GET_ID_MONSTER				=	105,	//	아이디(이름)들고있어라
		QUESTTRIGGER_KILL_MONSTER				=	106,	//	몬스터녹여라
		QUESTTRIGGER_ENCHANT_MONSTER			=	107,	//	강화해라
		QUESTTRIGGER_COMPOSE_MONSTER			=	108,	//	합성해라
		QUESTTRIGGER_MONSTER_EVOLUTION			=	109,	//	진화해라
		QUESTTRIGGER_GET_ID_MATERIAL			=	110,	//	진화재료들고있어라
		QUESTTRIGGER_REWARD_SET_ITEM			=	111,	//	세트효과얻어라
		QUESTTRIGGER_COLLECT_EQUIP_ITEM			=	112,	//	아이템수집해라
		QUESTTRIGGER_COMPOSE_ITEM				=	117,	//	아이템합성해라
		QUESTTRIGGER_ENCHANT_ITEM				=	118,	//	아이템강화해라
		QUESTTRIGGER_UPGRADE_ITEM				=	119,	//	아이템진화해라
		QUESTTRIGGER_GET_GOLD					=	120,	//	골드얻어라
		QUESTTRIGGER_ATTEND						=	130,	//	출석해라
		QUESTTRIGGER_PLAYTIME					=	131,	//	플레이타임n분충족해라(분)
		QUESTTRIGGER_SCHEDULE_EVENT				=	132,	//	타이머이벤트충족해라
		QUESTTRIGGER_CLEAR_DAILY_QUEST			=	140,	//	일일퀘스트클리어해라
		QUESTTRIGGER_LEVELUP_AVATAR				=	141,	//	계정레벨달성해라
		QUESTTRIGGER_LEVELUP_MONSTER			=	142,	//	몬스터레벨달성해라
		QUESTTRIGGER_LEVELCOMPLETE_AVATAR		=	143,	//	계정레벨달성해라
		QUESTTRIGGER_PAYMENT_CASH				=	150,	//	유료결제해라
		QUESTTIRGGER_DAILY_CASH					=	151,	//	일일루비달성
		QUESTTRIGGER_COLLECT_CLEAR_STAGE		=	160,	//	스테이지클리어해라
		QUESTTRIGGER_ENTER_STAGE				=	161,	//	스테이지입장해라
		QUESTTRIGGER_CLEAR_STAGE				=	162,	//	스테이지종료해라
		QUESTTRIGGER_DUNGEON					=	163,	//	던전입장해라
		TOTAL_QUESTTRIGGER						=	200,
		};
		
		/// <summary>
		/// Contiguous from 0 to 15, so TOTAL_QUESTTYPE (16) equals the member count.
		/// </summary>
		public enum eQUESTTYPE {
		QUESTTYPE_NONE			=	0,
		QUESTTYPE_EVENT			=	1,
		QUESTTYPE_DAILY			=	2,
		QUESTTYPE_WEEKLY		=	3,
		QUESTTYPE_ACHIEVEMENT	=	4,
		QUESTTYPE_ATTEND		=	5,
		QUESTTYPE_RESERVE		=	6,
		QUESTTYPE_AGORA			=	7,
		QUESTTYPE_VIP			=	8,
		QUESTTYPE_SENARIO		=	9,
		QUESTTYPE_DUNGEON		=	10,
		QUESTTYPE_NEWUSER_ATTEND		=	11,
		QUESTTYPE_RETURNUSER_ATTEND		=	12,
		QUESTTYPE_CONTINUE_ATTEND		=	13,
		QUESTTYPE_MULTIFUL	=	14,
		QUESTTYPE_PLAYTIME	=	15,			// Play Time 이벤트
		TOTAL_QUESTTYPE			=	16,
		};
		
		/// <summary>
		/// CLOSE is 0, so an unset ready state reads as closed.
		/// </summary>
		public enum eREADY {
		READY_CLOSE		=	0,
		READY_OPEN		=	1,
		READY_INVITE	=	2,
		READY_WAIT		=	3,
		READY_START		=	4,
		};
		
		/// <summary>
		/// Contiguous from 0 to 41 with no total member. SHOPTYPE_NONE at 0 is what an unset field
		/// holds.
		/// </summary>
		public enum eSHOPTYPE {
		SHOPTYPE_NONE			=	0,
		SHOPTYPE_GACHA			=	1,
		SHOPTYPE_EXP			=	2,
		SHOPTYPE_GOLD			=	3,
		SHOPTYPE_TICKET			=	4,
		SHOPTYPE_CASH			=	5,
		SHOPTYPE_NICKNAME		=	6,
		SHOPTYPE_TICKETMAX		=	7,
		SHOPTYPE_GIFTCASH		=	8,
		SHOPTYPE_AVATAR			=	9,
		SHOPTYPE_AVATARSLOT		=	10,
		SHOPTYPE_MONSTERSLOT	=	11,
		SHOPTYPE_INVENTORYSLOT	=	12,
		SHOPTYPE_RELAY			=	13,
		SHOPTYPE_REWARD			=	14,
		SHOPTYPE_CLEARSKILL		=	15,
		SHOPTYPE_UTILITYTEM		=	16,
		SHOPTYPE_RANDOMITEM		=	17,
		SHOPTYPE_SKILLPOINT		=	18,
		SHOPTYPE_SKILLSLOT		=	19,
		SHOPTYPE_SEQUENCE		=	20,
		SHOPTYPE_COSTUME		=	21,
		SHOPTYPE_SIEGEUPGRADESLOT	=	22,
		SHOPTYPE_VIP			=	23,
		SHOPTYPE_PACKAGE		=	24,
		SHOPTYPE_RECOMPOSE		=	25,
		SHOPTYPE_ARENATICKET	=	26,
		SHOPTYPE_COMBINE		=	27,
		SHOPTYPE_CLEARTICKET	=	28,
		SHOPTYPE_AVATARDELETE	=	29,
		SHOPTYPE_TEAMARENATICKET =	30,
		SHOPTYPE_JEWEL			=	31,
		SHOPTYPE_RECOMPOSEPOINT	=	32,
		SHOPTYPE_MVPPOINT		=	33,
		SHOPTYPE_RESURRECTION	=	34,
		SHOPTYPE_STAGEREWARD	=	35,
		SHOPTYPE_RECOMPOSEREWARD=	36,
		SHOPTYPE_MAKEITEM		=	37,
		SHOPTYPE_RUBYPACKAGE	=	38,
		SHOPTYPE_CHINA_TICKET	=	39,
		SHOPTYPE_CHINA_GOLD		=	40,
		SHOPTYPE_CHINA_CLEARTICKET=	41,
		};
		
		/// <summary>
		/// Follows the eCLASS pattern: 1-based, with TOTAL_SOUL repeating the last value, 6. A
		/// table indexed by soul needs the soul minus one.
		/// </summary>
		public enum eSOUL {
		SOUL_1		=	1,
		SOUL_2		=	2,
		SOUL_3		=	3,
		SOUL_4		=	4,
		SOUL_5		=	5,
		SOUL_6		=	6,
		TOTAL_SOUL	=	6,
		};
		
		/// <summary>
		/// Contiguous from 0 to 7, so STATE_COUNT (8) equals the number of real states.
		/// </summary>
		public enum eSTATE {
		STATE_DEFAULT	=	0,
		STATE_LOGIN		=	1,
		STATE_REGIST	=	2,
		STATE_LOBBY		=	3,
		STATE_AVATAR	=	4,
		STATE_DUNGEON	=	5,
		STATE_AGORA		=	6,
		STATE_PLAY		=	7,
		STATE_COUNT		=	8,
		};
		
		/// <summary>
		/// 1-based with no zero or total member, so default(eSYSTEMTYPE) names nothing.
		/// </summary>
		public enum eSYSTEMTYPE {
		SYSTEMTYPE_COMPOSE_MONSTER		=	1,
		SYSTEMTYPE_UPGRADE_ITEM			=	2,
		SYSTEMTYPE_MAKE_ITEM			=	3,
		SYSTEMTYPE_COMPOSE_ITEM			=	4,
		SYSTEMTYPE_GACHA_MONSTER		=	5,
		SYSTEMTYPE_GACHA_ITEM			=	6,
		SYSTEMTYPE_STAGE_MONSTER		=	7,
		SYSTEMTYPE_STAGE_ITEM			=	8,
		SYSTEMTYPE_EVOLUTION			=	9,
		SYSTEMTYPE_AWAKENING			=	10,
		};		
	}
}
