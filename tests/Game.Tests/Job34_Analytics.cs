using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class Job34_Analytics
    {
        static GoogleAnalyticsV4.Hit[] Hits(string type)
        {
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
            t.value = 7;
            return t;
        }

        [Fact]
        public void AFirstStartReportsItsScreenAndAStageTriggerItsEvent()
        {
            World.Fresh();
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
            data.stage_table_index = (uint)(tutorial ? tutorialStage : tutorialStage + 1);

            TriggerControlledGoogleAnalytics trigger = EventTrigger("입장");
            trigger.OnTrigger();
            trigger.OnTrigger();
            Engine.RunFrames(3);
            Assert.Equal(expected, Hits("event").Length);
        }

        // A quest's achievement is unlocked (100 %) on the signed-in account only when the quest is done (state set) and has
        // progress; a plain achievement is not reported otherwise.
        [Theory]
        [InlineData(1, 5, true)]
        [InlineData(0, 5, false)]
        [InlineData(1, 0, false)]
        public void AnAchievementIsUnlockedOnlyWhenDone(int state, int point, bool unlocked)
        {
            World.Fresh();
            GooglePlayGames.PlayGamesPlatform.Activate();
            bool? signed = null;
            Social.localUser.Authenticate(ok => signed = ok);
            Assert.True(signed);
            string id = "ach_" + System.Guid.NewGuid().ToString("N");
            SingletonBase<AchievementsManager>.Inst.SetAchievement(id, state, point, true);
            UnityEngine.SocialPlatforms.IAchievement[] all = null;
            Social.LoadAchievements(a => all = a);
            Assert.Equal(unlocked, all.Any(a => a.id == id && a.percentCompleted == 100.0));
        }
    }
}
