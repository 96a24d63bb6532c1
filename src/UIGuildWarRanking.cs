using UnityEngine;

/// <summary>
/// Guild-war ranking: the guild's members, and the guilds of the week and of the month. Each list is a reuse table whose
/// rows (UIGuildwarRankingInfo) read GuildWarInfoMng's ranking by index.
/// </summary>
public class UIGuildWarRanking : UIBase
{
	const string ROW_PATH = "UI/Prefab/Lobby/Guildwar/UIGuildwarRankingInfo.prefab";
	const int ROW_COUNT = 10;

	public UIReuseTable table_member;
	public UIReuseTable table_guild_week;
	public UIReuseTable table_guild_month;

	void Awake()
	{
		m_UIID = UIMng.UIID.GUILDWAR_RANKING;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		GuildWarInfoMng info = SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng;
		Set(table_member, UIGuildwarRankingInfo.eRankingType.eRankingType_Member, info.rank_Member.Count);
		Set(table_guild_week, UIGuildwarRankingInfo.eRankingType.eRankingType_Guild_Week, info.rank_Guild_Week.Count);
		Set(table_guild_month, UIGuildwarRankingInfo.eRankingType.eRankingType_Guild_Month, info.rank_Guild_Month.Count);
	}

	// The rows a list shows at once come from the row prefab, each a reuse item before its Awake hooks it up.
	void Set(UIReuseTable table, UIGuildwarRankingInfo.eRankingType type, int count)
	{
		if (table == null)
			return;
		for (int i = table.transform.childCount; i < Mathf.Min(count, ROW_COUNT); ++i)
		{
			UIGuildwarRankingInfo row = UIMng.InstantiateUI<UIGuildwarRankingInfo>(ROW_PATH);
			row.RankingType = type;
			row.gameObject.AddComponent<UIReuseItem>();
			NGUITools.SetChild(table.gameObject, row.gameObject);
			row.gameObject.SetActive(true);
		}
		table.ResetChildren();
		table.valuecount = count;
		table.ResetPosition();
	}
}
