/*
 * Runs the in-game shop for players, balls and coin packs, keeping all state in PlayerPrefs: coin
 * balance, ownership and unlock flags, which item is in use, and purchase counters. Start wires
 * the buttons, and the StartShop signal shows the shop by fading the scrim and refreshing the
 * balance labels and card pages. A card click remembers the clicked data and index, then either
 * shows a locked notice, opens a buy dialog, or equips an owned item at once.
 * OnConfirmButtonClicked uses the remembered data to charge coins and equip the item.
 * OnBackButtonClicked hides the shop and hands control back to the scene recorded in
 * ShopEntranceScene.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using UnityEngine.SceneManagement;

namespace CrossbarChallenge
{
    public class ShopManager : MonoBehaviour
    {
        /// <summary>
        /// Faded from fully opaque to clear when the shop opens, so the shop appears gradually.
        /// </summary>
        public CanvasGroup Scrim;
        public Camera shopCamera;
        public GameObject shopCanvas;
        
        public Button ArrowBackButton;
        public Button ArrowMoreButton;
        public Button PlayersButton;
        public Button BallsButton;
        public Button CoinsButton;
        public GameObject CoinsButtonGraphics;
        public Button BackButton;
        public Button ConfirmButton;
        public Button ConfirmCancelButton;
        public Button BallConfirmButton;
        public Button BallConfirmCancelButton;
        public Image rays;

        /// <summary>
        /// Each data entry's Owned, Unlocked and InUse fields are used as PlayerPrefs keys, not as
        /// values.
        /// </summary>
        public PlayerData[] PlayersData;
        /// <summary>
        /// Pages are filled into these card slots by LoadPlayersCardData, so its length is the most
        /// that can show at once.
        /// </summary>
        public GameObject[] PlayerCards;
        public BallData[] BallsData;
        public GameObject[] BallCards;
        /// <summary>
        /// Index slots 0 to 5 must exist: the coin shop shows 0–2 on its first page and 3–5 on its
        /// second.
        /// </summary>
        public GameObject[] CoinCards;
        public GameObject PlayersShop;
        public GameObject BallsShop;
        public GameObject CoinShop;

        public TextMeshProUGUI FanAmount;
        public TextMeshProUGUI CoinAmount;

        public GameObject PlayerConfirmDialog;
        public GameObject ConfirmCard;
        public TextMeshProUGUI ConfirmText;
        public TextMeshProUGUI ConfirmPrice;
        public GameObject ConfirmLock;
        public GameObject ConfirmNew;
        public Image ConfirmPlayer;
        public GameObject BallConfirmDialog;
        public GameObject BallConfirmCard;
        public TextMeshProUGUI BallConfirmText;
        public TextMeshProUGUI BallConfirmPrice;
        public GameObject BallConfirmLock;
        public GameObject BallConfirmNew;
        public Image ConfirmBall;

        /// <summary>
        /// Set by PlayerCardClicked and read later by OnConfirmButtonClicked, so a confirm always
        /// applies to the most recently clicked card.
        /// </summary>
        private PlayerData ClickedCardPlayerData;
        private BallData ClickedCardBallData;
        /// <summary>
        /// Absolute index into PlayersData, not a card slot; it is saved as PlayerInUse when the
        /// purchase is confirmed.
        /// </summary>
        private int ClickedCardDataIndex;
        private int ClickedBallCardDataIndex;
        /// <summary>
        /// First PlayersData index on the current page, moved in steps of 6 by the arrow buttons.
        /// </summary>
        private int PlayersDataIndex = 0;
        /// <summary>
        /// First BallsData index on the current page, moved in steps of 12.
        /// </summary>
        private int BallsDataIndex = 0;

        private WorldMapScreen worldMapScreen;
        public ReporterController Reporter;

        /// <summary>
        /// Becomes true only when the opening scrim fade finishes, and is cleared when Escape
        /// triggers a back press, so Escape cannot fire twice before the next StartShop.
        /// </summary>
        private bool canPressBack;

        public SocialDialog socialDialog;

        /// <summary>
        /// Running purchase counters, loaded from TotalBalls and TotalPlayers in Start, then
        /// incremented and saved after each purchase.
        /// </summary>
        private int buyBallAmount;
        private int buyPlayerAmount;
        
        void Start()
        {
            // Needed so the SimpleSignals listener on OnStartShop is found and receives StartShop.
            GlobalContext.RegisterForSignals(this);
            // Setup buttons
            BackButton.onClick.RemoveAllListeners();
            BackButton.onClick.AddListener(OnBackButtonClicked);
            ArrowBackButton.onClick.RemoveAllListeners();
            ArrowBackButton.onClick.AddListener(OnArrowBackClicked);
            ArrowMoreButton.onClick.RemoveAllListeners();
            ArrowMoreButton.onClick.AddListener(OnArrowMoreClicked);
            BallsButton.onClick.RemoveAllListeners();
            BallsButton.onClick.AddListener(OnBallsButtonClicked);
            PlayersButton.onClick.RemoveAllListeners();
            PlayersButton.onClick.AddListener(OnPlayersButtonClicked);
            ConfirmButton.onClick.RemoveAllListeners();
            ConfirmButton.onClick.AddListener(OnConfirmButtonClicked);
            BallConfirmButton.onClick.RemoveAllListeners();
            // Both confirm buttons share one handler, which tells players from balls by which shop
            // panel is active.
            BallConfirmButton.onClick.AddListener(OnConfirmButtonClicked);
            ConfirmCancelButton.onClick.RemoveAllListeners();
            ConfirmCancelButton.onClick.AddListener(OnCancelButtonClicked);
            BallConfirmCancelButton.onClick.RemoveAllListeners();
            BallConfirmCancelButton.onClick.AddListener(OnCancelButtonClicked);
            CoinsButton.onClick.RemoveAllListeners();
            CoinsButton.onClick.AddListener(OnCoinsButtonClicked);

            // set amount of coins and fans on screen
            FanAmount.text = "" + PlayerPrefs.GetInt(GameData.FansGlobal, 0);
            CoinAmount.text = "" + PlayerPrefs.GetInt(GameData.CoinsGlobal, 0);

            buyBallAmount = PlayerPrefs.GetInt(GameData.TotalBalls, 0);
            buyPlayerAmount = PlayerPrefs.GetInt(GameData.TotalPlayers, 0);

            worldMapScreen = FindObjectOfType<WorldMapScreen>();

            // start shop stuffs
            ArrowBackButton.interactable = false;
            Scrim.alpha = 0f;
            // With SetSpeedBased, DOTween reads 10 as degrees per second rather than seconds, so
            // one full -360 turn takes about 36 seconds; SetLoops(-1) repeats it forever.
            rays.transform.DORotate(new Vector3(0f, 0f, -360f), 10f, RotateMode.FastBeyond360).SetLoops(-1).SetEase(Ease.Linear).SetSpeedBased();
            LoadPlayersCardData(PlayersDataIndex);
            LoadBallsCardData(BallsDataIndex);
        }

        private void Update() 
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape is handled only while the Shop scene is active, so it does not trigger
                // while another loaded scene has focus.
                if (SceneManager.GetActiveScene().name == "Shop" && canPressBack)
                {
                    canPressBack = false;
                    OnBackButtonClicked();
                }
            }    
        }

        /// <summary>
        /// Runs on every StartShop signal, not just the first, so it can reopen the shop many
        /// times.
        /// </summary>
        [SimpleSignals.ListenTo(typeof(StartShop), SimpleSignals.ListenerType.Every)]
        public void OnStartShop()
        {
            // start background music (if from gameplay)
            if (PlayerPrefs.GetString(GameData.ShopEntranceScene, "") == "Gameplay")
            {
                GlobalContext.SignalManager.Invoke<PlayLoop>("music");
            }
            // start shop stuffs
            shopCamera.enabled = true;
            shopCanvas.SetActive(true);
            Scrim.alpha = 1f;
            // The 0.3 s delay plus the 0.5 s fade means Escape works about 0.8 s after the shop
            // opens, once the scrim is clear.
            Scrim.DOFade(0f, 0.5f).SetDelay(0.3f).OnComplete(() => { canPressBack = true; });

            // Labels and pages are reloaded because coins and fans may have changed since Start
            // ran.
            FanAmount.text = "" + PlayerPrefs.GetInt(GameData.FansGlobal, 0);
            CoinAmount.text = "" + PlayerPrefs.GetInt(GameData.CoinsGlobal, 0);
            LoadPlayersCardData(PlayersDataIndex);
            LoadBallsCardData(BallsDataIndex);
        }

        /// <summary>
        /// Hides the shop camera and canvas and makes the recorded entry scene active again; if
        /// ShopEntranceScene matches none of the three names, only the click sound plays and the
        /// shop stays visible.
        /// </summary>
        public void OnBackButtonClicked()
        {
            GlobalContext.SignalManager.Invoke<PlaySound>("ui2");

            // if shop entered from gameplay
            if (PlayerPrefs.GetString(GameData.ShopEntranceScene, "") == "Gameplay")
            {
                // GetSceneByName only finds scenes that are already loaded, so the entry scene
                // must still be loaded next to the shop.
                Scene gameplayScene = SceneManager.GetSceneByName("Gameplay");
                SceneManager.SetActiveScene(gameplayScene);
                shopCamera.enabled = false;
                shopCanvas.SetActive(false);
                GlobalContext.SignalManager.Invoke<BackFromShop>("Gameplay");
            }
            // if shop entered from world map
            else if (PlayerPrefs.GetString(GameData.ShopEntranceScene, "") == "GameMenus")
            {
                Scene gameMenusScene = SceneManager.GetSceneByName("GameMenus");
                SceneManager.SetActiveScene(gameMenusScene);
                shopCamera.enabled = false;
                shopCanvas.SetActive(false);
                if (worldMapScreen != null) worldMapScreen.gameObject.SetActive(true);
                GlobalContext.SignalManager.Invoke<BackFromShop>("GameMenus");
                // For the world map, input is turned off before StartMenus is signalled.
                GlobalContext.SignalManager.Invoke<SetInputEnabled>(false);
                GlobalContext.SignalManager.Invoke<StartMenus>();
            }
            // if shop entered from main menu
            else if (PlayerPrefs.GetString(GameData.ShopEntranceScene, "") == "MainMenu")
            {
                Scene mainMenuScene = SceneManager.GetSceneByName("MainMenu");
                SceneManager.SetActiveScene(mainMenuScene);
                shopCamera.enabled = false;
                shopCanvas.SetActive(false);
                GlobalContext.SignalManager.Invoke<BackFromShop>("MainMenu");
            }
        }

        /// <summary>
        /// Closes both dialogs without checking which shop is active; the clicked-card fields keep
        /// their values until the next click.
        /// </summary>
        public void OnCancelButtonClicked()
        {
            PlayerConfirmDialog.SetActive(false);
            BallConfirmDialog.SetActive(false);
            GlobalContext.SignalManager.Invoke<PlaySound>("ui2");
        }

        public void OnConfirmButtonClicked()
        {
            // Only the active shop panel decides which remembered card is bought, so a panel
            // switch between click and confirm changes what is charged.
            if (PlayersShop.activeSelf)
            {
                int coins = PlayerPrefs.GetInt(GameData.CoinsGlobal, 0);
                // Coins are checked again here because the balance may have dropped since the
                // dialog opened; if there are not enough, nothing is bought and only the closing
                // sound plays.
                if (coins >= ClickedCardPlayerData.Price)
                {
                    // For example, 500 coins and a price of 300 stores 200, and the label is then
                    // refreshed from the stored value.
                    PlayerPrefs.SetInt(GameData.CoinsGlobal, coins - ClickedCardPlayerData.Price);
                    CoinAmount.text = "" + PlayerPrefs.GetInt(GameData.CoinsGlobal, 0);
                    PlayerPrefs.SetString(ClickedCardPlayerData.Owned, "owned");
                    PlayerConfirmDialog.SetActive(false);

                    // The current PlayerInUse index (default 0) is read before it is overwritten
                    // below, so the old player's InUse flag is cleared and not the new one's.
                    PlayerPrefs.SetString(PlayersData[PlayerPrefs.GetInt(GameData.PlayerInUse, 0)].InUse, "no");
                    PlayerPrefs.SetString(ClickedCardPlayerData.InUse, "yes");
                    PlayerPrefs.SetInt(GameData.PlayerInUse, ClickedCardDataIndex);
                    // A purchase also equips the player at once: skin and coin multiplier are
                    // copied into their global keys.
                    PlayerPrefs.SetString(GameData.PlayerSkinInUse, ClickedCardPlayerData.PlayerSkin);
                    PlayerPrefs.SetInt(GameData.PlayerCoinMultiplier, ClickedCardPlayerData.Multiplier);

                    Reporter.TimedMessage("You have bought a new player!", 50);
                    socialDialog.SetMessage("I just bought " + ClickedCardPlayerData.name + "!");
                    socialDialog.gameObject.SetActive(true);
                    // Reloading the current page lets the cards show the new owned and in-use
                    // state.
                    LoadPlayersCardData(PlayersDataIndex);
                    
                    buyPlayerAmount++;
                    PlayerPrefs.SetInt(GameData.TotalPlayers, buyPlayerAmount);
                }
            }
            else if (BallsShop.activeSelf)
            {
                int coins = PlayerPrefs.GetInt(GameData.CoinsGlobal, 0);
                if (coins >= ClickedCardBallData.Price)
                {
                    GlobalContext.SignalManager.Invoke<PlaySound>("ui1");
                    PlayerPrefs.SetInt(GameData.CoinsGlobal, coins - ClickedCardBallData.Price);
                    CoinAmount.text = "" + PlayerPrefs.GetInt(GameData.CoinsGlobal, 0);
                    PlayerPrefs.SetString(ClickedCardBallData.Owned, "owned");
                    BallConfirmDialog.SetActive(false);

                    // Same order as for players: the previous BallInUse entry is cleared before
                    // the new index is stored.
                    PlayerPrefs.SetString(BallsData[PlayerPrefs.GetInt(GameData.BallInUse, 0)].InUse, "no");
                    PlayerPrefs.SetString(ClickedCardBallData.InUse, "yes");
                    PlayerPrefs.SetInt(GameData.BallInUse, ClickedBallCardDataIndex);
                    // The skin key holds the ball data object's name, not a sprite; the trail
                    // index is stored first, and SetTrail is signalled only after that.
                    PlayerPrefs.SetString(GameData.BallSkinInUse, ClickedCardBallData.name);
                    PlayerPrefs.SetInt(GameData.BallTrail, ClickedCardBallData.TrailIndex);
                    GlobalContext.SignalManager.Invoke<SetTrail>(this);
                    PlayerPrefs.SetInt(GameData.BallCoinMultiplier, ClickedCardBallData.Multiplier);

                    Reporter.TimedMessage("You have bought a new ball!", 50);
                    LoadBallsCardData(BallsDataIndex);

                    buyBallAmount++;
                    PlayerPrefs.SetInt(GameData.TotalBalls, buyBallAmount);
                }
            }
            // Plays after every confirm press, including when coins were short or neither shop was
            // active.
            GlobalContext.SignalManager.Invoke<PlaySound>("caching");
        }

        /// <summary>
        /// Picks one of three outcomes for a ball card; a ComingSoon ball does nothing, and a ball
        /// that is buyable in principle but costs more than the balance also does nothing beyond
        /// being remembered.
        /// </summary>
        public void BallCardClicked(BallData ballData, Vector2 CardPos, int dataIndex)
        {
            if (!ballData.ComingSoon)
            {
                ClickedCardBallData = ballData; 
                ClickedBallCardDataIndex = dataIndex;

                // A locked ball counts as still locked until its Unlocked key holds "unlocked";
                // the dialog then shows the objective text instead of a price.
                if (ballData.Locked && PlayerPrefs.GetString(ballData.Unlocked, "") != "unlocked")
                {
                    GlobalContext.SignalManager.Invoke<PlaySound>("ui1");
                    BallConfirmDialog.SetActive(true);
                    ConfirmBall.sprite = ballData.Ball;
                    // Alpha 128 of 255 draws the locked ball at about half opacity.
                    ConfirmBall.color = new Color32(255, 255, 255, 128);
                    BallConfirmCard.GetComponent<RectTransform>().anchoredPosition = CardPos;
                    BallConfirmText.gameObject.SetActive(true);
                    BallConfirmText.text = ballData.ObjectiveDesription;
                    BallConfirmLock.SetActive(true);
                    BallConfirmPrice.gameObject.SetActive(false);
                    // With the confirm button hidden, the cancel button is moved to x 0 so it sits
                    // alone in the centre.
                    BallConfirmButton.gameObject.SetActive(false);
                    BallConfirmCancelButton.gameObject.SetActive(true);
                    RectTransform cancelButtonRect = BallConfirmCancelButton.gameObject.GetComponent<RectTransform>();
                    cancelButtonRect.anchoredPosition = new Vector2(0, cancelButtonRect.anchoredPosition.y); 
                    if (ballData.New) BallConfirmNew.SetActive(true); // set new tag
                    else BallConfirmNew.SetActive(false);
                }
                else if ((((ballData.Locked && PlayerPrefs.GetString(ballData.Unlocked, "") == "unlocked") && (PlayerPrefs.GetString(ballData.Owned, "") != "owned")) 
                || (!ballData.Locked && (PlayerPrefs.GetString(ballData.Owned, "") != "owned") && ballData.name != "BallData1")) && (PlayerPrefs.GetInt(GameData.CoinsGlobal, 0) >= ballData.Price)) // if not unlocked and owned, player has enough coins and isnt the default character -> player can buy it
                {
                    GlobalContext.SignalManager.Invoke<PlaySound>("ui1");
                    BallConfirmDialog.SetActive(true);
                    ConfirmBall.sprite = ballData.Ball;
                    ConfirmBall.color = new Color32(255, 255, 255, 255);
                    BallConfirmCard.GetComponent<RectTransform>().anchoredPosition = CardPos;
                    BallConfirmText.gameObject.SetActive(true);
                    BallConfirmText.text = "Buy this item?";
                    BallConfirmLock.SetActive(false);
                    BallConfirmPrice.gameObject.SetActive(true);
                    BallConfirmPrice.text = "" + ballData.Price;
                    BallConfirmButton.gameObject.SetActive(true);
                    BallConfirmCancelButton.gameObject.SetActive(true);
                    RectTransform cancelButtonRect = BallConfirmCancelButton.gameObject.GetComponent<RectTransform>();
                    // Moves cancel left to x -119.4 so it sits beside the visible confirm button;
                    // the locked branch puts it back at 0.
                    cancelButtonRect.anchoredPosition = new Vector2(-119.4f, cancelButtonRect.anchoredPosition.y); 
                    if (ballData.New) BallConfirmNew.SetActive(true); // set new tag
                    else BallConfirmNew.SetActive(false);
                }
                else if (PlayerPrefs.GetString(ballData.Owned, "") == "owned" || ballData.name == "BallData1")
                {
                    GlobalContext.SignalManager.Invoke<PlaySound>("ui3");
                    PlayerPrefs.SetString(BallsData[PlayerPrefs.GetInt(GameData.BallInUse, 0)].InUse, "no");
                    PlayerPrefs.SetString(ballData.InUse, "yes");
                    PlayerPrefs.SetInt(GameData.BallInUse, dataIndex);
                    PlayerPrefs.SetString(GameData.BallSkinInUse, ballData.name);
                    // ClickedCardBallData was set to ballData above, so this is the same ball's
                    // trail index.
                    PlayerPrefs.SetInt(GameData.BallTrail, ClickedCardBallData.TrailIndex);
                    GlobalContext.SignalManager.Invoke<SetTrail>(this);
                    PlayerPrefs.SetInt(GameData.BallCoinMultiplier, ballData.Multiplier);
                    LoadBallsCardData(BallsDataIndex);
                }
            }
        }

        /// <summary>
        /// Same three-way choice as BallCardClicked, but for players, using the separate player
        /// dialog widgets and Name "NORM" as the free entry.
        /// </summary>
        public void PlayerCardClicked(PlayerData playerData, Vector2 CardPos, int dataIndex) 
        {
            if (!playerData.ComingSoon)
            {
                ClickedCardPlayerData = playerData; 
                ClickedCardDataIndex = dataIndex;

                // The dialog card is placed at the clicked card's anchored position, so the dialog
                // opens over that card.
                if (playerData.Locked && PlayerPrefs.GetString(playerData.Unlocked, "") != "unlocked")
                {
                    GlobalContext.SignalManager.Invoke<PlaySound>("ui1");
                    PlayerConfirmDialog.SetActive(true);
                    ConfirmPlayer.sprite = playerData.Player;
                    ConfirmPlayer.color = new Color32(255, 255, 255, 128);
                    ConfirmCard.GetComponent<RectTransform>().anchoredPosition = CardPos;
                    ConfirmText.gameObject.SetActive(true);
                    ConfirmText.text = playerData.ObjectiveDesription;
                    ConfirmLock.SetActive(true);
                    ConfirmPrice.gameObject.SetActive(false);
                    ConfirmButton.gameObject.SetActive(false);
                    ConfirmCancelButton.gameObject.SetActive(true);
                    RectTransform cancelButtonRect = ConfirmCancelButton.gameObject.GetComponent<RectTransform>();
                    cancelButtonRect.anchoredPosition = new Vector2(0, cancelButtonRect.anchoredPosition.y); 
                    if (playerData.New) ConfirmNew.SetActive(true); // set new tag
                    else ConfirmNew.SetActive(false);
                }
                else if ((((playerData.Locked && PlayerPrefs.GetString(playerData.Unlocked, "") == "unlocked") && (PlayerPrefs.GetString(playerData.Owned, "") != "owned")) 
                || (!playerData.Locked && (PlayerPrefs.GetString(playerData.Owned, "") != "owned") && playerData.Name != "NORM")) && (PlayerPrefs.GetInt(GameData.CoinsGlobal, 0) >= playerData.Price)) // if not unlocked and owned, player has enough coins and isnt the default character -> player can buy it
                {
                    GlobalContext.SignalManager.Invoke<PlaySound>("ui1");
                    PlayerConfirmDialog.SetActive(true);
                    ConfirmPlayer.sprite = playerData.Player;
                    ConfirmPlayer.color = new Color32(255, 255, 255, 255);
                    ConfirmCard.GetComponent<RectTransform>().anchoredPosition = CardPos;
                    ConfirmText.gameObject.SetActive(true);
                    ConfirmText.text = "Buy this item?";
                    ConfirmLock.SetActive(false);
                    ConfirmPrice.gameObject.SetActive(true);
                    ConfirmPrice.text = "" + playerData.Price;
                    ConfirmButton.gameObject.SetActive(true);
                    ConfirmCancelButton.gameObject.SetActive(true);
                    RectTransform cancelButtonRect = ConfirmCancelButton.gameObject.GetComponent<RectTransform>();
                    cancelButtonRect.anchoredPosition = new Vector2(-119.4f, cancelButtonRect.anchoredPosition.y); 
                    if (playerData.New) ConfirmNew.SetActive(true); // set new tag
                    else ConfirmNew.SetActive(false);
                }
                else if (PlayerPrefs.GetString(playerData.Owned, "") == "owned" || playerData.Name == "NORM")
                {
                    GlobalContext.SignalManager.Invoke<PlaySound>("ui3");
                    PlayerPrefs.SetString(PlayersData[PlayerPrefs.GetInt(GameData.PlayerInUse, 0)].InUse, "no");
                    PlayerPrefs.SetString(playerData.InUse, "yes");
                    PlayerPrefs.SetInt(GameData.PlayerInUse, dataIndex);
                    PlayerPrefs.SetInt(GameData.PlayerCoinMultiplier, playerData.Multiplier);
                    PlayerPrefs.SetString(GameData.PlayerSkinInUse, playerData.PlayerSkin);
                    LoadPlayersCardData(PlayersDataIndex);
                }
            }
        }

        /// <summary>
        /// Falls back to index 0 when no ball has been chosen yet; a stored index past the end of
        /// BallsData would throw.
        /// </summary>
        public Sprite GetSelectedBallSkin()
        {
            return BallsData[PlayerPrefs.GetInt(GameData.BallInUse, 0)].BallSkin;
        }

        /// <summary>
        /// Steps back one page in whichever shop is active; the page size is the literal 6 or 12,
        /// not the card array length.
        /// </summary>
        private void OnArrowBackClicked()
        {
            GlobalContext.SignalManager.Invoke<PlaySound>("ui1");
            if (PlayersShop.activeSelf)
            {
                // For example, at index 12, going back gives 6; since 6 - 6 is not below 0, back
                // stays enabled, and only reaching 0 disables it.
                if (PlayersDataIndex - 6 >= 0)
                {
                    PlayersDataIndex -= 6;
                    LoadPlayersCardData(PlayersDataIndex);
                    // Going back always leaves a later page, so the more arrow is turned on again.
                    if (PlayersDataIndex - 6 < 0) ArrowBackButton.interactable = false;
                    if (ArrowMoreButton.interactable == false) ArrowMoreButton.interactable = true;
                }
            }
            else if (BallsShop.activeSelf)
            {
                if (BallsDataIndex - 12 >= 0)
                {
                    BallsDataIndex -= 12;
                    LoadBallsCardData(BallsDataIndex);
                    if (BallsDataIndex - 12 < 0) ArrowBackButton.interactable = false;
                    if (ArrowMoreButton.interactable == false) ArrowMoreButton.interactable = true;
                }
            }
            else if (CoinShop.activeSelf)
            {
                // The coin shop has exactly two fixed pages of three cards, so going back always
                // shows the first one.
                CoinCards[0].SetActive(true);
                CoinCards[1].SetActive(true);
                CoinCards[2].SetActive(true);
                CoinCards[3].SetActive(false);
                CoinCards[4].SetActive(false);
                CoinCards[5].SetActive(false);
                ArrowBackButton.interactable = false;
                ArrowMoreButton.interactable = true;
            }
        }

        /// <summary>
        /// Steps forward while another page start lies inside the data; the last page may be partly
        /// empty.
        /// </summary>
        private void OnArrowMoreClicked()
        {
            GlobalContext.SignalManager.Invoke<PlaySound>("ui1");
            if (PlayersShop.activeSelf)
            {
                // For example, with 14 players: 0 goes to 6 (6 + 6 = 12 < 14, so more stays on),
                // then 6 goes to 12 (18 >= 14, so more is disabled).
                if (PlayersDataIndex + 6 < PlayersData.Length)
                {
                    PlayersDataIndex += 6;
                    LoadPlayersCardData(PlayersDataIndex);
                    if (PlayersDataIndex + 6 >= PlayersData.Length) ArrowMoreButton.interactable = false;
                    if (ArrowBackButton.interactable == false) ArrowBackButton.interactable = true;
                }
            }
            else if (BallsShop.activeSelf)
            {
                if (BallsDataIndex + 12 < BallsData.Length)
                {
                    BallsDataIndex += 12;
                    LoadBallsCardData(BallsDataIndex);
                    if (BallsDataIndex + 12 >= BallsData.Length) ArrowMoreButton.interactable = false;
                    if (ArrowBackButton.interactable == false) ArrowBackButton.interactable = true;
                }
            }
            else if (CoinShop.activeSelf)
            {
                // Shows the second coin page; there is no third, so more is disabled.
                CoinCards[0].SetActive(false);
                CoinCards[1].SetActive(false);
                CoinCards[2].SetActive(false);
                CoinCards[3].SetActive(true);
                CoinCards[4].SetActive(true);
                CoinCards[5].SetActive(true);
                ArrowBackButton.interactable = true;
                ArrowMoreButton.interactable = false;
            }
        }

        /// <summary>
        /// Does nothing if the ball shop is already showing; otherwise it switches panels, brings
        /// back the coins tab, and reloads the remembered page.
        /// </summary>
        private void OnBallsButtonClicked()
        {
            if (!BallsShop.activeSelf)
            {
                GlobalContext.SignalManager.Invoke<PlaySound>("ui1");
                CoinsButton.gameObject.SetActive(true);
                CoinsButtonGraphics.SetActive(true);
                PlayersShop.SetActive(false);
                CoinShop.SetActive(false);
                BallsShop.SetActive(true);
                RectTransform ballsButtonRect = BallsButton.GetComponent<RectTransform>();
                // The selected tab sits at y 0 and the other drops to -30, which marks the active
                // tab by height.
                ballsButtonRect.anchoredPosition = new Vector2(ballsButtonRect.anchoredPosition.x, 0);
                RectTransform playersButtonRect = PlayersButton.GetComponent<RectTransform>();
                playersButtonRect.anchoredPosition = new Vector2(playersButtonRect.anchoredPosition.x, -30f);
                LoadBallsCardData(BallsDataIndex);
                // Both arrows are recomputed from BallsDataIndex because the previous panel may
                // have left them in another state.
                if (BallsDataIndex - 12 < 0) ArrowBackButton.interactable = false;
                else ArrowBackButton.interactable = true;
                if (BallsDataIndex + 12 >= BallsData.Length)ArrowMoreButton.interactable = false;
                else ArrowMoreButton.interactable = true;
            }
        }

        /// <summary>
        /// Mirror of OnBallsButtonClicked for the player shop, with a page step of 6.
        /// </summary>
        private void OnPlayersButtonClicked()
        {
            if (!PlayersShop.activeSelf)
            {
                GlobalContext.SignalManager.Invoke<PlaySound>("ui1");
                CoinsButton.gameObject.SetActive(true);
                CoinsButtonGraphics.SetActive(true);
                PlayersShop.SetActive(true);
                BallsShop.SetActive(false);
                CoinShop.SetActive(false);
                RectTransform ballsButtonRect = BallsButton.GetComponent<RectTransform>();
                ballsButtonRect.anchoredPosition = new Vector2(ballsButtonRect.anchoredPosition.x, -30f);
                RectTransform playersButtonRect = PlayersButton.GetComponent<RectTransform>();
                playersButtonRect.anchoredPosition = new Vector2(playersButtonRect.anchoredPosition.x, 0);
                LoadPlayersCardData(PlayersDataIndex);
                if (PlayersDataIndex - 6 < 0) ArrowBackButton.interactable = false;
                else ArrowBackButton.interactable = true;
                if (PlayersDataIndex + 6 >= PlayersData.Length) ArrowMoreButton.interactable = false;
                else ArrowMoreButton.interactable = true;
            }
        }

        /// <summary>
        /// Runs even if the coin shop is already open, so it always resets to the first coin page.
        /// </summary>
        private void OnCoinsButtonClicked()
        {
            GlobalContext.SignalManager.Invoke<PlaySound>("ui1");
            // The coins tab is hidden while its shop is open and shown again by either of the
            // other tab buttons.
            CoinsButton.gameObject.SetActive(false);
            CoinsButtonGraphics.SetActive(false);
            CoinShop.SetActive(true);
            PlayersShop.SetActive(false);
            BallsShop.SetActive(false);
            RectTransform ballsButtonRect = BallsButton.GetComponent<RectTransform>();
            // Both tabs snap to -15 and then tween to -30 over 0.3 s; the snapping flag makes the
            // tween use whole-pixel positions.
            ballsButtonRect.anchoredPosition = new Vector2(ballsButtonRect.anchoredPosition.x, -15f);
            ballsButtonRect.DOAnchorPosY(-30f, 0.3f, true);
            RectTransform playersButtonRect = PlayersButton.GetComponent<RectTransform>();
            playersButtonRect.anchoredPosition = new Vector2(playersButtonRect.anchoredPosition.x, -15f);
            playersButtonRect.DOAnchorPosY(-30f, 0.3f, true);
            CoinCards[0].SetActive(true);
            CoinCards[1].SetActive(true);
            CoinCards[2].SetActive(true);
            CoinCards[3].SetActive(false);
            CoinCards[4].SetActive(false);
            CoinCards[5].SetActive(false);
            ArrowBackButton.interactable = false;
            ArrowMoreButton.interactable = true;
        }

        /// <summary>
        /// Fills card slots in order starting at data index start and hides any slots left over, so
        /// a short last page shows no stale cards.
        /// </summary>
        private void LoadPlayersCardData(int start)
        {
            int cards = PlayerCards.Length;
            int lastLoadedCard = 0;

            // Stops at whichever runs out first, data or slots; for example, start 12 with 14
            // players and 6 slots fills slots 0 and 1 with entries 12 and 13.
            for (int i = start; i < PlayersData.Length && lastLoadedCard < cards; lastLoadedCard++, i++)
            {
                PlayerCards[lastLoadedCard].SetActive(true);
                // Populate receives the absolute data index i, not the slot number.
                PlayerCards[lastLoadedCard].GetComponent<PlayerCardController>().Populate(PlayersData[i], i);
            }

            // Continues from the first unused slot; if start is at or past the end of the data,
            // every slot is hidden.
            for (; lastLoadedCard < PlayerCards.Length; lastLoadedCard++)
            {
                PlayerCards[lastLoadedCard].SetActive(false);
            }
        }

        /// <summary>
        /// Ball counterpart of LoadPlayersCardData, using BallCards slots and BallCardController.
        /// </summary>
        private void LoadBallsCardData(int start)
        {
            int cards = BallCards.Length;
            int lastLoadedCard = 0;

            for (int i = start; i < BallsData.Length && lastLoadedCard < cards; lastLoadedCard++, i++)
            {
                BallCards[lastLoadedCard].SetActive(true);
                // Each slot must carry a BallCardController, or GetComponent returns null and
                // Populate throws.
                BallCards[lastLoadedCard].GetComponent<BallCardController>().Populate(BallsData[i], i);
            }

            for (; lastLoadedCard < BallCards.Length; lastLoadedCard++)
            {
                BallCards[lastLoadedCard].SetActive(false);
            }
        }
    }
}
