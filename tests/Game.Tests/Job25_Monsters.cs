using System.Linq;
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

        // Combine 1 (TABLE_COMBINE: a wolf 2011 and a grade-1 monster, 500 gold, make a sprite 2021), the player's offer with
        // three repeats: each slot's button lists the monsters that fit it and a tap puts one in; OK to the confirmation sends
        // the two, and the reply takes them and the gold, gives the sprite and shows the repeats left.
        [Fact]
        public void AMonsterCombineTakesItsMonstersAndGivesItsOwn()
        {
            PlayerRecord me = Job11_UIFramework.SignIn(d =>
            {
                d.nGold = 1000;
                d.nCombineList[0] = 1;
                d.nCombine[0] = 3;
                d.MonsterData[0].nSerial = 901; d.MonsterData[0].nMonsterID = 2011; d.MonsterData[0].nLevel = 1;
                d.MonsterData[1].nSerial = 902; d.MonsterData[1].nMonsterID = 2021; d.MonsterData[1].nLevel = 1;
            });
            UIMix mix = UIMng.Inst.OpenUI<UIMix>(UIMng.UIID.MONSTER_MIX, true, true);
            Engine.RunFrames(2);
            Assert.Equal("3", mix.slot_list[0].txt_remain_count.text);
            foreach (System.Action slot in new System.Action[] { mix.OnClickSlot_01, mix.OnClickSlot_02 })
            {
                slot();
                UIItem cell = null;
                Assert.True(Job11_UIFramework.Pump(() => (cell = mix.ui_table_monsters.GetComponentInChildren<UIItem>()) != null, 60));
                Assert.Single(mix.ui_table_monsters.GetComponentsInChildren<UIItem>());
                cell.OnClick();
            }
            Assert.Equal(901, mix.slot_list[0].slots[1].ui_item.item.monster_data.nSerial);
            Assert.Equal(902, mix.slot_list[0].slots[2].ui_item.item.monster_data.nSerial);

            mix.OnClickCombine();
            Engine.RunFrames(2);
            Object.FindObjectsOfType<UIMessagebox>().Single(b => b.gameObject.activeInHierarchy).OnOkClick();
            Job11_UIFramework.Replies();
            int made;
            lock (World.Server.Store.Lock)
            {
                Assert.Equal(500, me.Data.nGold);
                Assert.Equal(2, me.Data.nCombine[0]);
                made = me.Data.MonsterData.Single(m => m.nSerial != 0).nSerial;
                Assert.Equal(2021, me.Data.MonsterData.Single(m => m.nSerial != 0).nMonsterID);
            }
            uint pid = (uint)GameDataMng.Inst.cur_player_id;
            Assert.Null(ItemMng.Inst.GetMonster(pid, 901));
            Assert.Null(ItemMng.Inst.GetMonster(pid, 902));
            Assert.Equal(2021, ItemMng.Inst.GetMonster(pid, made).monster_data.nMonsterID);
            Assert.Equal(500, GameDataMng.Inst.cur_player.gold);
            Assert.Equal("2", mix.slot_list[0].txt_remain_count.text);
            World.NoErrors();
        }

        // A monster put in a slot of the first of two offers, then the second offer's tab: the offer left is emptied, its monster out
        // of the slot, so that it is free to be put in again.
        [Fact]
        public void ChangingTheOfferEmptiesTheSlotsOfTheOneLeft()
        {
            Job11_UIFramework.SignIn(d =>
            {
                d.nCombineList[0] = d.nCombineList[1] = 1;
                d.MonsterData[0].nSerial = 901; d.MonsterData[0].nMonsterID = 2011; d.MonsterData[0].nLevel = 1;
            });
            UIMix mix = UIMng.Inst.OpenUI<UIMix>(UIMng.UIID.MONSTER_MIX, true, true);
            Engine.RunFrames(2);
            mix.OnClickSlot_01();
            UIItem cell = null;
            Assert.True(Job11_UIFramework.Pump(() => (cell = mix.ui_table_monsters.GetComponentInChildren<UIItem>()) != null, 60));
            cell.OnClick();
            Assert.Same(cell, mix.slot_list[0].slots[1].ui_item);
            Assert.NotNull(cell.transform.parent);

            mix.toggle_tab.ui_toggle[0].value = false;
            mix.toggle_tab.ui_toggle[1].value = true;
            mix.OnToggleChange();
            Assert.Null(cell.transform.parent);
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
