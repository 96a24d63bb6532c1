/*
 * Drives the lobby's tab navigation and its top bar. ChangeLobbyState closes the current tab's
 * screen unless the next tab uses the same one, pushes the old state on a back stack and opens the
 * next screen. It also hides the lobby body for any state but LOBBY and sets the back button and
 * title. OnClickPrev pops that stack, but only after every On_ClickPrevPossible listener agrees.
 * The currency, ticket, name, level and VIP labels are rewritten from GameDataMng each frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class UILobbyTop : UIBase
{
	public enum LOBBY_STATE
	{
		NONE,
		LOBBY,
		STAGE_LIST,
		ARENA_LIST,
		ARENA_PVP,
		ARENA_TVT,
		ARENA_SIEGE_CUR,
		ARENA_SIEGE_ENEMY,
		INVENTORY,
		COMPOSE,
		EVOLUTION,
		WAKE,
		ITEM_MAKE,
		GAME_ITEM_SHOP,
		GAME_ITEM_SHOP_MULTI_PLAY,
		GUILD,
		GUILDWAR_START,
		GUILDWAR_SETTING,
		GUILDWARRANKING,
		MAIL_LIST,
		QUEST_LIST,
		SHOP,
		DAY_STAGE_LIST,
	}

	/// <summary>
	/// Receives the state being left and the state being entered.
	/// </summary>
	public delegate void LobbyStateHandler(LOBBY_STATE curr, LOBBY_STATE next);
	/// <summary>
	/// Returning false from any handler blocks the back step.
	/// </summary>
	public delegate bool ClickPrevPossibleHandler();

	public event LobbyStateHandler On_ChangeLobbyState;
	public event LobbyStateHandler On_ClickPrev;
	public event ClickPrevPossibleHandler On_ClickPrevPossible;

	// The screen that each lobby tab shows; a tab without a screen of its own keeps the lobby behind it.
	static readonly Dictionary<LOBBY_STATE, UIMng.UIID> state_screens = new Dictionary<LOBBY_STATE, UIMng.UIID>
	{
		{ LOBBY_STATE.STAGE_LIST, UIMng.UIID.STAGE_LIST },
		{ LOBBY_STATE.ARENA_LIST, UIMng.UIID.ARENA_LIST },
		{ LOBBY_STATE.ARENA_PVP, UIMng.UIID.ARENA_RANK_DETAIL },
		{ LOBBY_STATE.ARENA_TVT, UIMng.UIID.ARENA_RANK_DETAIL },
		{ LOBBY_STATE.ARENA_SIEGE_CUR, UIMng.UIID.SIEGE_SETTING },
		{ LOBBY_STATE.ARENA_SIEGE_ENEMY, UIMng.UIID.SIEGE_SETTING },
		{ LOBBY_STATE.INVENTORY, UIMng.UIID.INVENTORY },
		{ LOBBY_STATE.COMPOSE, UIMng.UIID.ENCHANT },
		{ LOBBY_STATE.EVOLUTION, UIMng.UIID.MONSTER_WAKE },
		{ LOBBY_STATE.WAKE, UIMng.UIID.MONSTER_WAKE },
		{ LOBBY_STATE.ITEM_MAKE, UIMng.UIID.ITEM_MAKE },
		{ LOBBY_STATE.GAME_ITEM_SHOP, UIMng.UIID.GAME_ITEM_SHOP },
		{ LOBBY_STATE.GAME_ITEM_SHOP_MULTI_PLAY, UIMng.UIID.GAME_ITEM_SHOP },
		{ LOBBY_STATE.GUILD, UIMng.UIID.GUILD },
		{ LOBBY_STATE.GUILDWAR_START, UIMng.UIID.GUILDWAR_START },
		{ LOBBY_STATE.GUILDWARRANKING, UIMng.UIID.GUILDWAR_RANKING },
		{ LOBBY_STATE.GUILDWAR_SETTING, UIMng.UIID.GUILDWAR_TEAM_SETTING },
		{ LOBBY_STATE.MAIL_LIST, UIMng.UIID.MAIL_LIST },
		{ LOBBY_STATE.QUEST_LIST, UIMng.UIID.QUEST },
		{ LOBBY_STATE.SHOP, UIMng.UIID.SHOP },
		{ LOBBY_STATE.DAY_STAGE_LIST, UIMng.UIID.DAY_STAGE_LIST },
	};

	/// <summary>
	/// curr is the state on screen; next is set at the start of a change, before the listeners run,
	/// so IsLobbyStateNext already answers for the new state during On_ChangeLobbyState.
	/// </summary>
	[HideInInspector] public LOBBY_STATE lobby_state_curr = LOBBY_STATE.LOBBY;
	[HideInInspector] public LOBBY_STATE lobby_state_next = LOBBY_STATE.LOBBY;
	/// <summary>
	/// Set only by OnClickGuildVisit; UIGuild uses it when it holds a UIGuild.GuildGrade.
	/// </summary>
	public System.Enum guild_visit_grade { get; private set; }

	public UIButton btn_prev;
	public UISprite img_gold;
	public UISprite img_cash;
	public UISprite img_jewel;
	public UISprite img_social;
	public UISprite img_ticket;
	public UILabel txt_gold;
	public UILabel txt_cash;
	public UILabel txt_jewel;
	public UILabel txt_social;
	public UILabel txt_ticket;
	public UILabel txt_ticket_time;
	public UILabel txt_nick_name;
	public UILabel txt_level;
	public UILabel txt_vip;
	public UILabel txt_title;
	public GameObject obj_right;
	public GameObject obj_jewel;

	/// <summary>
	/// Cleared on reaching LOBBY, so going back with an empty stack lands in the lobby.
	/// </summary>
	Stack<LOBBY_STATE> prev_states = new Stack<LOBBY_STATE>();

	void Awake()
	{
		m_UIID = UIMng.UIID.LOBBY_TOP;
	}

	protected override void Start()
	{
		base.Start();
		SetUserInfo();
		SetActiveJewel(false);
		// Shows the starting state without pushing history or raising events.
		ShowState(lobby_state_curr);
	}

	// The replies' handlers change the balances without telling the bar: it shows the player's current ones each frame.
	void LateUpdate()
	{
		SetUserInfo();
	}

	static UILobbyTop Find()
	{
		// Null when UIMng is gone or the bar is not loaded, so the static helpers then do nothing.
		return SingletonBase<UIMng>.Get != null ? SingletonBase<UIMng>.Get.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP) : null;
	}

	public static void OnClickLobbyTopUI(LOBBY_STATE state)
	{
		UILobbyTop top = Find();
		if (top)
			top.ChangeLobbyState(state);
	}

	public static void UpdateUserInfo()
	{
		UILobbyTop top = Find();
		if (top)
			top.SetUserInfo();
	}

	public void ChangeLobbyState(LOBBY_STATE next)
	{
		ChangeLobbyState(next, true);
	}

	void ChangeLobbyState(LOBBY_STATE next, bool keep_prev)
	{
		LOBBY_STATE curr = lobby_state_curr;
		lobby_state_next = next;
		if (On_ChangeLobbyState != null)
			On_ChangeLobbyState(curr, next);
		UIMng.UIID curr_id = GetScreen(curr);
		// Two states sharing a screen, such as ARENA_PVP and ARENA_TVT, leave it open instead of
		// closing it.
		if (curr_id != UIMng.UIID.NONE && curr_id != GetScreen(next))
			SingletonBase<UIMng>.Inst.CloseUI<UIBase>(curr_id);
		// Example: LOBBY, SHOP, then MAIL_LIST pushes LOBBY, then SHOP; going back pops SHOP and
		// pushes nothing, since keep_prev is false. Repeating the current state pushes nothing,
		// and NONE is never pushed.
		if (next == LOBBY_STATE.LOBBY)
			prev_states.Clear();
		else if (keep_prev && curr != next && curr != LOBBY_STATE.NONE)
			prev_states.Push(curr);
		lobby_state_curr = next;
		ShowState(next);
	}

	static UIMng.UIID GetScreen(LOBBY_STATE state)
	{
		UIMng.UIID id;
		// States without an entry, such as LOBBY and NONE, map to UIID.NONE, which means no screen
		// to open or close.
		return state_screens.TryGetValue(state, out id) ? id : UIMng.UIID.NONE;
	}

	void ShowState(LOBBY_STATE state)
	{
		UIMng.UIID id = GetScreen(state);
		if (id != UIMng.UIID.NONE)
			SingletonBase<UIMng>.Inst.OpenUI<UIBase>(id, false, true);
		UILobby lobby = SingletonBase<UIMng>.Inst.GetUI<UILobby>(UIMng.UIID.LOBBY);
		if (lobby)
			lobby.ShowLobbyUI(state == LOBBY_STATE.LOBBY);
		if (btn_prev)
			btn_prev.gameObject.SetActive(state != LOBBY_STATE.LOBBY);
		if (txt_title)
			txt_title.text = state == LOBBY_STATE.LOBBY ? string.Empty : I2.Loc.ScriptLocalization.Get(state.ToString());
	}

	public void FirstLobbyState()
	{
		ChangeLobbyState(LOBBY_STATE.LOBBY);
	}

	public bool IsLobbyStateNext(LOBBY_STATE state)
	{
		return lobby_state_next == state;
	}

	public bool IsArenaUI()
	{
		// All five arena states count, the two siege setting states included.
		return lobby_state_curr == LOBBY_STATE.ARENA_LIST || lobby_state_curr == LOBBY_STATE.ARENA_PVP || lobby_state_curr == LOBBY_STATE.ARENA_TVT
			|| lobby_state_curr == LOBBY_STATE.ARENA_SIEGE_CUR || lobby_state_curr == LOBBY_STATE.ARENA_SIEGE_ENEMY;
	}

	// Any listener may refuse going back (a ready party room, for one).
	public void OnClickPrev()
	{
		if (On_ClickPrevPossible != null)
		{
			// Each listener is asked in turn; the first false stops the back step before anything
			// is popped.
			foreach (ClickPrevPossibleHandler possible in On_ClickPrevPossible.GetInvocationList())
			{
				if (!possible())
					return;
			}
		}
		// An empty stack goes back to LOBBY.
		LOBBY_STATE prev = prev_states.Count > 0 ? prev_states.Pop() : LOBBY_STATE.LOBBY;
		if (On_ClickPrev != null)
			On_ClickPrev(lobby_state_curr, prev);
		ChangeLobbyState(prev, false);
	}

	public void OnClickGameItemShop()
	{
		ChangeLobbyState(LOBBY_STATE.GAME_ITEM_SHOP);
	}

	public void OnClickShop(int tab)
	{
		ChangeLobbyState(LOBBY_STATE.SHOP);
		// The state change opens the shop screen first, so it can be found here to select the tab.
		UIShop shop = SingletonBase<UIMng>.Inst.GetUI<UIShop>(UIMng.UIID.SHOP);
		if (shop)
			shop.SetToggle(tab);
	}

	public void OnClickCash()
	{
		OnClickShop(0);
	}

	public void OnClickCostumeShop(int tab)
	{
		UICostumeShop shop = SingletonBase<UIMng>.Inst.OpenUI<UICostumeShop>(UIMng.UIID.COSTUME_SHOP, true, true);
		if (shop)
			shop.SetToggle(tab);
	}

	public void OnClickPartyStageList()
	{
		SingletonBase<UIMng>.Inst.OpenUI(UIMng.UIID.PARTY_STAGE_LIST, true);
	}

	public void OnClickAgora()
	{
		SingletonBase<SocketMng>.Inst.PacketManager.Send_Enter_Agora();
	}

	public void OnClickMailList()
	{
		ChangeLobbyState(LOBBY_STATE.MAIL_LIST);
	}

	// The guild to visit is already in GuildInfoMng.mSelectGuildInfo; the grade says what the visitor may do there.
	public void OnClickGuildVisit(System.Enum grade)
	{
		// Stored before the state change so that the guild page reads the new grade when it opens.
		guild_visit_grade = grade;
		ChangeLobbyState(LOBBY_STATE.GUILD);
	}

	public void OnClickEnchantEffect(UIEnchantEffect.Type type, UIEnchantEffect.State state, _TABLE_CREATURE monster1, _TABLE_CREATURE monster2, Item monster, Item item, bool success, int shop_sender_id = 0)
	{
		UIEnchantEffect effect = SingletonBase<UIMng>.Inst.OpenUI<UIEnchantEffect>(UIMng.UIID.ENCHANT_EFFECT, true, true);
		if (effect)
			effect.Set(type, state, monster1, monster2, monster, item, success, shop_sender_id);
	}

	public void SetActiveRight(bool active)
	{
		if (obj_right)
			obj_right.SetActive(active);
	}

	public void SetActiveJewel(bool active)
	{
		if (obj_jewel)
			obj_jewel.SetActive(active);
	}

	static void SetCount(UILabel label, long count)
	{
		if (label)
			label.text = StringMng.GetXCountString((int)count);
	}

	public void ReSetGold() { SetCount(txt_gold, SingletonBase<GameDataMng>.Inst.cur_player.gold); }
	public void ReSetCash() { SetCount(txt_cash, SingletonBase<GameDataMng>.Inst.cur_player.cash); }
	public void ReSetJewel() { SetCount(txt_jewel, SingletonBase<GameDataMng>.Inst.cur_player.jewel); }
	public void ReSetSocial() { SetCount(txt_social, SingletonBase<GameDataMng>.Inst.cur_player.social); }

	public void ReSetTicket()
	{
		GameDataStruct._PLAYER_DATA player = SingletonBase<GameDataMng>.Inst.cur_player;
		if (txt_ticket)
			txt_ticket.text = StringMng.Format("{0}/{1}", player.ticket, player.user_data.nTicketMax);
	}

	public void SetVIPGrade(_TABLE_VIP tb_vip)
	{
		if (txt_vip && tb_vip != null)
			txt_vip.text = I2.Loc.ScriptLocalization.Get(tb_vip.szTitle);
	}

	public void SetUserInfo()
	{
		GameDataMng data = SingletonBase<GameDataMng>.Inst;
		// LateUpdate calls this each frame, so it returns early while no player is loaded.
		if (data.cur_player == null)
			return;
		ReSetGold();
		ReSetCash();
		ReSetJewel();
		ReSetSocial();
		ReSetTicket();
		if (txt_nick_name)
			txt_nick_name.text = data.my_nick_name;
		if (txt_level)
			txt_level.text = StringMng.GetLevelString(data.cur_player.cur_avatar_level);
		SetVIPGrade(data.cur_vip_info);
	}
}
