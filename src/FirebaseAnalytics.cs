using UnityEngine;

/// <summary>
/// The game's wrapper of the Firebase Analytics SDK.
/// </summary>
public class FirebaseAnalytics : SingletonBase<FirebaseAnalytics>
{
    bool m_Setup;

    public void SetupFireBaseSDK()
    {
        if (m_Setup)
            return;
        m_Setup = true;

        Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
        Firebase.Analytics.FirebaseAnalytics.LogEvent(Firebase.Analytics.FirebaseAnalytics.EventAppOpen);
    }
}
