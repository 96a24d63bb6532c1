public sealed partial class PacketManager {
    /// <summary>
    /// Turns one received buffer into a typed packet object chosen by the integer id in its first
    /// four bytes. The ref parameter's incoming value is ignored and overwritten, so the caller
    /// learns which type to cast the returned object to. Nothing is caught here: an exception from
    /// the id read or from any Parse&lt;T&gt; call passes straight to the caller.
    /// </summary>
    public object Parse(byte[] buffer, ref int id) {
        // BitConverter reads bytes 0 to 3 in the host's byte order, so on a little-endian machine
        // the bytes 14 27 00 00 (hex) give id 10004. A null buffer or one shorter than four bytes
        // makes this call throw before the assignment, so the caller's id keeps whatever it held
        // before.
        id = System.BitConverter.ToInt32(buffer, 0);
        // The null start value is needed because the switch has no default branch; without it the
        // compiler would reject the return below. The same null is the result for any id that no
        // case lists.
        object ret = null;
        // Case labels here are not in numeric order, and their order has no effect on which case
        // runs. C# rejects a repeated label at compile time, so a new id must not reuse one listed
        // anywhere in this switch, including under a different heading. The Korean headings only
        // group cases for reading and do not affect dispatch.
        switch (id) {
            // 흐름제어
            case 99989: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_MASTER_BEAT>(buffer); break;
            // Each case hands the whole buffer to the generic Parse overload, with the four id
            // bytes still at the front. Where the payload starts is decided by that overload, not
            // here. Adding a packet means adding one more line of this shape that names its type.
            case 99991: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_BROADCAST_SYNC>(buffer); break;
            case 100003: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_CLOSE>(buffer); break;
            // This group mixes five-digit and six-digit ids: 10004 and 10006 sit next to 99989 and
            // 100003. Because placement under a heading does not change dispatch, the group a line
            // sits in does not have to match its number.
            case 10004: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_DATETIME>(buffer); break;
            case 10006: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_SCHEDULE>(buffer); break;
            case 99993: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_OPTION>(buffer); break;
            case 99997: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_REFRESH>(buffer); break;
            case 99999: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_COMMAND>(buffer); break;
            case 100002: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_TEST>(buffer); break;
            case 120002: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_VERSION_2>(buffer); break;
            case 120012: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_LOGIN_2>(buffer); break;
            case 120014: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_HEART_BEAT_2>(buffer); break;
            // This line closes the group of 120xxx ids: 120002, 120012, 120014 and 120016.
            case 120016: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_EVENT_TIME>(buffer); break;
            // 계정
            case 10014: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_REGIST>(buffer); break;
            // The account group mixes even ids from 10008 to 10038 with several 35xxx ids. A new
            // account id therefore cannot be assumed free just because it falls in a gap within
            // this group.
            case 10008: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_UNREGIST_AVATAR>(buffer); break;
            case 10016: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_UNREGIST>(buffer); break;
            case 10018: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_REGIST_AVATAR>(buffer); break;
            case 10020: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_REENTRANCE>(buffer); break;
            case 10022: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_AVATAR_SLOT>(buffer); break;
            case 10024: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_GOTO_AVATAR>(buffer); break;
            case 10026: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_BUY_AVATAR>(buffer); break;
            case 10028: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_EQUIP_AVATAR>(buffer); break;
            case 10030: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_UNEQUIP_AVATAR>(buffer); break;
            case 10032: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_LEASE>(buffer); break;
            case 10034: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_SWAP_TEAM>(buffer); break;
            case 10036: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_SWAP_ITEM>(buffer); break;
            // These 35xxx ids share one number series with the monster item group further down
            // (35001, 35003, 35013). Together the two groups hold every odd id from 35001 to 35015
            // exactly once, eight ids in all.
            case 35015: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_SELL_MONSTER_ITEM>(buffer); break;
            case 35005: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_ENCHANT_MONSTER_ITEM>(buffer); break;
            case 35009: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_COMPOSE_MONSTER_ITEM>(buffer); break;
            case 35007: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_UPGRADE_MONSTER_ITEM>(buffer); break;
            case 10038: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_SWAP_MONSTER>(buffer); break;
            case 35011: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_MONSTER_ITEM_LOCK>(buffer); break;
            // 아이템
            case 10042: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_ITEM_SLOT>(buffer); break;
            case 10044: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_EQUIP_ITEM>(buffer); break;
            case 10046: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_UNEQUIP_ITEM>(buffer); break;
            case 10048: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_BUY_ITEM>(buffer); break;
            case 10050: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_SELL_ITEM>(buffer); break;
            case 10052: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_USE_ITEM>(buffer); break;
            case 10054: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_ENCHANT_ITEM>(buffer); break;
            case 10056: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_MAKE_ITEM>(buffer); break;
            case 10058: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_UPGRADE_ITEM>(buffer); break;
            case 10060: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_COMPOSE_ITEM>(buffer); break;
            case 10062: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_ITEM_BOOK>(buffer); break;
            case 10064: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_VERIFY_IAB>(buffer); break;
            case 10066: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_ITEM_SKILL_RESET>(buffer); break;
            // 공성전
            case 10068: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_SIEGE_UPGRADE_SLOT>(buffer); break;
            case 10070: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_SIEGE_GUARD_UPGRADE>(buffer); break;
            case 10072: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_SIEGE_TRAP_UPGRADE>(buffer); break;
            case 10074: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_SIEGE_GUARD_UPGRADE_COMPLETE>(buffer); break;
            case 10076: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_SIEGE_TRAP_UPGRADE_COMPLETE>(buffer); break;
            case 10078: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_SIEGE_GUARD_UPGRADE_NOW>(buffer); break;
            case 10080: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_SIEGE_TRAP_UPGRADE_NOW>(buffer); break;
            case 10114: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_SIEGE_SERVANT_UPGRADE>(buffer); break;
            case 10116: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_SIEGE_ORDNANCE_UPGRADE>(buffer); break;
            case 10118: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_SIEGE_SERVANT_UPGRADE_COMPLETE>(buffer); break;
            case 10120: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_SIEGE_ORDNANCE_UPGRADE_COMPLETE>(buffer); break;
            case 10122: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_SIEGE_SERVANT_UPGRADE_NOW>(buffer); break;
            case 10124: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_SIEGE_ORDNANCE_UPGRADE_NOW>(buffer); break;
            case 10126: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_SELL_SIEGE_SERVANT>(buffer); break;
            case 10128: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_SELL_SIEGE_ORDNANCE>(buffer); break;
            case 10130: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_REPAIR_SIEGE_SERVANT>(buffer); break;
            case 10132: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_REPAIR_SIEGE_ORDNANCE>(buffer); break;
            case 10134: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_DEC_DUR_SIEGE_SERVANT>(buffer); break;
            case 10136: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_DEC_DUR_SIEGE_ORDNANCE>(buffer); break;
            // 진형
            case 10158: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_FORMATION_UPGRADE>(buffer); break;
            case 10160: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_FORMATION_UPGRADE_COMPLETE>(buffer); break;
            case 10162: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_FORMATION_UPGRADE_NOW>(buffer); break;
            // 몬스터
            case 10082: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_MONSTER_SLOT>(buffer); break;
            case 10084: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_EQUIP_MONSTER>(buffer); break;
            case 10086: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_UNEQUIP_MONSTER>(buffer); break;
            case 10088: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_ENCHANT_MONSTER>(buffer); break;
            case 10090: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_COMPOSE_MONSTER>(buffer); break;
            case 10092: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_SELL_MONSTER>(buffer); break;
            case 10094: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_MONSTER_BOOK>(buffer); break;
            case 10096: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_RECOMPOSE_MONSTER>(buffer); break;
            case 10102: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_COMPOSE_SUCCESS>(buffer); break;
            // 코스츔
            case 10098: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_EQUIP_COSTUME>(buffer); break;
            case 10100: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_UNEQUIP_COSTUME>(buffer); break;
            case 10110: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_COSTUME_SHOW>(buffer); break;
            // 길드
            case 19004: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_REGIST_GUILDSKILL>(buffer); break;
            case 19006: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_LEVEL_GUILD>(buffer); break;
            case 19008: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_MODIFY_GUILD>(buffer); break;
            case 19010: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_REFRESH_GUILD>(buffer); break;
            case 19012: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_JOINGUILD>(buffer); break;
            case 19014: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_KICKOUTGUILD>(buffer); break;
            case 19016: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_ATTENDGUILD>(buffer); break;
            case 19018: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_UNREGISTGUILD>(buffer); break;
            case 19020: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_DELEGATEGUILD>(buffer); break;
            case 19022: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_ALLOWGUILD>(buffer); break;
            case 19002: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_REGIST_GUILD>(buffer); break;
            case 19026: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_GUILD_WAR_SET_TEAM>(buffer); break;
            case 19028: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_GUILDWAR_SEARCH>(buffer); break;
            case 19030: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_GUILDWAR_GIVE_TOKEN>(buffer); break;
            case 19032: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_GUILDWAR_REWARD>(buffer); break;
            case 19024: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_GUILDWAR_BUFF_REGIST>(buffer); break;
            // 멀티
            case 30002: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_MULTIPLAY_MATCH>(buffer); break;
            case 30004: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_MULTIPLAY_AUTO_MATCH>(buffer); break;
            case 30021: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_MULTIPLAY_WAIT>(buffer); break;
            case 30023: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_MULTIPLAY_WAIT_CANCEL>(buffer); break;
            case 30025: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_MULTIPLAY_JOIN>(buffer); break;
            case 30006: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_MULTIPLAY_INVITE_FRIEND>(buffer); break;
            case 30007: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_MULTIPLAY_INVITE>(buffer); break;
            case 30009: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_MULTIPLAY_ALLOW>(buffer); break;
            case 30011: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_MULTIPLAY_KICKOUT>(buffer); break;
            case 30013: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_MULTIPLAY_READY>(buffer); break;
            case 30015: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_MULTIPLAY_KILL>(buffer); break;
            case 30017: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_MULTIPLAY_ARENA>(buffer); break;
            case 30019: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_MULTIPLAY_LOAD>(buffer); break;
            // This consecutive run, 30101 to 30105, steps by one instead of two, unlike most other
            // runs in this switch.
            case 30101: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_MULTIPLAY_UPDATE>(buffer); break;
            case 30102: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_MULTIPLAY_START>(buffer); break;
            case 30103: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_MULTIPLAY_DISCONNECT>(buffer); break;
            case 30104: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_MULTIPLAY_SCORE>(buffer); break;
            case 30105: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_MULTIPLAY_LOADLIST>(buffer); break;
            // 몬스터 아이템
            case 35001: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_EQUIP_MONSTER_ITEM>(buffer); break;
            case 35003: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_UNEQUIP_MONSTER_ITEM>(buffer); break;
            case 35013: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_SWAP_MONSTER_ITEM>(buffer); break;
            // 스킬
            case 10602: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_SKILLPOINT>(buffer); break;
            case 10604: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_SKILLPOINT_CLEAR>(buffer); break;
            case 10606: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_EQUIP_SKILL>(buffer); break;
            case 10608: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_UNEQUIP_SKILL>(buffer); break;
            case 10610: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_SKILL_SLOT>(buffer); break;
            case 10612: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_BUY_SKILLPOINT>(buffer); break;
            case 10614: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_BUY_SKILLPOINT2>(buffer); break;
            // 스테이지
            case 20002: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_RANDOM_UTILITY>(buffer); break;
            // The stage ids are even from 20002 to 20014, then 20026, 20027, 20029 and 20033. From
            // 20026 on, the numbers no longer keep the even step.
            case 20004: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_GAME_START>(buffer); break;
            case 20006: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_GAME_END>(buffer); break;
            case 20008: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_GOTO_LOBBY>(buffer); break;
            case 20010: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_GAME_RETRY>(buffer); break;
            case 20012: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_GAME_REWARD>(buffer); break;
            case 20014: ret = Parse<JalbeRix.Protocol._PACEKT_SERVER_CLIENT_CLEARTICKET>(buffer); break;
            case 20026: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_CHANGE_STAGE_RANK>(buffer); break;
            case 20027: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_STAGE_RANK>(buffer); break;
            case 20029: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_EVENT_STAGE_DATA>(buffer); break;
            case 20033: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_CHALLENGE_MODE>(buffer); break;
            // 공성전
            case 30502: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_SIEGEWAR>(buffer); break;
            case 30504: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_SIEGEWAR_ARRANGE>(buffer); break;
            case 30506: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_SIEGEWAR_COLLECT>(buffer); break;
            case 30508: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_SIEGEWAR_HARVEST>(buffer); break;
            case 30510: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_SIEGEWAR_SKILL>(buffer); break;
            case 30512: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_SIEGEWAR_SEARCH>(buffer); break;
            // 우편
            case 10904: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_RECV_MAIL>(buffer); break;
            case 10906: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_SEND_GIFT>(buffer); break;
            case 10908: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_RECV_MAIL_ALL>(buffer); break;
            // 채널
            case 10800: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_SYSTEM_MESSAGE>(buffer); break;
            case 10802: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_CHANNEL>(buffer); break;
            case 10803: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_CHANNEL_JOIN>(buffer); break;
            case 10804: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_CHANNEL_EXIT>(buffer); break;
            case 10805: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_UPDATE_PLAYER>(buffer); break;
            case 10807: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_TERRITORY_LIST>(buffer); break;
            case 10809: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_TERRITORY_CHANGE>(buffer); break;
            // 아고라
            case 10852: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_ENTER_AGORA>(buffer); break;
            case 10855: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_LOAD_AGORA>(buffer); break;
            case 10856: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_AGORA_JOIN>(buffer); break;
            // 아레나 로비에서 전송
            case 810101: ret = Parse<JalbeRix.Protocol._PACKET_SET_ACTIVE>(buffer); break;
            case 810102: ret = Parse<JalbeRix.Protocol._PACKET_WARP>(buffer); break;
            case 810103: ret = Parse<JalbeRix.Protocol._PACKET_EMOTION>(buffer); break;
            // 아레나 계정
            case 810201: ret = Parse<JalbeRix.Protocol._PACKET_MOVE>(buffer); break;
            case 810202: ret = Parse<JalbeRix.Protocol._PACKET_ATTACK>(buffer); break;
            case 810203: ret = Parse<JalbeRix.Protocol._PACKET_SKILL>(buffer); break;
            case 810204: ret = Parse<JalbeRix.Protocol._PACKET_SKILL_END>(buffer); break;
            case 810205: ret = Parse<JalbeRix.Protocol._PACKET_SKILL_BOOK_OFFSET>(buffer); break;
            case 810206: ret = Parse<JalbeRix.Protocol._PACKET_AVOID>(buffer); break;
            case 810207: ret = Parse<JalbeRix.Protocol._PACKET_REACTION>(buffer); break;
            case 810208: ret = Parse<JalbeRix.Protocol._PACKET_DIE>(buffer); break;
            case 810209: ret = Parse<JalbeRix.Protocol._PACKET_REVIVE>(buffer); break;
            case 810210: ret = Parse<JalbeRix.Protocol._PACKET_SUMMON>(buffer); break;
            // 아레나 몹
            case 810301: ret = Parse<JalbeRix.Protocol._PACKET_SUB_STAGE_GROUP_CONTECT>(buffer); break;
            case 810302: ret = Parse<JalbeRix.Protocol._PACKET_SUB_STAGE_NEXT_GROUP_OPEN>(buffer); break;
            case 810303: ret = Parse<JalbeRix.Protocol._PACKET_ON_TRIGGER>(buffer); break;
            // 아레나 캐릭터
            case 810001: ret = Parse<JalbeRix.Protocol._PACKET_CREATE_PLAYER_CONTROLLER>(buffer); break;
            case 810002: ret = Parse<JalbeRix.Protocol._PACKET_CREATE_PLAYER>(buffer); break;
            case 810003: ret = Parse<JalbeRix.Protocol._PACKET_CHANGE_PLAYER>(buffer); break;
            case 810004: ret = Parse<JalbeRix.Protocol._PACKET_SUMMON_PLAYER>(buffer); break;
            case 810005: ret = Parse<JalbeRix.Protocol._PACKET_SUMMON_STOP_PLAYER>(buffer); break;
            case 810006: ret = Parse<JalbeRix.Protocol._PACKET_RIDE_PLAYER>(buffer); break;
            case 810401: ret = Parse<JalbeRix.Protocol._PACKET_STAGE_READY>(buffer); break;
            // 퀘스트
            case 10702: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_QUEST>(buffer); break;
            case 10704: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_QUEST_REWARD>(buffer); break;
            case 10706: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_QUEST_NOTIFICATION>(buffer); break;
            case 10708: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_QUEST_TRIGGER>(buffer); break;
            // 상태
            case 90002: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_STATE>(buffer); break;
            // 리소스
            case 110000: ret = Parse<JalbeRix.Protocol._PACKET_NOTICE>(buffer); break;
            // 결제
            case 10406: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_TEST_IAB>(buffer); break;
            // 채팅
            case 10842: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_CHAT_MESSAGE>(buffer); break;
            case 10843: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_CHAT_BROADCAST>(buffer); break;
            // 아레나
            case 10752: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_ARENA_REWARD>(buffer); break;
            // 환생
            case 10172: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_COSTUME_STEP>(buffer); break;
            case 10112: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_REBIRTH_MONSTER>(buffer); break;
            case 10138: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_ITEM_LOCK>(buffer); break;
            case 10140: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_MONSTER_LOCK>(buffer); break;
            case 10166: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_SHOP_LIMIT_COUNT>(buffer); break;
            // 던전
            case 30302: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_DUNGEON_ENTER>(buffer); break;
            case 30304: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_DUNGEON_LOAD>(buffer); break;
            case 30401: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_DUNGEON_JOIN>(buffer); break;
            case 30402: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_DUNGEON_OUT>(buffer); break;
            case 30403: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_DUNGEON_RESPAWN>(buffer); break;
            case 30404: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_DUNGEON_KILL_ENEMY>(buffer); break;
            case 30406: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_DUNGEON_MASTER>(buffer); break;
            case 30407: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_DUNGEON_BOSS_ITEM>(buffer); break;
            case 30409: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_DUNGEON_KILL_PLAYER>(buffer); break;
            case 30410: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_DUNGEON_SCORE>(buffer); break;
            // 진화
            case 10146: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_EVOLUTION>(buffer); break;
            case 10142: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_COMBINE_MONSTER>(buffer); break;
            case 10144: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_COMBINE_MONSTER_CHANGE>(buffer); break;
            case 10164: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_TIME_COMPENSATION_REQUEST>(buffer); break;
            case 10148: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_COMBINE_MATERIAL>(buffer); break;
            // 출석부
            case 10150: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_ROULETTE>(buffer); break;
            case 10152: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_ROULETTE_REQUEST>(buffer); break;
            case 10168: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_REWARD_ROULETTE>(buffer); break;
            case 10170: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_REWARD_ROULETTE_REQUEST>(buffer); break;
            // 패키지
            case 10154: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_EVENT_CASH>(buffer); break;
            case 10156: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_EVENT_CASH_REQUEST>(buffer); break;
            // 튜토리얼 
            case 99902: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_TUTORIAL>(buffer); break;
            case 99904: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_TUTORIAL_ITEM>(buffer); break;
            case 99906: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_TUTORIAL_MONSTER>(buffer); break;
            // 팀
            case 10502: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_BUY_TEAM>(buffer); break;
            case 10504: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_SELECT_TEAM>(buffer); break;
            // Book
            case 16002: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_BOOK>(buffer); break;
            case 16004: ret = Parse<JalbeRix.Protocol._PACKET_SERVER_CLIENT_BOOK_ARRAY>(buffer); break;
        }
        // The returned value is null when no case matched. When a case did match, it is whatever
        // that Parse<T> call returned. Callers check the result together with the id rather than
        // assuming that a listed id always yields an object.
        return ret;
    }
}
