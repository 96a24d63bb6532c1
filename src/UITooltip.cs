/*
 * Shows a text tooltip at a given pivot, then hides it after an optional timer or on click. Hiding
 * disables the collider and starts the alpha tween if one is assigned; without a tween, the object
 * is deactivated at once.
 */
using UnityEngine;

public class UIToolTip : MonoBehaviour
{
	#region Members

	public UILabel txt_comment;
	public UILabelBackground label_back;
	public TweenAlpha tween_alpha;
	/// <summary>
	/// Stored by Set so that CloseProc can later use it as the fade duration.
	/// </summary>
	float alpha_time { get; set; }

	#endregion


	#region Override & Interface

	public void Set( UIWidget.Pivot pivot, string text, float show_time = 0f, float _alpha_time = 0.1f )
	{
		gameObject.SetActive( true );

		alpha_time = _alpha_time;

		if ( txt_comment )
		{
			txt_comment.text = text;
			txt_comment.pivot = pivot;
			txt_comment.transform.localPosition = Vector3.zero;
		}
		if ( label_back )
		{
			label_back.ApplyNow = true;
		}
		if ( collider )
		{
			collider.enabled = true;
		}
		if ( tween_alpha )
		{
			tween_alpha.ResetToBeginning();
			tween_alpha.enabled = false;
		}

		// Cancelling first means that calling Set again restarts the timer instead of keeping the
		// old one. A show_time of zero or less leaves the tooltip open until it is clicked or
		// closed.
		CancelInvoke( "CloseProc" );

		if ( show_time > 0f )
		{
			Invoke( "CloseProc", show_time );
		}
	}

	void CloseProc()
	{
		if ( collider )
		{
			collider.enabled = false;
		}
		if ( tween_alpha )
		{
			tween_alpha.delay = 0f;
			tween_alpha.duration = alpha_time;
			tween_alpha.enabled = true;
		}
		else
		{
			Close();
		}
	}
	public void Close()
	{
		gameObject.SetActive( false );
	}

	public void OnClick()
	{
		// If you click by yourself, forget the timer.
		CancelInvoke( "CloseProc" );
		CloseProc();
	}

	#endregion
}
