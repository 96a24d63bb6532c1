/*
 * Fills the stage information panel for one stage table index and turns its buttons into game
 * starts. Set calls SetUI, which reads the stage table row, the player's saved stage data and
 * related tables into labels and icons, then asynchronously requests rank data. stage_table_index
 * is the shared state that async callbacks compare against, so replies for a stage no longer shown
 * are dropped. The start handlers store that index in GameDataMng first. Depending on the stage's
 * menu type, they then open the item shop, send a start packet through OnFastGameStart, or send a
 * match request.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class UINewStageInfo : MonoBehaviour
{
	/// <summary>
	/// Stage indices come in tiers of this size, and SetUI derives the same zone in each tier with
	/// modulo. For example, index 50 gives zone 8, master stage 50 and hell stage 92.
	/// </summary>
	const int STAGE_MAX = 42;

	public UILabel txt_normal_ticket;
	public UILabel txt_export_ticket;
	public UILabel txt_hell_ticket;
	public UILabel txt_ticket;
	public UILabelLocalization txt_zone;
	public UILabelLocalization txt_stage;
	public UILabelLocalization txt_comment;
	public UILabel txt_auto_match_price;
	public UILabel[] txt_item_name;
	public UILabel[] txt_creature_name;
	public UIIcon icon_ticket;
	public UIIcon[] icon_item;
	public UIIcon[] icon_creature;
	public UISprite img_back;
	public UISprite img_boss_icon;
	public UISprite SummaryBossIcon;
	public UISpriteAnimation img_ani_boss_icon;
	public UISpriteAnimation SummaryBossAnima;
	public UILabel txt_rec_level;
	public UILabelLocalization txt_boss_name;
	public UILabelLocalization txt_boss_comment;
	public UILabelLocalization SummaryBossName;
	public UILabel txt_clear_count;
	public UILabelLocalization txt_clear_time;
	public UILabel txt_enter_count;
	public UIButton btn_fast_start;
	public UIStageRankInfo ui_stage_rank_info;
	public UICountActiver ui_count_activer;
	public GameObject DetailView;
	public GameObject SummaryView;
	public UILimit ui_limit;		// 입장제한

	/// <summary>
	/// Atlas path and name prefix of the latest SetImageAnimation request. Its load callback
	/// ignores results when these no longer match its own stage row.
	/// </summary>
	string img_atlas_path;
	string img_name_prefix;

	public int stage_table_index { get; private set; }

	/// <summary>
	/// GameDataStruct._PLAYER_DATA
	/// </summary>
	public int SortByClearTime(GameDataStruct._PLAYER_DATA a, GameDataStruct._PLAYER_DATA b)
	{
		// Sorts ascending by clear time on the currently shown stage. Both players must hold saved
		// data under stage_table_index.
		return a.cur_stage_datas[stage_table_index].nClearTime.CompareTo(b.cur_stage_datas[stage_table_index].nClearTime);
	}

	public void Set(int _stage_table_index, bool _detail_view_active)
	{
		// SetUI runs first, so stage_table_index already holds the new index when the rank request
		// and its callback use it.
		SetUI(_stage_table_index, _detail_view_active);

		// info
		if(ui_stage_rank_info) {
			// Clears the previous stage's rank while the request is in flight.
			SetRank(null);
			StartCoroutine(SingletonBase<GameDataMng>.Inst.GetStageRankInfo(stage_table_index, (int)SingletonBase<GameDataMng>.Inst.cur_player_id, SingletonBase<GameDataMng>.Inst.cur_avatar_serial, (JsonStruct.StageDatas _stages) => {
				// this == null is Unity's check for a destroyed component. The stageid test drops
				// a reply that arrives after another stage was selected.
				if(this == null || _stages == null || _stages.stageid != stage_table_index) {
					return;
				}
				SetRank(_stages.data);
			}));
		}
	}

	public void SetUI(int _stage_table_index, bool detail_view_active)
	{
		stage_table_index = _stage_table_index;

		// The views are switched before the table lookup. An unknown index therefore still flips
		// them, but leaves every other widget with the previous stage's values.
		if(DetailView != null) {
			DetailView.SetActive(detail_view_active);
		}
		if(SummaryView != null) {
			SummaryView.SetActive(!detail_view_active);
		}

		var stage = TableManager.Inst.m_TABLE_STAGE.Find(stage_table_index);
		if(stage == null) return;

		int zone = stage_table_index % STAGE_MAX;
		int master_stage = zone + STAGE_MAX;
		int hell_stage = zone + STAGE_MAX*2;

		var variable_clear_stage = TableManager.Inst.m_TABLE_STAGE.Find(zone);
		var master_stage_data = TableManager.Inst.m_TABLE_STAGE.Find(master_stage);
		var hell_stage_data = TableManager.Inst.m_TABLE_STAGE.Find(hell_stage);

		uint ticket_count = stage.GetTicketCount(true);

		// A tier that has no table row shows a count of 0.
		uint variable_clear_stage_ticket_count = variable_clear_stage == null ? 0 : variable_clear_stage.GetTicketCount(true);
		uint master_stage_ticket_count = master_stage_data == null ? 0 : master_stage_data.GetTicketCount(true);
		uint hell_stage_ticket_count = hell_stage_data == null ? 0 : hell_stage_data.GetTicketCount(true);

		if (txt_normal_ticket) txt_normal_ticket.text = StringMng.GetXCountString( variable_clear_stage_ticket_count);
		if (txt_export_ticket) txt_export_ticket.text = StringMng.GetXCountString( master_stage_ticket_count);
		if (txt_hell_ticket) txt_hell_ticket.text = StringMng.GetXCountString( hell_stage_ticket_count);
		if(txt_ticket) txt_ticket.text = StringMng.GetXCountString(ticket_count);
		if(txt_zone) txt_zone.Set(stage.szZonename);
		if(txt_stage) txt_stage.Set(stage.szStageName);
		if(txt_comment) {
			// Emptiness is tested on the localized text, not on the key, so a key without a
			// translation blanks the comment.
			if(StringMng.IsEmpty(I2.Loc.ScriptLocalization.Get(stage.szComment))) {
				txt_comment.Set(string.Empty, false);
			}
			else {
				txt_comment.Set(stage.szComment);
			}
		}
		if(txt_auto_match_price) {
			txt_auto_match_price.text = stage.dwAutoMatchPrice.ToString();
			txt_auto_match_price.gameObject.SetActive(stage.dwAutoMatchPrice != 0);
		}
		// The icon index is offset by the ticket count; for example, a count of 2 gives 1200007.
		if(icon_ticket) icon_ticket.SetTextureFromIconIndex(1200006 + ticket_count - 1);

		// set item
		List<uint> item_list = new List<uint>();
		var cur_avatar_class = SingletonBase<GameDataMng>.Inst.cur_avatar_class;
		// At most the first 18 item entries are examined, and items restricted to another class
		// are skipped. For example, entries A (class 0), B (other class) and C (own class) give
		// the list [A, C], and the slots fill without gaps.
		for(int i = 0; i < 18; ++i) {
			if(i >= stage.dwItem_index.Length) {
				break;
			}
			var table_item = TableManager.Inst.m_TABLE_ITEM.Find(stage.dwItem_index[i]);
			if(table_item != null
				&& (table_item.dwReqClass == 0 || table_item.dwReqClass == cur_avatar_class)) {
				item_list.Add(stage.dwItem_index[i]);
			}
		}
		
		int text_num = Mathf.Min(item_list.Count, icon_item.Length);
		for(int i = 0; i < text_num; ++i) {
			var icon = icon_item[i];
			if(icon != null) {
				icon.SetTextureFromItemIndex(item_list[i]);
			} 
		}

		text_num = Mathf.Min(item_list.Count, txt_item_name.Length);
		for(int i = 0; i < text_num; ++i) {
			var txt = txt_item_name[i];
			if(txt != null) {
				txt.text = _TABLE_ITEM.GetName(item_list[i], true);
			}
		}

		// Slots past the filtered list are reset; otherwise icons and names from a previously
		// shown stage would stay visible.
		for(int i = item_list.Count; i < icon_item.Length; ++i) {
			if(icon_item[i] != null) {
				icon_item[i].Init(true);
			}
		}
		for(int i = item_list.Count; i < txt_item_name.Length; ++i) {
			if(txt_item_name[i] != null) {
				txt_item_name[i].text = string.Empty;
			}
		}
		
		// set creature
		text_num = Mathf.Min(icon_creature.Length, 7);
		// Creature slots are capped at 7 and read dwCreature_index by slot number, so that array
		// needs an entry for every filled slot.
		for(int i = 0; i < text_num; ++i) {
			var icon = icon_creature[i];
			if(icon != null) {
				icon.SetTextureFromCreatureIndex(stage.dwCreature_index[i]);
			}
		}
		
		text_num = Mathf.Min(txt_creature_name.Length, 7);
		for(int i = 0; i < text_num; ++i) {
			var txt = txt_creature_name[i];
			if(txt != null) {
				txt.text = _TABLE_CREATURE.GetName(stage.dwCreature_index[i]);
			}
		}

		// IsValidBackImage is handed over so the back image code can check that the stage it
		// loaded for is still the one shown.
		UINewStageList.SetBackImage(stage, img_back, IsValidBackImage);
		
		SetImageAnimation(stage, img_boss_icon, img_ani_boss_icon);
		SetImageAnimation(stage, SummaryBossIcon, SummaryBossAnima);
		
		var table_creature = TableManager.Inst.m_TABLE_CREATURE.Find(stage.dwBos_creature);
		if(table_creature != null) {
			if(txt_rec_level) txt_rec_level.text = table_creature.dwLevel_Max.ToString();
			if(txt_boss_name) txt_boss_name.Set(table_creature.szName);
			if(txt_boss_comment) txt_boss_comment.Set(table_creature.szComment);
			if(SummaryBossName) SummaryBossName.Set(table_creature.szName);
		}
		
		JalbeRix.Struct._STAGE_DATA stage_data = null;
		// Saved data is used only when user data exists and the stage has an entry. Otherwise a
		// clear count of 0 and an empty time are shown.
		if(SingletonBase<GameDataMng>.Inst.cur_player.user_data != null
		&& SingletonBase<GameDataMng>.Inst.cur_stage_datas != null
		&& SingletonBase<GameDataMng>.Inst.cur_stage_datas.ContainsKey(stage_table_index)) {
			stage_data = SingletonBase<GameDataMng>.Inst.cur_stage_datas[stage_table_index];
		}
		// Challenge stages hide the clear count.
		if(txt_clear_count) txt_clear_count.gameObject.SetActive(!_TABLE_STAGE.IsChallengeStage((uint)_stage_table_index));
		
		if(stage_data != null) {
			if(txt_clear_count) txt_clear_count.text = stage_data.nClearCount.ToString();
			if(txt_clear_time) txt_clear_time.Set(StringMng.GetTimeLocalization(stage_data.nClearTime));
		}
		else {
			if(txt_clear_count) txt_clear_count.text = "0";
			if(txt_clear_time) txt_clear_time.Set(string.Empty);
		}
		
		if (ui_limit)
		{
			ui_limit.stage_table_index = stage_table_index;
			ui_limit.Init();
		}

		SetEnterCount();
		
		// 입장횟수
		if(stage.dwEnterLimit > 0) {
			// For stages with an entry limit, the current count is requested from the server.
			// SetEnterCount above shows the value already held locally.
			SingletonBase<SocketMng>.Inst.PacketManager.Send_Event_Stage_Data(stage_table_index);
		}

		// Toggling active off and on makes Unity call OnDisable and OnEnable on this object and
		// its active children, so components that refresh in OnEnable rerun with the new data.
		gameObject.SetActive(false);
		gameObject.SetActive(true);
	}

	bool IsValidBackImage(uint _stage_table_index) {
		// True only while the given index is still the one shown.
		return stage_table_index == _stage_table_index;
	}

	public void SetEnterCount()
	{
		// Reads stage_table_index, so it reflects the stage set by the last SetUI.
		if (txt_enter_count)
			txt_enter_count.text = SingletonBase<GameDataMng>.Inst.cur_player.GetEventStageCount(stage_table_index);
	}

	void SetImageAnimation(_TABLE_STAGE tb_stage, UISprite img_boss, UISpriteAnimation img_ani) {
		if(img_boss) {
			// The old boss sprite is cleared first so it doesn't show while the new atlas loads.
			img_boss.atlas = null;
			img_boss.spriteName = null;
		}
		if(tb_stage != null) {
			img_atlas_path = tb_stage.szAtlasPath;
			img_name_prefix = tb_stage.szNamePrefix;
			SingletonBase<ResourceManager>.Inst.LoadAsync(StringMng.Format("{0}.prefab", tb_stage.szAtlasPath),
				(Object result) => {
				if(this == null) return;
				// A later call with a different row has overwritten the fields, so this result is
				// stale and is dropped.
				if(img_atlas_path != tb_stage.szAtlasPath
				|| img_name_prefix != tb_stage.szNamePrefix) {
					return;
				}
				if(result != null) {
					GameObject prefab = result as GameObject;
					var atlas = prefab.GetComponent<UIAtlas>();
					if(img_boss) {
						img_boss.atlas = atlas;
					}
					if(img_ani) {
						img_ani.framesPerSecond = (int)tb_stage.dwFrameRate;
						img_ani.namePrefix = img_name_prefix;
						// Reset and rebuild pick up the new prefix and frame rate, and the
						// off-and-on toggle reruns the animation's OnDisable and OnEnable.
						img_ani.Reset();
						img_ani.RebuildSpriteList();
						img_ani.gameObject.SetActive(false);
						img_ani.gameObject.SetActive(true);
					}
				}
			}, 5000L);
		}
	}

	public void SetRank(List<JsonStruct.StageData> stages)
	{
		if(ui_stage_rank_info) {
			// A null or empty list clears the display. Otherwise the first non-null entry is
			// shown, and a list holding only nulls leaves the display unchanged.
			if(stages == null || stages.Count == 0) {
				ui_stage_rank_info.Set(null);
			}
			else {
				for(int i = 0; i < stages.Count; i++) {
					if(stages[i] != null) {
						ui_stage_rank_info.Set(stages[i]);
						break;
					}
				}
			}
		}
	}

	public void OnClickRank()
	{
		// Fetches fresh rank data on each click and opens the rank window with the full list,
		// using the same stale-reply checks as Set.
		StartCoroutine(SingletonBase<GameDataMng>.Inst.GetStageRankInfo(stage_table_index, (int)SingletonBase<GameDataMng>.Inst.cur_player_id, SingletonBase<GameDataMng>.Inst.cur_avatar_serial, (JsonStruct.StageDatas _stages) => {
			if(this == null || _stages == null || _stages.stageid != stage_table_index) {
				return;
			}
			var ui = SingletonBase<UIMng>.Inst.AddUI<UIStageRank>(UIMng.UIID.STAGE_RANK);
			if(ui) {
				ui.Set(_stages.data);
			}
		}));
	}

	public void OnClickStart()
	{
		if(!SingletonBase<UIMng>.Inst.Check_Game_Start(stage_table_index)) {
			return;
		}
		
		// The index is stored even if LOBBY_TOP is not open; in that case nothing else happens.
		SingletonBase<GameDataMng>.Inst.stage_table_index = (uint)stage_table_index;
		
		var ui = SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
		if(ui) {
			// Normal, normal-50 and challenge stages go to the item shop first. Every other type
			// sends a match request with 0 as its second argument.
			switch((UINewStageList.STAGE_MENU_LIST)UINewStageList.GetType(stage_table_index))
			{
			case UINewStageList.STAGE_MENU_LIST.NORMAL:
			case UINewStageList.STAGE_MENU_LIST.NORMAL50:
			case UINewStageList.STAGE_MENU_LIST.CHALLENGE:
				ui.ChangeLobbyState(UILobbyTop.LOBBY_STATE.GAME_ITEM_SHOP);
				var item_shop = SingletonBase<UIMng>.Inst.GetUI<UIGameItemShop>(UIMng.UIID.GAME_ITEM_SHOP);
				if(item_shop) {
					item_shop.SetStageView(GameDataMng.GAME_STATE.STAGE);
				}
				
				SingletonBase<GoogleAnalytics>.Inst.LogEvent(
					"전장시작", 
					"시작",
					SingletonBase<GameDataMng>.Inst.cur_avatar.nLevel.ToString(),
					1);
				break;
			default:
				SingletonBase<SocketMng>.Inst.PacketManager.Send_Multi_Play_Match((int)SingletonBase<GameDataMng>.Inst.stage_table_index, 0, 0);
				break;
			}
		}
	}

	public void OnClickFastStart()
	{
		if(!SingletonBase<UIMng>.Inst.Check_Game_Start(stage_table_index)) {
			return;
		}
		
		// Stored first because OnFastGameStart reads the index from GameDataMng, not from this
		// panel.
		SingletonBase<GameDataMng>.Inst.stage_table_index = (uint)stage_table_index;
		
		// Same split as OnClickStart, but the solo types skip the item shop, and other types send
		// the match request with 1 as its second argument.
		switch((UINewStageList.STAGE_MENU_LIST)UINewStageList.GetType((int)SingletonBase<GameDataMng>.Inst.stage_table_index))
		{
		case UINewStageList.STAGE_MENU_LIST.NORMAL:
		case UINewStageList.STAGE_MENU_LIST.NORMAL50:
		case UINewStageList.STAGE_MENU_LIST.CHALLENGE:
			OnFastGameStart();
			break;
		default:
			SingletonBase<SocketMng>.Inst.PacketManager.Send_Multi_Play_Match((int)SingletonBase<GameDataMng>.Inst.stage_table_index, 1, 0);
			SingletonBase<GoogleAnalytics>.Inst.LogEvent(
				"파티시작", 
				"빠른시작",
				SingletonBase<GameDataMng>.Inst.cur_avatar.nLevel.ToString(),
				1);
			break;
		}
	}
	
	public static void OnFastGameStart()
	{
		// Static, and reads the index from GameDataMng, so stage_table_index there must be set
		// before calling. Types other than the three solo ones do nothing.
		switch((UINewStageList.STAGE_MENU_LIST)UINewStageList.GetType((int)SingletonBase<GameDataMng>.Inst.stage_table_index))
		{
		case UINewStageList.STAGE_MENU_LIST.NORMAL:
		case UINewStageList.STAGE_MENU_LIST.NORMAL50:
		case UINewStageList.STAGE_MENU_LIST.CHALLENGE:
			SingletonBase<GameDataMng>.Inst.Init_UseUtility();
			
			// If the selected items cost more gold than the player has, the selection is cleared
			// and a message is shown. The start is still sent, with the cleared selection.
			if(!SingletonBase<UIMng>.Inst.CheckGold((int)SingletonBase<GameDataMng>.Inst.nUseUtilityGold)) { // 사용 템 가격 체크
				SingletonBase<GameDataMng>.Inst.Clear_UseUtility();
				SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(I2.Loc.ScriptLocalization.Get("NotEnoughGoldTitle"), I2.Loc.ScriptLocalization.Get("NotEnoughGoldRemoveItem"));
			}
			// Companion info is reset before its player_id is read for the start packet.
			SingletonBase<GameDataMng>.Inst.friend_companion_info.Init();
			
			SingletonBase<SocketMng>.Inst.PacketManager.Send_Game_Start(
				(int)SingletonBase<GameDataMng>.Inst.stage_table_index, 
				SingletonBase<GameDataMng>.Inst.nUseUtility,
				SingletonBase<GameDataMng>.Inst.friend_companion_info.player_id,
				0);

			SingletonBase<GoogleAnalytics>.Inst.LogEvent(
				"전장시작", 
				"빠른시작",
				SingletonBase<GameDataMng>.Inst.cur_avatar.nLevel.ToString(),
				1);
			break;
			
			default:
				break;
		}
	}

	public void OnClickInstantStageClear()
	{
		// Passes the current index to the opened instant-clear window; nothing happens if the
		// window fails to open.
		var ui = SingletonBase<UIMng>.Inst.OpenUI<UIInstantStageClear>(UIMng.UIID.INSTANT_STAGE_CLEAR, false, true);

		if (ui)
			ui.Set(stage_table_index);
	}
}
