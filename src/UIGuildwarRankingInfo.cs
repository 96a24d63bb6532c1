/*
 * Fills one row of a scrolling guild-war ranking table, either a member row or a guild row from
 * the weekly or monthly list. Awake hooks UpdateReuseItem into the sibling UIReuseItem, which
 * passes the owning table and a row index. RankingType decides whether setGuildMember or setGuild
 * reads its list from GameDataMng's guild-war manager, writes the list size back to the table and
 * fills the widgets. The row keeps the shown member record or guild id so OnClickVisit can open
 * that user's lobby or request the guild's details.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;
using JalbeRix;

public class UIGuildwarRankingInfo : MonoBehaviour
{
	[SerializeField]public UISprite ui_icon;
	[SerializeField]public UISprite ui_Ranking;
	[SerializeField]public UISprite ui_home;

	[SerializeField]public UILabel txt_name;
	[SerializeField]public UILabel txt_lv;
	[SerializeField]public UILabel txt_Ranking;
	[SerializeField]public UILabel txt_point;
	[SerializeField]public UILabel txt_point_up;
	[SerializeField]public UILabel txt_gm;
	
	[SerializeField]
	public UIReuseTable ui_reuse_table;
	
	/// <summary>
	/// Last member record shown; OnClickVisit reads its nickname and player id from here.
	/// </summary>
	public JsonStruct.guildwarRank_Memberinfo memberInfo = null;
	
	public enum eRankingType
	{
		eRankingType_None,
		eRankingType_Member,
		eRankingType_Guild_Week,
		eRankingType_Guild_Month,
	}

	public eRankingType RankingType;
	

	void Awake()
	{
		// Only rows carrying a UIReuseItem are wired up; otherwise UpdateReuseItem has to be
		// called directly.
		UIReuseItem reuse_item = this.GetComponent<UIReuseItem>();
		if (reuse_item != null) {
			reuse_item._UpdateReuseItem = UpdateReuseItem;
		}
	}
		
	/// <summary>
	/// The argument must be a list with the UIReuseTable first and the boxed int row index second;
	/// any other shape makes the casts throw.
	/// </summary>
	public void UpdateReuseItem(object arg)
	{
		List<object> list = (List<object>)arg;
		ui_reuse_table = (UIReuseTable)list[0];
		int index = (int)list[1];
		
		if (RankingType == eRankingType.eRankingType_Member)
		{
			setGuildMember(index);
		}
		else if (RankingType == eRankingType.eRankingType_Guild_Week ||
		         RankingType == eRankingType.eRankingType_Guild_Month)
		{
			setGuild(index,RankingType);
		}
	}
	
	 int   Guildid;
	public void setGuild(int index, eRankingType RankingType)
	{
		// A RankingType other than week or month leaves the list null, so nothing is updated.
		List<JsonStruct.guildwarRank_Guildinfo> ranktype=null;
	
		if(RankingType == eRankingType.eRankingType_Guild_Week)
			ranktype = SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.rank_Guild_Week;
		
		else if(RankingType == eRankingType.eRankingType_Guild_Month)
			ranktype = SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.rank_Guild_Month;
			
		
		
		if (ranktype != null)
		{
			int count = ranktype.Count;
			// valuecount is rewritten on every row update, so the table follows a list that grew
			// or shrank; an empty list sets it to zero and fills nothing.
			ui_reuse_table.valuecount = count;
		
			if (count > 0) 
			{
				if (index < 0 || index >= count) 
				{
		
					return;
				}
				JsonStruct.guildwarRank_Guildinfo info = ranktype[index];
				SetGuildUI(info);
			}
				
			
		}
	}
	public void SetGuildUI(JsonStruct.guildwarRank_Guildinfo _info)
	{
		if (_info == null) 
		{
			return;
		}
		
		if (ui_icon != null) 
		{
			ui_icon.spriteName =  _info.mark;		
		}
		if (txt_name) 
		{
			txt_name.text = _info.name;
		}
		
		if (ui_Ranking) 
		{
			// Ranks below 4 use a medal sprite instead of text: rank 0 clears the sprite, and
			// ranks 1 to 3 give "UI_pvp_21" to "UI_pvp_23", e.g. rank 2 gives 20+2 = "UI_pvp_22".
			if (_info.guildwarrank < 4) 
			{
				NGUITools.SetActive(ui_Ranking.gameObject, true);
				
				if (txt_Ranking) 
				{
					NGUITools.SetActive(txt_Ranking.gameObject, false);
				}
				
				if (_info.guildwarrank == 0)
				{
					ui_Ranking.spriteName= null;
				}
				else
				{
					ui_Ranking.spriteName = "UI_pvp_" + (20+_info.guildwarrank);
				}
			}
			else 
			{
				if (txt_Ranking) 
				{
					txt_Ranking.text =
						string.Format(ScriptLocalization.Get("nRank"),
						              _info.guildwarrank);	
				}				
				NGUITools.SetActive(ui_Ranking.gameObject, false);
				if (txt_Ranking) 
				{
					NGUITools.SetActive(txt_Ranking.gameObject, true);
					txt_Ranking.text = StringMng.Format(ScriptLocalization.Get("nRank"), _info.guildwarrank);
				}
			}
			
			
		}
		
		if (txt_point) 
		{
			txt_point.text = string.Format(ScriptLocalization.Get("nHornor"),_info.guildwartotalpoint);		
			
		}
		
		if (txt_gm) 
		{	
			txt_gm.text = string.Empty;
		}
		
			
		Guildid = (int)_info.guildid;
	}
	
	/// <summary>
	/// Sends the guild id kept by the last SetGuildUI call; before any guild row is filled the
	/// field is still 0.
	/// </summary>
	public void findGuildInfo()
	{
	Dictionary<string,object> args = new Dictionary<string,object>();
	args.Add("guildid",Guildid);	
	StartCoroutine(JsProtocol.RequestClickGuildwar_findGuild(args));
	}
	
	public void setGuildMember( int index)
	{
		// With no manager or no member list the row and valuecount are left as they were.
		if ((SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng != null)
			&&  (SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.rank_Member != null))
		{
			int count = SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.rank_Member.Count;
			
			ui_reuse_table.valuecount = count;
			
			if (count > 0) 
			{
				if (index < 0 || index >= count) 
				{
					return;
				}
				
				JsonStruct.guildwarRank_Memberinfo info = SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.rank_Member[index];
				if (memberInfo != info) 
				{
					memberInfo = info;
				}
				
				SetMemberUI(memberInfo);
			}
			
		}
	}
	
   public void SetMemberUI(JsonStruct.guildwarRank_Memberinfo _info)
	{
		
		
		if (_info == null) 
		{
			return;
		}
		
		memberInfo = _info;
		
		
		_TABLE_CREATURE creature = null;
		_TABLE_ICON icon = null;
				
		// The avatar icon takes two lookups, avatarid to a creature row and then its icon index to
		// an icon row whose atlas path gets ".prefab" appended; if either lookup fails the icon
		// keeps its previous sprite.
		if (TableManager.Inst.m_TABLE_CREATURE.TryGetValue(_info.avatarid, out creature)) 
		{	
			if (TableManager.Inst.m_TABLE_ICON.TryGetValue(creature.dwIcon_index, out icon)) 
			{
				if (ui_icon != null) 
				{
					ui_icon.atlas = SingletonBase<ResourceManager>.Inst.Load<UIAtlas>(icon.szatlaspath + ".prefab");
					ui_icon.spriteName =  icon.name;	
				}
			}
			
		}
		if (txt_lv) 
		{
			txt_lv.text = StringMng.GetLevelString(_info.avatarlevel);		
		}
		if (txt_gm) 
		{
			txt_gm.text = string.Empty;	
		}
				
		if (txt_name) 
		{
			txt_name.text = _info.nickname;
		}
		
		// txt_point shows todaypoint and txt_point_up shows arenapoint, both through the "nHornor"
		// format.
		if (txt_point) 
		{
			txt_point.text = string.Format(ScriptLocalization.Get("nHornor"),_info.todaypoint);		
		}

		if (txt_point_up) 
		{
			txt_point_up.text = string.Format(ScriptLocalization.Get("nHornor"),_info.arenapoint);		
		}
	}
	
	
	/// <summary>
	/// Member rows open the other user's lobby; weekly and monthly guild rows request the guild by
	/// its stored id.
	/// </summary>
	public void OnClickVisit()
	{
		switch (RankingType)
		{
		case eRankingType.eRankingType_Member:
			SingletonBase<UIMng>.Inst.OtherUserLobby(ScriptLocalization.Get("VisitGuildUser"), memberInfo.nickname, memberInfo.playerid);
			break;
		case eRankingType.eRankingType_Guild_Week:
		case eRankingType.eRankingType_Guild_Month:
		
			findGuildInfo();
		    break;	
		}
	}
}
