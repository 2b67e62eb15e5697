/*
 * Shop-scene variant of the rewarded-video button: it shows, hides and pays the same way but
 * neither initialises the SDK nor requests ads. It relies on ads loaded elsewhere.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

namespace CrossbarChallenge
{
	public class VideoRewardShop : MonoBehaviour
	{
		public Image RewardButton;
		public ReporterController Reporter;
		public TextMeshProUGUI CoinAmount;

		// Use this for initialization
		void Start ()
		{
			Button Reward = RewardButton.GetComponent<Button>();

			Reward.onClick.RemoveAllListeners();
			Reward.onClick.AddListener(TappedReward);
		}
			
		void OnEnable()
		{
			Tapdaq.TDCallbacks.AdAvailable += OnAdAvailable;
			Tapdaq.TDCallbacks.RewardVideoValidated += OnRewardVideoValidated;
			Tapdaq.TDCallbacks.AdWillDisplay += OnAdWillDisplay;
		}

		void OnDisable()
		{
			Tapdaq.TDCallbacks.AdAvailable -= OnAdAvailable;
			Tapdaq.TDCallbacks.RewardVideoValidated -= OnRewardVideoValidated;
			Tapdaq.TDCallbacks.AdWillDisplay -= OnAdWillDisplay;
		}

		void OnAdAvailable(Tapdaq.TDAdEvent e)
		{
			Debug.Log("Tapdaq ad loaded");
			if (e.adType == "REWARD_AD" && e.tag == "reward_video")
			{
				RewardButton.gameObject.SetActive(true);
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
			// No tag is checked here, so any valid rewarded video validated while "Shop" is active
			// credits 500 coins.
			if ((SceneManager.GetActiveScene().name == "Shop") && (videoReward.RewardValid))
			{
				int Coins = PlayerPrefs.GetInt(GameData.CoinsGlobal, 0);

				PlayerPrefs.SetInt(GameData.CoinsGlobal, Coins + 500);

				// The label is refilled from PlayerPrefs so it shows the stored total after the
				// increase.
				CoinAmount.text = string.Empty + PlayerPrefs.GetInt(GameData.CoinsGlobal, 0);

				Reporter.TimedMessage("You have been rewarded 500 coins for watching!", 50f);
			}
		}

		public void TappedReward()
		{
			Tapdaq.AdManager.ShowRewardVideo("reward_video");
		}
	}
}
