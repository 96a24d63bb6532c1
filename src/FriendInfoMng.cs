/*
 * Holds the player's friend lists as one dictionary keyed by player id and one sorted list per
 * FriendType, and refreshes them from web requests. Awake must build the per-type containers
 * before any other call, because every method indexes them by (int)type. Each request runs as a
 * coroutine through JsProtocol. Its callback clears the affected types, refills them through
 * AddFriend, re-sorts them and then invokes the matching Func_Response. Social friends work
 * differently: RequestSocialFriendList stores the provider in m_SocialType, and
 * ParseSocialFriendList later reads it to fill that provider's own list.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using JalbeRix;

/// <summary>
/// The player's friend lists, kept per FriendType and filled from the web API.
/// </summary>
public class FriendInfoMng : MonoBehaviour
{
    /// <summary>
    /// These values index both list containers; FT_MAX is their count and, in SortFriendList, means
    /// every type.
    /// </summary>
    public enum FriendType
    {
        FT_GAME,
        FT_PERMIT,
        FT_REQUEST,
        FT_RECOMMEND,
        FT_RECOMMEND_SOCIAL,
        FT_FIND,
        FT_MAX,
    }

    // SimpleFriendInfo.state of an entry in the player's own list: an invitation waiting for
    // this player's answer, a friend, or this player's own invitation.
    public enum FriendState
    {
        PERMIT = 0,
        FRIEND = 1,
        REQUEST = 2,
    }

    /// <summary>
    /// bReset is the flag that was passed to the request producing this response.
    /// </summary>
    public delegate void Func_Response(bool bReset);

    public Func_Response CBL_Response_Game_Permit;
    public Func_Response CB_Response_Random_Friend;
    public Func_Response CB_Response_Find_Friend;
    public Func_Response CB_Response_Social_Friend;

    /// <summary>
    /// Entries are keyed by playerid, so adding the same player twice to one type replaces the
    /// earlier entry.
    /// </summary>
    public List<Dictionary<uint, JsonStruct.SimpleFriendInfo>> mFriendInfoList = new List<Dictionary<uint, JsonStruct.SimpleFriendInfo>>();
    /// <summary>
    /// These lists are rebuilt only by SortFriendList, so after AddFriend they stay stale until
    /// that type is sorted again.
    /// </summary>
    public List<List<JsonStruct.SimpleFriendInfo>> mSortedFriendInfoList = new List<List<JsonStruct.SimpleFriendInfo>>();
    public List<JsonStruct.InvatedFriend> mSocialInvites = new List<JsonStruct.InvatedFriend>();

    /// <summary>
    /// Carries the provider from RequestSocialFriendList to ParseSocialFriendList, which is not
    /// given it in any other way.
    /// </summary>
    private Enum.eAUTHTYPE m_SocialType = Enum.eAUTHTYPE.AUTHTYPE_NONE;

    void Awake()
    {
        for (int i = 0; i < (int)FriendType.FT_MAX; ++i)
        {
            mFriendInfoList.Add(new Dictionary<uint, JsonStruct.SimpleFriendInfo>());
            mSortedFriendInfoList.Add(new List<JsonStruct.SimpleFriendInfo>());
        }
    }

    private static uint my_player_id { get { return (uint)SingletonBase<GameDataMng>.Inst.my_player_id; } }

    private Dictionary<string, object> Body()
    {
        Dictionary<string, object> body = new Dictionary<string, object>();
        body.Add("playerid", my_player_id);
        return body;
    }

    /// <summary>
    /// Returns an empty list when the JSON is null or has no friends field, so callers can loop
    /// without checks; the result must be a string.
    /// </summary>
    private static List<JsonStruct.SimpleFriendInfo> ParseFriends(object text)
    {
        JsonStruct.FriendFind find = JsonConvert.DeserializeObject<JsonStruct.FriendFind>((string)text);
        return find != null && find.friends != null ? find.friends : new List<JsonStruct.SimpleFriendInfo>();
    }

    #region Lists

    public void ClearAllData()
    {
        for (int i = 0; i < mFriendInfoList.Count; ++i) ClearAllData((FriendType)i);
        mSocialInvites.Clear();
    }

    public void ClearAllData(FriendType type)
    {
        if (type >= FriendType.FT_MAX) return;
        mFriendInfoList[(int)type].Clear();
        mSortedFriendInfoList[(int)type].Clear();
    }

    /// <summary>
    /// Does not re-sort, so callers that add many entries sort once afterwards.
    /// </summary>
    public void AddFriend(FriendType type, JsonStruct.SimpleFriendInfo info)
    {
        if (info == null || type >= FriendType.FT_MAX) return;
        mFriendInfoList[(int)type][info.playerid] = info;
    }

    public void RemoveFriend(FriendType type, JsonStruct.SimpleFriendInfo info)
    {
        if (info == null || type >= FriendType.FT_MAX) return;
        mFriendInfoList[(int)type].Remove(info.playerid);
        SortFriendList(type);
    }

    /// <summary>
    /// Passing FT_MAX as from skips the removal, and SortFriendList(from) then sorts every type.
    /// </summary>
    public void MoveFriend(FriendType from, FriendType to, JsonStruct.SimpleFriendInfo info)
    {
        if (info == null) return;
        if (from < FriendType.FT_MAX) mFriendInfoList[(int)from].Remove(info.playerid);
        // An entry moved into the game list becomes an accepted friend.
        if (to == FriendType.FT_GAME) info.state = (uint)FriendState.FRIEND;
        AddFriend(to, info);
        SortFriendList(from);
        SortFriendList(to);
    }

    public JsonStruct.SimpleFriendInfo GetFriend(FriendType type, uint player_id)
    {
        JsonStruct.SimpleFriendInfo info;
        return type < FriendType.FT_MAX && mFriendInfoList[(int)type].TryGetValue(player_id, out info) ? info : null;
    }

    public bool IsFriend(FriendType type, uint player_id)
    {
        return GetFriend(type, player_id) != null;
    }

    /// <summary>
    /// True while any invitation is waiting for this player's answer.
    /// </summary>
    public bool IsNewFriendRequest()
    {
        return mFriendInfoList[(int)FriendType.FT_PERMIT].Count > 0;
    }

    // Highest level first, then by name; FT_MAX sorts every list.
    public void SortFriendList(FriendType type)
    {
        if (type >= FriendType.FT_MAX)
        {
            for (int i = 0; i < (int)FriendType.FT_MAX; ++i) SortFriendList((FriendType)i);
            return;
        }
        List<JsonStruct.SimpleFriendInfo> sorted = mSortedFriendInfoList[(int)type];
        sorted.Clear();
        sorted.AddRange(mFriendInfoList[(int)type].Values);
        // Example: levels 30 and 25 put 30 first. At equal levels the ordinal compare puts "Bob"
        // before "abe", because uppercase character codes are lower.
        sorted.Sort((a, b) => a.avatarlevel != b.avatarlevel ? b.avatarlevel.CompareTo(a.avatarlevel) : string.CompareOrdinal(a.nickname, b.nickname));
    }

    #endregion

    #region Requests

    // The player's own list: friends, requests waiting for this player's answer and sent requests.
    public void RequestSimpleGameFriendList(bool bReset)
    {
        StartCoroutine(JsProtocol.Request(JsContents.JS_SIMPLE_FRIENDS, Body(), result =>
        {
            // The three own-list types are refilled together from one answer, so none keeps
            // entries from an earlier reply.
            ClearAllData(FriendType.FT_GAME);
            ClearAllData(FriendType.FT_PERMIT);
            ClearAllData(FriendType.FT_REQUEST);
            foreach (JsonStruct.SimpleFriendInfo info in ParseFriends(result))
            {
                switch ((FriendState)info.state)
                {
                    case FriendState.FRIEND: AddFriend(FriendType.FT_GAME, info); break;
                    case FriendState.PERMIT: AddFriend(FriendType.FT_PERMIT, info); break;
                    // Any state other than PERMIT and FRIEND, not only REQUEST, goes into the
                    // sent-request list.
                    default: AddFriend(FriendType.FT_REQUEST, info); break;
                }
            }
            SortFriendList(FriendType.FT_GAME);
            SortFriendList(FriendType.FT_PERMIT);
            SortFriendList(FriendType.FT_REQUEST);
            if (CBL_Response_Game_Permit != null) CBL_Response_Game_Permit(bReset);
        }));
    }

    public void RequestSimpleRandomFriendList(bool bReset)
    {
        StartCoroutine(JsProtocol.Request(JsContents.JS_SIMPLE_RENDOMFRIENDS, Body(), result =>
        {
            ClearAllData(FriendType.FT_RECOMMEND);
            foreach (JsonStruct.SimpleFriendInfo info in ParseFriends(result))
            {
                // Skips the player and current friends as FT_GAME was last loaded, so refreshing
                // the own list first keeps this filter current.
                if (info.playerid != my_player_id && !IsFriend(FriendType.FT_GAME, info.playerid)) AddFriend(FriendType.FT_RECOMMEND, info);
            }
            SortFriendList(FriendType.FT_RECOMMEND);
            if (CB_Response_Random_Friend != null) CB_Response_Random_Friend(bReset);
        }));
    }

    public void RequestSimpleGameFriendFind(string nick_name)
    {
        Dictionary<string, object> body = Body();
        body.Add("nickname", nick_name);
        StartCoroutine(JsProtocol.Request(JsContents.JS_SIMPLE_FINDFRIEND, body, result =>
        {
            ClearAllData(FriendType.FT_FIND);
            foreach (JsonStruct.SimpleFriendInfo info in ParseFriends(result)) AddFriend(FriendType.FT_FIND, info);
            SortFriendList(FriendType.FT_FIND);
            // Always reports a reset, unlike the other requests.
            if (CB_Response_Find_Friend != null) CB_Response_Find_Friend(true);
        }));
    }

    // Asks which of the social provider's friends play the game; the answer comes to
    // ParseSocialFriendList.
    public void RequestSocialFriendList(Enum.eAUTHTYPE social_type, bool bReset)
    {
        MgSocial social = SingletonBase<GameDataMng>.Inst.mSocialMng.GetSocial(social_type);
        // When there is no such provider, no request is sent and no callback fires.
        if (social == null) return;
        m_SocialType = social_type;
        List<string> accounts = new List<string>();
        foreach (MgSocialMng.SocialFriendBaseInfo friend in social.mSocialFriendInfoList) accounts.Add(friend._AccountID);
        Dictionary<string, object> body = Body();
        body.Add("authtype", (int)social_type);
        body.Add("accounts", accounts);
        // No response callback is passed here, unlike the other requests.
        StartCoroutine(JsProtocol.RequestSocialFriendList(body));
    }

    public void ParseSocialFriendList(string text)
    {
        MgSocial social = SingletonBase<GameDataMng>.Inst.mSocialMng.GetSocial(m_SocialType);
        if (social != null)
        {
            // The provider's list is emptied and rebuilt from the server's answer, so only
            // accounts in this answer remain.
            social.RemoveAllFriends();
            foreach (JsonStruct.SimpleFriendInfo info in ParseFriends(text))
            {
                // Matched by account id so the provider's display name and picture url are copied
                // onto the game entry; unmatched entries keep their own.
                MgSocialMng.SocialFriendBaseInfo friend = social.mSocialFriendInfoList.Find(f => f._AccountID == info.account);
                if (friend != null)
                {
                    info.name = friend._name;
                    info.tex_url = friend._tex_url;
                }
                social.AddFriend(info);
            }
        }
        // Fires even when the provider was not found.
        if (CB_Response_Social_Friend != null) CB_Response_Social_Friend(true);
    }

    // Social accounts this player has invited.
    public void SocialInvitedInfo()
    {
        StartCoroutine(JsProtocol.Request(JsContents.JS_INVITES, Body(), result =>
        {
            JsonStruct.InviteRequestSocialFriend invites = JsonConvert.DeserializeObject<JsonStruct.InviteRequestSocialFriend>((string)result);
            // The list is replaced whole, so a missing invites field leaves it empty.
            mSocialInvites.Clear();
            if (invites != null && invites.invites != null) mSocialInvites.AddRange(invites.invites);
        }));
    }

    public void ResurltSocialRequest(object result)
    {
        // A positive returncode refreshes the invite list; otherwise the list stays as it is.
        if (JsProtocol.JsReturn((string)result).returncode > 0) SocialInvitedInfo();
    }

    #endregion
}
