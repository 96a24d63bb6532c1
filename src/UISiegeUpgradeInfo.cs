/*
 * Shows one siege item's upgrade panel and sends the upgrade requests for it. The panel shows
 * current and next-level stats, the jewel and gold cost, the remaining time and the cash price to
 * finish at once. Set stores the item and slot, computes next-level stats into a pooled ability
 * object, and caches the level-upgrade row that later drives the cost checks and the cash price. A
 * repeating TimeUpdate, started in Start, refreshes the time and cash labels from the stored item
 * once per second. The click handlers branch on the item's siege kind, and the two cash purchases
 * go through a confirmation box that calls back by method name.
 */
using UnityEngine;

public class UISiegeUpgradeInfo : MonoBehaviour
{
	public UIItem ui_item;
	public UISprite item_back;
	public UISprite img_lock;
	public UILabel txt_name;
	public UILabel txt_level;
	public UILabel txt_level_next;
	public UILabel txt_attack;
	public UILabel txt_attack_next;
	public UILabel txt_duration_max;
	public UILabel txt_duration_max_next;
	public UILabel txt_duration_cost;
	public UILabel txt_duration_cost_next;
	public UILabel txt_jewel;
	public UILabel txt_gold;
	public UILabel txt_cash;
	public UILabel txt_time;
	/// <summary>
	/// Set switches on the entry at the index GetActiverIndex returns: 0 when locked, 2 while
	/// upgrading, 3 when complete, 1 otherwise.
	/// </summary>
	public UIActiver[] activers;

	private int selected_slot;
	private Item selected_item;
	/// <summary>
	/// Recomputed on every read from the cached level-upgrade row and the item's remaining upgrade
	/// time, so the price follows the countdown; 0 while Set found no row.
	/// </summary>
	private int upgrade_now_cash
	{
		get
		{
			return (int)(tb_siege_level_upgrade_selected == null ? (uint)0 : tb_siege_level_upgrade_selected.CalcCash(selected_item.upgrade_time.remain));
		}
	}
	/// <summary>
	/// Row for the item's current level, cached by Set; OnClickUpgrade and SendUpgradeCompleteNow
	/// do nothing while it is null.
	/// </summary>
	private _TABLE_SIEGE_LEVEL_UPGRADE tb_siege_level_upgrade_selected;

	void Awake( )
	{
		// Builds the icon at runtime only when none was assigned in the inspector, sized 135 and
		// parented under item_back.
		if(ui_item == null)
		{
			ui_item = Item.CreateUI();
			ui_item.SetSize( 135 );
			NGUITools.SetChild(item_back.gameObject, ui_item.gameObject );
		}
	}

	void Start( )
	{
		// Found by method name, so renaming TimeUpdate stops the once-per-second label refresh
		// without any compile error.
		InvokeRepeating ("TimeUpdate", 0.0f, 1.0f);
	}

	private int GetActiverIndex(Item item, bool is_lock)
	{
		// "없음", "레벨제한", "제작중", "완성"
		if (is_lock)
			return 0;
		else if (item == null)
			return 1;
		else if (item.Is_Upgrading)
			return 2;
		else if (item.Is_Upgrade_Complete)
			return 3;
		// An item that is neither upgrading nor complete lands on the same index as an empty slot.
		return 1;
	}

	public void Set(Item item, int index, bool is_lock)
	{
		// Stored before the early return so TimeUpdate and the click handlers see the new
		// selection even for empty or non-siege slots.
		selected_item = item;
		selected_slot = index;

		int active_index = GetActiverIndex (item, is_lock);

		// 해당 아이템이 없으면 물어보지 않고 리턴.
		if (item == null || (item.Is_Siege_Trap == false && item.Is_Siege_Guard  == false && item.Is_Siege_Ordnance  == false && item.Is_Siege_Servant == false ))
		{
			// Missing or non-siege item: clear the stat and cost labels and show only the lock
			// state and the chosen activer.
			if (ui_item)		ui_item.Init (null);
			if (img_lock)		img_lock.gameObject.SetActive( is_lock );
			if (txt_name)		txt_name.text = string.Empty;
			if (txt_level)		txt_level.text = string.Empty;
			if (txt_level_next)		txt_level_next.text = string.Empty;
			if (txt_attack)		txt_attack.text = string.Empty;
			if (txt_attack_next)		txt_attack_next.text = string.Empty;
			if (txt_duration_max)		txt_duration_max.text = string.Empty;
			if (txt_duration_max_next)		txt_duration_max_next.text = string.Empty;
			if (txt_duration_cost)		txt_duration_cost.text = string.Empty;
			if (txt_duration_cost_next)		txt_duration_cost_next.text = string.Empty;
			if (txt_jewel)		txt_jewel.text = string.Empty;
			if (txt_gold)		txt_gold.text = string.Empty;
			
			if (active_index >= 0 && activers[active_index])
				activers[active_index].gameObject.SetActive (true);
			return;
		}

		int current_upgrade_level = item.level;
		int next_upgrade_level = current_upgrade_level + 1;
		int current_enchant = item.enchant;
		int[] current_random_ability = item.random_ability;

		// The next-level creature is found through the item's dwUpgradeItem id; when it is
		// missing, the ability lookup uses id 0 and the next durability labels stay empty.
		_TABLE_CREATURE tb_creature_next = TableManager.Inst.m_TABLE_CREATURE.Find(item.tb_item.dwUpgradeItem);
		_TABLE_ABILITY tb_ability_next = TableManager.Inst.m_TABLE_ABILITY.Find( tb_creature_next == null ? (uint)0 : tb_creature_next.dwAbility_index );

		// Borrowed from a shared pool and handed back at the end of Set, so it must not be kept
		// past this call.
		_TABLE_ABILITY_INFO ability_info_next = SingletonBase<ObjectPoolsMng>.Inst.ability_info.GetObject();
		// Next stats keep the current enchant and random abilities, so only the level and the
		// creature row change between the two columns.
		Ability.CalcAbility(ref ability_info_next, tb_creature_next, tb_ability_next, (uint)(next_upgrade_level), current_enchant, current_random_ability);
		
		// Cost row is keyed by the current level, not the next one: an item at level 3 uses row 3
		// for gold, jewel and cash.
		tb_siege_level_upgrade_selected = TableManager.Inst.m_TABLE_SIEGE_LEVEL_UPGRADE.Find( current_upgrade_level );

		if (ui_item)		ui_item.Init (item.tb_item, 1);
		if (img_lock)		img_lock.gameObject.SetActive( is_lock );
		if (txt_name)		txt_name.text = item.tb_item == null ? string.Empty : I2.Loc.ScriptLocalization.Get(item.tb_item.szItemName);
		if (txt_level)		txt_level.text = StringMng.GetLevelString( current_upgrade_level );
		if (txt_level_next)		txt_level_next.text = StringMng.GetLevelString( current_upgrade_level+1 );
		if (txt_attack)		txt_attack.text = item.total_ability_info.ToString(1);
		if (txt_attack_next)		txt_attack_next.text = ability_info_next.ToString(1);
		if (txt_duration_max)		txt_duration_max.text = item.duration_max.ToString();
		if (txt_duration_max_next)		txt_duration_max_next.text = tb_creature_next == null ? string.Empty : tb_creature_next.dwDurability.ToString();
		if (txt_duration_cost)		txt_duration_cost.text = item.duration_cost.ToString();
		if (txt_duration_cost_next)		txt_duration_cost_next.text = tb_creature_next == null ? string.Empty : tb_creature_next.dwDurabilityCost.ToString();
		// A missing cost row shows 0 for both currencies.
		if (txt_jewel)		txt_jewel.text = tb_siege_level_upgrade_selected == null ? "0" : tb_siege_level_upgrade_selected.dwJewel.ToString();
		if (txt_gold)		txt_gold.text = tb_siege_level_upgrade_selected == null ? "0" : tb_siege_level_upgrade_selected.dwGold.ToString();
		
		if (active_index >= 0 && activers[active_index])
			activers[active_index].gameObject.SetActive (true);

		// Fills time and cash right away instead of waiting up to a second for the repeating call.
		TimeUpdate();

		// Returned only after ability_info_next.ToString has filled the next-attack label.
		SingletonBase<ObjectPoolsMng>.Inst.ability_info.PutObject(ref ability_info_next);
	}

	void TimeUpdate( )
	{
		if (selected_item == null) 
		{
			if( txt_time )	txt_time.text = string.Empty;
			return;
		}

		// While upgrading shows the time left, otherwise the full duration an upgrade would take.
		if(txt_time)	txt_time.text = StringMng.GetTimeString( selected_item.Is_Upgrading ? selected_item.upgrade_time.remain : selected_item.upgrade_time.total );
		if(txt_cash)	txt_cash.text = upgrade_now_cash.ToString("#,##0");
	}

	private int GetSlotAddCash()
	{
		// The shop row is this base id plus the player's current nMaxSiegeUpgradeSlot, so each
		// slot count maps to its own price row: with 2 slots the row looked up is 10038.
		int skipdata = 10036;
		int nStructure = skipdata + SingletonBase<GameDataMng>.Inst.cur_player.user_data.nMaxSiegeUpgradeSlot; 
		_TABLE_SHOP structureNode = TableManager.Inst.m_TABLE_SHOP.Find (nStructure);

		// A missing row prices the slot at 0; fPriceValue is truncated to int.
		return structureNode != null ? (int)structureNode.fPriceValue : 0;
	}

	/// <summary>
	/// Only opens the confirmation; the purchase itself runs in SendUpgradeSlot, which the message
	/// box invokes by name on this GameObject.
	/// </summary>
	public void OnClickUpgradeSlot()
	{
		// 묻는 메세지박스 추가
		string message = I2.Loc.ScriptLocalization.Get("BuySiegeUpgradeSlot" );

		UIMessagebox.MessageBox messageBox = new UIMessagebox.MessageBox();
		messageBox.Type = UIMessagebox.TYPE.BASIC;
		messageBox.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL_PRICE;
		messageBox.strTitle = I2.Loc.ScriptLocalization.Get("Buying");
		messageBox.strPriceTitle = I2.Loc.ScriptLocalization.Get("Purchase");
		messageBox.strMessage = message;
		messageBox.goTarget = gameObject;
		messageBox.strOkFuncName = "SendUpgradeSlot";
		messageBox.price_type = 1;
		messageBox.price = GetSlotAddCash();
		
		SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(messageBox);
	}

	void SendUpgradeSlot()
	{
		// The price is read again at confirm time, and nothing is sent if the cash check fails.
		if(SingletonBase<UIMng>.Inst.CheckCash(GetSlotAddCash(), true) == false)			return;

		// send
		SingletonBase<SocketMng>.Inst.PacketManager.Send_Siege_Upgrade_Slot();
	}

	public void OnClickUpgrade()
	{
		// Gold is checked before jewels, and either failing stops the request.
		if (selected_item == null || tb_siege_level_upgrade_selected == null)			return;
		
		if (SingletonBase<UIMng>.Inst.CheckGold( (int)tb_siege_level_upgrade_selected.dwGold, true ) == false)			return;
		if (SingletonBase<UIMng>.Inst.CheckJewel( (int)tb_siege_level_upgrade_selected.dwJewel, true ) == false)			return;
		
		if (selected_item.Is_Siege_Trap) {
			// The slot goes out 1-based: slot index 0 is sent as 1.
			SingletonBase<SocketMng>.Inst.PacketManager.Send_Siege_Trap_Upgrade ( selected_item.siege_trap_data.nSerial, (selected_slot+1) );
		}
		else if (selected_item.Is_Siege_Guard) {
			SingletonBase<SocketMng>.Inst.PacketManager.Send_Siege_Guard_Upgrade ( selected_item.siege_guard_data.nSerial, (selected_slot+1) );
		}
		else if (selected_item.Is_Siege_Ordnance) {
			SingletonBase<SocketMng>.Inst.PacketManager.Send_Siege_Ordnance_Upgrade ( selected_item.siege_ordnance_data.nSerial, (selected_slot+1) );
		}
		else if (selected_item.Is_Siege_Servant) {
			SingletonBase<SocketMng>.Inst.PacketManager.Send_Siege_Servant_Upgrade ( selected_item.siege_servant_data.nSerial, (selected_slot+1) );
		}
	}

	public void OnClickUpgradeComplete()
	{
		// Claims a finished upgrade by serial; no currency is checked here.
		if (selected_item == null)			return;
		
		if (selected_item.Is_Siege_Trap) {
			SingletonBase<SocketMng>.Inst.PacketManager.Send_Siege_Trap_Upgrade_Complete ( selected_item.siege_trap_data.nSerial );
		}
		else if (selected_item.Is_Siege_Guard) {
			SingletonBase<SocketMng>.Inst.PacketManager.Send_Siege_Guard_Upgrade_Complete ( selected_item.siege_guard_data.nSerial );
		}
		else if (selected_item.Is_Siege_Ordnance) {
			SingletonBase<SocketMng>.Inst.PacketManager.Send_Siege_Ordnance_Upgrade_Complete ( selected_item.siege_ordnance_data.nSerial );
		}
		else if (selected_item.Is_Siege_Servant) {
			SingletonBase<SocketMng>.Inst.PacketManager.Send_Siege_Servant_Upgrade_Complete ( selected_item.siege_servant_data.nSerial );
		}
	}

	public void OnClickUpgradeCompleteNow()
	{
		string message = I2.Loc.ScriptLocalization.Get("BuySiegeUpgradeCompleteNow" );
		
		UIMessagebox.MessageBox messageBox = new UIMessagebox.MessageBox();
		messageBox.Type = UIMessagebox.TYPE.BASIC;
		messageBox.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL_PRICE;
		messageBox.strTitle = I2.Loc.ScriptLocalization.Get("Buying");
		messageBox.strPriceTitle = I2.Loc.ScriptLocalization.Get("Purchase");
		messageBox.strMessage = message;
		messageBox.goTarget = gameObject;
		messageBox.strOkFuncName = "SendUpgradeCompleteNow";
		messageBox.price_type = 1;
		// The price is taken when the box opens, while SendUpgradeCompleteNow rereads
		// upgrade_now_cash, so the amount checked on confirm can be lower after the countdown
		// moves.
		messageBox.price = upgrade_now_cash;
		
		SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(messageBox);
	}

	void SendUpgradeCompleteNow()
	{
		if(selected_item == null || tb_siege_level_upgrade_selected == null)		return;

		if(SingletonBase<UIMng>.Inst.CheckCash(upgrade_now_cash, true) == false)			return;
		
		if (selected_item.Is_Siege_Trap) {
			SingletonBase<SocketMng>.Inst.PacketManager.Send_Siege_Trap_Upgrade_Now ( selected_item.siege_trap_data.nSerial );
		}
		else if (selected_item.Is_Siege_Guard) {
			SingletonBase<SocketMng>.Inst.PacketManager.Send_Siege_Guard_Upgrade_Now ( selected_item.siege_guard_data.nSerial );
		}
		else if (selected_item.Is_Siege_Ordnance) {
			SingletonBase<SocketMng>.Inst.PacketManager.Send_Siege_Ordnance_Upgrade_Now ( selected_item.siege_ordnance_data.nSerial );
		}
		else if (selected_item.Is_Siege_Servant) {
			SingletonBase<SocketMng>.Inst.PacketManager.Send_Siege_Servant_Upgrade_Now ( selected_item.siege_servant_data.nSerial );
		}
	}
}
