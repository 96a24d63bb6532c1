using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using I2.Loc;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class Job32_Settings
    {
        // A fresh world after a patch: the asset catalogue that ResourceManager opens is there.
        static string Patched()
        {
            string dir = World.Fresh();
            World.StoreCatalogue(dir);
            return dir;
        }

        static bool Wait(Func<bool> done, int frames = 600) => World.Pump(done, frames, 2);

        // A device account signed in through the socket flow, in the lobby.
        static void LogIn()
        {
            World.SignIn(key => World.Server.Store.FindAccount(key) ?? World.Server.Store.Register(key, "Set" + Guid.NewGuid().ToString("N").Substring(0, 8), out _));
            // the game's start ends in the lobby, whose load closes the screens open before it
            Assert.True(Wait(() => SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP) != null, 600));
        }

        static UISetting OpenSettings()
        {
            return SingletonBase<UIMng>.Inst.OpenUI<UISetting>(UIMng.UIID.SETTING, true, true);
        }

        // The territory and channel come from the game server's replies: a territory change, then a channel change.
        [Fact]
        public void ALanguageChangeRelabelsTheScreen()
        {
            LogIn();
            LocalizationManager.CurrentLanguage = "English";
            try
            {
                PacketManager packets = SingletonBase<SocketMng>.Inst.PacketManager;
                // the channel that the login joined
                Assert.True(Wait(() => SingletonBase<GameDataMng>.Inst.territoryNum != 0, 300));
                packets.send_Territory_Change(2);
                packets.Send_Channel(JalbeRix.Enum.eCHANNELTYPE.CHANNELTYPE_PUBLIC, 7, string.Empty);
                Assert.True(Wait(() => SingletonBase<GameDataMng>.Inst.saveChannel == 7, 300));
                UISetting setting = OpenSettings();
                Assert.Equal("Territory 2, channel 7", setting.txt_TerritoryNum.label_text);

                setting.OnSettingsLanguage();
                UISettingsLanguage languages = SingletonBase<UIMng>.Inst.GetUI<UISettingsLanguage>(UIMng.UIID.SETTINGS_LANGUAGE);
                Engine.RunFrames(10);
                Assert.True(languages.GetComponentsInChildren<UIToggle>().Single(t => t.name == "English").value);

                languages.GetComponentsInChildren<UIToggle>().Single(t => t.name == "Korean").value = true;
                Assert.Equal("Korean", LocalizationManager.CurrentLanguage);
                Assert.Equal("2영지 7채널", setting.txt_TerritoryNum.label_text);
                Assert.Equal("Korean", PlayerPrefs.GetString("Language"));
                World.NoErrors();
            }
            finally
            {
                LocalizationManager.CurrentLanguage = "English";
            }
        }

        // The settings' debug button opens the debug screen, whose console shows the game's log from then on.
        [Fact]
        public void TheDebugScreensConsoleShowsTheLog()
        {
            Patched();
            UISetting setting = OpenSettings();
            int before = UIConsoleEX.loglist.Count;
            setting.OnClickDebug();
            UIDebug debug = SingletonBase<UIMng>.Inst.GetUI<UIDebug>(UIMng.UIID.DEBUG);
            Assert.True(debug != null && debug.gameObject.activeInHierarchy);
            // the engine's log (the game's own Debug class drops its lines)
            UnityEngine.Debug.LogWarning("console line");
            Assert.Contains(UIConsoleEX.loglist.Skip(before), l => l.type == LogType.Warning && l.message.StartsWith("console line"));
            Assert.Same(debug.m_Console, UIConsoleEX.loglist.Last().ui_console);
        }

        // The quality chosen on the settings screen is applied, hides what is not shown at that quality, and is kept
        // for the next start: the game quits and starts again on the same data folder.
        [Fact]
        public void AGraphicsOptionIsKept()
        {
            string dir = Patched();
            var tree = new GameObject("tree");
            GraphicOptionAgent agent = tree.AddComponent<GraphicOptionAgent>();
            UISetting setting = OpenSettings();
            Engine.RunFrames(3);
            Assert.True(tree.activeSelf);

            setting.ui_graphics_quality_toggle_tab.ui_toggle[(int)OptionMng.GRAPHICS_QUALITY.LOW].value = true;
            Assert.Equal((int)OptionMng.GRAPHICS_QUALITY.LOW, SingletonBase<OptionMng>.Inst.Graphics_quality);
            Assert.Equal(0, QualitySettings.GetQualityLevel());
            Assert.False(tree.activeSelf);
            lock (GoogleAnalyticsV4.Hits) GoogleAnalyticsV4.Hits.Clear();
            setting.OnClickClose();
            Engine.RunFrames(2);
            lock (GoogleAnalyticsV4.Hits)
                Assert.Contains(GoogleAnalyticsV4.Hits, h => h.ToString() == "event:환경설정/그래픽품질/하/1");
            Application.Quit();
            Engine.RunFrames(1);

            // The next start reads the kept choice.
            World.Start(dir);
            Assert.True(World.Until(() => Application.loadedLevelName == "Intro", 10));
            setting = OpenSettings();
            Engine.RunFrames(3);
            Assert.Equal((int)OptionMng.GRAPHICS_QUALITY.LOW, setting.ui_graphics_quality_toggle_tab.GetUIToggleChecked());
            World.NoErrors();
        }

        // The territory screen lists the game server's territories from its reply; choosing another one changes territory
        // and, after 3 s under the loading screen, starts the game again from Intro.
        [Fact]
        public void ATerritoryChangeRestartsTheGame()
        {
            LogIn();
            UITerritorySelect select = SingletonBase<UIMng>.Inst.OpenUI<UITerritorySelect>(UIMng.UIID.TERRITORY_SELECT, true, true);
            Assert.True(Wait(() => select.Territory_list.Count == 3, 300));
            Assert.Equal(new[] { true, true, true, false }, select.TerritoryNode.Take(4).Select(n => n.gameObject.activeSelf));

            // another territory than the one the login's channel reply named (server ids 1..3 in node order)
            Assert.True(Wait(() => SingletonBase<GameDataMng>.Inst.territoryNum != 0, 300));
            select.TerritoryNode[SingletonBase<GameDataMng>.Inst.territoryNum % 3].OnClickServer();
            select.OnClockOk();
            Assert.True(Wait(() => Application.loadedLevelName == "Intro", 300));
            Assert.True(Time.time >= 3f);
            World.NoErrors();
        }
    }
}
