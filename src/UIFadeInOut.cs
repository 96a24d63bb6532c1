/*
 * Begin stores the colours and times, and Effect shows the start colour and starts the clock.
 * Update then lerps from color_from to color_to once the delay has passed and stops the clock when
 * the lerp reaches the end. The overlay is hidden whenever the colour is fully transparent.
 */
using UnityEngine;

/// <summary>
/// A full-screen colour that goes from color_from to color_to in m_fadeTime seconds after m_delayTime.
/// </summary>
public class UIFadeInOut : SingletonBase<UIFadeInOut>
{
	public UIWidget overlay;
	public Color color_from = Color.black;
	public Color color_to = new Color(0f, 0f, 0f, 0f);
	public float m_fadeTime = 0.5f;
	public float m_delayTime;
	// A trigger sets m_bFadeIn and then m_bApply; the next frame starts that fade.
	public bool m_bFadeIn;
	public bool m_bApply;

	float elapsed = -1f;

	public Color color { get; private set; }

	public void FadeIn(float time = 0.5f, float delay = 0f)
	{
		Begin(Color.black, new Color(0f, 0f, 0f, 0f), time, delay);
	}

	public void FadeOut(float time = 0.5f, float delay = 0f)
	{
		Begin(new Color(0f, 0f, 0f, 0f), Color.black, time, delay);
	}

	void Begin(Color from, Color to, float time, float delay)
	{
		color_from = from;
		color_to = to;
		m_fadeTime = time;
		m_delayTime = delay;
		Effect();
	}

	public void Effect()
	{
		gameObject.SetActive(true);
		enabled = true;
		elapsed = 0f;
		// With no fade time and no delay, the end colour is shown at once.
		Apply(m_fadeTime <= 0f && m_delayTime <= 0f ? color_to : color_from);
	}

	void Apply(Color c)
	{
		color = c;
		if (overlay)
		{
			overlay.color = c;
			overlay.gameObject.SetActive(c.a > 0f);
		}
	}

	void Update()
	{
		if (m_bApply)
		{
			m_bApply = false;
			if (m_bFadeIn)
				FadeIn(m_fadeTime, m_delayTime);
			else
				FadeOut(m_fadeTime, m_delayTime);
		}
		if (elapsed < 0f)
			return;
		elapsed += Time.deltaTime;
		// With a time of 0.5 and a delay of 0.2, t stays 0 until 0.2 s, reaches 0.6 at 0.5 s and
		// is 1 from 0.7 s on; a zero time jumps straight to the end when the delay ends.
		float t = m_fadeTime > 0f ? Mathf.Clamp01((elapsed - m_delayTime) / m_fadeTime) : (elapsed >= m_delayTime ? 1f : 0f);
		Apply(Color.Lerp(color_from, color_to, t));
		if (t >= 1f)
			elapsed = -1f;
	}
}
