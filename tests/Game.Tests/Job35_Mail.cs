using System;
using System.Linq;
using Xunit;
using static JalbeRix.Enum;

namespace Game.Tests
{
    public class Job35_Mail
    {
        static bool Pump(Func<bool> done) => Job10_PlayerData.Pump(done);

        static JsonStruct.Mail Mail(eMAILTYPE type, int count, uint item = 0) =>
            new JsonStruct.Mail { mailtype = type, count = count, itemid = item, title = "t", nickname = "GM", expiretime = DateTime.Now.AddDays(3) };

        // The inbox as the mail list screen loads it: JsProtocol.RequestMails over HTTP into GameDataMng.
        static JsonStruct.Mail[] Inbox()
        {
            bool done = false;
            GameDataMng.Inst.StartCoroutine(JsProtocol.RequestMails(() => done = true));
            Assert.True(Pump(() => done));
            return GameDataMng.Inst.m_Mails.Where(l => l != null).SelectMany(l => l).ToArray();
        }

        [Fact]
        public void ReceivingAMailAddsItsItemsAndCurrency()
        {
            JsonStruct.Mail gold = null, sword = null, material = null;
            GameServer.PlayerRecord p = Job10_PlayerData.LogIn(r =>
            {
                r.Data.nGold = 100;
                r.Data.MaterialData[0].nItemID = 9302;
                r.Data.MaterialData[0].nCount = 2;
                gold = World.Server.Store.AddMail(r, Mail(eMAILTYPE.MAILTYPE_GOLD, 500));
                sword = World.Server.Store.AddMail(r, Mail(eMAILTYPE.MAILTYPE_ITEM, 1, 10001));
                material = World.Server.Store.AddMail(r, Mail(eMAILTYPE.MAILTYPE_MATERIAL, 3, 9303));
            });
            Assert.Equal(3, Inbox().Length);
            PacketManager pm = SocketMng.Inst.PacketManager;
            GameDataMng game = GameDataMng.Inst;

            pm.Send_GetMail(gold.mailid, eMAILTYPE.MAILTYPE_GOLD);
            Assert.True(Pump(() => game.cur_player.gold == 600));
            Assert.DoesNotContain(game.m_Mails.SelectMany(l => l), m => m.mailid == gold.mailid);

            pm.Send_GetMail(sword.mailid, eMAILTYPE.MAILTYPE_ITEM);
            Assert.True(Pump(() => ItemMng.Inst.GetItem(p.Id, p.Data.ItemData[0].nSerial) != null));
            Assert.Equal(10001, p.Data.ItemData[0].nItemID);

            // a material mail adds to the materials the player already has
            pm.Send_GetMail(material.mailid, eMAILTYPE.MAILTYPE_MATERIAL);
            Assert.True(Pump(() => ItemMng.Inst.GetMaterialCount(p.Id, 9303) == 3));
            Assert.Equal(2, ItemMng.Inst.GetMaterialCount(p.Id, 9302));
            Assert.Equal(600, game.cur_player.gold);
            Assert.Empty(Inbox());
        }

        [Fact]
        public void ReceivingAllMailsAddsEveryCurrencyAndEmptiesTheInbox()
        {
            JsonStruct.Mail[] sent = null;
            Job10_PlayerData.LogIn(r =>
            {
                r.Data.nCash = 10;
                r.Data.nTicket = 1;
                sent = new[]
                {
                    World.Server.Store.AddMail(r, Mail(eMAILTYPE.MAILTYPE_CASH, 30)),
                    World.Server.Store.AddMail(r, Mail(eMAILTYPE.MAILTYPE_CASH, 5)),
                    World.Server.Store.AddMail(r, Mail(eMAILTYPE.MAILTYPE_TICKET, 4)),
                };
            });
            Assert.Equal(3, Inbox().Length);
            var ids = new uint[100];
            for (int i = 0; i < sent.Length; i++) ids[i] = sent[i].mailid;
            SocketMng.Inst.PacketManager.Send_GetMails(ids);
            Assert.True(Pump(() => GameDataMng.Inst.cur_player.cash == 45));
            Assert.Equal(5, GameDataMng.Inst.cur_player.user_data.nTicket);
            Assert.Empty(GameDataMng.Inst.m_Mails.SelectMany(l => l));
            Assert.Empty(Inbox());
        }
    }
}
