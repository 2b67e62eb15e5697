/*
 * Offers a rewarded video for an extra pack on the main menu. ShowOrNot reveals the button when a
 * video is ready, or otherwise asks for one to load; tapping plays it, and a valid reward with the
 * matching tag opens the pack screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace CrossbarChallenge
{
    public class GetAnothePack : MonoBehaviour
    {
        public Button VideoAdButton;
        public MainMenu MM;

        void Start()
        {
            VideoAdButton.onClick.RemoveAllListeners();
            VideoAdButton.onClick.AddListener(TappedReward);
        }

        private void OnEnable()
        {
            Tapdaq.TDCallbacks.RewardVideoValidated += OnRewardVideoValidated;
        }

        private void OnDisable()
        {
            Tapdaq.TDCallbacks.RewardVideoValidated -= OnRewardVideoValidated;
			VideoAdButton.gameObject.SetActive(false);
        }

        private void OnRewardVideoValidated(Tapdaq.TDVideoReward videoReward)

        {
            // The cup controller listens for the same callback and tag; the scene-name checks keep
            // each handler to its own scene.
            if (SceneManager.GetActiveScene().name == "MainMenu" && videoReward.RewardValid && videoReward.Tag == "retry_cup_challenge")
            {
                MM.OpenPackScreen();
            }
			// The button hides after any result, so ShowOrNot must be called again to offer
			// another video.
			VideoAdButton.gameObject.SetActive(false);
        }

        public void TappedReward()
        {
			Tapdaq.AdManager.ShowRewardVideo("retry_cup_challenge");
        }

        public void ShowOrNot()
        {
			if(Tapdaq.AdManager.IsRewardedVideoReady("retry_cup_challenge"))
            {
				VideoAdButton.gameObject.SetActive(true);
            }
            else
            {
				Tapdaq.AdManager.LoadRewardedVideo("retry_cup_challenge");
            }
        }
    }
}
