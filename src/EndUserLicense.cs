/*
 * Loads the license text for the current language into scrollable lists when the panel starts. It
 * shows either one terms panel or both, with a background width to match. On confirmation it
 * closes only when every required toggle is checked, and otherwise shows a localized dialog and
 * stays open.
 */
using UnityEngine;
using I2.Loc;

public class EndUserLicense : MonoBehaviour
{
	public UIToggle[] m_License;
	public UITextList m_TermsOfGames;
	public UITextList m_TermsOfPrivacy;
	public UITable m_Table;
	public UISprite m_Bg;

	public bool isOneLicense;

	private void Start()
	{
		if (m_TermsOfGames)
		{
			m_TermsOfGames.Clear();
			// The resource path ends with the current language code. If no asset matches that
			// language, the list stays empty instead of failing, and the scroll still resets to
			// the top.
			TextAsset txt = Resources.Load<TextAsset>("License/TermsOfGames." + LocalizationManager.CurrentLanguageCode);
			if (txt != null)
			{
				m_TermsOfGames.Add(txt.text);
			}
			m_TermsOfGames.scrollValue = 0.0f;
		}

		if (isOneLicense)
		{
			// In single-license mode the privacy list's parent container is hidden and the
			// background narrows to one column's width.
			if (m_TermsOfPrivacy && m_TermsOfPrivacy.transform.parent.gameObject.activeSelf == true)
				m_TermsOfPrivacy.transform.parent.gameObject.SetActive(false);
			if (m_Bg)
				m_Bg.width = 680;
		}
		else
		{
			if (m_TermsOfPrivacy)
			{
				if (m_TermsOfPrivacy.transform.parent.gameObject.activeSelf == false)
					m_TermsOfPrivacy.transform.parent.gameObject.SetActive(true);
				m_TermsOfPrivacy.Clear();
				TextAsset txt = Resources.Load<TextAsset>("License/TermsOfPrivacy." + LocalizationManager.CurrentLanguageCode);
				if (txt != null)
				{
					m_TermsOfPrivacy.Add(txt.text);
				}
				m_TermsOfPrivacy.scrollValue = 0.0f;
			}
			if (m_Bg)
				m_Bg.width = 1280;
		}

		// The table is told to lay out again because a container may have just been shown or
		// hidden.
		if (m_Table)
			m_Table.repositionNow = true;
	}

	public void OnOK()
	{
		int count = m_License.Length;
		// In single-license mode only the first toggle is checked, so any further toggles are
		// ignored. The array must still hold at least one element.
		if (isOneLicense)
			count = 1;

		for (int i = 0; i < count; i++)
		{
			UIToggle license = m_License[i];
			if (license.value == false)
			{
				SingletonBase<NativeManager>.Inst.showDialog(ScriptLocalization.Get("Warring"), ScriptLocalization.Get("LicenseWarring"), ScriptLocalization.Get("Close"), string.Empty, true, null);
				return;
			}
		}

		gameObject.SetActive(false);
	}

}
