// Stand-in for the Unity engine: Debug (logs go to the log callbacks and, when Engine.EchoLog is set, to Engine.Output).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild { get { return Engine.DebugBuild; } }

        static void Write(LogType type, object message, string stack = "", string echo = null)
        {
            string text = message == null ? "Null" : message.ToString();
            Application.RaiseLog(text, stack, type);
            if (Engine.EchoLog) Engine.Output?.Invoke("[" + type + "] " + (echo ?? text));
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", exception.ToString()); }
    }
}
