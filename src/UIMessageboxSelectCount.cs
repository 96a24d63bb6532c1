/*
 * Quantity picker that keeps its count within the description's minimum and maximum. It shows the
 * count and, when update_price is set, the total price, and it sends the chosen count to the
 * target on OK.
 */
using UnityEngine;

public class UIMessageboxSelectCount : UIMessagebox
{
	public class MessageBox : UIMessagebox.MessageBox
	{
		public bool update_price;

		public int cur_count;

		public int min_count;

		public int max_count;
	}

	public UILabel txt_count;

	/// <summary>
	/// m_MessageBox must be a UIMessageboxSelectCount.MessageBox; any other description makes this
	/// cast throw.
	/// </summary>
	private UIMessageboxSelectCount.MessageBox messagebox
	{
		get
		{
			return (UIMessageboxSelectCount.MessageBox)this.m_MessageBox;
		}
	}

	public void OnClickPlus()
	{
		this.SetCount(this.messagebox.cur_count + 1);
	}

	public void OnClickMinus()
	{
		this.SetCount(this.messagebox.cur_count - 1);
	}

	public void SetCount(int count)
	{
		// For example, with min 1 and max 10, pressing plus at 10 stays at 10. With a price of 50
		// and a count of 3, the total shown is 150.
		this.messagebox.cur_count = Mathf.Clamp(count, this.messagebox.min_count, this.messagebox.max_count);
		int num = this.messagebox.price * this.messagebox.cur_count;
		if (this.txt_count)
		{
			this.txt_count.text = this.messagebox.cur_count.ToString();
		}
		if (this.m_txt_Price_Count && this.messagebox.update_price)
		{
			this.m_txt_Price_Count.text = StringMng.GetXCountString(num);
		}
	}

	public override void SetData(UIMessagebox.MessageBox messageBox)
	{
		base.SetData(messageBox);
		// Runs the initial count through the clamp, so an out-of-range cur_count is corrected
		// before it is displayed.
		this.SetCount(this.messagebox.cur_count);
	}

	public override void OnOkClick()
	{
		NGUITools.SetActive(base.gameObject, false);
		UIMessagebox.MessageBox messageBox = base.m_MessageBox;
		if (messageBox.goTarget != null)
		{
			messageBox.goTarget.SendMessage(messageBox.strOkFuncName, this.messagebox.cur_count, SendMessageOptions.DontRequireReceiver);
		}
	}
}
