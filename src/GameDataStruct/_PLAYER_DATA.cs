/*
 * Wraps the server's _USER_DATA for one player and adds lookups, derived values and client-side
 * timers. Init must run after user_data is filled: it rebuilds the book lists, quest map,
 * skill-combo levels and tutorial step, then turns the server's remaining seconds into clock times
 * through InitTime. Most getters read user_data on each call, so Add_ methods that write into its
 * fixed arrays show up at once. The quest, limit and event-stage maps change only through their
 * own Add_ methods. Array slots count as empty when null or when their serial or id is 0.
 */
using System;
using System.Collections.Generic;
using Define = JalbeRix.Define;
using JalbeRix.Struct;

namespace GameDataStruct
{
    /// <summary>
    /// One player's state: the server's _USER_DATA and what the client derives from it.
    /// </summary>
    public class _PLAYER_DATA
    {
        /// <summary>
        /// The server record; the Add_ methods write into its fixed-size arrays in place.
        /// </summary>
        public _USER_DATA user_data = new _USER_DATA();

        public TutorialMng.eTUTORIAL tutorial_type = TutorialMng.eTUTORIAL.NONE;
        /// <summary>
        /// The team index as it was at Init; cur_team_id reads nTeam live.
        /// </summary>
        public int org_team_id;
        public bool is_gm;

        public List<int> monster_book = new List<int>();
        public List<int> item_book = new List<int>();
        public List<int> book_reward = new List<int>();
        public List<int> communion_reward = new List<int>();

        /// <summary>
        /// Maps each avatar serial to a map of skill-combo id to level.
        /// </summary>
        public Dictionary<int, Dictionary<int, int>> avatar_skill_combo_levels = new Dictionary<int, Dictionary<int, int>>();
        /// <summary>
        /// Keyed by formation id and read by GetFormationUpgradeState.
        /// </summary>
        public Dictionary<uint, UPGRADE_TIME> formation_upgrade_time = new Dictionary<uint, UPGRADE_TIME>();

        /// <summary>
        /// Maps quest id to quest; id 0 is never stored.
        /// </summary>
        private readonly Dictionary<int, _QUEST_DATA> m_Quests = new Dictionary<int, _QUEST_DATA>();
        /// <summary>
        /// Maps limit id to count; missing ids read as -1.
        /// </summary>
        private readonly Dictionary<int, int> m_Limits = new Dictionary<int, int>();
        private readonly Dictionary<int, uint> m_EventStages = new Dictionary<int, uint>();

        /// <summary>
        /// Clock times that InitTime computes from the server's remaining seconds; TimeUpdate moves
        /// the ticket times forward.
        /// </summary>
        public DateTime next_free_item_time;
        public DateTime next_free_monster_time;
        public DateTime next_roulette_time;
        public DateTime next_ticket_time;
        public DateTime cur_next_arena_ticket_time;

        public void Init()
        {
            // The books keep only nonzero ids.
            monster_book = ToList(user_data.nMonsterBook);
            m_Quests.Clear();
            // The quest map is cleared first, so quests from an earlier Init do not survive.
            Add_Quest_Data(user_data.QuestData);
            item_book = ToList(user_data.nItemBook);
            book_reward = ToList(user_data.nBookReward);

            // Rebuilt from scratch for every avatar with a nonzero serial.
            avatar_skill_combo_levels.Clear();
            foreach (_AVATAR_DATA avatar in user_data.AvatarData)
            {
                if (avatar != null && avatar.nSerial != 0) SetSkillComboLevels(avatar);
            }

            // The tutorial step becomes the first step, in enum order, whose stored value is below
            // the end mark; when no step is below it, END stays.
            tutorial_type = TutorialMng.eTUTORIAL.END;
            // The end mark is 1000 when no TutorialMng exists.
            int tutorial_end = SingletonBase<TutorialMng>.Get != null ? SingletonBase<TutorialMng>.Get.nTutorialEnd : 1000;
            foreach (TutorialMng.eTUTORIAL step in Enum.GetValues(typeof(TutorialMng.eTUTORIAL)))
            {
                // END itself is skipped, since it is the fallback result and not a step to test.
                if (step >= TutorialMng.eTUTORIAL.END) continue;
                if (user_data.nTutorial[(int)step] < tutorial_end)
                {
                    tutorial_type = step;
                    break;
                }
            }

            org_team_id = user_data.nTeam;
            InitTime();
        }

        private static List<int> ToList(int[] ids)
        {
            List<int> list = new List<int>();
            foreach (int id in ids)
            {
                if (id != 0) list.Add(id);
            }
            return list;
        }

        // The server sends remaining seconds; they become points in time here.
        public void InitTime()
        {
            DateTime now = DateTime.Now;
            next_free_item_time = now.AddSeconds(user_data.nFreeTimeItem);
            next_free_monster_time = now.AddSeconds(user_data.nFreeTimeMonster);
            next_roulette_time = now.AddSeconds(user_data.nRouletteTime);
            // A ticket time of 0 or less starts a full period instead of an immediate refill.
            next_ticket_time = now.AddSeconds(user_data.nTicketTime > 0 ? user_data.nTicketTime : Define.TICKET_TIME);
            // The arena clock always starts a full period; no server value is read for it.
            cur_next_arena_ticket_time = now.AddSeconds(Define.ARENA_TICKET_TIME);
        }

        // Called once a second: tickets come back one per period up to their cap.
        public void TimeUpdate()
        {
            DateTime now = DateTime.Now;
            // Adds at most one ticket per call, and only while below nTicketMax; the next period
            // counts from now, so a late call delays later refills.
            if (user_data.nTicket < user_data.nTicketMax && now >= next_ticket_time)
            {
                user_data.nTicket++;
                next_ticket_time = now.AddSeconds(Define.TICKET_TIME);
            }
            _ARENA_DATA arena = cur_arena_data;
            // The arena period restarts even at the cap, so a spent ticket waits up to one full
            // period.
            if (now >= cur_next_arena_ticket_time)
            {
                if (arena != null && arena.nTicket < Define.MAX_ARENA_TICKET) arena.nTicket++;
                cur_next_arena_ticket_time = now.AddSeconds(Define.ARENA_TICKET_TIME);
            }
        }

        #region Names, money, limits

        public uint player_id { get { return user_data.dwPlayerID; } }

        public string nick_name { get { return StringMng.ByteToString(user_data.szNickName); } }

        public string NickName
        {
            get { return nick_name; }
            // Writes the new name into the byte field of user_data.
            set { StringMng.StringToByte(value, ref user_data.szNickName); }
        }

        public string GuildName { get { return StringMng.ByteToString(user_data.GuildData.szGuildName); } }
        public string GuildMark { get { return StringMng.ByteToString(user_data.GuildData.szMark); } }

        /// <summary>
        /// These setters write straight into user_data.
        /// </summary>
        public int cash { get { return user_data.nCash; } set { user_data.nCash = value; } }
        public int gold { get { return user_data.nGold; } set { user_data.nGold = value; } }
        public int jewel { get { return user_data.nJewel; } set { user_data.nJewel = value; } }
        public int social { get { return user_data.nSocial; } set { user_data.nSocial = value; } }
        public int ticket { get { return user_data.nTicket; } set { user_data.nTicket = value; } }

        /// <summary>
        /// Free once the clock reaches the time InitTime set.
        /// </summary>
        public bool is_free_item { get { return DateTime.Now >= next_free_item_time; } }
        public bool is_free_monster { get { return DateTime.Now >= next_free_monster_time; } }

        public int team_max { get { return user_data.nTeamMax; } }
        public int item_max { get { return user_data.nItemMax; } }
        public int monster_max { get { return user_data.nMonsterMax; } }
        /// <summary>
        /// The base counts, total caps and avatar count are fixed constants, unlike the per-player
        /// maxima above.
        /// </summary>
        public int item_base { get { return Define.BASE_ITEM; } }
        public int monster_base { get { return Define.BASE_MONSTER; } }
        public int item_total_max { get { return Define.MAX_ITEM; } }
        public int monster_total_max { get { return Define.MAX_MONSTER; } }
        public int monster_item_max { get { return Define.MAX_CREATURE_ITEM_INVENTORY; } }
        public int avatar_max { get { return Define.MAX_AVATAR; } }
        /// <summary>
        /// Falls back to the base slot count when there is no current avatar or it reports no
        /// slots.
        /// </summary>
        public int skill_max { get { return cur_avatar != null && cur_avatar.nSkillMax > 0 ? cur_avatar.nSkillMax : Define.BASE_SKILLSLOT; } }

        public _TABLE_VIP GetVIPTable()
        {
            return _TABLE_VIP.Get(user_data.nVipPoint);
        }

        public int clear_limit
        {
            get
            {
                _TABLE_VIP vip = GetVIPTable();
                // The VIP row's cap replaces the default, then used tickets are subtracted and the
                // result is floored at 0, so a cap of 5 with 7 used gives 0.
                int limit = vip != null ? (int)vip.dwMaxClearTicketLimit : Define.MAX_TODAY_CLEARTICKET;
                return Math.Max(0, limit - user_data.nTodayUseClearTicket);
            }
        }

        public void Add_Limit_Data(_LIMIT_DATA limit)
        {
            // Replaces any earlier count for the same id; id 0 is ignored.
            if (limit != null && limit.nLimitID != 0) m_Limits[limit.nLimitID] = limit.nCount;
        }

        public void Add_Limit_Data(_LIMIT_DATA[] limits)
        {
            foreach (_LIMIT_DATA limit in limits) Add_Limit_Data(limit);
        }

        // A limit that the player does not hold is no limit: -1.
        public int GetLimitCount(int limit_id)
        {
            int count;
            return m_Limits.TryGetValue(limit_id, out count) ? count : -1;
        }

        public int GetVipCount(uint shop_id)
        {
            // The -1 of a missing limit becomes 0 here.
            return Math.Max(0, GetLimitCount((int)shop_id));
        }

        public void Add_Event_Stage_Data(_EVENT_STAGE event_stage)
        {
            // Stores dwReserve as the count for that stage id.
            if (event_stage != null && event_stage.nEventStageID != 0) m_EventStages[event_stage.nEventStageID] = event_stage.dwReserve;
        }

        public string GetEventStageCount(int stage_table_index)
        {
            uint count;
            // Returned as text, with "0" for an unknown stage.
            return (m_EventStages.TryGetValue(stage_table_index, out count) ? count : 0).ToString();
        }

        public void Addcommunion(int creature_id)
        {
            // Keeps no duplicates and no 0.
            if (creature_id != 0 && !communion_reward.Contains(creature_id)) communion_reward.Add(creature_id);
        }

        #endregion

        #region Tutorial

        private int Tutorial(TutorialMng.eTUTORIAL step)
        {
            // The raw stored value of one step; Init compares these values with the end mark.
            return user_data.nTutorial[(int)step];
        }

        public int tutorial_begin { get { return Tutorial(TutorialMng.eTUTORIAL.CHARACTER_CREATE); } }
        public int tutorial_character_regist { get { return Tutorial(TutorialMng.eTUTORIAL.CHARACTER_REGIST); } }
        public int tutorial_equip_new_item { get { return Tutorial(TutorialMng.eTUTORIAL.EQUIP_NEW_ITEM); } }
        public int tutorial_enchant_item { get { return Tutorial(TutorialMng.eTUTORIAL.ENCHANT_ITEM); } }
        public int tutorial_creature_strengthen { get { return Tutorial(TutorialMng.eTUTORIAL.CREATURE_STRENGTHEN); } }
        public int tutorial_end { get { return Tutorial(TutorialMng.eTUTORIAL.END); } }

        #endregion

        #region Quests

        public void Add_Quest_Data(_QUEST_DATA quest)
        {
            if (quest == null || quest.nQuestID == 0) return;
            // Replaces any earlier entry with the same quest id.
            m_Quests[quest.nQuestID] = quest;
        }

        public void Add_Quest_Data(_QUEST_DATA[] quests)
        {
            // Each entry goes through the single-quest rule, so null and id-0 entries are skipped.
            foreach (_QUEST_DATA quest in quests) Add_Quest_Data(quest);
        }

        /// <summary>
        /// Builds a new map on each call, holding the player's quests whose table row has the given
        /// type; quests without a row are left out.
        /// </summary>
        public Dictionary<int, _QUEST_DATA> GetQuestDatas(JalbeRix.Enum.eQUESTTYPE type)
        {
            Dictionary<int, _QUEST_DATA> ret = new Dictionary<int, _QUEST_DATA>();
            foreach (var pair in m_Quests)
            {
                // This is one table lookup per stored quest on every call.
                _TABLE_QUEST tb_quest = TableManager.Inst.m_TABLE_QUEST.Find(pair.Key);
                if (tb_quest != null && tb_quest.dwType == (uint)type) ret[pair.Key] = pair.Value;
            }
            return ret;
        }

        public _QUEST_DATA GetQuestData(int type)
        {
            return GetQuestData((JalbeRix.Enum.eQUESTTYPE)type);
        }

        public _QUEST_DATA GetQuestData(JalbeRix.Enum.eQUESTTYPE type)
        {
            // Returns whichever matching quest the map yields first, or null.
            foreach (_QUEST_DATA quest in GetQuestDatas(type).Values) return quest;
            return null;
        }

        public _QUEST_DATA GetQuestData(JalbeRix.Enum.eQUESTTYPE type, int quest_id)
        {
            _QUEST_DATA quest;
            if (!m_Quests.TryGetValue(quest_id, out quest)) return null;
            _TABLE_QUEST tb_quest = TableManager.Inst.m_TABLE_QUEST.Find(quest_id);
            // Returns null both when the player lacks the quest and when its table type differs.
            return tb_quest != null && tb_quest.dwType == (uint)type ? quest : null;
        }

        // quest_id -1 matches any quest; level must lie in the quest's level range.
        public _QUEST_DATA GetQuestData(JalbeRix.Enum.eQUESTTYPE type, JalbeRix.Enum.eQUESTSTATE state, int quest_id, int level)
        {
            foreach (_QUEST_DATA quest in GetQuestDatas(type).Values)
            {
                // Any negative quest_id turns off the id check, not just -1.
                if (quest.nState != (int)state || (quest_id >= 0 && quest.nQuestID != quest_id)) continue;
                // tb_quest is not null here, because GetQuestDatas kept only quests with a table
                // row.
                _TABLE_QUEST tb_quest = TableManager.Inst.m_TABLE_QUEST.Find(quest.nQuestID);
                // A bound of 0 leaves that side open: with min 10 and max 0, level 12 passes and
                // level 9 does not.
                if (tb_quest.dwLevelMin > 0 && level < tb_quest.dwLevelMin) continue;
                if (tb_quest.dwLevelMax > 0 && level > tb_quest.dwLevelMax) continue;
                return quest;
            }
            return null;
        }

        #endregion

        #region Avatars, monsters, teams

        /// <summary>
        /// Built anew on every read, keyed by serial and skipping empty slots.
        /// </summary>
        public Dictionary<int, _AVATAR_DATA> avatars
        {
            get
            {
                Dictionary<int, _AVATAR_DATA> ret = new Dictionary<int, _AVATAR_DATA>();
                foreach (_AVATAR_DATA avatar in user_data.AvatarData)
                {
                    if (avatar != null && avatar.nSerial != 0) ret[avatar.nSerial] = avatar;
                }
                return ret;
            }
        }

        public Dictionary<int, _MONSTER_DATA> monsters
        {
            get
            {
                Dictionary<int, _MONSTER_DATA> ret = new Dictionary<int, _MONSTER_DATA>();
                foreach (_MONSTER_DATA monster in user_data.MonsterData)
                {
                    if (monster != null && monster.nSerial != 0) ret[monster.nSerial] = monster;
                }
                return ret;
            }
        }

        public _AVATAR_DATA GetAvatar(int serial)
        {
            // Serial 0 is treated as no avatar and is never matched against empty slots.
            if (serial == 0) return null;
            foreach (_AVATAR_DATA avatar in user_data.AvatarData)
            {
                if (avatar != null && avatar.nSerial == serial) return avatar;
            }
            return null;
        }

        public _MONSTER_DATA GetMonster(int serial)
        {
            // Same rule as GetAvatar: serial 0 never matches an empty slot.
            if (serial == 0) return null;
            foreach (_MONSTER_DATA monster in user_data.MonsterData)
            {
                if (monster != null && monster.nSerial == serial) return monster;
            }
            return null;
        }

        /// <summary>
        /// Returns the index of the slot already holding wanted, else the first empty slot, else -1
        /// when the array is full. With serials [5, 0, 7], wanted 7 gives 2 and wanted 9 gives 1; a
        /// null slot counts as serial 0.
        /// </summary>
        private static int FreeOrSame<T>(T[] array, Func<T, int> serial, int wanted)
        {
            int free = -1;
            for (int i = 0; i < array.Length; ++i)
            {
                int s = array[i] == null ? 0 : serial(array[i]);
                if (s == wanted) return i;
                if (s == 0 && free < 0) free = i;
            }
            return free;
        }

        public void Add_Avatar_Data(_AVATAR_DATA avatar)
        {
            if (avatar == null || avatar.nSerial == 0) return;
            int i = FreeOrSame(user_data.AvatarData, a => a.nSerial, avatar.nSerial);
            // When the array is full the avatar is not stored, but its skill-combo levels are
            // still set.
            if (i >= 0) user_data.AvatarData[i] = avatar;
            SetSkillComboLevels(avatar);
        }

        // The skill screen reads a node's level by the avatar's serial and the node's skill-point id.
        private void SetSkillComboLevels(_AVATAR_DATA avatar)
        {
            Dictionary<int, int> levels = new Dictionary<int, int>();
            foreach (_SKILL_COMBO combo in avatar.SkillCombo)
            {
                if (combo != null && combo.nID != 0) levels[combo.nID] = combo.nLevel;
            }
            // Overwrites the whole map for that serial, so levels missing from the new data
            // disappear.
            avatar_skill_combo_levels[avatar.nSerial] = levels;
        }

        public void Add_Monster_Data(_MONSTER_DATA monster)
        {
            if (monster == null || monster.nSerial == 0) return;
            int i = FreeOrSame(user_data.MonsterData, m => m.nSerial, monster.nSerial);
            // When MonsterData is full, the monster is not stored.
            if (i >= 0) user_data.MonsterData[i] = monster;
        }

        public void Add_Arena_Data(_ARENA_DATA arena)
        {
            if (arena == null) return;
            // There is no id-0 check here, so an arena id of 0 matches the first empty slot.
            int i = FreeOrSame(user_data.ArenaData, a => a.nArenaID, arena.nArenaID);
            if (i >= 0) user_data.ArenaData[i] = arena;
        }

        private _TEAM_DATA Team(int team_id)
        {
            return Util.IsOutOfIndex(user_data.TeamData.Length, team_id) ? null : user_data.TeamData[team_id];
        }

        public int cur_team_id { get { return user_data.nTeam; } }
        public _TEAM_DATA cur_team { get { return Team(user_data.nTeam); } }

        public _AVATAR_DATA GetAvatarByTeam(int team_id)
        {
            _TEAM_DATA team = Team(team_id);
            // A team whose avatar serial is 0 gives null through GetAvatar.
            return team == null ? null : GetAvatar(team.nAvatar);
        }

        public _MONSTER_DATA GetMonsterByTeam(int team_id, int slot)
        {
            _TEAM_DATA team = Team(team_id);
            // Null for a missing team or for a slot outside nMonster.
            return team == null || Util.IsOutOfIndex(team.nMonster.Length, slot) ? null : GetMonster(team.nMonster[slot]);
        }

        public _MONSTER_DATA GetMonster_1(int team_id) { return GetMonsterByTeam(team_id, 0); }
        public _MONSTER_DATA GetMonster_2(int team_id) { return GetMonsterByTeam(team_id, 1); }

        public _AVATAR_DATA cur_avatar { get { return GetAvatarByTeam(user_data.nTeam); } }
        public _MONSTER_DATA cur_monster_1 { get { return GetMonsterByTeam(user_data.nTeam, 0); } }
        public _MONSTER_DATA cur_monster_2 { get { return GetMonsterByTeam(user_data.nTeam, 1); } }

        // The lent creature of the team: 0 the avatar, 1 and 2 the monsters.
        public int cur_lease_id { get { return cur_team != null ? cur_team.nLease : 0; } }
        /// <summary>
        /// Lease id 0 also comes out when there is no team, and then this returns cur_avatar.
        /// </summary>
        public _AVATAR_DATA cur_avatar_lease { get { return cur_lease_id == 0 ? cur_avatar : null; } }
        /// <summary>
        /// Any lease id other than 0, 1 or 2 gives no lent monster.
        /// </summary>
        public _MONSTER_DATA cur_monster_lease { get { return cur_lease_id == 1 ? cur_monster_1 : cur_lease_id == 2 ? cur_monster_2 : null; } }
        /// <summary>
        /// These serials read 0 when nothing is lent in that role.
        /// </summary>
        public int cur_avatar_lease_serial { get { return cur_avatar_lease != null ? cur_avatar_lease.nSerial : 0; } }
        public int cur_monster_lease_serial { get { return cur_monster_lease != null ? cur_monster_lease.nSerial : 0; } }

        public int cur_avatar_id { get { return cur_avatar != null ? cur_avatar.nAvatarID : 0; } }
        public int cur_avatar_level { get { return cur_avatar != null ? cur_avatar.nLevel : 0; } }
        public int cur_avatar_serial { get { return cur_avatar != null ? cur_avatar.nSerial : 0; } }
        public int cur_monster_1_id { get { return cur_monster_1 != null ? cur_monster_1.nMonsterID : 0; } }
        public int cur_monster_2_id { get { return cur_monster_2 != null ? cur_monster_2.nMonsterID : 0; } }
        public int cur_monster_1_level { get { return cur_monster_1 != null ? cur_monster_1.nLevel : 0; } }
        public int cur_monster_2_level { get { return cur_monster_2 != null ? cur_monster_2.nLevel : 0; } }
        public int cur_monster_1_serial { get { return cur_monster_1 != null ? cur_monster_1.nSerial : 0; } }
        public int cur_monster_2_serial { get { return cur_monster_2 != null ? cur_monster_2.nSerial : 0; } }

        private static _TABLE_CREATURE Creature(int id)
        {
            // Id 0 skips the table lookup and yields no row.
            return id == 0 ? null : TableManager.Inst.m_TABLE_CREATURE.Find(id);
        }

        /// <summary>
        /// 0 when the slot is empty or the table has no row.
        /// </summary>
        public uint cur_avatar_class { get { return Creature(cur_avatar_id)?.dwClass ?? 0; } }
        public uint cur_monster_1_class { get { return Creature(cur_monster_1_id)?.dwClass ?? 0; } }
        public uint cur_monster_2_class { get { return Creature(cur_monster_2_id)?.dwClass ?? 0; } }
        /// <summary>
        /// Reads the grade value from the avatar's table row.
        /// </summary>
        public int cur_avatar_soul { get { return (int?)Creature(cur_avatar_id)?.dwGrade ?? 0; } }

        public int avatar_max_level { get { return GetAccountMaxAvatarLv(); } }

        public int GetAccountMaxAvatarLv()
        {
            int level = 0;
            // 0 when the player has no avatars.
            foreach (_AVATAR_DATA avatar in avatars.Values) level = Math.Max(level, avatar.nLevel);
            return level;
        }

        public bool ContainsCurAvatarSkill(int skill_id)
        {
            _AVATAR_DATA avatar = cur_avatar;
            // Skill id 0 always gives false.
            return avatar != null && skill_id != 0 && Array.IndexOf(avatar.nSkill, skill_id) >= 0;
        }

        #endregion

        #region Stages

        private static Dictionary<int, _STAGE_DATA> StageDatas(_AVATAR_DATA avatar)
        {
            // Returns null, not an empty map, when the avatar is missing.
            if (avatar == null) return null;
            Dictionary<int, _STAGE_DATA> ret = new Dictionary<int, _STAGE_DATA>();
            foreach (_STAGE_DATA stage in avatar.StageData)
            {
                if (stage != null && stage.nStageID != 0) ret[stage.nStageID] = stage;
            }
            return ret;
        }

        /// <summary>
        /// Like avatars, these maps are rebuilt on every read.
        /// </summary>
        public Dictionary<int, _STAGE_DATA> cur_stage_datas { get { return StageDatas(cur_avatar); } }
        public Dictionary<int, _STAGE_DATA> arena_team_stage_datas { get { return StageDatas(GetAvatarByTeam(Define.ARENA_TEAM_SLOT)); } }
        public Dictionary<int, _STAGE_DATA> party_team_stage_datas { get { return StageDatas(GetAvatarByTeam(Define.PARTY_TEAM_SLOT)); } }

        public _AVATAR_DATA GetAvatarByStage(uint stage_table_index)
        {
            // PvP stages use the arena team's avatar, party and days stages use the party team's,
            // and all others use the current team's.
            if (_TABLE_STAGE.IsPvPStage(stage_table_index)) return GetAvatarByTeam(Define.ARENA_TEAM_SLOT);
            if (_TABLE_STAGE.IsPartyStage(stage_table_index) || _TABLE_STAGE.IsDaysStage(stage_table_index)) return GetAvatarByTeam(Define.PARTY_TEAM_SLOT);
            return cur_avatar;
        }

        public int GetCurStageClearCount(int stage_id)
        {
            Dictionary<int, _STAGE_DATA> datas = cur_stage_datas;
            _STAGE_DATA stage;
            // 0 when there is no current avatar or no record for the stage.
            return datas != null && datas.TryGetValue(stage_id, out stage) ? stage.nClearCount : 0;
        }

        public void Add_Stage_Data(int avatar_serial, _STAGE_DATA stage)
        {
            _AVATAR_DATA avatar = GetAvatar(avatar_serial);
            if (avatar == null || stage == null || stage.nStageID == 0) return;
            // Replaces the entry for the same stage or takes the first empty slot; when StageData
            // is full the record is dropped.
            int i = FreeOrSame(avatar.StageData, s => s.nStageID, stage.nStageID);
            if (i >= 0) avatar.StageData[i] = stage;
        }

        // A clear of the current avatar: one more clear, and the best (shortest) time kept.
        public void Add_Stage_Data(int stage_id, int clear_time)
        {
            _AVATAR_DATA avatar = cur_avatar;
            if (avatar == null || stage_id == 0) return;
            int i = FreeOrSame(avatar.StageData, s => s.nStageID, stage_id);
            // StageData is full, so the clear is not recorded.
            if (i < 0) return;
            _STAGE_DATA stage = avatar.StageData[i];
            // An empty slot gets a fresh record for this stage and avatar.
            if (stage == null || stage.nStageID != stage_id)
            {
                stage = new _STAGE_DATA();
                stage.nStageID = stage_id;
                stage.nAvatarID = avatar.nAvatarID;
                avatar.StageData[i] = stage;
            }
            stage.nClearCount++;
            // A stored time of 0 takes any new time; otherwise only a shorter positive time
            // replaces it. Stored 90 with 75 gives 75; with 0 it stays 90.
            if (stage.nClearTime == 0 || (clear_time > 0 && clear_time < stage.nClearTime)) stage.nClearTime = clear_time;
        }

        #endregion

        #region Arena

        public _ARENA_DATA cur_arena_data
        {
            get
            {
                // The multi-play stage index selects the arena record.
                int stage = (int)(uint)SingletonBase<GameDataMng>.Inst.multi_play_stage_table_index;
                foreach (_ARENA_DATA arena in user_data.ArenaData)
                {
                    if (arena != null && arena.nArenaID != 0 && arena.nArenaID == stage) return arena;
                }
                // With no match, the first arena slot is returned.
                return user_data.ArenaData[0];
            }
        }

        public int cur_arena_ticket { get { return cur_arena_data.nTicket; } }
        /// <summary>
        /// The cap is the same constant that TimeUpdate refills up to.
        /// </summary>
        public int cur_arena_ticket_max { get { return Define.MAX_ARENA_TICKET; } }

        #endregion

        #region Siege and guild war teams

        public _SIEGEWAR_DATA siege_data { get { return user_data.SiegeWarData; } }

        private static int Member(_SIEGEWAR_TEAM[] teams, int team_id, int slot)
        {
            // Returns 0, the empty serial, for a missing team or slot.
            if (Util.IsOutOfIndex(teams.Length, team_id) || teams[team_id] == null) return 0;
            int[] members = teams[team_id].nMemberSerial;
            return Util.IsOutOfIndex(members.Length, slot) ? 0 : members[slot];
        }

        // Member 0 is the avatar, 1 and 2 the monsters.
        public _AVATAR_DATA GetAvatarBySiegeAttackTeam(int team_id) { return GetAvatar(Member(siege_data.SiegeWarAttack, team_id, 0)); }
        /// <summary>
        /// slot + 1 skips the avatar at member 0, so monster slot 0 is member 1.
        /// </summary>
        public _MONSTER_DATA GetMonsterBySiegeAttackTeam(int team_id, int slot) { return GetMonster(Member(siege_data.SiegeWarAttack, team_id, slot + 1)); }
        public _AVATAR_DATA GetAvatarBySiegeDefenceTeam(int team_id) { return GetAvatar(Member(siege_data.SiegeWarDefence, team_id, 0)); }
        public _MONSTER_DATA GetMonsterBySiegeDefenceTeam(int team_id, int slot) { return GetMonster(Member(siege_data.SiegeWarDefence, team_id, slot + 1)); }
        public _AVATAR_DATA GetAvatarByGuildAttackTeam(int team_id) { return GetAvatar(Member(user_data.GuildwarData.GuildWarAttackTeam, team_id, 0)); }
        public _MONSTER_DATA GetMonsterByGuildAttackTeam(int team_id, int slot) { return GetMonster(Member(user_data.GuildwarData.GuildWarAttackTeam, team_id, slot + 1)); }
        public _AVATAR_DATA GetAvatarByGuildDefenceTeam(int team_id) { return GetAvatar(Member(user_data.GuildwarData.GuildwarDefenceTeam, team_id, 0)); }
        public _MONSTER_DATA GetMonsterByGuildDefenceTeam(int team_id, int slot) { return GetMonster(Member(user_data.GuildwarData.GuildwarDefenceTeam, team_id, slot + 1)); }

        public _SIEGE_ORDNANCE_DATA GetOrdnanceBySiegeAttackTeam(int team_id, int slot)
        {
            // Unlike the monster getters, slot indexes the members directly, without the + 1
            // offset.
            Item item = SingletonBase<ItemMng>.Inst.GetSiegeOrdnance(player_id, Member(siege_data.SiegeWarAttack, team_id, slot));
            return item != null ? item.siege_ordnance_data : null;
        }

        public _SIEGE_SERVANT_DATA GetServantBySiegeAttackTeam(int team_id, int slot)
        {
            Item item = SingletonBase<ItemMng>.Inst.GetSiegeServant(player_id, Member(siege_data.SiegeWarAttack, team_id, slot));
            return item != null ? item.siege_servant_data : null;
        }

        #endregion

        #region Formation

        public int GetFormationLevel(uint formation_id)
        {
            int[] levels = user_data.FormationData.nFormation;
            // Formation ids start at 1: id 1 reads element 0, and an id whose index falls outside
            // gives level 0.
            return Util.IsOutOfIndex(levels.Length, (int)formation_id - 1) ? 0 : levels[formation_id - 1];
        }

        public _TABLE_FORMATION GetFormationApply()
        {
            // The formation is looked up from the pair of current monster ids, with 0 for an empty
            // slot.
            return _TABLE_FORMATION.Get(cur_monster_1_id, cur_monster_2_id);
        }

        public _TABLE_FORMATION_SKILL GetFormationSkill(_TABLE_FORMATION tb_formation)
        {
            if (tb_formation == null) return null;
            int level = Math.Max(1, GetFormationLevel(tb_formation.dwID));
            // Skill rows for a formation run on from dwSkillMin: with dwSkillMin 100 and level 3
            // the row is 102, and level 0 is raised to 1, giving 100.
            return TableManager.Inst.m_TABLE_FORMATION_SKILL.Find((uint)(tb_formation.dwSkillMin + level - 1));
        }

        public _TABLE_FORMATION_SKILL GetFormationSkillApply()
        {
            _TABLE_FORMATION tb_formation = GetFormationApply();
            // Null until the formation of the current two monsters reaches at least level 1.
            return tb_formation != null && GetFormationLevel(tb_formation.dwID) > 0 ? GetFormationSkill(tb_formation) : null;
        }

        public UPGRADE_TIME GetFormationUpgradeTime(uint formation_id)
        {
            UPGRADE_TIME time;
            // Null when no upgrade is tracked for this formation.
            return formation_upgrade_time.TryGetValue(formation_id, out time) ? time : null;
        }

        // 0 upgradable or idle, 1 upgrading, 2 upgrade complete, 3 at the top level.
        public int GetFormationUpgradeState(uint formation_id, bool is_upgrade_possible = true)
        {
            UPGRADE_TIME time = GetFormationUpgradeTime(formation_id);
            // Completion is checked first, because a completed upgrade is also started and so not
            // normal.
            if (time != null && time.is_upgrade_complete) return 2;
            if (time != null && !time.is_normal) return 1;
            // With no running upgrade, the caller's flag chooses between 0 and 3.
            return is_upgrade_possible ? 0 : 3;
        }

        #endregion
    }
}
