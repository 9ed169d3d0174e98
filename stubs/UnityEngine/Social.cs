// Stand-in for the Unity engine (Social API and UnityEngine.SocialPlatforms): written for this project, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Social profiles and platforms with only a few of Unity's members; Unity's IUserProfile,
    /// ILocalUser and ISocialPlatform also expose names, ids, friends and loading calls.
    /// Social.Active is LocalPlatform unless the host sets another platform.
    /// </summary>
    public interface IUserProfile { }
    public interface ILocalUser : IUserProfile { void Authenticate(Action<bool> callback); bool authenticated { get; } }
    public interface IAchievement { }
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowLeaderboardUI();
        void ShowAchievementsUI();
    }

    // The default platform: a local user that always signs in; reports are kept and answered true.
    public class LocalPlatform : ISocialPlatform
    {
        public class User : ILocalUser
        {
            bool signedIn;
            public bool authenticated { get { return signedIn; } }
            public void Authenticate(Action<bool> callback) { signedIn = true; if (callback != null) callback(true); }
        }
        readonly User user = new User();
        public readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        public readonly Dictionary<string, double> progress = new Dictionary<string, double>();
        public ILocalUser localUser { get { return user; } }
        public void ReportScore(long score, string board, Action<bool> callback) { scores[board ?? ""] = score; if (callback != null) callback(true); }
        public void ReportProgress(string id, double p, Action<bool> callback) { progress[id ?? ""] = p; if (callback != null) callback(true); }
        public void ShowLeaderboardUI() { Console.Out.WriteLine("Social: leaderboard UI (" + scores.Count + " boards)"); }
        public void ShowAchievementsUI() { Console.Out.WriteLine("Social: achievements UI (" + progress.Count + " achievements)"); }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;
        public static ISocialPlatform Active { get { return active ?? (active = new LocalPlatform()); } set { active = value; } }
        internal static void ResetDefault() { active = null; }
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
    }
}
