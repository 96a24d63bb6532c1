using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static JalbeRix.Enum;

namespace Game.Tests
{
    public class Job35_Mail
    {
        static bool Pump(Func<bool> done) => Job10_PlayerData.Pump(done);

        static JsonStruct.Mail Mail(eMAILTYPE type, int count, uint item = 0) =>
            new JsonStruct.Mail { mailtype = type, count = count, itemid = item, title = type.ToString(), nickname = "GM", expiretime = DateTime.Now.AddDays(3) };

        static JsonStruct.Mail[] ClientMails() => GameDataMng.Inst.m_Mails.Where(l => l != null).SelectMany(l => l).ToArray();

        // The mail box as the top bar's mail button opens it; its rows come from the server's mails over HTTP.
        static UIMailList OpenMailBox(int rows)
        {
            UILobbyTop top = null;
            Assert.True(Pump(() => (top = SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP)) != null));
            top.OnClickMailList();
            UIMailList list = SingletonBase<UIMng>.Inst.GetUI<UIMailList>(UIMng.UIID.MAIL_LIST);
            Assert.True(Pump(() => ClientMails().Length == rows && Rows().Length == rows));
            return list;
        }

        static UIMailInfo[] Rows() => UnityEngine.Object.FindObjectsOfType<UIMailInfo>().Where(r => r.gameObject.activeInHierarchy).ToArray();

        // The row's get button.
        static void Get(eMAILTYPE type)
        {
            Rows().Single(r => r.txt_title.text == type.ToString()).OnClickGet();
            Assert.True(Pump(() => ClientMails().All(m => m.mailtype != type)), type + " " + string.Join("\n", Engine.Errors));
        }

        static string TopBar(Func<UILobbyTop, UILabel> label)
        {
            Engine.Step();
            return label(SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP)).text;
        }

        // Each kind of mail that holds currency, points, experience or materials, taken from its row in the mail box: it
        // leaves the box and gives what it holds, and the top bar shows the new balances. (The kinds that hold an item,
        // a monster or a monster item also open the enchant screen's pick view, whose slots the host's layout gives.)
        [Fact]
        public void EachMailGivesWhatItHoldsAndTheTopBarShowsIt()
        {
            GameServer.PlayerRecord p = Job10_PlayerData.LogIn(r =>
            {
                r.Data.nGold = 100;
                r.Data.nTicket = 0;
                r.Data.MaterialData[0].nItemID = 9302;
                r.Data.MaterialData[0].nCount = 2;
                foreach (var m in new[]
                {
                    Mail(eMAILTYPE.MAILTYPE_GOLD, 500), Mail(eMAILTYPE.MAILTYPE_CASH, 30), Mail(eMAILTYPE.MAILTYPE_JEWEL, 4),
                    Mail(eMAILTYPE.MAILTYPE_SOCIAL, 7), Mail(eMAILTYPE.MAILTYPE_TICKET, 3), Mail(eMAILTYPE.MAILTYPE_RECOMPOSE, 9),
                    Mail(eMAILTYPE.MAILTYPE_VIP, 20), Mail(eMAILTYPE.MAILTYPE_EXP, 40),
                    Mail(eMAILTYPE.MAILTYPE_MATERIAL, 3, 9303), Mail(eMAILTYPE.MATILTYPE_CLEARTICKET, 2, 9001),
                })
                    World.Server.Store.AddMail(r, m);
            });
            OpenMailBox(10);
            GameDataMng game = GameDataMng.Inst;
            GameDataStruct._PLAYER_DATA me = game.cur_player;
            uint id = p.Id;

            Get(eMAILTYPE.MAILTYPE_GOLD);
            Assert.Equal(600, me.gold);
            Assert.Equal("x600", TopBar(t => t.txt_gold));
            Get(eMAILTYPE.MAILTYPE_CASH);
            Assert.Equal("x30", TopBar(t => t.txt_cash));
            Get(eMAILTYPE.MAILTYPE_JEWEL);
            Assert.Equal("x4", TopBar(t => t.txt_jewel));
            Get(eMAILTYPE.MAILTYPE_SOCIAL);
            Assert.Equal("x7", TopBar(t => t.txt_social));
            Get(eMAILTYPE.MAILTYPE_TICKET);
            Assert.StartsWith("3/", TopBar(t => t.txt_ticket));
            Get(eMAILTYPE.MAILTYPE_RECOMPOSE);
            Assert.Equal(9, me.user_data.nRecomposePoint);
            Get(eMAILTYPE.MAILTYPE_VIP);
            Assert.Equal(20, game.my_player.user_data.nVipPoint);
            Get(eMAILTYPE.MAILTYPE_EXP);
            Assert.Equal(40, Array.Find(p.Data.AvatarData, a => a.nSerial == 1).nExp);

            // a material mail adds to the materials the player already has; a clear ticket is a material too
            Get(eMAILTYPE.MAILTYPE_MATERIAL);
            Assert.Equal(3, ItemMng.Inst.GetMaterialCount(id, 9303));
            Assert.Equal(2, ItemMng.Inst.GetMaterialCount(id, 9302));
            Get(eMAILTYPE.MATILTYPE_CLEARTICKET);
            Assert.Equal(2, ItemMng.Inst.GetMaterialCount(id, 9001));

            Assert.Equal(600, me.gold);
            Assert.Empty(p.Mails);
            Assert.Empty(Rows());
            World.NoErrors();
        }

        // The box's get-all button takes every mail at once: every currency is added and both inboxes empty.
        [Fact]
        public void ReceivingAllMailsAddsEveryCurrencyAndEmptiesTheInbox()
        {
            GameServer.PlayerRecord p = Job10_PlayerData.LogIn(r =>
            {
                r.Data.nCash = 10;
                r.Data.nTicket = 1;
                World.Server.Store.AddMail(r, Mail(eMAILTYPE.MAILTYPE_CASH, 30));
                World.Server.Store.AddMail(r, Mail(eMAILTYPE.MAILTYPE_CASH, 5));
                World.Server.Store.AddMail(r, Mail(eMAILTYPE.MAILTYPE_TICKET, 4));
            });
            UIMailList list = OpenMailBox(3);
            list.OnClickGetAll();
            Assert.True(Pump(() => GameDataMng.Inst.cur_player.cash == 45));
            Assert.Equal("x45", TopBar(t => t.txt_cash));
            Assert.Equal(5, GameDataMng.Inst.cur_player.user_data.nTicket);
            Assert.Empty(ClientMails());
            Assert.Empty(p.Mails);
            World.NoErrors();
        }

        // A mail already taken (the box was open on two devices) is refused: nothing is given again, alone or among others.
        [Fact]
        public void ATakenMailIsRefused()
        {
            JsonStruct.Mail gold = null, cash = null;
            GameServer.PlayerRecord p = Job10_PlayerData.LogIn(r =>
            {
                gold = World.Server.Store.AddMail(r, Mail(eMAILTYPE.MAILTYPE_GOLD, 500));
                cash = World.Server.Store.AddMail(r, Mail(eMAILTYPE.MAILTYPE_CASH, 30));
            });
            OpenMailBox(2);
            Get(eMAILTYPE.MAILTYPE_GOLD);
            Assert.Equal(500, GameDataMng.Inst.cur_player.gold);

            PacketManager packets = SocketMng.Inst.PacketManager;
            // the code of the next reply to a mail request
            int Answer(int reply, Action send)
            {
                int? code = null;
                packets.AddEventOnce(reply, o => (int)(code = (int)o.GetType().GetField("nReturnCode").GetValue(o)));
                send();
                Assert.True(Pump(() => code != null));
                return code.Value;
            }
            Assert.True(Answer(JalbeRix.Protocol._PACKET_SERVER_CLIENT_RECV_MAIL_ID, () => packets.Send_GetMail(gold.mailid, eMAILTYPE.MAILTYPE_GOLD)) < 0);
            // among others, only the mails still there are taken
            var ids = new uint[100];
            ids[0] = gold.mailid;
            ids[1] = cash.mailid;
            Assert.True(Answer(JalbeRix.Protocol._PACKET_SERVER_CLIENT_RECV_MAIL_ALL_ID, () => packets.Send_GetMails(ids)) > 0);
            Assert.Equal(30, GameDataMng.Inst.cur_player.cash);
            Assert.True(Answer(JalbeRix.Protocol._PACKET_SERVER_CLIENT_RECV_MAIL_ALL_ID, () => packets.Send_GetMails(ids)) < 0);
            Assert.Equal(500, p.Data.nGold);
            Assert.Equal(30, p.Data.nCash);
            Assert.Equal(500, GameDataMng.Inst.cur_player.gold);
            Assert.Equal(30, GameDataMng.Inst.cur_player.cash);
        }
    }
}
