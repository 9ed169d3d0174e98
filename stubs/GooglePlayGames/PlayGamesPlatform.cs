// Stand-in for the Google Play Games plug-in's Social platform (namespace GooglePlayGames), written
// for this project: a plain local stand-in, not the vendor's code. Activate makes Social use a
// PlayGamesPlatform over the client that src's PlayGamesClientFactory returns.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        readonly PlayGamesPlatform platform;
        internal PlayGamesLocalUser(PlayGamesPlatform platform) { this.platform = platform; }
        public void Authenticate(Action<bool> callback) { platform.Authenticate(callback); }
        public bool authenticated { get { return platform.IsAuthenticated(); } }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;
        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform(PlayGamesClientFactory.GetPlatformPlayGamesClient())); } }

        internal readonly IPlayGamesClient Client;
        readonly PlayGamesLocalUser user;

        internal PlayGamesPlatform(IPlayGamesClient client) { Client = client; user = new PlayGamesLocalUser(this); }

        public static PlayGamesPlatform Activate()
        {
            Log("Activating PlayGamesPlatform.");
            instance = new PlayGamesPlatform(PlayGamesClientFactory.GetPlatformPlayGamesClient());
            Social.Active = instance;
            return Instance;
        }

        static void Log(string msg) { if (DebugLogEnabled) Debug.Log("[Play Games Plugin DLL] " + msg); }

        public ILocalUser localUser { get { return user; } }

        public void Authenticate(Action<bool> callback)
        {
            if (Client.IsAuthenticated()) { if (callback != null) callback(true); return; }
            Log("Starting authentication.");
            Client.Authenticate(callback, false);
        }

        public bool IsAuthenticated() { return Client.IsAuthenticated(); }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!IsAuthenticated()) { Log("ReportScore: not signed in."); if (callback != null) callback(false); return; }
            Client.SubmitScore(board, score, callback);
        }

        public void ReportProgress(string id, double progress, Action<bool> callback)
        {
            if (!IsAuthenticated()) { Log("ReportProgress: not signed in."); if (callback != null) callback(false); return; }
            if (progress >= 100) Client.UnlockAchievement(id, callback);
            else Client.SetAchievementProgress(id, progress, callback);
        }

        /// <summary>
        /// Passes a null board, which DummyClient turns into a console listing of all boards,
        /// whereas the plug-in opens the native leaderboard screen.
        /// </summary>
        public void ShowLeaderboardUI() { if (IsAuthenticated()) Client.ShowLeaderboardUI(null); }
        public void ShowAchievementsUI() { if (IsAuthenticated()) Client.ShowAchievementsUI(); }
    }
}
