// Stand-in for the Unity engine: Application (scene loading, quit, platform, paths, log callbacks).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static int s_LoadedLevel = -1;
        internal static string s_LoadedLevelName = "";
        static LogCallback s_LegacyLog;
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            s_LegacyLog?.Invoke(condition, stackTrace, type);
            logMessageReceived?.Invoke(condition, stackTrace, type);
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }

        public static void LoadLevel(string name) { Engine.RequestLoad(name, false, false); }
        public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.RequestLoad(levelName, false, true); }
        public static void LoadLevelAdditive(string name) { Engine.RequestLoad(name, true, false); }
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return Engine.RequestLoad(levelName, true, true); }
        public static string loadedLevelName { get { return s_LoadedLevelName; } }

        public static void Quit() { Engine.QuitRequested = true; }
        public static void OpenURL(string url) { Engine.Show("OpenURL", url); }

        public static RuntimePlatform platform { get { return Engine.Platform; } }
        /// <summary>
        /// Always false in this stub, unlike Unity, which returns true when the code runs inside
        /// the Editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        /// <summary>
        /// Always true in this stub, unlike Unity, where it is false in the Editor outside Play
        /// mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static SystemLanguage systemLanguage { get { return Engine.Language; } }
        public static NetworkReachability internetReachability { get { return Engine.Reachability; } }
        public static string version { get { return Engine.Version; } }
        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath { get { Directory.CreateDirectory(Engine.PersistentDataPath); return Engine.PersistentDataPath; } }
    }
}
