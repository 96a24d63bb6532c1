/*
 * Starts a screen fade when the current player touches the trigger, on enter or on any stay frame.
 * Apply activates the UIFadeInOut singleton's object and component, copies the fade length and
 * direction, clears the delay and sets m_bApply.
 */
using UnityEngine;

public class TriggerControlledFadeInOut : TriggerControlledBase
{
	/// <summary>
	/// Fade length passed straight to UIFadeInOut.m_fadeTime.
	/// </summary>
	public float m_bFadeTime = 0.0f;
	public bool m_bFadeIn = false;

	//---------------------------------------------------------------------
	
	void OnTriggerEnter(Collider other)
	{
		Contact(other);
	}
	//-------------------------------------------------------------------------------------------
	void OnTriggerStay(Collider other)
	{
		Contact(other);
	}
	//-------------------------------------------------------------------------------------------
	void Contact(Collider other)
	{
		if (IsPossible(other) == false)
		{
			return;
		}
		
		if (IsCurPlayer(other) == false)
		{
			return;
		}
		
		OnTrigger();
	}

	//-------------------------------------------------------------------------------------------

	protected override void Apply()
	{
		if (!SingletonBase<UIFadeInOut>.Get)
		{
			return;
		}

		SingletonBase<UIFadeInOut>.Get.gameObject.SetActive(true);
		SingletonBase<UIFadeInOut>.Get.enabled = true;

		SingletonBase<UIFadeInOut>.Get.m_fadeTime = m_bFadeTime;
		SingletonBase<UIFadeInOut>.Get.m_delayTime = 0;
		SingletonBase<UIFadeInOut>.Get.m_bFadeIn = m_bFadeIn;
		SingletonBase<UIFadeInOut>.Get.m_bApply = true;
	}
}
