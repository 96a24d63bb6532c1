// Stand-in for the Google Analytics plug-in for Unity (GoogleAnalyticsV4): every hit it is given is kept in Hits, in order, for tests to read; nothing is sent.
using System.Collections.Generic;

public class GoogleAnalyticsV4
{
    public class Hit
    {
        public string Type;
        public string Category;
        public string Action;
        public string Label;
        public long Value;

        public override string ToString()
        {
            return Type + ":" + Category + "/" + Action + "/" + Label + "/" + Value;
        }
    }

    /// <summary>
    /// Hits from every instance go into this one static list and are never sent, whereas the real
    /// plug-in sends each hit to Google Analytics.
    /// </summary>
    public static readonly List<Hit> Hits = new List<Hit>();

    public string TrackingCode { get; private set; }
    public bool SessionStarted { get; private set; }

    public GoogleAnalyticsV4(string trackingCode)
    {
        TrackingCode = trackingCode;
    }

    static void Add(Hit hit)
    {
        lock (Hits) Hits.Add(hit);
    }

    public void StartSession()
    {
        SessionStarted = true;
        Add(new Hit { Type = "session", Action = "start" });
    }

    public void StopSession()
    {
        SessionStarted = false;
        Add(new Hit { Type = "session", Action = "stop" });
    }

    public void LogScreen(string title)
    {
        Add(new Hit { Type = "screen", Label = title });
    }

    public void LogEvent(string category, string action, string label, long value)
    {
        Add(new Hit { Type = "event", Category = category, Action = action, Label = label, Value = value });
    }

    public void LogTiming(string category, long interval, string name, string label)
    {
        Add(new Hit { Type = "timing", Category = category, Action = name, Label = label, Value = interval });
    }
}
