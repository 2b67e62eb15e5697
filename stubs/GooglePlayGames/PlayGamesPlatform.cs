// Stand-in for the Google Play Games plugin (namespace GooglePlayGames; the plugin and Google's service
// are not available here): Activate makes it Social.Active; the local user signs in at once;
// ReportScore keeps the best score per leaderboard; ShowLeaderboardUI prints the boards. A fresh engine
// world (EngineHost.Reset) gets a fresh platform.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        sealed class PlayGamesLocalUser : ILocalUser
        {
            readonly PlayGamesPlatform platform;

            public PlayGamesLocalUser(PlayGamesPlatform platform)
            {
                this.platform = platform;
            }

            public string userName { get { return "Player"; } }
            public string id { get { return "player-1"; } }
            public bool authenticated { get; set; }

            public void Authenticate(Action<bool> callback)
            {
                platform.Authenticate(this, callback);
            }
        }

        static PlayGamesPlatform instance;
        readonly PlayGamesLocalUser user;
        readonly SortedDictionary<string, long> scores = new SortedDictionary<string, long>();

        static PlayGamesPlatform()
        {
            EngineHost.AfterReset += () => instance = null;
        }

        PlayGamesPlatform()
        {
            user = new PlayGamesLocalUser(this);
        }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayGamesPlatform();
                }
                return instance;
            }
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        public void Authenticate(ILocalUser who, Action<bool> callback)
        {
            // Sign-in always succeeds at once and ignores the user given; the real plugin signs in
            // through Google Play services and can fail.
            user.authenticated = true;
            callback?.Invoke(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!user.authenticated)
            {
                callback?.Invoke(false);
                return;
            }
            // Scores stay local, with the higher one kept; the real plugin sends them to Google's
            // servers.
            if (!scores.TryGetValue(board, out long best) || score > best)
            {
                scores[board] = score;
            }
            callback?.Invoke(true);
        }

        public void ShowLeaderboardUI()
        {
            // Logs the boards instead of opening the plugin's leaderboard screen.
            Debug.Log("Leaderboards:" + (scores.Count == 0 ? " no scores yet" : ""));
            foreach (KeyValuePair<string, long> pair in scores)
            {
                Debug.Log("  " + pair.Key + ": " + pair.Value);
            }
        }
    }
}
