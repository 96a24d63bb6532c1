// The engine's part of a start: settings, the scene loader (scene name -> its root script), the objects a scene or prefab
// would hold in the inspector's fields, and a report of what the game shows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using JalbeRix;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
    public static class Boot
    {
        // The root script of each scene that has one; any other scene (Lobby, the stages) loads as an empty root object
        // that the code fills (UIMng.LoadLobby, StageMng.LoadStageAfter).
        public static readonly Dictionary<string, Type> SceneRoots = new Dictionary<string, Type>
        {
            { SceneChanger.Scene_Number.Intro.ToString(), typeof(Intro) },
            { SceneChanger.Scene_Number.Login.ToString(), typeof(Login) },
            { SceneChanger.Scene_Number.Patch.ToString(), typeof(Patch) },
        };

        // Array fields that the scene fills with more than the inspector's empty default: the terms panel has one toggle for
        // the terms of games and one for the terms of privacy; the patch screen has a version label, a state label and a bar.
        public static readonly Dictionary<string, int> ArraySizes = new Dictionary<string, int>
        {
            { "EndUserLicense.m_License", 2 },
            { "Patch.m_LabelVersion", 1 },
            { "Patch.m_LableState", 1 },
            { "Patch.m_Progress", 1 },
            // The patch screen's story (played while a first start downloads the game data): its layout and three screens.
            { "Patch.m_HistoryLayouts", 1 },
            { "Patch.m_HistoryScreen", 3 },
            // A negative size: that many empty slots that the code fills (the lobby's avatar, its two monsters and the
            // previews of UILobbyCharacter.CAMERA_POSITION).
            { "UILobbyCharacter.characters", -8 },
            // The result screen's three character panels (avatar and two monsters).
            { "UIAdventureResult.character_info", 3 },
            // The shop's eight tabs (a table and a toggle each, table i filled from shop group i + 1; UISliderPopup opens
            // tabs 0 to 7) and the first of its money toggles, which Awake switches on; the costume shop's three tabs.
            { "UIShop.tables", 8 },
            { "UIShop.toggles", 8 },
            { "UIShop.ui_money_toggles", 1 },
            { "UICostumeShop.tables", 3 },
            { "UICostumeShop.toggles", 3 },
            // The enchant screen's slots, one per UIEnchant.SLOT (to COSTUME_MATERIAL_2); the enchant result's before,
            // current and enchanted items.
            { "UIEnchant.UIItem_slots", 16 },
            { "UIEnchantEffect.UIItem_slots", 3 },
            // Item mix: the output and four material slots (resetMixData), and a recipe table per tab of its toggle tab:
            // categories 1 to 3 and the monster-item tab that SetMode keeps last.
            { "UIItemMix.slot_data", 5 },
            { "UIItemMix.ui_item_mix_table", 4 },
            { "UIItemMix.ui_toggle_tab.ui_toggle", 4 },
            // Monster combine: a slot list (result, material and grade slots) per tab of its three.
            { "UIMix.slot_list", 3 },
            // The key settings: a label and a toggle per KEY_AXIS and per KEY_BUTTON (the toggles' order follows the enums).
            { "UIInputCustomize.txt_axises", 6 },
            { "UIInputCustomize.txt_buttons", 8 },
            { "UIInputCustomize.toggle_tab_axis_weight.ui_toggle", 6 },
            { "UIInputCustomize.toggle_tab_axis.ui_toggle", 6 },
            { "UIInputCustomize.toggle_tab_button.ui_toggle", 8 },
            // A shop row's price icon per money type it shows (cash, gold, social, jewel, VIP point, recompose point).
            { "UIShopItem.itemValueType", 6 },
            // The monster book: its two popups, a row's three buttons, a popup's nine items and two state labels, an item's
            // nine infos, and an info's five skills with their commands.
            { "UIMonsterBook.ui_book_popups", 2 },
            { "UIBookInfo.obj_btn", 3 },
            { "UIBookPopup.ui_book_items", 9 },
            { "UIBookPopup.txt_states", 2 },
            { "UIBookItem.ui_book_item_infos", 9 },
            { "UIBookSelectItemInfo.icon_skills", 5 },
            { "UIBookSelectItemInfo.txt_skill_command", 5 },
            // The skill screen's three combo lists, a list's two positions, the combo info's three skills a side.
            { "UINewSkillList.ui_skill_combo_list", 3 },
            { "UISkillComboList.positions", 2 },
            { "UISkillComboInfo.ui_left_skill_infos", 3 },
            { "UISkillComboInfo.ui_right_skill_infos", 3 },
            // An event quest row's three button states; the territory screen's twenty nodes.
            { "UIEventInfo.btn_state", 3 },
            { "UITerritorySelect.TerritoryNode", 20 },
            // The talk box's six shows (UITalk.Set picks one by the talk's kind); the NPC talk's two.
            { "UITalk.show_tween", 6 },
            { "UINpcTalk.show_tween", 2 },
            // The NPC talk's text of each show (its index picks the label), and a portrait with its fade per TABLE_TALK image.
            { "UINpcTalk.m_context", 2 },
            { "UINpcTalk.tutorial_img", 4 },
            { "UINpcTalk.tutorial_img_color", 4 },
            // The chat's lines: a cell each for the newest twenty of the channel shown.
            { "UIChat.ui_chat_messages", 20 },
            // The attendance board's two kinds (normal or new-user, premium); a day icon shows the day's first reward.
            { "UIAttendCheck.obj_attend_type", 2 },
            { "UIAttendCheckIcon.ui_icon", 1 },
            { "UIInstantStageClearResult.character_info", 3 },
            // The battle HUD's character bar: a card for the hero and each of its two monsters.
            { "UICharacterChange.uiPlayers", 3 },
            // The arena's and the siege's lists of character bars: the manager fills bars 0 and 1.
            { "UICharacterChangeList.ui_character_changes", 2 },
            // The arena's rank rewards: a slot per reward of a TABLE_ARENA_RANK_REWARD row (one per arena grade).
            { "UIArenaRankReward.ui_arena_rank_reward_infos", 3 },
            // The stage list's buttons for the stages of a zone.
            { "UINewStageButtonList.ui_StageButton", 5 },
            // The combo counter's digits (units first) and their highlights.
            { "UICombo.txt_count", 5 },
            { "UICombo.txt_count_highlight", 5 },
            // The guild-war start screen's twenty member icons.
            { "UIGuildWar_Start.guildWarStart_Memberinfo", 20 },
            // A siege upgrade slot's four states: locked, empty, upgrading, complete.
            { "UISiegeUpgradeInfo.activers", 4 },
            // Smelting: four materials and four skill slots (shown to the recipe's slot count), and the reel of the recipe's
            // twenty-five skill options.
            { "UIItemMake.ui_material_items_icon", 4 },
            { "UIItemMake.txt_material_items_count", 4 },
            { "UIItemMake.ui_items_skill", 4 },
            { "UIItemMake.ui_items_skill_block", 4 },
            { "UIItemMake.ui_items_random_skill", 25 },
            // The settings: a tab per UISetting.Page (its options' toggles are in Options).
            { "UISetting.m_TabPages", 5 },
            // A stage's ranking popup: ten rows, each with the party's two monsters.
            { "UIStageRank.ui_rank_infos", 10 },
            { "UIStageRankInfo.icon_monsters", 2 },
            // An account button's two states: linked (as the main account), to link.
            { "UIAccountBtn.m_State", 2 },
            // The lobby's time compensation: a claim button and an item icon per reward.
            { "UITimeCompensation.ui_buttons", 3 },
            { "UITimeCompensation.ui_items", 3 },
        };

        // A screen's toggle tabs and how many toggles each holds, the first saved checked: the monster book's two books and
        // the categories of each.
        public static readonly Dictionary<string, int> ToggleTabs = new Dictionary<string, int>
        {
            // The events window's main tabs, one per TABLE_EVENT group.
            { "UIEventPopup.ui_main_tabs", 1 },
            { "UIMonsterBook.ui_toggle_tab", 2 },
            { "UIMonsterBook.ui_monster_toggle_tab", 1 },
            { "UIMonsterBook.ui_item_toggle_tab", 1 },
            // The chat's tabs, one per ChatInfoMng.CHANNEL.
            { "UIChat.toggle_tab", (int)ChatInfoMng.CHANNEL.MAX },
            // The monster combine's three offers (UIMix.OnToggleChange).
            { "UIMix.toggle_tab", 3 },
        };

        // The battle HUD (the game root's PlayerControllerInfo): its panel of controls is up, its joystick sends to it, and
        // the prefab holds the HP bars, the combo counter, the mini map, the navigation arrows and the character bar.
        // The events window's sub tab shows the page of its event in its view; the skill trees' node positions and a combine
        // slot's place for its monster are up too.
        public static readonly HashSet<string> Shown = new HashSet<string> { "PlayerControllerInfo.game_hud", "UIEventSubTab.m_EventView", "UISkillComboList.positions", "MixSlot.obj_slot" };
        public static readonly Dictionary<string, Type> Receivers = new Dictionary<string, Type>
        {
            { "UIJoyStick.m_Event_Reeceiver", typeof(PlayerControllerInfo) },
        };
        public static readonly Dictionary<Type, Type[]> Holds = new Dictionary<Type, Type[]>
        {
            { typeof(PlayerControllerInfo), new[] { typeof(UIHPMng), typeof(UICombo), typeof(UIMiniMap), typeof(UINavigationMng), typeof(UICharacterChangeMng) } },
            // The lobby's hot-time icons, which ask the server for its hot time.
            { typeof(UILobby), new[] { typeof(UIHotTime) } },
        };

        // Blank children that an object holds where the code takes them by index (the enchant result's before, current
        // and enchanted views under item_obj).
        public static readonly Dictionary<string, int> ChildCounts = new Dictionary<string, int>
        {
            { "UIEnchantEffect.item_obj", 3 },
            { "UIMonsterBook.ui_monster_table", 4 },
            { "UIMonsterBook.ui_item_table", 4 },
            { "UIEvent.ui_reuse_table", 4 },
            { "UIFriendlist.mUIList_table", 4 },
            { "UIFriendlist.mUIPermit_table", 4 },
            { "UIFriendlist.mUIRecommend_table", 4 },
            { "UIArenaRank.ui_table", 4 },
            { "UIEventPopup.ui_sub_table", 2 },
            // Each recipe table of the item mix holds four rows; a combine slot's grade holds seven stars.
            { "UIItemMix.ui_item_mix_table", 4 },
            { "MixSlot.obj_star_grade", 7 },
        };

        // Children that the code finds by name (UIMixSlot.SetSpriteStarGrade: star_1 to star_7), named from 1 up.
        public static readonly Dictionary<string, string> ChildNames = new Dictionary<string, string>
        {
            { "MixSlot.obj_star_grade", "star_{0}" },
        };

        // The script that each of those children carries: the rows of a reuse table (the monster book's monsters, an
        // event page's quests).
        public static readonly Dictionary<string, Type> ChildScripts = new Dictionary<string, Type>
        {
            { "UIMonsterBook.ui_monster_table", typeof(UIBookInfo) },
            { "UIMonsterBook.ui_item_table", typeof(UIBookInfo) },
            { "UIEvent.ui_reuse_table", typeof(UIEventInfo) },
            // The friends screen's lists: friends, requests received or sent, recommended or found players; the arena's
            // ranking.
            { "UIFriendlist.mUIList_table", typeof(UIFriendInfo) },
            { "UIFriendlist.mUIPermit_table", typeof(UIFriendInfo_Permition) },
            { "UIFriendlist.mUIRecommend_table", typeof(UIFriendInfo_Recommend) },
            { "UIArenaRank.ui_table", typeof(UIArenaRankInfo) },
            { "UIEventPopup.ui_sub_table", typeof(UIEventSubTab) },
            { "UIItemMix.ui_item_mix_table", typeof(UIItemMixInfo) },
            { "MixSlot.obj_star_grade", typeof(UISprite) },
        };

        // A widget that sits in a group of its own under its owner, named here, where the code shows and hides the
        // widget's parent (the enchant result's price and point boxes).
        public static readonly Dictionary<string, string> Groups = new Dictionary<string, string>
        {
            { "UIEnchantEffect.txt_cash", "obj_cash" },
            { "UIEnchantEffect.txt_point", "obj_point" },
        };

        // Other components that a field's object carries beside its own (the day icon's toggle has the collider that its
        // Awake switches off).
        public static readonly Dictionary<string, Type[]> Components = new Dictionary<string, Type[]>
        {
            { "UIAttendCheckIcon.ui_toggle", new[] { typeof(BoxCollider) } },
            // Each row of the events window's sub tabs ("[]": what each child carries) is a toggle.
            { "UIEventPopup.ui_sub_table[]", new[] { typeof(UIToggle) } },
            // The talk box's touch blockers are sprites that Init makes nearly clear.
            { "UITalk.touch_block", new[] { typeof(UISprite) } },
            { "UITalk.touch_block2", new[] { typeof(UISprite) } },
            // The chat's input fields show their text in a label (UIInput.label, found on Awake).
            { "UIChat.ui_input_id", new[] { typeof(UILabel) } },
            { "UIChat.ui_input_message", new[] { typeof(UILabel) } },
            // The friend search's name is the label of its input field; an account button is a button.
            { "UIFriendlist.mFriendFind_NickName", new[] { typeof(UIInput) } },
            { "UISetting/Account_Facebook", new[] { typeof(UIButton) } },
            { "UISetting/Account_GooglePlus", new[] { typeof(UIButton) } },
            // Facebook's panel shows and hides its parts as the link stands, and its icon is a sprite.
            { "UISetting/Account_Facebook.m_ActivatePanel", new[] { typeof(UIActiver) } },
            { "UIAccountControl.m_Icon", new[] { typeof(UISprite) } },
        };

        // A scene panel (a GameObject field) that holds a script not named after the field: Login's server list and the
        // server name on its server button.
        public static readonly Dictionary<string, Type> PanelScripts = new Dictionary<string, Type>
        {
            { "Login.m_ServerList", typeof(ServerPanel) },
            { "Login.m_ServerChanger", typeof(ServerName) },
            { "UISetting/Account_Facebook.m_ActivatePanel", typeof(UIAccountControl) },
        };

        // Values that a scene or prefab sets in the inspector: Login's server list takes its node prefab from Resources
        // (there is no ResourceManager before the patch); a screen's kind.
        public static readonly Dictionary<string, object> Values = new Dictionary<string, object>
        {
            { "ServerPanel.internal_resource", true },
            // Screens whose prefabs are popups (the back key closes the last one opened).
            { "UIQuest.ui_type", UIBase.UI_TYPE.POPUP },
            { "UIArenaRankHelp.ui_type", UIBase.UI_TYPE.POPUP },
            // The settings' account page: a button per sign-in network; Google+'s links its account at once (its sign-in is
            // Android's), Facebook's opens the panel that links it.
            { "UISetting/Account_Facebook.m_Type", JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_FACEBOOK },
            { "UISetting/Account_Facebook.m_ActionType", UIAccountBtn.TYPE.ACTION },
            { "UISetting/Account_GooglePlus.m_Type", JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_GOOGLEPLUS },
        };

        // Parts of a screen's prefab that no field of its script names (script/part name -> the part's script), made as the
        // fields' objects are: the settings' account page with its link buttons and its warning.
        public static readonly Dictionary<string, Type> Parts = new Dictionary<string, Type>
        {
            { "UISetting/Account_Facebook", typeof(UIAccountBtn) },
            { "UISetting/Account_GooglePlus", typeof(UIAccountBtn) },
            { "UISetting/UIAccountManager", typeof(UIAccountManager) },
        };

        // Toggles that the prefab wires to a method of the script above them (onChange), those of one field in a group of
        // their own: the friends screen's tabs (and the settings' options).
        public static readonly Dictionary<string, string> Handlers = new Dictionary<string, string>
        {
            { "UIFriendlist.mTBList", "OnClickList" },
            { "UIFriendlist.mTBFollow", "OnClickFollow" },
            { "UIFriendlist.mTBPermit", "OnCheckPermit" },
            { "UIFriendlist.mTBRequest", "OnCheckRequest" },
            { "UIFriendlist.mTBInvite", "OnClickInvite" },
            { "UIFriendlist.mTBSort", "OnClickSort" },
        };

        // The settings' options: a toggle tab each, with a toggle per value of the option (on/off options 0 and 1; graphics
        // quality from best to lowest, frame rate 60, 45, 30; the skill buttons' A and B layouts), wired to its handler.
        public static readonly Dictionary<string, (int Values, string Handler)> Options = new Dictionary<string, (int Values, string Handler)>
        {
            { "UISetting.ui_vibration_toggle_tab.ui_toggle", (2, "OnVibrationToggleChange") },
            { "UISetting.ui_chat_notification_toggle_tab.ui_toggle", (2, "OnChatNotificationToggleChange") },
            { "UISetting.ui_floor_click_move_toggle_tab.ui_toggle", (2, "OnFloorClickMoveToggleChange") },
            { "UISetting.ui_party_invite_toggle_tab.ui_toggle", (2, "OnPartyInviteToggleChange") },
            { "UISetting.ui_avoid_skill_position_toggle_tab.ui_toggle", (2, "OnAvoidSkillPositionToggleChange") },
            { "UISetting.ui_joystic_dynamic_area_toggle_tab.ui_toggle", (2, "OnJoysticDynamicAreaToggleChange") },
            { "UISetting.ui_shader_warmup_toggle_tab.ui_toggle", (2, "OnShaderWarmupToggleChange") },
            { "UISetting.ui_auto_arena_toggle_tab.ui_toggle", (2, "OnAutoArenaToggleChange") },
            { "UISetting.ui_auto_siege_toggle_tab.ui_toggle", (2, "OnAutoSiegeToggleChange") },
            { "UISetting.ui_graphics_quality_toggle_tab.ui_toggle", (4, "OnGraphicsQualityToggleChange") },
            { "UISetting.ui_graphics_frame_toggle_tab.ui_toggle", (3, "OnGraphicFrameToggleChange") },
            { "UISetting.ui_anti_aliasing_toggle_tab.ui_toggle", (2, "OnAntiAliasingToggleChange") },
            { "UISetting.ui_fast_bloom_toggle_tab.ui_toggle", (2, "OnFastBloomToggleChange") },
            { "UISetting.ui_shadow_toggle_tab.ui_toggle", (2, "OnShadowToggleChange") },
            { "UISetting.ui_damage_toggle_tab.ui_toggle", (2, "OnDamageToggleChange") },
            { "UISetting.ui_fog_toggle_tab.ui_toggle", (2, "OnFogToggleChange") },
            { "UISetting.ui_bgm_toggle_tab.ui_toggle", (2, "OnBGMToggleChange") },
            { "UISetting.ui_fx_sound_toggle_tab.ui_toggle", (2, "OnFXSoundToggleChange") },
            { "UISetting.ui_voice_toggle_tab.ui_toggle", (2, "OnVoiceToggleChange") },
        };

        // Each option's toggles are laid out and wired as the field's others are.
        static Boot()
        {
            foreach (KeyValuePair<string, (int Values, string Handler)> option in Options)
            {
                ArraySizes.Add(option.Key, option.Value.Values);
                Handlers.Add(option.Key, option.Value.Handler);
            }
        }

        // Toggles that a prefab holds under its root where the code reads its children: the language screen's, one per
        // language of the game's terms and named after it, in the screen's group (212), each calling OnChangeValue.
        public static readonly Dictionary<Type, (string[] Names, int Group, string Handler)> ChildToggles = new Dictionary<Type, (string[] Names, int Group, string Handler)>
        {
            { typeof(UISettingsLanguage), (new[] { "English", "Korean" }, 212, "OnChangeValue") },
        };

        // Scripts whose prefab holds their [HideInInspector] fields as it holds the others (the settings' option tabs, its
        // version, server and territory labels and its coupon entry).
        public static readonly HashSet<Type> HiddenSaved = new HashSet<Type> { typeof(UISetting) };

        // Fields that the scene leaves empty: the code sets them at run time (the battle camera's targets are the players
        // that PlayerControllerInfo hands it) or shows them only when set (its debug read-out; an item icon's VIP popup and
        // package, which only their lists' rows have). A combine slot holds a monster only once the player puts one there.
        public static readonly HashSet<string> Unset = new HashSet<string> { "CameraControl.Target", "CameraControl.Target_2", "CameraControl.m_txt_camera_info", "UIItemIcon.ui_vip_popup", "UIItemIcon.ui_shop_package", "MixSlot.ui_item" };

        // Fields that hold an object of their own rather than one of that name elsewhere in the prefab: each localized label
        // has its own label; each side of the guild war start screen (a script named here) its own labels.
        public static readonly HashSet<string> Own = new HashSet<string> { "UILabelLocalization.ui_label", "UIGuildWarStart_Guildvs" };

        // Art-only prefabs whose root carries a script of the game (Resources path -> script), built once with their
        // fields filled: the attendance board's day icon, Login's server node and the stage's cut-scene rig. UIMng's
        // screens (its screen table: UIID -> script and prefab path) are built the same way, saved inactive.
        public static readonly Dictionary<string, Type> Prefabs = new Dictionary<string, Type>
        {
            { "UI/Prefab/Attend/UIAttendIcon", typeof(UIAttendCheckIcon) },
            { "Server", typeof(ServerNode) },
            { "Stage/Cut_Scene_Camera", typeof(CameraForCutScene) },
            // The credits' line (UICredits.LoadXML): a label.
            { "UI/Prefab/Lobby/UILabel", typeof(UILabel) },
            // The message boxes (UIMessageboxMng.GetMessageBox), each prefab with its kind of box.
            { "ui/prefab/Messagebox/Messagebox", typeof(UIMessagebox) },
            { "ui/prefab/Messagebox/MessageBox_ExitGame", typeof(UIMessagebox) },
            { "ui/prefab/Messagebox/MessageBox_InputText", typeof(UIMessageboxInputText) },
            { "ui/prefab/Messagebox/Messagebox_TimeOut", typeof(UIMessageboxTimeOut) },
            { "ui/prefab/Messagebox/Messagebox_SelectCount", typeof(UIMessageboxSelectCount) },
            { "ui/prefab/Messagebox/Messagebox01", typeof(UIMessageboxSelectChannel) },
            { "ui/prefab/Messagebox/Messagebox02", typeof(UIMessageboxPrivate) },
            { "ui/prefab/Messagebox/Help_window", typeof(UIHelpWindow) },
            { "ui/prefab/Messagebox/Messagebox04", typeof(UIMessageboxInputText) },
            { "ui/prefab/Messagebox/Messagebox06", typeof(UIMessageboxMixItem) },
            // The battle HUD's root, the damage numbers and the tooltip (UIMng.InstantiateUI).
            { "UI/Prefab/Game/UIGameRoot", typeof(PlayerControllerInfo) },
            { "UI/Prefab/Game/UIDamageText", typeof(UILabel) },
            { "UI/Prefab/UIToolTip", typeof(UIToolTip) },
            // The loading screens, popups, rows and parts that the code instantiates for their script (Util.InstantiateComponent).
            { "ui/prefab/Loading/UILoading", typeof(UILoadingCircle) },
            { "ui/prefab/Loading/bas_loading_progress", typeof(UILoadingProgress) },
            { "UI/Prefab/Lobby/UISliderPopup", typeof(UISliderPopup) },
            { "UI/Prefab/Lobby/UICurrencyEffect", typeof(UICurrencyEffect) },
            { "UI/Prefab/UIUserName", typeof(UIUserName) },
            { "UI/Prefab/UIHP", typeof(UIHP) },
            { "UI/Prefab/Console/btn_log", typeof(UIButton) },
            { "UI/Prefab/Tutorial/move_text", typeof(MoveText) },
            { "Fx/FxPacks/UI/fxPack_UI_Tutorial_Target", typeof(csFxPack) },
            { "UI/Prefab/Lobby/Inventory/UIInventoryInfo", typeof(UIItem) },
            { "UI/Prefab/Lobby/Inventory/UIInventoryInfoBack", typeof(UIItemBack) },
            { "UI/Prefab/Shop/UIShopItem", typeof(UIShopItem) },
            { "UI/Prefab/Mail/UIMailInfo", typeof(UIMailInfo) },
            { "UI/Prefab/Quest/UIQuestInfo", typeof(UIQuestInfo) },
            { "UI/Prefab/Lobby/UIFriendCompanionInfo", typeof(UIFriendCompanionInfo) },
            { "UI/Prefab/Lobby/MultiPlay/UIMultiPlayInviteInfo", typeof(UIMultiPlayInviteInfo) },
            { "UI/Prefab/Lobby/MultiPlay/UIMultiPlayPlayerInfo", typeof(UIMultiPlayPlayerInfo) },
            { "UI/Prefab/Skill/UISkillComboButton", typeof(UISkillComboButton) },
            { "UI/Prefab/ItemMake/UIItemSkillInfo", typeof(UIItemSkillInfo) },
            { "UI/Prefab/MonsterBook/UIItemSkillInfo", typeof(UIItemSkillInfo) },
            { "UI/Prefab/PVP/UIDayStageInfo", typeof(UIDayStageInfo) },
            { "UI/Prefab/Game/UIPartyStageInfo", typeof(UINewStageInfo) },
            { "UI/Prefab/Game/UIChallengeStageInfo", typeof(UINewStageInfo) },
            { "UI/Prefab/Game/UIArena_PVP_LogInfo", typeof(UIArena_PVP_LogInfo) },
            { "UI/Prefab/Game/UICharacterChange", typeof(UICharacterChange) },
            { "UI/Prefab/Game/UICharacterChangePVP", typeof(UICharacterChangeList) },
            { "UI/Prefab/Game/UICharacterChangeSiege", typeof(UICharacterChangeList) },
            { "UI/Prefab/Game/UINavigation", typeof(UINavigation) },
            { "UI/Prefab/Game/UIMiniMapInfo", typeof(UIMiniMapInfo) },
            { "UI/Prefab/Game/UIPlayerOther", typeof(UIPlayer) },
            { "UI/Prefab/Game/UIItemSelect", typeof(UIItemSelect) },
            { "UI/Prefab/Game/UIResultItem", typeof(UIItem) },
            { "UI/Prefab/Game/UIInstantStageResultItemList", typeof(UIAdventureResultItemList) },
            { "UI/Prefab/Lobby/Guildwar/UIGuildwarRankingInfo", typeof(UIGuildwarRankingInfo) },
            { "UI/Prefab/Lobby/Siege/UISiegeUpgradeInfo", typeof(UISiegeUpgradeInfo) },
        };

        // Prefabs that are saved inactive: the cut-scene rig waits until a cut scene starts it; the HUD's root, a damage
        // number and the tooltip until the code shows them; a ranking row until its list has made it a reuse item.
        public static readonly HashSet<string> InactivePrefabs = new HashSet<string> { "Stage/Cut_Scene_Camera", "UI/Prefab/Game/UIGameRoot", "UI/Prefab/Game/UIDamageText", "UI/Prefab/UIToolTip", "UI/Prefab/Lobby/Guildwar/UIGuildwarRankingInfo" };

        const int MaxDepth = 4;
        const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly s_Game = typeof(UIMng).Assembly;

        static GameObject s_SceneRoot;
        static HashSet<Component> s_Screens = new HashSet<Component>();
        static readonly Dictionary<UILabel, string> s_Labels = new Dictionary<UILabel, string>();
        static readonly Dictionary<Character, Vector3> s_Characters = new Dictionary<Character, Vector3>();
        static readonly Dictionary<Character, string> s_CharacterNames = new Dictionary<Character, string>();
        static int s_ErrorsSeen;
        // The last toggle group that the host's layout gave a field's or a toggle tab's toggles (above the groups that the code
        // names).
        static int s_Groups = 1000;
        static string s_SocketState;
        static bool s_Story;

        // The start-up CDN host that the code fixes; mapped to cdn ("addr:port"), else to the environment's mapping, else to
        // the server stand-in's default control/CDN port on this machine.
        public static string CdnHost
        {
            get
            {
                FieldInfo f = typeof(StartupServices).GetField("StartupUrl", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
                return new Uri((string)f.GetValue(null)).Host;
            }
        }

        const string TranslationHost = "translation.googleapis.com";
        public static string PictureHost
        {
            get { return new Uri(MgSocialMng.GetFacebookTextureUrl("0", null, 1)).Host; }
        }

        public static void Setup(string dataDir, string cdn = null)
        {
            Engine.PersistentDataPath = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(Engine.PersistentDataPath);
            Engine.ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
            if (cdn != null || !Engine.HostMap.ContainsKey(CdnHost))
                Engine.HostMap[CdnHost] = cdn ?? "127.0.0.1:" + common.YG2_CONTORL_PORT;
            // The translation service that TranslationMng posts to is answered by the same stand-in as the CDN.
            if (cdn != null || !Engine.HostMap.ContainsKey(TranslationHost))
                Engine.HostMap[TranslationHost] = Engine.HostMap[CdnHost];
            // The profile pictures' host (MgSocialMng.GetFacebookTextureUrl) goes to the same server stand-in.
            if (cdn != null || !Engine.HostMap.ContainsKey(PictureHost))
                Engine.HostMap[PictureHost] = Engine.HostMap[CdnHost];
            Engine.Reset();
            Engine.SceneLoader = name => LoadScene(name);
            // The term sources that Patch loads from the CDN's pack are prefabs that carry a LanguageSource.
            AssetBundle.RegisterReader(I2.Loc.LanguageSource.FromBundle);
            TutorialCreator.Register();
            foreach (KeyValuePair<string, Type> prefab in Prefabs)
            {
                string path = prefab.Key;
                Type script = prefab.Value;
                Resources.RegisterPrefab(path, () => Placeholder(path, script, !InactivePrefabs.Contains(path)));
            }
            foreach (UIMng.UIID id in System.Enum.GetValues(typeof(UIMng.UIID)))
            {
                Type script = UIMng.GetScreenType(id);
                if (script != null)
                    Resources.RegisterPrefab(AssetBundleCommon.GetFilePathWithoutExtension(UIMng.GetPrefabPath(id, script)), () => Placeholder(script.Name, script, false));
            }
            s_SceneRoot = null;
            s_Screens.Clear();
            s_Labels.Clear();
            s_Characters.Clear();
            s_CharacterNames.Clear();
            s_ErrorsSeen = 0;
            s_SocketState = null;
            s_Story = false;
        }

        // The first scene, loaded at the end of the next frame as Unity loads it.
        public static void Start()
        {
            Application.LoadLevel(SceneChanger.Scene_Number.Intro.ToString());
        }

        public static GameObject LoadScene(string name)
        {
            Engine.Show("scene", name);
            s_Labels.Clear();
            var root = new GameObject(name);
            Type type;
            if (SceneRoots.TryGetValue(name, out type))
            {
                root.SetActive(false);
                Component script = root.AddComponent(type);
                FillInspectorFields(root, script);
                Intro intro = script as Intro;
                if (intro != null && intro.m_JalberixLogo != null)
                    intro.m_JalberixLogo.AddComponent<LogoAnimation>().Receiver = intro;
                root.SetActive(true);
            }
            else
            {
                EventPages();
                if (IsStageScene(name))
                {
                    StageCamera(root);
                    if (StageEnemies)
                        SubStagePrefabs(name);
                    AgoraNpcs(root, name);
                }
            }
            s_SceneRoot = root;
            return root;
        }

        static GameObject Placeholder(string path, Type script, bool active)
        {
            var go = new GameObject(Path.GetFileName(path));
            go.SetActive(false);
            Carries(go, go.AddComponent(script));
            go.SetActive(active);
            return go;
        }

        // A prefab's root script with what the prefab holds for it, marked for the report.
        public static void Carries(GameObject go, Component script)
        {
            FillInspectorFields(go, script);
            Type[] parts;
            if (Holds.TryGetValue(script.GetType(), out parts))
                foreach (Type part in parts)
                    Widget(go, go, part.Name, part, 0, script.GetType().Name + "." + part.Name);
            foreach (KeyValuePair<string, Type> part in Parts.Where(p => p.Key.StartsWith(script.GetType().Name + "/")))
                Widget(null, go, part.Key.Substring(part.Key.IndexOf('/') + 1), part.Value, 0, part.Key);
            (string[] Names, int Group, string Handler) children;
            if (ChildToggles.TryGetValue(script.GetType(), out children))
                foreach (string name in children.Names)
                    Wire(go, new[] { (UIToggle)Widget(go, go, name, typeof(UIToggle), 0) }, children.Group, children.Handler);
            ToggleTabsOf(script);
            go.AddComponent<Mark>().Script = script;
        }

        // Toggles in a group (0: none), each calling the method of that name on the first script above them that has it.
        static void Wire(GameObject owner, UIToggle[] toggles, int group, string handler)
        {
            MonoBehaviour receiver = null;
            for (Transform t = owner.transform; receiver == null && t != null; t = t.parent)
                receiver = t.GetComponents<MonoBehaviour>().FirstOrDefault(b => b.GetType().GetMethod(handler) != null);
            foreach (UIToggle toggle in toggles)
            {
                toggle.group = group;
                EventDelegate.Add(toggle.onChange, new EventDelegate(receiver, handler));
            }
        }

        // The host's mark on the root of a prefab that it builds: the report shows the prefab's script as it comes up.
        sealed class Mark : MonoBehaviour
        {
            public Component Script;
        }

        // The intro logo's animation: it plays when the logo shows, and the event on its last frame calls the scene's
        // OnJalberixFinish.
        sealed class LogoAnimation : MonoBehaviour
        {
            public const float Length = 2f;
            public Intro Receiver;

            System.Collections.IEnumerator Start()
            {
                yield return new WaitForSeconds(Length);
                if (Receiver != null)
                    Receiver.SendMessage("OnJalberixFinish");
            }
        }

        // The event pages that the event tab instantiates (UI/Prefab/ and an event's szSubPath): each carries its UIEvent.
        static void EventPages()
        {
            foreach (_TABLE_EVENT row in TableManager.Inst.m_Table_Event.All())
            {
                string path = "UI/Prefab/" + row.szSubPath;
                Resources.RegisterPrefab(path, () => Placeholder(path, typeof(UIEvent), true));
            }
        }

        static bool IsStageScene(string name)
        {
            foreach (_TABLE_STAGE row in TableManager.Inst.m_TABLE_STAGE.All())
                if (row.szScene == name)
                    return true;
            return false;
        }

        // Whether a stage's first sub-stage prefab holds its enemies (the host's runs); else it is a blank placeholder (the tests
        // place their own).
        public static bool StageEnemies;

        // The first sub-stage prefab of each stage of the scene: a CreateEnemy marker (level 1) for each creature that the stage's
        // TABLE_STAGE row lists, in a row 2 m in front of the start.
        static void SubStagePrefabs(string scene)
        {
            foreach (_TABLE_STAGE row in TableManager.Inst.m_TABLE_STAGE.All())
            {
                _TABLE_STAGE tb = row;
                if (tb.szScene == scene)
                    Resources.RegisterPrefab(tb.sub_stage_path[0], () => SubStage(tb));
            }
        }

        static GameObject SubStage(_TABLE_STAGE tb)
        {
            var go = new GameObject(Path.GetFileName(tb.sub_stage_path[0]));
            foreach (uint creature in tb.dwCreature_index.Where(c => c != 0))
            {
                var marker = new GameObject("CreateEnemy" + go.transform.childCount);
                marker.transform.parent = go.transform;
                marker.transform.localPosition = new Vector3(go.transform.childCount - 1, 0, 2);
                CreateEnemy enemy = marker.AddComponent<CreateEnemy>();
                enemy.creature_table_index = (int)creature;
                enemy.creature_level = 1;
            }
            return go;
        }

        // An agora's scene holds its NPCs under "NPC": one that enters each field dungeon of the stage table, named after its
        // NpcMng type (FIELD_DUNGEON_1, ...).
        static void AgoraNpcs(GameObject root, string scene)
        {
            if (!TableManager.Inst.m_TABLE_STAGE.All().Any(row => row.is_agora && row.szScene == scene))
                return;
            var npcs = new GameObject("NPC");
            npcs.transform.parent = root.transform;
            NpcMng.TYPE type = NpcMng.TYPE.FIELD_DUNGEON_1;
            foreach (_TABLE_STAGE row in TableManager.Inst.m_TABLE_STAGE.All().Where(row => row.is_field_stage))
            {
                var go = new GameObject((type++).ToString());
                go.transform.parent = npcs.transform;
                Npc npc = go.AddComponent<Npc>();
                npc.info.function_type = Npc.FUNCTION_TYPE.FIELD_DUNGEON_ENTER;
                npc.info.stage_table_index = (int)row.dwID;
            }
        }

        // A stage scene holds the battle camera rig: the main camera with its CameraVariable and CameraControl (without the
        // debug label that a test scene gives it).
        static void StageCamera(GameObject root)
        {
            var go = new GameObject("Main Camera");
            go.transform.parent = root.transform;
            go.tag = "MainCamera";
            go.SetActive(false);
            Camera camera = go.AddComponent<Camera>();
            go.AddComponent<CameraVariable>();
            CameraControl control = go.AddComponent<CameraControl>();
            // The controller moves the camera on its own object.
            control.target_camera = camera;
            FillInspectorFields(root, control);
            go.SetActive(true);
        }

        // A screen's toggle tabs as ToggleTabs says, the first saved checked, each tab's toggles a group of their own.
        static void ToggleTabsOf(Component screen)
        {
            foreach (FieldInfo f in screen.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                int count;
                UIToggleTab tab = f.GetValue(screen) as UIToggleTab;
                if (tab != null && tab.ui_toggle.Length == 0 && ToggleTabs.TryGetValue(screen.GetType().Name + "." + f.Name, out count))
                {
                    tab.ui_toggle = new UIToggle[count];
                    int group = ++s_Groups;
                    for (int i = 0; i < count; i++)
                    {
                        tab.ui_toggle[i] = (UIToggle)Widget(null, tab.gameObject, "ui_toggle[" + i + "]", typeof(UIToggle), 1);
                        tab.ui_toggle[i].startsActive = i == 0;
                        tab.ui_toggle[i].group = group;
                    }
                }
            }
        }

        // Gives each field that the inspector would fill and that is still unset what a saved scene or prefab holds: an
        // object field a blank object of its type on a child named after the field (a panel that the code shows later starts
        // hidden), a string "", an array or list an empty one, a serializable class a new instance, a serializable struct one
        // whose objects sit in a group of their own. A field names the same object as another field of that name under root,
        // or the owner's own ancestor of that type; a GameObject field named m_X holds the game's script X when there is one.
        // The other scripts on the object (RequireComponent) are filled too.
        public static void FillInspectorFields(GameObject root, Component comp)
        {
            Fill(root, comp.gameObject, comp, 0);
            foreach (Component other in comp.GetComponents<Component>())
                if (other != comp)
                    Fill(root, comp.gameObject, other, 0);
        }

        static void Fill(GameObject root, GameObject owner, object target, int depth, string scope = null)
        {
            for (Type t = target.GetType(); t != null && t.Assembly == s_Game; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(InstanceFields))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                        continue;
                    string key = Key(target, t, f.Name, scope);
                    if (Unset.Contains(key))
                        continue;
                    object preset;
                    if (Values.TryGetValue(key, out preset))
                        f.SetValue(target, preset);
                    object current = f.GetValue(target);
                    System.Collections.ICollection empty = current as System.Collections.ICollection;
                    if (current != null && !(empty != null && empty.Count == 0 && ArraySizes.ContainsKey(key)))
                    {
                        // A serialized class that the script makes itself: its arrays come at least empty, as the engine
                        // deserializes them (the camera's zoom steps).
                        if (!(current is Object) && !f.FieldType.IsValueType && current.GetType().Assembly == s_Game && Serializable(current.GetType()))
                            foreach (FieldInfo a in current.GetType().GetFields(InstanceFields).Where(a => a.IsPublic && a.FieldType.IsArray && a.GetValue(current) == null))
                                a.SetValue(current, Array.CreateInstance(a.FieldType.GetElementType(), 0));
                        // An array of structs that the script makes itself (a combine slot list's seven slots): each one laid out.
                        Type element = f.FieldType.GetElementType();
                        Array items = current as Array;
                        if (items != null && Struct(element))
                            for (int i = 0; i < items.Length; i++)
                                if (items.GetValue(i).Equals(Activator.CreateInstance(element)))
                                    items.SetValue(Blank(root, owner, f.Name + "[" + i + "]", element, depth, true, key), i);
                        continue;
                    }
                    bool objects = depth < MaxDepth && (!f.IsDefined(typeof(HideInInspector), false) || HiddenSaved.Contains(t));
                    object value = Blank(root, owner, f.Name, f.FieldType, depth, objects, key);
                    if (value != null)
                        f.SetValue(target, value);
                    string handler;
                    if (value != null && Handlers.TryGetValue(key, out handler))
                        Wire(owner, value as UIToggle[] ?? new[] { (UIToggle)value }, value is UIToggle[] ? ++s_Groups : 0, handler);
                }
            }
        }

        // A field's layout key: the key of the field that holds the object followed by ".field" (a toggle tab's toggles on
        // one screen), else "Script.field" with the script's own class, else with the class that declares the field (a
        // derived screen may hold another layout than its base: the costume shop's three tabs); the first that a layout names.
        static string Key(object target, Type declaring, string field, string scope)
        {
            foreach (string key in new[] { scope + "." + field, target.GetType().Name + "." + field })
                if (ArraySizes.ContainsKey(key) || ChildCounts.ContainsKey(key) || Groups.ContainsKey(key) || Components.ContainsKey(key) || PanelScripts.ContainsKey(key) || Values.ContainsKey(key))
                    return key;
            return declaring.Name + "." + field;
        }

        static object Blank(GameObject root, GameObject owner, string name, Type type, int depth, bool objects, string key)
        {
            if (type == typeof(string))
                return "";
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                if (type.GetArrayRank() != 1 || !Serializable(element))
                    return null;
                int count;
                if (!ArraySizes.TryGetValue(key, out count))
                    count = 0;
                Array array = Array.CreateInstance(element, Math.Abs(count));
                // A slot that holds a component is a row of its own (a panel, a cell): its fields name objects inside it.
                for (int i = 0; i < count; i++)
                    array.SetValue(typeof(Component).IsAssignableFrom(element) ? Widget(null, owner, name + "[" + i + "]", element, depth, key) : Blank(root, owner, name + "[" + i + "]", element, depth, objects, key), i);
                return array;
            }
            // A list is laid out as an array of its element (the arena's two character bars).
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return Serializable(type.GetGenericArguments()[0]) ? Activator.CreateInstance(type, Blank(root, owner, name, type.GetGenericArguments()[0].MakeArrayType(), depth, objects, key)) : null;
            Type receiver;
            if (type == typeof(GameObject) && key != null && Receivers.TryGetValue(key, out receiver))
                return ((Component)Ancestor(owner, receiver))?.gameObject;
            if (type == typeof(GameObject) && key != null && Shown.Contains(key))
            {
                GameObject shown = Child(owner, name);
                shown.SetActive(true);
                return shown;
            }
            if (type == typeof(GameObject))
                return objects ? Named(root, name, null) ?? Panel(root, owner, name, depth, key) : null;
            if (typeof(Component).IsAssignableFrom(type))
                return objects ? Named(Own.Contains(key) || Own.Contains(key?.Split('.')[0]) ? owner : root, name, type) ?? Ancestor(owner, type) ?? Widget(root, owner, name, type, depth, key) : null;
            if (typeof(Object).IsAssignableFrom(type))
                return objects ? Asset(name, type) : null;
            if (depth < MaxDepth && !type.IsValueType && type.Assembly == s_Game && Serializable(type) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object value = Activator.CreateInstance(type);
                Fill(root, owner, value, depth + 1);
                return value;
            }
            // A serializable struct holds objects of its own, in a group named after its field (each item mix slot its icon
            // and labels).
            if (depth < MaxDepth && Struct(type))
            {
                object value = Activator.CreateInstance(type);
                GameObject group = Child(owner, name);
                group.SetActive(true);
                Fill(group, group, value, depth + 1);
                return value;
            }
            return null;
        }

        static bool Struct(Type t)
        {
            return t != null && t.IsValueType && !t.IsEnum && t.Assembly == s_Game && Serializable(t);
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray || t.IsGenericType || t.IsInterface || t.IsAbstract && !typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t))
                return false;
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        static object Named(GameObject root, string name, Type type)
        {
            foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
            {
                if (t.name != name)
                    continue;
                if (type == null)
                    return t.gameObject;
                Component c = t.GetComponent(type);
                if (c != null)
                    return c;
            }
            return null;
        }

        static object Ancestor(GameObject owner, Type type)
        {
            if (type.Assembly != s_Game)
                return null;
            for (Transform t = owner.transform; t != null; t = t.parent)
            {
                Component c = t.GetComponent(type);
                if (c != null)
                    return c;
            }
            return null;
        }

        static GameObject Child(GameObject owner, string name)
        {
            var go = new GameObject(name);
            go.transform.parent = owner.transform;
            go.SetActive(false);
            return go;
        }

        static GameObject Panel(GameObject root, GameObject owner, string name, int depth, string key)
        {
            GameObject go = Child(owner, name);
            Type script;
            if (key == null || !PanelScripts.TryGetValue(key, out script))
                script = name.StartsWith("m_") ? s_Game.GetType(name.Substring(2)) : null;
            if (script != null && typeof(Component).IsAssignableFrom(script) && !script.IsAbstract)
                Fill(root, go, go.AddComponent(script), depth + 1);
            Contents(go, key, depth);
            return go;
        }

        // What the object of a field holds beside its own script: other components and blank children, as the layout says.
        static void Contents(GameObject go, string key, int depth)
        {
            Type script = null;
            if (key != null)
                ChildScripts.TryGetValue(key, out script);
            Type[] components;
            if (key != null && Components.TryGetValue(key, out components))
                foreach (Type type in components)
                    go.AddComponent(type);
            int count;
            if (key != null && ChildCounts.TryGetValue(key, out count))
                for (int i = 0; i < count; i++)
                {
                    string named;
                    GameObject child = Child(go, ChildNames.TryGetValue(key, out named) ? string.Format(named, i + 1) : go.name + "[" + i + "]");
                    if (Components.TryGetValue(key + "[]", out components))
                        foreach (Type type in components)
                            child.AddComponent(type);
                    if (script != null)
                        Fill(child, child, child.AddComponent(script), depth + 1);
                }
        }

        // The group that a widget sits in: an object of that name under the owner, shown.
        static GameObject Group(GameObject owner, string key)
        {
            string name;
            if (key == null || !Groups.TryGetValue(key, out name))
                return owner;
            Transform group = owner.transform.Find(name);
            if (group != null)
                return group.gameObject;
            GameObject go = Child(owner, name);
            go.SetActive(true);
            return go;
        }

        static object Widget(GameObject root, GameObject owner, string name, Type type, int depth, string key = null)
        {
            if (type.IsAbstract || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour))
                return null;
            GameObject go = Child(Group(owner, key), name);
            Contents(go, key, depth);
            Component c = type == typeof(Transform) ? go.transform : go.AddComponent(type);
            Fill(root ?? go, go, c, depth + 1, key);
            go.SetActive(true);
            return c;
        }

        static object Asset(string name, Type type)
        {
            if (type.IsAbstract)
                return null;
            try
            {
                Object asset = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Activator.CreateInstance(type, true);
                asset.name = name;
                return asset;
            }
            catch (Exception)
            {
                return null;
            }
        }

        // Prints what the last frames brought: exceptions, each screen as it comes up (with its texts), the scene's own texts
        // as they change, and the connection's state.
        public static void Report()
        {
            lock (Engine.Errors)
            {
                for (; s_ErrorsSeen < Engine.Errors.Count; s_ErrorsSeen++)
                {
                    Exception e = Engine.Errors[s_ErrorsSeen];
                    string at = (e.StackTrace ?? "").Split('\n').FirstOrDefault(l => l.Trim().Length > 0) ?? "";
                    Engine.Show("exception", e.GetType().Name + ": " + e.Message + " " + at.Trim());
                }
            }
            var shown = new HashSet<Component>();
            foreach (Mark mark in Object.FindObjectsOfType<Mark>())
                if (shown.Add(mark.Script) && !s_Screens.Contains(mark.Script))
                    Engine.Show("screen", mark.Script.GetType().Name + Texts(mark.gameObject));
            s_Screens = shown;
            if (s_SceneRoot != null)
            {
                foreach (UILabel label in s_SceneRoot.GetComponentsInChildren<UILabel>())
                {
                    string last;
                    if (!string.IsNullOrEmpty(label.text) && (!s_Labels.TryGetValue(label, out last) || last != label.text))
                        Engine.Show(s_SceneRoot.name, label.text);
                    s_Labels[label] = label.text;
                }
            }
            // The patch screen's story: when its layout comes up in place of the default one, and when it goes.
            Patch patch = s_SceneRoot != null ? s_SceneRoot.GetComponent<Patch>() : null;
            bool story = patch != null && patch.m_HistoryLayouts.Length > 0 && patch.m_HistoryLayouts[0].activeInHierarchy;
            if (story != s_Story)
                Engine.Show("story", story ? "shown (" + patch.m_HistoryScreen.Length + " screens)" : "ended");
            s_Story = story;
            // Each player's character as it comes into the stage (with its side), where it is sent to walk, and when it goes.
            Character[] present = Object.FindObjectsOfType<Character>();
            foreach (Character c in s_Characters.Keys.Where(c => !present.Contains(c)).ToArray())
            {
                Engine.Show("character", s_CharacterNames[c] + " is gone");
                s_Characters.Remove(c);
                s_CharacterNames.Remove(c);
            }
            foreach (Character c in present)
            {
                if (c.info == null || !c.info.is_player)
                    continue;
                Vector3 to = c.nav_agent ? c.nav_agent.destination : c.cached_transform.position;
                Vector3 last;
                if (!s_Characters.TryGetValue(c, out last))
                {
                    Engine.Show("character", c.name + ": player " + c.info.player_id + ", party " + c.info.party_id);
                    s_CharacterNames[c] = c.name;
                }
                else if (to != last)
                    Engine.Show("character", c.name + " walks to (" + to.x.ToString("0.#", System.Globalization.CultureInfo.InvariantCulture) + ", " + to.z.ToString("0.#", System.Globalization.CultureInfo.InvariantCulture) + ")");
                s_Characters[c] = to;
            }
            SocketMng socket = SingletonBase<SocketMng>.Get;
            string state = socket != null ? socket.behaviorState.ToString() : null;
            if (state != null && state != s_SocketState)
                Engine.Show("socket", state);
            s_SocketState = state;
        }

        static string Texts(GameObject go)
        {
            string text = string.Join(" | ", go.GetComponentsInChildren<UILabel>().Select(l => l.text).Where(s => !string.IsNullOrEmpty(s)).Distinct());
            if (text.Length > 200)
                text = text.Substring(0, 200) + "...";
            return text.Length > 0 ? ": " + text : "";
        }
    }
}
