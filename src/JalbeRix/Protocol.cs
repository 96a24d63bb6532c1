/*
 * Holds a table of named integer codes, each a public compile-time constant on the Protocol class
 * in the JalbeRix namespace. The codes sit in numeric blocks that their names tie to player
 * actions, server-to-database traffic, account, guild, game, multiplayer, dungeon and load-balance
 * traffic. Nothing here keeps state or runs; other code refers to these names. C# copies a const
 * value into every assembly that references it at compile time, so a changed number takes effect
 * only after those callers are rebuilt. No two constants here share a value, so any of them can
 * serve as a distinct switch case label.
 */
using UnityEngine;

namespace JalbeRix {
	public partial class Protocol {
		/// <summary>
		/// Codes in the 810000 range carry no CLIENT or SERVER direction in their names. The digits
		/// after 810 form sub-blocks: 8100xx for creating, changing, summoning and riding a player,
		/// 8101xx for activation, warp and emotion, 8102xx for movement and combat, 8103xx for
		/// sub-stage and trigger events, and 8104xx for stage readiness.
		/// </summary>
		public const int _PACKET_CREATE_PLAYER_CONTROLLER_ID			= 810001;
		public const int _PACKET_CREATE_PLAYER_ID						= 810002;
		public const int _PACKET_CHANGE_PLAYER_ID						= 810003;
		public const int _PACKET_SUMMON_PLAYER_ID						= 810004;
		public const int _PACKET_SUMMON_STOP_PLAYER_ID					= 810005;
		public const int _PACKET_RIDE_PLAYER_ID							= 810006;
		/// <summary>
		/// Numbering restarts at 01 inside each 81xx00 sub-block instead of continuing from 810006.
		/// The next free value in a sub-block is one above its last entry: for example 810007 for
		/// the player group and 810104 for this group.
		/// </summary>
		public const int _PACKET_SET_ACTIVE_ID							= 810101;
		public const int _PACKET_WARP_ID								= 810102;
		public const int _PACKET_EMOTION_ID								= 810103;
		/// <summary>
		/// Movement and combat codes run from 810201 to 810210 without a break. _PACKET_SKILL_ID
		/// (810203) and _PACKET_SKILL_END_ID (810204) are adjacent numbers.
		/// </summary>
		public const int _PACKET_MOVE_ID								= 810201;
		public const int _PACKET_ATTACK_ID								= 810202;
		public const int _PACKET_SKILL_ID								= 810203;
		public const int _PACKET_SKILL_END_ID							= 810204;
		public const int _PACKET_SKILL_BOOK_OFFSET_ID					= 810205;
		public const int _PACKET_AVOID_ID								= 810206;
		public const int _PACKET_REACTION_ID							= 810207;
		public const int _PACKET_DIE_ID									= 810208;
		public const int _PACKET_REVIVE_ID								= 810209;
		public const int _PACKET_SUMMON_ID								= 810210;
		/// <summary>
		/// The sub-stage and trigger group holds 810301 to 810303, and the stage-ready group below
		/// holds only 810401.
		/// </summary>
		public const int _PACKET_SUB_STAGE_GROUP_CONTECT_ID				= 810301;
		public const int _PACKET_SUB_STAGE_NEXT_GROUP_OPEN_ID			= 810302;
		public const int _PACKET_ON_TRIGGER_ID							= 810303;
		public const int _PACKET_STAGE_READY_ID							= 810401;
		
		//server - db
		public const int _PACKET_KICKOUT_ID								= 101;
		/// <summary>
		/// The server-to-database codes sit far below every other range here, at 101–102 and
		/// 201–206, so none of them overlaps the five- and six-digit client codes.
		/// </summary>
		public const int _PACKET_HEARTBEAT_ID 							= 102;
		public const int _PACKET_SEND_MAIL_ID 							= 201;
		public const int _PACKET_SEND_GIFT_ID 							= 202;
		public const int _PACKET_SAVE_PLAYER_ID							= 203;
		public const int _PACKET_SAVE_LEADERBOARD_ID					= 204;
		public const int _PACKET_HORNOR_GUILD_ID						= 205;
		public const int _PACKET_SAVE_ARENA_ID							= 206;
		
		//client - account
		public const int _PACKET_CLIENT_SERVER_PAUSE_ID 				= 11001;
		/// <summary>
		/// Pause and resume use 11001 and 11002, above the 10001–10172 account block. That block
		/// can therefore grow only as far as 10400 before it meets the purchase-verification pair
		/// at 10401.
		/// </summary>
		public const int _PACKET_CLIENT_SERVER_RESUME_ID 				= 11002;
		
		/// <summary>
		/// From here to 10172, each CLIENT_SERVER request has an odd value and its SERVER_CLIENT
		/// reply is the next even value. For example, login is 10011 and its reply is 10012 = 10011
		/// + 1. Deriving a reply id by adding one to a request id holds inside ranges like this
		/// one, but not everywhere in the class.
		/// </summary>
		public const int _PACKET_CLIENT_SERVER_VERSION_ID 				= 10001;
		public const int _PACKET_SERVER_CLIENT_VERSION_ID 				= 10002;
		
		public const int _PACKET_CLIENT_SERVER_DATETIME_ID 				= 10003;
		public const int _PACKET_SERVER_CLIENT_DATETIME_ID 				= 10004;
		
		public const int _PACKET_CLIENT_SERVER_SCHEDULE_ID 				= 10005;
		public const int _PACKET_SERVER_CLIENT_SCHEDULE_ID 				= 10006;
		
		/// <summary>
		/// No constant here has 10009 or 10010, so the avatar-unregister pair at 10007/10008 is
		/// followed directly by login at 10011.
		/// </summary>
		public const int _PACKET_CLIENT_SERVER_UNREGIST_AVATAR_ID 		= 10007;
		public const int _PACKET_SERVER_CLIENT_UNREGIST_AVATAR_ID 		= 10008;
		
		public const int _PACKET_CLIENT_SERVER_LOGIN_ID 				= 10011;
		public const int _PACKET_SERVER_CLIENT_LOGIN_ID 				= 10012;
		
		public const int _PACKET_CLIENT_SERVER_REGIST_ID 				= 10013;
		public const int _PACKET_SERVER_CLIENT_REGIST_ID 				= 10014;
		
		public const int _PACKET_CLIENT_SERVER_UNREGIST_ID 				= 10015;
		public const int _PACKET_SERVER_CLIENT_UNREGIST_ID 				= 10016;
		
		public const int _PACKET_CLIENT_SERVER_REGIST_AVATAR_ID 		= 10017;
		public const int _PACKET_SERVER_CLIENT_REGIST_AVATAR_ID 		= 10018;
		
		/// <summary>
		/// Reentrance, avatar slot, goto, buy, equip and unequip avatar codes continue in unbroken
		/// odd/even pairs from 10019 to 10030.
		/// </summary>
		public const int _PACKET_CLIENT_SERVER_REENTRANCE_ID 			= 10019;
		public const int _PACKET_SERVER_CLIENT_REENTRANCE_ID 			= 10020;
		
		public const int _PACKET_CLIENT_SERVER_AVATAR_SLOT_ID 			= 10021;
		public const int _PACKET_SERVER_CLIENT_AVATAR_SLOT_ID 			= 10022;
		
		public const int _PACKET_CLIENT_SERVER_GOTO_AVATAR_ID 			= 10023;
		public const int _PACKET_SERVER_CLIENT_GOTO_AVATAR_ID 			= 10024;
		
		public const int _PACKET_CLIENT_SERVER_BUY_AVATAR_ID 			= 10025;
		public const int _PACKET_SERVER_CLIENT_BUY_AVATAR_ID 			= 10026;
		
		public const int _PACKET_CLIENT_SERVER_EQUIP_AVATAR_ID 			= 10027;
		public const int _PACKET_SERVER_CLIENT_EQUIP_AVATAR_ID 			= 10028;
		
		public const int _PACKET_CLIENT_SERVER_UNEQUIP_AVATAR_ID 		= 10029;
		public const int _PACKET_SERVER_CLIENT_UNEQUIP_AVATAR_ID 		= 10030;
		
		public const int _PACKET_CLIENT_SERVER_LEASE_ID 				= 10031;
		public const int _PACKET_SERVER_CLIENT_LEASE_ID 				= 10032;
		
		/// <summary>
		/// The four swap pairs (team, item, monster, avatar) take 10033 to 10040, in that order.
		/// </summary>
		public const int _PACKET_CLIENT_SERVER_SWAP_TEAM_ID 			= 10033;
		public const int _PACKET_SERVER_CLIENT_SWAP_TEAM_ID 			= 10034;
		
		public const int _PACKET_CLIENT_SERVER_SWAP_ITEM_ID				= 10035;
		public const int _PACKET_SERVER_CLIENT_SWAP_ITEM_ID				= 10036;
		
		public const int _PACKET_CLIENT_SERVER_SWAP_MONSTER_ID			= 10037;
		public const int _PACKET_SERVER_CLIENT_SWAP_MONSTER_ID			= 10038;
		
		public const int _PACKET_CLIENT_SERVER_SWAP_AVATAR_ID			= 10039;
		public const int _PACKET_SERVER_CLIENT_SWAP_AVATAR_ID			= 10040;
		
		/// <summary>
		/// Item operations take 10041 to 10066 as thirteen request/reply pairs. Purchase
		/// verification (10063) sits among them, between item book and item skill reset.
		/// </summary>
		public const int _PACKET_CLIENT_SERVER_ITEM_SLOT_ID				= 10041;
		public const int _PACKET_SERVER_CLIENT_ITEM_SLOT_ID				= 10042;
		
		public const int _PACKET_CLIENT_SERVER_EQUIP_ITEM_ID			= 10043;
		public const int _PACKET_SERVER_CLIENT_EQUIP_ITEM_ID			= 10044;
		
		public const int _PACKET_CLIENT_SERVER_UNEQUIP_ITEM_ID			= 10045;
		public const int _PACKET_SERVER_CLIENT_UNEQUIP_ITEM_ID			= 10046;
		
		public const int _PACKET_CLIENT_SERVER_BUY_ITEM_ID				= 10047;
		public const int _PACKET_SERVER_CLIENT_BUY_ITEM_ID				= 10048;
		
		public const int _PACKET_CLIENT_SERVER_SELL_ITEM_ID				= 10049;
		public const int _PACKET_SERVER_CLIENT_SELL_ITEM_ID				= 10050;
		
		public const int _PACKET_CLIENT_SERVER_USE_ITEM_ID				= 10051;
		public const int _PACKET_SERVER_CLIENT_USE_ITEM_ID				= 10052;
		
		public const int _PACKET_CLIENT_SERVER_ENCHANT_ITEM_ID			= 10053;
		public const int _PACKET_SERVER_CLIENT_ENCHANT_ITEM_ID			= 10054;
		
		public const int _PACKET_CLIENT_SERVER_MAKE_ITEM_ID				= 10055;
		public const int _PACKET_SERVER_CLIENT_MAKE_ITEM_ID				= 10056;
		
		public const int _PACKET_CLIENT_SERVER_UPGRADE_ITEM_ID			= 10057;
		public const int _PACKET_SERVER_CLIENT_UPGRADE_ITEM_ID			= 10058;
		
		public const int _PACKET_CLIENT_SERVER_COMPOSE_ITEM_ID			= 10059;
		public const int _PACKET_SERVER_CLIENT_COMPOSE_ITEM_ID			= 10060;
		
		public const int _PACKET_CLIENT_SERVER_ITEM_BOOK_ID				= 10061;
		public const int _PACKET_SERVER_CLIENT_ITEM_BOOK_ID				= 10062;
		
		/// <summary>
		/// This pair (10063/10064) is separate from _PACKET_CLIENT_SERVER_VERIFY_IAP_ID at 10401.
		/// The two names differ by one letter, so check which value a handler is keyed on.
		/// </summary>
		public const int _PACKET_CLIENT_SERVER_VERIFY_IAB_ID			= 10063;
		public const int _PACKET_SERVER_CLIENT_VERIFY_IAB_ID			= 10064;
		
		public const int _PACKET_CLIENT_SERVER_ITEM_SKILL_RESET_ID		= 10065;
		public const int _PACKET_SERVER_CLIENT_ITEM_SKILL_RESET_ID		= 10066;
		
		/// <summary>
		/// The siege guard and trap codes interleave as three stages. Upgrade is 10069 guard and
		/// 10071 trap, complete is 10073 and 10075, and now is 10077 and 10079. Each reply is the
		/// request plus one.
		/// </summary>
		public const int _PACKET_CLIENT_SERVER_SIEGE_UPGRADE_SLOT_ID	= 10067;
		public const int _PACKET_SERVER_CLIENT_SIEGE_UPGRADE_SLOT_ID	= 10068;
		
		public const int _PACKET_CLIENT_SERVER_SIEGE_GUARD_UPGRADE_ID	= 10069;
		public const int _PACKET_SERVER_CLIENT_SIEGE_GUARD_UPGRADE_ID	= 10070;
		
		public const int _PACKET_CLIENT_SERVER_SIEGE_TRAP_UPGRADE_ID	= 10071;
		public const int _PACKET_SERVER_CLIENT_SIEGE_TRAP_UPGRADE_ID	= 10072;
		
		public const int _PACKET_CLIENT_SERVER_SIEGE_GUARD_UPGRADE_COMPLETE_ID	= 10073;
		public const int _PACKET_SERVER_CLIENT_SIEGE_GUARD_UPGRADE_COMPLETE_ID	= 10074;
		
		public const int _PACKET_CLIENT_SERVER_SIEGE_TRAP_UPGRADE_COMPLETE_ID	= 10075;
		public const int _PACKET_SERVER_CLIENT_SIEGE_TRAP_UPGRADE_COMPLETE_ID	= 10076;
		
		public const int _PACKET_CLIENT_SERVER_SIEGE_GUARD_UPGRADE_NOW_ID		= 10077;
		public const int _PACKET_SERVER_CLIENT_SIEGE_GUARD_UPGRADE_NOW_ID		= 10078;
		
		public const int _PACKET_CLIENT_SERVER_SIEGE_TRAP_UPGRADE_NOW_ID		= 10079;
		public const int _PACKET_SERVER_CLIENT_SIEGE_TRAP_UPGRADE_NOW_ID		= 10080;
		
		/// <summary>
		/// Monster operations take 10081 to 10096, with slot, equip, unequip, enchant, compose,
		/// sell, book and recompose in consecutive pairs.
		/// </summary>
		public const int _PACKET_CLIENT_SERVER_MONSTER_SLOT_ID			= 10081;
		public const int _PACKET_SERVER_CLIENT_MONSTER_SLOT_ID			= 10082;
		
		public const int _PACKET_CLIENT_SERVER_EQUIP_MONSTER_ID			= 10083;
		public const int _PACKET_SERVER_CLIENT_EQUIP_MONSTER_ID			= 10084;
		
		public const int _PACKET_CLIENT_SERVER_UNEQUIP_MONSTER_ID		= 10085;
		public const int _PACKET_SERVER_CLIENT_UNEQUIP_MONSTER_ID		= 10086;
		
		public const int _PACKET_CLIENT_SERVER_ENCHANT_MONSTER_ID		= 10087;
		public const int _PACKET_SERVER_CLIENT_ENCHANT_MONSTER_ID		= 10088;
		
		public const int _PACKET_CLIENT_SERVER_COMPOSE_MONSTER_ID		= 10089;
		public const int _PACKET_SERVER_CLIENT_COMPOSE_MONSTER_ID		= 10090;
		
		public const int _PACKET_CLIENT_SERVER_SELL_MONSTER_ID			= 10091;
		public const int _PACKET_SERVER_CLIENT_SELL_MONSTER_ID			= 10092;
		
		public const int _PACKET_CLIENT_SERVER_MONSTER_BOOK_ID			= 10093;
		public const int _PACKET_SERVER_CLIENT_MONSTER_BOOK_ID			= 10094;
		
		public const int _PACKET_CLIENT_SERVER_RECOMPOSE_MONSTER_ID		= 10095;
		public const int _PACKET_SERVER_CLIENT_RECOMPOSE_MONSTER_ID		= 10096;
		
		/// <summary>
		/// Costume equip and unequip (10097–10100) are followed by compose success and costume
		/// slot. Selling siege guards and traps then takes 10105–10108.
		/// </summary>
		public const int _PACKET_CLIENT_SERVER_EQUIP_COSTUME_ID			= 10097;
		public const int _PACKET_SERVER_CLIENT_EQUIP_COSTUME_ID			= 10098;
		
		public const int _PACKET_CLIENT_SERVER_UNEQUIP_COSTUME_ID		= 10099;
		public const int _PACKET_SERVER_CLIENT_UNEQUIP_COSTUME_ID		= 10100;
		
		public const int _PACKET_CLIENT_SERVER_COMPOSE_SUCCESS_ID		= 10101;
		public const int _PACKET_SERVER_CLIENT_COMPOSE_SUCCESS_ID		= 10102;
		
		public const int _PACKET_CLIENT_SERVER_COSTUME_SLOT_ID			= 10103;
		public const int _PACKET_SERVER_CLIENT_COSTUME_SLOT_ID			= 10104;
		
		public const int _PACKET_CLIENT_SERVER_SELL_SIEGE_GUARD_ID		= 10105;
		public const int _PACKET_SERVER_CLIENT_SELL_SIEGE_GUARD_ID		= 10106;
		
		public const int _PACKET_CLIENT_SERVER_SELL_SIEGE_TRAP_ID		= 10107;
		public const int _PACKET_SERVER_CLIENT_SELL_SIEGE_TRAP_ID		= 10108;
		
		public const int _PACKET_CLIENT_SERVER_COSTUME_SHOW_ID			= 10109;
		public const int _PACKET_SERVER_CLIENT_COSTUME_SHOW_ID			= 10110;
		
		public const int _PACKET_CLIENT_SERVER_REBIRTH_MONSTER_ID		= 10111;
		public const int _PACKET_SERVER_CLIENT_REBIRTH_MONSTER_ID		= 10112;
		
		/// <summary>
		/// Servant and ordnance repeat the interleaved guard/trap layout: upgrade 10113/10115,
		/// complete 10117/10119, now 10121/10123. Sell (10125/10127), repair (10129/10131) and
		/// durability decrease (10133/10135) follow in the same servant-then-ordnance order.
		/// </summary>
		public const int _PACKET_CLIENT_SERVER_SIEGE_SERVANT_UPGRADE_ID			= 10113;
		public const int _PACKET_SERVER_CLIENT_SIEGE_SERVANT_UPGRADE_ID			= 10114;
		
		public const int _PACKET_CLIENT_SERVER_SIEGE_ORDNANCE_UPGRADE_ID		= 10115;
		public const int _PACKET_SERVER_CLIENT_SIEGE_ORDNANCE_UPGRADE_ID		= 10116;
		
		public const int _PACKET_CLIENT_SERVER_SIEGE_SERVANT_UPGRADE_COMPLETE_ID	= 10117;
		public const int _PACKET_SERVER_CLIENT_SIEGE_SERVANT_UPGRADE_COMPLETE_ID	= 10118;
		
		public const int _PACKET_CLIENT_SERVER_SIEGE_ORDNANCE_UPGRADE_COMPLETE_ID	= 10119;
		public const int _PACKET_SERVER_CLIENT_SIEGE_ORDNANCE_UPGRADE_COMPLETE_ID	= 10120;
		
		public const int _PACKET_CLIENT_SERVER_SIEGE_SERVANT_UPGRADE_NOW_ID			= 10121;
		public const int _PACKET_SERVER_CLIENT_SIEGE_SERVANT_UPGRADE_NOW_ID			= 10122;
		
		public const int _PACKET_CLIENT_SERVER_SIEGE_ORDNANCE_UPGRADE_NOW_ID		= 10123;
		public const int _PACKET_SERVER_CLIENT_SIEGE_ORDNANCE_UPGRADE_NOW_ID		= 10124;
		
		public const int _PACKET_CLIENT_SERVER_SELL_SIEGE_SERVANT_ID				= 10125;
		public const int _PACKET_SERVER_CLIENT_SELL_SIEGE_SERVANT_ID				= 10126;
		
		public const int _PACKET_CLIENT_SERVER_SELL_SIEGE_ORDNANCE_ID				= 10127;
		public const int _PACKET_SERVER_CLIENT_SELL_SIEGE_ORDNANCE_ID				= 10128;
		
		public const int _PACKET_CLIENT_SERVER_REPAIR_SIEGE_SERVANT_ID				= 10129;
		public const int _PACKET_SERVER_CLIENT_REPAIR_SIEGE_SERVANT_ID				= 10130;
		
		public const int _PACKET_CLIENT_SERVER_REPAIR_SIEGE_ORDNANCE_ID				= 10131;
		public const int _PACKET_SERVER_CLIENT_REPAIR_SIEGE_ORDNANCE_ID				= 10132;
		
		public const int _PACKET_CLIENT_SERVER_DEC_DUR_SIEGE_SERVANT_ID				= 10133;
		public const int _PACKET_SERVER_CLIENT_DEC_DUR_SIEGE_SERVANT_ID				= 10134;
		
		public const int _PACKET_CLIENT_SERVER_DEC_DUR_SIEGE_ORDNANCE_ID			= 10135;
		public const int _PACKET_SERVER_CLIENT_DEC_DUR_SIEGE_ORDNANCE_ID			= 10136;
		
		/// <summary>
		/// Item lock, monster lock, monster combine and evolution pairs continue the odd-request
		/// rule from 10137 to 10148.
		/// </summary>
		public const int _PACKET_CLIENT_SERVER_ITEM_LOCK_ID							= 10137;
		public const int _PACKET_SERVER_CLIENT_ITEM_LOCK_ID							= 10138;
		
		public const int _PACKET_CLIENT_SERVER_MONSTER_LOCK_ID						= 10139;
		public const int _PACKET_SERVER_CLIENT_MONSTER_LOCK_ID						= 10140;
		
		public const int _PACKET_CLIENT_SERVER_COMBINE_MONSTER_ID					= 10141;
		public const int _PACKET_SERVER_CLIENT_COMBINE_MONSTER_ID					= 10142;
		
		public const int _PACKET_CLIENT_SERVER_COMBINE_MONSTER_CHANGE_ID			= 10143;
		public const int _PACKET_SERVER_CLIENT_COMBINE_MONSTER_CHANGE_ID			= 10144;
		
		public const int _PACKET_CLIENT_SERVER_EVOLUTION_ID							= 10145;
		public const int _PACKET_SERVER_CLIENT_EVOLUTION_ID							= 10146;
		
		public const int _PACKET_CLIENT_SERVER_COMBINE_MATERIAL_ID					= 10147;
		public const int _PACKET_SERVER_CLIENT_COMBINE_MATERIAL_ID					= 10148;
		
		/// <summary>
		/// Roulette uses two pairs in four consecutive values, a plain pair at 10149/10150 and a
		/// REQUEST pair at 10151/10152. Event cash (10153–10156) and reward roulette (10167–10170)
		/// follow the same two-pair layout.
		/// </summary>
		public const int _PACKET_CLIENT_SERVER_ROULETTE_ID							= 10149;
		public const int _PACKET_SERVER_CLIENT_ROULETTE_ID							= 10150;
		public const int _PACKET_CLIENT_SERVER_ROULETTE_REQUEST_ID					= 10151;
		public const int _PACKET_SERVER_CLIENT_ROULETTE_REQUEST_ID					= 10152;
		
		public const int _PACKET_CLIENT_SERVER_EVENT_CASH_ID						= 10153;
		public const int _PACKET_SERVER_CLIENT_EVENT_CASH_ID						= 10154;
		public const int _PACKET_CLIENT_SERVER_EVENT_CASH_REQUEST_ID				= 10155;
		public const int _PACKET_SERVER_CLIENT_EVENT_CASH_REQUEST_ID				= 10156;
		
		/// <summary>
		/// Formation upgrade repeats the three-stage pattern of the siege codes without
		/// interleaving: upgrade 10157, complete 10159, now 10161, each answered by the next even
		/// value.
		/// </summary>
		public const int _PACKET_CLIENT_SERVER_FORMATION_UPGRADE_ID					= 10157;
		public const int _PACKET_SERVER_CLIENT_FORMATION_UPGRADE_ID					= 10158;
		
		public const int _PACKET_CLIENT_SERVER_FORMATION_UPGRADE_COMPLETE_ID		= 10159;
		public const int _PACKET_SERVER_CLIENT_FORMATION_UPGRADE_COMPLETE_ID		= 10160;
		
		public const int _PACKET_CLIENT_SERVER_FORMATION_UPGRADE_NOW_ID				= 10161;
		public const int _PACKET_SERVER_CLIENT_FORMATION_UPGRADE_NOW_ID				= 10162;
		
		public const int _PACKET_CLIENT_SERVER_TIME_COMPENSATION_REQUEST_ID			= 10163;
		public const int _PACKET_SERVER_CLIENT_TIME_COMPENSATION_REQUEST_ID			= 10164;
		
		public const int _PACKET_CLIENT_SERVER_SHOP_LIMIT_COUNT_ID					= 10165;
		public const int _PACKET_SERVER_CLIENT_SHOP_LIMIT_COUNT_ID					= 10166;
		
		public const int _PACKET_CLIENT_SERVER_REWARD_ROULETTE_ID					= 10167;
		public const int _PACKET_SERVER_CLIENT_REWARD_ROULETTE_ID					= 10168;
		public const int _PACKET_CLIENT_SERVER_REWARD_ROULETTE_REQUEST_ID			= 10169;
		public const int _PACKET_SERVER_CLIENT_REWARD_ROULETTE_REQUEST_ID			= 10170;
		
		/// <summary>
		/// 10171/10172 is the highest pair in the 10001-based account block.
		/// </summary>
		public const int _PACKET_CLIENT_SERVER_COSTUME_STEP_ID						= 10171;
		public const int _PACKET_SERVER_CLIENT_COSTUME_STEP_ID						= 10172;
		
		/// <summary>
		/// Purchase verification starts a new hundred at 10401. No constant here holds 10403 or
		/// 10404, so the test pair sits at 10405/10406.
		/// </summary>
		public const int _PACKET_CLIENT_SERVER_VERIFY_IAP_ID			= 10401;
		public const int _PACKET_SERVER_CLIENT_VERIFY_IAP_ID			= 10402;
		
		public const int _PACKET_CLIENT_SERVER_TEST_IAB_ID				= 10405;
		public const int _PACKET_SERVER_CLIENT_TEST_IAB_ID				= 10406;

		/// <summary>
		/// Team purchase and selection take 10501–10504, each request odd and answered one higher.
		/// </summary>
		public const int _PACKET_CLIENT_SERVER_BUY_TEAM_ID				= 10501;
		public const int _PACKET_SERVER_CLIENT_BUY_TEAM_ID				= 10502;
		public const int _PACKET_CLIENT_SERVER_SELECT_TEAM_ID			= 10503;
		public const int _PACKET_SERVER_CLIENT_SELECT_TEAM_ID			= 10504;

		/// <summary>
		/// Skill point, equip, unequip, slot and both skill point purchase variants fill
		/// 10601–10614 in consecutive odd/even pairs.
		/// </summary>
		public const int _PACKET_CLIENT_SERVER_SKILLPOINT_ID			= 10601;
		public const int _PACKET_SERVER_CLIENT_SKILLPOINT_ID			= 10602;
		public const int _PACKET_CLIENT_SERVER_SKILLPOINT_CLEAR_ID		= 10603;
		public const int _PACKET_SERVER_CLIENT_SKILLPOINT_CLEAR_ID		= 10604;
		public const int _PACKET_CLIENT_SERVER_EQUIP_SKILL_ID			= 10605;
		public const int _PACKET_SERVER_CLIENT_EQUIP_SKILL_ID			= 10606;
		public const int _PACKET_CLIENT_SERVER_UNEQUIP_SKILL_ID			= 10607;
		public const int _PACKET_SERVER_CLIENT_UNEQUIP_SKILL_ID			= 10608;
		public const int _PACKET_CLIENT_SERVER_SKILL_SLOT_ID			= 10609;
		public const int _PACKET_SERVER_CLIENT_SKILL_SLOT_ID			= 10610;
		public const int _PACKET_CLIENT_SERVER_BUY_SKILLPOINT_ID		= 10611;
		public const int _PACKET_SERVER_CLIENT_BUY_SKILLPOINT_ID		= 10612;
		public const int _PACKET_CLIENT_SERVER_BUY_SKILLPOINT2_ID		= 10613;
		public const int _PACKET_SERVER_CLIENT_BUY_SKILLPOINT2_ID		= 10614;

		/// <summary>
		/// Quest codes take 10701–10708. Arena reward then sits alone in the middle of the hundred
		/// at 10751/10752.
		/// </summary>
		public const int _PACKET_CLIENT_SERVER_QUEST_ID					= 10701;
		public const int _PACKET_SERVER_CLIENT_QUEST_ID					= 10702;
		public const int _PACKET_CLIENT_SERVER_QUEST_REWARD_ID			= 10703;
		public const int _PACKET_SERVER_CLIENT_QUEST_REWARD_ID			= 10704;
		public const int _PACKET_CLIENT_SERVER_QUEST_NOTIFICATION_ID	= 10705;
		public const int _PACKET_SERVER_CLIENT_QUEST_NOTIFICATION_ID	= 10706;
		public const int _PACKET_CLIENT_SERVER_QUEST_TRIGGER_ID			= 10707;
		public const int _PACKET_SERVER_CLIENT_QUEST_TRIGGER_ID			= 10708;

		public const int _PACKET_CLIENT_SERVER_ARENA_REWARD_ID			= 10751;
		public const int _PACKET_SERVER_CLIENT_ARENA_REWARD_ID			= 10752;

		// PVP
		public const int _PACKET_SERVER_CLIENT_SYSTEM_MESSAGE_ID		= 10800;
		/// <summary>
		/// In this block the odd/even rule does not hold. 10800 is a server message with no request
		/// code, 10803 and 10805 are server-to-client on odd values, and 10806 and 10808 are
		/// client-to-server on even values, each answered by the following odd value. Read
		/// direction from the name, not from parity.
		/// </summary>
		public const int _PACKET_CLIENT_SERVER_CHANNEL_ID				= 10801;
		public const int _PACKET_SERVER_CLIENT_CHANNEL_ID				= 10802;
		public const int _PACKET_SERVER_CLIENT_CHANNEL_JOIN_ID			= 10803;
		public const int _PACKET_SERVER_CLIENT_CHANNEL_EXIT_ID			= 10804;
		public const int _PACKET_SERVER_CLIENT_UPDATE_PLAYER_ID			= 10805;
		public const int _PACKET_CLIENT_SERVER_TERRITORY_LIST_ID		= 10806;
		public const int _PACKET_SERVER_CLIENT_TERRITORY_LIST_ID		= 10807;
		public const int _PACKET_CLIENT_SERVER_TERRITORY_CHANGE_ID		= 10808;
		public const int _PACKET_SERVER_CLIENT_TERRITORY_CHANGE_ID		= 10809;
		/// <summary>
		/// Chat has a request (10841), its reply (10842), and a server broadcast (10843) that no
		/// request code is paired with.
		/// </summary>
		public const int _PACKET_CLIENT_SERVER_CHAT_MESSAGE_ID			= 10841;
		public const int _PACKET_SERVER_CLIENT_CHAT_MESSAGE_ID			= 10842;
		public const int _PACKET_SERVER_CLIENT_CHAT_BROADCAST_ID		= 10843;
		/// <summary>
		/// In the agora group, 10853 (move) is client-to-server with no reply code, and 10854
		/// (load) is an even-valued request answered by 10855. 10856 is a server-only join notice.
		/// </summary>
		public const int _PACKET_CLIENT_SERVER_ENTER_AGORA_ID			= 10851;
		public const int _PACKET_SERVER_CLIENT_ENTER_AGORA_ID			= 10852;
		public const int _PACKET_CLIENT_SERVER_MOVE_AGORA_ID			= 10853;
		public const int _PACKET_CLIENT_SERVER_LOAD_AGORA_ID			= 10854;
		public const int _PACKET_SERVER_CLIENT_LOAD_AGORA_ID			= 10855;
		public const int _PACKET_SERVER_CLIENT_AGORA_JOIN_ID			= 10856;
		
		//GIFT & MAIL
		public const int _PACKET_CLIENT_SERVER_RECV_MAIL_ID				= 10903;
		/// <summary>
		/// Mail and gift codes start at 10903 and pair odd request with even reply through 10908.
		/// </summary>
		public const int _PACKET_SERVER_CLIENT_RECV_MAIL_ID				= 10904;
		public const int _PACKET_CLIENT_SERVER_SEND_GIFT_ID				= 10905;
		public const int _PACKET_SERVER_CLIENT_SEND_GIFT_ID				= 10906;
		public const int _PACKET_CLIENT_SERVER_RECV_MAIL_ALL_ID			= 10907;
		public const int _PACKET_SERVER_CLIENT_RECV_MAIL_ALL_ID			= 10908;
		
		/// <summary>
		/// Book codes take a separate range at 16001–16004: a single-entry pair and an array pair.
		/// </summary>
		public const int _PACKET_CLIENT_SERVER_BOOK_ID					= 16001;
		public const int _PACKET_SERVER_CLIENT_BOOK_ID					= 16002;
		public const int _PACKET_CLIENT_SERVER_BOOK_ARRAY_ID			= 16003;
		public const int _PACKET_SERVER_CLIENT_BOOK_ARRAY_ID			= 16004;

		/// <summary>
		/// Guild codes run from 19001 to 19032 with no break, every request odd and every reply the
		/// next even value.
		/// </summary>
		public const int _PACKET_CLIENT_SERVER_REGIST_GUILD_ID		= 19001;
		public const int _PACKET_SERVER_CLIENT_REGIST_GUILD_ID			= 19002;
		
		public const int _PACKET_CLIENT_SERVER_REGIST_GUILDSKILL_ID		= 19003;
		public const int _PACKET_SERVER_CLIENT_REGIST_GUILDSKILL_ID		= 19004;
		
		public const int _PACKET_CLIENT_SERVER_LEVEL_GUILD_ID			= 19005;
		public const int _PACKET_SERVER_CLIENT_LEVEL_GUILD_ID			= 19006;
		
		public const int _PACKET_CLIENT_SERVER_MODIFY_GUILD_ID			= 19007;
		public const int _PACKET_SERVER_CLIENT_MODIFY_GUILD_ID			= 19008;
		
		public const int _PACKET_CLIENT_SERVER_REFRESH_GUILD_ID			= 19009;
		public const int _PACKET_SERVER_CLIENT_REFRESH_GUILD_ID			= 19010;
		
		public const int _PACKET_CLIENT_SERVER_JOINGUILD_ID				= 19011;
		public const int _PACKET_SERVER_CLIENT_JOINGUILD_ID				= 19012;
		
		public const int _PACKET_CLIENT_SERVER_KICKOUTGUILD_ID			= 19013;
		public const int _PACKET_SERVER_CLIENT_KICKOUTGUILD_ID			= 19014;
		
		public const int _PACKET_CLIENT_SERVER_ATTENDGUILD_ID			= 19015;
		public const int _PACKET_SERVER_CLIENT_ATTENDGUILD_ID			= 19016;
		
		public const int _PACKET_CLIENT_SERVER_UNREGISTGUILD_ID		= 19017;
		public const int _PACKET_SERVER_CLIENT_UNREGISTGUILD_ID		= 19018;
		
		public const int _PACKET_CLIENT_SERVER_DELEGATEGUILD_ID		= 19019;
		public const int _PACKET_SERVER_CLIENT_DELEGATEGUILD_ID		= 19020;
		
		public const int _PACKET_CLIENT_SERVER_ALLOWGUILD_ID			= 19021;
		public const int _PACKET_SERVER_CLIENT_ALLOWGUILD_ID			= 19022;
		
		/// <summary>
		/// The guild war pairs (buff registration, team setting, search, token giving, reward)
		/// continue the same sequence from 19023 to 19032.
		/// </summary>
		public const int _PACKET_CLIENT_SERVER_GUILDWAR_BUFF_REGIST_ID = 19023;
		public const int _PACKET_SERVER_CLIENT_GUILDWAR_BUFF_REGIST_ID = 19024;

		public const int _PACKET_CLIENT_SERVER_GUILD_WAR_SET_TEAM_ID = 19025;
		public const int _PACKET_SERVER_CLIENT_GUILD_WAR_SET_TEAM_ID = 19026;
		
		public const int _PACKET_CLIENT_SERVER_GUILDWAR_SEARCH_ID		= 19027;
		public const int _PACKET_SERVER_CLIENT_GUILDWAR_SEARCH_ID		= 19028;
		
		public const int _PACKET_CLIENT_SERVER_GUILDWAR_GIVE_TOKEN_ID	= 19029;
		public const int _PACKET_SERVER_CLIENT_GUILDWAR_GIVE_TOKEN_ID	= 19030;
		
		public const int _PACKET_CLIENT_SERVER_GUILDWAR_REWARD_ID		= 19031;
		public const int _PACKET_SERVER_CLIENT_GUILDWAR_REWARD_ID		= 19032;

		//client - game
		public const int _PACKET_CLIENT_SERVER_RANDOM_UTILITY_ID 		= 20001;
		/// <summary>
		/// Game-flow codes from 20001 to 20020 keep the odd-request, even-reply layout.
		/// </summary>
		public const int _PACKET_SERVER_CLIENT_RANDOM_UTILITY_ID 		= 20002;
		
		public const int _PACKET_CLIENT_SERVER_GAME_START_ID			= 20003;
		public const int _PACKET_SERVER_CLIENT_GAME_START_ID			= 20004;
		
		public const int _PACKET_CLIENT_SERVER_GAME_END_ID				= 20005;
		public const int _PACKET_SERVER_CLIENT_GAME_END_ID				= 20006;
		
		public const int _PACKET_CLIENT_SERVER_GOTO_LOBBY_ID			= 20007;
		public const int _PACKET_SERVER_CLIENT_GOTO_LOBBY_ID			= 20008;
		
		public const int _PACKET_CLIENT_SERVER_GAME_RETRY_ID			= 20009;
		public const int _PACKET_SERVER_CLIENT_GAME_RETRY_ID			= 20010;
		
		public const int _PACKET_CLIENT_SERVER_GAME_REWARD_ID			= 20011;
		public const int _PACKET_SERVER_CLIENT_GAME_REWARD_ID			= 20012;
		
		public const int _PACKET_CLIENT_SERVER_CLEARTICKET_ID			= 20013;
		public const int _PACKET_SERVER_CLIENT_CLEARTICKET_ID			= 20014;
		
		public const int _PACKET_CLIENT_SERVER_CLEARTICKET_DATA_ID		= 20015;
		public const int _PACKET_SERVER_CLINET_CLEARTICKET_DATA_ID		= 20016;
		
		public const int _PACKET_CLIENT_SERVER_CLEARTICEKT_START_ID			= 20017;
		public const int _PACKET_SERVER_CLIENT_CLEARTICKET_START_ID			= 20018;
		
		public const int _PACKET_CLIENT_SERVER_CLEARTICKET_REWARD_ID		= 20019;
		public const int _PACKET_SERVER_CLIENT_CLEARTICKET_REWARD_ID		= 20020;

		/// <summary>
		/// No constant here has 20021 or 20022, so the clear-ticket clear pair begins at 20023.
		/// </summary>
		public const int _PACKET_CLIENT_SERVER_CLEARTICKET_CLEAR_ID		= 20023;
		public const int _PACKET_SERVER_CLIENT_CLEARTICKET_CLEAR_ID		= 20024;
		
		public const int _PACKET_CLIENT_SERVER_CHANGE_STAGE_RANK_ID		= 20025;
		public const int _PACKET_SERVER_CLIENT_CHANGE_STAGE_RANK_ID		= 20026;
		
		/// <summary>
		/// 20027 is server-to-client with no paired request. From 20028 on in this block, each
		/// request has an even value and its reply the following odd value, for example arena data
		/// 20030 answered by 20031.
		/// </summary>
		public const int _PACKET_SERVER_CLIENT_STAGE_RANK_ID			= 20027;
		
		public const int _PACKET_CLIENT_SERVER_EVENT_STAGE_DATA_ID			= 20028;
		public const int _PACKET_SERVER_CLIENT_EVENT_STAGE_DATA_ID			= 20029;
		
		public const int _PACKET_CLIENT_SERVER_ARENA_DATA_ID			= 20030;
		public const int _PACKET_SERVER_CLIENT_ARENA_DATA_ID			= 20031;

		public const int _PACKET_CLIENT_SERVER_CHALLENGE_MODE_ID		= 20032;
		public const int _PACKET_SERVER_CLIENT_CHALLENGE_MODE_ID		= 20033;

		//multiplay 
		public const int _PACKET_CLIENT_SERVER_MULTIPLAY_MATCH_ID				= 30001;
		/// <summary>
		/// Multiplay pairs start odd at 30001 but shift after the server-only invite at 30007. From
		/// 30008 (allow) through 30024 (join), each request is even and its reply odd.
		/// </summary>
		public const int _PACKET_SERVER_CLIENT_MULTIPLAY_MATCH_ID				= 30002;
		public const int _PACKET_CLIENT_SERVER_MULTIPLAY_AUTO_MATCH_ID			= 30003;
		public const int _PACKET_SERVER_CLIENT_MULTIPLAY_AUTO_MATCH_ID			= 30004;
		public const int _PACKET_CLIENT_SERVER_MULTIPLAY_INVITE_FRIEND_ID		= 30005;
		public const int _PACKET_SERVER_CLIENT_MULTIPLAY_INVITE_FRIEND_ID		= 30006;
		public const int _PACKET_SERVER_CLIENT_MULTIPLAY_INVITE_ID				= 30007;
		public const int _PACKET_CLIENT_SERVER_MULTIPLAY_ALLOW_ID				= 30008;
		public const int _PACKET_SERVER_CLIENT_MULTIPLAY_ALLOW_ID				= 30009;
		public const int _PACKET_CLIENT_SERVER_MULTIPLAY_KICKOUT_ID				= 30010;
		public const int _PACKET_SERVER_CLIENT_MULTIPLAY_KICKOUT_ID				= 30011;
		public const int _PACKET_CLIENT_SERVER_MULTIPLAY_READY_ID				= 30012;
		public const int _PACKET_SERVER_CLIENT_MULTIPLAY_READY_ID				= 30013;
		public const int _PACKET_CLIENT_SERVER_MULTIPLAY_KILL_ID				= 30014;
		public const int _PACKET_SERVER_CLIENT_MULTIPLAY_KILL_ID				= 30015;
		public const int _PACKET_CLIENT_SERVER_MULTIPLAY_ARENA_ID				= 30016;
		public const int _PACKET_SERVER_CLIENT_MULTIPLAY_ARENA_ID				= 30017;
		public const int _PACKET_CLIENT_SERVER_MULTIPLAY_LOAD_ID				= 30018;
		public const int _PACKET_SERVER_CLIENT_MULTIPLAY_LOAD_ID				= 30019;

		public const int _PACKET_CLIENT_SERVER_MULTIPLAY_WAIT_ID				= 30020;
		public const int _PACKET_SERVER_CLIENT_MULTIPLAY_WAIT_ID				= 30021;
		public const int _PACKET_CLIENT_SERVER_MULTIPLAY_WAIT_CANCEL_ID			= 30022;
		public const int _PACKET_SERVER_CLIENT_MULTIPLAY_WAIT_CANCEL_ID			= 30023;
		public const int _PACKET_CLIENT_SERVER_MULTIPLAY_JOIN_ID				= 30024;
		public const int _PACKET_SERVER_CLIENT_MULTIPLAY_JOIN_ID				= 30025;

		/// <summary>
		/// 30101–30105 are all server-to-client, with no client code in this hundred.
		/// </summary>
		public const int _PACKET_SERVER_CLIENT_MULTIPLAY_UPDATE_ID				= 30101;
		public const int _PACKET_SERVER_CLIENT_MULTIPLAY_START_ID				= 30102;
		public const int _PACKET_SERVER_CLIENT_MULTIPLAY_DISCONNECT_ID			= 30103;
		public const int _PACKET_SERVER_CLIENT_MULTIPLAY_SCORE_ID				= 30104;

		public const int _PACKET_SERVER_CLIENT_MULTIPLAY_LOADLIST_ID			= 30105;

		/// <summary>
		/// PVP holds a single pair at 30201/30202.
		/// </summary>
		public const int _PACKET_CLIENT_SERVER_PVP_ID							= 30201;
		public const int _PACKET_SERVER_CLIENT_PVP_ID							= 30202;
		
		//dungeon
		public const int _PACKET_CLIENT_SERVER_DUNGEON_ENTER_ID					= 30301;
		/// <summary>
		/// Dungeon enter and load are odd/even pairs at 30301–30304. 30351–30356 are
		/// client-to-server codes with no replies named, and 30401 upward are mainly
		/// server-to-client. No constant here has 30405, and 30408 is a client request answered by
		/// 30409.
		/// </summary>
		public const int _PACKET_SERVER_CLIENT_DUNGEON_ENTER_ID					= 30302;
		public const int _PACKET_CLIENT_SERVER_DUNGEON_LOAD_ID					= 30303;
		public const int _PACKET_SERVER_CLIENT_DUNGEON_LOAD_ID					= 30304;
		public const int _PACKET_CLIENT_SERVER_DUNGEON_CHANGE_ID				= 30351;
		public const int _PACKET_CLIENT_SERVER_DUNGEON_SUPPORT_ID				= 30352;
		public const int _PACKET_CLIENT_SERVER_DUNGEON_RIDE_ID					= 30353;
		public const int _PACKET_CLIENT_SERVER_DUNGEON_MOVE_ID					= 30354;
		public const int _PACKET_CLIENT_SERVER_DUNGEON_DAMAGE_ID				= 30355;
		public const int _PACKET_CLIENT_SERVER_DUNGEON_HP_ID					= 30356;
		public const int _PACKET_SERVER_CLIENT_DUNGEON_JOIN_ID					= 30401;
		public const int _PACKET_SERVER_CLIENT_DUNGEON_OUT_ID					= 30402;
		public const int _PACKET_SERVER_CLIENT_DUNGEON_RESPAWN_ID				= 30403;
		public const int _PACKET_SERVER_CLIENT_DUNGEON_KILL_ENEMY_ID			= 30404;
		public const int _PACKET_SERVER_CLIENT_DUNGEON_MASTER_ID				= 30406;
		public const int _PACKET_SERVER_CLIENT_DUNGEON_BOSS_ITEM_ID				= 30407;
		public const int _PACKET_CLIENT_SERVER_DUNGEON_KILL_PLAYER_ID			= 30408;
		public const int _PACKET_SERVER_CLIENT_DUNGEON_KILL_PLAYER_ID			= 30409;
		public const int _PACKET_SERVER_CLIENT_DUNGEON_SCORE_ID					= 30410;
		
		/// <summary>
		/// Siege war codes fill 30501–30512 as six odd-request, even-reply pairs.
		/// </summary>
		public const int _PACKET_CLIENT_SERVER_SIEGEWAR_ID							= 30501;
		public const int _PACKET_SERVER_CLIENT_SIEGEWAR_ID							= 30502;
		public const int _PACKET_CLIENT_SERVER_SIEGEWAR_ARRANGE_ID					= 30503;
		public const int _PACKET_SERVER_CLIENT_SIEGEWAR_ARRANGE_ID					= 30504;
		public const int _PACKET_CLIENT_SERVER_SIEGEWAR_COLLECT_ID					= 30505;
		public const int _PACKET_SERVER_CLIENT_SIEGEWAR_COLLECT_ID					= 30506;
		public const int _PACKET_CLIENT_SERVER_SIEGEWAR_HARVEST_ID					= 30507;
		public const int _PACKET_SERVER_CLIENT_SIEGEWAR_HARVEST_ID					= 30508;
		public const int _PACKET_CLIENT_SERVER_SIEGEWAR_SKILL_ID					= 30509;
		public const int _PACKET_SERVER_CLIENT_SIEGEWAR_SKILL_ID					= 30510;
		public const int _PACKET_CLIENT_SERVER_SIEGEWAR_SEARCH_ID					= 30511;
		public const int _PACKET_SERVER_CLIENT_SIEGEWAR_SEARCH_ID					= 30512;

		/// <summary>
		/// Monster item codes start on an even value, so from 35000 to 35015 each request is even
		/// and its reply odd.
		/// </summary>
		public const int _PACKET_CLIENT_SERVER_EQUIP_MONSTER_ITEM_ID		= 35000;
		public const int _PACKET_SERVER_CLIENT_EQUIP_MONSTER_ITEM_ID		= 35001;
		
		public const int _PACKET_CLIENT_SERVER_UNEQUIP_MONSTER_ITEM_ID		= 35002;
		public const int _PACKET_SERVER_CLIENT_UNEQUIP_MONSTER_ITEM_ID		= 35003;
		
		public const int _PACKET_CLIENT_SERVER_ENCHANT_MONSTER_ITEM_ID		= 35004;
		public const int _PACKET_SERVER_CLIENT_ENCHANT_MONSTER_ITEM_ID		= 35005;
		
		public const int _PACKET_CLIENT_SERVER_UPGRADE_MONSTER_ITEM_ID		= 35006;
		public const int _PACKET_SERVER_CLIENT_UPGRADE_MONSTER_ITEM_ID		= 35007;
		
		public const int _PACKET_CLIENT_SERVER_COMPOSE_MONSTER_ITEM_ID		= 35008;
		public const int _PACKET_SERVER_CLIENT_COMPOSE_MONSTER_ITEM_ID		= 35009;
		
		public const int _PACKET_CLIENT_SERVER_MONSTER_ITEM_LOCK_ID			= 35010;
		public const int _PACKET_SERVER_CLIENT_MONSTER_ITEM_LOCK_ID			= 35011;
		
		public const int _PACKET_CLIENT_SERVER_SWAP_MONSTER_ITEM_ID			= 35012;
		public const int _PACKET_SERVER_CLIENT_SWAP_MONSTER_ITEM_ID			= 35013;
		
		public const int _PACKET_CLIENT_SERVER_SELL_MONSTER_ITEM_ID			= 35014;
		public const int _PACKET_SERVER_CLIENT_SELL_MONSTER_ITEM_ID			= 35015;

		/// <summary>
		/// State uses 90001/90002, and tutorial codes take 99901–99906 in odd/even pairs for
		/// general, item and monster tutorials.
		/// </summary>
		public const int _PACKET_CLIENT_SERVER_STATE_ID						= 90001;
		public const int _PACKET_SERVER_CLIENT_STATE_ID						= 90002;
		public const int _PACKET_CLIENT_SERVER_TUTORIAL_ID					= 99901;
		public const int _PACKET_SERVER_CLIENT_TUTORIAL_ID					= 99902;
		public const int _PACKET_CLIENT_SERVER_TUTORIAL_ITEM_ID				= 99903;
		public const int _PACKET_SERVER_CLIENT_TUTORIAL_ITEM_ID				= 99904;
		public const int _PACKET_CLIENT_SERVER_TUTORIAL_MONSTER_ID			= 99905;
		public const int _PACKET_SERVER_CLIENT_TUTORIAL_MONSTER_ID			= 99906;
		/// <summary>
		/// From 99988 to 99999 each request is even and its reply odd, covering master beat,
		/// broadcast sync, option, heartbeat, refresh and command.
		/// </summary>
		public const int _PACKET_CLIENT_SERVER_MASTER_BEAT_ID				= 99988;
		public const int _PACKET_SERVER_CLIENT_MASTER_BEAT_ID				= 99989;
		public const int _PACKET_CLIENT_SERVER_BROADCAST_SYNC_ID			= 99990;
		public const int _PACKET_SERVER_CLIENT_BROADCAST_SYNC_ID			= 99991;
		public const int _PACKET_CLIENT_SERVER_OPTION_ID					= 99992;
		public const int _PACKET_SERVER_CLIENT_OPTION_ID					= 99993;
		public const int _PACKET_CLIENT_SERVER_HEART_BEAT_ID				= 99994;
		public const int _PACKET_SERVER_CLIENT_HEART_BEAT_ID				= 99995;
		public const int _PACKET_CLIENT_SERVER_REFRESH_ID					= 99996;
		public const int _PACKET_SERVER_CLIENT_REFRESH_ID					= 99997;
		public const int _PACKET_CLIENT_SERVER_COMMAND_ID					= 99998;
		public const int _PACKET_SERVER_CLIENT_COMMAND_ID					= 99999;
		/// <summary>
		/// Test uses 100001/100002, and 100003 is a server-to-client close with no request partner.
		/// </summary>
		public const int _PACKET_CLIENT_SERVER_TEST_ID						= 100001;
		public const int _PACKET_SERVER_CLIENT_TEST_ID						= 100002;
		public const int _PACKET_SERVER_CLIENT_CLOSE_ID						= 100003;
		
		//loadbalance packet
		public const int _PACKET_NOTICE_ID				= 110000;
		/// <summary>
		/// The notice and alive codes sit at 110000 and 110001 and, like the 810000 range, carry no
		/// direction in their names.
		/// </summary>
		public const int _PACKET_LOADBALANCE_CONTROL_ALIVE_ID			= 110001;
		
		/// <summary>
		/// The version and login codes here equal their earlier counterparts plus 110000: 10001 +
		/// 110000 = 120001 and 10011 + 110000 = 120011. The offset does not extend to HEART_BEAT_2,
		/// since 120013 is not 99994 + 110000.
		/// </summary>
		public const int _PACKET_CLIENT_SERVER_VERSION_2_ID 				= 120001;
		public const int _PACKET_SERVER_CLIENT_VERSION_2_ID 				= 120002;
		
		public const int _PACKET_CLIENT_SERVER_LOGIN_2_ID				= 120011;
		public const int _PACKET_SERVER_CLIENT_LOGIN_2_ID				= 120012;
		
		public const int _PACKET_CLIENT_SERVER_HEART_BEAT_2_ID			= 120013;
		public const int _PACKET_SERVER_CLIENT_HEART_BEAT_2_ID			= 120014;

		/// <summary>
		/// Event time closes the table at 120015/120016, the highest values declared here, well
		/// within int range.
		/// </summary>
		public const int _PACKET_CLIENT_SERVER_EVENT_TIME_ID					= 120015;
		public const int _PACKET_SERVER_CLIENT_EVENT_TIME_ID					= 120016;
	}
}
