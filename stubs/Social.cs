// Stand-in for the Unity engine's social API on its local platform (UnityEngine.Social,
// UnityEngine.SocialPlatforms): a local user signs in here, scores and progress are kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string userName { get; }
        string id { get; }
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    class LocalUser : ILocalUser
    {
        public string userName { get; private set; } = "Uninitialized";
        public string id { get; private set; } = "0";
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            userName = "Local User";
            id = "1000";
            authenticated = true;
            callback?.Invoke(true);
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        static readonly Dictionary<string, double> progress = new Dictionary<string, double>();

        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            scores[board] = score;
            Console.WriteLine("social: score " + score + " to " + board);
            callback?.Invoke(true);
        }

        public static void ReportProgress(string achievement, double percent, Action<bool> callback)
        {
            progress[achievement] = percent;
            Console.WriteLine("social: progress " + achievement + " " + Percent(percent));
            callback?.Invoke(true);
        }

        public static void ShowLeaderboardUI() =>
            Console.WriteLine("social: leaderboards " + string.Join(", ", scores.Select(s => s.Key + "=" + s.Value)));

        public static void ShowAchievementsUI() =>
            Console.WriteLine("social: achievements " + string.Join(", ", progress.Select(p => p.Key + "=" + Percent(p.Value))));

        static string Percent(double percent) => percent.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + "%";
    }
}
