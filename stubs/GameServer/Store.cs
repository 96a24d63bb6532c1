// Stand-in for the game's servers: the small store behind the stand-in's answers (players registered by nickname with their _USER_DATA, mails, friends, gifts, guilds; the support service's notice and popups), in memory and saved to the data folder when one is given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using JalbeRix.Struct;
using Newtonsoft.Json;

namespace GameServer
{
    public sealed class PlayerRecord
    {
        public uint Id;
        public string Nickname;
        // Linked sign-in accounts, "authtype:account".
        public List<string> Accounts = new List<string>();
        public _USER_DATA Data = new _USER_DATA();
        public List<JsonStruct.Mail> Mails = new List<JsonStruct.Mail>();
        public List<uint> Friends = new List<uint>();
        // Players whose friend invitation waits for this player's answer.
        public List<uint> Invites = new List<uint>();
        public List<JsonStruct.InvatedFriend> SocialInvites = new List<JsonStruct.InvatedFriend>();
        // Gifts this player sent, by friend.
        public List<JsonStruct.GiifInfo> Gifts = new List<JsonStruct.GiifInfo>();
        public uint GuildId;
        public int StageId;
        public uint PlayKey;
        public int NextSerial = 1;
        // The coupon redeemed and the daily packages bought (packageboard).
        public JsonStruct.DailyReward DailyReward = new JsonStruct.DailyReward();
        // Roulette spins by "roulette:wheel:day".
        public Dictionary<string, int> Spins = new Dictionary<string, int>();
    }

    public sealed class GuildRecord
    {
        public JsonStruct.GuildInfo Info = new JsonStruct.GuildInfo();
        public List<uint> Members = new List<uint>();
        // The guild war: its battle log and its buff slots (made on first use from the game's table).
        public List<JsonStruct.guildwarrecordmember> WarAttacks = new List<JsonStruct.guildwarrecordmember>();
        public List<JsonStruct.guildwarrecordmember> WarDefences = new List<JsonStruct.guildwarrecordmember>();
        public List<JsonStruct.guildwarbuff> WarBuffs;
        // The guild's board (its chat tab), oldest first.
        public List<JsonStruct.GuildBoardInfo> Boards = new List<JsonStruct.GuildBoardInfo>();
    }

    public sealed class Store
    {
        public const uint FirstPlayerId = 1001;
        public const int FirstAvatarId = 101;

        [JsonIgnore] public readonly object Lock = new object();
        public Dictionary<uint, PlayerRecord> Players = new Dictionary<uint, PlayerRecord>();
        public Dictionary<uint, GuildRecord> Guilds = new Dictionary<uint, GuildRecord>();
        // The support service's notice by language code ("" for any other language).
        public Dictionary<string, SupportService.Notice> Notices = new Dictionary<string, SupportService.Notice>();
        public SupportService.Popups Popups = new SupportService.Popups();
        public List<int> Ends = new List<int>();
        public List<JsonStruct.EventSchedule> Schedules = new List<JsonStruct.EventSchedule>();
        // The hot time on now (EVENT_TIME's answer).
        public JalbeRix.Enum.eEVENTTIME EventTime;
        public uint NextMailId = 1;
        // Coupons by number, each with the reward it gives; a redeemed one holds its player.
        public Dictionary<string, JsonStruct.RewardInfo> Coupons = new Dictionary<string, JsonStruct.RewardInfo>();

        readonly string m_File;

        public Store(string dataDir)
        {
            if (string.IsNullOrEmpty(dataDir)) return;
            Directory.CreateDirectory(dataDir);
            m_File = Path.Combine(dataDir, "store.json");
            if (File.Exists(m_File)) JsonConvert.PopulateObject(File.ReadAllText(m_File), this, Settings);
        }

        static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };

        public void Save()
        {
            if (m_File == null) return;
            lock (Lock) File.WriteAllText(m_File, JsonConvert.SerializeObject(this, Settings));
        }

        public static string AccountKey(int authType, string account) { return authType + ":" + account; }

        public PlayerRecord Find(uint id)
        {
            lock (Lock) return Players.TryGetValue(id, out PlayerRecord p) ? p : null;
        }

        public PlayerRecord FindAccount(string key)
        {
            lock (Lock) return Players.Values.FirstOrDefault(p => p.Accounts.Contains(key));
        }

        public PlayerRecord FindNickname(string nickname)
        {
            lock (Lock) return Players.Values.FirstOrDefault(p => string.Equals(p.Nickname, nickname, StringComparison.OrdinalIgnoreCase));
        }

        // A nickname fits the packets' 25-byte field with its terminator, and no one has it yet.
        public bool NicknameFree(string nickname)
        {
            return !string.IsNullOrWhiteSpace(nickname) && Encoding.UTF8.GetByteCount(nickname) <= JalbeRix.common.NICKNAME_LEN
                && FindNickname(nickname) == null;
        }

        public PlayerRecord Register(string accountKey, string nickname, out int returnCode)
        {
            lock (Lock)
            {
                returnCode = JalbeRix.ErrorCode.ERROR_REGIST_ACCOUT;
                if (FindAccount(accountKey) != null) return null;
                returnCode = JalbeRix.ErrorCode.ERROR_REGIST_NICKNAME;
                if (!NicknameFree(nickname)) return null;
                var p = new PlayerRecord { Id = Players.Count == 0 ? FirstPlayerId : Players.Keys.Max() + 1, Nickname = nickname };
                p.Accounts.Add(accountKey);
                p.Data.dwPlayerID = p.Id;
                StringMng.StringToByte(nickname, ref p.Data.szNickName);
                // Capacities as large as the packet arrays hold.
                p.Data.nTeamMax = p.Data.TeamData.Length;
                p.Data.nItemMax = p.Data.ItemData.Length;
                p.Data.nMonsterMax = p.Data.MonsterData.Length;
                // A first character (the first class of the creature table) in the current team, so that the login goes on to the lobby.
                _AVATAR_DATA first = p.Data.AvatarData[0];
                first.nSerial = p.NextSerial++;
                first.nAvatarID = FirstAvatarId;
                first.nLevel = 1;
                p.Data.TeamData[p.Data.nTeam].nAvatar = first.nSerial;
                Players.Add(p.Id, p);
                returnCode = JalbeRix.common.SUCCESS;
                return p;
            }
        }

        public JsonStruct.Mail AddMail(PlayerRecord to, JsonStruct.Mail mail)
        {
            lock (Lock)
            {
                mail.playerid = to.Id;
                mail.mailid = NextMailId++;
                to.Mails.Add(mail);
                return mail;
            }
        }
    }
}
