/*
 * Shows the guild being visited, or else the player's own, and works out the viewer's grade. A
 * grade passed with a visit wins; otherwise the grade comes from the player's own membership.
 * Disabling clears the selection, so the next open returns to the player's guild.
 */
using UnityEngine;

/// <summary>
/// Guild page: the guild being visited or the player's own; the master's controls show for the master only.
/// </summary>
public class UIGuild : UIBase
{
	public enum GuildGrade
	{
		NONE,
		MEMBER,
		MASTER,
	}

	public UILabel txt_name;
	public UISprite img_mark;
	public UILabel txt_level;
	public UILabel txt_notice;
	public UILabel txt_member_count;
	public GameObject obj_master;

	public GuildGrade grade { get; private set; }

	void Awake()
	{
		m_UIID = UIMng.UIID.GUILD;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		Refresh();
	}

	public void Refresh()
	{
		GuildInfoMng mng = SingletonBase<GameDataMng>.Inst.mGuildInfoMng;
		UILobbyTop top = SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
		// guild_visit_grade is a System.Enum; only a GuildGrade value is used, and any other value
		// or null falls back to membership.
		if (top && top.guild_visit_grade is GuildGrade)
			grade = (GuildGrade)top.guild_visit_grade;
		else
			grade = mng.isGuildMaster() ? GuildGrade.MASTER : (mng.isGuildMember() ? GuildGrade.MEMBER : GuildGrade.NONE);
		JsonStruct.GuildInfo info = mng.mSelectGuildInfo != null ? mng.mSelectGuildInfo : mng.mMyGuildInfo;
		if (txt_name)
			txt_name.text = info == null ? string.Empty : info.name;
		if (img_mark)
			img_mark.spriteName = info == null ? string.Empty : info.mark;
		if (txt_level)
			txt_level.text = info == null ? string.Empty : StringMng.GetLevelString(info.level);
		if (txt_notice)
			txt_notice.text = info == null ? string.Empty : info.notice;
		if (txt_member_count)
			txt_member_count.text = info == null ? string.Empty : info.membercount.ToString();
		if (obj_master)
			obj_master.SetActive(grade == GuildGrade.MASTER && info == mng.mMyGuildInfo);
	}

	protected override void OnDisable()
	{
		// Checks Get first so that GameDataMng is not touched once it no longer exists.
		if (SingletonBase<GameDataMng>.Get != null)
			SingletonBase<GameDataMng>.Inst.mGuildInfoMng.mSelectGuildInfo = null;
		base.OnDisable();
	}

	public void OnClickSearch()
	{
		SingletonBase<UIMng>.Inst.OpenUI<UIGuildSearch>(UIMng.UIID.GUILD_SEARCH, true, true);
	}
}
