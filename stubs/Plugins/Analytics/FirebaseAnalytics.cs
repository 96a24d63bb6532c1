// Stand-in for the Firebase Analytics SDK for Unity (Firebase.Analytics): events and settings are kept in Events, in order, for tests to read; nothing is sent.
using System.Collections.Generic;

namespace Firebase.Analytics
{
    public class Parameter
    {
        public string Name { get; private set; }
        public string Value { get; private set; }

        public Parameter(string name, string value) { Name = name; Value = value; }
        public Parameter(string name, long value) { Name = name; Value = value.ToString(); }
    }

    public static class FirebaseAnalytics
    {
        public const string EventAppOpen = "app_open";

        public static readonly List<string> Events = new List<string>();
        public static bool CollectionEnabled { get; private set; }

        static void Add(string entry)
        {
            lock (Events) Events.Add(entry);
        }

        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
            CollectionEnabled = enabled;
            Add("collection:" + enabled);
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            string entry = "event:" + name;
            foreach (Parameter p in parameters) entry += "," + p.Name + "=" + p.Value;
            Add(entry);
        }
    }
}
