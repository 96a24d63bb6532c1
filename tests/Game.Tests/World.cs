using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // A fresh world for each test: a new data folder, the host's setup (scene loader, inspector fields, host mapping),
    // the singletons of a quit cleared, and the server stand-in on free ports, started once for the run.
    public static class World
    {
        static GameServer.Server s_Server;

        public static GameServer.Server Server
        {
            get
            {
                if (s_Server == null)
                    s_Server = GameServer.Server.Run(new GameServer.Options { SessionPort = 0, GamePort = 0, WebPort = 0, ControlPort = 0 });
                return s_Server;
            }
        }

        public static string Fresh(bool withServer = true)
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Host.Boot.Setup(dir, withServer ? "127.0.0.1:" + Server.ControlPort : "127.0.0.1:9");
            Engine.Output = s => { };
            ClearQuitFlags();
            return dir;
        }

        // The program started again on its data folder after a quit, as the host starts it: its setup, then its first scene.
        public static void Start(string dir)
        {
            Host.Boot.Setup(dir, "127.0.0.1:" + Server.ControlPort);
            ClearQuitFlags();
            Host.Boot.Start();
        }

        // The stand-in CDN's catalogue and the files of its pack stored where Patch leaves them (Resources/AssetDataBase.db and
        // Resources/Library/<2 chars>/<UUID> under the data folder): a player who has the game data.
        public static void StoreCatalogue(string dir)
        {
            Directory.CreateDirectory(Path.Combine(dir, "Resources"));
            string name = "AssetDataBase." + (int)aPlatform.Android + "." + (int)aSubTarget.Generic + ".db.gz";
            using (var gz = new System.IO.Compression.GZipStream(new MemoryStream(Server.Catalogue.Database(name)), System.IO.Compression.CompressionMode.Decompress))
            using (var f = File.Create(Path.Combine(dir, "Resources", "AssetDataBase.db")))
                gz.CopyTo(f);
            var pack = new System.Formats.Tar.TarReader(new MemoryStream(Server.Catalogue.Package("Pack/Android/Generic/" + GameServer.Catalogue.PackName)));
            for (System.Formats.Tar.TarEntry e; (e = pack.GetNextEntry()) != null;)
            {
                string file = Path.Combine(dir, "Resources", "Library", e.Name.Substring(0, 2), e.Name);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                e.ExtractToFile(file, true);
            }
        }

        // A device account signed in through the socket flow to GameProcess after a patch (the catalogue there): prepare runs
        // in each fresh world, account gives the store's player for the account key (past the tutorial: it gets a character
        // when it has none); a start that stalls is made again.
        public static GameServer.PlayerRecord SignIn(Func<string, GameServer.PlayerRecord> account, Action prepare = null)
        {
            for (int attempt = 0; ; attempt++)
            {
                StoreCatalogue(Fresh());
                prepare?.Invoke();
                GameDataMng data = SingletonBase<GameDataMng>.Inst;
                bool? signed = null;
                data.mSocialMng.Login(JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_DEVICE, r => signed = r);
                Assert.True(Pump(() => signed == true, 30, 2));
                MgSocial social = data.mSocialMng.MainSocial();
                GameServer.PlayerRecord p = account(GameServer.Store.AccountKey((int)social.socialType, social.AccountID));
                lock (Server.Store.Lock)
                    if (!p.Data.AvatarData.Any(a => a.nSerial != 0))
                    {
                        JalbeRix.Struct._AVATAR_DATA first = p.Data.AvatarData[0];
                        first.nSerial = p.NextSerial++;
                        first.nAvatarID = 101;
                        first.nLevel = 1;
                        p.Data.TeamData[p.Data.nTeam].nAvatar = first.nSerial;
                    }
                SocketMng.SetServerEndPoint(SocketMng.Server.Session, new EndPoint("127.0.0.1", Server.SessionPort));
                JsProtocol.url = "http://127.0.0.1:" + Server.WebPort;
                SocketMng socket = SingletonBase<SocketMng>.Inst;
                socket.behaviorState = SocketMng.BehaviorState.OpenSession;
                if (Pump(() => socket.behaviorState == SocketMng.BehaviorState.GameProcess, 200, 2) || attempt == 19)
                {
                    Assert.Equal(SocketMng.BehaviorState.GameProcess, socket.behaviorState);
                    return p;
                }
            }
        }

        // Another player's game client on its own connection to the stand-in's game socket: it signs in with LOGIN_2, sends
        // packets as bytes and keeps the bodies of the packets that reach it.
        public sealed class GamePeer : IDisposable
        {
            readonly System.Net.Sockets.TcpClient m_Client = new System.Net.Sockets.TcpClient();
            readonly System.Collections.Generic.List<byte[]> m_Bodies = new System.Collections.Generic.List<byte[]>();

            public GamePeer(uint playerId)
            {
                m_Client.Connect("127.0.0.1", Server.GamePort);
                new System.Threading.Thread(Read) { IsBackground = true }.Start();
                Send(new JalbeRix.Protocol._PACKET_CLIENT_SERVER_LOGIN_2 { dwPlayerID = playerId });
            }

            public void Send(object packet)
            {
                byte[] frame = ProtocolProcessor.Pack(packet);
                m_Client.GetStream().Write(frame, 0, frame.Length);
            }

            public bool Got(int id)
            {
                return Bodies(id).Length > 0;
            }

            // The packets of that id that came, in order.
            public T[] Got<T>(int id) where T : new()
            {
                return Bodies(id).Select(body =>
                {
                    var packet = new T();
                    CMarshal.getClassFromByte(packet, body, 0);
                    return packet;
                }).ToArray();
            }

            byte[][] Bodies(int id)
            {
                lock (m_Bodies) return m_Bodies.Where(b => BitConverter.ToInt32(b, 0) == id).ToArray();
            }

            void Read()
            {
                var framing = new ProtocolProcessor();
                var buffer = new byte[16384];
                try
                {
                    int n;
                    while ((n = m_Client.GetStream().Read(buffer, 0, buffer.Length)) > 0)
                        framing.Parse(buffer, 0, n, body => { lock (m_Bodies) m_Bodies.Add(body); });
                }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
            }

            public void Dispose()
            {
                m_Client.Close();
            }
        }

        // SingletonBase<T> refuses new instances once a quit has started; a new run of the program starts without that flag.
        static void ClearQuitFlags()
        {
            foreach (Type t in typeof(UIMng).Assembly.GetTypes())
            {
                Type b = t.BaseType;
                if (b == null || !b.IsGenericType || b.GetGenericTypeDefinition().Name != "SingletonBase`1" || t.IsGenericType) continue;
                FieldInfo f = b.GetField("applicationIsQuitting", BindingFlags.Static | BindingFlags.NonPublic);
                if (f != null) f.SetValue(null, false);
            }
        }

        public static bool Until(Func<bool> done, int frames = 600) => Engine.RunUntil(done, frames);

        // Frames with a short real pause each, for replies that come over the network on other threads; the player's
        // actions, if any, apply as the engine delivers them.
        public static bool Pump(Func<bool> done, int frames, int sleepMs, Host.Actions actions = null)
        {
            for (int i = 0; i < frames; i++)
            {
                if (done()) return true;
                actions?.ApplyNext();
                Engine.Step();
                System.Threading.Thread.Sleep(sleepMs);
            }
            return done();
        }

        public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

        public static void NoErrors()
        {
            lock (Engine.Errors)
                Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors.Select(e => e.ToString())));
        }
    }
}
