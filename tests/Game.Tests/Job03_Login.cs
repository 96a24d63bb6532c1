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

        [Fact]
        public void AFirstDeviceSignInReachesPatchWithTheServersEndpoints()
        {
            World.Fresh();
            Host.Boot.Start();
            Host.Actions acts = Actions("send m_EndUserNotice OnOK", "toggle m_License[0] true", "toggle m_License[1] true",
                "send m_EndUserLicense OnOK", "wait m_Android", "send Server OnClickServer", "send m_ServerList OnClickSelect", "send Login OnClickPhoneDevice");
            Assert.True(Run(acts, () => Application.loadedLevelName == "Patch"), Application.loadedLevelName + " " + string.Join("\n", Engine.Errors));
            // the control server's list (lobbyserver) gave server 1, chosen in the server list: its session endpoint and its HTTP API
            Assert.Equal(1, PlayerPrefs.GetInt("server_id"));
            var points = (EndPoint[])typeof(SocketMng).GetField("m_Points", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            Assert.Equal(World.Server.SessionPort, points[(int)SocketMng.Server.Session].port);
            Assert.Equal("http://127.0.0.1:" + World.Server.WebPort, JsProtocol.url);
            Assert.Equal(1, ServerNode.MAIN_SERVER_ID);
            Assert.Equal(eAUTHTYPE.AUTHTYPE_DEVICE, GameDataMng.Inst.mSocialMng.MainSocialType());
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
