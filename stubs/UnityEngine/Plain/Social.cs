// Stand-in for the Unity engine: Social and UnityEngine.SocialPlatforms(.GameCenter). The default
// platform signs in a local account whose id and name come from the settings UNITY_STANDIN_ACCOUNT_ID
// and UNITY_STANDIN_ACCOUNT_NAME ("local-player" / "Player" when unset); reports are kept and succeed.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public enum UserState { Online, OnlineAndAway, OnlineAndBusy, Offline, Playing }
    public enum UserScope { Global, FriendsOnly }
    public enum TimeScope { Today, Week, AllTime }

    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        UserState state { get; }
        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        IUserProfile[] friends { get; }
        bool authenticated { get; }
    }

    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
    }

    public interface IAchievementDescription
    {
        string id { get; set; }
        string title { get; }
        Texture2D image { get; }
        int points { get; }
    }

    public interface IScore
    {
        long value { get; set; }
    }

    public interface ILeaderboard
    {
        bool loading { get; }
        string id { get; set; }
        string title { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    public class Local : ISocialPlatform
    {
        readonly LocalUser m_User;
        readonly Dictionary<string, double> m_Progress = new Dictionary<string, double>();
        readonly Dictionary<string, long> m_Scores = new Dictionary<string, long>();

        public Local() { m_User = new LocalUser(this); }

        public ILocalUser localUser { get { return m_User; } }

        class LocalUser : ILocalUser
        {
            readonly Local m_Platform;
            public LocalUser(Local platform) { m_Platform = platform; }
            public string userName { get; set; } = "";
            public string id { get; set; } = "0";
            public UserState state { get; set; } = UserState.Offline;
            public Texture2D image { get { return null; } }
            public IUserProfile[] friends { get { return new IUserProfile[0]; } }
            public bool authenticated { get; set; }
            public void Authenticate(Action<bool> callback) { m_Platform.Authenticate(this, callback); }
        }

        class Achievement : IAchievement
        {
            public Local platform;
            public string id { get; set; } = "";
            public double percentCompleted { get; set; }
        }

        class Score : IScore
        {
            public Local platform;
            public long value { get; set; }
        }

        class Leaderboard : ILeaderboard
        {
            public Local platform;
            public bool loading { get { return false; } }
            public string id { get; set; } = "";
            public string title { get { return id; } }
        }

        public void Authenticate(ILocalUser user, Action<bool> callback)
        {
            LocalUser u = (LocalUser)user;
            u.id = Setting("UNITY_STANDIN_ACCOUNT_ID", "local-player");
            u.userName = Setting("UNITY_STANDIN_ACCOUNT_NAME", "Player");
            u.state = UserState.Online;
            u.authenticated = true;
            Engine.Show("Social", "signed in " + u.id + " (" + u.userName + ")");
            if (callback != null) callback(true);
        }

        static string Setting(string name, string fallback)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }

        bool Ready(Action<bool> callback)
        {
            if (m_User.authenticated) return true;
            Debug.LogWarning("Social: the local user is not signed in");
            if (callback != null) callback(false);
            return false;
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!Ready(callback)) return;
            double old;
            m_Progress[achievementID] = m_Progress.TryGetValue(achievementID, out old) ? Math.Max(old, progress) : progress;
            Debug.Log("Social: achievement " + achievementID + " at " + progress + "%");
            if (callback != null) callback(true);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            List<IAchievement> list = new List<IAchievement>();
            foreach (KeyValuePair<string, double> kv in m_Progress) list.Add(new Achievement { platform = this, id = kv.Key, percentCompleted = kv.Value });
            if (callback != null) callback(list.ToArray());
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!Ready(callback)) return;
            long old;
            m_Scores[board] = m_Scores.TryGetValue(board, out old) ? Math.Max(old, score) : score;
            Debug.Log("Social: score " + score + " on " + board);
            if (callback != null) callback(true);
        }
        public void ShowAchievementsUI() { Engine.Show("Social", "achievements"); }
        public void ShowLeaderboardUI() { Engine.Show("Social", "leaderboards"); }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    /// <summary>
    /// Signs in and keeps reports locally like the default platform, while Unity's Game Center
    /// platform talks to Game Center on iOS.
    /// </summary>
    public class GameCenterPlatform : Local
    {
        /// <summary>
        /// Does nothing here; in Unity it chooses whether Game Center shows its own banner when an
        /// achievement completes.
        /// </summary>
        public static void ShowDefaultAchievementCompletionBanner(bool value) { }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform s_Active;

        // Null selects the default platform of the device: the local one here.
        public static ISocialPlatform Active
        {
            get { return s_Active ?? (s_Active = new Local()); }
            set { s_Active = value; }
        }

        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void LoadAchievements(Action<IAchievement[]> callback) { Active.LoadAchievements(callback); }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
    }
}
