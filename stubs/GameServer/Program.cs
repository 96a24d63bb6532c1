// Stand-in for the game's servers (CDN, control server, support service, HTTP API, session and game servers): options, start and stop.
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using JalbeRix;

namespace GameServer
{
    public sealed class Options
    {
        public int SessionPort = common.YG2_LOBBY_PORT;
        public int GamePort = common.YG2_GAME_PORT;
        public int WebPort = common.YG2_LEADERBOARD_PORT;
        public int ControlPort = common.YG2_CONTORL_PORT;
        // Where the store is saved (none: memory only), and where the game's table rows are read (shop prices).
        public string DataDir;
        public string TablesDir;

        public const string Usage = "options: --session PORT --game PORT --web PORT --control PORT (0 = any free port; the CDN shares the control port) --data DIR --tables DIR";

        public static Options Parse(string[] args)
        {
            var o = new Options();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--help" || args[i] == "-h") throw new ArgumentException(Usage);
                string name = args[i], value = i + 1 < args.Length ? args[i + 1] : null;
                if (value == null) throw new ArgumentException("missing value after " + name + "\n" + Usage);
                switch (name)
                {
                    case "--session": o.SessionPort = Port(value); break;
                    case "--game": o.GamePort = Port(value); break;
                    case "--web": o.WebPort = Port(value); break;
                    case "--control": o.ControlPort = Port(value); break;
                    case "--data": o.DataDir = value; break;
                    case "--tables": o.TablesDir = value; break;
                    default: throw new ArgumentException("unknown option " + name + "\n" + Usage);
                }
                i++;
            }
            return o;
        }

        static int Port(string s)
        {
            int p;
            if (!int.TryParse(s, NumberStyles.None, CultureInfo.InvariantCulture, out p) || p > 65535) throw new ArgumentException("bad port " + s);
            return p;
        }
    }

    public sealed class Server
    {
        public Store Store { get; private set; }
        public Catalogue Catalogue { get; private set; }
        public Options Options { get; private set; }
        public int SessionPort { get { return m_Session.Port; } }
        public int GamePort { get { return m_Game.Port; } }
        public int WebPort { get { return m_Web.Port; } }
        public int ControlPort { get { return m_Control.Port; } }
        // The value for the engine stand-in's host-mapping setting (UNITY_STANDIN_HOSTMAP) that sends the start-up CDN and the
        // translation service here.
        public string HostMap { get { return "cdn.example=127.0.0.1:" + ControlPort + ",translation.googleapis.com=127.0.0.1:" + ControlPort; } }

        Sockets m_Session, m_Game;
        Http m_Web, m_Control;

        public static Server Run(Options options)
        {
            var s = new Server();
            s.Start(options);
            return s;
        }

        public void Start(Options options)
        {
            Options = options;
            Store = new Store(options.DataDir);
            m_Session = new Sockets(this, options.SessionPort, false);
            m_Game = new Sockets(this, options.GamePort, true);
            m_Web = new Http(this, options.WebPort);
            m_Control = options.ControlPort != 0 && options.ControlPort == options.WebPort ? m_Web : new Http(this, options.ControlPort);
            Catalogue = new Catalogue(this, TablesDir(options));
            m_Session.Run();
            m_Game.Run();
            m_Web.Run();
            if (m_Control != m_Web) m_Control.Run();
        }

        public void Stop()
        {
            if (m_Session == null) return;
            m_Session.Stop();
            m_Game.Stop();
            m_Web.Stop();
            m_Control.Stop();
            Store.Save();
            m_Session = null;
        }

        // The game's table rows: the folder given, else Resources/Table next to the program or above the working folder.
        static string TablesDir(Options o)
        {
            if (o.TablesDir != null) return o.TablesDir;
            string found = Path.Combine(AppContext.BaseDirectory, "Resources", "Table");
            for (var dir = new DirectoryInfo(Directory.GetCurrentDirectory()); !Directory.Exists(found) && dir != null; dir = dir.Parent)
                found = Path.Combine(dir.FullName, "Resources", "Table");
            return found;
        }
    }

    static class Program
    {
        static int Main(string[] args)
        {
            Options options;
            try { options = Options.Parse(args); }
            catch (ArgumentException e) { Console.Error.WriteLine(e.Message); return 2; }

            Server server = Server.Run(options);
            Console.WriteLine("Stand-in servers on 127.0.0.1: session {0}, game {1}, web API {2}, control/support/CDN {3}",
                server.SessionPort, server.GamePort, server.WebPort, server.ControlPort);
            Console.WriteLine("Client setting: UNITY_STANDIN_HOSTMAP=" + server.HostMap);
            Console.WriteLine("Stops on Ctrl+C or when its input closes.");

            var done = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; done.Set(); };
            new Thread(() => { while (Console.In.ReadLine() != null) { } done.Set(); }) { IsBackground = true }.Start();
            done.Wait();
            server.Stop();
            return 0;
        }
    }
}
