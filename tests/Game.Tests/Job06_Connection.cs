using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GameServer;
using UnityEngine;
using Xunit;
using static JalbeRix.Enum;

namespace Game.Tests
{
    public class Job06_Connection
    {
        static readonly string[] SignIn =
        {
            "send m_EndUserNotice OnOK", "toggle m_License[0] true", "toggle m_License[1] true", "send m_EndUserLicense OnOK",
            "wait m_Android", "send Login OnClickPhoneDevice",
        };

        static readonly List<SocketMng.BehaviorState> s_States = new List<SocketMng.BehaviorState>();

        // Frames with a little real time for the sockets; the actions apply as the engine delivers them; every connection state
        // that SocketMng passes through is noted.
        static bool Run(Host.Actions actions, Func<bool> done, int frames = 4000)
        {
            for (int i = 0; i < frames; i++)
            {
                if (done()) return true;
                actions.ApplyNext();
                Engine.Step();
                if (SocketMng.Get != null && (s_States.Count == 0 || s_States[s_States.Count - 1] != SocketMng.Get.behaviorState))
                    s_States.Add(SocketMng.Get.behaviorState);
                Thread.Sleep(1);
            }
            return done();
        }

        // A new device account: the server stand-in forgets whoever had this device's account before.
        static Host.Actions FreshStart()
        {
            World.Fresh();
            UnityEngine.Object.DestroyImmediate(TableManager.Inst); // a new run starts with no tables loaded
            s_States.Clear();
            Store store = World.Server.Store;
            string prefix = (int)eAUTHTYPE.AUTHTYPE_DEVICE + ":";
            lock (store.Lock)
                foreach (PlayerRecord p in store.Players.Values.Where(p => p.Accounts.Any(a => a.StartsWith(prefix))).ToList())
                    store.Players.Remove(p.Id);
            Host.Boot.Start();
            var acts = new Host.Actions();
            foreach (string l in SignIn) acts.Add(l);
            return acts;
        }

        static bool Prompted()
        {
            UIMessageboxInputText box = World.Find<UIMessageboxInputText>();
            return box != null && box.gameObject.activeInHierarchy && SocketMng.Get.behaviorState == SocketMng.BehaviorState.RegisterUser;
        }

        // VERSION_2 answers -104 for an account the server does not know: the player is asked for a nickname, REGIST goes on
        // the still-open session socket, and the login starts over: VERSION_2 -> game socket -> LOGIN_2 -> GameProcess.
        [Fact]
        public void ANewAccountRegistersItsNicknameAndLogsInToGameProcess()
        {
            Host.Actions acts = FreshStart();
            Assert.True(Run(acts, Prompted), SocketMng.Get?.behaviorState + " " + string.Join("\n", Engine.Errors));
            string nick = "N" + Environment.TickCount % 1000000;
            acts.Add("input txt_input_value " + nick);
            acts.Add("send UIMessageboxInputText OnOkClick");
            Assert.True(Run(acts, () => SocketMng.Get.behaviorState == SocketMng.BehaviorState.GameProcess), string.Join(",", s_States) + " " + string.Join("\n", Engine.Errors));
            Assert.Equal(new[] { SocketMng.BehaviorState.Initialize, SocketMng.BehaviorState.OpenSession, SocketMng.BehaviorState.RegisterUser,
                SocketMng.BehaviorState.OpenSession, SocketMng.BehaviorState.OpenGame, SocketMng.BehaviorState.GameProcess }, s_States);
            PlayerRecord me = World.Server.Store.FindNickname(nick);
            Assert.NotNull(me);
            Assert.Equal(me.Id, (uint)GameDataMng.Inst.my_player_id);
            Assert.Equal(nick, GameDataMng.Inst.cur_player.nick_name);
            Assert.Equal(SocketMng.SocketState.Connected, SocketMng.Get.State);
            World.NoErrors();
        }

        // A nickname someone already has is refused by the name check: no REGIST is sent, and the prompt comes back.
        [Fact]
        public void ATakenNicknameIsRefusedAndAskedForAgain()
        {
            string taken = "T" + Environment.TickCount % 1000000;
            World.Server.Store.Register("1:" + Guid.NewGuid().ToString("N"), taken, out _);
            Host.Actions acts = FreshStart();
            Assert.True(Run(acts, Prompted), Application.loadedLevelName + " " + string.Join(",", acts.Pending) + " " + string.Join(",", s_States) + " " + string.Join("\n", Engine.Errors));
            acts.Add("input txt_input_value " + taken);
            acts.Add("send UIMessageboxInputText OnOkClick");
            Assert.True(Run(acts, () => acts.Pending.Count == 0 && !Prompted()), string.Join(",", acts.Pending) + " " + string.Join(",", s_States) + " " + string.Join("\n", Engine.Errors));
            Assert.True(Run(acts, Prompted));
            Assert.Single(World.Server.Store.Players.Values, p => p.Nickname == taken);
            Assert.Equal(SocketMng.BehaviorState.RegisterUser, SocketMng.Get.behaviorState);
            World.NoErrors();
        }

        // The session server's other VERSION_2 answers: -101 maintenance (OK quits), -102 a newer version (OK quits and opens
        // the store page), -103 a blocked player (UserBlock). The answer comes through the packet dispatcher from a session
        // server that takes the connection and leaves VERSION_2 to the test.
        [Theory]
        [InlineData(-101)]
        [InlineData(-102)]
        [InlineData(-103)]
        public void VersionRefusals(int code)
        {
            var silent = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            silent.Start();
            try
            {
                Host.Actions acts = FreshStart();
                Assert.True(Run(acts, () => SocketMng.Get != null && SocketMng.Get.behaviorState == SocketMng.BehaviorState.OpenSession));
                SocketMng.SetServerEndPoint(SocketMng.Server.Session, new EndPoint("127.0.0.1", ((System.Net.IPEndPoint)silent.LocalEndpoint).Port));
                Assert.True(Run(acts, () => SocketMng.Get.State == SocketMng.SocketState.Connected));
                var shown = new List<string>();
                Engine.Output = line => { lock (shown) shown.Add(line); };
                var reply = new JalbeRix.Protocol._PACKET_SERVER_CLIENT_VERSION_2 { nReturnCode = code };
                SocketMng.Get.PacketManager.Parse(reply.nID, reply);
                if (code == -103)
                {
                    Assert.Equal(SocketMng.BehaviorState.UserBlock, SocketMng.Get.behaviorState);
                    return;
                }
                string store = StartupServices.Inst.GetService(Purchase.GetMarkeType()).appUrl;
                Assert.Equal(SocketMng.BehaviorState.OpenSession, SocketMng.Get.behaviorState);
                acts.Add("send UIMessagebox OnOkClick");
                Assert.True(Run(acts, () => Engine.QuitRequested, 300));
                lock (shown) Assert.Equal(code == -102, shown.Exists(l => l.StartsWith("[OpenURL]") && l.Contains(store)));
            }
            finally
            {
                silent.Stop();
            }
        }
    }
}
