// Stand-in for the game's servers: the multi-play rooms (party rooms, arena matches) and the agora, in memory. A room is made,
// joined, left, readied and started; each member gets the room's update and its START, and a member's in-stage packets go to
// the room's other members.
using System;
using System.Collections.Generic;
using System.Linq;
using JalbeRix;
using JalbeRix.Struct;
using static JalbeRix.Protocol;
using Enum = JalbeRix.Enum;

namespace GameServer
{
    public sealed class Room
    {
        public string Code;
        public int StageId;
        public int Size;
        // Members in slot order; slot 0 is the room master.
        public List<PlayerRecord> Members = new List<PlayerRecord>();
        public HashSet<uint> Ready = new HashSet<uint>();
        public bool Started;
        // A PvP match's sides (each member's, by his slot at the start) and the players killed in it.
        public Dictionary<uint, int> Sides = new Dictionary<uint, int>();
        public HashSet<uint> Fallen = new HashSet<uint>();
    }

    public sealed class Rooms
    {
        readonly List<Room> m_Rooms = new List<Room>();
        // Players waiting for a room of a stage to open.
        readonly Dictionary<uint, int> m_Waiting = new Dictionary<uint, int>();
        // What the other players are sent once the request's own reply is out.
        public readonly List<KeyValuePair<PlayerRecord, object>> Out = new List<KeyValuePair<PlayerRecord, object>>();

        public Room Of(PlayerRecord p)
        {
            return m_Rooms.FirstOrDefault(r => r.Members.Any(m => m.Id == p.Id));
        }

        // A PvP room holds both sides (GetPersonMax a side), a party room GetPersonMax players; the packets hold six.
        static int Size(int stageId)
        {
            int side = _TABLE_STAGE.GetPersonMax((uint)stageId);
            return Math.Min(_TABLE_STAGE.IsPvPStage((uint)stageId) ? side * 2 : side, 6);
        }

        static bool Open(Room r, int stageId)
        {
            return r.StageId == stageId && !r.Started && r.Members.Count < r.Size;
        }

        // A match makes a room; an automatic match, and any PvP match, joins an open room of the stage first.
        public void Match(PlayerRecord p, int stageId, bool auto)
        {
            Leave(p);
            Room r = auto || _TABLE_STAGE.IsPvPStage((uint)stageId) ? m_Rooms.FirstOrDefault(x => Open(x, stageId)) : null;
            if (r == null)
            {
                r = new Room { Code = Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant(), StageId = stageId, Size = Size(stageId) };
                m_Rooms.Add(r);
                r.Members.Add(p);
                foreach (uint waiting in m_Waiting.Where(w => w.Value == stageId).Select(w => w.Key).ToArray())
                {
                    m_Waiting.Remove(waiting);
                    PlayerRecord w = m_Find(waiting);
                    if (w != null && r.Members.Count < r.Size) r.Members.Add(w);
                }
            }
            else
                r.Members.Add(p);
            Update(r);
        }

        readonly Func<uint, PlayerRecord> m_Find;

        public Rooms(Func<uint, PlayerRecord> find)
        {
            m_Find = find;
        }

        public bool Join(PlayerRecord p, int stageId, string code)
        {
            Room r = m_Rooms.FirstOrDefault(x => Open(x, stageId) && x.Code == code);
            if (r == null) return false;
            Leave(p);
            r.Members.Add(p);
            Update(r);
            return true;
        }

        // A search joins an open room of the stage, else waits for one.
        public void Wait(PlayerRecord p, int stageId)
        {
            Room r = m_Rooms.FirstOrDefault(x => Open(x, stageId));
            if (r == null)
            {
                m_Waiting[p.Id] = stageId;
                return;
            }
            Leave(p);
            r.Members.Add(p);
            Update(r);
        }

        public void CancelWait(PlayerRecord p)
        {
            m_Waiting.Remove(p.Id);
        }

        // A member is ready; once every member of a room of two or more is ready (the master readies last, with Start), all
        // get START.
        public bool Ready(PlayerRecord p)
        {
            Room r = Of(p);
            if (r == null || r.Started) return false;
            r.Ready.Add(p.Id);
            if (r.Members.Count >= 2 && r.Members.All(m => r.Ready.Contains(m.Id)))
            {
                r.Started = true;
                if (_TABLE_STAGE.IsPvPStage((uint)r.StageId))
                    for (int i = 0; i < r.Members.Count; i++)
                        r.Sides[r.Members[i].Id] = i / _TABLE_STAGE.GetPersonMax((uint)r.StageId);
                var start = new _PACKET_SERVER_CLIENT_MULTIPLAY_START { nReturnCode = common.SUCCESS, nStageID = r.StageId };
                Slots(r, start.MultiPlayer);
                foreach (PlayerRecord m in r.Members) Out.Add(new KeyValuePair<PlayerRecord, object>(m, start));
            }
            else
                Update(r);
            return true;
        }

        // Whether the player's side stands at the end of his PvP match: he was not killed, and every player of the other side was.
        public bool Stands(PlayerRecord p)
        {
            Room r = Of(p);
            int side;
            return r != null && r.Sides.TryGetValue(p.Id, out side) && !r.Fallen.Contains(p.Id) && r.Sides.Where(s => s.Value != side).All(s => r.Fallen.Contains(s.Key));
        }

        // A member leaves by kicking himself out; the master kicks out another. The kicked one is told, the rest get the update.
        public bool KickOut(PlayerRecord p, uint target, _PACKET_SERVER_CLIENT_MULTIPLAY_KICKOUT reply)
        {
            Room r = Of(p);
            if (r == null || target != p.Id && r.Members[0].Id != p.Id) return false;
            PlayerRecord kicked = r.Members.FirstOrDefault(m => m.Id == target);
            if (kicked == null) return false;
            reply.dwHostID = r.Members[0].Id;
            if (kicked != p)
                Out.Add(new KeyValuePair<PlayerRecord, object>(kicked, new _PACKET_SERVER_CLIENT_MULTIPLAY_KICKOUT { nReturnCode = common.SUCCESS, dwPlayerID = target, dwHostID = reply.dwHostID }));
            Leave(kicked);
            return true;
        }

        // Out of the room (and of any wait); a room not yet started tells the rest, an empty room goes. A field dungeon's
        // players are told that he is out, and its next player becomes its master when he was.
        public void Leave(PlayerRecord p)
        {
            m_Waiting.Remove(p.Id);
            Room r = Of(p);
            if (r == null) return;
            bool master = r.Members[0].Id == p.Id;
            r.Members.RemoveAll(m => m.Id == p.Id);
            DungeonPlayers.Remove(p.Id);
            if (_TABLE_STAGE.IsFieldStage((uint)r.StageId))
            {
                foreach (PlayerRecord m in r.Members) Out.Add(new KeyValuePair<PlayerRecord, object>(m, new _PACKET_SERVER_CLIENT_DUNGEON_OUT { dwPlayerID = p.Id }));
                if (master && r.Members.Count > 0) Master(r, r.Members);
            }
            r.Ready.Remove(p.Id);
            if (r.Members.Count == 0)
                m_Rooms.Remove(r);
            else if (!r.Started)
                Update(r);
        }

        // The agora, and each field dungeon, is one room that anyone enters; it is no match (nobody readies or starts there), so
        // it sends no room updates.
        public void EnterAgora(PlayerRecord p, int stageId)
        {
            Leave(p);
            Room r = m_Rooms.FirstOrDefault(x => x.StageId == stageId && x.Size == int.MaxValue);
            if (r == null) m_Rooms.Add(r = new Room { StageId = stageId, Size = int.MaxValue, Started = true });
            r.Members.Add(p);
        }

        // Where each player stands in the agora, as his channel entry and his moves give it.
        public readonly Dictionary<uint, _VECTOR3> AgoraPositions = new Dictionary<uint, _VECTOR3>();

        // A player whose agora stage is loaded gets the agora's other players in the reply; they are told that he joined.
        public bool LoadAgora(PlayerRecord p, _PACKET_SERVER_CLIENT_LOAD_AGORA reply)
        {
            Room r = Of(p);
            if (r == null || !_TABLE_STAGE.IsAgora((uint)r.StageId)) return false;
            PlayerRecord[] others = r.Members.Where(m => m.Id != p.Id).Take(reply.ChannelPlayer.Length).ToArray();
            for (int i = 0; i < others.Length; i++) reply.ChannelPlayer[i] = ChannelPlayer(others[i]);
            var join = new _PACKET_SERVER_CLIENT_AGORA_JOIN { nReturnCode = common.SUCCESS, ChannelPlayer = ChannelPlayer(p) };
            foreach (PlayerRecord m in others) Out.Add(new KeyValuePair<PlayerRecord, object>(m, join));
            return true;
        }

        // Each field-dungeon player's character as his load gave it.
        readonly Dictionary<uint, _DUNGEON_PLAYER> DungeonPlayers = new Dictionary<uint, _DUNGEON_PLAYER>();

        // A player whose field dungeon is loaded gets its other players in the reply, and they are told that he joined; its
        // first player is its master (whose client keeps the master beat).
        public bool LoadDungeon(PlayerRecord p, _DUNGEON_PLAYER player, _PACKET_SERVER_CLIENT_DUNGEON_LOAD reply)
        {
            Room r = Of(p);
            if (r == null || !_TABLE_STAGE.IsFieldStage((uint)r.StageId)) return false;
            reply.nDungeonID = r.StageId;
            player.dwPlayerID = p.Id;
            DungeonPlayers[p.Id] = player;
            PlayerRecord[] others = r.Members.Where(m => m.Id != p.Id && DungeonPlayers.ContainsKey(m.Id)).Take(reply.DungeonPlayer.Length).ToArray();
            for (int i = 0; i < others.Length; i++)
            {
                reply.DungeonPlayer[i] = DungeonPlayers[others[i].Id];
                reply.MultiPlayerData[i] = PlayerData(others[i]);
            }
            var join = new _PACKET_SERVER_CLIENT_DUNGEON_JOIN { DungeonPlayer = player, MultiPlayerData = PlayerData(p) };
            foreach (PlayerRecord m in others) Out.Add(new KeyValuePair<PlayerRecord, object>(m, join));
            if (r.Members[0].Id == p.Id) Master(r, r.Members);
            return true;
        }

        // The master of the player's field dungeon, told to the one who sends its beat when that is not he.
        public void MasterBeat(PlayerRecord p)
        {
            Room r = Of(p);
            if (r != null && _TABLE_STAGE.IsFieldStage((uint)r.StageId) && r.Members[0].Id != p.Id)
                Master(r, new[] { p });
        }

        // The players named learn that the room's first player is its master.
        void Master(Room r, IEnumerable<PlayerRecord> to)
        {
            foreach (PlayerRecord m in to)
                Out.Add(new KeyValuePair<PlayerRecord, object>(m, new _PACKET_SERVER_CLIENT_DUNGEON_MASTER { dwPlayerID = r.Members[0].Id }));
        }

        // A player's character as the others load him: his current team's character.
        static _MULTIPLAY_PLAYER_DATA PlayerData(PlayerRecord m)
        {
            var data = new _MULTIPLAY_PLAYER_DATA { dwPlayerID = m.Id, nTeam = m.Data.nTeam, TeamData = m.Data.TeamData[m.Data.nTeam] };
            StringMng.StringToByte(m.Nickname, ref data.szNickName);
            data.AvatarData = Sockets.CurrentAvatar(m.Data) ?? data.AvatarData;
            return data;
        }

        _CHANNEL_PLAYER ChannelPlayer(PlayerRecord m)
        {
            var c = new _CHANNEL_PLAYER { dwPlayerID = m.Id };
            if (AgoraPositions.TryGetValue(m.Id, out _VECTOR3 position)) c.vPosition = position;
            StringMng.StringToByte(m.Nickname, ref c.szNickName);
            return c;
        }

        // A member's in-stage packet (and the word that his stage is loaded) goes to the room's other members.
        public void Relay(PlayerRecord p, object packet)
        {
            Room r = Of(p);
            if (r == null) return;
            foreach (PlayerRecord m in r.Members.Where(m => m.Id != p.Id)) Out.Add(new KeyValuePair<PlayerRecord, object>(m, packet));
        }

        void Update(Room r)
        {
            var update = new _PACKET_SERVER_CLIENT_MULTIPLAY_UPDATE { nReturnCode = common.SUCCESS, nStageID = r.StageId };
            StringMng.StringToByte(r.Code, ref update.szPartyCode);
            Slots(r, update.MultiPlayer);
            foreach (PlayerRecord m in r.Members) Out.Add(new KeyValuePair<PlayerRecord, object>(m, update));
        }

        // Each member in his slot with his current character; free slots of the room open, the rest closed.
        void Slots(Room r, _MULTIPLAY_PLAYER[] slots)
        {
            for (int i = 0; i < slots.Length; i++)
            {
                var s = new _MULTIPLAY_PLAYER { nReady = (int)(i < r.Size ? Enum.eREADY.READY_OPEN : Enum.eREADY.READY_CLOSE) };
                if (i < r.Members.Count)
                {
                    PlayerRecord m = r.Members[i];
                    _AVATAR_DATA avatar = Sockets.CurrentAvatar(m.Data);
                    s.dwPlayerID = m.Id;
                    StringMng.StringToByte(m.Nickname, ref s.szNickName);
                    s.nAvatarID = avatar == null ? 0 : avatar.nAvatarID;
                    s.nLevel = avatar == null ? 0 : avatar.nLevel;
                    s.nClearCount = avatar == null ? 0 : avatar.StageData.Where(x => x.nStageID == r.StageId).Sum(x => x.nClearCount);
                    s.nReady = (int)(r.Ready.Contains(m.Id) ? Enum.eREADY.READY_START : Enum.eREADY.READY_WAIT);
                    s.nOnline = 1;
                }
                slots[i] = s;
            }
        }
    }
}
