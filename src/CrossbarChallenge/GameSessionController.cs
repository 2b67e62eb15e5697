/*
 * Runs one gameplay session for a chosen country. It loads that country's counters and fans from
 * PlayerPrefs, scores crossbar and bird hits into a pending coin and fan tally, and banks the
 * tally into the saved totals when a streak ends, when the shop or info dialog opens, or when the
 * player leaves. Signal handlers marked ListenTo drive most of the flow: OnBallKicked records the
 * ball in flight, the hit handlers raise streakCount, coinMultiplier, coinPlusAmount and
 * fanPlusAmount, and OnBallKickComplete for that same ball either keeps or ends the streak.
 * OnLoadCountryData has to run before any hit handler, because those handlers write to PlayerPrefs
 * keys taken from currentCountryData. DOTween animates the labels, while the fields and saved
 * values change at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using UnityEngine.SceneManagement;
using SimpleSignals;
using Random = UnityEngine.Random;

namespace CrossbarChallenge
{
	/// <summary>
	/// A scene component whose public fields are wired in the Inspector. Start hooks up the
	/// buttons, and the per-country state is filled by OnLoadCountryData.
	/// </summary>
	public class GameSessionController : MonoBehaviour
	{
		public TextMeshProUGUI StreakLabel;
		public TextMeshProUGUI CoinMultiplierLabel;
		public TextMeshProUGUI CoinPlusLabel;
		public TextMeshProUGUI CoinAmountLabel;
		public TextMeshProUGUI BestStreakCountLabel;
		public TextMeshProUGUI BestStreakLabel;
		public TextMeshProUGUI FanPlusLabel;
		public TextMeshProUGUI FanAmountLabel;
		public ParticleSystem DefaultBallParticles;
		public ParticleSystem[] BallTrails;
		public ParticleSystem HighStreak;
		public GoalController GoalController;

		public CanvasGroup Scrim;

		public Image BackgroundImage;
		public GameObject[] Clouds;
		public Image[] Banners;

		public Button BackButton;
		public Button ShopButton;
		public Button InfoButton;
		public Button MultipliersButton;
		public Button PostButton;
		public Button TweetButton;

		public GameObject InfoDialog;
		public InfoDialogController infoDialogController;
		public GameObject MultipliersDialog;
		public Button MultipliersDialogButton;

		public Camera GameplayCamera;
		public GameObject GamePlayCanvas;

		public RectTransform FansRoot;

		public GameObject Bird1;
		public GameObject Bird2;
		public GameObject Bird3;
		public GameObject UFO;
		public GameObject Blimp;
		public ReporterController Reporter;

		public FBLinkSharer FBSharer;
		public PopUpAd PopUp;

		/// <summary>
		/// Hits in a row in the current run. It is reset to 0 by a miss in OnBallKickComplete and
		/// by OnBallBackButtonClicked.
		/// </summary>
		private int streakCount;
		/// <summary>
		/// Coins earned during the current streak that are not yet added to coinAmount or saved.
		/// The banking blocks move them into coinAmount and then zero this field.
		/// </summary>
		private int coinPlusAmount;
		/// <summary>
		/// Global coin balance, mirrored from the GameData.CoinsGlobal key.
		/// </summary>
		private int coinAmount;
		private int bestStreak;
		/// <summary>
		/// Per-hit coin factor. It goes 1, 2, 4, 6, 8, 10 and is capped at 10, and it resets to 1
		/// on a miss or on leaving.
		/// </summary>
		private int coinMultiplier = 1;
		/// <summary>
		/// Per-country counters are loaded from the CountryData keys in OnLoadCountryData and saved
		/// again after each increment.
		/// </summary>
		private int hitAmount;
		private int bicycleAmount;
		private int volleyAmount;
		private int balloonAmount;
		private int balloonBicycleAmount;
		/// <summary>
		/// Kicks of one type in a row. These two are not loaded from PlayerPrefs; they are saved
		/// only when they beat the stored record.
		/// </summary>
		private int bicycleStreakAmount;
		private int collapseAmount;
		private int birdAmount;
		private int volleyStreakAmount;
		/// <summary>
		/// Per-kick-type coin factors, applied to each hit's base coin value.
		/// </summary>
		private int volleyKickCoinMultiplier = 3;
		private int bicycleKickCoinMultiplier = 2;
		private int balloonKickCoinMultiplier = 4;
		/// <summary>
		/// Random fan x positions, taken from the front by CreateOneFan and CreateSuperFan, so the
		/// spawn order decides which fan gets which spot.
		/// </summary>
		private List<float> xOffsets = new List<float>();

		private WorldMapScreen worldMapScreen;
		/// <summary>
		/// Cached so the hit handlers can save a new best streak under the loaded country's key.
		/// </summary>
		private string bestStreakKey = string.Empty;
		/// <summary>
		/// Fan rewards are given only while fanAmount is below this. fanAmount itself changes only
		/// when the pending tally is banked.
		/// </summary>
		private int maxFans;
		private int fanAmount;
		private int fanPlusAmount;
		private CountryData currentCountryData;
		/// <summary>
		/// Index of the next regular fan in both FanList and FanUnlocksAt. It only moves forward,
		/// which keeps TryAddFans from spawning a fan twice.
		/// </summary>
		private int currentFanIndex;
		private KickType lastKickType;
		/// <summary>
		/// The ball in flight. LateUpdate keeps the trail particles on it. Null between kicks.
		/// </summary>
		private BallController currentBall;
		/// <summary>
		/// FanList length. It scales the banners, the fan size and the minimum spacing between
		/// fans.
		/// </summary>
		private int fanListTotal;
		/// <summary>
		/// Shots left in a bonus event. OnBallKickComplete lowers it after every kick, so it can go
		/// below zero, and a bonus applies only while it is above zero.
		/// </summary>
		private int bonusShots; 
		private int bonusShotsMultiplier = 5;
		/// <summary>
		/// One of "bicycle", "volley" or "balloon". OnBallHitCrossbarSignal compares it against the
		/// kick type.
		/// </summary>
		private string bonusShotsType;
		/// <summary>
		/// The enum name of the country's flying object, matched against prefab names in
		/// SpawnOrNotFlyingObject.
		/// </summary>
		private string flyingObjectType = string.Empty;
		/// <summary>
		/// Set only when the load fade completes and cleared when Escape is handled, so Escape
		/// cannot start a second exit.
		/// </summary>
		private bool canPressBack;
		/// <summary>
		/// Set when a hit raises bestStreak. The next miss consumes it to reveal the share buttons.
		/// </summary>
		private bool newBeststreak;
		/// <summary>
		/// Counts misses since the last exit. Every 20th miss shows the pop-up.
		/// </summary>
		private int missesBeforeAd;
		/// <summary>
		/// Set by the share methods. OnApplicationPause pays the share prize once the app pauses or
		/// resumes after sharePrizeTime.
		/// </summary>
		private bool sharePrizeLoading;
		private DateTime sharePrizeTime;

		/// <summary>
		/// Resets the animated labels to hidden, wires every button to its handler, and starts the
		/// flying-object timer.
		/// </summary>
		private void Start ()
		{
			// Registers the ListenTo-marked handlers below with the signal system.
			GlobalContext.RegisterForSignals(this);
			// The multiplier, coin and fan labels start invisible. The hit handlers fade and scale
			// them in.
			CoinMultiplierLabel.transform.localScale = Vector3.zero;
			CoinMultiplierLabel.DOFade(0, 0);
			CoinPlusLabel.DOFade(0, 0);
			FanPlusLabel.DOFade(0, 0);
			StreakLabel.text = streakCount.ToString();
			CoinAmountLabel.text = coinAmount.ToString();
			BestStreakCountLabel.text = bestStreak.ToString();

			// Clearing runtime listeners before adding keeps each button with a single runtime
			// handler if this wiring runs again.
			BackButton.onClick.RemoveAllListeners();
			BackButton.onClick.AddListener(OnBackButtonClicked);
			ShopButton.onClick.RemoveAllListeners();
			ShopButton.onClick.AddListener(OnShopButtonClicked);
			InfoButton.onClick.RemoveAllListeners();
			InfoButton.onClick.AddListener(OnInfoButtonClicked);
			TweetButton.onClick.RemoveAllListeners();
			TweetButton.onClick.AddListener(ShareToTwitter);
			PostButton.onClick.RemoveAllListeners();
			PostButton.onClick.AddListener(SharePost);
			MultipliersButton.onClick.RemoveAllListeners();
			MultipliersButton.onClick.AddListener(MultipliersClicked);

			// Clicking the open dialog itself closes it, because OnInfoButtonClicked toggles.
			InfoDialog.GetComponent<Button>().onClick.RemoveAllListeners();
			InfoDialog.GetComponent<Button>().onClick.AddListener(OnInfoButtonClicked);
			MultipliersDialogButton.onClick.RemoveAllListeners();
			MultipliersDialogButton.onClick.AddListener(MultipliersClicked);

			// May stay null. OnBackButtonClicked checks before using it.
			worldMapScreen = FindObjectOfType<WorldMapScreen>();

			Scrim.alpha = 0;
			Scrim.blocksRaycasts = Scrim.interactable = false;

			OnSetTrail();
			// SpawnOrNotFlyingObject runs every 10 seconds, starting 10 seconds in.
			InvokeRepeating("SpawnOrNotFlyingObject", 10f, 10f);
		}

		/// <summary>
		/// Unity passes true when the app goes to the background and false when it returns. Example
		/// with a share at t=0 and a deadline at t=5: a pause at t=1 keeps the flag, and a resume
		/// at t=20 adds 500 coins. A resume at t=3 clears the flag with no prize. The coins are not
		/// written to PlayerPrefs here; the next banking or exit saves them.
		/// </summary>
		private void OnApplicationPause(bool pauseStatus)
		{
			if(sharePrizeLoading && DateTime.Now >= sharePrizeTime)
			{
				coinAmount += 500;
				CoinAmountLabel.text = coinAmount.ToString();
				sharePrizeLoading = false;
			}

			// Any return to the foreground clears the flag, so a share pays at most once.
			if(!pauseStatus)
			{
				sharePrizeLoading = false;
			}
		}

		/// <summary>
		/// Starts the external share and arms a 5-second window for the share prize in
		/// OnApplicationPause.
		/// </summary>
		public void SharePost()
		{
			FBSharer.PostToFB();
			sharePrizeLoading = true;
			sharePrizeTime = DateTime.Now.AddSeconds(5.0);
		}

		/// <summary>
		/// Needs currentCountryData to be loaded, because the message includes the country name and
		/// the best streak. Both parts of the query are URL-escaped.
		/// </summary>
		void ShareToTwitter ()
		{
			var text = "I just got a streak of "+ bestStreak + " in " + currentCountryData.Name + "! #supercrossbarchallenge";
			string url = "http://twitter.com/intent/tweet";
			string language = "en";
			Application.OpenURL(url + "?text=" + WWW.EscapeURL(text) + "&lang=" + WWW.EscapeURL(language));
			sharePrizeLoading = true;
			sharePrizeTime = DateTime.Now.AddSeconds(5.0);
		}

		/// <summary>
		/// Fully sets up a country: visuals, saved counters, fan positions, and fans unlocked by
		/// the saved fan count. It then fades the white scrim away and signals StartGameplay.
		/// </summary>
		[ListenTo(typeof(LoadCountryData), ListenerType.Every)]
		public void OnLoadCountryData (CountryData countryData)
		{
			OnSetTrail();
			// The share buttons stay hidden until a miss follows a new best streak.
			PostButton.gameObject.transform.DOScale(0, 0);
			TweetButton.gameObject.transform.DOScale(0, 0);
			GameplayCamera.enabled = true;
			GamePlayCanvas.SetActive(true);
			GlobalContext.SignalManager.Invoke<PlayLoop>("cityscape");
			// A "done" flag under the country's FirstThreeDone key switches the info dialog to its
			// second set of content.
			if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) == "done")
			{
				infoDialogController.SetDataSecondThree(countryData);
			}
			else
			{
				infoDialogController.SetDataFirstThree(countryData);
			}
			// A full white scrim hides the rebuild. It fades out at the end of this method.
			Scrim.GetComponent<Image>().color = Color.white;
			Scrim.alpha = 1;
			currentCountryData = countryData;
			BackgroundImage.sprite = countryData.BackgroundImage;
			GoalController.SetGoalSkin(countryData.GoalSkin);

			Color bgTextColor;
			// The enum is compared by name. Any value other than White gets the dark text color.
			if(countryData.labelColor.ToString() == "White")
			{
				bgTextColor = new Color32(255, 255, 255, 255);
			}
			else
			{
				bgTextColor = new Color32(60, 16, 0, 255);
			}

			BestStreakCountLabel.color = bgTextColor;
			FanPlusLabel.color = bgTextColor;
			FanPlusLabel.alpha = 0;
			CoinPlusLabel.color = bgTextColor;
			CoinPlusLabel.alpha = 0;
			BestStreakLabel.color = bgTextColor;
			fanListTotal = countryData.FanList.Length;
			GlobalContext.SignalManager.Invoke<RescaleWorld>(countryData.FanList.Length);

			foreach (var banner in Banners)
			{
				banner.sprite = countryData.BannerImage;
				RectTransform bannerRect = banner.GetComponent<RectTransform>();
				// The banner shrinks as the fan count grows. For example, 10 fans give 1112-370 by
				// 140-40, which is 742 by 100.
				bannerRect.sizeDelta = new Vector2(1112 - (fanListTotal *37f), 140 - (fanListTotal *4f));

				// Banners centred at x=0 stay put. Side banners move inward by 41.6 per fan, so 10
				// fans put them at ±834.
				if(bannerRect.anchoredPosition.x != 0f)
				{
					if(bannerRect.anchoredPosition.x > 0f)
					{
						bannerRect.anchoredPosition = new Vector2(1250 - (fanListTotal *41.6f), bannerRect.anchoredPosition.y);
					}
					else if(bannerRect.anchoredPosition.x < 0f)
					{
						bannerRect.anchoredPosition = new Vector2(-1250 + (fanListTotal *41.6f), bannerRect.anchoredPosition.y);
					}
				}
			}

			// The integer Random.Range excludes the upper bound, so 1 to 4 clouds are active.
			int cloudsTotal = Random.Range(1, 5);

			for (int i = 0; i < Clouds.Length; i++)
			{
				if (i < cloudsTotal)
				{
					Clouds[i].SetActive(true);
					CloudController cloudController = Clouds[i].GetComponent<CloudController>();
					// The country's CloudImages and each cloud's cloudImages need at least two
					// entries.
					cloudController.cloudImages[0] = countryData.CloudImages[0];
					cloudController.cloudImages[1] = countryData.CloudImages[1];
					cloudController.ResetCloud();
				}
				else
				{
					Clouds[i].SetActive(false);
				}
			}


			maxFans = countryData.MaxFans;
			flyingObjectType = countryData.FlyingObjectType.ToString();

			// Stored counters are reloaded for the country. The two kick-streak fields keep their
			// in-memory values.
			fanAmount = PlayerPrefs.GetInt(countryData.FanAmount, 0);
			bestStreak = PlayerPrefs.GetInt(countryData.BestStreak, 0);
			bestStreakKey = countryData.BestStreak;
			coinAmount = PlayerPrefs.GetInt(GameData.CoinsGlobal, 0);
			hitAmount = PlayerPrefs.GetInt(countryData.HitAmount, 0);
			bicycleAmount = PlayerPrefs.GetInt(countryData.BicycleAmount, 0);
			volleyAmount = PlayerPrefs.GetInt(countryData.VolleyAmount, 0);
			balloonAmount = PlayerPrefs.GetInt(countryData.BalloonAmount, 0);
			balloonBicycleAmount = PlayerPrefs.GetInt(countryData.BalloonBicycleAmount, 0);
			collapseAmount = PlayerPrefs.GetInt(countryData.CollapseAmount, 0);
			birdAmount = PlayerPrefs.GetInt(countryData.BirdAmount, 0);

			BestStreakCountLabel.text = bestStreak.ToString();
			CoinAmountLabel.text = coinAmount.ToString();
			FanAmountLabel.text = fanAmount.ToString();

			// currentFanIndex and the positions are rebuilt for this country. The fans spawned for
			// a previous country are destroyed in OnBallBackButtonClicked.
			xOffsets.Clear();
			currentFanIndex = 0;

			// One position for each regular fan plus one for the super fan. Each position is
			// random within 70% of FansRoot's width and is redrawn until it clears the spacing in
			// IsPointOverlappingExistingFan. FansRoot therefore has to be wide enough for all of
			// them at that gap.
			for (int i = 0; i < countryData.FanList.Length + 1; i++)
			{
				float xVal = Random.value * FansRoot.rect.width * 0.7f;
				while (IsPointOverlappingExistingFan(xVal, xOffsets))
				{
					xVal = Random.value * FansRoot.rect.width * 0.7f;
				}
				xOffsets.Add(xVal);
			}

			// Spawns every fan whose unlock threshold lies between 0 and the saved fan count.
			TryAddFans(0, fanAmount);

			// The flag is saved by OnCreateSuperFan, so an earned super fan reappears on later
			// loads.
			if(PlayerPrefs.GetInt(countryData.CanSuperFanAppear, 0) != 0)
			{
				CreateSuperFan(countryData.SuperFan);
			}

			// Back via Escape is allowed only after the fade finishes.
			Scrim.DOFade(0, 0.5f).SetDelay(0.3f).OnComplete(() =>
				{
					canPressBack = true;
				});

			GlobalContext.SignalManager.Invoke<StartGameplay>();
		}

		/// <summary>
		/// Overlap means closer than 180 - 10 × fanListTotal. For example, with 5 fans the gap is
		/// 130, so 300 against an existing 400 overlaps, but 300 against 450 does not.
		/// </summary>
		private bool IsPointOverlappingExistingFan (float xVal, List<float> xOffsets)
		{
			for (int i = 0; i < xOffsets.Count; i++)
			{
				var modifier = fanListTotal *10f;
				if (Mathf.Abs(xVal - xOffsets[i]) < 180f-modifier)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Spawns the next regular fan at the first stored position and advances currentFanIndex. A
		/// position between 0 and 0.7 × width is shifted by -0.35 × width so fans spread around the
		/// centre. The size is 300 - 10 × fanListTotal, so 10 fans make each one 200.
		/// </summary>
		private void CreateOneFan()
		{
			FanController fanController = currentCountryData.FanList[currentFanIndex];
			FanController instantiatedFan = Instantiate(fanController, Vector3.zero, Quaternion.identity, FansRoot);
			// From() makes the fan fade in from alpha 0 over 0.75 seconds.
			instantiatedFan.GetComponent<Image>().DOFade(0, 0.750f).From().SetEase(Ease.InQuad);
			float xVal = xOffsets[0] - FansRoot.rect.width * 0.35f;
			RectTransform rt = instantiatedFan.transform as RectTransform;
			var sizeModifier = 300-(fanListTotal*10f);
			rt.sizeDelta = new Vector2(sizeModifier, sizeModifier);
			rt.anchoredPosition = new Vector2(xVal, 0f);
			xOffsets.RemoveAt(0);
			currentFanIndex += 1;
		}

		/// <summary>
		/// Uses the same placement and size as CreateOneFan, but does not advance currentFanIndex.
		/// A null prefab spawns nothing and leaves the positions untouched.
		/// </summary>
		private void CreateSuperFan(FanController superFanPrefab)
		{
			if (superFanPrefab != null)
			{
				FanController instantiatedFan = Instantiate(superFanPrefab, Vector3.zero, Quaternion.identity, FansRoot);
				float xVal = xOffsets[0] - FansRoot.rect.width * 0.35f;
				RectTransform rt = instantiatedFan.transform as RectTransform;
				var sizeModifier = 300-(fanListTotal*10f);
				rt.sizeDelta = new Vector2(sizeModifier, sizeModifier);
				rt.anchoredPosition = new Vector2(xVal, 0f);
				xOffsets.RemoveAt(0);
			}
		}

		/// <summary>
		/// Saves the super-fan flag first, so OnLoadCountryData recreates the fan later.
		/// </summary>
		[ListenTo(typeof(CreateSuperFan), ListenerType.Every)]
		public void OnCreateSuperFan()
		{
			PlayerPrefs.SetInt(currentCountryData.CanSuperFanAppear, 1);
			CreateSuperFan(currentCountryData.SuperFan);
		}

		/// <summary>
		/// Editor-only helper that spawns fans for every threshold from the current fanAmount up to
		/// 16.
		/// </summary>
		[ContextMenu("Test")]
		private void TryAddFansTest()
		{
			TryAddFans(fanAmount, 16);
		}

		/// <summary>
		/// Walks each count i from lastFanAmount to newFanAmount inclusive and spawns a fan
		/// whenever i equals the threshold at currentFanIndex. FanUnlocksAt must rise strictly, or
		/// a repeated or lower threshold is never matched. Example: thresholds {0,3,7} with (0,5)
		/// spawn fans at i=0 and i=3, then stop short of 7. The hit handlers call this repeatedly
		/// with overlapping ranges, and since the index only moves forward no fan spawns twice.
		/// </summary>
		private bool TryAddFans (int lastFanAmount, int newFanAmount)
		{
			bool didAddFan = false;
			int[] fanUnlocksAt = currentCountryData.FanUnlocksAt;
			for (int i = lastFanAmount; i <= newFanAmount; i++)
			{
				if (currentFanIndex < fanUnlocksAt.Length)
				{
					int whenCanUnlockFan = fanUnlocksAt[currentFanIndex];
					if (i == whenCanUnlockFan)
					{
						CreateOneFan();
						didAddFan = true;
					}
				}
				else
				{
					break;
				}
			}
			return didAddFan;
		}

		/// <summary>
		/// Banks the pending tally, then switches the active scene to Shop. StartShop makes
		/// OnStartShop hide the gameplay view.
		/// </summary>
		private void OnShopButtonClicked ()
		{
			GlobalContext.SignalManager.Invoke<PlaySound>("ui3");
			CoinPlusLabel.rectTransform.DOAnchorPosY(-220, 0.4f).SetEase(Ease.InCubic).OnComplete(() =>
				{
					CoinPlusLabel.text = "+1";
				});
			CoinPlusLabel.DOFade(0, 0.2f).SetDelay(0.1f).SetEase(Ease.InCubic);
			// The label counts up from the old balance, while the new balance is saved at once.
			// Duration is min(coins/10, 1.5) seconds, so 8 coins take 0.8 seconds and 40 take 1.5.
			int tweenCoinAmount = coinAmount;
			coinAmount += coinPlusAmount;
			float duration = Mathf.Min(coinPlusAmount / 10f, 1.5f);
			DOTween.To(() => tweenCoinAmount, x => {
				tweenCoinAmount = x;
				CoinAmountLabel.text = tweenCoinAmount.ToString();
			}, coinAmount, duration).SetDelay(0.2f);
			PlayerPrefs.SetInt(GameData.CoinsGlobal, coinAmount);
			// Per-country fans are saved as fanAmount plus the pending fans. This matches the
			// value the hit handlers already wrote to the same key.
			if (fanPlusAmount > 0)
			{
				FanPlusLabel.rectTransform.DOAnchorPosY(-220, 0.4f).SetEase(Ease.InCubic).OnComplete(() =>
					{
						CoinPlusLabel.text = "+1";
					});
				FanPlusLabel.DOFade(0, 0.2f).SetDelay(0.1f).SetEase(Ease.InCubic);
				int tweenFanAmount = fanAmount;
				fanAmount += fanPlusAmount;
				duration = Mathf.Min(fanPlusAmount / 10f, 1.5f);
				DOTween.To(() => tweenFanAmount, x => {
					tweenFanAmount = x;
					FanAmountLabel.text = tweenFanAmount.ToString();
				}, fanAmount, duration).SetDelay(0.2f);
				PlayerPrefs.SetInt(currentCountryData.FanAmount, fanAmount);
			}
			// Tells the shop where to return. OnBackFrom reacts only to "Gameplay".
			PlayerPrefs.SetString(GameData.ShopEntranceScene, "Gameplay");
			var shop = SceneManager.GetSceneByName("Shop");
			SceneManager.SetActiveScene(shop);
			GlobalContext.SignalManager.Invoke<StartShop>(this);
			// The pending amounts are cleared so they are not banked twice. The streak and
			// multiplier carry on.
			coinPlusAmount = 0;
			fanPlusAmount = 0;
		}

		[ListenTo(typeof(StartGameSession), ListenerType.Every)]
		public void OnStartGameSession ()
		{
			GameplayCamera.enabled = true;
			GamePlayCanvas.SetActive(true);
		}

		/// <summary>
		/// Adds claimed coins to the pending tally rather than the balance. The tween target is
		/// fixed when the call is made, so coinPlusAmount + coins is reached in 0.3 seconds.
		/// </summary>
		[ListenTo(typeof(CoinsClaimed), ListenerType.Every)]
		public void OnCoinsClaimed (int coins)
		{
			DOTween.To(() => coinPlusAmount, x =>
				{
					coinPlusAmount = x;
					CoinPlusLabel.text = "+" + coinPlusAmount;
				}, coinPlusAmount + coins, 0.3f).SetDelay(0.2f);
			CoinPlusLabel.rectTransform.DOAnchorPosY(-120, 0f);
			CoinPlusLabel.DOFade(1, 0.3f).SetDelay(0.1f);
		}

		/// <summary>
		/// Re-reads the saved balance after another screen changes it. The label is refreshed
		/// elsewhere.
		/// </summary>
		[ListenTo(typeof(UpdateCoins), ListenerType.Every)]
		public void OnUpdateCoins ()
		{
			coinAmount = PlayerPrefs.GetInt(GameData.CoinsGlobal, 0);
		}

		/// <summary>
		/// Stops every trail and makes the saved trail index the active particle system. This also
		/// undoes the HighStreak swap from OnBallHitCrossbarSignal. A saved index outside
		/// BallTrails leaves the previous system selected.
		/// </summary>
		[ListenTo(typeof(SetTrail), ListenerType.Every)]
		public void OnSetTrail()
		{
			HighStreak.Stop();
			DefaultBallParticles.Stop();
			for (int i = 0; i < BallTrails.Length; i++)
			{
				BallTrails[i].Stop();
				if (i == PlayerPrefs.GetInt(GameData.BallTrail, 0))
				{
					DefaultBallParticles = BallTrails[PlayerPrefs.GetInt(GameData.BallTrail, 0)];
				}
			}
		}

		[ListenTo(typeof(StartShop), ListenerType.Every)]
		public void OnStartShop ()
		{
			GameplayCamera.enabled = false;
			GamePlayCanvas.SetActive(false);
		}

		/// <summary>
		/// Only a return to "Gameplay" restores this view. The fans and banners built earlier stay
		/// as they are.
		/// </summary>
		[ListenTo(typeof(BackFromShop), ListenerType.Every)]
		public void OnBackFrom (string sceneName)
		{
			if (sceneName == "Gameplay")
			{
				GlobalContext.SignalManager.Invoke<PlayLoop>("cityscape");
				GameplayCamera.enabled = true;
				GamePlayCanvas.SetActive(true);
				if (currentCountryData != null)
				{
					PartialyLoadCountryData(currentCountryData);
				}
				OnSetTrail();
			}
		}

		/// <summary>
		/// Refreshes only the coin balance, which the shop may have changed, and restarts gameplay
		/// behind a short white fade. It does not rebuild the country.
		/// </summary>
		public void PartialyLoadCountryData (CountryData countryData)
		{
			Scrim.GetComponent<Image>().color = Color.white;
			Scrim.alpha = 1;
			coinAmount = PlayerPrefs.GetInt(GameData.CoinsGlobal, 0);
			CoinAmountLabel.text = coinAmount.ToString();
			Scrim.DOFade(0, 0.5f).SetDelay(0.3f);
			GlobalContext.SignalManager.Invoke<StartGameplay>();
		}

		/// <summary>
		/// Reports scores, fades to black, and after the button's punch animation returns to the
		/// menus scene and destroys the spawned fans. The pending tally is banked right away, while
		/// currentCountryData is still set, because the animation callback clears it.
		/// </summary>
		private void OnBackButtonClicked ()
		{
			GlobalContext.SignalManager.Invoke<ReportScore>("YOUR_LEADERBOARD_ID_BEST_STREAK", bestStreak);
			GlobalContext.SignalManager.Invoke<ReportScore>("YOUR_LEADERBOARD_ID_FANS", PlayerPrefs.GetInt(GameData.FansGlobal, 0));
			GlobalContext.SignalManager.Invoke<ReportScore>("YOUR_LEADERBOARD_ID_TOTAL_HITS", PlayerPrefs.GetInt(GameData.TotalHit, 0));
			GlobalContext.SignalManager.Invoke<PlaySound>("ui2");
			Scrim.GetComponent<Image>().color = Color.black;
			Scrim.DOFade(1, 0.3f);
			BackButton.transform.DOPunchScale(Vector3.one * -0.25f, 0.3f, 6, 0f).OnComplete(() =>
				{
					if (worldMapScreen != null)
					{
						worldMapScreen.gameObject.SetActive(true);
					}
					currentCountryData = null;
					GlobalContext.SignalManager.Invoke<SetInputEnabled>(false);
					GlobalContext.SignalManager.Invoke<StartMenus>();
					var gameMenuScene = SceneManager.GetSceneByName("GameMenus");
					SceneManager.SetActiveScene(gameMenuScene);
					GlobalContext.SignalManager.Invoke<PlayLoop>("music");
					// Destroy is deferred until the end of the frame, so iterating FansRoot's
					// children while destroying them works.
					foreach (Transform fan in FansRoot)
					{
						Destroy(fan.gameObject);
					}
				});

			// Leaving restarts the count toward the next pop-up.
			missesBeforeAd = 0;
			CoinMultiplierLabel.transform.DOScale(Vector3.zero, 0.3f);
			CoinMultiplierLabel.DOFade(0, 0.3f);

			if (streakCount > 0 || coinPlusAmount > 0)
			{
				StreakLabel.DOFade(0.2f, 0.2f).OnComplete(() =>
					{
						StreakLabel.text = "0";
						StreakLabel.DOFade(1, 0).SetDelay(0.1f);
					});

				CoinPlusLabel.rectTransform.DOAnchorPosY(-220, 0.4f).SetEase(Ease.InCubic).OnComplete(() =>
					{
						CoinPlusLabel.text = "+1";
					});
				CoinPlusLabel.DOFade(0, 0.2f).SetDelay(0.1f).SetEase(Ease.InCubic);
				int tweenCoinAmount = coinAmount;
				coinAmount += coinPlusAmount;
				float duration = Mathf.Min(coinPlusAmount / 10f, 1.5f);
				DOTween.To(() => tweenCoinAmount, x => 
					{
						tweenCoinAmount = x;
						CoinAmountLabel.text = tweenCoinAmount.ToString();
					}, coinAmount, duration).SetDelay(0.2f);
				PlayerPrefs.SetInt(GameData.CoinsGlobal, coinAmount);

				if (fanPlusAmount > 0)
				{
					FanPlusLabel.rectTransform.DOAnchorPosY(-220, 0.4f).SetEase(Ease.InCubic).OnComplete(() =>
						{
							CoinPlusLabel.text = "+1";
						});
					FanPlusLabel.DOFade(0, 0.2f).SetDelay(0.1f).SetEase(Ease.InCubic);
					int tweenFanAmount = fanAmount;
					fanAmount += fanPlusAmount;
					duration = Mathf.Min(fanPlusAmount / 10f, 1.5f);
					DOTween.To(() => tweenFanAmount, x => 
						{
							tweenFanAmount = x;
							FanAmountLabel.text = tweenFanAmount.ToString();
						}, fanAmount, duration).SetDelay(0.2f);
					PlayerPrefs.SetInt(currentCountryData.FanAmount, fanAmount);
				}
			}
			else if (streakCount == 0)
			{
				PlayerPrefs.SetInt(GameData.CoinsGlobal, coinAmount);
			}
			// Clears the session state so the next OnLoadCountryData starts a fresh streak.
			streakCount = 0;
			coinMultiplier = 1;
			coinPlusAmount = 0;
			fanPlusAmount = 0;
			lastKickType = KickType.None;
			GameplayCamera.enabled = false;
			GamePlayCanvas.SetActive(false);
		}

		/// <summary>
		/// Called by name through Invoke from OnInfoButtonClicked.
		/// </summary>
		private void EnableInput()
		{
			GlobalContext.SignalManager.Invoke<SetInputEnabled>(true);
		}

		/// <summary>
		/// Toggles the info dialog. Opening it blocks input, scales it in from half size and banks
		/// the pending tally without ending the streak. Closing it re-reads the saved balance and
		/// re-enables input after 0.5 seconds.
		/// </summary>
		public void OnInfoButtonClicked ()
		{
			if (InfoDialog.activeSelf)
			{
				coinAmount = PlayerPrefs.GetInt(GameData.CoinsGlobal, 0);
				InfoDialog.SetActive(false);
				Invoke("EnableInput", 0.5f);
				MultipliersButton.gameObject.SetActive(false);
			}
			else
			{
				GlobalContext.SignalManager.Invoke<PlaySound>("ui3");
				InfoDialog.SetActive(true);
				GlobalContext.SignalManager.Invoke<SetInputEnabled>(false);
				InfoDialog.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
				InfoDialog.transform.DOScale(1f, 0.1f).SetEase(Ease.Linear);
				MultipliersButton.gameObject.SetActive(true);

				CoinPlusLabel.rectTransform.DOAnchorPosY(-220, 0.4f).SetEase(Ease.InCubic).OnComplete(() =>
					{
						CoinPlusLabel.text = "+1";
					});
				CoinPlusLabel.DOFade(0, 0.2f).SetDelay(0.1f).SetEase(Ease.InCubic);
				int tweenCoinAmount = coinAmount;
				coinAmount += coinPlusAmount;
				float duration = Mathf.Min(coinPlusAmount / 10f, 1.5f);
				DOTween.To(() => tweenCoinAmount, x => {
					tweenCoinAmount = x;
					CoinAmountLabel.text = tweenCoinAmount.ToString();
				}, coinAmount, duration).SetDelay(0.2f);
				PlayerPrefs.SetInt(GameData.CoinsGlobal, coinAmount);
				if (fanPlusAmount > 0)
				{
					FanPlusLabel.rectTransform.DOAnchorPosY(-220, 0.4f).SetEase(Ease.InCubic).OnComplete(() =>
						{
							CoinPlusLabel.text = "+1";
						});
					FanPlusLabel.DOFade(0, 0.2f).SetDelay(0.1f).SetEase(Ease.InCubic);
					int tweenFanAmount = fanAmount;
					fanAmount += fanPlusAmount;
					duration = Mathf.Min(fanPlusAmount / 10f, 1.5f);
					DOTween.To(() => tweenFanAmount, x => 
						{
							tweenFanAmount = x;
							FanAmountLabel.text = tweenFanAmount.ToString();
						}, fanAmount, duration).SetDelay(0.2f);
					PlayerPrefs.SetInt(currentCountryData.FanAmount, fanAmount);
				}
				coinPlusAmount = 0;
				fanPlusAmount = 0;
			}
		}

		/// <summary>
		/// Toggles the multipliers dialog. Closing it also hides the reporter.
		/// </summary>
		public void MultipliersClicked()
		{
			if (MultipliersDialog.activeSelf)
			{
				MultipliersDialog.SetActive(false);
				Reporter.HideReporter();
			}
			else
			{
				GlobalContext.SignalManager.Invoke<PlaySound>("ui3");
				MultipliersDialog.SetActive(true);
			}
		}

		/// <summary>
		/// Keeps the trail particles on the ball in flight and stops them when there is none.
		/// </summary>
		private void LateUpdate()
		{
			if (currentBall != null)
			{
				DefaultBallParticles.transform.localPosition = currentBall.transform.localPosition;
			}
			else
			{
				if (DefaultBallParticles.isPlaying)
				{
					DefaultBallParticles.Stop();
				}
			}

			if(Input.GetKeyDown(KeyCode.Escape))
			{
				// Escape works only in the Gameplay scene after the load fade. It closes the
				// dialogs and then exits like the back button.
				if(SceneManager.GetActiveScene().name == "Gameplay" && canPressBack)
				{
					canPressBack = false;
					InfoDialog.SetActive(false);
					MultipliersButton.gameObject.SetActive(false);
					MultipliersDialog.SetActive(false);
					Reporter.HideReporter();
					OnBackButtonClicked();
				}
			}
		}

		/// <summary>
		/// Every kick hides the share buttons. They reappear only after a miss that follows a new
		/// best streak.
		/// </summary>
		[ListenTo(typeof(BallKickedSignal), ListenerType.Every)]
		public void OnBallKicked (BallController ball)
		{
			currentBall = ball;
			DefaultBallParticles.transform.localPosition = currentBall.transform.localPosition;
			DefaultBallParticles.Play();
			PostButton.gameObject.transform.DOScale(0, 0.3f);
			TweetButton.gameObject.transform.DOScale(0, 0.3f);
		}

		/// <summary>
		/// Ignores completions for any ball other than the one in flight. A hit keeps the streak
		/// and only re-punches the multiplier label. A miss banks the tally, resets the streak and
		/// may show an ad or start a bonus event.
		/// </summary>
		[ListenTo(typeof(BallKickCompleteSignal), ListenerType.Every)]
		public void OnBallKickComplete (BallController ball)
		{
			if (ball != currentBall)
			{
				return;
			}

			DefaultBallParticles.Stop();

			if (ball.IsCrossbarHit || ball.IsBirdHit)
			{
				if (streakCount > 1)
				{
					// The label text is set when the delayed punch starts, so it shows the
					// multiplier as it stands at that moment.
					CoinMultiplierLabel.transform.DOPunchScale(Vector3.one * 0.2f, 0.5f, 10).OnStart(() => { CoinMultiplierLabel.text = "x" + coinMultiplier; }).SetDelay(0.7f);
				}
			}
			else
			{
				CoinMultiplierLabel.transform.DOScale(Vector3.zero, 0.3f);
				CoinMultiplierLabel.DOFade(0, 0.3f);

				if (streakCount > 0 || coinPlusAmount > 0)
				{

					StreakLabel.DOFade(0.2f, 0.2f).OnComplete(() =>
						{
							StreakLabel.text = "0";
							StreakLabel.DOFade(1, 0).SetDelay(0.1f);
						});

					CoinPlusLabel.rectTransform.DOAnchorPosY(-220, 0.4f).SetEase(Ease.InCubic).OnComplete(() =>
						{
							CoinPlusLabel.text = "+1";
						});
					CoinPlusLabel.DOFade(0, 0.2f).SetDelay(0.1f).SetEase(Ease.InCubic);
					int tweenCoinAmount = coinAmount;
					coinAmount += coinPlusAmount;
					float duration = Mathf.Min(coinPlusAmount / 10f, 1.5f);
					DOTween.To(() => tweenCoinAmount, x => {
						tweenCoinAmount = x;
						CoinAmountLabel.text = tweenCoinAmount.ToString();
					}, coinAmount, duration).SetDelay(0.2f);
					PlayerPrefs.SetInt(GameData.CoinsGlobal, coinAmount);
					if (fanPlusAmount > 0)
					{
						FanPlusLabel.rectTransform.DOAnchorPosY(-220, 0.4f).SetEase(Ease.InCubic).OnComplete(() =>
							{
								CoinPlusLabel.text = "+1";
							});
						FanPlusLabel.DOFade(0, 0.2f).SetDelay(0.1f).SetEase(Ease.InCubic);
						int tweenFanAmount = fanAmount;
						fanAmount += fanPlusAmount;
						duration = Mathf.Min(fanPlusAmount / 10f, 1.5f);
						DOTween.To(() => tweenFanAmount, x => 
							{
								tweenFanAmount = x;
								FanAmountLabel.text = tweenFanAmount.ToString();
							}, fanAmount, duration).SetDelay(0.2f);
						PlayerPrefs.SetInt(currentCountryData.FanAmount, fanAmount);
					}
				}

				// The buttons are reset to scale 0 before growing, so the reveal replays from
				// nothing.
				if (newBeststreak)
				{
					Debug.Log("NEW STREAK!");
					TweetButton.gameObject.transform.DOScale(0, 0);
					PostButton.gameObject.transform.DOScale(0, 0);

					PostButton.gameObject.transform.DOScale(1, 0.3f);
					TweetButton.gameObject.transform.DOScale(1, 0.3f);

					newBeststreak = false;
				}
				streakCount = 0;
				coinMultiplier = 1;
				coinPlusAmount = 0;
				fanPlusAmount = 0;
				lastKickType = KickType.None;
				missesBeforeAd += 1;
				// The pop-up appears on the 20th, 40th and later misses since the last exit,
				// unless the NoAds value is stored.
				if(missesBeforeAd % 20 == 0 && missesBeforeAd != 0)
				{
					if (PlayerPrefs.GetString(GameData.NoAds, string.Empty) != "NoAds")
					{
						PopUp.PopUp();
					}
				}
				// The bonus roll happens only on misses. The miss that starts an event is counted
				// down below.
				StartOrNotBonusShotsEvent();
				OnSetTrail();
			}
			// Counts down on every completed kick, hit or miss, with or without an active bonus.
			bonusShots -= 1;
			currentBall = null;
		}

		/// <summary>
		/// Scores a bird hit. It is worth 10 base coins, times 2 for bicycle, 3 for volley and 4
		/// for balloon. For example, a balloon volley gives 10 × 3 × 4 = 120 before coinMultiplier.
		/// Bonus shots and the stored coin multipliers do not apply to birds.
		/// </summary>
		[ListenTo(typeof(BallHitBirdSignal), ListenerType.Every)]
		public void OnBallHitBirdSignal (BallController ball)
		{
			int coinValue = 10;
			if (coinPlusAmount == 0)
			{
				coinPlusAmount = 1;
			}
			streakCount++;
			StreakLabel.text = streakCount.ToString();
			StreakLabel.transform.DOPunchScale(Vector3.one * 0.25f, 0.3f, 10);

			// Totals are saved after every increment, so they survive even if the session ends
			// without banking.
			hitAmount++;
			birdAmount++;
			PlayerPrefs.SetInt(currentCountryData.HitAmount, hitAmount);
			PlayerPrefs.SetInt(currentCountryData.BirdAmount, birdAmount);

			if (ball.KickType.ToString() == "Bicycle")
			{
				bicycleAmount++;
				PlayerPrefs.SetInt(currentCountryData.BicycleAmount, bicycleAmount);
				coinValue *= bicycleKickCoinMultiplier;
			}

			if (ball.KickType.ToString() == "Volley")
			{
				volleyAmount++;
				PlayerPrefs.SetInt(currentCountryData.VolleyAmount, volleyAmount);
				coinValue *= volleyKickCoinMultiplier;
			}

			if (ball.IsBalloonShot)
			{
				balloonAmount++;
				PlayerPrefs.SetInt(currentCountryData.BalloonAmount, balloonAmount);
				coinValue *= balloonKickCoinMultiplier;
			}

			if (ball.IsBalloonShot && ball.KickType.ToString() == "Bicycle")
			{
				balloonBicycleAmount++;
				PlayerPrefs.SetInt(currentCountryData.BalloonBicycleAmount, balloonBicycleAmount);
			}

			if (ball.KickType.ToString() == "Volley")
			{
				volleyStreakAmount++;
				if (volleyStreakAmount > PlayerPrefs.GetInt(currentCountryData.VolleyStreakAmount, 0))
				{
					PlayerPrefs.SetInt(currentCountryData.VolleyStreakAmount, volleyStreakAmount);
				}
			}
			else
			{
				volleyStreakAmount = 0;
			}

			if (ball.KickType.ToString() == "Bicycle")
			{
				bicycleStreakAmount++;
				if (bicycleStreakAmount > PlayerPrefs.GetInt(currentCountryData.BicycleStreakAmount, 0))
				{
					PlayerPrefs.SetInt(currentCountryData.BicycleStreakAmount, bicycleStreakAmount);
				}
			}
			else
			{
				bicycleStreakAmount = 0;
			}

			// lastKickType is set before the best-streak check.
			lastKickType = ball.KickType;
			if (streakCount > bestStreak)
			{
				bestStreak = streakCount;
				BestStreakCountLabel.text = bestStreak.ToString();
				newBeststreak = true;
				PlayerPrefs.SetInt(bestStreakKey, bestStreak);
			}
			GlobalContext.SignalManager.Invoke<FanCheerSignal>(streakCount);
			GlobalContext.SignalManager.Invoke<PlaySound>("clap");

			// A bird hit can add up to four fans: one always, one for an even streak or one over
			// 20 (checked twice), and one for a balloon, bicycle or volley. Each fan also raises
			// FansGlobal and the saved per-country count straight away. Banking fanAmount later
			// writes the same number.
			if (fanAmount < maxFans)
			{
				int fansGlobal = PlayerPrefs.GetInt(GameData.FansGlobal, 0);
				fansGlobal++;
				PlayerPrefs.SetInt(GameData.FansGlobal, fansGlobal);

				PlayerPrefs.SetInt(currentCountryData.FanAmount, PlayerPrefs.GetInt(currentCountryData.FanAmount, 0) + 1);
				fanPlusAmount += 1;
				FanPlusLabel.text = string.Format("+{0}", fanPlusAmount);
				if (fanPlusAmount == 1)
				{
					FanPlusLabel.rectTransform.DOAnchorPosY(-120, 0f);
					FanPlusLabel.DOFade(1, 0.3f).SetDelay(0.1f);
				}
				TryAddFans(fanAmount, fanAmount + fanPlusAmount);
			}

			if (streakCount % 2 == 0 || streakCount > 20)
			{
				if (fanAmount < maxFans)
				{
					int fansGlobal = PlayerPrefs.GetInt(GameData.FansGlobal, 0);
					fansGlobal++;
					PlayerPrefs.SetInt(GameData.FansGlobal, fansGlobal);

					PlayerPrefs.SetInt(currentCountryData.FanAmount, PlayerPrefs.GetInt(currentCountryData.FanAmount, 0) + 1);
					fanPlusAmount += 1;
					FanPlusLabel.text = string.Format("+{0}", fanPlusAmount);
					if (fanPlusAmount == 1 || FanPlusLabel.color.a == 0)
					{
						FanPlusLabel.rectTransform.DOAnchorPosY(-120, 0f);
						FanPlusLabel.DOFade(1, 0.3f).SetDelay(0.1f);
					}
					TryAddFans(fanAmount, fanAmount + fanPlusAmount);
				}
			}

			if (ball.IsBalloonShot || ball.KickType == KickType.Bicycle || ball.KickType == KickType.Volley)
			{
				if (fanAmount < maxFans)
				{
					int fansGlobal = PlayerPrefs.GetInt(GameData.FansGlobal, 0);
					fansGlobal++;
					PlayerPrefs.SetInt(GameData.FansGlobal, fansGlobal);

					PlayerPrefs.SetInt(currentCountryData.FanAmount, PlayerPrefs.GetInt(currentCountryData.FanAmount, 0) + 1);
					fanPlusAmount += 1;
					FanPlusLabel.text = string.Format("+{0}", fanPlusAmount);
					if (fanPlusAmount == 1 || FanPlusLabel.color.a == 0)
					{
						FanPlusLabel.rectTransform.DOAnchorPosY(-120, 0f);
						FanPlusLabel.DOFade(1, 0.3f).SetDelay(0.1f);
					}
					TryAddFans(fanAmount, fanAmount + fanPlusAmount);
				}
			}

			if (streakCount % 2 == 0 || streakCount > 20)
			{
				if (fanAmount < maxFans)
				{
					int fansGlobal = PlayerPrefs.GetInt(GameData.FansGlobal, 0);
					fansGlobal++;
					PlayerPrefs.SetInt(GameData.FansGlobal, fansGlobal);

					PlayerPrefs.SetInt(currentCountryData.FanAmount, PlayerPrefs.GetInt(currentCountryData.FanAmount, 0) + 1);
					fanPlusAmount += 1;
					FanPlusLabel.text = string.Format("+{0}", fanPlusAmount);
					if (fanPlusAmount == 1)
					{
						FanPlusLabel.rectTransform.DOAnchorPosY(-120, 0f);
						FanPlusLabel.DOFade(1, 0.3f).SetDelay(0.1f);
					}
					TryAddFans(fanAmount, fanAmount + fanPlusAmount);
				}
			}

			// The target uses coinMultiplier before it is raised below. For example, the first
			// plain bird hit of a streak adds 1 × 10 over 0.3 seconds.
			DOTween.To(() => coinPlusAmount, x =>
				{
					coinPlusAmount = x;
					CoinPlusLabel.text = "+" + coinPlusAmount;
				}, coinPlusAmount + (coinMultiplier * coinValue), 0.3f).SetDelay(0.2f);
			if (coinMultiplier == 1)
			{
				CoinPlusLabel.rectTransform.DOAnchorPosY(-120, 0f);
				CoinPlusLabel.DOFade(1, 0.3f).SetDelay(0.1f);
			}

			// The first hit doubles the multiplier to 2, and each later hit adds 2 up to the cap:
			// 2, 4, 6, 8, 10, 10.
			coinMultiplier += (coinMultiplier == 1 ? 1 : 2);
			coinMultiplier = Mathf.Min(coinMultiplier, 10);
			CoinMultiplierLabel.text = "x" + coinMultiplier;
			CoinMultiplierLabel.DOFade(1, 0.2f).SetDelay(0.15f);
			CoinMultiplierLabel.transform.DOScale(Vector3.one, 0.25f).SetDelay(0.15f);
			CoinMultiplierLabel.transform.DOPunchScale(Vector3.one * 0.2f, 0.5f, 10).SetDelay(0.7f);

			if (coinMultiplier == 1 || CoinPlusLabel.color.a == 0)
			{
				coinPlusAmount += coinMultiplier * coinValue;
				CoinPlusLabel.text = "+" + coinPlusAmount;
				CoinPlusLabel.rectTransform.DOAnchorPosY(-120, 0f);
				CoinPlusLabel.DOFade(1, 0.3f).SetDelay(0.1f);
			}
		}

		/// <summary>
		/// Scores a crossbar hit. It is worth 1 base coin, times the kick-type and balloon factors,
		/// with an extra 5 when a matching bonus is active, then times the stored player and ball
		/// multipliers when they are non-zero. Example: a balloon volley during a volley bonus with
		/// ball multiplier 2 gives 1 × 3 × 5 = 15, then × 4 = 60, then × 2 = 120. At coinMultiplier
		/// 4 that adds 480 pending coins.
		/// </summary>
		[ListenTo(typeof(BallHitCrossbarSignal), ListenerType.Every)]
		public void OnBallHitCrossbarSignal (BallController ball)
		{
			GlobalContext.SignalManager.Invoke<PlaySound>("metal");
			// The global hit total is saved per hit. OnBallBackButtonClicked reports it as a
			// score.
			PlayerPrefs.SetInt(GameData.TotalHit, PlayerPrefs.GetInt(GameData.TotalHit, 0) + 1);
			int coinValue = 1;

			streakCount++;
			StreakLabel.text = streakCount.ToString();
			StreakLabel.transform.DOPunchScale(Vector3.one * 0.25f, 0.3f, 10);

			hitAmount++;
			PlayerPrefs.SetInt(currentCountryData.HitAmount, hitAmount);

			if (ball.KickType.ToString() == "Bicycle")
			{
				PlayerPrefs.SetInt(GameData.TotalBicycle, PlayerPrefs.GetInt(GameData.TotalBicycle, 0) + 1);
				bicycleAmount++;
				PlayerPrefs.SetInt(currentCountryData.BicycleAmount, bicycleAmount);
				if (bonusShots > 0 && bonusShotsType == "bicycle")
				{
					coinValue = coinValue * bicycleKickCoinMultiplier * bonusShotsMultiplier;
				}
				else 
				{
					coinValue *= bicycleKickCoinMultiplier;
				}
			}	

			if (ball.KickType.ToString() == "Volley")
			{
				PlayerPrefs.SetInt(GameData.TotalVolley, PlayerPrefs.GetInt(GameData.TotalVolley, 0) + 1);
				volleyAmount++;
				PlayerPrefs.SetInt(currentCountryData.VolleyAmount, volleyAmount);
				if (bonusShots > 0 && bonusShotsType == "volley")
				{
					coinValue = coinValue * volleyKickCoinMultiplier * bonusShotsMultiplier;
				}
				else 
				{
					coinValue *= volleyKickCoinMultiplier;
				}
			}

			if (ball.IsBalloonShot)
			{
				balloonAmount++;
				PlayerPrefs.SetInt(currentCountryData.BalloonAmount, balloonAmount);
				if (bonusShots > 0 && bonusShotsType == "balloon")
				{
					coinValue = coinValue * balloonKickCoinMultiplier * bonusShotsMultiplier;
				}
				else 
				{
					coinValue *= balloonKickCoinMultiplier;
				}
			}

			if (ball.IsBalloonShot && ball.KickType.ToString() == "Bicycle")
			{
				balloonBicycleAmount++;
				PlayerPrefs.SetInt(currentCountryData.BalloonBicycleAmount, balloonBicycleAmount);
			}

			if (ball.KickType.ToString() == "Volley")
			{
				volleyStreakAmount++;
				if (volleyStreakAmount > PlayerPrefs.GetInt(currentCountryData.VolleyStreakAmount, 0))
				{
					PlayerPrefs.SetInt(currentCountryData.VolleyStreakAmount, volleyStreakAmount);
				}
			}
			else
			{
				volleyStreakAmount = 0;
			}

			if (ball.KickType.ToString() == "Bicycle")
			{
				bicycleStreakAmount++;
				if (bicycleStreakAmount > PlayerPrefs.GetInt(currentCountryData.BicycleStreakAmount, 0))
				{
					PlayerPrefs.SetInt(currentCountryData.BicycleStreakAmount, bicycleStreakAmount);
				}
			}
			else
			{
				bicycleStreakAmount = 0;
			}

			// At exactly 10 in a row the ball switches to the HighStreak particles. They stay
			// until OnSetTrail runs on the next miss or load.
			if (streakCount == 10)
			{
				DefaultBallParticles.Stop();
				DefaultBallParticles = HighStreak;
			}

			// A stored value of 0 means no multiplier, so the coin value is left unchanged.
			if (PlayerPrefs.GetInt(GameData.PlayerCoinMultiplier, 0) != 0)
			{
				coinValue = PlayerPrefs.GetInt(GameData.PlayerCoinMultiplier, 0) * coinValue;
			}

			if (PlayerPrefs.GetInt(GameData.BallCoinMultiplier, 0) != 0)
			{
				coinValue = PlayerPrefs.GetInt(GameData.BallCoinMultiplier, 0) * coinValue;
			}
				
			lastKickType = ball.KickType;
			if (streakCount > bestStreak)
			{
				bestStreak = streakCount;
				BestStreakCountLabel.text = bestStreak.ToString();
				newBeststreak = true;
				PlayerPrefs.SetInt(bestStreakKey, bestStreak);
			}
			GlobalContext.SignalManager.Invoke<FanCheerSignal>(streakCount);
			GlobalContext.SignalManager.Invoke<PlaySound>("clap");

			// A crossbar hit can add up to two fans: one for an even streak or one over 20, and
			// one for a balloon, bicycle or volley.
			if (streakCount % 2 == 0 || streakCount > 20)
			{
				if (fanAmount < maxFans)
				{
					int fansGlobal = PlayerPrefs.GetInt(GameData.FansGlobal, 0);
					fansGlobal++;
					PlayerPrefs.SetInt(GameData.FansGlobal, fansGlobal);

					PlayerPrefs.SetInt(currentCountryData.FanAmount, PlayerPrefs.GetInt(currentCountryData.FanAmount, 0) + 1);
					fanPlusAmount += 1;
					FanPlusLabel.text = string.Format("+{0}", fanPlusAmount);
					if (fanPlusAmount == 1 || FanPlusLabel.color.a == 0)
					{
						FanPlusLabel.rectTransform.DOAnchorPosY(-120, 0f);
						FanPlusLabel.DOFade(1, 0.3f).SetDelay(0.1f);
					}
					TryAddFans(fanAmount, fanAmount + fanPlusAmount);
				}
			}

			if (ball.IsBalloonShot || ball.KickType == KickType.Bicycle || ball.KickType == KickType.Volley)
			{
				if (fanAmount < maxFans)
				{
					int fansGlobal = PlayerPrefs.GetInt(GameData.FansGlobal, 0);
					fansGlobal++;
					PlayerPrefs.SetInt(GameData.FansGlobal, fansGlobal);

					PlayerPrefs.SetInt(currentCountryData.FanAmount, PlayerPrefs.GetInt(currentCountryData.FanAmount, 0) + 1);
					fanPlusAmount += 1;
					FanPlusLabel.text = string.Format("+{0}", fanPlusAmount);
					if (fanPlusAmount == 1 || FanPlusLabel.color.a == 0)
					{
						FanPlusLabel.rectTransform.DOAnchorPosY(-120, 0f);
						FanPlusLabel.DOFade(1, 0.3f).SetDelay(0.1f);
					}
					TryAddFans(fanAmount, fanAmount + fanPlusAmount);
				}
			}

			// Coins are added directly, and the label is shown, at the start of a streak or when
			// the label is hidden. The label can be hidden mid-streak after the info dialog banked
			// the tally. Otherwise the pending count animates up over 0.3 seconds.
			if (coinMultiplier == 1 || CoinPlusLabel.color.a == 0)
			{
				CoinMultiplierLabel.text = "x2";
				CoinMultiplierLabel.transform.DOScale(Vector3.one, 0.25f).SetDelay(0.15f);
				CoinMultiplierLabel.DOFade(1, 0.2f).SetDelay(0.15f);
				coinPlusAmount += coinMultiplier * coinValue;
				CoinPlusLabel.text = "+" + coinPlusAmount;
				CoinPlusLabel.rectTransform.DOAnchorPosY(-120, 0f);
				CoinPlusLabel.DOFade(1, 0.3f).SetDelay(0.1f);
			}
			else 
			{
				DOTween.To(() => coinPlusAmount, x => {
					coinPlusAmount = x;
					CoinPlusLabel.text = "+" + coinPlusAmount;
				}, coinPlusAmount + coinMultiplier * (coinValue), 0.3f).SetDelay(0.2f);
			}

			coinMultiplier += (coinMultiplier == 1 ? 1 : 2);
			coinMultiplier = Mathf.Min(coinMultiplier, 10);

			// A 1-in-4 chance of rebuilding the goal, which becomes certain once the streak passes
			// 9.
			int rollTheDice = Random.Range(0, 4);
			if (rollTheDice == 0 || streakCount > 9)
			{
				GoalController.RebuildGoal();
			}
		}

		/// <summary>
		/// Counts goal collapses for the loaded country and saves the total at once.
		/// </summary>
		[ListenTo(typeof(GoalCollapse), ListenerType.Every)]
		public void OnGoalCollapse ()
		{
			collapseAmount++;
			PlayerPrefs.SetInt(currentCountryData.CollapseAmount, collapseAmount);
		}

		/// <summary>
		/// A 1-in-20 chance on each miss, and only when no bonus is running. The three types are
		/// equally likely.
		/// </summary>
		private void StartOrNotBonusShotsEvent ()
		{
			int roll = Random.Range(0,20);
			if(roll == 0 && bonusShots <= 0)
			{
				// One more than the 3 shots named in the reporter messages, since the miss that
				// starts the event uses one up; bonusShotsMultiplier 5 matches the "5 times".
				bonusShots = 4;
				int type =  Random.Range(0,3); 
				if(type == 0)
				{
					bonusShotsType = "bicycle";
					Reporter.TimedMessage("For the next 3 shots, each BICYCLE kick is worth 5 times more!", 45f);
				}
				else if(type == 1)
				{
					bonusShotsType = "volley";
					Reporter.TimedMessage("For the next 3 shots, each VOLLEY shot is worth 5 times more!", 45f);
				}
				else
				{
					bonusShotsType = "balloon";
					Reporter.TimedMessage("For the next 3 shots, each BALLOON shot is worth 5 times more!", 45f);
				}
			}
		}

		/// <summary>
		/// Runs every 10 seconds, but only while Gameplay is the active scene. Range(0, 19) gives 0
		/// to 18, so there is a 1-in-19 chance per tick. A type matching none of the five names,
		/// including the empty value before any country loads, spawns nothing.
		/// </summary>
		private void SpawnOrNotFlyingObject()
		{
			if(SceneManager.GetActiveScene().name == "Gameplay")
			{
				int random = UnityEngine.Random.Range(0, 19);
				if (random == 0)
				{
					if(flyingObjectType == "Bird1")
					{
						Instantiate(Bird1);
					}
					else if(flyingObjectType == "Bird2")
					{
						Instantiate(Bird2);
					}
					else if (flyingObjectType == "Bird3")
					{
						Instantiate(Bird3);
					}
					else if(flyingObjectType == "UFO")
					{
						Instantiate(UFO);
					}
					else if(flyingObjectType == "Blimp")
					{
						Instantiate(Blimp);
					}
				}
			}
		}
		#region debugging
		/// <summary>
		/// Editor-only reset of the loaded country's saved fan count and best streak. It needs a
		/// loaded country, and fans already spawned stay on screen.
		/// </summary>
		[ContextMenu("Reset Profile Data")]
		private void ResetCounters ()
		{
			PlayerPrefs.SetInt(currentCountryData.FanAmount, 0);
			PlayerPrefs.SetInt(currentCountryData.BestStreak, 0);
			fanAmount = 0;
			bestStreak = 0;
			FanAmountLabel.text = fanAmount.ToString();
			BestStreakCountLabel.text = bestStreak.ToString();
		}
		#endregion
	}
}
