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
        public static void RegisterLogCallback(LogCallback handler) { s_LegacyLog = handler; }
        public static void RegisterLogCallbackThreaded(LogCallback handler) { s_LegacyLog = handler; }
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            s_LegacyLog?.Invoke(condition, stackTrace, type);
            logMessageReceived?.Invoke(condition, stackTrace, type);
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }

        public static void LoadLevel(string name) { Engine.RequestLoad(name, false, false); }
        public static void LoadLevel(int index) { LoadLevel(Engine.SceneName(index)); }
        public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.RequestLoad(levelName, false, true); }
        public static AsyncOperation LoadLevelAsync(int index) { return LoadLevelAsync(Engine.SceneName(index)); }
        public static void LoadLevelAdditive(string name) { Engine.RequestLoad(name, true, false); }
        public static void LoadLevelAdditive(int index) { LoadLevelAdditive(Engine.SceneName(index)); }
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return Engine.RequestLoad(levelName, true, true); }
        public static AsyncOperation LoadLevelAdditiveAsync(int index) { return LoadLevelAdditiveAsync(Engine.SceneName(index)); }
        public static int loadedLevel { get { return s_LoadedLevel; } }
        public static string loadedLevelName { get { return s_LoadedLevelName; } }
        public static bool isLoadingLevel { get { return Engine.IsLoading; } }
        public static int levelCount { get { return Engine.Scenes.Count; } }

        public static void Quit() { Engine.QuitRequested = true; }
        public static void CancelQuit() { Engine.QuitRequested = false; }
        public static void OpenURL(string url) { Engine.Show("OpenURL", url); }
        public static void CaptureScreenshot(string filename) { Engine.Show("Screenshot", filename); }
        public static void CaptureScreenshot(string filename, int superSize) { CaptureScreenshot(filename); }

        public static RuntimePlatform platform { get { return Engine.Platform; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return Engine.Platform == RuntimePlatform.Android || Engine.Platform == RuntimePlatform.IPhonePlayer; } }
        public static bool isWebPlayer { get { return false; } }
        public static bool isConsolePlatform { get { return false; } }
        public static SystemLanguage systemLanguage { get { return Engine.Language; } }
        public static NetworkReachability internetReachability { get { return Engine.Reachability; } }
        public static string version { get { return Engine.Version; } }
        public static string bundleIdentifier { get { return Engine.BundleIdentifier; } }
        public static string identifier { get { return Engine.BundleIdentifier; } }
        public static string productName { get { return "Game"; } }
        public static string companyName { get { return "Company"; } }
        public static string unityVersion { get { return "4.6.9f1"; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;

        public static string persistentDataPath { get { Directory.CreateDirectory(Engine.PersistentDataPath); return Engine.PersistentDataPath; } }
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static string temporaryCachePath
        {
            get
            {
                string p = Path.Combine(Path.GetTempPath(), "unity-standin", "cache");
                Directory.CreateDirectory(p);
                return p;
            }
        }
    }
}
