// Stand-in for the games sign-in and leaderboard SDK (GooglePlayGames): a local platform. Activate
// makes it the Social platform; Authenticate signs a local player in; ReportScore keeps the best score
// per leaderboard id; ShowLeaderboardUI prints that leaderboard. No server is reached.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;

        static PlayGamesPlatform() => Host.FreshStart += () => instance = null;

        public static PlayGamesPlatform Instance => instance ??= new PlayGamesPlatform();

        /// <summary>The best score per leaderboard id; it outlives a restart, as a server's would.</summary>
        public static readonly Dictionary<string, long> Leaderboards = new Dictionary<string, long>();

        readonly LocalUser user = new LocalUser();
        public ILocalUser localUser => user;

        public static void Activate() => Social.Active = Instance;

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!Leaderboards.TryGetValue(board, out long best) || score > best) Leaderboards[board] = score;
            callback(true);
        }

        public void ShowLeaderboardUI(string board) =>
            Console.WriteLine("leaderboard " + board + ": " + (Leaderboards.TryGetValue(board, out long best) ? "local player " + best + " m" : "no scores"));

        public void SignOut() => user.authenticated = false;

        sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback(true);
            }
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    // The namespace that GPGSIds.cs imports; nothing in it is called.
    internal static class Namespace { }
}
