using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class Job24_Items
    {
        const int Blade = 501, Spare = 502;

        // A player with a blade and a second blade (10004, the same equip type) to feed it, on the enchant screen with the
        // blade chosen and the spare as material (what a click on each listed inventory cell does).
        static UIEnchant Enchanting(int gold, out PlayerRecord me)
        {
            me = Job11_UIFramework.SignIn(d =>
            {
                d.nGold = gold;
                d.ItemData[0].nSerial = Blade; d.ItemData[0].nItemID = 10001; d.ItemData[0].nCount = 1; d.ItemData[0].nPoint = 95;
                d.ItemData[1].nSerial = Spare; d.ItemData[1].nItemID = 10004; d.ItemData[1].nCount = 1;
            });
            UIEnchant enchant = UIMng.Inst.OpenUI<UIEnchant>(UIMng.UIID.ENCHANT, true, true);
            Engine.RunFrames(2);
            uint pid = (uint)GameDataMng.Inst.cur_player_id;
            enchant.ReSet(ItemMng.Inst.GetItem(pid, Blade));
            // the spare's cell as the screen lists it, clicked
            UIItem cell = ItemMng.Inst.GetItem(pid, Spare).GetUI(UIMng.UIID.ENCHANT);
            Assert.True(cell != null && cell.gameObject.activeInHierarchy);
            cell.On_Click(cell);
            Engine.RunFrames(2);
            return enchant;
        }

        [Fact]
        public void EnchantingSendsItsPacketAndTheReplyShowsTheResult()
        {
            UIEnchant enchant = Enchanting(1000, out PlayerRecord me);
            enchant.OnClickButton();
            Job11_UIFramework.Replies();
            uint pid = (uint)GameDataMng.Inst.cur_player_id;
            Assert.Null(ItemMng.Inst.GetItem(pid, Spare));
            // the used material's cell leaves the list
            Engine.RunFrames(2);
            var cells = (System.Collections.Generic.List<UIItem>)typeof(UIEnchant).GetField("uiItems", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(enchant);
            Assert.DoesNotContain(cells, c => c == null || c.item.item_data.nSerial == Spare);
            Assert.Equal(900, GameDataMng.Inst.cur_player.gold);
            Assert.Equal(1, ItemMng.Inst.GetItem(pid, Blade).enchant);
            Assert.Equal(5, ItemMng.Inst.GetItem(pid, Blade).item_data.nPoint);
            lock (World.Server.Store.Lock) Assert.Equal(0, me.Data.ItemData[1].nSerial);

            // the screen plays its result and, the level having risen, opens the enchant result
            UIEnchantEffect effect = null;
            Assert.True(Job11_UIFramework.Pump(() => (effect = UIMng.Inst.GetUI<UIEnchantEffect>(UIMng.UIID.ENCHANT_EFFECT)) != null, 300));
            Assert.Equal(Blade, effect.upgrade_item.item.item_data.nSerial);
            Assert.True(effect.item_obj.transform.GetChild(2).gameObject.activeSelf);
            World.NoErrors();
        }

        // An item mail claimed from the mail screen: the enchant result shows the item, the mail goes and the loading circle
        // of the request closes.
        [Fact]
        public void AClaimedItemMailShowsItsItemAndGoes()
        {
            PlayerRecord me = Job11_UIFramework.SignIn(d => { });
            JsonStruct.Mail mail = World.Server.Store.AddMail(me, new JsonStruct.Mail { mailtype = JalbeRix.Enum.eMAILTYPE.MAILTYPE_ITEM, itemid = 10001, count = 1, title = "t", nickname = "GM", expiretime = System.DateTime.UtcNow.AddDays(3) });
            UILobbyTop.OnClickLobbyTopUI(UILobbyTop.LOBBY_STATE.MAIL_LIST);
            UIMailInfo row = null;
            Assert.True(Job11_UIFramework.Pump(() => (row = Object.FindObjectsOfType<UIMailInfo>().FirstOrDefault(r => r.gameObject.activeInHierarchy)) != null, 300));
            row.OnClickGet();
            Job11_UIFramework.Replies();
            UIEnchantEffect effect = UIMng.Inst.GetUI<UIEnchantEffect>(UIMng.UIID.ENCHANT_EFFECT);
            Assert.Equal(10001, (int)effect.current_item.item.tb_item.dwID);
            Assert.True(effect.gameObject.activeInHierarchy);
            Assert.DoesNotContain(GameDataMng.Inst.m_Mails.Where(l => l != null).SelectMany(l => l), m => m.mailid == mail.mailid);
            Assert.Null(UILoading.Inst.uiLoadingCircle);
        }

        // Smelting from the lobby's smelting screen (the warrior's blade chosen as it opens): the recipe's materials are used
        // and the blade gets one of the recipe's skill options, which the screen's reel then stops on.
        [Fact]
        public void SmeltingGivesTheItemASkillOption()
        {
            PlayerRecord me = Job11_UIFramework.SignIn(d =>
            {
                CacheEntry.SetupIgnoreFiles(new System.Collections.Generic.List<string>());
                CacheEntry.SetupIgnoreAssets(new System.Collections.Generic.List<string>());
                d.AvatarData[0].nAvatarID = 101;
                d.ItemData[0].nSerial = Blade; d.ItemData[0].nItemID = 10001; d.ItemData[0].nCount = 1;
                d.MaterialData[0].nItemID = 9302; d.MaterialData[0].nCount = 3;
            });
            UILobbyTop.OnClickLobbyTopUI(UILobbyTop.LOBBY_STATE.ITEM_MAKE);
            Engine.RunFrames(3);
            UIItemMake make = UIMng.Inst.GetUI<UIItemMake>(UIMng.UIID.ITEM_MAKE);
            make.OnClickMakeItem();
            Job11_UIFramework.Replies();

            uint pid = (uint)GameDataMng.Inst.cur_player_id;
            int option;
            lock (World.Server.Store.Lock)
            {
                option = me.Data.ItemData[0].nRandomSkill[0];
                Assert.Equal(1, me.Data.MaterialData[0].nCount);
            }
            Assert.Contains(option, new[] { 1101, 1201 });
            Assert.Equal((uint)option, ItemMng.Inst.GetItem(pid, Blade).tb_item_skill_option_list.Single().dwID);
            Assert.Equal(1, ItemMng.Inst.GetMaterialCount(pid, 9302));
            Assert.True(Job11_UIFramework.Pump(() => make.ui_item_skill_box.gameObject.activeSelf, 600));
            Assert.True(make.ui_items_skill[0].gameObject.activeSelf);
            World.NoErrors();
        }

        // Item mix from its screen: the checked tab (category 1) lists recipe 1 (two stones 9302 and 50 gold for a fine stone
        // 9303), whose row fills the slots; the mix button's reply takes the materials and the price, gives the stone, and the
        // screen plays its result, the box that names what was made, and shows the stones left.
        [Fact]
        public void AnItemMixTakesItsMaterialsAndGivesItsOutput()
        {
            PlayerRecord me = Job11_UIFramework.SignIn(d => { d.nGold = 1000; d.MaterialData[0].nItemID = 9302; d.MaterialData[0].nCount = 4; });
            UIItemMix mix = UIMng.Inst.OpenUI<UIItemMix>(UIMng.UIID.ITEM_MIX, true, true);
            Engine.RunFrames(2);
            mix.OnChangeToggle();
            Assert.True(Job11_UIFramework.Pump(() => mix.txt_cost_value.text == "50", 60));
            Assert.True(mix.ui_item_mix_table[0].GetComponentInChildren<UIItemMixInfo>().toggle_item_mix_info.value);
            Assert.Equal("4/2", mix.slot_data[1].txt_name.text);

            mix.OnClickBtnMix();
            Job11_UIFramework.Replies();
            lock (World.Server.Store.Lock)
            {
                Assert.Equal(950, me.Data.nGold);
                Assert.Equal(2, me.Data.MaterialData.Single(m => m.nItemID == 9302).nCount);
                Assert.Equal(1, me.Data.MaterialData.Single(m => m.nItemID == 9303).nCount);
            }
            uint pid = (uint)GameDataMng.Inst.cur_player_id;
            Assert.Equal(950, GameDataMng.Inst.cur_player.gold);
            Assert.Equal(1, ItemMng.Inst.GetMaterialCount(pid, 9303));
            UIMessageboxMixItem box = null;
            Assert.True(Job11_UIFramework.Pump(() => (box = Object.FindObjectsOfType<UIMessageboxMixItem>().FirstOrDefault(b => b.gameObject.activeInHierarchy)) != null, 600));
            Assert.Contains(box.GetComponentsInChildren<UILabel>(), l => l.text == I2.Loc.ScriptLocalization.Get("Item_Material_2") + " x1");
            Assert.Equal("2/2", mix.slot_data[1].txt_name.text);
            World.NoErrors();
        }

        // A monster's compose chosen first, then the blade: an enchanted spare (+2) clicked as material still asks first and
        // stays unchosen.
        [Fact]
        public void AnEnchantedMaterialAsksFirstAfterAMonsterCompose()
        {
            Job11_UIFramework.SignIn(d =>
            {
                d.ItemData[0].nSerial = Blade; d.ItemData[0].nItemID = 10001; d.ItemData[0].nCount = 1;
                d.ItemData[1].nSerial = Spare; d.ItemData[1].nItemID = 10004; d.ItemData[1].nCount = 1; d.ItemData[1].nEnchant = 2;
                d.MonsterData[0].nSerial = 901; d.MonsterData[0].nMonsterID = 2011; d.MonsterData[0].nLevel = 1; d.MonsterData[0].nEnchant = 5;
            });
            UIEnchant enchant = UIMng.Inst.OpenUI<UIEnchant>(UIMng.UIID.ENCHANT, true, true);
            Engine.RunFrames(2);
            uint pid = (uint)GameDataMng.Inst.cur_player_id;
            enchant.ReSet(ItemMng.Inst.GetMonster(pid, 901));
            enchant.ReSet(ItemMng.Inst.GetItem(pid, Blade));
            UIItem cell = ItemMng.Inst.GetItem(pid, Spare).GetUI(UIMng.UIID.ENCHANT);
            cell.On_Click(cell);
            Engine.RunFrames(2);
            Assert.True(UIMessageboxMng.Inst.IsOpen());
            Assert.False(cell.toggle_select.value);
        }

        // In a stage, equipping the blade with a skill option (1101) gives the hero that option, and unequipping it takes it away.
        [Fact]
        public void EquippingAnItemWithASkillOptionGivesItToTheHero()
        {
            StagePlay.StartStage(d => { d.ItemData[0].nSerial = Blade; d.ItemData[0].nItemID = 10001; d.ItemData[0].nCount = 1; d.ItemData[0].nRandomSkill[0] = 1101; });
            Skill_Option_List options = PlayerControllerMng.Inst.cur.player.character.info.skill_option_list;
            Assert.False(options.IsIn(101, 1));
            PacketManager pm = SocketMng.Inst.PacketManager;
            pm.Send_Equip_Item(0, GameDataMng.Inst.cur_avatar_serial, Blade);
            Job11_UIFramework.Replies();
            Assert.Single(options.Get(101, 1));
            pm.Send_UnEquip_Item(0, GameDataMng.Inst.cur_avatar_serial, Blade);
            Job11_UIFramework.Replies();
            Assert.Empty(options.Get(101, 1));
        }

        // Too little gold for the materials: the screen says so and sends nothing.
        [Fact]
        public void TooLittleGoldSendsNothing()
        {
            Enchanting(50, out PlayerRecord me);
            UIMng.Inst.GetUI<UIEnchant>(UIMng.UIID.ENCHANT).OnClickButton();
            Job11_UIFramework.Replies();
            lock (World.Server.Store.Lock) Assert.Equal(Spare, me.Data.ItemData[1].nSerial);
            Assert.NotNull(ItemMng.Inst.GetItem((uint)GameDataMng.Inst.cur_player_id, Spare));
            Assert.Contains(Object.FindObjectsOfType<UIMessagebox>(), b => b.gameObject.activeInHierarchy);
        }
    }
}
