// Stand-in for UnityEngine.Debug: log messages go to standard error; lines drawn in the editor are dropped.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        // Settable by the host; a release build (false) unless it says otherwise.
        public static bool isDebugBuild { get; set; }

        internal static void Reset() { isDebugBuild = false; }

        public static void Log(object message) { Write("", message); }

        public static void Log(object message, Object context) { Write("", message); }

        public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }

        public static void LogWarning(object message) { Write("Warning: ", message); }

        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }

        public static void LogError(object message) { Write("Error: ", message); }

        public static void LogError(object message, Object context) { Write("Error: ", message); }

        public static void LogException(Exception exception) { Write("Exception: ", exception); }

        public static void LogException(Exception exception, Object context) { Write("Exception: ", exception); }

        public static void DrawLine(Vector3 start, Vector3 end) { }

        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }

        public static void DrawRay(Vector3 start, Vector3 dir) { }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

        private static void Write(string kind, object message)
        {
            Console.Error.WriteLine(kind + (message == null ? "Null" : message.ToString()));
        }
    }
}
