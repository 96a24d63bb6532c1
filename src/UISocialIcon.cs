/*
 * Sets this object's UISprite sprite name from an auth type through a fixed switch, and defers the
 * change until Start if Setup runs first.
 */
using UnityEngine;
using static JalbeRix.Enum;

/// <summary>
/// UI Social icon.
/// </summary>
public class UISocialIcon : MonoBehaviour {
	
	private UISprite m_Sprite;
	private bool m_Stared = false;
	private JalbeRix.Enum.eAUTHTYPE m_authType;

	void Start() {
		m_Sprite = GetComponent<UISprite>();
		m_Stared = true;
		m_Sprite.spriteName = AuthtypeToSpriteName(m_authType);
	}
	
	/// <summary>
	/// Before Start, the type is only stored, and Start applies it once the sprite is fetched.
	/// After Start, the sprite changes at once.
	/// </summary>
	public void Setup(JalbeRix.Enum.eAUTHTYPE authType) {
		if(m_Stared) {
			m_authType = authType;
			m_Sprite.spriteName = AuthtypeToSpriteName(authType);
		} else {
			m_authType = authType;
		}
	}
	
	/// <summary>
	/// Any type outside the three sprite cases gets the same value as the last two listed cases.
	/// </summary>
	private static string AuthtypeToSpriteName(JalbeRix.Enum.eAUTHTYPE authType) {
		switch (authType) {
		case eAUTHTYPE.AUTHTYPE_FACEBOOK:
			return "ui_friend12";
		case eAUTHTYPE.AUTHTYPE_GOOGLEPLUS:
			return "ui_friend09";
		case eAUTHTYPE.AUTHTYPE_GAMECENTER:
			return "lobby_icon_01";
		case eAUTHTYPE.AUTHTYPE_JALBERIX:
			return "";
		case eAUTHTYPE.AUTHTYPE_DEVICE:
			return "";
		}
		return "";
	}
}
