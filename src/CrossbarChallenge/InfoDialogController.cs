/*
 * Runs a three-slot objectives panel for the loaded country. Its CountryData holds six objectives
 * shown three at a time: slots 0–2 until the country's FirstThreeDone preference reads "done",
 * then slots 3–5. All progress and claim state lives in PlayerPrefs under keys named by
 * CountryData. Update re-reads the counters every frame, CheckObjective marks objectives
 * claimable, and SetDataFirstThree or SetDataSecondThree repaints the cards from the stored flags.
 * The claim buttons send coin amounts through the CoinsClaimed signal and, once all three of the
 * first set are claimed, move the panel to the second set. GetThirdObjective is a paid shortcut to
 * the same move, offered when exactly two of the first three are claimed.
 */
using System;
using DG.Tweening;
using SimpleSignals;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CrossbarChallenge
{
    /// <summary>
    /// The inspector references come in parallel triples. Every field ending in 1, 2 or 3 belongs
    /// to the same on-screen slot, and slot n shows objective n-1 during the first set and
    /// objective n+2 during the second.
    /// </summary>
    public class InfoDialogController : MonoBehaviour
    {
        /// <summary>
        /// Objective description labels, filled with the text SetPrefixAndSuffix builds for the
        /// objective in that slot.
        /// </summary>
        public TextMeshProUGUI Objective1;
        public TextMeshProUGUI Objective2;
        public TextMeshProUGUI Objective3;
    
        /// <summary>
        /// Card and goal images are tinted grey and half transparent (200,200,200,128) once their
        /// objective is achievable or claimed, and full white otherwise.
        /// </summary>
        public Image card1;
        public Image card2;
        public Image card3;

        public Image goal1;
        public Image goal2;
        public Image goal3;

        /// <summary>
        /// Coin badges stay bright while a reward is pending and turn grey only once it is claimed.
        /// The claim handlers also grey them directly, before the panel is redrawn.
        /// </summary>
        public Image coinBadge1;
        public Image coinBadge2;
        public Image coinBadge3;

        /// <summary>
        /// Wired in Start to claimReward1, claimReward2 and claimReward3. Whether each is
        /// interactable is decided by the SetData methods from the stored CanClaim and Claimed
        /// flags.
        /// </summary>
        public Button claimButton1;
        public Button claimButton2;
        public Button claimButton3;
        
        /// <summary>
        /// Tick marks are shown whenever the slot's objective has its CanClaim flag set, claimed or
        /// not.
        /// </summary>
        public GameObject tick1;
        public GameObject tick2;
        public GameObject tick3;

        /// <summary>
        /// Both objects are deactivated when the first set is completed, through either a claim
        /// handler or GetThirdObjective.
        /// </summary>
        public GameObject MultipliersButton;
        public GameObject InfoDialog;
	
        public ReporterController Reporter;

        /// <summary>
        /// Reward labels cycle through "FOR n", "CLAIM n" and "CLAIMED n". The count labels show
        /// "have/need" progress and are toggled by UpdateObjectiveCount.
        /// </summary>
        public TextMeshProUGUI RewardText1;
        public TextMeshProUGUI RewardText2;
        public TextMeshProUGUI RewardText3;
        public TextMeshProUGUI CountText1;
        public TextMeshProUGUI CountText2;
        public TextMeshProUGUI CountText3;

        public ConfettiController Confetti;

        /// <summary>
        /// Controls for the paid shortcut. Visibility, interactability and label are recomputed
        /// every frame in Update, and coinAmount is rewritten only after a purchase.
        /// </summary>
        public Button GetThirdButton;
        public Image GetThirdCoinbadge;
        public TextMeshProUGUI GetThirdText;
        public TextMeshProUGUI coinAmount;

        /// <summary>
        /// Progress counters copied from PlayerPrefs at the start of every Update. Most come from
        /// per-country keys; buyBallAmount and buyPlayerAmount come from global GameData totals.
        /// </summary>
        private int fanAmount;
        private int bestStreak;
        private int hitAmount;
        private int bicycleAmount;
        private int volleyAmount;
        private int balloonAmount;
        private int buyBallAmount;
        private int balloonBicycleAmount;
        private int bicycleStreakAmount;
        private int collapseAmount;
        private int birdAmount;
        private int buyPlayerAmount;
        private int volleyStreakAmount;

        /// <summary>
        /// One-shot redraw flags. The first Update after OnLoadCountryData clears them repaints the
        /// active set once and sets the matching flag, so the full repaint does not run every
        /// frame.
        /// </summary>
        private bool firstThreeSet;
        private bool secondThreeSet;

        /// <summary>
        /// Active country. It is null until OnLoadCountryData or a SetData method stores it, and
        /// Update returns early while it is null. The claim handlers and GetThirdObjective read it
        /// without that guard, so it must be set before their buttons can be pressed.
        /// </summary>
        private CountryData countryData;

        void Start() {
            // Registration lets the ListenTo-marked OnLoadCountryData receive LoadCountryData
            // signals.
            GlobalContext.RegisterForSignals(this);

            // Listeners added from script are cleared before each AddListener, so each of these
            // handlers is attached only once from here.
            claimButton1.onClick.RemoveAllListeners();
            claimButton1.onClick.AddListener(claimReward1);
            claimButton2.onClick.RemoveAllListeners();
            claimButton2.onClick.AddListener(claimReward2);
            claimButton3.onClick.RemoveAllListeners();
            claimButton3.onClick.AddListener(claimReward3);

            GetThirdButton.onClick.RemoveAllListeners();
            GetThirdButton.onClick.AddListener(GetThirdObjective);
        }

        /// <summary>
        /// Completes the first set for a price. It marks objectives 0–2 as both CanClaim and
        /// Claimed without sending CoinsClaimed, so the shortcut pays out none of their rewards,
        /// then runs the same transition as the claim path and deducts ThirdObjectivePrice. It does
        /// not check the balance itself; Update enables the button only while CoinsGlobal is at
        /// least the price. Example: balance 700, price 500 leaves 200 stored and shows "200".
        /// </summary>
        public void GetThirdObjective() {
            Confetti.PlayConfetti();
            GlobalContext.SignalManager.Invoke<PlaySound>("success");

            // Both flags are written because SetDataFirstThree applies its not-CanClaim block
            // last. An objective stored as Claimed without CanClaim would be repainted as "FOR n"
            // with an enabled button.
            PlayerPrefs.SetString(countryData.Objectives[0].Claimed, "Claimed");
            PlayerPrefs.SetString(countryData.Objectives[0].CanClaim, "CanClaim");
            PlayerPrefs.SetString(countryData.Objectives[1].Claimed, "Claimed");
            PlayerPrefs.SetString(countryData.Objectives[1].CanClaim, "CanClaim");
            PlayerPrefs.SetString(countryData.Objectives[2].Claimed, "Claimed");
            PlayerPrefs.SetString(countryData.Objectives[2].CanClaim, "CanClaim");

            // Counters are cleared before FirstThreeDone is written, so the second set starts from
            // zero on the next Update, which re-reads the now-zeroed keys.
            resetObjectiveCounters();

            // From now on Update, the claim handlers and OnLoadCountryData treat objectives 3–5 as
            // the active set.
            PlayerPrefs.SetString(countryData.FirstThreeDone, "done");
            GlobalContext.SignalManager.Invoke<ThreeFirstDone>(countryData.NextCountryName);
            GlobalContext.SignalManager.Invoke<CreateSuperFan>(this);
            MultipliersButton.SetActive(false);
            InfoDialog.SetActive(false);
            
            // An empty NextCountry string means there is no announcement to show.
            if (countryData.NextCountry != string.Empty) {
                Reporter.TimedMessage(countryData.NextCountry, 50f);
            }

            // GetInt falls back to 0 when the key is missing, so with no stored balance the result
            // is simply minus the price.
            int coinsAmount = PlayerPrefs.GetInt(GameData.CoinsGlobal, 0);
            PlayerPrefs.SetInt(GameData.CoinsGlobal, coinsAmount - countryData.ThirdObjectivePrice);
            coinAmount.text = ""+PlayerPrefs.GetInt(GameData.CoinsGlobal, 0);
            // UpdateCoins is raised after the new balance is written, so listeners reading
            // CoinsGlobal see the deducted value.
            GlobalContext.SignalManager.Invoke<UpdateCoins>(this);

            // Hidden at once. From the next frame Update keeps it hidden, because all three of the
            // first objectives now count as claimed.
            GetThirdButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Handles slot 1. The button is disabled first; then, depending on FirstThreeDone,
        /// objective 3 (250 coins) or objective 0 (50 coins) is claimed. A claim happens only when
        /// CanClaim is set and Claimed is not, so repeated clicks pay once. The redraw at the end
        /// re-enables the button if the objective is not yet achievable. Example: objective 0 not
        /// reached, so nothing is claimed and the not-CanClaim block restores "FOR 50" with an
        /// interactable button.
        /// </summary>
        public void claimReward1() {
            claimButton1.interactable = false;
            if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) == "done") {
                // Second-set claims only pay out; completing all of objectives 3–5 triggers no
                // further transition here.
                if (PlayerPrefs.GetString(countryData.Objectives[3].CanClaim, string.Empty) == "CanClaim" && PlayerPrefs.GetString(countryData.Objectives[3].Claimed, string.Empty) != "Claimed") {
	                PlayerPrefs.SetString(countryData.Objectives[3].Claimed, "Claimed");
					coinBadge1.color = new Color32(200, 200, 200, 128);
					GlobalContext.SignalManager.Invoke<CoinsClaimed>(250);
					Confetti.PlayConfetti();
					GlobalContext.SignalManager.Invoke<PlaySound>("success");
                }
            } else {
                if (PlayerPrefs.GetString(countryData.Objectives[0].CanClaim, string.Empty) == "CanClaim" && PlayerPrefs.GetString(countryData.Objectives[0].Claimed, string.Empty) != "Claimed") {
					// Repaints the cards before the Claimed flag is written. The repaint at the
					// end of the method shows the claimed state.
					SetDataFirstThree(countryData);
					PlayerPrefs.SetString(countryData.Objectives[0].Claimed, "Claimed");
					coinBadge1.color = new Color32(200, 200, 200, 128);
					// Reward amounts match the labels the SetData methods print: 50, 100 and 200
					// in the first set, 250, 300 and 400 in the second.
					GlobalContext.SignalManager.Invoke<CoinsClaimed>(50);
					Confetti.PlayConfetti();
					GlobalContext.SignalManager.Invoke<PlaySound>("success");
            
                    // Each claim handler repeats this completion test over all three first-set
                    // objectives. Whichever slot is claimed last runs the transition; for example,
                    // claiming slot 1 after slots 2 and 3 are already claimed.
                    if (PlayerPrefs.GetString(countryData.Objectives[0].Claimed, string.Empty) == "Claimed" && PlayerPrefs.GetString(countryData.Objectives[1].Claimed, string.Empty) == "Claimed" && PlayerPrefs.GetString(countryData.Objectives[2].Claimed, string.Empty) == "Claimed") {
                        // The next country's name goes out with ThreeFirstDone, and CreateSuperFan
                        // carries this controller as its payload.
                        GlobalContext.SignalManager.Invoke<ThreeFirstDone>(countryData.NextCountryName);
                        GlobalContext.SignalManager.Invoke<CreateSuperFan>(this);
                        resetObjectiveCounters();
                        // Written after the counters are reset. The check just below then sees
                        // "done" and repaints with the second set.
                        PlayerPrefs.SetString(countryData.FirstThreeDone, "done");

                        MultipliersButton.SetActive(false);
                        InfoDialog.SetActive(false);

                        if (countryData.NextCountry != string.Empty) {
                            Reporter.TimedMessage(countryData.NextCountry, 50f);
                        }
                    }
                }
            }
            // FirstThreeDone is re-read here rather than reusing the earlier result, so a claim
            // that just completed the first set switches the panel to objectives 3–5 in the same
            // click.
            if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) == "done") {
                SetDataSecondThree(countryData);
            } else {
                SetDataFirstThree(countryData);
            }
        }

        /// <summary>
        /// Handles slot 2 with the same flow as claimReward1: objective 4 for 300 coins once the
        /// first set is done, objective 1 for 100 coins before that.
        /// </summary>
        public void claimReward2() {
            claimButton2.interactable = false;
            // Before the first set is done this branch is skipped, so objectives 3–5 cannot be
            // claimed early.
            if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) == "done") {
                if (PlayerPrefs.GetString(countryData.Objectives[4].CanClaim, string.Empty) == "CanClaim" && PlayerPrefs.GetString(countryData.Objectives[4].Claimed, string.Empty) != "Claimed") {
	                PlayerPrefs.SetString(countryData.Objectives[4].Claimed, "Claimed");
	                coinBadge2.color = new Color32(200, 200, 200, 128);
	                GlobalContext.SignalManager.Invoke<CoinsClaimed>(300);
	                Confetti.PlayConfetti();
	                GlobalContext.SignalManager.Invoke<PlaySound>("success");
                }
            } else {
                if (PlayerPrefs.GetString(countryData.Objectives[1].CanClaim, string.Empty) == "CanClaim" && PlayerPrefs.GetString(countryData.Objectives[1].Claimed, string.Empty) != "Claimed") {
	                PlayerPrefs.SetString(countryData.Objectives[1].Claimed, "Claimed");
	                coinBadge2.color = new Color32(200, 200, 200, 128);
	                GlobalContext.SignalManager.Invoke<CoinsClaimed>(100);
	                Confetti.PlayConfetti();
	                GlobalContext.SignalManager.Invoke<PlaySound>("success");
	
	                // The same all-three-claimed test as in claimReward1. The slot claimed last
	                // performs the transition.
	                if (PlayerPrefs.GetString(countryData.Objectives[0].Claimed, string.Empty) == "Claimed" && PlayerPrefs.GetString(countryData.Objectives[1].Claimed, string.Empty) == "Claimed" && PlayerPrefs.GetString(countryData.Objectives[2].Claimed, string.Empty) == "Claimed") {
	                    GlobalContext.SignalManager.Invoke<ThreeFirstDone>(countryData.NextCountryName);
	                    GlobalContext.SignalManager.Invoke<CreateSuperFan>(this);
	                    resetObjectiveCounters();

	                    PlayerPrefs.SetString(countryData.FirstThreeDone, "done");

	                    MultipliersButton.SetActive(false);
	                    InfoDialog.SetActive(false);
	                    
	                    if (countryData.NextCountry != string.Empty) {
		                    Reporter.TimedMessage(countryData.NextCountry, 50f);
	                    }
	                }
                }
            }
            // The final repaint restores interactability for an unachieved objective and shows the
            // new set after a transition.
            if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) == "done") {
                SetDataSecondThree(countryData);
            } else {
                SetDataFirstThree(countryData);
            }
        }
        
        /// <summary>
        /// Handles slot 3 with the same flow: objective 5 for 400 coins in the second set,
        /// objective 2 for 200 coins in the first.
        /// </summary>
        public void claimReward3() {
            claimButton3.interactable = false;
            if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) == "done") {
                if (PlayerPrefs.GetString(countryData.Objectives[5].CanClaim, string.Empty) == "CanClaim" && PlayerPrefs.GetString(countryData.Objectives[5].Claimed, string.Empty) != "Claimed") {
	                PlayerPrefs.SetString(countryData.Objectives[5].Claimed, "Claimed");
	                coinBadge3.color = new Color32(200, 200, 200, 128);
	                GlobalContext.SignalManager.Invoke<CoinsClaimed>(400);
	                Confetti.PlayConfetti();
	                GlobalContext.SignalManager.Invoke<PlaySound>("success");
                }
            } else {
                if (PlayerPrefs.GetString(countryData.Objectives[2].CanClaim, string.Empty) == "CanClaim" && PlayerPrefs.GetString(countryData.Objectives[2].Claimed, string.Empty) != "Claimed") {
	                PlayerPrefs.SetString(countryData.Objectives[2].Claimed, "Claimed");
	                coinBadge3.color = new Color32(200, 200, 200, 128);
	                GlobalContext.SignalManager.Invoke<CoinsClaimed>(200);
	                Confetti.PlayConfetti();
	                GlobalContext.SignalManager.Invoke<PlaySound>("success");
	                
	                // The transition code is identical in all three handlers, so completion
	                // behaves the same whichever slot finishes the set.
	                if (PlayerPrefs.GetString(countryData.Objectives[0].Claimed, string.Empty) == "Claimed" && PlayerPrefs.GetString(countryData.Objectives[1].Claimed, string.Empty) == "Claimed" && PlayerPrefs.GetString(countryData.Objectives[2].Claimed, string.Empty) == "Claimed") {
	                    GlobalContext.SignalManager.Invoke<ThreeFirstDone>(countryData.NextCountryName);
	                    GlobalContext.SignalManager.Invoke<CreateSuperFan>(this);
	                    resetObjectiveCounters();
	                    PlayerPrefs.SetString(countryData.FirstThreeDone, "done");

	                    MultipliersButton.SetActive(false);
	                    InfoDialog.SetActive(false);
	                    
	                    if (countryData.NextCountry != string.Empty) {
		                    Reporter.TimedMessage(countryData.NextCountry, 50f);
	                    }
	                }
                }
            }
            // The same final repaint as the other two handlers, chosen from the freshly read
            // FirstThreeDone flag.
            if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) == "done") {
                SetDataSecondThree(countryData);
            } else {
                SetDataFirstThree(countryData);
            }
        }
        
        /// <summary>
        /// Stores the country and repaints the slots for objectives 0–2. For each slot up to three
        /// state blocks run in order, and a later block overrides an earlier one. Not CanClaim:
        /// white card, no tick, button enabled, "FOR n". CanClaim only: grey card, tick, bright
        /// badge, "CLAIM n". CanClaim and Claimed: grey card and badge, tick, button disabled,
        /// "CLAIMED n".
        /// </summary>
        public void SetDataFirstThree(CountryData data) {
            countryData = data;

            Objective1.text = SetPrefixAndSuffix(countryData.Objectives[0]);
            Objective2.text = SetPrefixAndSuffix(countryData.Objectives[1]);
            Objective3.text = SetPrefixAndSuffix(countryData.Objectives[2]);
            
            RewardText1.text = "FOR 50";
            RewardText2.text = "FOR 100";
            RewardText3.text = "FOR 200";

            // An achievable but unclaimed objective gets an enabled button so the reward can be
            // collected.
            if (PlayerPrefs.GetString(countryData.Objectives[0].CanClaim, string.Empty) == "CanClaim") {
                claimButton1.interactable = true;
                card1.color = new Color32(200, 200, 200, 128);
                goal1.color = new Color32(200, 200, 200, 128);
                tick1.SetActive(true);
                coinBadge1.color = new Color32(255, 255, 255, 255);

                RewardText1.text = "CLAIM 50";
                // Each state places the coin badge at its own x offset, while the reward text
                // keeps a fixed position within the slot.
                RewardText1.rectTransform.anchoredPosition = new Vector2(-37.5f, -8.4f);
                coinBadge1.rectTransform.anchoredPosition = new Vector2(132.4f,0);
            }
            // Runs after the CanClaim block, so when both flags are set the claimed look and the
            // disabled button win.
            if (PlayerPrefs.GetString(countryData.Objectives[0].Claimed, string.Empty) == "Claimed") {
                claimButton1.interactable = false;
                card1.color = new Color32(200, 200, 200, 128);
                goal1.color = new Color32(200, 200, 200, 128);
                tick1.SetActive(true);
                coinBadge1.color = new Color32(200, 200, 200, 128);

                RewardText1.text = "CLAIMED 50";
                RewardText1.rectTransform.anchoredPosition = new Vector2(-37.5f, -8.4f);
                coinBadge1.rectTransform.anchoredPosition = new Vector2(164.6f,0);
            }
            // Runs last and covers any objective not yet achievable. It resets the card to white
            // and re-enables the button, so the claim handler's initial disable does not stick for
            // unachieved goals.
            if (PlayerPrefs.GetString(countryData.Objectives[0].CanClaim, string.Empty) != "CanClaim") {
                claimButton1.interactable = true;
                card1.color = new Color32(255, 255, 255, 255);
                goal1.color = new Color32(255, 255, 255, 255);
                tick1.SetActive(false);
                coinBadge1.color = new Color32(255, 255, 255, 255);
                
                RewardText1.text = "FOR 50";
                RewardText1.rectTransform.anchoredPosition = new Vector2(-37.5f, -8.4f);
                coinBadge1.rectTransform.anchoredPosition = new Vector2(102.2f,0);
            }
            // Slot 2 follows the same three-block order for objective 1 with the 100-coin labels.
            if (PlayerPrefs.GetString(countryData.Objectives[1].CanClaim, string.Empty) == "CanClaim") {
                claimButton2.interactable = true;
                card2.color = new Color32(200, 200, 200, 128);
                goal2.color = new Color32(200, 200, 200, 128);
                tick2.SetActive(true);
                coinBadge2.color = new Color32(255, 255, 255, 255);
                
                RewardText2.text = "CLAIM 100";
                RewardText2.rectTransform.anchoredPosition = new Vector2(-39.5f, -8.4f);
                coinBadge2.rectTransform.anchoredPosition = new Vector2(141.8f,0);
            }
            if (PlayerPrefs.GetString(countryData.Objectives[1].Claimed, string.Empty) == "Claimed") {
                claimButton2.interactable = false;
                card2.color = new Color32(200, 200, 200, 128);
                goal2.color = new Color32(200, 200, 200, 128);
                tick2.SetActive(true);
                coinBadge2.color = new Color32(200, 200, 200, 128);
                
                RewardText2.text = "CLAIMED 100";
                RewardText2.rectTransform.anchoredPosition = new Vector2(-39.5f, -8.4f);
                coinBadge2.rectTransform.anchoredPosition = new Vector2(177.4f,0);
            }
            if (PlayerPrefs.GetString(countryData.Objectives[1].CanClaim, string.Empty) != "CanClaim") {
                claimButton2.interactable = true;
                card2.color = new Color32(255, 255, 255, 255);
                goal2.color = new Color32(255, 255, 255, 255);
                tick2.SetActive(false);
                coinBadge2.color = new Color32(255, 255, 255, 255);
                
                RewardText2.text = "FOR 100";
                RewardText2.rectTransform.anchoredPosition = new Vector2(-39.5f, -8.4f);
                coinBadge2.rectTransform.anchoredPosition = new Vector2(113.2f,0);
            }
            // Slot 3 follows the same order for objective 2 with the 200-coin labels.
            if (PlayerPrefs.GetString(countryData.Objectives[2].CanClaim, string.Empty) == "CanClaim") {
                claimButton3.interactable = true;
                card3.color = new Color32(200, 200, 200, 128);
                goal3.color = new Color32(200, 200, 200, 128);
                tick3.SetActive(true);
                coinBadge3.color = new Color32(255, 255, 255, 255);
                
                RewardText3.text = "CLAIM 200";
                RewardText3.rectTransform.anchoredPosition = new Vector2(-41.1f, -8.4f);
                coinBadge3.rectTransform.anchoredPosition = new Vector2(146.6f,0);
            }
            if (PlayerPrefs.GetString(countryData.Objectives[2].Claimed, string.Empty) == "Claimed") {
                claimButton3.interactable = false;
                card3.color = new Color32(200, 200, 200, 128);
                goal3.color = new Color32(200, 200, 200, 128);
                tick3.SetActive(true);
                coinBadge3.color = new Color32(200, 200, 200, 128);
                
                RewardText3.text = "CLAIMED 200";
                RewardText3.rectTransform.anchoredPosition = new Vector2(-41.1f, -8.4f);
                coinBadge3.rectTransform.anchoredPosition = new Vector2(176.9f,0);
            }
            if (PlayerPrefs.GetString(countryData.Objectives[2].CanClaim, string.Empty) != "CanClaim") {
                claimButton3.interactable = true;
                card3.color = new Color32(255, 255, 255, 255);
                goal3.color = new Color32(255, 255, 255, 255);
                tick3.SetActive(false);
                coinBadge3.color = new Color32(255, 255, 255, 255);
                
                RewardText3.text = "FOR 200";
                RewardText3.rectTransform.anchoredPosition = new Vector2(-41.1f, -8.4f);
                coinBadge3.rectTransform.anchoredPosition = new Vector2(117.5f,0);
            }
        }
        
        /// <summary>
        /// Mirrors SetDataFirstThree for objectives 3–5 with 250, 300 and 400 coins, using the same
        /// three-block order per slot. Unlike the first set, all three slots share one text
        /// position and one set of badge offsets.
        /// </summary>
        public void SetDataSecondThree(CountryData data) {
            countryData = data;
            
            Objective1.text = SetPrefixAndSuffix(countryData.Objectives[3]);
            Objective2.text = SetPrefixAndSuffix(countryData.Objectives[4]);
            Objective3.text = SetPrefixAndSuffix(countryData.Objectives[5]);
            
            RewardText1.text = "FOR 250";
            RewardText2.text = "FOR 300";
            RewardText3.text = "FOR 400";

            // Slot 1 shows objective 3 here, so its flags decide the look of claimButton1, card1
            // and goal1.
            if (PlayerPrefs.GetString(countryData.Objectives[3].CanClaim, string.Empty) == "CanClaim") {
                claimButton1.interactable = true;
                card1.color = new Color32(200, 200, 200, 128);
                goal1.color = new Color32(200, 200, 200, 128);
                tick1.SetActive(true);
                coinBadge1.color = new Color32(255, 255, 255, 255);

                RewardText1.text = "CLAIM 250";
                RewardText1.rectTransform.anchoredPosition = new Vector2(-41.1f, -8.4f);
                coinBadge1.rectTransform.anchoredPosition = new Vector2(146.6f,0);
            }
            // As in the first set, the Claimed block overrides the CanClaim block when both flags
            // are set.
            if (PlayerPrefs.GetString(countryData.Objectives[3].Claimed, string.Empty) == "Claimed") {
                claimButton1.interactable = false;
                card1.color = new Color32(200, 200, 200, 128);
                goal1.color = new Color32(200, 200, 200, 128);
                tick1.SetActive(true);
                coinBadge1.color = new Color32(200, 200, 200, 128);
                
                RewardText1.text = "CLAIMED 250";
                RewardText1.rectTransform.anchoredPosition = new Vector2(-41.1f, -8.4f);
                coinBadge1.rectTransform.anchoredPosition = new Vector2(176.9f,0);
            }
            // Resets the slot to its unachieved look whenever objective 3 is not yet claimable.
            if (PlayerPrefs.GetString(countryData.Objectives[3].CanClaim, string.Empty) != "CanClaim") {
                claimButton1.interactable = true;
                card1.color = new Color32(255, 255, 255, 255);
                goal1.color = new Color32(255, 255, 255, 255);
                tick1.SetActive(false);
                coinBadge1.color = new Color32(255, 255, 255, 255);

                RewardText1.text = "FOR 250";
                RewardText1.rectTransform.anchoredPosition = new Vector2(-41.1f, -8.4f);
                coinBadge1.rectTransform.anchoredPosition = new Vector2(117.5f,0);
            }
            
            // Slot 2 shows objective 4 with the 300-coin labels.
            if (PlayerPrefs.GetString(countryData.Objectives[4].CanClaim, string.Empty) == "CanClaim") {
                claimButton2.interactable = true;
                card2.color = new Color32(200, 200, 200, 128);
                goal2.color = new Color32(200, 200, 200, 128);
                tick2.SetActive(true);
                coinBadge2.color = new Color32(255, 255, 255, 255);
                
                RewardText2.text = "CLAIM 300";
                RewardText2.rectTransform.anchoredPosition = new Vector2(-41.1f, -8.4f);
                coinBadge2.rectTransform.anchoredPosition = new Vector2(146.6f,0);
            }
            if (PlayerPrefs.GetString(countryData.Objectives[4].Claimed, string.Empty) == "Claimed") {
                claimButton2.interactable = false;
                card2.color = new Color32(200, 200, 200, 128);
                goal2.color = new Color32(200, 200, 200, 128);
                tick2.SetActive(true);
                coinBadge2.color = new Color32(200, 200, 200, 128);
                
                RewardText2.text = "CLAIMED 300";
                RewardText2.rectTransform.anchoredPosition = new Vector2(-41.1f, -8.4f);
                coinBadge2.rectTransform.anchoredPosition = new Vector2(176.9f,0);
            }
            if (PlayerPrefs.GetString(countryData.Objectives[4].CanClaim, string.Empty) != "CanClaim") {
                claimButton2.interactable = true;
                card2.color = new Color32(255, 255, 255, 255);
                goal2.color = new Color32(255, 255, 255, 255);
                tick2.SetActive(false);
                coinBadge2.color = new Color32(255, 255, 255, 255);
                
                RewardText2.text = "FOR 300";
                RewardText2.rectTransform.anchoredPosition = new Vector2(-41.1f, -8.4f);
                coinBadge2.rectTransform.anchoredPosition = new Vector2(117.5f,0);
            }
            
            // Slot 3 shows objective 5 with the 400-coin labels.
            if (PlayerPrefs.GetString(countryData.Objectives[5].CanClaim, string.Empty) == "CanClaim") {
                claimButton3.interactable = true;
                card3.color = new Color32(200, 200, 200, 128);
                goal3.color = new Color32(200, 200, 200, 128);
                tick3.SetActive(true);
                coinBadge3.color = new Color32(255, 255, 255, 255);
                
                RewardText3.text = "CLAIM 400";
                RewardText3.rectTransform.anchoredPosition = new Vector2(-41.1f, -8.4f);
                coinBadge3.rectTransform.anchoredPosition = new Vector2(146.6f,0);
            }
            if (PlayerPrefs.GetString(countryData.Objectives[5].Claimed, string.Empty) == "Claimed") {
                claimButton3.interactable = false;
                card3.color = new Color32(200, 200, 200, 128);
                goal3.color = new Color32(200, 200, 200, 128);
                tick3.SetActive(true);
                coinBadge3.color = new Color32(200, 200, 200, 128);
                
                RewardText3.text = "CLAIMED 400";
                RewardText3.rectTransform.anchoredPosition = new Vector2(-41.1f, -8.4f);
                coinBadge3.rectTransform.anchoredPosition = new Vector2(176.9f,0);
            }
            if (PlayerPrefs.GetString(countryData.Objectives[5].CanClaim, string.Empty) != "CanClaim") {
                claimButton3.interactable = true;
                card3.color = new Color32(255, 255, 255, 255);
                goal3.color = new Color32(255, 255, 255, 255);
                tick3.SetActive(false);
                coinBadge3.color = new Color32(255, 255, 255, 255);
                
                RewardText3.text = "FOR 400";
                RewardText3.rectTransform.anchoredPosition = new Vector2(-41.1f, -8.4f);
                coinBadge3.rectTransform.anchoredPosition = new Vector2(117.5f,0);
            }
        }
        
        /// <summary>
        /// Builds a slot's description by comparing the objective type's name as a string and
        /// inserting Count, with \n line breaks laid out for the card. Example: HitCount with Count
        /// 5 gives "Hit the bar\n5 times". A type that matches no branch yields an empty label, and
        /// BirdCount's text does not use Count.
        /// </summary>
        public string SetPrefixAndSuffix(GameObjective obj) {
            string result = string.Empty;
            
            if (obj.ObjectiveType.ToString().Equals("HitCount")) {
                result = "Hit the bar\n" + obj.Count + " times";
            } else if (obj.ObjectiveType.ToString().Equals("StreakCount")) {
                result = "Reach a\nstreak of " + obj.Count;
            } else if (obj.ObjectiveType.ToString().Equals("FanCount")) {
                result = "Get " + obj.Count + "\nFans";
            } else if (obj.ObjectiveType.ToString().Equals("VolleyCount")) {
                result = "Hit the bar\nwith " + obj.Count + "\nvolley shots";
            } else if (obj.ObjectiveType.ToString().Equals("BicycleCount")) {
                result = "Hit the bar\nwith " + obj.Count + "\nbicycle kicks";
            } else if (obj.ObjectiveType.ToString().Equals("BalloonCount")) {
                result = "Hit the bar\nwith " + obj.Count + "\nballoon shots";
            } else if (obj.ObjectiveType.ToString().Equals("BalloonBicycleCount")) {
                result = "Hit the bar\nwith " + obj.Count + " balloon\nbicycle combo";
            } else if (obj.ObjectiveType.ToString().Equals("BuyBallCount")) {
                result = "Purchase " + obj.Count + "\nball from\nthe shop";
            } else if (obj.ObjectiveType.ToString().Equals("BicycleStreakCount")) {
                result = "Hit the bar\nwith " + obj.Count + " bicycle\nkicks in a row";
            } else if (obj.ObjectiveType.ToString().Equals("BirdCount")) {
                result = "Hit the bird\ncarrying the\ntarget";
            } else if (obj.ObjectiveType.ToString().Equals("CollapseCount")) {
                result = "Make the goal\ncollapse " + obj.Count + "\ntimes";
            } else if (obj.ObjectiveType.ToString().Equals("BuyPlayerCount")) {
                result = "Purchase " + obj.Count + "\nplayer from\nthe shop";
            } else if (obj.ObjectiveType.ToString().Equals("VolleyStreakCount")) {
                result = "Hit the bar\nwith " + obj.Count + " volley\nshots in a row";
            }
            
            return result;
        }

        /// <summary>
        /// Shows or hides the "have/need" progress text for one slot. index is the objective index
        /// 0–5; indices 0 and 3 map to slot 1, 1 and 4 to slot 2, 2 and 5 to slot 3. Progress
        /// appears only for six count types, and only while the counter is below Count. Example:
        /// BicycleCount with Count 8 and bicycleAmount 3 shows "3/8"; at 8 the else branch hides
        /// it.
        /// </summary>
        private void UpdateObjectiveCount(int index, GameObjective obj) {
            // The count comparison is part of each branch's condition, so a reached target falls
            // through to the hiding branch rather than showing "8/8".
            if (obj.ObjectiveType.ToString().Equals("HitCount") && obj.Count > hitAmount) {
				if (index == 0 || index == 3) {
					CountText1.gameObject.SetActive(true);
					CountText1.text = hitAmount + "/" + obj.Count;
				} else if (index == 1 || index == 4) {
					CountText2.gameObject.SetActive(true);
					CountText2.text = hitAmount + "/" + obj.Count;
				} else if (index == 2 || index == 5) {
					CountText3.gameObject.SetActive(true);
					CountText3.text = hitAmount + "/" + obj.Count;
				}
            } else if (obj.ObjectiveType.ToString().Equals("VolleyCount") && obj.Count > volleyAmount) {
	            if (index == 0 || index == 3) {
		            CountText1.gameObject.SetActive(true);
		            CountText1.text = volleyAmount + "/" + obj.Count;
	            } else if (index == 1 || index == 4) {
		            CountText2.gameObject.SetActive(true);
		            CountText2.text = volleyAmount + "/" + obj.Count;
	            }  else if (index == 2 || index == 5) {
		            CountText3.gameObject.SetActive(true);
		            CountText3.text = volleyAmount + "/" + obj.Count;
	            }
            } else if (obj.ObjectiveType.ToString().Equals("BicycleCount") && obj.Count > bicycleAmount) {
	            if (index == 0 || index == 3) {
		            CountText1.gameObject.SetActive(true);
		            CountText1.text = bicycleAmount + "/" + obj.Count;
	            } else if (index == 1 || index == 4) {
		            CountText2.gameObject.SetActive(true);
		            CountText2.text = bicycleAmount + "/" + obj.Count;
	            } else if (index == 2 || index == 5) {
		            CountText3.gameObject.SetActive(true);
		            CountText3.text = bicycleAmount + "/" + obj.Count;
	            }
            } else if (obj.ObjectiveType.ToString().Equals("BalloonCount") && obj.Count > balloonAmount) {
	            if (index == 0 || index == 3) {
		            CountText1.gameObject.SetActive(true);
		            CountText1.text = balloonAmount + "/" + obj.Count;
	            } else if (index == 1 || index == 4) {
		            CountText2.gameObject.SetActive(true);
		            CountText2.text = balloonAmount + "/" + obj.Count;
	            } else if (index == 2 || index == 5) {
		            CountText3.gameObject.SetActive(true);
		            CountText3.text = balloonAmount + "/" + obj.Count;
	            }
            } else if (obj.ObjectiveType.ToString().Equals("BalloonBicycleCount") && obj.Count > balloonBicycleAmount) {
	            if (index == 0 || index == 3) {
		            CountText1.gameObject.SetActive(true);
		            CountText1.text = balloonBicycleAmount + "/" + obj.Count;
	            } else if (index == 1 || index == 4) {
		            CountText2.gameObject.SetActive(true);
		            CountText2.text = balloonBicycleAmount + "/" + obj.Count;
	            } else if (index == 2 || index == 5) {
		            CountText3.gameObject.SetActive(true);
		            CountText3.text = balloonBicycleAmount + "/" + obj.Count;
	            }
            } else if (obj.ObjectiveType.ToString().Equals("CollapseCount") && obj.Count > collapseAmount) {
	            if (index == 0 || index == 3) {
		            CountText1.gameObject.SetActive(true);
		            CountText1.text = collapseAmount + "/" + obj.Count;
	            } else if (index == 1 || index == 4) {
		            CountText2.gameObject.SetActive(true);
		            CountText2.text = collapseAmount + "/" + obj.Count;
	            } else if (index == 2 || index == 5) {
		            CountText3.gameObject.SetActive(true);
		            CountText3.text = collapseAmount + "/" + obj.Count;
	            }
            } else {
				if (index == 0 || index == 3) {
					CountText1.gameObject.SetActive(false);
				} else if (index == 1 || index == 4) {
					CountText2.gameObject.SetActive(false);
				} else if (index == 2 || index == 5) {
					CountText3.gameObject.SetActive(false);
				}
            }
        }

        /// <summary>
        /// Marks one objective achievable once its counter reaches Count. index is 1–6, the
        /// objective index plus one, and is used only for the message. On success it stores
        /// CanClaim, repaints the active set and posts a message, then returns true. The test
        /// requires CanClaim to be unset, so each objective fires once rather than every frame. It
        /// returns false when nothing new was marked.
        /// </summary>
        private bool CheckObjective(GameObjective obj, int index) {
            if (obj.ObjectiveType.ToString().Equals("HitCount")) {
                // The test is inclusive. Example: Count 20 and hitAmount 20 marks the objective;
                // hitAmount 19 does not.
                if (obj.Count <= hitAmount && PlayerPrefs.GetString(obj.CanClaim, string.Empty) != "CanClaim") {
                    PlayerPrefs.SetString(obj.CanClaim, "CanClaim");
                    // The repaint happens before the message, so the tick and "CLAIM" label appear
                    // alongside it.
                    if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) == "done") {
                        SetDataSecondThree(countryData);
                    } else {
                        SetDataFirstThree(countryData);
                    }
                    // The "all goals" text is used only during the first set and only when all
                    // three first objectives are achievable. Otherwise the single goal is
                    // announced.
                    if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) != "done" && PlayerPrefs.GetString(countryData.Objectives[0].CanClaim, string.Empty) == "CanClaim" &&  PlayerPrefs.GetString(countryData.Objectives[1].CanClaim, string.Empty) == "CanClaim" &&  PlayerPrefs.GetString(countryData.Objectives[2].CanClaim, string.Empty) == "CanClaim") {
                        Reporter.TimedMessage("All goals completed! Claim your prizes to get to the next level.", 45f);
                    } else {
						// Turns the 1–6 index into a per-set goal number. Example: index 2 gives
						// "Goal 2"; index 5 gives "Goal 2" as well, since 5-3 = 2.
						if (index < 4) {
							Reporter.TimedMessage("Goal " + index + " has been achieved! Claim your prize!", 50f);
						} else {
							Reporter.TimedMessage("Goal " + (index-3) + " has been achieved! Claim your prize!", 50f);
						}
                    }

                    return true;
                }
            }
            // Streak objectives compare against bestStreak. It comes from a per-country key that
            // resetObjectiveCounters does not clear.
            if (obj.ObjectiveType.ToString().Equals("StreakCount")) {
                if (obj.Count <= bestStreak && PlayerPrefs.GetString(obj.CanClaim, string.Empty) != "CanClaim") {
                    PlayerPrefs.SetString(obj.CanClaim, "CanClaim");
                    if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) == "done") {
                        SetDataSecondThree(countryData);
                    } else {
                        SetDataFirstThree(countryData);
                    }
                    if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) != "done" && PlayerPrefs.GetString(countryData.Objectives[0].CanClaim, string.Empty) == "CanClaim" &&  PlayerPrefs.GetString(countryData.Objectives[1].CanClaim, string.Empty) == "CanClaim" &&  PlayerPrefs.GetString(countryData.Objectives[2].CanClaim, string.Empty) == "CanClaim") {
                        Reporter.TimedMessage("All goals completed! Claim your prizes to get to the next level.", 45f);
                    } else {
						if (index < 4) {
							Reporter.TimedMessage("Goal " + index + " has been achieved! Claim your prize!", 50f);
						} else {
							Reporter.TimedMessage("Goal " + (index-3) + " has been achieved! Claim your prize!", 50f);
						}
                    }

                    return true;
                }
            }
            // Fan objectives compare against fanAmount, which is also left untouched by the
            // counter reset.
            if (obj.ObjectiveType.ToString().Equals("FanCount")) {
                if (obj.Count <= fanAmount && PlayerPrefs.GetString(obj.CanClaim, string.Empty) != "CanClaim") {
                    PlayerPrefs.SetString(obj.CanClaim, "CanClaim");
                    if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) == "done") {
                        SetDataSecondThree(countryData);
                    } else {
                        SetDataFirstThree(countryData);
                    }
                    if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) != "done" && PlayerPrefs.GetString(countryData.Objectives[0].CanClaim, string.Empty) == "CanClaim" &&  PlayerPrefs.GetString(countryData.Objectives[1].CanClaim, string.Empty) == "CanClaim" &&  PlayerPrefs.GetString(countryData.Objectives[2].CanClaim, string.Empty) == "CanClaim") {
                        Reporter.TimedMessage("All goals completed! Claim your prizes to get to the next level.", 45f);
                    } else {
						if (index < 4) {
							Reporter.TimedMessage("Goal " + index + " has been achieved! Claim your prize!", 50f);
						} else {
							Reporter.TimedMessage("Goal " + (index-3) + " has been achieved! Claim your prize!", 50f);
						}
                    }

                    return true;
                }
            }
            // Each remaining branch has the same shape; only the counter it compares differs.
            if (obj.ObjectiveType.ToString().Equals("VolleyCount")) {
                if (obj.Count <= volleyAmount && PlayerPrefs.GetString(obj.CanClaim, string.Empty) != "CanClaim") {
                    PlayerPrefs.SetString(obj.CanClaim, "CanClaim");
                    if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) == "done") {
                        SetDataSecondThree(countryData);
                    } else {
                        SetDataFirstThree(countryData);
                    }
                    if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) != "done" && PlayerPrefs.GetString(countryData.Objectives[0].CanClaim, string.Empty) == "CanClaim" &&  PlayerPrefs.GetString(countryData.Objectives[1].CanClaim, string.Empty) == "CanClaim" &&  PlayerPrefs.GetString(countryData.Objectives[2].CanClaim, string.Empty) == "CanClaim") {
                        Reporter.TimedMessage("All goals completed! Claim your prizes to get to the next level.", 45f);
                    } else {
						if (index < 4) {
							Reporter.TimedMessage("Goal " + index + " has been achieved! Claim your prize!", 50f);
						} else {
							Reporter.TimedMessage("Goal " + (index-3) + " has been achieved! Claim your prize!", 50f);
						}
                    }

	                return true;
                }
            }
            if (obj.ObjectiveType.ToString().Equals("BicycleCount")) {
                if (obj.Count <= bicycleAmount && PlayerPrefs.GetString(obj.CanClaim, string.Empty) != "CanClaim") {
                    PlayerPrefs.SetString(obj.CanClaim, "CanClaim");
                    if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) == "done") {
                        SetDataSecondThree(countryData);
                    } else {
                        SetDataFirstThree(countryData);
                    }
                    if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) != "done" && PlayerPrefs.GetString(countryData.Objectives[0].CanClaim, string.Empty) == "CanClaim" &&  PlayerPrefs.GetString(countryData.Objectives[1].CanClaim, string.Empty) == "CanClaim" &&  PlayerPrefs.GetString(countryData.Objectives[2].CanClaim, string.Empty) == "CanClaim") {
                        Reporter.TimedMessage("All goals completed! Claim your prizes to get to the next level.", 45f);
                    } else {
						if (index < 4) {
							Reporter.TimedMessage("Goal " + index + " has been achieved! Claim your prize!", 50f);
						} else {
							Reporter.TimedMessage("Goal " + (index-3) + " has been achieved! Claim your prize!", 50f);
						}
                    }

                    return true;
                }
            }
            if (obj.ObjectiveType.ToString().Equals("BalloonCount")) {
                if (obj.Count <= balloonAmount && PlayerPrefs.GetString(obj.CanClaim, string.Empty) != "CanClaim") {
                    PlayerPrefs.SetString(obj.CanClaim, "CanClaim");
                    if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) == "done") {
                        SetDataSecondThree(countryData);
                    } else {
                        SetDataFirstThree(countryData);
                    }
                    if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) != "done" && PlayerPrefs.GetString(countryData.Objectives[0].CanClaim, string.Empty) == "CanClaim" &&  PlayerPrefs.GetString(countryData.Objectives[1].CanClaim, string.Empty) == "CanClaim" &&  PlayerPrefs.GetString(countryData.Objectives[2].CanClaim, string.Empty) == "CanClaim") {
                        Reporter.TimedMessage("All goals completed! Claim your prizes to get to the next level.", 45f);
                    } else {
						if (index < 4) {
							Reporter.TimedMessage("Goal " + index + " has been achieved! Claim your prize!", 50f);
						} else {
							Reporter.TimedMessage("Goal " + (index-3) + " has been achieved! Claim your prize!", 50f);
						}
                    }

                    return true;
                }
            }
            if (obj.ObjectiveType.ToString().Equals("BalloonBicycleCount")) {
                if (obj.Count <= balloonBicycleAmount && PlayerPrefs.GetString(obj.CanClaim, string.Empty) != "CanClaim") {
                    PlayerPrefs.SetString(obj.CanClaim, "CanClaim");
                    if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) == "done") {
                        SetDataSecondThree(countryData);
                    } else {
                        SetDataFirstThree(countryData);
                    }
                    if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) != "done" && PlayerPrefs.GetString(countryData.Objectives[0].CanClaim, string.Empty) == "CanClaim" &&  PlayerPrefs.GetString(countryData.Objectives[1].CanClaim, string.Empty) == "CanClaim" &&  PlayerPrefs.GetString(countryData.Objectives[2].CanClaim, string.Empty) == "CanClaim") {
                        Reporter.TimedMessage("All goals completed! Claim your prizes to get to the next level.", 45f);
                    } else {
						if (index < 4) {
							Reporter.TimedMessage("Goal " + index + " has been achieved! Claim your prize!", 50f);
						} else {
							Reporter.TimedMessage("Goal " + (index-3) + " has been achieved! Claim your prize!", 50f);
						}
                    }

                    return true;
                }
            }
            // Ball purchases are counted from the global GameData.TotalBalls. Purchases made
            // before this country was loaded count toward the target.
            if (obj.ObjectiveType.ToString().Equals("BuyBallCount")) {
                if (obj.Count <= buyBallAmount && PlayerPrefs.GetString(obj.CanClaim, string.Empty) != "CanClaim") {
                    PlayerPrefs.SetString(obj.CanClaim, "CanClaim");
                    if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) == "done") {
                        SetDataSecondThree(countryData);
                    } else {
                        SetDataFirstThree(countryData);
                    }
                    if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) != "done" && PlayerPrefs.GetString(countryData.Objectives[0].CanClaim, string.Empty) == "CanClaim" &&  PlayerPrefs.GetString(countryData.Objectives[1].CanClaim, string.Empty) == "CanClaim" &&  PlayerPrefs.GetString(countryData.Objectives[2].CanClaim, string.Empty) == "CanClaim") {
                        Reporter.TimedMessage("All goals completed! Claim your prizes to get to the next level.", 45f);
                    } else {
						if (index < 4) {
							Reporter.TimedMessage("Goal " + index + " has been achieved! Claim your prize!", 50f);
						} else {
							Reporter.TimedMessage("Goal " + (index-3) + " has been achieved! Claim your prize!", 50f);
						}
                    }

                    return true;
                }
            }
            // Counter from the per-country bicycle-streak key.
            if (obj.ObjectiveType.ToString().Equals("BicycleStreakCount")) {
                if (obj.Count <= bicycleStreakAmount && PlayerPrefs.GetString(obj.CanClaim, string.Empty) != "CanClaim") {
                    PlayerPrefs.SetString(obj.CanClaim, "CanClaim");
                    if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) == "done") {
                        SetDataSecondThree(countryData);
                    } else {
                        SetDataFirstThree(countryData);
                    }
                    if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) != "done" && PlayerPrefs.GetString(countryData.Objectives[0].CanClaim, string.Empty) == "CanClaim" &&  PlayerPrefs.GetString(countryData.Objectives[1].CanClaim, string.Empty) == "CanClaim" &&  PlayerPrefs.GetString(countryData.Objectives[2].CanClaim, string.Empty) == "CanClaim") {
                        Reporter.TimedMessage("All goals completed! Claim your prizes to get to the next level.", 45f);
                    } else {
						if (index < 4) {
							Reporter.TimedMessage("Goal " + index + " has been achieved! Claim your prize!", 50f);
						} else {
							Reporter.TimedMessage("Goal " + (index-3) + " has been achieved! Claim your prize!", 50f);
						}
                    }

                    return true;
                }
            }
            // Bird objectives are compared with Count even though their label omits the number.
            if (obj.ObjectiveType.ToString().Equals("BirdCount")) {
                if (obj.Count <= birdAmount && PlayerPrefs.GetString(obj.CanClaim, string.Empty) != "CanClaim") {
                    PlayerPrefs.SetString(obj.CanClaim, "CanClaim");
                    if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) == "done") {
                        SetDataSecondThree(countryData);
                    } else {
                        SetDataFirstThree(countryData);
                    }
                    if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) != "done" && PlayerPrefs.GetString(countryData.Objectives[0].CanClaim, string.Empty) == "CanClaim" &&  PlayerPrefs.GetString(countryData.Objectives[1].CanClaim, string.Empty) == "CanClaim" &&  PlayerPrefs.GetString(countryData.Objectives[2].CanClaim, string.Empty) == "CanClaim") {
                        Reporter.TimedMessage("All goals completed! Claim your prizes to get to the next level.", 45f);
                    } else {
						if (index < 4) {
							Reporter.TimedMessage("Goal " + index + " has been achieved! Claim your prize!", 50f);
						} else {
							Reporter.TimedMessage("Goal " + (index-3) + " has been achieved! Claim your prize!", 50f);
						}
                    }

                    return true;
                }
            }
            // Collapse objectives compare against collapseAmount from the per-country key.
            if (obj.ObjectiveType.ToString().Equals("CollapseCount")) {
                if (obj.Count <= collapseAmount && PlayerPrefs.GetString(obj.CanClaim, string.Empty) != "CanClaim") {
                    PlayerPrefs.SetString(obj.CanClaim, "CanClaim");
                    if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) == "done") {
                        SetDataSecondThree(countryData);
                    } else {
                        SetDataFirstThree(countryData);
                    }
                    if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) != "done" && PlayerPrefs.GetString(countryData.Objectives[0].CanClaim, string.Empty) == "CanClaim" &&  PlayerPrefs.GetString(countryData.Objectives[1].CanClaim, string.Empty) == "CanClaim" &&  PlayerPrefs.GetString(countryData.Objectives[2].CanClaim, string.Empty) == "CanClaim") {
                        Reporter.TimedMessage("All goals completed! Claim your prizes to get to the next level.", 45f);
                    } else {
						if (index < 4) {
							Reporter.TimedMessage("Goal " + index + " has been achieved! Claim your prize!", 50f);
						} else {
							Reporter.TimedMessage("Goal " + (index-3) + " has been achieved! Claim your prize!", 50f);
						}
                    }

                    return true;
                }
            }
            // Player purchases use the global GameData.TotalPlayers, so the count is likewise not
            // per country.
            if (obj.ObjectiveType.ToString().Equals("BuyPlayerCount")) {
                if (obj.Count <= buyPlayerAmount && PlayerPrefs.GetString(obj.CanClaim, string.Empty) != "CanClaim") {
                    PlayerPrefs.SetString(obj.CanClaim, "CanClaim");
                    if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) == "done") {
                        SetDataSecondThree(countryData);
                    } else {
                        SetDataFirstThree(countryData);
                    }
                    if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) != "done" && PlayerPrefs.GetString(countryData.Objectives[0].CanClaim, string.Empty) == "CanClaim" &&  PlayerPrefs.GetString(countryData.Objectives[1].CanClaim, string.Empty) == "CanClaim" &&  PlayerPrefs.GetString(countryData.Objectives[2].CanClaim, string.Empty) == "CanClaim") {
                        Reporter.TimedMessage("All goals completed! Claim your prizes to get to the next level.", 45f);
                    } else {
						if (index < 4) {
							Reporter.TimedMessage("Goal " + index + " has been achieved! Claim your prize!", 50f);
						} else {
							Reporter.TimedMessage("Goal " + (index-3) + " has been achieved! Claim your prize!", 50f);
						}
                    }

                    return true;
                }
            }
            // Counter from the per-country volley-streak key.
            if (obj.ObjectiveType.ToString().Equals("VolleyStreakCount")) {
                if (obj.Count <= volleyStreakAmount && PlayerPrefs.GetString(obj.CanClaim, string.Empty) != "CanClaim") {
                    PlayerPrefs.SetString(obj.CanClaim, "CanClaim");
                    if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) == "done") {
                        SetDataSecondThree(countryData);
                    } else {
                        SetDataFirstThree(countryData);
                    }
                    if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) != "done" && PlayerPrefs.GetString(countryData.Objectives[0].CanClaim, string.Empty) == "CanClaim" &&  PlayerPrefs.GetString(countryData.Objectives[1].CanClaim, string.Empty) == "CanClaim" &&  PlayerPrefs.GetString(countryData.Objectives[2].CanClaim, string.Empty) == "CanClaim") {
                        Reporter.TimedMessage("All goals completed! Claim your prizes to get to the next level.", 45f);
                    } else {
						if (index < 4) {
							Reporter.TimedMessage("Goal " + index + " has been achieved! Claim your prize!", 50f);
						} else {
							Reporter.TimedMessage("Goal " + (index-3) + " has been achieved! Claim your prize!", 50f);
						}
                    }

                    return true;
                }
            }
            // Reached when the type matched no branch, the target is not met, or the objective was
            // already marked.
            return false;
        }
        
        /// <summary>
        /// Zeroes nine per-country counters in PlayerPrefs and in the matching fields. FanAmount,
        /// BestStreak and the global purchase totals are left as they are. Second-set objectives of
        /// those types therefore compare against values carried over from the first set.
        /// </summary>
        public void resetObjectiveCounters() {
	        PlayerPrefs.SetInt(countryData.HitAmount, 0);
	        PlayerPrefs.SetInt(countryData.BicycleAmount, 0);
	        PlayerPrefs.SetInt(countryData.VolleyAmount, 0);
	        PlayerPrefs.SetInt(countryData.BalloonAmount, 0);
	        PlayerPrefs.SetInt(countryData.BalloonBicycleAmount, 0);
	        PlayerPrefs.SetInt(countryData.BicycleStreakAmount, 0);
	        PlayerPrefs.SetInt(countryData.CollapseAmount, 0);
	        PlayerPrefs.SetInt(countryData.BirdAmount, 0);
	        PlayerPrefs.SetInt(countryData.VolleyStreakAmount, 0);

	        // Zeroing the fields keeps them consistent until the next Update, which re-reads them
	        // from the keys written above.
	        hitAmount = 0;
	        bicycleAmount = 0;
	        volleyAmount = 0;
	        balloonAmount = 0;
	        balloonBicycleAmount = 0;
	        bicycleStreakAmount = 0;
	        collapseAmount = 0;
	        birdAmount = 0;
	        volleyStreakAmount = 0;
        }

        /// <summary>
        /// Runs on every LoadCountryData signal. It switches the active country and clears both
        /// redraw flags, so the next Update repaints whichever set is current, then posts an intro
        /// or reminder message.
        /// </summary>
        [ListenTo(typeof(LoadCountryData), ListenerType.Every)]
        public void OnLoadCountryData(CountryData data) {
	        countryData = data;

	        firstThreeSet = false;
	        secondThreeSet = false;

	        // Shown only when none of the first three objectives is achievable. After a completed
	        // first set all three carry CanClaim, so this intro does not reappear.
	        if (PlayerPrefs.GetString(countryData.Objectives[0].CanClaim, string.Empty) != "CanClaim" &&  PlayerPrefs.GetString(countryData.Objectives[1].CanClaim, string.Empty) != "CanClaim" &&  PlayerPrefs.GetString(countryData.Objectives[2].CanClaim, string.Empty) != "CanClaim") {
                Reporter.TimedMessage("Complete all the goals to earn rewards and get to the next level!", 45f, 1f);
            }
            // The reminder applies only while the first set is still active and at least one of
            // its objectives is achievable.
            if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) != "done") {
                if (PlayerPrefs.GetString(countryData.Objectives[0].CanClaim, string.Empty) == "CanClaim" ||  PlayerPrefs.GetString(countryData.Objectives[1].CanClaim, string.Empty) == "CanClaim" ||  PlayerPrefs.GetString(countryData.Objectives[2].CanClaim, string.Empty) == "CanClaim") {
                    Reporter.TimedMessage("You still have some goals to finish!", 50f, 1f);
                }
            }
        }

        /// <summary>
        /// Per-frame order matters. Counters are read first so CheckObjective compares current
        /// values. Achievements are marked, which may repaint. A one-time repaint follows if none
        /// has happened since loading. Then progress labels and the shortcut button are updated.
        /// </summary>
        void Update() {
	        if (countryData == null) {
		        return;
	        }
			// Re-reading every frame picks up changes written to PlayerPrefs by other code without
			// any signal between them.
			fanAmount = PlayerPrefs.GetInt(countryData.FanAmount, 0);
            bestStreak = PlayerPrefs.GetInt(countryData.BestStreak, 0);
            hitAmount = PlayerPrefs.GetInt(countryData.HitAmount, 0);
            bicycleAmount = PlayerPrefs.GetInt(countryData.BicycleAmount, 0);
            volleyAmount = PlayerPrefs.GetInt(countryData.VolleyAmount, 0);
            balloonAmount = PlayerPrefs.GetInt(countryData.BalloonAmount, 0);
            buyBallAmount = PlayerPrefs.GetInt(GameData.TotalBalls, 0);
            balloonBicycleAmount = PlayerPrefs.GetInt(countryData.BalloonBicycleAmount, 0);
            bicycleStreakAmount = PlayerPrefs.GetInt(countryData.BicycleStreakAmount, 0);
            collapseAmount = PlayerPrefs.GetInt(countryData.CollapseAmount, 0);
            birdAmount = PlayerPrefs.GetInt(countryData.BirdAmount, 0);
            buyPlayerAmount = PlayerPrefs.GetInt(GameData.TotalPlayers, 0);
            volleyStreakAmount = PlayerPrefs.GetInt(countryData.VolleyStreakAmount, 0);
			
			// Message numbers are 4–6 for the second set and 1–3 for the first; CheckObjective
			// reduces both to 1–3.
			if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) == "done") {
				CheckObjective(countryData.Objectives[3], 4);
				CheckObjective(countryData.Objectives[4], 5);
				CheckObjective(countryData.Objectives[5], 6);
			} else {
				CheckObjective(countryData.Objectives[0], 1);
				CheckObjective(countryData.Objectives[1], 2);
				CheckObjective(countryData.Objectives[2], 3);
			}

            // Redraws only once per load; later repaints come from CheckObjective and the claim
            // handlers.
            if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) == "done") {
                if (!secondThreeSet) {
                    SetDataSecondThree(countryData);
                    secondThreeSet = true;
                }
            } else {
                if (!firstThreeSet) {
                    SetDataFirstThree(countryData);
                    firstThreeSet = true;
                }
            }

            // UpdateObjectiveCount takes zero-based objective indices, unlike CheckObjective
            // above.
            if (PlayerPrefs.GetString(countryData.FirstThreeDone, string.Empty) == "done") {
				UpdateObjectiveCount(3, countryData.Objectives[3]);
				UpdateObjectiveCount(4, countryData.Objectives[4]);
				UpdateObjectiveCount(5, countryData.Objectives[5]);
            } else {
				UpdateObjectiveCount(0, countryData.Objectives[0]);
				UpdateObjectiveCount(1, countryData.Objectives[1]);
				UpdateObjectiveCount(2, countryData.Objectives[2]);
            }

			// Always counts over the first three objectives, even after the transition. Once the
			// first set is done all three are Claimed, so the count is 3 and the shortcut stays
			// hidden.
			int claimed = 0;
			if (PlayerPrefs.GetString(countryData.Objectives[0].Claimed, string.Empty) == "Claimed") {
				claimed++;
			}
			if (PlayerPrefs.GetString(countryData.Objectives[1].Claimed, string.Empty) == "Claimed") {
				claimed++;
			}
			if (PlayerPrefs.GetString(countryData.Objectives[2].Claimed, string.Empty) == "Claimed") {
				claimed++;
			}
			// Shown only with exactly two claimed and at least one of the three not yet
			// achievable. Example: objectives 0 and 1 claimed and objective 2 not reached shows
			// the button. If objective 2 is already achievable, all three carry CanClaim and the
			// button stays hidden.
			if (claimed == 2 && (PlayerPrefs.GetString(countryData.Objectives[0].CanClaim, string.Empty) != "CanClaim" || PlayerPrefs.GetString(countryData.Objectives[1].CanClaim, string.Empty) != "CanClaim" || PlayerPrefs.GetString(countryData.Objectives[2].CanClaim, string.Empty) != "CanClaim")) {
                GetThirdButton.gameObject.SetActive(true);
                // The label is refreshed in both branches so the price stays current even while
                // the button is hidden.
                GetThirdText.text = "GET FINAL GOAL FOR " + countryData.ThirdObjectivePrice;
			}else {
				GetThirdButton.gameObject.SetActive(false);
                GetThirdText.text = "GET FINAL GOAL FOR " + countryData.ThirdObjectivePrice;
			}

            // The button is usable only while the balance covers the price. Example: price 500
            // with balance 499 disables it and dims the badge to alpha 128; balance 500 enables
            // it.
            if (PlayerPrefs.GetInt(GameData.CoinsGlobal, 0) >= countryData.ThirdObjectivePrice) {
	            GetThirdButton.interactable = true;
                GetThirdCoinbadge.color = new Color32(255, 255, 255, 255);
            } else {
	            GetThirdButton.interactable = false;
                GetThirdCoinbadge.color = new Color32(255, 255, 255,128);
            }
        }
    }
}
