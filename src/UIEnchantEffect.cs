/*
 * Shows the outcome screen after an item or monster is enchanted, composed, upgraded, recomposed
 * or drawn from a shop, and plays a short effect sequence before it reveals the result. A caller
 * passes the outcome to one of the Set overloads. The detailed Set stores the mode in the type and
 * state fields, resets every panel, loads result models through the lobby character UI, and then
 * calls Run unless a layout has cleared is_run. Run picks a coroutine or a delayed button reveal
 * by type and state; the monster coroutines end in EnchantResult, ComposeResult or their own
 * reveal code, and OnClickSkip jumps straight to those results. Effect packs and loaded characters
 * are cached in fields and reused while the screen lives; DestroyObj releases them on each
 * detailed Set, on CloseUI and on destroy. Button handlers send purchase, upgrade, compose and
 * recompose requests through the packet manager, and popups call back into this object by method
 * name.
 */
using static JalbeRix.Enum;
using static JalbeRix.Protocol;
using JalbeRix.Struct;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIEnchantEffect : UIBase
{
	/// <summary>
	/// Picks which result layout and effect sequence Set and Run use; together with Type it decides
	/// every branch in this class.
	/// </summary>
	public enum State
	{
		ENCHANT,
		COMPOSE,
		PICK,
		UPGRADE,
		RECOMPOSE
	}

	/// <summary>
	/// Whether the result is an item, drawn with UIItem widgets, or a monster, drawn as a 3D
	/// character through the lobby character UI.
	/// </summary>
	public enum Type
	{
		ITEM,
		MONSTER
	}

	/// <summary>
	/// Parents for the widgets Awake creates: index 0 holds before_item, 1 current_item, 2
	/// upgrade_item, and 3 onward the siege compose widgets, so it needs at least 3 +
	/// ui_siege_compose.Length entries.
	/// </summary>
	public GameObject[] UIItem_slots;

	/// <summary>
	/// Item shown in the compose/upgrade layout (child 0 of item_obj); CloseUI reads its item to
	/// decide whether to step back a screen.
	/// </summary>
	public UIItem before_item;

	/// <summary>
	/// Small item widget shown in the pick layout and at the end of UpgradeEffect.
	/// </summary>
	public UIItem current_item;

	/// <summary>
	/// Item widget of the item enchant layout; its item decides which follow-up popup opens and
	/// whether CloseUI steps back.
	/// </summary>
	public UIItem upgrade_item;

	public UIItem[] ui_siege_compose;

	public UILabel[] txt_siege_names;

	public UILabel txt_ability_title;

	public UILabel txt_ability;

	public UILabel[] txt_ability_name_array;

	public UILabel[] txt_ability_value_array;

	public UILabel txt_before_enchant;

	public UILabel[] txt_before_ability_name_array;

	public UILabel[] txt_before_ability_value_array;

	public UILabel[] txt_cur_ability_name_array;

	public UILabel[] txt_cur_Ability_value_array;

	public UILabel text;

	public UILabel title;

	public UIChangeType ui_change_type;

	public UILabel txt_name;

	public UILabel item_name;

	public UILabel item_enchant;

	public UILabel txt_use_cash;

	public UILabel enchant_ability_title;

	public UILabel enchant_ability_before;

	public UILabel enchant_ability_cur;

	public UILabel enchant_ability_add;

	public UITable table;

	public UIButton button;

	public UIButton one_more_button;

	public UIButton reCompose_button;

	public UIButton reCompose_button_ad;

	public UIButton ui_all_gain_btn;

	public UILabel reCompose_label;

	public UISprite ui_use_cash_icon;

	public UICountActiver ui_creature_grade;

	public UITexture ui_character_texture;

	public UILabel txt_cash;

	public UILabel txt_point;

	public GameObject skill_obj;

	public GameObject ability_obj;

	public GameObject fail_obj;

	public GameObject monster_obj;

	public GameObject item_obj;

	public GameObject siege_overlap_obj;

	public GameObject itemskillinfo;

	public GameObject pick_ruby_type;

	public GameObject pick_social_type;

	public GameObject pick_jewel_type;

	public GameObject pick_point_type;

	public GameObject monster_name_background;

	/// <summary>
	/// InitItemSkill, SetItemSkill and SetMonsterSkill loop to a fixed 4, so this array needs at
	/// least four entries.
	/// </summary>
	public UIIcon[] skill_icon = new UIIcon[4];

	public UIContinuityPick ui_continuity_pick;

	public UIBookSelectItemInfo ui_book_select_item_info;

	/// <summary>
	/// Loaded models: slots 0 and 1 are the two material monsters used by enchant or compose, and
	/// slot 2 is the result monster. Pick and recompose fill only slot 2.
	/// </summary>
	private Character[] character = new Character[3];

	private Type type = Type.MONSTER;

	/// <summary>
	/// Creature table ids for the three character slots, in the same order; 0 marks a slot with no
	/// monster in the current result.
	/// </summary>
	private int[] mon_index = new int[3];

	/// <summary>
	/// Shop row id used for price labels and the one-more purchase. The detailed Set stores it
	/// after GetOneMoreShopID remaps it, while the continuity Set overloads store it as given.
	/// </summary>
	private int sender_id;

	private bool enchant_success = true;

	/// <summary>
	/// The detailed Set resets this to true; SiegeItemPick clears it so that Set does not call Run
	/// for the static siege layout.
	/// </summary>
	private bool is_run = true;

	/// <summary>
	/// The Item passed as the result monster to the last detailed Set; coroutines and click
	/// handlers read it after Set has returned.
	/// </summary>
	private Item monster_data;

	private Item item_data;

	/// <summary>
	/// Background effect behind the result monster, created on first use in PickEffect or
	/// EnchantEffect and afterwards moved and reactivated instead of created again.
	/// </summary>
	private csFxPack fx;

	/// <summary>
	/// Sparkle behind item results, shared by ItemPick and UpgradeEffect with the same create-once,
	/// reactivate-later pattern.
	/// </summary>
	private csFxPack fx_item;

	private csFxPack enchant_fx_item;

	/// <summary>
	/// Trail that travels between the material monsters during a monster enchant; TurnOffFX
	/// completes its tween before hiding it.
	/// </summary>
	private csFxPack fx_enchant;

	/// <summary>
	/// One trail per material monster during compose.
	/// </summary>
	private csFxPack[] fx_compose = new csFxPack[2];

	/// <summary>
	/// Reusable skill detail rows under ui_itemskill_table. The list grows from a prefab when
	/// needed and never shrinks; surplus rows are hidden instead.
	/// </summary>
	private List<UIItemSkillInfo> ui_item_skill_infos = new List<UIItemSkillInfo>();

	public UITable ui_itemskill_table;

	public UISprite itemskillbackImage;

	private State state;

	public int sound_index_success;

	public int sound_index_fail;

	public int sound_index_processing;

	/// <summary>
	/// Price that OnClickReCompose passes to CheckCash. It starts at 15 and ReComposeButton
	/// replaces it whenever it finds a shop row for the result's grade.
	/// </summary>
	private int reComposePrice = 15;

	/// <summary>
	/// Builds the fixed item widgets once and subscribes to lobby state changes; OnDestroy removes
	/// the subscription.
	/// </summary>
	private void Awake()
	{
		m_UIID = UIMng.UIID.ENCHANT_EFFECT;
		before_item = Item.CreateUI();
		NGUITools.SetChild(UIItem_slots[0], before_item.gameObject);
		current_item = Item.CreateUI();
		NGUITools.SetChild(UIItem_slots[1], current_item.gameObject);
		upgrade_item = Item.CreateUI();
		NGUITools.SetChild(UIItem_slots[2], upgrade_item.gameObject);
		// Siege widget i goes under slot 3 + i, after the three fixed widgets.
		for (int i = 0; i < ui_siege_compose.Length; i++)
		{
			ui_siege_compose[i] = Item.CreateUI();
			NGUITools.SetChild(UIItem_slots[3 + i], ui_siege_compose[i].gameObject);
		}
		UILobbyTop lobbyTop = UIMng.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
		if ((bool)lobbyTop)
		{
			lobbyTop.On_ChangeLobbyState += On_ChangeLobbyState;
		}
	}

	/// <summary>
	/// Releases cached effects and characters, then unsubscribes. The UIMng.Get check skips the
	/// lookup when the manager no longer exists.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		DestroyObj();
		if (!UIMng.Get)
		{
			return;
		}
		UILobbyTop lobbyTop = UIMng.Get.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
		if ((bool)lobbyTop)
		{
			lobbyTop.On_ChangeLobbyState -= On_ChangeLobbyState;
		}
	}

	/// <summary>
	/// Restores the cached effects for the current type and points the lobby camera at the enchant
	/// position that renders into ui_character_texture.
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();
		TurnOnFX();
		UILobbyCharacter lobbyCharacter = UIMng.Inst.GetUI<UILobbyCharacter>(UIMng.UIID.LOBBY_CHARACTER);
		if ((bool)lobbyCharacter)
		{
			lobbyCharacter.FocusPosition(UILobbyCharacter.CAMERA_POSITION.ENCHANT, ui_character_texture);
		}
	}

	/// <summary>
	/// Hides effects and characters while the screen is inactive; they stay cached until
	/// DestroyObj.
	/// </summary>
	protected override void OnDisable()
	{
		base.OnDisable();
		TurnOffFX();
		if ((bool)UIMng.Get)
		{
			UILobbyCharacter lobbyCharacter = UIMng.Get.GetUI<UILobbyCharacter>(UIMng.UIID.LOBBY_CHARACTER);
			if ((bool)lobbyCharacter)
			{
				lobbyCharacter.HideAllCharacter();
			}
		}
	}

	/// <summary>
	/// Starts the presentation for the mode Set stored. Coroutines are started by name, which is
	/// what lets the string StopCoroutine calls here and in OnClickSkip cancel a run still in
	/// progress before a new one begins. Item ENCHANT has no branch because Set already shows that
	/// result in full.
	/// </summary>
	public void Run()
	{
		switch (type)
		{
		case Type.ITEM:
			switch (state)
			{
			case State.UPGRADE:
			case State.COMPOSE:
				StopCoroutine("UpgradeEffect");
				StartCoroutine("UpgradeEffect");
				break;
			// Item pick reveals the OK button after one second and shows the price of another
			// draw.
			case State.PICK:
			{
				Invoke("DelayButton", 1f);
				if (sender_id <= 0)
				{
					break;
				}
				_TABLE_SHOP shop = TableManager.Inst.m_TABLE_SHOP[(uint)sender_id];
				if (shop == null)
				{
					break;
				}
				if ((bool)txt_use_cash)
				{
					txt_use_cash.text = "X" + shop.fPriceValue;
				}
				if ((bool)ui_use_cash_icon)
				{
					ui_use_cash_icon.spriteName = _TABLE_SHOP.GetPriceSpriteName(shop.dwPriceType);
				}
				// The one-more button is offered for every price type except 5 and 8; a row with
				// price type 1 schedules DelayOneMoreButton, and one with type 8 does not.
				if (shop.dwPriceType != 5 && shop.dwPriceType != 8)
				{
					Invoke("DelayOneMoreButton", 1f);
				}
				break;
			}
			}
			break;
		case Type.MONSTER:
			switch (state)
			{
			case State.ENCHANT:
			case State.COMPOSE:
				StopCoroutine("EnchantEffect");
				StartCoroutine("EnchantEffect");
				break;
			case State.PICK:
			case State.RECOMPOSE:
				StopCoroutine("PickEffect");
				StartCoroutine("PickEffect");
				break;
			}
			break;
		}
	}

	/// <summary>
	/// Multi-draw result for items: switches to the continuity pick panel and hands it the whole
	/// array. Unlike the detailed Set, it neither destroys cached objects nor calls Run, and it
	/// keeps nShopID without remapping it.
	/// </summary>
	public void Set(_ITEM_DATA[] items_data, int nShopID)
	{
		if (items_data == null)
		{
			return;
		}
		if ((bool)ui_book_select_item_info)
		{
			ui_book_select_item_info.gameObject.SetActive(value: false);
		}
		type = Type.ITEM;
		state = State.PICK;
		sender_id = nShopID;
		SetContinuityPickEnabled(nShopID);
		if ((bool)ui_continuity_pick)
		{
			ui_continuity_pick.Set(items_data);
		}
	}

	/// <summary>
	/// Multi-draw result for monsters, with the same steps as the item overload.
	/// </summary>
	public void Set(_MONSTER_DATA[] monsters_data, int nShopID)
	{
		if (monsters_data == null)
		{
			return;
		}
		if ((bool)ui_book_select_item_info)
		{
			ui_book_select_item_info.gameObject.SetActive(value: false);
		}
		type = Type.MONSTER;
		state = State.PICK;
		sender_id = nShopID;
		SetContinuityPickEnabled(nShopID);
		if ((bool)ui_continuity_pick)
		{
			ui_continuity_pick.Set(monsters_data);
		}
	}

	/// <summary>
	/// Detailed single result. monster1 and monster2 are the materials, monster is the result
	/// monster, and item is the item result. It resets everything, records the mode and the three
	/// monster ids, builds the layout for the type and state, and then calls Run. When required
	/// data is missing, it deactivates the whole screen and returns before Run.
	/// </summary>
	public void Set(Type eType, State eState, _TABLE_CREATURE monster1, _TABLE_CREATURE monster2, Item monster, Item item, bool success, int shop_sender_id)
	{
		is_run = true;
		DestroyObj();
		// When the object was active, this toggle runs OnDisable and then OnEnable. That
		// re-applies TurnOffFX/TurnOnFX and the camera focus after DestroyObj has cleared the
		// cached objects.
		base.gameObject.SetActive(value: false);
		base.gameObject.SetActive(value: true);
		monster_data = monster;
		item_data = item;
		type = eType;
		state = eState;
		if ((bool)ui_book_select_item_info)
		{
			ui_book_select_item_info.gameObject.SetActive(value: false);
		}
		// Clears all three ids so that a slot left out of this call does not keep a previous
		// result's id.
		for (int i = 0; i < 3; i++)
		{
			mon_index[i] = 0;
		}
		if (monster1 != null)
		{
			mon_index[0] = (int)monster1.dwID;
		}
		if (monster2 != null)
		{
			mon_index[1] = (int)monster2.dwID;
		}
		if (monster != null)
		{
			mon_index[2] = (int)monster.tb_creature.dwID;
		}
		enchant_success = success;
		// For example, shop id 1001 becomes 10901; an id with no mapping is kept unchanged.
		sender_id = GetOneMoreShopID(shop_sender_id);
		// Hides every optional panel and button; each layout below turns on only what it needs.
		if ((bool)one_more_button)
		{
			one_more_button.gameObject.SetActive(value: false);
		}
		if ((bool)ui_continuity_pick)
		{
			ui_continuity_pick.gameObject.SetActive(value: false);
		}
		if ((bool)reCompose_button)
		{
			reCompose_button.gameObject.SetActive(value: false);
		}
		if ((bool)reCompose_button_ad)
		{
			reCompose_button_ad.gameObject.SetActive(value: false);
		}
		if ((bool)skill_obj)
		{
			skill_obj.SetActive(value: false);
		}
		if ((bool)itemskillinfo)
		{
			itemskillinfo.gameObject.SetActive(value: false);
		}
		if ((bool)txt_cash)
		{
			txt_cash.transform.parent.gameObject.SetActive(value: false);
		}
		if ((bool)txt_point)
		{
			txt_point.transform.parent.gameObject.SetActive(value: false);
		}
		if ((bool)pick_ruby_type)
		{
			pick_ruby_type.SetActive(value: false);
		}
		if ((bool)pick_social_type)
		{
			pick_social_type.SetActive(value: false);
		}
		if ((bool)pick_jewel_type)
		{
			pick_jewel_type.SetActive(value: false);
		}
		if ((bool)pick_point_type)
		{
			pick_point_type.SetActive(value: false);
		}
		if ((bool)siege_overlap_obj)
		{
			siege_overlap_obj.SetActive(value: false);
		}
		// Stays null; SetItemSkill fills its own parameter copy.
		_TABLE_SKILL skill_table = null;
		UILobbyCharacter lobbyCharacter = UIMng.Inst.GetUI<UILobbyCharacter>(UIMng.UIID.LOBBY_CHARACTER);
		switch (type)
		{
		case Type.ITEM:
		{
			if ((bool)lobbyCharacter)
			{
				lobbyCharacter.HideAllCharacter();
			}
			if ((bool)fx_item && fx_item.gameObject.activeSelf)
			{
				fx_item.gameObject.SetActive(value: false);
			}
			if ((bool)enchant_fx_item && enchant_fx_item.gameObject.activeSelf)
			{
				enchant_fx_item.gameObject.SetActive(value: false);
			}
			if ((bool)monster_obj)
			{
				monster_obj.SetActive(value: false);
			}
			if ((bool)item_obj)
			{
				item_obj.SetActive(value: true);
			}
			if ((bool)button)
			{
				button.gameObject.SetActive(value: false);
			}
			// Without table data the item cannot be drawn, so the screen closes instead of showing
			// an empty result.
			if (item_data == null || item_data.tb_item == null)
			{
				NGUITools.SetActive(base.gameObject, state: false);
				return;
			}
			string fxPath = null;
			_TABLE_ABILITY_UI abilityUITable = UIItem.GetAbilityUITable(item);
			// item_obj holds three child layouts: child 0 for compose/upgrade, child 1 for pick,
			// child 2 for enchant. Each state activates exactly one of them.
			switch (state)
			{
			case State.COMPOSE:
			case State.UPGRADE:
				if ((bool)item_obj)
				{
					item_obj.transform.GetChild(0).gameObject.SetActive(value: true);
					item_obj.transform.GetChild(1).gameObject.SetActive(value: false);
					item_obj.transform.GetChild(2).gameObject.SetActive(value: false);
				}
				InitItemSkill();
				SetItemSkill(item, skill_table);
				// UPGRADE uses its own heading; COMPOSE uses the evolve heading for regular items
				// and the compose heading otherwise.
				if (state == State.UPGRADE)
				{
					text.text = I2.Loc.ScriptLocalization.Get("UpgradeComplete");
				}
				else if (item_data.Is_Item)
				{
					text.text = I2.Loc.ScriptLocalization.Get("EvolveComplete");
				}
				else
				{
					text.text = I2.Loc.ScriptLocalization.Get("ComposeComplete");
				}
				before_item.item = item_data;
				before_item.Init(item_data.tb_item);
				before_item.SetSize(208);
				break;
			case State.ENCHANT:
				item_obj.transform.GetChild(0).gameObject.SetActive(value: false);
				item_obj.transform.GetChild(1).gameObject.SetActive(value: false);
				item_obj.transform.GetChild(2).gameObject.SetActive(value: true);
				button.gameObject.SetActive(value: true);
				upgrade_item.item = item_data;
				upgrade_item.Init(item_data.tb_item);
				upgrade_item.SetSize(208);
				item_enchant.text = "+" + item_data.enchant;
				// The sparkle is parented to upgrade_item on first use and reactivated on later
				// enchants.
				if (enchant_fx_item == null)
				{
					fxPath = "Fx/FxPacks/UI_NGUI/Enchant/fxPack_NGUI_Popup_BgSparkle_01";
					enchant_fx_item = FXMng.Inst.FirePack(fxPath, upgrade_item.transform, null, default(Vector3), default(Vector3), 0.5f, -1f);
				}
				else
				{
					enchant_fx_item.gameObject.SetActive(value: true);
				}
				if ((bool)enchant_fx_item)
				{
					SoundMng.Inst.PlayDynamic((uint)sound_index_success, Vector3.zero, enchant_fx_item.transform);
				}
				if ((bool)enchant_ability_title)
				{
					enchant_ability_title.text = string.Empty;
				}
				if ((bool)enchant_ability_before)
				{
					enchant_ability_before.text = string.Empty;
				}
				if ((bool)enchant_ability_cur)
				{
					enchant_ability_cur.text = string.Empty;
				}
				if ((bool)enchant_ability_add)
				{
					enchant_ability_add.text = string.Empty;
				}
				// Ability gain: copies the base ability into two pooled info objects, applies the
				// enchant level read from UIEnchant and the current level, writes both values into
				// labels and shows the difference. Labels "120" and "135" give "(+15)". The
				// subtraction parses label text, so it depends on GetAbilityNameAndValue writing
				// bare integers there. Each pooled object goes back with PutObject.
				if (abilityUITable != null && item.tb_item_ability != null && item.total_ability_info != null)
				{
					// Stays 0 when the enchant screen is not open.
					int beforeEnchant = 0;
					UIEnchant uiEnchant = UIMng.Inst.GetUI<UIEnchant>(UIMng.UIID.ENCHANT);
					if ((bool)uiEnchant)
					{
						beforeEnchant = uiEnchant.before_enchant;
					}
					_TABLE_ABILITY_INFO beforeInfo = SingletonBase<ObjectPoolsMng>.Inst.ability_info.GetObject();
					_TABLE_ABILITY_INFO curInfo = SingletonBase<ObjectPoolsMng>.Inst.ability_info.GetObject();
					beforeInfo.Copy(item.tb_item_ability.info);
					curInfo.Copy(item.tb_item_ability.info);
					int enchant = item.enchant;
					Ability.ItemEnchantAbilityApply(ref beforeInfo, beforeEnchant);
					Ability.ItemEnchantAbilityApply(ref curInfo, enchant);
					abilityUITable.GetAbilityNameAndValue(curInfo, enchant_ability_title, enchant_ability_cur);
					abilityUITable.GetAbilityNameAndValue(beforeInfo, enchant_ability_title, enchant_ability_before);
					int addValue = int.Parse(enchant_ability_cur.text) - int.Parse(enchant_ability_before.text);
					enchant_ability_add.text = "(+" + addValue + ")";
					SingletonBase<ObjectPoolsMng>.Inst.ability_info.PutObject(ref beforeInfo);
					SingletonBase<ObjectPoolsMng>.Inst.ability_info.PutObject(ref curInfo);
				}
				fxPath = "Fx/FxPacks/UI_NGUI/Enchant/fxPack_NGUI_Enchant_Result";
				FXMng.Inst.FirePack(fxPath, upgrade_item.transform.position).SCALE(2f);
				// Offers the next step for the enchanted item. Promotion is checked first, then
				// evolve, then monster item compose, so at most one popup opens.
				if (upgrade_item.item.is_Item_Upgrade_Possible || upgrade_item.item.is_Monster_Item_Upgrade_Possible)
				{
					OpenPromotion(upgrade_item.item);
				}
				else if (upgrade_item.item.is_Item_Evolve_Possible)
				{
					OpenEvolve(upgrade_item.item);
				}
				else if (upgrade_item.item.is_Monster_Item_Compose_Possible)
				{
					OpenCompose(upgrade_item.item);
				}
				break;
			// Siege items with an enchant above 0 get the two-slot overlap layout. Siege items at
			// enchant 0 and all other items use the regular pick layout.
			case State.PICK:
				if (item.Is_Siege_Trap || item.Is_Siege_Guard || item.Is_Siege_Ordnance || item.Is_Siege_Servant)
				{
					if (item.enchant > 0)
					{
						SiegeItemPick(item);
						break;
					}
				}
				ItemPick(item);
				break;
			}
			break;
		}
		// The monster branch hides every result label and button; the coroutines show them once
		// the effect finishes.
		case Type.MONSTER:
			if ((bool)lobbyCharacter)
			{
				lobbyCharacter.FocusPosition(UILobbyCharacter.CAMERA_POSITION.ENCHANT, ui_character_texture);
			}
			if ((bool)fail_obj)
			{
				fail_obj.SetActive(value: false);
			}
			if ((bool)ability_obj)
			{
				ability_obj.SetActive(value: false);
			}
			if ((bool)monster_obj)
			{
				monster_obj.SetActive(value: true);
			}
			if ((bool)item_obj)
			{
				item_obj.SetActive(value: false);
			}
			if ((bool)button)
			{
				button.gameObject.SetActive(value: false);
			}
			if ((bool)title)
			{
				title.gameObject.SetActive(value: false);
			}
			if ((bool)ui_change_type)
			{
				ui_change_type.gameObject.SetActive(value: false);
			}
			if ((bool)txt_name)
			{
				txt_name.gameObject.SetActive(value: false);
			}
			if ((bool)table)
			{
				table.gameObject.SetActive(value: false);
			}
			if ((bool)monster_name_background)
			{
				monster_name_background.SetActive(value: false);
			}
			if ((bool)fx && fx.gameObject.activeSelf)
			{
				fx.gameObject.SetActive(value: false);
			}
			switch (state)
			{
			case State.ENCHANT:
			case State.COMPOSE:
			{
				// Both materials and the result must exist, and all three models must load, or the
				// screen closes.
				if (monster1 == null || monster2 == null || monster == null || monster.tb_creature == null)
				{
					NGUITools.SetActive(base.gameObject, state: false);
					return;
				}
				if ((bool)lobbyCharacter)
				{
					character[0] = lobbyCharacter.LoadEnchantMonster(mon_index[0]);
					character[1] = lobbyCharacter.LoadEnchantMonster(mon_index[1]);
					character[2] = lobbyCharacter.LoadEnchantMonster(mon_index[2]);
				}
				if (character[0] == null)
				{
					NGUITools.SetActive(base.gameObject, state: false);
					return;
				}
				if (character[1] == null)
				{
					NGUITools.SetActive(base.gameObject, state: false);
					return;
				}
				if (character[2] == null)
				{
					NGUITools.SetActive(base.gameObject, state: false);
					return;
				}
				// The materials sit at x = 1.5 and -1.5 around the hidden result at x = 0.
				// EnchantEffect later moves them and reveals slot 2.
				character[0].transform.localPosition = new Vector3(1.5f, character[0].transform.localPosition.y, 1f);
				character[1].transform.localPosition = new Vector3(-1.5f, character[1].transform.localPosition.y, 1f);
				character[2].transform.localPosition = new Vector3(0f, character[2].transform.localPosition.y, 1f);
				character[0].gameObject.SetActive(value: true);
				character[1].gameObject.SetActive(value: true);
				character[2].gameObject.SetActive(value: false);
				// Compose shows no ability comparison; only enchant goes on to fill it.
				if (state != State.ENCHANT)
				{
					break;
				}
				// Fixed row key for the monster ability labels. When Find returns null, the labels
				// stay empty.
				int abilityKey = 100000;
				_TABLE_ABILITY_UI monsterAbilityUI = TableManager.Inst.m_TABLE_ABILITY_UI.Find(abilityKey);
				// Clears every ability label first, so rows from a previous result do not remain
				// when the new result has fewer rows.
				for (int k = 0; k < txt_before_ability_name_array.Length; k++)
				{
					UILabel label = txt_before_ability_name_array[k];
					if (label != null)
					{
						label.text = string.Empty;
					}
				}
				for (int l = 0; l < txt_before_ability_value_array.Length; l++)
				{
					UILabel label = txt_before_ability_value_array[l];
					if (label != null)
					{
						label.text = string.Empty;
					}
				}
				for (int m = 0; m < txt_cur_ability_name_array.Length; m++)
				{
					UILabel label = txt_cur_ability_name_array[m];
					if (label != null)
					{
						label.text = string.Empty;
					}
				}
				for (int n = 0; n < txt_cur_Ability_value_array.Length; n++)
				{
					UILabel label = txt_cur_Ability_value_array[n];
					if (label != null)
					{
						label.text = string.Empty;
					}
				}
				// The before values are computed at nEnchant - 1 and the current ones at nEnchant,
				// so nEnchant 4 compares level 3 with level 4. Both infos come from the pool and
				// go back to it whether or not the labels are filled.
				txt_before_enchant.text = "+" + monster.monster_data.nEnchant;
				_TABLE_ABILITY_INFO beforeAbility = SingletonBase<ObjectPoolsMng>.Inst.ability_info.GetObject();
				_TABLE_ABILITY_INFO curAbility = SingletonBase<ObjectPoolsMng>.Inst.ability_info.GetObject();
				Ability.CalcAbility(ref beforeAbility, monster.tb_creature, monster.tb_ability, (uint)monster.monster_data.nLevel, monster.monster_data.nEnchant - 1, monster.random_ability);
				Ability.CalcAbility(ref curAbility, monster.tb_creature, monster.tb_ability, (uint)monster.monster_data.nLevel, monster.monster_data.nEnchant, monster.random_ability);
				if (monsterAbilityUI != null && monster.tb_ability != null && monster.total_ability_info != null)
				{
					monsterAbilityUI.GetAbilityNameAndValue(curAbility, txt_cur_ability_name_array, txt_cur_Ability_value_array, false);
					monsterAbilityUI.GetAbilityNameAndValue(beforeAbility, txt_before_ability_name_array, txt_before_ability_value_array, false);
				}
				SingletonBase<ObjectPoolsMng>.Inst.ability_info.PutObject(ref beforeAbility);
				SingletonBase<ObjectPoolsMng>.Inst.ability_info.PutObject(ref curAbility);
				break;
			}
			// Pick and recompose load only the result monster, and PickEffect reveals it.
			case State.PICK:
			case State.RECOMPOSE:
			{
				if (monster == null)
				{
					NGUITools.SetActive(base.gameObject, state: false);
					return;
				}
				if (monster.tb_creature == null)
				{
					NGUITools.SetActive(base.gameObject, state: false);
					return;
				}
				if ((bool)lobbyCharacter)
				{
					character[0] = null;
					character[1] = null;
					character[2] = lobbyCharacter.LoadEnchantMonster(mon_index[2]);
				}
				if (character[2] == null)
				{
					NGUITools.SetActive(base.gameObject, state: false);
					return;
				}
				character[2].gameObject.SetActive(value: false);
				title.text = I2.Loc.ScriptLocalization.Get("GetCreature");
				// monster_data is the same Item as monster here, because it was assigned at the
				// top of Set.
				txt_name.text = I2.Loc.ScriptLocalization.Get(monster_data.tb_creature.szName);
				// Recompose also shows the remaining recompose points and its own heading.
				if (state == State.RECOMPOSE)
				{
					if ((bool)txt_point)
					{
						txt_point.transform.parent.gameObject.SetActive(value: true);
						txt_point.text = GameDataMng.Inst.cur_player.user_data.nRecomposePoint.ToString();
					}
					title.text = I2.Loc.ScriptLocalization.Get("SuccessCompose");
				}
				break;
			}
			}
			break;
		}
		// is_run is false only after SiegeItemPick has run, which leaves the siege layout static.
		if (is_run)
		{
			Run();
		}
	}

	/// <summary>
	/// Shows a siege item's before/after pair. The first widget is built with the enchant lowered
	/// by one and the second with enchant 0, and then the original value is put back. An item at
	/// enchant 3 gets widgets built at 2 and at 0, and ends at 3 again. It also stops Set from
	/// calling Run, so no effect sequence follows.
	/// </summary>
	private void SiegeItemPick(Item item)
	{
		if ((bool)item_obj)
		{
			item_obj.SetActive(value: false);
		}
		if ((bool)siege_overlap_obj)
		{
			siege_overlap_obj.SetActive(value: true);
		}
		int enchant = item.enchant;
		item.enchant--;
		ui_siege_compose[0].item = item;
		ui_siege_compose[0].Init(item.tb_item);
		ui_siege_compose[0].DelDuration();
		item.enchant = 0;
		ui_siege_compose[1].item = item;
		ui_siege_compose[1].Init(item.tb_item);
		ui_siege_compose[1].DelDuration();
		for (int i = 0; i < txt_siege_names.Length; i++)
		{
			if ((bool)txt_siege_names[i])
			{
				txt_siege_names[i].text = I2.Loc.ScriptLocalization.Get(item.tb_item.szItemName);
			}
		}
		item.enchant = enchant;
		is_run = false;
	}

	/// <summary>
	/// Builds the single-item pick layout: sparkle and sound, currency counter, layout child 1,
	/// ability and skill rows, name labels and the small current_item widget. Siege items take
	/// abilities and skills from creature data; other items take them from their ability and skill
	/// option tables. The widget shows item_data, which both callers set to the same item passed
	/// in.
	/// </summary>
	private void ItemPick(Item item)
	{
		_TABLE_SKILL skill_table = null;
		string fxPath = string.Empty;
		if (fx_item == null)
		{
			fxPath = "Fx/FxPacks/UI_NGUI/Enchant/fxPack_NGUI_Popup_BgSparkle_01";
			fx_item = FXMng.Inst.FirePack(fxPath, Vector3.zero);
		}
		else
		{
			fx_item.gameObject.SetActive(value: true);
		}
		if ((bool)fx_item)
		{
			SoundMng.Inst.PlayDynamic((uint)sound_index_success, Vector3.zero, fx_item.transform);
		}
		SetPriceType(sender_id);
		item_obj.transform.GetChild(0).gameObject.SetActive(value: false);
		item_obj.transform.GetChild(1).gameObject.SetActive(value: true);
		item_obj.transform.GetChild(2).gameObject.SetActive(value: false);
		InitItemAbility();
		InitItemSkill();
		if (item.Is_Siege_Guard || item.Is_Siege_Trap || item.Is_Siege_Ordnance || item.Is_Siege_Servant)
		{
			SetSiegeAbility(item);
			SetMonsterSkill(item);
		}
		else
		{
			SetItemAbility(item);
			SetItemSkill(item, skill_table);
		}
		item_name.text = I2.Loc.ScriptLocalization.Get(item.tb_item.szItemName);
		text.text = StringMng.Format(I2.Loc.ScriptLocalization.Get("GetItem"), I2.Loc.ScriptLocalization.Get(item.tb_item.szItemName));
		current_item.item = item_data;
		current_item.Init(item_data.tb_item);
		current_item.DelDuration();
		current_item.SetSize(104);
		fxPath = "Fx/FxPacks/UI_NGUI/Enchant/fxPack_NGUI_Enchant_Result";
		FXMng.Inst.FirePack(fxPath, current_item.transform.position).SCALE(1f);
	}

	/// <summary>
	/// Shared by both multi-draw Set overloads. It hides the single-result layouts and buttons,
	/// shows the continuity list with the gain-all button, and updates the currency counter for the
	/// shop id.
	/// </summary>
	private void SetContinuityPickEnabled(int nShopID)
	{
		if ((bool)monster_obj)
		{
			monster_obj.SetActive(value: false);
		}
		if ((bool)item_obj)
		{
			item_obj.SetActive(value: false);
		}
		if ((bool)itemskillinfo)
		{
			itemskillinfo.gameObject.SetActive(value: false);
		}
		if ((bool)txt_point)
		{
			txt_point.transform.parent.gameObject.SetActive(value: false);
		}
		if ((bool)siege_overlap_obj)
		{
			siege_overlap_obj.SetActive(value: false);
		}
		if ((bool)ui_continuity_pick)
		{
			ui_continuity_pick.gameObject.SetActive(value: true);
		}
		if ((bool)button)
		{
			button.gameObject.SetActive(value: false);
		}
		if ((bool)one_more_button)
		{
			one_more_button.gameObject.SetActive(value: false);
		}
		if ((bool)reCompose_button)
		{
			reCompose_button.gameObject.SetActive(value: false);
		}
		if ((bool)reCompose_button_ad)
		{
			reCompose_button_ad.gameObject.SetActive(value: false);
		}
		if ((bool)ui_all_gain_btn)
		{
			ui_all_gain_btn.gameObject.SetActive(value: true);
		}
		SetPriceType(nShopID);
	}

	/// <summary>
	/// Replaces the gain-all button with the OK button.
	/// </summary>
	public void SetOKButtonEnabled()
	{
		if ((bool)button)
		{
			button.gameObject.SetActive(value: true);
		}
		if ((bool)ui_all_gain_btn)
		{
			ui_all_gain_btn.gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// Promotion needs a table row that names a target item; a dwUpgradeItem of 0 means there is
	/// none.
	/// </summary>
	private bool isPromotionPossible(Item _item)
	{
		if (_item == null)
		{
			return false;
		}
		if (_item.tb_item == null)
		{
			return false;
		}
		if (_item.tb_item.dwUpgradeItem == 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Evolution is allowed only while the required soul is below _TABLE_ITEM.MAX_SOUL.
	/// </summary>
	private bool IsEvolvePossible(Item _item)
	{
		if (_item == null)
		{
			return false;
		}
		if (_item.tb_item == null)
		{
			return false;
		}
		if (_item.tb_item.dwReqSoul >= _TABLE_ITEM.MAX_SOUL)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Opens the upgrade popup with the target item and its gold cost. The popup calls back by
	/// method name on this object with objParam, so OnPromotionOK or OnUpgradeMonsterItemOK receive
	/// the item; the strings must match those method names.
	/// </summary>
	private void OpenPromotion(Item _item)
	{
		if (_item == null || _item.tb_item == null || !isPromotionPossible(_item))
		{
			return;
		}
		UIMng.Inst.OpenUI<UIUpgradeBox>(UIMng.UIID.UPGRADE);
		UIUpgradeBox upgradeUI = UIMng.Inst.GetUI<UIUpgradeBox>(UIMng.UIID.UPGRADE);
		if ((bool)upgradeUI)
		{
			UIUpgradeBox.UpgradeBox upgradeBox = new UIUpgradeBox.UpgradeBox();
			_TABLE_ITEM upgradeItem = TableManager.Inst.m_TABLE_ITEM[_item.tb_item.dwUpgradeItem];
			if (upgradeItem != null)
			{
				upgradeBox.item = upgradeItem;
				upgradeBox.itemMoney = (int)_item.tb_item.dwUpgradeGold;
				if (_item.Is_Item)
				{
					upgradeBox.strOkFuncName = "OnPromotionOK";
				}
				else if (_item.Is_Monster_Item)
				{
					upgradeBox.strOkFuncName = "OnUpgradeMonsterItemOK";
				}
				upgradeBox.goTarget = base.gameObject;
				upgradeBox.objParam = _item;
				upgradeUI.Set(upgradeBox);
			}
		}
	}

	/// <summary>
	/// Opens the compose popup only when the item is below max soul, its enchant row exists, and
	/// the player owns the material that row names. The OK callback is
	/// OnClickMonsterItemComposeComplete.
	/// </summary>
	private void OpenCompose(Item _item)
	{
		if (_item == null || _item.tb_item == null || _item.Is_Monster_Item_Max_Soul)
		{
			return;
		}
		_TABLE_ENCHANT enchantTable = TableManager.Inst.m_TABLE_ENCHANT.Find(_item.tb_item.dwEnchant_index);
		if (enchantTable == null)
		{
			return;
		}
		Item material = SingletonBase<ItemMng>.Inst.GetMaterial((uint)GameDataMng.Inst.my_player_id, (int)enchantTable.dwMaterialID);
		if (material == null)
		{
			return;
		}
		UIMng.Inst.OpenUI<UIComposeBox>(UIMng.UIID.COMPOSE);
		UIComposeBox composeUI = UIMng.Inst.GetUI<UIComposeBox>(UIMng.UIID.COMPOSE);
		if ((bool)composeUI)
		{
			UIComposeBox.ComposeBox composeBox = new UIComposeBox.ComposeBox();
			composeBox.mainItem = _item;
			composeBox.materialItem = material;
			composeBox.type = UIComposeBox.ComposeType.MONSTER_ITEM;
			composeBox.strOkFuncName = "OnClickMonsterItemComposeComplete";
			composeBox.goTarget = base.gameObject;
			composeBox.objParam = _item;
			composeUI.Set(composeBox);
		}
	}

	/// <summary>
	/// Checks the material count again when OK is pressed. If the row needs 3 and the player holds
	/// 2, it shows a message and sends nothing. If the material is gone, nothing happens.
	/// </summary>
	private void OnClickMonsterItemComposeComplete(object o)
	{
		Item item = (Item)o;
		_TABLE_ENCHANT enchantTable = TableManager.Inst.m_TABLE_ENCHANT.Find(item.tb_item.dwEnchant_index);
		if (enchantTable == null)
		{
			return;
		}
		Item material = SingletonBase<ItemMng>.Inst.GetMaterial((uint)GameDataMng.Inst.my_player_id, (int)enchantTable.dwMaterialID);
		if (material != null)
		{
			if (enchantTable.dwMaterialCount > material.count)
			{
				UIMessageboxMng.Inst.AddMessageBox(I2.Loc.ScriptLocalization.Get("RequireComposeItem"));
			}
			else
			{
				SingletonBase<SocketMng>.Inst.PacketManager.Send_Compose_Monster_Item(eMONEYTYPE.MONEYTYPE_GOLD, item.serial);
			}
		}
	}

	private void OpenEvolve(Item _item)
	{
		if (_item != null && _item.tb_item != null && IsEvolvePossible(_item))
		{
			UIEvolveBox uIEvolveBox = UIMng.Inst.OpenUI<UIEvolveBox>(UIMng.UIID.EVOLVE);
			if ((bool)uIEvolveBox)
			{
				UIEvolveBox.EvolveBox evolveBox = new UIEvolveBox.EvolveBox();
				evolveBox.item = _item.tb_item;
				evolveBox.strOkFuncName = "OnEvolveOK";
				evolveBox.goTarget = base.gameObject;
				evolveBox.objParam = _item;
				uIEvolveBox.Set(evolveBox);
			}
		}
	}

	/// <summary>
	/// Sends the promotion request paid in gold and logs an analytics event carrying the gold cost.
	/// </summary>
	private void OnPromotionOK(object _item)
	{
		Item item = (Item)_item;
		SingletonBase<SocketMng>.Inst.PacketManager.Send_Upgrade_Item(eMONEYTYPE.MONEYTYPE_GOLD, item.serial);
		GoogleAnalytics.Inst.LogEvent("골드", "아이템승급", GameDataMng.Inst.my_player.avatar_max_level.ToString(), item.tb_item.dwUpgradeGold);
	}

	private void OnUpgradeMonsterItemOK(object _item)
	{
		Item item = (Item)_item;
		SingletonBase<SocketMng>.Inst.PacketManager.Send_Upgrade_Monster_Item(eMONEYTYPE.MONEYTYPE_GOLD, item.serial);
		GoogleAnalytics.Inst.LogEvent("골드", "아이템승급", GameDataMng.Inst.my_player.avatar_max_level.ToString(), item.tb_item.dwUpgradeGold);
	}

	/// <summary>
	/// Evolution uses the compose-item packet; its analytics event carries a fixed value of 1.
	/// </summary>
	private void OnEvolveOK(object _item)
	{
		Item item = (Item)_item;
		SingletonBase<SocketMng>.Inst.PacketManager.Send_Compose_Item(eMONEYTYPE.MONEYTYPE_GOLD, item.serial);
		GoogleAnalytics.Inst.LogEvent("골드", "아이템진화", GameDataMng.Inst.my_player.avatar_max_level.ToString(), 1L);
	}

	/// <summary>
	/// Refreshes the currency counter for the current sender_id so it shows the current balance.
	/// </summary>
	public void ResetPrice()
	{
		SetPriceType(sender_id);
	}

	/// <summary>
	/// Casts to uint for the shop table lookup.
	/// </summary>
	private void SetPriceType(int _sender_id)
	{
		SetPriceType((uint)_sender_id);
	}

	/// <summary>
	/// Hides all four currency icons, then shows the balance that matches the shop row's price
	/// type: 2 social, 1 cash with the ruby icon, 6 jewel, 8 recompose points. Any other type hides
	/// the counter. With no shop row, only a monster compose or recompose shows nCash with the ruby
	/// icon; otherwise the counter is left as it was.
	/// </summary>
	private void SetPriceType(uint _sender_id)
	{
		if ((bool)pick_social_type)
		{
			pick_social_type.SetActive(value: false);
		}
		if ((bool)pick_jewel_type)
		{
			pick_jewel_type.SetActive(value: false);
		}
		if ((bool)pick_ruby_type)
		{
			pick_ruby_type.SetActive(value: false);
		}
		if ((bool)pick_point_type)
		{
			pick_point_type.SetActive(value: false);
		}
		_TABLE_SHOP shop = TableManager.Inst.m_TABLE_SHOP[_sender_id];
		if (shop != null)
		{
			if ((bool)txt_cash)
			{
				txt_cash.transform.parent.gameObject.SetActive(value: true);
			}
			if (shop.dwPriceType == 2)
			{
				if ((bool)pick_social_type)
				{
					pick_social_type.SetActive(value: true);
				}
				if ((bool)txt_cash)
				{
					txt_cash.text = GameDataMng.Inst.cur_player.social.ToString();
				}
			}
			else if (shop.dwPriceType == 1)
			{
				if ((bool)pick_ruby_type)
				{
					pick_ruby_type.SetActive(value: true);
				}
				if ((bool)txt_cash)
				{
					txt_cash.text = GameDataMng.Inst.cur_player.cash.ToString();
				}
			}
			else if (shop.dwPriceType == 6)
			{
				if ((bool)pick_jewel_type)
				{
					pick_jewel_type.SetActive(value: true);
				}
				if ((bool)txt_cash)
				{
					txt_cash.text = GameDataMng.Inst.cur_player.jewel.ToString();
				}
			}
			else if (shop.dwPriceType == 8)
			{
				if ((bool)pick_point_type)
				{
					pick_point_type.SetActive(value: true);
				}
				if ((bool)txt_cash)
				{
					txt_cash.text = GameDataMng.Inst.cur_player.user_data.nRecomposePoint.ToString();
				}
			}
			else if ((bool)txt_cash)
			{
				txt_cash.transform.parent.gameObject.SetActive(value: false);
			}
		}
		else if (type == Type.MONSTER && (state == State.COMPOSE || state == State.RECOMPOSE))
		{
			if ((bool)txt_cash)
			{
				txt_cash.transform.parent.gameObject.SetActive(value: true);
				txt_cash.text = GameDataMng.Inst.cur_player.user_data.nCash.ToString();
			}
			if ((bool)pick_ruby_type)
			{
				pick_ruby_type.SetActive(value: true);
			}
		}
	}

	/// <summary>
	/// Final monster enchant reveal, reached from EnchantEffect and OnClickSkip. It shows the
	/// labels, the OK button and the result model. Success adds the ability panel, attack animation
	/// and success sound; failure adds the fail panel and fail sound. The name label shows the
	/// enchant as "+N".
	/// </summary>
	private void EnchantResult()
	{
		title.gameObject.SetActive(value: true);
		txt_name.gameObject.SetActive(value: true);
		button.gameObject.SetActive(value: true);
		if ((bool)character[2])
		{
			character[2].gameObject.SetActive(value: true);
		}
		if (enchant_success)
		{
			if ((bool)ability_obj)
			{
				ability_obj.SetActive(value: true);
			}
			if ((bool)character[2] && character[2].IsAnimatorValid())
			{
				character[2].animator.SetTrigger(HashIDMng.Inst.Attack_E);
			}
			title.text = I2.Loc.ScriptLocalization.Get("SuccessStrengthen");
			if ((bool)fx)
			{
				SoundMng.Inst.PlayDynamic((uint)sound_index_success, Vector3.zero, fx.transform);
			}
		}
		else
		{
			if ((bool)fail_obj)
			{
				fail_obj.SetActive(value: true);
			}
			title.text = I2.Loc.ScriptLocalization.Get("FailStrengthen");
			if ((bool)fx)
			{
				SoundMng.Inst.PlayDynamic((uint)sound_index_fail, Vector3.zero, fx.transform);
			}
		}
		if (monster_data != null)
		{
			txt_name.text = "+" + monster_data.enchant;
		}
	}

	/// <summary>
	/// Final monster compose reveal, reached from EnchantEffect and OnClickSkip. It fills the grade
	/// icons, plays the result animation and sound, shows the recompose buttons and both counters,
	/// and starts SetCharacterInfo for the detail panel. It reads monster_data.tb_creature
	/// throughout, so Set must have stored a result monster.
	/// </summary>
	private void ComposeResult()
	{
		if ((bool)ui_creature_grade)
		{
			ui_creature_grade.Set(monster_data.tb_creature.dwGrade);
			if (ui_creature_grade.list_gameObject != null)
			{
				for (int i = 0; i < ui_creature_grade.list_gameObject.Length; i++)
				{
					if ((bool)ui_creature_grade.list_gameObject[i])
					{
						// Every grade icon gets the same sprite name from GetGradeSprite.
						UISprite sprite = ui_creature_grade.list_gameObject[i].GetComponent<UISprite>();
						if (sprite != null)
						{
							sprite.spriteName = monster_data.tb_creature.GetGradeSprite(6u);
						}
					}
				}
			}
		}
		if ((bool)character[2])
		{
			character[2].gameObject.SetActive(value: true);
			if (character[2].IsAnimatorValid())
			{
				character[2].animator.SetTrigger(HashIDMng.Inst.Attack_E);
			}
		}
		title.gameObject.SetActive(value: true);
		txt_name.gameObject.SetActive(value: true);
		ui_change_type.gameObject.SetActive(value: true);
		table.gameObject.SetActive(value: true);
		button.gameObject.SetActive(value: true);
		ReComposeButton();
		if ((bool)fx)
		{
			SoundMng.Inst.PlayDynamic((uint)sound_index_success, Vector3.zero, fx.transform);
		}
		SetPriceType(sender_id);
		if ((bool)txt_point)
		{
			txt_point.transform.parent.gameObject.SetActive(value: true);
			txt_point.text = GameDataMng.Inst.cur_player.user_data.nRecomposePoint.ToString();
		}
		title.text = I2.Loc.ScriptLocalization.Get("SuccessCompose");
		txt_name.text = I2.Loc.ScriptLocalization.Get(monster_data.tb_creature.szName);
		ui_change_type.Set(monster_data.tb_creature);
		// Label sizes changed, so the enclosing table is asked to lay out again.
		UITable parentTable = ui_change_type.GetComponentInParent<UITable>();
		if ((bool)parentTable)
		{
			parentTable.repositionNow = true;
		}
		StartCoroutine(SetCharacterInfo(monster_data.tb_creature));
	}

	/// <summary>
	/// Shows the recompose buttons and price. The shop row key is 11000 plus the creature grade, so
	/// grade 4 reads row 11004; its fPriceValue, truncated to int, becomes reComposePrice and the
	/// label text. When the creature or row is not found, the label and price keep their previous
	/// values.
	/// </summary>
	private void ReComposeButton()
	{
		if (reCompose_button != null)
		{
			if (reCompose_label != null)
			{
				_TABLE_CREATURE creature = TableManager.Inst.m_TABLE_CREATURE.Find(monster_data.monster_data.nMonsterID);
				if (creature != null)
				{
					int nKey = (int)creature.dwGrade + 11000;
					_TABLE_SHOP shop = TableManager.Inst.m_TABLE_SHOP.Find(nKey);
					if (shop != null)
					{
						reComposePrice = (int)shop.fPriceValue;
						string xCountString = StringMng.GetXCountString(reComposePrice);
						reCompose_label.text = xCountString;
					}
				}
			}
			reCompose_button.gameObject.SetActive(value: true);
		}
		if ((bool)reCompose_button_ad)
		{
			reCompose_button_ad.gameObject.SetActive(value: true);
		}
	}

	private void InitItemAbility()
	{
		if ((bool)txt_ability_title)
		{
			txt_ability_title.text = string.Empty;
		}
		if ((bool)txt_ability)
		{
			txt_ability.text = string.Empty;
		}
		for (int i = 0; i < txt_ability_name_array.Length; i++)
		{
			UILabel nameLabel = txt_ability_name_array[i];
			if (nameLabel != null)
			{
				nameLabel.text = string.Empty;
			}
		}
		for (int j = 0; j < txt_ability_value_array.Length; j++)
		{
			UILabel valueLabel = txt_ability_value_array[j];
			if (valueLabel != null)
			{
				valueLabel.text = string.Empty;
			}
		}
	}

	/// <summary>
	/// Shows a single summary line for siege items, with the same index 1 for both the value text
	/// and the title.
	/// </summary>
	private void SetSiegeAbility(Item item)
	{
		if (item == null || item.total_ability_info == null)
		{
			return;
		}
		if ((bool)txt_ability)
		{
			txt_ability.text = item.total_ability_info.ToString(1);
		}
		if ((bool)txt_ability_title)
		{
			txt_ability_title.text = I2.Loc.ScriptLocalization.Get(_TABLE_ABILITY_HELPER.title[1]);
		}
	}

	/// <summary>
	/// Fills the summary and row labels from the item's ability UI table, then puts the random
	/// ability, if any, into the first free row. The row index counts the 26 ability slots that are
	/// non-zero and flagged 1 in dwValue, so two such slots put the random ability in row 2. When
	/// no free row remains, it is skipped.
	/// </summary>
	private void SetItemAbility(Item item)
	{
		_TABLE_ABILITY_UI abilityUITable = UIItem.GetAbilityUITable(item);
		if (abilityUITable != null && item.total_ability_info != null)
		{
			abilityUITable.GetAbilityNameAndValue(item.total_ability_info, txt_ability_title, txt_ability);
			abilityUITable.GetAbilityNameAndValue(item.total_ability_info, txt_ability_name_array, txt_ability_value_array, false);
		}
		// A random ability value of 0 means none, and the rows stay as filled above.
		int txRand = item.get_TypeRandomAbility();
		if (txRand == 0)
		{
			return;
		}
		string abilityText = txt_ability.text;
		txt_ability.text = StringMng.Format("{0}", abilityText);
		int itemAbilityType = item.getItemAbilityType();
		int abilityLine = 0;
		for (int i = 0; i < 26; i++)
		{
			if (item.total_ability_info.value[i] != 0f && abilityUITable.dwValue[i] == 1)
			{
				abilityLine++;
			}
		}
		if (abilityLine >= txt_ability_name_array.Length)
		{
			return;
		}
		UILabel nameLabel = txt_ability_name_array[abilityLine];
		UILabel valueLabel = txt_ability_value_array[abilityLine];
		if (nameLabel != null && valueLabel != null)
		{
			nameLabel.text = I2.Loc.ScriptLocalization.Get(_TABLE_ABILITY_HELPER.title[itemAbilityType]);
			valueLabel.text = txRand.ToString();
		}
	}

	private void InitItemSkill()
	{
		for (int i = 0; i < 4; i++)
		{
			if ((bool)skill_icon[i])
			{
				skill_icon[i].Init(true);
			}
		}
	}

	/// <summary>
	/// Fills skill icons and detail rows from the creature's UI skill list; ItemPick uses it for
	/// siege items. Detail rows come from the reusable pool, which grows from the prefab as needed.
	/// The background height is 10 + 60 per skill, so 3 skills give 190. Icons past the count and
	/// surplus rows are hidden.
	/// </summary>
	private void SetMonsterSkill(Item item)
	{
		if (item.tb_creature == null)
		{
			return;
		}
		if ((bool)skill_obj)
		{
			skill_obj.SetActive(value: true);
		}
		int skillCount = 0;
		uint[] monsterSkillIndexForUI = item.tb_creature.GetMonsterSkillIndexForUI(skill_icon.Length);
		for (int i = 0; i < monsterSkillIndexForUI.Length; i++)
		{
			_TABLE_SKILL skill = TableManager.Inst.m_TABLE_SKILL.Find(monsterSkillIndexForUI[i]);
			if (skill == null)
			{
				continue;
			}
			if (i < skill_icon.Length && (bool)skill_icon[i])
			{
				skill_icon[i].SetTexture(skill);
			}
			UIItemSkillInfo skillInfo = null;
			if (ui_item_skill_infos.Count > i)
			{
				skillInfo = ui_item_skill_infos[i];
			}
			else
			{
				skillInfo = Util.InstantiateComponent<UIItemSkillInfo>("UI/Prefab/MonsterBook/UIItemSkillInfo.prefab");
				ui_item_skill_infos.Add(skillInfo);
				NGUITools.SetChild(ui_itemskill_table.gameObject, skillInfo.gameObject);
			}
			if ((bool)skillInfo)
			{
				skillInfo.Init();
				skillInfo.Set(skill);
				skillInfo.gameObject.SetActive(value: true);
			}
			skillCount++;
		}
		if (skillCount > 0)
		{
			if ((bool)itemskillinfo)
			{
				itemskillinfo.gameObject.SetActive(value: true);
			}
			if ((bool)itemskillbackImage)
			{
				itemskillbackImage.SetDimensions(itemskillbackImage.width, 10 + 60 * skillCount);
			}
			if ((bool)ui_itemskill_table)
			{
				ui_itemskill_table.repositionNow = true;
			}
		}
		for (int j = skillCount; j < 4; j++)
		{
			if ((bool)skill_icon[j])
			{
				skill_icon[j].gameObject.SetActive(value: false);
			}
		}
		if (skillCount >= ui_item_skill_infos.Count)
		{
			return;
		}
		for (int k = skillCount; k < ui_item_skill_infos.Count; k++)
		{
			if ((bool)ui_item_skill_infos[k])
			{
				ui_item_skill_infos[k].gameObject.SetActive(value: false);
			}
		}
	}

	/// <summary>
	/// Shows up to four of the item's skill options. Each option's skill row gives the icon, and
	/// the detail row comes from the item data's nRandomSkill entry at the same index. Options
	/// without a skill row hide their icon. Sizing and hiding follow SetMonsterSkill. When the item
	/// or its option list is null, nothing changes.
	/// </summary>
	private void SetItemSkill(Item item, _TABLE_SKILL tb_skill)
	{
		if (item != null && item.tb_item_skill_option_list != null)
		{
			if ((bool)skill_obj)
			{
				skill_obj.SetActive(value: true);
			}
			int skillCount = Mathf.Min(4, item.tb_item_skill_option_list.Count);
			for (int i = 0; i < skillCount; i++)
			{
				tb_skill = TableManager.Inst.m_TABLE_SKILL[item.tb_item_skill_option_list[i].GetSkillTableIndex()];
				if (tb_skill != null)
				{
					if (!skill_icon[i])
					{
						continue;
					}
					skill_icon[i].SetTexture(tb_skill);
					skill_icon[i].gameObject.SetActive(value: true);
					UIItemSkillInfo skillInfo = null;
					if (ui_item_skill_infos.Count > i)
					{
						skillInfo = ui_item_skill_infos[i];
					}
					else
					{
						skillInfo = Util.InstantiateComponent<UIItemSkillInfo>("UI/Prefab/MonsterBook/UIItemSkillInfo.prefab");
						ui_item_skill_infos.Add(skillInfo);
						NGUITools.SetChild(ui_itemskill_table.gameObject, skillInfo.gameObject);
					}
					if ((bool)skillInfo && item.item_data != null)
					{
						int nTableIDTemp = item.item_data.nRandomSkill[i];
						_TABLE_ITEM_SKILL_OPTION skillOption = TableManager.Inst.m_TABLE_ITEM_SKILL_OPTION.Find(nTableIDTemp);
						skillInfo.Init();
						skillInfo.Set(skillOption);
						skillInfo.gameObject.SetActive(value: true);
					}
				}
				else if ((bool)skill_icon[i])
				{
					skill_icon[i].gameObject.SetActive(value: false);
				}
			}
			if (skillCount > 0)
			{
				if ((bool)itemskillinfo)
				{
					itemskillinfo.gameObject.SetActive(value: true);
				}
				if ((bool)itemskillbackImage)
				{
					itemskillbackImage.SetDimensions(itemskillbackImage.width, 10 + 60 * skillCount);
				}
				if ((bool)ui_itemskill_table)
				{
					ui_itemskill_table.repositionNow = true;
				}
			}
			for (int j = skillCount; j < 4; j++)
			{
				if ((bool)skill_icon[j])
				{
					skill_icon[j].gameObject.SetActive(value: false);
				}
			}
			if (skillCount >= ui_item_skill_infos.Count)
			{
				return;
			}
			for (int k = skillCount; k < ui_item_skill_infos.Count; k++)
			{
				if ((bool)ui_item_skill_infos[k])
				{
					ui_item_skill_infos[k].gameObject.SetActive(value: false);
				}
			}
		}
	}

	/// <summary>
	/// These three are reached through Invoke by name, so their names must match the strings in Run
	/// and PickEffect.
	/// </summary>
	private void DelayRecomposeButton()
	{
		ReComposeButton();
	}

	private void DelayButton()
	{
		button.gameObject.SetActive(value: true);
	}

	private void DelayOneMoreButton()
	{
		button.gameObject.SetActive(value: true);
		one_more_button.gameObject.SetActive(value: true);
	}

	/// <summary>
	/// Waits one frame and plays the upgrade burst. After one second it swaps layout child 0 for
	/// child 1, which shows the new item with its abilities, the sparkle, the sound and the OK
	/// button.
	/// </summary>
	private IEnumerator UpgradeEffect()
	{
		yield return null;
		string fxPath = "Fx/FxPacks/UI_NGUI/Enchant/fxPack_NGUI_Enchant_EquipUpgrade";
		FXMng.Inst.FirePack(fxPath, Vector3.zero).SCALE(2f);
		yield return new WaitForSeconds(1f);
		if (fx_item == null)
		{
			fxPath = "Fx/FxPacks/UI_NGUI/Enchant/fxPack_NGUI_Popup_BgSparkle_01";
			fx_item = FXMng.Inst.FirePack(fxPath, Vector3.zero);
		}
		else
		{
			fx_item.gameObject.SetActive(value: true);
		}
		if ((bool)fx_item)
		{
			SoundMng.Inst.PlayDynamic((uint)sound_index_success, Vector3.zero, fx_item.transform);
		}
		Item item = item_data;
		current_item.item = item;
		current_item.Init(item.tb_item);
		current_item.SetSize(104);
		InitItemAbility();
		SetItemAbility(item);
		item_name.text = I2.Loc.ScriptLocalization.Get(current_item.item.tb_item.szItemName);
		fxPath = "Fx/FxPacks/UI_NGUI/Enchant/fxPack_NGUI_Enchant_Result";
		FXMng.Inst.FirePack(fxPath, current_item.transform.position).SCALE(1f);
		item_obj.transform.GetChild(0).gameObject.SetActive(value: false);
		item_obj.transform.GetChild(1).gameObject.SetActive(value: true);
		button.gameObject.SetActive(value: true);
	}

	/// <summary>
	/// Monster pick and recompose reveal. It flashes at the result position, and after 0.5 seconds
	/// it shows the model with its attack animation, background effect and sound. It then fills the
	/// grade, labels and type, schedules OK (and recompose) after one second plus the one-more
	/// button when the price type allows, and starts SetCharacterInfo. It relies on character[2],
	/// which Set loaded.
	/// </summary>
	private IEnumerator PickEffect()
	{
		yield return null;
		UILobbyCharacter ui_lobby_character = UIMng.Inst.GetUI<UILobbyCharacter>(UIMng.UIID.LOBBY_CHARACTER);
		if ((bool)ui_lobby_character)
		{
			ui_lobby_character.character_render_texture.transform.localPosition = new Vector3(0f, 1.8f, 6f);
		}
		string fxPath = "Fx/FxPacks/UI/fxPack_UI_Upgrade_SuccessFlash";
		FXMng.Inst.FirePack(fxPath, new Vector3(character[2].transform.position.x - 1.5f, character[2].transform.position.y + 1.2f, character[2].transform.position.z));
		yield return new WaitForSeconds(0.5f);
		character[2].transform.localPosition = new Vector3(0f, character[2].transform.localPosition.y, 1f);
		character[2].gameObject.SetActive(value: true);
		if (character[2].IsAnimatorValid())
		{
			character[2].animator.SetTrigger(HashIDMng.Inst.Attack_E);
		}
		if (fx == null)
		{
			fxPath = "Fx/FxPacks/UI/fxPack_UI_Upgrade_SuccessBG";
			fx = FXMng.Inst.FirePack(fxPath, new Vector3(character[2].transform.position.x, character[2].transform.position.y + 1f, character[2].transform.position.z));
		}
		else
		{
			fx.transform.localPosition = new Vector3(character[2].transform.position.x, character[2].transform.position.y + 1f, character[2].transform.position.z);
			fx.gameObject.SetActive(value: true);
		}
		if ((bool)fx)
		{
			SoundMng.Inst.PlayDynamic((uint)sound_index_success, Vector3.zero, fx.transform);
		}
		if ((bool)ui_creature_grade)
		{
			ui_creature_grade.Set(monster_data.tb_creature.dwGrade);
			if (ui_creature_grade.list_gameObject != null)
			{
				for (int i = 0; i < ui_creature_grade.list_gameObject.Length; i++)
				{
					if ((bool)ui_creature_grade.list_gameObject[i])
					{
						UISprite sprite = ui_creature_grade.list_gameObject[i].GetComponent<UISprite>();
						if (sprite != null)
						{
							sprite.spriteName = monster_data.tb_creature.GetGradeSprite(6u);
						}
					}
				}
			}
		}
		if ((bool)title)
		{
			title.gameObject.SetActive(value: true);
		}
		if ((bool)txt_name)
		{
			txt_name.gameObject.SetActive(value: true);
		}
		if ((bool)ui_change_type)
		{
			ui_change_type.gameObject.SetActive(value: true);
		}
		if ((bool)table)
		{
			table.gameObject.SetActive(value: true);
		}
		if ((bool)monster_name_background)
		{
			monster_name_background.SetActive(value: true);
		}
		ui_change_type.Set(monster_data.tb_creature);
		UITable parentTable = ui_change_type.GetComponentInParent<UITable>();
		if ((bool)parentTable)
		{
			parentTable.repositionNow = true;
		}
		Invoke("DelayButton", 1f);
		SetPriceType(sender_id);
		if (state == State.RECOMPOSE)
		{
			Invoke("DelayRecomposeButton", 1f);
		}
		if (sender_id > 0)
		{
			_TABLE_SHOP shop = TableManager.Inst.m_TABLE_SHOP[(uint)sender_id];
			if (shop != null)
			{
				if (shop.dwPriceType != 5 && shop.dwPriceType != 8)
				{
					Invoke("DelayOneMoreButton", 1f);
				}
				if ((bool)txt_use_cash)
				{
					txt_use_cash.text = "X" + shop.fPriceValue;
				}
				if ((bool)ui_use_cash_icon)
				{
					ui_use_cash_icon.spriteName = _TABLE_SHOP.GetPriceSpriteName(shop.dwPriceType);
				}
			}
		}
		StartCoroutine(SetCharacterInfo(monster_data.tb_creature));
	}

	/// <summary>
	/// Waits two frames before reading the result model's ability, then fills the book detail
	/// panel. It stops when the model or its ability is missing.
	/// </summary>
	private IEnumerator SetCharacterInfo(_TABLE_CREATURE _tb_creature)
	{
		yield return null;
		yield return null;
		if (character[2] == null || character[2].info.ability == null)
		{
			yield break;
		}
		if ((bool)ui_book_select_item_info)
		{
			ui_book_select_item_info.gameObject.SetActive(value: true);
			ui_book_select_item_info.Set(_tb_creature, character[2].info.ability);
		}
	}

	/// <summary>
	/// Monster enchant and compose sequence. Enchant moves one trail from material 1 toward
	/// material 0 over 1.5 seconds. Compose makes two trails converge on a point one unit lower in
	/// z than the first trail's start. Then come a flash, the materials hidden, a one-second wait,
	/// the background effect, and EnchantResult or ComposeResult. Nothing runs without the lobby
	/// character UI.
	/// </summary>
	private IEnumerator EnchantEffect()
	{
		yield return null;
		UILobbyCharacter ui_lobby_character = UIMng.Inst.GetUI<UILobbyCharacter>(UIMng.UIID.LOBBY_CHARACTER);
		if ((bool)ui_lobby_character)
		{
			string fxPath = null;
			switch (state)
			{
			case State.ENCHANT:
				// Moves material 0 and the result to x = 0.75 and material 1 to x = -1.1.
				character[0].transform.localPosition = new Vector3(0.75f, character[0].transform.localPosition.y, 1f);
				character[1].transform.localPosition = new Vector3(-1.1f, character[1].transform.localPosition.y, 1f);
				character[2].transform.localPosition = new Vector3(0.75f, character[2].transform.localPosition.y, 1f);
				if (fx_enchant == null)
				{
					fxPath = "Fx/FxPacks/UI/fxPack_UI_Upgrade_Blue";
					fx_enchant = FXMng.Inst.FirePack(fxPath, new Vector3(character[1].transform.position.x - 1.5f, character[1].transform.position.y + 1.2f, character[1].transform.position.z + 0.5f));
				}
				else
				{
					fx_enchant.transform.position = new Vector3(character[1].transform.position.x - 1.5f, character[1].transform.position.y + 1.2f, character[1].transform.position.z + 0.5f);
					fx_enchant.gameObject.SetActive(value: true);
				}
				SoundMng.Inst.PlayDynamic((uint)sound_index_processing, Vector3.zero, fx_enchant.transform);
				// Waits one frame after placing the trail, then tweens from its current position.
				yield return null;
				csFxTween.MoveBy(fx_enchant.gameObject, fx_enchant.transform.position, new Vector3(character[0].transform.position.x - 1.5f, character[0].transform.position.y + 1.2f, character[0].transform.position.z - 0.2f), 1.5f);
				yield return new WaitForSeconds(1.5f);
				fx_enchant.gameObject.SetActive(value: false);
				fxPath = "Fx/FxPacks/UI/fxPack_UI_Upgrade_SuccessFlash";
				FXMng.Inst.FirePack(fxPath, new Vector3(character[2].transform.position.x - 1.5f, character[2].transform.position.y + 1.2f, character[2].transform.position.z - 0.2f));
				break;
			case State.COMPOSE:
				if (fx_compose[0] == null)
				{
					fxPath = "Fx/FxPacks/UI/fxPack_UI_Upgrade_Yellow";
					fx_compose[0] = FXMng.Inst.FirePack(fxPath, new Vector3(character[0].transform.position.x - 1.5f, character[0].transform.position.y + 1.2f, character[0].transform.position.z - 0.5f));
				}
				else
				{
					fx_compose[0].transform.position = new Vector3(character[0].transform.position.x - 1.5f, character[0].transform.position.y + 1.2f, character[0].transform.position.z - 0.5f);
					fx_compose[0].gameObject.SetActive(value: true);
				}
				SoundMng.Inst.PlayDynamic((uint)sound_index_processing, Vector3.zero, fx_compose[0].transform);
				if (fx_compose[1] == null)
				{
					fxPath = "Fx/FxPacks/UI/fxPack_UI_Upgrade_Red";
					fx_compose[1] = FXMng.Inst.FirePack(fxPath, new Vector3(character[1].transform.position.x - 1.5f, character[1].transform.position.y + 1.2f, character[1].transform.position.z + 0.5f));
				}
				else
				{
					fx_compose[1].transform.position = new Vector3(character[1].transform.position.x - 1.5f, character[1].transform.position.y + 1.2f, character[1].transform.position.z + 0.5f);
					fx_compose[1].gameObject.SetActive(value: true);
				}
				yield return null;
				Vector3 position = fx_compose[0].transform.position;
				// Both compose trails head for this shared point.
				Vector3 targetPos = new Vector3(position.x, fx_compose[0].transform.position.y, fx_compose[0].transform.position.z - 1f);
				csFxTween.MoveBy(fx_compose[0].gameObject, fx_compose[0].transform.position, targetPos, 1.5f);
				csFxTween.MoveBy(fx_compose[1].gameObject, fx_compose[1].transform.position, targetPos, 1.5f);
				yield return new WaitForSeconds(1.5f);
				fx_compose[0].gameObject.SetActive(value: false);
				fx_compose[1].gameObject.SetActive(value: false);
				fxPath = "Fx/FxPacks/UI/fxPack_UI_Upgrade_SuccessFlash";
				FXMng.Inst.FirePack(fxPath, new Vector3(character[2].transform.position.x - 1.5f, character[2].transform.position.y + 1.2f, character[2].transform.position.z));
				break;
			}
			character[0].gameObject.SetActive(value: false);
			character[1].gameObject.SetActive(value: false);
			yield return new WaitForSeconds(1f);
			if (fx == null)
			{
				fxPath = "Fx/FxPacks/UI/fxPack_UI_Upgrade_SuccessBG";
				fx = FXMng.Inst.FirePack(fxPath, new Vector3(character[2].transform.position.x, character[2].transform.position.y + 1f, character[2].transform.position.z));
			}
			else
			{
				fx.transform.position = new Vector3(character[2].transform.position.x, character[2].transform.position.y + 1f, character[2].transform.position.z);
				fx.gameObject.SetActive(value: true);
			}
			if ((bool)monster_name_background)
			{
				monster_name_background.SetActive(value: true);
			}
			switch (state)
			{
			case State.ENCHANT:
				EnchantResult();
				break;
			case State.COMPOSE:
				ComposeResult();
				break;
			}
		}
	}

	/// <summary>
	/// Maps the shop ids that have a follow-up purchase row: 1001, 1002, 1101, 1102, 1201, 1202,
	/// 1301 and 1302 become 10901 through 10908 in that order, so 1201 gives 10905. Every other id
	/// is returned unchanged.
	/// </summary>
	private int GetOneMoreShopID(int _sender_id)
	{
		int result = _sender_id;
		int num = _sender_id;
		if (num == 1001)
		{
			result = 10901;
		}
		else if (num == 1002)
		{
			result = 10902;
		}
		else if (num == 1101)
		{
			result = 10903;
		}
		else if (num == 1102)
		{
			result = 10904;
		}
		else if (num == 1201)
		{
			result = 10905;
		}
		else if (num == 1202)
		{
			result = 10906;
		}
		else if (num == 1301)
		{
			result = 10907;
		}
		else if (num == 1302)
		{
			result = 10908;
		}
		return result;
	}

	/// <summary>
	/// Works only for monsters. It stops EnchantEffect, hides the materials and trails, and shows
	/// the final result at once. Pick and recompose have no branch here. If the effect had already
	/// finished, the result method runs a second time.
	/// </summary>
	public void OnClickSkip()
	{
		if (type != Type.MONSTER)
		{
			return;
		}
		StopCoroutine("EnchantEffect");
		if ((bool)character[0])
		{
			character[0].gameObject.SetActive(value: false);
		}
		if ((bool)character[1])
		{
			character[1].gameObject.SetActive(value: false);
		}
		switch (state)
		{
		case State.ENCHANT:
			if ((bool)fx_enchant)
			{
				fx_enchant.gameObject.SetActive(value: false);
			}
			EnchantResult();
			break;
		case State.COMPOSE:
			if ((bool)fx_compose[0])
			{
				fx_compose[0].gameObject.SetActive(value: false);
			}
			if ((bool)fx_compose[1])
			{
				fx_compose[1].gameObject.SetActive(value: false);
			}
			ComposeResult();
			break;
		}
	}

	/// <summary>
	/// Buys another draw with sender_id. It first checks the balance for the price type; any other
	/// price type skips that check. Ids 10901–10902 then need a free monster slot and ids
	/// 10903–10908 a free item slot; when full, it opens slot expansion and returns. For example,
	/// sender 10905 with unequipped items at the limit calls AddItemSlot.
	/// </summary>
	public void OnClickOneMore()
	{
		_TABLE_SHOP shop = TableManager.Inst.m_TABLE_SHOP[(uint)sender_id];
		if (shop == null)
		{
			return;
		}
		if (shop.dwPriceType == 1)
		{
			if (!UIMng.Inst.CheckCash((int)shop.fPriceValue))
			{
				return;
			}
		}
		else if (shop.dwPriceType == 2)
		{
			if (!UIMng.Inst.CheckSocial((int)shop.fPriceValue))
			{
				return;
			}
		}
		else if (shop.dwPriceType == 6)
		{
			if (!UIMng.Inst.CheckJewel((int)shop.fPriceValue))
			{
				return;
			}
		}
		else if (shop.dwPriceType == 8 && !UIMng.Inst.CheckRecomposePoint((int)shop.fPriceValue))
		{
			return;
		}
		if (10901 <= sender_id && sender_id <= 10902)
		{
			if (SingletonBase<ItemMng>.Inst.GetMonsterCount((uint)GameDataMng.Inst.my_player_id) >= GameDataMng.Inst.my_monster_max)
			{
				UIMng.Inst.AddMonsterSlot();
				return;
			}
		}
		else if (10903 <= sender_id && sender_id <= 10908 && SingletonBase<ItemMng>.Inst.UnEquipItemCount((uint)GameDataMng.Inst.my_player_id) >= GameDataMng.Inst.my_item_max)
		{
			UIMng.Inst.AddItemSlot();
			return;
		}
		SingletonBase<SocketMng>.Inst.PacketManager.Send_Buy_Item((uint)sender_id, GameDataMng.Inst.cur_nick_name);
	}

	/// <summary>
	/// Reactivates the cached effects for the current type; the enchant sparkle returns only in
	/// item ENCHANT state.
	/// </summary>
	public void TurnOnFX()
	{
		switch (type)
		{
		case Type.ITEM:
			if (fx_item != null)
			{
				fx_item.gameObject.SetActive(value: true);
			}
			if (state == State.ENCHANT && enchant_fx_item != null)
			{
				enchant_fx_item.gameObject.SetActive(value: true);
			}
			break;
		case Type.MONSTER:
			if (fx != null)
			{
				fx.gameObject.SetActive(value: true);
			}
			break;
		}
	}

	/// <summary>
	/// Completes each running trail tween before hiding it, so it does not resume mid-move when
	/// shown again.
	/// </summary>
	public void TurnOffFX()
	{
		if ((bool)fx_item && fx_item.gameObject.activeSelf)
		{
			fx_item.gameObject.SetActive(value: false);
		}
		if ((bool)enchant_fx_item && enchant_fx_item.gameObject.activeSelf)
		{
			enchant_fx_item.gameObject.SetActive(value: false);
		}
		if ((bool)fx && fx.gameObject.activeSelf)
		{
			fx.gameObject.SetActive(value: false);
		}
		if ((bool)fx_enchant && fx_enchant.gameObject.activeSelf)
		{
			csFxTween enchantTween = fx_enchant.GetComponent<csFxTween>();
			if ((bool)enchantTween)
			{
				enchantTween.TweenComplete();
			}
			fx_enchant.gameObject.SetActive(value: false);
		}
		if ((bool)fx_compose[0] && fx_compose[0].gameObject.activeSelf)
		{
			csFxTween composeTween0 = fx_compose[0].GetComponent<csFxTween>();
			if ((bool)composeTween0)
			{
				composeTween0.TweenComplete();
			}
			fx_compose[0].gameObject.SetActive(value: false);
		}
		if ((bool)fx_compose[1] && fx_compose[1].gameObject.activeSelf)
		{
			csFxTween composeTween1 = fx_compose[1].GetComponent<csFxTween>();
			if ((bool)composeTween1)
			{
				composeTween1.TweenComplete();
			}
			fx_compose[1].gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// Destroys the loaded models and effects and nulls their fields so the next use creates them
	/// again, then asks Unity to unload assets that are no longer referenced.
	/// </summary>
	private void DestroyObj()
	{
		for (int i = 0; i < character.Length; i++)
		{
			if (character[i] != null)
			{
				UnityEngine.Object.Destroy(character[i].gameObject);
				character[i] = null;
			}
		}
		if ((bool)fx_item)
		{
			UnityEngine.Object.Destroy(fx_item.gameObject);
			fx_item = null;
		}
		if ((bool)enchant_fx_item)
		{
			UnityEngine.Object.Destroy(enchant_fx_item.gameObject);
			enchant_fx_item = null;
		}
		if ((bool)fx)
		{
			UnityEngine.Object.Destroy(fx.gameObject);
			fx = null;
		}
		if ((bool)fx_enchant)
		{
			UnityEngine.Object.Destroy(fx_enchant.gameObject);
			fx_enchant = null;
		}
		if ((bool)fx_compose[0])
		{
			UnityEngine.Object.Destroy(fx_compose[0].gameObject);
			fx_compose[0] = null;
		}
		if ((bool)fx_compose[1])
		{
			UnityEngine.Object.Destroy(fx_compose[1].gameObject);
			fx_compose[1] = null;
		}
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Returns without cleanup when the lobby top UI is missing. Otherwise it destroys cached
	/// objects and decides whether to step back a screen. Item enchant steps back when neither
	/// enchant check passes, and item compose when a costume cannot step further. Monster enchant
	/// steps back at exactly 5 or at 10 and above. Monster compose and recompose always step back
	/// and report the result monster id.
	/// </summary>
	public void CloseUI()
	{
		UILobbyTop lobbyTop = UIMng.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
		if (!lobbyTop)
		{
			return;
		}
		DestroyObj();
		switch (type)
		{
		case Type.ITEM:
			switch (state)
			{
			case State.ENCHANT:
				if (!upgrade_item.item.Is_Item_Enchant_Possigle && !upgrade_item.item.Is_Item_Enchant_Over_Possible)
				{
					lobbyTop.OnClickPrev();
				}
				break;
			case State.COMPOSE:
				if (before_item.item.Is_Costume && !before_item.item.is_Costume_Step_Possible)
				{
					lobbyTop.OnClickPrev();
				}
				break;
			}
			break;
		case Type.MONSTER:
			switch (state)
			{
			case State.ENCHANT:
				if (monster_data != null && monster_data.monster_data != null)
				{
					if (monster_data.enchant == 5)
					{
						lobbyTop.OnClickPrev();
					}
					else if (monster_data.enchant >= 10)
					{
						lobbyTop.OnClickPrev();
					}
				}
				break;
			case State.COMPOSE:
			case State.RECOMPOSE:
				lobbyTop.OnClickPrev();
				SingletonBase<SocketMng>.Inst.PacketManager.Send_Compose_Success(monster_data.monster_data.nMonsterID);
				break;
			}
			break;
		}
	}

	/// <summary>
	/// Checks cash against the price set by ReComposeButton before asking for confirmation.
	/// </summary>
	public void OnClickReCompose()
	{
		if (UIMng.Inst.CheckCash(reComposePrice))
		{
			ReComposeMessagebox(is_ad: false);
		}
	}

	/// <summary>
	/// Ad path: proceeds only when CheckShopLimitCount passes for shop id 106.
	/// </summary>
	public void OnClickReComposeAd()
	{
		if (UIMng.Inst.CheckShopLimitCount(106))
		{
			ReComposeMessagebox(is_ad: true);
		}
	}

	/// <summary>
	/// Confirmation popup that calls SendRecompose by name, passing is_ad through objParam.
	/// </summary>
	private void ReComposeMessagebox(bool is_ad)
	{
		UIMessagebox.MessageBox messageBox = new UIMessagebox.MessageBox();
		if (messageBox != null)
		{
			messageBox.strTitle = I2.Loc.ScriptLocalization.Get("ReCompose");
			messageBox.strMessage = I2.Loc.ScriptLocalization.Get("ReComposeText");
			messageBox.Type = UIMessagebox.TYPE.BASIC;
			messageBox.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
			messageBox.strOkFuncName = "SendRecompose";
			messageBox.goTarget = base.gameObject;
			messageBox.objParam = is_ad;
			UIMessageboxMng.Inst.AddMessageBox(messageBox);
		}
	}

	public void OnClickShop()
	{
		UIMng.Inst.UIOpenMiniShop();
	}

	/// <summary>
	/// Forwards to the continuity list to take all drawn results.
	/// </summary>
	public void OnClickAll()
	{
		if ((bool)ui_continuity_pick)
		{
			ui_continuity_pick.OnClickAll();
		}
	}

	public void OnClickComplete()
	{
		UILobbyTop lobbyTop = UIMng.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
		if ((bool)lobbyTop)
		{
			lobbyTop.OnClickPrev();
		}
	}

	/// <summary>
	/// Rebuilds the pick layout from the stored item_data, then runs the effect for the current
	/// mode.
	/// </summary>
	public override void OnClickOpen()
	{
		ItemPick(item_data);
		Run();
	}

	/// <summary>
	/// Registers a one-time handler for the recompose reply before sending, and the handler returns
	/// the reply code unchanged. The this == null check uses Unity's destroyed-object equality, so
	/// a destroyed screen skips the label update. A positive code refreshes the points label. The
	/// ad path sends only from the reward ad callback, with the video-reward money type; otherwise
	/// cash is used.
	/// </summary>
	public void SendRecompose(bool is_ad)
	{
		if (monster_data != null && monster_data.monster_data != null)
		{
			SingletonBase<SocketMng>.Inst.PacketManager.AddEventOnce(_PACKET_SERVER_CLIENT_RECOMPOSE_MONSTER_ID, delegate(object o)
			{
				_PACKET_SERVER_CLIENT_RECOMPOSE_MONSTER packet = (_PACKET_SERVER_CLIENT_RECOMPOSE_MONSTER)o;
				if (this == null)
				{
					return packet.nReturnCode;
				}
				int nReturnCode = packet.nReturnCode;
				if (nReturnCode > 0 && (bool)txt_point)
				{
					txt_point.text = GameDataMng.Inst.cur_player.user_data.nRecomposePoint.ToString();
				}
				return nReturnCode;
			});
			if (is_ad)
			{
				SingletonBase<AdMng>.Inst.LoadRewardBasedAd(delegate
				{
					SingletonBase<SocketMng>.Inst.PacketManager.Send_Recompose_Monster(eMONEYTYPE.MONEYTYPE_VIDEOREWARD, monster_data.serial);
				});
			}
			else
			{
				SingletonBase<SocketMng>.Inst.PacketManager.Send_Recompose_Monster(eMONEYTYPE.MONEYTYPE_CASH, monster_data.serial);
			}
		}
	}

	/// <summary>
	/// When the lobby returns to LOBBY with the VIP popup reserved, it opens that popup and clears
	/// the reservation so it opens only once.
	/// </summary>
	private void On_ChangeLobbyState(UILobbyTop.LOBBY_STATE curr, UILobbyTop.LOBBY_STATE next)
	{
		if (next == UILobbyTop.LOBBY_STATE.LOBBY && SingletonBase<UIMng>.Inst.lobby_popup_reserve == UIMng.UIID.VIP)
		{
			SingletonBase<UIMng>.Inst.OpenUI<UIBase>(SingletonBase<UIMng>.Inst.lobby_popup_reserve);
			SingletonBase<UIMng>.Inst.lobby_popup_reserve = UIMng.UIID.NONE;
		}
	}
}
