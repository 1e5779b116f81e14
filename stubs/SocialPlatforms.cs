// A plain stand-in for Unity's Social API (UnityEngine.SocialPlatforms) and the Google Play
// Games plugin (GooglePlayGames); not the real thing. Only the members the game's scripts call.
// Sign-in succeeds; reported scores and achievement progress are kept in memory
// (SocialRecord) and LoadAchievements gives them back; the UI calls are logged.
// Answers come on a later frame (Engine.After), as the real services send them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;

        public static ISocialPlatform Active
        {
            get { return active ?? (active = new SocialRecord()); }
            set { active = value; }
        }

        public static ILocalUser localUser
        {
            get { return Active.localUser; }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            Active.LoadAchievements(callback);
        }

        public static void ShowLeaderboardUI()
        {
            Active.ShowLeaderboardUI();
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        void ShowLeaderboardUI();
    }

    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; }
        double percentCompleted { get; }
        bool completed { get; }
        DateTime lastReportedDate { get; }
    }

    // Stand-in only: the in-memory platform (the default Social.Active), and the record every
    // platform here shares, readable by tests.
    public class SocialRecord : ISocialPlatform, ILocalUser
    {
        // Achievement id -> percent completed (the highest reported).
        public static readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();
        // Every reported score, in order, with its leaderboard id.
        public static readonly List<KeyValuePair<string, long>> Scores = new List<KeyValuePair<string, long>>();

        static readonly Dictionary<string, DateTime> reportedAt = new Dictionary<string, DateTime>();

        public ILocalUser localUser
        {
            get { return this; }
        }

        public void Authenticate(Action<bool> callback)
        {
            Debug.Log("Social: signed in");
            // Sign-in always succeeds here, unlike the real services, where it can fail or be
            // cancelled.
            Answer(callback, true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Scores.Add(new KeyValuePair<string, long>(board, score));
            Debug.Log("Social: score " + score + " reported to " + board);
            Answer(callback, true);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            double before;
            if (!Achievements.TryGetValue(achievementID, out before) || progress > before)
                Achievements[achievementID] = progress;
            reportedAt[achievementID] = DateTime.Now;
            Debug.Log("Social: achievement " + achievementID + " at " + progress + "%");
            Answer(callback, true);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            IAchievement[] list = Achievements
                .Select(pair => (IAchievement)new Achievement(pair.Key, pair.Value, reportedAt[pair.Key]))
                .ToArray();
            Debug.Log("Social: " + list.Length + " achievements loaded");
            Engine.After(0f, () => { if (callback != null) callback(list); });
        }

        public void ShowLeaderboardUI()
        {
            // Nothing is shown and the call is only logged, while the real platform opens its
            // leaderboard view.
            Debug.Log("Social: leaderboard UI shown");
        }

        static void Answer(Action<bool> callback, bool result)
        {
            Engine.After(0f, () => { if (callback != null) callback(result); });
        }

        class Achievement : IAchievement
        {
            public Achievement(string id, double percent, DateTime date)
            {
                this.id = id;
                percentCompleted = percent;
                lastReportedDate = date;
            }

            public string id { get; private set; }
            public double percentCompleted { get; private set; }
            public bool completed { get { return percentCompleted >= 100.0; } }
            public DateTime lastReportedDate { get; private set; }
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    // The game's scripts only import this namespace; nothing in it is called.
    internal static class GameCenterNamespace
    {
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;
    using UnityEngine;

    public class PlayGamesPlatform : SocialRecord
    {
        static PlayGamesPlatform instance;

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get { return instance ?? (instance = new PlayGamesPlatform()); }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            // The configuration argument is ignored here, while the plugin applies its settings.
            instance = new PlayGamesPlatform();
            Debug.Log("PlayGamesPlatform: initialized");
        }

        // Makes Play Games the Social.Active platform.
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            Debug.Log("PlayGamesPlatform: activated");
            return Instance;
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            Debug.Log("PlayGamesPlatform: leaderboard UI shown for " + leaderboardId);
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("PlayGamesPlatform: achievements UI shown");
        }
    }
}
