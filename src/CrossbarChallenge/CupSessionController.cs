/*
 * Runs one round of a cup challenge. OnLoadCupData resets the counters and screens for the chosen
 * objective, then starts two coroutines: countDownTime for the clock and checkStats for progress.
 * Ball signals feed the counters: OnBallHitCrossbarSignal adds to them, and OnBallKickComplete
 * breaks the streak on a miss. checkStats sets success when the target is reached, and the
 * countdown sets failed at zero; each flag ends the other's loop. A round leaves through
 * OnBackButton after a 2 s Invoke, through the retry ad, or through pack opening after the last
 * round, with progress stored as PlayerPrefs strings keyed by the cup's objective fields.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleSignals;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

namespace CrossbarChallenge
{
    /// <summary>
    /// Main class for gameplay. Manages score and time and interacting with Ui.
    /// </summary>
    public class CupSessionController : MonoBehaviour
    {
        /// <summary>
        /// ball particles
        /// </summary>
        public ParticleSystem DefaultBallParticles;
        /// <summary>
        /// OnSetTrail copies one of these into DefaultBallParticles by the stored trail index, so
        /// that field follows the player's setting rather than its inspector value.
        /// </summary>
        public ParticleSystem[] BallTrails;

        /// <summary>
        /// fans cheer controller
        /// </summary>
        public CupFansController fansController;
        /// <summary>
        /// controls the goal and crossbar.
        /// </summary>
        public CupGoalController GoalController;

        /// <summary>
        /// black screen to fade in and out of gameplay scene.
        /// </summary>
        public CanvasGroup Scrim;

        /// <summary>
        /// left screen
        /// </summary>
        public Image leftScreenFx;
        public TextMeshProUGUI leftScreenLabel;
        public TextMeshProUGUI leftScreenTime;

        /// <summary>
        /// right screen
        /// </summary>
        public Image rightScreenFx;
        public TextMeshProUGUI rightScreenLabel;
        public TextMeshProUGUI rightScreenCount;

        public Image topBoarder;
        public Image bottomBoarder;

        public Sprite fxSprite;

        public Sprite successSprite;
        public Sprite failureSprite;

        public Image BackgroundImage;
        public Button BackButton;

        public Camera GameplayCamera;
        public GameObject GamePlayCanvas;

        public CupPackOpening PackOpening;
        public Image CupIcon;

        public RetryVideoAd RetryAd;

        /// <summary>
        /// Per-round counters, zeroed by OnLoadCupData and OnRetryCupChallenge and raised by
        /// OnBallHitCrossbarSignal; checkStats reads the one matching the objective type.
        /// </summary>
        private int streakCount;
        private int hitAmount;
        private int bicycleAmount;
        private int volleyAmount;
        private int balloonAmount;
        private int balloonBicycleAmount;
        private int bicycleStreakAmount;
        private int volleyStreakAmount;

        /// <summary>
        /// success stops the countdown loop, failed stops checkStats, and almostSuccess means one
        /// more hit is needed, which turns on slow motion at the next kick.
        /// </summary>
        private bool success = false;
        private bool failed = false;
        private bool almostSuccess = false;

        private CupData currentCupData;

        /// <summary>
        /// Index into currentCupData.Objectives, shown as ROUND index+1; the reset code writes
        /// Objectives 0 to 3, so a cup needs at least four objectives.
        /// </summary>
        private int currentObjIndex;

        /// <summary>
        /// Type of the previous crossbar hit; None after a miss or a new round, so the first hit of
        /// a run never counts toward a kick-type streak.
        /// </summary>
        private KickType lastKickType;

        private CupBallController currentBall;

        /// <summary>
        /// Set when the scrim has faded out and cleared on Escape, so Escape exits once per round
        /// and not during the fade; the on-screen button does not check it.
        /// </summary>
        private bool canPressBack = false;

        /// <summary>
        /// Allows one retry ad per loaded round; OnLoadCupData clears it but OnRetryCupChallenge
        /// does not.
        /// </summary>
        private bool isRetryUsed = false;

        private void Start()
        {
            GlobalContext.RegisterForSignals(this);

            BackButton.onClick.RemoveAllListeners();
            BackButton.onClick.AddListener(OnBackButton);

            Scrim.alpha = 0;
            Scrim.blocksRaycasts = Scrim.interactable = false;


            OnSetTrail();
        }

        [ListenTo(typeof(SetTrail))]
        public void OnSetTrail()
        {
            // The stored index must lie within BallTrails; 0 is used when nothing is stored.
            DefaultBallParticles = BallTrails[PlayerPrefs.GetInt(GameData.BallTrail, 0)];
        }


        public void OnBackButton()
        {
            // Slow motion is only switched on for non-balloon objectives, so only then is the time
            // scale restored here.
            if (currentCupData.Objectives[currentObjIndex].ObjectiveType.ToString().Equals("BalloonCount") == false)
            {
                Time.timeScale = 1f;
            } 
            // Leaving before the round is won resets all four rounds of the cup to not done and
            // locked, the first one included.
            if (success == false)
            {
                PlayerPrefs.SetString(currentCupData.Objectives[0].Done, "notdone");
                PlayerPrefs.SetString(currentCupData.Objectives[1].Done, "notdone");
				PlayerPrefs.SetString(currentCupData.Objectives[2].Done, "notdone");
				PlayerPrefs.SetString(currentCupData.Objectives[3].Done, "notdone");
                
                PlayerPrefs.SetString(currentCupData.Objectives[0].unlockFlag, "notunlocked");
                PlayerPrefs.SetString(currentCupData.Objectives[1].unlockFlag, "notunlocked");
				PlayerPrefs.SetString(currentCupData.Objectives[2].unlockFlag, "notunlocked");
				PlayerPrefs.SetString(currentCupData.Objectives[3].unlockFlag, "notunlocked");
            }
			GlobalContext.SignalManager.Invoke<PlaySound>("ui2");
            GlobalContext.SignalManager.Invoke<PlayLoop>("music");
            GameplayCamera.enabled = false;
            GamePlayCanvas.SetActive(false);
            // The selection scene is already loaded alongside this one, so leaving hides this
            // camera and canvas and makes that scene active instead of loading anything.
            Scene cupSelectionScene = SceneManager.GetSceneByName("CupSelection");
            SceneManager.SetActiveScene(cupSelectionScene);
            GlobalContext.SignalManager.Invoke<StartCupSelection>(this);
            // Stops the countdown and stats loops and a delayed exit still pending, so it cannot
            // fire in the next round.
            StopAllCoroutines();
            CancelInvoke("OnBackButton");
        }

        private void OnEnable()
        {
            Tapdaq.TDCallbacks.RewardVideoValidated += OnRewardVideoValidated;
        }

        private void OnDisable()
        {            
            Tapdaq.TDCallbacks.RewardVideoValidated -= OnRewardVideoValidated;
        }

        private void OnRewardVideoValidated(Tapdaq.TDVideoReward videoReward)
        {
            // An invalid reward while the cup scene is active counts as declining the retry and
            // exits the round; valid rewards are not handled here.
            if (SceneManager.GetActiveScene().name == "Cup" && !videoReward.RewardValid)
            {
				OnBackButton();
            }
        }

        private IEnumerator countDownTime(float timeInSeconds)
        {
            // The extra second makes the first frame show the full duration. With 30 s, dueTime is
            // 31 s ahead, diff is about -30.99 s, and truncation toward zero shows 00:30. With 90
            // s, minutes truncate to -1 and -90 % 60 is -30, giving 01:30 once Mathf.Abs drops the
            // signs.
            timeInSeconds = timeInSeconds + 1;
            var dueTime = System.DateTime.Now.AddSeconds(timeInSeconds);
            while (System.DateTime.Now < dueTime && !success)
            {
                var diff = System.DateTime.Now.Subtract(dueTime);
                leftScreenTime.text = Mathf.Abs((int)diff.TotalMinutes).ToString("00") + ":" + Mathf.Abs((int)diff.TotalSeconds % 60).ToString("00");
                // The truncated remaining time is 0 throughout the last second, so failure fires
                // once the display reads 00:00, and failed keeps it from firing again in later
                // frames of that second.
                if ((int)diff.TotalSeconds == 0 && !failed)
                {
                    leftScreenFx.sprite = failureSprite;
                    rightScreenFx.sprite = failureSprite;
                    // A timeout resets the whole cup the same way as leaving early.
                    PlayerPrefs.SetString(currentCupData.Objectives[0].Done, "notdone");
	                PlayerPrefs.SetString(currentCupData.Objectives[1].Done, "notdone");
	                PlayerPrefs.SetString(currentCupData.Objectives[2].Done, "notdone");
	                PlayerPrefs.SetString(currentCupData.Objectives[3].Done, "notdone");

					PlayerPrefs.SetString(currentCupData.Objectives[0].unlockFlag, "notunlocked");
	                PlayerPrefs.SetString(currentCupData.Objectives[1].unlockFlag, "notunlocked");
	                PlayerPrefs.SetString(currentCupData.Objectives[2].unlockFlag, "notunlocked");
	                PlayerPrefs.SetString(currentCupData.Objectives[3].unlockFlag, "notunlocked");
					GlobalContext.SignalManager.Invoke<PlaySound>("failed");
                    // A retry ad is offered at most once per loaded round and only if one is
                    // ready; otherwise the round exits after 2 s.
                    if (!isRetryUsed && Tapdaq.AdManager.IsRewardedVideoReady("retry_cup_challenge"))
                    {
						RetryAd.ShowOrNotRetry();
						isRetryUsed = true;
                    }
                    else
                    {
						Invoke("OnBackButton", 2f);
                    }
                    failed = true;
                }
                // After failure the loop keeps running until dueTime but only refreshes the clock
                // text.
                yield return null;
            }
        }

		private IEnumerator checkStats(CupObjective obj, int index)
		{
			// The loop runs until the countdown fails; after a win it keeps looping, but the
			// success flag skips the reward block.
			while (!failed)
			{
                int objCount = 0;
                // The objective type is matched by its name; a name not listed here leaves
                // objCount at 0.
                if (obj.ObjectiveType.ToString().Equals("HitCount"))
                {
                    objCount = hitAmount;
                }
                else if (obj.ObjectiveType.ToString().Equals("VolleyCount"))
                {
                    objCount = volleyAmount;
                }
                else if (obj.ObjectiveType.ToString().Equals("BicycleCount"))
                {
                    objCount = bicycleAmount;
                }
                else if (obj.ObjectiveType.ToString().Equals("BalloonCount"))
                {
                    objCount = balloonAmount;
                }
                else if (obj.ObjectiveType.ToString().Equals("BalloonBicycleCount"))
                {
                    objCount = balloonBicycleAmount;
                }
                else if (obj.ObjectiveType.ToString().Equals("StreakCount"))
                {
                    objCount = streakCount;
                }
                else if (obj.ObjectiveType.ToString().Equals("VolleyStreakCount"))
                {
                    objCount = volleyStreakAmount;
                }
                else if (obj.ObjectiveType.ToString().Equals("BicycleStreakCount"))
                {
                    objCount = bicycleStreakAmount;
                }
                
				if (obj.Count > objCount)
				{
					rightScreenCount.text = objCount + "/" + obj.Count;
					// One hit short, for example 4 of 5, sets almostSuccess, which OnBallKicked
					// turns into slow motion.
					if(obj.Count - objCount == 1)
					{
                        almostSuccess = true;
					}
					else
					{
                        almostSuccess = false;
					}
				}
				else if (obj.Count == objCount && !success)
				{
					GlobalContext.SignalManager.Invoke<PlaySound>("success");
					rightScreenCount.text = obj.Count + "/" + obj.Count;
					rightScreenFx.sprite = successSprite;
					leftScreenFx.sprite = successSprite;              
                    PlayerPrefs.SetString(obj.Done, "done");
                    // Unlocks the next round; round index 3 has no next one.
                    if (index + 1 < 4)
                    {
                        PlayerPrefs.SetString(currentCupData.Objectives[index + 1].unlockFlag, "unlocked");
                    }
                    // Input is switched off so later kicks cannot change the result during the 2 s
                    // delay.
                    GlobalContext.SignalManager.Invoke<SetInputEnabled>(false);
                    // Rounds 0 to 2 return to cup selection; round 3 completes the cup.
                    if (index < 3)
                    {
						Invoke("OnBackButton", 2f);
                    }
                    else
                    {
                        // AllDone is read before it is written, so only the first completion gets
                        // the cup's own pack and repeats get the rewin pack.
                        if (PlayerPrefs.GetString(currentCupData.AllDone, string.Empty) != "done")
                        {
                            Invoke("startPackOpeningWin", 2f);
                        }
                        else
                        {
                            Invoke("startPackOpeningReWin", 2f);
                        }
                        PlayerPrefs.SetString(currentCupData.AllDone, "done");
                        GlobalContext.SignalManager.Invoke<UnlockNextCup>();
                    }
					// Ends countDownTime and keeps this block from running again on later frames.
					success = true;
				}
				yield return null;
			}
		}

        public void startPackOpeningWin()
        {
            PackOpening.StartPackOpening(currentCupData.name);
        }
        public void startPackOpeningReWin()
        {
            PackOpening.StartPackOpening("Cup 4 Rewin");
        }
        [ListenTo(typeof(LoadCupData))]
        public void OnLoadCupData(CupData cupData, int index)
        {
            GlobalContext.SignalManager.Invoke<PlayLoop>("cupambience");

            currentCupData = cupData;
            currentObjIndex = index;

            streakCount = 0;
            hitAmount = 0;
            bicycleAmount = 0;
            volleyAmount = 0;
            balloonAmount = 0;
            balloonBicycleAmount = 0;
            bicycleStreakAmount = 0;
            volleyStreakAmount = 0;
            lastKickType = KickType.None;
            success = false;
            failed = false;
            isRetryUsed = false;
            RetryAd.DisableRetryButton();

            almostSuccess = false;

            rightScreenFx.sprite = fxSprite;
            leftScreenFx.sprite = fxSprite;
            // A duration of 0 snaps the letterbox bars off screen at once, clearing any
            // slow-motion framing left from the previous round.
            topBoarder.rectTransform.DOAnchorPosY(150, 0, false);
            bottomBoarder.rectTransform.DOAnchorPosY(-150, 0, false);

            leftScreenLabel.text = cupData.name + " ROUND " + (index+1);
            rightScreenLabel.text = cupData.Objectives[index].ObjectiveText;
						rightScreenCount.text = "0" + "/" + cupData.Objectives[index].Count;           
            BackgroundImage.sprite = cupData.BackgroundImage;
            CupIcon.sprite = cupData.CupIcon;
            this.GoalController.SetGoalSkin(cupData.GoalSkin);
            // Fans are shown only when the cup supplies both sprites.
            if (cupData.defaultFanSprite != null && cupData.cheerFanSprite != null)
            {
                fansController.gameObject.SetActive(true);
                fansController.gameObject.GetComponent<Image>().sprite = cupData.defaultFanSprite;
                fansController.DefaultSprite = cupData.defaultFanSprite;
                fansController.Cheer1Sprite = cupData.cheerFanSprite;
            }
            else
            {
                fansController.gameObject.SetActive(false);
            }

            // Stops the previous round's loops first, so two clocks or two checks never write to
            // the same screens.
            StopAllCoroutines();
            StartCoroutine(countDownTime(cupData.Objectives[index].duration));
            StartCoroutine(checkStats(cupData.Objectives[index], index));

            // Escape becomes usable only after the fade finishes, 0.7 s after loading.
            Scrim.DOFade(0, 0.5f).SetDelay(0.2f).OnComplete(() =>
            {
                canPressBack = true;
            });
            GlobalContext.SignalManager.Invoke<StartCup>();
        }

        [ListenTo(typeof(RetryCupChallenge))]
        public void OnRetryCupChallenge()
        {
            streakCount = 0;
            hitAmount = 0;
            bicycleAmount = 0;
            volleyAmount = 0;
            balloonAmount = 0;
            balloonBicycleAmount = 0;
            bicycleStreakAmount = 0;
            volleyStreakAmount = 0;
            lastKickType = KickType.None;
            success = false;
            failed = false;

            almostSuccess = false;

            rightScreenFx.sprite = fxSprite;
            leftScreenFx.sprite = fxSprite;
            topBoarder.rectTransform.DOAnchorPosY(150, 0, false);
            bottomBoarder.rectTransform.DOAnchorPosY(-150, 0, false);

            leftScreenLabel.text = currentCupData.name + " ROUND " + (currentObjIndex + 1);
            rightScreenLabel.text = currentCupData.Objectives[currentObjIndex].ObjectiveText;
            rightScreenCount.text = "0" + "/" + currentCupData.Objectives[currentObjIndex].Count;

            StopAllCoroutines();
            StartCoroutine(countDownTime(currentCupData.Objectives[currentObjIndex].duration));
            StartCoroutine(checkStats(currentCupData.Objectives[currentObjIndex], currentObjIndex));
        }

        [ListenTo(typeof(StartCupSession))]
        public void OnStartCupSession()
        {
            // The scrim starts opaque white; OnLoadCupData fades it out.
            Scrim.GetComponent<Image>().color = Color.white;
            Scrim.alpha = 1f;
            GameplayCamera.enabled = true;
            GamePlayCanvas.SetActive(true);
        }

        private void LateUpdate()
        {
            // The trail follows the kicked ball until OnBallKickComplete clears currentBall, then
            // stops once.
            if (currentBall != null)
            {
                DefaultBallParticles.transform.localPosition = currentBall.transform.localPosition;
            }
            else if (DefaultBallParticles.isPlaying)
            {
                DefaultBallParticles.Stop();
            }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape works only in the cup scene; canPressBack is cleared before leaving so it
                // cannot trigger twice.
                if (SceneManager.GetActiveScene().name == "Cup" && canPressBack)
                {
                    canPressBack = false;
                    OnBackButton();
                }
            }
        }

        [ListenTo(typeof(CupBallKickedSignal))]
        public void OnBallKicked(CupBallController ball)
        {
            // The newest kick becomes the tracked ball; completions for any earlier ball are
            // ignored later.
            currentBall = ball;
            DefaultBallParticles.transform.localPosition = currentBall.transform.localPosition;
            DefaultBallParticles.Play();
            // One hit from the target gives half-speed time and letterbox bars sliding in over 0.3
            // s; balloon objectives stay at normal speed.
            if (almostSuccess && currentCupData.Objectives[currentObjIndex].ObjectiveType.ToString().Equals("BalloonCount") == false)
            {
                Time.timeScale = 0.5f;
                topBoarder.rectTransform.DOAnchorPosY(0, 0.3f, false);
                bottomBoarder.rectTransform.DOAnchorPosY(0, 0.3f, false);
            }
        }

        [ListenTo(typeof(CupBallKickCompleteSignal))]
        public void OnBallKickComplete(CupBallController ball)
        {
            // This runs before the stale-ball check, so slow motion is undone after any kick;
            // after a win it stays on until OnBackButton restores the time scale.
            if (almostSuccess && !success && currentCupData.Objectives[currentObjIndex].ObjectiveType.ToString().Equals("BalloonCount") == false)
            {
                Time.timeScale = 1f;
                topBoarder.rectTransform.DOAnchorPosY(150, 0.3f, false);
                bottomBoarder.rectTransform.DOAnchorPosY(-150, 0.3f, false);
            }
            if (ball != currentBall)
            {
                return;
            }
            DefaultBallParticles.Stop();

            // A kick that ends without a crossbar hit resets streakCount and the last kick type,
            // so the next hit starts a new run.
            if (!ball.IsCrossbarHit)
            {
                streakCount = 0;
                lastKickType = KickType.None;
            }
            currentBall = null;
        }

        [ListenTo(typeof(CupBallHitCrossbarSignal))]
        public void OnBallHitCrossbarSignal(CupBallController ball)
        {
			GlobalContext.SignalManager.Invoke<PlaySound>("metal");

            // A lifetime hit total kept across rounds and never reset here.
            PlayerPrefs.SetInt(GameData.TotalHit, PlayerPrefs.GetInt(GameData.TotalHit, 0) + 1);

            streakCount++;
            hitAmount++;
            if (ball.KickType.ToString() == "Bicycle")
            {
                bicycleAmount++;
            }
            if (ball.KickType.ToString() == "Volley")
            {
                volleyAmount++;
            }
            if (ball.IsBalloonShot)
            {
                balloonAmount++;
            }
            if (ball.IsBalloonShot && ball.KickType.ToString() == "Bicycle")
            {
                balloonBicycleAmount++;
            }
            // Each hit that repeats the previous hit's type adds one, so three volleys in a row
            // give 2; a miss resets lastKickType but not these totals.
            if (ball.KickType.ToString() == "Volley" && lastKickType == ball.KickType)
            {
                volleyStreakAmount++;
            }
            if (ball.KickType.ToString() == "Bicycle" && lastKickType == ball.KickType)
            {
                bicycleStreakAmount++;
            }

            lastKickType = ball.KickType;

			GlobalContext.SignalManager.Invoke<PlaySound>("clap");

			// Integer Random.Range excludes 4, so the goal is rebuilt on one hit in four, and on
			// every hit once the streak passes 9.
			if (Random.Range(0, 4) == 0 || streakCount > 9)
            {
                GoalController.RebuildGoal();
            }
			fansController.FanCheer();
        }
    }
}
