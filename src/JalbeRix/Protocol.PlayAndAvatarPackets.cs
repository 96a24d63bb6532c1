/*
 * Defines the fixed binary layouts of the game's network packets as formatted classes. Each class
 * uses sequential layout with one-byte packing, so the interop marshaler writes its fields in
 * declaration order with no padding. Each constructor sets nID to the matching Protocol identifier
 * constant, and nID is the first field of every class, so the first four bytes of any marshaled
 * packet identify which class it belongs to. Nested Struct and Table records are created by field
 * initializers, and fixed-size arrays are allocated at their SizeConst length, so a packet can be
 * filled as soon as it is constructed. Most _CLIENT_SERVER_ types have a _SERVER_CLIENT_
 * counterpart, and every counterpart except the datetime one carries nReturnCode directly after
 * nID.
 */
using System;

using System.Runtime.InteropServices;

namespace JalbeRix
{
    public partial class Protocol
    {
        #region Protocol IN GAME
        /// <summary>
        /// Twelve bytes on the wire: nID at offset 0, player_id at 4 and team_id at 8. Pack = 1
        /// pins these offsets, so no padding can appear between the fields.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CREATE_PLAYER_CONTROLLER
        {
            public int nID;

            public uint player_id;
            public int team_id;

            public _PACKET_CREATE_PLAYER_CONTROLLER()
            {
                // Because the constructor sets nID, an instance made with new already carries its
                // identifier, and marshaling it needs no extra step. The same pattern runs through
                // every packet class below.
                nID = _PACKET_CREATE_PLAYER_CONTROLLER_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CREATE_PLAYER
        {
            public int nID;

            /// <summary>
            /// player_info is marshaled inline between nID and party_id. The offsets of party_id,
            /// creature_id, avatar_serial and monster_serial therefore move whenever the size of
            /// Struct._CLIENT_PLAYER_INFO changes.
            /// </summary>
            public Struct._CLIENT_PLAYER_INFO player_info = new Struct._CLIENT_PLAYER_INFO();

            public int party_id;
            public int creature_id;
            public int avatar_serial;
            public int monster_serial;

            public _PACKET_CREATE_PLAYER()
            {
                nID = _PACKET_CREATE_PLAYER_ID;
            }
        }

        /// <summary>
        /// _PACKET_CHANGE_PLAYER, _PACKET_SUMMON_PLAYER and _PACKET_RIDE_PLAYER have identical
        /// layouts: nID followed by one player record. Once marshaled, only the nID value tells
        /// them apart.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CHANGE_PLAYER
        {
            public int nID;

            public Struct._CLIENT_PLAYER_INFO player_info = new Struct._CLIENT_PLAYER_INFO();

            public _PACKET_CHANGE_PLAYER()
            {
                nID = _PACKET_CHANGE_PLAYER_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SUMMON_PLAYER
        {
            public int nID;

            public Struct._CLIENT_PLAYER_INFO player_info = new Struct._CLIENT_PLAYER_INFO();

            public _PACKET_SUMMON_PLAYER()
            {
                nID = _PACKET_SUMMON_PLAYER_ID;
            }
        }

        /// <summary>
        /// Same twelve-byte layout as _PACKET_CREATE_PLAYER_CONTROLLER (nID, player_id, team_id).
        /// Only the identifier the constructor stores differs.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SUMMON_STOP_PLAYER
        {
            public int nID;

            public uint player_id;
            public int team_id;

            public _PACKET_SUMMON_STOP_PLAYER()
            {
                nID = _PACKET_SUMMON_STOP_PLAYER_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_RIDE_PLAYER
        {
            public int nID;

            public Struct._CLIENT_PLAYER_INFO player_info = new Struct._CLIENT_PLAYER_INFO();

            public _PACKET_RIDE_PLAYER()
            {
                nID = _PACKET_RIDE_PLAYER_ID;
            }
        }

        /// <summary>
        /// Fields follow nID in the order character_info, then is_active. Any reader on the other
        /// side has to use the same order and sizes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SET_ACTIVE
        {
            public int nID;

            public Struct._CLIENT_CHARACTER_INFO character_info = new Struct._CLIENT_CHARACTER_INFO();
            /// <summary>
            /// With no MarshalAs attribute, the marshaler writes a bool field as a four-byte Win32
            /// BOOL (nonzero for true). is_active therefore takes four bytes after character_info,
            /// not one.
            /// </summary>
            public bool is_active;

            public _PACKET_SET_ACTIVE()
            {
                nID = _PACKET_SET_ACTIVE_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_WARP
        {
            public int nID;

            /// <summary>
            /// character_info comes first, then two inline _VECTOR3 records, position and forward,
            /// in that order. Swapping the two declarations would swap their bytes on the wire.
            /// </summary>
            public Struct._CLIENT_CHARACTER_INFO character_info = new Struct._CLIENT_CHARACTER_INFO();
            public Struct._VECTOR3 position = new Struct._VECTOR3();
            public Struct._VECTOR3 forward = new Struct._VECTOR3();
            /// <summary>
            /// on_floor is also marshaled as a four-byte BOOL, so the packet ends four bytes after
            /// forward.
            /// </summary>
            public bool on_floor;

            public _PACKET_WARP()
            {
                nID = _PACKET_WARP_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_EMOTION
        {
            public int nID;

            public Struct._CLIENT_CHARACTER_INFO character_info = new Struct._CLIENT_CHARACTER_INFO();
            public int emotion_index;

            public _PACKET_EMOTION()
            {
                nID = _PACKET_EMOTION_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_MOVE
        {
            public int nID;

            /// <summary>
            /// position sits right after character_info, and the three flags follow it.
            /// </summary>
            public Struct._CLIENT_CHARACTER_INFO character_info = new Struct._CLIENT_CHARACTER_INFO();
            public Struct._VECTOR3 position = new Struct._VECTOR3();
            /// <summary>
            /// The three bool flags are each marshaled as four bytes, so they add twelve bytes to
            /// the end of the packet, not three.
            /// </summary>
            public bool immediate_rotation;
            public bool move_interpolation;
            public bool ignore_move_command;

            public _PACKET_MOVE()
            {
                nID = _PACKET_MOVE_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_ATTACK
        {
            public int nID;

            /// <summary>
            /// The attacker's record is marshaled before the target's. A reader that swaps the two
            /// declarations would read each character as the other.
            /// </summary>
            public Struct._CLIENT_CHARACTER_INFO attacker_info = new Struct._CLIENT_CHARACTER_INFO();
            public Struct._CLIENT_CHARACTER_INFO target_info = new Struct._CLIENT_CHARACTER_INFO();
            public Struct._VECTOR3 position = new Struct._VECTOR3();
            public Struct._VECTOR3 direction = new Struct._VECTOR3();
            /// <summary>
            /// auto_aming closes the packet as a four-byte BOOL after the two vectors.
            /// </summary>
            public bool auto_aming;

            public _PACKET_ATTACK()
            {
                nID = _PACKET_ATTACK_ID;
            }
        }

        /// <summary>
        /// Starts with the same five fields in the same order as _PACKET_ATTACK, then adds
        /// book_index and combo_index after auto_aming. Up to the end of auto_aming, the two
        /// layouts match byte for byte.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SKILL
        {
            public int nID;

            public Struct._CLIENT_CHARACTER_INFO attacker_info = new Struct._CLIENT_CHARACTER_INFO();
            public Struct._CLIENT_CHARACTER_INFO target_info = new Struct._CLIENT_CHARACTER_INFO();
            public Struct._VECTOR3 position = new Struct._VECTOR3();
            public Struct._VECTOR3 direction = new Struct._VECTOR3();
            public bool auto_aming;
            public int book_index;
            public int combo_index;

            public _PACKET_SKILL()
            {
                nID = _PACKET_SKILL_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SKILL_END
        {
            public int nID;

            public Struct._CLIENT_CHARACTER_INFO character_info = new Struct._CLIENT_CHARACTER_INFO();
            /// <summary>
            /// book_index and combo_index come in the same order as in _PACKET_SKILL. Here they
            /// follow a single character_info instead of the attacker, target and vector fields.
            /// </summary>
            public int book_index;
            public int combo_index;

            public _PACKET_SKILL_END()
            {
                nID = _PACKET_SKILL_END_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SKILL_BOOK_OFFSET
        {
            public int nID;

            /// <summary>
            /// offset is a plain four-byte signed int directly after character_info.
            /// </summary>
            public Struct._CLIENT_CHARACTER_INFO character_info = new Struct._CLIENT_CHARACTER_INFO();
            public int offset;

            public _PACKET_SKILL_BOOK_OFFSET()
            {
                nID = _PACKET_SKILL_BOOK_OFFSET_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_AVOID
        {
            public int nID;

            public Struct._CLIENT_CHARACTER_INFO character_info = new Struct._CLIENT_CHARACTER_INFO();
            /// <summary>
            /// position comes before direction, followed by distance.
            /// </summary>
            public Struct._VECTOR3 position = new Struct._VECTOR3();
            public Struct._VECTOR3 direction = new Struct._VECTOR3();
            /// <summary>
            /// distance is a four-byte IEEE single-precision float, so the packet ends four bytes
            /// after direction.
            /// </summary>
            public float distance;

            public _PACKET_AVOID()
            {
                nID = _PACKET_AVOID_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_REACTION
        {
            public int nID;

            /// <summary>
            /// The reaction payload is an untyped 260-byte block, so the whole packet is 4 + 260 =
            /// 264 bytes. The array is allocated at the SizeConst length so the marshaler has
            /// exactly 260 bytes to copy inline. Anything written into broadcast_info has to be
            /// laid out by hand within those bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 260)]
            public byte[] broadcast_info = new byte[260];

            public _PACKET_REACTION()
            {
                nID = _PACKET_REACTION_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_DIE
        {
            public int nID;

            /// <summary>
            /// The defender's record comes first and the attacker's second, the reverse of the
            /// order in _PACKET_ATTACK and _PACKET_SKILL.
            /// </summary>
            public Struct._CLIENT_CHARACTER_INFO defender_info = new Struct._CLIENT_CHARACTER_INFO();
            public Struct._CLIENT_CHARACTER_INFO attacker_info = new Struct._CLIENT_CHARACTER_INFO();

            public _PACKET_DIE()
            {
                nID = _PACKET_DIE_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_REVIVE
        {
            public int nID;

            public Struct._CLIENT_CHARACTER_INFO character_info = new Struct._CLIENT_CHARACTER_INFO();

            public _PACKET_REVIVE()
            {
                nID = _PACKET_REVIVE_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SUMMON
        {
            public int nID;

            /// <summary>
            /// attacker_info is followed by creature_index and then sequence_id, both four-byte
            /// signed ints.
            /// </summary>
            public Struct._CLIENT_CHARACTER_INFO attacker_info = new Struct._CLIENT_CHARACTER_INFO();

            public int creature_index;
            public int sequence_id;

            public _PACKET_SUMMON()
            {
                nID = _PACKET_SUMMON_ID;
            }
        }

        /// <summary>
        /// Twelve bytes: nID, sub_stage_index, group_index. _PACKET_SUB_STAGE_NEXT_GROUP_OPEN below
        /// uses the same layout, and only nID tells the two apart.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SUB_STAGE_GROUP_CONTECT
        {
            public int nID;

            public int sub_stage_index;
            public int group_index;

            public _PACKET_SUB_STAGE_GROUP_CONTECT()
            {
                nID = _PACKET_SUB_STAGE_GROUP_CONTECT_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SUB_STAGE_NEXT_GROUP_OPEN
        {
            public int nID;

            public int sub_stage_index;
            public int group_index;

            public _PACKET_SUB_STAGE_NEXT_GROUP_OPEN()
            {
                nID = _PACKET_SUB_STAGE_NEXT_GROUP_OPEN_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_ON_TRIGGER
        {
            public int nID;

            /// <summary>
            /// sequence_id is unsigned here but signed in _PACKET_SUMMON. Both are four bytes, so
            /// the bits carry over unchanged, but values of 2147483648 or more read as negative
            /// when copied into the int field.
            /// </summary>
            public uint sequence_id;

            public _PACKET_ON_TRIGGER()
            {
                nID = _PACKET_ON_TRIGGER_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_STAGE_READY
        {
            public int nID;

            public uint player_id;

            public _PACKET_STAGE_READY()
            {
                nID = _PACKET_STAGE_READY_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_KICKOUT
        {
            /// <summary>
            /// Eight bytes: nID, then the four-byte unsigned dwPlayerID.
            /// </summary>
            public int nID;

            public uint dwPlayerID;

            public _PACKET_KICKOUT()
            {
                nID = _PACKET_KICKOUT_ID;
            }
        }


        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_HEARTBEAT
        {
            /// <summary>
            /// Twelve bytes: nID at 0, nServerID at 4 and nCount at 8.
            /// </summary>
            public int nID;
            public int nServerID;
            public int nCount;

            public _PACKET_HEARTBEAT()
            {
                nID = _PACKET_HEARTBEAT_ID;
            }
        }


        /// <summary>
        /// Layout traced with Pack = 1: nID 0, dwPlayerID 4, nMailType 8, nItemID 12, nCount 16,
        /// nTitleID 20, szTitle 24 to 279, szNickName 280 to 304, nSenderID 305, nDuration 309,
        /// nOptionID 313, for 317 bytes in total. Because of Pack = 1, nSenderID sits at the
        /// unaligned offset 305. With default packing it would be padded out to 308.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SEND_MAIL
        {
            public int nID;

            public uint dwPlayerID;

            public int nMailType;          //서신 종류
            public int nItemID;            //아이템번호
            public int nCount;
            public int nTitleID;         //제목번호
            /// <summary>
            /// The array starts zeroed, so text copied into it that is shorter than 256 bytes
            /// leaves zero bytes after it. Only 256 bytes are ever marshaled.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public byte[] szTitle = new byte[256];

            /// <summary>
            /// Exactly 25 bytes are marshaled for the nickname, which is what pushes every later
            /// field off four-byte alignment.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 25)]
            public byte[] szNickName = new byte[25];
            public int nSenderID;
            public int nDuration;           //보존기한
            public int nOptionID;           //옵션번호

            public _PACKET_SEND_MAIL()
            {
                nID = _PACKET_SEND_MAIL_ID;
            }
        }

        /// <summary>
        /// Layout traced with Pack = 1: nID 0, dwPlayerID 4, dwFriendID 8, nGiftType 12, nMailType
        /// 16, nItemID 20, nCount 24, nTitleID 28, szTitle 32 to 287, szNickName 288 to 312,
        /// nSenderID 313, nDuration 317, for 321 bytes. Compared with _PACKET_SEND_MAIL, it adds
        /// dwFriendID and nGiftType and has no nOptionID.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SEND_GIFT
        {
            public int nID;

            public uint dwPlayerID;
            public uint dwFriendID;

            public int nGiftType;          //기프트 종류
            public int nMailType;          //서신 종류
            public int nItemID;            //아이템번호
            public int nCount;
            public int nTitleID;         //제목번호

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public byte[] szTitle = new byte[256];

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 25)]
            public byte[] szNickName = new byte[25];
            public int nSenderID;
            public int nDuration;           //보존기한

            public _PACKET_SEND_GIFT()
            {
                nID = _PACKET_SEND_GIFT_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SAVE_PLAYER
        {
            public int nID;
            public uint dwPlayerID;

            /// <summary>
            /// UserData is marshaled inline between dwPlayerID and nType, so nType's offset depends
            /// on the size of Struct._USER_DATA.
            /// </summary>
            public Struct._USER_DATA UserData = new Struct._USER_DATA();

            public int nType;

            public _PACKET_SAVE_PLAYER()
            {
                nID = _PACKET_SAVE_PLAYER_ID;
            }
        }

        /// <summary>
        /// Same as _PACKET_SAVE_PLAYER without the trailing nType, so the packet ends where
        /// UserData ends.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SAVE_LEADERBOARD
        {
            public int nID;
            public uint dwPlayerID;

            public Struct._USER_DATA UserData = new Struct._USER_DATA();

            public _PACKET_SAVE_LEADERBOARD()
            {
                nID = _PACKET_SAVE_LEADERBOARD_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_HORNOR_GUILD
        {
            /// <summary>
            /// Twelve bytes: nID, dwPlayerID, nHornor.
            /// </summary>
            public int nID;
            public uint dwPlayerID;
            public int nHornor;

            public _PACKET_HORNOR_GUILD()
            {
                nID = _PACKET_HORNOR_GUILD_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SAVE_ARENA
        {
            public int nID;
            public uint dwPlayerID;

            /// <summary>
            /// ArenaData follows dwPlayerID inline and is the last field.
            /// </summary>
            public Struct._ARENA_DATA ArenaData = new Struct._ARENA_DATA();

            public _PACKET_SAVE_ARENA()
            {
                nID = _PACKET_SAVE_ARENA_ID;
            }
        }
        #endregion

        #region Protocol NONE GAME
        /// <summary>
        /// The packet is only its nID, four bytes in all. The same holds for the resume, datetime
        /// request, unregister and goto-avatar requests below.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_PAUSE
        {
            public int nID;

            public _PACKET_CLIENT_SERVER_PAUSE()
            {
                nID = _PACKET_CLIENT_SERVER_PAUSE_ID;
            }
        }


        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_RESUME
        {
            public int nID;

            public _PACKET_CLIENT_SERVER_RESUME()
            {
                nID = _PACKET_CLIENT_SERVER_RESUME_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_VERSION
        {
            public int nID;

            /// <summary>
            /// An enum field is marshaled as its underlying integer type, so the offset of
            /// szVersion depends on that type's size.
            /// </summary>
            public Enum.eMARKETTYPE eMarketType;
            /// <summary>
            /// szVersion is a fixed 65-byte block that starts zeroed.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 65)]
            public byte[] szVersion = new byte[65];

            public Enum.eAUTHTYPE eAuthType;
            /// <summary>
            /// szAccountID is a fixed 1024-byte block. The same eAuthType-then-szAccountID pair
            /// appears in _PACKET_CLIENT_SERVER_REGIST and _PACKET_CLIENT_SERVER_REENTRANCE.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
            public byte[] szAccountID = new byte[1024];

            public _PACKET_CLIENT_SERVER_VERSION()
            {
                nID = _PACKET_CLIENT_SERVER_VERSION_ID;
            }
        }


        /// <summary>
        /// Layout traced with Pack = 1: nID 0, nReturnCode 4, dwPlayerID 8, nState 12, szIP 16 to
        /// 32, nPort 33, szDomain 37 to 1060, for 1061 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_VERSION
        {
            public int nID;
            public int nReturnCode;

            public uint dwPlayerID;
            public int nState;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 17)]
            public byte[] szIP = new byte[17];
            /// <summary>
            /// nPort lands at the unaligned offset 33 because szIP is 17 bytes and no padding is
            /// inserted.
            /// </summary>
            public int nPort;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
            public byte[] szDomain = new byte[1024];

            public _PACKET_SERVER_CLIENT_VERSION()
            {
                nID = _PACKET_SERVER_CLIENT_VERSION_ID;
            }
        }


        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_DATETIME
        {
            public int nID;

            public _PACKET_CLIENT_SERVER_DATETIME()
            {
                nID = _PACKET_CLIENT_SERVER_DATETIME_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_DATETIME
        {
            public int nID;

            /// <summary>
            /// Inside this class, the simple name DateTime refers to this field, not to
            /// System.DateTime. Code added here has to write System.DateTime to reach the framework
            /// type.
            /// </summary>
            public Struct._DATETIME DateTime = new Struct._DATETIME();

            public _PACKET_SERVER_CLIENT_DATETIME()
            {
                nID = _PACKET_SERVER_CLIENT_DATETIME_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_SCHEDULE
        {
            public int nID;

            public int nScheduleID;

            public _PACKET_CLIENT_SERVER_SCHEDULE()
            {
                nID = _PACKET_CLIENT_SERVER_SCHEDULE_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_SCHEDULE
        {
            public int nID;
            /// <summary>
            /// Unlike the datetime reply, this reply carries nReturnCode before its payload.
            /// </summary>
            public int nReturnCode;

            /// <summary>
            /// The schedule record comes from Table, not Struct, and is marshaled inline after
            /// nReturnCode.
            /// </summary>
            public Table._TABLE_SCHEDULE Schedule = new Table._TABLE_SCHEDULE();

            public _PACKET_SERVER_CLIENT_SCHEDULE()
            {
                nID = _PACKET_SERVER_CLIENT_SCHEDULE_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_UNREGIST_AVATAR
        {
            public int nID;
            /// <summary>
            /// nSerial comes before nShopID; each is a four-byte signed int.
            /// </summary>
            public int nSerial;

            public int nShopID;

            public _PACKET_CLIENT_SERVER_UNREGIST_AVATAR()
            {
                nID = _PACKET_CLIENT_SERVER_UNREGIST_AVATAR_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_UNREGIST_AVATAR
        {
            public int nID;
            public int nReturnCode;

            /// <summary>
            /// nCash and nAvatarMax come before AvatarData, so their offsets (8 and 12) do not
            /// depend on the avatar record's size.
            /// </summary>
            public int nCash;
            public int nAvatarMax;

            public Struct._AVATAR_DATA AvatarData = new Struct._AVATAR_DATA();

            public _PACKET_SERVER_CLIENT_UNREGIST_AVATAR()
            {
                nID = _PACKET_SERVER_CLIENT_UNREGIST_AVATAR_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_LOGIN
        {
            public int nID;

            public uint dwPlayerID;

            /// <summary>
            /// Layout: nID 0, dwPlayerID 4, szDevice 8 to 1031, nGameState 1032, for 1036 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
            public byte[] szDevice = new byte[1024];

            public int nGameState;

            public _PACKET_CLIENT_SERVER_LOGIN()
            {
                nID = _PACKET_CLIENT_SERVER_LOGIN_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_LOGIN
        {
            public int nID;
            public int nReturnCode;

            /// <summary>
            /// UserData is marshaled inline after nReturnCode and is the only payload.
            /// </summary>
            public Struct._USER_DATA UserData = new Struct._USER_DATA();

            public _PACKET_SERVER_CLIENT_LOGIN()
            {
                nID = _PACKET_SERVER_CLIENT_LOGIN_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_REGIST
        {
            public int nID;

            public Enum.eAUTHTYPE eAuthType;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
            public byte[] szAccountID = new byte[1024];

            /// <summary>
            /// szNickName has the same 25-byte width as the nickname fields in the mail and gift
            /// packets.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 25)]
            public byte[] szNickName = new byte[25];

            public _PACKET_CLIENT_SERVER_REGIST()
            {
                nID = _PACKET_CLIENT_SERVER_REGIST_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_REGIST
        {
            public int nID;
            public int nReturnCode;

            /// <summary>
            /// nPlayerID is a signed int here, while other packets carry the player as uint
            /// dwPlayerID. Both are four bytes, so the raw bits match.
            /// </summary>
            public int nPlayerID;

            public _PACKET_SERVER_CLIENT_REGIST()
            {
                nID = _PACKET_SERVER_CLIENT_REGIST_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_UNREGIST
        {
            public int nID;

            public _PACKET_CLIENT_SERVER_UNREGIST()
            {
                nID = _PACKET_CLIENT_SERVER_UNREGIST_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_UNREGIST
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_UNREGIST()
            {
                nID = _PACKET_SERVER_CLIENT_UNREGIST_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_REGIST_AVATAR
        {
            public int nID;

            public int nAvatarID;

            public _PACKET_CLIENT_SERVER_REGIST_AVATAR()
            {
                nID = _PACKET_CLIENT_SERVER_REGIST_AVATAR_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_REGIST_AVATAR
        {
            public int nID;
            public int nReturnCode;

            /// <summary>
            /// Same shape as the login reply: nReturnCode followed by an inline Struct._USER_DATA.
            /// </summary>
            public Struct._USER_DATA UserData = new Struct._USER_DATA();

            public _PACKET_SERVER_CLIENT_REGIST_AVATAR()
            {
                nID = _PACKET_SERVER_CLIENT_REGIST_AVATAR_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_REENTRANCE
        {
            public int nID;
            /// <summary>
            /// Same account fields as _PACKET_CLIENT_SERVER_REGIST, without the nickname block.
            /// </summary>
            public Enum.eAUTHTYPE eAuthType;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
            public byte[] szAccountID = new byte[1024];

            public _PACKET_CLIENT_SERVER_REENTRANCE()
            {
                nID = _PACKET_CLIENT_SERVER_REENTRANCE_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_REENTRANCE
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_REENTRANCE()
            {
                nID = _PACKET_SERVER_CLIENT_REENTRANCE_ID;
            }
        }

        #region Packet Avatar
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_AVATAR_SLOT
        {
            public int nID;
            /// <summary>
            /// nCount is the only payload after nID, eight bytes in all.
            /// </summary>
            public int nCount;

            public _PACKET_CLIENT_SERVER_AVATAR_SLOT()
            {
                nID = _PACKET_CLIENT_SERVER_AVATAR_SLOT_ID;
            }
        }
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_AVATAR_SLOT
        {
            public int nID;
            public int nReturnCode;

            /// <summary>
            /// The three counters come in the order nCash, nAvatarMax, nItemMax, at offsets 8, 12
            /// and 16.
            /// </summary>
            public int nCash;
            public int nAvatarMax;
            public int nItemMax;

            public _PACKET_SERVER_CLIENT_AVATAR_SLOT()
            {
                nID = _PACKET_SERVER_CLIENT_AVATAR_SLOT_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_GOTO_AVATAR
        {
            public int nID;
            
            public _PACKET_CLIENT_SERVER_GOTO_AVATAR()
            {
                nID = _PACKET_CLIENT_SERVER_GOTO_AVATAR_ID;
            }
        }
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_GOTO_AVATAR
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_GOTO_AVATAR()
            {
                nID = _PACKET_SERVER_CLIENT_GOTO_AVATAR_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_BUY_AVATAR
        {
            public int nID;

            /// <summary>
            /// nAvatarID comes before nCount, eight bytes after nID.
            /// </summary>
            public int nAvatarID;
            public int nCount;

            public _PACKET_CLIENT_SERVER_BUY_AVATAR()
            {
                nID = _PACKET_CLIENT_SERVER_BUY_AVATAR_ID;
            }
        }

        /// <summary>
        /// Five counters follow nReturnCode at offsets 8 through 24, so TeamData starts at offset
        /// 28. After it come 10 team records, one avatar record, 9 item records and 3 costume
        /// records, all inline and in that order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_BUY_AVATAR
        {
            public int nID;
            public int nReturnCode;

            public int nCash;
            public int nAvatarMax;
            public int nItemMax;
            public int nTeamMax;
            public int nCostumeMax;

            /// <summary>
            /// SizeConst = 10 makes the marshaler write exactly ten _TEAM_DATA records, matching
            /// the allocated length.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public Struct._TEAM_DATA[] TeamData = new Struct._TEAM_DATA[10];
            public Struct._AVATAR_DATA AvatarData = new Struct._AVATAR_DATA();
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public Struct._ITEM_DATA[] ItemData = new Struct._ITEM_DATA[9];
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public Struct._COSTUME_DATA[] CostumeData = new Struct._COSTUME_DATA[3];

            public _PACKET_SERVER_CLIENT_BUY_AVATAR()
            {
                nID = _PACKET_SERVER_CLIENT_BUY_AVATAR_ID;

                // Each slot gets its own instance, so no element is left unset when the packet is
                // filled or marshaled. The loop bounds 10, 9 and 3 have to stay equal to the
                // SizeConst values and array lengths above.
                for (int i = 0; i < 10; ++i)
                {
                    TeamData[i] = new Struct._TEAM_DATA();
                }

                for (int i = 0; i < 9; ++i)
                {
                    ItemData[i] = new Struct._ITEM_DATA();
                }

                for (int i = 0; i < 3; ++i)
                {
                    CostumeData[i] = new Struct._COSTUME_DATA();
                }
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_EQUIP_AVATAR
        {
            public int nID;
            /// <summary>
            /// nSerial identifies the avatar being equipped. The reply echoes it after nReturnCode.
            /// </summary>
            public int nSerial;

            public _PACKET_CLIENT_SERVER_EQUIP_AVATAR()
            {
                nID = _PACKET_CLIENT_SERVER_EQUIP_AVATAR_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_EQUIP_AVATAR
        {
            public int nID;
            public int nReturnCode;

            public int nSerial;

            public _PACKET_SERVER_CLIENT_EQUIP_AVATAR()
            {
                nID = _PACKET_SERVER_CLIENT_EQUIP_AVATAR_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_UNEQUIP_AVATAR
        {
            public int nID;
            /// <summary>
            /// Same layout as the equip request; only nID differs.
            /// </summary>
            public int nSerial;

            public _PACKET_CLIENT_SERVER_UNEQUIP_AVATAR()
            {
                nID = _PACKET_CLIENT_SERVER_UNEQUIP_AVATAR_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_UNEQUIP_AVATAR
        {
            public int nID;
            public int nReturnCode;

            public int nSerial;

            public _PACKET_SERVER_CLIENT_UNEQUIP_AVATAR()
            {
                nID = _PACKET_SERVER_CLIENT_UNEQUIP_AVATAR_ID;
            }
        }

        #region Packet Team
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_LEASE
        {
            public int nID;

            /// <summary>
            /// nType is the only payload, and the reply echoes it after nReturnCode.
            /// </summary>
            public int nType;


            public _PACKET_CLIENT_SERVER_LEASE()
            {
                nID = _PACKET_CLIENT_SERVER_LEASE_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_LEASE
        {
            public int nID;
            public int nReturnCode;

            public int nType;


            public _PACKET_SERVER_CLIENT_LEASE()
            {
                nID = _PACKET_SERVER_CLIENT_LEASE_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_SWAP_TEAM
        {
            public int nID;

            /// <summary>
            /// The two team ids are sent in the order nTeamid, then nTeamid_change.
            /// </summary>
            public int nTeamid;
            public int nTeamid_change;

            public _PACKET_CLIENT_SERVER_SWAP_TEAM()
            {
                nID = _PACKET_CLIENT_SERVER_SWAP_TEAM_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_SWAP_TEAM
        {
            public int nID;
            public int nReturnCode;


            /// <summary>
            /// Ten team records are marshaled inline after nReturnCode. The constructor loop below
            /// gives each slot an instance, and its bound of 10 has to match SizeConst.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public Struct._TEAM_DATA[] nSwapTeam = new Struct._TEAM_DATA[10];

            public _PACKET_SERVER_CLIENT_SWAP_TEAM()
            {
                nID = _PACKET_SERVER_CLIENT_SWAP_TEAM_ID;

                for (int i = 0; i < 10; ++i)
                {
                    nSwapTeam[i] = new Struct._TEAM_DATA();
                }
            }
        }
		#endregion

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_SWAP_ITEM
        {
            public int nID;

            /// <summary>
            /// Four ints in the order nType, nSerial, nItemSerial, nChangeItemSerial, at offsets 4
            /// through 16.
            /// </summary>
            public int nType;
            public int nSerial;
            public int nItemSerial;
            public int nChangeItemSerial;

            public _PACKET_CLIENT_SERVER_SWAP_ITEM()
            {
                nID = _PACKET_CLIENT_SERVER_SWAP_ITEM_ID;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_SWAP_ITEM
        {
            public int nID;
            public int nReturnCode;

            /// <summary>
            /// The reply repeats the request's four fields in the same order, shifted four bytes
            /// later by nReturnCode.
            /// </summary>
            public int nType;
            public int nSerial;
            public int nItemSerial;
            public int nChangeItemSerial;

            public _PACKET_SERVER_CLIENT_SWAP_ITEM()
            {
                nID = _PACKET_SERVER_CLIENT_SWAP_ITEM_ID;
            }
        }

        #endregion

        #endregion

    }
}
