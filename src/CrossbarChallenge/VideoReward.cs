/*
 * Shows a rewarded-video button on the main menu and pays 500 coins when Tapdaq validates a
 * watched "reward_video" ad. Start initialises the ad manager if needed and wires the button,
 * while OnEnable and OnDisable attach and detach the static Tapdaq callbacks, so handlers run only
 * while the component is enabled. Once the SDK config loads, ads are requested; AdAvailable
 * reveals the button, AdWillDisplay hides it, and RewardVideoValidated adds the coins to
 * PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace CrossbarChallenge
{
	public class VideoReward:MonoBehaviour
	{
		public Image RewardButton;
		public ReporterController Reporter;

		// Use this for initialization
		void Start()
		{
			if (!Tapdaq.AdManager.IsInitialised())
			{
				Tapdaq.AdManager.Init();
			}

			Button Reward = RewardButton.GetComponent<Button>();

			// RemoveAllListeners drops only listeners added from script, so Inspector-assigned
			// handlers on the button still fire alongside TappedReward.
			Reward.onClick.RemoveAllListeners();
			Reward.onClick.AddListener(TappedReward);
		}

		private void OnTapdaqConfigLoaded()
		{
			Tapdaq.AdManager.LoadRewardedVideo("reward_video");
			Tapdaq.AdManager.LoadInterstitial("world_tour_inter");
			Tapdaq.AdManager.LoadVideo("world_tour_video");

			Debug.Log("Tapdaq load ad called");
		}

		void OnApplicationPause(bool pauseStatus)
		{
			// The SDK is told about every pause and resume of the app.
			Tapdaq.AdManager.OnApplicationPause(pauseStatus);
		}

		void OnEnable()
		{
			Tapdaq.TDCallbacks.AdAvailable += OnAdAvailable;
			Tapdaq.TDCallbacks.RewardVideoValidated += OnRewardVideoValidated;
			Tapdaq.TDCallbacks.TapdaqConfigLoaded += OnTapdaqConfigLoaded;
			Tapdaq.TDCallbacks.AdNotAvailable += OnAdNotAvailable;
			Tapdaq.TDCallbacks.AdError += OnAdError;
			Tapdaq.TDCallbacks.AdWillDisplay += OnAdWillDisplay;
		}

		void OnDisable()
		{
			Tapdaq.TDCallbacks.AdAvailable -= OnAdAvailable;
			Tapdaq.TDCallbacks.RewardVideoValidated -= OnRewardVideoValidated;
			Tapdaq.TDCallbacks.TapdaqConfigLoaded -= OnTapdaqConfigLoaded;
			Tapdaq.TDCallbacks.AdNotAvailable -= OnAdNotAvailable;
			Tapdaq.TDCallbacks.AdError -= OnAdError;
			Tapdaq.TDCallbacks.AdWillDisplay -= OnAdWillDisplay;
		}

		private void OnAdError(Tapdaq.TDAdEvent e)
		{
			Debug.Log("Tapdaq ad error: " + e.message);
		}

		private void OnAdNotAvailable(Tapdaq.TDAdEvent e)
		{
			Debug.Log("Tapdaq ad not available: " + e.message);
		}

		void OnAdAvailable(Tapdaq.TDAdEvent e)
		{
			Debug.Log("Tapdaq ad loaded");
			// Matching both type and tag keeps interstitials, plain videos and other reward tags
			// from toggling this button.
			if (e.adType == "REWARD_AD" && e.tag == "reward_video")
			{
				RewardButton.gameObject.SetActive(true);

				Tapdaq.AdManager.LoadRewardedVideo("retry_cup_challenge");
			}
		}

		void OnAdWillDisplay(Tapdaq.TDAdEvent e)
		{
			if (e.adType == "REWARD_AD" && e.tag == "reward_video")
			{
				RewardButton.gameObject.SetActive(false);
			}
		}

		void OnRewardVideoValidated(Tapdaq.TDVideoReward videoReward)
		{
			// VideoRewardShop listens to the same static event but checks for "Shop", so the
			// active scene decides which component pays out.
			if ((SceneManager.GetActiveScene().name == "MainMenu") && (videoReward.RewardValid) && (videoReward.Tag == "reward_video"))
			{
				int Coins = PlayerPrefs.GetInt(GameData.CoinsGlobal, 0);

				// The stored total is read with default 0 and raised by 500, e.g. 1200 becomes
				// 1700.
				PlayerPrefs.SetInt(GameData.CoinsGlobal, Coins + 500);

				Reporter.TimedMessage("You have been rewarded 500 coins for watching!", 50f);
			}
		}

		public void TappedReward()
		{
			Tapdaq.AdManager.ShowRewardVideo("reward_video");
		}
	}
}
