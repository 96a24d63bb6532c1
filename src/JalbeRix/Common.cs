/*
 * Shared integer constants: seven YG2 port numbers from 15000 to 15010, maximum lengths for
 * strings and buffers such as IP, nickname, JSON and query text, and result codes.
 */
using UnityEngine;

namespace JalbeRix
{
    public class common
    {
        public const int YG2_LOBBY_PORT = 15000;
        public const int YG2_GAME_PORT = 15001;
        public const int YG2_LEADERBOARD_PORT = 15002;
        public const int YG2_CONTORL_PORT = 15003;
        public const int YG2_INNER_PORT1 = 15004;
        public const int YG2_INNER_PORT2 = 15010;
        public const int YG2_LOG_PORT = 15009;
        
        public const int IP_LEN = 16;
        public const int NAME_LEN = 1023;
        public const int NICKNAME_LEN = 24;
        public const int PASSWD_LEN = 255;
        public const int NULL_LEN = 1;
        /// <summary>
        /// The JSON and query limits both evaluate to 1,048,576.
        /// </summary>
        public const int JSON_LEN = 1024 * 1024;
        public const int QUERY_LEN = 1024 * 1024;

        public const int MESSAGE_LEN = 1024;
        public const int DEVICE_LEN = 1024;
        public const int VERSION_LEN = 64;
        public const int PHONE_LEN = 32;
        public const int EMAIL_LEN = 128;
        public const int PROFILE_LEN = 256;
        public const int GCM_LEN = 512;

        public const int PARTYCODE_LEN = 8;

        /// <summary>
        /// Only SUCCESS is positive: the two negative codes are errors, and FAIL is 0.
        /// </summary>
        public const int DATABASE_ERROR = -2;
        public const int CRITICAL_ERROR = -1;
        public const int FAIL = 0;
        public const int SUCCESS = 1;
    }
}
