/*
 * Editor sign-in panel: OnSingIn reports the trimmed ID when the ID has at least two characters
 * and reports failure otherwise; both buttons then hide the panel.
 */
using UnityEngine;

public class EditorIDPWHelper : MonoBehaviour {

	public UILabel m_ID;
	public UILabel m_PW;
	public System.Action<bool, string> m_Linster;

	public void OnSingIn()
	{
		// The length is checked before trimming, so " a" passes and is reported as "a".
		if (!string.IsNullOrEmpty(m_ID.text) && m_ID.text.Length > 1)
		{
			if (m_Linster != null)
				m_Linster(true, m_ID.text.Trim());
		}
		else
		{
			if (m_Linster != null)
				m_Linster(false, string.Empty);
		}

		gameObject.SetActive(false);
	}

	public void OnCancel()
	{
		if (m_Linster != null)
			m_Linster(false, string.Empty);
		gameObject.SetActive(false);
	}

}
