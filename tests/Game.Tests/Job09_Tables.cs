using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class Job09_Tables
    {
        // Patch drives the loader from its own Update (TableManager.Inst.Update) and opens it with ThreadOpen(this, "Table", ...).
        sealed class PatchLike : MonoBehaviour
        {
            void Update() { TableManager.Inst.Update(); }
        }

        static string Rows(string table) => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Table", table + ".json"));

        internal static void LoadTables()
        {
            World.Fresh(false);
            // a new run starts with no manager; a reboot (GameDataMng) destroys it the same way
            UnityEngine.Object.DestroyImmediate(TableManager.Inst);
            var host = new GameObject("Patch").AddComponent<PatchLike>();
            bool done = false;
            float last = -1;
            TableManager.Inst.SetupPreLoadTables();
            TableManager.Inst.ThreadOpen(host, "Table", p => last = p, () => done = true);
            for (int i = 0; i < 2000 && !done; i++)
            {
                Engine.Step();
                System.Threading.Thread.Sleep(1);
            }
            Assert.True(done, "tables never finished");
            Assert.Equal(1f, last);
        }

        [Fact]
        public void ShippedTablesLoadAndLookupsReturnTheRows()
        {
            LoadTables();
            TableManager t = TableManager.Inst;
            Assert.True(t.IsOpen());

            JArray items = JArray.Parse(Rows("TABLE_ITEM"));
            Assert.Equal(items.Count, t.m_TABLE_ITEM.Count);
            _TABLE_ITEM warrior = t.m_TABLE_ITEM.Find(1101u);
            Assert.Equal("Item_Warrior", warrior.szItemName);
            Assert.Equal(100u, warrior.dwBuyPriceGold);
            Assert.Null(t.m_TABLE_ITEM.Find(-1));

            // by range of ids, by range with a column window, by column value
            var range = t.m_TABLE_ITEM.Find(1000, 1999);
            Assert.Equal(items.Count(r => (long)r["dwID"] >= 1000 && (long)r["dwID"] <= 1999), range.Count);
            Assert.All(range, r => Assert.InRange(r.dwID, 1000u, 1999u));
            var priced = t.m_TABLE_ITEM.Find(0, 99999, "dwBuyPriceGold", 100, 100);
            Assert.Equal(items.Count(r => (long)r["dwBuyPriceGold"] == 100), priced.Count);
            var named = t.m_TABLE_ITEM.Find("szItemName", "Item_Magician");
            Assert.Equal(1102u, Assert.Single(named).dwID);

            // arrays in a row come through as arrays
            JObject stageRow = (JObject)JArray.Parse(Rows("TABLE_STAGE")).First();
            _TABLE_STAGE stage = t.m_TABLE_STAGE.Find((uint)stageRow["dwID"]);
            Assert.Equal((string)stageRow["szScene"], stage.szScene);
            Assert.Equal(stageRow["dwItem_index"].Select(v => (uint)v), stage.dwItem_index.Take(stageRow["dwItem_index"].Count()));
        }

        // Every table that the code loads ships rows, those that the shipped rows name among them (a monster's enchant row by
        // its grade, an arena stage's rank rewards and its three quests, the field dungeon's positions), and each term that a
        // row of them names is in the localization.
        [Fact]
        public void EveryLoadedTableShipsTheRowsThatTheShippedRowsName()
        {
            LoadTables();
            TableManager t = TableManager.Inst;
            foreach (System.Reflection.FieldInfo f in typeof(TableManager).GetFields().Where(f => f.FieldType.Name.StartsWith("SQLCache")))
                Assert.True((int)f.FieldType.GetProperty("Count").GetValue(f.GetValue(t)) > 0, f.Name);
            foreach (_TABLE_CREATURE creature in t.m_TABLE_CREATURE.All())
                Assert.NotNull(t.m_TABLE_ENCHANT_MONSTER.Find(creature.dwGrade));
            foreach (_TABLE_STAGE stage in t.m_TABLE_STAGE.All().Where(st => st.is_pvp_stage))
            {
                Assert.NotNull(t.m_TABLE_ARENA_RANK_REWARD.Find(stage.dwID));
                for (int type = 1; type <= 3; type++)
                    Assert.NotNull(UIArenaReward.GetArenaQuestTable((int)stage.dwID, type));
            }
            Assert.All(t.m_TABLE_STAGE.All().Where(st => st.is_field_stage), st => Assert.NotNull(t.m_TABLE_DUNGEON_POSITION.Find(st.dwID)));
            string[] terms = t.m_TABLE_ARENA_QUEST.All().SelectMany(q => new[] { q.szTitleName, q.szCondition, q.szQuestComment, q.szMailComment })
                .Concat(t.m_TABLE_ARENA_RANK_REWARD.All().Select(r => r.szTitle)).Concat(t.m_TABLE_GUILD_SKILL.All().SelectMany(g => new[] { g.szName, g.szComment }))
                .Concat(t.m_TABLE_EVOLUTION.All().Select(e => e.szName)).Concat(t.m_TABLE_STAGE_WARNING.All().Select(w => w.info[0].szFormat))
                .Concat(t.m_TABLE_SHOP.All().SelectMany(r => new[] { r.szShopName, r.szDescription })).Concat(t.m_TABLE_ERRORMESSAGE.All().Select(e => e.szText)).ToArray();
            Assert.All(terms, term => Assert.False(string.IsNullOrEmpty(I2.Loc.LocalizationManager.GetTermTranslation(term)), term));
        }

        [Fact]
        public void AbilityMathIsSlotWiseAndGetClampsToBounds()
        {
            var a = new _TABLE_ABILITY_INFO(2f);
            var b = new _TABLE_ABILITY_INFO(3f);
            a.Add(b);
            Assert.All(a.value, v => Assert.Equal(5f, v));
            a.Mul(b);
            Assert.All(a.value, v => Assert.Equal(15f, v));
            a.Div(new _TABLE_ABILITY_INFO(5f));
            a.Sub(b);
            Assert.All(a.value, v => Assert.Equal(0f, v));
            // a stored value past a slot's bounds reads back at the bound; the raw value stays
            a.value[16] = 0f;
            Assert.Equal(_TABLE_ABILITY_HELPER.min[16], a.Get(16));
            a.value[0] = float.MaxValue;
            Assert.Equal(_TABLE_ABILITY_HELPER.max[0], a.Get(0));
            Assert.Equal(float.MaxValue, a.value[0]);
        }

        [Fact]
        public void TableEditMessagesCarryARowToAnotherIdAndReplaceRows()
        {
            LoadTables();
            TableManager.Inst.m_TABLE_ITEM.Find(1101u).dwBuyPriceGold = 777;
            var commit = new MsgCommit { mode = MsgCommit.Mode.Line, tableName = "TABLE_ITEM", id = 1101 };
            Assert.True(commit.Execute(true));

            // the message travels as JSON with its "klass" and is rebuilt as the right Msg type
            string wire = Newtonsoft.Json.JsonConvert.SerializeObject(new MsgUpdate { mode = MsgUpdate.Mode.Line, tableName = "TABLE_ITEM", id = 4242, dataBuffer = commit.dataBuffer });
            Msg received = Newtonsoft.Json.JsonConvert.DeserializeObject<Msg>(wire, new MsgCreationConverter());
            Assert.IsType<MsgUpdate>(received);
            Assert.True(received.Execute(false));
            Assert.Equal(777u, TableManager.Inst.m_TABLE_ITEM.Find(4242u).dwBuyPriceGold);

            // a whole-table update keys each row by its first field and replaces a row already there
            var row = (JObject)JArray.Parse(Rows("TABLE_ITEM")).First();
            var ms = new MemoryStream();
            using (var w = new Newtonsoft.Json.Bson.BsonWriter(ms))
                new Newtonsoft.Json.JsonSerializer().Serialize(w, new JObject { ["table"] = new JArray(row) });
            Assert.True(new MsgUpdate { mode = MsgUpdate.Mode.All, tableName = "TABLE_ITEM", dataBuffer = ms.ToArray() }.Execute(false));
            Assert.Equal((uint)row["dwBuyPriceGold"], TableManager.Inst.m_TABLE_ITEM.Find(1101u).dwBuyPriceGold);
        }
    }
}
