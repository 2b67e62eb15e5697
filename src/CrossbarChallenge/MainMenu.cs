/*
 * Runs the main menu: Start wires the buttons and animates splash, rays and a dropping ball, and
 * each Goto method hides the menu camera and canvas, activates a loaded scene by name and raises a
 * signal, while OnStartMainMenu and OnBackFrom bring the menu back. A timed free pack is tracked
 * by a date string in PlayerPrefs: Start, OnEnable and the CountDownTime coroutine compare it with
 * the clock to show a countdown or a ready button. OpenPack grants a random reward and pushes the
 * date forward by packUnlockMin minutes. Sharing arms a one-time coin bonus that
 * OnApplicationPause pays out.
 */
using DG.Tweening;
using SimpleSignals;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace CrossbarChallenge
{
    public class MainMenu : MonoBehaviour
    {
        public CanvasGroup Scrim;

        public Camera menuCamera;
        public GameObject menuCanvas;

        public ConfettiController Confetti;

        public Image rays;
        public Image Ball;
        public Image splash;
        public Image optionsMenu;
        public Sprite[] BallIcos;
        public Button like;
        public Button options;
        public Button help;
        public Button googleGames;
        public Button shop;
        public Button rate;
        public Button cupChallenge;
        public Button worldTour;
        public Button multiPlayer;
        public Button packButton;
        public Button packScreenBackButton;
        public Button optionLikeButton;
        public Button optionTweetButton;

        public GameObject packUnlocking;

        public Button cardPack;
        public GameObject cardButtom;
        public GameObject cardTop;
        public Image rewardCard;
        public BallData[] ballsData;
        public PlayerData[] playersData;

        public Image rewardPlayer;
        public Image rewardBall;
        public Image rewardCoins;
        public Image duplicate;
        public TextMeshProUGUI rewardCoinsText;
        public TextMeshProUGUI nextPackText;
        public TextMeshProUGUI timeText;
        public Sprite packReady;
        public Sprite packUnlocked;
        /// <summary>
        /// Minutes between free packs; each unlock date written here is now plus this value.
        /// </summary>
        public float packUnlockMin = 60;

        public GetAnothePack getAnotherPack;

        /// <summary>
        /// Allows one extra-pack offer per ready pack: cleared whenever the pack becomes ready, set
        /// once OpenPack's reward animation has made the offer.
        /// </summary>
        private bool UsedExtraPack;
        /// <summary>
        /// Set by ShareToTwitter along with sharePrizeTime five seconds ahead; OnApplicationPause
        /// pays only while this is up and that time has passed.
        /// </summary>
        private bool sharePrizeLoading;
        private System.DateTime sharePrizeTime;

        private void Start()
        {
            GlobalContext.RegisterForSignals(this);

            // Called by method name through Invoke, so renaming checkIfFirstPlay silently stops
            // the first-run tutorial.
            Invoke("checkIfFirstPlay", 1.8f);

            splash.DOFade(0f, 0.3f).OnComplete(() => {
                splash.gameObject.SetActive(false);
            }).SetDelay(2f);

            // Speed-based, so 10 is degrees per second: one turn every 36 s, looping forever.
            rays.transform.DORotate(new Vector3(0f, 0f, -360f), 10.0f, RotateMode.FastBeyond360).SetSpeedBased(true).SetEase(Ease.Linear).SetLoops(-1);
            BounceUIBall();

            rate.onClick.RemoveAllListeners();
            rate.onClick.AddListener(OpenPlaystore);

            like.onClick.RemoveAllListeners();
            like.onClick.AddListener(GotoFacebookPage);

            shop.onClick.RemoveAllListeners();
            shop.onClick.AddListener(GotoShop);

            help.onClick.RemoveAllListeners();
            help.onClick.AddListener(GotoTutorial);

            worldTour.onClick.RemoveAllListeners();
            worldTour.onClick.AddListener(GotoWorldMap);

            cupChallenge.onClick.RemoveAllListeners();
            cupChallenge.onClick.AddListener(GotoCupChallenge);

            options.onClick.RemoveAllListeners();
            options.onClick.AddListener(OpenOptionsMenu);

            // The options panel is itself a button, so a click anywhere on it closes it.
            optionsMenu.gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
            optionsMenu.gameObject.GetComponent<Button>().onClick.AddListener(closeOptionsMenu);

            packButton.onClick.RemoveAllListeners();
            packButton.onClick.AddListener(OpenPackScreen);

            cardPack.onClick.RemoveAllListeners();
            cardPack.onClick.AddListener(OpenPack);

            packScreenBackButton.onClick.RemoveAllListeners();
            packScreenBackButton.onClick.AddListener(closePackScreen);

            optionLikeButton.onClick.RemoveAllListeners();
            optionLikeButton.onClick.AddListener(GotoFacebookPage);

            optionTweetButton.onClick.RemoveAllListeners();
            optionTweetButton.onClick.AddListener(ShareToTwitter);

            Scrim.alpha = 0f;

            // On first run no date exists, so one is written packUnlockMin ahead and the first
            // free pack is ready only after that wait; it is stored as text by Convert.ToString
            // and read back with Convert.ToDateTime.
            if (PlayerPrefs.GetString(GameData.PackUnlockTime, string.Empty) == string.Empty)
            {
                System.DateTime tempDate = System.DateTime.Now.AddMinutes(packUnlockMin);
                PlayerPrefs.SetString(GameData.PackUnlockTime, System.Convert.ToString(tempDate));
            }

            // Ready once the clock has passed the stored date; the ready branch also clears
            // UsedExtraPack so the next opening may offer another pack.
            if (System.DateTime.Now > System.Convert.ToDateTime(PlayerPrefs.GetString(GameData.PackUnlockTime, System.Convert.ToString(System.DateTime.Now))))
            {
                nextPackText.text = "GET YOUR";
                timeText.text = "PACK NOW";

                packButton.interactable = true;
                packButton.GetComponent<Image>().sprite = packReady;
                UsedExtraPack = false;
            }
            else
            {
                nextPackText.text = "NEXT PACK";
                // CountDownTime overwrites this text on its first pass with the real remaining
                // time.
                timeText.text = "60:00";
                packButton.interactable = false;
                packButton.GetComponent<Image>().sprite = packUnlocked;
            }

            StartCoroutine(CountDownTime());
        }

        private void checkIfFirstPlay()
        {
            // A missing key reads as "yes", so only a first launch enters; writing "no" first
            // keeps later launches from repeating the tutorial.
            if (PlayerPrefs.GetString(GameData.FirstGameEntry, "yes") == "yes")
            {
                PlayerPrefs.SetString(GameData.FirstGameEntry, "no");
                GlobalContext.SignalManager.Invoke<PlayLoop>("cupambience");
                GotoTutorial();

            }
        }

        /// <summary>
        /// Repeats Start's ready check each time this component is enabled, so the pack state
        /// matches the current time; it starts no coroutine.
        /// </summary>
        private void OnEnable()
        {

            if (System.DateTime.Now > System.Convert.ToDateTime(PlayerPrefs.GetString(GameData.PackUnlockTime, System.Convert.ToString(System.DateTime.Now))))
            {
                nextPackText.text = "GET YOUR";
                timeText.text = "PACK NOW";

                packButton.interactable = true;
                packButton.GetComponent<Image>().sprite = packReady;
                UsedExtraPack = false;
            }
            else
            {
                nextPackText.text = "NEXT PACK";
                timeText.text = "59:00";
                packButton.interactable = false;
                packButton.GetComponent<Image>().sprite = packUnlocked;
            }

        }

        /// <summary>
        /// Runs every frame for the component's life. While locked with the date still ahead it
        /// shows the remaining mm:ss; once the date passes it flips the button to ready a single
        /// time, because an interactable button skips both branches until OpenPack locks it again.
        /// </summary>
        private System.Collections.IEnumerator CountDownTime()
        {
            while (true)
            {
                if (System.DateTime.Now < System.Convert.ToDateTime(PlayerPrefs.GetString(GameData.PackUnlockTime, string.Empty)) && packButton.interactable == false)
                {
                    // Now minus the unlock date is negative, hence the Abs calls: with 90 s left,
                    // TotalMinutes -1.5 truncates to 1 and (int)-90 % 60 gives -30, so the text
                    // reads "01:30".
                    System.TimeSpan traspasedTime = System.DateTime.Now.Subtract(System.Convert.ToDateTime(PlayerPrefs.GetString(GameData.PackUnlockTime, string.Empty)));
                    timeText.text = Mathf.Abs((int)traspasedTime.TotalMinutes).ToString("00") + ":" + Mathf.Abs((int)traspasedTime.TotalSeconds % 60).ToString("00");
                }
                else if (packButton.interactable == false)
                {
                    nextPackText.text = "GET YOUR";
                    timeText.text = "PACK NOW";

                    packButton.interactable = true;
                    packButton.GetComponent<Image>().sprite = packReady;
                    UsedExtraPack = false;
                }

                yield return null;
            }
        }

        public void OpenOptionsMenu()
        {
            GlobalContext.SignalManager.Invoke<PlaySound>("ui1");
            optionsMenu.gameObject.SetActive(true);
            optionsMenu.transform.localScale = new Vector3(0.5f, 0.5f, 1);
            optionsMenu.transform.DOScale(1, 0.1f).SetEase(Ease.Linear);
        }

        public void closeOptionsMenu()
        {
            optionsMenu.gameObject.SetActive(false);
        }

        /// <summary>
        /// Runs on both pause and resume. A payout needs the share flag and five seconds since the
        /// share; a resume clears the flag either way, so each share pays 500 coins at most once,
        /// and a resume before the five seconds forfeits it.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (sharePrizeLoading && System.DateTime.Now >= sharePrizeTime)
            {
                int globalCoins = PlayerPrefs.GetInt(GameData.CoinsGlobal, 0);
                PlayerPrefs.SetInt(GameData.CoinsGlobal, (globalCoins + 500));
                sharePrizeLoading = false;
            }

            if (!pauseStatus)
            {
                sharePrizeLoading = false;
            }
        }


        public void ShareToTwitter()
        {

            string shareText = "Check out Super Crossbar Challenge for Android! #supercrossbarchallenge";

            string TWEET_INTENT = "http://twitter.com/intent/tweet";
            string LANG = "en";
            // URL escaping keeps the spaces and the # intact as query text.
            Application.OpenURL(TWEET_INTENT + "?text=" + WWW.EscapeURL(shareText) + "&lang=" + WWW.EscapeURL(LANG));

            // Arms the bonus that OnApplicationPause pays on a pause or resume five or more
            // seconds from now.
            sharePrizeLoading = true;
            sharePrizeTime = System.DateTime.Now.AddSeconds(5);
        }


        public void closePackScreen()
        {
            packUnlocking.SetActive(false);
        }

        public void GotoTutorial()
        {
            GlobalContext.SignalManager.Invoke<PlaySound>("ui1");
            menuCamera.enabled = false;
            menuCanvas.SetActive(false);

            // GetSceneByName only finds loaded scenes, so Tutorial must already be loaded
            // alongside this one; the signal then hands control to its listeners.
            Scene tutorialScene = SceneManager.GetSceneByName("Tutorial");
            SceneManager.SetActiveScene(tutorialScene);
            GlobalContext.SignalManager.Invoke<StartTutorialSession>(this);

        }
        public void GotoCupChallenge()
        {
            GlobalContext.SignalManager.Invoke<PlaySound>("ui1");
            menuCamera.enabled = false;
            menuCanvas.SetActive(false);

            Scene cupSelectionScene = SceneManager.GetSceneByName("CupSelection");
            SceneManager.SetActiveScene(cupSelectionScene);
            GlobalContext.SignalManager.Invoke<StartCupSelection>(this);

        }

        public void GotoShop()
        {
            GlobalContext.SignalManager.Invoke<PlaySound>("ui1");
            menuCamera.enabled = false;
            menuCanvas.SetActive(false);

            // Records the entry point; OnBackFrom restores this menu only when BackFromShop
            // carries "MainMenu".
            PlayerPrefs.SetString(GameData.ShopEntranceScene, "MainMenu");

            Scene shopScene = SceneManager.GetSceneByName("Shop");
            SceneManager.SetActiveScene(shopScene);
            GlobalContext.SignalManager.Invoke<StartShop>(this);

        }

        public void GotoWorldMap()
        {
            GlobalContext.SignalManager.Invoke<PlaySound>("ui3");
            menuCamera.enabled = false;
            menuCanvas.SetActive(false);

            Scene menuScene = SceneManager.GetSceneByName("GameMenus");
            SceneManager.SetActiveScene(menuScene);

            // Input is turned off before StartMenus is raised; map pins refresh their fan labels
            // on that same signal.
            GlobalContext.SignalManager.Invoke<SetInputEnabled>(false);
            GlobalContext.SignalManager.Invoke<StartMenus>();
        }

        public void GotoFacebookPage()
        {
            GlobalContext.SignalManager.Invoke<PlaySound>("ui1");
            Application.OpenURL("fb://page/000000000000000");
        }

        public void OpenPlaystore()
        {
            GlobalContext.SignalManager.Invoke<PlaySound>("ui1");
            Application.OpenURL("market://details?id=com.example.crossbar");
        }

        /// <summary>
        /// Resets the pack screen to its closed state: back button hidden, card bottom shown again
        /// at full scale after OpenPack shrank it to zero, and the pack grows from half size over
        /// 0.5 s.
        /// </summary>
        public void OpenPackScreen()
        {
            GlobalContext.SignalManager.Invoke<PlaySound>("ui1");
            cardPack.gameObject.SetActive(true);
            cardTop.SetActive(true);
            packScreenBackButton.gameObject.SetActive(false);

            cardButtom.SetActive(false);
            cardButtom.transform.localScale = new Vector3(1f, 1f, 1f);

            packUnlocking.SetActive(true);

            cardPack.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            cardPack.transform.DOScale(1, 0.5f).SetEase(Ease.Linear);

        }

        /// <summary>
        /// The reward is granted at once via calculateReward; the rest is a timeline from the
        /// click: at 0.5 s the card top hides and the reward card slides up to 1200, at 1.0 s the
        /// bottom shrinks away, at 1.3 s the scrim goes opaque and the back button appears, and at
        /// 1.6 s the scrim fades, confetti and sound play and the card drops back to 0. The delayed
        /// steps are called by name through Invoke, so those methods must keep their names.
        /// </summary>
        public void OpenPack()
        {

            GlobalContext.SignalManager.Invoke<PlaySound>("ui2");
            cardPack.gameObject.SetActive(false);
            cardButtom.SetActive(true);
            calculateReward();
            Invoke("disableCardTop", 0.5f);

            rewardCard.rectTransform.DOAnchorPosY(1200, 0.5f, true).SetDelay(0.5f);
            cardButtom.transform.DOScale(0, 0.5f).SetEase(Ease.Linear).SetDelay(1f);


            Invoke("enableBackButton", 1.3f);

            Scrim.DOFade(0f, 0.5f).SetDelay(1.6f);
            Invoke("playConfetti", 1.6f);
            Invoke("playSuccessSound", 1.6f);

            rewardCard.rectTransform.DOAnchorPosY(0, 0.5f, true).OnComplete(() => {

                // Offers another pack only on the first opening since the pack last became ready.
                if (!UsedExtraPack) {

                    getAnotherPack.ShowOrNot();
                    UsedExtraPack = true;
                }

            }).SetDelay(1.6f);

            nextPackText.text = "NEXT PACK";
            timeText.text = "60:00";
            packButton.interactable = false;
            packButton.GetComponent<Image>().sprite = packUnlocked;
     

            // Locks the next pack packUnlockMin minutes from now; CountDownTime counts it down
            // because the button is already non-interactable.
            System.DateTime tempDate = System.DateTime.Now.AddMinutes(packUnlockMin);
                       PlayerPrefs.SetString(GameData.PackUnlockTime, System.Convert.ToString(tempDate));

            nextPackText.text = "NEXT PACK";
            timeText.text = "60:00";
            packButton.interactable = false;
            packButton.GetComponent<Image>().sprite = packUnlocked;

        }

        public void playSuccessSound()
        {
            GlobalContext.SignalManager.Invoke<PlaySound>("success");
        }

        public void calculateReward()
        {
            // Integer Random.Range excludes the upper bound, so roll is 0–99: 0–86 gives coins
            // (87%), 87–96 a ball (10%) and 97–99 a player (3%).
            int roll = Random.Range(0, 100);

            if (roll >= 0 && roll < 87)
            {

                rewardBall.gameObject.SetActive(false);
                rewardPlayer.gameObject.SetActive(false);
                duplicate.gameObject.SetActive(false);

                rewardCoins.gameObject.SetActive(true);
                rewardCoinsText.gameObject.SetActive(true);

                // Coins run 200–499 and are added to the stored total immediately.
                int amount = Random.Range(200, 500);
                rewardCoinsText.text = "" + amount;


                int accCoins = PlayerPrefs.GetInt(GameData.CoinsGlobal, 0);
                PlayerPrefs.SetInt(GameData.CoinsGlobal, (accCoins + amount));            


            }
            else if (roll >= 87 && roll < 97)
            {
                rewardBall.gameObject.SetActive(true);
                rewardPlayer.gameObject.SetActive(false);

                rewardCoins.gameObject.SetActive(false);
                rewardCoinsText.gameObject.SetActive(false);
                duplicate.gameObject.SetActive(false);

                // A uniform pick over ballsData; an empty array makes this index throw, and an
                // already owned ball only shows the duplicate badge.
                int BallChosen = Random.Range(0, ballsData.Length);
                rewardBall.sprite = ballsData[BallChosen].Ball;

                if (PlayerPrefs.GetString(ballsData[BallChosen].Owned, string.Empty) == "owned")
                {
                    duplicate.gameObject.SetActive(true);
                }
                else
                {
                    PlayerPrefs.SetString(ballsData[BallChosen].Owned, "owned");
                }

            }
            else if (roll >= 97 && roll <= 100)
            {
                rewardBall.gameObject.SetActive(false);
                rewardPlayer.gameObject.SetActive(true);

                rewardCoins.gameObject.SetActive(false);
                rewardCoinsText.gameObject.SetActive(false);
                duplicate.gameObject.SetActive(false);

                // Same pick and ownership rule as the ball branch, applied to playersData.
                int PlayerChosen = Random.Range(0, playersData.Length);
                rewardPlayer.sprite = playersData[PlayerChosen].Player;

                if (PlayerPrefs.GetString(playersData[PlayerChosen].Owned, string.Empty) == "owned")
                {
                    duplicate.gameObject.SetActive(true);
                }
                else
                {
                    PlayerPrefs.SetString(playersData[PlayerChosen].Owned, "owned");
                }

            }

        }

        public void disableCardTop()
        {
            cardTop.SetActive(false);
        }

        public void playConfetti()
        {
            Confetti.PlayConfetti();
        }

        public void enableBackButton()
        {
            Scrim.alpha = 1f;
            packScreenBackButton.gameObject.SetActive(true);

        }

        /// <summary>
        /// The scrim snaps opaque and fades over 0.5 s after 0.3 s, then a random ball drops from y
        /// 1000 with a bounce; BallIcos must not be empty or the index throws.
        /// </summary>
        [ListenTo(typeof(StartMainMenu), SimpleSignals.ListenerType.Every)]
        public void OnStartMainMenu()
        {
            Scrim.alpha = 1;
            Scrim.DOFade(0f, 0.5f).SetDelay(0.3f);

            menuCamera.enabled = true;
            menuCanvas.SetActive(true);

            Sprite ballToUse = BallIcos[Random.Range(0, BallIcos.Length)];

            Ball.sprite = ballToUse;
            Ball.rectTransform.anchoredPosition = new Vector2(-240, 1000);
            Ball.rectTransform.DOAnchorPosY(0, 0.3f, true).SetEase(Ease.OutBounce).SetDelay(0.6f);

        }

        [ListenTo(typeof(BackFromShop), SimpleSignals.ListenerType.Every)]
        public void OnBackFrom(string sceneName)
        {

            // Any other scene name is ignored here.
            if (sceneName == "MainMenu")
            {
                Scrim.alpha = 1;
                Scrim.DOFade(0f, 0.5f).SetDelay(0.3f);

                menuCamera.enabled = true;
                menuCanvas.SetActive(true);

                Sprite ballToUse = BallIcos[Random.Range(0, BallIcos.Length)];

                Ball.sprite = ballToUse;
                Ball.rectTransform.anchoredPosition = new Vector2(-240, 1000);
                Ball.rectTransform.DOAnchorPosY(0, 0.3f, true).SetEase(Ease.OutBounce).SetDelay(0.6f);

            }

        }

        private void BounceUIBall()
        {
            Sprite ballToUse = BallIcos[Random.Range(0, BallIcos.Length)];

            Ball.sprite = ballToUse;
            Ball.rectTransform.anchoredPosition = new Vector2(-240, 1000);
            // The 2.3 s delay lands the ball just as the splash finishes its 2 s wait plus 0.3 s
            // fade.
            Ball.rectTransform.DOAnchorPosY(0, 0.3f, true).SetEase(Ease.OutBounce).SetDelay(2.3f);

        }


    }
}
