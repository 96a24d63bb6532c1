using UnityEngine;

/// <summary>
/// Replays the tweens of its object (and children) from the start.
/// </summary>
public class TweenStarter : MonoBehaviour
{
	public UITweener[] tweens;

	UITweener[] Tweens
	{
		get
		{
			if (tweens == null || tweens.Length == 0)
				tweens = GetComponentsInChildren<UITweener>(true);
			return tweens;
		}
	}

	public void Execute()
	{
		gameObject.SetActive(true);
		foreach (UITweener tween in Tweens)
		{
			if (tween == null)
				continue;
			tween.ResetToBeginning();
			tween.PlayForward();
		}
	}

	public void Stop()
	{
		foreach (UITweener tween in Tweens)
		{
			if (tween != null)
				tween.enabled = false;
		}
	}
}
