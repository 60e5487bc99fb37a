// Stand-in for UnityEngine.Debug and Application (Unity engine, not rebuilt). Debug writes to the
// console and raises Application.logMessageReceived, as the engine's log does.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception);

        private static void Write(LogType p_type, object p_message)
        {
            var text = p_message?.ToString() ?? "Null";
            (p_type == LogType.Log ? Console.Out : Console.Error).WriteLine($"[{p_type}] {text}");
            Application.RaiseLog(text, p_message is Exception e ? e.StackTrace ?? "" : "", p_type);
        }
    }

    public class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>Settable by the host, so each run or test saves into a folder of its own.</summary>
        public static string persistentDataPath { get; set; } =
            System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ElleLia");

        public static bool isEditor => false;

        internal static void RaiseLog(string p_condition, string p_stackTrace, LogType p_type) =>
            logMessageReceived?.Invoke(p_condition, p_stackTrace, p_type);
    }
}
