/*
 * Plain state of one player in a room, dungeon or plaza, filled in and read by MULTI_PLAY_DATA.
 */
using UnityEngine;

namespace GameDataStruct
{
    /// <summary>
    /// One player of a party, arena match, dungeon or plaza channel.
    /// </summary>
    public class MULTI_PLAY_PLAYER_DATA
    {
        public uint player_id;
        public string nick_name = string.Empty;
        public int team_id;
        public int party_id;
        public int party_sequence_id;
        public int avatar_id;
        public int avatar_level;
        public int claer_count;
        public bool is_ready;
        /// <summary>
        /// Starts as online, so an entry counts as present until Disconnect or a room update says
        /// otherwise.
        /// </summary>
        public bool is_online = true;
        public bool is_load_complete;
        public bool is_observer;
        public int cur_sequence_id;
        /// <summary>
        /// These start at -1, as do the three hps; positions and hps each hold three slots.
        /// </summary>
        public int cur_support_sequence_id = -1;
        public int cur_vehicle_sequence_id = -1;
        public Vector3[] positions = new Vector3[3];
        public int[] hps = { -1, -1, -1 };
        public int kill_count;
        public int score;

        public bool IsOnline()
        {
            return is_online;
        }
    }
}
