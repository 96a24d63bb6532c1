using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class Job17_StageResult
    {
        // The hero kills two goblins (5 gold and 10 exp each) with his swings and the stage is won; returns the result screen
        // once the clear banner has passed and the reward boxes are dealt and open for a pick (their own opening animation
        // ends in OnStartAnimationEnd).
        internal static UIAdventureResult WinAndDealBoxes(int cash, int exp = 0)
        {
            // The gems held, on the server and as the client last heard; the avatar's exp so far.
            StagePlay.StartStage(d => d.AvatarData[0].nExp = exp).Data.nCash = cash;
            SingletonBase<GameDataMng>.Inst.cur_player.cash = cash;
            return Win();
        }

        internal static UIAdventureResult Win()
        {
            PlayerControllerMng mng = SingletonBase<PlayerControllerMng>.Inst;
            Assert.True(StagePlay.Wait(() => mng.cur != null && mng.cur.player != null, 60));
            Character hero = mng.cur.player.character;
            foreach (Enemy e in Job14_StagePlay.PlaceEnemies(3001, 3001))
                Job14_StagePlay.KillBySwings(hero, e.character);
            UIAdventureResult result = SingletonBase<UIMng>.Inst.GetUI<UIAdventureResult>(UIMng.UIID.ADVECTURE_RESULT);
            Assert.True(StagePlay.Wait(() => SingletonBase<UIMng>.Inst.GetUI<UIStageClear>(UIMng.UIID.STAGE_CLEAR) != null, 300));
            Assert.True(StagePlay.Wait(() => result.ui_select_item.activeSelf && result.ui_item_selects.All(s => !s.gameObject.activeSelf || s.click_rotation == UIItemSelect.CLICK_ROTATION.ONCE), 900));
            return result;
        }

        [Fact]
        public void TheGameEndReplyShowsExpGoldAndDrops()
        {
            UIAdventureResult result = WinAndDealBoxes(0);
            GameDataMng data = SingletonBase<GameDataMng>.Inst;
            Assert.Equal(10, (int)data.stage_gold);
            Assert.Equal(20, (int)data.stage_exp);

            // OK sends GAME_END; the reply's gold is added to the 1,000 held, and the avatar's 20 exp of level 1's 100 shows.
            PickAndEnd(result);
            UIAdventureResultCharacterInfo avatar = result.character_info[0];
            Assert.True(StagePlay.Wait(() => avatar.txt_exp.text == "20%", 120), "exp " + avatar.txt_exp.text);
            Assert.Equal("Lv.1", avatar.txt_level.text);
            Assert.Equal(20, World.Server.Store.Find(SingletonBase<GameDataMng>.Inst.my_player_id).Data.AvatarData[0].nExp);
            // The drops from GAME_START (stage 100101's items 10001 and 9302) and the picked box are listed.
            Assert.Equal(10001, data.BossDropItem.nItemID);
            Assert.True(result.result_item_list.ui_item.Count(u => u != null && u.gameObject.activeSelf) >= 2);
            World.NoErrors();
        }

        // The first box picked and OK: GAME_END goes out and its reply (1,000 gold and the stage's 10) shows.
        static UIAdventureResult PickAndEnd(UIAdventureResult result)
        {
            result.ui_item_selects[0].OnClick();
            StagePlay.Wait(() => false, 10);
            result.OnClickSelectOK();
            Assert.True(StagePlay.Wait(() => result.txt_gold.text == "1,010", 300), "gold " + result.txt_gold.text);
            return result;
        }

        // The result's lobby button, until the lobby's top bar is up.
        static void BackToLobby(UIAdventureResult result)
        {
            result.OnClickLobby();
            Assert.True(StagePlay.Wait(() => Application.loadedLevelName == "Lobby" && SingletonBase<UIMng>.Inst.IsOpenUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP), 900));
        }

        // What GAME_START dealt (stage 100101's items 10001, a Blade, and 9302, a material, in turn) is the player's as far as
        // GAME_END counts it: the boss drop (a Blade), the two goblins' drops (a material and a Blade) and the box picked (a
        // material); back in the lobby the inventory holds them.
        [Fact]
        public void AWonStagesItemsAreInTheInventory()
        {
            BackToLobby(PickAndEnd(WinAndDealBoxes(0)));
            uint id = SingletonBase<GameDataMng>.Inst.my_player_id;
            Assert.Equal(2, SingletonBase<ItemMng>.Inst.UnEquipItemCount(id));
            Assert.Equal(2, SingletonBase<ItemMng>.Inst.GetMaterialCount(id, 9302));
            World.NoErrors();
        }

        // 90 exp and the stage's 20 pass level 1's 100 (TABLE_EXP): the result shows level 2, and so does the lobby.
        [Fact]
        public void EnoughExpRaisesTheLevel()
        {
            UIAdventureResult result = PickAndEnd(WinAndDealBoxes(0, 90));
            Assert.True(StagePlay.Wait(() => result.character_info[0].txt_level.text == "Lv.2", 120), "level " + result.character_info[0].txt_level.text);
            BackToLobby(result);
            Assert.Equal("Lv.2", SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP).txt_level.text);
        }

        // A defeat at the goblin king's hands offers a retry for the stage's retry row (104: 100 gold): paid, the hero is revived and the stage goes on;
        // short of gold it is refused with a message and nothing is taken.
        [Theory]
        [InlineData(1000, true)]
        [InlineData(50, false)]
        public void ARetryAfterADefeatCostsItsShopRow(int gold, bool granted)
        {
            GameServer.PlayerRecord player = StagePlay.StartStage();
            player.Data.nGold = gold;
            GameDataMng data = SingletonBase<GameDataMng>.Inst;
            data.cur_player.gold = gold;
            PlayerControllerMng mng = SingletonBase<PlayerControllerMng>.Inst;
            Assert.True(StagePlay.Wait(() => mng.cur != null && mng.cur.player != null, 60));
            Character hero = mng.cur.player.character;
            Job14_StagePlay.KillBySwings(Job14_StagePlay.PlaceEnemies(3002)[0].character, hero);
            UIStageRetry retry = null;
            Assert.True(StagePlay.Wait(() => (retry = SingletonBase<UIMng>.Inst.GetUI<UIStageRetry>(UIMng.UIID.STAGE_RETRY)) != null && retry.gameObject.activeInHierarchy, 900));
            retry.OnClickRetry();
            StagePlay.Wait(() => false, 60);
            Assert.Equal(granted ? gold - 100 : gold, player.Data.nGold);
            Assert.Equal(granted ? gold - 100 : gold, data.cur_player.gold);
            Assert.Equal(!granted, SingletonBase<UIMessageboxMng>.Inst.IsOpen());
            Assert.Equal(granted, StagePlay.Wait(() => !hero.IsDie(), 120));
            Assert.Equal(!granted, retry.gameObject.activeInHierarchy);
        }

        // The extra pick costs the shop row 10201's 30 gems: without them it is refused with a message and nothing is
        // sent; with them GAME_REWARD is paid and the remaining boxes are dealt again.
        [Theory]
        [InlineData(0, false)]
        [InlineData(100, true)]
        public void TheExtraPickChecksGems(int cash, bool granted)
        {
            UIAdventureResult result = WinAndDealBoxes(cash);
            result.ui_item_selects[0].OnClick();
            StagePlay.Wait(() => false, 10);
            result.OnClickMoreSelect();
            StagePlay.Wait(() => false, 60);
            GameServer.PlayerRecord player = World.Server.Store.Find(SingletonBase<GameDataMng>.Inst.my_player_id);
            Assert.Equal(granted ? 70 : 0, player.Data.nCash);
            Assert.Equal(granted ? 70 : 0, SingletonBase<GameDataMng>.Inst.cur_player.cash);
            Assert.Equal(!granted, SingletonBase<UIMessageboxMng>.Inst.IsOpen());
            Assert.Equal(granted ? 2 : 3, result.ui_item_selects.Count(s => s.gameObject.activeSelf));
        }
    }
}
