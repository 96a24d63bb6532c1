using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;
using static JalbeRix.Enum;
using static JalbeRix.Protocol;

namespace Game.Tests
{
    public class Job23_Shop
    {
        static UIMessagebox Shown() => Object.FindObjectsOfType<UIMessagebox>().SingleOrDefault(b => b.gameObject.activeInHierarchy);

        // The shop as the lobby's shop button opens it on a tab, and its row for a shop id of the shipped table.
        static UIShopItem Row(int tab, uint shopId)
        {
            UIMng.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP).OnClickShop(tab);
            Engine.RunFrames(3);
            return Object.FindObjectsOfType<UIShopItem>().Single(i => i.GetTableShop().dwShopID == shopId);
        }

        static int Blades() => SingletonBase<ItemMng>.Inst.items[(uint)GameDataMng.Inst.cur_player_id].Values.Count(i => i.item_data.nItemID == 10001);

        [Fact]
        public void BuyingWithGoldTakesThePriceAndTheGoodsArrive()
        {
            PlayerRecord me = Job11_UIFramework.SignIn(d => d.nGold = 2500);
            UIShopItem blade = Row(2, 301);
            Assert.True(blade.gameObject.activeInHierarchy);
            Assert.True(blade.itemValueType[1].gameObject.activeSelf);

            for (int bought = 1; bought <= 2; bought++)
            {
                blade.OnBuyItem();
                Engine.RunFrames(2);
                Shown().OnOkClick();
                Job11_UIFramework.Replies();
                Assert.Equal(2500 - 1000 * bought, GameDataMng.Inst.cur_player.gold);
                Assert.Equal(bought, Blades());
            }
            lock (World.Server.Store.Lock)
            {
                Assert.Equal(500, me.Data.nGold);
                Assert.Equal(2, me.Data.ItemData.Count(i => i.nSerial != 0 && i.nItemID == 10001));
            }
            World.NoErrors();
        }

        // Each of the shop's eight tabs (the VIP shop's group last) and each of the costume shop's three lists the shipped rows
        // of its group: the costume shop's sell costumes for gems.
        [Fact]
        public void EachShopTabAndEachCostumeShopTabListsItsRows()
        {
            Job11_UIFramework.SignIn();
            UILobbyTop top = UIMng.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
            for (int tab = 0; tab < 8; tab++)
            {
                top.OnClickShop(tab);
                Engine.RunFrames(3);
                Assert.NotEmpty(UIMng.Inst.GetUI<UIShop>(UIMng.UIID.SHOP).tables[tab].GetComponentsInChildren<UIShopItem>());
            }
            Assert.Equal((uint)UIVIPShop.VIP_SHOP_GROUP, UIMng.Inst.GetUI<UIShop>(UIMng.UIID.SHOP).tables[7].GetComponentInChildren<UIShopItem>().GetTableShop().dwShopGroup);
            for (int tab = 0; tab < 3; tab++)
            {
                top.OnClickCostumeShop(tab);
                Engine.RunFrames(3);
                UIShopItem[] rows = UIMng.Inst.GetUI<UICostumeShop>(UIMng.UIID.COSTUME_SHOP).tables[tab].GetComponentsInChildren<UIShopItem>();
                Assert.NotEmpty(rows);
                Assert.All(rows, r => Assert.Equal((uint)_TABLE_ITEM.ITEM_TYPE.COSTUME, TableManager.Inst.m_TABLE_ITEM.Find(r.GetTableShop().dwBuyValue).dwItemType));
                Assert.All(rows, r => Assert.Equal(1u, r.GetTableShop().dwPriceType));
            }
            World.NoErrors();
        }

        // Too little gold: the shop says so and sends nothing.
        [Fact]
        public void TooLittleGoldSendsNothing()
        {
            Job11_UIFramework.SignIn(d => d.nGold = 999);
            Row(2, 301).OnBuyItem();
            Engine.RunFrames(2);
            Assert.NotNull(Shown());
            Shown().OnOkClick();
            Engine.RunFrames(20);
            Assert.True(SocketMng.Inst.PacketManager.IsEmptySendPackets());
            Assert.Equal(999, GameDataMng.Inst.cur_player.gold);
            Assert.Equal(0, Blades());
        }

        // A row without a limit (the shipped rows have none, and the player holds no count for them) shows no count left.
        [Fact]
        public void ARowWithoutALimitShowsNoCount()
        {
            Job11_UIFramework.SignIn();
            UIShopItem blade = Row(2, 301);
            Assert.False(blade.ui_limit_count.ui_label.gameObject.activeSelf);
            Assert.True(UIMng.Inst.CheckShopLimitCount(301, false));
        }

        // The roulette, opened as its button would: the server's wheel opens it, and a spin pays its price, stops where the
        // server drew and mails that section's reward.
        [Fact]
        public void TheRouletteOpensFromTheServerAndASpinIsPaidAndMailed()
        {
            PlayerRecord me = Job11_UIFramework.SignIn(d => d.nGold = 1000);
            UIRoulette wheel = UIMng.Inst.OpenUI<UIRoulette>(UIMng.UIID.ROULETTE, true, true);
            Job11_UIFramework.Replies();
            Assert.Equal(UIRoulette.STATE.READY, wheel.stateRoulette);
            Assert.Equal("3", wheel.m_LabelremainCount.text);

            wheel.RoulletteClick();
            Job11_UIFramework.Replies();
            Assert.Equal(UIRoulette.STATE.RUN, wheel.stateRoulette);
            Assert.Equal("2", wheel.m_LabelremainCount.text);
            lock (World.Server.Store.Lock)
            {
                Assert.Equal(900, me.Data.nGold);
                Assert.Single(me.Mails);
            }
        }

        // Two quick taps on the wheel before the server answers spend one spin, not two.
        [Fact]
        public void TwoTapsBeforeTheReplySpinTheRouletteOnce()
        {
            PlayerRecord me = Job11_UIFramework.SignIn(d => d.nGold = 1000);
            UIRoulette wheel = UIMng.Inst.OpenUI<UIRoulette>(UIMng.UIID.ROULETTE, true, true);
            Job11_UIFramework.Replies();
            wheel.RoulletteClick();
            wheel.RoulletteClick();
            Job11_UIFramework.Replies();
            Assert.Equal("2", wheel.m_LabelremainCount.text);
            lock (World.Server.Store.Lock)
            {
                Assert.Equal(900, me.Data.nGold);
                Assert.Single(me.Mails);
            }
        }

        // A spin the server refuses (too little gold) leaves the wheel ready to tap again.
        [Fact]
        public void ARefusedSpinLeavesTheRouletteReady()
        {
            Job11_UIFramework.SignIn(d => d.nGold = 50);
            UIRoulette wheel = UIMng.Inst.OpenUI<UIRoulette>(UIMng.UIID.ROULETTE, true, true);
            Job11_UIFramework.Replies();
            wheel.RoulletteClick();
            Job11_UIFramework.Replies();
            Assert.Equal(UIRoulette.STATE.READY, wheel.stateRoulette);
            Assert.Equal("3", wheel.m_LabelremainCount.text);
        }

        // An in-app purchase goes to the store, which answers unpaid: the player is told, no purchase packet, no gems.
        [Fact]
        public void InAppPurchaseIsAnsweredUnpaid()
        {
            Job11_UIFramework.SignIn(d => d.nCash = 7);
            UIShopItem gems = Row(3, 401);
            gems.OnBuyItem();
            Engine.RunFrames(2);
            Shown().OnOkClick();
            Engine.RunFrames(5);
            Assert.NotNull(Shown());
            Assert.Contains("401", PlayerPrefs.GetString(UIShopItem.PURCHASE_KEY));
            Assert.True(SocketMng.Inst.PacketManager.IsEmptySendPackets());
            Assert.Equal(7, GameDataMng.Inst.cur_player.cash);
        }
    }
}
