/*
 * Fills one guild's panel on the guild war start screen from an st_info. It shows the name and
 * mark, finished over maximum members, the battle score, the win/draw/lose record, and the
 * remaining guild score as text and as a bar. The join count and daily score are shown only when
 * bViewJoinCount is set.
 */
using UnityEngine;

/// <summary>
/// One side of the guild war start screen: guild name and mark, record, scores and finished members.
/// </summary>
public class UIGuildWarStart_Guildvs : MonoBehaviour
{
	/// <summary>
	/// A plain data holder filled by the caller; the strings start empty, so a partly filled info
	/// shows blank labels.
	/// </summary>
	public class st_info
	{
		public bool bViewJoinCount;
		public int joinCount;
		public string strguildName = string.Empty;
		public string strguildMark = string.Empty;
		public uint maxMeberNum;
		public uint finishMemberNum;
		public uint guildBattleScore;
		public uint battleRecord_Win;
		public uint battleRecord_Draw;
		public uint battleRecord_Lose;
		public uint remainGuildScore;
		public uint maxGuildScore;
		public uint guildDailyMyScore;
	}

	public UILabel txt_guild_name;
	public UISprite img_guild_mark;
	public UILabel txt_member;
	public UILabel txt_battle_score;
	public UILabel txt_record;
	public UILabel txt_guild_score;
	public UIProgressBar prg_guild_score;
	public UILabel txt_join_count;
	public UILabel txt_daily_score;

	public void setInfo(st_info info)
	{
		if (info == null)
			return;
		if (txt_guild_name)
			txt_guild_name.text = info.strguildName;
		if (img_guild_mark)
			img_guild_mark.spriteName = info.strguildMark;
		if (txt_member)
			txt_member.text = StringMng.Format("{0}/{1}", info.finishMemberNum, info.maxMeberNum);
		if (txt_battle_score)
			txt_battle_score.text = info.guildBattleScore.ToString();
		// The localized GuildwarRecord format receives win, draw and lose as arguments 0, 1 and 2.
		if (txt_record)
			txt_record.text = StringMng.Format(I2.Loc.ScriptLocalization.Get("GuildwarRecord", false, true), info.battleRecord_Win, info.battleRecord_Draw, info.battleRecord_Lose);
		if (txt_guild_score)
			txt_guild_score.text = StringMng.Format("{0}/{1}", info.remainGuildScore, info.maxGuildScore);
		// The fill is remaining over maximum, so 30 of 120 gives 0.25; a maximum of 0 gives an
		// empty bar and no division.
		if (prg_guild_score)
			prg_guild_score.value = info.maxGuildScore > 0 ? (float)info.remainGuildScore / info.maxGuildScore : 0f;
		if (txt_join_count)
		{
			// The join count and the daily score are both shown or hidden by the same flag.
			txt_join_count.gameObject.SetActive(info.bViewJoinCount);
			txt_join_count.text = info.joinCount.ToString();
		}
		if (txt_daily_score)
		{
			txt_daily_score.gameObject.SetActive(info.bViewJoinCount);
			txt_daily_score.text = info.guildDailyMyScore.ToString();
		}
	}
}
