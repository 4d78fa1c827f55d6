// Stand-in for GooglePlayGames.PlayGamesPlatform (Google Play Games plugin): sign-in, leaderboards, achievements, events and saved games; scores, shown screens and saved games are recorded instead of sent.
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

        // Whether a sign-in succeeds: no account on this machine unless the example's --signed-in
        // option or a test says there is one.
        public bool AcceptsSignIn;

        // What the service was sent while signed in, for the example and tests to read.
        public readonly List<KeyValuePair<string, long>> ReportedScores = new List<KeyValuePair<string, long>>();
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

        public ILocalUser localUser { get { return this; } }
        public IEventsClient Events { get { return this; } }
        public ISavedGameClient SavedGame { get { return this; } }

        bool ILocalUser.authenticated { get { return signedIn; } }

        void ILocalUser.Authenticate(Action<bool> callback)
        {
            SignInAttempts++;
            signedIn = signedIn || AcceptsSignIn;
            if (callback != null) callback(signedIn);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (signedIn) ReportedScores.Add(new KeyValuePair<string, long>(board, score));
            if (callback != null) callback(signedIn);
        }

        public void UnlockAchievement(string achievementID, Action<bool> callback)
        {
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
