// Stand-in for UnityEngine.SocialPlatforms.ISocialPlatform and ILocalUser: the engine's interfaces of a social platform and its signed-in user.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }

        void ShowLeaderboardUI();

        void ShowAchievementsUI();
    }

    public interface ILocalUser
    {
        bool authenticated { get; }

        void Authenticate(Action<bool> callback);
    }
}
