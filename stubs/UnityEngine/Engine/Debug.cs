// Stand-in for UnityEngine.Debug: log messages go to standard error; lines drawn in the editor are dropped.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        // Settable by the host; a release build (false) unless it says otherwise.
        public static bool isDebugBuild { get; set; }

        internal static void Reset() { isDebugBuild = false; }

        public static void Log(object message) { Console.Error.WriteLine(message == null ? "Null" : message.ToString()); }

        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }

        public static void DrawLine(Vector3 start, Vector3 end) { }
    }
}
