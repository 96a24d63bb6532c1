using System.Collections.Generic;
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

        // An event page's quest row as its UIReuseTable fills it: the page (as the event tab instantiates it), its quest
        // list, then the row's index.
        static UIEventInfo QuestRow(uint quest)
        {
            UIEvent page = Util.InstantiateComponent<UIEvent>("UI/Prefab/" + TableManager.Inst.m_Table_Event.Find(1).szSubPath + ".prefab");
            UIEventInfo row = page.ui_reuse_table.GetComponentInChildren<UIEventInfo>(true);
            row.gameObject.SetActive(true);
            page.tb_quests.Add(TableManager.Inst.m_TABLE_QUEST.Find(quest));
            row.UpdateReuseItem(new List<object> { page.ui_reuse_table, 0, true });
            return row;
        }

        [Fact]
        public void QuestRewardIsClaimedOnce()
        {
            PlayerRecord me = Job11_UIFramework.SignIn(d => { d.nGold = 7; d.QuestData[0].nQuestID = 20001; d.QuestData[0].nState = (int)eQUESTSTATE.QUESTSTATE_REWARD; });
            UIEventInfo row = QuestRow(20001);
            Assert.True(row.btn_state[1].activeSelf);

            row.OnClickReward();
            Job11_UIFramework.Replies();
            Assert.True(row.btn_state[2].activeSelf);
            Assert.False(row.btn_state[1].activeSelf);
            Assert.Equal((int)eQUESTSTATE.QUESTSTATE_COMPLETE, GameDataMng.Inst.cur_player.GetQuestData(eQUESTTYPE.QUESTTYPE_DAILY, 20001).nState);
            // the quest's reward row: 100 gold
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
            lock (World.Server.Store.Lock) Assert.Equal((int)eQUESTSTATE.QUESTSTATE_COMPLETE, me.Data.QuestData[0].nState);
            Assert.Equal(107, GameDataMng.Inst.cur_player.gold);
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

        // A quest still running cannot be claimed: the server refuses and the row stays as it was.
        [Fact]
        public void UnfinishedQuestIsRefused()
        {
            Job11_UIFramework.SignIn(d => { d.QuestData[0].nQuestID = 20001; d.QuestData[0].nState = (int)eQUESTSTATE.QUESTSTATE_REGIST; });
            UIEventInfo row = QuestRow(20001);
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

        // The lobby's hot-time icons (a prefab's UIHotTime) show the event that the server's EVENT_TIME reply names.
        [Fact]
        public void HotTimeShowsTheServersEvent()
        {
            Job11_UIFramework.SignIn();
            lock (World.Server.Store.Lock) World.Server.Store.EventTime = eEVENTTIME.EVENT_GOLD;
            var go = new GameObject("hot_time");
            go.SetActive(false);
            UIHotTime hot = go.AddComponent<UIHotTime>();
            hot.icon_hot_time_gold = new GameObject("gold").AddComponent<UIIcon>();
            hot.icon_hot_time_exp_add = new GameObject("exp").AddComponent<UIIcon>();
            go.SetActive(true);
            Assert.True(Job11_UIFramework.Pump(() => !hot.icon_hot_time_exp_add.gameObject.activeSelf));
            Assert.True(hot.icon_hot_time_gold.gameObject.activeSelf);
            lock (World.Server.Store.Lock) World.Server.Store.EventTime = eEVENTTIME.EVENT_NONE;
        }
    }
}
