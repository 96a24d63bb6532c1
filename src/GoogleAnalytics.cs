using UnityEngine;

/// <summary>
/// The game's wrapper of the Google Analytics plug-in: one tracker for the session.
/// </summary>
public class GoogleAnalytics : SingletonBase<GoogleAnalytics>
{
    const string TrackingCode = "YOUR_GOOGLE_ANALYTICS_TRACKING_ID";

    GoogleAnalyticsV4 m_Tracker;

    void Awake()
    {
        m_Tracker = new GoogleAnalyticsV4(TrackingCode);
        m_Tracker.StartSession();
    }

    protected override void OnDestroy()
    {
        if (m_Tracker != null)
            m_Tracker.StopSession();
        base.OnDestroy();
    }

    /// <summary>
    /// The screen is reported by its English name; the Korean title stands in when there is none.
    /// </summary>
    public void LogScreen(string title, string name)
    {
        m_Tracker.LogScreen(string.IsNullOrEmpty(name) ? title : name);
    }

    public void LogEvent(string category, string action, string label = "", long value = 1)
    {
        m_Tracker.LogEvent(category, action, label, value);
    }

    public void LogTiming(string category, long interval, string name, string label)
    {
        m_Tracker.LogTiming(category, interval, name, label);
    }
}
