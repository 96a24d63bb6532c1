// Stand-in for the game's servers, the HTTP side on 127.0.0.1: the CDN (start-up config, patch catalogue), the control server (/users/lobbyserver), the support service (/support/...), the JSON API (/users/...) and the social network's profile pictures, each answer computed from the request and the store.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using JalbeRix;
using JalbeRix.Struct;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// Serves the HTTP answers the game expects from its servers, on a loopback port; with port 0
    /// the system picks the port, and Port reads back the one actually bound. Run starts a
    /// background thread that accepts connections, and each connection gets its own thread that
    /// reads one request, routes it by path and writes one reply with Connection: close. The
    /// catalogue answers start-up, patch and lobby-server requests, Translate and Picture answer
    /// without the store, and Support and Users read or change the shared Store under Store.Lock.
    /// Users also saves the store after every call, reads included. JSON, format, cast, overflow
    /// and argument errors raised while routing come back as a 400 plain-text reply carrying the
    /// exception message. Stop ends the accept loop: the listener's SocketException or
    /// ObjectDisposedException is swallowed there.
    /// </summary>
    public sealed class Http
    {
        sealed class Reply
        {
            public int Status = 200;
            public string Type = "application/json; charset=utf-8";
            public byte[] Body;

            public static Reply Json(object value) { return new Reply { Body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value)) }; }
            public static Reply Data(byte[] data) { return data == null ? NotFound : new Reply { Type = "application/octet-stream", Body = data }; }
            public static Reply Text(string text) { return new Reply { Type = "text/plain; charset=utf-8", Body = Encoding.UTF8.GetBytes(text) }; }
            public static Reply NotFound { get { return new Reply { Status = 404, Type = "text/plain", Body = Encoding.ASCII.GetBytes("not found") }; } }
        }

        readonly Server m_Server;
        readonly TcpListener m_Listener;
        public readonly int Port;

        public Http(Server server, int port)
        {
            m_Server = server;
            m_Listener = new TcpListener(IPAddress.Loopback, port);
            m_Listener.Start();
            Port = ((IPEndPoint)m_Listener.LocalEndpoint).Port;
        }

        Store Store { get { return m_Server.Store; } }

        public void Run()
        {
            new Thread(Accept) { IsBackground = true, Name = "http " + Port }.Start();
        }

        public void Stop() { m_Listener.Stop(); }

        void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = m_Listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        // One request per connection: the head up to the blank line, a body of Content-Length bytes.
        void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    stream.ReadTimeout = 30000;
                    var head = new List<byte>();
                    while (head.Count < 4 || head[head.Count - 4] != '\r' || head[head.Count - 3] != '\n' || head[head.Count - 2] != '\r' || head[head.Count - 1] != '\n')
                    {
                        int b = stream.ReadByte();
                        if (b < 0 || head.Count > 65536) return;
                        head.Add((byte)b);
                    }
                    string[] lines = Encoding.ASCII.GetString(head.ToArray()).Split("\r\n");
                    string[] start = lines[0].Split(' ');
                    if (start.Length < 2) return;
                    // The request method is never looked at, unlike an HTTP/1.1 server, so GET and
                    // POST reach the same handler. A Transfer-Encoding: chunked body is not
                    // decoded either: only Content-Length sets how many bytes are read, so a
                    // chunked request is routed with an empty body.
                    int length = 0;
                    foreach (string line in lines.Skip(1))
                    {
                        int colon = line.IndexOf(':');
                        if (colon > 0 && line.Substring(0, colon).Trim().Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                            length = int.Parse(line.Substring(colon + 1).Trim(), CultureInfo.InvariantCulture);
                    }
                    var body = new byte[length];
                    for (int read = 0, n; read < length; read += n)
                        if ((n = stream.Read(body, read, length - read)) <= 0) return;

                    string target = start[1];
                    int q = target.IndexOf('?');
                    string path = Uri.UnescapeDataString(q < 0 ? target : target.Substring(0, q));
                    Dictionary<string, string> query = (q < 0 ? "" : target.Substring(q + 1)).Split('&', StringSplitOptions.RemoveEmptyEntries)
                        .Select(p => p.Split('=', 2)).GroupBy(p => Uri.UnescapeDataString(p[0]))
                        .ToDictionary(g => g.Key, g => g.First().Length > 1 ? Uri.UnescapeDataString(g.First()[1].Replace('+', ' ')) : "");

                    Reply reply;
                    try { reply = Route(path, query, Encoding.UTF8.GetString(body)); }
                    catch (Exception e) when (e is JsonException || e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
                    {
                        reply = new Reply { Status = 400, Type = "text/plain", Body = Encoding.UTF8.GetBytes(e.Message) };
                    }
                    string status = reply.Status == 200 ? "200 OK" : reply.Status == 404 ? "404 Not Found" : reply.Status + " Bad Request";
                    byte[] header = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: " + reply.Type + "\r\nContent-Length: " + reply.Body.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(header, 0, header.Length);
                    stream.Write(reply.Body, 0, reply.Body.Length);
                }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
                catch (Exception e) { Console.Error.WriteLine("http: " + e); }
            }
        }

        Reply Route(string path, Dictionary<string, string> query, string body)
        {
            Catalogue catalogue = m_Server.Catalogue;
            if (path == Catalogue.StartupPath) return Reply.Data(catalogue.Startup);
            // The catalogue and the pack it lists (no patches).
            if (path.StartsWith(Catalogue.PatchPath))
                return Reply.Data(catalogue.Database(path.Substring(Catalogue.PatchPath.Length)) ?? catalogue.Package(path.Substring(Catalogue.PatchPath.Length)));
            if (path == "/users/lobbyserver") return Reply.Json(new { servers = catalogue.LobbyServers() });
            if (path == TranslatePath) return Translate(body);
            if (path.StartsWith("/support/"))
            {
                string lang;
                query.TryGetValue("lang", out lang);
                return Support(path.Substring("/support/".Length), lang ?? "");
            }
            // The social network's profile picture (graph.facebook.com/<account>/picture?width=&height=) of a player
            // signed in with that account: a plain picture of the size asked for.
            if (path.EndsWith("/picture") && path.Count(c => c == '/') == 2)
            {
                string account = path.Substring(1, path.Length - "/picture".Length - 1);
                if (Store.FindAccount(Store.AccountKey((int)JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_FACEBOOK, account)) == null) return Reply.NotFound;
                // The Graph API's picture endpoint normally answers with a redirect to the image.
                // This stub sends the PNG bytes themselves with status 200, and a width or height
                // that is missing, not a number, or outside 1 to 1024 becomes 50.
                return new Reply { Type = "image/png", Body = Picture(Size(query, "width"), Size(query, "height")) };
            }
            if (path.StartsWith("/users/"))
            {
                JObject json = string.IsNullOrWhiteSpace(body) ? null : JToken.Parse(body) as JObject;
                lock (Store.Lock)
                {
                    Reply reply = Users(path.Substring("/users/".Length), json ?? new JObject());
                    Store.Save();
                    return reply;
                }
            }
            return Reply.NotFound;
        }

        // The translation service's path (its host is mapped here): a plain stand-in that sends the text back marked with the
        // target language, as the service's JSON answer.
        public const string TranslatePath = "/language/translate/v2";

        static Reply Translate(string body)
        {
            // The real v2 service accepts several q fields in one request and returns one
            // translation for each. Here a repeated field name makes ToDictionary throw an
            // ArgumentException, which Serve turns into a 400 plain-text reply instead of a
            // translations list.
            Dictionary<string, string> form = body.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(f => f.Split('=', 2))
                .ToDictionary(f => WebUtility.UrlDecode(f[0]), f => f.Length > 1 ? WebUtility.UrlDecode(f[1]) : "");
            string text, target;
            if (!form.TryGetValue("q", out text) || !form.TryGetValue("target", out target) || target == "")
                return Reply.Json(new { error = new { code = 400, message = "Missing q or target" } });
            return Reply.Json(new { data = new { translations = new[] { new { translatedText = "[" + target + "] " + text } } } });
        }

        static int Size(Dictionary<string, string> query, string name)
        {
            string value;
            int size;
            return query.TryGetValue(name, out value) && int.TryParse(value, out size) && size > 0 && size <= 1024 ? size : 50;
        }

        // A grey PNG of that size (8-bit greyscale, no filter).
        static byte[] Picture(int width, int height)
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
                for (int y = 0; y < height; y++)
                {
                    z.WriteByte(0);
                    z.Write(Enumerable.Repeat((byte)0x80, width).ToArray(), 0, width);
                }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream png, string type, byte[] data)
        {
            byte[] body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            var number = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
            png.Write(number, 0, 4);
            png.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            }
            BinaryPrimitives.WriteUInt32BigEndian(number, ~crc);
            png.Write(number, 0, 4);
        }

        Reply Support(string service, string lang)
        {
            lock (Store.Lock)
            {
                switch (service)
                {
                    case "notice":
                        SupportService.Notice notice;
                        return Reply.Json(Store.Notices.TryGetValue(lang, out notice) || Store.Notices.TryGetValue("", out notice) ? notice : new SupportService.Notice());
                    case "popups": return Reply.Json(Store.Popups);
                    case "ends": return Reply.Json(new { ends = Store.Ends });
                    default: return Reply.Text("Stand-in support page: " + service + " (" + lang + ")");
                }
            }
        }

        static object Ok(int code = common.SUCCESS) { return new JsProtocol.JsReturnCode { returncode = code }; }

        Reply Users(string name, JObject q)
        {
            PlayerRecord me = Store.Find((uint?)q["playerid"] ?? 0);
            PlayerRecord friend = Store.Find((uint?)q["friendid"] ?? 0);
            switch (name)
            {
                case "nickname2":
                {
                    string nickname = ((string)q["nickname"] ?? "").Trim();
                    return Reply.Json(new JsonStruct.nickinfo { returncode = Store.NicknameFree(nickname) ? common.SUCCESS : ErrorCode.ERROR_REGIST_NICKNAME, nickname = nickname });
                }
                case "auth":
                {
                    if (me == null) return Reply.Json(Ok(ErrorCode.ERROR_LOGIN_NOTEXIST_PLAYER));
                    string key = Store.AccountKey((int?)q["authtype"] ?? 0, (string)q["account"] ?? "");
                    PlayerRecord owner = Store.FindAccount(key);
                    if (owner != null && owner != me) return Reply.Json(Ok(-1005));
                    if (owner == null) me.Accounts.Add(key);
                    return Reply.Json(Ok());
                }
                case "logout":
                {
                    // A linked account is unlinked; the last one stays, as the player signs in with it.
                    string key = Store.AccountKey((int?)q["authtype"] ?? 0, (string)q["account"] ?? "");
                    if (me != null && me.Accounts.Count > 1) me.Accounts.Remove(key);
                    return Reply.Json(Ok());
                }
                case "block":
                {
                    // A blocked player's nickname and reason; none for a player who is not blocked.
                    string reason;
                    return Reply.Json(new { returncode = me == null || !Store.Blocked.TryGetValue(me.Id, out reason) ? null : new { nickname = me.Nickname, reason } });
                }
                case "gifts":
                    return Reply.Json(new { gifts = me == null ? new List<JsonStruct.GiifInfo>() : me.Gifts });
                case "gift":
                {
                    if (me == null || friend == null) return Reply.Json(new { gifts = new object[0] });
                    var gift = new JsonStruct.GiifInfo { playerid = me.Id, friendid = friend.Id, gifttype = (int)JalbeRix.Enum.eGIFTTYPE.GIFTTYPE_FRIEND, gifttime = Now() };
                    me.Gifts.Add(gift);
                    return Reply.Json(new { gifts = new[] { gift } });
                }
                case "mails":
                    return Reply.Json(new JsonStruct.Mails { mails = me == null ? new JsonStruct.Mail[0] : me.Mails.ToArray() });
                case "invitefriend":
                case "allowfriend":
                case "kickoutfriend":
                    return Reply.Json(Ok(Friends(name, me, friend)));
                case "simpleprofile":
                    return Reply.Json(new JsonStruct.FriendFind { friends = me == null ? new List<JsonStruct.SimpleFriendInfo>() : FriendList(me) });
                case "randomsimpleprofile":
                case "findsimpleprofile":
                case "simplesocial":
                {
                    string nickname = (string)q["nickname"];
                    var accounts = new HashSet<string>((q["accounts"] as JArray ?? new JArray()).Select(a => Store.AccountKey((int?)q["authtype"] ?? 0, (string)a)));
                    IEnumerable<PlayerRecord> found = Store.Players.Values.Where(p => p != me);
                    if (name == "randomsimpleprofile") found = found.Where(p => me == null || !me.Friends.Contains(p.Id)).OrderBy(p => Guid.NewGuid()).Take(20);
                    else if (name == "findsimpleprofile") found = found.Where(p => !string.IsNullOrEmpty(nickname) && p.Nickname.IndexOf(nickname, StringComparison.OrdinalIgnoreCase) >= 0);
                    else found = found.Where(p => p.Accounts.Any(accounts.Contains));
                    return Reply.Json(new JsonStruct.FriendFind { friends = found.Select(p => Simple(p, me != null && me.Friends.Contains(p.Id) ? 1u : 0u)).ToList() });
                }
                case "invitesocial":
                    if (me == null) return Reply.Json(Ok(ErrorCode.ERROR_LOGIN_NOTEXIST_PLAYER));
                    me.SocialInvites.Add(new JsonStruct.InvatedFriend { playerid = me.Id, account = (string)q["account"] ?? "", type = (uint?)q["type"] ?? 0, expiretime = DateTime.UtcNow.AddDays(7).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) });
                    return Reply.Json(Ok());
                case "invites":
                    return Reply.Json(new JsonStruct.InviteRequestSocialFriend { invites = me == null ? new List<JsonStruct.InvatedFriend>() : me.SocialInvites });
                case "guild":
                {
                    GuildRecord g;
                    Store.Guilds.TryGetValue((uint?)q["guildid"] ?? (me == null ? 0 : me.GuildId), out g);
                    return Reply.Json(new { returncode = g == null ? 0 : common.SUCCESS, guild = g == null ? null : g.Info, members = g == null ? null : Members(g) });
                }
                case "guilds":
                case "findguilds":
                {
                    string find = ((string)q["name"] ?? (string)q["guildname"] ?? "").Trim();
                    return Reply.Json(new { guilds = Store.Guilds.Values.Select(g => g.Info).Where(g => find == "" || g.name.IndexOf(find, StringComparison.OrdinalIgnoreCase) >= 0).ToList() });
                }
                case "simpleguildmembers":
                {
                    GuildRecord g;
                    Store.Guilds.TryGetValue((uint?)q["guildid"] ?? (me == null ? 0 : me.GuildId), out g);
                    return Reply.Json(new { members = g == null ? new List<JsonStruct.SimpleGuildMemberInfo>() : Members(g) });
                }
                case "registguildboard":
                case "guildboards":
                {
                    GuildRecord g;
                    if (me == null || !Store.Guilds.TryGetValue(me.GuildId, out g)) return Reply.Json(Ok(common.FAIL));
                    if (name == "guildboards")
                        return Reply.Json(new { returncode = new { boards = Enumerable.Reverse(g.Boards).Take(50).ToList() } });
                    g.Boards.Add(new JsonStruct.GuildBoardInfo { boardid = g.Boards.Count == 0 ? 1 : g.Boards.Max(b => b.boardid) + 1, guildid = g.Info.guildid, playerid = me.Id,
                        nickname = me.Nickname, avatarid = (uint?)q["avatarid"] ?? 0, message = (string)q["message"] ?? "", datetime = Now() });
                    return Reply.Json(Ok());
                }
                case "guildwarboard":
                case "guildwarmanage":
                {
                    GuildRecord g;
                    if (!Store.Guilds.TryGetValue((uint?)q["guildid"] ?? 0, out g) || me == null || !g.Members.Contains(me.Id)) return Reply.Json(Ok(common.FAIL));
                    if (name == "guildwarboard")
                        return Reply.Json(new { returncode = common.SUCCESS, data = new JsonStruct.guildwarboardInfo { guildid = g.Info.guildid, attackrecord = g.WarAttacks, defencerecord = g.WarDefences } });
                    return Reply.Json(new { returncode = common.SUCCESS, data = new JsonStruct.guildwarbuffinfo { guildwarbuff = m_Server.Catalogue.GuildWarBuffs(g) } });
                }
                case "multiplayers":
                {
                    // The other members of a party, asked for as playerid1, playerid2...: each with the data the game keeps of a player.
                    var found = new JsonStruct._multiplaydatas();
                    foreach (JProperty prop in q.Properties().Where(x => x.Name.StartsWith("playerid") && x.Name.Length > "playerid".Length))
                    {
                        PlayerRecord p = Store.Find((uint?)prop.Value ?? 0);
                        if (p != null) found.multiplayers.Add(MultiPlayData(p, (int?)q["stageid"] ?? 0));
                    }
                    return Reply.Json(new { returncode = found });
                }
                case "tutorialplayers":
                    return Reply.Json(new { returncode = new JsonStruct._multiplaydatas() });
                // The offers on sale (package tables, and the managed list with its images) and the packages the player bought.
                case "packagetables":
                    return Reply.Json(new { invites = Store.PackageTables });
                case "loadtoolpackagetable2":
                    return Reply.Json(new { invites = Store.Packages });
                case "packages":
                    return Reply.Json(new { invites = me == null ? new List<JsonStruct.PackageInfo>() : me.Packages });
                case "shoppackage":
                    return Reply.Json(new { package = me == null ? new List<JsonStruct.PackageInfo>() : me.Packages });
                case "getpackagecount":
                    return Reply.Json(new JsonStruct.Count { returncode = common.SUCCESS });
                case "packageboard":
                    // The player's redeemed coupon and daily packages (bought only through the store, so none here).
                    return Reply.Json(me == null ? new JsonStruct.DailyReward() : me.DailyReward);
                case "coupon":
                {
                    // A coupon of the store is redeemed once, by one player, and becomes the player's coupon reward.
                    JsonStruct.RewardInfo coupon;
                    if (me == null) return Reply.Json(Ok(ErrorCode.ERROR_COUPON_FIND_NOT_PLAYER));
                    if (!Store.Coupons.TryGetValue(((string)q["couponid"] ?? "").Trim(), out coupon)) return Reply.Json(Ok(ErrorCode.ERROR_COUPON_FIND_NOT_COUPONNUMBER));
                    if (coupon.playerid != 0) return Reply.Json(Ok(coupon.playerid == me.Id ? ErrorCode.ERROR_COUPON_ALEADY_USE_PLAYER : ErrorCode.ERROR_COUPON_ALEADY_USE_OTHER));
                    coupon.playerid = me.Id;
                    me.DailyReward.coupon = coupon;
                    return Reply.Json(Ok());
                }
                case "iabverifier2":
                    // Billing answers unpaid: no receipt is taken as paid.
                    return Reply.Json(Ok(ErrorCode.ERROR_INVALID_RECEIPT));
                case "profile":
                {
                    // Another player's lobby (its playerid): the data the game keeps of a player, by id.
                    var found = new Dictionary<string, JsonStruct._data>();
                    if (me != null) found[me.Id.ToString(CultureInfo.InvariantCulture)] = MultiPlayData(me, (int?)q["stageid"] ?? 0).data;
                    return Reply.Json(found);
                }
                case "rankingversion":
                    return Reply.Json(1);
                case "getstagerank":
                {
                    // the client reads the reply's returncode before its rows
                    JsonStruct.StageDatas rank = StageRank((int?)q["stageid"] ?? 0);
                    return Reply.Json(new { returncode = common.SUCCESS, rank.stageid, rank.data });
                }
                case "arenas":
                    return Reply.Json(new { returncode = new JsonStruct._arenas { arenas = ArenaRank((int?)q["arenaid"] ?? 0) } });
                case "guildwarmatching":
                case "guildwarrank":
                case "findguildinfo":
                {
                    // The guild of the player (findguildinfo: the guild asked for), else the game's code for no guild.
                    GuildRecord g;
                    uint guildId = name == "findguildinfo" ? (uint?)q["guildid"] ?? 0 : me == null ? 0 : me.GuildId;
                    if (!Store.Guilds.TryGetValue(guildId, out g)) return Reply.Json(Ok(ErrorCode.ERROR_GUILD_NOT_EXIST));
                    if (name == "findguildinfo") return Reply.Json(new { returncode = common.SUCCESS, data = new JsonStruct.guildwarguildinfo { guild = g.Info } });
                    if (name == "guildwarrank")
                        return Reply.Json(new { returncode = common.SUCCESS, data = GuildWarRank(g) });
                    // The war's opponent is another guild of the store; with none, the game's no-match code comes with the guild's own side.
                    GuildRecord enemy = Store.Guilds.Values.FirstOrDefault(x => x != g && x.Members.Count > 0);
                    var info = new JsonStruct.guildwarmatchingInfo { guildid = g.Info.guildid, name = g.Info.name, mark = g.Info.mark, guildwarrecord = new List<uint> { 0, 0, 0 },
                        alience = new JsonStruct.guildwarMemberid { guildmember = g.Members.ToList() }, aliencememberdata = WarMembers(g), openui = (uint?)q["openui"] ?? 0 };
                    if (enemy != null)
                    {
                        info.enermy = new JsonStruct.guild_data { dwGuildID = enemy.Info.guildid, name = enemy.Info.name, mark = enemy.Info.mark, level = enemy.Info.level,
                            guildwarrecord = new List<uint> { 0, 0, 0 }, guildmember = enemy.Members.ToList() };
                        info.enermymemberdata = WarMembers(enemy);
                    }
                    return Reply.Json(new { returncode = enemy == null ? ErrorCode.ERROR_GUILDWAR_NOT_MATCH_GUILD : common.SUCCESS, data = info });
                }
                case "siegewarrecord":
                {
                    // The player's siege battles: those he fought and those fought against him, newest first.
                    uint id = me == null ? 0 : me.Id;
                    IEnumerable<JsonStruct._siege_record> records = Enumerable.Reverse(Store.SiegeRecords);
                    return Reply.Json(new { returncode = new JsonStruct.SiegeRecords { attackrecord = records.Where(r => r.playerid == id).ToList(), defencerecord = records.Where(r => r.enemyid == id).ToList() } });
                }
                case "simplestage":
                    return Reply.Json(new { friendstages = new object[0] });
                case "eventschedule":
                    return Reply.Json(new { event_schedule = Store.Schedules });
                case "dungeonranking":
                {
                    // The players by what the field dungeon gave them (its running experience total), most first.
                    var ranks = Store.Players.Values.Where(p => p.Data.DungeonPlayData.nExp > 0).OrderByDescending(p => p.Data.DungeonPlayData.nExp)
                        .Select((p, i) => new JsonStruct.FieldRank { playerid = (int)p.Id, nickname = p.Nickname, ranking = i + 1, score = p.Data.DungeonPlayData.nExp }).ToList();
                    return Reply.Json(new { dungeon_ranking = ranks });
                }
                default:
                    // A call the game doesn't make is refused.
                    return Reply.NotFound;
            }
        }

        static string Now() { return DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }

        // An invitation waits in the friend's list until the friend allows it; a kick-out ends both sides.
        static int Friends(string action, PlayerRecord me, PlayerRecord friend)
        {
            if (me == null || friend == null || me == friend) return ErrorCode.ERROR_LOGIN_NOTEXIST_PLAYER;
            switch (action)
            {
                case "invitefriend":
                    if (!me.Friends.Contains(friend.Id) && !friend.Invites.Contains(me.Id)) friend.Invites.Add(me.Id);
                    break;
                case "allowfriend":
                    if (!me.Invites.Remove(friend.Id)) return common.FAIL;
                    me.Friends.Add(friend.Id);
                    friend.Friends.Add(me.Id);
                    break;
                default:
                    me.Friends.Remove(friend.Id);
                    friend.Friends.Remove(me.Id);
                    me.Invites.Remove(friend.Id);
                    break;
            }
            return common.SUCCESS;
        }

        // Friends (state 1), invitations waiting for this player's answer (0) and this player's own invitations (2).
        List<JsonStruct.SimpleFriendInfo> FriendList(PlayerRecord me)
        {
            return me.Friends.Select(id => Simple(Store.Find(id), 1)).Concat(me.Invites.Select(id => Simple(Store.Find(id), 0)))
                .Concat(Store.Players.Values.Where(p => p.Invites.Contains(me.Id)).Select(p => Simple(p, 2))).Where(f => f != null).ToList();
        }

        JsonStruct.SimpleFriendInfo Simple(PlayerRecord p, uint state)
        {
            if (p == null) return null;
            string[] account = p.Accounts.First().Split(':', 2);
            var info = new JsonStruct.SimpleFriendInfo { authtype = uint.Parse(account[0]), account = account[1], state = state, playerid = p.Id, nickname = p.Nickname };
            GuildRecord g;
            if (Store.Guilds.TryGetValue(p.GuildId, out g)) info.guildname = g.Info.name;
            _AVATAR_DATA avatar = Sockets.CurrentAvatar(p.Data);
            if (avatar != null)
            {
                info.avatarid = (uint)avatar.nAvatarID;
                info.avatarlevel = (uint)avatar.nLevel;
            }
            return info;
        }

        static JsonStruct._multiplaydata MultiPlayData(PlayerRecord p, int stageId)
        {
            string[] account = p.Accounts.First().Split(':', 2);
            _USER_DATA d = p.Data;
            var data = new JsonStruct._data { playerid = p.Id, nickname = p.Nickname, team = d.nTeam };
            data.guild.guildid = d.GuildData.dwGuildID;
            foreach (_TEAM_DATA t in d.TeamData) data.teams.Add(new JsonStruct._team { avatar = t.nAvatar, monster = t.nMonster.ToList(), lease = t.nLease });
            foreach (_AVATAR_DATA a in d.AvatarData.Where(a => a.nSerial != 0))
                data.avatars.Add(new JsonStruct._avatar { serial = a.nSerial, avatarid = a.nAvatarID, level = a.nLevel, equip = a.nEquip.ToList(), skill = a.nSkill.ToList(), costume = a.nCostume.ToList(), costumeshow = a.nCostumeShow.ToList(), skillmax = a.nSkillMax });
            foreach (_MONSTER_DATA m in d.MonsterData.Where(m => m.nSerial != 0))
                data.monsters.Add(new JsonStruct._monster { serial = m.nSerial, monsterid = m.nMonsterID, level = m.nLevel, enchant = m.nEnchant });
            return new JsonStruct._multiplaydata { authtype = uint.Parse(account[0]), playerid = p.Id, account = account[1], stageid = stageId, data = data };
        }

        List<JsonStruct.SimpleGuildMemberInfo> Members(GuildRecord g)
        {
            return g.Members.Select(Store.Find).Where(p => p != null).Select(p =>
            {
                string[] account = p.Accounts.First().Split(':', 2);
                return new JsonStruct.SimpleGuildMemberInfo { playerid = p.Id, guildid = g.Info.guildid, nickname = p.Nickname, authtype = uint.Parse(account[0]), account = account[1] };
            }).ToList();
        }

        // The players of an arena (their _ARENA_DATA of that id) by arena points, most first, with their win/draw/loss record.
        List<JsonStruct._arena> ArenaRank(int arenaId)
        {
            var rows = Store.Players.Values.Select(p => new { p, a = p.Data.ArenaData.FirstOrDefault(a => a.nArenaID == arenaId && arenaId != 0) }).Where(x => x.a != null)
                .OrderByDescending(x => x.a.nArenaPoint).ToList();
            return rows.Select((x, i) => new JsonStruct._arena { playerid = x.p.Id, nickname = x.p.Nickname, arenapoint = (uint)x.a.nArenaPoint, ranking = (uint)(i + 1),
                avatarid = (uint)(Sockets.CurrentAvatar(x.p.Data)?.nAvatarID ?? 0),
                raterecord = new List<int> { x.a.AttackRateRecord.nWin, x.a.AttackRateRecord.nDraw, x.a.AttackRateRecord.nLose } }).ToList();
        }

        // A guild's members as the guild war shows them: character, tokens and guild-war points.
        List<JsonStruct.guildwarMemberinfo> WarMembers(GuildRecord g)
        {
            return g.Members.Select(Store.Find).Where(p => p != null).Select(p =>
            {
                _AVATAR_DATA avatar = Sockets.CurrentAvatar(p.Data);
                _ARENA_DATA war = p.Data.ArenaData[p.Data.ArenaData.Length - 1];
                return new JsonStruct.guildwarMemberinfo { playerid = p.Id, nickname = p.Nickname,
                    avatar = new JsonStruct._guildwarAvatar { avatarid = (uint)(avatar?.nAvatarID ?? 0), level = (uint)(avatar?.nLevel ?? 0) },
                    arena = new JsonStruct._guildwarArena { arenapoint = (uint)war.nArenaPoint, guildwartoken = (uint)war.nToken, joincount = (uint)war.nJoinCount } };
            }).ToList();
        }

        // The guild's members by guild-war point, and every guild by its members' points (the stand-in keeps no month apart).
        JsonStruct.guildwarrankinfo GuildWarRank(GuildRecord mine)
        {
            Func<PlayerRecord, int> points = p => p.Data.ArenaData[p.Data.ArenaData.Length - 1].nArenaPoint;
            var rank = new JsonStruct.guildwarrankinfo { player = new List<JsonStruct.guildwarRank_Memberinfo>(), guildwarrank = new List<JsonStruct.guildwarRank_Guildinfo>() };
            foreach (PlayerRecord p in mine.Members.Select(Store.Find).Where(p => p != null).OrderByDescending(points))
            {
                _AVATAR_DATA avatar = Sockets.CurrentAvatar(p.Data);
                rank.player.Add(new JsonStruct.guildwarRank_Memberinfo { playerid = p.Id, nickname = p.Nickname, avatarid = (uint)(avatar?.nAvatarID ?? 0), avatarlevel = (uint)(avatar?.nLevel ?? 0), arenapoint = (uint)points(p) });
            }
            var guilds = Store.Guilds.Values.Select(g => new { g, total = g.Members.Select(Store.Find).Where(p => p != null).Sum(points) }).OrderByDescending(x => x.total).ToList();
            for (int i = 0; i < guilds.Count; i++)
                rank.guildwarrank.Add(new JsonStruct.guildwarRank_Guildinfo { guildid = guilds[i].g.Info.guildid, name = guilds[i].g.Info.name, mark = guilds[i].g.Info.mark, guildwartotalpoint = (uint)guilds[i].total, guildwarrank = (uint)(i + 1) });
            return rank;
        }

        // The players' best clear times of a stage, fastest first.
        JsonStruct.StageDatas StageRank(int stageId)
        {
            var rank = new JsonStruct.StageDatas { stageid = stageId };
            foreach (PlayerRecord p in Store.Players.Values)
            {
                var best = p.Data.AvatarData.Where(a => a.nSerial != 0).SelectMany(a => a.StageData.Where(s => s.nStageID == stageId && s.nClearTime > 0).Select(s => new { a, s }))
                    .OrderBy(x => x.s.nClearTime).FirstOrDefault();
                if (best != null)
                    rank.data.Add(new JsonStruct.StageData { playerid = (int)p.Id, nickname = p.Nickname, cleartime = best.s.nClearTime, avatarid = best.a.nAvatarID, monsterid = best.s.nMonsterID.ToList() });
            }
            rank.data = rank.data.OrderBy(d => d.cleartime).ToList();
            for (int i = 0; i < rank.data.Count; i++) rank.data[i].ranking = i + 1;
            return rank;
        }
    }
}
