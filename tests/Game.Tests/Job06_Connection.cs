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

        // A new device account (on a device that has the game data): the server stand-in forgets whoever had this device's
        // account before.
        static Host.Actions FreshStart()
        {
            World.StoreCatalogue(World.Fresh());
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

        // The session server's other VERSION_2 answers, from its store: under maintenance -101 (OK quits), below the lowest
        // accepted version -102 (OK quits and opens the store page), a blocked player -103 (its reason; OK goes back to Intro).
        [Theory]
        [InlineData(-101)]
        [InlineData(-102)]
        [InlineData(-103)]
        public void VersionRefusals(int code)
        {
            Store store = World.Server.Store;
            try
            {
                Host.Actions acts = FreshStart();
                if (code == -101) store.Maintenance = true;
                if (code == -102) store.LowestVersion = new CurrentBundleVersion().version + ".1";
                if (code == -103)
                {
                    bool? signed = null;
                    GameDataMng.Inst.mSocialMng.Login(eAUTHTYPE.AUTHTYPE_DEVICE, r => signed = r);
                    Assert.True(Run(acts, () => signed != null));
                    string key = Store.AccountKey((int)eAUTHTYPE.AUTHTYPE_DEVICE, GameDataMng.Inst.mSocialMng.MainSocial().AccountID);
                    PlayerRecord me = store.Register(key, "B" + Environment.TickCount % 1000000, out _);
                    lock (store.Lock) store.Blocked[me.Id] = "Blocked for cheating";
                }
                var shown = new List<string>();
                Engine.Output = line => { lock (shown) shown.Add(line); };
                Func<string, bool> showing = text => { lock (shown) return shown.Exists(l => l.StartsWith("[screen] UIMessagebox:") && l.Contains(text)); };
                string text = code == -101 ? I2.Loc.ScriptLocalization.Get("Maintenance") : code == -102 ? I2.Loc.ScriptLocalization.Get("NewVersionExist") : "Blocked for cheating";
                Assert.True(Run(acts, () => { Host.Boot.Report(); return showing(text); }), string.Join(",", s_States) + " " + string.Join("\n", shown));
                acts = new Host.Actions(); // the known player signs in by itself: the sign-in actions wait for nothing more
                acts.Add("send UIMessagebox OnOkClick");
                if (code == -103)
                {
                    Assert.True(Run(acts, () => Application.loadedLevelName == "Intro"));
                    Assert.Contains(SocketMng.BehaviorState.UserBlock, s_States);
                    return;
                }
                string url = StartupServices.Inst.GetService(Purchase.GetMarkeType()).appUrl;
                Assert.True(Run(acts, () => Engine.QuitRequested, 300));
                lock (shown) Assert.Equal(code == -102, shown.Exists(l => l.StartsWith("[OpenURL]") && l.Contains(url)));
            }
            finally
            {
                lock (store.Lock)
                {
                    store.Maintenance = false;
                    store.LowestVersion = null;
                    store.Blocked.Clear();
                }
            }
        }
    }
}
