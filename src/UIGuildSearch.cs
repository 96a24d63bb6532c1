/*
 * Asks the server for a guild list: the recommended guilds on enable, or a name search when the
 * trimmed input is non-empty. The rows are then filled from the list GuildInfoMng keeps under that
 * search type. Tapping a row selects that guild, closes this list and opens its page through
 * UILobbyTop as a visit with grade NONE.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Guild list: the recommended guilds, or those whose name matches the input; a row opens that guild's page.
/// </summary>
public class UIGuildSearch : UIBase
{
	public enum SearchType
	{
		NORMAL_SEARCH,
		NAME_SEARCH,
	}

	public UIInput input_name;
	public UILabel[] txt_guilds;

	List<JsonStruct.GuildInfo> guilds = new List<JsonStruct.GuildInfo>();

	void Awake()
	{
		m_UIID = UIMng.UIID.GUILD_SEARCH;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		StartCoroutine(Search(SearchType.NORMAL_SEARCH, string.Empty));
	}

	public void OnClickSearch()
	{
		string name = input_name ? input_name.value.Trim() : string.Empty;
		StartCoroutine(Search(string.IsNullOrEmpty(name) ? SearchType.NORMAL_SEARCH : SearchType.NAME_SEARCH, name));
	}

	IEnumerator Search(SearchType type, string name)
	{
		Dictionary<string, object> body = new Dictionary<string, object>();
		body.Add("playerid", (uint)SingletonBase<GameDataMng>.Inst.cur_player_id);
		if (type == SearchType.NAME_SEARCH)
			body.Add("name", name);
		// Waits until the request coroutine ends; the reply is read from mGuildList by type, and a
		// missing entry leaves an empty list.
		yield return StartCoroutine(type == SearchType.NAME_SEARCH ? JsProtocol.RequestGuildSearchList(body) : JsProtocol.RequestGuildList(body));
		List<JsonStruct.GuildInfo> list;
		SingletonBase<GameDataMng>.Inst.mGuildInfoMng.mGuildList.TryGetValue(type, out list);
		guilds = list ?? new List<JsonStruct.GuildInfo>();
		if (txt_guilds == null)
			yield break;
		for (int i = 0; i < txt_guilds.Length; ++i)
		{
			if (txt_guilds[i] == null)
				continue;
			// Rows past the result count are hidden; the others show the guild name with its
			// member count.
			txt_guilds[i].gameObject.SetActive(i < guilds.Count);
			if (i < guilds.Count)
				txt_guilds[i].text = StringMng.Format("{0} ({1})", guilds[i].name, guilds[i].membercount);
		}
	}

	// The clicked row is one of txt_guilds.
	public void OnClickGuild(GameObject row)
	{
		int index = -1;
		for (int i = 0; txt_guilds != null && i < txt_guilds.Length; ++i)
			if (txt_guilds[i] && txt_guilds[i].gameObject == row)
				index = i;
		if (index < 0 || index >= guilds.Count)
			return;
		// Set before the visit, since the guild page reads mSelectGuildInfo when it refreshes.
		SingletonBase<GameDataMng>.Inst.mGuildInfoMng.mSelectGuildInfo = guilds[index];
		OnClickClose();
		UILobbyTop top = SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
		if (top)
			top.OnClickGuildVisit(UIGuild.GuildGrade.NONE);
		UIGuild ui_guild = SingletonBase<UIMng>.Inst.GetUI<UIGuild>(UIMng.UIID.GUILD);
		// An already open guild page is refreshed by hand, because its OnEnable will not run
		// again.
		if (ui_guild && ui_guild.gameObject.activeInHierarchy)
			ui_guild.Refresh();
	}
}
