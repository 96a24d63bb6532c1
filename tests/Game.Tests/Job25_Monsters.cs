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
            Host.Boot.ArraySizes["UIMonsterBook.ui_book_popups"] = 2;
            Host.Boot.ArraySizes["UIBookInfo.obj_btn"] = 3;
            Host.Boot.ArraySizes["UIBookPopup.ui_book_items"] = 9;
            Host.Boot.ArraySizes["UIBookPopup.txt_states"] = 2;
            Host.Boot.ArraySizes["UIBookItem.ui_book_item_infos"] = 9;
            UIMonsterBook screen = UIMng.Inst.OpenUI<UIMonsterBook>(UIMng.UIID.MONSTERBOOK, true, true);
            Engine.RunFrames(2);
            UIBookInfo row = UIMng.InstantiateUI<UIBookInfo>("UI/Prefab/Lobby/MonsterBook/UIBookInfo.prefab");
            row.ui_monster_book = screen;
            row.gameObject.SetActive(true);
            row.Set(TableManager.Inst.m_TABLE_BOOK.Find(book));
            Engine.RunFrames(2);
            return row;
        }

        [Fact]
        public void BookRewardIsClaimedAndTheCurrencyUpdates()
        {
            Job11_UIFramework.SignIn(d => { d.nGold = 100; d.nMonsterBook[0] = 2011; d.nMonsterBook[1] = 2021; });
            UIBookInfo row = BookRow(1);
            Assert.True(row.obj_btn[1].activeSelf);

            row.OnClickBtn();
            var request = Job11_UIFramework.Sent<_PACKET_CLIENT_SERVER_BOOK>();
            Assert.Equal(1, request.nBookID);
            SocketMng.Inst.PacketManager.Parse(_PACKET_SERVER_CLIENT_BOOK_ID, new _PACKET_SERVER_CLIENT_BOOK { nReturnCode = 1, nBookID = 1, nGold = 106, nCash = 3 });
            Engine.RunFrames(2);
            Assert.Equal(106, GameDataMng.Inst.cur_player.gold);
            Assert.Equal(3, GameDataMng.Inst.cur_player.cash);
            World.NoErrors();
        }

        // An unfinished set only shows the collect button and sends nothing; a refused reply leaves the currency alone.
        [Fact]
        public void UnfinishedSetSendsNothingAndARefusalChangesNothing()
        {
            Job11_UIFramework.SignIn(d => { d.nGold = 100; d.nMonsterBook[0] = 2011; });
            UIBookInfo row = BookRow(1);
            Assert.True(row.obj_btn[0].activeSelf);
            row.OnClickBtn();
            Assert.False(Job11_UIFramework.Pending<_PACKET_CLIENT_SERVER_BOOK>());

            GameDataMng.Inst.cur_player.monster_book.Add(2021);
            row.Set(TableManager.Inst.m_TABLE_BOOK.Find(1));
            row.OnClickBtn();
            Job11_UIFramework.Sent<_PACKET_CLIENT_SERVER_BOOK>();
            SocketMng.Inst.PacketManager.Parse(_PACKET_SERVER_CLIENT_BOOK_ID, new _PACKET_SERVER_CLIENT_BOOK { nReturnCode = -1, nBookID = 1, nGold = 999 });
            Assert.Equal(100, GameDataMng.Inst.cur_player.gold);
        }
    }
}
