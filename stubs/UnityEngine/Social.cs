// Stand-in for UnityEngine.SocialPlatforms (the Unity engine is not available here): Social forwards to
// the active platform (the GooglePlayGames stand-in sets itself active); the default platform signs the
// local user in at once and keeps the best score per leaderboard, as Unity's local platform does.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void Authenticate(ILocalUser user, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowLeaderboardUI();
    }

    internal sealed class LocalPlatform : ISocialPlatform
    {
        sealed class LocalUser : ILocalUser
        {
            readonly LocalPlatform platform;

            public LocalUser(LocalPlatform platform)
            {
                this.platform = platform;
            }

            public string userName { get { return "Local User"; } }
            public string id { get { return "0"; } }
            public bool authenticated { get; set; }

            public void Authenticate(Action<bool> callback)
            {
                platform.Authenticate(this, callback);
            }
        }

        readonly LocalUser user;
        readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        public LocalPlatform()
        {
            user = new LocalUser(this);
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        public void Authenticate(ILocalUser who, Action<bool> callback)
        {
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
            if (!scores.TryGetValue(board, out long best) || score > best)
            {
                scores[board] = score;
            }
            callback?.Invoke(true);
        }

        public void ShowLeaderboardUI()
        {
            foreach (KeyValuePair<string, long> pair in scores)
            {
                EngineHost.Print("Leaderboard " + pair.Key + ": " + pair.Value);
            }
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;

        public static ISocialPlatform Active
        {
            get
            {
                if (active == null)
                {
                    active = new LocalPlatform();
                }
                return active;
            }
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

        public static void ShowLeaderboardUI()
        {
            Active.ShowLeaderboardUI();
        }
    }
}
