using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Threading;
using I2.Loc;
using Microsoft.Data.Sqlite;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class Job04_Patch
    {
        static readonly string[] SignIn =
        {
            "send m_EndUserNotice OnOK", "toggle m_License[0] true", "toggle m_License[1] true", "send m_EndUserLicense OnOK",
            "wait m_Android", "send Login OnClickPhoneDevice",
        };

        static bool Run(Host.Actions actions, Func<bool> done, int frames = 3000)
        {
            for (int i = 0; i < frames; i++)
            {
                if (done()) return true;
                actions.ApplyNext();
                Engine.Step();
                Host.Boot.Report();
                Thread.Sleep(1);
            }
            return done();
        }

        static Host.Actions Actions(params string[] lines)
        {
            var a = new Host.Actions();
            foreach (string l in lines) a.Add(l);
            return a;
        }

        static string CatalogueName { get { return "AssetDataBase." + (int)aPlatform.Android + "." + (int)aSubTarget.Generic + ".db.gz"; } }

        // A first start: the player accepts the download of the stand-in CDN's pack, the story shows while it comes, its
        // files are unpacked into the Library and the tables are read from its Table.db; the support service's banner opens
        // and its close hands on to the session login.
        [Fact]
        public void AFirstStartDownloadsThePackWithTheStoryReadsItsTablesAndTheBannerHandsOnToTheSessionLogin()
        {
            World.Fresh();
            UnityEngine.Object.DestroyImmediate(TableManager.Inst); // a new run starts with no tables loaded
            SupportService.Popups popups = World.Server.Store.Popups;
            World.Server.Store.Popups = new SupportService.Popups();
            World.Server.Store.Popups.popups.Add(new SupportService.Popup { id = 1, image = "http://127.0.0.1:" + World.Server.ControlPort + "/support/banner.png" });
            try
            {
                Host.Boot.Start();
                var shown = new System.Collections.Generic.List<string>();
                Engine.Output = s => { lock (shown) shown.Add(s); };
                Host.Actions acts = Actions(SignIn);
                acts.Add("send UIMessagebox OnOkClick");
                acts.Add("wait UIPopupBanner");
                acts.Add("send UIPopupBanner OnClose");
                Assert.True(Run(acts, () => SocketMng.Get != null && SocketMng.Get.behaviorState == SocketMng.BehaviorState.OpenSession),
                    Application.loadedLevelName + " " + string.Join("\n", Engine.Errors));
                Assert.Equal("Patch", Application.loadedLevelName);
                Assert.True(PatchManager.activeState);
                lock (shown)
                {
                    Assert.Contains(shown, l => l.StartsWith("[story] shown"));
                    Assert.Contains("[screen] UIPopupBanner", shown);
                }
                // the server's catalogue, kept for ResourceManager (its background row, group 7), and the pack's files
                Assert.True(File.Exists(ResourceManager.GetAssetBundleRoot() + "AssetDataBase.db"));
                Assert.Single(SingletonBase<ResourceManager>.Inst.GetGroupInAssets(7));
                string tables = SingletonBase<ResourceManager>.Inst.GetAssetPath("Table.db");
                Assert.True(File.Exists(tables));
                Assert.True(File.Exists(SingletonBase<ResourceManager>.Inst.GetAssetPath("Translate/UISources.prefab")));
                Assert.Equal(tables, typeof(JSONManager).GetField("mTablePath", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(TableManager.Inst));
                Assert.NotEmpty(TableManager.Inst.m_TABLE_STRING);
                World.NoErrors();
            }
            finally
            {
                World.Server.Store.Popups = popups;
            }
        }

        // A term changed in the CDN's pack (a server whose terms beside its tables differ from the game's own) is the one the
        // game shows once the pack is downloaded: Patch's term sources come from the pack and are looked up first.
        [Fact]
        public void ATermChangedInThePackShowsAfterItsDownload()
        {
            World.Fresh();
            UnityEngine.Object.DestroyImmediate(TableManager.Inst); // a new run starts with no tables loaded
            string root = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            foreach (string dir in new[] { "Table", "Localization" })
            {
                Directory.CreateDirectory(Path.Combine(root, dir));
                foreach (string file in Directory.GetFiles(Path.Combine(Engine.ResourcesRoot, dir)))
                    File.Copy(file, Path.Combine(root, dir, Path.GetFileName(file)));
            }
            string terms = Path.Combine(root, "Localization", "I2Languages.csv");
            File.WriteAllText(terms, File.ReadAllText(terms).Replace("ChooseCharacter,Text,,Choose a character first.", "ChooseCharacter,Text,,Pick a class first."));
            System.Reflection.PropertyInfo cdn = typeof(GameServer.Server).GetProperty("Catalogue");
            object shipped = cdn.GetValue(World.Server);
            cdn.SetValue(World.Server, new GameServer.Catalogue(World.Server, Path.Combine(root, "Table")));
            try
            {
                Assert.Equal("Choose a character first.", ScriptLocalization.Get("ChooseCharacter"));
                Host.Boot.Start();
                Host.Actions acts = Actions(SignIn);
                acts.Add("send UIMessagebox OnOkClick");
                Assert.True(Run(acts, () => SocketMng.Get != null && SocketMng.Get.behaviorState == SocketMng.BehaviorState.OpenSession), string.Join("\n", Engine.Errors));
                Assert.Equal("Pick a class first.", ScriptLocalization.Get("ChooseCharacter"));
                World.NoErrors();
            }
            finally
            {
                cdn.SetValue(World.Server, shipped);
                LocalizationManager.Sources.RemoveAll(source => source != null && source.name != "I2Languages");
            }
        }

        // A player who has the game data, but the Library file of one term source that the catalogue lists is gone: its load
        // comes back empty, and the preparation counts it all the same and hands on to the session login.
        [Fact]
        public void ATermSourceThatLoadsAsNothingStillEndsThePreparation()
        {
            string dir = World.Fresh();
            World.StoreCatalogue(dir);
            using (var c = new SqliteConnection("Data Source=" + Path.Combine(dir, "Resources", "AssetDataBase.db") + ";Pooling=False"))
            {
                c.Open();
                SqliteCommand cmd = c.CreateCommand();
                cmd.CommandText = "SELECT `UUID` FROM `aSource` WHERE `FileName` = 'translate/uisources.prefab'";
                string uuid = (string)cmd.ExecuteScalar();
                File.Delete(Path.Combine(dir, "Resources", "Library", uuid.Substring(0, 2), uuid));
            }
            Host.Boot.Start();
            Assert.True(Run(Actions(SignIn), () => SocketMng.Get != null && SocketMng.Get.behaviorState == SocketMng.BehaviorState.OpenSession),
                Application.loadedLevelName + " " + string.Join("\n", Engine.Errors));
        }

        // The catalogue lists its pack at a size that its body (from a CDN of the test's) does not have: after the player
        // accepts the download, the patch fails with -4 and the data-mismatch dialog comes up.
        [Fact]
        public void APackageOfTheWrongSizeFailsWithMinus4()
        {
            World.Fresh();
            string db = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N") + ".db");
            using (var gz = new GZipStream(new MemoryStream(World.Server.Catalogue.Database(CatalogueName)), CompressionMode.Decompress))
            using (var f = File.Create(db))
                gz.CopyTo(f);
            using (var c = new SqliteConnection("Data Source=" + db + ";Pooling=False"))
            {
                c.Open();
                SqliteCommand cmd = c.CreateCommand();
                cmd.CommandText = "UPDATE `aPackage` SET `Size` = 10";
                cmd.ExecuteNonQuery();
            }
            var ms = new MemoryStream();
            using (var gz = new GZipStream(ms, CompressionLevel.Fastest, true))
                gz.Write(File.ReadAllBytes(db));
            byte[] catalogue = ms.ToArray();

            var listener = new HttpListener();
            int port = 0;
            for (int p = 41000 + Environment.ProcessId % 500; port == 0; p++)
            {
                try { listener.Prefixes.Clear(); listener.Prefixes.Add("http://127.0.0.1:" + p + "/"); listener.Start(); port = p; }
                catch (HttpListenerException) { listener = new HttpListener(); }
            }
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext ctx = listener.GetContext();
                        byte[] body = ctx.Request.Url.AbsolutePath.EndsWith(".db.gz") ? catalogue : new byte[5];
                        ctx.Response.OutputStream.Write(body, 0, body.Length);
                        ctx.Response.Close();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            try
            {
                Host.Boot.Start();
                Host.Actions acts = Actions(SignIn);
                Assert.True(Run(acts, () => StartupServices.Get != null && StartupServices.Get.startup_complete));
                StartupServices.Inst.GetService(Purchase.GetMarkeType()).url = "http://127.0.0.1:" + port + "/";
                var shown = new System.Collections.Generic.List<string>();
                Engine.Output = s => { lock (shown) shown.Add(s); };
                Func<string, bool> showing = text => { lock (shown) return shown.Exists(s => s.StartsWith("[screen] UIMessagebox") && s.Contains(text)); };
                Assert.True(Run(acts, () => showing("Download 10B")), string.Join("\n", shown));
                acts.Add("send UIMessagebox OnOkClick");
                Assert.True(Run(acts, () => showing(ScriptLocalization.Get("DataMismatchError"))), string.Join("\n", shown));
                Assert.False(PatchManager.activeState);
                Assert.Equal("Patch", Application.loadedLevelName);
                World.NoErrors();
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
