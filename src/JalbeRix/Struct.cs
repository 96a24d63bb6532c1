/*
 * Plain data classes describe player, roster, siege, guild-war, multiplayer and dungeon state,
 * with a small bridge to Unity's Vector3. Each class is marked sequential with a packing of 1, so
 * the order in which fields are declared is the layout order with no padding, and reordering
 * fields changes that layout. They are classes, not structs, so nested records and arrays are
 * references. Every constructor fills each array whose elements are classes, so every slot is an
 * object and not null. The large records such as the user, siege-war and guild-war players are
 * built from the smaller ones declared above them.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace JalbeRix.Struct
{
    /// <summary>
    /// Three floats in x, y, z order. Set copies values in from a Vector3, and the implicit
    /// operator converts back the other way.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _VECTOR3
    {
        public float x;
        public float y;
        public float z;

        /// <summary>
        /// Overwrites the three components in place. It is the only way in from a Vector3, because
        /// no implicit conversion runs in that direction.
        /// </summary>
        public void Set(Vector3 v)
        {
            x = v.x;
            y = v.y;
            z = v.z;
        }

        /// <summary>
        /// Uses exact float equality. A position of (-0, 0, 0) counts as zero because -0f == 0f,
        /// but (1e-7, 0, 0) does not, and any NaN component makes the result false.
        /// </summary>
        public bool IsZero()
        {
            return x == 0f && y == 0f && z == 0f;
        }

        /// <summary>
        /// A null reference converts to Vector3.zero instead of throwing. The result is a new
        /// struct, so changing it afterwards leaves this object as it was.
        /// </summary>
        public static implicit operator Vector3(_VECTOR3 v)
        {
            return v == null ? Vector3.zero : new Vector3(v.x, v.y, v.z);
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _CLIENT_PLAYER_INFO
    {
        public uint player_id;
        public int team_id;
        public int sequence_id;
    }

    /// <summary>
    /// Holds the same three fields as _CLIENT_PLAYER_INFO, but is_player comes first. Because of
    /// that, player_id, team_id and sequence_id sit at different offsets in the two layouts.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _CLIENT_CHARACTER_INFO
    {
        public bool is_player;
        public uint player_id;
        public int team_id;
        public int sequence_id;
    }

    /// <summary>
    /// The date and time are six independent ints, and nothing checks their ranges. A new instance
    /// is all zeros, so passing its fields straight to System.DateTime would throw, since month 0
    /// and day 0 are out of range.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _DATETIME
    {
        public int nYear;
        public int nMonth;
        public int nDay;
        public int nHour;
        public int nMinute;
        public int nSecond;
    }

    /// <summary>
    /// Nothing here keeps nMin at or below nMax. Callers that rely on the order must check it
    /// themselves.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _MINMAX
    {
        public int nMin;
        public int nMax;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _SKILL_COMBO
    {
        public int nID;
        public int nLevel;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _STAGE_DATA
    {
        public int nStageID;
        public int nClearCount;
        public int nClearTime;
        public int nAvatarID;
        /// <summary>
        /// Two monster slots, the same count as _TEAM_DATA.nMonster and
        /// _MULTIPLAY_PLAYER_DATA.MonsterData.
        /// </summary>
        public int[] nMonsterID = new int[2];
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _AVATAR_DATA
    {
        public int nSerial;
        public int nAvatarID;
        public int nLevel;
        public int nExp;
        public int nSkillPoint;
        public int nSkillPointMax;
        /// <summary>
        /// The equipment, skill and costume arrays are int arrays and start zero-filled. Only the
        /// class-typed arrays below need the constructor.
        /// </summary>
        public int[] nEquip = new int[9];
        public int[] nSkill = new int[10];
        public int[] nCostume = new int[3];
        public int[] nCostumeShow = new int[3];
        public int nSkillMax;
        /// <summary>
        /// An array of a class type starts as 25 null references. The constructor replaces each one
        /// with an object, so code can write SkillCombo[i].nID directly.
        /// </summary>
        public _SKILL_COMBO[] SkillCombo = new _SKILL_COMBO[25];
        public int nStageCount;
        public _STAGE_DATA[] StageData = new _STAGE_DATA[300];

        /// <summary>
        /// Field initializers have already created both arrays when this body runs. Each avatar
        /// therefore allocates 25 + 300 = 325 nested objects, which multiplies in every class that
        /// holds ten avatars.
        /// </summary>
        public _AVATAR_DATA()
        {
            for (int i = 0; i < SkillCombo.Length; ++i) SkillCombo[i] = new _SKILL_COMBO();
            for (int i = 0; i < StageData.Length; ++i) StageData[i] = new _STAGE_DATA();
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _MONSTER_DATA
    {
        public int nSerial;
        public int nMonsterID;
        public int nLevel;
        public int nExp;
        public int nEnchant;
        public int nEnchantPoint;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _COSTUME_DATA
    {
        public int nSerial;
        public int nCostumeID;
        public int nCount;
        /// <summary>
        /// Holds four random-ability values, the same count as the nRandomAbil array in _ITEM_DATA.
        /// </summary>
        public int[] nRandomAbil = new int[4];
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _ITEM_DATA
    {
        public int nSerial;
        public int nItemID;
        public int nCount;
        public int nEnchant;
        public int nPoint;
        public int[] nRandomAbil = new int[4];
        public int[] nRandomSkill = new int[4];
    }

    /// <summary>
    /// Holds the first five int fields of _ITEM_DATA in the same order, but without the random
    /// ability and skill arrays.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _MONSTER_ITEM_DATA
    {
        public int nSerial;
        public int nItemID;
        public int nCount;
        public int nEnchant;
        public int nPoint;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _MATERIAL_DATA
    {
        public int nItemID;
        public int nCount;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _LIMIT_DATA
    {
        public int nLimitID;
        public int nCount;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _TEAM_DATA
    {
        public int nAvatar;
        /// <summary>
        /// Holds two monster entries next to a single avatar entry. Its length matches the two-slot
        /// arrays in _STAGE_DATA and _MULTIPLAY_PLAYER_DATA.
        /// </summary>
        public int[] nMonster = new int[2];
        public int nLease;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _QUEST_DATA
    {
        public int nQuestID;
        public int nState;
        public int[] nCount = new int[5];
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _REWARD
    {
        public int nItemID;
        public int nCount;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _RATE_RECORD
    {
        public int nWin;
        public int nDraw;
        public int nLose;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _ARENA_DATA
    {
        public int nArenaID;
        public int nArenaPoint;
        public int nRaking;
        public int nJoinCount;
        public int nVictoriesCount;
        public int nTicket;
        public int nToken;
        public int nRewardArenaPoint;
        public int nRewardJoinCount;
        public int nRewardVictoriesCount;
        /// <summary>
        /// Both win, draw and lose records are created inline, so a new arena entry holds zeroed
        /// records and never nulls.
        /// </summary>
        public _RATE_RECORD AttackRateRecord = new _RATE_RECORD();
        public _RATE_RECORD DefenceRateRecord = new _RATE_RECORD();
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _GUILD_DATA
    {
        public uint dwGuildID;
        /// <summary>
        /// Both names are fixed 25-byte buffers. No conversion to or from string happens here, and
        /// the same length appears in every nickname field below.
        /// </summary>
        public byte[] szGuildName = new byte[25];
        public byte[] szMark = new byte[25];
        public int[] nGuildSkillValue = new int[20];
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _SIEGEWAR_TEAM
    {
        /// <summary>
        /// Three member serials per team. The same class is reused for both the siege-war teams and
        /// the guild-war teams.
        /// </summary>
        public int[] nMemberSerial = new int[3];
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _SIEGEWAR_STORAGE
    {
        public int nGold;
        public int nJewel;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _SIEGEWAR_POOL
    {
        public _SIEGEWAR_STORAGE Material = new _SIEGEWAR_STORAGE();
        public int nProductTime;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _SIEGEWAR_SKILL
    {
        public int nSkillID;
        public int nLevel;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _SIEGEWAR_DATA
    {
        /// <summary>
        /// Holds 4 attack teams, 9 defence teams, 7 pools and 3 skills. The constructor fills each
        /// of these arrays, and SiegeWarStorage is created inline.
        /// </summary>
        public _SIEGEWAR_TEAM[] SiegeWarAttack = new _SIEGEWAR_TEAM[4];
        public _SIEGEWAR_TEAM[] SiegeWarDefence = new _SIEGEWAR_TEAM[9];
        public _SIEGEWAR_STORAGE SiegeWarStorage = new _SIEGEWAR_STORAGE();
        public _SIEGEWAR_POOL[] SiegeWarPool = new _SIEGEWAR_POOL[7];
        public _SIEGEWAR_SKILL[] SiegeWarSkill = new _SIEGEWAR_SKILL[3];

        public _SIEGEWAR_DATA()
        {
            for (int i = 0; i < SiegeWarAttack.Length; ++i) SiegeWarAttack[i] = new _SIEGEWAR_TEAM();
            for (int i = 0; i < SiegeWarDefence.Length; ++i) SiegeWarDefence[i] = new _SIEGEWAR_TEAM();
            for (int i = 0; i < SiegeWarPool.Length; ++i) SiegeWarPool[i] = new _SIEGEWAR_POOL();
            for (int i = 0; i < SiegeWarSkill.Length; ++i) SiegeWarSkill[i] = new _SIEGEWAR_SKILL();
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _GUILDWAR_DATA
    {
        /// <summary>
        /// Holds two attack teams and seven defence teams, the same lengths as the two team arrays
        /// in _GUILDWAR_PLAYER.
        /// </summary>
        public _SIEGEWAR_TEAM[] GuildWarAttackTeam = new _SIEGEWAR_TEAM[2];
        public _SIEGEWAR_TEAM[] GuildwarDefenceTeam = new _SIEGEWAR_TEAM[7];

        public _GUILDWAR_DATA()
        {
            for (int i = 0; i < GuildWarAttackTeam.Length; ++i) GuildWarAttackTeam[i] = new _SIEGEWAR_TEAM();
            for (int i = 0; i < GuildwarDefenceTeam.Length; ++i) GuildwarDefenceTeam[i] = new _SIEGEWAR_TEAM();
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _OPTION_DATA
    {
        public int nInviteFlag;
        public int nPushFlag;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _DUNGEON_PLAY_DATA
    {
        public int nExp;
        public int nGold;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _FORMATION_DATA
    {
        /// <summary>
        /// Fifty formation ints, zero-filled at construction.
        /// </summary>
        public int[] nFormation = new int[50];
    }

    /// <summary>
    /// Guard and trap records have identical field lists, as do servant and ordnance records, which
    /// end in nDurability instead of nEnchant. Keeping them as separate classes stops one kind from
    /// being assigned into another kind's array.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _SIEGE_GUARD_DATA
    {
        public int nSerial;
        public int nMonsterID;
        public int nLevel;
        public int nEnchant;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _SIEGE_TRAP_DATA
    {
        public int nSerial;
        public int nMonsterID;
        public int nLevel;
        public int nEnchant;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _SIEGE_SERVANT_DATA
    {
        public int nSerial;
        public int nMonsterID;
        public int nLevel;
        public int nDurability;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _SIEGE_ORDNANCE_DATA
    {
        public int nSerial;
        public int nMonsterID;
        public int nLevel;
        public int nDurability;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _USER_DATA
    {
        public uint dwPlayerID;
        public byte[] szNickName = new byte[25];
        public int nTeam;
        public int nTeamMax;
        public int nCash;
        public int nGold;
        public int nJewel;
        public int nSocial;
        public int nTicket;
        public int nTicketMax;
        public int nTicketTime;
        public int nExpTime;
        public int nFreeTimeItem;
        public int nFreeTimeMonster;
        public int nRouletteTime;
        public int nEventCashTime;
        /// <summary>
        /// The date record is created inline, so EventCashTime is all zeros and not null even
        /// before any data arrives.
        /// </summary>
        public _DATETIME EventCashTime = new _DATETIME();
        public int nTimeCompensationTime;
        public int nItemMax;
        public int nMonsterMax;
        public int nMaxItemSlot;
        public int nMaxMonsterSlot;
        public int nMaxHeroTicket;
        public int nMaxTeamTicket;
        public int nMaxSiegeUpgradeSlot;
        public int nRecomposePoint;
        public int nVipPoint;
        public int nVipShopPoint;
        public int nVipFirst;
        public int nTodayUseClearTicket;
        public int[] nCompensation = new int[3];
        public int[] nCombine = new int[3];
        public int nCombineDay;
        public int[] nCombineList = new int[3];
        public int[] nTutorial = new int[50];
        public int[] nUtility = new int[3];
        public int nRandomUtility;
        /// <summary>
        /// The two book arrays are the largest int arrays in the record. nItemBook alone is 15,000
        /// ints, which is 60,000 bytes of element data per instance.
        /// </summary>
        public int[] nMonsterBook = new int[1000];
        public int[] nItemBook = new int[15000];
        public _GUILD_DATA GuildData = new _GUILD_DATA();
        /// <summary>
        /// The roster lengths of 10 avatars, 128 monsters, 80 costumes and 210 items are repeated
        /// in _SIEGEWAR_PLAYER and _GUILDWAR_PLAYER. Changing one without the others makes copies
        /// between them run out of range.
        /// </summary>
        public _AVATAR_DATA[] AvatarData = new _AVATAR_DATA[10];
        public _MONSTER_DATA[] MonsterData = new _MONSTER_DATA[128];
        public _COSTUME_DATA[] CostumeData = new _COSTUME_DATA[80];
        public _TEAM_DATA[] TeamData = new _TEAM_DATA[10];
        public _ITEM_DATA[] ItemData = new _ITEM_DATA[210];
        public _MATERIAL_DATA[] MaterialData = new _MATERIAL_DATA[109];
        public _ARENA_DATA[] ArenaData = new _ARENA_DATA[6];
        public _FORMATION_DATA FormationData = new _FORMATION_DATA();
        public _DUNGEON_PLAY_DATA DungeonPlayData = new _DUNGEON_PLAY_DATA();
        public _SIEGEWAR_DATA SiegeWarData = new _SIEGEWAR_DATA();
        public _SIEGE_GUARD_DATA[] SiegeGuardData = new _SIEGE_GUARD_DATA[50];
        public _SIEGE_TRAP_DATA[] SiegeTrapData = new _SIEGE_TRAP_DATA[50];
        public _GUILDWAR_DATA GuildwarData = new _GUILDWAR_DATA();
        public _OPTION_DATA OptionData = new _OPTION_DATA();
        /// <summary>
        /// The length is read from Define.MAX_QUEST each time an instance is constructed.
        /// </summary>
        public _QUEST_DATA[] QuestData = new _QUEST_DATA[Define.MAX_QUEST];
        // The books whose reward the player has claimed (GameDataStruct._PLAYER_DATA.book_reward).
        public int[] nBookReward = new int[200];

        /// <summary>
        /// Initializers run before this body, so every array already exists, and each loop only
        /// fills its slots. The ten avatars alone add 10 × 325 = 3,250 nested objects, so building
        /// this record is costly and is best not repeated in a hot path.
        /// </summary>
        public _USER_DATA()
        {
            for (int i = 0; i < QuestData.Length; ++i) QuestData[i] = new _QUEST_DATA();
            for (int i = 0; i < AvatarData.Length; ++i) AvatarData[i] = new _AVATAR_DATA();
            for (int i = 0; i < MonsterData.Length; ++i) MonsterData[i] = new _MONSTER_DATA();
            for (int i = 0; i < CostumeData.Length; ++i) CostumeData[i] = new _COSTUME_DATA();
            for (int i = 0; i < TeamData.Length; ++i) TeamData[i] = new _TEAM_DATA();
            for (int i = 0; i < ItemData.Length; ++i) ItemData[i] = new _ITEM_DATA();
            for (int i = 0; i < MaterialData.Length; ++i) MaterialData[i] = new _MATERIAL_DATA();
            for (int i = 0; i < ArenaData.Length; ++i) ArenaData[i] = new _ARENA_DATA();
            for (int i = 0; i < SiegeGuardData.Length; ++i) SiegeGuardData[i] = new _SIEGE_GUARD_DATA();
            for (int i = 0; i < SiegeTrapData.Length; ++i) SiegeTrapData[i] = new _SIEGE_TRAP_DATA();
        }
    }

    /// <summary>
    /// Holds a single avatar instead of ten. Its monster, costume and item arrays have 2, 3 and 9
    /// entries, the same lengths as _TEAM_DATA.nMonster, _AVATAR_DATA.nCostume and
    /// _AVATAR_DATA.nEquip.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _MULTIPLAY_PLAYER_DATA
    {
        public uint dwPlayerID;
        public byte[] szNickName = new byte[25];
        public int nTeam;
        public int[] nUtility = new int[3];
        public int nRandomUtility;
        public _TEAM_DATA TeamData = new _TEAM_DATA();
        public _AVATAR_DATA AvatarData = new _AVATAR_DATA();
        public _MONSTER_DATA[] MonsterData = new _MONSTER_DATA[2];
        public _COSTUME_DATA[] CostumeData = new _COSTUME_DATA[3];
        public _ITEM_DATA[] ItemData = new _ITEM_DATA[9];
        public _GUILD_DATA GuildData = new _GUILD_DATA();
        public _FORMATION_DATA FormationData = new _FORMATION_DATA();

        public _MULTIPLAY_PLAYER_DATA()
        {
            for (int i = 0; i < MonsterData.Length; ++i) MonsterData[i] = new _MONSTER_DATA();
            for (int i = 0; i < CostumeData.Length; ++i) CostumeData[i] = new _COSTUME_DATA();
            for (int i = 0; i < ItemData.Length; ++i) ItemData[i] = new _ITEM_DATA();
        }
    }

    /// <summary>
    /// Uses the same avatar, monster, costume, item, trap and guard lengths as _USER_DATA. Copying
    /// between the two by index therefore stays in range.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _SIEGEWAR_PLAYER
    {
        public uint dwPlayerID;
        public byte[] szNickName = new byte[25];
        public int nAvatarID;
        public int nRevenge;
        public int nTeamMax;
        public int nRanking;
        public int nSiegeGold;
        public int nSiegeJewel;
        public _SIEGEWAR_DATA SiegeWarData = new _SIEGEWAR_DATA();
        public _AVATAR_DATA[] AvatarData = new _AVATAR_DATA[10];
        public _MONSTER_DATA[] MonsterData = new _MONSTER_DATA[128];
        public _COSTUME_DATA[] CostumeData = new _COSTUME_DATA[80];
        public _ITEM_DATA[] ItemData = new _ITEM_DATA[210];
        public _SIEGE_TRAP_DATA[] SiegeTrapData = new _SIEGE_TRAP_DATA[50];
        public _SIEGE_GUARD_DATA[] SiegeGuardData = new _SIEGE_GUARD_DATA[50];

        /// <summary>
        /// Fills all six class-typed arrays. SiegeWarData fills its own arrays in its constructor.
        /// </summary>
        public _SIEGEWAR_PLAYER()
        {
            for (int i = 0; i < AvatarData.Length; ++i) AvatarData[i] = new _AVATAR_DATA();
            for (int i = 0; i < MonsterData.Length; ++i) MonsterData[i] = new _MONSTER_DATA();
            for (int i = 0; i < CostumeData.Length; ++i) CostumeData[i] = new _COSTUME_DATA();
            for (int i = 0; i < ItemData.Length; ++i) ItemData[i] = new _ITEM_DATA();
            for (int i = 0; i < SiegeTrapData.Length; ++i) SiegeTrapData[i] = new _SIEGE_TRAP_DATA();
            for (int i = 0; i < SiegeGuardData.Length; ++i) SiegeGuardData[i] = new _SIEGE_GUARD_DATA();
        }
    }

    /// <summary>
    /// The two team arrays use the lengths 2 and 7 from _GUILDWAR_DATA, and the roster arrays use
    /// the lengths from _USER_DATA.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _GUILDWAR_PLAYER
    {
        public uint dwPlayerID;
        public byte[] szNickName = new byte[25];
        public int nTeamMax;
        public int nGuildWarstate;
        public _SIEGEWAR_TEAM[] GuildWarAttackTeamData = new _SIEGEWAR_TEAM[2];
        public _SIEGEWAR_TEAM[] GuildWarDefenceTeamData = new _SIEGEWAR_TEAM[7];
        public _AVATAR_DATA[] AvatarData = new _AVATAR_DATA[10];
        public _MONSTER_DATA[] MonsterData = new _MONSTER_DATA[128];
        public _COSTUME_DATA[] CostumeData = new _COSTUME_DATA[80];
        public _ITEM_DATA[] ItemData = new _ITEM_DATA[210];

        /// <summary>
        /// Fills all six arrays, teams first and then the roster. Without these loops each slot
        /// would be null.
        /// </summary>
        public _GUILDWAR_PLAYER()
        {
            for (int i = 0; i < GuildWarAttackTeamData.Length; ++i) GuildWarAttackTeamData[i] = new _SIEGEWAR_TEAM();
            for (int i = 0; i < GuildWarDefenceTeamData.Length; ++i) GuildWarDefenceTeamData[i] = new _SIEGEWAR_TEAM();
            for (int i = 0; i < AvatarData.Length; ++i) AvatarData[i] = new _AVATAR_DATA();
            for (int i = 0; i < MonsterData.Length; ++i) MonsterData[i] = new _MONSTER_DATA();
            for (int i = 0; i < CostumeData.Length; ++i) CostumeData[i] = new _COSTUME_DATA();
            for (int i = 0; i < ItemData.Length; ++i) ItemData[i] = new _ITEM_DATA();
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _GUILDWAR_BUFF
    {
        public int nBuffid;
        public int nBuffPoint;
    }

    /// <summary>
    /// Holds only an id, a name and five ints, with no nested records. It is much smaller than
    /// _MULTIPLAY_PLAYER_DATA.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _MULTIPLAY_PLAYER
    {
        public uint dwPlayerID;
        public byte[] szNickName = new byte[25];
        public int nAvatarID;
        public int nLevel;
        public int nClearCount;
        public int nReady;
        public int nOnline;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _MULTIPLAY_SCORE
    {
        public uint dwPlayerID;
        public int nKillCount;
        public int nMVPPoint;
        public int nArenaPoint;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _DUNGEON_ENEMY
    {
        public uint dwCreatureID;
        public int nSequenceID;
        public int nHP;
        /// <summary>
        /// The position is created inline. It can be read as a Vector3 through the implicit
        /// operator or written with Set.
        /// </summary>
        public _VECTOR3 vPosition = new _VECTOR3();
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _DUNGEON_PLAYER
    {
        public int nTeam;
        public int nObserve;
        public int nBattleID;
        public uint dwPlayerID;
        public int nCurSequenceID;
        public int nCurSupportSequenceID;
        public int nCurVehicleSequenceID;
        /// <summary>
        /// Position and HP arrays both hold three entries. The positions are _VECTOR3 objects that
        /// the constructor creates, while the HP values start at zero.
        /// </summary>
        public _VECTOR3[] vPosition = new _VECTOR3[3];
        public int[] nHP = new int[3];

        /// <summary>
        /// Without this loop, the three positions would be null. They would still convert to
        /// Vector3.zero, but calling Set or IsZero on them would throw.
        /// </summary>
        public _DUNGEON_PLAYER()
        {
            for (int i = 0; i < vPosition.Length; ++i) vPosition[i] = new _VECTOR3();
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _DUNGEON_SCORE
    {
        public uint dwPlayerID;
        public int nKillCount;
        public int nScore;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _TERRITORY
    {
        public int nServerID;
        public int nTraffic;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _CHANNEL_PLAYER
    {
        public uint dwPlayerID;
        /// <summary>
        /// The position comes between the id and the name. Other player records put the name
        /// straight after the id, so their layouts do not line up.
        /// </summary>
        public _VECTOR3 vPosition = new _VECTOR3();
        public byte[] szNickName = new byte[25];
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _CLEARTICKET_DATA
    {
        /// <summary>
        /// Seven reward slots, each created by the constructor, plus three separate gold amounts.
        /// </summary>
        public _REWARD[] RewardItem = new _REWARD[7];
        public int nVIPGold;
        public int nDropGold;
        public int nGuildGold;

        public _CLEARTICKET_DATA()
        {
            for (int i = 0; i < RewardItem.Length; ++i) RewardItem[i] = new _REWARD();
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _EVENT_STAGE
    {
        public int nEventStageID;
        public uint dwReserve;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class _PLAY_DATA
    {
        public int nStageID;
        /// <summary>
        /// Pairs a stage id with an unsigned 32-bit key. The key's bits are stored as given, with
        /// no sign handling.
        /// </summary>
        public uint dwPlayKey;
    }
}
