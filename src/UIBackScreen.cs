/*
 * Scales a background by the design-to-screen aspect ratio so it covers the screen. It runs once
 * on Start, or every frame when runOnlyOnce is false, and also in the editor.
 */
using UnityEngine;

/// <summary>
/// Stretch the background to cover the screen.
/// </summary>

[ExecuteInEditMode]
public class UIBackScreen : MonoBehaviour
{
	public bool			runOnlyOnce = true;

	//---------------------------------------------------------
	void Start ()
	{
		PixelSizeAdjustment();
	}

	void Update ()
	{
		if (!runOnlyOnce)
		{
			PixelSizeAdjustment();
		}
	}

	// Stolen from: http://forum.unity3d.com/threads/21948-Pixel-Size-Calculation
	[ContextMenu("PixelSizeAdjustment")]
	private void PixelSizeAdjustment()
	{
		UIRoot root = NGUITools.GetRoot(gameObject).GetComponent<UIRoot>();
		if (root == null)
		{
			return;
		}

		Vector2 CurrentScreenSize = NGUITools.screenSize;
		float currentResRatio = CurrentScreenSize.x / CurrentScreenSize.y;
		float desiredResRatio = (float)root.manualWidth / root.manualHeight;

		// Example: UIRoot 1280x720 on a 4:3 screen gives activeWidth round(1280/1.333) = 960 and
		// scale 960/720 = 1.333. A screen as wide as the design or wider uses manualHeight, giving
		// scale 1.
		int activeWidth = (desiredResRatio > currentResRatio) ? Mathf.RoundToInt(root.manualWidth / currentResRatio) :
		root.manualHeight;

		int activeHeight = Mathf.RoundToInt(root.manualHeight);
		activeHeight = Mathf.Max(2, activeHeight);

		float pixelSizeAdjustment = activeWidth / (float)activeHeight;

		Vector3 v = transform.localScale;
		v.x = pixelSizeAdjustment;
		v.y = pixelSizeAdjustment;

		if (transform.localScale != v)
		{
			transform.localScale = v;
		}
	}
}
