/*
 * Holds named negative integer result codes, grouped by their leading digits into bands for common
 * item state, version checks, registration, login, resource limits and shortfalls, bases, clear
 * tickets, chat, friends, guilds, parties, multiplay, coupons, rewards, guild and siege wars, and
 * dungeons. No two constants share a value, so each code maps back to exactly one name. A new code
 * has to avoid every value already taken, including those in bands under other headings.
 */
using UnityEngine;

namespace JalbeRix
{
	/// <summary>
	/// Every member is a C# const, so its value is copied into each caller at compile time;
	/// changing a number here only takes effect in code that is rebuilt against it.
	/// </summary>
	public class ErrorCode
	{
		//공통 NPC 상점상품 bought플래이그값 / 아이템 사용,조합,판매 현재 상태
		public const int ERROR_USER							= -4;
		public const int ERROR_TABLE						= -5;
		public const int ERROR_CONDITION					= -6;
		public const int ERROR_OWN							= -7;

		//버전 변경시 서버 에러코드
		public const int ERROR_VERSION_MAINTENANCE			= -101;
		public const int ERROR_VERSION_NOMATCH				= -102;
		public const int ERROR_VERSION_BLOCK				= -103;
		public const int ERROR_VERSION_REGIST				= -104;
		public const int ERROR_VERSION_NOTEXIST_PLAYER		= -105;
		public const int ERROR_VERSION_WAITING				= -106;

		//회원가입 문제 에러코드
		public const int ERROR_REGIST_ACCOUT				= -151;
		public const int ERROR_REGIST_NICKNAME				= -152;
		public const int ERROR_REGIST_BANNAME				= -153;
		public const int ERROR_REGIST_GUILD_NICKNAME		= -154;
		public const int ERROR_REGIST_GUILD_BANNAME			= -155;
		public const int ERROR_REGIST_GUILD_NOCHANGE		= -156;

		//로그인 관련 시 서버 에러코드
		public const int ERROR_LOGIN_INVALID_SERVER			= -201;
		public const int ERROR_LOGIN_NOTEXIST_PLAYER		= -202;
		public const int ERROR_LOGIN_ALREADY				= -203;
		public const int ERROR_LOGIN_ALREADY_CLOSE			= -204;

		//리소스 감소/제한 에러 코드
		public const int ERROR_INVALID_RECEIPT				= -300;
		public const int ERROR_MAX_SOCIAL					= -301;
		public const int ERROR_MAX_GOLD						= -302;
		public const int ERROR_MAX_TICKET					= -303;
		public const int ERROR_MAX_CASH						= -304;
		public const int ERROR_MAX_ITEM						= -305;
		public const int ERROR_MAX_MONSTER					= -306;
		public const int ERROR_MAX_JEWEL					= -307;
		public const int ERROR_MAX_COSTUME					= -308;
		public const int ERROR_MAX_SIEGE_GUARD				= -309;
		public const int ERROR_MAX_SIEGE_TRAP				= -310;
		public const int ERROR_MAX_SIEGE_SERVANT			= -311;
		public const int ERROR_MAX_SIEGE_ORDNANCE			= -312;
		public const int ERROR_MAX_COMBINE_REPEAT			= -313;
		/// <summary>
		/// The band steps from -313 straight to -315 here, so the next limit code in sequence
		/// cannot simply take the following number.
		/// </summary>
		public const int ERROR_MAX_ARENA_TICKET				= -315;
		public const int ERROR_FIRST_PAY_DOUBLE				= -316;
		public const int ERROR_TOOL_REGIST_PACKAGE			= -317;

		/// <summary>
		/// The NEED_ codes mirror the MAX_ codes for the first four resources at a fixed offset of
		/// 50: social -301 becomes -351, gold -302 becomes -352, ticket -303 becomes -353 and cash
		/// -304 becomes -354. Jewel breaks the pattern, at -307 and -355.
		/// </summary>
		public const int ERROR_NEED_SOCIAL					= -351;
		public const int ERROR_NEED_GOLD					= -352;
		public const int ERROR_NEED_TICKET					= -353;
		public const int ERROR_NEED_CASH					= -354;
		public const int ERROR_NEED_JEWEL					= -355;
		public const int ERROR_NEED_TIME					= -356;
		public const int ERROR_NEED_VIPSHOPPOINT			= -357;
		public const int ERROR_NEED_RECOMPOSEPOINT			= -358;
		/// <summary>
		/// From -359 on, lock, limit, purchase and need codes are mixed in one run, so a name's
		/// prefix does not tell which sub-range its value falls in.
		/// </summary>
		public const int ERROR_IS_LOCK						= -359;
		public const int ERROR_MAX_ROULETTE					= -360;
		public const int ERROR_MAX_EVENT_CASH				= -361;
		public const int ERROR_EVENT_CASH_BUY_INVALID		= -362;
		public const int ERROR_NEED_EVENTSTAGE_TICKET		= -363;
		public const int ERROR_NEED_RESET_ITEMSKILL_COUNT	= -364;
		public const int ERROR_NEED_SHOP_COUNT				= -365;
		public const int ERROR_MAX_TIME_COMPENSATION		= -366;
		public const int ERROR_NEED_MATERIAL_COUNT			= -367;

		//기지 관련 시 서버 에러코드
		public const int ERROR_EQUIP_SIEGEWAR				= -401;
		public const int ERROR_SAVE_BEFORE_UPGRADE			= -402;

		//소탕 티켓 관련 시 서버 에러코드
		public const int ERROR_MAX_CLEARTICKET_TODAY		= -500;
		public const int ERROR_NEED_CLEARTICKET				= -501;
		public const int ERROR_MAX_AVATAR_CLEARTICKET_TODAY	= -502;
		public const int ERROR_MAX_ITEM_CLEARTICKET			= -503;
		public const int ERROR_MAX_MONSTER_CLEARTICKET		= -504;
		public const int ERROR_NEED_CLEARTICKET_TICKET		= -505;
		public const int ERROR_CLEARTICKET_COUNT			= -506;
		public const int ERROR_MAX_CLEARTICKET				= -507;

		//로그인 서버 다중 접속 체크 에러코드
		public const int ERROR_LOGIN_SUBACCOUNT				= -1005;
		public const int ERROR_LOGIN_OTHER_PLAYER			= -1006;
		
		//인증 관련 에러코드
		public const int ERROR_AUTH_SAME_ACCOUNT			= -1500;
		public const int ERROR_AUTH_SAME_AUTHTYPE			= -1501;
		
		//게임 상태 관련 에러코드
		public const int ERROR_NOT_PLAYSTATE				= -2001;
		
		//아바타 관련 에러코드
		public const int ERROR_ONE_AVATAR					= -3000;
		public const int ERROR_SET_TEAM_AVATAR				= -3001;
		public const int ERROR_EQUIP_ITEM_AVATAR			= -3002;
		public const int ERROR_EQUIP_COSTUME_AVATAR			= -3003;
		public const int ERROR_SET_SIGEWARATTACKTEAM_AVATAR = -3004;
		public const int ERROR_SET_SIGEWARDEFENCETEAM_AVATAR= -3005;
		public const int ERROR_SET_GUILDWARATTACKTEAM_AVATAR= -3006;
		public const int ERROR_SET_GUILDWARDEFENCETEAM_AVATAR= -3007;

		//스테이지 관련시 에러코드
		public const int ERROR_STAGE_RANK_INVALID			= -4001;
		public const int ERROR_STAGE_RANK_REGIST			= -4002;

		//챗팅 관련시 에러코드
		public const int ERROR_CHAT_NOT_EXIST_CHANNEL		= -10001;
		public const int ERROR_CHAT_NOT_EXIST_PLAYER		= -10002;
		public const int ERROR_CHAT_FULL_CHANNEL			= -10003;
		public const int ERROR_CHAT_INVALID_PASSWORD		= -10004;

		//친구관련 시 에러코
		public const int ERROR_FRIEND_INVITE_NOT_EXIST		= -20001;
		public const int ERROR_FRIEND_INVITE_FULL_ME		= -20002;
		public const int ERROR_FRIEND_INVITE_FULL_FRIEND	= -20003;
		public const int ERROR_FRIEND_INVITE_ALREADY		= -20004;

		//길드 관련시 에러코드
		public const int ERROR_GUILD_JOIN_NOT_EXIST			= -21001;
		public const int ERROR_GUILD_JOIN_FULL_MEMBER		= -21002;
		public const int ERROR_GUILD_JOIN_FULL_WAIT			= -21003;
		public const int ERROR_GUILD_JOIN_ALREADY			= -21004;
		public const int ERROR_GUILD_JOIN_NOT_ENSURE		= -21005;
		public const int ERROR_GUILD_JOIN_ALREADY_KICK_OUT	= -21006;
		public const int ERROR_GUILD_JOIN_ALEADY_CANCLE__USER = -21007;
		public const int ERROR_GUILD_ATTEND_DONT_GET		= -21008;
		public const int ERROR_GUILD_ATTEND_ALEADY_REWARD	= -21009;
		public const int ERROR_GUILD_UNREGIST_USER_IN_GUILD = -21010;
		public const int ERROR_GUILD_NOT_EXIST			    = -21011;
		public const int ERROR_GUILD_NOT_GUILDMASTER		= -21012;

		//파티 관련시 에러코드
		public const int ERROR_PARTY_ALREADY_APPLICANT			= -30001;
		public const int ERROR_PARTY_ALREADY_PARTY				= -30002;
		public const int ERROR_PARTY_INVITEFLAG_FALSE			= -30003;
		public const int ERROR_PARTY_NOT_EXIST					= -30004;
		public const int ERROR_PARTY_INVALID_DATETIME			= -30005;
		public const int ERROR_PARTY_OFFLINE_PLAYER				= -30006;

		//멀티플이에서 관련시 에러코드
		public const int ERROR_MULTIPLAY_NOT_EXIST				= -40001;
		public const int ERROR_ARENA_NOT_TIME					= -40002;

		//쿠폰 관련시 에러코드
		public const int ERROR_COUPON_FIND_NOT_PLAYER			= -50001;
		public const int ERROR_COUPON_FIND_NOT_COUPONNUMBER		= -50002;
		public const int ERROR_COUPON_ALEADY_USE_PLAYER			= -50003;
		public const int ERROR_COUPON_ALEADY_USE_OTHER			= -50004;
		public const int ERROR_COUPON_OVERTIME					= -50005;
		public const int ERROR_COUPON_FAILD_COMMUNICATION		= -50006;

		//보상 관련시 에러코드
		public const int ERROR_ALEADY_REWARD					= -55000;
		
		//길드전 관련 에러코드
		public const int ERROR_GUILDWAR_FIGHTING				= -70000;
		public const int ERROR_GUILDWAR_NOT_ATTACK				= -70001;
		public const int ERROR_GUILDWAR_NOT_MEMBERCOUNT			= -70002;
		public const int ERROR_GUILDWAR_NOT_TOKEN				= -70003;
		public const int ERROR_GUILDWAR_ALEADY_TOKEN_COUNT		= -70004;
		public const int ERROR_GUILDWAR_BUFF_MAX				= -70005;
		public const int ERROR_GUILDWAR_NEDD_TOKEN				= -70006;
		public const int ERROR_GUILDWAR_NOT_MATCH_GUILD			= -70007;
		public const int ERROR_GUILDWAR_NOT_CONDITION			= -70008;
		public const int ERROR_GUILDWAR_UNEARNED_WIN			= -70009;
		public const int ERROR_GUILDWAR_NOT_TIME				= -70010;
		public const int ERROR_GUILDWAR_NOT_SET_TEAM_TIME		= -70011;
		public const int ERROR_GUILDWAR_ALEADY_REWARD			= -70012;
		public const int ERROR_GUILDWAR_NOT_TIME_REWARD			= -70013;
		public const int ERROR_GUILDWAR_BUFF_NOT_HORNOR			= -70014;
		public const int ERROR_GUILDWAR_NOT_TOKEN_COUNT			= -70015;
		public const int ERROR_GUILDWAR_ENERMY_SURRENDER		= -70016;
		public const int ERROR_GUILDWAR_NOT_MEMBER				= -70017;
		public const int ERROR_GUILDWAR_DONT_KICKOUT_GUILD		= -70018;

		//공성전 관련 에러코드
		public const int ERROR_SIEGEWAR_NOT_COLLECT				= -70019;

		//던전 관련시 에러 코드
		public const int ERROR_DUNGEON_FIND_NOT_EXIST			= -80000;
		public const int ERROR_DUNGEON_JOIN_FULL_PLAYER			= -80001;
		public const int ERROR_DUNGEON_JOIN_NOT_CHANNEL			= -80002;
		public const int ERROR_DUNGEON_JOIN_NOT_LEVEL			= -80003;
	}
}
