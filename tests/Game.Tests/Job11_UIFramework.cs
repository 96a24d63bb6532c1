using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using GameServer;
using UnityEngine;
using Xunit;
using static JalbeRix.Enum;
using static JalbeRix.Protocol;

namespace Game.Tests
{
    public class Job11_UIFramework
    {
        sealed class PatchLike : MonoBehaviour { void Update() { TableManager.Inst.Update(); } }

        sealed class Answers : MonoBehaviour
        {
            public readonly List<string> Got = new List<string>();
            void OnYes(object p) { Got.Add("yes:" + p); }
            void OnNo(object p) { Got.Add("no:" + p); }
        }

        internal static bool Pump(Func<bool> done, int frames = 2000)
        {
            for (int i = 0; i < frames; i++)
            {
                if (done()) return true;
                Engine.RunFrames(1);
                Thread.Sleep(1);
            }
            return done();
        }

        // A fresh world as Patch leaves it: the stand-in CDN's asset catalogue stored where ResourceManager opens it.
        internal static void Fresh()
        {
            string dir = World.Fresh();
            World.StoreCatalogue(dir);
        }

        // A fresh world with the shipped tables loaded as Patch loads them, then SocketMng's own game login (OpenGame:
        // LOGIN_2 to the server stand-in, GameDataMng filled, the lobby loaded) for a new player of the stand-in.
        internal static PlayerRecord SignIn(Action<JalbeRix.Struct._USER_DATA> setup = null)
        {
            // A login whose socket stays connecting starts again.
            for (int attempt = 1; ; attempt++)
            {
                PlayerRecord me = TrySignIn(setup);
                if (me != null) return me;
                Thread.Sleep(200);
                Assert.True(attempt < 8 && SocketMng.Inst.State == SocketMng.SocketState.Open, "login " + SocketMng.Inst.behaviorState + " " + SocketMng.Inst.State + " " + string.Join("\n", Engine.Errors));
            }
        }

        static PlayerRecord TrySignIn(Action<JalbeRix.Struct._USER_DATA> setup)
        {
            Fresh();
            if (!TableManager.Inst.IsOpen())
            {
                var host = new GameObject("Patch").AddComponent<PatchLike>();
                bool done = false;
                TableManager.Inst.SetupPreLoadTables();
                TableManager.Inst.ThreadOpen(host, "Table", p => { }, () => done = true);
                Assert.True(Pump(() => done), "tables");
            }
            string nick = "tb" + Guid.NewGuid().ToString("N").Substring(0, 8);
            PlayerRecord me = World.Server.Store.Register(Store.AccountKey((int)eAUTHTYPE.AUTHTYPE_DEVICE, nick), nick, out int code);
            lock (World.Server.Store.Lock)
            {
                var slot = me.Data.AvatarData[0];
                slot.nSerial = me.NextSerial++; slot.nAvatarID = 1; slot.nLevel = 1;
                me.Data.TeamData[me.Data.nTeam].nAvatar = slot.nSerial;
                setup?.Invoke(me.Data);
            }
            GameDataMng.Inst.my_player_id = me.Id;
            SocketMng.SetServerEndPoint(SocketMng.Server.Game, new EndPoint("127.0.0.1", World.Server.GamePort));
            JsProtocol.url = "http://127.0.0.1:" + World.Server.WebPort;
            SocketMng.Inst.behaviorState = SocketMng.BehaviorState.OpenGame;
            if (!Pump(() => SocketMng.Inst.behaviorState == SocketMng.BehaviorState.GameProcess && UIMng.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP) != null, 1000))
                return null;
            Pump(() => SocketMng.Inst.PacketManager.IsEmptySendPackets());
            return me;
        }

        // Runs frames until the replies to what the game sent have come back through CommonSocket.
        internal static void Replies() => Assert.True(Pump(() => SocketMng.Inst.PacketManager.IsEmptySendPackets()), "no reply");

        static UIMessagebox Shown() => UnityEngine.Object.FindObjectsOfType<UIMessagebox>().SingleOrDefault(b => b.gameObject.activeInHierarchy);

        static UIMessagebox.MessageBox Box(string msg, GameObject target, object param) => new UIMessagebox.MessageBox
        {
            strTitle = "T", strMessage = msg, ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL,
            strOkFuncName = "OnYes", strCancelFuncName = "OnNo", goTarget = target, objParam = param,
        };

        [Fact]
        public void MessageBoxesQueueShowOneAtATimeAndRunTheirOkFunctionByName()
        {
            Fresh();
            var target = new GameObject("target").AddComponent<Answers>();
            UIMessageboxMng mng = UIMessageboxMng.Inst;
            mng.AddMessageBox(Box("first", target.gameObject, 1));
            mng.AddMessageBox(Box("second", target.gameObject, 2));
            Engine.RunFrames(2);

            UIMessagebox box = Shown();
            Assert.Equal("first", box.m_txt_Msg.text);
            Assert.True(box.m_btn_Cancel.activeSelf);
            Assert.True(mng.IsOpen());
            box.OnOkClick();
            Assert.Equal(new[] { "yes:1" }, target.Got);
            Assert.Null(Shown());

            Assert.True(Pump(() => Shown() != null, 60));
            Assert.Equal("second", Shown().m_txt_Msg.text);
            Shown().OnCancelClick();
            Assert.Equal(new[] { "yes:1", "no:2" }, target.Got);
            Engine.RunFrames(30);
            Assert.False(mng.IsOpen());
            World.NoErrors();
        }

        // Closing from outside runs the cancel answer; a box of another type gets its own dialog.
        [Fact]
        public void CloseFromOutsideCancelsAndTypesUseTheirOwnDialog()
        {
            Fresh();
            var target = new GameObject("target").AddComponent<Answers>();
            UIMessageboxMng mng = UIMessageboxMng.Inst;
            mng.AddMessageBox(Box("basic", target.gameObject, "a"));
            var count = new UIMessageboxSelectCount.MessageBox { Type = UIMessagebox.TYPE.SELECT_COUNT, strOkFuncName = "OnYes", goTarget = target.gameObject, min_count = 1, max_count = 5, cur_count = 9 };
            mng.AddMessageBox(count);
            Engine.RunFrames(2);
            UIMessagebox first = Shown();
            mng.CloseMessageBox();
            Assert.Equal(new[] { "no:a" }, target.Got);
            Assert.True(Pump(() => Shown() != null, 60));
            Assert.IsType<UIMessageboxSelectCount>(Shown());
            Assert.NotSame(first, Shown());
            Assert.True(mng.IsOpen(UIMessagebox.TYPE.SELECT_COUNT));
            Shown().OnOkClick();
            Assert.Equal(new[] { "no:a", "yes:5" }, target.Got);
            World.NoErrors();
        }

        // Popups opened through UIMng (their prefabs say POPUP) are counted while open; the back key closes the last one opened.
        [Fact]
        public void BackKeyClosesTheLastPopupOpened()
        {
            Fresh();
            var quest = UIMng.Inst.OpenUI<UIQuest>(UIMng.UIID.QUEST, true, true);
            var help = UIMng.Inst.OpenUI<UIArenaRankHelp>(UIMng.UIID.ARENA_RANK_HELP, true, true);
            Engine.RunFrames(2);
            Assert.Same(quest, UIMng.Inst.GetUI<UIQuest>(UIMng.UIID.QUEST));
            foreach (bool open in new[] { true, false })
            {
                Input.SetKey(KeyCode.Escape, true);
                Engine.RunFrames(1);
                Input.SetKey(KeyCode.Escape, false);
                Engine.RunFrames(1);
                Assert.False(help.gameObject.activeSelf);
                Assert.Equal(open, UIMng.Inst.IsOpenUI<UIQuest>(UIMng.UIID.QUEST));
            }
        }

        // The overlay that holds the player's control (a step that calls it and the button it keeps usable on top) stays open
        // when it is closed from outside while the step holds it; once the step has its button back, it closes.
        [Fact]
        public void TheControlStopStaysOpenWhileAStepHoldsIt()
        {
            Fresh();
            var button = new GameObject("button");
            button.transform.parent = new GameObject("lobby").transform;
            UIControlStop stop = UIMng.Inst.OpenUI<UIControlStop>(UIMng.UIID.CONTROL_STOP, true, true);
            stop.CallControlStop("Step");
            stop.AddChild(button, "Step");
            UIMng.Inst.CloseUI<UIControlStop>(UIMng.UIID.CONTROL_STOP);
            Assert.True(stop.gameObject.activeSelf);
            Assert.True(button.activeInHierarchy);
            Assert.True(UIControlStop.is_control_stop);

            Assert.True(stop.RevertChild("Step"));
            stop.OnClickClose();
            Assert.False(stop.gameObject.activeSelf);
            Assert.False(UIControlStop.is_control_stop);
            Assert.Equal("lobby", button.transform.parent.name);
            World.NoErrors();
        }

        // The screens the lobby opens come up with what their prefabs hold: the shop on each of its tabs, the costume shop,
        // the inventory, enchant, item mix and key settings, each taken by the player's actions from the lobby.
        [Fact]
        public void LobbyScreensComeUpWithWhatTheirPrefabsHold()
        {
            SignIn();
            var acts = new Host.Actions();
            for (int tab = 0; tab < 8; tab++)
                acts.Add("send UILobbyTop OnClickShop " + tab);
            foreach (string line in new[] { "send UILobbyTop OnClickPrev", "send UILobbyTop OnClickCostumeShop 2", "send UILobbyTop ChangeLobbyState 8",
                "send UILobbyTop ChangeLobbyState 9", "send Singleton OpenUI ITEM_MIX true", "send Singleton OpenUI SETTING true", "send UISetting OnClickInputCustomize" })
                acts.Add(line);
            Assert.True(World.Pump(() => acts.Pending.Count == 0, 300, 1, acts));
            Engine.RunFrames(3);
            Assert.True(UIMng.Inst.GetUI<UICostumeShop>(UIMng.UIID.COSTUME_SHOP).toggles[2].value);
            foreach (UIMng.UIID id in new[] { UIMng.UIID.ENCHANT, UIMng.UIID.ITEM_MIX, UIMng.UIID.INPUT_CUSTOMIZE })
                Assert.True(UIMng.Inst.GetUI(id).gameObject.activeInHierarchy, id.ToString());
            World.NoErrors();
        }
    }
}
