// Stand-in for the game's servers, the CDN part: the start-up config (gzip+BSON Services, every server on 127.0.0.1), the patch catalogue AssetDataBase.<platform>.<subtarget>.db.gz made with SQLite (one background row and each stage's scene and first sub-stage as art-only rows, and one pack of the shipped game data: the tables and the term sources), the pack itself, and the shop prices read from the game's table rows.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Formats.Tar;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Linq;
using static JalbeRix.Enum;

namespace GameServer
{
    public sealed class Catalogue
    {
        public const string StartupPath = "/Game/Startup/startup.bson";
        public const string PatchPath = "/patch/";
        public const int Version = 1;
        public const string PackName = "gamedata.tar";

        readonly Server m_Server;
        readonly string m_TablesDir;
        readonly Dictionary<string, byte[]> m_Databases = new Dictionary<string, byte[]>();
        JArray m_Shop;
        // The pack of the shipped game data (a tar whose entries are named by their UUID, as the game unpacks them into its
        // Library) and the catalogue rows of its files: file name, UUID, bytes.
        byte[] m_Pack;
        readonly List<(string Name, string Uuid, byte[] Data)> m_PackFiles = new List<(string, string, byte[])>();

        public byte[] Startup { get; private set; }

        public Catalogue(Server server, string tablesDir)
        {
            m_Server = server;
            m_TablesDir = tablesDir;
            Startup = Gzip(Bson(Services()));
            MakePack();
            Database(string.Format("AssetDataBase.{0}.{1}.db.gz", (int)aPlatform.Android, (int)aSubTarget.Generic));
        }

        string Local(int port) { return "http://127.0.0.1:" + port; }

        StartupServices.Services Services()
        {
            var s = new StartupServices.Services();
            var markets = (eMARKETTYPE[])System.Enum.GetValues(typeof(eMARKETTYPE));
            s.services = new Service[0];
            s.defaults = markets.Select(MakeService).ToArray();
            string support = Local(m_Server.ControlPort) + "/support/";
            s.urls[(int)StartupServices.URL_TYPE.COMMUNITY] = support + "community";
            s.urls[(int)StartupServices.URL_TYPE.CUSTOMER_CENTER] = support + "customer?playerid={0}&os={1}";
            s.urls[(int)StartupServices.URL_TYPE.EVENT] = support + "event?playerid={0}";
            s.urls[(int)StartupServices.URL_TYPE.FAQ] = support + "faq";
            s.urls[(int)StartupServices.URL_TYPE.OPERATIONAL_POLICY] = support + "policy";
            s.urls[(int)StartupServices.URL_TYPE.SHARE] = support + "share";
            s.urls[(int)StartupServices.URL_TYPE.USER_GUIDE] = support + "guide";
            return s;
        }

        Service MakeService(eMARKETTYPE store)
        {
            var server = new global::Server { id = 1, name = "Stand-in" };
            server.points[(int)ServerEndPoint.LOBBY] = new EndPoint("127.0.0.1", m_Server.SessionPort);
            server.points[(int)ServerEndPoint.WEB] = new EndPoint("127.0.0.1", m_Server.WebPort);
            return new Service
            {
                version = new CurrentBundleVersion().version,
                url = Local(m_Server.ControlPort) + PatchPath,
                appUrl = Local(m_Server.ControlPort) + "/store",
                control_server = new EndPoint("127.0.0.1", m_Server.ControlPort),
                servers_from_control_server = true,
                store = store,
                servers = new[] { server },
            };
        }

        public JsonStruct.Server[] LobbyServers()
        {
            return new[]
            {
                new JsonStruct.Server
                {
                    serverid = 1, name = "Stand-in", lobbyip = "127.0.0.1", lobbyport = m_Server.SessionPort,
                    webip = "127.0.0.1", webport = m_Server.WebPort, use = 1,
                },
            };
        }

        static byte[] Bson(object value)
        {
            var ms = new MemoryStream();
            using (var writer = new BsonDataWriter(ms)) new JsonSerializer().Serialize(writer, value);
            return ms.ToArray();
        }

        static byte[] Gzip(byte[] data)
        {
            var ms = new MemoryStream();
            using (var gz = new GZipStream(ms, CompressionLevel.Optimal)) gz.Write(data, 0, data.Length);
            return ms.ToArray();
        }

        // AssetDataBase.<platform>.<subtarget>.db.gz: the aVersion row of that platform, one background file row, the stages' rows, the
        // rows of the game data's files and the pack that carries them, and an empty patch table.
        public byte[] Database(string fileName)
        {
            string[] parts = fileName.Split('.');
            int platform, subTarget;
            if (parts.Length != 5 || parts[0] != "AssetDataBase" || parts[3] != "db" || parts[4] != "gz"
                || !int.TryParse(parts[1], out platform) || !int.TryParse(parts[2], out subTarget)) return null;
            lock (m_Databases)
            {
                byte[] data;
                if (!m_Databases.TryGetValue(fileName, out data)) m_Databases[fileName] = data = Gzip(MakeDatabase(platform, subTarget));
                return data;
            }
        }

        byte[] MakeDatabase(int platform, int subTarget)
        {
            string file = Path.Combine(Path.GetTempPath(), "gameserver-" + Guid.NewGuid().ToString("N") + ".db");
            try
            {
                using (var db = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = file, Pooling = false }.ToString()))
                {
                    db.Open();
                    Execute(db, Table("aVersion", typeof(aVersion)));
                    Execute(db, Table("aSource", typeof(aFile)));
                    Execute(db, Table("aPatch", typeof(aData)));
                    Execute(db, Table("aPackage", typeof(aData)));
                    Execute(db, "INSERT INTO `aVersion` (`Id`, `Name`, `Platform`, `SubTarget`, `Version`, `MiniVersion`, `AppVersion`, `Count`) VALUES (1, $name, $platform, $subtarget, $version, 0, $app, 0)",
                        ("$name", "stand-in"), ("$platform", platform), ("$subtarget", subTarget), ("$version", Version), ("$app", new CurrentBundleVersion().version));
                    // One background of group 7 (Patch preloads that group); no pack carries it, so its load finds no bundle and answers null.
                    Execute(db, "INSERT INTO `aSource` (`Id`, `VersionId`, `GroupId`, `Version`, `BuildType`, `FileName`, `UUID`, `PackedSize`, `Size`, `Crc32`, `State`, `Dependencies`) VALUES (1, 1, 7, $version, $type, 'background/bg_title.prefab', '0f3a9c2e7b1d4e8f9a6c5b4d3e2f1a0b', 0, 0, 0, 0, '')",
                        ("$version", Version), ("$type", (int)aBuildType.AssetBundle));
                    // The pack of the game data: its files (Table.db, the terms), then the pack that carries them.
                    for (int i = 0; i < m_PackFiles.Count; i++)
                        Execute(db, "INSERT INTO `aSource` (`Id`, `VersionId`, `GroupId`, `Version`, `BuildType`, `FileName`, `UUID`, `PackedSize`, `Size`, `Crc32`, `State`, `Dependencies`) VALUES ($id, 1, 0, $version, $type, $name, $uuid, $size, $size, $crc, 0, '')",
                            ("$id", 2 + i), ("$version", Version), ("$type", (int)aBuildType.Raw), ("$name", m_PackFiles[i].Name), ("$uuid", m_PackFiles[i].Uuid),
                            ("$size", m_PackFiles[i].Data.Length), ("$crc", (int)AssetBundleCommon.crc32(m_PackFiles[i].Data)));
                    Execute(db, "INSERT INTO `aPackage` (`Id`, `VersionId`, `Version`, `FileName`, `Size`) VALUES (1, 1, $version, $name, $size)",
                        ("$version", Version), ("$name", PackName), ("$size", m_Pack.Length));
                    // Each shipped stage's scene and first sub-stage prefab (StageMng.LoadPossible checks both): art only, no pack.
                    int id = 100;
                    foreach (string name in StageFiles())
                        Execute(db, "INSERT INTO `aSource` (`Id`, `VersionId`, `GroupId`, `Version`, `BuildType`, `FileName`, `UUID`, `PackedSize`, `Size`, `Crc32`, `State`, `Dependencies`) VALUES ($id, 1, 0, $version, $type, $name, $uuid, 0, 0, 0, 0, '')",
                            ("$id", id), ("$version", Version), ("$type", (int)aBuildType.AssetBundle), ("$name", name), ("$uuid", (id++).ToString("x32")));
                }
                return File.ReadAllBytes(file);
            }
            finally
            {
                File.Delete(file);
            }
        }

        // The pack of the shipped game data: table.db (every table of the table folder, its rows under its name: what the
        // game's table loader reads) and the terms (the Localization folder's I2Languages.csv beside it) as the two term sources
        // that Patch loads, each in its prefab's stand-in form (the sheet's header and its rows): TableSources the terms that
        // the tables' rows name, UISources the rest; each a tar entry named by its UUID.
        void MakePack()
        {
            var tables = new JObject();
            foreach (string file in Files(m_TablesDir, "*.json"))
                tables[Path.GetFileNameWithoutExtension(file)] = JToken.Parse(File.ReadAllText(file));
            AddToPack("table.db", Encoding.UTF8.GetBytes(tables.ToString(Formatting.None)));
            string terms = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(m_TablesDir ?? ".")), "Localization", "I2Languages.csv");
            if (File.Exists(terms))
            {
                var named = new HashSet<string>(tables.Descendants().OfType<JValue>().Where(v => v.Type == JTokenType.String).Select(v => (string)v));
                string[] lines = File.ReadAllText(terms).Replace("\r", "").Split('\n');
                ILookup<bool, string> rows = lines.Skip(1).Where(l => l.Length > 0).ToLookup(l => named.Contains(l.Split(',')[0]));
                AddToPack("translate/uisources.prefab", Encoding.UTF8.GetBytes(string.Join("\n", rows[false].Prepend(lines[0])) + "\n"));
                AddToPack("translate/tablesources.prefab", Encoding.UTF8.GetBytes(string.Join("\n", rows[true].Prepend(lines[0])) + "\n"));
            }
            var ms = new MemoryStream();
            using (var tar = new TarWriter(ms, TarEntryFormat.Ustar, true))
                foreach ((string _, string uuid, byte[] data) in m_PackFiles)
                    tar.WriteEntry(new UstarTarEntry(TarEntryType.RegularFile, uuid) { DataStream = new MemoryStream(data) });
            m_Pack = ms.ToArray();
        }

        static IEnumerable<string> Files(string dir, string pattern)
        {
            return Directory.Exists(dir ?? "") ? Directory.GetFiles(dir, pattern).OrderBy(f => f, StringComparer.Ordinal) : Enumerable.Empty<string>();
        }

        void AddToPack(string name, byte[] data)
        {
            m_PackFiles.Add((name, Convert.ToHexString(MD5.HashData(data)).ToLower(), data));
        }

        // Pack/<platform>/<subtarget>/<name>: the pack of the game data, for any platform.
        public byte[] Package(string path)
        {
            string[] parts = path.Split('/');
            return parts.Length == 4 && parts[0] == "Pack" && parts[3] == PackName ? m_Pack : null;
        }

        // The scene and first sub-stage prefab of each row of the game's table (Table/TABLE_STAGE.json), lower case as ResourceManager looks them up.
        IEnumerable<string> StageFiles()
        {
            string file = Path.Combine(m_TablesDir ?? "", "TABLE_STAGE.json");
            JArray rows = File.Exists(file) ? JArray.Parse(File.ReadAllText(file)) : new JArray();
            return rows.SelectMany(r => new[] { (string)r["szScene"] + ".unity", (string)r["sub_stage_path"]?[0] + ".prefab" })
                .Where(n => !n.StartsWith(".")).Select(n => n.ToLower()).Distinct().ToList();
        }

        // Columns after the public fields of the game's row class: text for strings, integer for the rest.
        static string Table(string name, Type row)
        {
            IEnumerable<string> columns = row.GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f =>
                "`" + f.Name + "` " + (f.FieldType == typeof(string) ? "TEXT" : "INTEGER") + (f.Name == "Id" ? " PRIMARY KEY" : ""));
            return "CREATE TABLE `" + name + "` (" + string.Join(", ", columns) + ")";
        }

        static void Execute(SqliteConnection db, string sql, params (string, object)[] args)
        {
            using (SqliteCommand cmd = db.CreateCommand())
            {
                cmd.CommandText = sql;
                foreach ((string name, object value) in args) cmd.Parameters.AddWithValue(name, value);
                cmd.ExecuteNonQuery();
            }
        }

        readonly Dictionary<string, JArray> m_Tables = new Dictionary<string, JArray>();

        // The row of a game table (Table/<table>.json) whose column key holds id.
        public JToken Row(string table, string key, long id)
        {
            return Rows(table).FirstOrDefault(r => (long?)r[key] == id);
        }

        // A table's rows (Table/<table>.json), read once.
        public JArray Rows(string table)
        {
            JArray rows;
            lock (m_Tables)
                if (!m_Tables.TryGetValue(table, out rows))
                {
                    string file = Path.Combine(m_TablesDir ?? "", table + ".json");
                    m_Tables[table] = rows = File.Exists(file) ? JArray.Parse(File.ReadAllText(file)) : new JArray();
                }
            return rows;
        }

        // A guild's four guild-war buff slots; it starts with the buffs of the game's table (Table/TABLE_GUILD_BUFF.json) that
        // need no earlier buff, by their place on the screen.
        public List<JsonStruct.guildwarbuff> GuildWarBuffs(GuildRecord g)
        {
            if (g.WarBuffs != null) return g.WarBuffs;
            uint guildId = g.Info.guildid;
            string file = Path.Combine(m_TablesDir ?? "", "TABLE_GUILD_BUFF.json");
            JArray rows = File.Exists(file) ? JArray.Parse(File.ReadAllText(file)) : new JArray();
            g.WarBuffs = rows.Where(r => ((long?)r["dwReqID"] ?? 0) == 0).OrderBy(r => (long?)r["dwiconUiposition"] ?? 0).Take(4)
                .Select((r, i) => new JsonStruct.guildwarbuff { guildid = guildId, index = (uint)i, buffid = (uint)(long)r["dwId"] }).ToList();
            return g.WarBuffs;
        }

        // A stage's row in the game's table (Table/TABLE_STAGE.json), or null.
        public JToken Stage(int stageId)
        {
            return Row("TABLE_STAGE", "dwID", stageId);
        }

        // The items that a stage's row lists as its drops.
        public int[] StageItems(int stageId)
        {
            JToken row = Stage(stageId);
            return row == null || row["dwItem_index"] == null ? new int[0] : row["dwItem_index"].Select(t => (int)t).Where(i => i != 0).ToArray();
        }

        // The price of a shop row in the game's table (Table/TABLE_SHOP.json): its money type and value.
        public bool ShopPrice(int shopId, out int moneyType, out int price)
        {
            moneyType = price = 0;
            if (m_Shop == null)
            {
                string file = Path.Combine(m_TablesDir ?? "", "TABLE_SHOP.json");
                m_Shop = File.Exists(file) ? JArray.Parse(File.ReadAllText(file)) : new JArray();
            }
            JToken row = m_Shop.FirstOrDefault(r => (long?)r["dwShopID"] == shopId);
            if (row == null) return false;
            moneyType = (int?)row["dwPriceType"] ?? 0;
            price = (int)((float?)row["fPriceValue"] ?? 0f);
            return true;
        }
    }
}
