// Stand-in for the Google Play Games plugin: PlayGamesPlatform over the local account that Social signs in, with achievements kept per account.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static PlayGamesPlatform s_Instance;
        readonly Dictionary<string, Achievement> m_Achievements = new Dictionary<string, Achievement>();
        bool m_Activated, m_SignedOut;

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get { return s_Instance ?? (s_Instance = new PlayGamesPlatform()); }
        }

        // The plugin becomes the Social platform: from here its user is the one that Social signs in.
        public static PlayGamesPlatform Activate()
        {
            Instance.m_Activated = true;
            Instance.m_SignedOut = false;
            if (DebugLogEnabled) Debug.Log("PlayGamesPlatform activated");
            return Instance;
        }

        public bool IsAuthenticated()
        {
            return m_Activated && !m_SignedOut && Social.localUser != null && Social.localUser.authenticated;
        }

        public void SignOut()
        {
            m_SignedOut = true;
            m_Achievements.Clear();
        }

        // An achievement is known once asked for while signed in; it starts locked and not incremental.
        public Achievement GetAchievement(string achievementId)
        {
            if (!IsAuthenticated() || string.IsNullOrEmpty(achievementId)) return null;
            Achievement achievement;
            if (!m_Achievements.TryGetValue(achievementId, out achievement))
                m_Achievements[achievementId] = achievement = new Achievement { Id = achievementId };
            return achievement;
        }

        public void IncrementAchievement(string achievementId, int steps, Action<bool> callback)
        {
            Achievement achievement = GetAchievement(achievementId);
            bool ok = achievement != null && achievement.IsIncremental && steps >= 0;
            if (ok)
            {
                achievement.CurrentSteps = Math.Min(achievement.TotalSteps, achievement.CurrentSteps + steps);
                achievement.IsUnlocked = achievement.CurrentSteps >= achievement.TotalSteps;
            }
            if (callback != null) StandInCallbacks.Post(() => callback(ok));
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class Achievement
    {
        public string Id { get; set; }
        public bool IsIncremental { get; set; }
        public bool IsUnlocked { get; set; }
        public int CurrentSteps { get; set; }
        public int TotalSteps { get; set; }
    }
}
