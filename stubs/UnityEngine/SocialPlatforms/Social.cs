// Stand-in for UnityEngine.Social: the engine's front to the active social platform (sign-in, leaderboards, achievements).
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private static ISocialPlatform active;

        // Before a platform is activated (PlayGamesPlatform.Activate), the engine's own local
        // platform answers: signed out, and its sign-in calls back false.
        public static ISocialPlatform Active
        {
            get
            {
                if (active == null) active = new Local();
                return active;
            }
            set { active = value; }
        }

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }

        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
    }
}
