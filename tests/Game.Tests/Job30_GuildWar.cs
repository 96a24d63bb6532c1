using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class Job30_GuildWar
    {
        static bool Wait(Func<bool> done, int frames = 600) => World.Pump(done, frames, 2);

        // A new device account that is a member of a guild with a guild-war log and 20 guild-war tokens, signed in through the
        // socket flow to GameProcess after a patch (catalogue and tables there); a start that stalls is made again.
        static GameServer.PlayerRecord LogIn(bool inGuild = true, int slots = 0)
        {
            GameServer.PlayerRecord p = World.SignIn(key => Member(key, inGuild, slots), () =>
            {
                // and Patch's cache lists, which the lobby's character stage adds to
                CacheEntry.SetupIgnoreFiles(new System.Collections.Generic.List<string>());
                CacheEntry.SetupIgnoreAssets(new System.Collections.Generic.List<string>());
                if (TableManager.Inst.m_TABLE_GUILD_BUFF.Find(11) == null)
                    TableManager.Inst.ThreadOpen(SingletonBase<CoroutineAgent>.Inst, "Table", f => { }, () => { });
                Assert.True(Wait(() => { TableManager.Inst.Update(); return TableManager.Inst.m_TABLE_GUILD_BUFF.Find(11) != null; }));
            });
            // Any notice that comes up with the lobby, the player closes.
            Engine.RunFrames(10);
            while (Box() != null)
            {
                Box().OnOkClick();
                Engine.RunFrames(5);
            }
            return p;
        }

        // The store as earlier play left it: a new guild (another player leads it) whose war log has two attacks and a defence,
        // 1000 gold, a siege storage of 1500 gold and 7 jewels, and a level-1 spike trap (serial 900) in no upgrade.
        static GameServer.PlayerRecord Member(string account, bool inGuild, int slots)
        {
            GameServer.Store store = World.Server.Store;
            int rc;
            GameServer.PlayerRecord p = store.FindAccount(account) ?? store.Register(account, "War" + Guid.NewGuid().ToString("N").Substring(0, 8), out rc);
            lock (store.Lock)
            {
                p.Data.SiegeWarData.SiegeWarStorage.nGold = 1500;
                p.Data.SiegeWarData.SiegeWarStorage.nJewel = 7;
                p.Data.nCash = 150;
                p.Data.nJewel = 0;
                p.Data.nMaxSiegeUpgradeSlot = slots;
                p.Data.SiegeTrapData[0] = new JalbeRix.Struct._SIEGE_TRAP_DATA { nSerial = 900, nMonsterID = 4001, nLevel = 1 };
                p.SiegeUpgrades.Clear();
                // the device's account may be in a guild from an earlier test
                p.GuildId = 0;
                p.Data.GuildData = new JalbeRix.Struct._GUILD_DATA();
                if (!inGuild)
                    return p;
                var g = new GameServer.GuildRecord();
                g.Info.guildid = store.Guilds.Count == 0 ? 1 : store.Guilds.Keys.Max() + 1;
                g.Info.name = "Wolves";
                g.Info.guildmaster = "Alpha";
                g.Members.Add(p.Id);
                g.WarAttacks.Add(new JsonStruct.guildwarrecordmember { recordid = 9, nickname = p.Nickname, enermynickname = "Crow", attackpoint = 30 });
                g.WarAttacks.Add(new JsonStruct.guildwarrecordmember { recordid = 4, nickname = "Alpha", enermynickname = "Raven", attackpoint = 10 });
                g.WarDefences.Add(new JsonStruct.guildwarrecordmember { recordid = 5, nickname = p.Nickname, enermynickname = "Rook", attackpoint = 5 });
                store.Guilds.Add(g.Info.guildid, g);
                p.GuildId = g.Info.guildid;
                p.Data.GuildData.dwGuildID = g.Info.guildid;
                p.Data.ArenaData[5].nToken = 20;
                p.Data.nGold = 1000;
            }
            return p;
        }

        static Dictionary<string, object> MyGuild()
        {
            GameDataMng data = SingletonBase<GameDataMng>.Inst;
            return new Dictionary<string, object> { { "playerid", (uint)data.cur_player_id }, { "guildid", data.cur_player.user_data.GuildData.dwGuildID } };
        }

        static T Shown<T>() where T : UIBase
        {
            return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(u => u.gameObject.activeInHierarchy);
        }

        static UIMessagebox Box()
        {
            UIMessageboxMng boxes = SingletonBase<UIMessageboxMng>.Inst;
            return boxes.IsOpen() ? (UIMessagebox)typeof(UIMessageboxMng).GetField("m_Cur_uiMessagebox", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(boxes) : null;
        }

        static UIGuildWar_Buff OpenBuffs()
        {
            SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.OnClick_GuildwarBuff();
            Assert.True(Wait(() => Shown<UIGuildWar_Buff>() != null));
            return Shown<UIGuildWar_Buff>();
        }

        [Fact]
        public void TheBoardLoadsFromTheApiAndABuffTokenIsGiven()
        {
            GameServer.PlayerRecord me = LogIn();
            GameServer.GuildRecord guild = World.Server.Store.Guilds[me.GuildId];

            // The war start screen from the guild's matching, then its ranking: the guild's members and the guilds.
            GuildWarInfoMng war = SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng;
            war.openGuildWarStartUI(0);
            Assert.True(Wait(() => Shown<UIGuildWar_Start>() != null));
            Assert.Equal("Wolves", Shown<UIGuildWar_Start>().MyGuildvsinfo.txt_guild_name.text);
            Shown<UIGuildWar_Start>().OnClick_MyTeam();
            Assert.Equal(me.Nickname, Shown<UIGuildWar_Start>().guildWarStart_Memberinfo[0].txt_name.text);
            Shown<UIGuildWar_Start>().OnClick_GotoRanking();
            Assert.True(Wait(() => Shown<UIGuildWarRanking>() != null));
            UIGuildwarRankingInfo[] rows = Shown<UIGuildWarRanking>().table_member.GetComponentsInChildren<UIGuildwarRankingInfo>();
            Assert.Equal(new[] { me.Nickname }, rows.Select(r => r.txt_name.text));
            Assert.Contains(guild.Info.guildid, war.rank_Guild_Week.Select(g => g.guildid));
            Assert.Equal(war.rank_Guild_Week[0].name, Shown<UIGuildWarRanking>().table_guild_week.GetComponentInChildren<UIGuildwarRankingInfo>().txt_name.text);
            UILobbyTop.OnClickLobbyTopUI(UILobbyTop.LOBBY_STATE.LOBBY);

            // What the war screen's battle-info button asks for.
            SingletonBase<JsProtocol>.Inst.StartCoroutine(JsProtocol.RequestGuildwarboardinfo(MyGuild()));
            Assert.True(Wait(() => Shown<UIGuildWarStartBattleResultInfo>() != null));
            UIGuildWarStartBattleResultInfo board = Shown<UIGuildWarStartBattleResultInfo>();
            Assert.Equal("Alpha attacked Raven for 10 points.\n" + me.Nickname + " attacked Crow for 30 points.", board.txt_attack.text);
            Assert.Equal(me.Nickname + " defended against Rook: 5 points.", board.txt_defence.text);

            UIGuildWar_Buff buffs = OpenBuffs();
            Assert.Equal(new uint[] { 1, 11, 21, 31 }, SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.mGuildWarBuffInfo.Select(b => b.buffid));
            buffs.member_UIInput.value = "3";
            buffs.onClickMemberContribute();
            Assert.True(Wait(() => Box() != null, 10));
            Assert.Equal("Give 3 tokens to the guild?", Box().m_txt_Msg.text);
            Box().OnOkClick();
            Assert.True(Wait(() => guild.WarBuffs[0].buffpoint == 3, 300));
            Assert.Equal(17, me.Data.ArenaData[5].nToken);
            Assert.True(Wait(() => SingletonBase<GameDataMng>.Inst.my_player.user_data.ArenaData[5].nToken == 17, 100));
            Assert.Equal(3u, SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.mGuildWarBuffInfo[0].buffpoint);

            // The buff screen shows the given tokens when it is opened again.
            buffs.OnClickClose();
            OpenBuffs();
            Assert.Equal(3u, SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.mGuildWarBuffInfo[0].buffpoint);
            World.NoErrors();
        }

        // A gift that is not a number, not above zero, more than the player holds or more than the buff still needs is refused
        // with its message, and nothing is sent.
        [Theory]
        [InlineData("x3", "Please enter numbers only.")]
        [InlineData("0", "Enter a number from 1 to 20.")]
        [InlineData("25", "You do not have enough tokens.")]
        [InlineData("11", "The buff needs fewer tokens than that.")]
        public void AWrongGiftIsRefused(string input, string message)
        {
            GameServer.PlayerRecord me = LogIn();
            UIGuildWar_Buff buffs = OpenBuffs();
            buffs.member_UIInput.value = input;
            buffs.onClickMemberContribute();
            Assert.True(Wait(() => Box() != null, 10));
            Assert.Equal(message, Box().m_txt_Msg.text);
            Box().OnOkClick();
            Engine.RunFrames(30);
            Assert.Equal(20, me.Data.ArenaData[5].nToken);
            Assert.Equal(0u, World.Server.Store.Guilds[me.GuildId].WarBuffs[0].buffpoint);
        }

        // Without a guild the war start screen does not open: the game's message for no guild comes instead.
        [Fact]
        public void APlayerWithoutAGuildIsToldSo()
        {
            LogIn(false);
            SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.openGuildWarStartUI(0);
            Assert.True(Wait(() => Box() != null, 300));
            Assert.Equal("You are not in a guild.", Box().m_txt_Msg.text);
            Assert.Null(Shown<UIGuildWar_Start>());
            World.NoErrors();
        }

        // The war start screen's enemy team: a tap on an enemy's portrait asks the server for his guild-war record, and the
        // reply opens the team setting against him.
        [Fact]
        public void AnEnemyIsSearchedFromTheStartScreen()
        {
            GameServer.PlayerRecord me = LogIn();
            GameServer.Store store = World.Server.Store;
            int rc;
            GameServer.PlayerRecord enemy = store.Register("rook-" + Guid.NewGuid().ToString("N"), "Rook" + Guid.NewGuid().ToString("N").Substring(0, 8), out rc);
            lock (store.Lock)
            {
                // the guilds of earlier tests, which the matching would take for the opponent, are left empty
                foreach (GameServer.GuildRecord old in store.Guilds.Values.Where(g => g.Info.guildid != me.GuildId))
                    old.Members.Clear();
                enemy.Data.AvatarData[0] = new JalbeRix.Struct._AVATAR_DATA { nSerial = 1, nAvatarID = 101, nLevel = 3 };
                var g = new GameServer.GuildRecord();
                g.Info.guildid = store.Guilds.Keys.Max() + 1;
                g.Info.name = "Crows";
                g.Members.Add(enemy.Id);
                store.Guilds.Add(g.Info.guildid, g);
            }
            GuildWarInfoMng war = SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng;
            war.openGuildWarStartUI(0);
            Assert.True(Wait(() => Shown<UIGuildWar_Start>() != null));
            Shown<UIGuildWar_Start>().OnClick_EnemyTeam();
            UIGuildWarStart_MemberIconInfo icon = Shown<UIGuildWar_Start>().guildWarStart_Memberinfo[0];
            Assert.Equal(enemy.Id, icon.player_id);
            icon.OnClick();
            Assert.True(Wait(() => Shown<UIGuildwarTeamSetting>() != null, 300));
            Assert.Equal(enemy.Id, war.cur_SettingPlayerid);
            Assert.Equal(enemy.Id, (uint)SingletonBase<GameDataMng>.Inst.enemy_player_id);
            World.NoErrors();
        }

        // The arena list's siege asks for the siege info, which keeps the storage the server holds and sets the siege stage.
        [Fact]
        public void TheSiegeInfoKeepsTheStorage()
        {
            GameServer.PlayerRecord me = LogIn();
            GameDataMng data = SingletonBase<GameDataMng>.Inst;
            UILobbyTop.OnClickLobbyTopUI(UILobbyTop.LOBBY_STATE.ARENA_LIST);
            Shown<UIArenaList>().OnClickSiege();
            UILobbyTop top = SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
            Assert.True(Wait(() => top.lobby_state_curr == UILobbyTop.LOBBY_STATE.ARENA_SIEGE_CUR, 300));
            Assert.Equal(1500, data.cur_player.siege_data.SiegeWarStorage.nGold);
            Assert.Equal(7, data.cur_player.siege_data.SiegeWarStorage.nJewel);
            Assert.True(_TABLE_STAGE.IsSiegeStage((uint)data.multi_play_stage_table_index));

            // Its upgrade slots: none bought, so one locked panel, whose purchase (the first slot's shop row, 100 gems) adds one.
            UISiegeSetting siege = Shown<UISiegeSetting>();
            Assert.True(Wait(() => siege.table_upgrade_slots.GetComponentsInChildren<UISiegeUpgradeInfo>().Length == 1, 30));
            siege.table_upgrade_slots.GetComponentInChildren<UISiegeUpgradeInfo>().OnClickUpgradeSlot();
            Assert.True(Wait(() => Box() != null, 10));
            Box().OnOkClick();
            Assert.True(Wait(() => data.cur_player.user_data.nMaxSiegeUpgradeSlot == 1, 300));
            Assert.Equal(2, siege.table_upgrade_slots.GetComponentsInChildren<UISiegeUpgradeInfo>().Length);
            Assert.Equal(50, me.Data.nCash);
            World.NoErrors();
        }

        // The player's trap picked by a tap on its inventory cell, then the siege from the arena list: the trap is in its first
        // upgrade slot (of one bought).
        static UISiegeUpgradeInfo TrapInUpgradeSlot()
        {
            UILobbyTop.OnClickLobbyTopUI(UILobbyTop.LOBBY_STATE.INVENTORY);
            Engine.RunFrames(2);
            Trap().GetUI(UIMng.UIID.INVENTORY).OnClick();
            UILobbyTop.OnClickLobbyTopUI(UILobbyTop.LOBBY_STATE.ARENA_LIST);
            Shown<UIArenaList>().OnClickSiege();
            Assert.True(Wait(() => Shown<UISiegeSetting>() != null && Shown<UISiegeSetting>().table_upgrade_slots.GetComponentsInChildren<UISiegeUpgradeInfo>().Length == 2, 300));
            Engine.RunFrames(5);
            UISiegeUpgradeInfo slot = Shown<UISiegeSetting>().table_upgrade_slots.GetComponentsInChildren<UISiegeUpgradeInfo>()[0];
            Assert.Equal("Spike trap", slot.txt_name.text);
            return slot;
        }

        static Item Trap() => SingletonBase<ItemMng>.Inst.GetSiegeTrap((uint)SingletonBase<GameDataMng>.Inst.cur_player_id, 900);

        // The trap's upgrade takes its level's gold (TABLE_SIEGE_LEVEL_UPGRADE row 1: 500) and starts its time (the slot shows it
        // upgrading); finished at once it costs the cash of the time left (10 minutes: 10 gems) and the trap is a level up.
        [Fact]
        public void ASiegeTrapIsUpgraded()
        {
            GameServer.PlayerRecord me = LogIn(slots: 1);
            GameDataStruct._PLAYER_DATA player = SingletonBase<GameDataMng>.Inst.cur_player;
            UISiegeUpgradeInfo slot = TrapInUpgradeSlot();
            slot.OnClickUpgrade();
            Assert.True(Wait(() => player.gold == 500, 300));
            Assert.True(Trap().Is_Upgrading);
            Assert.True(slot.activers[2].gameObject.activeSelf);
            Assert.Equal(500, me.Data.nGold);

            slot.OnClickUpgradeCompleteNow();
            Assert.True(Wait(() => Box() != null, 10));
            Box().OnOkClick();
            Assert.True(Wait(() => Trap().level == 2, 300));
            Assert.False(Trap().Is_Upgrading);
            Assert.Equal(140, player.cash);
            Assert.Equal(140, me.Data.nCash);
            Assert.Equal(2, me.Data.SiegeTrapData[0].nLevel);
            World.NoErrors();
        }

        // Finishing the upgrade before its time is refused with the game's message: the trap stays at its level, upgrading.
        [Fact]
        public void AnUpgradeIsNotFinishedBeforeItsTime()
        {
            GameServer.PlayerRecord me = LogIn(slots: 1);
            UISiegeUpgradeInfo slot = TrapInUpgradeSlot();
            slot.OnClickUpgrade();
            Assert.True(Wait(() => Trap().Is_Upgrading, 300));
            slot.OnClickUpgradeComplete();
            Assert.True(Wait(() => Box() != null, 300));
            Assert.Equal("This isn't finished yet.", Box().m_txt_Msg.text);
            Assert.Equal(1, Trap().level);
            Assert.True(Trap().Is_Upgrading);
            Assert.Equal(1, me.Data.SiegeTrapData[0].nLevel);
        }

        // A siege harvest empties the storage into the purse and the reply brings the new amounts.
        [Fact]
        public void ASiegeHarvestFillsThePurse()
        {
            GameServer.PlayerRecord me = LogIn();
            GameDataStruct._PLAYER_DATA player = SingletonBase<GameDataMng>.Inst.cur_player;
            Assert.Equal(1000, player.gold);
            Assert.Equal(1500, player.siege_data.SiegeWarStorage.nGold);
            SingletonBase<SocketMng>.Inst.PacketManager.Send_Siege_War_Harvest(1);
            Assert.True(Wait(() => player.gold == 2500, 300));
            Assert.Equal(7, player.jewel);
            Assert.Equal(0, player.siege_data.SiegeWarStorage.nGold);
            Assert.Equal(2500, me.Data.nGold);
            World.NoErrors();
        }
    }
}
