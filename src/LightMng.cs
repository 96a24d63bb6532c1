using UnityEngine;

/// <summary>
/// Lighting of the current scene: the character light settings placed in it.
/// </summary>
public class LightMng : SingletonBase<LightMng>
{
    CharacterLightInfo m_CharacterLightInfo;

    /// <summary>
    /// The scene's CharacterLightInfo, looked up again after a scene change; null when none.
    /// </summary>
    public CharacterLightInfo character_light_info
    {
        get
        {
            if (m_CharacterLightInfo == null)
                m_CharacterLightInfo = FindObjectOfType<CharacterLightInfo>();
            return m_CharacterLightInfo;
        }
    }
}
