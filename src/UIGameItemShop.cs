/*
 * Lets the player pick the consumables for the next stage and prices them. OnEnable restores the
 * toggles from PlayerPrefs. OnChangeToggles then writes the choice into GameDataMng.nUseUtility
 * and puts the total price in nUseUtilityGold, using the shop ids and percent rates from
 * GetShopItemIndexs and the sum from CalcGold. OnClickStart saves the choice and either starts a
 * solo stage or sends a party ready packet; SetStageView decides which. In solo auto play,
 * OnEnable schedules that click after a delay.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Waiting-room shop: pick the consumables used in the next stage, then start (solo) or ready up (party).
/// </summary>
public class UIGameItemShop : UIBase
{
	/// <summary>
	/// Seconds before an auto-play solo stage starts by itself; disabling, a party view or
	/// AutoPlayCancel drops the pending call.
	/// </summary>
	const float AUTO_START_DELAY = 3f;

	public UIToggle[] ui_toggles;
	public UIGameItem[] ui_game_items;
	public UILabel txt_total_gold;
	public UILabelLocalization txt_start;
	public UIButton btn_start;

	/// <summary>
	/// Defaults to STAGE, so a shop opened without SetStageView acts as solo; every state other
	/// than STAGE_PARTY is treated as solo.
	/// </summary>
	GameDataMng.GAME_STATE stage_state = GameDataMng.GAME_STATE.STAGE;
	bool is_master = true;
	bool is_player_ready;

	void Awake()
	{
		m_UIID = UIMng.UIID.GAME_ITEM_SHOP;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// Toggle i is restored from the key UseUtility_{i}; a stored value above 0 turns it on,
		// and a missing key reads 0, which is off.
		int count = ui_toggles == null ? 0 : ui_toggles.Length;
		for (int i = 0; i < count; ++i)
			if (ui_toggles[i])
				ui_toggles[i].value = PlayerPrefs.GetInt(StringMng.Format("UseUtility_{0}", i), 0) > 0;
		// Runs before the auto-start check so that nUseUtility and the gold total already match
		// the restored toggles.
		OnChangeToggles();
		if (SingletonBase<GameDataMng>.Inst.is_auto_play && stage_state == GameDataMng.GAME_STATE.STAGE)
			Invoke("OnClickStart", AUTO_START_DELAY);
	}

	protected override void OnDisable()
	{
		CancelInvoke("OnClickStart");
		base.OnDisable();
	}

	// For the shop rows of the current stage: the price rate in percent, the shop id and the use count (one).
	public static void GetShopItemIndexs(ref int[] rates, ref int[] shop_ids, ref int[] counts)
	{
		int size = SingletonBase<GameDataMng>.Inst.nUseUtility.Length;
		rates = new int[size];
		shop_ids = new int[size];
		counts = new int[size];
		// The shop column for this stage; a row whose dwShop_index array is too short for it is
		// skipped and keeps shop id 0 and rate 0.
		int shop_index = _TABLE_GAME_ITEM.GetShopIndex((uint)SingletonBase<GameDataMng>.Inst.stage_table_index);
		List<_TABLE_GAME_ITEM> rows = TableManager.Inst.m_TABLE_GAME_ITEM.All();
		// Sorting by dwID lines index i up with nUseUtility[i], toggle i and item view i;
		// OnChangeToggles sorts the same way.
		rows.Sort((a, b) => a.dwID.CompareTo(b.dwID));
		for (int i = 0; i < size && i < rows.Count; ++i)
		{
			_TABLE_GAME_ITEM row = rows[i];
			if (shop_index >= row.dwShop_index.Length)
				continue;
			shop_ids[i] = (int)row.dwShop_index[shop_index];
			_TABLE_SHOP tb_shop = TableManager.Inst.m_TABLE_SHOP.Find(shop_ids[i]);
			// The rate is the row's price as a percent of the shop entry's price: a price of 50 on
			// an entry of 200 gives 25. A missing entry or a price of 0 or less gives rate 0.
			rates[i] = tb_shop != null && tb_shop.fPriceValue > 0f ? Mathf.RoundToInt(UIGameItem.GetPrice(row, tb_shop) * 100f / tb_shop.fPriceValue) : 0;
			// One of the row's item is used a start (dwBuyValue is what the row sells, not a count).
			counts[i] = 1;
		}
	}

	public static int CalcGold(List<int> item_list, int[] rates, int[] shop_ids)
	{
		// Summed as a float and rounded once at the end: rate 25 on an entry of 200 adds 50. Bad
		// indexes or missing entries add nothing, and an empty list gives 0.
		float gold = 0f;
		foreach (int i in item_list)
		{
			if (rates == null || shop_ids == null || i < 0 || i >= rates.Length || i >= shop_ids.Length)
				continue;
			_TABLE_SHOP tb_shop = TableManager.Inst.m_TABLE_SHOP.Find(shop_ids[i]);
			if (tb_shop != null)
				gold += tb_shop.fPriceValue * rates[i] / 100f;
		}
		return Mathf.RoundToInt(gold);
	}

	public void SetStageView(GameDataMng.GAME_STATE state, bool _is_master = true, bool all_ready = false, bool player_ready = false, bool max_user = false, bool less_user = false)
	{
		stage_state = state;
		is_master = _is_master;
		is_player_ready = player_ready;
		// In a party the timer set by OnEnable is dropped, so nothing starts without a click.
		bool solo = state != GameDataMng.GAME_STATE.STAGE_PARTY;
		if (!solo)
			CancelInvoke("OnClickStart");
		if (btn_start)
			btn_start.isEnabled = solo || (is_master ? all_ready && !less_user : !player_ready);
		if (txt_start)
			txt_start.Set(solo || is_master ? "Start" : "Ready");
		OnChangeToggles();
	}

	// Rereads the toggles into the use list and shows the shop rows with the total price.
	public void OnChangeToggles()
	{
		int[] rates = null, shop_ids = null, counts = null;
		GetShopItemIndexs(ref rates, ref shop_ids, ref counts);
		List<_TABLE_GAME_ITEM> rows = TableManager.Inst.m_TABLE_GAME_ITEM.All();
		rows.Sort((a, b) => a.dwID.CompareTo(b.dwID));
		int[] use = SingletonBase<GameDataMng>.Inst.nUseUtility;
		List<int> selected = new List<int>();
		for (int i = 0; i < use.Length; ++i)
		{
			// A slot counts as chosen only if its toggle exists and is on; slots past the end of
			// the toggle array are written as 0.
			bool on = ui_toggles != null && i < ui_toggles.Length && ui_toggles[i] && ui_toggles[i].value;
			// nUseUtility is changed in place, so GameDataMng holds the choice at once; a chosen
			// slot gets its count (1).
			use[i] = on ? counts[i] : 0;
			if (on)
				selected.Add(i);
			if (ui_game_items != null && i < ui_game_items.Length && ui_game_items[i] && i < rows.Count)
			{
				ui_game_items[i].Set((int)rows[i].dwItem_index);
				ui_game_items[i].SetPrice((int)rows[i].dwID, shop_ids[i]);
			}
		}
		int gold = CalcGold(selected, rates, shop_ids);
		// The rounded total from CalcGold, kept in GameDataMng as an obscured int.
		SingletonBase<GameDataMng>.Inst.nUseUtilityGold = (ObscuredInt)gold;
		if (txt_total_gold)
			txt_total_gold.text = gold.ToString();
	}

	public void OnClickStart()
	{
		// The timer also calls this method, so the pending call is dropped first to prevent a
		// second start.
		CancelInvoke("OnClickStart");
		// Rereads the toggles so that the saved and sent choice matches the screen, then saves it.
		OnChangeToggles();
		SingletonBase<GameDataMng>.Inst.Save_UseUtility();
		if (stage_state == GameDataMng.GAME_STATE.STAGE_PARTY)
		{
			// A member who has already readied sends nothing again; the master may send each time.
			if (!is_master && is_player_ready)
				return;
			uint stage = (uint)SingletonBase<GameDataMng>.Inst.stage_table_index;
			// Sends the current nUseUtility together with whether the stage table marks this stage
			// as PvP.
			SingletonBase<SocketMng>.Inst.PacketManager.Send_Multi_Play_Ready(SingletonBase<GameDataMng>.Inst.nUseUtility, _TABLE_STAGE.IsPvPStage(stage));
			return;
		}
		UINewStageInfo.OnFastGameStart();
	}

	public void AutoPlayCancel()
	{
		CancelInvoke("OnClickStart");
	}
}
