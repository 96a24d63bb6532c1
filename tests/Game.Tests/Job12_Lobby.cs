using System;
using System.Linq;
using System.Threading;
using GameServer;
using UnityEngine;
using Xunit;
using static JalbeRix.Enum;

namespace Game.Tests
{
    public class Job12_Lobby
    {
        static bool Run(Host.Actions actions, Func<bool> done, int frames = 4000) => World.Pump(done, frames, 1, actions);

        static bool Shown(UIMng.UIID id)
        {
            UIBase ui = SingletonBase<UIMng>.Inst.GetUI<UIBase>(id);
            return ui != null && ui.gameObject.activeInHierarchy;
        }

        // The whole start for a new player (its device account, a nickname, a first character made in the tutorial): the
        // tutorial's creator goes on to UIMng.LoadLobby, which loads the Lobby scene and opens the lobby's screens; a
        // top-bar state opens its screen, and the back button closes it again.
        [Fact]
        public void AfterLoginTheLobbyOpensAndATopBarStateOpensItsScreen()
        {
            World.Fresh();
            UnityEngine.Object.DestroyImmediate(TableManager.Inst); // a new run starts with no tables loaded
            Store store = World.Server.Store;
            string prefix = (int)eAUTHTYPE.AUTHTYPE_DEVICE + ":";
            lock (store.Lock)
                foreach (PlayerRecord p in store.Players.Values.Where(p => p.Accounts.Any(a => a.StartsWith(prefix))).ToList())
                    store.Players.Remove(p.Id);
            string nick = "L" + Environment.TickCount % 1000000;
            Host.Boot.Start();
            var acts = new Host.Actions();
            foreach (string l in new[] { "send m_EndUserNotice OnOK", "toggle m_License[0] true", "toggle m_License[1] true",
                "send m_EndUserLicense OnOK", "wait m_Android", "send Login OnClickPhoneDevice", "send UIMessagebox OnOkClick",
                "input txt_input_value " + nick, "send UIMessageboxInputText OnOkClick",
                "wait UIGameTop", "send Singleton LoadCharacterCreatorUI 0", "send UITutorialCharacterCreator OnClickBtnCreate",
                "send UITutorialCharacterCreator OnClickBtnCancel", "wait UILobbyTop" })
                acts.Add(l);
            Assert.True(Run(acts, () => acts.Pending.Count == 0), Application.loadedLevelName + " " + string.Join("\n", Engine.Errors));
            Assert.Equal("Lobby", Application.loadedLevelName);
            Assert.Equal(SocketMng.BehaviorState.GameProcess, SocketMng.Get.behaviorState);
            Assert.True(Shown(UIMng.UIID.LOBBY) && Shown(UIMng.UIID.LOBBY_TOP) && Shown(UIMng.UIID.LOBBY_CHARACTER));
            // the loading screen that loaded the lobby goes once the lobby's screens are up
            Assert.True(Run(acts, () => World.Find<UILoadingProgress>() == null, 600));
            Assert.False(SingletonBase<UILoading>.Inst.is_loading);
            UILobbyTop top = World.Find<UILobbyTop>();
            Assert.Contains(top.GetComponentsInChildren<UILabel>(), l => l.text == nick);
            // the player's first character stands in the lobby
            Assert.NotNull(World.Find<UILobbyCharacter>().characters[0]);

            UILobbyTop.OnClickLobbyTopUI(UILobbyTop.LOBBY_STATE.INVENTORY);
            Engine.Step();
            Assert.True(Shown(UIMng.UIID.INVENTORY));
            Assert.True(top.IsLobbyStateNext(UILobbyTop.LOBBY_STATE.INVENTORY));
            top.OnClickPrev();
            Engine.Step();
            Assert.False(Shown(UIMng.UIID.INVENTORY));
            Assert.True(top.IsLobbyStateNext(UILobbyTop.LOBBY_STATE.LOBBY));
            World.NoErrors();
        }
    }
}
