/*
 * Checks what the game reports to its analytics. Hits reads the shared GoogleAnalyticsV4 hit list
 * under its lock and keeps one hit type. EventTrigger builds an event-mode
 * TriggerControlledGoogleAnalytics with a fixed category, label and value 7, and each test picks
 * its action. The first two tests clear the hit list before the code under test runs, so only that
 * run's hits are counted, and the first also clears Firebase's events. The last test seeds a quest
 * through Job10_PlayerData.LogIn and reads the achievements back from Social.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class Job34_Analytics
    {
        static GoogleAnalyticsV4.Hit[] Hits(string type)
        {
            // The lock guards the list while it is read, as the tests' clears do. ToArray copies
            // the matches so callers use them outside the lock.
            lock (GoogleAnalyticsV4.Hits) return GoogleAnalyticsV4.Hits.Where(h => h.Type == type).ToArray();
        }

        static TriggerControlledGoogleAnalytics EventTrigger(string action)
        {
            var go = new GameObject("ga trigger");
            var t = go.AddComponent<TriggerControlledGoogleAnalytics>();
            t.mode = TriggerControlledGoogleAnalytics.GoogleAnalyticsMode.MODE_EVENT;
            t.eventCategory = "스테이지";
            t.eventAction = action;
            t.eventLabel = "boss";
            // With these fields a reported event prints as event:category/action/label/7, as the
            // first test asserts.
            t.value = 7;
            return t;
        }

        [Fact]
        public void AFirstStartReportsItsScreenAndAStageTriggerItsEvent()
        {
            World.Fresh();
            // Cleared before boot so the single-hit asserts below see only this start's hits.
            lock (GoogleAnalyticsV4.Hits) GoogleAnalyticsV4.Hits.Clear();
            lock (Firebase.Analytics.FirebaseAnalytics.Events) Firebase.Analytics.FirebaseAnalytics.Events.Clear();
            Host.Boot.Start();
            Assert.True(World.Until(() => SingletonBase<GoogleAnalytics>.Get != null, 60));
            Assert.Contains(Hits("session"), h => h.Action == "start");
            lock (Firebase.Analytics.FirebaseAnalytics.Events)
                Assert.Contains("event:app_open", Firebase.Analytics.FirebaseAnalytics.Events);

            // The logo's animation event ends the logo; the first start plays the intro movie and reports its screen.
            World.Find<Intro>().OnJalberixFinish();
            Assert.Equal(new[] { "Intro" }, Hits("screen").Select(h => h.Label));

            SingletonBase<GameDataMng>.Inst.is_last_stage = true;
            EventTrigger("클리어").OnTrigger();
            // The wait's result is not asserted here; Assert.Single below fails if no event or
            // more than one arrived.
            World.Until(() => Hits("event").Length > 0, 5);
            GoogleAnalyticsV4.Hit hit = Assert.Single(Hits("event"));
            Assert.Equal("event:스테이지/클리어/boss/7", hit.ToString());
            World.NoErrors();
        }

        // A stage trigger reports only on the last stage or in the tutorial stage, and a one-shot trigger once.
        [Theory]
        [InlineData(true, false, 1)]
        [InlineData(false, true, 1)]
        [InlineData(false, false, 0)]
        public void AStageTriggerReportsOnlyOnTheLastOrTutorialStage(bool last, bool tutorial, int expected)
        {
            World.Fresh();
            SingletonBase<GoogleAnalytics>.Create();
            lock (GoogleAnalyticsV4.Hits) GoogleAnalyticsV4.Hits.Clear();
            GameDataMng data = SingletonBase<GameDataMng>.Inst;
            data.is_last_stage = last;
            int tutorialStage = SingletonBase<TutorialMng>.Inst.tutorial_table_index;
            // tutorialStage + 1 is an index other than the tutorial's, so only the tutorial flag
            // decides whether it counts as the tutorial stage.
            data.stage_table_index = (uint)(tutorial ? tutorialStage : tutorialStage + 1);

            TriggerControlledGoogleAnalytics trigger = EventTrigger("입장");
            // Firing twice tests the one-shot rule: a reporting trigger must give 1 hit, not 2.
            trigger.OnTrigger();
            trigger.OnTrigger();
            Engine.RunFrames(3);
            Assert.Equal(expected, Hits("event").Length);
        }

        // A finished achievement quest reaches the player's Social account: the Login scene signs Play Games in
        // (AchievementsManager), and the login's user data reports each achievement quest under its TABLE_QUEST key.
        [Fact]
        public void AnAchievementEarnedReachesTheSocialAccount()
        {
            Job10_PlayerData.LogIn(r =>
            {
                // Quest 40001 is seeded with state 1 and count 5, and the test expects Social to
                // hold achievement_quest_40001 at 100 percent.
                r.Data.QuestData[0].nQuestID = 40001;
                r.Data.QuestData[0].nState = 1;
                r.Data.QuestData[0].nCount[0] = 5;
            });
            Assert.True(Social.localUser.authenticated);
            UnityEngine.SocialPlatforms.IAchievement[] all = null;
            Social.LoadAchievements(a => all = a);
            Assert.Contains(all, a => a.id == "achievement_quest_40001" && a.percentCompleted == 100.0);
        }
    }
}
