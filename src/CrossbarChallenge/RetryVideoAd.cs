/*
 * Offers a rewarded video as the way to retry the cup challenge. ShowOrNotRetry reveals the button
 * background only when a video is ready, and otherwise requests one. Tapping plays the video. A
 * validated reward hides the background, and raises RetryCupChallenge only in the scene named Cup
 * with a valid reward.
 */
using UnityEngine;
using UnityEngine.UI;
using Tapdaq;
using UnityEngine.SceneManagement;


namespace CrossbarChallenge
{
	public class RetryVideoAd : MonoBehaviour {

		public Image RetryButton;
		public GameObject RetryButtonBG;

		// Use this for initialization
		void Start () {
			GlobalContext.RegisterForSignals (this);

			Button retryButton = RetryButton.GetComponent<Button> ();
			retryButton.onClick.RemoveAllListeners ();
			retryButton.onClick.AddListener(TappedReward);
		}

		/// <summary>
		/// Subscribed only while enabled, so a disabled panel ignores reward callbacks.
		/// </summary>
		void OnEnable()
		{
			TDCallbacks.RewardVideoValidated += OnRewardVideoValidated;
		}
		
		void OnDisable()
		{
			TDCallbacks.RewardVideoValidated -= OnRewardVideoValidated;
		}
		
		void OnRewardVideoValidated( TDVideoReward videoReward )
		{
			RetryButtonBG.SetActive (false);

			Scene scene = SceneManager.GetActiveScene();
			if(scene.name == "Cup" && videoReward.RewardValid){
				GlobalContext.SignalManager.Invoke<RetryCupChallenge>();
			}
		}

		public void TappedReward(){
			AdManager.ShowRewardVideo("retry_cup_challenge");
		}


		public void ShowOrNotRetry(){
			if (AdManager.IsRewardedVideoReady ("retry_cup_challenge")) {
				RetryButtonBG.SetActive (true);
			} else {
				AdManager.LoadRewardedVideo("retry_cup_challenge");
			}
		}

		public void DisableRetryButton(){
			RetryButtonBG.SetActive (false);
		}
		

	}
}
