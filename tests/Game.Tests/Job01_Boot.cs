using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class Job01_Boot
    {
        static bool Pump(Func<bool> done, int frames = 1500) => World.Pump(done, frames, 1);

        // One start of the program from the Intro scene until the config is in and Login is loaded; the movies it played.
        static List<string> StartToLogin()
        {
            var shown = new List<string>();
            Engine.Output = s => { lock (shown) shown.Add(s); };
            Host.Boot.Start();
            Assert.True(Pump(() => Application.loadedLevelName == "Login" && StartupServices.Get != null && StartupServices.Get.startup_complete),
                "scene " + Application.loadedLevelName + " " + string.Join("\n", Engine.Errors));
            lock (shown) return shown.FindAll(s => s.StartsWith("[Movie]"));
        }

        static string PatchUrl()
        {
            return StartupServices.Inst.GetService(Purchase.GetMarkeType()).url;
        }

        [Fact]
        public void IntroLoadsTheConfigAndAsksForLogin_ASecondStartSkipsTheMovie()
        {
            string dir = World.Fresh();
            List<string> movies = StartToLogin();
            Assert.Contains(movies, m => m.Contains("intro.mp4"));
            Assert.Equal("http://127.0.0.1:" + World.Server.ControlPort + "/patch/", PatchUrl());
            Assert.Equal(1, PlayerPrefs.GetInt("IntroMoviePlayed", 0));
            World.NoErrors();

            // the program starts again on the same data folder
            PlayerPrefs.Save();
            Host.Boot.Setup(dir, "127.0.0.1:" + World.Server.ControlPort);
            movies = StartToLogin();
            Assert.DoesNotContain(movies, m => m.Contains("intro.mp4"));
            World.NoErrors();
        }

        // With the CDN out of reach the config comes from the last good copy kept in PlayerPrefs, and with none kept, from
        // the copy bundled in Resources ("startup", pointing at the server's default ports).
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void WithoutTheCdnTheConfigComesFromTheKeptCopyElseFromResources(bool kept)
        {
            string dir = World.Fresh();
            if (kept)
            {
                StartToLogin();
                PlayerPrefs.Save();
            }
            Host.Boot.Setup(dir, "127.0.0.1:9");
            StartToLogin();
            int port = kept ? World.Server.ControlPort : JalbeRix.common.YG2_CONTORL_PORT;
            Assert.Equal("http://127.0.0.1:" + port + "/patch/", PatchUrl());
            World.NoErrors();
        }
    }
}
