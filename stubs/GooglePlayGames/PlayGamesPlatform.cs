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
    // The platform is also its own local user, events client and saved games client.
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser, IEventsClient, ISavedGameClient
    {
        private static PlayGamesPlatform instance;
        private bool signedIn;

        // What the service was sent while signed in, for tests to read.
        public readonly List<KeyValuePair<string, long>> ReportedScores = new List<KeyValuePair<string, long>>();
        public readonly List<string> UnlockedAchievements = new List<string>();
        public readonly Dictionary<string, uint> IncrementedEvents = new Dictionary<string, uint>();
        public readonly Dictionary<string, byte[]> SavedGames = new Dictionary<string, byte[]>();
        public int LeaderboardUIShown;
        public int AchievementsUIShown;
        public int SignInAttempts;

        public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }

        internal static void Reset()
        {
            instance = null;
            Social.Active = null;
        }

        // Makes Play Games the platform behind UnityEngine.Social.
        public static void Activate()
        {
            Social.Active = Instance;
        }

        // Test-only: true signs the player in at once and lets later sign-ins succeed; false signs out.
        // Nothing in the game calls it, so a plain run stays signed out.
        public void SignInForTests(bool signIn)
        {
            signedIn = signIn;
        }

        public ILocalUser localUser { get { return this; } }
        public IEventsClient Events { get { return this; } }
        public ISavedGameClient SavedGame { get { return this; } }

        bool ILocalUser.authenticated { get { return signedIn; } }

        // No account on this machine: sign-in fails unless a test has signed in.
        void ILocalUser.Authenticate(Action<bool> callback)
        {
            SignInAttempts++;
            if (callback != null) callback(signedIn);
        }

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

        void IEventsClient.IncrementEvent(string eventId, uint stepsToIncrement)
        {
            if (!signedIn) return;
            IncrementedEvents.TryGetValue(eventId, out uint count);
            IncrementedEvents[eventId] = count + stepsToIncrement;
        }

        // One device, so there is never a conflict to resolve: opening hands back the file.
        void ISavedGameClient.OpenWithAutomaticConflictResolution(string filename, DataSource source,
            ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
        {
            completedCallback(signedIn ? SavedGameRequestStatus.Success : SavedGameRequestStatus.AuthenticationError, signedIn ? new Metadata(filename) : null);
        }

        void ISavedGameClient.CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata,
            byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
        {
            if (signedIn) SavedGames[metadata.Filename] = updatedBinaryData;
            completedCallback(signedIn ? SavedGameRequestStatus.Success : SavedGameRequestStatus.AuthenticationError, signedIn ? metadata : null);
        }

        private class Metadata : ISavedGameMetadata
        {
            public Metadata(string filename) { Filename = filename; }

            public string Filename { get; }
        }
    }
}
