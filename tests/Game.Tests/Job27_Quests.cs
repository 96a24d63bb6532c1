using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;
using static JalbeRix.Enum;

namespace Game.Tests
{
    public class Job27_Quests
    {
        static UIMessagebox Shown() => Object.FindObjectsOfType<UIMessagebox>().SingleOrDefault(b => b.gameObject.activeInHierarchy);

        // The daily missions' event page (TABLE_EVENT 2) as its tab makes it: Set asks the server for the quests, and the QUEST
        // reply fills the page's list, whose first row shows the event's quest 20001.
        static UIEventInfo QuestRow()
        {
            UIEvent page = UIMng.InstantiateUI<UIEvent>("UI/Prefab/UI/Event/Event_01.prefab");
            page.gameObject.SetActive(true);
            page.Set(TableManager.Inst.m_Table_Event.Find(2));
            Job11_UIFramework.Replies();
            UIEventInfo[] rows = page.ui_reuse_table.GetComponentsInChildren<UIEventInfo>();
            Assert.Single(rows);
            return rows[0];
        }

        static void DailyQuest(JalbeRix.Struct._USER_DATA d, eQUESTSTATE state)
        {
            d.nGold = 7;
            d.QuestData[0].nQuestID = 20001;
            d.QuestData[0].nState = (int)state;
        }

        [Fact]
        public void QuestRewardIsClaimedOnce()
        {
            PlayerRecord me = Job11_UIFramework.SignIn(d => DailyQuest(d, eQUESTSTATE.QUESTSTATE_REWARD));
            UIEventInfo row = QuestRow();
            Assert.True(row.btn_state[1].activeSelf);

            int code = 0;
            SocketMng.Inst.PacketManager.AddEventOnce(JalbeRix.Protocol._PACKET_SERVER_CLIENT_QUEST_REWARD_ID, o => code = ((JalbeRix.Protocol._PACKET_SERVER_CLIENT_QUEST_REWARD)o).nReturnCode);
            row.OnClickReward();
            Job11_UIFramework.Replies();
            Assert.True(row.btn_state[2].activeSelf, "code " + code + " " + string.Join(",", row.btn_state.Select(b => b.name + ":" + b.activeSelf)) + string.Join("\n", Engine.Errors));
            Assert.False(row.btn_state[1].activeSelf);
            Assert.Equal((int)eQUESTSTATE.QUESTSTATE_COMPLETE, GameDataMng.Inst.cur_player.GetQuestData(eQUESTTYPE.QUESTTYPE_DAILY, 20001).nState);
            // the quest's reward row: 100 gold, on both sides
            Assert.Equal(107, GameDataMng.Inst.cur_player.gold);
            lock (World.Server.Store.Lock) Assert.Equal(107, me.Data.nGold);
            Assert.NotNull(Shown());
            Shown().OnOkClick();
            World.NoErrors();

            // a second claim is refused and changes nothing
            row.OnClickReward();
            Job11_UIFramework.Replies();
            Engine.RunFrames(20);
            Assert.Null(Shown());
            lock (World.Server.Store.Lock)
            {
                Assert.Equal((int)eQUESTSTATE.QUESTSTATE_COMPLETE, me.Data.QuestData[0].nState);
                Assert.Equal(107, me.Data.nGold);
            }
        }

        // At login a new user's attendance board opens over the lobby with a day per attendance quest; the day whose reward
        // is due is claimed as it shows.
        [Fact]
        public void TheAttendanceBoardShowsItsDaysAndClaimsTheDayDue()
        {
            PlayerRecord me = Job11_UIFramework.SignIn(d => { d.QuestData[0].nQuestID = 110001; d.QuestData[0].nState = (int)eQUESTSTATE.QUESTSTATE_REWARD; });
            UIAttendCheckIcon day = null;
            Assert.True(Job11_UIFramework.Pump(() => (day = Object.FindObjectOfType<UIAttendCheckIcon>()) != null, 300));
            Assert.Equal("1", day.txt_attend_day.label_text);
            Assert.True(day.ui_toggle.value);
            Job11_UIFramework.Replies();
            lock (World.Server.Store.Lock) Assert.Equal((int)eQUESTSTATE.QUESTSTATE_COMPLETE, me.Data.QuestData[0].nState);
            World.NoErrors();
        }

        // The quest window, opened by the lobby's mission button, redraws a claimed quest's row at once: its claim button
        // goes off and its completion mark shows.
        [Fact]
        public void AClaimedQuestsRowChangesAtOnce()
        {
            Job11_UIFramework.SignIn(d => DailyQuest(d, eQUESTSTATE.QUESTSTATE_REWARD));
            World.Find<UILobby>().OnClickMission();
            Job11_UIFramework.Replies();
            UIQuestInfo row = Object.FindObjectsOfType<UIQuestInfo>().Single(r => r.tb_quest != null && r.tb_quest.dwID == 20001);
            Assert.True(row.btn_reward.isEnabled);
            Assert.False(row.obj_complete.activeSelf);
            row.OnClickReward();
            Job11_UIFramework.Replies();
            Assert.False(row.btn_reward.isEnabled);
            Assert.True(row.obj_complete.activeSelf);
            World.NoErrors();
        }

        // With an event open in the server's schedule, the lobby shows its entry to the events, and the entry opens the
        // events window with the event in its list.
        [Fact]
        public void TheLobbyShowsTheEventsEntryAndTheWindowListsTheEvent()
        {
            System.DateTime now = System.DateTime.UtcNow;
            Job11_UIFramework.SignIn(d =>
            {
                World.Server.Store.Schedules.Clear();
                World.Server.Store.Schedules.Add(new JsonStruct.EventSchedule { eventid = 2, datestart = now.AddDays(-1).ToString("yyyy-MM-ddTHH:mm:ss"), dateend = now.AddDays(1).ToString("yyyy-MM-ddTHH:mm:ss") });
            });
            UILobby lobby = World.Find<UILobby>();
            Assert.True(Job11_UIFramework.Pump(() => lobby.obj_event.activeSelf));
            lobby.OnClickEvent();
            UIEventPopup popup = null;
            Assert.True(Job11_UIFramework.Pump(() => (popup = UIMng.Inst.GetUI<UIEventPopup>(UIMng.UIID.EVENT_POPUP)) != null && popup.gameObject.activeInHierarchy));
            Assert.Equal(new uint[] { 2 }, popup.tb_sub_events.Select(e => e.dwID));
            UIEventSubTab tab = popup.ui_sub_table.GetComponentsInChildren<UIEventSubTab>().Single();
            Assert.Equal(I2.Loc.ScriptLocalization.Get("Event_Daily_Sub"), tab.ui_up_name.text);
            World.NoErrors();
        }

        // A quest still running cannot be claimed: the server refuses and the row stays as it was.
        [Fact]
        public void UnfinishedQuestIsRefused()
        {
            Job11_UIFramework.SignIn(d => DailyQuest(d, eQUESTSTATE.QUESTSTATE_REGIST));
            UIEventInfo row = QuestRow();
            Assert.True(row.btn_state[0].activeSelf);
            row.OnClickReward();
            Job11_UIFramework.Replies();
            Assert.True(row.btn_state[0].activeSelf);
            Assert.Equal((int)eQUESTSTATE.QUESTSTATE_REGIST, GameDataMng.Inst.cur_player.GetQuestData(eQUESTTYPE.QUESTTYPE_DAILY, 20001).nState);
        }

        // The event list follows the server's schedule: an event counts only while now lies between its start and end.
        [Theory]
        [InlineData(-1, 1, true)]
        [InlineData(-2, -1, false)]
        [InlineData(1, 2, false)]
        public void EventListFollowsTheSchedule(int startDays, int endDays, bool open)
        {
            Job11_UIFramework.SignIn();
            System.DateTime now = System.DateTime.UtcNow;
            lock (World.Server.Store.Lock)
            {
                World.Server.Store.Schedules.Clear();
                World.Server.Store.Schedules.Add(new JsonStruct.EventSchedule { eventid = 1, datestart = now.AddDays(startDays).ToString("yyyy-MM-ddTHH:mm:ss"), dateend = now.AddDays(endDays).ToString("yyyy-MM-ddTHH:mm:ss") });
            }
            bool done = false;
            GameDataMng.Inst.mEventScheduleMng.RequestEventSchedule(() => done = true);
            Assert.True(Job11_UIFramework.Pump(() => done));
            Assert.True(GameDataMng.Inst.mEventScheduleMng.m_EventScheduleList.ContainsKey(1));
            Assert.Equal(open, UIEventPopup.IsExistEvent());
        }

        // The lobby's hot-time icons show the event that the server's EVENT_TIME reply names.
        [Fact]
        public void HotTimeShowsTheServersEvent()
        {
            lock (World.Server.Store.Lock) World.Server.Store.EventTime = eEVENTTIME.EVENT_GOLD;
            try
            {
                Job11_UIFramework.SignIn();
                UIHotTime hot = UIMng.Inst.GetUI<UILobby>(UIMng.UIID.LOBBY).GetComponentInChildren<UIHotTime>();
                Assert.True(Job11_UIFramework.Pump(() => !hot.icon_hot_time_exp_add.gameObject.activeSelf));
                Assert.True(hot.icon_hot_time_gold.gameObject.activeSelf);
            }
            finally
            {
                lock (World.Server.Store.Lock) World.Server.Store.EventTime = eEVENTTIME.EVENT_NONE;
            }
        }
    }
}
