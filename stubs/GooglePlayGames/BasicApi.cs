// Stand-in for the Google Play Games plug-in's client API (namespace GooglePlayGames.BasicApi),
// written for this project: a plain local stand-in, not the vendor's code. DummyClient signs in a
// local player and keeps reported scores (best per board) and achievements in static dictionaries.
using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi
{
    public interface IPlayGamesClient
    {
        void Authenticate(Action<bool> callback, bool silent);
        bool IsAuthenticated();
        string GetUserId();
        void SubmitScore(string leaderboardId, long score, Action<bool> callback);
        void UnlockAchievement(string achievementId, Action<bool> callback);
        /// <summary>Partial progress in percent (0..100).</summary>
        void SetAchievementProgress(string achievementId, double percent, Action<bool> callback);
        void ShowLeaderboardUI(string leaderboardId);
        void ShowAchievementsUI();
    }

    /// <summary>
    /// This client signs in unless signInFails is set, and it keeps scores and achievements,
    /// whereas the plug-in's own DummyClient for unsupported platforms never signs in and stores
    /// nothing.
    /// </summary>
    public class DummyClient : IPlayGamesClient
    {
        /// <summary>Best score kept per leaderboard id.</summary>
        public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
        /// <summary>Progress in percent per achievement id (100 = unlocked).</summary>
        public static readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();
        /// <summary>Test switch: sign-in fails.</summary>
        public static bool signInFails;
        public static string playerId = "g01234567890", playerName = "Local Player";

        bool authenticated;

        /// <summary>
        /// silent is ignored, and sign-in turns out the same either way.
        /// </summary>
        public void Authenticate(Action<bool> callback, bool silent)
        {
            authenticated = !signInFails;
            Console.WriteLine("[Play Games] sign-in " + (authenticated ? "succeeded: " + playerName : "failed"));
            if (callback != null) callback(authenticated);
        }

        public bool IsAuthenticated() { return authenticated; }
        public string GetUserId() { return authenticated ? playerId : null; }

        public void SubmitScore(string leaderboardId, long score, Action<bool> callback)
        {
            if (authenticated)
            {
                long best;
                // Keeps the higher score on every board, though Play Games leaderboards can be set
                // so that lower scores rank best.
                if (!Scores.TryGetValue(leaderboardId, out best) || score > best) Scores[leaderboardId] = score;
                Console.WriteLine(string.Format("[Play Games] score {0} on {1} (best {2})", score, leaderboardId, Scores[leaderboardId]));
            }
            if (callback != null) callback(authenticated);
        }

        public void UnlockAchievement(string achievementId, Action<bool> callback) { SetAchievementProgress(achievementId, 100, callback); }

        public void SetAchievementProgress(string achievementId, double percent, Action<bool> callback)
        {
            if (authenticated)
            {
                double was;
                Achievements.TryGetValue(achievementId, out was);
                Achievements[achievementId] = Math.Max(was, Math.Min(100, percent));
                Console.WriteLine(string.Format("[Play Games] achievement {0}: {1}%{2}", achievementId, Achievements[achievementId],
                    Achievements[achievementId] >= 100 ? " (unlocked)" : ""));
            }
            if (callback != null) callback(authenticated);
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            Console.WriteLine("[Play Games] Leaderboards:" + (Scores.Count == 0 ? " (none)" : ""));
            foreach (KeyValuePair<string, long> s in Scores)
                if (leaderboardId == null || leaderboardId == s.Key) Console.WriteLine(string.Format("  {0}: {1}", s.Key, s.Value));
        }

        public void ShowAchievementsUI()
        {
            Console.WriteLine("[Play Games] Achievements:" + (Achievements.Count == 0 ? " (none)" : ""));
            foreach (KeyValuePair<string, double> a in Achievements)
                Console.WriteLine(string.Format("  {0}: {1}%{2}", a.Key, a.Value, a.Value >= 100 ? " unlocked" : ""));
        }
    }
}
