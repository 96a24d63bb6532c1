/*
 * Tracks who is in the current room or dungeon and who is in the plaza channel, along with the
 * room master and the party score. Room and dungeon players share player_datas, which is sorted by
 * player id, so positional lookups such as GetPlayerID follow ascending id order rather than join
 * order. A room update must start with InitPlayer and then call the room-slot Add once per slot,
 * in slot order, because next_slot counts those calls to assign sides. The dungeon Add merges
 * battle state into existing or new entries, and the score methods read and sum those entries.
 */
using System.Collections.Generic;
using UnityEngine;
using JalbeRix.Struct;

namespace GameDataStruct
{
    /// <summary>
    /// The players of the current multi-play room or dungeon, and the plaza channel.
    /// </summary>
    public class MULTI_PLAY_DATA
    {
        /// <summary>
        /// Sorted by player id; Get adds an entry for any id it is asked about.
        /// </summary>
        public SortedDictionary<uint, MULTI_PLAY_PLAYER_DATA> player_datas = new SortedDictionary<uint, MULTI_PLAY_PLAYER_DATA>();
        /// <summary>
        /// Plaza players are kept apart, so a room refresh does not clear them.
        /// </summary>
        public Dictionary<uint, MULTI_PLAY_PLAYER_DATA> channel_player_datas = new Dictionary<uint, MULTI_PLAY_PLAYER_DATA>();
        /// <summary>
        /// 0 means unknown. The first non-empty slot of a room update sets it, and only Init resets
        /// it; InitPlayer does not.
        /// </summary>
        public uint room_master_player_id;
        public uint stage_table_index;
        public int party_score;
        // The room slot that the next Add fills (the room update adds every slot, empty ones too).
        private int next_slot;

        private static uint my_player_id { get { return (uint)SingletonBase<GameDataMng>.Inst.cur_player_id; } }

        public void Init()
        {
            InitPlayer();
            channel_player_datas.Clear();
            room_master_player_id = 0;
        }

        public void InitPlayer()
        {
            player_datas.Clear();
            party_score = 0;
            next_slot = 0;
        }

        /// <summary>
        /// Resets each player's kills and score for a new stage but keeps the players.
        /// </summary>
        public void InitScore(uint stage)
        {
            stage_table_index = stage;
            party_score = 0;
            foreach (MULTI_PLAY_PLAYER_DATA data in player_datas.Values)
            {
                data.kill_count = 0;
                data.score = 0;
            }
        }

        private MULTI_PLAY_PLAYER_DATA Get(uint player_id)
        {
            MULTI_PLAY_PLAYER_DATA data;
            if (!player_datas.TryGetValue(player_id, out data))
            {
                data = new MULTI_PLAY_PLAYER_DATA();
                data.player_id = player_id;
                player_datas[player_id] = data;
            }
            return data;
        }

        // A room slot; empty slots (player id 0) hold no player. The first member is the room master; in a PvP room the
        // first GetPersonMax slots are one side (party 1) and the rest the other (party 2). Each plays
        // the stage kind's team (the arena or the party slot).
        public void Add(_MULTIPLAY_PLAYER player)
        {
            // The slot is taken before the empty check, so empty slots still advance the count.
            int slot = next_slot++;
            if (player == null || player.dwPlayerID == 0) return;
            if (room_master_player_id == 0) room_master_player_id = player.dwPlayerID;
            uint stage = (uint)SingletonBase<GameDataMng>.Inst.stage_table_index;
            MULTI_PLAY_PLAYER_DATA data = Get(player.dwPlayerID);
            data.nick_name = StringMng.ByteToString(player.szNickName);
            data.avatar_id = player.nAvatarID;
            data.avatar_level = player.nLevel;
            data.claer_count = player.nClearCount;
            data.is_ready = player.nReady == (int)JalbeRix.Enum.eREADY.READY_START;
            data.is_online = player.nOnline != 0;
            // In PvP, slot divided by the side size picks the side: with GetPersonMax 3, slots 0
            // to 2 get party 1 and slots 3 to 5 get party 2. The stage used is GameDataMng's, not
            // this object's stage_table_index.
            data.party_id = _TABLE_STAGE.IsPvPStage(stage) ? 1 + slot / _TABLE_STAGE.GetPersonMax(stage) : 1;
            data.team_id = (int)(_TABLE_STAGE.IsPvPStage(stage) ? GameDefine.StageKindType.STAGE_PVP : GameDefine.StageKindType.STAGE_RAID);
            // This is the position among the ids stored so far in ascending order, not the slot
            // index.
            data.party_sequence_id = new List<uint>(player_datas.Keys).IndexOf(player.dwPlayerID);
        }

        public void Add(_DUNGEON_PLAYER player)
        {
            // Skips id 0 but, unlike the room Add, advances no slot.
            if (player == null || player.dwPlayerID == 0) return;
            MULTI_PLAY_PLAYER_DATA data = Get(player.dwPlayerID);
            data.team_id = player.nTeam;
            data.is_observer = player.nObserve != 0;
            data.party_id = player.nBattleID;
            data.cur_sequence_id = player.nCurSequenceID;
            data.cur_support_sequence_id = player.nCurSupportSequenceID;
            data.cur_vehicle_sequence_id = player.nCurVehicleSequenceID;
            // Copies only as many entries as both arrays hold.
            for (int i = 0; i < data.positions.Length && i < player.vPosition.Length; ++i)
                data.positions[i] = Util.To_Vector3(player.vPosition[i]);
            for (int i = 0; i < data.hps.Length && i < player.nHP.Length; ++i)
                data.hps[i] = player.nHP[i];
            data.is_online = true;
        }

        /// <summary>
        /// Creates an entry for the local player when none exists.
        /// </summary>
        public MULTI_PLAY_PLAYER_DATA cur_player { get { return Get(my_player_id); } }

        public bool IsRoomMaster(bool alone_is_master = false)
        {
            // With no known master, the player counts as master only when alone_is_master is set
            // and IsAlone holds.
            if (room_master_player_id == 0) return alone_is_master && IsAlone();
            return room_master_player_id == my_player_id;
        }

        public bool IsInMultiPlay(uint player_id)
        {
            return player_datas.ContainsKey(player_id);
        }

        // unknown: the answer for a player who is not in the room.
        public bool IsOnline(uint player_id, bool unknown)
        {
            MULTI_PLAY_PLAYER_DATA data;
            return player_datas.TryGetValue(player_id, out data) ? data.is_online : unknown;
        }

        // In the agora the others are the channel's players, not a room's.
        public bool IsAlone()
        {
            // Outside the plaza, one online player or none in the room counts as alone.
            if (!SingletonBase<GameDataMng>.Inst.agora_in) return GetOnlineCount() <= 1;
            // In the plaza, any channel player other than the local one means not alone.
            foreach (uint player_id in channel_player_datas.Keys) if (player_id != my_player_id) return false;
            return true;
        }

        public int GetOnlineCount()
        {
            int count = 0;
            foreach (MULTI_PLAY_PLAYER_DATA data in player_datas.Values) if (data.is_online) ++count;
            return count;
        }

        public int GetReadyCount()
        {
            int count = 0;
            foreach (MULTI_PLAY_PLAYER_DATA data in player_datas.Values) if (data.is_online && data.is_load_complete) ++count;
            return count;
        }

        public bool IsAllReady()
        {
            // With nobody online both counts are 0, so this returns true.
            return GetReadyCount() >= GetOnlineCount();
        }

        public void LoadComplete(uint player_id)
        {
            MULTI_PLAY_PLAYER_DATA data;
            if (player_datas.TryGetValue(player_id, out data)) data.is_load_complete = true;
        }

        public void Disconnect(uint player_id)
        {
            MULTI_PLAY_PLAYER_DATA data;
            if (player_datas.TryGetValue(player_id, out data)) data.is_online = false;
        }

        private MULTI_PLAY_PLAYER_DATA At(int index)
        {
            int i = 0;
            // Walks the values in ascending id order; an index past the end gives null, which the
            // callers turn into 0.
            foreach (MULTI_PLAY_PLAYER_DATA data in player_datas.Values) if (i++ == index) return data;
            return null;
        }

        public uint GetPlayerID(int index)
        {
            MULTI_PLAY_PLAYER_DATA data = At(index);
            return data != null ? data.player_id : 0;
        }

        public int GetTeamID(int index)
        {
            MULTI_PLAY_PLAYER_DATA data = At(index);
            return data != null ? data.team_id : 0;
        }

        public void SetScore(_DUNGEON_SCORE score)
        {
            MULTI_PLAY_PLAYER_DATA data;
            if (score == null || !player_datas.TryGetValue(score.dwPlayerID, out data)) return;
            data.kill_count = score.nKillCount;
            data.score = score.nScore;
        }

        public void CalcPartyScore()
        {
            party_score = 0;
            int my_team = cur_player.team_id;
            // Sums the scores of every player on the local player's team id, the local player
            // included.
            foreach (MULTI_PLAY_PLAYER_DATA data in player_datas.Values) if (data.team_id == my_team) party_score += data.score;
        }

        // The match ends when my side is all down or no opponent is left online.
        public bool IsPvPEnd()
        {
            // The local side being all down ends the match at once.
            if (SingletonBase<PlayerControllerMng>.Inst.is_cur_all_die) return true;
            int my_team = cur_player.team_id;
            foreach (MULTI_PLAY_PLAYER_DATA data in player_datas.Values)
                if (data.team_id != my_team && data.is_online && !data.is_observer) return false;
            return true;
        }

        public bool IsPvPWin()
        {
            // The result depends only on whether the local side survives.
            return !SingletonBase<PlayerControllerMng>.Inst.is_cur_all_die;
        }

        #region Plaza channel

        public MULTI_PLAY_PLAYER_DATA cur_channel_player
        {
            get
            {
                MULTI_PLAY_PLAYER_DATA data;
                // Null when the local player is not in the channel.
                channel_player_datas.TryGetValue(my_player_id, out data);
                return data;
            }
        }

        public bool IsInAgora(uint player_id)
        {
            return channel_player_datas.ContainsKey(player_id);
        }

        public void AddChannelPlayer(_CHANNEL_PLAYER player)
        {
            if (player == null || player.dwPlayerID == 0) return;
            // Each add builds a fresh entry that replaces any earlier one for that id, and it
            // fills only the first position.
            MULTI_PLAY_PLAYER_DATA data = new MULTI_PLAY_PLAYER_DATA();
            data.player_id = player.dwPlayerID;
            data.nick_name = StringMng.ByteToString(player.szNickName);
            data.positions[0] = Util.To_Vector3(player.vPosition);
            channel_player_datas[player.dwPlayerID] = data;
        }

        // A free spot around the plaza centre, a little apart from the others.
        public Vector3 CreateChannelPosition()
        {
            // Places players on a golden-angle spiral of 137.5 degrees that widens by 0.5 per
            // player. With 0 players the spot is (2, 0, 0); with 2 players it is at radius 3 and
            // 275 degrees, about (0.26, 0, -2.99).
            float radius = 2.0f + channel_player_datas.Count * 0.5f;
            float angle = channel_player_datas.Count * 137.5f * Mathf.Deg2Rad;
            return new Vector3(Mathf.Cos(angle) * radius, 0.0f, Mathf.Sin(angle) * radius);
        }

        #endregion
    }
}
