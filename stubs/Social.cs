// Stand-in for the game engine's social API and its local platform: the local user signs in at
// once, scores are kept per board in memory, and showing the boards prints them.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new Local();

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }

        void Authenticate(Action<bool> callback);

        void Authenticate(Action<bool, string> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }

        void ReportScore(long score, string board, Action<bool> callback);

        void ShowLeaderboardUI();
    }

    public class LocalUser : ILocalUser
    {
        public bool authenticated { get; internal set; }

        public void Authenticate(Action<bool> callback)
        {
            Authenticate((success, message) => callback(success));
        }

        public void Authenticate(Action<bool, string> callback)
        {
            Console.WriteLine("[Social] Signed in");
            authenticated = true;
            callback(true, null);
        }
    }

    public class Local : ISocialPlatform
    {
        internal readonly LocalUser user = new LocalUser();

        /// <summary>The last score reported to each board.</summary>
        public readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        public ILocalUser localUser { get { return user; } }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            // This keeps only the last score per board and succeeds even before sign-in, while
            // Unity's local platform ignores a score reported before the user is authenticated.
            scores[board] = score;
            callback(true);
        }

        public void ShowLeaderboardUI()
        {
            Console.WriteLine("[Social] Leaderboards:");
            foreach (var board in scores.Keys)
                ShowBoard(board);
        }

        protected void ShowBoard(string board)
        {
            long score;
            scores.TryGetValue(board, out score);
            Console.WriteLine("[Social] " + board + ": " + score);
        }
    }
}
