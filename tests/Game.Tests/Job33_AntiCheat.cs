using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class Job33_AntiCheat
    {
        // Boots as the program does: Intro starts AntiCheatMng and its detectors.
        static void Boot()
        {
            string dir = World.Fresh();
            Patched(dir);
            Host.Boot.Start();
            Assert.True(World.Until(() => ObscuredCheatingDetector.IsRunningNow && SingletonBase<GoogleAnalytics>.Get != null, 60));
        }

        // What an earlier run's patch left: the asset catalogue that ResourceManager opens.
        static void Patched(string dir)
        {
            World.StoreCatalogue(dir);
        }

        // A memory editor changes the hidden copy of an obscured value.
        static void Tamper(object owner, string field)
        {
            FieldInfo f = owner.GetType().GetField(field);
            object boxed = f.GetValue(owner);
            FieldInfo hidden = boxed.GetType().GetField("hiddenValue", BindingFlags.Instance | BindingFlags.NonPublic);
            hidden.SetValue(boxed, (int)hidden.GetValue(boxed) ^ 0x55);
            f.SetValue(owner, boxed);
        }

        static UIMessagebox OpenBox()
        {
            UIMessageboxMng boxes = SingletonBase<UIMessageboxMng>.Get;
            if (boxes == null || !boxes.IsOpen()) return null;
            return Object.FindObjectsOfType<UIMessagebox>().FirstOrDefault(b => b.gameObject.activeInHierarchy);
        }

        [Fact]
        public void AChangedObscuredValueShowsTheMessageAndClosingItQuits()
        {
            Boot();
            GameDataMng data = SingletonBase<GameDataMng>.Inst;
            data.cur_party_id = 3;
            Assert.Equal(3, (int)data.cur_party_id);
            Engine.RunFrames(20);
            Assert.Null(OpenBox());

            Tamper(data, "cur_party_id");
            int read = data.cur_party_id;
            Assert.NotEqual(3, read);
            lock (GoogleAnalyticsV4.Hits)
                Assert.Contains(GoogleAnalyticsV4.Hits, h => h.Type == "event" && h.Category == "해킹" && h.Action == "변수 변조");

            // The dialog comes after a wait of 0.5 to 1 s, not at once.
            Assert.Null(OpenBox());
            Assert.True(World.Until(() => OpenBox() != null, 60));
            UIMessagebox box = OpenBox();
            Assert.Equal("Error", box.m_txt_Title.text);
            Assert.Equal("Cheating Detected", box.m_txt_Msg.text);
            Assert.False(Engine.QuitRequested);

            box.OnOkClick();
            Assert.True(Engine.QuitRequested);
            World.NoErrors();
        }

        // Every started detector goes to the same dialog with its own message (wall hack and prefs are never started).
        [Theory]
        [InlineData(typeof(SpeedHackDetector), "스피드 핵", "Speed Hack Detected")]
        [InlineData(typeof(InjectionDetector), "DLL 변조", "DLL Injection Detected")]
        public void EachDetectionLogsItsEventAndShowsItsMessage(System.Type detector, string action, string message)
        {
            Boot();
            // The detector reports a detection to the callback that AntiCheatMng registered with it.
            ActDetectorBase running = (ActDetectorBase)detector.GetProperty("Instance").GetValue(null);
            Assert.True(running.IsRunning);
            typeof(ActDetectorBase).GetMethod("OnCheatingDetected", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(running, null);
            lock (GoogleAnalyticsV4.Hits)
                Assert.Equal(action, GoogleAnalyticsV4.Hits.Last(h => h.Type == "event").Action);
            Assert.True(World.Until(() => OpenBox() != null, 60));
            Assert.Equal(message, OpenBox().m_txt_Msg.text);
            OpenBox().OnOkClick();
            Assert.True(Engine.QuitRequested);
        }
    }
}
