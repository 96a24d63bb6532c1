using System;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;
using static JalbeRix.Enum;

namespace Game.Tests
{
    public class Job03_Login
    {
        // Runs frames (with a little real time for the replies) applying the player's actions as the engine delivers them.
        static bool Run(Host.Actions actions, Func<bool> done, int frames = 3000) => World.Pump(done, frames, 1, actions);

        static Host.Actions Actions(params string[] lines)
        {
            var a = new Host.Actions();
            foreach (string l in lines) a.Add(l);
            return a;
        }

        // A first start: the terms, the back key twice (each press shows the quit prompt, cancelled), then the TypeSDK
        // sign-in. The start-up config lists the server at other endpoints than the control server does (its list is older):
        // the control server's list (lobbyserver) is the one the game goes on with.
        [Fact]
        public void AFirstTypeSdkSignInReachesPatchWithTheControlServersEndpoints()
        {
            World.Fresh();
            Host.Boot.Start();
            Assert.True(Run(new Host.Actions(), () => StartupServices.Get != null && StartupServices.Get.startup_complete));
            global::Server configured = StartupServices.Inst.GetService(Purchase.GetMarkeType()).servers[0];
            configured.points[(int)ServerEndPoint.LOBBY] = new EndPoint("127.0.0.1", 9);
            configured.points[(int)ServerEndPoint.WEB] = new EndPoint("127.0.0.1", 9);
            var shown = new System.Collections.Generic.List<string>();
            Engine.Output = line => { lock (shown) shown.Add(line); };
            Host.Actions acts = Actions("send m_EndUserNotice OnOK", "toggle m_License[0] true", "toggle m_License[1] true",
                "send m_EndUserLicense OnOK", "wait m_Android", "key Escape", "wait UIMessagebox", "send UIMessagebox OnCancelClick",
                "key Escape", "wait UIMessagebox", "send UIMessagebox OnCancelClick", "send Server OnClickServer", "send m_ServerList OnClickSelect",
                "send Login OnClickTypeSDK");
            Assert.True(Run(acts, () => { Host.Boot.Report(); return Application.loadedLevelName == "Patch"; }), Application.loadedLevelName + " " + string.Join("\n", Engine.Errors));
            lock (shown)
                Assert.Equal(2, shown.FindAll(l => l.StartsWith("[screen] UIMessagebox:") && l.Contains(I2.Loc.ScriptLocalization.Get("QuitTheGame"))).Count);
            Assert.False(Engine.QuitRequested);
            // the control server's list (lobbyserver) gave server 1, chosen in the server list: its session endpoint and its HTTP API
            Assert.Equal(1, PlayerPrefs.GetInt("server_id"));
            var points = (EndPoint[])typeof(SocketMng).GetField("m_Points", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            Assert.Equal(World.Server.SessionPort, points[(int)SocketMng.Server.Session].port);
            Assert.Equal("http://127.0.0.1:" + World.Server.WebPort, JsProtocol.url);
            Assert.Equal(1, ServerNode.MAIN_SERVER_ID);
            Assert.Equal(eAUTHTYPE.AUTHTYPE_TYPESDK, GameDataMng.Inst.mSocialMng.MainSocialType());
            World.NoErrors();
        }

        // Every terms toggle must be on: with one left off, OK warns and the terms stay up; the sign-in buttons never come.
        [Fact]
        public void ARefusedTermsToggleKeepsThePlayerOnTheTerms()
        {
            World.Fresh();
            Host.Boot.Start();
            Host.Actions acts = Actions("send m_EndUserNotice OnOK", "toggle m_License[0] true", "send m_EndUserLicense OnOK");
            Assert.True(Run(acts, () => acts.Pending.Count == 0));
            Run(acts, () => false, 60);
            Assert.Equal("Login", Application.loadedLevelName);
            Assert.NotNull(GameObject.Find("m_EndUserLicense"));
            Assert.Null(GameObject.Find("m_Android"));
            World.NoErrors();
        }
    }
}
