using System.Linq;
using System;
using System.IO;
using System.Text;
using Microsoft.Data.Sqlite;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class Job05_AssetBundles
    {
        static bool Pump(Func<bool> done, int frames = 3000) => Job10_PlayerData.Pump(done, frames);

        // After the patch: the local catalogue (AssetDataBase.db) gets a row and its bundle a file under Library/<2 chars>/<UUID>,
        // as a patch pack would have put them.
        static void Catalogue(string fileName, string uuid, byte[] bundle, int id = 1000, int? crc = null)
        {
            string file = ResourceManager.GetAssetBundleLibrary() + uuid.Substring(0, 2) + "/" + uuid;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, bundle);
            using var db = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = ResourceManager.GetAssetDatabase(), Pooling = false }.ToString());
            db.Open();
            using SqliteCommand cmd = db.CreateCommand();
            cmd.CommandText = "INSERT INTO `aSource` (`Id`, `VersionId`, `GroupId`, `Version`, `FileName`, `UUID`, `Size`, `PackedSize`, `Crc32`, `State`, `Dependencies`) VALUES ($id, 1, 0, 1, $name, $uuid, $size, $size, $crc, 0, '')";
            cmd.Parameters.AddWithValue("$id", id);
            cmd.Parameters.AddWithValue("$crc", crc ?? (int)AssetBundleCommon.crc32(bundle));
            cmd.Parameters.AddWithValue("$name", fileName);
            cmd.Parameters.AddWithValue("$uuid", uuid);
            cmd.Parameters.AddWithValue("$size", bundle.Length);
            cmd.ExecuteNonQuery();
        }

        [Fact]
        public void ACatalogueNameLoadsFromLibraryAnOtherFromResourcesAndGcUnloadsItWhenExpired()
        {
            Job10_PlayerData.LogIn();
            Assert.True(PatchManager.activeState);
            Pump(() => false, 300); // the lobby's loading screen ends with a full collection
            Catalogue("test/notice.bytes", "ab12cd34", Encoding.UTF8.GetBytes("from the library"));
            ResourceManager rm = ResourceManager.Inst;

            var fromLibrary = rm.Load<TextAsset>("Test/Notice.bytes");
            Assert.Equal("from the library", fromLibrary.text);
            Assert.Same(fromLibrary, rm.Load<TextAsset>("test/notice.bytes")); // the cached entry

            // not in the catalogue: Resources
            var fromResources = rm.Load<TextAsset>("Table/TABLE_ITEM.json");
            Assert.StartsWith("[", fromResources.text);
            Assert.False(rm.IsCache("table/table_item.json"));

            // the collection runs every 5 s of game time; an entry whose lifetime is not over stays
            Pump(() => false, 400);
            Assert.True(rm.IsCache("test/notice.bytes"));
            // asking for it marks it due (IsCache sets its time to now): the next collection unloads it
            Assert.True(Pump(() => !rm.IsCache("test/notice.bytes"), 400));
        }

        [Fact]
        public void AnAsyncLoadOfACatalogueNameReadsItsBundleInTheBackground()
        {
            Job10_PlayerData.LogIn();
            Catalogue("test/async.bytes", "cd56ef78", Encoding.UTF8.GetBytes("loaded later"));
            UnityEngine.Object loaded = null;
            bool called = false;
            ResourceManager.Inst.LoadAsync("Test/Async.bytes", o => { loaded = o; called = true; });
            Assert.False(called);
            Assert.True(Pump(() => called));
            Assert.Equal("loaded later", ((TextAsset)loaded).text);
            Assert.True(Pump(() => ResourceManager.Inst.IsCache("test/async.bytes"), 5));
        }

        // A load request that names one asset twice still completes, so the loads queued behind it go on.
        [Fact]
        public void AQueuedLoadNamingAnAssetTwiceCompletes()
        {
            Job10_PlayerData.LogIn();
            AsyncLoadHelper.Inst.enabled = true;
            bool done = false;
            var info = new AsyncLoadHelper.INFO { On_LoadComplete = (data, loaded) => done = true };
            info.load_infos.Add(new AsyncLoadHelper.LOAD_INFO(false, "Table/TABLE_ITEM.json"));
            info.load_infos.Add(new AsyncLoadHelper.LOAD_INFO(false, "Table/TABLE_ITEM.json"));
            AsyncLoadHelper.Inst.Add(info);
            Assert.True(Pump(() => done, 600));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AFullCollectionUnloadsEverythingButTheIgnoredAssets(bool ignored)
        {
            Job10_PlayerData.LogIn();
            Pump(() => false, 300);
            Catalogue("test/kept.bytes", "ef90ab12", Encoding.UTF8.GetBytes("kept?"));
            ResourceManager rm = ResourceManager.Inst;
            Assert.NotNull(rm.Load("test/kept.bytes"));
            if (ignored)
                rm.AddIgnoreAsset("Test/Kept.bytes");
            rm.StartGC(); // as a scene change does
            Pump(() => false, 60);
            Assert.Equal(ignored, rm.IsCache("test/kept.bytes"));
        }

        [Fact]
        public void TheLibraryCheckCountsAFileThatDoesNotMatchItsCatalogueRow()
        {
            Job10_PlayerData.LogIn();
            // the catalogue's Crc32 column is signed: a CRC with its top bit set is stored negative
            byte[] Content(string s, bool topBit) { for (int i = 0; ; i++) { byte[] b = Encoding.UTF8.GetBytes(s + i); if (AssetBundleCommon.crc32(b) > int.MaxValue == topBit) return b; } }
            Catalogue("check/a.bytes", "aa000001", Content("a", true), 2001);
            Catalogue("check/b.bytes", "bb000002", Content("b", false), 2002, crc: 12345); // damaged
            Catalogue("check/c.bytes", "cc000003", Content("c", false), 2003);
            var fails = new System.Collections.Generic.List<int>();
            int version = ResourceChecker.GetVersionId(ResourceManager.GetAssetBundleLibrary(), ResourceManager.GetAssetDatabase());
            ResourceChecker.Check(ResourceManager.GetAssetBundleLibrary(), ResourceManager.GetAssetDatabase(), version, (progress, file, failed) => fails.Add(failed));
            // each call reports the failures before its file: the CDN catalogue's art-only rows, a and b pass at 0, c sees b's
            Assert.Equal(new[] { 0, 0, 1 }, fails.Skip(fails.Count - 3));
            Assert.All(fails.Take(fails.Count - 3), f => Assert.Equal(0, f));
        }
    }
}
