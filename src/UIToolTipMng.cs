/*
 * Keeps one tooltip object, created on first use, and moves it to each target. Set picks the pivot
 * from the screen quarter the target is in: a target in the right half anchors the tooltip by its
 * right edge and one in the top half by its top edge, so the tooltip grows towards the middle.
 */
using UnityEngine;

/// <summary>
/// One tooltip for the whole UI, shown next to what was pressed and opening towards the screen's middle.
/// </summary>
public class UIToolTipMng : SingletonBase<UIToolTipMng>
{
	const string TOOLTIP_PATH = "UI/Prefab/UIToolTip.prefab";

	UIToolTip tooltip;

	public void Set(Transform target, string text, float show_time, float alpha_time)
	{
		if (target == null)
			return;
		if (tooltip == null)
		{
			tooltip = UIMng.InstantiateUI<UIToolTip>(TOOLTIP_PATH);
			SingletonBase<UIMng>.Inst.ParentSet(tooltip.gameObject, true);
		}
		tooltip.transform.position = target.position;
		// Without a UI camera the pivot stays BottomLeft.
		UIWidget.Pivot pivot = UIWidget.Pivot.BottomLeft;
		Camera ui_camera = SingletonBase<UIMng>.Inst.mainCamera;
		if (ui_camera != null)
		{
			Vector3 view = ui_camera.WorldToViewportPoint(target.position);
			bool right = view.x > 0.5f;
			bool top = view.y > 0.5f;
			// Example: viewport point (0.8, 0.3) is right and not top, giving BottomRight.
			pivot = top ? (right ? UIWidget.Pivot.TopRight : UIWidget.Pivot.TopLeft) : (right ? UIWidget.Pivot.BottomRight : UIWidget.Pivot.BottomLeft);
		}
		tooltip.Set(pivot, text, show_time, alpha_time);
	}

	public void Close()
	{
		if (tooltip != null)
			tooltip.Close();
	}
}
