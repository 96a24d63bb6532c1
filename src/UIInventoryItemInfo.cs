using UnityEngine;

/// <summary>
/// Detail popup of an inventory item; the part shown (item, monster, siege unit) follows the item's kind.
/// </summary>
public class UIInventoryItemInfo : UIBase
{
	public enum TYPE
	{
		ITEM,
		MONSTER,
		SIEGE,
	}

	public enum BGTYPE
	{
		NORMAL,
		COMPARE,
	}

	public enum OWNER
	{
		INVENTORY,
		OTHER,
	}

	public UIIteminfo_base ui_info;
	public UILabelLocalization txt_name;
	public UILabel txt_level;
	public UILabel txt_enchant;
	public UIIcon icon_item;
	public UIButton btn_lock;

	Item item;
	OWNER owner;

	void Awake()
	{
		m_UIID = UIMng.UIID.INVENTORY_ITEM_INFO;
	}

	public static TYPE GetInfoType(Item item)
	{
		if (item.Is_Siege_Trap || item.Is_Siege_Guard || item.Is_Siege_Ordnance || item.Is_Siege_Servant)
			return TYPE.SIEGE;
		return item.Is_Monster ? TYPE.MONSTER : TYPE.ITEM;
	}

	public void Set(Item _item, OWNER _owner, Transform from)
	{
		item = _item;
		owner = _owner;
		if (item == null)
		{
			OnClickClose();
			return;
		}
		if (ui_info)
		{
			ui_info.OpenUI(GetInfoType(item), BGTYPE.NORMAL);
			if (from)
			{
				Vector3 pos = from.position;
				ui_info.getInfoPosition(ref pos, from);
			}
		}
		if (txt_name)
			txt_name.Set(item.tb_item != null ? item.tb_item.szItemName : (item.tb_creature != null ? item.tb_creature.szName : string.Empty));
		if (txt_level)
			txt_level.text = StringMng.GetLevelString(item.level);
		if (txt_enchant)
			txt_enchant.text = item.enchant > 0 ? "+" + item.enchant : string.Empty;
		if (icon_item)
		{
			if (item.tb_item != null)
				icon_item.SetTexture(item.tb_item);
			else
				icon_item.SetTextureFromCreatureIndex(item.creature_table_index);
		}
		if (btn_lock)
			btn_lock.gameObject.SetActive(owner == OWNER.INVENTORY);
	}

	// The equip button: the player's item goes on the current avatar (the server answers and the avatar's looks follow).
	public void OnClickEquip()
	{
		if (item != null && item.Is_Item && owner == OWNER.INVENTORY)
			SingletonBase<SocketMng>.Inst.PacketManager.Send_Equip_Item(0, SingletonBase<GameDataMng>.Inst.cur_avatar_serial, item.serial);
		OnClickClose();
	}

	// The unequip button: the item comes off the avatar that wears it.
	public void OnClickUnEquip()
	{
		if (item != null && item.Is_Item && owner == OWNER.INVENTORY && item.info.nAvatarSerial != 0)
			SingletonBase<SocketMng>.Inst.PacketManager.Send_UnEquip_Item(0, item.info.nAvatarSerial, item.serial);
		OnClickClose();
	}

	public override void OnClickClose()
	{
		if (ui_info)
			ui_info.CloseUI();
		base.OnClickClose();
	}
}
