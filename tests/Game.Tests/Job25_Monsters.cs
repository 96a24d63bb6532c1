using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;
using static JalbeRix.Protocol;

namespace Game.Tests
{
    public class Job25_Monsters
    {
        // The book screen as the lobby opens it, and one of its rows (a UIReuseTable cell of the prefab) showing book 1.
        static UIBookInfo BookRow(int book)
        {
            UIMonsterBook screen = UIMng.Inst.OpenUI<UIMonsterBook>(UIMng.UIID.MONSTERBOOK, true, true);
            Engine.RunFrames(2);
            UIBookInfo row = screen.ui_monster_table.GetComponentInChildren<UIBookInfo>(true);
            row.gameObject.SetActive(true);
            row.Set(TableManager.Inst.m_TABLE_BOOK.Find(book));
            Engine.RunFrames(2);
            return row;
        }

        [Fact]
        public void BookRewardIsClaimedOnceAndTheCurrencyUpdates()
        {
            PlayerRecord me = Job11_UIFramework.SignIn(d => { d.nGold = 100; d.nMonsterBook[0] = 2011; d.nMonsterBook[1] = 2021; });
            UIBookInfo row = BookRow(1);
            Job11_UIFramework.Replies();
            Assert.True(row.obj_btn[1].activeSelf);

            row.OnClickBtn();
            Job11_UIFramework.Replies();
            Assert.Equal(106, GameDataMng.Inst.cur_player.gold);
            lock (World.Server.Store.Lock) Assert.Equal(106, me.Data.nGold);
            World.NoErrors();

            // the stand-in refuses a second claim; the refusal leaves the currency alone
            row.OnClickBtn();
            Job11_UIFramework.Replies();
            Assert.Equal(106, GameDataMng.Inst.cur_player.gold);
        }

        // An unfinished set only shows the collect button and sends nothing.
        [Fact]
        public void UnfinishedSetSendsNothing()
        {
            Job11_UIFramework.SignIn(d => { d.nGold = 100; d.nMonsterBook[0] = 2011; });
            UIBookInfo row = BookRow(1);
            Job11_UIFramework.Replies();
            Assert.True(row.obj_btn[0].activeSelf);
            row.OnClickBtn();
            Assert.True(SocketMng.Inst.PacketManager.IsEmptySendPackets());
            Assert.Equal(100, GameDataMng.Inst.cur_player.gold);
        }
    }
}
