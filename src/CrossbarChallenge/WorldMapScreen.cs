/*
 * Drives the world map menu: location pins and cards, a stats dialog, and moves to shop, main menu
 * or gameplay among scenes that stay loaded and are switched with SetActiveScene. Start wires the
 * buttons, registers for signals and shows fan and coin totals from PlayerPrefs. The StartMenus
 * signal brings the map back and fades the scrim out; StartShop hides it. Play raises the scrim,
 * loads the current location's asset bundle in a coroutine that sends StartGameSession and
 * LoadCountryData, and deactivates the map once the scrim tween ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.IO;
using TMPro;
using UnityEngine.SceneManagement;
using SimpleSignals;
using DG.Tweening;
using System.Collections.Generic;

namespace CrossbarChallenge
{
	public class WorldMapScreen : MonoBehaviour
	{
		public LocationPin[] Locations;
		public Button PlayButton;
		public Button ShopButton;

		public Button BackButton;
		public Button statsButton;
		public LocationPin CurrentLocation;
		public Camera GameMenuCamera;
		public TextMeshProUGUI TotalFansLabel;
		public TextMeshProUGUI TotalCoinsLabel;

		public CanvasGroup Scrim;

		public Image statsDialog;

		public GameObject FirstEntry;
		public SocialDialog socialDialog;
		private void Start ()
		{
			// Cards are faded to zero alpha first, so only the first location's card is visible at
			// start.
			HideAllLocationCards ();
			Locations [0].ShowCard ();
			ShowUnlockedPins ();
			PlayButton.onClick.RemoveAllListeners ();
			PlayButton.onClick.AddListener (OnPlayClicked);
			ShopButton.onClick.RemoveAllListeners ();
			ShopButton.onClick.AddListener (OnShopButtonClicked);
			BackButton.onClick.RemoveAllListeners ();
			BackButton.onClick.AddListener (OnBackButtonClicked);
			statsButton.onClick.RemoveAllListeners ();
			statsButton.onClick.AddListener (OpenStatsDialog);
			this.statsDialog.GetComponent<Button> ().onClick.RemoveAllListeners ();
			this.statsDialog.GetComponent<Button> ().onClick.AddListener (closeStatsDialog);

			GlobalContext.RegisterForSignals (this);
			GlobalContext.SignalManager.Invoke<SetInputEnabled> (false);
			TotalFansLabel.text = PlayerPrefs.GetInt (GameData.FansGlobal, 0).ToString ();
			TotalCoinsLabel.text = PlayerPrefs.GetInt (GameData.CoinsGlobal, 0).ToString ();
			// The scrim starts transparent and non-blocking so the map takes input.
			Scrim.alpha = 0f;
			Scrim.blocksRaycasts = Scrim.interactable = false;
		}

		private void Update ()
		{
			// Handle back buttons

			if (Input.GetKeyDown (KeyCode.Escape))
			{
				// Other loaded scenes keep this object updating, so Escape acts only while
				// GameMenus is active, closing the stats dialog before going back.
				if (SceneManager.GetActiveScene ().name == "GameMenus")
				{
					closeStatsDialog ();
					OnBackButtonClicked ();
				}
			}
		}

		public void OpenStatsDialog ()
		{
			GlobalContext.SignalManager.Invoke<PlaySound> ("ui1");
			// Turning off both interactable and raycastTarget stops repeat taps while the dialog
			// is open; closeStatsDialog restores both.
			statsButton.interactable = false;
			statsButton.gameObject.GetComponent<Image> ().raycastTarget = false;
			this.statsDialog.gameObject.SetActive (true);
			// The dialog pops from half size to full over 0.1 seconds.
			this.statsDialog.transform.localScale = new Vector3 (0.5f, 0.5f, 1.0f);
			this.statsDialog.transform.DOScale (1.0f, 0.1f).SetEase (Ease.InSine);
		}

		public void closeStatsDialog ()
		{
			statsButton.interactable = true;
			statsButton.gameObject.GetComponent<Image> ().raycastTarget = true;
			this.statsDialog.gameObject.SetActive (false);
		}

		private void OnPlayClicked ()
		{
			GlobalContext.SignalManager.Invoke<PlaySound> ("ui3");
			// The sound plays first, so a location with no bundle name still clicks but starts
			// nothing.
			if (!String.IsNullOrEmpty (CurrentLocation.AssetBundleName))
			{
				// A blocking scrim and a disabled Play stop a second load; OnStartMenus restores
				// both.
				Scrim.blocksRaycasts = Scrim.interactable = true;
				PlayButton.enabled = false;
				LoadLevelAssetBundle (CurrentLocation.AssetBundleName);

				// Killing the running tween and resetting scale keeps repeated punches from
				// drifting away from size 1.
				PlayButton.DOKill ();
				PlayButton.transform.localScale = Vector3.one;
				PlayButton.transform.DOPunchScale (Vector3.one * -0.25f, 0.3f, 6, 0f);

				Scrim.DOFade (1f, 0.3f);

				// Gameplay becomes the active scene at once, before the bundle has finished
				// loading.
				Scene gameplayScene = SceneManager.GetSceneByName ("Gameplay");

				SceneManager.SetActiveScene (gameplayScene);
			}
		}

		private void OnShopButtonClicked ()
		{
			GlobalContext.SignalManager.Invoke<PlaySound> ("ui1");
			PlayerPrefs.SetString (GameData.ShopEntranceScene, "GameMenus");
			Scene shopScene = SceneManager.GetSceneByName ("Shop");

			SceneManager.SetActiveScene (shopScene);
			GlobalContext.SignalManager.Invoke<StartShop> (this);
		}

		private void OnBackButtonClicked ()
		{
			GlobalContext.SignalManager.Invoke<PlaySound> ("ui2");
			// Camera and canvas are switched off while the object stays active, so it can still
			// hear StartMenus and re-enable them.
			GameMenuCamera.enabled = false;
			gameObject.GetComponent<Canvas> ().enabled = false;
			Scene mainMenuScene = SceneManager.GetSceneByName ("MainMenu");

			SceneManager.SetActiveScene (mainMenuScene);
			GlobalContext.SignalManager.Invoke<StartMainMenu> (this);
		}

		[ListenTo (typeof(StartShop), ListenerType.Every)]
		public void OnStartShop ()
		{
			GameMenuCamera.enabled = false;
			gameObject.GetComponent<Canvas> ().enabled = false;
		}

		[ListenTo (typeof(StartMenus), ListenerType.Every)]
		public void OnStartMenus ()
		{
			GameMenuCamera.enabled = true;
			gameObject.GetComponent<Canvas> ().enabled = true;
			ShowUnlockedPins ();
			PlayButton.enabled = true;
			TotalFansLabel.text = PlayerPrefs.GetInt (GameData.FansGlobal, 0).ToString ();
			TotalCoinsLabel.text = PlayerPrefs.GetInt (GameData.CoinsGlobal, 0).ToString ();
			Scrim.alpha = 1f;
			Scrim.DOFade (0f, 0.3f).OnComplete (() =>
			{
				// A missing key reads as "yes", so FirstEntry appears once after the first
				// finished fade and "no" is stored.
				if (PlayerPrefs.GetString (GameData.FirstWorldmapEntry, "yes") == "yes")
				{
					PlayerPrefs.SetString (GameData.FirstWorldmapEntry, "no");
					FirstEntry.SetActive (true);
				}
			});
			// Input is unblocked right away, not when the fade completes.
			Scrim.interactable = Scrim.blocksRaycasts = false;
		}

		[ListenTo (typeof(ThreeFirstDone), ListenerType.Every)]
		public void OnThreeFirstDone (string nextCountry)
		{
			ShowUnlockedPins();
			socialDialog.SetMessage("I just unlocked "+ nextCountry + "!");
			socialDialog.gameObject.SetActive (true);
		}

		public void LoadLevelAssetBundle (string assetBundleName)
		{
			StartCoroutine (LoadLevelAssetBundleAsync (assetBundleName));
		}

		IEnumerator LoadLevelAssetBundleAsync (string assetBundleName)
		{
			GlobalContext.SignalManager.Invoke<StartGameSession> (this);
			// The bundle file is the location's bundle name joined to the StreamingAssets folder.
			AssetBundleCreateRequest bundleLoadRequest = AssetBundle.LoadFromFileAsync (
				                                             Path.Combine (Application.streamingAssetsPath, assetBundleName));
			yield return bundleLoadRequest;

			AssetBundle myLoadedAssetBundle = bundleLoadRequest.assetBundle;
			if (myLoadedAssetBundle == null)
			{
				Debug.Log ("Failed to load AssetBundle!");
				// Back to the map as when play ends: the scrim clears and Play is enabled again.
				GlobalContext.SignalManager.Invoke<StartMenus> ();
				SceneManager.SetActiveScene (SceneManager.GetSceneByName ("GameMenus"));
				yield break;
			}

			AssetBundleRequest assetLoadRequest = myLoadedAssetBundle.LoadAssetAsync<CountryData> ("CountryData");
			yield return assetLoadRequest;

			CountryData countryData = assetLoadRequest.asset as CountryData;
			Debug.Log (countryData.BackgroundImage.name);
			GlobalContext.SignalManager.Invoke<LoadCountryData> (countryData);

			// Unload(false) frees the bundle but keeps loaded assets, so countryData stays usable
			// afterwards.
			myLoadedAssetBundle.Unload (false);

			// Waiting frame by frame lets the 0.3 second scrim fade from OnPlayClicked finish
			// before the map is hidden.
			while (DOTween.IsTweening (Scrim))
				yield return 0;

			gameObject.SetActive (false);
			GameMenuCamera.enabled = false;
		}

		public void HideAllLocationCards ()
		{
			foreach (LocationPin location in Locations)
			{
				if (location.Card != null)
				{
					location.Card.DOKill ();
					location.Card.DOFade (0f, 0f);
					location.Card.transform.localScale = Vector3.one;
				}
			}
		}

		public void ShowUnlockedPins ()
		{
			// Pin i+1 is shown when location i's UnlockFlag is "done"; with three locations, i
			// runs 0 and 1, revealing pins 1 and 2. Pin 0 is never touched and pins are never
			// hidden here.
			for (int i = 0; i < Locations.Length - 1; i++)
			{
				if (Locations [i + 1].Pin != null)
					if (PlayerPrefs.GetString (Locations [i].UnlockFlag, string.Empty) == "done")
					{
						Locations [i + 1].Pin.gameObject.SetActive (true);
					}
			}
		}

		/// <summary>
		/// Exposed in the component's Inspector context menu to zero the stored totals and refresh
		/// both labels.
		/// </summary>
		[ContextMenu ("Reset GameData")]
		private void ResetGameData ()
		{
			PlayerPrefs.SetInt (GameData.FansGlobal, 0);
			PlayerPrefs.SetInt (null, 0);
			PlayerPrefs.SetInt (GameData.CoinsGlobal, 0);
			TotalFansLabel.text = PlayerPrefs.GetInt (GameData.FansGlobal, 0).ToString ();
			TotalCoinsLabel.text = PlayerPrefs.GetInt (GameData.CoinsGlobal, 0).ToString ();
		}
	}
}
