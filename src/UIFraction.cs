using UnityEngine;

/// <summary>
/// "value/max" label with an optional bar; a max of 0 hides it.
/// </summary>
public class UIFraction : MonoBehaviour
{
	public UILabel txt_fraction;
	public UIProgressBar prg_fraction;

	public void Set(int value, int max)
	{
		bool show = max > 0;
		if (txt_fraction)
		{
			txt_fraction.gameObject.SetActive(show);
			txt_fraction.text = StringMng.Format("{0}/{1}", value, max);
		}
		if (prg_fraction)
		{
			prg_fraction.gameObject.SetActive(show);
			prg_fraction.value = show ? Mathf.Clamp01((float)value / max) : 0f;
		}
	}
}
