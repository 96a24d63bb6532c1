using UnityEngine;
using static JalbeRix.Enum;

/// <summary>
/// One mail row: sender, title, the attached item and its expiry; the button claims it.
/// </summary>
public class UIMailInfo : MonoBehaviour
{
	public UIIcon icon_item;
	public UILabel txt_title;
	public UILabel txt_sender;
	public UILabel txt_count;
	public UILabel txt_expire;

	JsonStruct.Mail mail;

	// Position in the list, counted across the mail types in order.
	public int Id { get; private set; }

	public void Set(JsonStruct.Mail _mail, int id)
	{
		mail = _mail;
		Id = id;
		gameObject.name = StringMng.Format("Mail_{0:D4}", id);
		if (mail == null)
			return;
		if (icon_item)
			icon_item.SetTextureFromItemIndex(mail.itemid);
		if (txt_title)
			txt_title.text = string.IsNullOrEmpty(mail.title) ? I2.Loc.ScriptLocalization.Get("Mail_" + mail.titleid) : mail.title;
		if (txt_sender)
			txt_sender.text = mail.nickname;
		if (txt_count)
			txt_count.text = StringMng.GetXCountString(mail.count);
		if (txt_expire)
			txt_expire.text = StringMng.GetSimpleTimeString((int)Mathf.Max(0f, (float)(mail.expiretime - System.DateTime.UtcNow).TotalSeconds));
	}

	public void OnClickGet()
	{
		if (mail == null)
			return;
		if (mail.IsExpire())
		{
			SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(I2.Loc.ScriptLocalization.Get("MailExpired"));
			return;
		}
		SingletonBase<SocketMng>.Inst.PacketManager.Send_GetMail(mail.mailid, mail.mailtype);
		gameObject.SetActive(false);
	}
}
