// Stand-in for Unity: Debug, writing log lines to standard error.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Set false to keep the log quiet (the tests do, the player program does not).</summary>
        public static bool logEnabled = true;

        static void Write(string level, object message)
        {
            if (logEnabled) Console.Error.WriteLine($"[{level}] {message}");
        }

        public static void Log(object message) => Write("log", message);
        public static void LogWarning(object message) => Write("warning", message);
        public static void LogError(object message) => Write("error", message);
        public static void LogException(Exception exception) => Write("exception", exception);
    }
}
