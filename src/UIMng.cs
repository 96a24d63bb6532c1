/*
 * Keeps the game's screens. It maps each UIID to a prefab path and class, loads screens and
 * parents them under a UI root that persists across scenes, and caches them by id so that OpenUI
 * reuses one instance. It tracks open popups and HUD parts. It turns the back key into closing the
 * message box, the last popup or a lobby tab, or into the quit prompt. It builds each scene's
 * screens after loading and replays commands reserved for the lobby. It also holds currency,
 * limit, storage and ticket checks that show a message box on failure, and the answers that
 * message boxes send back to its own object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static JalbeRix.Protocol;

public class UIMng : SingletonBase<UIMng>
{
	/// <summary>
	/// The cache is keyed by id, so ids that share a prefab entry, such as ARROW and ARROW_2, each
	/// get their own instance.
	/// </summary>
	public enum UIID
	{
		NONE,
		/// <summary>
		/// DEFAULT is another name for NONE; a screen with NONE is never registered.
		/// </summary>
		DEFAULT = NONE,
		ADVECTURE_RESULT,
		ADVENTURE_OTHER_REWARD,
		AGORA,
		ARENA_LIST,
		ARENA_PVP_INTRO,
		ARENA_PVP_LOG,
		ARENA_RANK,
		ARENA_RANK_DETAIL,
		ARENA_RANK_HELP,
		ARENA_RANK_REWARD,
		ARROW,
		ARROW_2,
		ATTEND_CHECK,
		AUTO_PLAY_CANCEL,
		AUTO_PLAY_POPUP_1_1,
		AUTO_PLAY_POPUP_3_3,
		BANNER,
		BOSS_CUT_SCENE,
		CHALLENGE_STAGE_LIST,
		CHARACTER_CREATOR,
		CHARACTER_INFO,
		CHAT,
		CHAT_MINI,
		CHAT_NOTIFICATION,
		CHECK_RECOVER,
		COMPOSE,
		CONTROL_STOP,
		COSTUME_SHOP,
		CREDITS,
		DAY_STAGE_ENTER,
		DAY_STAGE_LIST,
		DEBUG,
		ENCHANT,
		ENCHANT_EFFECT,
		EVENT_POPUP,
		EVENT_STAGE,
		EVENT_STAGE_LIST,
		EVOLVE,
		FIRST_CHARGE,
		FRIEND_COMPANION,
		FRIEND_INFO,
		FRIEND_INFO_PERMITION,
		FRIEND_INFO_RECOMMEND,
		FRIEND_LIST,
		GAME_ITEM_SHOP,
		GAME_TOP,
		GIFT_FRIEND_LIST,
		GUILD,
		GUILDWAR_BUFF,
		GUILDWAR_RANKING,
		GUILDWAR_START,
		GUILDWAR_START_BATTLERESULTINFO,
		GUILDWAR_TEAM_SETTING,
		GUILD_SEARCH,
		GUILD_SKILL_POPUP,
		INPUT_CUSTOMIZE,
		INSTANT_STAGE_CLEAR,
		INSTANT_STAGE_CLEAR_RESULT,
		INVENTORY,
		INVENTORY_ITEM_INFO,
		ITEM_MAKE,
		ITEM_MIX,
		LOBBY,
		LOBBY_CHARACTER,
		LOBBY_HELP_WINDOW,
		LOBBY_TOP,
		MAIL_LIST,
		MESSAGEBOX_HELP_WINDOW,
		MESSAGEBOX_SELECT_CHANNEL,
		MESSAGEBOX_TIME_OUT,
		MESSAGE_SIMPLE,
		MONSTERBOOK,
		MONSTER_EVOLUTIONSELECT,
		MONSTER_MIX,
		MONSTER_MIX_HELP_INFO,
		MONSTER_WAKE,
		MONSTER_WAKE_INVENTORY,
		MOVIE,
		MULTI_PLAY_INFO,
		MULTI_PLAY_INVITE,
		NETWORK_STATE,
		NEW_ATTEND_CHECK,
		NOTICE,
		NPC_TALK,
		PARTY_STAGE_LIST,
		PLAYER_OTHERS,
		POINT_SHOP,
		QUEST,
		REVIEW,
		ROULETTE,
		SCREEN_SHOOT,
		SECTION_START,
		SELECT_PACKAGE,
		SERVER_SELECT,
		SETTING,
		SETTINGS_LANGUAGE,
		SHOP,
		SHOP_MINI,
		SIEGE_SEARCH_RESULT,
		SIEGE_SETTING,
		SIEGE_SKILL_LIST,
		SKILL_COMBO_INFO,
		SKILL_LIST,
		SKILL_NOTICE,
		SPECIAL_PACKAGE,
		STAGE_CLEAR,
		STAGE_EXIT_DELAY,
		STAGE_ITEM,
		STAGE_LIST,
		STAGE_RANK,
		STAGE_RETRY,
		STAGE_START,
		STAGE_WARNING,
		TALK,
		TEAM_FORMATION,
		TEAM_FORMATION_SKILL_NOTICE,
		TERRITORY_SELECT,
		TEXTVIEWER,
		TICKET_USE,
		TRIGGER_SKIP,
		UPGRADE,
		USER_FACE_POPUP,
		VIP,
		WEB_PACKAGE,
		WEB_VIEW,
	}

	public enum FriendTabType { FTT_GAME, FTT_FOLLOW, FTT_INVITE }

	public enum FriendSortType { FST_NAME, FST_LASTTIME }

	// A command replayed once the lobby has loaded: open a screen, call a method on it, or switch the lobby tab.
	public class UI_COMMAND
	{
		public UIID id;
		public bool is_popup;
		public string method;
		public bool is_lobby_state;
		public UILobbyTop.LOBBY_STATE lobby_state;

		/// <summary>
		/// Opens the screen, on the popup layer when _is_popup is set.
		/// </summary>
		public UI_COMMAND(UIID _id, bool _is_popup)
		{
			id = _id;
			is_popup = _is_popup;
		}
		/// <summary>
		/// Sends _method to a screen that is already registered.
		/// </summary>
		public UI_COMMAND(UIID _id, string _method)
		{
			id = _id;
			method = _method;
		}
		/// <summary>
		/// Switches the lobby top bar to a state; id stays NONE.
		/// </summary>
		public UI_COMMAND(UILobbyTop.LOBBY_STATE _state)
		{
			is_lobby_state = true;
			lobby_state = _state;
		}
	}

	// Each screen: its prefab's folder under UI/Prefab and its class; the prefab is named after the class.
	static readonly Dictionary<UIID, string> screens = new Dictionary<UIID, string>
	{
		{ UIID.ADVECTURE_RESULT, "Game/UIAdventureResult" },
		{ UIID.ADVENTURE_OTHER_REWARD, "Game/UIAdventureOtherReward" },
		{ UIID.ARENA_PVP_INTRO, "Game/UIArena_PVP_Intro" },
		{ UIID.ARENA_PVP_LOG, "Game/UIArena_PVP_Log" },
		{ UIID.ARROW, "Game/UIArrow" },
		{ UIID.ARROW_2, "Game/UIArrow" },
		{ UIID.AUTO_PLAY_CANCEL, "Game/UIAutoPlayCancel" },
		{ UIID.BOSS_CUT_SCENE, "Game/UIBossCutScene" },
		{ UIID.CONTROL_STOP, "Game/UIControlStop" },
		{ UIID.GAME_TOP, "Game/UIGameTop" },
		{ UIID.PLAYER_OTHERS, "Game/UIPlayerOthers" },
		{ UIID.SECTION_START, "Game/UISectionStart" },
		{ UIID.SKILL_NOTICE, "Game/UISkillNotice" },
		{ UIID.STAGE_CLEAR, "Game/UIStageClear" },
		{ UIID.STAGE_EXIT_DELAY, "Game/UIStageExitDelay" },
		{ UIID.STAGE_ITEM, "Game/UIStageItem" },
		{ UIID.STAGE_RETRY, "Game/UIStageRetry" },
		{ UIID.STAGE_START, "Game/UIStageStart" },
		{ UIID.STAGE_WARNING, "Game/UIStageWarning" },
		{ UIID.TALK, "Game/UITalk" },
		{ UIID.NPC_TALK, "Game/UINpcTalk" },
		{ UIID.TICKET_USE, "Game/UITicketUse" },
		{ UIID.TRIGGER_SKIP, "Game/UITriggerSkip" },
		{ UIID.INSTANT_STAGE_CLEAR_RESULT, "Game/UIInstantStageClearResult" },
		{ UIID.SIEGE_SEARCH_RESULT, "Game/UISiegeSearchResult" },
		{ UIID.CHAT, "Chat/UIChat" },
		{ UIID.CHAT_MINI, "Chat/UIChat_mini" },
		{ UIID.CHAT_NOTIFICATION, "Chat/UIChatNotification" },
		{ UIID.MESSAGE_SIMPLE, "Messagebox/UIMessageSimple" },
		{ UIID.AGORA, "Lobby/UIAgora" },
		{ UIID.ARENA_RANK, "Lobby/UIArenaRank" },
		{ UIID.ARENA_RANK_DETAIL, "Lobby/UIArenaRankDetail" },
		{ UIID.ARENA_RANK_HELP, "Lobby/UIArenaRankHelp" },
		{ UIID.ARENA_RANK_REWARD, "Lobby/UIArenaRankReward" },
		{ UIID.ATTEND_CHECK, "Lobby/UIAttendCheck" },
		{ UIID.NEW_ATTEND_CHECK, "Lobby/UIAttendCheck" },
		{ UIID.AUTO_PLAY_POPUP_1_1, "Lobby/UIAutoPlayPopup" },
		{ UIID.AUTO_PLAY_POPUP_3_3, "Lobby/UIAutoPlayPopup" },
		{ UIID.BANNER, "Lobby/UIPopupBanner" },
		{ UIID.CHALLENGE_STAGE_LIST, "Lobby/UIChallengeStageList" },
		{ UIID.CHARACTER_CREATOR, "Lobby/UICharacterCreator" },
		{ UIID.CHARACTER_INFO, "Lobby/UICharacterInfo" },
		{ UIID.COMPOSE, "Lobby/UIComposeBox" },
		{ UIID.COSTUME_SHOP, "Lobby/UICostumeShop" },
		{ UIID.CREDITS, "Lobby/UICredits" },
		{ UIID.DAY_STAGE_ENTER, "Lobby/UIDayStageEnter" },
		{ UIID.DAY_STAGE_LIST, "Lobby/UIDayStageList" },
		{ UIID.DEBUG, "Lobby/UIDebug" },
		{ UIID.ENCHANT, "Lobby/UIEnchant" },
		{ UIID.ENCHANT_EFFECT, "Lobby/UIEnchantEffect" },
		{ UIID.EVENT_POPUP, "Lobby/UIEventPopup" },
		{ UIID.EVENT_STAGE, "Lobby/UIEventStage" },
		{ UIID.EVENT_STAGE_LIST, "Lobby/UIEventStageList" },
		{ UIID.EVOLVE, "Lobby/UIEvolveBox" },
		{ UIID.FRIEND_COMPANION, "Lobby/UIFriendCompanion" },
		{ UIID.FRIEND_INFO, "Lobby/UIFriendInfo" },
		{ UIID.FRIEND_INFO_PERMITION, "Lobby/UIFriendInfo_Permition" },
		{ UIID.FRIEND_INFO_RECOMMEND, "Lobby/UIFriendInfo_Recommend" },
		{ UIID.FRIEND_LIST, "Lobby/UIFriendlist" },
		{ UIID.GAME_ITEM_SHOP, "Lobby/UIGameItemShop" },
		{ UIID.GIFT_FRIEND_LIST, "Lobby/UIGiftFriendList" },
		{ UIID.GUILD, "Lobby/UIGuild" },
		{ UIID.GUILD_SEARCH, "Lobby/UIGuildSearch" },
		{ UIID.GUILDWAR_BUFF, "Lobby/UIGuildWar_Buff" },
		{ UIID.GUILDWAR_START, "Lobby/UIGuildWar_Start" },
		{ UIID.GUILDWAR_START_BATTLERESULTINFO, "Lobby/UIGuildWarStartBattleResultInfo" },
		{ UIID.GUILDWAR_TEAM_SETTING, "Lobby/UIGuildwarTeamSetting" },
		{ UIID.GUILD_SKILL_POPUP, "Lobby/UISkillGuildPopup" },
		{ UIID.INPUT_CUSTOMIZE, "Lobby/UIInputCustomize" },
		{ UIID.INSTANT_STAGE_CLEAR, "Lobby/UIInstantStageClear" },
		{ UIID.INVENTORY, "Lobby/UIInventory" },
		{ UIID.INVENTORY_ITEM_INFO, "Lobby/UIInventoryItemInfo" },
		{ UIID.ITEM_MAKE, "Lobby/UIItemMake" },
		{ UIID.ITEM_MIX, "Lobby/UIItemMix" },
		{ UIID.LOBBY, "Lobby/UILobby" },
		{ UIID.LOBBY_CHARACTER, "Lobby/UILobbyCharacter" },
		{ UIID.LOBBY_HELP_WINDOW, "Lobby/UILobbyHelpWindow" },
		{ UIID.LOBBY_TOP, "Lobby/UILobbyTop" },
		{ UIID.MAIL_LIST, "Lobby/UIMailList" },
		{ UIID.MONSTERBOOK, "Lobby/UIMonsterBook" },
		{ UIID.MONSTER_EVOLUTIONSELECT, "Lobby/UIMonsterEvolutionSelect" },
		{ UIID.MONSTER_MIX, "Lobby/UIMix" },
		{ UIID.MONSTER_MIX_HELP_INFO, "Lobby/UIMixHelpInfo" },
		{ UIID.MONSTER_WAKE, "Lobby/UIWake" },
		{ UIID.MOVIE, "Lobby/UIMovie" },
		{ UIID.MULTI_PLAY_INFO, "Lobby/UIMultiPlayInfo" },
		{ UIID.MULTI_PLAY_INVITE, "Lobby/UIMultiPlayInvite" },
		{ UIID.NETWORK_STATE, "Lobby/UINetworkState" },
		{ UIID.NOTICE, "Lobby/UINotice" },
		{ UIID.PARTY_STAGE_LIST, "Lobby/UIPartyStageList" },
		{ UIID.POINT_SHOP, "Lobby/UIPointShop" },
		{ UIID.QUEST, "Lobby/UIQuest" },
		{ UIID.REVIEW, "Lobby/UIReview" },
		{ UIID.ROULETTE, "Lobby/UIRoulette" },
		{ UIID.SCREEN_SHOOT, "Lobby/UIScreenShotToTexture" },
		{ UIID.SELECT_PACKAGE, "Lobby/UISelectPackage" },
		{ UIID.SERVER_SELECT, "Lobby/UIServerSelect" },
		{ UIID.SETTING, "Lobby/UISetting" },
		{ UIID.SETTINGS_LANGUAGE, "Lobby/UISettingsLanguage" },
		{ UIID.SHOP, "Lobby/UIShop" },
		{ UIID.SHOP_MINI, "Lobby/UIShopMini" },
		{ UIID.SIEGE_SETTING, "Lobby/UISiegeSetting" },
		{ UIID.SIEGE_SKILL_LIST, "Lobby/UISiegeSkillList" },
		{ UIID.SKILL_COMBO_INFO, "Lobby/UISkillComboInfo" },
		{ UIID.SKILL_LIST, "Lobby/UINewSkillList" },
		{ UIID.SPECIAL_PACKAGE, "Lobby/UISpecialPackage" },
		{ UIID.STAGE_LIST, "Lobby/UINewStageList" },
		{ UIID.STAGE_RANK, "Lobby/UIStageRank" },
		{ UIID.TEAM_FORMATION, "Lobby/UITeamFormation" },
		{ UIID.TEAM_FORMATION_SKILL_NOTICE, "Lobby/UITeamFormationSkillNotice" },
		{ UIID.TERRITORY_SELECT, "Lobby/UITerritorySelect" },
		{ UIID.TEXTVIEWER, "Lobby/UITextViewer" },
		{ UIID.UPGRADE, "Lobby/UIUpgradeBox" },
		{ UIID.USER_FACE_POPUP, "Lobby/UIUserFacePopup" },
		{ UIID.VIP, "Lobby/UIVIPPopup" },
		{ UIID.WEB_PACKAGE, "Lobby/UIShopPackage" },
		{ UIID.WEB_VIEW, "Lobby/UIWebView" },
		{ UIID.ARENA_LIST, "Lobby/UIArenaList" },
		{ UIID.GUILDWAR_RANKING, "Lobby/UIGuildWarRanking" },
	};

	/// <summary>
	/// Made once by Init and kept across scenes.
	/// </summary>
	const string ROOT_PATH = "UI/Prefab/Root/UI Root.prefab";
	const string TUTORIAL_CREATOR_PATH = "UI/Prefab/Tutorial/UITutorialCharacterCreator.prefab";
	// The battle HUD: PlayerControllerInfo with the controls it routes to the hero, and the HUD parts the prefab holds.
	const string GAME_ROOT_PATH = "UI/Prefab/Game/UIGameRoot.prefab";
	const float BASE_WIDTH = 1280f;
	const float BASE_HEIGHT = 720f;

	/// <summary>
	/// Read on first use and kept until SetResolution runs again.
	/// </summary>
	static Vector2 screen_size;

	/// <summary>
	/// One screen per id. A destroyed screen stays as a null entry until GetUI drops it.
	/// </summary>
	Dictionary<UIID, UIBase> uis = new Dictionary<UIID, UIBase>();
	List<UIBase> hud_uis = new List<UIBase>();
	/// <summary>
	/// Open popups, with the last one opened at the end; ClosePopupUI and the back key close from
	/// the end.
	/// </summary>
	List<UIBase> popup_uis = new List<UIBase>();

	/// <summary>
	/// A popup opened after the reserved commands once the lobby loads, then reset to NONE.
	/// </summary>
	public UIID lobby_popup_reserve = UIID.NONE;
	public Queue<UI_COMMAND> ui_command_reserve = new Queue<UI_COMMAND>();
	public FriendTabType mFriendTabType = FriendTabType.FTT_GAME;
	public FriendSortType mSortType = FriendSortType.FST_NAME;
	public bool ChatNewImage;
	public GameObject ui_root;
	public Camera mainCamera;

	/// <summary>
	/// Set by LoadAgoraUI and read back through GetAgoraStageNumber.
	/// </summary>
	int agora_stage_number;
	/// <summary>
	/// The battle HUD, made by LoadStageUI and destroyed by UnloadUI.
	/// </summary>
	GameObject game_root;

	#region screen size
	public static void SetResolution()
	{
		screen_size = new Vector2(Screen.width, Screen.height);
	}

	public Vector2 ScreenSize
	{
		get
		{
			// A size of zero on either axis counts as not yet read.
			if (screen_size.x <= 0f || screen_size.y <= 0f)
				SetResolution();
			return screen_size;
		}
	}

	// Factor that turns a touch delta in pixels into the reference 1280x720 space.
	public Vector2 ScreenOffset
	{
		get
		{
			Vector2 size = ScreenSize;
			// For a 1920x1080 screen this gives about (0.667, 0.667); a zero axis falls back to 1.
			return new Vector2(size.x > 0f ? BASE_WIDTH / size.x : 1f, size.y > 0f ? BASE_HEIGHT / size.y : 1f);
		}
	}
	#endregion

	#region creation
	public static string GetPrefabPath(UIID id, Type type)
	{
		string entry;
		// MAIL_LIST maps to Lobby/UIMailList and yields UI/Prefab/Lobby/UIMailList.prefab; an
		// unmapped id uses the Lobby folder and the type's name.
		if (screens.TryGetValue(id, out entry))
			return "UI/Prefab/" + entry + ".prefab";
		return "UI/Prefab/Lobby/" + type.Name + ".prefab";
	}

	public static Type GetScreenType(UIID id)
	{
		string entry;
		if (!screens.TryGetValue(id, out entry))
			return null;
		// The class name is the text after the first slash, so Game/UIArrow resolves UIArrow in
		// this assembly. An unmapped id, or a class not found in this assembly, gives null.
		return typeof(UIMng).Assembly.GetType(entry.Substring(entry.IndexOf('/') + 1));
	}

	// The one rule that makes a screen: load the prefab at its path through ResourceManager (Resources before the patch),
	// instantiate it and take the screen's component that the prefab holds; the object is named after that script.
	public static Component CreateScreen(string path, Type type, UIID id)
	{
		// Before the patch has stored the bundle catalogue (Intro, Login) there is no ResourceManager: the screen comes from Resources.
		ResourceManager assets = SingletonBase<ResourceManager>.Get;
		GameObject prefab = assets != null ? assets.Load<GameObject>(path, false) : Resources.Load<GameObject>(AssetBundleCommon.GetFilePathWithoutExtension(path));
		// Without a prefab, an empty object named after the type is used instead, and GetComponent
		// then finds only what a bare object has, such as its Transform.
		GameObject go = prefab ? (GameObject)UnityEngine.Object.Instantiate(prefab) : new GameObject(type.Name);
		Component comp = go.GetComponent(type);
		go.name = comp != null ? comp.GetType().Name : type.Name;
		UIBase ui = comp as UIBase;
		// The id is written into the screen only for a real id; with NONE the screen keeps
		// whatever the prefab set.
		if (ui != null && id != UIID.NONE)
			ui.m_UIID = id;
		return comp;
	}

	public static T InstantiateUI<T>(string path) where T : Component
	{
		return (T)CreateScreen(path, typeof(T), UIID.NONE);
	}

	T Create<T>(UIID id, bool is_popup, bool is_parent) where T : Component
	{
		Type type = typeof(T);
		Type mapped = GetScreenType(id);
		// The mapped class wins when it is T or derives from it, so OpenUI<UIBase>(MAIL_LIST)
		// builds a UIMailList. A request for plain UIBase with no mapped class is refused, because
		// there is no component to look for.
		if (mapped != null && type.IsAssignableFrom(mapped))
			type = mapped;
		else if (type == typeof(UIBase))
		{
			Debug.LogWarning("UIMng : no screen class for " + id);
			return null;
		}
		Component comp = CreateScreen(GetPrefabPath(id, type), type, id);
		// A screen made with is_parent false stays at the scene root until the caller parents it.
		if (is_parent)
			ParentSet(comp.gameObject, is_popup);
		UIBase ui = comp as UIBase;
		// Registering here is what lets the next OpenUI reuse this instance.
		if (ui != null && id != UIID.NONE)
			uis[id] = ui;
		return comp as T;
	}
	#endregion

	#region registration
	public void RegistrationUI(UIID id, UIBase ui)
	{
		// NONE and null are ignored; a second screen under the same id replaces the first in the
		// map.
		if (id == UIID.NONE || ui == null)
			return;
		uis[id] = ui;
	}

	public void UnRegistrationtUI(UIID id)
	{
		uis.Remove(id);
	}

	public void RegistrationHudUI(UIBase ui)
	{
		// A HUD part is listed once, however often it registers.
		if (ui != null && !hud_uis.Contains(ui))
			hud_uis.Add(ui);
	}

	public void UnRegistrationHudUI(UIBase ui)
	{
		hud_uis.Remove(ui);
	}

	public void OpenedPopupUI(UIBase ui)
	{
		// Remove and then Add moves a reopened popup to the end, so each popup is listed once and
		// the list is ordered by last opening.
		popup_uis.Remove(ui);
		popup_uis.Add(ui);
	}

	public void ClosedPopupUI(UIBase ui)
	{
		popup_uis.Remove(ui);
	}

	// Closes the popup opened last that is still up.
	public void ClosePopupUI()
	{
		// Destroyed or hidden popups are pruned first, so a popup closed some other way is not
		// closed again.
		popup_uis.RemoveAll(p => p == null || !p.gameObject.activeInHierarchy);
		if (popup_uis.Count > 0)
			popup_uis[popup_uis.Count - 1].OnClickClose();
	}

	// The back key closes the message box, else the last popup, else steps back a lobby tab, else asks to quit. Login, and
	// Patch until the patch completes, answer the key themselves (their quit prompt), so it is left to them there.
	void Update()
	{
		if (!Input.GetKeyDown(KeyCode.Escape))
			return;
		// By C# precedence the test reads as: Login, or Patch while PatchManager.activeState is
		// false.
		string scene = Application.loadedLevelName;
		if (scene == SceneChanger.Scene_Number.Login.ToString() || scene == SceneChanger.Scene_Number.Patch.ToString() && !PatchManager.activeState)
			return;
		UIMessageboxMng boxes = SingletonBase<UIMessageboxMng>.Get;
		// An open message box takes the key even when it cannot be escaped; only a box with
		// bEscape set actually closes.
		if (boxes != null && boxes.IsOpen())
		{
			if (boxes.IsEscape())
				boxes.CloseMessageBox();
			return;
		}
		popup_uis.RemoveAll(p => p == null || !p.gameObject.activeInHierarchy);
		if (popup_uis.Count > 0)
		{
			ClosePopupUI();
			return;
		}
		UILobbyTop top = GetUI<UILobbyTop>(UIID.LOBBY_TOP);
		// Outside the main lobby tab, the key goes back one tab.
		if (top != null && top.gameObject.activeInHierarchy && top.lobby_state_curr != UILobbyTop.LOBBY_STATE.LOBBY)
		{
			top.OnClickPrev();
			return;
		}
		UIMessagebox.MessageBox box = new UIMessagebox.MessageBox();
		box.strTitle = I2.Loc.ScriptLocalization.Get("Message");
		box.strMessage = I2.Loc.ScriptLocalization.Get("ExitGame");
		box.Type = UIMessagebox.TYPE.EXIT_GAME;
		box.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
		// OK sends OnExitGame to this object, which quits the application.
		box.strOkFuncName = "OnExitGame";
		box.goTarget = gameObject;
		SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(box);
	}

	void OnExitGame()
	{
		Application.Quit();
	}
	#endregion

	#region open / close
	public T GetUI<T>(UIID id) where T : Component
	{
		UIBase ui;
		if (!uis.TryGetValue(id, out ui))
			return null;
		// A destroyed screen compares equal to null; its entry is removed so the next OpenUI makes
		// a new one.
		if (ui == null)
		{
			uis.Remove(id);
			return null;
		}
		T result = ui as T;
		// When T is not the screen's own class, a component of type T on the same object is looked
		// up.
		return result != null ? result : ui.GetComponent<T>();
	}

	public UIBase GetUI(UIID id)
	{
		return GetUI<UIBase>(id);
	}

	public bool IsOpenUI<T>(UIID id) where T : Component
	{
		T ui = GetUI<T>(id);
		return ui != null && ui.gameObject.activeInHierarchy;
	}

	// is_popup puts the screen on the popup layer; is_parent hangs a new screen under the UI root.
	public T OpenUI<T>(UIID id, bool is_popup = false, bool is_parent = true) where T : Component
	{
		// An existing screen, even a hidden one, is reused and shown again; is_popup and is_parent
		// matter only when the screen has to be made.
		T ui = GetUI<T>(id);
		if (ui == null)
			ui = Create<T>(id, is_popup, is_parent);
		if (ui != null)
			ui.gameObject.SetActive(true);
		return ui;
	}

	public UIBase OpenUI(UIID id, bool is_popup = false)
	{
		return OpenUI<UIBase>(id, is_popup, true);
	}

	// Like OpenUI, but a new screen comes up on the popup layer on top of the others.
	public T AddUI<T>(UIID id) where T : Component
	{
		return OpenUI<T>(id, true, true);
	}

	public void CloseUI<T>(UIID id) where T : Component
	{
		T ui = GetUI<T>(id);
		if (ui == null)
			return;
		// UIBase screens close through OnClickClose, which runs their own closing steps; other
		// components are simply hidden.
		UIBase ui_base = ui as UIBase;
		if (ui_base != null)
			ui_base.OnClickClose();
		else
			ui.gameObject.SetActive(false);
	}

	public T SetActiveUI<T>(UIID id, bool active, bool is_parent = true) where T : Component
	{
		if (active)
			return OpenUI<T>(id, false, is_parent);
		CloseUI<T>(id);
		// When closing, the result is the screen that was just closed, or null if there was none.
		return GetUI<T>(id);
	}

	public void ParentSet(GameObject go, bool is_popup)
	{
		if (go == null)
			return;
		// Makes sure the root exists; a screen goes under the UI camera when there is one,
		// otherwise under the root.
		Init();
		ParentSet(go, mainCamera ? mainCamera.gameObject : ui_root, true);
		int layer = is_popup ? SingletonBase<LayerMaskNumber>.Inst.UI_2D_Popup : SingletonBase<LayerMaskNumber>.Inst.UI_2D;
		// Every descendant, inactive ones included, gets the layer, replacing the one ParentSet
		// copied from the parent; popups go on UI_2D_Popup and the rest on UI_2D.
		foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
			t.gameObject.layer = layer;
	}

	public void ParentSet(GameObject go, GameObject parent)
	{
		ParentSet(go, parent, true);
	}

	// reset_transform puts the child at the parent's origin with unit scale, as a new child would be.
	public void ParentSet(GameObject go, GameObject parent, bool reset_transform)
	{
		if (go == null)
			return;
		Transform t = go.transform;
		// The local values are saved first because setting Transform.parent keeps the world
		// position and so changes them; restoring them keeps the same local offset under the new
		// parent.
		Vector3 pos = t.localPosition;
		Quaternion rot = t.localRotation;
		Vector3 scale = t.localScale;
		t.parent = parent ? parent.transform : null;
		if (reset_transform)
		{
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
		}
		else
		{
			t.localPosition = pos;
			t.localRotation = rot;
			t.localScale = scale;
		}
		if (parent)
			go.layer = parent.layer;
	}

	// Important requests lock the screens that take input until the reply arrives.
	public void OnImportantEnable(bool enabled)
	{
		// The values are copied first, so a screen that registers or unregisters during its
		// callback does not break the enumeration.
		foreach (UIBase ui in new List<UIBase>(uis.Values))
		{
			if (ui != null)
				ui.OnImportantEnable(enabled);
		}
	}

	public void ChatminiSetVisible(bool visible)
	{
		UIBase ui = GetUI<UIBase>(UIID.CHAT_MINI);
		if (ui != null)
			ui.gameObject.SetActive(visible);
	}

	public bool isNoficationAlarm()
	{
		// A value of 1 means the chat notification option is on.
		return SingletonBase<OptionMng>.Inst.Chat_Notification == 1;
	}

	public void RemoveTouchAll()
	{
		UICamera.RemoveTouchAll();
	}
	#endregion

	#region scenes
	public void Init()
	{
		// Runs once; later calls return immediately while the root exists.
		if (ui_root != null)
			return;
		ui_root = CreateScreen(ROOT_PATH, typeof(Transform), UIID.NONE).gameObject;
		ui_root.name = "UI Root";
		// The root prefab holds NGUI's UIRoot, which screens look up from their root object.
		if (ui_root.GetComponent<UIRoot>() == null)
			ui_root.AddComponent<UIRoot>();
		// The root survives scene loads, and so do the screens under it until UnloadUI destroys
		// them.
		DontDestroyOnLoad(ui_root);
		// The root prefab's camera becomes mainCamera; a bare camera is made when the prefab has
		// none.
		mainCamera = ui_root.GetComponentInChildren<Camera>();
		if (mainCamera == null)
		{
			GameObject cam = new GameObject("Camera");
			cam.transform.parent = ui_root.transform;
			mainCamera = cam.AddComponent<Camera>();
		}
		ui_root.SetActive(true);
	}

	public int GetAgoraStageNumber()
	{
		return agora_stage_number;
	}

	// Destroys every screen but the message boxes, which UIMessageboxMng keeps across scenes.
	public void UnloadUI()
	{
		foreach (UIBase ui in new List<UIBase>(uis.Values))
		{
			// Message boxes are not destroyed here, but their ids still leave the map when it is
			// cleared below.
			if (ui != null && ui.ui_type != UIBase.UI_TYPE.MESSAGEBOX)
				Destroy(ui.gameObject);
		}
		uis.Clear();
		hud_uis.Clear();
		popup_uis.Clear();
		// The tutorial's character creator is a screen of its stage too.
		TutorialMng tutorial = SingletonBase<TutorialMng>.Get;
		if (tutorial != null && tutorial.ui_character_creator != null)
			Destroy(tutorial.ui_character_creator.gameObject);
		if (game_root != null)
			Destroy(game_root);
		game_root = null;
	}

	public void LoadLobby(bool reload)
	{
		GameDataMng.game_state = GameDataMng.GAME_STATE.NONE;
		string lobby = SceneChanger.Scene_Number.Lobby.ToString();
		// Already in the lobby and no reload asked: the lobby's screens are opened in place
		// without a scene load.
		if (!reload && Application.loadedLevelName == lobby)
		{
			LoadLobbyAfter(0);
			return;
		}
		UnloadUI();
		// Earlier end-of-loading callbacks are dropped, and LoadLobbyAfter is sent to this object
		// with 0 when loading ends.
		SingletonBase<UILoading>.Inst.Clear_EndLoadingProgress_Delegate();
		SingletonBase<UILoading>.Inst.Add_EndLoadingProgress_Delegate(new UILoading.EndLoadingProgress_Message_Info(gameObject, "LoadLobbyAfter", 0));
		SingletonBase<UILoading>.Inst.StartLoadingProgress(lobby);
	}

	void LoadLobbyAfter(int index)
	{
		// Order matters: the screens open first, then the tutorial check runs, then the reserved
		// commands, which need those screens open.
		LoadLobbyUI();
		SingletonBase<TutorialMng>.Inst.CheckTutorialInLobby();
		ProcessReserve();
	}

	void LoadLobbyUI()
	{
		OpenUI<UILobbyCharacter>(UIID.LOBBY_CHARACTER, false, true);
		OpenUI<UILobby>(UIID.LOBBY, false, true);
		OpenUI<UILobbyTop>(UIID.LOBBY_TOP, false, true);
		// The lobby's chat button, up while the chat window is closed.
		OpenUI<UIChatNotification>(UIID.CHAT_NOTIFICATION, false, true);
		UILobbyTop.UpdateUserInfo();
		// The scene's screens are up: the loading screen that loaded it goes.
		SingletonBase<UILoading>.Inst.EndSceneLoading();
	}

	// Replays what was reserved for the lobby: first the queued commands, then the reserved popup.
	void ProcessReserve()
	{
		// Commands run first in, first out. Each is one of three kinds, told apart first by
		// is_lobby_state and then by whether it has a method name.
		while (ui_command_reserve.Count > 0)
		{
			UI_COMMAND cmd = ui_command_reserve.Dequeue();
			if (cmd.is_lobby_state)
			{
				UILobbyTop.OnClickLobbyTopUI(cmd.lobby_state);
			}
			else if (!string.IsNullOrEmpty(cmd.method))
			{
				UIBase ui = GetUI<UIBase>(cmd.id);
				// A method aimed at a screen that is not registered is skipped.
				if (ui != null)
					ui.SendMessage(cmd.method, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				OpenUI(cmd.id, cmd.is_popup);
			}
		}
		if (lobby_popup_reserve != UIID.NONE)
		{
			UIID id = lobby_popup_reserve;
			// The reserve is cleared before opening, so it runs only once.
			lobby_popup_reserve = UIID.NONE;
			OpenUI(id, true);
		}
	}

	public void LoadStageUI()
	{
		// The damage number manager is made on the first stage and reused after that.
		if (SingletonBase<UIDamageNumberMng>.Get == null)
			SingletonBase<UIDamageNumberMng>.Create();
		// The HUD is made once and kept until UnloadUI destroys it.
		if (game_root == null)
		{
			game_root = InstantiateUI<PlayerControllerInfo>(GAME_ROOT_PATH).gameObject;
			ParentSet(game_root, false);
			game_root.SetActive(true);
		}
		OpenUI<UIGameTop>(UIID.GAME_TOP, false, true);
		// The result screen lives through the stage: it times the play from its Start and waits, its panels hidden, for Show.
		OpenUI<UIAdventureResult>(UIID.ADVECTURE_RESULT, false, true);
		SingletonBase<UILoading>.Inst.EndSceneLoading();
	}

	public void LoadAgoraUI(int stage_table_index)
	{
		// Stored for GetAgoraStageNumber. The agora opens the lobby's screens and reserved
		// commands but skips the tutorial check.
		agora_stage_number = stage_table_index;
		LoadLobbyUI();
		ProcessReserve();
	}

	public void ReadyTutorialCharacterCreate()
	{
		TutorialMng tutorial = SingletonBase<TutorialMng>.Inst;
		// The creator is made once and then kept hidden until LoadCharacterCreatorUI shows it.
		if (tutorial.ui_character_creator == null)
		{
			tutorial.ui_character_creator = InstantiateUI<UITutorialCharacterCreator>(TUTORIAL_CREATOR_PATH);
			ParentSet(tutorial.ui_character_creator.gameObject, false);
		}
		tutorial.ui_character_creator.gameObject.SetActive(false);
	}

	public void LoadCharacterCreatorUI(int class_index)
	{
		UITutorialCharacterCreator creator = SingletonBase<TutorialMng>.Inst.ui_character_creator;
		if (creator == null)
			return;
		// The creator is shown before Init, and then the tab for class_index is checked.
		creator.gameObject.SetActive(true);
		creator.Init();
		if (creator.toggle_tab_class != null)
			creator.toggle_tab_class.SetUIToggleCheck(class_index, true);
	}

	public void PlayTutorial()
	{
		// An account without a character plays the character creation: its creator shows the classes for that step.
		GameDataStruct._PLAYER_DATA player = SingletonBase<GameDataMng>.Inst.my_player;
		if (player != null && player.avatars.Count == 0)
			player.tutorial_type = TutorialMng.eTUTORIAL.CHARACTER_CREATE;
		// The tutorial stage becomes the current stage before it loads.
		uint stage = (uint)SingletonBase<TutorialMng>.Inst.tutorial_table_index;
		SingletonBase<GameDataMng>.Inst.stage_table_index = stage;
		SingletonBase<StageMng>.Inst.LoadStage(stage, true);
	}
	#endregion

	#region checks
	void ShowLack(string key)
	{
		SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(I2.Loc.ScriptLocalization.Get(key));
	}

	bool Check(long have, int price, bool show_message, string key)
	{
		// Having exactly the price passes: 800 gold against a price of 800 is enough, but 799 is
		// not.
		if (have >= price)
			return true;
		if (show_message)
			ShowLack(key);
		return false;
	}

	public bool CheckGold(int price, bool show_message = true)
	{
		return Check(SingletonBase<GameDataMng>.Inst.cur_player.gold, price, show_message, "NotEnoughGold");
	}

	public bool CheckCash(int price, bool show_message = true)
	{
		// The plain check runs without a message so that, on failure, this box can offer the mini
		// shop: OK sends UIOpenMiniShop to this object.
		if (Check(SingletonBase<GameDataMng>.Inst.cur_player.cash, price, false, null))
			return true;
		if (show_message)
		{
			UIMessagebox.MessageBox box = new UIMessagebox.MessageBox();
			box.strTitle = I2.Loc.ScriptLocalization.Get("Message");
			box.strMessage = I2.Loc.ScriptLocalization.Get("NotCash");
			box.Type = UIMessagebox.TYPE.BASIC;
			box.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
			box.strOkFuncName = "UIOpenMiniShop";
			box.goTarget = gameObject;
			SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(box);
		}
		return false;
	}

	public bool CheckSocial(int price, bool show_message = true)
	{
		return Check(SingletonBase<GameDataMng>.Inst.cur_player.social, price, show_message, "NotEnoughSocial");
	}

	public bool CheckJewel(int price, bool show_message = true)
	{
		return Check(SingletonBase<GameDataMng>.Inst.cur_player.jewel, price, show_message, "NotEnoughJewel");
	}

	public bool CheckVIPPoint(int price, bool show_message = true)
	{
		return Check(SingletonBase<GameDataMng>.Inst.cur_player.user_data.nVipShopPoint, price, show_message, "NotEnoughVIPPoint");
	}

	public bool CheckRecomposePoint(int price, bool show_message = true)
	{
		return Check(SingletonBase<GameDataMng>.Inst.cur_player.user_data.nRecomposePoint, price, show_message, "NotEnoughRecomposePoint");
	}

	// A negative remaining count means the content has no limit.
	public bool CheckLimitCount(int limit_count_index)
	{
		// Index 0 means no limit entry and always passes.
		return limit_count_index == 0 || SingletonBase<GameDataMng>.Inst.cur_player.GetLimitCount(limit_count_index) != 0;
	}

	public bool CheckShopLimitCount(int shop_id, bool show_message = true)
	{
		_TABLE_SHOP shop = TableManager.Inst.m_TABLE_SHOP.Find(shop_id);
		// A shop id not in the table passes.
		if (shop == null || CheckLimitCount((int)shop.dwLimitCount_index))
			return true;
		if (show_message)
			ShowLack("LimitCountPurchaseFail");
		return false;
	}

	// The leader pays dwLeaderTicketCount, the others dwTicketCount; a PvP stage checked with check_arena_ticket uses the
	// arena tickets. A party member is checked when he readies, not when the room is made.
	public bool Check_Game_Start(int stage_table_index, bool check_arena_ticket = false, bool is_master = true, bool is_ready = false)
	{
		_TABLE_STAGE tb_stage = TableManager.Inst.m_TABLE_STAGE.Find(stage_table_index);
		// A stage not in the table passes every check.
		if (tb_stage == null)
			return true;
		GameDataStruct._PLAYER_DATA player = SingletonBase<GameDataMng>.Inst.cur_player;
		if (tb_stage.dwLevelMin > 0 && player.cur_avatar_level < tb_stage.dwLevelMin)
		{
			ShowLack("LimitLowerLevel");
			return false;
		}
		// A party member who is neither leader nor ready passes after the level check alone.
		if (!is_master && !is_ready)
			return true;
		// Storage is checked before tickets: full storage stops the start and offers the shop.
		if (ItemFull())
			return false;
		int need = (int)tb_stage.GetTicketCount(is_master);
		// Arena tickets are used only when asked for and the stage is PvP; otherwise normal
		// tickets are counted.
		if (check_arena_ticket && _TABLE_STAGE.IsPvPStage((uint)stage_table_index))
			return Check(player.cur_arena_ticket, need, true, "NotEnoughTicket");
		return Check(player.ticket, need, true, "NotEnoughTicket");
	}

	bool ItemFull()
	{
		GameDataMng data = SingletonBase<GameDataMng>.Inst;
		uint player_id = (uint)data.my_player_id;
		// Monster storage is checked before item storage; either one at or over its maximum stops
		// the start.
		if (SingletonBase<ItemMng>.Inst.GetMonsterCount(player_id) >= data.my_monster_max)
		{
			AddMonsterSlot();
			return true;
		}
		if (SingletonBase<ItemMng>.Inst.UnEquipItemCount(player_id) >= data.my_item_max)
		{
			AddItemSlot();
			return true;
		}
		return false;
	}

	// A sweep uses dwClearTicketCount clear tickets and the leader's entry tickets per run, within the day's clear limit.
	public bool CheckClearTicket(int stage_table_index, int count)
	{
		_TABLE_STAGE tb_stage = TableManager.Inst.m_TABLE_STAGE.Find(stage_table_index);
		if (tb_stage == null)
			return false;
		// A run count above the day's clear_limit is refused before any ticket check.
		if (count > SingletonBase<GameDataMng>.Inst.cur_player.clear_limit)
		{
			ShowLack("LimitCount");
			return false;
		}
		// For 3 runs with dwClearTicketCount 2 and dwLeaderTicketCount 5, 6 clear tickets and 15
		// tickets are needed. The second check and its message run only when the first passes.
		return Check((long)tb_stage.GetCurClearTicketCount(), (int)tb_stage.dwClearTicketCount * count, true, "NotEnoughMaterial")
			&& Check(SingletonBase<GameDataMng>.Inst.cur_player.ticket, (int)tb_stage.dwLeaderTicketCount * count, true, "NotEnoughTicket");
	}

	public void AddMonsterSlot()
	{
		AskSlot("NotEnoughStorageSpace");
	}

	public void AddItemSlot()
	{
		AskSlot("NotEnoughStorageSpace");
	}

	void AskSlot(string key)
	{
		// Monster and item storage ask the same question; OK on this box sends UIOpenMiniShop to
		// this object.
		UIMessagebox.MessageBox box = new UIMessagebox.MessageBox();
		box.strTitle = I2.Loc.ScriptLocalization.Get("Message");
		box.strMessage = I2.Loc.ScriptLocalization.Get(key);
		box.Type = UIMessagebox.TYPE.BASIC;
		box.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
		box.strOkFuncName = "UIOpenMiniShop";
		box.goTarget = gameObject;
		SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(box);
	}

	public void UIOpenMiniShop()
	{
		// In the lobby (state NONE) the top bar switches to its shop tab; anywhere else the mini
		// shop opens as a popup.
		if (GameDataMng.game_state == GameDataMng.GAME_STATE.NONE)
			UILobbyTop.OnClickLobbyTopUI(UILobbyTop.LOBBY_STATE.SHOP);
		else
			OpenUI<UIBase>(UIID.SHOP_MINI, true, true);
	}

	// Going into a match puts the player on the stage's team (the arena or the party slot), the one the other players load
	// him with; the lobby's user data brings his own team back.
	public void TeamAutoChange(uint stage_table_index)
	{
		// Only PvP, party and day stages change the team; PvP gives STAGE_PVP, while party and day
		// stages give STAGE_RAID.
		if (!_TABLE_STAGE.IsPvPStage(stage_table_index) && !_TABLE_STAGE.IsPartyStage(stage_table_index) && !_TABLE_STAGE.IsDaysStage(stage_table_index))
			return;
		SingletonBase<GameDataMng>.Inst.cur_player.user_data.nTeam = (int)(_TABLE_STAGE.IsPvPStage(stage_table_index) ? GameDefine.StageKindType.STAGE_PVP : GameDefine.StageKindType.STAGE_RAID);
	}
	#endregion

	#region friends
	public void OtherUserLobby(string title, string nick_name, uint player_id)
	{
		UIMessagebox.MessageBox box = new UIMessagebox.MessageBox();
		box.strTitle = title;
		box.strMessage = StringMng.Format(I2.Loc.ScriptLocalization.Get("VisitMessage"), nick_name);
		box.Type = UIMessagebox.TYPE.BASIC;
		box.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
		box.strOkFuncName = "OnOtherUserLobby";
		// The id is boxed as a uint, which OnOtherUserLobby unboxes as the same type.
		box.objParam = player_id;
		box.goTarget = gameObject;
		SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(box);
	}

	void OnOtherUserLobby(object player_id)
	{
		OtherUserLobby((uint)player_id);
	}

	public void OtherUserLobby(uint player_id)
	{
		// The current stage index is sent with the request.
		SingletonBase<JsProtocol>.Inst.RequestOtherUserLobby(player_id, (int)SingletonBase<GameDataMng>.Inst.stage_table_index);
	}

	// The visited player's data goes to the character screen, which shows it.
	public void OtherUserLobby(JsonStruct._data data)
	{
		// Opened as a popup; Set is sent to it, and a screen without that method ignores the
		// message.
		UIBase ui = OpenUI<UIBase>(UIID.CHARACTER_INFO, true, true);
		if (ui != null)
			ui.SendMessage("Set", data, SendMessageOptions.DontRequireReceiver);
	}

	public string FriendHeartExpireTime(uint player_id)
	{
		JsonStruct.GiifInfo gift = SingletonBase<GameDataMng>.Inst.GetPlayerGiftInfo(player_id, JalbeRix.Enum.eGIFTTYPE.GIFTTYPE_SOCIAL);
		DateTime end;
		// No social gift, or a time that does not parse, gives an empty string.
		if (gift == null || !DateTime.TryParse(gift.gifttime, out end))
			return string.Empty;
		// The parsed time is compared with local time.
		TimeSpan left = end - DateTime.Now;
		if (left.TotalSeconds <= 0)
			return string.Empty;
		// Hours are the total and do not wrap at a day: 26 h 5 min 3 s left shows as 26:05:03.
		return string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
	}

	public void SendHeart(string nick_name, uint player_id)
	{
		SingletonBase<SocketMng>.Inst.PacketManager.Send_Gift(player_id, JalbeRix.Enum.eGIFTTYPE.GIFTTYPE_SOCIAL, 0);
		// The note stays up for 1 second.
		SingletonBase<UIMessageboxMng>.Inst.AddMessageBoxSimple(StringMng.Format(I2.Loc.ScriptLocalization.Get("SendHeartText"), nick_name), 1f, UIMessageSimple.MessageType.Lobby_Message);
	}

	// Friend id 0 sends a heart to every game friend at once.
	public void SendFriendHeart(int friend_id)
	{
		SingletonBase<SocketMng>.Inst.PacketManager.Send_Gift((uint)friend_id, JalbeRix.Enum.eGIFTTYPE.GIFTTYPE_SOCIAL, 0);
	}

	public void SendInvite(string nick_name, uint player_id, JsProtocol.Func_jsResponse_arg callback)
	{
		Dictionary<string, object> body = new Dictionary<string, object>();
		body.Add("playerid", (uint)SingletonBase<GameDataMng>.Inst.my_player_id);
		body.Add("friendid", player_id);
		// Without a callback, a default one shows the sent note when the server returns code 1.
		if (callback == null)
		{
			callback = delegate (object result)
			{
				if (JsProtocol.JsReturn((string)result).returncode == 1)
					SingletonBase<UIMessageboxMng>.Inst.AddMessageBoxSimple(StringMng.Format(I2.Loc.ScriptLocalization.Get("SendInviteText"), nick_name), 1f, UIMessageSimple.MessageType.Lobby_Message);
			};
		}
		// The request runs as a coroutine on JsProtocol's object.
		SingletonBase<JsProtocol>.Inst.StartCoroutine(JsProtocol.RequestFriendInvite(body, callback));
	}
	#endregion

	#region message box answers (goTarget is this object)
	void OnPartyInviteOk(object param)
	{
		// The OK answer allows the invite with 1; the cancel answer below refuses it with 0.
		AnswerPartyInvite(param, 1);
	}

	void OnPartyInviteCancel(object param)
	{
		AnswerPartyInvite(param, 0);
	}

	void AnswerPartyInvite(object param, int allow)
	{
		_PACKET_SERVER_CLIENT_MULTIPLAY_INVITE packet = param as _PACKET_SERVER_CLIENT_MULTIPLAY_INVITE;
		// The answer is sent only when the param is a multiplay invite packet.
		if (packet == null)
			return;
		// The player's Party_Invite option is sent with the answer.
		SingletonBase<SocketMng>.Inst.PacketManager.Send_Multi_Play_Allow(packet.dwPlayerID, packet.nStageID, allow, SingletonBase<OptionMng>.Inst.Party_Invite);
	}

	void Send_Change_Stage_Rank(object param)
	{
		int[] values = param as int[];
		// The param must be an int array with at least two values; only its first two are sent.
		if (values != null && values.Length >= 2)
			SingletonBase<SocketMng>.Inst.PacketManager.Send_Change_Stage_Rank(values[0], values[1]);
	}
	#endregion
}
