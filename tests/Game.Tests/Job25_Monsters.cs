using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class Job25_Monsters
    {
        // The book screen as its lobby button opens it; the server's book lists fill its list, whose first row shows book 1
        // (category 1's only set).
        static UIBookInfo BookRow(out UIMonsterBook screen)
        {
            screen = UIMng.Inst.OpenUI<UIMonsterBook>(UIMng.UIID.MONSTERBOOK, true, true);
            Job11_UIFramework.Replies();
            Engine.RunFrames(3);
            UIBookInfo[] rows = screen.ui_monster_table.GetComponentsInChildren<UIBookInfo>();
            Assert.Single(rows);
            return rows[0];
        }

        [Fact]
        public void BookRewardIsClaimedOnceAndTheCurrencyUpdates()
        {
            PlayerRecord me = Job11_UIFramework.SignIn(d => { d.nGold = 100; d.nMonsterBook[0] = 2011; d.nMonsterBook[1] = 2021; });
            UIBookInfo row = BookRow(out UIMonsterBook screen);
            Assert.True(row.obj_btn[1].activeSelf);

            row.OnClickBtn();
            Job11_UIFramework.Replies();
            Engine.RunFrames(3);
            Assert.Equal(106, GameDataMng.Inst.cur_player.gold);
            lock (World.Server.Store.Lock)
            {
                Assert.Equal(106, me.Data.nGold);
                Assert.Contains(1, me.Data.nBookReward);
            }
            // the row shows the set complete, and the book's popup is up
            Assert.True(row.obj_btn[2].activeSelf);
            Assert.False(row.obj_btn[1].activeSelf);
            Assert.True(screen.ui_book_popups[0].gameObject.activeSelf);
            World.NoErrors();

            // a claimed set sends nothing again
            row.OnClickBtn();
            Assert.True(SocketMng.Inst.PacketManager.IsEmptySendPackets());
            Assert.Equal(106, GameDataMng.Inst.cur_player.gold);
        }

        // "All rewards" claims every finished set of the open book at once.
        [Fact]
        public void AllRewardsClaimsTheFinishedSets()
        {
            PlayerRecord me = Job11_UIFramework.SignIn(d => { d.nGold = 100; d.nMonsterBook[0] = 2011; d.nMonsterBook[1] = 2021; });
            UIBookInfo row = BookRow(out UIMonsterBook screen);
            screen.OnClickAllReward();
            Job11_UIFramework.Replies();
            Engine.RunFrames(3);
            Assert.Equal(106, GameDataMng.Inst.cur_player.gold);
            lock (World.Server.Store.Lock) Assert.Equal(106, me.Data.nGold);
            Assert.True(row.obj_btn[2].activeSelf);
            World.NoErrors();
        }

        // An unfinished set only shows the collect button and sends nothing.
        [Fact]
        public void UnfinishedSetSendsNothing()
        {
            Job11_UIFramework.SignIn(d => { d.nGold = 100; d.nMonsterBook[0] = 2011; });
            UIBookInfo row = BookRow(out UIMonsterBook screen);
            Assert.True(row.obj_btn[0].activeSelf);
            row.OnClickBtn();
            Assert.True(SocketMng.Inst.PacketManager.IsEmptySendPackets());
            Assert.Equal(100, GameDataMng.Inst.cur_player.gold);
        }
    }
}
