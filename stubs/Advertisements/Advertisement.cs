// Stand-in for UnityEngine.Advertisements.Advertisement (Unity Ads 3.x): no ad network here, so no ad is ready unless the example's --ads option or a test makes one ready; a shown ad finishes at once.
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        private static readonly List<IUnityAdsListener> listeners = new List<IUnityAdsListener>();
        private static readonly HashSet<string> ready = new HashSet<string>();

        // What the game asked of the SDK, for tests to read.
        public static readonly List<string> LoadRequests = new List<string>();
        public static readonly List<string> ShownPlacements = new List<string>();

        public static bool isInitialized { get; private set; }

        // Whether every loaded ad arrives at once (the example's --ads option).
        public static bool ReadyOnLoad;

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
        }

        public static void AddListener(IUnityAdsListener listener)
        {
            if (!listeners.Contains(listener)) listeners.Add(listener);
        }

        public static void RemoveListener(IUnityAdsListener listener)
        {
            listeners.Remove(listener);
        }

        // With no network behind it, the asked-for ad arrives only when ReadyOnLoad says so.
        public static void Load(string placementId)
        {
            LoadRequests.Add(placementId);
            if (ReadyOnLoad) MakeReady(placementId);
        }

        public static bool IsReady(string placementId)
        {
            return ready.Contains(placementId);
        }

        // A ready ad plays to its end at once and is used up; one that isn't ready is not shown and nobody is told.
        public static void Show(string placementId)
        {
            if (!ready.Remove(placementId)) return;
            ShownPlacements.Add(placementId);
            foreach (IUnityAdsListener listener in listeners.ToArray()) listener.OnUnityAdsDidFinish(placementId, ShowResult.Finished);
        }

        internal static void Reset()
        {
            listeners.Clear();
            ready.Clear();
            LoadRequests.Clear();
            ShownPlacements.Clear();
            isInitialized = false;
            ReadyOnLoad = false;
        }

        // An ad arrives for the placement, and the listeners are told it is ready.
        public static void MakeReady(string placementId)
        {
            if (!ready.Add(placementId)) return;
            foreach (IUnityAdsListener listener in listeners.ToArray()) listener.OnUnityAdsReady(placementId);
        }
    }
}
