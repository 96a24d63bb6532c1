// The host: starts the game from its first scene on the engine stand-in and runs frames until the game quits or a frame
// limit is reached, delivering the player's actions and printing what the game shows.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

namespace Host
{
    static class Program
    {
        const string Usage =
            "usage: host [--data DIR] [--frames N] [--cdn ADDR:PORT] [--fast] [--log] [--action ACTION]... [-]\n" +
            "  --data DIR      the persistent data folder (PlayerPrefs, patch files); default ./gamedata\n" +
            "  --frames N      stop after N frames (the game closes as on quit)\n" +
            "  --cdn ADDR:PORT where the start-up CDN host is sent; default UNITY_STANDIN_HOSTMAP, else 127.0.0.1:15003\n" +
            "  --fast          no real-time pacing (frames advance game time by 1/30 s each regardless)\n" +
            "  --log           echo the game's log\n" +
            "  --action ACTION one player action (repeatable); -  reads actions from standard input, one a line\n" +
            "actions:\n" + Actions.Syntax;

        static int Main(string[] args)
        {
            // Defaults: the data folder is "gamedata" under the working directory, and a null cdn
            // leaves the CDN host choice to Boot.Setup.
            string data = "gamedata", cdn = null;
            // int.MaxValue means no practical frame limit, so only a quit request ends the loop.
            int frames = int.MaxValue;
            bool fast = false, stdin = false;
            var actions = new Actions();
            for (int i = 0; i < args.Length; i++)
            {
                string arg = args[i];
                // An option that needs a value only matches when another argument follows, so a
                // trailing "--data" falls through to the bad-option branch.
                bool hasValue = i + 1 < args.Length;
                if (arg == "-")
                    stdin = true;
                else if (arg == "--fast")
                    fast = true;
                else if (arg == "--log")
                    Engine.EchoLog = true;
                else if (arg == "--data" && hasValue)
                    data = args[++i];
                else if (arg == "--cdn" && hasValue)
                    cdn = args[++i];
                else if (arg == "--action" && hasValue)
                    actions.Add(args[++i]);
                else if (arg == "--frames" && hasValue && int.TryParse(args[i + 1], NumberStyles.None, CultureInfo.InvariantCulture, out frames))
                    i++;
                else
                {
                    // "--help" and "-h" print only the usage text, but they still exit with 2,
                    // like a bad option.
                    Console.Error.WriteLine((arg == "--help" || arg == "-h" ? "" : "bad option " + arg + "\n") + Usage);
                    return 2;
                }
            }

            Engine.Output = line => Console.Out.WriteLine(line);
            // Even with --log off, errors and failed asserts from the game's log are still shown.
            Application.logMessageReceivedThreaded += (text, stack, type) =>
            {
                if (!Engine.EchoLog && (type == LogType.Error || type == LogType.Assert))
                    Engine.Show("error", text);
            };
            Boot.Setup(data, cdn);
            Boot.StageEnemies = true;
            Engine.Show("host", "data " + Engine.PersistentDataPath + ", " + Boot.CdnHost + " -> " + Engine.HostMap[Boot.CdnHost]);
            // The reader thread queues each line of standard input while frames run. Being a
            // background thread, a pending read does not keep the process alive after Main
            // returns.
            if (stdin)
                new Thread(() => { string line; while ((line = Console.In.ReadLine()) != null) actions.Add(line); }) { IsBackground = true }.Start();
            // Ctrl+C cancels process termination and only requests a quit, so the loop ends
            // normally and shutdown and the final report still run.
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; Engine.QuitRequested = true; };

            Boot.Start();
            var clock = Stopwatch.StartNew();
            int frame = 0;
            while (!Engine.QuitRequested && frame < frames)
            {
                // Queued actions are applied before the engine steps, so an action takes effect in
                // the same frame.
                actions.ApplyNext();
                Engine.Step();
                frame++;
                Boot.Report();
                if (!fast)
                {
                    // Frame n is due at n × FrameTime of wall time. With FrameTime 1/30 and frame
                    // 30 due at 1000 ms, 950 ms elapsed gives a 50 ms sleep. A frame that is late
                    // never sleeps.
                    int ahead = (int)(frame * Engine.FrameTime * 1000 - clock.ElapsedMilliseconds);
                    if (ahead > 0)
                        Thread.Sleep(ahead);
                }
            }
            // The reason for stopping is read as the loop left it, before Shutdown runs.
            bool quit = Engine.QuitRequested;
            Engine.Shutdown();
            Boot.Report();
            foreach (string line in actions.Pending)
                Engine.Show("action", "not applied: " + line);
            int errors;
            // Engine.Errors is counted under its own lock, the same way other code that touches it
            // locks it.
            lock (Engine.Errors)
                errors = Engine.Errors.Count;
            Engine.Show("host", frame + " frames, " + (quit ? "quit" : "frame limit") + ", " + errors + " exception(s)");
            // Exit code 1 means at least one exception was recorded; 2 is used only for bad
            // options.
            return errors > 0 ? 1 : 0;
        }
    }
}
