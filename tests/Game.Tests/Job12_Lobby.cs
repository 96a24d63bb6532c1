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

        static UILobbyTop LobbyTop()
        {
            UILobbyTop top = null;
            Assert.True(Job10_PlayerData.Pump(() => (top = SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP)) != null));
            return top;
        }

        // The top bar's guild tab opens the guild screen, whose search button opens the guild list; going back closes it.
        [Fact]
        public void TheGuildTabOpensTheGuildScreen()
        {
            Job10_PlayerData.LogIn();
            UILobbyTop top = LobbyTop();
            top.ChangeLobbyState(UILobbyTop.LOBBY_STATE.GUILD);
            Engine.Step();
            Assert.True(Shown(UIMng.UIID.GUILD));
            SingletonBase<UIMng>.Inst.GetUI<UIGuild>(UIMng.UIID.GUILD).OnClickSearch();
            Engine.Step();
            Assert.True(Shown(UIMng.UIID.GUILD_SEARCH));
            top.OnClickPrev();
            Engine.Step();
            Assert.False(Shown(UIMng.UIID.GUILD));
            World.NoErrors();
        }

        // A player whose gold lies in a slide popup's range (TABLE_SLIDE_POPUP) sees it slide in over the lobby.
        [Fact]
        public void ASlidePopupShowsInTheLobby()
        {
            Job10_PlayerData.LogIn(r => r.Data.nGold = 5000);
            LobbyTop();
            UISliderPopup popup = World.Find<UISliderPopup>();
            Assert.NotNull(popup);
            Assert.True(popup.gameObject.activeInHierarchy);
            Assert.Equal(1u, popup.GetPopupIndex());
        }

        // A time compensation's reward is given once: the lobby's compensation panel shows its wait (an hour, its
        // TABLE_TIME_COMPENSATION row's 60 minutes), claims the reward and disables its button, and a second claim is refused.
        [Fact]
        public void ATimeCompensationIsGivenOnce()
        {
            GameServer.PlayerRecord p = Job10_PlayerData.LogIn(r => r.Data.nTimeCompensationTime = 1);
            LobbyTop();
            UITimeCompensation panel = World.Find<UILobby>().ui_time_compensation;
            Assert.Equal("01:00:00", panel.ui_time.text);
            panel.OnRewardFirst();
            Assert.True(Job10_PlayerData.Pump(() => GameDataMng.Inst.cur_player.user_data.nCompensation[0] == 1));
            Assert.False(panel.ui_buttons[0].isEnabled);
            Assert.True(panel.ui_buttons[1].isEnabled);
            lock (World.Server.Store.Lock)
                Assert.Equal(1, p.Data.MaterialData.Single(m => m.nItemID == 9302).nCount);

            int? code = null;
            PacketManager packets = SocketMng.Inst.PacketManager;
            packets.AddEventOnce(JalbeRix.Protocol._PACKET_SERVER_CLIENT_TIME_COMPENSATION_REQUEST_ID, o => (int)(code = ((JalbeRix.Protocol._PACKET_SERVER_CLIENT_TIME_COMPENSATION_REQUEST)o).nReturnCode));
            packets.Send_TimeCompensation(1);
            Assert.True(Job10_PlayerData.Pump(() => code != null));
            Assert.True(code < 0);
            lock (World.Server.Store.Lock)
                Assert.Equal(1, p.Data.MaterialData.Single(m => m.nItemID == 9302).nCount);
            World.NoErrors();
        }

        // The waiting-room shop uses one of each chosen item a start: the count that GAME_START sends.
        [Fact]
        public void TheGameItemShopUsesOneOfEachChosenItem()
        {
            Job10_PlayerData.LogIn();
            GameDataMng.Inst.stage_table_index = 100101;
            int[] rates = null, shop_ids = null, counts = null;
            UIGameItemShop.GetShopItemIndexs(ref rates, ref shop_ids, ref counts);
            Assert.Equal(new[] { 303, 303, 303 }, shop_ids);
            Assert.Equal(new[] { 1, 1, 1 }, counts);
        }
    }
}
