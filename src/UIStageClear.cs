using UnityEngine;
using static JalbeRix.Enum;
using JalbeRix.Struct;

/// <summary>
/// UI Stage clear.
/// </summary>
public class UIStageClear : UIStageTitle {

    /// <summary>
    /// Marks this screen with its own UI id; the rest comes from UIStageTitle.
    /// </summary>
    void Awake() {
        m_UIID = UIMng.UIID.STAGE_CLEAR;
    }
}
