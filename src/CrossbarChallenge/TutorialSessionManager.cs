/*
 * Runs the guided tutorial session: it steps a numbered script of reporter messages and hint
 * animations, and scores crossbar hits into a streak with pending coins and fans. Signals drive
 * it. StartTutorialSession resets the scene and schedules the first step. Input, kick and crossbar
 * signals then advance the script at set steps and feed the scoring. Coins and fans collected
 * during a streak are added to the running totals only when a tracked kick ends without a hit. The
 * back button resets the streak state and hands control to the main menu scene.
 */
using DG.Tweening;
using SimpleSignals;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace CrossbarChallenge
{
	public class TutorialSessionManager : MonoBehaviour
	{
		public TextMeshProUGUI StreakLabel;

		public TextMeshProUGUI CoinMultiplierLabel;

		public TextMeshProUGUI CoinPlusLabel;

		public TextMeshProUGUI CoinAmountLabel;

		public TextMeshProUGUI FanPlusLabel;

		public TextMeshProUGUI FanAmountLabel;

		public ParticleSystem DefaultBallParticles;

		public GoalController GoalController;

		public CanvasGroup Scrim;

		public Image BackgroundImage;

		public GameObject[] Clouds;

		public Image[] Banners;

		public Image Target0, Target1, Target2, finger, TapFinger, TapTarget;

		public Button BackButton, InfoButton, MultipliersButton;

		public GameObject InfoDialog, MultipliersDialog, Arrow;

		public Button MultipliersDialogButton;

		public Camera GameplayCamera;

		public GameObject GamePlayCanvas;

		public ReporterController Reporter;

		public Button ReporterBG;

		public GameObject crossbar;

		/// <summary>
		/// Multiplier applied to the next crossbar hit's coin value; it steps 1, 2, 4, 6, 8, 10 and
		/// stays at 10.
		/// </summary>
		int coinMultiplier = 1;

		/// <summary>
		/// Per-shot coin factors are multiplied together, so a balloon volley is worth 1 × 3 × 4 =
		/// 12 before the streak multiplier is applied.
		/// </summary>
		int volleyKickCoinMultiplier = 3;

		int bicycleKickCoinMultiplier = 2;

		int balloonKickCoinMultiplier = 4;

		int streakCount;

		/// <summary>
		/// Running totals are changed only when a streak ends; nothing here resets them between
		/// sessions.
		/// </summary>
		int coinAmount;

		int fanAmount;

		/// <summary>
		/// Fans earned in the current streak, not yet added to fanAmount.
		/// </summary>
		int fanPlusAmount;

		/// <summary>
		/// Coins earned in the current streak, not yet added to coinAmount; it returns to 1
		/// whenever the streak is reset.
		/// </summary>
		int coinPlusAmount = 1;

		/// <summary>
		/// The kick whose completion is scored; completions from any other ball only advance the
		/// script.
		/// </summary>
		TutorialBallController currentBall;

		bool canPressBack;

		Sequence handArrowSeq;

		Sequence tapTargetSeq;

		/// <summary>
		/// Current script step; -1 means no step shown yet, so the first Instruct call shows step
		/// 0.
		/// </summary>
		int instructionIndex = -1;

		private void Start()
		{
			GlobalContext.RegisterForSignals(this);
			CoinMultiplierLabel.transform.localScale = Vector3.zero;
			CoinMultiplierLabel.DOFade(0f, 0f);
			CoinPlusLabel.DOFade(0f, 0f);
			FanPlusLabel.DOFade(0f, 0f);
			StreakLabel.text = streakCount.ToString();
			// Each listener is removed before it is added, so running this again does not fire
			// handlers twice.
			BackButton.onClick.RemoveAllListeners();
			BackButton.onClick.AddListener(OnBackButtonClicked);
			InfoButton.onClick.RemoveAllListeners();
			InfoButton.onClick.AddListener(OnInfoButtonClicked);
			this.MultipliersButton.onClick.RemoveAllListeners();
			this.MultipliersButton.onClick.AddListener(MultipliersClicked);
			InfoDialog.GetComponent<Button>().onClick.RemoveAllListeners();
			InfoDialog.GetComponent<Button>().onClick.AddListener(OnInfoButtonClicked);
			MultipliersDialogButton.onClick.RemoveAllListeners();
			MultipliersDialogButton.onClick.AddListener(MultipliersClicked);
			ReporterBG.onClick.RemoveAllListeners();
			// Tapping the reporter background is the manual way to advance the script; steps that
			// hide it wait for a gameplay event instead.
			ReporterBG.onClick.AddListener(Instruct);
			Scrim.blocksRaycasts = Scrim.interactable = false;
		}

		private void resetTutorial()
		{
			// Stops the repeating hint animations started by Instruct, so a new session does not
			// inherit them.
			CancelInvoke();
			Target0.gameObject.SetActive(true);
			Arrow.transform.DORotate(new Vector3(0f, 0f, 0f), 0f);
			finger.gameObject.SetActive(false);
			Arrow.gameObject.SetActive(false);
			Target0.DOFade(0f, 0f);
			Target1.DOFade(0f, 0f);
			Target2.DOFade(0f, 0f);
			TapTarget.gameObject.SetActive(false);
			TapFinger.gameObject.SetActive(false);
			InfoButton.interactable = false;
			ReporterBG.gameObject.SetActive(false);
			Reporter.HideReporter();
			ReporterBG.GetComponent<Image>().DOFade(0.5f, 0f);
			this.MultipliersButton.interactable = false;
			InfoButton.interactable = false;
			// Both the medal and the multipliers buttons stay locked until steps 17 and 21 unlock
			// them.
			InfoDialog.GetComponent<Button>().interactable = true;
		}

		/// <summary>
		/// Moves to the next step and shows it. Steps 2, 5, 7, 11, 13, 18 and 21 hide the tappable
		/// background, so only the matching handler can advance: kick completion at 2 and 5,
		/// crossbar hit at 7, tap at 11, swipe at 13, medal button at 18, multipliers button at 21
		/// and 22. Past step 23 the index still rises but nothing is shown.
		/// </summary>
		private void Instruct()
		{
			instructionIndex++;
			// If no object tagged "ball" exists, step 0 shows nothing, yet the index is already 0,
			// so the next call shows step 1.
			if (instructionIndex == 0 && GameObject.FindGameObjectWithTag("ball") != null)
			{
				ReporterBG.gameObject.SetActive(true);
				Reporter.LongMessage("Welcome! Let's learn how to play!", 50f);
				Arrow.transform.localPosition = GameObject.FindGameObjectWithTag("ball").transform.localPosition;
				Arrow.gameObject.SetActive(true);
				Arrow.transform.DORotate(new Vector3(0f, 0f, 42.5f), 0.3f);
				Arrow.transform.DORotate(new Vector3(0f, 0f, 0f), 0.3f).SetDelay(0.3f);
				Arrow.transform.DORotate(new Vector3(0f, 0f, 22.5f), 0.3f).SetDelay(0.6f);
			}
			if (instructionIndex == 1)
			{
				Reporter.LongMessage("Swipe anywhere towards the target to shoot the ball!", 50f);
				// InvokeRepeating looks up methods by their string name, so renaming the three
				// hint methods stops these loops without a compile error.
				InvokeRepeating("targetSequence", 0f, 1.5f);
			}
			if (instructionIndex == 2)
			{
				ReporterBG.gameObject.SetActive(false);
				Reporter.HideReporter();
			}
			if (instructionIndex == 3)
			{
				ReporterBG.gameObject.SetActive(true);
				Reporter.LongMessage("Great! The objective of the game is to hit the crossbar.", 50f);
			}
			if (instructionIndex == 4)
			{
				Reporter.LongMessage("Long and quick swipes will make the shot faster.", 50f);
				finger.gameObject.SetActive(true);
				InvokeRepeating("fingerArrowSequence", 0f, 1.1f);
			}
			if (instructionIndex == 5)
			{
				ReporterBG.gameObject.SetActive(false);
				Reporter.HideReporter();
			}
			if (instructionIndex == 6)
			{
				ReporterBG.gameObject.SetActive(true);
				Reporter.LongMessage("Great! Try to hit the crossbar with the ball!", 50f);
				finger.gameObject.SetActive(false);
				Arrow.gameObject.SetActive(false);
			}
			if (instructionIndex == 7)
			{
				ReporterBG.gameObject.SetActive(false);
				Reporter.HideReporter();
			}
			if (instructionIndex == 8)
			{
				Target0.gameObject.SetActive(false);
				ReporterBG.gameObject.SetActive(true);
				Reporter.LongMessage("Nice! Hitting the crossbar will give you coins and fans.", 50f);
			}
			if (instructionIndex == 9)
			{
				Reporter.LongMessage("Kick the ball upwards and get it off the screen and back in: balloon shot.", 40f);
			}
			if (instructionIndex == 10)
			{
				Reporter.LongMessage("Now tap the screen once to raise the ball.", 40f);
				TapFinger.gameObject.SetActive(true);
				TapTarget.gameObject.SetActive(true);
				InvokeRepeating("tapTargetSequence", 0f, 1.3f);
			}
			if (instructionIndex == 11)
			{
				ReporterBG.gameObject.SetActive(false);
				Reporter.HideReporter();
			}
			if (instructionIndex == 12)
			{
				TapTarget.gameObject.SetActive(false);
				TapFinger.gameObject.SetActive(false);
				ReporterBG.gameObject.SetActive(true);
				Reporter.LongMessage("Now go ahead and swipe while the ball is in the air.", 50f);
			}
			if (instructionIndex == 13)
			{
				ReporterBG.gameObject.SetActive(false);
				Reporter.HideReporter();
			}
			if (instructionIndex == 14)
			{
				ReporterBG.gameObject.SetActive(true);
				Reporter.LongMessage("Cool! Hitting these shots will give you more coins and fans.", 50f);
			}
			if (instructionIndex == 15)
			{
				ReporterBG.gameObject.SetActive(true);
				Reporter.LongMessage("When the ball is higher in the air and you swipe: bicycle kick.", 40f);
			}
			if (instructionIndex == 16)
			{
				ReporterBG.gameObject.SetActive(true);
				Reporter.LongMessage("When the ball is lower in the air and you swipe: volley shot.", 40f);
			}
			if (instructionIndex == 17)
			{
				ReporterBG.gameObject.SetActive(true);
				Reporter.LongMessage("Tap on the medal button in the bottom right!", 50f);
				InfoButton.interactable = true;
			}
			if (instructionIndex == 18)
			{
				ReporterBG.gameObject.SetActive(false);
				Reporter.HideReporter();
			}
			if (instructionIndex == 19)
			{
				ReporterBG.gameObject.SetActive(true);
				// The background stays active but fully transparent from here on, so it still
				// takes taps while the objectives dialog shows through it.
				ReporterBG.GetComponent<Image>().DOFade(0f, 0f);
				Reporter.LongMessage("These are your objectives!", 50f);
			}
			if (instructionIndex == 20)
			{
				Reporter.LongMessage("Complete all 3 and claim the prizes to unlock levels!", 50f);
			}
			if (instructionIndex == 21)
			{
				Reporter.LongMessage("Tap the button on the bottom left to see how much each shot is worth.", 40f);
				this.MultipliersButton.interactable = true;
				ReporterBG.gameObject.SetActive(false);
				InfoButton.interactable = false;
				// The dialog's own close button is locked so it stays open until step 23.
				InfoDialog.GetComponent<Button>().interactable = false;
			}
			if (instructionIndex == 22)
			{
				Reporter.LongMessage("Learn how to make all the shots and master the game!", 40f);
			}
			if (instructionIndex == 23)
			{
				Reporter.LongMessage("You're all set! Press the back button to get to the menu!", 40f);
				InfoDialog.GetComponent<Button>().interactable = true;
				InfoButton.interactable = true;
			}
		}

		/// <summary>
		/// Fades the three targets in at 0, 0.3 and 0.6 s. When Target0 finishes at 0.9 s, they
		/// fade out again in the same order, 0.3 s apart. Called every 1.5 s.
		/// </summary>
		public void targetSequence()
		{
			Target2.DOFade(0.5f, 0.3f);
			Target1.DOFade(0.5f, 0.3f).SetDelay(0.3f);
			Target0.DOFade(0.5f, 0.3f).OnComplete(delegate
			{
				Target2.DOFade(0f, 0.3f);
				Target1.DOFade(0f, 0.3f).SetDelay(0.3f);
				Target0.DOFade(0f, 0.3f).SetDelay(0.6f);
			}).SetDelay(0.6f);
		}

		public void fingerArrowSequence()
		{
			// A new sequence is built on each repeat, and the field keeps only the latest one.
			handArrowSeq = DOTween.Sequence();
			// Over 1 s the arrow widens to 1.2 and back. The finger slides to its end point in the
			// first 0.5 s, snapping to whole pixels, and fades out from 0.6 to 1.0 s. On
			// completion the finger jumps back to its start point at full alpha, ready for the
			// next repeat 1.1 s later.
			handArrowSeq.Append(Arrow.transform.DOScaleX(1.2f, 0.5f)).Append(Arrow.transform.DOScaleX(1f, 0.5f)).Insert(0f, finger.rectTransform.DOAnchorPos(new Vector2(460f, -240f), 0.5f, true)).Insert(0.6f, finger.DOFade(0f, 0.4f).OnComplete(delegate
			{
				finger.rectTransform.anchoredPosition = new Vector2(-882f, -840f);
				finger.DOFade(1f, 0f);
			}));
		}

		public void tapTargetSequence()
		{
			tapTargetSeq = DOTween.Sequence();
			// Over 1 s the tap marker grows to 1.5 while fading out, then snaps back to normal
			// size and full alpha before the next repeat at 1.3 s.
			tapTargetSeq.Append(TapTarget.transform.DOScale(new Vector3(1.5f, 1.5f, 1f), 1f).OnComplete(delegate
			{
				TapTarget.transform.localScale = Vector3.one;
				TapTarget.DOFade(1f, 0f);
			})).Insert(0f, TapTarget.DOFade(0f, 1f));
		}

		private void OnBackButtonClicked()
		{
			GlobalContext.SignalManager.Invoke<PlaySound>("ui2");
			// With the info dialog open, Back only closes it and stays in the tutorial.
			if (InfoDialog.activeSelf)
			{
				OnInfoButtonClicked();
				return;
			}
			// The flag defaults to "yes" when the key is missing, so the first exit starts the
			// music loop and marks the flag; later exits skip it.
			if (PlayerPrefs.GetString(GameData.FirstMainmenuEntry, "yes") == "yes")
			{
				PlayerPrefs.SetString(GameData.FirstMainmenuEntry, "no");
				GlobalContext.SignalManager.Invoke<PlayLoop>("music");
			}
			Scrim.GetComponent<Image>().color = Color.white;
			Scrim.DOFade(1f, 0.3f);
			CoinMultiplierLabel.transform.DOScale(Vector3.zero, 0.3f);
			CoinMultiplierLabel.DOFade(0f, 0.3f);
			CoinPlusLabel.rectTransform.DOAnchorPosY(-220f, 0.4f).SetEase(Ease.InBack).OnComplete(delegate
			{
				CoinPlusLabel.text = "+1";
			});
			CoinPlusLabel.DOFade(0f, 0.2f).SetDelay(0.1f).SetEase(Ease.InBack);
			FanPlusLabel.rectTransform.DOAnchorPosY(-220f, 0.4f).SetEase(Ease.InBack).OnComplete(delegate
			{
				FanPlusLabel.text = "+1";
			});
			FanPlusLabel.DOFade(0f, 0.2f).SetDelay(0.1f).SetEase(Ease.InBack);
			// Only the streak state is reset here; coin and fan totals keep their values.
			streakCount = 0;
			StreakLabel.text = "0";
			coinMultiplier = 1;
			coinPlusAmount = 1;
			fanPlusAmount = 0;
			GameplayCamera.enabled = false;
			GamePlayCanvas.SetActive(false);
			// GetSceneByName only finds loaded scenes, so the main menu must already be loaded
			// alongside this one.
			Scene mainMenuScene = SceneManager.GetSceneByName("MainMenu");
			SceneManager.SetActiveScene(mainMenuScene);
			GlobalContext.SignalManager.Invoke<StartMainMenu>(this);
		}

		public void OnInfoButtonClicked()
		{
			// At step 18 the background is hidden, so opening the medal dialog is what moves the
			// script on.
			if (instructionIndex == 18)
			{
				Instruct();
			}
			if (InfoDialog.activeSelf)
			{
				InfoDialog.SetActive(false);
				// The multipliers button is shown and hidden together with the info dialog.
				this.MultipliersButton.gameObject.SetActive(false);
			}
			else
			{
				GlobalContext.SignalManager.Invoke<PlaySound>("ui3");
				InfoDialog.SetActive(true);
				this.MultipliersButton.gameObject.SetActive(true);
			}
		}

		public void MultipliersClicked()
		{
			// Steps 21 and 22 each advance once per press of either multipliers control.
			if (instructionIndex == 21 || instructionIndex == 22)
			{
				Instruct();
			}
			if (MultipliersDialog.activeSelf)
			{
				MultipliersDialog.SetActive(false);
			}
			else
			{
				GlobalContext.SignalManager.Invoke<PlaySound>("ui3");
				MultipliersDialog.SetActive(true);
			}
		}

		private void LateUpdate()
		{
			if (currentBall != null)
			{
				DefaultBallParticles.transform.localPosition = currentBall.transform.localPosition;
			}
			else if (DefaultBallParticles.isPlaying)
			{
				DefaultBallParticles.Stop();
			}
			// canPressBack is cleared first so one key press can trigger only one exit; it is set
			// again when the next session has faded in. A press that only closes the info dialog
			// keeps it, so the next press leaves as the back button does.
			if (Input.GetKeyDown(KeyCode.Escape) && SceneManager.GetActiveScene().name == "Tutorial" && canPressBack)
			{
				canPressBack = InfoDialog.activeSelf;
				OnBackButtonClicked();
			}
		}

		[ListenTo(typeof(StartTutorialSession), ListenerType.Every)]
		public void OnStartTutorialSession()
		{
			// resetTutorial's CancelInvoke runs before the two Invoke calls below, so they are not
			// cancelled.
			resetTutorial();
			GameplayCamera.enabled = true;
			GamePlayCanvas.SetActive(true);
			Scrim.GetComponent<Image>().color = Color.white;
			Scrim.alpha = 1f;
			// The white cover fades from 0.5 s to 1.2 s; only then may Escape leave, so an exit
			// cannot start during the fade-in.
			Scrim.DOFade(0f, 0.7f).SetDelay(0.5f).OnComplete(delegate
			{
				canPressBack = true;
			});
			instructionIndex = -1;
			// Step 0 runs one second after the StartTutorial signal, since its content depends on
			// a tagged ball being found.
			Invoke("Instruct", 1.5f);
			Invoke("startTutorial", 0.5f);
		}

		public void startTutorial()
		{
			GlobalContext.SignalManager.Invoke<StartTutorial>();
		}

		[ListenTo(typeof(TutorialTapInputSignal), ListenerType.Every)]
		public void OnTapInput()
		{
			if (instructionIndex == 11)
			{
				Instruct();
			}
		}

		[ListenTo(typeof(TutorialSwipeInputSignal), ListenerType.Every)]
		public void OnSwipeInput(Vector2 swipeVector, float swipeTime)
		{
			// At step 13 the swipe must last over 0.1 s and move in the positive x direction;
			// other swipes are ignored.
			if (instructionIndex == 13 && swipeTime > 0.1f && swipeVector.x > 0f)
			{
				Instruct();
			}
		}

		[ListenTo(typeof(TutorialBallKickedSignal), ListenerType.Every)]
		public void OnBallKicked(TutorialBallController ball)
		{
			// Kicks outside the Tutorial scene are not tracked, so no particles follow them.
			if (SceneManager.GetActiveScene().name == "Tutorial")
			{
				currentBall = ball;
				DefaultBallParticles.transform.localPosition = currentBall.transform.localPosition;
				DefaultBallParticles.Play();
			}
		}

		[ListenTo(typeof(TutorialBallKickCompleteSignal), ListenerType.Every)]
		public void OnBallKickComplete(TutorialBallController ball)
		{
			if (SceneManager.GetActiveScene().name != "Tutorial")
			{
				return;
			}
			// Any finished kick at these steps advances, whether or not it hit.
			if (instructionIndex == 2 || instructionIndex == 5)
			{
				Instruct();
			}
			if (ball == currentBall)
			{
				DefaultBallParticles.Stop();
				if (ball.IsCrossbarHit || ball.IsBirdHit)
				{
					// On a hit the streak continues; the label shows the multiplier the next hit
					// will use, already raised by the crossbar handler.
					if (streakCount > 1)
					{
						CoinMultiplierLabel.transform.DOPunchScale(Vector3.one * 0.2f, 0.5f).OnStart(delegate
						{
							CoinMultiplierLabel.text = "x" + coinMultiplier;
						}).SetDelay(0.7f);
					}
				}
				else
				{
					CoinMultiplierLabel.transform.DOScale(Vector3.zero, 0.3f);
					CoinMultiplierLabel.DOFade(0f, 0.3f);
					// A miss with no streak only resets; with a streak, the pending coins and fans
					// are added to the totals.
					if (streakCount > 0)
					{
						StreakLabel.DOFade(0.2f, 0.2f).OnComplete(delegate
						{
							StreakLabel.text = "0";
							StreakLabel.DOFade(1f, 0f).SetDelay(0.1f);
						});
						CoinPlusLabel.rectTransform.DOAnchorPosY(-220f, 0.4f).SetEase(Ease.InBack).OnComplete(delegate
						{
							CoinPlusLabel.text = "+1";
						});
						CoinPlusLabel.DOFade(0f, 0.2f).SetDelay(0.1f).SetEase(Ease.InBack);
						int coinAmt = coinAmount;
						coinAmount += coinPlusAmount;
						// The counter runs longer for bigger gains, 0.1 s per coin, at most 1.5 s:
						// +8 coins counts up in 0.8 s, +30 in 1.5 s.
						float duration = Mathf.Min(coinPlusAmount / 10f, 1.5f);
						// The tween drives a captured local copy, so the field already holds the
						// final total while the label counts up.
						DOTween.To(() => coinAmt, delegate(int x)
						{
							coinAmt = x;
							CoinAmountLabel.text = coinAmt.ToString();
						}, coinAmount, duration).SetDelay(0.2f);
						if (fanPlusAmount > 0)
						{
							FanPlusLabel.rectTransform.DOAnchorPosY(-220f, 0.4f).SetEase(Ease.InBack).OnComplete(delegate
							{
								FanPlusLabel.text = "+1";
							});
							FanPlusLabel.DOFade(0f, 0.2f).SetDelay(0.1f).SetEase(Ease.InBack);
							int fanAmt = fanAmount;
							fanAmount += fanPlusAmount;
							duration = Mathf.Min(fanPlusAmount / 10f, 1.5f);
							DOTween.To(() => fanAmt, delegate(int x)
							{
								fanAmt = x;
								FanAmountLabel.text = fanAmt.ToString();
							}, fanAmount, duration).SetDelay(0.2f);
						}
					}
					streakCount = 0;
					coinMultiplier = 1;
					coinPlusAmount = 1;
					fanPlusAmount = 0;
				}
				currentBall = null;
			}
		}

		[ListenTo(typeof(TutorialBallHitCrossbarSignal), ListenerType.Every)]
		public void OnBallHitCrossbarSignal(TutorialBallController ball)
		{
			GlobalContext.SignalManager.Invoke<PlaySound>("metal");
			// The metal sound plays even outside the Tutorial scene; scoring does not.
			if (SceneManager.GetActiveScene().name != "Tutorial")
			{
				return;
			}
			if (instructionIndex == 7)
			{
				Instruct();
			}
			// Every tutorial crossbar hit also adds one to the stored lifetime hit count.
			PlayerPrefs.SetInt(GameData.TotalHit, PlayerPrefs.GetInt(GameData.TotalHit, 0) + 1);
			int coinValue = 1;
			if (ball.KickType.ToString() == "Bicycle")
			{
				coinValue *= bicycleKickCoinMultiplier;
			}
			if (ball.KickType.ToString() == "Volley")
			{
				coinValue *= volleyKickCoinMultiplier;
			}
			if (ball.IsBalloonShot)
			{
				coinValue *= balloonKickCoinMultiplier;
			}
			streakCount++;
			StreakLabel.text = streakCount.ToString();
			StreakLabel.transform.DOPunchScale(Vector3.one * 0.25f, 0.3f);
			// One fan is added on every even streak count, and on every hit once the streak passes
			// 20.
			if (streakCount % 2 == 0 || streakCount > 20)
			{
				fanPlusAmount++;
				FanPlusLabel.text = $"+{fanPlusAmount}";
				if (fanPlusAmount == 1 || FanPlusLabel.color.a == 0f)
				{
					FanPlusLabel.rectTransform.DOAnchorPosY(-120f, 0f);
					FanPlusLabel.DOFade(1f, 0.3f).SetDelay(0.1f);
				}
			}
			// A balloon, bicycle or volley hit adds another fan, so one hit can earn two.
			if (ball.IsBalloonShot || ball.KickType == KickType.Bicycle || ball.KickType == KickType.Volley)
			{
				fanPlusAmount++;
				FanPlusLabel.text = $"+{fanPlusAmount}";
				if (fanPlusAmount == 1 || FanPlusLabel.color.a == 0f)
				{
					FanPlusLabel.rectTransform.DOAnchorPosY(-120f, 0f);
					FanPlusLabel.DOFade(1f, 0.3f).SetDelay(0.1f);
				}
			}
			// The first hit of a streak, or any hit while the coin label is hidden, sets the
			// pending coins outright and re-shows the labels. Later hits tween the pending amount
			// upward by multiplier × shot value.
			if (coinMultiplier == 1 || CoinPlusLabel.color.a == 0f)
			{
				CoinMultiplierLabel.text = "x" + coinMultiplier;
				CoinMultiplierLabel.transform.DOScale(Vector3.one, 0.25f).SetDelay(0.15f);
				CoinMultiplierLabel.DOFade(1f, 0.2f).SetDelay(0.15f);
				coinPlusAmount = coinMultiplier * coinValue;
				CoinPlusLabel.text = "+" + coinPlusAmount;
				CoinPlusLabel.rectTransform.DOAnchorPosY(-120f, 0f);
				CoinPlusLabel.DOFade(1f, 0.3f).SetDelay(0.1f);
			}
			else
			{
				DOTween.To(() => coinPlusAmount, delegate(int x)
				{
					coinPlusAmount = x;
					CoinPlusLabel.text = "+" + coinPlusAmount;
				}, coinPlusAmount + coinMultiplier * coinValue, 0.3f).SetDelay(0.2f);
			}
			// Example of three plain hits: pending coins go 1, then 1 + 2 = 3, then 3 + 4 = 7, and
			// the multiplier ends at 6. The second hit also adds one fan, so a following miss
			// banks 7 coins and 1 fan.
			coinMultiplier += (coinMultiplier == 1 ? 1 : 2);
			coinMultiplier = Mathf.Min(coinMultiplier, 10);
		}
	}
}
