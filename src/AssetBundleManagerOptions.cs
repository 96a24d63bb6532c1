/*
 * Stores the asset bundle logging switch in PlayerPrefs, so the setting persists between sessions.
 */
using UnityEngine;
using LitJson;

public class AssetBundleManagerOptions
{
    private const string optionKeyEnableLog = "AssetBundle.EnableLog";

    public static bool enableLog
    {
        // A missing key reads as 0, so logging is off by default.
        get { return PlayerPrefs.GetInt(optionKeyEnableLog, 0) != 0; }
        set { PlayerPrefs.SetInt(optionKeyEnableLog, value ? 1 : 0); }
    }
}
