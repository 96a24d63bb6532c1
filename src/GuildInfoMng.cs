/*
 * Holds the player's guild record, its member table and one guild list per search type, all as
 * public fields that other code reads. setMyGuildInfo starts two web requests when the player data
 * carries a nonzero guild id. The Parse methods take JSON reply text and replace the matching
 * field. ClearAllData resets every field to empty.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;

/// <summary>
/// The player's guild, its members and the guild lists, filled from the web API.
/// </summary>
public class GuildInfoMng : MonoBehaviour
{
    public JsonStruct.GuildInfo mMyGuildInfo;
    public JsonStruct.GuildInfo mSelectGuildInfo;
    public Dictionary<uint, JsonStruct.SimpleGuildMemberInfo> mGuildMemberList = new Dictionary<uint, JsonStruct.SimpleGuildMemberInfo>();
    public Dictionary<UIGuildSearch.SearchType, List<JsonStruct.GuildInfo>> mGuildList = new Dictionary<UIGuildSearch.SearchType, List<JsonStruct.GuildInfo>>();

    /// <summary>
    /// Guild id from GameDataMng's player data; it is 0 both when no player is loaded and when the
    /// player has no guild.
    /// </summary>
    private static uint my_guild_id
    {
        get
        {
            GameDataStruct._PLAYER_DATA player = SingletonBase<GameDataMng>.Inst.my_player;
            return player != null ? player.user_data.GuildData.dwGuildID : 0;
        }
    }

    public void ClearAllData()
    {
        mMyGuildInfo = null;
        mSelectGuildInfo = null;
        mGuildMemberList.Clear();
        mGuildList.Clear();
    }

    public bool isGuildMember()
    {
        // Either source counts as membership: the player data's id, or a fetched guild record with
        // a nonzero id.
        return my_guild_id != 0 || (mMyGuildInfo != null && mMyGuildInfo.guildid != 0);
    }

    public bool isGuildMaster()
    {
        // Mastership is decided by comparing the guild master's name with the player's nickname,
        // not by id.
        return isGuildMember() && mMyGuildInfo != null && mMyGuildInfo.guildmaster == SingletonBase<GameDataMng>.Inst.my_nick_name;
    }

    // Asks for the player's guild and its members.
    public void setMyGuildInfo()
    {
        // With no guild, stale data is dropped locally instead of asking the server.
        if (my_guild_id == 0)
        {
            mMyGuildInfo = null;
            mGuildMemberList.Clear();
            return;
        }
        Dictionary<string, object> body = new Dictionary<string, object>();
        body.Add("playerid", (uint)SingletonBase<GameDataMng>.Inst.my_player_id);
        body.Add("guildid", my_guild_id);
        // Both requests share one body and run as separate coroutines, so either reply may arrive
        // first.
        StartCoroutine(JsProtocol.RequestMyGuild(body));
        StartCoroutine(JsProtocol.RequestGuildMemberList(body));
    }

    private static JToken Field(string text, string key)
    {
        // JObject.Parse throws on text that is not a JSON object, so a malformed reply propagates
        // to the caller.
        JObject obj = JObject.Parse(text);
        return obj[key];
    }

    // {"guild": GuildInfo}
    public void ParseMyGuild(string text)
    {
        JToken guild = Field(text, "guild");
        // A missing or non-object guild value, such as JSON null, clears the record.
        mMyGuildInfo = guild != null && guild.Type == JTokenType.Object ? guild.ToObject<JsonStruct.GuildInfo>() : null;
    }

    // {"guilds": [GuildInfo, ...]}
    public void ParseGuildList(string text, UIGuildSearch.SearchType type)
    {
        JToken guilds = Field(text, "guilds");
        // Each search type keeps its own list, and a missing key stores an empty list rather than
        // null.
        mGuildList[type] = guilds != null && guilds.Type == JTokenType.Array ? guilds.ToObject<List<JsonStruct.GuildInfo>>() : new List<JsonStruct.GuildInfo>();
    }

    // {"members": [SimpleGuildMemberInfo, ...]}
    public void ParseGuildMemberList(string text)
    {
        mGuildMemberList.Clear();
        JToken members = Field(text, "members");
        if (members != null && members.Type == JTokenType.Array)
        {
            // Keyed by playerid, so when an id appears twice the later entry wins.
            foreach (JsonStruct.SimpleGuildMemberInfo member in members.ToObject<List<JsonStruct.SimpleGuildMemberInfo>>())
                mGuildMemberList[member.playerid] = member;
        }
        // The indicator is hidden only here, after the member list, and not after the guild reply.
        SingletonBase<NativeManager>.Inst.HideIndicator();
    }
}
