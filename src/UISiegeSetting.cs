/*
 * Draws the player's siege base from the siege data in GameDataMng and sends the player's siege
 * actions to the server. Enabling runs SetUI, which refreshes the storage totals, team buttons,
 * defence count, pool timers and upgrade slots. DeferredSetUI schedules the same refresh a moment
 * later and merges repeated requests into one. The lobby top bar's state marks an enemy base:
 * pools and upgrade slots hide and only the start button shows. Button handlers send collect,
 * harvest, search and start packets, and the CurrencyEffect overloads play the currency fly-out
 * animations.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using JalbeRix.Struct;

/// <summary>
/// Siege base: storage and production pools, attack teams, defence deployment, opponent search and the attack start.
/// </summary>
public class UISiegeSetting : UIBase
{
	public UILabel txt_gold;
	public UILabel txt_jewel;
	public UISprite img_gold;
	public UISprite img_jewel;
	public UILabel txt_protection;
	public GameObject[] obj_pools;
	public UILabel[] txt_pool_times;
	public UIButton[] btn_teams;
	public UIButton btn_search;
	public UIButton btn_start;
	// The siege upgrade slots: one panel for each slot bought, and a locked one to buy the next.
	public UITable table_upgrade_slots;

	const string UPGRADE_INFO_PATH = "UI/Prefab/Lobby/Siege/UISiegeUpgradeInfo.prefab";

	void Awake()
	{
		m_UIID = UIMng.UIID.SIEGE_SETTING;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		SetUI();
	}

	bool is_enemy
	{
		get
		{
			UILobbyTop top = SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
			return top && top.lobby_state_curr == UILobbyTop.LOBBY_STATE.ARENA_SIEGE_ENEMY;
		}
	}

	public void DeferredSetUI()
	{
		// Cancelling first means several calls within the delay end in a single SetUI.
		CancelInvoke("SetUI");
		Invoke("SetUI", 0.01f);
	}

	public void SetUI()
	{
		SetGoldJewel();
		SetTeamButton();
		SetProtection();
		if (obj_pools != null)
		{
			_SIEGEWAR_POOL[] pools = SingletonBase<GameDataMng>.Inst.cur_player.siege_data.SiegeWarPool;
			// Only indices present in both the pool objects and the pool data are updated; extra
			// objects keep their previous state.
			for (int i = 0; i < obj_pools.Length && i < pools.Length; ++i)
			{
				if (obj_pools[i])
					obj_pools[i].SetActive(!is_enemy);
				if (txt_pool_times != null && i < txt_pool_times.Length && txt_pool_times[i])
					txt_pool_times[i].text = StringMng.GetSimpleTimeString(pools[i].nProductTime);
			}
		}
		if (btn_start)
			btn_start.gameObject.SetActive(is_enemy);
		SetUpgradeSlots();
	}

	// The items being upgraded, in the player's siege traps, guards, ordnance and servants, fill the slots in turn; then the
	// idle structure that the player picked last (its cell tapped, ItemMng.cur_select_item) takes the next free slot.
	public void SetUpgradeSlots()
	{
		if (table_upgrade_slots == null)
			return;
		GameDataMng data = SingletonBase<GameDataMng>.Inst;
		ItemMng items = SingletonBase<ItemMng>.Inst;
		List<Item> upgrading = new List<Item>();
		Item picked = null;
		foreach (Dictionary<uint, Dictionary<int, Item>> kind in new[] { items.siege_traps, items.siege_guards, items.siege_ordnances, items.siege_servants })
		{
			Dictionary<int, Item> mine;
			if (!kind.TryGetValue(data.cur_player.player_id, out mine))
				continue;
			upgrading.AddRange(mine.Values.Where(x => x.Is_Upgrading || x.Is_Upgrade_Complete));
			// The ?? keeps the first match, so once one kind yields the picked item the later
			// kinds are not searched for it.
			picked = picked ?? mine.Values.FirstOrDefault(x => x == items.cur_select_item && !x.Is_Upgrading && !x.Is_Upgrade_Complete);
		}
		if (picked != null)
			upgrading.Add(picked);
		// Example: with 2 slots bought the loop runs i = 0, 1, 2; panels 0 and 1 show upgrading[0]
		// and upgrading[1] when present, and panel 2 is the locked panel for buying the next slot,
		// always given a null item.
		int slots = data.cur_player.user_data.nMaxSiegeUpgradeSlot;
		UISiegeUpgradeInfo[] infos = table_upgrade_slots.GetComponentsInChildren<UISiegeUpgradeInfo>(true);
		for (int i = 0; i <= slots; ++i)
		{
			// Existing panels are reused in hierarchy order, inactive ones included; only missing
			// panels are instantiated and parented under the table.
			UISiegeUpgradeInfo info = i < infos.Length ? infos[i] : UIMng.InstantiateUI<UISiegeUpgradeInfo>(UPGRADE_INFO_PATH);
			if (i >= infos.Length)
				NGUITools.SetChild(table_upgrade_slots.gameObject, info.gameObject);
			info.gameObject.SetActive(!is_enemy);
			// Items past the bought slot count are not shown, even if more are upgrading.
			info.Set(i < upgrading.Count && i < slots ? upgrading[i] : null, i, i >= slots);
		}
		// Makes the table lay out its children again after panels were added or changed.
		table_upgrade_slots.repositionNow = true;
	}

	public void SetGoldJewel()
	{
		_SIEGEWAR_STORAGE storage = SingletonBase<GameDataMng>.Inst.cur_player.siege_data.SiegeWarStorage;
		if (txt_gold)
			txt_gold.text = storage.nGold.ToString();
		if (txt_jewel)
			txt_jewel.text = storage.nJewel.ToString();
	}

	// A team button is usable once its team has a leader.
	public void SetTeamButton()
	{
		if (btn_teams == null)
			return;
		_SIEGEWAR_TEAM[] teams = SingletonBase<GameDataMng>.Inst.cur_player.siege_data.SiegeWarAttack;
		for (int i = 0; i < btn_teams.Length && i < teams.Length; ++i)
			if (btn_teams[i])
				btn_teams[i].isEnabled = teams[i].nMemberSerial[0] != 0;
	}

	// How many defence posts are manned.
	public void SetProtection()
	{
		if (txt_protection == null)
			return;
		_SIEGEWAR_TEAM[] teams = SingletonBase<GameDataMng>.Inst.cur_player.siege_data.SiegeWarDefence;
		int placed = 0;
		foreach (_SIEGEWAR_TEAM team in teams)
			if (team.nMemberSerial[0] != 0)
				++placed;
		txt_protection.text = StringMng.Format("{0}/{1}", placed, teams.Length);
	}

	public void SetActiveSearch(bool active)
	{
		if (btn_search)
			btn_search.gameObject.SetActive(active);
	}

	// Collected from one production pool into the storage.
	public void CurrencyEffect(int slot, int gold, int jewel)
	{
		// The effect starts from the pool's object when the slot is a valid index with an object,
		// else from this panel.
		GameObject from = obj_pools != null && slot >= 0 && slot < obj_pools.Length && obj_pools[slot] ? obj_pools[slot] : gameObject;
		UICurrencyEffectMng mng = SingletonBase<UICurrencyEffectMng>.Inst;
		if (gold > 0 && img_gold)
			mng.Fire(UICurrencyEffect.TYPE.SIEGE_GOLD, from, img_gold.gameObject, img_gold, gold);
		if (jewel > 0 && img_jewel)
			mng.Fire(UICurrencyEffect.TYPE.SIEGE_JEWEL, from, img_jewel.gameObject, img_jewel, jewel);
	}

	// Harvested from the storage into the player's wallet.
	public void CurrencyEffect(int gold, int jewel)
	{
		// This overload starts from the gold icon, or from this panel when there is no icon.
		SingletonBase<UICurrencyEffectMng>.Inst.Fire(img_gold ? img_gold.gameObject : gameObject, 0, gold, 0, 0, jewel);
	}

	public void OnClickCollect(GameObject pool)
	{
		// The collect button passes its pool object; that object's index in obj_pools is the slot
		// sent, and an unknown object sends nothing.
		int slot = obj_pools == null ? -1 : System.Array.IndexOf(obj_pools, pool);
		if (slot >= 0)
			SingletonBase<SocketMng>.Inst.PacketManager.Send_Siege_War_Collect(slot);
	}

	public void OnClickHarvest()
	{
		SingletonBase<SocketMng>.Inst.PacketManager.Send_Siege_War_Harvest(1);
	}

	public void OnClickSearch()
	{
		SingletonBase<SocketMng>.Inst.PacketManager.Send_Siege_War_Search(0);
	}

	public void OnClickSkill()
	{
		SingletonBase<UIMng>.Inst.OpenUI<UISiegeSkillList>(UIMng.UIID.SIEGE_SKILL_LIST, true, true);
	}

	public void OnClickStart()
	{
		GameDataMng data = SingletonBase<GameDataMng>.Inst;
		// Without an opponent id nothing is sent.
		if (data.enemy_player_id == 0)
			return;
		// The stage index is switched to the multiplayer stage before the start request, which
		// sends that same index with the opponent id.
		data.stage_table_index = data.multi_play_stage_table_index;
		SingletonBase<SocketMng>.Inst.PacketManager.Send_Game_Start((int)(uint)data.multi_play_stage_table_index, data.nUseUtility, (uint)data.enemy_player_id);
	}
}
