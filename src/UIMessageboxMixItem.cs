/*
 * A message box that also shows an item icon, taken from nItemTableID when the record is the
 * extended MessageBox.
 */
using UnityEngine;

public class UIMessageboxMixItem : UIMessagebox
{
	public class MessageBox : UIMessagebox.MessageBox
	{
		public int nItemTableID;
	}

	public UIIcon ui_icon;

	public override void SetData(UIMessagebox.MessageBox messageBox)
	{
		base.SetData(messageBox);
		MessageBox mix_box = messageBox as MessageBox;
		if (ui_icon && mix_box != null)
			ui_icon.SetTextureFromItemIndex(mix_box.nItemTableID);
	}
}
