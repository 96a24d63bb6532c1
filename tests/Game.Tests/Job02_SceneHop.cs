using System;
using System.IO;
using System.IO.Compression;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class Job02_SceneHop
    {
        // A scene's SceneChanger (its inspector fields set as the scene saves them) waits delay seconds, then loads the named
        // scene: directly by name before Lobby, through ResourceManager (the bundle catalogue, else by name) from Lobby on,
        // and through the loading screen when async.
        [Theory]
        [InlineData(SceneChanger.Scene_Number.Login, false)]
        [InlineData(SceneChanger.Scene_Number.Lobby, false)]
        [InlineData(SceneChanger.Scene_Number.Lobby, true)]
        public void AfterTheDelayTheNamedSceneLoads(SceneChanger.Scene_Number next, bool async)
        {
            // as a patch leaves the device: the stand-in CDN's catalogue where ResourceManager opens it
            string dir = World.Fresh();
            World.StoreCatalogue(dir);
            var go = new GameObject("SceneChanger");
            go.SetActive(false);
            SceneChanger changer = go.AddComponent<SceneChanger>();
            changer.delay = 1f;
            changer.next_scene = next;
            changer.async = async;
            go.SetActive(true);
            Engine.RunUntil(() => Time.time >= 0.9f, 100);
            Assert.Equal("", Application.loadedLevelName);
            for (int i = 0; i < 300 && Application.loadedLevelName != next.ToString(); i++)
            {
                Engine.Step();
                Thread.Sleep(1);
            }
            Assert.True(next.ToString() == Application.loadedLevelName, Application.loadedLevelName + " " + string.Join("\n", Engine.Errors));
            Assert.Equal(next >= SceneChanger.Scene_Number.Lobby, SingletonBase<ResourceManager>.Get != null);
            Assert.Equal(async, SingletonBase<UILoading>.Get != null);
            World.NoErrors();
        }
    }
}
