/*
 * A confirm box for an upgrade: it shows an item and its gold cost, checks the gold on OK, and
 * forwards the OK to a target object through SendMessage.
 */
using UnityEngine;

public class UIUpgradeBox : UIBase
{
	public class UpgradeBox
	{
		public _TABLE_ITEM item;
		public int itemMoney;
		public GameObject goTarget = null;
		public string strOkFuncName;
		public object objParam = null;
	}

	public GameObject UIItem_slot;
	public UIItem item = null;
	public UILabel item_money;

	protected UpgradeBox m_UpgradeBox = null;

	/// <summary>
	/// Creates the item widget once and places it in the slot, so Set only has to refill it.
	/// </summary>
	void Awake()
	{
		m_UIID = UIMng.UIID.UPGRADE;
		item = Item.CreateUI();
		NGUITools.SetChild( UIItem_slot, item.gameObject );
	}

	protected override void Start()
	{
		base.Start();
	}

	public void Set(UpgradeBox upgrade)
	{
		m_UpgradeBox = upgrade;

		if ( item )
		{
			if ( m_UpgradeBox.item != null)
			{
				item.Init( m_UpgradeBox.item, 0 );
			}

			item.SetSize(140);
		}
		if(item_money)
		{
			// Formats the cost with thousands separators, for example 12345 becomes "12,345".
			item_money.text = m_UpgradeBox.itemMoney.ToString( "#,##0" );
		}
	}

	/// <summary>
	/// The box is hidden before the gold check, so it closes even when CheckGold fails and no
	/// message is sent.
	/// </summary>
	public void OnOkClick()
	{
		NGUITools.SetActive(gameObject, false);

		if ( !SingletonBase<UIMng>.Inst.CheckGold(m_UpgradeBox.itemMoney) )
			return;

		UpgradeBox cache = m_UpgradeBox;

		if( cache.goTarget != null )
		{
			cache.goTarget.SendMessage(cache.strOkFuncName, cache.objParam , SendMessageOptions.DontRequireReceiver );
		}
	}
	public void OnCancelClick()
	{
		NGUITools.SetActive(gameObject, false);
	}
}
