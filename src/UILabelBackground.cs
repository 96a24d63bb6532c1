using UnityEngine;

/// <summary>
/// Resizes a background widget to its label (plus padding) once asked with ApplyNow.
/// </summary>
public class UILabelBackground : MonoBehaviour
{
	public UILabel label;
	public UIWidget background;
	public Vector2 padding = new Vector2(10f, 10f);

	[HideInInspector] public bool ApplyNow;

	void LateUpdate()
	{
		if (!ApplyNow)
			return;
		ApplyNow = false;
		if (label == null || background == null)
			return;
		background.SetDimensions(label.width + Mathf.RoundToInt(padding.x * 2f), label.height + Mathf.RoundToInt(padding.y * 2f));
		background.transform.localPosition = label.transform.localPosition;
	}
}
