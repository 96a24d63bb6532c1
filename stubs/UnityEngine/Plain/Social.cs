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
        bool isFriend { get; }
        UserState state { get; }
        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        void LoadFriends(Action<bool> callback);
        IUserProfile[] friends { get; }
        bool authenticated { get; }
        bool underage { get; }
    }

    public interface IAchievement
    {
        void ReportProgress(Action<bool> callback);
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
        bool hidden { get; }
        DateTime lastReportedDate { get; }
    }

    public interface IAchievementDescription
    {
        string id { get; set; }
        string title { get; }
        Texture2D image { get; }
        string achievedDescription { get; }
        string unachievedDescription { get; }
        bool hidden { get; }
        int points { get; }
    }

    public interface IScore
    {
        void ReportScore(Action<bool> callback);
        string leaderboardID { get; set; }
        long value { get; set; }
        DateTime date { get; }
        string formattedValue { get; }
        string userID { get; }
        int rank { get; }
    }

    public interface ILeaderboard
    {
        void SetUserFilter(string[] userIDs);
        void LoadScores(Action<bool> callback);
        bool loading { get; }
        string id { get; set; }
        UserScope userScope { get; set; }
        TimeScope timeScope { get; set; }
        IScore localUserScore { get; }
        uint maxRange { get; }
        IScore[] scores { get; }
        string title { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        IAchievement CreateAchievement();
        void ReportScore(long score, string board, Action<bool> callback);
        void LoadScores(string leaderboardID, Action<IScore[]> callback);
        ILeaderboard CreateLeaderboard();
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
        void Authenticate(ILocalUser user, Action<bool> callback);
        void LoadFriends(ILocalUser user, Action<bool> callback);
        void LoadScores(ILeaderboard board, Action<bool> callback);
        bool GetLoading(ILeaderboard board);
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
            public bool isFriend { get { return false; } }
            public UserState state { get; set; } = UserState.Offline;
            public Texture2D image { get { return null; } }
            public IUserProfile[] friends { get { return new IUserProfile[0]; } }
            public bool authenticated { get; set; }
            public bool underage { get { return false; } }
            public void Authenticate(Action<bool> callback) { m_Platform.Authenticate(this, callback); }
            public void LoadFriends(Action<bool> callback) { m_Platform.LoadFriends(this, callback); }
        }

        class Achievement : IAchievement
        {
            public Local platform;
            public string id { get; set; } = "";
            public double percentCompleted { get; set; }
            public bool completed { get { return percentCompleted >= 100.0; } }
            public bool hidden { get { return false; } }
            public DateTime lastReportedDate { get; set; }
            public void ReportProgress(Action<bool> callback) { platform.ReportProgress(id, percentCompleted, callback); }
        }

        class Score : IScore
        {
            public Local platform;
            public string leaderboardID { get; set; } = "";
            public long value { get; set; }
            public DateTime date { get; set; }
            public string formattedValue { get { return value.ToString(); } }
            public string userID { get; set; } = "";
            public int rank { get { return 1; } }
            public void ReportScore(Action<bool> callback) { platform.ReportScore(value, leaderboardID, callback); }
        }

        class Leaderboard : ILeaderboard
        {
            public Local platform;
            public bool loading { get { return false; } }
            public string id { get; set; } = "";
            public UserScope userScope { get; set; }
            public TimeScope timeScope { get; set; }
            public IScore localUserScore { get; set; }
            public uint maxRange { get { return 1; } }
            public IScore[] scores { get; set; } = new IScore[0];
            public string title { get { return id; } }
            public void SetUserFilter(string[] userIDs) { }
            public void LoadScores(Action<bool> callback) { platform.LoadScores(this, callback); }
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

        public void LoadFriends(ILocalUser user, Action<bool> callback) { if (Ready(callback) && callback != null) callback(true); }
        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) { if (callback != null) callback(new IUserProfile[0]); }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!Ready(callback)) return;
            double old;
            m_Progress[achievementID] = m_Progress.TryGetValue(achievementID, out old) ? Math.Max(old, progress) : progress;
            Debug.Log("Social: achievement " + achievementID + " at " + progress + "%");
            if (callback != null) callback(true);
        }

        public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) { if (callback != null) callback(new IAchievementDescription[0]); }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            List<IAchievement> list = new List<IAchievement>();
            foreach (KeyValuePair<string, double> kv in m_Progress) list.Add(new Achievement { platform = this, id = kv.Key, percentCompleted = kv.Value });
            if (callback != null) callback(list.ToArray());
        }

        public IAchievement CreateAchievement() { return new Achievement { platform = this }; }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!Ready(callback)) return;
            long old;
            m_Scores[board] = m_Scores.TryGetValue(board, out old) ? Math.Max(old, score) : score;
            Debug.Log("Social: score " + score + " on " + board);
            if (callback != null) callback(true);
        }

        IScore[] ScoresOf(string board)
        {
            long v;
            return m_Scores.TryGetValue(board, out v) ? new IScore[] { new Score { platform = this, leaderboardID = board, value = v, userID = m_User.id, date = DateTime.Now } } : new IScore[0];
        }

        public void LoadScores(string leaderboardID, Action<IScore[]> callback) { if (callback != null) callback(ScoresOf(leaderboardID)); }
        public ILeaderboard CreateLeaderboard() { return new Leaderboard { platform = this }; }

        public void LoadScores(ILeaderboard board, Action<bool> callback)
        {
            Leaderboard l = board as Leaderboard;
            if (l != null) { l.scores = ScoresOf(l.id); l.localUserScore = l.scores.Length > 0 ? l.scores[0] : null; }
            if (callback != null) callback(true);
        }

        public bool GetLoading(ILeaderboard board) { return false; }
        public void ShowAchievementsUI() { Engine.Show("Social", "achievements"); }
        public void ShowLeaderboardUI() { Engine.Show("Social", "leaderboards"); }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform : Local
    {
        public static void ShowDefaultAchievementCompletionBanner(bool value) { }
        public static void ResetAllAchievements(Action<bool> callback) { if (callback != null) callback(true); }
        public static void ShowLeaderboardUI(string leaderboardID, TimeScope timeScope) { Engine.Show("Social", "leaderboard " + leaderboardID); }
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
        public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) { Active.LoadUsers(userIDs, callback); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) { Active.LoadAchievementDescriptions(callback); }
        public static void LoadAchievements(Action<IAchievement[]> callback) { Active.LoadAchievements(callback); }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void LoadScores(string leaderboardID, Action<IScore[]> callback) { Active.LoadScores(leaderboardID, callback); }
        public static ILeaderboard CreateLeaderboard() { return Active.CreateLeaderboard(); }
        public static IAchievement CreateAchievement() { return Active.CreateAchievement(); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
    }
}
