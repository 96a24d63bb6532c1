using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Shared by the stage jobs (13-18): a player signed in to the server stand-in, as the program reaches it after Patch.
    internal static class StagePlay
    {
        public static bool Wait(Func<bool> done, int frames = 600) => World.Pump(done, frames, 2);

        // Tables as Patch loads them, then the game socket's login with a registered player (one avatar, `tickets` tickets).
        // A start whose socket stays connecting is begun again.
        public static GameServer.PlayerRecord Login(int tickets = 5, Action<JalbeRix.Struct._USER_DATA> more = null)
        {
            for (int attempt = 0; ; attempt++)
            {
                GameServer.PlayerRecord p = TryLogin(tickets, more);
                if (p != null || attempt == 3) { Assert.NotNull(p); return p; }
            }
        }

        static GameServer.PlayerRecord TryLogin(int tickets, Action<JalbeRix.Struct._USER_DATA> more)
        {
            World.StoreCatalogue(World.Fresh());
            typeof(PatchManager).GetField("ActiveState", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, true);
            CacheEntry.SetupIgnoreFiles(new System.Collections.Generic.List<string>());
            CacheEntry.SetupIgnoreAssets(new System.Collections.Generic.List<string>());
            SocketMng socket = SingletonBase<SocketMng>.Inst;
            // The tables stay open for the run once loaded.
            if (!TableManager.Inst.IsOpen())
            {
                bool loaded = false;
                TableManager.Inst.SetupPreLoadTables();
                TableManager.Inst.ThreadOpen(socket, "Table", p => { }, () => loaded = true);
                Assert.True(Wait(() => { TableManager.Inst.Update(); return loaded; }));
            }
            int rc;
            GameServer.PlayerRecord p = World.Server.Store.Register("1:" + Guid.NewGuid().ToString("N"), "tc" + Guid.NewGuid().ToString("N").Substring(0, 10), out rc);
            JalbeRix.Struct._USER_DATA d = p.Data;
            d.AvatarData[0].nSerial = 1;
            d.AvatarData[0].nAvatarID = 101;
            d.AvatarData[0].nLevel = 1;
            d.TeamData[0].nAvatar = 1;
            d.nTicket = tickets;
            d.nTicketMax = 10;
            d.nGold = 1000;
            // Past the intro: character made and registered.
            d.nTutorial[(int)TutorialMng.eTUTORIAL.CHARACTER_CREATE] = 1;
            d.nTutorial[(int)TutorialMng.eTUTORIAL.CHARACTER_REGIST] = 1;
            if (more != null)
                more(d);
            JsProtocol.url = "http://127.0.0.1:" + World.Server.WebPort;
            SocketMng.SetServerEndPoint(SocketMng.Server.Game, new EndPoint("127.0.0.1", World.Server.GamePort));
            SingletonBase<GameDataMng>.Inst.my_player_id = p.Id;
            socket.behaviorState = SocketMng.BehaviorState.OpenGame;
            if (!Wait(() => socket.State == SocketMng.SocketState.Connected, 300))
                return null;
            Assert.True(Wait(() => socket.behaviorState == SocketMng.BehaviorState.GameProcess, 1200), "state " + socket.behaviorState + " " + string.Join("\n", Engine.Errors));
            return p;
        }

        // The lobby's stage tab: the stage list, on the zone of the first stage (100101: 1 ticket, leader 1).
        public static UINewStageList StageList()
        {
            Assert.True(Wait(() => SingletonBase<UIMng>.Inst.IsOpenUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP)));
            UILobbyTop.OnClickLobbyTopUI(UILobbyTop.LOBBY_STATE.STAGE_LIST);
            UINewStageList list = SingletonBase<UIMng>.Inst.GetUI<UINewStageList>(UIMng.UIID.STAGE_LIST);
            Assert.True(list != null && list.gameObject.activeInHierarchy);
            Assert.Equal(100101, list.ui_stage_info.stage_table_index);
            return list;
        }

        // Signs in and starts the first stage through the stage list's fast start, as Job13 shows, until the stage is up (its
        // loading over, its first sub-stage in place) and the player has control.
        public static GameServer.PlayerRecord StartStage(Action<JalbeRix.Struct._USER_DATA> more = null)
        {
            GameServer.PlayerRecord p = Login(5, more);
            StageList().ui_stage_info.OnClickFastStart();
            UITicketUse ticket = null;
            Assert.True(Wait(() => (ticket = SingletonBase<UIMng>.Inst.GetUI<UITicketUse>(UIMng.UIID.TICKET_USE)) != null && ticket.gameObject.activeInHierarchy));
            ticket.OnTweenEnd();
            StageMng stage = SingletonBase<StageMng>.Inst;
            Assert.True(Wait(() => Application.loadedLevelName == "Stage_01" && SingletonBase<GameDataMng>.Inst.is_game_start && !stage.is_loading
                && stage.GetCurSubStage() != null && stage.GetCurSubStage().gameObject != null, 900));
            // The start banner ends and play starts: the player's control, the stage's timer and the skills' warm-up.
            PlayerControllerMng controllers = SingletonBase<PlayerControllerMng>.Inst;
            Assert.True(Wait(() => controllers.info != null && controllers.info.is_start_control, 300));
            return p;
        }
    }

    public class Job13_StageStart
    {
        static UINewStageInfo StageInfo()
        {
            return StagePlay.StageList().ui_stage_info;
        }

        [Fact]
        public void FastStartSendsGameStartAndItsReplyLoadsTheStage()
        {
            GameServer.PlayerRecord player = StagePlay.Login(5);
            StageInfo().OnClickFastStart();
            // The ticket popup shows the cost; its tween calls OnTweenEnd when it ends, and closing it loads the stage.
            UITicketUse ticket = null;
            Assert.True(StagePlay.Wait(() => (ticket = SingletonBase<UIMng>.Inst.GetUI<UITicketUse>(UIMng.UIID.TICKET_USE)) != null && ticket.gameObject.activeInHierarchy));
            Assert.Equal("x1", ticket.txt_ticket_count.text);
            Assert.Equal(100101, player.StageId);
            GameDataMng data = SingletonBase<GameDataMng>.Inst;
            Assert.Equal(player.PlayKey, (uint)data.dwPlayKey);
            // The reply's balance: one of the five tickets is used.
            Assert.Equal(4, data.cur_player.user_data.nTicket);
            Assert.Equal(4, player.Data.nTicket);
            ticket.OnTweenEnd();
            // The scene loads, then UILoading calls StageMng.LoadStageAfter.
            Assert.True(StagePlay.Wait(() => Application.loadedLevelName == "Stage_01" && data.is_game_start, 900), "level " + Application.loadedLevelName + " " + string.Join("\n", Engine.Errors));
            Assert.Equal(100101u, (uint)data.stage_table_index);
            Assert.Equal(GameDataMng.GAME_STATE.STAGE, GameDataMng.game_state);
            World.NoErrors();
        }

        [Fact]
        public void TooFewTicketsIsRefusedWithoutARequest()
        {
            GameServer.PlayerRecord player = StagePlay.Login(0);
            StageInfo().OnClickFastStart();
            StagePlay.Wait(() => false, 60);
            Assert.Equal(0, player.StageId);
            Assert.Null(SingletonBase<UIMng>.Inst.GetUI<UITicketUse>(UIMng.UIID.TICKET_USE));
            Assert.True(SingletonBase<UIMessageboxMng>.Inst.IsOpen());
            Assert.Contains(I2.Loc.ScriptLocalization.Get("NotEnoughTicket"), World.Find<UIMessagebox>().m_txt_Msg.text);
            Assert.Equal("Lobby", Application.loadedLevelName);
        }

        // The zone's buttons show its two stages; the second opens once the first is cleared, and a button selects its stage.
        [Fact]
        public void TheZoneButtonsOpenInOrderAndSelectTheirStage()
        {
            StagePlay.Login(5);
            UINewStageList list = StagePlay.StageList();
            UINewStageButton[] buttons = list.ui_stage_button_list.ui_StageButton;
            Assert.Equal(new[] { true, true, false }, buttons.Take(3).Select(b => b.gameObject.activeSelf));
            Assert.True(buttons[0].type_open.activeSelf);
            Assert.False(buttons[1].type_open.activeSelf);
            Assert.True(buttons[1].type_close.activeSelf);
            list.OnClickStage(1);
            Assert.Equal(100102, list.ui_stage_info.stage_table_index);
        }

        // The lobby's day-stage tab: a card a day, showing the day's third stage (difficulty 3) of the first grade.
        [Fact]
        public void TheDayStageTabListsEachDaysStage()
        {
            StagePlay.Login(5);
            Assert.True(StagePlay.Wait(() => SingletonBase<UIMng>.Inst.IsOpenUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP)));
            UILobbyTop.OnClickLobbyTopUI(UILobbyTop.LOBBY_STATE.DAY_STAGE_LIST);
            UIDayStageList list = SingletonBase<UIMng>.Inst.GetUI<UIDayStageList>(UIMng.UIID.DAY_STAGE_LIST);
            Assert.True(list.gameObject.activeInHierarchy);
            UIDayStageInfo[] days = list.table.GetComponentsInChildren<UIDayStageInfo>(true);
            Assert.Equal(list.max_days, days.Length);
            Assert.Equal(1200103u, days[0].stage_table_index);
            Assert.Equal(0u, days[1].stage_table_index);
            // The server's schedule for the day's stage (open all day) reaches its card: its lock goes.
            Assert.True(StagePlay.Wait(() => days[0].ui_limit.schedule_index == 1200103 && !days[0].ui_limit.gameObject.activeSelf, 300));
            World.NoErrors();
        }

        // A sweep of a cleared stage takes, per run, its ticket and its clear ticket (material 9001) and gives the stage's
        // 100 gold and 50 exp.
        [Fact]
        public void ASweepTakesTicketsAndClearTicketsAndGivesTheRewards()
        {
            GameServer.PlayerRecord player = StagePlay.Login(5, d =>
            {
                d.AvatarData[0].StageData[0].nStageID = 100101;
                d.AvatarData[0].StageData[0].nClearCount = 1;
                d.MaterialData[0].nItemID = 9001;
                d.MaterialData[0].nCount = 3;
            });
            StageInfo().OnClickInstantStageClear();
            UIInstantStageClear sweep = SingletonBase<UIMng>.Inst.GetUI<UIInstantStageClear>(UIMng.UIID.INSTANT_STAGE_CLEAR);
            Assert.True(sweep.gameObject.activeInHierarchy);
            sweep.OnClickStart();
            UIInstantStageClearResult result = null;
            Assert.True(StagePlay.Wait(() => (result = SingletonBase<UIMng>.Inst.GetUI<UIInstantStageClearResult>(UIMng.UIID.INSTANT_STAGE_CLEAR_RESULT)) != null && result.gameObject.activeInHierarchy, 300));
            // Three runs: the three clear tickets and three of the five tickets.
            Assert.Equal(2, player.Data.nTicket);
            Assert.Equal(0, player.Data.MaterialData[0].nCount);
            Assert.Equal(1300, player.Data.nGold);
            Assert.Equal(150, player.Data.AvatarData[0].nExp);
            GameDataMng data = SingletonBase<GameDataMng>.Inst;
            Assert.Equal(2, data.cur_player.ticket);
            Assert.Equal(1300, data.cur_player.gold);
            Assert.Equal(0, (int)TableManager.Inst.m_TABLE_STAGE.Find(100101).GetCurClearTicketCount());
            World.NoErrors();
        }

        // A stage that costs no tickets (1000101) can be swept with no tickets left: three clear tickets allow three runs.
        [Fact]
        public void ASweepOfAStageWithoutTicketCostIsLimitedByClearTicketsOnly()
        {
            StagePlay.Login(0, d => { d.MaterialData[0].nItemID = 9001; d.MaterialData[0].nCount = 3; });
            UIInstantStageClear sweep = SingletonBase<UIMng>.Inst.OpenUI<UIInstantStageClear>(UIMng.UIID.INSTANT_STAGE_CLEAR, false, true);
            sweep.Set(1000101);
            Assert.Equal("3", sweep.txt_count_possible.text);
        }

        // The stage's ranking lists the players' best clear times, fastest first, one row each.
        [Fact]
        public void TheStageRankingListsTheClears()
        {
            Action<JalbeRix.Struct._USER_DATA, int> cleared = (d, seconds) =>
            {
                d.AvatarData[0].StageData[0].nStageID = 100101;
                d.AvatarData[0].StageData[0].nClearCount = 1;
                d.AvatarData[0].StageData[0].nClearTime = seconds;
            };
            GameServer.PlayerRecord me = StagePlay.Login(5, d => cleared(d, 2));
            GameServer.PlayerRecord faster = World.Server.Store.Register("1:" + Guid.NewGuid().ToString("N"), "tf" + Guid.NewGuid().ToString("N").Substring(0, 10), out int rc);
            lock (World.Server.Store.Lock)
            {
                faster.Data.AvatarData[0].nSerial = 1;
                faster.Data.AvatarData[0].nAvatarID = 101;
                cleared(faster.Data, 1);
            }
            StageInfo().OnClickRank();
            UIStageRank rank = null;
            Assert.True(StagePlay.Wait(() => (rank = SingletonBase<UIMng>.Inst.GetUI<UIStageRank>(UIMng.UIID.STAGE_RANK)) != null && rank.gameObject.activeInHierarchy, 300));
            Assert.Equal(new[] { faster.Nickname, me.Nickname }, rank.ui_rank_infos.Take(2).Select(r => r.txt_name.text));
            Assert.Equal("2s", rank.ui_rank_infos[1].txt_clear_time.label_text);
            World.NoErrors();
        }
    }
}
