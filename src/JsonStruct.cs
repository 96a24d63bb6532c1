/*
 * Plain data classes that Newtonsoft.Json fills from server responses, social-platform replies and
 * translation replies. Public fields are matched to JSON keys by name, and fields marked
 * JsonIgnore take no part in JSON. The _data tree (_team, _avatar, _monster, _costume, _item,
 * _stage, _skill, _guild) has TO_* methods that copy it into the structs from JalbeRix.Struct.
 * _data.TO_USER_DATA is the entry point: it walks every list and calls each element's copier into
 * a _USER_DATA passed by ref. Variable-length lists go into the structs' fixed arrays through
 * SafeListToArray, which truncates instead of overflowing.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using JalbeRix;
using static JalbeRix.Enum;
using JalbeRix.Struct;

/// <summary>
/// Groups the nested classes; its only direct member is the private static helper below, which the
/// nested copiers call without qualifying it.
/// </summary>
public class JsonStruct
{
    /// <summary>
    /// Copies the overlapping prefix of a list into a fixed array. For example, a 5-element list
    /// into a 3-element array copies indices 0 to 2 and drops the last two, while a 2-element list
    /// into a 3-element array leaves index 2 with its earlier value. The struct constraint makes
    /// each assignment copy an element value.
    /// </summary>
    static void SafeListToArray<T>(List<T> list_src, T[] array_dst)
    where T : struct
    {
        // A null list or null array makes the call a no-op, so the destination stays as it was.
        if (list_src == null || array_dst == null)
            return;

        // Clamping to the shorter length is what lets JSON lists of any length reach fixed-size
        // struct arrays without an IndexOutOfRangeException.
        int size = System.Math.Min(list_src.Count, array_dst.Length);
        for (int i = 0; i < size; ++i)
            array_dst[i] = list_src[i];
    }

    #region Etc
    /// <summary>
    /// 서버 정보.
    /// </summary>
    public class Server
    {
        public int serverid = 0;
        public string name;
        public string lobbyip;
        public int lobbyport = 0;
        public string webip;
        public int webport = 0;
        public int traffic = 0;
        public int use = 0;
        public int state = 0;
    }

    public class ID
    {
        public uint playerid = 0;
    }

    public class Mail
    {
        public uint playerid = 0;
        public uint mailid = 0;
        public eMAILTYPE mailtype;
        public uint itemid = 0;
        public int count = 0;
        public int titleid = 0;
        public string title;
        public string nickname;
        public uint senderid = 0;
        public System.DateTime expiretime;
        public uint optionid = 0;

        /// <summary>
        /// Two mails count as the same when playerid and mailid match; type, item, title and expiry
        /// are ignored. Passing null for either argument throws NullReferenceException because the
        /// fields are read directly.
        /// </summary>
        public static bool Compare(Mail left, Mail right)
        {
            if (left.playerid != right.playerid)
                return false;
            if (left.mailid != right.mailid)
                return false;
            
            return true;
        }

        public bool IsExpire()
        {
            // A mail expires when the remaining time is zero or negative, so an exact match with
            // UtcNow counts as expired. An expiretime that is never set stays DateTime.MinValue
            // and reads as expired.
            return (expiretime - System.DateTime.UtcNow).TotalSeconds <= 0;
        }
    }

    public class Mails
    {
        public Mail[] mails;
    }

    public class GoogleIAP
    {
        public int result = 0;
        public string id = string.Empty;
        public string title = string.Empty;
        public string price = string.Empty;
    }

    public class FriendFind
    {
        public List<SimpleFriendInfo> friends = new List<SimpleFriendInfo>();
    }

    public class FriendSocialAccountInfo
    {
        public uint authtype = 0;
        public string account = string.Empty;
        public string name = string.Empty;
        public string tex_url = string.Empty;
    }

    public class SimpleFriendInfo
    {
        public uint authtype = 0;
        public uint state = 0;
        public string account = string.Empty;
        public string registtime = string.Empty;
        public uint playerid = 0;
        public string nickname = string.Empty;
        public string guildname = string.Empty;
        public uint territoryid = 0;
        public uint channelid = 0;
        public uint avatarid = 0;
        public uint avatarlevel = 0;
        public uint monsterid1 = 0;
        public uint monsterlevel1 = 0;
        public uint monsterid2 = 0;
        public uint monsterlevel2 = 0;
        public uint lease = 0;
        public string lasttime = string.Empty;

        /// <summary>
        /// These three fields are skipped by Newtonsoft.Json in both directions, so after
        /// deserialization they keep the values given here until other code sets them.
        /// </summary>
        [JsonIgnore] public string name = string.Empty;
        [JsonIgnore] public string tex_url = string.Empty;
        [JsonIgnore] public List<FriendSocialAccountInfo> otherInfo = new List<FriendSocialAccountInfo>();

        /// <summary>
        /// Maps lease to a slot: 0 gives avatarid, 1 gives monsterid1, 2 gives monsterid2, and any
        /// other value gives 0. For example, lease = 2 with monsterid2 = 3100 returns 3100.
        /// </summary>
        public uint lease_creature_id
        {
            get
            {
                uint i = 0;
                switch (lease)
                {
                    case 0: i = avatarid; break;
                    case 1: i = monsterid1; break;
                    case 2: i = monsterid2; break;
                }
                return i;
            }
        }

        /// <summary>
        /// Uses the same lease-to-slot mapping as lease_creature_id but returns the matching level,
        /// and 0 for an unknown lease value.
        /// </summary>
        public uint lease_level
        {
            get
            {
                uint i = 0;
                switch (lease)
                {
                    case 0: i = avatarlevel; break;
                    case 1: i = monsterlevel1; break;
                    case 2: i = monsterlevel2; break;
                }
                return i;
            }
        }

        /// <summary>
        /// Compares the friend snapshot with live player data field by field and returns false at
        /// the first difference. Nickname, guild, territory, channel and lasttime are not compared,
        /// so a change in those alone still counts as the same.
        /// </summary>
        public bool IsSame(GameDataStruct._PLAYER_DATA player_data)
        {
            if (playerid != player_data.player_id) return false;
            if (avatarid != player_data.cur_avatar_id) return false;
            if (avatarlevel != player_data.cur_avatar_level) return false;
            if (monsterid1 != player_data.cur_monster_1_id) return false;
            if (monsterlevel1 != player_data.cur_monster_1_level) return false;
            if (monsterid2 != player_data.cur_monster_2_id) return false;
            if (monsterlevel2 != player_data.cur_monster_2_level) return false;
            if (lease != player_data.cur_team.nLease) return false;
            return true;
        }

        public string GetTextureUrl()
        {
            // The small variant passes the stored tex_url and size 64, so MgSocialMng can use the
            // given URL.
            return MgSocialMng.GetTextureUrl((eAUTHTYPE)authtype, account, tex_url, 64);
        }

        public string GetTextureBigUrl()
        {
            // The large variant passes an empty URL and size 512, so the result depends only on
            // auth type and account.
            return MgSocialMng.GetTextureUrl((eAUTHTYPE)authtype, account, string.Empty, 512);
        }
    }

    public class FieldRank
    {
        public int playerid = 0;
        public string nickname;
        public int ranking = 0;
        public int score = 0;
    }

    public class StageDatas
    {
        public int stageid = 0;
        public List<StageData> data = new List<StageData>();
    }

    public class StageData
    {
        public int playerid = 0;
        public string nickname;
        public int cleartime = 0;
        public int avatarid = 0;
        public List<int> monsterid = new List<int>();
        public int ranking = 0;
    }

    public class SimpleFriendStageInfo
    {
        public string nickname;
        public uint playerid = 0;
        public int serial = 0;
        public int stageid = 0;
        public int clearcount = 0;
        public int cleartime = 0;
        public int avatarid = 0;
        public int teamid = 0;
        public int level = 0;
        public List<int> monsterid = new List<int>();

        /// <summary>
        /// Copies only the stage fields shared with _STAGE_DATA; nickname, playerid, serial, teamid
        /// and level are not carried over. Monster ids are truncated or partly filled by
        /// SafeListToArray.
        /// </summary>
        public void TO_STAGE_DATA(ref _STAGE_DATA stage_data)
        {
            stage_data.nStageID = stageid;
            stage_data.nClearCount = clearcount;
            stage_data.nClearTime = cleartime;
            stage_data.nAvatarID = avatarid;
            SafeListToArray(monsterid, stage_data.nMonsterID);
        }
    }

    public class FriendInfo
    {
        public uint authtype = 0;
        public uint state = 0;
        public string account = string.Empty;
        public string registtime = string.Empty;

        /// <summary>
        /// The friend's full team and inventory snapshot uses the same _data shape as
        /// GuildMemberInfo and _multiplaydata, so the same accessors and TO_USER_DATA apply.
        /// </summary>
        public _data data = new _data();

        [JsonIgnore] public string name = string.Empty;
        [JsonIgnore] public string tex_url = string.Empty;
        [JsonIgnore] public List<FriendSocialAccountInfo> otherInfo = new List<FriendSocialAccountInfo>();
    }

    public class InviteRequestSocialFriend
    {
        public List<InvatedFriend> invites = new List<InvatedFriend>();
    }

    public class InvatedFriend
    {
        public uint playerid = 0;
        public string account = string.Empty;
        public uint type = 0; // SOCIAL_TYPE
        public uint state = 0; // FRIEND_STATE
        public string expiretime = string.Empty;
    }

    public class EventSchedule
    {
        public uint eventid = 0;
        public uint questtype = 0;
        public uint cleartype = 0;
        public string datestart;
        public string dateend;
    }

    public class Package
    {
        public uint packageid = 0;
        public string starttime;
        public string endtime;
        public string image;
        public string packagetitle;
        public uint count = 0;
        public uint totalcount = 0;

        public List<uint> itemid = new List<uint>();
        public List<uint> itemcount = new List<uint>();

        /// <summary>
        /// cached and cacheFile have no JsonIgnore, so they are read from and written to JSON like
        /// the other fields. When a payload lacks them they stay false and empty.
        /// </summary>
        public bool cached = false;
        public string cacheFile = string.Empty;
    }

    public class Count
    {
        public int returncode = 0;
        public uint totalcount = 0;
        public uint mycount = 0;
        public uint date = 0;
        public string time;
        public int state = 0;
    }

    public class PackageInfo
    {
        /// <summary>
        /// packagetype and view are stored as int, so code compares them with these enums by
        /// casting.
        /// </summary>
        public enum PACKAGE_TYPE
        {
            NONE = 0,
            SPECIAL_PACKAGE = 1,
            SELECT_PACKAGE = 2,
            EVENT_PACKAGE = 3
        }

        public enum VIEW
        {
            ALL_OFF = 0,
            ALL_ON = 1,
            ONLY_AOS = 2,
            ONLY_IOS = 3
        }

        public uint packageid = 0;

        public int packagetype = 0;
        public int grouptype = 0;
        public int visible = 0;
        public int startdate = 0;
        public int starttime = 0;
        public int enddate = 0;
        public int endtime = 0;
        public int count = 0;
        public int view = 0;
        public string image1 = string.Empty;
        public string image2 = string.Empty;

        //캐시
        public bool cached = false;
        /// <summary>
        /// Same caching pair as in Package, with the same JSON behaviour.
        /// </summary>
        public string cacheFile = string.Empty;
    }

    public class GiifInfo
    {
        public uint playerid = 0;
        public uint friendid = 0;
        public int gifttype = 0;
        public string gifttime = string.Empty;
    }

    //길드 정보 -------------------------------------------------------
    public class GuildInfo
    {
        public uint guildid = 0;
        public string name = string.Empty;
        public string mark = string.Empty;
        public string notice = string.Empty;
        public string message = string.Empty;
        public uint level = 0;
        public uint hornor = 0;
        public uint ranking = 0;
        public uint jointype = 0;
        public uint prevattend = 0;
        public uint currattend = 0;
        public uint membercount = 0;
        public string registtime = string.Empty;
        public List<int> guildskillvalue = new List<int>();
        public string guildmaster = string.Empty;

        /// <summary>
        /// skills holds per-skill records, separate from the flat guildskillvalue list above.
        /// </summary>
        public List<_guild_skill> skills = new List<_guild_skill>();
    }

    public class SimpleGuildMemberInfo
    {
        public uint playerid = 0;
        public uint guildid = 0;
        public int guildgrade = 0;
        public uint guildhornor = 0;
        public uint attend = 0;
        public uint totalattend = 0;
        public uint authtype = 0;
        public string account = string.Empty;
        public string nickname = string.Empty;
        public uint territoryid = 0;
        public uint channelid = 0;
        public uint avatarid = 0;
        public uint avatarlevel = 0;
        public uint monsterid1 = 0;
        public uint monsterlevel1 = 0;
        public uint monsterid2 = 0;
        public uint monsterlevel2 = 0;
        public uint lease = 0;
        public string lasttime = string.Empty;

        public string GetTextureUrl()
        {
            // Unlike SimpleFriendInfo, both sizes here pass an empty URL, because guild members
            // carry no tex_url.
            return MgSocialMng.GetTextureUrl((eAUTHTYPE)authtype, account, string.Empty, 64);
        }

        public string GetTextureBigUrl()
        {
            return MgSocialMng.GetTextureUrl((eAUTHTYPE)authtype, account, string.Empty, 512);
        }
    }

    public class GuildMemberInfo
    {
        public uint playerid = 0;
        public uint guildid = 0;
        public int guildgrade = 0;
        public uint guildhornor = 0;
        public uint attend = 0;
        public uint totalattend = 0;
        public string lasttime = string.Empty;

        public _data data = new _data();
    }

    public class GuildBoardInfo
    {
        public uint boardid = 0;
        public uint guildid = 0;
        public uint playerid = 0;
        public string nickname = string.Empty;
        public uint avatarid = 0;
        public string message = string.Empty;
        public string datetime = string.Empty;
    }

    public class DailyReward
    {
        /// <summary>
        /// These three have no initializer, so each one is null when its key is absent from the
        /// JSON.
        /// </summary>
        public RewardInfo coupon;
        public RewardInfo package;
        public RewardInfo package2;
    }

    public class RewardInfo
    {
        public uint playerid = 0;
        public uint packageid = 0;
        public uint rewardcheck = 0;
        public uint time = 0;
        public string coupontype = string.Empty;
    }

    ///siege battle
    //siege record
    public class SiegeRecords
    {
        /// <summary>
        /// Both lists start as null rather than empty and stay null when the JSON omits them.
        /// </summary>
        public List<_siege_record> attackrecord;
        public List<_siege_record> defencerecord;
    }
    #endregion

    #region 서버 json gameserver_player_getmultiplaydata & gameserver_player_getarenalist 사용

    public class _multiplaydatas
    {
        /// <summary>
        /// Starts empty, so a reply without multiplayers gives an empty list rather than null.
        /// </summary>
        public List<_multiplaydata> multiplayers = new List<_multiplaydata>();
    }

    public class _multiplaydata
    {
        public uint authtype = 0;
        public uint playerid = 0;
        public string account = string.Empty;
        public int stageid = 0;

        public _data data = new _data();
    }

    public class _arenas
    {
        /// <summary>
        /// No initializer, so this is null when the reply has no arenas key.
        /// </summary>
        public List<_arena> arenas;
    }

    public class _arena
    {
        public uint playerid = 0;
        public uint arenapoint = 0;
        public uint ranking = 0;
        public uint avatarid = 0;
        public string nickname = string.Empty;
        public List<int> raterecord = new List<int>();
    }

    /// <summary>
    /// 실제로 선언에 사용하는 클래스 들
    /// </summary>

    #region _data
    public class _data
    {
        /// <summary>
        /// Full player snapshot: team is an index into teams, and each _team refers to avatars and
        /// monsters by serial. The get-only properties below resolve those links again on every
        /// access and cache nothing. Newtonsoft.Json does not set them when reading, but it does
        /// write them out if a _data is serialized.
        /// </summary>
        public uint playerid = 0;
        public uint territoryid = 0;
        public uint channelid = 0;
        public int team = 0;

        public string nickname = string.Empty;

        public string lasttime = string.Empty;

        public List<_team> teams = new List<_team>();
        public List<_avatar> avatars = new List<_avatar>();
        public List<_monster> monsters = new List<_monster>();
        public List<_costume> costumes = new List<_costume>();
        public List<_item> items = new List<_item>();
        public _guild guild = new _guild();

        //쉬운 접근을 위한 별도 처리
        public int cur_team_id { get { return team; } }

        public _team cur_team
        {
            // Returns null when the index is past the end of teams. For example, with 3 teams,
            // team = 3 gives null and team = 1 gives teams[1].
            get { return teams.Count <= cur_team_id ? null : teams[cur_team_id]; }
        }

        public _avatar cur_avatar
        {
            // Resolves the team's avatar serial with GetAvatar, so the result is null both when
            // there is no current team and when no avatar has that serial.
            get { return cur_team == null ? null : GetAvatar(cur_team.avatar); }
        }

        public _monster cur_monster_1
        {
            // Reads monster[0] of the current team, so that team's monster list needs at least one
            // entry. A serial with no matching monster gives null.
            get { return cur_team == null ? null : GetMonster(cur_team.monster[0]); }
        }

        public _monster cur_monster_2
        {
            // Reads monster[1], so the current team's monster list needs at least two entries.
            get { return cur_team == null ? null : GetMonster(cur_team.monster[1]); }
        }

        public _avatar cur_avatar_lease
        {
            // lease 0 marks the avatar as the leased member; any other lease value gives null
            // here.
            get { return cur_team == null || cur_team.lease != 0 ? null : cur_avatar; }
        }

        public _monster cur_monster_lease
        {
            get
            {
                // lease 1 and 2 choose the first or second monster, and every other value gives
                // null. Together with cur_avatar_lease, at most one of the two is non-null.
                return cur_team == null ? null :
                       cur_team.lease == 1 ? cur_monster_1 :
                       cur_team.lease == 2 ? cur_monster_2 :
                       null;
            }
        }

        // 시리얼 번호들 ---
        public int cur_avatar_seial { get { return cur_avatar == null ? 0 : cur_avatar.serial; } }
        /// <summary>
        /// Serial accessors fall back to 0 when the team, the slot or the serial lookup comes back
        /// empty.
        /// </summary>
        public int cur_monster_1_seial { get { return cur_monster_1 == null ? 0 : cur_monster_1.serial; } }
        public int cur_monster_2_seial { get { return cur_monster_2 == null ? 0 : cur_monster_2.serial; } }

        // 아바타 몬스터 ID 번호들 ---
        public int cur_avatar_id { get { return cur_avatar == null ? 0 : cur_avatar.avatarid; } }
        /// <summary>
        /// Each id accessor resolves its entity twice, once for the null check and once for the
        /// read, and each resolution repeats the linear search.
        /// </summary>
        public int cur_monster_1_id { get { return cur_monster_1 == null ? 0 : cur_monster_1.monsterid; } }
        public int cur_monster_2_id { get { return cur_monster_2 == null ? 0 : cur_monster_2.monsterid; } }

        // 대여 시리얼 번호
        public int cur_avatar_lease_serial { get { return cur_avatar_lease == null?0: cur_avatar_lease.serial; } }
        /// <summary>
        /// Serial of the leased monster, or 0 when the lease points at the avatar or cannot be
        /// resolved.
        /// </summary>
        public int cur_monster_lease_serial { get { return cur_monster_lease == null?0: cur_monster_lease.serial; } }
        public int cur_lease_id
        {
            get
            {
                // The avatar is checked first, so with lease 0 this is the avatar id, with lease 1
                // or 2 it is the monster id, and otherwise 0. For example, lease = 1 and a current
                // first monster with monsterid 2050 gives 2050.
                return cur_avatar_lease != null ? cur_avatar_lease.avatarid :
                       cur_monster_lease != null ? cur_monster_lease.monsterid :
                       0;
            }
        }

        //---

        public _avatar GetAvatar(int serial)
        {
            // Linear search that returns the first avatar with the serial, so with duplicate
            // serials the later ones are never found. It returns null when nothing matches,
            // including on an empty list.
            int count = avatars.Count;
            for (int i = 0; i < count; ++i)
                if (avatars[i].serial == serial)
                    return avatars[i];
            return null;
        }

        public _monster GetMonster(int serial)
        {
            // Same first-match linear search over monsters, with null on no match.
            int count = monsters.Count;
            for (int i = 0; i < count; ++i)
                if (monsters[i].serial == serial)
                    return monsters[i];
            return null;
        }

        public void TO_USER_DATA(ref _USER_DATA user_data)
        {
            // nTeam receives the team index itself, not a team entry.
            user_data.nTeam = cur_team_id;
            user_data.dwPlayerID = playerid;
            user_data.GuildData.dwGuildID = guild.guildid;

            // Guild skill values are clamped to the struct array by SafeListToArray; the nickname
            // and guild strings are then written by StringMng.StringToByte into the struct's byte
            // fields.
            SafeListToArray(guild.guildskillvalue, user_data.GuildData.nGuildSkillValue);
            StringMng.StringToByte(nickname, ref user_data.szNickName);
            StringMng.StringToByte(guild.name, ref user_data.GuildData.szGuildName);
            StringMng.StringToByte(guild.mark, ref user_data.GuildData.szMark);

            // Each of the following loops packs its list densely: i counts only non-null entries,
            // so [A, null, B] becomes slots 0 and 1. Unlike SafeListToArray these loops do not
            // clamp, so each struct array must hold at least as many slots as there are non-null
            // entries. Slots after the last one written keep their earlier contents.
            int i = 0;
            for (int j = 0; j < avatars.Count; ++j)
                if (avatars[j] != null)
                    avatars[j].TO_AVATAR_DATA(ref user_data.AvatarData[i++]);

            i = 0;
            for (int j = 0; j < monsters.Count; ++j)
                if (monsters[j] != null)
                    monsters[j].TO_MONSTER_DATA(ref user_data.MonsterData[i++]);

            i = 0;
            for (int j = 0; j < costumes.Count; ++j)
                if (costumes[j] != null)
                    costumes[j].TO_COSTUME_DATA(ref user_data.CostumeData[i++]);

            i = 0;
            for (int j = 0; j < teams.Count; ++j)
                if (teams[j] != null)
                    teams[j].TO_TEAM_DATA(ref user_data.TeamData[i++]);

            i = 0;
            for (int j = 0; j < items.Count; ++j)
                if (items[j] != null)
                    items[j].TO_ITEM_DATA(ref user_data.ItemData[i++]);
        }
    }
    #endregion

    #region _team
    /// <summary>
    /// One team: an avatar serial, monster serials in slot order (index 0 and 1 are read by _data),
    /// and lease choosing the leased member (0 avatar, 1 or 2 a monster).
    /// </summary>
    public class _team
    {
        public int avatar = 0;
        public List<int> monster = new List<int>();
        public int lease = 0;

        public void TO_TEAM_DATA(ref _TEAM_DATA team_data)
        {
            team_data.nAvatar = avatar;
            // Monster serials are clamped to the size of nMonster.
            SafeListToArray(monster, team_data.nMonster);
            team_data.nLease = lease;
        }
    }
    #endregion

    #region _avatar
    public class _avatar
    {
        public int serial = 0;
        public int avatarid = 0;
        public int level = 0;
        public List<int> equip = new List<int>();
        public List<int> skill = new List<int>();
        public List<int> costume = new List<int>();
        public List<int> costumeshow = new List<int>();
        public int skillmax = 0;

        public List<_skill> skills = new List<_skill>();
        public List<_stage> stages = new List<_stage>();

        /// <summary>
        /// Returns the first stage whose stageid equals the given index, or null when there is
        /// none.
        /// </summary>
        public _stage GetStageData(int stage_table_index)
        {
            int count = stages.Count;
            for (int i = 0; i < count; ++i)
                if (stages[i].stageid == stage_table_index)
                    return stages[i];
            return null;
        }

        /// <summary>
        /// Scalar fields and the four int lists are copied with clamping, but skills and stages
        /// below are copied by matching index with no null skip or clamp.
        /// </summary>
        public void TO_AVATAR_DATA(ref _AVATAR_DATA avatar_data)
        {
            avatar_data.nSerial = serial;
            avatar_data.nLevel = level;
            avatar_data.nAvatarID = avatarid;

            SafeListToArray(equip, avatar_data.nEquip);
            SafeListToArray(skill, avatar_data.nSkill);
            SafeListToArray(costume, avatar_data.nCostume);
            SafeListToArray(costumeshow, avatar_data.nCostumeShow);

            avatar_data.nSkillMax = skillmax;

            // Skill i goes to SkillCombo[i], so SkillCombo must be at least as long as skills and
            // no entry may be null.
            for (int i = 0; i < skills.Count; ++i)
                skills[i].TO_SKILL_COMBO(ref avatar_data.SkillCombo[i]);

            // The same one-to-one rule applies to stages and StageData.
            for (int i = 0; i < stages.Count; ++i)
                stages[i].TO_STAGE_DATA(ref avatar_data.StageData[i]);
        }
    }
    #endregion

    #region _skill
    public class _skill
    {
        public int skillid = 0;
        public int level = 0;

        public void TO_SKILL_COMBO(ref _SKILL_COMBO skill_combo)
        {
            skill_combo.nID = skillid;
            skill_combo.nLevel = level;
        }
    }
    #endregion

    #region _monster
    public class _monster
    {
        public int monsterid = 0;
        public int serial = 0;
        public int level = 0;
        public int enchant = 0;

        /// <summary>
        /// Monster copies are pure scalar assignments with no lists involved.
        /// </summary>
        public void TO_MONSTER_DATA(ref _MONSTER_DATA monster_data)
        {
            monster_data.nSerial = serial;
            monster_data.nMonsterID = monsterid;
            monster_data.nLevel = level;
            monster_data.nEnchant = enchant;
        }
    }
    #endregion

    #region _costume
    public class _costume
    {
        public int serial = 0;
        public int costumeid = 0;
        public int count = 0;
        public List<int> randomabil = new List<int>();

        public void TO_COSTUME_DATA(ref _COSTUME_DATA costume_data)
        {
            costume_data.nSerial = serial;
            costume_data.nCostumeID = costumeid;
            costume_data.nCount = count;

            // Random abilities longer than nRandomAbil are cut off, and shorter ones leave the
            // remaining slots unchanged.
            SafeListToArray(randomabil, costume_data.nRandomAbil);
        }
    }
    #endregion

    #region _item
    public class _item
    {
        public int itemid = 0;
        public int serial = 0;
        public int count = 0;
        public int enchant = 0;
        public int point = 0;
        public List<int> randomabil = new List<int>();
        public List<int> randomskill = new List<int>();

        /// <summary>
        /// Scalars are copied first; both random lists then go through SafeListToArray
        /// independently, each clamped to its own array.
        /// </summary>
        public void TO_ITEM_DATA(ref _ITEM_DATA item_data)
        {
            item_data.nSerial = serial;
            item_data.nItemID = itemid;
            item_data.nCount = count;
            item_data.nEnchant = enchant;
            item_data.nPoint = point;

            SafeListToArray(randomabil, item_data.nRandomAbil);
            SafeListToArray(randomskill, item_data.nRandomSkill);
        }
    }
    #endregion

    #region _stage
    public class _stage
    {
        public int stageid = 0;
        public int clearcount = 0;
        public int cleartime = 0;
        public int avatarid = 0;
        public List<int> monsterid = new List<int>();

        /// <summary>
        /// Same mapping as SimpleFriendStageInfo.TO_STAGE_DATA, applied to stages held inside an
        /// avatar.
        /// </summary>
        public void TO_STAGE_DATA(ref _STAGE_DATA stage_data)
        {
            stage_data.nStageID = stageid;
            stage_data.nClearCount = clearcount;
            stage_data.nClearTime = cleartime;
            stage_data.nAvatarID = avatarid;

            SafeListToArray(monsterid, stage_data.nMonsterID);
        }
    }
    #endregion

    #region _guild
    public class _guild
    {
        public uint guildid = 0;
        public string name;
        public string mark;
        /// <summary>
        /// TO_USER_DATA copies this list into nGuildSkillValue and writes name and mark as bytes.
        /// Name and mark have no initializer and stay null when absent from the JSON.
        /// </summary>
        public List<int> guildskillvalue = new List<int>();
    }

    public class _guild_skill
    {
        public int guildid = 0;
        public int skillid = 0;
        public int level = 0;
    }
    #endregion

    #region _siege_battle

    public class _siege_record
    {
        public uint playerid = 0;
        public uint recordid = 0;
        public uint result = 0;
        public uint enemyid = 0;
        public uint avatarid = 0;
        public string nickname;
        public int siegepoint = 0;
        public int point = 0;     //실제 킬포인트
        public int gold = 0;
        public int jewel = 0;
        public int revenge = 0;
        public string recordtime;
    }

    #endregion
    #endregion

    /// <summary>
    /// Facebook
    /// </summary>

    #region fb_myprofile
    public class fb_myprofile
    {
        public string id = string.Empty;
        public string name = string.Empty;
        public string email = string.Empty;
        /// <summary>
        /// The picture object is read as a dictionary, so each key under it maps to an
        /// fb_picture_data.
        /// </summary>
        public Dictionary<string, fb_picture_data> picture = new Dictionary<string, fb_picture_data>();
    }
    #endregion

    #region fb_friends
    public class fb_friends
    {
        public List<fb_user_data> data = new List<fb_user_data>();
        public fb_paging paging = new fb_paging();
    }

    public class fb_paging
    {
        /// <summary>
        /// Holds the next-page value from the reply, and stays empty when the JSON gives none.
        /// </summary>
        public string next = string.Empty;
    }

    public class fb_user_data
    {
        public string name = string.Empty;
        public string id = string.Empty;
        /// <summary>
        /// Same dictionary shape as in fb_myprofile.
        /// </summary>
        public Dictionary<string, fb_picture_data> picture = new Dictionary<string, fb_picture_data>();
    }

    public class fb_picture_data
    {
        public uint height = 0;
        public bool is_silhouette = false;
        public string url = string.Empty;
        public uint width = 0;
    }

    public class fb_request_feed_id
    {
        public string request = string.Empty;
        /// <summary>
        /// Recipient ids, starting as an empty list.
        /// </summary>
        public List<string> to = new List<string>();
    }
    #endregion

    /// <summary>
    /// Guildwar
    /// </summary>

    #region guildwar

    public class guildwarMemberid
    {
        /// <summary>
        /// Member player ids only; member details come in guildwarMemberinfo.
        /// </summary>
        public List<uint> guildmember = new List<uint>();
    }

    public class guild_data
    {
        public uint dwGuildID = 0;
        public string name = string.Empty;
        public string mark = string.Empty;
        public uint level = 0;
        public uint hornor = 0;
        public uint guildwartotalpoint = 0;
        public uint guildwarstate = 0;
        public uint guildwarrank = 0;
        public List<uint> guildwarrecord = new List<uint>();
        public List<uint> guildmember = new List<uint>();
    }

    public class _guildwarAvatar
    {
        public uint avatarid = 0;
        public uint level = 0;
    }

    public class _guildwarArena
    {
        public uint arenapoint = 0;
        public uint guildwartoken = 0;
        public uint guildwarpoint = 0;
        public uint guildwarstate = 0;
        public uint joincount = 0;


    }

    public class guildwarMemberinfo
    {
        public uint playerid = 0;
        public string nickname = string.Empty;
        /// <summary>
        /// avatar and arena have no initializer and stay null when the reply omits them.
        /// </summary>
        public _guildwarAvatar avatar;
        public _guildwarArena arena;
    }

    public class guildwarRank_Memberinfo
    {
        public uint playerid = 0;
        public string nickname = string.Empty;
        public uint avatarid = 0;
        public uint avatarlevel = 0;
        public uint arenapoint = 0;
        public uint todaypoint = 0;
    }

    public class guildwarRank_Guildinfo
    {
        public uint guildid = 0;
        public string name = string.Empty;
        public string mark = string.Empty;
        public uint guildwartotalpoint = 0;
        public uint guildwarrank = 0;
    }

    public class guildWarTeamData
    {
        public uint playerid = 0;
        public uint teamid = 0;
        public List<uint> member = new List<uint>();
    }

    public class guildbuff
    {
        public int guildid = 0;
        public int buffid = 0;
        public int buffpoint = 0;
    }

    public class guildwarrecordmember
    {
        public uint playerid = 0;
        public uint recordid = 0;
        public uint guildid = 0;
        public uint result = 0;
        public uint enermyid = 0;
        public uint avatarid = 0;
        public uint attackpoint = 0;
        public uint token = 0;
        public string nickname = string.Empty;
        public string enermynickname = string.Empty;
        public string attacktime = string.Empty;
    }

    public class guildwarmatchingInfo
    {
        public uint guildid = 0;
        public string name = string.Empty;
        public string mark = string.Empty;
        public uint guildwartotalpoint = 0;
        public uint guildwarstate = 0;
        public uint guildwarrank = 0;
        public uint hornor = 0;
        public List<uint> guildwarrecord = new List<uint>();
        /// <summary>
        /// alience and enermy have no initializer, so they are null when absent, while the lists
        /// below start empty.
        /// </summary>
        public guildwarMemberid alience;
        public guild_data enermy;
        public List<guildwarMemberinfo> enermymemberdata = new List<guildwarMemberinfo>();
        public List<guildwarMemberinfo> aliencememberdata = new List<guildwarMemberinfo>();
        public List<guildbuff> alienceguildbuff = new List<guildbuff>();
        public uint openui = 0;
    }

    public class guildwarboardInfo
    {
        public uint guildid = 0;
        public List<guildwarrecordmember> attackrecord = new List<guildwarrecordmember>();
        public List<guildwarrecordmember> defencerecord = new List<guildwarrecordmember>();

    }

    public class guildwarrankinfo
    {
        /// <summary>
        /// All three ranking lists start null and stay null when their key is missing.
        /// </summary>
        public List<guildwarRank_Memberinfo> player;
        public List<guildwarRank_Guildinfo> guildwarrank;
        public List<guildwarRank_Guildinfo> monthrank;
    }

    public class guildwarbuff
    {
        public uint guildid = 0;
        public uint index = 0;
        public uint buffid = 0;
        public uint buffpoint = 0;
    }

    public class guildwarbuffinfo
    {
        /// <summary>
        /// Starts null when the reply has no guildwarbuff key.
        /// </summary>
        public List<guildwarbuff> guildwarbuff;
    }

    public class guildwarguildinfo
    {
        /// <summary>
        /// Wraps a single GuildInfo under the guild key and is null when that key is absent.
        /// </summary>
        public GuildInfo guild;
    }
    #endregion

    /// <summary>
    /// nickname change
    /// </summary>

    #region _nickinfo
    public class nickinfo
    {
        public int returncode = 0;
        /// <summary>
        /// The nickname pairs with the returncode in the same reply.
        /// </summary>
        public string nickname;
    }
    #endregion

    /// <summary>
    /// inappgoogleinfo 
    /// </summary>
    #region inappinfo
    public class inappinfo
    {
        public int returncode = 0;
        public int shopid = 0;
        public int receive = 0;
        /// <summary>
        /// data and signature are kept as raw strings and are not parsed here.
        /// </summary>
        public string data;
        public string signature;
    }
    #endregion

    //google translate api json parse
    #region translateApi
    public class Translations
    {
        /// <summary>
        /// Starts null when the reply lacks translations; each entry holds the translated text and
        /// the detected source language.
        /// </summary>
        public List<Translation> translations;
    }

    public class Translation
    {
        public string translatedText;
        public string detectedSourceLanguage;
    }
    #endregion

    #region ____ china
    public class China360UserInfo
    {
        /// <summary>
        /// Every field is read as a string, including sex and area.
        /// </summary>
        public string id;
        public string name;
        public string avatar;
        public string sex;
        public string area;
        public string nick;
    }

    #endregion
}
