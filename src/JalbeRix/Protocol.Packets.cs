/*
 * Declares the fixed-layout message classes that the client and server exchange, each nested in
 * Protocol and marked sequential with one-byte packing, so when marshalled the fields keep
 * declaration order with no padding between them. Every constructor stamps nID with the Protocol
 * constant of the matching name, so a new instance already carries its type tag and callers fill
 * only the payload. Each class with fields declared here opens with an int nID, and most
 * SERVER_CLIENT classes follow it with nReturnCode. The class names pair a CLIENT_SERVER message
 * with a SERVER_CLIENT one of the same suffix. Array lengths are fixed by initializers: primitive
 * arrays start zeroed, and constructors fill arrays of Struct types with fresh instances.
 */
using System.Runtime.InteropServices;

namespace JalbeRix
{
    public partial class Protocol
    {
        /// <summary>
        /// Eight bytes: nID and one unsigned member id. The reply of the same suffix carries only
        /// nReturnCode, so the sender learns nothing but a result code.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_ALLOWGUILD
        {
            public int nID;
            /// <summary>
            /// Unsigned here, but _PACKET_CLIENT_SERVER_KICKOUTGUILD declares nMemberID as int.
            /// Moving an id between the two needs an explicit cast, and a value above int.MaxValue
            /// turns negative on that cast.
            /// </summary>
            public uint nMemberID;

            public _PACKET_CLIENT_SERVER_ALLOWGUILD()
            {
                // Field initializers run before the constructor body, so every array and nested
                // instance already exists here. Setting the tag is the only work left, and each
                // constructor in this file does just that.
                nID = _PACKET_CLIENT_SERVER_ALLOWGUILD_ID;
            }
        }

        /// <summary>
        /// Three ints, twelve bytes in all. The reply of the same suffix returns only nReturnCode.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_ARENA_REWARD
        {
            public int nID;
            public int nArenaID;
            public int nType;

            public _PACKET_CLIENT_SERVER_ARENA_REWARD()
            {
                nID = _PACKET_CLIENT_SERVER_ARENA_REWARD_ID;
            }
        }

        /// <summary>
        /// Has no payload; nID is the whole message, so only the type tag tells the receiver what
        /// is wanted.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_ATTENDGUILD
        {
            public int nID;

            public _PACKET_CLIENT_SERVER_ATTENDGUILD()
            {
                nID = _PACKET_CLIENT_SERVER_ATTENDGUILD_ID;
            }
        }

        /// <summary>
        /// Sends one book id. _PACKET_CLIENT_SERVER_BOOK_ARRAY sends fifty at once in a fixed
        /// array.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_BOOK
        {
            public int nID;
            public int nBookID;

            public _PACKET_CLIENT_SERVER_BOOK()
            {
                nID = _PACKET_CLIENT_SERVER_BOOK_ID;
            }
        }

        /// <summary>
        /// The batched form of the BOOK request. Its reply returns the same three balances as the
        /// single reply but no book id.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_BOOK_ARRAY
        {
            public int nID;
            /// <summary>
            /// Always 50 ints, 200 bytes of data, however many ids the caller means to send. A new
            /// int array starts zeroed, so any slot the caller does not write goes out as 0.
            /// </summary>
            public int[] nBookID = new int[50];

            public _PACKET_CLIENT_SERVER_BOOK_ARRAY()
            {
                nID = _PACKET_CLIENT_SERVER_BOOK_ARRAY_ID;
            }
        }

        /// <summary>
        /// nSerial and nCount after nID. _PACKET_CLIENT_SERVER_BUY_SKILLPOINT2 repeats these three
        /// fields in the same order and adds one more.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_BUY_SKILLPOINT
        {
            public int nID;
            public int nSerial;
            public int nCount;

            public _PACKET_CLIENT_SERVER_BUY_SKILLPOINT()
            {
                nID = _PACKET_CLIENT_SERVER_BUY_SKILLPOINT_ID;
            }
        }

        /// <summary>
        /// Same leading fields as BUY_SKILLPOINT, with nPoint appended. The two differ only in the
        /// tag and the trailing four bytes, sixteen bytes here against twelve.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_BUY_SKILLPOINT2
        {
            public int nID;
            public int nSerial;
            public int nCount;
            public int nPoint;

            public _PACKET_CLIENT_SERVER_BUY_SKILLPOINT2()
            {
                nID = _PACKET_CLIENT_SERVER_BUY_SKILLPOINT2_ID;
            }
        }

        /// <summary>
        /// Header-only request; the reply of the same suffix likewise carries nothing beyond
        /// nReturnCode.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_BUY_TEAM
        {
            public int nID;

            public _PACKET_CLIENT_SERVER_BUY_TEAM()
            {
                nID = _PACKET_CLIENT_SERVER_BUY_TEAM_ID;
            }
        }

        /// <summary>
        /// Header-only request. Its reply returns a whole _TEAM_DATA after nReturnCode.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_CHALLENGE_MODE
        {
            public int nID;

            public _PACKET_CLIENT_SERVER_CHALLENGE_MODE()
            {
                nID = _PACKET_CLIENT_SERVER_CHALLENGE_MODE_ID;
            }
        }

        /// <summary>
        /// Sends a stage id and a clear time. Its own reply holds only nReturnCode.
        /// _PACKET_SERVER_CLIENT_STAGE_RANK carries before and after pairs of those same two
        /// values.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_CHANGE_STAGE_RANK
        {
            public int nID;
            public int nStageID;
            public int nClearTime;

            public _PACKET_CLIENT_SERVER_CHANGE_STAGE_RANK()
            {
                nID = _PACKET_CLIENT_SERVER_CHANGE_STAGE_RANK_ID;
            }
        }

        /// <summary>
        /// Declares an enum, an int, a nested _VECTOR3 and a 256-byte buffer in that order. An enum
        /// field takes its underlying type's size, so a change to eCHANNELTYPE's underlying type
        /// moves every later field.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_CHANNEL
        {
            public int nID;
            public Enum.eCHANNELTYPE eChannelType;
            public int nChannelID;
            /// <summary>
            /// Created inline, so a new packet starts with its own position instance rather than a
            /// shared or default one.
            /// </summary>
            public Struct._VECTOR3 vPosition = new Struct._VECTOR3();
            /// <summary>
            /// Fixed at 256 bytes. Longer content cannot be stored without enlarging the array, and
            /// that would change the layout.
            /// </summary>
            public byte[] szPassword = new byte[256];

            public _PACKET_CLIENT_SERVER_CHANNEL()
            {
                nID = _PACKET_CLIENT_SERVER_CHANNEL_ID;
            }
        }

        /// <summary>
        /// A chat type, a 25-byte receiver name and a 1025-byte message. The name buffer has the
        /// same length as every nickname buffer here, so a name copied from a reply fits without
        /// trimming.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_CHAT_MESSAGE
        {
            public int nID;
            public Enum.eCHATTYPE eChatType;
            public byte[] szRecvName = new byte[25];
            /// <summary>
            /// The same 1025-byte length as the message buffers in _PACKET_NOTICE and
            /// _PACKET_SERVER_CLIENT_CHAT_BROADCAST, so text can move between them byte for byte.
            /// </summary>
            public byte[] szMessage = new byte[1025];

            public _PACKET_CLIENT_SERVER_CHAT_MESSAGE()
            {
                nID = _PACKET_CLIENT_SERVER_CHAT_MESSAGE_ID;
            }
        }

        /// <summary>
        /// Stage id and count. The reply, _PACEKT_SERVER_CLIENT_CLEARTICKET, is one of the largest
        /// classes here and returns its results in fixed arrays.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_CLEARTICKET
        {
            public int nID;
            public int nStageID;
            public int nCount;

            public _PACKET_CLIENT_SERVER_CLEARTICKET()
            {
                nID = _PACKET_CLIENT_SERVER_CLEARTICKET_ID;
            }
        }

        /// <summary>
        /// One 1025-byte command buffer after nID. Its reply returns a full _USER_DATA in the same
        /// shape as the login, lobby and refresh replies.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_COMMAND
        {
            public int nID;
            public byte[] szCommand = new byte[1025];

            public _PACKET_CLIENT_SERVER_COMMAND()
            {
                nID = _PACKET_CLIENT_SERVER_COMMAND_ID;
            }
        }

        /// <summary>
        /// Money type then item serial. _PACKET_CLIENT_SERVER_UPGRADE_MONSTER_ITEM has the same two
        /// fields in the same order, so only nID tells them apart.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_COMPOSE_MONSTER_ITEM
        {
            public int nID;
            public Enum.eMONEYTYPE eMoneyType;
            public int nItemSerial;

            public _PACKET_CLIENT_SERVER_COMPOSE_MONSTER_ITEM()
            {
                nID = _PACKET_CLIENT_SERVER_COMPOSE_MONSTER_ITEM_ID;
            }
        }

        /// <summary>
        /// Three serials after nID, sixteen bytes. The reply returns only nReturnCode.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_COSTUME_STEP
        {
            public int nID;
            public int nCostumeSerial;
            public int nItemSerial;
            public int nMaterialSerial;

            public _PACKET_CLIENT_SERVER_COSTUME_STEP()
            {
                nID = _PACKET_CLIENT_SERVER_COSTUME_STEP_ID;
            }
        }

        /// <summary>
        /// Carries an unsigned member id like the ALLOWGUILD request, so ids can pass between these
        /// two without a cast.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_DELEGATEGUILD
        {
            public int nID;
            public uint nMemberID;

            public _PACKET_CLIENT_SERVER_DELEGATEGUILD()
            {
                nID = _PACKET_CLIENT_SERVER_DELEGATEGUILD_ID;
            }
        }

        /// <summary>
        /// One int after nID. DUNGEON_RIDE and DUNGEON_SUPPORT have this same eight-byte shape, and
        /// only their tags differ.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_DUNGEON_CHANGE
        {
            public int nID;
            public int nCurSequenceID;

            public _PACKET_CLIENT_SERVER_DUNGEON_CHANGE()
            {
                nID = _PACKET_CLIENT_SERVER_DUNGEON_CHANGE_ID;
            }
        }

        /// <summary>
        /// Four ints in all. nKill is a plain int, so any value the sender writes is carried
        /// unchanged.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_DUNGEON_DAMAGE
        {
            public int nID;
            public int nEnemyID;
            public int nDamage;
            public int nKill;

            public _PACKET_CLIENT_SERVER_DUNGEON_DAMAGE()
            {
                nID = _PACKET_CLIENT_SERVER_DUNGEON_DAMAGE_ID;
            }
        }

        /// <summary>
        /// nDungeonID is signed here but unsigned in _PACKET_SERVER_CLIENT_DUNGEON_ENTER. Comparing
        /// the sent id with the echoed one needs a cast. nObserve appears in both and has the same
        /// type in each.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_DUNGEON_ENTER
        {
            public int nID;
            public int nDungeonID;
            public int nObserve;

            public _PACKET_CLIENT_SERVER_DUNGEON_ENTER()
            {
                nID = _PACKET_CLIENT_SERVER_DUNGEON_ENTER_ID;
            }
        }

        /// <summary>
        /// Four ints after one another: nID, nType, nSequenceID, nHP.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_DUNGEON_HP
        {
            public int nID;
            public int nType;
            public int nSequenceID;
            public int nHP;

            public _PACKET_CLIENT_SERVER_DUNGEON_HP()
            {
                nID = _PACKET_CLIENT_SERVER_DUNGEON_HP_ID;
            }
        }

        /// <summary>
        /// Two unsigned player ids, then two 25-byte name buffers. The SERVER_CLIENT class of the
        /// same suffix keeps only the two name buffers and drops the ids.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_DUNGEON_KILL_PLAYER
        {
            public int nID;
            public uint dwPlayerID;
            public uint dwDeadPlayerID;
            public byte[] szNickName = new byte[25];
            public byte[] szDeadNickName = new byte[25];

            public _PACKET_CLIENT_SERVER_DUNGEON_KILL_PLAYER()
            {
                nID = _PACKET_CLIENT_SERVER_DUNGEON_KILL_PLAYER_ID;
            }
        }

        /// <summary>
        /// A dungeon id plus one _DUNGEON_PLAYER. The reply of the same suffix returns that player
        /// type in a ten-slot array, beside sixty enemies.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_DUNGEON_LOAD
        {
            public int nID;
            public int nDungeonID;
            public Struct._DUNGEON_PLAYER DungeonPlayer = new Struct._DUNGEON_PLAYER();

            public _PACKET_CLIENT_SERVER_DUNGEON_LOAD()
            {
                nID = _PACKET_CLIENT_SERVER_DUNGEON_LOAD_ID;
            }
        }

        /// <summary>
        /// An unsigned player id, a sequence id and a _VECTOR3. This is the id-and-position shape
        /// of _PACKET_CLIENT_SERVER_MOVE_AGORA, with nSequenceID inserted between the two.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_DUNGEON_MOVE
        {
            public int nID;
            public uint dwPlayerID;
            public int nSequenceID;
            /// <summary>
            /// Created inline, so each move packet has its own vector instance for the caller to
            /// overwrite.
            /// </summary>
            public Struct._VECTOR3 vPosition = new Struct._VECTOR3();

            public _PACKET_CLIENT_SERVER_DUNGEON_MOVE()
            {
                nID = _PACKET_CLIENT_SERVER_DUNGEON_MOVE_ID;
            }
        }

        /// <summary>
        /// The same single-int payload as DUNGEON_CHANGE and DUNGEON_SUPPORT. Only the tag says
        /// which sequence kind nCurVehicleSequenceID refers to.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_DUNGEON_RIDE
        {
            public int nID;
            public int nCurVehicleSequenceID;

            public _PACKET_CLIENT_SERVER_DUNGEON_RIDE()
            {
                nID = _PACKET_CLIENT_SERVER_DUNGEON_RIDE_ID;
            }
        }

        /// <summary>
        /// The same eight-byte shape as DUNGEON_CHANGE and DUNGEON_RIDE.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_DUNGEON_SUPPORT
        {
            public int nID;
            public int nCurSupportSequenceID;

            public _PACKET_CLIENT_SERVER_DUNGEON_SUPPORT()
            {
                nID = _PACKET_CLIENT_SERVER_DUNGEON_SUPPORT_ID;
            }
        }

        /// <summary>
        /// Money type, target item serial and a fixed block of ten material serials. The first two
        /// fields match the compose and upgrade requests, so all three share that prefix.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_ENCHANT_MONSTER_ITEM
        {
            public int nID;
            public Enum.eMONEYTYPE eMoneyType;
            public int nItemSerial;
            /// <summary>
            /// Always ten slots. New int arrays start zeroed, so every slot the caller leaves
            /// unfilled is sent as 0.
            /// </summary>
            public int[] nMaterialSerial = new int[10];

            public _PACKET_CLIENT_SERVER_ENCHANT_MONSTER_ITEM()
            {
                nID = _PACKET_CLIENT_SERVER_ENCHANT_MONSTER_ITEM_ID;
            }
        }

        /// <summary>
        /// Header-only request. The reply of the same suffix carries only nReturnCode.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_ENTER_AGORA
        {
            public int nID;

            public _PACKET_CLIENT_SERVER_ENTER_AGORA()
            {
                nID = _PACKET_CLIENT_SERVER_ENTER_AGORA_ID;
            }
        }

        /// <summary>
        /// Monster serial and item serial. The UNEQUIP request has an identical layout, and both
        /// replies add nSlot after echoing these two.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_EQUIP_MONSTER_ITEM
        {
            public int nID;
            public int nSerial;
            public int nItemSerial;

            public _PACKET_CLIENT_SERVER_EQUIP_MONSTER_ITEM()
            {
                nID = _PACKET_CLIENT_SERVER_EQUIP_MONSTER_ITEM_ID;
            }
        }

        /// <summary>
        /// Three ints after nID. UNEQUIP_SKILL has the same fields in the same order, so only nID
        /// distinguishes equip from unequip.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_EQUIP_SKILL
        {
            public int nID;
            public int nSerial;
            public int nSkillComboID;
            public int nSlot;

            public _PACKET_CLIENT_SERVER_EQUIP_SKILL()
            {
                nID = _PACKET_CLIENT_SERVER_EQUIP_SKILL_ID;
            }
        }

        /// <summary>
        /// Header-only. EVENT_CASH_REQUEST is the same single int, so the two messages differ only
        /// by tag.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_EVENT_CASH
        {
            public int nID;

            public _PACKET_CLIENT_SERVER_EVENT_CASH()
            {
                nID = _PACKET_CLIENT_SERVER_EVENT_CASH_ID;
            }
        }

        /// <summary>
        /// Same four-byte layout as EVENT_CASH. Its reply returns just nReturnCode, while the
        /// EVENT_CASH reply returns a table row and counts.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_EVENT_CASH_REQUEST
        {
            public int nID;

            public _PACKET_CLIENT_SERVER_EVENT_CASH_REQUEST()
            {
                nID = _PACKET_CLIENT_SERVER_EVENT_CASH_REQUEST_ID;
            }
        }

        /// <summary>
        /// Sends one event stage id. The reply of the EVENT_STAGE_DATA suffix returns an
        /// _EVENT_STAGE.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_EVENET_STAGE_DATA
        {
            public int nID;
            public int nEventStageID;

            public _PACKET_CLIENT_SERVER_EVENET_STAGE_DATA()
            {
                // The tag comes from _PACKET_CLIENT_SERVER_EVENT_STAGE_DATA_ID, so a search for
                // that constant leads to this class.
                nID = _PACKET_CLIENT_SERVER_EVENT_STAGE_DATA_ID;
            }
        }

        /// <summary>
        /// Header-only request. The reply answers with an eEVENTTIME value after nReturnCode.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_EVENT_TIME
        {
            public int nID;

            public _PACKET_CLIENT_SERVER_EVENT_TIME()
            {
                nID = _PACKET_CLIENT_SERVER_EVENT_TIME_ID;
            }
        }

        /// <summary>
        /// nSkillID then nFormation. The COMPLETE and NOW variants below declare exactly these
        /// fields, so the three differ only by tag.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_FORMATION_UPGRADE
        {
            public int nID;
            public int nSkillID;
            public int nFormation;

            public _PACKET_CLIENT_SERVER_FORMATION_UPGRADE()
            {
                nID = _PACKET_CLIENT_SERVER_FORMATION_UPGRADE_ID;
            }
        }

        /// <summary>
        /// Identical in layout to FORMATION_UPGRADE and FORMATION_UPGRADE_NOW.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_FORMATION_UPGRADE_COMPLETE
        {
            public int nID;
            public int nSkillID;
            public int nFormation;

            public _PACKET_CLIENT_SERVER_FORMATION_UPGRADE_COMPLETE()
            {
                nID = _PACKET_CLIENT_SERVER_FORMATION_UPGRADE_COMPLETE_ID;
            }
        }

        /// <summary>
        /// Third of the three same-shaped formation requests. Its reply, like the other two, holds
        /// only nReturnCode.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_FORMATION_UPGRADE_NOW
        {
            public int nID;
            public int nSkillID;
            public int nFormation;

            public _PACKET_CLIENT_SERVER_FORMATION_UPGRADE_NOW()
            {
                nID = _PACKET_CLIENT_SERVER_FORMATION_UPGRADE_NOW_ID;
            }
        }

        /// <summary>
        /// Eleven 4-byte values: nID, the unsigned dwPlayKey and nine ints. dwPlayKey has the same
        /// type as the key returned by _PACKET_SERVER_CLIENT_GAME_START and sent in
        /// _PACKET_CLIENT_SERVER_STATE, so it can be copied across unchanged.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_GAME_END
        {
            public int nID;
            public uint dwPlayKey;
            public int nStageID;
            public int nClear;
            public int nClearTime;
            public int nDropCount;
            public int nRewardCount;
            public int nExp;
            public int nGold;
            public int nDestroyCount;
            public int nGuildWarTeamIndex;

            public _PACKET_CLIENT_SERVER_GAME_END()
            {
                nID = _PACKET_CLIENT_SERVER_GAME_END_ID;
            }
        }

        /// <summary>
        /// nCount before eMoneyType, the reverse of the money-first order in the monster item
        /// requests. GAME_REWARD has the same layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_GAME_RETRY
        {
            public int nID;
            public int nCount;
            public Enum.eMONEYTYPE eMoneyType;

            public _PACKET_CLIENT_SERVER_GAME_RETRY()
            {
                nID = _PACKET_CLIENT_SERVER_GAME_RETRY_ID;
            }
        }

        /// <summary>
        /// Same fields and order as GAME_RETRY. The two replies also share one layout, so only the
        /// tags separate the pairs.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_GAME_REWARD
        {
            public int nID;
            public int nCount;
            public Enum.eMONEYTYPE eMoneyType;

            public _PACKET_CLIENT_SERVER_GAME_REWARD()
            {
                nID = _PACKET_CLIENT_SERVER_GAME_REWARD_ID;
            }
        }

        /// <summary>
        /// Stage id, unsigned friend id, ticket type and three utility ints. The reply echoes
        /// nStageID, dwFriendID and a three-slot nUseUtility, and adds dwPlayKey.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_GAME_START
        {
            public int nID;
            public int nStageID;
            public uint dwFriendID;
            public int nTicketType;
            /// <summary>
            /// Three slots, matching nUseUtility in the multiplayer ready request and in both
            /// replies, so one array can be copied into another element by element.
            /// </summary>
            public int[] nUseUtility = new int[3];

            public _PACKET_CLIENT_SERVER_GAME_START()
            {
                nID = _PACKET_CLIENT_SERVER_GAME_START_ID;
            }
        }

        /// <summary>
        /// Header-only request. Its reply returns a full _USER_DATA after nReturnCode.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_GOTO_LOBBY
        {
            public int nID;

            public _PACKET_CLIENT_SERVER_GOTO_LOBBY()
            {
                nID = _PACKET_CLIENT_SERVER_GOTO_LOBBY_ID;
            }
        }

        /// <summary>
        /// Buff id and buff index. The reply returns four _GUILDWAR_BUFF slots, the same block the
        /// give-token reply returns.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_GUILDWAR_BUFF_REGIST
        {
            public int nID;
            public int nGuildwarBuffID;
            public int nBuffIndex;

            public _PACKET_CLIENT_SERVER_GUILDWAR_BUFF_REGIST()
            {
                nID = _PACKET_CLIENT_SERVER_GUILDWAR_BUFF_REGIST_ID;
            }
        }

        /// <summary>
        /// Buff id, buff index and token count. The first two are in the same order as the buff
        /// registration request, with nTokenCount appended.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PAKCET_CLIENT_SERVER_GUILDWAR_GIVE_TOKEN
        {
            public int nID;
            public int nBuffID;
            public int nBuffIndex;
            public int nTokenCount;

            public _PAKCET_CLIENT_SERVER_GUILDWAR_GIVE_TOKEN()
            {
                nID = _PACKET_CLIENT_SERVER_GUILDWAR_GIVE_TOKEN_ID;
            }
        }

        /// <summary>
        /// Header-only request. The reply of the same suffix returns only nReturnCode.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_GUILDWAR_REWARD
        {
            public int nID;

            public _PACKET_CLIENT_SERVER_GUILDWAR_REWARD()
            {
                nID = _PACKET_CLIENT_SERVER_GUILDWAR_REWARD_ID;
            }
        }

        /// <summary>
        /// An unsigned player id and nType. The reply echoes nType and adds a _GUILDWAR_PLAYER.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_GUILDWAR_SEARCH
        {
            public int nID;
            public uint dwPlayerID;
            public int nType;

            public _PACKET_CLIENT_SERVER_GUILDWAR_SEARCH()
            {
                nID = _PACKET_CLIENT_SERVER_GUILDWAR_SEARCH_ID;
            }
        }

        /// <summary>
        /// Two attack and seven defence _SIEGEWAR_TEAM slots. The SIEGEWAR_ARRANGE messages use the
        /// same element type with four and nine slots, so arrays cannot be copied whole between
        /// these packets.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_GUILD_WAR_SET_TEAM
        {
            public int nID;
            public Struct._SIEGEWAR_TEAM[] GuildWarAttackTeam = new Struct._SIEGEWAR_TEAM[2];
            public Struct._SIEGEWAR_TEAM[] GuildwarDefenceTeam = new Struct._SIEGEWAR_TEAM[7];

            public _PACKET_CLIENT_SERVER_GUILD_WAR_SET_TEAM()
            {
                nID = _PACKET_CLIENT_SERVER_GUILD_WAR_SET_TEAM_ID;
                // Allocating every slot here gives each of the nine team entries its own instance
                // instead of the array's default value before any caller fills them.
                for (int i = 0; i < GuildWarAttackTeam.Length; ++i) GuildWarAttackTeam[i] = new Struct._SIEGEWAR_TEAM();
                for (int i = 0; i < GuildwarDefenceTeam.Length; ++i) GuildwarDefenceTeam[i] = new Struct._SIEGEWAR_TEAM();
            }
        }

        /// <summary>
        /// Header-only. Its reply is one of the larger flat replies: twelve ints of balances and
        /// timers.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_HEART_BEAT_2
        {
            public int nID;

            public _PACKET_CLIENT_SERVER_HEART_BEAT_2()
            {
                nID = _PACKET_CLIENT_SERVER_HEART_BEAT_2_ID;
            }
        }

        /// <summary>
        /// The guild id is a signed int here, while _PACKET_CLIENT_SERVER_REFRESH_GUILD sends an
        /// unsigned dwGuildID, so sharing an id between them takes a cast.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_JOINGUILD
        {
            public int nID;
            public int nGuildID;

            public _PACKET_CLIENT_SERVER_JOINGUILD()
            {
                nID = _PACKET_CLIENT_SERVER_JOINGUILD_ID;
            }
        }

        /// <summary>
        /// A signed member id and nDroptype. The member id type differs from the unsigned one in
        /// the allow and delegate requests.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_KICKOUTGUILD
        {
            public int nID;
            public int nMemberID;
            public int nDroptype;

            public _PACKET_CLIENT_SERVER_KICKOUTGUILD()
            {
                nID = _PACKET_CLIENT_SERVER_KICKOUTGUILD_ID;
            }
        }

        /// <summary>
        /// One int after nID. The reply of the same suffix holds only nReturnCode.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_LEVEL_GUILD
        {
            public int nID;
            public int nLevel;

            public _PACKET_CLIENT_SERVER_LEVEL_GUILD()
            {
                nID = _PACKET_CLIENT_SERVER_LEVEL_GUILD_ID;
            }
        }

        /// <summary>
        /// Header-only. The reply returns a channel player array whose length comes from
        /// Define.MAX_CHANNEL_PLAYER.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_LOAD_AGORA
        {
            public int nID;

            public _PACKET_CLIENT_SERVER_LOAD_AGORA()
            {
                nID = _PACKET_CLIENT_SERVER_LOAD_AGORA_ID;
            }
        }

        /// <summary>
        /// An unsigned player id, then two 1024-byte buffers. The id has the same type as
        /// dwPlayerID in _PACKET_SERVER_CLIENT_VERSION_2, so the value received there can be stored
        /// here directly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_LOGIN_2
        {
            public int nID;
            public uint dwPlayerID;
            /// <summary>
            /// Fixed at 1024 bytes, the same size as szSignedKey after it and the account and key
            /// buffers of the VERSION_2 request.
            /// </summary>
            public byte[] szDevice = new byte[1024];
            public byte[] szSignedKey = new byte[1024];

            public _PACKET_CLIENT_SERVER_LOGIN_2()
            {
                nID = _PACKET_CLIENT_SERVER_LOGIN_2_ID;
            }
        }

        /// <summary>
        /// Header-only. The SERVER_CLIENT class of the same suffix is also a bare nID with no
        /// return code.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_MASTER_BEAT
        {
            public int nID;

            public _PACKET_CLIENT_SERVER_MASTER_BEAT()
            {
                nID = _PACKET_CLIENT_SERVER_MASTER_BEAT_ID;
            }
        }

        /// <summary>
        /// Two 25-byte buffers. They match the first two buffers of
        /// _PACKET_CLIENT_SERVER_REGIST_GUILD in size and order, so a name and mark from one fit
        /// the other.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_MODIFY_GUILD
        {
            public int nID;
            public byte[] szGuildName = new byte[25];
            public byte[] szMark = new byte[25];

            public _PACKET_CLIENT_SERVER_MODIFY_GUILD()
            {
                nID = _PACKET_CLIENT_SERVER_MODIFY_GUILD_ID;
            }
        }

        /// <summary>
        /// Eighty serials in a fixed block. _PACKET_CLIENT_SERVER_SELL_MONSTER_ITEM has the same
        /// layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_MONSTER_ITEM_LOCK
        {
            public int nID;
            /// <summary>
            /// 80 ints, 320 bytes of data. Slots the caller leaves alone stay 0 from array
            /// creation.
            /// </summary>
            public int[] nSerial = new int[80];

            public _PACKET_CLIENT_SERVER_MONSTER_ITEM_LOCK()
            {
                nID = _PACKET_CLIENT_SERVER_MONSTER_ITEM_LOCK_ID;
            }
        }

        /// <summary>
        /// An unsigned player id and a position. This is the dungeon move shape without the
        /// sequence id.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_MOVE_AGORA
        {
            public int nID;
            public uint dwPlayerID;
            public Struct._VECTOR3 vPosition = new Struct._VECTOR3();

            public _PACKET_CLIENT_SERVER_MOVE_AGORA()
            {
                nID = _PACKET_CLIENT_SERVER_MOVE_AGORA_ID;
            }
        }

        /// <summary>
        /// Field order is dwFriendID, nStageID, nAllow, nInviteFlag. The reply instead orders
        /// nAllow, nStageID, nInviteFlag and has no friend id, so copy by name, not position.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_MULTIPLAY_ALLOW
        {
            public int nID;
            public uint dwFriendID;
            public int nStageID;
            public int nAllow;
            public int nInviteFlag;

            public _PACKET_CLIENT_SERVER_MULTIPLAY_ALLOW()
            {
                nID = _PACKET_CLIENT_SERVER_MULTIPLAY_ALLOW_ID;
            }
        }

        /// <summary>
        /// One arena id after nID. The reply returns a nested _ARENA_DATA.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_MULTIPLAY_ARENA
        {
            public int nID;
            public int nArenaID;

            public _PACKET_CLIENT_SERVER_MULTIPLAY_ARENA()
            {
                nID = _PACKET_CLIENT_SERVER_MULTIPLAY_ARENA_ID;
            }
        }

        /// <summary>
        /// Header-only. The reply adds nGold after nReturnCode.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_MULTIPLAY_AUTO_MATCH
        {
            public int nID;

            public _PACKET_CLIENT_SERVER_MULTIPLAY_AUTO_MATCH()
            {
                nID = _PACKET_CLIENT_SERVER_MULTIPLAY_AUTO_MATCH_ID;
            }
        }

        /// <summary>
        /// An unsigned friend id and a stage id. The reply returns only nReturnCode.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_MULTIPLAY_INVITE_FRIEND
        {
            public int nID;
            public uint dwFriendID;
            public int nStageID;

            public _PACKET_CLIENT_SERVER_MULTIPLAY_INVITE_FRIEND()
            {
                nID = _PACKET_CLIENT_SERVER_MULTIPLAY_INVITE_FRIEND_ID;
            }
        }

        /// <summary>
        /// Stage id, then a 9-byte party code. The code buffer matches szPartyCode in
        /// _PACKET_SERVER_CLIENT_MULTIPLAY_UPDATE, so a received code can be sent back byte for
        /// byte.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_MULTIPLAY_JOIN
        {
            public int nID;
            public int nStageID;
            public byte[] szPartyCode = new byte[9];

            public _PACKET_CLIENT_SERVER_MULTIPLAY_JOIN()
            {
                nID = _PACKET_CLIENT_SERVER_MULTIPLAY_JOIN_ID;
            }
        }

        /// <summary>
        /// One unsigned player id. The reply echoes a player id and adds dwHostID.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_MULTIPLAY_KICKOUT
        {
            public int nID;
            public uint dwPlayerID;

            public _PACKET_CLIENT_SERVER_MULTIPLAY_KICKOUT()
            {
                nID = _PACKET_CLIENT_SERVER_MULTIPLAY_KICKOUT_ID;
            }
        }

        /// <summary>
        /// Two unsigned player ids. The reply carries the same pair after nReturnCode.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_MULTIPLAY_KILL
        {
            public int nID;
            public uint dwPlayerID;
            public uint dwDeadPlayerID;

            public _PACKET_CLIENT_SERVER_MULTIPLAY_KILL()
            {
                nID = _PACKET_CLIENT_SERVER_MULTIPLAY_KILL_ID;
            }
        }

        /// <summary>
        /// Header-only. The MULTIPLAY_LOAD and MULTIPLAY_LOADLIST replies each carry only
        /// nReturnCode.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_MULTIPLAY_LOAD
        {
            public int nID;

            public _PACKET_CLIENT_SERVER_MULTIPLAY_LOAD()
            {
                nID = _PACKET_CLIENT_SERVER_MULTIPLAY_LOAD_ID;
            }
        }

        /// <summary>
        /// Stage id, nAutoMatch, then an unsigned player id. The reply keeps nStageID and
        /// dwPlayerID but puts nGold between them.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_MULTIPLAY_MATCH
        {
            public int nID;
            public int nStageID;
            public int nAutoMatch;
            public uint dwPlayerID;

            public _PACKET_CLIENT_SERVER_MULTIPLAY_MATCH()
            {
                nID = _PACKET_CLIENT_SERVER_MULTIPLAY_MATCH_ID;
            }
        }

        /// <summary>
        /// Only the three-slot utility array after nID. The reply echoes a three-slot array after
        /// nReturnCode.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_MULTIPLAY_READY
        {
            public int nID;
            public int[] nUseUtility = new int[3];

            public _PACKET_CLIENT_SERVER_MULTIPLAY_READY()
            {
                nID = _PACKET_CLIENT_SERVER_MULTIPLAY_READY_ID;
            }
        }

        /// <summary>
        /// A stage id after nID. WAIT_CANCEL has the same layout, so only nID separates joining the
        /// wait from cancelling it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_MULTIPLAY_WAIT
        {
            public int nID;
            public int nStageID;

            public _PACKET_CLIENT_SERVER_MULTIPLAY_WAIT()
            {
                nID = _PACKET_CLIENT_SERVER_MULTIPLAY_WAIT_ID;
            }
        }

        /// <summary>
        /// Identical in layout to MULTIPLAY_WAIT.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_MULTIPLAY_WAIT_CANCEL
        {
            public int nID;
            public int nStageID;

            public _PACKET_CLIENT_SERVER_MULTIPLAY_WAIT_CANCEL()
            {
                nID = _PACKET_CLIENT_SERVER_MULTIPLAY_WAIT_CANCEL_ID;
            }
        }

        /// <summary>
        /// A whole _OPTION_DATA after nID. The reply confirms with nReturnCode alone.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_OPTION
        {
            public int nID;
            /// <summary>
            /// Created inline, so a new packet always has an instance for the caller to fill.
            /// </summary>
            public Struct._OPTION_DATA OptionData = new Struct._OPTION_DATA();

            public _PACKET_CLIENT_SERVER_OPTION()
            {
                nID = _PACKET_CLIENT_SERVER_OPTION_ID;
            }
        }

        /// <summary>
        /// Header-only request. The reply of the same suffix returns nReturnCode alone.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_QUEST
        {
            public int nID;

            public _PACKET_CLIENT_SERVER_QUEST()
            {
                nID = _PACKET_CLIENT_SERVER_QUEST_ID;
            }
        }

        /// <summary>
        /// One quest id after nID.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_QUEST_NOTIFICATION
        {
            public int nID;
            public int nQuestID;

            public _PACKET_CLIENT_SERVER_QUEST_NOTIFICATION()
            {
                nID = _PACKET_CLIENT_SERVER_QUEST_NOTIFICATION_ID;
            }
        }

        /// <summary>
        /// Quest id and quest type. The reply returns six balance ints after nReturnCode.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_QUEST_REWARD
        {
            public int nID;
            public int nQuestID;
            public int nQuestType;

            public _PACKET_CLIENT_SERVER_QUEST_REWARD()
            {
                nID = _PACKET_CLIENT_SERVER_QUEST_REWARD_ID;
            }
        }

        /// <summary>
        /// One int, nQuestTrigger, after nID.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_QUEST_TRIGGER
        {
            public int nID;
            public int nQuestTrigger;

            public _PACKET_CLIENT_SERVER_QUEST_TRIGGER()
            {
                nID = _PACKET_CLIENT_SERVER_QUEST_TRIGGER_ID;
            }
        }

        /// <summary>
        /// One money type after nID. The reply is nReturnCode alone.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_RANDOM_UTILITY
        {
            public int nID;
            public Enum.eMONEYTYPE eMoneyType;

            public _PACKET_CLIENT_SERVER_RANDOM_UTILITY()
            {
                nID = _PACKET_CLIENT_SERVER_RANDOM_UTILITY_ID;
            }
        }

        /// <summary>
        /// An unsigned mail id and a mail type. The reply echoes dwMailID right after nReturnCode.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_RECV_MAIL
        {
            public int nID;
            public uint dwMailID;
            public Enum.eMAILTYPE eMailType;

            public _PACKET_CLIENT_SERVER_RECV_MAIL()
            {
                nID = _PACKET_CLIENT_SERVER_RECV_MAIL_ID;
            }
        }

        /// <summary>
        /// A fixed block of 100 unsigned mail ids, 400 bytes of data. The reply holds a block of
        /// the same length, so the array can be compared slot by slot.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_RECV_MAIL_ALL
        {
            public int nID;
            public uint[] dwMailID = new uint[100];

            public _PACKET_CLIENT_SERVER_RECV_MAIL_ALL()
            {
                nID = _PACKET_CLIENT_SERVER_RECV_MAIL_ALL_ID;
            }
        }

        /// <summary>
        /// Header-only. The reply returns a full _USER_DATA like the login reply.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_REFRESH
        {
            public int nID;

            public _PACKET_CLIENT_SERVER_REFRESH()
            {
                nID = _PACKET_CLIENT_SERVER_REFRESH_ID;
            }
        }

        /// <summary>
        /// An unsigned guild id, unlike the signed nGuildID of the join request.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_REFRESH_GUILD
        {
            public int nID;
            public uint dwGuildID;

            public _PACKET_CLIENT_SERVER_REFRESH_GUILD()
            {
                nID = _PACKET_CLIENT_SERVER_REFRESH_GUILD_ID;
            }
        }

        /// <summary>
        /// Two 25-byte and two 1025-byte buffers, 2100 bytes of text space after nID. The first two
        /// match MODIFY_GUILD in size and order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_REGIST_GUILD
        {
            public int nID;
            public byte[] szGuildName = new byte[25];
            public byte[] szMark = new byte[25];
            public byte[] szMessage = new byte[1025];
            public byte[] szNotice = new byte[1025];

            public _PACKET_CLIENT_SERVER_REGIST_GUILD()
            {
                nID = _PACKET_CLIENT_SERVER_REGIST_GUILD_ID;
            }
        }

        /// <summary>
        /// One skill id after nID.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_REGIST_GUILDSKILL
        {
            public int nID;
            public int nSkillID;

            public _PACKET_CLIENT_SERVER_REGIST_GUILDSKILL()
            {
                nID = _PACKET_CLIENT_SERVER_REGIST_GUILDSKILL_ID;
            }
        }

        /// <summary>
        /// Header-only. The reply carries the roulette table row and a count.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_REWARD_ROULETTE
        {
            public int nID;

            public _PACKET_CLIENT_SERVER_REWARD_ROULETTE()
            {
                nID = _PACKET_CLIENT_SERVER_REWARD_ROULETTE_ID;
            }
        }

        /// <summary>
        /// Header-only. The reply returns a section index and a count.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_REWARD_ROULETTE_REQUEST
        {
            public int nID;

            public _PACKET_CLIENT_SERVER_REWARD_ROULETTE_REQUEST()
            {
                nID = _PACKET_CLIENT_SERVER_REWARD_ROULETTE_REQUEST_ID;
            }
        }

        /// <summary>
        /// Header-only, the same as REWARD_ROULETTE_REQUEST. The two replies also share one layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_ROULETTE_REQUEST
        {
            public int nID;

            public _PACKET_CLIENT_SERVER_ROULETTE_REQUEST()
            {
                nID = _PACKET_CLIENT_SERVER_ROULETTE_REQUEST_ID;
            }
        }

        /// <summary>
        /// One team index after nID.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_SELECT_TEAM
        {
            public int nID;
            public int nTeam;

            public _PACKET_CLIENT_SERVER_SELECT_TEAM()
            {
                nID = _PACKET_CLIENT_SERVER_SELECT_TEAM_ID;
            }
        }

        /// <summary>
        /// Same layout as MONSTER_ITEM_LOCK: 80 serials, with zero in every slot the caller leaves
        /// unset.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_SELL_MONSTER_ITEM
        {
            public int nID;
            public int[] nSerial = new int[80];

            public _PACKET_CLIENT_SERVER_SELL_MONSTER_ITEM()
            {
                nID = _PACKET_CLIENT_SERVER_SELL_MONSTER_ITEM_ID;
            }
        }

        /// <summary>
        /// One unsigned friend id after nID.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_SEND_GIFT
        {
            public int nID;
            public uint dwFriendID;

            public _PACKET_CLIENT_SERVER_SEND_GIFT()
            {
                nID = _PACKET_CLIENT_SERVER_SEND_GIFT_ID;
            }
        }

        /// <summary>
        /// Header-only. The reply is nReturnCode alone.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_SHOP_LIMIT_COUNT
        {
            public int nID;

            public _PACKET_CLIENT_SERVER_SHOP_LIMIT_COUNT()
            {
                nID = _PACKET_CLIENT_SERVER_SHOP_LIMIT_COUNT_ID;
            }
        }

        /// <summary>
        /// Header-only. The reply returns a nested _SIEGEWAR_DATA.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_SIEGEWAR
        {
            public int nID;

            public _PACKET_CLIENT_SERVER_SIEGEWAR()
            {
                nID = _PACKET_CLIENT_SERVER_SIEGEWAR_ID;
            }
        }

        /// <summary>
        /// Four attack and nine defence team slots. The reply of the same suffix repeats both
        /// arrays at the same lengths, after nReturnCode.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_SIEGEWAR_ARRANGE
        {
            public int nID;
            public Struct._SIEGEWAR_TEAM[] SiegeWarAttack = new Struct._SIEGEWAR_TEAM[4];
            public Struct._SIEGEWAR_TEAM[] SiegeWarDefence = new Struct._SIEGEWAR_TEAM[9];

            public _PACKET_CLIENT_SERVER_SIEGEWAR_ARRANGE()
            {
                nID = _PACKET_CLIENT_SERVER_SIEGEWAR_ARRANGE_ID;
                // Fills all thirteen slots, four plus nine, with separate instances, so editing
                // one team never changes another.
                for (int i = 0; i < SiegeWarAttack.Length; ++i) SiegeWarAttack[i] = new Struct._SIEGEWAR_TEAM();
                for (int i = 0; i < SiegeWarDefence.Length; ++i) SiegeWarDefence[i] = new Struct._SIEGEWAR_TEAM();
            }
        }

        /// <summary>
        /// One slot number. The reply echoes nSlot and adds a _SIEGEWAR_STORAGE.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_SIEGEWAR_COLLECT
        {
            public int nID;
            public int nSlot;

            public _PACKET_CLIENT_SERVER_SIEGEWAR_COLLECT()
            {
                nID = _PACKET_CLIENT_SERVER_SIEGEWAR_COLLECT_ID;
            }
        }

        /// <summary>
        /// One type value after nID. The reply returns gold, jewel and a storage block.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_SIEGEWAR_HARVEST
        {
            public int nID;
            public int nType;

            public _PACKET_CLIENT_SERVER_SIEGEWAR_HARVEST()
            {
                nID = _PACKET_CLIENT_SERVER_SIEGEWAR_HARVEST_ID;
            }
        }

        /// <summary>
        /// Only an unsigned player id. The guild war search request adds nType after it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_SIEGEWAR_SEARCH
        {
            public int nID;
            public uint dwPlayerID;

            public _PACKET_CLIENT_SERVER_SIEGEWAR_SEARCH()
            {
                nID = _PACKET_CLIENT_SERVER_SIEGEWAR_SEARCH_ID;
            }
        }

        /// <summary>
        /// One skill id. The reply returns three _SIEGEWAR_SKILL slots plus gold and jewel.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_SIEGEWAR_SKILL
        {
            public int nID;
            public int nSkillID;

            public _PACKET_CLIENT_SERVER_SIEGEWAR_SKILL()
            {
                nID = _PACKET_CLIENT_SERVER_SIEGEWAR_SKILL_ID;
            }
        }

        /// <summary>
        /// Serial and skill combo id. The reply echoes both and adds nLevel and nSkillPoint.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_SKILLPOINT
        {
            public int nID;
            public int nSerial;
            public int nSkillComboID;

            public _PACKET_CLIENT_SERVER_SKILLPOINT()
            {
                nID = _PACKET_CLIENT_SERVER_SKILLPOINT_ID;
            }
        }

        /// <summary>
        /// One serial after nID. The reply returns the gold, cash and avatar block of the skill
        /// point purchase replies.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_SKILLPOINT_CLEAR
        {
            public int nID;
            public int nSerial;

            public _PACKET_CLIENT_SERVER_SKILLPOINT_CLEAR()
            {
                nID = _PACKET_CLIENT_SERVER_SKILLPOINT_CLEAR_ID;
            }
        }

        /// <summary>
        /// Serial and count. The reply holds only nReturnCode.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_SKILL_SLOT
        {
            public int nID;
            public int nSerial;
            public int nCount;

            public _PACKET_CLIENT_SERVER_SKILL_SLOT()
            {
                nID = _PACKET_CLIENT_SERVER_SKILL_SLOT_ID;
            }
        }

        /// <summary>
        /// An int state and the unsigned play key. The key type matches dwPlayKey in the game start
        /// reply and the game end request.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_STATE
        {
            public int nID;
            public int nState;
            public uint dwPlayKey;

            public _PACKET_CLIENT_SERVER_STATE()
            {
                nID = _PACKET_CLIENT_SERVER_STATE_ID;
            }
        }

        /// <summary>
        /// Monster serial, current item serial and replacement item serial. The reply echoes all
        /// three and appends nSlot.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_SWAP_MONSTER_ITEM
        {
            public int nID;
            public int nSerial;
            public int nItemSerial;
            public int nChangeItemSerial;

            public _PACKET_CLIENT_SERVER_SWAP_MONSTER_ITEM()
            {
                nID = _PACKET_CLIENT_SERVER_SWAP_MONSTER_ITEM_ID;
            }
        }

        /// <summary>
        /// One server id after nID.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_TERRITORY_CHANGE
        {
            public int nID;
            public int nServerID;

            public _PACKET_CLIENT_SERVER_TERRITORY_CHANGE()
            {
                nID = _PACKET_CLIENT_SERVER_TERRITORY_CHANGE_ID;
            }
        }

        /// <summary>
        /// Header-only. The reply returns twenty _TERRITORY slots.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_TERRITORY_LIST
        {
            public int nID;

            public _PACKET_CLIENT_SERVER_TERRITORY_LIST()
            {
                nID = _PACKET_CLIENT_SERVER_TERRITORY_LIST_ID;
            }
        }

        /// <summary>
        /// One index after nID. The SERVER_CLIENT class of the same suffix has the same two fields
        /// and no nReturnCode.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_TEST
        {
            public int nID;
            public int nIndex;

            public _PACKET_CLIENT_SERVER_TEST()
            {
                nID = _PACKET_CLIENT_SERVER_TEST_ID;
            }
        }

        /// <summary>
        /// Shop id, unsigned friend id, then a 512-byte and a 5120-byte buffer. At 5632 bytes of
        /// buffers, this is the largest fixed text space in this file.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_TEST_IAB
        {
            public int nID;
            public int nShopID;
            public uint dwFriendID;
            public byte[] szSignature = new byte[512];
            /// <summary>
            /// 5120 bytes, ten times the signature buffer. Content beyond this length cannot be
            /// stored without resizing and so changing the layout.
            /// </summary>
            public byte[] szPurchaseInfo = new byte[5120];

            public _PACKET_CLIENT_SERVER_TEST_IAB()
            {
                nID = _PACKET_CLIENT_SERVER_TEST_IAB_ID;
            }
        }

        /// <summary>
        /// One int after nID. The reply returns a three-slot count array.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_TIME_COMPENSATION_REQUEST
        {
            public int nID;
            public int nTimeCompensationList;

            public _PACKET_CLIENT_SERVER_TIME_COMPENSATION_REQUEST()
            {
                nID = _PACKET_CLIENT_SERVER_TIME_COMPENSATION_REQUEST_ID;
            }
        }

        /// <summary>
        /// Index and state after nID.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_TUTORIAL
        {
            public int nID;
            public int nIndex;
            public int nState;

            public _PACKET_CLIENT_SERVER_TUTORIAL()
            {
                nID = _PACKET_CLIENT_SERVER_TUTORIAL_ID;
            }
        }

        /// <summary>
        /// Header-only. TUTORIAL_MONSTER has the same four-byte shape.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_TUTORIAL_ITEM
        {
            public int nID;

            public _PACKET_CLIENT_SERVER_TUTORIAL_ITEM()
            {
                nID = _PACKET_CLIENT_SERVER_TUTORIAL_ITEM_ID;
            }
        }

        /// <summary>
        /// Header-only, the same as TUTORIAL_ITEM.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_TUTORIAL_MONSTER
        {
            public int nID;

            public _PACKET_CLIENT_SERVER_TUTORIAL_MONSTER()
            {
                nID = _PACKET_CLIENT_SERVER_TUTORIAL_MONSTER_ID;
            }
        }

        /// <summary>
        /// Same layout as EQUIP_MONSTER_ITEM. The replies are also alike, each returning nSlot.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_UNEQUIP_MONSTER_ITEM
        {
            public int nID;
            public int nSerial;
            public int nItemSerial;

            public _PACKET_CLIENT_SERVER_UNEQUIP_MONSTER_ITEM()
            {
                nID = _PACKET_CLIENT_SERVER_UNEQUIP_MONSTER_ITEM_ID;
            }
        }

        /// <summary>
        /// Same layout as EQUIP_SKILL.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_UNEQUIP_SKILL
        {
            public int nID;
            public int nSerial;
            public int nSkillComboID;
            public int nSlot;

            public _PACKET_CLIENT_SERVER_UNEQUIP_SKILL()
            {
                nID = _PACKET_CLIENT_SERVER_UNEQUIP_SKILL_ID;
            }
        }

        /// <summary>
        /// Header-only. The reply is nReturnCode alone.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_UNREGISTGUILD
        {
            public int nID;

            public _PACKET_CLIENT_SERVER_UNREGISTGUILD()
            {
                nID = _PACKET_CLIENT_SERVER_UNREGISTGUILD_ID;
            }
        }

        /// <summary>
        /// Same money-then-serial layout as COMPOSE_MONSTER_ITEM.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_UPGRADE_MONSTER_ITEM
        {
            public int nID;
            public Enum.eMONEYTYPE eMoneyType;
            public int nItemSerial;

            public _PACKET_CLIENT_SERVER_UPGRADE_MONSTER_ITEM()
            {
                nID = _PACKET_CLIENT_SERVER_UPGRADE_MONSTER_ITEM_ID;
            }
        }

        /// <summary>
        /// Market type, 65-byte version buffer, auth type, then two 1024-byte buffers. Each enum
        /// field occupies its underlying type's size, so changing either enum's underlying type
        /// shifts the buffers after it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_CLIENT_SERVER_VERSION_2
        {
            public int nID;
            public Enum.eMARKETTYPE eMarketType;
            public byte[] szVersion = new byte[65];
            public Enum.eAUTHTYPE eAuthType;
            public byte[] szAccountID = new byte[1024];
            public byte[] szSignedKey = new byte[1024];

            public _PACKET_CLIENT_SERVER_VERSION_2()
            {
                nID = _PACKET_CLIENT_SERVER_VERSION_2_ID;
            }
        }

        /// <summary>
        /// A chat type and a 1025-byte message. This is _PACKET_SERVER_CLIENT_CHAT_BROADCAST
        /// without the nickname buffer, and it has neither prefix in its name.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_NOTICE
        {
            public int nID;
            public Enum.eCHATTYPE eChatType;
            public byte[] szMessage = new byte[1025];

            public _PACKET_NOTICE()
            {
                nID = _PACKET_NOTICE_ID;
            }
        }

        /// <summary>
        /// nReturnCode and one _CHANNEL_PLAYER. The element type matches the load reply's array, so
        /// one entry can be stored into that array.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_AGORA_JOIN
        {
            public int nID;
            public int nReturnCode;
            public Struct._CHANNEL_PLAYER ChannelPlayer = new Struct._CHANNEL_PLAYER();

            public _PACKET_SERVER_CLIENT_AGORA_JOIN()
            {
                nID = _PACKET_SERVER_CLIENT_AGORA_JOIN_ID;
            }
        }

        /// <summary>
        /// Eight bytes: nID and nReturnCode only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_ALLOWGUILD
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_ALLOWGUILD()
            {
                nID = _PACKET_SERVER_CLIENT_ALLOWGUILD_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_ARENA_REWARD
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_ARENA_REWARD()
            {
                nID = _PACKET_SERVER_CLIENT_ARENA_REWARD_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_ATTENDGUILD
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_ATTENDGUILD()
            {
                nID = _PACKET_SERVER_CLIENT_ATTENDGUILD_ID;
            }
        }

        /// <summary>
        /// Echoes nBookID and returns three balances in the order cash, gold, social.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_BOOK
        {
            public int nID;
            public int nReturnCode;
            public int nBookID;
            public int nCash;
            public int nGold;
            public int nSocial;

            public _PACKET_SERVER_CLIENT_BOOK()
            {
                nID = _PACKET_SERVER_CLIENT_BOOK_ID;
            }
        }

        /// <summary>
        /// The same three balances in the same order as the BOOK reply, but with no book id, since
        /// the request sent fifty.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_BOOK_ARRAY
        {
            public int nID;
            public int nReturnCode;
            public int nCash;
            public int nGold;
            public int nSocial;

            public _PACKET_SERVER_CLIENT_BOOK_ARRAY()
            {
                nID = _PACKET_SERVER_CLIENT_BOOK_ARRAY_ID;
            }
        }

        /// <summary>
        /// A bare nID with no nReturnCode.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_BROADCAST_SYNC
        {
            public int nID;

            public _PACKET_SERVER_CLIENT_BROADCAST_SYNC()
            {
                nID = _PACKET_SERVER_CLIENT_BROADCAST_SYNC_ID;
            }
        }

        /// <summary>
        /// nGold before nCash, the reverse of the cash-first BOOK replies. The BUY_SKILLPOINT2 and
        /// SKILLPOINT_CLEAR replies share this exact layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_BUY_SKILLPOINT
        {
            public int nID;
            public int nReturnCode;
            public int nGold;
            public int nCash;
            /// <summary>
            /// Created inline, so a new reply holds its own avatar instance ready to be filled.
            /// </summary>
            public Struct._AVATAR_DATA AvatarData = new Struct._AVATAR_DATA();

            public _PACKET_SERVER_CLIENT_BUY_SKILLPOINT()
            {
                nID = _PACKET_SERVER_CLIENT_BUY_SKILLPOINT_ID;
            }
        }

        /// <summary>
        /// Identical in layout to the BUY_SKILLPOINT reply.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_BUY_SKILLPOINT2
        {
            public int nID;
            public int nReturnCode;
            public int nGold;
            public int nCash;
            public Struct._AVATAR_DATA AvatarData = new Struct._AVATAR_DATA();

            public _PACKET_SERVER_CLIENT_BUY_SKILLPOINT2()
            {
                nID = _PACKET_SERVER_CLIENT_BUY_SKILLPOINT2_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_BUY_TEAM
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_BUY_TEAM()
            {
                nID = _PACKET_SERVER_CLIENT_BUY_TEAM_ID;
            }
        }

        /// <summary>
        /// Result code plus a nested _TEAM_DATA.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_CHALLENGE_MODE
        {
            public int nID;
            public int nReturnCode;
            public Struct._TEAM_DATA TeamData = new Struct._TEAM_DATA();

            public _PACKET_SERVER_CLIENT_CHALLENGE_MODE()
            {
                nID = _PACKET_SERVER_CLIENT_CHALLENGE_MODE_ID;
            }
        }

        /// <summary>
        /// Result code only. _PACKET_SERVER_CLIENT_STAGE_RANK carries the rank figures.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_CHANGE_STAGE_RANK
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_CHANGE_STAGE_RANK()
            {
                nID = _PACKET_SERVER_CLIENT_CHANGE_STAGE_RANK_ID;
            }
        }

        /// <summary>
        /// Result code, then a channel id and a server id.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_CHANNEL
        {
            public int nID;
            public int nReturnCode;
            public int nChannelID;
            public int nServerID;

            public _PACKET_SERVER_CLIENT_CHANNEL()
            {
                nID = _PACKET_SERVER_CLIENT_CHANNEL_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_CHANNEL_EXIT
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_CHANNEL_EXIT()
            {
                nID = _PACKET_SERVER_CLIENT_CHANNEL_EXIT_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_CHANNEL_JOIN
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_CHANNEL_JOIN()
            {
                nID = _PACKET_SERVER_CLIENT_CHANNEL_JOIN_ID;
            }
        }

        /// <summary>
        /// No nReturnCode. A chat type, a 25-byte nickname and a 1025-byte message, so it is
        /// _PACKET_NOTICE with a name buffer inserted.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_CHAT_BROADCAST
        {
            public int nID;
            public Enum.eCHATTYPE eChatType;
            public byte[] szNickName = new byte[25];
            public byte[] szMessage = new byte[1025];

            public _PACKET_SERVER_CLIENT_CHAT_BROADCAST()
            {
                nID = _PACKET_SERVER_CLIENT_CHAT_BROADCAST_ID;
            }
        }

        /// <summary>
        /// Result code only. The message text itself travels in the broadcast class.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_CHAT_MESSAGE
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_CHAT_MESSAGE()
            {
                nID = _PACKET_SERVER_CLIENT_CHAT_MESSAGE_ID;
            }
        }

        /// <summary>
        /// Balances and counters first, then two- and three-int arrays, an avatar, then fixed
        /// arrays of 2 monsters and 10 each of items, materials and reward entries.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACEKT_SERVER_CLIENT_CLEARTICKET
        {
            public int nID;
            public int nReturnCode;
            public int nGold;
            public int nTicket;
            public int nTicketMax;
            public int nTodayUseClearTicket;
            /// <summary>
            /// Two slots, the same length as nCommuneReward in the game end reply.
            /// </summary>
            public int[] nCommuneReward = new int[2];
            /// <summary>
            /// One-dimensional with three slots, as in the dungeon kill reply, while the game end
            /// reply uses a 4×3 block under the same name.
            /// </summary>
            public int[] nTotalExp = new int[3];
            public int nTotalGold;
            public Struct._AVATAR_DATA AvatarData = new Struct._AVATAR_DATA();
            public Struct._MONSTER_DATA[] MonsterData = new Struct._MONSTER_DATA[2];
            public Struct._ITEM_DATA[] ItemData = new Struct._ITEM_DATA[10];
            public Struct._MATERIAL_DATA[] MaterialData = new Struct._MATERIAL_DATA[10];
            public Struct._CLEARTICKET_DATA[] RewardData = new Struct._CLEARTICKET_DATA[10];

            public _PACEKT_SERVER_CLIENT_CLEARTICKET()
            {
                nID = _PACKET_SERVER_CLIENT_CLEARTICKET_ID;
                // Allocates 2 + 10 + 10 + 10 = 32 element instances per new reply, so every slot
                // holds its own instance instead of the array's default value.
                for (int i = 0; i < MonsterData.Length; ++i) MonsterData[i] = new Struct._MONSTER_DATA();
                for (int i = 0; i < ItemData.Length; ++i) ItemData[i] = new Struct._ITEM_DATA();
                for (int i = 0; i < MaterialData.Length; ++i) MaterialData[i] = new Struct._MATERIAL_DATA();
                for (int i = 0; i < RewardData.Length; ++i) RewardData[i] = new Struct._CLEARTICKET_DATA();
            }
        }

        /// <summary>
        /// Carries nErrorCode where most replies carry nReturnCode.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_CLOSE
        {
            public int nID;
            public int nErrorCode;

            public _PACKET_SERVER_CLIENT_CLOSE()
            {
                nID = _PACKET_SERVER_CLIENT_CLOSE_ID;
            }
        }

        /// <summary>
        /// Same layout as the GOTO_LOBBY, LOGIN_2 and REFRESH replies: result code then _USER_DATA.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_COMMAND
        {
            public int nID;
            public int nReturnCode;
            public Struct._USER_DATA UserData = new Struct._USER_DATA();

            public _PACKET_SERVER_CLIENT_COMMAND()
            {
                nID = _PACKET_SERVER_CLIENT_COMMAND_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_COMPOSE_MONSTER_ITEM
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_COMPOSE_MONSTER_ITEM()
            {
                nID = _PACKET_SERVER_CLIENT_COMPOSE_MONSTER_ITEM_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_COSTUME_STEP
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_COSTUME_STEP()
            {
                nID = _PACKET_SERVER_CLIENT_COSTUME_STEP_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_DELEGATEGUILD
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_DELEGATEGUILD()
            {
                nID = _PACKET_SERVER_CLIENT_DELEGATEGUILD_ID;
            }
        }

        /// <summary>
        /// Result code, unsigned player id and item id.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_DUNGEON_BOSS_ITEM
        {
            public int nID;
            public int nReturnCode;
            public uint dwPlayerID;
            public int nItemID;

            public _PACKET_SERVER_CLIENT_DUNGEON_BOSS_ITEM()
            {
                nID = _PACKET_SERVER_CLIENT_DUNGEON_BOSS_ITEM_ID;
            }
        }

        /// <summary>
        /// Echoes the dungeon id as an unsigned value and nObserve, and adds nBattleID in between.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_DUNGEON_ENTER
        {
            public int nID;
            public int nReturnCode;
            public uint nDungeonID;
            public int nBattleID;
            public int nObserve;

            public _PACKET_SERVER_CLIENT_DUNGEON_ENTER()
            {
                nID = _PACKET_SERVER_CLIENT_DUNGEON_ENTER_ID;
            }
        }

        /// <summary>
        /// No nReturnCode. It carries one _DUNGEON_PLAYER and one _MULTIPLAY_PLAYER_DATA, the
        /// element types of the two ten-slot arrays in the dungeon load reply.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_DUNGEON_JOIN
        {
            public int nID;
            public Struct._DUNGEON_PLAYER DungeonPlayer = new Struct._DUNGEON_PLAYER();
            public Struct._MULTIPLAY_PLAYER_DATA MultiPlayerData = new Struct._MULTIPLAY_PLAYER_DATA();

            public _PACKET_SERVER_CLIENT_DUNGEON_JOIN()
            {
                nID = _PACKET_SERVER_CLIENT_DUNGEON_JOIN_ID;
            }
        }

        /// <summary>
        /// Result code, unsigned player id, enemy id, a three-slot exp array and three ints.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_DUNGEON_KILL_ENEMY
        {
            public int nID;
            public int nReturnCode;
            public uint dwPlayerID;
            public int nEnemyID;
            /// <summary>
            /// Three slots, zeroed at creation like every int array here.
            /// </summary>
            public int[] nTotalExp = new int[3];
            public int nGold;
            public int nDungeonExp;
            public int nDungeonGold;

            public _PACKET_SERVER_CLIENT_DUNGEON_KILL_ENEMY()
            {
                nID = _PACKET_SERVER_CLIENT_DUNGEON_KILL_ENEMY_ID;
            }
        }

        /// <summary>
        /// Only the two 25-byte name buffers, with neither player id nor return code.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_DUNGEON_KILL_PLAYER
        {
            public int nID;
            public byte[] szNickName = new byte[25];
            public byte[] szDeadNickName = new byte[25];

            public _PACKET_SERVER_CLIENT_DUNGEON_KILL_PLAYER()
            {
                nID = _PACKET_SERVER_CLIENT_DUNGEON_KILL_PLAYER_ID;
            }
        }

        /// <summary>
        /// Result code, dungeon id, then 60 enemies, 10 players and 10 player data entries.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_DUNGEON_LOAD
        {
            public int nID;
            public int nReturnCode;
            public int nDungeonID;
            public Struct._DUNGEON_ENEMY[] DungeonEnemy = new Struct._DUNGEON_ENEMY[60];
            public Struct._DUNGEON_PLAYER[] DungeonPlayer = new Struct._DUNGEON_PLAYER[10];
            public Struct._MULTIPLAY_PLAYER_DATA[] MultiPlayerData = new Struct._MULTIPLAY_PLAYER_DATA[10];

            public _PACKET_SERVER_CLIENT_DUNGEON_LOAD()
            {
                nID = _PACKET_SERVER_CLIENT_DUNGEON_LOAD_ID;
                // These loops create 60 + 10 + 10 = 80 objects each time the class is constructed,
                // one per slot.
                for (int i = 0; i < DungeonEnemy.Length; ++i) DungeonEnemy[i] = new Struct._DUNGEON_ENEMY();
                for (int i = 0; i < DungeonPlayer.Length; ++i) DungeonPlayer[i] = new Struct._DUNGEON_PLAYER();
                for (int i = 0; i < MultiPlayerData.Length; ++i) MultiPlayerData[i] = new Struct._MULTIPLAY_PLAYER_DATA();
            }
        }

        /// <summary>
        /// nID and an unsigned player id. DUNGEON_OUT and MULTIPLAY_DISCONNECT have this same
        /// shape.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_DUNGEON_MASTER
        {
            public int nID;
            public uint dwPlayerID;

            public _PACKET_SERVER_CLIENT_DUNGEON_MASTER()
            {
                nID = _PACKET_SERVER_CLIENT_DUNGEON_MASTER_ID;
            }
        }

        /// <summary>
        /// Same layout as DUNGEON_MASTER.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_DUNGEON_OUT
        {
            public int nID;
            public uint dwPlayerID;

            public _PACKET_SERVER_CLIENT_DUNGEON_OUT()
            {
                nID = _PACKET_SERVER_CLIENT_DUNGEON_OUT_ID;
            }
        }

        /// <summary>
        /// No return code. It carries a single _DUNGEON_ENEMY, the element type of the load reply's
        /// sixty-slot array.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_DUNGEON_RESPAWN
        {
            public int nID;
            public Struct._DUNGEON_ENEMY DungeonEnemy = new Struct._DUNGEON_ENEMY();

            public _PACKET_SERVER_CLIENT_DUNGEON_RESPAWN()
            {
                nID = _PACKET_SERVER_CLIENT_DUNGEON_RESPAWN_ID;
            }
        }

        /// <summary>
        /// Result code and ten _DUNGEON_SCORE slots.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_DUNGEON_SCORE
        {
            public int nID;
            public int nReturnCode;
            public Struct._DUNGEON_SCORE[] DungeonScore = new Struct._DUNGEON_SCORE[10];

            public _PACKET_SERVER_CLIENT_DUNGEON_SCORE()
            {
                nID = _PACKET_SERVER_CLIENT_DUNGEON_SCORE_ID;
                // Gives each of the ten score slots its own instance.
                for (int i = 0; i < DungeonScore.Length; ++i) DungeonScore[i] = new Struct._DUNGEON_SCORE();
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_ENCHANT_MONSTER_ITEM
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_ENCHANT_MONSTER_ITEM()
            {
                nID = _PACKET_SERVER_CLIENT_ENCHANT_MONSTER_ITEM_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_ENTER_AGORA
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_ENTER_AGORA()
            {
                nID = _PACKET_SERVER_CLIENT_ENTER_AGORA_ID;
            }
        }

        /// <summary>
        /// Echoes both serials and adds nSlot. The UNEQUIP reply has the same layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_EQUIP_MONSTER_ITEM
        {
            public int nID;
            public int nReturnCode;
            public int nSerial;
            public int nItemSerial;
            public int nSlot;

            public _PACKET_SERVER_CLIENT_EQUIP_MONSTER_ITEM()
            {
                nID = _PACKET_SERVER_CLIENT_EQUIP_MONSTER_ITEM_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_EQUIP_SKILL
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_EQUIP_SKILL()
            {
                nID = _PACKET_SERVER_CLIENT_EQUIP_SKILL_ID;
            }
        }

        /// <summary>
        /// A Table._TABLE_EVENT_CASH row between nReturnCode and two trailing ints, so the row's
        /// size sets the offset of nEventCashID.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_EVENT_CASH
        {
            public int nID;
            public int nReturnCode;
            public Table._TABLE_EVENT_CASH EventCash = new Table._TABLE_EVENT_CASH();
            public int nEventCashID;
            public int nCount;

            public _PACKET_SERVER_CLIENT_EVENT_CASH()
            {
                nID = _PACKET_SERVER_CLIENT_EVENT_CASH_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_EVENT_CASH_REQUEST
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_EVENT_CASH_REQUEST()
            {
                nID = _PACKET_SERVER_CLIENT_EVENT_CASH_REQUEST_ID;
            }
        }

        /// <summary>
        /// Result code plus one _EVENT_STAGE.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_EVENT_STAGE_DATA
        {
            public int nID;
            public int nReturnCode;
            public Struct._EVENT_STAGE EventStage = new Struct._EVENT_STAGE();

            public _PACKET_SERVER_CLIENT_EVENT_STAGE_DATA()
            {
                nID = _PACKET_SERVER_CLIENT_EVENT_STAGE_DATA_ID;
            }
        }

        /// <summary>
        /// Result code plus one eEVENTTIME value.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_EVENT_TIME
        {
            public int nID;
            public int nReturnCode;
            public Enum.eEVENTTIME eEventTime;

            public _PACKET_SERVER_CLIENT_EVENT_TIME()
            {
                nID = _PACKET_SERVER_CLIENT_EVENT_TIME_ID;
            }
        }

        /// <summary>
        /// Result code only. The COMPLETE and NOW replies have the same layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_FORMATION_UPGRADE
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_FORMATION_UPGRADE()
            {
                nID = _PACKET_SERVER_CLIENT_FORMATION_UPGRADE_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_FORMATION_UPGRADE_COMPLETE
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_FORMATION_UPGRADE_COMPLETE()
            {
                nID = _PACKET_SERVER_CLIENT_FORMATION_UPGRADE_COMPLETE_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_FORMATION_UPGRADE_NOW
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_FORMATION_UPGRADE_NOW()
            {
                nID = _PACKET_SERVER_CLIENT_FORMATION_UPGRADE_NOW_ID;
            }
        }

        /// <summary>
        /// The largest flat reply here: results, rewards, a 4×3 exp block, six multiplay score
        /// slots, arena figures and siege figures.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_GAME_END
        {
            public int nID;
            public int nReturnCode;
            public int nStageID;
            public int nClearTime;
            /// <summary>
            /// A rectangular 4×3 array, twelve ints. C# stores it row-major, so element [2,1] is
            /// the eighth int, at index 2×3+1 = 7.
            /// </summary>
            public int[,] nTotalExp = new int[4,3];
            public int nGold;
            public int[] nCommuneReward = new int[2];
            public uint dwFriendID;
            public int nDropCount;
            public int nRewardCount;
            public int nVIPGold;
            public int nDropGold;
            public int nGuildGold;
            /// <summary>
            /// Six slots, the same count as the multiplay start and update arrays, so index i in
            /// each can refer to the same player slot.
            /// </summary>
            public Struct._MULTIPLAY_SCORE[] MultiPlayScore = new Struct._MULTIPLAY_SCORE[6];
            public int nArenaPoint;
            public int nArenaPointReward;
            public int nJoinCount;
            public int nJoinCountReward;
            public int nVictoriesCount;
            public int nVictoriesCountReward;
            public int nSiegeGold;
            public int nSiegeJewel;
            public int nToken;

            public _PACKET_SERVER_CLIENT_GAME_END()
            {
                nID = _PACKET_SERVER_CLIENT_GAME_END_ID;
                // Fills the six score slots with separate instances.
                for (int i = 0; i < MultiPlayScore.Length; ++i) MultiPlayScore[i] = new Struct._MULTIPLAY_SCORE();
            }
        }

        /// <summary>
        /// Result code, nCash and a _LIMIT_DATA. The GAME_REWARD reply is identical.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_GAME_RETRY
        {
            public int nID;
            public int nReturnCode;
            public int nCash;
            public Struct._LIMIT_DATA LimitData = new Struct._LIMIT_DATA();

            public _PACKET_SERVER_CLIENT_GAME_RETRY()
            {
                nID = _PACKET_SERVER_CLIENT_GAME_RETRY_ID;
            }
        }

        /// <summary>
        /// Same layout as the GAME_RETRY reply.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_GAME_REWARD
        {
            public int nID;
            public int nReturnCode;
            public int nCash;
            public Struct._LIMIT_DATA LimitData = new Struct._LIMIT_DATA();

            public _PACKET_SERVER_CLIENT_GAME_REWARD()
            {
                nID = _PACKET_SERVER_CLIENT_GAME_REWARD_ID;
            }
        }

        /// <summary>
        /// Result code, play key, stage, ticket, utilities and friend id. Then a single boss drop,
        /// 4 drops, 3 rewards and twenty guild skill values.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_GAME_START
        {
            public int nID;
            public int nReturnCode;
            public uint dwPlayKey;
            public int nStageID;
            public int nTicket;
            public int[] nUseUtility = new int[3];
            public uint dwFriendID;
            /// <summary>
            /// A single _REWARD created inline. The drop and reward arrays that follow are filled
            /// in the constructor instead.
            /// </summary>
            public Struct._REWARD BossDropItem = new Struct._REWARD();
            public Struct._REWARD[] DropItem = new Struct._REWARD[4];
            public Struct._REWARD[] Reward = new Struct._REWARD[3];
            /// <summary>
            /// Twenty ints, zeroed on creation, so they need no filling loop.
            /// </summary>
            public int[] nGuildSkillValue = new int[20];

            public _PACKET_SERVER_CLIENT_GAME_START()
            {
                nID = _PACKET_SERVER_CLIENT_GAME_START_ID;
                // Creates 4 + 3 = 7 _REWARD instances. Together with BossDropItem, each reply
                // holds eight.
                for (int i = 0; i < DropItem.Length; ++i) DropItem[i] = new Struct._REWARD();
                for (int i = 0; i < Reward.Length; ++i) Reward[i] = new Struct._REWARD();
            }
        }

        /// <summary>
        /// Result code and _USER_DATA, the shape shared with the login, command and refresh
        /// replies.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_GOTO_LOBBY
        {
            public int nID;
            public int nReturnCode;
            public Struct._USER_DATA UserData = new Struct._USER_DATA();

            public _PACKET_SERVER_CLIENT_GOTO_LOBBY()
            {
                nID = _PACKET_SERVER_CLIENT_GOTO_LOBBY_ID;
            }
        }

        /// <summary>
        /// Result code and four _GUILDWAR_BUFF slots. The GIVE_TOKEN reply has the same layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_GUILDWAR_BUFF_REGIST
        {
            public int nID;
            public int nReturnCode;
            public Struct._GUILDWAR_BUFF[] GuildWarBuff = new Struct._GUILDWAR_BUFF[4];

            public _PACKET_SERVER_CLIENT_GUILDWAR_BUFF_REGIST()
            {
                nID = _PACKET_SERVER_CLIENT_GUILDWAR_BUFF_REGIST_ID;
                for (int i = 0; i < GuildWarBuff.Length; ++i) GuildWarBuff[i] = new Struct._GUILDWAR_BUFF();
            }
        }

        /// <summary>
        /// Same layout as the BUFF_REGIST reply.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_GUILDWAR_GIVE_TOKEN
        {
            public int nID;
            public int nReturnCode;
            public Struct._GUILDWAR_BUFF[] GuildWarBuff = new Struct._GUILDWAR_BUFF[4];

            public _PACKET_SERVER_CLIENT_GUILDWAR_GIVE_TOKEN()
            {
                nID = _PACKET_SERVER_CLIENT_GUILDWAR_GIVE_TOKEN_ID;
                for (int i = 0; i < GuildWarBuff.Length; ++i) GuildWarBuff[i] = new Struct._GUILDWAR_BUFF();
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_GUILDWAR_REWARD
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_GUILDWAR_REWARD()
            {
                nID = _PACKET_SERVER_CLIENT_GUILDWAR_REWARD_ID;
            }
        }

        /// <summary>
        /// Echoes nType after the result code and adds a _GUILDWAR_PLAYER.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_GUILDWAR_SEARCH
        {
            public int nID;
            public int nReturnCode;
            public int nType;
            public Struct._GUILDWAR_PLAYER GuildWarPlayer = new Struct._GUILDWAR_PLAYER();

            public _PACKET_SERVER_CLIENT_GUILDWAR_SEARCH()
            {
                nID = _PACKET_SERVER_CLIENT_GUILDWAR_SEARCH_ID;
            }
        }

        /// <summary>
        /// Result code only. The team arrays travel only in the request.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_GUILD_WAR_SET_TEAM
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_GUILD_WAR_SET_TEAM()
            {
                nID = _PACKET_SERVER_CLIENT_GUILD_WAR_SET_TEAM_ID;
            }
        }

        /// <summary>
        /// Twelve ints, 48 bytes: nID, result code, four balances and six timer values.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_HEART_BEAT_2
        {
            public int nID;
            public int nReturnCode;
            public int nCash;
            public int nGold;
            public int nTicket;
            public int nSocial;
            public int nTicketTime;
            public int nExpTime;
            public int nFreeTime_Item;
            public int nFreeTime_Monster;
            public int nRouletteTime;
            public int nEventCashTime;

            public _PACKET_SERVER_CLIENT_HEART_BEAT_2()
            {
                nID = _PACKET_SERVER_CLIENT_HEART_BEAT_2_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_JOINGUILD
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_JOINGUILD()
            {
                nID = _PACKET_SERVER_CLIENT_JOINGUILD_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_KICKOUTGUILD
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_KICKOUTGUILD()
            {
                nID = _PACKET_SERVER_CLIENT_KICKOUTGUILD_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_LEVEL_GUILD
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_LEVEL_GUILD()
            {
                nID = _PACKET_SERVER_CLIENT_LEVEL_GUILD_ID;
            }
        }

        /// <summary>
        /// Result code plus one _CHANNEL_PLAYER slot for each of Define.MAX_CHANNEL_PLAYER.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_LOAD_AGORA
        {
            public int nID;
            public int nReturnCode;
            /// <summary>
            /// The length follows Define.MAX_CHANNEL_PLAYER, so changing that constant changes this
            /// packet's slot count and how many instances the constructor creates.
            /// </summary>
            public Struct._CHANNEL_PLAYER[] ChannelPlayer = new Struct._CHANNEL_PLAYER[Define.MAX_CHANNEL_PLAYER];

            public _PACKET_SERVER_CLIENT_LOAD_AGORA()
            {
                nID = _PACKET_SERVER_CLIENT_LOAD_AGORA_ID;
                for (int i = 0; i < ChannelPlayer.Length; ++i) ChannelPlayer[i] = new Struct._CHANNEL_PLAYER();
            }
        }

        /// <summary>
        /// Result code and _USER_DATA, like the command, lobby and refresh replies.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_LOGIN_2
        {
            public int nID;
            public int nReturnCode;
            public Struct._USER_DATA UserData = new Struct._USER_DATA();

            public _PACKET_SERVER_CLIENT_LOGIN_2()
            {
                nID = _PACKET_SERVER_CLIENT_LOGIN_2_ID;
            }
        }

        /// <summary>
        /// A bare nID, with no return code.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_MASTER_BEAT
        {
            public int nID;

            public _PACKET_SERVER_CLIENT_MASTER_BEAT()
            {
                nID = _PACKET_SERVER_CLIENT_MASTER_BEAT_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_MODIFY_GUILD
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_MODIFY_GUILD()
            {
                nID = _PACKET_SERVER_CLIENT_MODIFY_GUILD_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_MONSTER_ITEM_LOCK
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_MONSTER_ITEM_LOCK()
            {
                nID = _PACKET_SERVER_CLIENT_MONSTER_ITEM_LOCK_ID;
            }
        }

        /// <summary>
        /// nAllow precedes nStageID here, while the request puts nStageID first, so the two cannot
        /// be mapped by position.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_MULTIPLAY_ALLOW
        {
            public int nID;
            public int nReturnCode;
            public int nAllow;
            public int nStageID;
            public int nInviteFlag;

            public _PACKET_SERVER_CLIENT_MULTIPLAY_ALLOW()
            {
                nID = _PACKET_SERVER_CLIENT_MULTIPLAY_ALLOW_ID;
            }
        }

        /// <summary>
        /// Result code plus a nested _ARENA_DATA.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_MULTIPLAY_ARENA
        {
            public int nID;
            public int nReturnCode;
            public Struct._ARENA_DATA ArenaData = new Struct._ARENA_DATA();

            public _PACKET_SERVER_CLIENT_MULTIPLAY_ARENA()
            {
                nID = _PACKET_SERVER_CLIENT_MULTIPLAY_ARENA_ID;
            }
        }

        /// <summary>
        /// Result code plus nGold.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_MULTIPLAY_AUTO_MATCH
        {
            public int nID;
            public int nReturnCode;
            public int nGold;

            public _PACKET_SERVER_CLIENT_MULTIPLAY_AUTO_MATCH()
            {
                nID = _PACKET_SERVER_CLIENT_MULTIPLAY_AUTO_MATCH_ID;
            }
        }

        /// <summary>
        /// Same nID-plus-player-id shape as DUNGEON_MASTER and DUNGEON_OUT.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_MULTIPLAY_DISCONNECT
        {
            public int nID;
            public uint dwPlayerID;

            public _PACKET_SERVER_CLIENT_MULTIPLAY_DISCONNECT()
            {
                nID = _PACKET_SERVER_CLIENT_MULTIPLAY_DISCONNECT_ID;
            }
        }

        /// <summary>
        /// Result code, unsigned player id, a 25-byte nickname, then nStageID. Pack = 1 inserts no
        /// padding after the odd-sized name, so nothing realigns nStageID.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_MULTIPLAY_INVITE
        {
            public int nID;
            public int nReturnCode;
            public uint dwPlayerID;
            public byte[] szNickName = new byte[25];
            public int nStageID;

            public _PACKET_SERVER_CLIENT_MULTIPLAY_INVITE()
            {
                nID = _PACKET_SERVER_CLIENT_MULTIPLAY_INVITE_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_MULTIPLAY_INVITE_FRIEND
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_MULTIPLAY_INVITE_FRIEND()
            {
                nID = _PACKET_SERVER_CLIENT_MULTIPLAY_INVITE_FRIEND_ID;
            }
        }

        /// <summary>
        /// Result code plus nStageID.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_MULTIPLAY_JOIN
        {
            public int nID;
            public int nReturnCode;
            public int nStageID;

            public _PACKET_SERVER_CLIENT_MULTIPLAY_JOIN()
            {
                nID = _PACKET_SERVER_CLIENT_MULTIPLAY_JOIN_ID;
            }
        }

        /// <summary>
        /// Result code, then a player id and a host id, both unsigned.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_MULTIPLAY_KICKOUT
        {
            public int nID;
            public int nReturnCode;
            public uint dwPlayerID;
            public uint dwHostID;

            public _PACKET_SERVER_CLIENT_MULTIPLAY_KICKOUT()
            {
                nID = _PACKET_SERVER_CLIENT_MULTIPLAY_KICKOUT_ID;
            }
        }

        /// <summary>
        /// Result code followed by the same two unsigned ids the request sent.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_MULTIPLAY_KILL
        {
            public int nID;
            public int nReturnCode;
            public uint dwPlayerID;
            public uint dwDeadPlayerID;

            public _PACKET_SERVER_CLIENT_MULTIPLAY_KILL()
            {
                nID = _PACKET_SERVER_CLIENT_MULTIPLAY_KILL_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_MULTIPLAY_LOAD
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_MULTIPLAY_LOAD()
            {
                nID = _PACKET_SERVER_CLIENT_MULTIPLAY_LOAD_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_MULTIPLAY_LOADLIST
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_MULTIPLAY_LOADLIST()
            {
                nID = _PACKET_SERVER_CLIENT_MULTIPLAY_LOADLIST_ID;
            }
        }

        /// <summary>
        /// Result code, then nStageID, nGold and dwPlayerID. nGold sits between the two fields
        /// echoed from the request.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_MULTIPLAY_MATCH
        {
            public int nID;
            public int nReturnCode;
            public int nStageID;
            public int nGold;
            public uint dwPlayerID;

            public _PACKET_SERVER_CLIENT_MULTIPLAY_MATCH()
            {
                nID = _PACKET_SERVER_CLIENT_MULTIPLAY_MATCH_ID;
            }
        }

        /// <summary>
        /// Result code plus a three-slot utility array.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_MULTIPLAY_READY
        {
            public int nID;
            public int nReturnCode;
            public int[] nUseUtility = new int[3];

            public _PACKET_SERVER_CLIENT_MULTIPLAY_READY()
            {
                nID = _PACKET_SERVER_CLIENT_MULTIPLAY_READY_ID;
            }
        }

        /// <summary>
        /// Result code only. The per-player scores travel in the game end reply.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_MULTIPLAY_SCORE
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_MULTIPLAY_SCORE()
            {
                nID = _PACKET_SERVER_CLIENT_MULTIPLAY_SCORE_ID;
            }
        }

        /// <summary>
        /// Result code, stage id, then six _MULTIPLAY_PLAYER and six _MULTIPLAY_PLAYER_DATA slots.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_MULTIPLAY_START
        {
            public int nID;
            public int nReturnCode;
            public int nStageID;
            public Struct._MULTIPLAY_PLAYER[] MultiPlayer = new Struct._MULTIPLAY_PLAYER[6];
            public Struct._MULTIPLAY_PLAYER_DATA[] MultiPlayerData = new Struct._MULTIPLAY_PLAYER_DATA[6];

            public _PACKET_SERVER_CLIENT_MULTIPLAY_START()
            {
                nID = _PACKET_SERVER_CLIENT_MULTIPLAY_START_ID;
                // Creates twelve instances, six per array, one for each slot.
                for (int i = 0; i < MultiPlayer.Length; ++i) MultiPlayer[i] = new Struct._MULTIPLAY_PLAYER();
                for (int i = 0; i < MultiPlayerData.Length; ++i) MultiPlayerData[i] = new Struct._MULTIPLAY_PLAYER_DATA();
            }
        }

        /// <summary>
        /// Result code, stage id, a 9-byte party code matching the join request's buffer, then six
        /// player slots.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_MULTIPLAY_UPDATE
        {
            public int nID;
            public int nReturnCode;
            public int nStageID;
            public byte[] szPartyCode = new byte[9];
            public Struct._MULTIPLAY_PLAYER[] MultiPlayer = new Struct._MULTIPLAY_PLAYER[6];

            public _PACKET_SERVER_CLIENT_MULTIPLAY_UPDATE()
            {
                nID = _PACKET_SERVER_CLIENT_MULTIPLAY_UPDATE_ID;
                for (int i = 0; i < MultiPlayer.Length; ++i) MultiPlayer[i] = new Struct._MULTIPLAY_PLAYER();
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_MULTIPLAY_WAIT
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_MULTIPLAY_WAIT()
            {
                nID = _PACKET_SERVER_CLIENT_MULTIPLAY_WAIT_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_MULTIPLAY_WAIT_CANCEL
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_MULTIPLAY_WAIT_CANCEL()
            {
                nID = _PACKET_SERVER_CLIENT_MULTIPLAY_WAIT_CANCEL_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_OPTION
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_OPTION()
            {
                nID = _PACKET_SERVER_CLIENT_OPTION_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_QUEST
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_QUEST()
            {
                nID = _PACKET_SERVER_CLIENT_QUEST_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_QUEST_NOTIFICATION
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_QUEST_NOTIFICATION()
            {
                nID = _PACKET_SERVER_CLIENT_QUEST_NOTIFICATION_ID;
            }
        }

        /// <summary>
        /// Six balance ints after the result code, ordered cash, gold, social, jewel, ticket, VIP
        /// point.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_QUEST_REWARD
        {
            public int nID;
            public int nReturnCode;
            public int nCash;
            public int nGold;
            public int nSocial;
            public int nJewel;
            public int nTicket;
            public int nVipPoint;

            public _PACKET_SERVER_CLIENT_QUEST_REWARD()
            {
                nID = _PACKET_SERVER_CLIENT_QUEST_REWARD_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_QUEST_TRIGGER
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_QUEST_TRIGGER()
            {
                nID = _PACKET_SERVER_CLIENT_QUEST_TRIGGER_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_RANDOM_UTILITY
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_RANDOM_UTILITY()
            {
                nID = _PACKET_SERVER_CLIENT_RANDOM_UTILITY_ID;
            }
        }

        /// <summary>
        /// Echoes dwMailID, then seventeen ints of balances and limits, four nested data blocks and
        /// 109 material slots.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_RECV_MAIL
        {
            public int nID;
            public int nReturnCode;
            public uint dwMailID;
            public int nCash;
            public int nGold;
            public int nJewel;
            public int nTicket;
            public int nSocial;
            public int nTicketTime;
            public int nExpTime;
            public int nItemMax;
            public int nMonsterMax;
            public int nMaxItemSlot;
            public int nMaxMonsterSlot;
            public int nMaxHeroTicket;
            public int nMaxTeamTicket;
            public int nRecomposePoint;
            public int nVipPoint;
            public int nVipShopPoint;
            public Struct._ITEM_DATA ItemData = new Struct._ITEM_DATA();
            public Struct._MONSTER_DATA MonsterData = new Struct._MONSTER_DATA();
            public Struct._COSTUME_DATA CostumeData = new Struct._COSTUME_DATA();
            public Struct._MONSTER_ITEM_DATA MonsterItemData = new Struct._MONSTER_ITEM_DATA();
            /// <summary>
            /// 109 slots. The constructor creates an instance for each, so every new reply
            /// allocates 109 _MATERIAL_DATA objects.
            /// </summary>
            public Struct._MATERIAL_DATA[] MaterialData = new Struct._MATERIAL_DATA[109];

            public _PACKET_SERVER_CLIENT_RECV_MAIL()
            {
                nID = _PACKET_SERVER_CLIENT_RECV_MAIL_ID;
                for (int i = 0; i < MaterialData.Length; ++i) MaterialData[i] = new Struct._MATERIAL_DATA();
            }
        }

        /// <summary>
        /// Result code, the echoed 100-id block, then five balances. Social comes last here, while
        /// the QUEST_REWARD reply puts it third.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_RECV_MAIL_ALL
        {
            public int nID;
            public int nReturnCode;
            public uint[] dwMailID = new uint[100];
            public int nCash;
            public int nGold;
            public int nJewel;
            public int nTicket;
            public int nSocial;

            public _PACKET_SERVER_CLIENT_RECV_MAIL_ALL()
            {
                nID = _PACKET_SERVER_CLIENT_RECV_MAIL_ALL_ID;
            }
        }

        /// <summary>
        /// Result code and _USER_DATA, shared in shape with the login and lobby replies.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_REFRESH
        {
            public int nID;
            public int nReturnCode;
            public Struct._USER_DATA UserData = new Struct._USER_DATA();

            public _PACKET_SERVER_CLIENT_REFRESH()
            {
                nID = _PACKET_SERVER_CLIENT_REFRESH_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_REFRESH_GUILD
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_REFRESH_GUILD()
            {
                nID = _PACKET_SERVER_CLIENT_REFRESH_GUILD_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_REGIST_GUILD
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_REGIST_GUILD()
            {
                nID = _PACKET_SERVER_CLIENT_REGIST_GUILD_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_REGIST_GUILDSKILL
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_REGIST_GUILDSKILL()
            {
                nID = _PACKET_SERVER_CLIENT_REGIST_GUILDSKILL_ID;
            }
        }

        /// <summary>
        /// Same layout as _PACKET_SERVER_CLIENT_ROULETTE: result code, a roulette table row, then
        /// nCount. Only nID distinguishes the two.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_REWARD_ROULETTE
        {
            public int nID;
            public int nReturnCode;
            /// <summary>
            /// The wheel's ten sections and the spins left today (UIRoulette.OpenRoulette).
            /// </summary>
            public Table._TABLE_ROULETTE RouletteData = new Table._TABLE_ROULETTE();
            public int nCount;

            public _PACKET_SERVER_CLIENT_REWARD_ROULETTE()
            {
                nID = _PACKET_SERVER_CLIENT_REWARD_ROULETTE_ID;
            }
        }

        /// <summary>
        /// Same layout as _PACKET_SERVER_CLIENT_ROULETTE_REQUEST: result code, nIndex, nCount.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_REWARD_ROULETTE_REQUEST
        {
            public int nID;
            public int nReturnCode;
            /// <summary>
            /// The section the spin stopped at, whose reward went to the mailbox, and the spins left (UIRoulette.RoulletteStart).
            /// </summary>
            public int nIndex;
            public int nCount;

            public _PACKET_SERVER_CLIENT_REWARD_ROULETTE_REQUEST()
            {
                nID = _PACKET_SERVER_CLIENT_REWARD_ROULETTE_REQUEST_ID;
            }
        }

        /// <summary>
        /// Identical in layout to the REWARD_ROULETTE reply.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_ROULETTE
        {
            public int nID;
            public int nReturnCode;
            /// <summary>
            /// The wheel's ten sections and the spins left today (UIRoulette.OpenRoulette).
            /// </summary>
            public Table._TABLE_ROULETTE RouletteData = new Table._TABLE_ROULETTE();
            public int nCount;

            public _PACKET_SERVER_CLIENT_ROULETTE()
            {
                nID = _PACKET_SERVER_CLIENT_ROULETTE_ID;
            }
        }

        /// <summary>
        /// Identical in layout to the REWARD_ROULETTE_REQUEST reply.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_ROULETTE_REQUEST
        {
            public int nID;
            public int nReturnCode;
            /// <summary>
            /// The section the spin stopped at, whose reward went to the mailbox, and the spins left (UIRoulette.RoulletteStart).
            /// </summary>
            public int nIndex;
            public int nCount;

            public _PACKET_SERVER_CLIENT_ROULETTE_REQUEST()
            {
                nID = _PACKET_SERVER_CLIENT_ROULETTE_REQUEST_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_SELECT_TEAM
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_SELECT_TEAM()
            {
                nID = _PACKET_SERVER_CLIENT_SELECT_TEAM_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_SELL_MONSTER_ITEM
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_SELL_MONSTER_ITEM()
            {
                nID = _PACKET_SERVER_CLIENT_SELL_MONSTER_ITEM_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_SEND_GIFT
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_SEND_GIFT()
            {
                nID = _PACKET_SERVER_CLIENT_SEND_GIFT_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_SHOP_LIMIT_COUNT
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_SHOP_LIMIT_COUNT()
            {
                nID = _PACKET_SERVER_CLIENT_SHOP_LIMIT_COUNT_ID;
            }
        }

        /// <summary>
        /// Result code plus a nested _SIEGEWAR_DATA.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_SIEGEWAR
        {
            public int nID;
            public int nReturnCode;
            public Struct._SIEGEWAR_DATA SiegeWarData = new Struct._SIEGEWAR_DATA();

            public _PACKET_SERVER_CLIENT_SIEGEWAR()
            {
                nID = _PACKET_SERVER_CLIENT_SIEGEWAR_ID;
            }
        }

        /// <summary>
        /// The request's four attack and nine defence arrays, placed after a result code.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_SIEGEWAR_ARRANGE
        {
            public int nID;
            public int nReturnCode;
            public Struct._SIEGEWAR_TEAM[] SiegeWarAttack = new Struct._SIEGEWAR_TEAM[4];
            public Struct._SIEGEWAR_TEAM[] SiegeWarDefence = new Struct._SIEGEWAR_TEAM[9];

            public _PACKET_SERVER_CLIENT_SIEGEWAR_ARRANGE()
            {
                nID = _PACKET_SERVER_CLIENT_SIEGEWAR_ARRANGE_ID;
                // Fills all thirteen team slots with separate instances, as the request
                // constructor does.
                for (int i = 0; i < SiegeWarAttack.Length; ++i) SiegeWarAttack[i] = new Struct._SIEGEWAR_TEAM();
                for (int i = 0; i < SiegeWarDefence.Length; ++i) SiegeWarDefence[i] = new Struct._SIEGEWAR_TEAM();
            }
        }

        /// <summary>
        /// Echoes nSlot and returns a _SIEGEWAR_STORAGE, the same block the HARVEST reply returns.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_SIEGEWAR_COLLECT
        {
            public int nID;
            public int nReturnCode;
            public int nSlot;
            public Struct._SIEGEWAR_STORAGE SiegeWarStorage = new Struct._SIEGEWAR_STORAGE();

            public _PACKET_SERVER_CLIENT_SIEGEWAR_COLLECT()
            {
                nID = _PACKET_SERVER_CLIENT_SIEGEWAR_COLLECT_ID;
            }
        }

        /// <summary>
        /// Gold, jewel and a storage block after the result code.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_SIEGEWAR_HARVEST
        {
            public int nID;
            public int nReturnCode;
            public int nGold;
            public int nJewel;
            public Struct._SIEGEWAR_STORAGE SiegeWarStorage = new Struct._SIEGEWAR_STORAGE();

            public _PACKET_SERVER_CLIENT_SIEGEWAR_HARVEST()
            {
                nID = _PACKET_SERVER_CLIENT_SIEGEWAR_HARVEST_ID;
            }
        }

        /// <summary>
        /// Result code, nGold and a _SIEGEWAR_PLAYER.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_SIEGEWAR_SEARCH
        {
            public int nID;
            public int nReturnCode;
            public int nGold;
            public Struct._SIEGEWAR_PLAYER SiegeWarPlayer = new Struct._SIEGEWAR_PLAYER();

            public _PACKET_SERVER_CLIENT_SIEGEWAR_SEARCH()
            {
                nID = _PACKET_SERVER_CLIENT_SIEGEWAR_SEARCH_ID;
            }
        }

        /// <summary>
        /// Gold and jewel, then three _SIEGEWAR_SKILL slots.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_SIEGEWAR_SKILL
        {
            public int nID;
            public int nReturnCode;
            public int nGold;
            public int nJewel;
            public Struct._SIEGEWAR_SKILL[] SiegeWarSkill = new Struct._SIEGEWAR_SKILL[3];

            public _PACKET_SERVER_CLIENT_SIEGEWAR_SKILL()
            {
                nID = _PACKET_SERVER_CLIENT_SIEGEWAR_SKILL_ID;
                // Gives each of the three skill slots its own instance.
                for (int i = 0; i < SiegeWarSkill.Length; ++i) SiegeWarSkill[i] = new Struct._SIEGEWAR_SKILL();
            }
        }

        /// <summary>
        /// Echoes nSerial and nSkillComboID and adds the resulting level and point count.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_SKILLPOINT
        {
            public int nID;
            public int nReturnCode;
            public int nSerial;
            public int nSkillComboID;
            public int nLevel;
            public int nSkillPoint;

            public _PACKET_SERVER_CLIENT_SKILLPOINT()
            {
                nID = _PACKET_SERVER_CLIENT_SKILLPOINT_ID;
            }
        }

        /// <summary>
        /// Same layout as the skill point purchase replies: gold, cash and an avatar block.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_SKILLPOINT_CLEAR
        {
            public int nID;
            public int nReturnCode;
            public int nGold;
            public int nCash;
            public Struct._AVATAR_DATA AvatarData = new Struct._AVATAR_DATA();

            public _PACKET_SERVER_CLIENT_SKILLPOINT_CLEAR()
            {
                nID = _PACKET_SERVER_CLIENT_SKILLPOINT_CLEAR_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_SKILL_SLOT
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_SKILL_SLOT()
            {
                nID = _PACKET_SERVER_CLIENT_SKILL_SLOT_ID;
            }
        }

        /// <summary>
        /// Two stage-and-time pairs, before then after, the same two values the CHANGE_STAGE_RANK
        /// request sends.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_STAGE_RANK
        {
            public int nID;
            public int nReturnCode;
            public int nBeforeStageID;
            public int nBeforeClearTIme;
            public int nAfterStageID;
            public int nAfterClearTime;

            public _PACKET_SERVER_CLIENT_STAGE_RANK()
            {
                nID = _PACKET_SERVER_CLIENT_STAGE_RANK_ID;
            }
        }

        /// <summary>
        /// Result code, nState and a nested _PLAY_DATA.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_STATE
        {
            public int nID;
            public int nReturnCode;
            public int nState;
            public Struct._PLAY_DATA PlayData = new Struct._PLAY_DATA();

            public _PACKET_SERVER_CLIENT_STATE()
            {
                nID = _PACKET_SERVER_CLIENT_STATE_ID;
            }
        }

        /// <summary>
        /// Echoes the three serials from the request and appends nSlot.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_SWAP_MONSTER_ITEM
        {
            public int nID;
            public int nReturnCode;
            public int nSerial;
            public int nItemSerial;
            public int nChangeItemSerial;
            public int nSlot;

            public _PACKET_SERVER_CLIENT_SWAP_MONSTER_ITEM()
            {
                nID = _PACKET_SERVER_CLIENT_SWAP_MONSTER_ITEM_ID;
            }
        }

        /// <summary>
        /// No return code. A 25-byte nickname, then item id, stage id and a system type.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_SYSTEM_MESSAGE
        {
            public int nID;
            public byte[] szNickName = new byte[25];
            public int nItemID;
            public int nStageID;
            public Enum.eSYSTEMTYPE eSystemType;

            public _PACKET_SERVER_CLIENT_SYSTEM_MESSAGE()
            {
                nID = _PACKET_SERVER_CLIENT_SYSTEM_MESSAGE_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_TERRITORY_CHANGE
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_TERRITORY_CHANGE()
            {
                nID = _PACKET_SERVER_CLIENT_TERRITORY_CHANGE_ID;
            }
        }

        /// <summary>
        /// Result code and twenty _TERRITORY slots.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_TERRITORY_LIST
        {
            public int nID;
            public int nReturnCode;
            public Struct._TERRITORY[] Territory = new Struct._TERRITORY[20];

            public _PACKET_SERVER_CLIENT_TERRITORY_LIST()
            {
                nID = _PACKET_SERVER_CLIENT_TERRITORY_LIST_ID;
                // Creates twenty territory instances, one per slot.
                for (int i = 0; i < Territory.Length; ++i) Territory[i] = new Struct._TERRITORY();
            }
        }

        /// <summary>
        /// The same two fields as the TEST request, and no nReturnCode.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_TEST
        {
            public int nID;
            public int nIndex;

            public _PACKET_SERVER_CLIENT_TEST()
            {
                nID = _PACKET_SERVER_CLIENT_TEST_ID;
            }
        }

        /// <summary>
        /// Result code, the echoed shop id and a _COSTUME_DATA.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_TEST_IAB
        {
            public int nID;
            public int nReturnCode;
            public int nShopID;
            public Struct._COSTUME_DATA CostumeData = new Struct._COSTUME_DATA();

            public _PACKET_SERVER_CLIENT_TEST_IAB()
            {
                nID = _PACKET_SERVER_CLIENT_TEST_IAB_ID;
            }
        }

        /// <summary>
        /// Result code plus a three-int count array, zeroed on creation.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_TIME_COMPENSATION_REQUEST
        {
            public int nID;
            public int nReturnCode;
            public int[] nCompensationCount = new int[3];

            public _PACKET_SERVER_CLIENT_TIME_COMPENSATION_REQUEST()
            {
                nID = _PACKET_SERVER_CLIENT_TIME_COMPENSATION_REQUEST_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_TUTORIAL
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_TUTORIAL()
            {
                nID = _PACKET_SERVER_CLIENT_TUTORIAL_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_TUTORIAL_ITEM
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_TUTORIAL_ITEM()
            {
                nID = _PACKET_SERVER_CLIENT_TUTORIAL_ITEM_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_TUTORIAL_MONSTER
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_TUTORIAL_MONSTER()
            {
                nID = _PACKET_SERVER_CLIENT_TUTORIAL_MONSTER_ID;
            }
        }

        /// <summary>
        /// Same layout as the EQUIP_MONSTER_ITEM reply.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_UNEQUIP_MONSTER_ITEM
        {
            public int nID;
            public int nReturnCode;
            public int nSerial;
            public int nItemSerial;
            public int nSlot;

            public _PACKET_SERVER_CLIENT_UNEQUIP_MONSTER_ITEM()
            {
                nID = _PACKET_SERVER_CLIENT_UNEQUIP_MONSTER_ITEM_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_UNEQUIP_SKILL
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_UNEQUIP_SKILL()
            {
                nID = _PACKET_SERVER_CLIENT_UNEQUIP_SKILL_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_UNREGISTGUILD
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_UNREGISTGUILD()
            {
                nID = _PACKET_SERVER_CLIENT_UNREGISTGUILD_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_UPDATE_PLAYER
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_UPDATE_PLAYER()
            {
                nID = _PACKET_SERVER_CLIENT_UPDATE_PLAYER_ID;
            }
        }

        /// <summary>
        /// Result code only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_UPGRADE_MONSTER_ITEM
        {
            public int nID;
            public int nReturnCode;

            public _PACKET_SERVER_CLIENT_UPGRADE_MONSTER_ITEM()
            {
                nID = _PACKET_SERVER_CLIENT_UPGRADE_MONSTER_ITEM_ID;
            }
        }

        /// <summary>
        /// Result code, an unsigned player id, nState, a 17-byte buffer, nPort and a 1024-byte
        /// buffer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class _PACKET_SERVER_CLIENT_VERSION_2
        {
            public int nID;
            public int nReturnCode;
            public uint dwPlayerID;
            public int nState;
            /// <summary>
            /// Fixed at 17 bytes. Pack = 1 inserts no padding after it, so nPort follows the buffer
            /// immediately.
            /// </summary>
            public byte[] szIP = new byte[17];
            public int nPort;
            public byte[] szDomain = new byte[1024];

            public _PACKET_SERVER_CLIENT_VERSION_2()
            {
                nID = _PACKET_SERVER_CLIENT_VERSION_2_ID;
            }
        }

        public partial class _PACKET_CLIENT_SERVER_ROULETTE
        {
            /// <summary>
            /// Stamps the roulette request tag, as every other constructor here does. Its reply
            /// classes are _PACKET_SERVER_CLIENT_ROULETTE and
            /// _PACKET_SERVER_CLIENT_ROULETTE_REQUEST.
            /// </summary>
            public _PACKET_CLIENT_SERVER_ROULETTE()
            {
                nID = _PACKET_CLIENT_SERVER_ROULETTE_ID;
            }
        }
    }
}
