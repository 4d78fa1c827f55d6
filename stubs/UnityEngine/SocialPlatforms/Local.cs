// Stand-in for UnityEngine.SocialPlatforms.Local: the engine's default social platform, here a plain one with nobody signed in.
using System;

namespace UnityEngine.SocialPlatforms
{
    internal class Local : ISocialPlatform
    {
        private readonly LocalUser user = new LocalUser();

        public ILocalUser localUser { get { return user; } }

        // No service behind it: there is no UI to open.
        public void ShowLeaderboardUI() { }

        public void ShowAchievementsUI() { }

        private class LocalUser : ILocalUser
        {
            public bool authenticated { get { return false; } }

            public void Authenticate(Action<bool> callback)
            {
                if (callback != null) callback(false);
            }
        }
    }
}
