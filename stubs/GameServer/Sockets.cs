// Stand-in for the game's servers, the session and game servers: TCP on 127.0.0.1 with the game's own framing (ProtocolProcessor) and packets (JalbeRix.Protocol, JalbeRix.Struct, CMarshal); each reply is filled from the request and the store.
using System;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using JalbeRix;
using JalbeRix.Struct;
using static JalbeRix.Protocol;
using Enum = JalbeRix.Enum;

namespace GameServer
{
    public sealed class Sockets
    {
        // Packet classes by nID: what the client sends (requests) and what it reads (replies).
        static readonly Dictionary<int, Type> Requests = new Dictionary<int, Type>();
        static readonly Dictionary<int, Type> Replies = new Dictionary<int, Type>();

        // Reply fields that always carry the player's current value from the store.
        static readonly HashSet<string> Balances = new HashSet<string>
        {
            "nCash", "nGold", "nJewel", "nSocial", "nTicket", "nTicketMax", "nTicketTime", "nExpTime", "nItemMax", "nMonsterMax",
            "nMaxItemSlot", "nMaxMonsterSlot", "nMaxHeroTicket", "nMaxTeamTicket", "nRecomposePoint", "nVipPoint", "nVipShopPoint",
        };

        static Sockets()
        {
            foreach (Type t in typeof(Protocol).GetNestedTypes().Where(t => t.IsClass && t.GetConstructor(Type.EmptyTypes) != null))
            {
                FieldInfo idField = t.GetField("nID");
                if (idField == null || idField.FieldType != typeof(int)) continue;
                int id = (int)idField.GetValue(Activator.CreateInstance(t));
                if (id == 0) continue;
                bool reply = !t.Name.Contains("CLIENT_SERVER") && t.Name.Contains("SERVER_CL");
                Dictionary<int, Type> map = reply ? Replies : Requests;
                if (!map.ContainsKey(id) || t.Name.StartsWith("_PACKET_")) map[id] = t;
            }
        }

        sealed class Connection
        {
            public TcpClient Client;
            public Stream Stream;
            public PlayerRecord Player;
        }

        readonly Server m_Server;
        readonly bool m_Game;
        readonly TcpListener m_Listener;
        readonly List<Connection> m_Connections = new List<Connection>();
        readonly Rooms m_Rooms;
        public readonly int Port;

        public Sockets(Server server, int port, bool game)
        {
            m_Server = server;
            m_Game = game;
            m_Rooms = new Rooms(id => m_Server.Store.Find(id));
            m_Listener = new TcpListener(IPAddress.Loopback, port);
            m_Listener.Start();
            Port = ((IPEndPoint)m_Listener.LocalEndpoint).Port;
        }

        Store Store { get { return m_Server.Store; } }

        public void Run()
        {
            new Thread(Accept) { IsBackground = true, Name = (m_Game ? "game" : "session") + " server" }.Start();
        }

        public void Stop()
        {
            m_Listener.Stop();
            lock (m_Connections)
            {
                foreach (Connection c in m_Connections) c.Client.Close();
                m_Connections.Clear();
            }
        }

        void Accept()
        {
            try
            {
                while (true)
                {
                    var c = new Connection { Client = m_Listener.AcceptTcpClient() };
                    c.Client.NoDelay = true;
                    c.Stream = c.Client.GetStream();
                    lock (m_Connections) m_Connections.Add(c);
                    new Thread(() => Serve(c)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        void Serve(Connection c)
        {
            var framing = new ProtocolProcessor();
            var buffer = new byte[16384];
            try
            {
                int n;
                while ((n = c.Stream.Read(buffer, 0, buffer.Length)) > 0)
                    framing.Parse(buffer, 0, n, body =>
                    {
                        try { Receive(c, body); }
                        catch (Exception e) when (!(e is IOException || e is ObjectDisposedException)) { Console.Error.WriteLine("packet " + BitConverter.ToInt32(body, 0) + ": " + e); }
                    });
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            finally
            {
                lock (m_Connections) m_Connections.Remove(c);
                c.Client.Close();
                if (c.Player != null)
                {
                    KeyValuePair<PlayerRecord, object>[] sends;
                    lock (Store.Lock)
                    {
                        m_Rooms.Leave(c.Player);
                        sends = TakeSends();
                    }
                    Push(sends);
                }
            }
        }

        void Receive(Connection c, byte[] body)
        {
            if (body.Length < sizeof(int)) return;
            int id = BitConverter.ToInt32(body, 0);
            Type type;
            if (!Requests.TryGetValue(id, out type)) return;
            object request = Activator.CreateInstance(type);
            CMarshal.getClassFromByte(request, body, 0);

            byte[] frame = null;
            KeyValuePair<PlayerRecord, object>[] sends;
            lock (Store.Lock)
            {
                object reply = Answer(c, id, request);
                if (reply != null)
                {
                    Complete(reply);
                    frame = ProtocolProcessor.Pack(reply);
                }
                sends = TakeSends();
            }
            if (frame != null) lock (c) c.Stream.Write(frame, 0, frame.Length);
            Push(sends);
            if (frame == null) return;
            if (id == _PACKET_CLIENT_SERVER_CHAT_MESSAGE_ID && c.Player != null) Chat(c.Player, (_PACKET_CLIENT_SERVER_CHAT_MESSAGE)request);
            if (id != _PACKET_CLIENT_SERVER_HEART_BEAT_2_ID && id != _PACKET_CLIENT_SERVER_STATE_ID) Store.Save();
        }

        // What the rooms send the other players, taken under the store's lock.
        KeyValuePair<PlayerRecord, object>[] TakeSends()
        {
            KeyValuePair<PlayerRecord, object>[] sends = m_Rooms.Out.ToArray();
            m_Rooms.Out.Clear();
            return sends;
        }

        // Each packet to the connections of its player.
        void Push(KeyValuePair<PlayerRecord, object>[] sends)
        {
            foreach (KeyValuePair<PlayerRecord, object> s in sends)
            {
                Complete(s.Value);
                byte[] frame = ProtocolProcessor.Pack(s.Value);
                Connection[] targets;
                lock (m_Connections) targets = m_Connections.Where(x => x.Player != null && x.Player.Id == s.Key.Id).ToArray();
                foreach (Connection t in targets)
                {
                    try { lock (t) t.Stream.Write(frame, 0, frame.Length); }
                    catch (IOException) { }
                    catch (ObjectDisposedException) { }
                }
            }
        }

        // Only a packet named as sent by the client gets the reply that follows its id; peer broadcasts are relayed to
        // the other players of the sender's room instead.
        static object CreateReply(int id, object request)
        {
            Type type;
            if (id == _PACKET_CLIENT_SERVER_BROADCAST_SYNC_ID || !request.GetType().Name.Contains("CLIENT_SERVER") || !Replies.TryGetValue(id + 1, out type)) return null;
            return Activator.CreateInstance(type);
        }

        object Answer(Connection c, int id, object request)
        {
            switch (id)
            {
                case _PACKET_CLIENT_SERVER_VERSION_2_ID:
                {
                    var p = (_PACKET_CLIENT_SERVER_VERSION_2)request;
                    var r = new _PACKET_SERVER_CLIENT_VERSION_2();
                    PlayerRecord player = Store.FindAccount(Store.AccountKey((int)p.eAuthType, StringMng.ByteToString(p.szAccountID)));
                    bool blocked;
                    lock (Store.Lock) blocked = player != null && Store.Blocked.ContainsKey(player.Id);
                    r.nReturnCode = Store.Maintenance ? ErrorCode.ERROR_VERSION_MAINTENANCE
                        : Store.TooOld(StringMng.ByteToString(p.szVersion)) ? ErrorCode.ERROR_VERSION_NOMATCH
                        : player == null ? ErrorCode.ERROR_VERSION_REGIST
                        : blocked ? ErrorCode.ERROR_VERSION_BLOCK : common.SUCCESS;
                    // The blocked player's id, by which the client asks for the reason (/users/block).
                    if (r.nReturnCode == ErrorCode.ERROR_VERSION_BLOCK) r.dwPlayerID = player.Id;
                    if (r.nReturnCode == common.SUCCESS)
                    {
                        r.dwPlayerID = player.Id;
                        StringMng.StringToByte(IPAddress.Loopback.ToString(), ref r.szIP);
                        r.nPort = m_Server.GamePort;
                    }
                    return r;
                }
                case _PACKET_CLIENT_SERVER_REGIST_ID:
                {
                    var p = (_PACKET_CLIENT_SERVER_REGIST)request;
                    var r = new _PACKET_SERVER_CLIENT_REGIST();
                    PlayerRecord player = Store.Register(Store.AccountKey((int)p.eAuthType, StringMng.ByteToString(p.szAccountID)),
                                                         StringMng.ByteToString(p.szNickName), out r.nReturnCode);
                    if (player != null) r.nPlayerID = (int)player.Id;
                    return r;
                }
                case _PACKET_CLIENT_SERVER_LOGIN_2_ID:
                {
                    var p = (_PACKET_CLIENT_SERVER_LOGIN_2)request;
                    var r = new _PACKET_SERVER_CLIENT_LOGIN_2();
                    c.Player = m_Game ? Store.Find(p.dwPlayerID) : null;
                    r.nReturnCode = c.Player == null ? ErrorCode.ERROR_LOGIN_NOTEXIST_PLAYER : common.SUCCESS;
                    if (c.Player != null) r.UserData = c.Player.Data;
                    return r;
                }
            }

            object reply = CreateReply(id, request);
            if (reply == null)
            {
                if (c.Player != null) m_Rooms.Relay(c.Player, request);
                if (c.Player != null && request is _PACKET_CLIENT_SERVER_MOVE_AGORA move) m_Rooms.AgoraPositions[c.Player.Id] = move.vPosition;
                return null;
            }
            if (c.Player == null)
            {
                SetField(reply, "nReturnCode", ErrorCode.ERROR_LOGIN_NOTEXIST_PLAYER);
                return reply;
            }
            SetField(reply, "nReturnCode", Unanswered);
            Keep(c.Player, id, request, reply);
            Fill(reply, request, c.Player);
            // A stage's end reports the gold that the stage earned, not the balance: the result screen adds it to the gold shown.
            if (id == _PACKET_CLIENT_SERVER_GAME_END_ID)
                ((_PACKET_SERVER_CLIENT_GAME_END)reply).nGold = ((_PACKET_CLIENT_SERVER_GAME_END)request).nGold;
            return reply;
        }

        // A chat line goes to those it is for: a whisper to its recipient and its sender, guild chat to the guild, the rest to
        // every player on this server (the stand-in keeps one channel).
        void Chat(PlayerRecord from, _PACKET_CLIENT_SERVER_CHAT_MESSAGE q)
        {
            var b = new _PACKET_SERVER_CLIENT_CHAT_BROADCAST { eChatType = q.eChatType, szMessage = q.szMessage };
            StringMng.StringToByte(from.Nickname, ref b.szNickName);
            string to = StringMng.ByteToString(q.szRecvName);
            byte[] frame = ProtocolProcessor.Pack(b);
            Connection[] targets;
            lock (m_Connections)
                targets = m_Connections.Where(x => x.Player != null && (q.eChatType == Enum.eCHATTYPE.CHATTYPE_WHISPER
                    ? x.Player == from || string.Equals(x.Player.Nickname, to, StringComparison.OrdinalIgnoreCase)
                    : q.eChatType != Enum.eCHATTYPE.CHATTYPE_GUILD || from.GuildId != 0 && x.Player.GuildId == from.GuildId)).ToArray();
            foreach (Connection t in targets)
            {
                try { lock (t) t.Stream.Write(frame, 0, frame.Length); }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
            }
        }

        // The bookkeeping that the replies need; the rest of a reply is filled by Fill.
        void Keep(PlayerRecord p, int id, object request, object reply)
        {
            _USER_DATA d = p.Data;
            switch (id)
            {
                case _PACKET_CLIENT_SERVER_EVENT_TIME_ID:
                    ((_PACKET_SERVER_CLIENT_EVENT_TIME)reply).eEventTime = Store.EventTime;
                    break;
                case _PACKET_CLIENT_SERVER_STATE_ID:
                {
                    var r = (_PACKET_SERVER_CLIENT_STATE)reply;
                    r.PlayData.nStageID = p.StageId;
                    r.PlayData.dwPlayKey = p.PlayKey;
                    break;
                }
                case _PACKET_CLIENT_SERVER_GAME_START_ID:
                {
                    var q = (_PACKET_CLIENT_SERVER_GAME_START)request;
                    var r = (_PACKET_SERVER_CLIENT_GAME_START)reply;
                    // The one who starts pays the stage's leader ticket count; refused when short. An arena ready (ticket type 0
                    // on a PvP stage) pays it from that arena's tickets.
                    int tickets = (int?)m_Server.Catalogue.Stage(q.nStageID)?["dwLeaderTicketCount"] ?? 0;
                    _ARENA_DATA arena = q.nTicketType == 0 && _TABLE_STAGE.IsPvPStage((uint)q.nStageID) ? Arena(d, q.nStageID) : null;
                    if ((arena == null ? d.nTicket : arena.nTicket) < tickets) { SetField(reply, "nReturnCode", ErrorCode.ERROR_NEED_TICKET); return; }
                    p.StageId = q.nStageID;
                    if (arena != null) arena.nTicket -= tickets;
                    else d.nTicket -= tickets;
                    p.PlayKey = (uint)Random.Shared.Next(1, int.MaxValue);
                    r.dwPlayKey = p.PlayKey;
                    r.nGuildSkillValue = d.GuildData.nGuildSkillValue;
                    // The stage's listed items, one each, in turn: the boss drop, the monster drops, then the reward boxes.
                    int[] items = m_Server.Catalogue.StageItems(q.nStageID);
                    var rewards = new[] { r.BossDropItem }.Concat(r.DropItem).Concat(r.Reward).ToArray();
                    for (int i = 0; i < rewards.Length && items.Length > 0; i++)
                    {
                        rewards[i].nItemID = items[i % items.Length];
                        rewards[i].nCount = 1;
                    }
                    p.Dealt = rewards.Select(x => x.nItemID).ToArray();
                    break;
                }
                case _PACKET_CLIENT_SERVER_GAME_END_ID:
                {
                    var q = (_PACKET_CLIENT_SERVER_GAME_END)request;
                    var r = (_PACKET_SERVER_CLIENT_GAME_END)reply;
                    d.nGold += q.nGold;
                    _AVATAR_DATA avatar = CurrentAvatar(d);
                    // A siege stage's end is a battle against the player the search found.
                    if (_TABLE_STAGE.IsSiegeStage((uint)q.nStageID) && p.SiegeEnemyId != 0)
                        Store.SiegeRecords.Add(new JsonStruct._siege_record { playerid = p.Id, recordid = (uint)Store.SiegeRecords.Count + 1, result = (uint)q.nClear, enemyid = p.SiegeEnemyId,
                            avatarid = (uint)(avatar?.nAvatarID ?? 0), nickname = p.Nickname, point = q.nDestroyCount, gold = q.nGold, recordtime = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss") });
                    // A won stage gives of what GAME_START dealt (the boss drop, 4 monster drops, 3 reward boxes) the boss drop, the
                    // monster drops picked up and the reward boxes chosen, as the request counts them.
                    int[] dealt = p.Dealt;
                    p.Dealt = new int[0];
                    if (q.nClear != 0 && dealt.Length == 8)
                        foreach (int item in dealt.Take(1 + Math.Clamp(q.nDropCount, 0, 4)).Concat(dealt.Skip(5).Take(Math.Clamp(q.nRewardCount, 0, 3))).Where(i => i != 0))
                            GiveItem(p, item, null);
                    // An arena match goes to the arena's record: a win or a loss, and one match more. A match that the clock ends
                    // (the client then reports no clear) is won by the side still standing.
                    if (_TABLE_STAGE.IsPvPStage((uint)q.nStageID) && Arena(d, q.nStageID) is _ARENA_DATA arena)
                    {
                        if (q.nClear != 0 || m_Rooms.Stands(p)) arena.AttackRateRecord.nWin++;
                        else arena.AttackRateRecord.nLose++;
                        arena.nJoinCount++;
                    }
                    if (avatar != null)
                    {
                        AddExp(avatar, q.nExp);
                        r.nTotalExp[0, 0] = avatar.nExp;
                        _STAGE_DATA stage = avatar.StageData.FirstOrDefault(s => s.nStageID == q.nStageID) ?? avatar.StageData.FirstOrDefault(s => s.nStageID == 0);
                        if (q.nClear != 0 && stage != null)
                        {
                            stage.nStageID = q.nStageID;
                            stage.nAvatarID = avatar.nAvatarID;
                            stage.nClearCount++;
                            if (stage.nClearTime == 0 || q.nClearTime < stage.nClearTime) stage.nClearTime = q.nClearTime;
                        }
                    }
                    break;
                }
                case _PACKET_CLIENT_SERVER_GAME_RETRY_ID:
                {
                    // A retry costs the stage's dwRetryShop_index row, in the money that row names; refused when short.
                    int type, price;
                    JToken stage = m_Server.Catalogue.Stage(p.StageId);
                    if (stage == null || !m_Server.Catalogue.ShopPrice((int)stage["dwRetryShop_index"], out type, out price)) { SetField(reply, "nReturnCode", ErrorCode.ERROR_TABLE); return; }
                    int refusal = Afford(d, type, price);
                    if (refusal != common.SUCCESS) { SetField(reply, "nReturnCode", refusal); return; }
                    Pay(d, type, price);
                    break;
                }
                case _PACKET_CLIENT_SERVER_CLEARTICKET_ID:
                {
                    // A sweep of a cleared stage: per run the leader's tickets and dwClearTicketCount clear tickets (the material
                    // dwClearTicketItem_index), within the day's limit; each run earns the stage's gold, exp and one listed item.
                    var q = (_PACKET_CLIENT_SERVER_CLEARTICKET)request;
                    var r = (_PACEKT_SERVER_CLIENT_CLEARTICKET)reply;
                    JToken stage = m_Server.Catalogue.Stage(q.nStageID);
                    _AVATAR_DATA avatar = CurrentAvatar(d);
                    if (stage == null || avatar == null || q.nCount < 1 || q.nCount > r.RewardData.Length) { SetField(reply, "nReturnCode", ErrorCode.ERROR_TABLE); return; }
                    _MATERIAL_DATA clear = d.MaterialData.FirstOrDefault(m => m.nItemID == (int)stage["dwClearTicketItem_index"] && m.nItemID != 0);
                    int tickets = (int)stage["dwLeaderTicketCount"] * q.nCount;
                    int clears = (int)stage["dwClearTicketCount"] * q.nCount;
                    if (!avatar.StageData.Any(s => s.nStageID == q.nStageID && s.nClearCount > 0)) { SetField(reply, "nReturnCode", ErrorCode.ERROR_CONDITION); return; }
                    if (d.nTodayUseClearTicket + q.nCount > Define.MAX_TODAY_CLEARTICKET) { SetField(reply, "nReturnCode", ErrorCode.ERROR_MAX_CLEARTICKET_TODAY); return; }
                    if ((clear == null ? 0 : clear.nCount) < clears) { SetField(reply, "nReturnCode", ErrorCode.ERROR_NEED_CLEARTICKET); return; }
                    if (d.nTicket < tickets) { SetField(reply, "nReturnCode", ErrorCode.ERROR_NEED_TICKET); return; }
                    d.nTicket -= tickets;
                    if (clear != null) clear.nCount -= clears;
                    d.nTodayUseClearTicket += q.nCount;
                    r.nTodayUseClearTicket = d.nTodayUseClearTicket;
                    int[] items = m_Server.Catalogue.StageItems(q.nStageID);
                    int given = 0;
                    for (int i = 0; i < q.nCount; i++)
                    {
                        r.RewardData[i].nDropGold = (int)stage["dwMoney_full"];
                        r.nTotalGold += r.RewardData[i].nDropGold;
                        AddExp(avatar, (int)stage["dwExp_full"]);
                        _ITEM_DATA item = items.Length == 0 ? null : d.ItemData.FirstOrDefault(x => x.nSerial == 0);
                        if (item == null || given == r.ItemData.Length) continue;
                        item.nSerial = p.NextSerial++;
                        item.nItemID = items[i % items.Length];
                        item.nCount = 1;
                        r.ItemData[given++] = item;
                        r.RewardData[i].RewardItem[0].nItemID = item.nItemID;
                        r.RewardData[i].RewardItem[0].nCount = 1;
                    }
                    d.nGold += r.nTotalGold;
                    r.nTotalExp[0] = avatar.nExp;
                    r.AvatarData = avatar;
                    if (clear != null) r.MaterialData[0] = clear;
                    break;
                }
                case _PACKET_CLIENT_SERVER_GAME_REWARD_ID:
                {
                    // An extra reward pick paid in gems costs the result screen's extra-pick shop row.
                    int type, price;
                    if (((_PACKET_CLIENT_SERVER_GAME_REWARD)request).eMoneyType == Enum.eMONEYTYPE.MONEYTYPE_CASH && m_Server.Catalogue.ShopPrice(10201, out type, out price)) Pay(d, type, price);
                    break;
                }
                case _PACKET_CLIENT_SERVER_BUY_ITEM_ID:
                {
                    // The row's price is taken and what it sells is given, into the reply; short of the price, or for a row
                    // that sells nothing the stand-in knows, nothing is taken. A real-money row is never paid here.
                    var q = (_PACKET_CLIENT_SERVER_BUY_ITEM)request;
                    var r = (_PACKET_SERVER_CLIENT_BUY_ITEM)reply;
                    int type, price;
                    JToken row = m_Server.Catalogue.Row("TABLE_SHOP", "dwShopID", q.nShopID);
                    int code = m_Server.Catalogue.ShopPrice(q.nShopID, out type, out price) ? Afford(d, type, price) : ErrorCode.ERROR_TABLE;
                    if (code == common.SUCCESS && !Sell(p, row, r)) code = ErrorCode.ERROR_TABLE;
                    if (code != common.SUCCESS) { SetField(reply, "nReturnCode", code); return; }
                    Pay(d, type, price);
                    r.MaterialData = d.MaterialData;
                    break;
                }
                case _PACKET_CLIENT_SERVER_ROULETTE_ID:
                case _PACKET_CLIENT_SERVER_REWARD_ROULETTE_ID:
                case _PACKET_CLIENT_SERVER_ROULETTE_REQUEST_ID:
                case _PACKET_CLIENT_SERVER_REWARD_ROULETTE_REQUEST_ID:
                {
                    // The wheel (the normal one is row 1 of the game's TABLE_ROULETTE, the PvP one row 2) and the spins left
                    // today; a spin pays the row's price, stops at a section drawn by the sections' rates and mails its reward.
                    bool normal = id == _PACKET_CLIENT_SERVER_ROULETTE_ID || id == _PACKET_CLIENT_SERVER_ROULETTE_REQUEST_ID;
                    bool spin = id == _PACKET_CLIENT_SERVER_ROULETTE_REQUEST_ID || id == _PACKET_CLIENT_SERVER_REWARD_ROULETTE_REQUEST_ID;
                    JToken row = m_Server.Catalogue.Row("TABLE_ROULETTE", "dwID", normal ? 1 : 2);
                    string day = "roulette:" + (normal ? 1 : 2) + ":" + DateTime.UtcNow.ToString("yyyy-MM-dd");
                    int used;
                    p.Spins.TryGetValue(day, out used);
                    int code = row == null ? ErrorCode.ERROR_TABLE : spin && used >= (int)row["dwcount"] ? ErrorCode.ERROR_MAX_ROULETTE : spin ? Afford(d, (int)row["dwPriceType"], (int)row["dwPriceValue"]) : common.SUCCESS;
                    if (code != common.SUCCESS) { SetField(reply, "nReturnCode", code); return; }
                    JToken[] sections = row["info"].ToArray();
                    if (spin)
                    {
                        Pay(d, (int)row["dwPriceType"], (int)row["dwPriceValue"]);
                        int roll = Random.Shared.Next(Math.Max(1, sections.Sum(x => (int)x["dwitemRate"]))), index = 0;
                        while (index < sections.Length - 1 && (roll -= (int)sections[index]["dwitemRate"]) >= 0) index++;
                        Store.AddMail(p, new JsonStruct.Mail { mailtype = (Enum.eMAILTYPE)(int)sections[index]["dwItemType"], itemid = (uint)sections[index]["dwItemIndex"],
                            count = (int)sections[index]["dwitemcount"], title = "Roulette", expiretime = DateTime.Now.AddDays(7) });
                        p.Spins[day] = ++used;
                        SetField(reply, "nIndex", index);
                    }
                    else
                    {
                        var wheel = new Table._TABLE_ROULETTE { nID = (int)row["dwID"], nResetTime = (int)row["dwresettime"], nCount = (int)row["dwcount"], nPriceType = (int)row["dwPriceType"], nPriceValue = (int)row["dwPriceValue"] };
                        for (int i = 0; i < wheel.nRoulette.Length && i < sections.Length; i++)
                            wheel.nRoulette[i] = new Table._ROULETTE { nMailType = (int)sections[i]["dwItemType"], nItemID = (int)sections[i]["dwItemIndex"], nCount = (int)sections[i]["dwitemcount"], nRate = (int)sections[i]["dwitemRate"] };
                        SetField(reply, "RouletteData", wheel);
                    }
                    SetField(reply, "nCount", (int)row["dwcount"] - used);
                    break;
                }
                case _PACKET_CLIENT_SERVER_VERIFY_IAB_ID:
                case _PACKET_CLIENT_SERVER_TEST_IAB_ID:
                    // Billing answers unpaid: no receipt is taken as paid.
                    SetField(reply, "nReturnCode", ErrorCode.ERROR_INVALID_RECEIPT);
                    return;
                case _PACKET_CLIENT_SERVER_SCHEDULE_ID:
                {
                    // The opening days and hours of a scheduled content (a day stage): its row of the game's TABLE_SCHEDULE.
                    JToken row = m_Server.Catalogue.Row("TABLE_SCHEDULE", "nID", ((_PACKET_CLIENT_SERVER_SCHEDULE)request).nScheduleID);
                    if (row == null) { SetField(reply, "nReturnCode", ErrorCode.ERROR_TABLE); return; }
                    ((_PACKET_SERVER_CLIENT_SCHEDULE)reply).Schedule = row.ToObject<JalbeRix.Table._TABLE_SCHEDULE>();
                    break;
                }
                case _PACKET_CLIENT_SERVER_BOOK_ID:
                case _PACKET_CLIENT_SERVER_BOOK_ARRAY_ID:
                {
                    // A finished book's reward, given once: dwRewardCount of the money type dwRewardType. "All rewards" claims
                    // each book of its list so; it is refused when none is given.
                    int[] books = id == _PACKET_CLIENT_SERVER_BOOK_ID ? new[] { ((_PACKET_CLIENT_SERVER_BOOK)request).nBookID } : ((_PACKET_CLIENT_SERVER_BOOK_ARRAY)request).nBookID;
                    if (books.Count(book => ClaimBook(p, book)) == 0) { SetField(reply, "nReturnCode", ErrorCode.ERROR_ALEADY_REWARD); return; }
                    break;
                }
                case _PACKET_CLIENT_SERVER_MONSTER_BOOK_ID:
                    ((_PACKET_SERVER_CLIENT_MONSTER_BOOK)reply).nMonsterBook = d.nMonsterBook;
                    break;
                case _PACKET_CLIENT_SERVER_ITEM_BOOK_ID:
                    ((_PACKET_SERVER_CLIENT_ITEM_BOOK)reply).nItemBook = d.nItemBook;
                    break;
                case _PACKET_CLIENT_SERVER_ENCHANT_ITEM_ID:
                {
                    // Each material adds its enchant row's points, for ReqMoneyG gold each; every dwEnchantpoint points is a level.
                    var q = (_PACKET_CLIENT_SERVER_ENCHANT_ITEM)request;
                    var r = (_PACKET_SERVER_CLIENT_ENCHANT_ITEM)reply;
                    _ITEM_DATA item = d.ItemData.FirstOrDefault(x => x.nSerial == q.nItemSerial && x.nSerial != 0);
                    JToken tbItem = item == null ? null : m_Server.Catalogue.Row("TABLE_ITEM", "dwID", item.nItemID);
                    JToken tbEnchant = tbItem == null ? null : m_Server.Catalogue.Row("TABLE_ENCHANT", "dwID", (long)tbItem["dwEnchant_index"]);
                    _ITEM_DATA[] materials = d.ItemData.Where(x => x.nSerial != 0 && x != item && q.nMaterialSerial.Contains(x.nSerial)).ToArray();
                    int cost = tbEnchant == null ? 0 : (int)tbEnchant["ReqMoneyG"] * materials.Length;
                    if (tbEnchant == null || materials.Length == 0 || d.nGold < cost) { SetField(reply, "nReturnCode", ErrorCode.ERROR_NEED_GOLD); return; }
                    Pay(d, (int)Enum.eMONEYTYPE.MONEYTYPE_GOLD, cost);
                    foreach (_ITEM_DATA m in materials) { item.nPoint += (int)tbEnchant["dwAddPoint0"]; m.nSerial = m.nItemID = m.nCount = 0; }
                    while (item.nPoint >= (int)tbEnchant["dwEnchantpoint"]) { item.nPoint -= (int)tbEnchant["dwEnchantpoint"]; item.nEnchant++; }
                    r.nEnchant = item.nEnchant;
                    r.nPoint = item.nPoint;
                    break;
                }
                case _PACKET_CLIENT_SERVER_QUEST_REWARD_ID:
                {
                    // Only a finished quest waiting for its reward is rewarded, once.
                    var q = (_PACKET_CLIENT_SERVER_QUEST_REWARD)request;
                    _QUEST_DATA quest = d.QuestData.FirstOrDefault(x => x.nQuestID == q.nQuestID && x.nQuestID != 0);
                    if (quest == null || quest.nState != (int)Enum.eQUESTSTATE.QUESTSTATE_REWARD) { SetField(reply, "nReturnCode", ErrorCode.ERROR_ALEADY_REWARD); return; }
                    quest.nState = (int)Enum.eQUESTSTATE.QUESTSTATE_COMPLETE;
                    foreach (JToken reward in m_Server.Catalogue.Row("TABLE_QUEST", "dwID", q.nQuestID)?["reward"] ?? new JArray())
                        Reward(p, reward);
                    break;
                }
                case _PACKET_CLIENT_SERVER_REGIST_AVATAR_ID:
                {
                    var q = (_PACKET_CLIENT_SERVER_REGIST_AVATAR)request;
                    if (NewAvatar(p, q.nAvatarID) == null) { SetField(reply, "nReturnCode", common.FAIL); return; }
                    break;
                }
                case _PACKET_CLIENT_SERVER_BUY_AVATAR_ID:
                {
                    // The creator's shop rows: Shop_Character for the first character, one row on for each character owned.
                    var q = (_PACKET_CLIENT_SERVER_BUY_AVATAR)request;
                    var r = (_PACKET_SERVER_CLIENT_BUY_AVATAR)reply;
                    int type, price;
                    if (!m_Server.Catalogue.ShopPrice(CharacterShopId + d.AvatarData.Count(a => a.nSerial != 0), out type, out price)) { SetField(reply, "nReturnCode", ErrorCode.ERROR_TABLE); return; }
                    int refusal = Afford(d, type, price);
                    if (refusal != common.SUCCESS) { SetField(reply, "nReturnCode", refusal); return; }
                    _AVATAR_DATA avatar = NewAvatar(p, q.nAvatarID);
                    if (avatar == null) { SetField(reply, "nReturnCode", common.FAIL); return; }
                    Pay(d, type, price);
                    r.AvatarData = avatar;
                    Array.Copy(d.TeamData, r.TeamData, Math.Min(d.TeamData.Length, r.TeamData.Length));
                    break;
                }
                case _PACKET_CLIENT_SERVER_TUTORIAL_ID:
                {
                    var q = (_PACKET_CLIENT_SERVER_TUTORIAL)request;
                    if (q.nIndex >= 0 && q.nIndex < d.nTutorial.Length) d.nTutorial[q.nIndex] = q.nState;
                    break;
                }
                case _PACKET_CLIENT_SERVER_SELECT_TEAM_ID:
                    d.nTeam = Math.Clamp(((_PACKET_CLIENT_SERVER_SELECT_TEAM)request).nTeam, 0, d.TeamData.Length - 1);
                    break;
                case _PACKET_CLIENT_SERVER_RECV_MAIL_ID:
                {
                    // the reply carries what the mail gave and the materials as they are now; a mail not in the box is refused
                    var r = (_PACKET_SERVER_CLIENT_RECV_MAIL)reply;
                    if (!ReceiveMail(p, ((_PACKET_CLIENT_SERVER_RECV_MAIL)request).dwMailID, r)) { SetField(reply, "nReturnCode", ErrorCode.ERROR_ALEADY_REWARD); return; }
                    r.MaterialData = d.MaterialData;
                    break;
                }
                case _PACKET_CLIENT_SERVER_RECV_MAIL_ALL_ID:
                {
                    // the reply lists the mails taken (Fill copies the request's list)
                    uint[] ids = ((_PACKET_CLIENT_SERVER_RECV_MAIL_ALL)request).dwMailID;
                    uint[] taken = ids.Where(m => m != 0 && ReceiveMail(p, m, null)).ToArray();
                    if (taken.Length == 0) { SetField(reply, "nReturnCode", ErrorCode.ERROR_ALEADY_REWARD); return; }
                    Array.Clear(ids);
                    taken.CopyTo(ids, 0);
                    break;
                }
                case _PACKET_CLIENT_SERVER_TIME_COMPENSATION_REQUEST_ID:
                {
                    // Reward 1..3 of the player's TABLE_TIME_COMPENSATION row, given once, as a mail of its dwMailType would give it.
                    int i = ((_PACKET_CLIENT_SERVER_TIME_COMPENSATION_REQUEST)request).nTimeCompensationList - 1;
                    JToken row = m_Server.Catalogue.Row("TABLE_TIME_COMPENSATION", "nQuestId", d.nTimeCompensationTime);
                    if (row == null || i < 0 || i >= d.nCompensation.Length || d.nCompensation[i] == 1) { SetField(reply, "nReturnCode", ErrorCode.ERROR_ALEADY_REWARD); return; }
                    d.nCompensation[i] = 1;
                    Give(p, (Enum.eMAILTYPE)(int)row["dwMailType"][i], (uint)row["dwItemIndex"][i], (int)row["dwCompensationCount"][i], null);
                    ((_PACKET_SERVER_CLIENT_TIME_COMPENSATION_REQUEST)reply).nCompensationCount = d.nCompensation;
                    break;
                }
                case _PACKET_CLIENT_SERVER_SEND_GIFT_ID:
                {
                    // A heart to a friend (friend 0: to every friend), kept as the client reads it: a social gift whose time is the
                    // end of its day's wait (local time, as the client compares it); a friend within his wait gets none.
                    uint friendId = ((_PACKET_CLIENT_SERVER_SEND_GIFT)request).dwFriendID;
                    int social = (int)Enum.eGIFTTYPE.GIFTTYPE_SOCIAL;
                    uint[] to = (friendId == 0 ? p.Friends.ToArray() : new[] { friendId }).Where(f => Store.Find(f) != null && !p.Gifts.Any(g => g.friendid == f && g.gifttype == social
                        && DateTime.TryParse(g.gifttime, out DateTime end) && end > DateTime.Now)).ToArray();
                    if (to.Length == 0) { SetField(reply, "nReturnCode", ErrorCode.ERROR_CONDITION); return; }
                    p.Gifts.RemoveAll(g => g.gifttype == social && to.Contains(g.friendid));
                    foreach (uint f in to)
                        p.Gifts.Add(new JsonStruct.GiifInfo { playerid = p.Id, friendid = f, gifttype = social, gifttime = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss") });
                    break;
                }
                case _PACKET_CLIENT_SERVER_REGIST_GUILD_ID:
                {
                    var q = (_PACKET_CLIENT_SERVER_REGIST_GUILD)request;
                    var g = new GuildRecord();
                    g.Info.guildid = Store.Guilds.Count == 0 ? 1 : Store.Guilds.Keys.Max() + 1;
                    g.Info.name = StringMng.ByteToString(q.szGuildName);
                    g.Info.mark = StringMng.ByteToString(q.szMark);
                    g.Info.message = StringMng.ByteToString(q.szMessage);
                    g.Info.notice = StringMng.ByteToString(q.szNotice);
                    g.Info.level = 1;
                    g.Info.guildmaster = p.Nickname;
                    g.Info.registtime = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
                    Store.Guilds.Add(g.Info.guildid, g);
                    JoinGuild(p, g);
                    break;
                }
                case _PACKET_CLIENT_SERVER_GUILDWAR_GIVE_TOKEN_ID:
                {
                    // Tokens (the guild-war arena's) go to a buff slot of the player's guild.
                    var q = (_PAKCET_CLIENT_SERVER_GUILDWAR_GIVE_TOKEN)request;
                    GuildRecord g;
                    JsonStruct.guildwarbuff slot = Store.Guilds.TryGetValue(p.GuildId, out g) ? m_Server.Catalogue.GuildWarBuffs(g).FirstOrDefault(b => b.index == q.nBuffIndex && b.buffid == q.nBuffID) : null;
                    _ARENA_DATA tokens = d.ArenaData[d.ArenaData.Length - 1];
                    // No buff takes more than its table row's dwReqguildcoin.
                    JToken row = slot == null ? null : m_Server.Catalogue.Row("TABLE_GUILD_BUFF", "dwId", slot.buffid);
                    if (slot == null || q.nTokenCount < 1 || q.nTokenCount > tokens.nToken) { SetField(reply, "nReturnCode", common.FAIL); return; }
                    if (row == null || slot.buffpoint + q.nTokenCount > (long)row["dwReqguildcoin"]) { SetField(reply, "nReturnCode", ErrorCode.ERROR_GUILDWAR_BUFF_MAX); return; }
                    tokens.nToken -= q.nTokenCount;
                    slot.buffpoint += (uint)q.nTokenCount;
                    Buffs(g, ((_PACKET_SERVER_CLIENT_GUILDWAR_GIVE_TOKEN)reply).GuildWarBuff);
                    break;
                }
                case _PACKET_CLIENT_SERVER_GUILDWAR_BUFF_REGIST_ID:
                {
                    // The guild master raises a funded buff to its next row (buffid + 1), which starts unfunded.
                    var q = (_PACKET_CLIENT_SERVER_GUILDWAR_BUFF_REGIST)request;
                    GuildRecord g;
                    JsonStruct.guildwarbuff slot = Store.Guilds.TryGetValue(p.GuildId, out g) && g.Info.guildmaster == p.Nickname ? m_Server.Catalogue.GuildWarBuffs(g).FirstOrDefault(b => b.index == q.nBuffIndex && b.buffid == q.nGuildwarBuffID) : null;
                    JToken row = slot == null ? null : m_Server.Catalogue.Row("TABLE_GUILD_BUFF", "dwId", slot.buffid);
                    if (row == null) { SetField(reply, "nReturnCode", ErrorCode.ERROR_GUILD_NOT_GUILDMASTER); return; }
                    if (slot.buffpoint < (long)row["dwReqguildcoin"] || m_Server.Catalogue.Row("TABLE_GUILD_BUFF", "dwId", slot.buffid + 1) == null) { SetField(reply, "nReturnCode", ErrorCode.ERROR_GUILDWAR_BUFF_MAX); return; }
                    slot.buffid++;
                    slot.buffpoint = 0;
                    Buffs(g, ((_PACKET_SERVER_CLIENT_GUILDWAR_BUFF_REGIST)reply).GuildWarBuff);
                    break;
                }
                case _PACKET_CLIENT_SERVER_GUILDWAR_SEARCH_ID:
                {
                    // The guild-war record of the player asked for, a member of one of the store's guilds.
                    PlayerRecord other = Store.Find(((_PACKET_CLIENT_SERVER_GUILDWAR_SEARCH)request).dwPlayerID);
                    if (other == null) { SetField(reply, "nReturnCode", ErrorCode.ERROR_LOGIN_NOTEXIST_PLAYER); return; }
                    if (!Store.Guilds.Values.Any(g => g.Members.Contains(other.Id))) { SetField(reply, "nReturnCode", ErrorCode.ERROR_GUILDWAR_NOT_MEMBER); return; }
                    var r = ((_PACKET_SERVER_CLIENT_GUILDWAR_SEARCH)reply).GuildWarPlayer;
                    r.dwPlayerID = other.Id;
                    StringMng.StringToByte(other.Nickname, ref r.szNickName);
                    r.nTeamMax = other.Data.nTeamMax;
                    r.GuildWarAttackTeamData = other.Data.GuildwarData.GuildWarAttackTeam;
                    r.GuildWarDefenceTeamData = other.Data.GuildwarData.GuildwarDefenceTeam;
                    r.AvatarData = other.Data.AvatarData;
                    r.MonsterData = other.Data.MonsterData;
                    r.CostumeData = other.Data.CostumeData;
                    r.ItemData = other.Data.ItemData;
                    break;
                }
                case _PACKET_CLIENT_SERVER_SIEGEWAR_ID:
                    ((_PACKET_SERVER_CLIENT_SIEGEWAR)reply).SiegeWarData = d.SiegeWarData;
                    break;
                case _PACKET_CLIENT_SERVER_SIEGEWAR_SEARCH_ID:
                {
                    // Another stored player to attack, with his siege.
                    PlayerRecord other = Store.Players.Values.Where(x => x.Id != p.Id).OrderBy(x => Guid.NewGuid()).FirstOrDefault();
                    if (other == null) { SetField(reply, "nReturnCode", ErrorCode.ERROR_LOGIN_NOTEXIST_PLAYER); return; }
                    var r = ((_PACKET_SERVER_CLIENT_SIEGEWAR_SEARCH)reply).SiegeWarPlayer;
                    _AVATAR_DATA avatar = CurrentAvatar(other.Data);
                    p.SiegeEnemyId = other.Id;
                    r.dwPlayerID = other.Id;
                    StringMng.StringToByte(other.Nickname, ref r.szNickName);
                    r.nAvatarID = avatar == null ? 0 : avatar.nAvatarID;
                    r.nTeamMax = other.Data.nTeamMax;
                    r.nSiegeGold = other.Data.SiegeWarData.SiegeWarStorage.nGold;
                    r.nSiegeJewel = other.Data.SiegeWarData.SiegeWarStorage.nJewel;
                    r.SiegeWarData = other.Data.SiegeWarData;
                    r.AvatarData = other.Data.AvatarData;
                    r.MonsterData = other.Data.MonsterData;
                    r.CostumeData = other.Data.CostumeData;
                    r.ItemData = other.Data.ItemData;
                    r.SiegeTrapData = other.Data.SiegeTrapData;
                    r.SiegeGuardData = other.Data.SiegeGuardData;
                    break;
                }
                case _PACKET_CLIENT_SERVER_SIEGE_UPGRADE_SLOT_ID:
                {
                    // A slot more for the shop row that follows the slots already bought (10036 + count).
                    int type, price;
                    if (!m_Server.Catalogue.ShopPrice(10036 + d.nMaxSiegeUpgradeSlot, out type, out price)) { SetField(reply, "nReturnCode", ErrorCode.ERROR_TABLE); return; }
                    if (d.nCash < price) { SetField(reply, "nReturnCode", ErrorCode.ERROR_NEED_CASH); return; }
                    Pay(d, type, price);
                    ((_PACKET_SERVER_CLIENT_SIEGE_UPGRADE_SLOT)reply).nMaxSiegeUpgradeSlot = ++d.nMaxSiegeUpgradeSlot;
                    break;
                }
                case _PACKET_CLIENT_SERVER_SIEGE_TRAP_UPGRADE_ID:
                case _PACKET_CLIENT_SERVER_SIEGE_GUARD_UPGRADE_ID:
                case _PACKET_CLIENT_SERVER_SIEGE_ORDNANCE_UPGRADE_ID:
                case _PACKET_CLIENT_SERVER_SIEGE_SERVANT_UPGRADE_ID:
                case _PACKET_CLIENT_SERVER_SIEGE_TRAP_UPGRADE_COMPLETE_ID:
                case _PACKET_CLIENT_SERVER_SIEGE_GUARD_UPGRADE_COMPLETE_ID:
                case _PACKET_CLIENT_SERVER_SIEGE_ORDNANCE_UPGRADE_COMPLETE_ID:
                case _PACKET_CLIENT_SERVER_SIEGE_SERVANT_UPGRADE_COMPLETE_ID:
                case _PACKET_CLIENT_SERVER_SIEGE_TRAP_UPGRADE_NOW_ID:
                case _PACKET_CLIENT_SERVER_SIEGE_GUARD_UPGRADE_NOW_ID:
                case _PACKET_CLIENT_SERVER_SIEGE_ORDNANCE_UPGRADE_NOW_ID:
                case _PACKET_CLIENT_SERVER_SIEGE_SERVANT_UPGRADE_NOW_ID:
                    SiegeUpgrade(p, request, reply);
                    break;
                case _PACKET_CLIENT_SERVER_MULTIPLAY_MATCH_ID:
                {
                    var q = (_PACKET_CLIENT_SERVER_MULTIPLAY_MATCH)request;
                    if (m_Server.Catalogue.Stage(q.nStageID) == null) { SetField(reply, "nReturnCode", ErrorCode.ERROR_TABLE); return; }
                    m_Rooms.Match(p, q.nStageID, q.nAutoMatch != 0);
                    break;
                }
                case _PACKET_CLIENT_SERVER_MULTIPLAY_JOIN_ID:
                {
                    var q = (_PACKET_CLIENT_SERVER_MULTIPLAY_JOIN)request;
                    if (!m_Rooms.Join(p, q.nStageID, StringMng.ByteToString(q.szPartyCode))) SetField(reply, "nReturnCode", common.FAIL);
                    break;
                }
                case _PACKET_CLIENT_SERVER_MULTIPLAY_WAIT_ID:
                    m_Rooms.Wait(p, ((_PACKET_CLIENT_SERVER_MULTIPLAY_WAIT)request).nStageID);
                    break;
                case _PACKET_CLIENT_SERVER_MULTIPLAY_WAIT_CANCEL_ID:
                    m_Rooms.CancelWait(p);
                    break;
                case _PACKET_CLIENT_SERVER_MULTIPLAY_READY_ID:
                    if (!m_Rooms.Ready(p)) SetField(reply, "nReturnCode", common.FAIL);
                    break;
                case _PACKET_CLIENT_SERVER_MULTIPLAY_KICKOUT_ID:
                    if (!m_Rooms.KickOut(p, ((_PACKET_CLIENT_SERVER_MULTIPLAY_KICKOUT)request).dwPlayerID, (_PACKET_SERVER_CLIENT_MULTIPLAY_KICKOUT)reply)) SetField(reply, "nReturnCode", common.FAIL);
                    break;
                // A kill in a match goes to the log of every member of the room.
                case _PACKET_CLIENT_SERVER_MULTIPLAY_KILL_ID:
                    m_Rooms.Of(p)?.Fallen.Add(((_PACKET_CLIENT_SERVER_MULTIPLAY_KILL)request).dwDeadPlayerID);
                    m_Rooms.Relay(p, reply);
                    break;
                case _PACKET_CLIENT_SERVER_MULTIPLAY_LOAD_ID:
                    m_Rooms.Relay(p, new _PACKET_STAGE_READY { player_id = p.Id });
                    break;
                case _PACKET_CLIENT_SERVER_GOTO_LOBBY_ID:
                    m_Rooms.Leave(p);
                    break;
                case _PACKET_CLIENT_SERVER_ENTER_AGORA_ID:
                {
                    // The agora's stage is the stage table's first of its type.
                    JToken agora = m_Server.Catalogue.Rows("TABLE_STAGE").FirstOrDefault(s => _TABLE_STAGE.IsAgora((uint)s["dwID"]));
                    if (agora == null) { SetField(reply, "nReturnCode", ErrorCode.ERROR_TABLE); return; }
                    m_Rooms.EnterAgora(p, (int)agora["dwID"]);
                    break;
                }
                case _PACKET_CLIENT_SERVER_DUNGEON_ENTER_ID:
                {
                    // A field dungeon of the stage table, entered as the agora is; the reply names it.
                    int dungeonId = ((_PACKET_CLIENT_SERVER_DUNGEON_ENTER)request).nDungeonID;
                    if (!_TABLE_STAGE.IsFieldStage((uint)dungeonId) || m_Server.Catalogue.Stage(dungeonId) == null) { SetField(reply, "nReturnCode", ErrorCode.ERROR_TABLE); return; }
                    m_Rooms.EnterAgora(p, dungeonId);
                    ((_PACKET_SERVER_CLIENT_DUNGEON_ENTER)reply).nDungeonID = (uint)dungeonId;
                    ((_PACKET_SERVER_CLIENT_DUNGEON_ENTER)reply).nBattleID = 1;
                    break;
                }
                case _PACKET_CLIENT_SERVER_DUNGEON_LOAD_ID:
                    if (!m_Rooms.LoadDungeon(p, ((_PACKET_CLIENT_SERVER_DUNGEON_LOAD)request).DungeonPlayer, (_PACKET_SERVER_CLIENT_DUNGEON_LOAD)reply)) SetField(reply, "nReturnCode", common.FAIL);
                    break;
                case _PACKET_CLIENT_SERVER_MASTER_BEAT_ID:
                    m_Rooms.MasterBeat(p);
                    break;
                case _PACKET_CLIENT_SERVER_LOAD_AGORA_ID:
                    if (!m_Rooms.LoadAgora(p, (_PACKET_SERVER_CLIENT_LOAD_AGORA)reply)) SetField(reply, "nReturnCode", common.FAIL);
                    break;
                case _PACKET_CLIENT_SERVER_MULTIPLAY_ARENA_ID:
                {
                    // The player's record of that arena (the last slot holds the guild-war tokens); a first visit has full tickets.
                    int arenaId = ((_PACKET_CLIENT_SERVER_MULTIPLAY_ARENA)request).nArenaID;
                    _ARENA_DATA arena = m_Server.Catalogue.Stage(arenaId) == null ? null : Arena(d, arenaId);
                    if (arena == null) { SetField(reply, "nReturnCode", ErrorCode.ERROR_TABLE); return; }
                    ((_PACKET_SERVER_CLIENT_MULTIPLAY_ARENA)reply).ArenaData = arena;
                    break;
                }
                case _PACKET_CLIENT_SERVER_TERRITORY_LIST_ID:
                {
                    // The stand-in's game server has three territories, none crowded.
                    var r = (_PACKET_SERVER_CLIENT_TERRITORY_LIST)reply;
                    for (int i = 0; i < 3; i++) r.Territory[i] = new _TERRITORY { nServerID = i + 1 };
                    break;
                }
                case _PACKET_CLIENT_SERVER_TERRITORY_CHANGE_ID:
                    if (((_PACKET_CLIENT_SERVER_TERRITORY_CHANGE)request).nServerID is < 1 or > 3) { SetField(reply, "nReturnCode", common.FAIL); return; }
                    p.Territory = ((_PACKET_CLIENT_SERVER_TERRITORY_CHANGE)request).nServerID;
                    break;
                case _PACKET_CLIENT_SERVER_CHANNEL_ID:
                {
                    // Public channels are 1..100, private ones 101..200; -1 asks for the first of its kind.
                    var q = (_PACKET_CLIENT_SERVER_CHANNEL)request;
                    var r = (_PACKET_SERVER_CLIENT_CHANNEL)reply;
                    int first = q.eChannelType == Enum.eCHANNELTYPE.CHANNELTYPE_PRIVATE ? 101 : 1;
                    r.nChannelID = q.nChannelID == -1 ? first : q.nChannelID;
                    if (r.nChannelID < first || r.nChannelID > first + 99) { SetField(reply, "nReturnCode", common.FAIL); return; }
                    r.nServerID = p.Territory;
                    m_Rooms.AgoraPositions[p.Id] = q.vPosition;
                    break;
                }
                case _PACKET_CLIENT_SERVER_SIEGEWAR_HARVEST_ID:
                {
                    // What the siege storage holds goes into the player's purse (the stand-in keeps one storage for both kinds).
                    _SIEGEWAR_STORAGE storage = d.SiegeWarData.SiegeWarStorage;
                    d.nGold += storage.nGold;
                    d.nJewel += storage.nJewel;
                    d.SiegeWarData.SiegeWarStorage = new _SIEGEWAR_STORAGE();
                    ((_PACKET_SERVER_CLIENT_SIEGEWAR_HARVEST)reply).SiegeWarStorage = new _SIEGEWAR_STORAGE();
                    break;
                }
                case _PACKET_CLIENT_SERVER_JOINGUILD_ID:
                {
                    GuildRecord g;
                    if (!Store.Guilds.TryGetValue((uint)((_PACKET_CLIENT_SERVER_JOINGUILD)request).nGuildID, out g)) { SetField(reply, "nReturnCode", common.FAIL); return; }
                    JoinGuild(p, g);
                    break;
                }
                case _PACKET_CLIENT_SERVER_UNREGISTGUILD_ID:
                    LeaveGuild(p);
                    break;
                case _PACKET_CLIENT_SERVER_EQUIP_ITEM_ID:
                case _PACKET_CLIENT_SERVER_UNEQUIP_ITEM_ID:
                case _PACKET_CLIENT_SERVER_EQUIP_COSTUME_ID:
                case _PACKET_CLIENT_SERVER_UNEQUIP_COSTUME_ID:
                {
                    // The player's own item (or costume) goes into the avatar's slot of its table row (nEquip[slot - 1],
                    // nCostume[slot - COSTUME_WEAPON]), or leaves the slot that holds it.
                    bool costume = id == _PACKET_CLIENT_SERVER_EQUIP_COSTUME_ID || id == _PACKET_CLIENT_SERVER_UNEQUIP_COSTUME_ID;
                    bool equip = id == _PACKET_CLIENT_SERVER_EQUIP_ITEM_ID || id == _PACKET_CLIENT_SERVER_EQUIP_COSTUME_ID;
                    int serial = Field(request, costume ? "nCostumeSerial" : "nItemSerial"), avatarSerial = Field(request, "nSerial");
                    int itemId = serial == 0 ? 0 : costume ? d.CostumeData.FirstOrDefault(x => x.nSerial == serial)?.nCostumeID ?? 0 : d.ItemData.FirstOrDefault(x => x.nSerial == serial)?.nItemID ?? 0;
                    JToken row = m_Server.Catalogue.Row("TABLE_ITEM", "dwID", itemId);
                    _AVATAR_DATA avatar = d.AvatarData.FirstOrDefault(a => a.nSerial == avatarSerial && a.nSerial != 0);
                    int[] slots = costume ? avatar?.nCostume : avatar?.nEquip;
                    int index = row == null ? -1 : (int)row["dwEquipSlot"] - (costume ? (int)_TABLE_ITEM.SLOT.COSTUME_WEAPON : (int)_TABLE_ITEM.SLOT.WEAPON);
                    if (slots == null || index < 0 || index >= slots.Length || (!equip && slots[index] != serial)) { SetField(reply, "nReturnCode", ErrorCode.ERROR_OWN); return; }
                    slots[index] = equip ? serial : 0;
                    break;
                }
                case _PACKET_CLIENT_SERVER_COSTUME_SHOW_ID:
                {
                    var q = (_PACKET_CLIENT_SERVER_COSTUME_SHOW)request;
                    _AVATAR_DATA avatar = d.AvatarData.FirstOrDefault(a => a.nSerial == q.nSerial && a.nSerial != 0);
                    if (avatar == null || q.nSlot < 0 || q.nSlot >= avatar.nCostumeShow.Length) { SetField(reply, "nReturnCode", ErrorCode.ERROR_OWN); return; }
                    avatar.nCostumeShow[q.nSlot] = q.nCostumeShow;
                    break;
                }
                case _PACKET_CLIENT_SERVER_MAKE_ITEM_ID:
                {
                    // Smelting: the item's recipe row (TABLE_RECIPE) takes its materials (dwMaterial, dwMaterialCount) and gives the
                    // item one of its skill options (dwSkillOptionID) that it lacks, in a free one of its dwSlotCount slots.
                    var q = (_PACKET_CLIENT_SERVER_MAKE_ITEM)request;
                    var r = (_PACKET_SERVER_CLIENT_MAKE_ITEM)reply;
                    _ITEM_DATA item = d.ItemData.FirstOrDefault(x => x.nSerial == q.nItemSerial && x.nSerial != 0);
                    JToken recipe = item == null ? null : m_Server.Catalogue.Row("TABLE_RECIPE", "dwItemID", item.nItemID);
                    int slot = recipe == null ? -1 : Array.IndexOf(item.nRandomSkill, 0);
                    if (slot < 0 || slot >= (int)recipe["dwSlotCount"] || q.eMoneyType != Enum.eMONEYTYPE.MONEYTYPE_GOLD) { SetField(reply, "nReturnCode", ErrorCode.ERROR_CONDITION); return; }
                    var needs = recipe["dwMaterial"].Select((m, i) => new { id = (int)m, count = (int)recipe["dwMaterialCount"][i] }).Where(m => m.id != 0).ToArray();
                    if (needs.Any(m => (d.MaterialData.FirstOrDefault(x => x.nItemID == m.id)?.nCount ?? 0) < m.count)) { SetField(reply, "nReturnCode", ErrorCode.ERROR_NEED_MATERIAL_COUNT); return; }
                    foreach (var m in needs) d.MaterialData.First(x => x.nItemID == m.id).nCount -= m.count;
                    int[] options = recipe["dwSkillOptionID"].Select(o => (int)o).Where(o => o != 0 && !item.nRandomSkill.Contains(o)).ToArray();
                    item.nRandomSkill[slot] = options[Random.Shared.Next(options.Length)];
                    r.ItemData = item;
                    r.MaterialData = d.MaterialData;
                    break;
                }
                case _PACKET_CLIENT_SERVER_COMBINE_MATERIAL_ID:
                {
                    // Item mix: the recipe (TABLE_ITEM_MIX) takes its materials and dwCoinValue gold, count times, and makes
                    // dwOutput_Item_Count of its output each time (a material's count, or an item).
                    var q = (_PACKET_CLIENT_SERVER_COMBINE_MATERIAL)request;
                    var r = (_PACKET_SERVER_CLIENT_COMBINE_MATERIAL)reply;
                    JToken mix = m_Server.Catalogue.Row("TABLE_ITEM_MIX", "dwID", q.nCombineList);
                    JToken output = mix == null ? null : m_Server.Catalogue.Row("TABLE_ITEM", "dwID", (int)mix["dwOutputID"]);
                    if (output == null || q.nCombineCount < 1 || q.nCombineCount > (int)mix["dwItemMix_MaxCount"]) { SetField(reply, "nReturnCode", ErrorCode.ERROR_CONDITION); return; }
                    var needs = Enumerable.Range(1, 4).Select(k => new { id = (int)mix["dwMaterial_ID" + k], count = (int)mix["dwMaterial_count" + k] * q.nCombineCount }).Where(m => m.id != 0).ToArray();
                    int price = (int)mix["dwCoinValue"] * q.nCombineCount, made = (int)mix["dwOutput_Item_Count"] * q.nCombineCount, outputId = (int)mix["dwOutputID"];
                    if (needs.Any(m => (d.MaterialData.FirstOrDefault(x => x.nItemID == m.id)?.nCount ?? 0) < m.count)) { SetField(reply, "nReturnCode", ErrorCode.ERROR_NEED_MATERIAL_COUNT); return; }
                    if (d.nGold < price) { SetField(reply, "nReturnCode", ErrorCode.ERROR_NEED_GOLD); return; }
                    bool material = (int)output["dwItemType"] == (int)_TABLE_ITEM.ITEM_TYPE.MATERIAL;
                    _MATERIAL_DATA stack = material ? d.MaterialData.FirstOrDefault(x => x.nItemID == outputId) ?? d.MaterialData.FirstOrDefault(x => x.nItemID == 0) : null;
                    _ITEM_DATA item = material ? null : d.ItemData.FirstOrDefault(x => x.nSerial == 0);
                    if (stack == null && item == null) { SetField(reply, "nReturnCode", ErrorCode.ERROR_MAX_ITEM); return; }
                    foreach (var m in needs) d.MaterialData.First(x => x.nItemID == m.id).nCount -= m.count;
                    Pay(d, (int)Enum.eMONEYTYPE.MONEYTYPE_GOLD, price);
                    if (stack != null) { stack.nItemID = outputId; stack.nCount += made; }
                    else { item.nSerial = p.NextSerial++; item.nItemID = outputId; item.nCount = made; r.ItemData = item; }
                    r.nOutput = outputId;
                    r.nCount = made;
                    r.MaterialData = d.MaterialData;
                    break;
                }
                case _PACKET_CLIENT_SERVER_COMBINE_MONSTER_ID:
                {
                    // A combine the player is offered (nCombineList, TABLE_COMBINE) with repeats left (nCombine): its material
                    // monster (dwmaterialId1) and one monster of each grade it lists (dwgrade) go, with its gold and jewel, and its
                    // monster (dwcombineId) comes.
                    var q = (_PACKET_CLIENT_SERVER_COMBINE_MONSTER)request;
                    var r = (_PACKET_SERVER_CLIENT_COMBINE_MONSTER)reply;
                    int index = Array.IndexOf(d.nCombineList, q.nCombineList);
                    JToken row = index < 0 ? null : m_Server.Catalogue.Row("TABLE_COMBINE", "dwID", q.nCombineList);
                    _MONSTER_DATA[] used = d.MonsterData.Where(m => m.nSerial != 0 && q.nMaterialSerial.Contains(m.nSerial)).ToArray();
                    _MONSTER_DATA main = used.FirstOrDefault(m => row != null && m.nMonsterID == (int)row["dwmaterialId1"]);
                    List<int> grades = used.Where(m => m != main).Select(m => (int?)m_Server.Catalogue.Row("TABLE_CREATURE", "dwID", m.nMonsterID)?["dwGrade"] ?? 0).OrderBy(g => g).ToList();
                    bool matched = main != null && row["dwgrade"].Select(g => (int)g).Where(g => g != 0).OrderBy(g => g).SequenceEqual(grades) && used.Length == q.nMaterialSerial.Count(s => s != 0);
                    int code = !matched || d.nCombine[index] <= 0 ? ErrorCode.ERROR_CONDITION : d.nGold < (int)row["dwGold"] ? ErrorCode.ERROR_NEED_GOLD : d.nJewel < (int)row["dwjewel"] ? ErrorCode.ERROR_NEED_JEWEL : common.SUCCESS;
                    if (code != common.SUCCESS) { SetField(reply, "nReturnCode", code); return; }
                    foreach (_MONSTER_DATA m in used) { m.nSerial = 0; m.nMonsterID = 0; m.nLevel = 0; m.nEnchant = 0; }
                    Pay(d, (int)Enum.eMONEYTYPE.MONEYTYPE_GOLD, (int)row["dwGold"]);
                    Pay(d, (int)Enum.eMONEYTYPE.MONEYTYPE_JEWEL, (int)row["dwjewel"]);
                    _MONSTER_DATA made = d.MonsterData.First(m => m.nSerial == 0);
                    made.nSerial = p.NextSerial++;
                    made.nMonsterID = (int)row["dwcombineId"];
                    made.nLevel = 1;
                    r.MonsterData = made;
                    r.nRepeatCount = --d.nCombine[index];
                    r.nDay = d.nCombineDay;
                    break;
                }
                case _PACKET_CLIENT_SERVER_SKILLPOINT_CLEAR_ID:
                case _PACKET_CLIENT_SERVER_BUY_SKILLPOINT_ID:
                case _PACKET_CLIENT_SERVER_BUY_SKILLPOINT2_ID:
                {
                    // A reset (shop row 10301's price) clears the avatar's skill tree and gives back its points: its level's
                    // dwSkillExp and those bought. A purchase (row 10601's price a point) adds points, up to 40 bought in all.
                    bool reset = id == _PACKET_CLIENT_SERVER_SKILLPOINT_CLEAR_ID;
                    int serial = Field(request, "nSerial"), count = reset ? 0 : id == _PACKET_CLIENT_SERVER_BUY_SKILLPOINT2_ID ? Field(request, "nPoint") : 1;
                    _AVATAR_DATA avatar = d.AvatarData.FirstOrDefault(a => a.nSerial == serial && a.nSerial != 0);
                    int type, price;
                    bool priced = m_Server.Catalogue.ShopPrice(reset ? 10301 : 10601, out type, out price);
                    int code = avatar == null || !priced ? ErrorCode.ERROR_TABLE
                        : !reset && (count < 1 || avatar.nSkillPointMax + count > 40) ? ErrorCode.ERROR_CONDITION : Afford(d, type, reset ? price : price * count);
                    if (code != common.SUCCESS) { SetField(reply, "nReturnCode", code); return; }
                    Pay(d, type, reset ? price : price * count);
                    if (reset)
                    {
                        foreach (_SKILL_COMBO combo in avatar.SkillCombo) combo.nID = combo.nLevel = 0;
                        avatar.nSkillPoint = ((int?)m_Server.Catalogue.Row("TABLE_EXP", "dwID", avatar.nLevel)?["dwSkillExp"] ?? 0) + avatar.nSkillPointMax;
                    }
                    avatar.nSkillPoint += count;
                    avatar.nSkillPointMax += count;
                    SetField(reply, "AvatarData", avatar);
                    break;
                }
                case _PACKET_CLIENT_SERVER_SKILLPOINT_ID:
                {
                    // A skill-tree node (its TABLE_SKILL_POINT row) goes up a level for the row's dwPoint skill points, from the
                    // avatar's level dwReqLevel up to dwMaxLevel.
                    var q = (_PACKET_CLIENT_SERVER_SKILLPOINT)request;
                    var r = (_PACKET_SERVER_CLIENT_SKILLPOINT)reply;
                    _AVATAR_DATA avatar = d.AvatarData.FirstOrDefault(a => a.nSerial == q.nSerial && a.nSerial != 0);
                    JToken row = m_Server.Catalogue.Row("TABLE_SKILL_POINT", "dwID", q.nSkillComboID);
                    _SKILL_COMBO node = avatar?.SkillCombo.FirstOrDefault(x => x.nID == q.nSkillComboID) ?? avatar?.SkillCombo.FirstOrDefault(x => x.nID == 0);
                    if (avatar == null || row == null || node == null) { SetField(reply, "nReturnCode", ErrorCode.ERROR_TABLE); return; }
                    int cost = (int)row["dwPoint"];
                    if (avatar.nLevel < (int)row["dwReqLevel"] || avatar.nSkillPoint < cost || (node.nID != 0 && node.nLevel >= (int)row["dwMaxLevel"]))
                    { SetField(reply, "nReturnCode", ErrorCode.ERROR_CONDITION); return; }
                    avatar.nSkillPoint -= cost;
                    node.nID = q.nSkillComboID;
                    node.nLevel++;
                    r.nLevel = node.nLevel;
                    r.nSkillPoint = avatar.nSkillPoint;
                    break;
                }
            }
        }

        // A guild's four buff slots as the packets carry them.
        void Buffs(GuildRecord g, _GUILDWAR_BUFF[] buffs)
        {
            List<JsonStruct.guildwarbuff> slots = m_Server.Catalogue.GuildWarBuffs(g);
            for (int i = 0; i < buffs.Length && i < slots.Count; i++)
                buffs[i] = new _GUILDWAR_BUFF { nBuffid = (int)slots[i].buffid, nBuffPoint = (int)slots[i].buffpoint };
        }

        public static _AVATAR_DATA CurrentAvatar(_USER_DATA d)
        {
            int serial = d.TeamData[Math.Clamp(d.nTeam, 0, d.TeamData.Length - 1)].nAvatar;
            return d.AvatarData.FirstOrDefault(a => a.nSerial != 0 && (a.nSerial == serial || serial == 0));
        }

        // The player's record of an arena (the last slot holds the guild-war tokens), made with full tickets on first use; null
        // when no slot is free.
        static _ARENA_DATA Arena(_USER_DATA d, int arenaId)
        {
            _ARENA_DATA[] arenas = d.ArenaData.Take(d.ArenaData.Length - 1).ToArray();
            _ARENA_DATA arena = arenas.FirstOrDefault(a => a.nArenaID == arenaId && arenaId != 0) ?? arenas.FirstOrDefault(a => a.nArenaID == 0);
            if (arena != null && arena.nArenaID == 0) { arena.nArenaID = arenaId; arena.nTicket = Define.MAX_ARENA_TICKET; }
            return arena;
        }

        // Exp is the avatar's total: it raises a level while it reaches that level's TABLE_EXP dwExp_Max, as the result screen
        // counts it.
        void AddExp(_AVATAR_DATA avatar, int exp)
        {
            avatar.nExp += exp;
            JToken row;
            while ((row = m_Server.Catalogue.Row("TABLE_EXP", "dwID", avatar.nLevel)) != null && avatar.nExp >= (int)row["dwExp_Max"])
                avatar.nLevel++;
        }

        // The shop row of the first character that the creator sells (TABLE_SHOP Shop_Character).
        const int CharacterShopId = 10;

        // A new character in a free slot, at level 1; the team without a character gets it, and so do the arena and party teams
        // (the teams that the other players load him with in a match) while they have none.
        static _AVATAR_DATA NewAvatar(PlayerRecord p, int creatureId)
        {
            _USER_DATA d = p.Data;
            _AVATAR_DATA slot = d.AvatarData.FirstOrDefault(a => a.nSerial == 0);
            if (slot == null) return null;
            slot.nSerial = p.NextSerial++;
            slot.nAvatarID = creatureId;
            slot.nLevel = 1;
            foreach (int team in new[] { d.nTeam, Define.ARENA_TEAM_SLOT, Define.PARTY_TEAM_SLOT })
                if (d.TeamData[team].nAvatar == 0) d.TeamData[team].nAvatar = slot.nSerial;
            return slot;
        }

        static void Pay(_USER_DATA d, int moneyType, int price)
        {
            switch ((Enum.eMONEYTYPE)moneyType)
            {
                case Enum.eMONEYTYPE.MONEYTYPE_CASH: d.nCash -= price; break;
                case Enum.eMONEYTYPE.MONEYTYPE_SOCIAL: d.nSocial -= price; break;
                case Enum.eMONEYTYPE.MONEYTYPE_GOLD: d.nGold -= price; break;
                case Enum.eMONEYTYPE.MONEYTYPE_JEWEL: d.nJewel -= price; break;
                case Enum.eMONEYTYPE.MONEYTYPE_VIPSHOPPOINT: d.nVipShopPoint -= price; break;
                case Enum.eMONEYTYPE.MONEYTYPE_RECOMPOSEPOINT: d.nRecomposePoint -= price; break;
            }
        }

        // A siege structure's upgrade, by serial among the player's traps and guards (the stand-in keeps no ordnance or servants),
        // priced by its level's row of TABLE_SIEGE_LEVEL_UPGRADE: the start (nUpgrade: one of the bought upgrade slots) takes the
        // row's gold and jewels and runs for its time; the finish, once that time has run out, or at once (nCash in the reply)
        // for the row's cash by the time left, as the client prices it, raises the level. The reply carries the structure.
        void SiegeUpgrade(PlayerRecord p, object request, object reply)
        {
            _USER_DATA d = p.Data;
            int serial = Field(request, "nSerial");
            FieldInfo field = reply.GetType().GetFields().First(f => f.Name.StartsWith("Siege"));
            object[] kept = field.Name == "SiegeTrapData" ? d.SiegeTrapData : field.Name == "SiegeGuardData" ? d.SiegeGuardData : new object[0];
            object data = kept.FirstOrDefault(x => serial != 0 && Field(x, "nSerial") == serial);
            if (data == null) { SetField(reply, "nReturnCode", ErrorCode.ERROR_OWN); return; }
            JToken row = m_Server.Catalogue.Row("TABLE_SIEGE_LEVEL_UPGRADE", "dwID", Field(data, "nLevel"));
            if (row == null) { SetField(reply, "nReturnCode", ErrorCode.ERROR_TABLE); return; }
            SiegeUpgrade under;
            p.SiegeUpgrades.TryGetValue(serial, out under);
            if (request.GetType().GetField("nUpgrade") != null)
            {
                int slot = Field(request, "nUpgrade");
                if (under != null || slot < 1 || slot > d.nMaxSiegeUpgradeSlot || p.SiegeUpgrades.Values.Any(u => u.Slot == slot)) { SetField(reply, "nReturnCode", ErrorCode.ERROR_CONDITION); return; }
                if (d.nGold < (int)row["dwGold"]) { SetField(reply, "nReturnCode", ErrorCode.ERROR_NEED_GOLD); return; }
                if (d.nJewel < (int)row["dwJewel"]) { SetField(reply, "nReturnCode", ErrorCode.ERROR_NEED_JEWEL); return; }
                d.nGold -= (int)row["dwGold"];
                d.nJewel -= (int)row["dwJewel"];
                p.SiegeUpgrades[serial] = new SiegeUpgrade { Slot = slot, End = DateTime.UtcNow.AddSeconds((int)row["dwCompleteTime"]) };
            }
            else
            {
                if (under == null) { SetField(reply, "nReturnCode", ErrorCode.ERROR_CONDITION); return; }
                int remain = Math.Max(0, (int)Math.Ceiling((under.End - DateTime.UtcNow).TotalSeconds));
                bool now = reply.GetType().GetField("nCash") != null;
                int cash = now ? (int)_TABLE_SIEGE_LEVEL_UPGRADE.CalcCash(remain, (uint)row["dwCompleteTime"], (uint)row["dwCompleteCash"]) : 0;
                if (!now && remain > 0) { SetField(reply, "nReturnCode", ErrorCode.ERROR_NEED_TIME); return; }
                if (d.nCash < cash) { SetField(reply, "nReturnCode", ErrorCode.ERROR_NEED_CASH); return; }
                d.nCash -= cash;
                p.SiegeUpgrades.Remove(serial);
                SetField(data, "nLevel", Field(data, "nLevel") + 1);
                SetField(reply, "nOldSerial", serial);
                SetField(reply, "nOldUpgrade", under.Slot);
            }
            field.SetValue(reply, data);
        }

        // The code that refuses a price the purse can't pay (a real-money price is paid only through the store), or SUCCESS.
        static int Afford(_USER_DATA d, int moneyType, int price)
        {
            switch ((Enum.eMONEYTYPE)moneyType)
            {
                case Enum.eMONEYTYPE.MONEYTYPE_CASH: return d.nCash < price ? ErrorCode.ERROR_NEED_CASH : common.SUCCESS;
                case Enum.eMONEYTYPE.MONEYTYPE_SOCIAL: return d.nSocial < price ? ErrorCode.ERROR_NEED_SOCIAL : common.SUCCESS;
                case Enum.eMONEYTYPE.MONEYTYPE_GOLD: return d.nGold < price ? ErrorCode.ERROR_NEED_GOLD : common.SUCCESS;
                case Enum.eMONEYTYPE.MONEYTYPE_JEWEL: return d.nJewel < price ? ErrorCode.ERROR_NEED_JEWEL : common.SUCCESS;
                case Enum.eMONEYTYPE.MONEYTYPE_VIPSHOPPOINT: return d.nVipShopPoint < price ? ErrorCode.ERROR_NEED_VIPSHOPPOINT : common.SUCCESS;
                case Enum.eMONEYTYPE.MONEYTYPE_RECOMPOSEPOINT: return d.nRecomposePoint < price ? ErrorCode.ERROR_NEED_RECOMPOSEPOINT : common.SUCCESS;
                case Enum.eMONEYTYPE.MONEYTYPE_PURCHASE: return ErrorCode.ERROR_INVALID_RECEIPT;
                default: return common.SUCCESS;
            }
        }

        // What a shop row sells (dwBuyType, dwBuyValue): a currency, or an item of the game's table, which becomes a monster, a
        // costume, a material's count or an item by its type; the reply carries it. False when the row sells nothing known here
        // or no slot is free.
        bool Sell(PlayerRecord p, JToken row, _PACKET_SERVER_CLIENT_BUY_ITEM r)
        {
            _USER_DATA d = p.Data;
            int value = (int?)row?["dwBuyValue"] ?? 0;
            switch ((Enum.eSHOPTYPE)((int?)row?["dwBuyType"] ?? 0))
            {
                case Enum.eSHOPTYPE.SHOPTYPE_GOLD: d.nGold += value; return true;
                case Enum.eSHOPTYPE.SHOPTYPE_CASH: d.nCash += value; return true;
                case Enum.eSHOPTYPE.SHOPTYPE_TICKET: d.nTicket += value; return true;
                case Enum.eSHOPTYPE.SHOPTYPE_JEWEL: d.nJewel += value; return true;
                case Enum.eSHOPTYPE.SHOPTYPE_UTILITYTEM:
                case Enum.eSHOPTYPE.SHOPTYPE_RANDOMITEM:
                case Enum.eSHOPTYPE.SHOPTYPE_COSTUME:
                    break;
                default: return false;
            }
            return GiveItem(p, value, r);
        }

        // An item of the game's table becomes a monster, a costume, a material's count or an item by its type (into the reply,
        // if one is given); false when no slot is free or the type is none of these.
        bool GiveItem(PlayerRecord p, int value, _PACKET_SERVER_CLIENT_BUY_ITEM r)
        {
            _USER_DATA d = p.Data;
            JToken item = m_Server.Catalogue.Row("TABLE_ITEM", "dwID", value);
            switch ((_TABLE_ITEM.ITEM_TYPE)((int?)item?["dwItemType"] ?? -1))
            {
                case _TABLE_ITEM.ITEM_TYPE.CREATURE:
                {
                    _MONSTER_DATA m = d.MonsterData.FirstOrDefault(x => x.nSerial == 0);
                    if (m == null) return false;
                    m.nSerial = p.NextSerial++;
                    m.nMonsterID = (int)item["dwCreature_index"];
                    m.nLevel = 1;
                    if (r != null) r.MonsterData = m;
                    return true;
                }
                case _TABLE_ITEM.ITEM_TYPE.MATERIAL:
                {
                    _MATERIAL_DATA m = d.MaterialData.FirstOrDefault(x => x.nItemID == value) ?? d.MaterialData.FirstOrDefault(x => x.nItemID == 0);
                    if (m == null) return false;
                    m.nItemID = value;
                    m.nCount++;
                    return true;
                }
                case _TABLE_ITEM.ITEM_TYPE.COSTUME:
                {
                    _COSTUME_DATA c = d.CostumeData.FirstOrDefault(x => x.nSerial == 0);
                    if (c == null) return false;
                    c.nSerial = p.NextSerial++;
                    c.nCostumeID = value;
                    c.nCount = 1;
                    if (r != null) r.CostumeData = c;
                    return true;
                }
                case _TABLE_ITEM.ITEM_TYPE.NORMAL:
                {
                    _ITEM_DATA i = d.ItemData.FirstOrDefault(x => x.nSerial == 0);
                    if (i == null) return false;
                    i.nSerial = p.NextSerial++;
                    i.nItemID = value;
                    i.nCount = 1;
                    if (r != null) r.ItemData = i;
                    return true;
                }
                default: return false;
            }
        }

        // A book whose entries (dwItemID, dwCount of them) are all in the player's monster (book type 1) or item book pays its
        // reward once.
        bool ClaimBook(PlayerRecord p, int bookId)
        {
            JToken row = bookId == 0 ? null : m_Server.Catalogue.Row("TABLE_BOOK", "dwID", bookId);
            int[] owned = (int?)row?["dwBookType"] == 1 ? p.Data.nMonsterBook : p.Data.nItemBook;
            int slot = Array.IndexOf(p.Data.nBookReward, 0);
            if (row == null || row["dwItemID"].Take((int)row["dwCount"]).Any(e => !owned.Contains((int)e)) || p.Data.nBookReward.Contains(bookId) || slot < 0) return false;
            p.Data.nBookReward[slot] = bookId;
            Pay(p.Data, (int)row["dwRewardType"], -(int)row["dwRewardCount"]);
            return true;
        }

        // A quest's reward row: a currency goes to the purse (the reply's balances), an item, monster or material comes by mail.
        void Reward(PlayerRecord p, JToken reward)
        {
            _USER_DATA d = p.Data;
            int count = (int?)reward["dwCount"] ?? 0;
            switch ((Enum.eQUESTREWARD)((int?)reward["dwType"] ?? 0))
            {
                case Enum.eQUESTREWARD.QUESTREWARD_GOLD: d.nGold += count; break;
                case Enum.eQUESTREWARD.QUESTREWARD_CASH: d.nCash += count; break;
                case Enum.eQUESTREWARD.QUESTREWARD_TICKET: d.nTicket += count; break;
                case Enum.eQUESTREWARD.QUESTREWARD_SOCIAL: d.nSocial += count; break;
                case Enum.eQUESTREWARD.QUESTREWARD_JEWEL: d.nJewel += count; break;
                case Enum.eQUESTREWARD.QUESTREWARD_VIP: d.nVipPoint += count; break;
                case Enum.eQUESTREWARD.QUESTREWARD_ITEM:
                    Store.AddMail(p, new JsonStruct.Mail { mailtype = Enum.eMAILTYPE.MAILTYPE_ITEM, itemid = (uint)reward["dwItem_index"], count = count });
                    break;
                case Enum.eQUESTREWARD.QUESTREWARD_MONSTER:
                    Store.AddMail(p, new JsonStruct.Mail { mailtype = Enum.eMAILTYPE.MAILTYPE_MONSTERITEM, itemid = (uint)reward["dwItem_index"], count = count });
                    break;
                case Enum.eQUESTREWARD.QUESTREWARD_MATERIAL:
                    Store.AddMail(p, new JsonStruct.Mail { mailtype = Enum.eMAILTYPE.MAILTYPE_MATERIAL, itemid = (uint)reward["dwItem_index"], count = count });
                    break;
            }
        }

        // A received mail is taken from the store and gives what it holds; a mail not in the box gives nothing.
        bool ReceiveMail(PlayerRecord p, uint mailId, _PACKET_SERVER_CLIENT_RECV_MAIL r)
        {
            JsonStruct.Mail mail = p.Mails.FirstOrDefault(m => m.mailid == mailId);
            if (mail == null) return false;
            p.Mails.Remove(mail);
            Give(p, mail.mailtype, mail.itemid, mail.count, r);
            return true;
        }

        // Currencies, points and materials go to the player's data; an item, monster or monster item takes a free slot and
        // comes back in the reply.
        void Give(PlayerRecord p, Enum.eMAILTYPE type, uint itemId, int count, _PACKET_SERVER_CLIENT_RECV_MAIL r)
        {
            _USER_DATA d = p.Data;
            switch (type)
            {
                case Enum.eMAILTYPE.MAILTYPE_ITEM:
                case Enum.eMAILTYPE.MAILTYPE_MONSTERITEM:
                {
                    _ITEM_DATA item = d.ItemData.FirstOrDefault(i => i.nSerial == 0);
                    if (item == null) return;
                    item.nSerial = p.NextSerial++;
                    item.nItemID = (int)itemId;
                    item.nCount = Math.Max(count, 1);
                    if (r == null) return;
                    if (type == Enum.eMAILTYPE.MAILTYPE_ITEM) r.ItemData = item;
                    else r.MonsterItemData = new _MONSTER_ITEM_DATA { nSerial = item.nSerial, nItemID = item.nItemID, nCount = item.nCount };
                    return;
                }
                case Enum.eMAILTYPE.MAILTYPE_GACHA:
                {
                    // the monster that the mail's draw holds
                    _MONSTER_DATA monster = d.MonsterData.FirstOrDefault(m => m.nSerial == 0);
                    if (monster == null) return;
                    monster.nSerial = p.NextSerial++;
                    monster.nMonsterID = (int)itemId;
                    monster.nLevel = 1;
                    if (r != null) r.MonsterData = monster;
                    return;
                }
                case Enum.eMAILTYPE.MAILTYPE_MATERIAL:
                case Enum.eMAILTYPE.MATILTYPE_CLEARTICKET:
                {
                    _MATERIAL_DATA m = d.MaterialData.FirstOrDefault(x => x.nItemID == (int)itemId) ?? d.MaterialData.FirstOrDefault(x => x.nItemID == 0);
                    if (m == null) return;
                    m.nItemID = (int)itemId;
                    m.nCount += count;
                    return;
                }
                case Enum.eMAILTYPE.MAILTYPE_EXP:
                {
                    _AVATAR_DATA avatar = CurrentAvatar(d);
                    if (avatar != null) AddExp(avatar, count);
                    return;
                }
                case Enum.eMAILTYPE.MAILTYPE_TICKET: d.nTicket += count; break;
                case Enum.eMAILTYPE.MAILTYPE_SOCIAL: d.nSocial += count; break;
                case Enum.eMAILTYPE.MAILTYPE_GOLD: d.nGold += count; break;
                case Enum.eMAILTYPE.MAILTYPE_CASH: d.nCash += count; break;
                case Enum.eMAILTYPE.MAILTYPE_JEWEL: d.nJewel += count; break;
                case Enum.eMAILTYPE.MAILTYPE_RECOMPOSE: d.nRecomposePoint += count; break;
                case Enum.eMAILTYPE.MAILTYPE_VIP: d.nVipPoint += count; break;
            }
        }

        void JoinGuild(PlayerRecord p, GuildRecord g)
        {
            LeaveGuild(p);
            g.Members.Add(p.Id);
            g.Info.membercount = (uint)g.Members.Count;
            p.GuildId = g.Info.guildid;
            p.Data.GuildData.dwGuildID = g.Info.guildid;
            StringMng.StringToByte(g.Info.name, ref p.Data.GuildData.szGuildName);
            StringMng.StringToByte(g.Info.mark, ref p.Data.GuildData.szMark);
        }

        void LeaveGuild(PlayerRecord p)
        {
            GuildRecord g;
            if (Store.Guilds.TryGetValue(p.GuildId, out g))
            {
                g.Members.Remove(p.Id);
                g.Info.membercount = (uint)g.Members.Count;
                if (g.Members.Count == 0) Store.Guilds.Remove(p.GuildId);
            }
            p.GuildId = 0;
            p.Data.GuildData = new _GUILD_DATA();
        }

        // The code of a reply that the bookkeeping left as it was (a refusal may answer common.FAIL, which is 0).
        const int Unanswered = int.MinValue;

        // nReturnCode success unless refused; a field that the request also has takes the request's value, a balance the
        // player's, a _USER_DATA the player's data.
        static void Fill(object reply, object request, PlayerRecord p)
        {
            foreach (FieldInfo f in reply.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.Name == "nID") continue;
                if (f.Name == "nReturnCode")
                {
                    if ((int)f.GetValue(reply) == Unanswered) f.SetValue(reply, common.SUCCESS);
                    continue;
                }
                FieldInfo balance = typeof(_USER_DATA).GetField(f.Name);
                if (f.FieldType == typeof(_USER_DATA)) f.SetValue(reply, p.Data);
                else if (balance != null && balance.FieldType == f.FieldType && Balances.Contains(f.Name)) f.SetValue(reply, balance.GetValue(p.Data));
                else
                {
                    FieldInfo from = request.GetType().GetField(f.Name);
                    if (from != null && from.FieldType == f.FieldType && !IsSet(f.GetValue(reply))) Copy(from.GetValue(request), f, reply);
                }
            }
        }

        static bool IsSet(object value)
        {
            return value is int i ? i != 0 : value is uint u && u != 0;
        }

        static void Copy(object value, FieldInfo to, object owner)
        {
            var source = value as Array;
            var target = to.GetValue(owner) as Array;
            if (source != null && target != null && source.Rank == 1 && target.Rank == 1 && source.Length != target.Length)
                Array.Copy(source, target, Math.Min(source.Length, target.Length));
            else
                to.SetValue(owner, value);
        }

        static int Field(object o, string name)
        {
            return (int)o.GetType().GetField(name).GetValue(o);
        }

        static void SetField(object o, string name, object value)
        {
            FieldInfo f = o.GetType().GetField(name);
            if (f != null) f.SetValue(o, value);
        }

        // CMarshal writes every element inline, so no class field or array element may stay null.
        static void Complete(object o)
        {
            foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                Type t = f.FieldType;
                if (t.IsArray)
                {
                    var a = (Array)f.GetValue(o);
                    Type e = t.GetElementType();
                    if (a == null || !e.IsClass || e == typeof(string)) continue;
                    foreach (int[] index in Indexes(a))
                    {
                        object v = a.GetValue(index);
                        if (v == null) a.SetValue(v = Activator.CreateInstance(e), index);
                        Complete(v);
                    }
                }
                else if (t.IsClass && t != typeof(string))
                {
                    object v = f.GetValue(o);
                    if (v == null) f.SetValue(o, v = Activator.CreateInstance(t));
                    Complete(v);
                }
            }
        }

        static IEnumerable<int[]> Indexes(Array a)
        {
            var index = new int[a.Rank];
            if (a.Length == 0) yield break;
            while (true)
            {
                yield return (int[])index.Clone();
                int d = a.Rank - 1;
                while (d >= 0 && ++index[d] == a.GetLength(d)) index[d--] = 0;
                if (d < 0) yield break;
            }
        }
    }
}
