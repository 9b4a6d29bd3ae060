// Stand-in for the Google Play Games plug-in: once activated it is the social platform, a local
// one that can also show a single board and sign out.
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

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
    public class PlayGamesPlatform : Local
    {
        internal static PlayGamesPlatform instance;

        public static bool DebugLogEnabled;

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            if (instance == null)
                instance = new PlayGamesPlatform();
            Social.Active = instance;
            return instance;
        }

        public void ShowLeaderboardUI(string board)
        {
            ShowBoard(board);
        }

        public void SignOut()
        {
            System.Console.WriteLine("[Social] Signed out");
            user.authenticated = false;
        }
    }
}
