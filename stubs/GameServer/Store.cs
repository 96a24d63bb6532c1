// Stand-in for the game's servers: the small store behind the stand-in's answers (players registered by nickname with their _USER_DATA, mails, friends, gifts, guilds; the support service's notice and popups; maintenance, the lowest accepted version and blocked players), in memory and saved to the data folder when one is given.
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
        // Packages bought (real-money purchases are refused, so only a stored record holds any).
        public List<JsonStruct.PackageInfo> Packages = new List<JsonStruct.PackageInfo>();
        // Rewards already given once: books, quests ("type:id").
        public HashSet<string> Claimed = new HashSet<string>();
        public int StageId;
        // The territory (game server) the player is on, 1..3.
        public int Territory = 1;
        public uint PlayKey;
        // The items that the last GAME_START dealt: the boss drop, the four monster drops, the three reward boxes.
        public int[] Dealt = new int[0];
        // The player that the last siege search found, whom a siege stage attacks.
        public uint SiegeEnemyId;
        // The siege structures being upgraded, by serial.
        public Dictionary<int, SiegeUpgrade> SiegeUpgrades = new Dictionary<int, SiegeUpgrade>();
        public int NextSerial = 1;
        // The coupon redeemed and the daily packages bought (packageboard).
        public JsonStruct.DailyReward DailyReward = new JsonStruct.DailyReward();
        // Roulette spins by "roulette:wheel:day".
        public Dictionary<string, int> Spins = new Dictionary<string, int>();
    }

    /// <summary>
    /// A siege structure's upgrade under way: the upgrade slot it takes (1-based, as the client sends it) and when it ends.
    /// </summary>
    public sealed class SiegeUpgrade
    {
        public int Slot;
        public DateTime End;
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
        // The package offers: their tables and the managed list with images.
        public List<JsonStruct.PackageInfo> PackageTables = new List<JsonStruct.PackageInfo>();
        public List<JsonStruct.Package> Packages = new List<JsonStruct.Package>();
        // Siege battles: playerid attacked enemyid.
        public List<JsonStruct._siege_record> SiegeRecords = new List<JsonStruct._siege_record>();
        public uint NextMailId = 1;
        // Coupons by number, each with the reward it gives; a redeemed one holds its player.
        public Dictionary<string, JsonStruct.RewardInfo> Coupons = new Dictionary<string, JsonStruct.RewardInfo>();
        // The session server's refusals of a sign-in (VERSION_2): every one while under maintenance (-101), a client older
        // than the lowest accepted version (-102, "1.0.1"; none: any), a blocked player, by id, with its reason (-103).
        public bool Maintenance;
        public string LowestVersion;
        public Dictionary<uint, string> Blocked = new Dictionary<uint, string>();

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

        // A dotted version older than the lowest accepted one, number by number ("1.0.9" before "1.0.10").
        public bool TooOld(string version)
        {
            if (string.IsNullOrEmpty(LowestVersion)) return false;
            int[] have = Numbers(version), least = Numbers(LowestVersion);
            for (int i = 0; i < Math.Max(have.Length, least.Length); i++)
            {
                int a = i < have.Length ? have[i] : 0, b = i < least.Length ? least[i] : 0;
                if (a != b) return a < b;
            }
            return false;
        }

        static int[] Numbers(string version)
        {
            return (version ?? "").Split('.').Select(n => int.TryParse(n, out int v) ? v : 0).ToArray();
        }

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
                // No character: the client's login sends an account without one to the tutorial, which registers it (REGIST_AVATAR).
                // The base tickets, full.
                p.Data.nTicket = p.Data.nTicketMax = JalbeRix.Define.BASE_TICKET;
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
