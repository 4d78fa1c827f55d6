// Stand-in for GooglePlayGames.PlayGamesPlatform (Google Play Games plugin): sign-in, leaderboards, achievements, events and saved games, recorded instead of sent.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Events;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;

        private readonly PlayGamesLocalUser user;
        private readonly EventsClient events;
        private readonly SavedGameClient savedGames;
        internal bool signedIn;

        // What the service was sent while signed in, for tests to read.
        public readonly List<KeyValuePair<string, long>> ReportedScores = new List<KeyValuePair<string, long>>();
        public readonly List<string> UnlockedAchievements = new List<string>();
        public readonly Dictionary<string, uint> IncrementedEvents = new Dictionary<string, uint>();
        public readonly Dictionary<string, byte[]> SavedGames = new Dictionary<string, byte[]>();
        public int LeaderboardUIShown;
        public int AchievementsUIShown;
        public int SignInAttempts;

        private PlayGamesPlatform()
        {
            user = new PlayGamesLocalUser(this);
            events = new EventsClient(this);
            savedGames = new SavedGameClient(this);
        }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null) instance = new PlayGamesPlatform();
                return instance;
            }
        }

        internal static void Reset()
        {
            instance = null;
            Social.Active = null;
        }

        /** Makes Play Games the platform behind UnityEngine.Social. */
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        /**
         * Test-only: true signs the player in at once and lets later sign-ins succeed; false signs
         * out. Nothing in the game calls it, so a plain run stays signed out.
         */
        public void SignInForTests(bool signIn)
        {
            signedIn = signIn;
        }

        public ILocalUser localUser { get { return user; } }

        public IEventsClient Events { get { return events; } }

        public ISavedGameClient SavedGame { get { return savedGames; } }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (signedIn) ReportedScores.Add(new KeyValuePair<string, long>(board, score));
            if (callback != null) callback(signedIn);
        }

        public void UnlockAchievement(string achievementID, Action<bool> callback)
        {
            if (signedIn && !UnlockedAchievements.Contains(achievementID)) UnlockedAchievements.Add(achievementID);
            if (callback != null) callback(signedIn);
        }

        public void ShowLeaderboardUI()
        {
            if (signedIn) LeaderboardUIShown++;
        }

        public void ShowAchievementsUI()
        {
            if (signedIn) AchievementsUIShown++;
        }

        private class PlayGamesLocalUser : ILocalUser
        {
            private readonly PlayGamesPlatform platform;

            public PlayGamesLocalUser(PlayGamesPlatform platform) { this.platform = platform; }

            public bool authenticated { get { return platform.signedIn; } }

            // No account on this machine: sign-in fails unless a test has signed in.
            public void Authenticate(Action<bool> callback)
            {
                platform.SignInAttempts++;
                if (callback != null) callback(platform.signedIn);
            }
        }

        private class EventsClient : IEventsClient
        {
            private readonly PlayGamesPlatform platform;

            public EventsClient(PlayGamesPlatform platform) { this.platform = platform; }

            public void IncrementEvent(string eventId, uint stepsToIncrement)
            {
                if (!platform.signedIn) return;
                uint count;
                platform.IncrementedEvents.TryGetValue(eventId, out count);
                platform.IncrementedEvents[eventId] = count + stepsToIncrement;
            }
        }

        private class SavedGameClient : ISavedGameClient
        {
            private readonly PlayGamesPlatform platform;

            public SavedGameClient(PlayGamesPlatform platform) { this.platform = platform; }

            // One device, so there is never a conflict to resolve: opening hands back the file.
            public void OpenWithAutomaticConflictResolution(string filename, DataSource source,
                ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
            {
                if (!platform.signedIn)
                {
                    completedCallback(SavedGameRequestStatus.AuthenticationError, null);
                    return;
                }
                completedCallback(SavedGameRequestStatus.Success, new Metadata(filename, true));
            }

            public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata,
                byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
            {
                if (!platform.signedIn)
                {
                    completedCallback(SavedGameRequestStatus.AuthenticationError, null);
                    return;
                }
                if (metadata == null || !metadata.IsOpen || updatedBinaryData == null)
                {
                    completedCallback(SavedGameRequestStatus.BadInputError, null);
                    return;
                }
                platform.SavedGames[metadata.Filename] = (byte[])updatedBinaryData.Clone();
                completedCallback(SavedGameRequestStatus.Success, new Metadata(metadata.Filename, false));
            }
        }

        private class Metadata : ISavedGameMetadata
        {
            public Metadata(string filename, bool isOpen)
            {
                Filename = filename;
                IsOpen = isOpen;
            }

            public bool IsOpen { get; private set; }

            public string Filename { get; private set; }
        }
    }
}
