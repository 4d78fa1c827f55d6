// Stand-in for UnityEngine.Application: the save folder is a setting; OpenURL and Quit are
// recorded for the host to show.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "patrol-save");

        public static readonly List<string> OpenedUrls = new List<string>();

        public static bool QuitRequested { get; private set; }

        internal static void Reset()
        {
            OpenedUrls.Clear();
            QuitRequested = false;
        }

        public static void OpenURL(string url) { OpenedUrls.Add(url); }

        public static void Quit() { QuitRequested = true; }
    }
}
