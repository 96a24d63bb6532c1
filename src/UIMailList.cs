/*
 * Shows the player's mail in a table of reused UIMailInfo rows. Each time the box is enabled it
 * asks the web server for the mails through JsProtocol. When the reply is stored in GameDataMng,
 * SetMails flattens the per-type lists in order, fills one row per mail and hides the rest.
 * Claim-all gathers the ids of the mails not yet expired and sends them in one packet.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Mail box: lists the mails the web server holds for the player and claims one or all of them.
/// </summary>
public class UIMailList : UIBase
{
	const string INFO_PATH = "UI/Prefab/Mail/UIMailInfo.prefab";

	public UITable ui_table;
	public UIScrollView ui_scroll_view;
	public GameObject obj_empty;
	public UIButton btn_get_all;

	/// <summary>
	/// Rows made so far, kept and reused across refreshes; row i always shows the i-th mail of the
	/// flattened list.
	/// </summary>
	List<UIMailInfo> ui_mails = new List<UIMailInfo>();

	void Awake()
	{
		m_UIID = UIMng.UIID.MAIL_LIST;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// The list is requested again every time the box is shown, so mails that arrived while it
		// was hidden appear.
		OnReflash();
	}

	public void OnReflash()
	{
		StartCoroutine(JsProtocol.RequestMails(SetMails));
	}

	List<JsonStruct.Mail> AllMails()
	{
		List<JsonStruct.Mail> all = new List<JsonStruct.Mail>();
		// Concatenates the lists of GameDataMng.m_Mails in their order and skips a null list, so a
		// mail's index here matches the Id its row gets.
		foreach (List<JsonStruct.Mail> mails in SingletonBase<GameDataMng>.Inst.m_Mails)
			if (mails != null)
				all.AddRange(mails);
		return all;
	}

	void SetMails()
	{
		// The reply arrives after a coroutine wait; if the box was destroyed meanwhile it compares
		// equal to null under Unity's rules and nothing is done.
		if (this == null)
			return;
		List<JsonStruct.Mail> all = AllMails();
		for (int i = 0; i < all.Count; ++i)
		{
			// Rows are made only as needed: with 3 rows and 5 mails, two rows are made and the
			// first three are reused.
			if (i >= ui_mails.Count)
			{
				UIMailInfo info = Util.InstantiateComponent<UIMailInfo>(INFO_PATH);
				// If a row cannot be made, the loop stops and the mails after it stay unshown.
				if (info == null)
					break;
				if (ui_table)
					NGUITools.SetChild(ui_table.gameObject, info.gameObject);
				ui_mails.Add(info);
			}
			ui_mails[i].gameObject.SetActive(true);
			ui_mails[i].Set(all[i], i);
		}
		// Rows beyond the mail count are hidden, not destroyed, so the next refresh can reuse
		// them.
		for (int i = all.Count; i < ui_mails.Count; ++i)
			ui_mails[i].gameObject.SetActive(false);
		if (obj_empty)
			obj_empty.SetActive(all.Count == 0);
		if (btn_get_all)
			btn_get_all.isEnabled = all.Count > 0;
		// The table is repositioned after the rows' active states are set, and then the scroll
		// view goes back to its start.
		if (ui_table)
			ui_table.Reposition();
		if (ui_scroll_view)
			ui_scroll_view.ResetPosition();
	}

	public void OnClickGetAll()
	{
		List<JsonStruct.Mail> all = AllMails();
		// Expired mails are left out; if none remain, nothing is sent.
		all.RemoveAll(x => x.IsExpire());
		if (all.Count == 0)
			return;
		// The packet carries at most 100 ids; unused slots stay 0.
		uint[] ids = new uint[100];
		// With 130 live mails, only the first 100 ids fit in the array.
		for (int i = 0; i < all.Count && i < ids.Length; ++i)
			ids[i] = all[i].mailid;
		SingletonBase<SocketMng>.Inst.PacketManager.Send_GetMails(ids);
		// Every row is hidden as soon as the packet is sent, without waiting for a reply.
		foreach (UIMailInfo info in ui_mails)
			info.gameObject.SetActive(false);
	}
}
