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

        // A shop row as UIShop.AddItem makes it: the UIShopItem prefab (its price-sprite array holds six sprites), then Set.
        static UIShopItem Row(uint shopId)
        {
            UIShopItem item = UIMng.InstantiateUI<UIShopItem>("UI/Prefab/Shop/UIShopItem.prefab");
            item.gameObject.SetActive(true);
            item.Set(TableManager.Inst.m_TABLE_SHOP.Find(shopId), UIShopItem.GAIN_TYPE.BUY);
            Engine.RunFrames(2);
            return item;
        }

        [Fact]
        public void BuyingWithGoldSendsBuyItemAndTheReplyUpdatesGold()
        {
            PlayerRecord me = Job11_UIFramework.SignIn(d => d.nGold = 5000);
            UIShopItem blade = Row(310);
            Assert.True(blade.itemValueType[1].gameObject.activeSelf);

            blade.OnBuyItem();
            Engine.RunFrames(2);
            Shown().OnOkClick();
            Job11_UIFramework.Replies();
            Assert.Equal(4000, GameDataMng.Inst.cur_player.gold);
            lock (World.Server.Store.Lock) Assert.Equal(4000, me.Data.nGold);
            World.NoErrors();
        }

        // Too little gold: the shop says so and sends nothing.
        [Fact]
        public void TooLittleGoldSendsNothing()
        {
            Job11_UIFramework.SignIn(d => d.nGold = 999);
            Row(310).OnBuyItem();
            Engine.RunFrames(2);
            Assert.NotNull(Shown());
            Shown().OnOkClick();
            Engine.RunFrames(20);
            Assert.True(SocketMng.Inst.PacketManager.IsEmptySendPackets());
            Assert.Equal(999, GameDataMng.Inst.cur_player.gold);
        }

        // An in-app purchase goes to the store, which answers unpaid: no purchase packet, no gems, the shop's key is kept.
        [Fact]
        public void InAppPurchaseIsAnsweredUnpaid()
        {
            Job11_UIFramework.SignIn(d => d.nCash = 7);
            Purchase.eResultCode got = (Purchase.eResultCode)(-1);
            Purchase.Inst.onResult = (code, json) => got = code;
            UIShopItem gems = Row(401);
            gems.OnBuyItem();
            Engine.RunFrames(2);
            Shown()?.OnOkClick();
            Engine.RunFrames(5);
            Assert.Equal(Purchase.eResultCode.eFail, got);
            Assert.Contains("401", PlayerPrefs.GetString(UIShopItem.PURCHASE_KEY));
            Assert.True(SocketMng.Inst.PacketManager.IsEmptySendPackets());
            Assert.Equal(7, GameDataMng.Inst.cur_player.cash);
        }
    }
}
