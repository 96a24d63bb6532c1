using UnityEngine;

/// <summary>
/// UI Special package.
/// </summary>
public class UISpecialPackage : UIPackage {

    /// <summary>
    /// Marks this screen with its own UI id; the rest comes from UIPackage.
    /// </summary>
    void Awake() {
        m_UIID = UIMng.UIID.SPECIAL_PACKAGE;
    }
}
