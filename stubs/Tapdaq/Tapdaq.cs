// Stand-in for the Tapdaq ad SDK (namespace Tapdaq; the SDK and its ad network are not available here).
// Init loads the config at once (TapdaqConfigLoaded). An ad requested with Load... is ready
// AdManager.LoadSeconds later (unscaled time), when AdAvailable is raised for it. Showing a ready
// ad raises AdWillDisplay and uses it up; a rewarded video then raises RewardVideoValidated, valid
// unless the host set AdManager.CloseNextVideoEarly. Showing an ad that is not ready raises
// AdNotAvailable. The SDK state lives on a hidden DontDestroyOnLoad object: a fresh engine world
// (EngineHost.Reset) starts uninitialised with no ads loaded.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Tapdaq
{
    public class TDAdEvent
    {
        public string adType;
        public string tag;
        public string message;

        public TDAdEvent(string adType, string tag, string message)
        {
            this.adType = adType;
            this.tag = tag;
            this.message = message;
        }
    }

    public class TDVideoReward
    {
        public string Tag { get; }
        public bool RewardValid { get; }

        public TDVideoReward(string tag, bool rewardValid)
        {
            Tag = tag;
            RewardValid = rewardValid;
        }
    }

    public static class TDCallbacks
    {
        public static event Action TapdaqConfigLoaded;
        public static event Action<TDAdEvent> AdAvailable;
        public static event Action<TDAdEvent> AdNotAvailable;
        public static event Action<TDAdEvent> AdError;
        public static event Action<TDAdEvent> AdWillDisplay;
        public static event Action<TDVideoReward> RewardVideoValidated;

        // A restarted app has no listeners from the last run (the reset world calls no OnDisable).
        static TDCallbacks()
        {
            EngineHost.AfterReset += () =>
            {
                TapdaqConfigLoaded = null;
                AdAvailable = AdNotAvailable = AdError = AdWillDisplay = null;
                RewardVideoValidated = null;
            };
        }

        internal static void RaiseConfigLoaded()
        {
            TapdaqConfigLoaded?.Invoke();
        }

        internal static void RaiseAdAvailable(TDAdEvent e)
        {
            AdAvailable?.Invoke(e);
        }

        internal static void RaiseAdNotAvailable(TDAdEvent e)
        {
            AdNotAvailable?.Invoke(e);
        }

        internal static void RaiseAdWillDisplay(TDAdEvent e)
        {
            AdWillDisplay?.Invoke(e);
        }

        internal static void RaiseRewardVideoValidated(TDVideoReward reward)
        {
            RewardVideoValidated?.Invoke(reward);
        }
    }

    public static class AdManager
    {
        internal const string RewardAd = "REWARD_AD";
        internal const string Interstitial = "INTERSTITIAL";
        internal const string Video = "VIDEO";

        // Stand-in only: the next rewarded video is closed before its end (RewardValid false). Reset after use.
        public static bool CloseNextVideoEarly;

        // Stand-in only: how long an ad takes to load, in unscaled seconds.
        public static float LoadSeconds = 1f;

        static TapdaqSession session;

        static AdManager()
        {
            EngineHost.AfterReset += () => CloseNextVideoEarly = false;
        }

        static TapdaqSession Session
        {
            get
            {
                if (session == null)
                {
                    GameObject go = new GameObject("[Tapdaq]");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    session = go.AddComponent<TapdaqSession>();
                }
                return session;
            }
        }

        public static bool IsInitialised()
        {
            return session != null && session.initialised;
        }

        public static void Init()
        {
            Session.initialised = true;
            TDCallbacks.RaiseConfigLoaded();
        }

        public static void LoadRewardedVideo(string tag)
        {
            Session.Load(RewardAd, tag);
        }

        public static void LoadInterstitial(string tag)
        {
            Session.Load(Interstitial, tag);
        }

        public static void LoadVideo(string tag)
        {
            Session.Load(Video, tag);
        }

        public static bool IsRewardedVideoReady(string tag)
        {
            return session != null && session.ready.Contains((RewardAd, tag));
        }

        public static bool IsInterstitialReady(string tag)
        {
            return session != null && session.ready.Contains((Interstitial, tag));
        }

        public static bool IsVideoReady(string tag)
        {
            return session != null && session.ready.Contains((Video, tag));
        }

        public static void ShowRewardVideo(string tag)
        {
            if (!Show(RewardAd, tag))
            {
                return;
            }
            bool valid = !CloseNextVideoEarly;
            CloseNextVideoEarly = false;
            Debug.Log("Ad: rewarded video " + tag + (valid ? " watched to the end" : " closed early"));
            TDCallbacks.RaiseRewardVideoValidated(new TDVideoReward(tag, valid));
        }

        public static void ShowInterstitial(string tag)
        {
            if (Show(Interstitial, tag))
            {
                Debug.Log("Ad: interstitial " + tag);
            }
        }

        public static void ShowVideo(string tag)
        {
            if (Show(Video, tag))
            {
                Debug.Log("Ad: video " + tag);
            }
        }

        public static void OnApplicationPause(bool paused)
        {
            if (session != null)
            {
                session.paused = paused;
            }
        }

        static bool Show(string adType, string tag)
        {
            if (session == null || !session.ready.Remove((adType, tag)))
            {
                TDCallbacks.RaiseAdNotAvailable(new TDAdEvent(adType, tag, "No " + adType + " ad loaded for tag " + tag));
                return false;
            }
            TDCallbacks.RaiseAdWillDisplay(new TDAdEvent(adType, tag, "Displaying"));
            return true;
        }
    }

    // The SDK's state in this engine world; completes loads when their time has come.
    internal sealed class TapdaqSession : MonoBehaviour
    {
        internal bool initialised;
        internal bool paused;
        internal readonly HashSet<(string adType, string tag)> ready = new HashSet<(string, string)>();
        readonly List<(string adType, string tag, float due)> loading = new List<(string, string, float)>();

        internal void Load(string adType, string tag)
        {
            if (!loading.Exists(l => l.adType == adType && l.tag == tag))
            {
                loading.Add((adType, tag, Time.unscaledTime + AdManager.LoadSeconds));
            }
        }

        void Update()
        {
            if (paused)
            {
                return;
            }
            foreach ((string adType, string tag, float due) load in loading.ToArray())
            {
                if (Time.unscaledTime >= load.due)
                {
                    loading.Remove(load);
                    ready.Add((load.adType, load.tag));
                    TDCallbacks.RaiseAdAvailable(new TDAdEvent(load.adType, load.tag, "Loaded"));
                }
            }
        }
    }
}
