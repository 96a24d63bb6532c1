using System.Linq;
using GameServer;
using JalbeRix.Struct;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class Job26_Skills
    {
        // Tree 1 of the warrior's skill book (TABLE_SKILL_BOOK 101) holds the skill-point nodes 101 and 102, up to level 3.
        static PlayerRecord SignIn(int points, int level101, int gold = 0, int cash = 0)
        {
            return Job11_UIFramework.SignIn(d =>
            {
                // as Patch leaves them: the lobby's character loader adds its animators to the ignored assets
                CacheEntry.SetupIgnoreFiles(new System.Collections.Generic.List<string>());
                CacheEntry.SetupIgnoreAssets(new System.Collections.Generic.List<string>());
                _AVATAR_DATA a = d.AvatarData[0];
                a.nAvatarID = 101;
                a.nSkillPoint = points;
                d.nGold = gold;
                d.nCash = cash;
                if (level101 > 0) a.SkillCombo[0] = new _SKILL_COMBO { nID = 101, nLevel = level101 };
            });
        }

        static UINewSkillList Open()
        {
            UINewSkillList ui = UIMng.Inst.OpenUI<UINewSkillList>(UIMng.UIID.SKILL_LIST);
            Engine.RunFrames(2);
            return ui;
        }

        // A node's button of the first tree, as the player sees it: up in its position.
        static UISkillComboButton Node(UINewSkillList ui, int i)
        {
            UISkillComboButton node = ui.ui_skill_combo_list[0].positions[i].GetComponentInChildren<UISkillComboButton>();
            Assert.True(node != null && node.gameObject.activeInHierarchy);
            return node;
        }

        static _AVATAR_DATA Stored(PlayerRecord me)
        {
            lock (World.Server.Store.Lock) return me.Data.AvatarData[0];
        }

        [Fact]
        public void SkillPointUseSendsItsPacketAndTheTreeShowsTheNewLevel()
        {
            PlayerRecord me = SignIn(2, 0);
            UINewSkillList ui = Open();
            Assert.Equal("2", ui.txt_remain_skill_point.text);
            Assert.Equal("0/3", Node(ui, 0).txt_level.text);

            Node(ui, 0).OnClickPlus();
            UISkillComboInfo info = UIMng.Inst.GetUI<UISkillComboInfo>(UIMng.UIID.SKILL_COMBO_INFO);
            Assert.True(info.btn_add.isEnabled);
            info.OnClickAdd();
            Job11_UIFramework.Replies();

            // the server spent a point on node 101 only
            _AVATAR_DATA stored = Stored(me);
            Assert.Equal(1, stored.nSkillPoint);
            Assert.Equal(1, stored.SkillCombo.Single(c => c.nID != 0 && c.nLevel > 0).nLevel);
            Assert.Equal(101, stored.SkillCombo.Single(c => c.nID != 0 && c.nLevel > 0).nID);
            // and the screen shows it: the node's new level, the other node unchanged, the points left
            Assert.Equal(1, GameDataMng.Inst.cur_avatar.nSkillPoint);
            Assert.Equal("1/3", Node(ui, 0).txt_level.text);
            Assert.Equal("0/3", Node(ui, 1).txt_level.text);
            Assert.Equal("1", ui.txt_remain_skill_point.text);
            Assert.Equal("1/3", info.txt_level.text);
            Assert.Equal("1", info.txt_remain_point.text);
            World.NoErrors();
        }

        // The reset button, after its price dialog: the server takes row 10301's gold and gives back the spent points, and the
        // tree shows them unspent.
        [Fact]
        public void SkillResetGivesThePointsBack()
        {
            PlayerRecord me = SignIn(0, 2, 700);
            UINewSkillList ui = Open();
            Assert.Equal("2/3", Node(ui, 0).txt_level.text);

            ui.OnClickSkillInit();
            Engine.RunFrames(2);
            Object.FindObjectsOfType<UIMessagebox>().Single(b => b.gameObject.activeInHierarchy).OnOkClick();
            Job11_UIFramework.Replies();
            lock (World.Server.Store.Lock)
            {
                Assert.Equal(200, me.Data.nGold);
                Assert.Equal(10, me.Data.AvatarData[0].nSkillPoint);
                Assert.DoesNotContain(me.Data.AvatarData[0].SkillCombo, c => c.nLevel != 0);
            }
            Assert.Equal(200, GameDataMng.Inst.cur_player.gold);
            Assert.Equal("0/3", Node(ui, 0).txt_level.text);
            Assert.Equal("10", ui.txt_remain_skill_point.text);
            World.NoErrors();
        }

        // Buying a skill point, through the count dialog: row 10601's cash a point, and the tree has one more to spend.
        [Fact]
        public void BoughtSkillPointIsAddedToSpend()
        {
            PlayerRecord me = SignIn(0, 0, 0, 100);
            UINewSkillList ui = Open();
            ui.OnClickBuySkillPoint();
            Engine.RunFrames(2);
            Object.FindObjectsOfType<UIMessagebox>().Single(b => b.gameObject.activeInHierarchy).OnOkClick();
            Job11_UIFramework.Replies();
            Assert.Equal(90, GameDataMng.Inst.cur_player.cash);
            Assert.Equal(1, Stored(me).nSkillPointMax);
            Assert.Equal(1, GameDataMng.Inst.cur_avatar.nSkillPoint);
            Assert.Equal("1", ui.txt_remain_skill_point.text);
            World.NoErrors();
        }

        // Without points, or at the node's top level, the popup's add button is off and says why; a request sent anyway is
        // refused by the server and the tree keeps its level.
        [Theory]
        [InlineData(0, 0, "NotEnoughSkillPoint")]
        [InlineData(5, 3, "NoMoreLearnSkill")]
        public void NodeThatCannotGoUpStaysWhereItIs(int points, int level, string reason)
        {
            PlayerRecord me = SignIn(points, level);
            UINewSkillList ui = Open();
            UISkillComboButton node = Node(ui, 0);
            Assert.Equal(level + "/3", node.txt_level.text);
            Assert.Equal(level < 3, node.btn_add.gameObject.activeSelf);

            node.OnClickPlus();
            UISkillComboInfo info = UIMng.Inst.GetUI<UISkillComboInfo>(UIMng.UIID.SKILL_COMBO_INFO);
            Assert.False(info.btn_add.isEnabled);
            Assert.Equal(new[] { I2.Loc.ScriptLocalization.Get(reason) }, info.impossible_comments);

            info.OnClickAdd();
            Job11_UIFramework.Replies();
            Assert.Equal(points, Stored(me).nSkillPoint);
            Assert.Equal(points, GameDataMng.Inst.cur_avatar.nSkillPoint);
            Assert.Equal(level + "/3", Node(ui, 0).txt_level.text);
            Assert.True(Job11_UIFramework.Pump(() => Object.FindObjectsOfType<UIMessagebox>().Any(b => b.gameObject.activeInHierarchy), 60));
            World.NoErrors();
        }
    }
}
