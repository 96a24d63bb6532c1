/*
 * A message box with a text field. SetData fills the input title and guide from the extended
 * record and empties the field, and both answers send the typed text instead of objParam.
 */
using UnityEngine;

public class UIMessageboxInputText : UIMessagebox
{
	public class MessageBox : UIMessagebox.MessageBox
	{
		public string strInputTitle;
		public string strInputValue;
	}

	public UIInput txt_input_value;
	public UILabel txt_input_title;
	public UILabel txt_input_guide;

	string input_value { get { return txt_input_value != null ? txt_input_value.value : string.Empty; } }

	public override void SetData(UIMessagebox.MessageBox messageBox)
	{
		base.SetData(messageBox);
		// A plain base record casts to null here, and the input labels are blanked.
		MessageBox input_box = messageBox as MessageBox;
		if (txt_input_title)
			txt_input_title.text = input_box != null ? input_box.strInputTitle : string.Empty;
		if (txt_input_guide)
			txt_input_guide.text = input_box != null ? input_box.strInputValue : string.Empty;
		// The field is cleared on every SetData, so a reused box starts empty.
		if (txt_input_value)
			txt_input_value.value = string.Empty;
	}

	// Both answers carry what was typed.
	public override void OnOkClick()
	{
		Answer(m_MessageBox.strOkFuncName, input_value);
	}

	public override void OnCancelClick()
	{
		Answer(m_MessageBox != null ? m_MessageBox.strCancelFuncName : null, input_value);
	}
}
