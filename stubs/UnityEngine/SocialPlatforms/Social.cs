// Stand-in for UnityEngine.Social: the engine's front to the active social platform (sign-in, leaderboards, achievements).
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        // Set by PlayGamesPlatform.Activate, which the game calls at launch before anything asks.
        public static ISocialPlatform Active { get; set; }

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }

        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
    }
}
