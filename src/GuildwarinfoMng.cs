/*
 * Holds a client-side snapshot of guild-war state and turns server JSON replies into lists that
 * the guild-war screens read. Each Parse method unwraps the reply's "data" field, replaces the
 * matching fields and usually opens or refreshes a UI. The matchup reply is kept whole in
 * m_guildwarmatchingInfo. setMemberData then rebuilds the ally and enemy member lists from it, in
 * roster order, and the score and count helpers read those lists. cur_SettingPlayerid is shared by
 * the search, team-setting and position helpers, and 0 means no player is selected.
 */
using JalbeRix.Struct;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildWarInfoMng : MonoBehaviour
{
    /// <summary>
    /// Id of the player whose formation is being viewed or set; 0 means none, which isMyTeamMember
    /// treats as "not a member" and openGuildWarStartUI resets to.
    /// </summary>
    public uint cur_SettingPlayerid;

    public bool Is_TeamSettingNoSave;

    public bool beforeUIMyGuildFormation;

    /// <summary>
    /// Last matchup reply from ParseGuildwarInfo; the member lists below are derived from it only
    /// when setMemberData runs, so they go stale until then.
    /// </summary>
    public JsonStruct.guildwarmatchingInfo m_guildwarmatchingInfo;

    public List<JsonStruct.guildwarbuff> mGuildWarBuffInfo = new List<JsonStruct.guildwarbuff>();

    public List<string> mGuildWar_AttackInfoList;

    public List<string> mGuildWar_DefenceInfoList;

    /// <summary>
    /// Ally members in roster order, one slot per roster id; a slot is null when the roster id had
    /// no matching record, so every reader skips null entries.
    /// </summary>
    public List<JsonStruct.guildwarMemberinfo> aliencememberdata = new List<JsonStruct.guildwarMemberinfo>();

    public List<JsonStruct.guildwarMemberinfo> enermymemberdata = new List<JsonStruct.guildwarMemberinfo>();

    public List<JsonStruct.guildwarRank_Memberinfo> rank_Member = new List<JsonStruct.guildwarRank_Memberinfo>();

    public List<JsonStruct.guildwarRank_Guildinfo> rank_Guild_Week = new List<JsonStruct.guildwarRank_Guildinfo>();

    public List<JsonStruct.guildwarRank_Guildinfo> rank_Guild_Month = new List<JsonStruct.guildwarRank_Guildinfo>();

    /// <summary>
    /// Set by setMemberData when the local player's id appears in the ally roster; cleared at the
    /// start of each rebuild.
    /// </summary>
    public bool bAttack;

    /// <summary>
    /// Join count copied from the local player's ally record during setMemberData; it keeps its old
    /// value if that record is never reached.
    /// </summary>
    public int nGuildwarJoinCount;

    public GuildWarInfoMng()
    {
    }

    public void click_findGuild(string _data)
    {
        // The reply is read as a generic map first, then the "data" value is turned back into text
        // with ToString and deserialized again into the typed struct; the same two-step unwrap is
        // used by every Parse method here.
        Dictionary<string, object> str = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(_data);
        if (str != null && str.ContainsKey("data"))
        {
            object item = str["data"];
            JsonStruct.guildwarguildinfo _guildwarguildinfo = Newtonsoft.Json.JsonConvert.DeserializeObject<JsonStruct.guildwarguildinfo>(item.ToString());
            if (_guildwarguildinfo != null)
            {
                UILobbyTop uILobbyTop = SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
                // If the lobby top UI is not open, the parsed guild is dropped and nothing
                // changes.
                if (uILobbyTop)
                {
                    SingletonBase<GameDataMng>.Inst.mGuildInfoMng.mSelectGuildInfo = _guildwarguildinfo.guild;
                    uILobbyTop.OnClickGuildVisit(UIGuild.GuildGrade.MEMBER);
                }
            }
        }
    }

    public void clickMyTeam()
    {
        // Selecting one's own team sets both the setting id and the game-wide enemy id to the
        // local player's id before the settings screen opens.
        this.cur_SettingPlayerid = (uint)SingletonBase<GameDataMng>.Inst.my_player_id;
        SingletonBase<GameDataMng>.Inst.enemy_player_id = this.cur_SettingPlayerid;
        UILobbyTop.OnClickLobbyTopUI(UILobbyTop.LOBBY_STATE.GUILDWAR_SETTING);
    }

    /// <summary>
    /// Drops the matchup snapshot and empties every list in place; null lists are left null rather
    /// than created.
    /// </summary>
    public void ClearAllData()
    {
        this.m_guildwarmatchingInfo = null;
        if (this.mGuildWar_AttackInfoList != null)
        {
            this.mGuildWar_AttackInfoList.Clear();
        }
        if (this.mGuildWar_DefenceInfoList != null)
        {
            this.mGuildWar_DefenceInfoList.Clear();
        }
        if (this.mGuildWarBuffInfo != null)
        {
            this.mGuildWarBuffInfo.Clear();
        }
        if (this.aliencememberdata != null)
        {
            this.aliencememberdata.Clear();
        }
        if (this.enermymemberdata != null)
        {
            this.enermymemberdata.Clear();
        }
        if (this.rank_Member != null)
        {
            this.rank_Member.Clear();
        }
        if (this.rank_Guild_Week != null)
        {
            this.rank_Guild_Week.Clear();
        }
        if (this.rank_Guild_Month != null)
        {
            this.rank_Guild_Month.Clear();
        }
    }

    /// <summary>
    /// Unlike ClearAllData, Awake gives the attack and defence lists new instances, so the logging
    /// methods never start from null.
    /// </summary>
    private void Awake()
    {
        this.mGuildWar_AttackInfoList = new List<string>();
        this.mGuildWar_DefenceInfoList = new List<string>();
        if (this.mGuildWarBuffInfo != null)
        {
            this.mGuildWarBuffInfo.Clear();
        }
        if (this.aliencememberdata != null)
        {
            this.aliencememberdata.Clear();
        }
        if (this.enermymemberdata != null)
        {
            this.enermymemberdata.Clear();
        }
        if (this.rank_Member != null)
        {
            this.rank_Member.Clear();
        }
        if (this.rank_Guild_Week != null)
        {
            this.rank_Guild_Week.Clear();
        }
        if (this.rank_Guild_Month != null)
        {
            this.rank_Guild_Month.Clear();
        }
    }

    /// <summary>
    /// Returns the top score for a full 20-member side: slot i is weighted 150 - 5*i and can give
    /// at most 3 points. Sum of weights 0..19 is 20*150 - 5*190 = 2050, times 3 gives 6150.
    /// </summary>
    public int getGuildMaxScore(bool bMyTeam)
    {
        int num = 0;
        int num1 = 150;
        int num2 = -5;
        for (int i = 0; i < 20; i++)
        {
            int num3 = num1 + i * num2;
            num = num + num3 * 3;
        }
        return num;
    }

    /// <summary>
    /// Sums each member's remaining tokens times the slot weight (150, 145, 140, ...); for example
    /// tokens 2 and 1 in the first two slots give 150*2 + 145*1 = 445. bMyTeam true reads the ally
    /// list and false reads the enemy list.
    /// </summary>
    public int getGuildRemainScore(bool bMyTeam)
    {
        List<JsonStruct.guildwarMemberinfo> guildwarMemberinfos;
        int num = 0;
        if (!bMyTeam)
        {
            guildwarMemberinfos = this.enermymemberdata;
        }
        else
        {
            guildwarMemberinfos = this.aliencememberdata;
        }
        List<JsonStruct.guildwarMemberinfo> memberinfos = guildwarMemberinfos;
        int num1 = 150;
        int num2 = -5;
        for (int i = 0; i < memberinfos.Count; i++)
        {
            JsonStruct.guildwarMemberinfo item = memberinfos[i];
            int scores = num1 + i * num2;
            if (item != null && item.arena != null)
            {
                // Members without an arena record add nothing, but still take up their slot, so
                // later members keep their positional weight.
                num = num + scores * (int)item.arena.guildwartoken;
            }
        }
        return num;
    }

    /// <summary>
    /// The list choice is the reverse of getGuildRemainScore: true reads the enemy list and false
    /// reads the ally list. Each member adds (3 - tokens) times the slot weight, so tokens 2 and 1
    /// in the first two slots give 150*1 + 145*2 = 440.
    /// </summary>
    public int getGuildScore(bool bMyTeam)
    {
        List<JsonStruct.guildwarMemberinfo> guildwarMemberinfos;
        int num = 0;
        if (!bMyTeam)
        {
            guildwarMemberinfos = this.aliencememberdata;
        }
        else
        {
            guildwarMemberinfos = this.enermymemberdata;
        }
        List<JsonStruct.guildwarMemberinfo> memberinfos = guildwarMemberinfos;
        int num1 = 150;
        int num2 = -5;
        for (int i = 0; i < memberinfos.Count; i++)
        {
            JsonStruct.guildwarMemberinfo item = memberinfos[i];
            int num3 = num1 + i * num2;
            if (item != null && item.arena != null)
            {
                // For the same list, this score plus the remaining score adds up to 3 times the
                // weights. The example list gives 440 + 445 = 885 = 3 * (150 + 145).
                num = num + num3 * (3 - (int)item.arena.guildwartoken);
            }
        }
        return num;
    }

    public JsonStruct.guildwarmatchingInfo getMatchInfo()
    {
        JsonStruct.guildwarmatchingInfo guildwarmatchingInfo;
        if (this.m_guildwarmatchingInfo == null)
        {
            guildwarmatchingInfo = null;
        }
        else
        {
            guildwarmatchingInfo = this.m_guildwarmatchingInfo;
        }
        return guildwarmatchingInfo;
    }

    /// <summary>
    /// Returns the guild-war points in the local player's ally record, or 0 when that player is
    /// absent or has no arena record.
    /// </summary>
    public int getMyTodayScore()
    {
        List<JsonStruct.guildwarMemberinfo> guildwarMemberinfos = this.aliencememberdata;
        for (int i = 0; i < guildwarMemberinfos.Count; i++)
        {
            JsonStruct.guildwarMemberinfo item = guildwarMemberinfos[i];
            if ((item == null || item.arena == null ? false : item.playerid == (uint)SingletonBase<GameDataMng>.Inst.my_player_id))
            {
                return (int)item.arena.guildwarpoint;
            }
        }
        return 0;
    }

    /// <summary>
    /// Counts the roster ids held in the matchup snapshot, not the derived member lists; a missing
    /// side gives 0.
    /// </summary>
    public uint getMemberCount(bool alience)
    {
        uint num = 0;
        if (!alience)
        {
            if (this.m_guildwarmatchingInfo.enermy != null)
            {
                num = (uint)this.m_guildwarmatchingInfo.enermy.guildmember.Count;
            }
        }
        else if (this.m_guildwarmatchingInfo.alience != null)
        {
            num = (uint)this.m_guildwarmatchingInfo.alience.guildmember.Count;
        }
        return num;
    }

    public List<JsonStruct.guildbuff> getGuildbuffbymatchinfo()
    {
        List<JsonStruct.guildbuff> guildbuffs;
        if (this.m_guildwarmatchingInfo == null)
        {
            guildbuffs = null;
        }
        else if (this.m_guildwarmatchingInfo.alienceguildbuff == null)
        {
            guildbuffs = null;
        }
        else
        {
            guildbuffs = this.m_guildwarmatchingInfo.alienceguildbuff;
        }
        return guildbuffs;
    }

    /// <summary>
    /// Counts members whose arena join count is above zero; null members and members without arena
    /// data are not counted.
    /// </summary>
    public uint getfinishMemberCount(bool bMyGuild)
    {
        uint num = 0;
        if (bMyGuild)
        {
            List<JsonStruct.guildwarMemberinfo> guildwarMemberinfos = this.aliencememberdata;
            for (int i = 0; i < guildwarMemberinfos.Count; i++)
            {
                JsonStruct.guildwarMemberinfo item = guildwarMemberinfos[i];
                if ((item == null || item.arena == null ? false : item.arena.joincount > 0))
                {
                    num++;
                }
            }
        }
        else
        {
            List<JsonStruct.guildwarMemberinfo> guildwarMemberinfos1 = this.enermymemberdata;
            for (int j = 0; j < guildwarMemberinfos1.Count; j++)
            {
                JsonStruct.guildwarMemberinfo guildwarMemberinfo = guildwarMemberinfos1[j];
                if ((guildwarMemberinfo == null || guildwarMemberinfo.arena == null ? false : guildwarMemberinfo.arena.joincount > 0))
                {
                    num++;
                }
            }
        }
        return num;
    }

    /// <summary>
    /// Returns the slot of cur_SettingPlayerid in the enemy list; when it is not found, the result
    /// equals the list's Count, one past the last slot.
    /// </summary>
    public int getguildPosIndex()
    {
        int num = 0;
        List<JsonStruct.guildwarMemberinfo> guildwarMemberinfos = this.enermymemberdata;
        for (int i = 0; i < guildwarMemberinfos.Count; i++)
        {
            JsonStruct.guildwarMemberinfo item = guildwarMemberinfos[i];
            if ((item == null ? false : item.playerid == this.cur_SettingPlayerid))
            {
                break;
            }
            num++;
        }
        return num;
    }

    /// <summary>
    /// Makes sure the chosen log list exists, then empties it; any other enum value is ignored.
    /// </summary>
    public void init_BattleInfo(GuildWarInfoMng.GUILDWARRESULTINFO formation_info)
    {
        if (formation_info == GuildWarInfoMng.GUILDWARRESULTINFO.eGUILDWARRESULTINFO_ATTACK)
        {
            if (this.mGuildWar_AttackInfoList == null)
            {
                this.mGuildWar_AttackInfoList = new List<string>();
            }
            if (this.mGuildWar_AttackInfoList != null)
            {
                this.mGuildWar_AttackInfoList.Clear();
            }
        }
        else if (formation_info == GuildWarInfoMng.GUILDWARRESULTINFO.eGUILDWARRESULTINFO_DEFENCE)
        {
            if (this.mGuildWar_DefenceInfoList == null)
            {
                this.mGuildWar_DefenceInfoList = new List<string>();
            }
            if (this.mGuildWar_DefenceInfoList != null)
            {
                this.mGuildWar_DefenceInfoList.Clear();
            }
        }
    }

    /// <summary>
    /// Looks for cur_SettingPlayerid among the ally members; an id of 0 skips the search and
    /// returns false.
    /// </summary>
    public bool isMyTeamMember()
    {
        bool flag;
        if (this.cur_SettingPlayerid != 0)
        {
            List<JsonStruct.guildwarMemberinfo> guildwarMemberinfos = this.aliencememberdata;
            for (int i = 0; i < guildwarMemberinfos.Count; i++)
            {
                JsonStruct.guildwarMemberinfo item = guildwarMemberinfos[i];
                if ((item == null ? false : item.playerid == this.cur_SettingPlayerid))
                {
                    flag = true;
                    return flag;
                }
            }
        }
        flag = false;
        return flag;
    }

    public void OnClick_GuildwarBuff()
    {
        // The request carries cur_player_id, not my_player_id, together with the current player's
        // guild id.
        Dictionary<string, object> nums = new Dictionary<string, object>()
        {
            { "playerid", (uint)SingletonBase<GameDataMng>.Inst.cur_player_id },
            { "guildid", SingletonBase<GameDataMng>.Inst.cur_player.user_data.GuildData.dwGuildID }
        };
        // The request runs as a coroutine on the protocol singleton, so this method returns before
        // any reply arrives.
        SingletonBase<JsProtocol>.Inst.StartCoroutine(JsProtocol.RequestGuildwarbuff(nums));
    }

    public void openGuildWarStartUI(int OpenUI)
    {
        Dictionary<string, object> nums = new Dictionary<string, object>()
        {
            { "playerid", (uint)SingletonBase<GameDataMng>.Inst.cur_player_id },
            { "guildid", SingletonBase<GameDataMng>.Inst.cur_player.user_data.GuildData.dwGuildID },
            { "openui", (uint)OpenUI }
        };
        // Clearing the selected player before the matchup request keeps the next screen from
        // acting on a stale selection.
        this.cur_SettingPlayerid = 0;
        SingletonBase<JsProtocol>.Inst.StartCoroutine(JsProtocol.RequestGuildwarmatching(nums));
    }

    /// <summary>
    /// The result screen opens only when the board reply parses to a non-null object; otherwise the
    /// previous logs stay as they were.
    /// </summary>
    public void ParseGuildwarboardInfo(string _data)
    {
        Dictionary<string, object> str = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(_data);
        if (str != null && str.ContainsKey("data"))
        {
            JsonStruct.guildwarboardInfo item = Newtonsoft.Json.JsonConvert.DeserializeObject<JsonStruct.guildwarboardInfo>(str["data"].ToString());
            if (item != null)
            {
                this.resetGuildwarBoardInfo(item);
                SingletonBase<UIMng>.Inst.OpenUI<UIGuildWarStartBattleResultInfo>(UIMng.UIID.GUILDWAR_START_BATTLERESULTINFO, true, true);
            }
        }
    }

    public void ParseGuildwarbuff(string _data)
    {
        // The list is emptied before parsing, so a reply without "data" still opens the buff
        // screen, but with no entries.
        this.mGuildWarBuffInfo.Clear();
        Dictionary<string, object> str = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(_data);
        if (str != null && str.ContainsKey("data"))
        {
            JsonStruct.guildwarbuffinfo _guildwarbuffinfo = Newtonsoft.Json.JsonConvert.DeserializeObject<JsonStruct.guildwarbuffinfo>(str["data"].ToString());
            if (_guildwarbuffinfo != null && _guildwarbuffinfo.guildwarbuff != null)
            {
                for (int i = 0; i < _guildwarbuffinfo.guildwarbuff.Count; i++)
                {
                    JsonStruct.guildwarbuff item = _guildwarbuffinfo.guildwarbuff[i];
                    if (item != null)
                    {
                        this.mGuildWarBuffInfo.Add(item);
                    }
                }
            }
        }
        // Sorting by the buff's index field means list positions follow index order, which
        // refreshGuildwarbuff depends on when it writes by position.
        this.mGuildWarBuffInfo.Sort((JsonStruct.guildwarbuff s1, JsonStruct.guildwarbuff s2) => s1.index.CompareTo(s2.index));
        SingletonBase<UIMng>.Inst.OpenUI<UIGuildWar_Buff>(UIMng.UIID.GUILDWAR_BUFF, true, true);
    }

    public void ParseGuildwarInfo(string _data)
    {
        Dictionary<string, object> str = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(_data);
        if (str != null && str.ContainsKey("data"))
        {
            JsonStruct.guildwarmatchingInfo item = Newtonsoft.Json.JsonConvert.DeserializeObject<JsonStruct.guildwarmatchingInfo>(str["data"].ToString());
            if (item != null)
            {
                // The new snapshot replaces the old one, and the stage index for multi-play is set
                // again from UINewStageList on each successful parse.
                this.m_guildwarmatchingInfo = null;
                this.m_guildwarmatchingInfo = item;
                SingletonBase<GameDataMng>.Inst.multi_play_stage_table_index = (uint)UINewStageList.GetStageTableIndex(6, -1, -1, 0);
            }
        }
    }

    /// <summary>
    /// The three rank lists are cleared only when the reply has a "data" field. Null entries from
    /// the server are skipped when copying.
    /// </summary>
    public void ParseGuildwarRankInfo(string _data)
    {
        Dictionary<string, object> str = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(_data);
        if (str != null && str.ContainsKey("data"))
        {
            JsonStruct.guildwarrankinfo item = Newtonsoft.Json.JsonConvert.DeserializeObject<JsonStruct.guildwarrankinfo>(str["data"].ToString());
            if (this.rank_Member != null)
            {
                this.rank_Member.Clear();
            }
            if (this.rank_Guild_Week != null)
            {
                this.rank_Guild_Week.Clear();
            }
            if (this.rank_Guild_Month != null)
            {
                this.rank_Guild_Month.Clear();
            }
            if (item != null)
            {
                if (item.player != null)
                {
                    List<JsonStruct.guildwarRank_Memberinfo> guildwarRankMemberinfos = item.player;
                    for (int i = 0; i < guildwarRankMemberinfos.Count; i++)
                    {
                        JsonStruct.guildwarRank_Memberinfo memberinfo = guildwarRankMemberinfos[i];
                        if (memberinfo != null)
                        {
                            this.rank_Member.Add(memberinfo);
                        }
                    }
                }
                if (item.guildwarrank != null)
                {
                    List<JsonStruct.guildwarRank_Guildinfo> guildwarRankGuildinfos = item.guildwarrank;
                    for (int j = 0; j < guildwarRankGuildinfos.Count; j++)
                    {
                        JsonStruct.guildwarRank_Guildinfo guildwarRankGuildinfo = guildwarRankGuildinfos[j];
                        if (guildwarRankGuildinfo != null)
                        {
                            this.rank_Guild_Week.Add(guildwarRankGuildinfo);
                        }
                    }
                }
                if (item.monthrank != null)
                {
                    List<JsonStruct.guildwarRank_Guildinfo> guildwarRankGuildinfos1 = item.monthrank;
                    for (int k = 0; k < guildwarRankGuildinfos1.Count; k++)
                    {
                        JsonStruct.guildwarRank_Guildinfo rankGuildinfo = guildwarRankGuildinfos1[k];
                        if (rankGuildinfo != null)
                        {
                            this.rank_Guild_Month.Add(rankGuildinfo);
                        }
                    }
                }
                else if (this.rank_Guild_Week != null)
                {
                    for (int l = 0; l < this.rank_Guild_Week.Count; l++)
                    {
                        JsonStruct.guildwarRank_Guildinfo guildwarRankGuildinfo1 = this.rank_Guild_Week[l];
                        if (guildwarRankGuildinfo1 != null)
                        {
                            this.rank_Guild_Month.Add(guildwarRankGuildinfo1);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// A null player clears the selection. A player whose war state is 0 becomes both the selected
    /// and the enemy player, is stored in user data and opens the settings screen. Any other state
    /// changes nothing.
    /// </summary>
    public void Parse_GuildWar_Search(_GUILDWAR_PLAYER GuildWarPlayer, int Type)
    {
        if (GuildWarPlayer == null)
        {
            this.cur_SettingPlayerid = 0;
        }
        else if (GuildWarPlayer.nGuildWarstate == 0)
        {
            this.cur_SettingPlayerid = GuildWarPlayer.dwPlayerID;
            SingletonBase<GameDataMng>.Inst.enemy_player_id = this.cur_SettingPlayerid;
            SingletonBase<GameDataMng>.Inst.Add_USER_DATA(GuildWarPlayer, true);
            UILobbyTop.OnClickLobbyTopUI(UILobbyTop.LOBBY_STATE.GUILDWAR_SETTING);
        }
    }

    /// <summary>
    /// Writes buff id and points into slots 0 through 3 of the sorted buff list, by position, then
    /// redraws the buff screen if it is open.
    /// </summary>
    public void refreshGuildwarbuff(_GUILDWAR_BUFF[] GuildWarBuff)
    {
        int num;
        for (num = 0; num < 4; num++)
        {
            if (this.mGuildWarBuffInfo[num] != null && GuildWarBuff[num] != null)
            {
                this.mGuildWarBuffInfo[num].buffid = (uint)GuildWarBuff[num].nBuffid;
                this.mGuildWarBuffInfo[num].buffpoint = (uint)GuildWarBuff[num].nBuffPoint;
            }
        }
        UIGuildWar_Buff uI = SingletonBase<UIMng>.Inst.GetUI<UIGuildWar_Buff>(UIMng.UIID.GUILDWAR_BUFF);
        if (uI)
        {
            uI.initUI();
        }
    }

    /// <summary>
    /// Clears both logs, then fills them from the board records. Each record list is sorted by
    /// recordid in place, so the passed object is changed and the log lines come out in ascending
    /// record order.
    /// </summary>
    private void resetGuildwarBoardInfo(JsonStruct.guildwarboardInfo guild_war_board_info)
    {
        this.init_BattleInfo(GuildWarInfoMng.GUILDWARRESULTINFO.eGUILDWARRESULTINFO_ATTACK);
        this.init_BattleInfo(GuildWarInfoMng.GUILDWARRESULTINFO.eGUILDWARRESULTINFO_DEFENCE);
        if (guild_war_board_info.attackrecord != null)
        {
            guild_war_board_info.attackrecord.Sort((JsonStruct.guildwarrecordmember s1, JsonStruct.guildwarrecordmember s2) => s1.recordid.CompareTo(s2.recordid));
            List<JsonStruct.guildwarrecordmember>.Enumerator enumerator = guild_war_board_info.attackrecord.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    JsonStruct.guildwarrecordmember current = enumerator.Current;
                    // The localized template is filled with the record's nickname, enemy nickname
                    // and attack points, in that argument order.
                    this.set_BattleInfo(GuildWarInfoMng.GUILDWARRESULTINFO.eGUILDWARRESULTINFO_ATTACK, StringMng.Format(I2.Loc.ScriptLocalization.Get("GuildwarBoardList_Attack", false, true), new object[] { current.nickname, current.enermynickname, current.attackpoint }));
                }
            }
            finally
            {
                ((IDisposable)enumerator).Dispose();
            }
        }
        if (guild_war_board_info.defencerecord != null)
        {
            guild_war_board_info.defencerecord.Sort((JsonStruct.guildwarrecordmember s1, JsonStruct.guildwarrecordmember s2) => s1.recordid.CompareTo(s2.recordid));
            List<JsonStruct.guildwarrecordmember>.Enumerator enumerator1 = guild_war_board_info.defencerecord.GetEnumerator();
            try
            {
                while (enumerator1.MoveNext())
                {
                    JsonStruct.guildwarrecordmember guildwarrecordmember = enumerator1.Current;
                    this.set_BattleInfo(GuildWarInfoMng.GUILDWARRESULTINFO.eGUILDWARRESULTINFO_DEFENCE, StringMng.Format(I2.Loc.ScriptLocalization.Get("GuildwarBoardList_Defence", false, true), new object[] { guildwarrecordmember.nickname, guildwarrecordmember.enermynickname, guildwarrecordmember.attackpoint }));
                }
            }
            finally
            {
                ((IDisposable)enumerator1).Dispose();
            }
        }
    }

    /// <summary>
    /// Appends one line to the chosen log, creating the list first if it is null; other enum values
    /// are ignored.
    /// </summary>
    public void set_BattleInfo(GuildWarInfoMng.GUILDWARRESULTINFO formation_info, string str_message)
    {
        if (formation_info == GuildWarInfoMng.GUILDWARRESULTINFO.eGUILDWARRESULTINFO_ATTACK)
        {
            if (this.mGuildWar_AttackInfoList == null)
            {
                this.mGuildWar_AttackInfoList = new List<string>();
            }
            if (this.mGuildWar_AttackInfoList != null)
            {
                this.mGuildWar_AttackInfoList.Add(str_message);
            }
        }
        else if (formation_info == GuildWarInfoMng.GUILDWARRESULTINFO.eGUILDWARRESULTINFO_DEFENCE)
        {
            if (this.mGuildWar_DefenceInfoList == null)
            {
                this.mGuildWar_DefenceInfoList = new List<string>();
            }
            if (this.mGuildWar_DefenceInfoList != null)
            {
                this.mGuildWar_DefenceInfoList.Add(str_message);
            }
        }
    }

    /// <summary>
    /// Rebuilds both member lists from the matchup snapshot. Each roster id is paired with the
    /// first record whose playerid matches, and null is stored when none matches. Lists therefore
    /// keep roster order and length, which the positional score weights rely on. With no snapshot,
    /// both lists are simply left empty.
    /// </summary>
    public void setMemberData()
    {
        if (this.aliencememberdata != null)
        {
            this.aliencememberdata.Clear();
        }
        if (this.enermymemberdata != null)
        {
            this.enermymemberdata.Clear();
        }
        this.bAttack = false;
        if (this.m_guildwarmatchingInfo != null)
        {
            if ((this.m_guildwarmatchingInfo.alience == null ? false : this.m_guildwarmatchingInfo.alience.guildmember != null))
            {
                for (int i = 0; i < this.m_guildwarmatchingInfo.alience.guildmember.Count; i++)
                {
                    // The roster walk sets the attack flag only when the local player is listed;
                    // it is reset to false at the start of this method, so an earlier matchup
                    // does not carry over.
                    if (this.m_guildwarmatchingInfo.alience.guildmember[i] == (uint)SingletonBase<GameDataMng>.Inst.my_player_id)
                    {
                        this.bAttack = true;
                    }
                    JsonStruct.guildwarMemberinfo guildwarMemberinfo = null;
                    // The full record list is scanned once per roster id, so the work grows with
                    // roster size times record count.
                    List<JsonStruct.guildwarMemberinfo>.Enumerator enumerator = this.m_guildwarmatchingInfo.aliencememberdata.GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            JsonStruct.guildwarMemberinfo current = enumerator.Current;
                            if (current != null)
                            {
                                if (current.playerid == (uint)SingletonBase<GameDataMng>.Inst.my_player_id)
                                {
                                    // Reading the join count here means it is only updated while
                                    // the scan passes the local player's record before it stops on
                                    // a match.
                                    this.nGuildwarJoinCount = (int)(current.arena == null ? 0 : current.arena.joincount);
                                }
                                if (current.playerid != this.m_guildwarmatchingInfo.alience.guildmember[i])
                                {
                                    continue;
                                }
                                guildwarMemberinfo = current;
                                break;
                            }
                        }
                    }
                    finally
                    {
                        ((IDisposable)enumerator).Dispose();
                    }
                    this.aliencememberdata.Add(guildwarMemberinfo);
                }
            }
            else if (this.m_guildwarmatchingInfo.aliencememberdata != null)
            {
                List<JsonStruct.guildwarMemberinfo>.Enumerator enumerator1 = this.m_guildwarmatchingInfo.aliencememberdata.GetEnumerator();
                try
                {
                    while (enumerator1.MoveNext())
                    {
                        JsonStruct.guildwarMemberinfo current1 = enumerator1.Current;
                        if ((current1 == null ? false : !this.aliencememberdata.Contains(current1)))
                        {
                            this.aliencememberdata.Add(current1);
                        }
                    }
                }
                finally
                {
                    ((IDisposable)enumerator1).Dispose();
                }
            }
            // The enemy side has no fallback: without an enemy roster the enemy list stays empty.
            if ((this.m_guildwarmatchingInfo.enermy == null ? false : this.m_guildwarmatchingInfo.enermy.guildmember != null))
            {
                for (int j = 0; j < this.m_guildwarmatchingInfo.enermy.guildmember.Count; j++)
                {
                    JsonStruct.guildwarMemberinfo guildwarMemberinfo1 = null;
                    List<JsonStruct.guildwarMemberinfo>.Enumerator enumerator2 = this.m_guildwarmatchingInfo.enermymemberdata.GetEnumerator();
                    try
                    {
                        while (enumerator2.MoveNext())
                        {
                            JsonStruct.guildwarMemberinfo current2 = enumerator2.Current;
                            if (current2 == null)
                            {
                                continue;
                            }
                            if (current2.playerid != this.m_guildwarmatchingInfo.enermy.guildmember[j])
                            {
                                continue;
                            }
                            guildwarMemberinfo1 = current2;
                            break;
                        }
                    }
                    finally
                    {
                        ((IDisposable)enumerator2).Dispose();
                    }
                    this.enermymemberdata.Add(guildwarMemberinfo1);
                }
            }
        }
    }

    public enum GUILDWARRESULTINFO
    {
        eGUILDWARRESULTINFO_ATTACK,
        eGUILDWARRESULTINFO_DEFENCE
    }
}
