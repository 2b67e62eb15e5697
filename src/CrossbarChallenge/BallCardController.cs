/*
 * Shows one shop card for a ball and forwards clicks on it to the scene's ShopManager. Populate
 * picks exactly one of four display states from the BallData flags and saved PlayerPrefs strings:
 * coming soon, still locked, available to buy, or owned. Each state sets the visibility of every
 * badge, label and overlay, so a card can be repopulated with other data without leftover visuals.
 * Start must run before a click can be handled, because it wires the button and looks up the
 * ShopManager.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace CrossbarChallenge
{
    public class BallCardController : MonoBehaviour
    {
        public Button ballCardButton;
        public TextMeshProUGUI Price;
        public TextMeshProUGUI Coming;
        public TextMeshProUGUI Multiplier;
        public Image Ball;
        public Image New;
        public Image Status;
        public Sprite own;
        public Sprite use;
        public Image Frame;
        public Image Lock;
        public Image CoinBadge;
        ShopManager shopManager;
        /// <summary>
        /// Set by Populate and sent back to ShopManager on click; dataIndex is also compared with
        /// the saved in-use ball index.
        /// </summary>
        BallData currentBallData;
        int dataIndex;

        // Use this for initialization
        void Start()
        {
            // Clearing existing listeners first means a click calls OnCardClicked once, even if
            // listeners were attached in the inspector.
            ballCardButton.onClick.RemoveAllListeners();
            ballCardButton.onClick.AddListener(OnCardClicked);
            // An active object tagged ShopManager with that component must exist when the card
            // starts, or this line throws.
            shopManager = GameObject.FindGameObjectWithTag("ShopManager").GetComponent<ShopManager>();
        }

        void OnCardClicked()
        {
            // The card's anchored position is passed along with whatever data and index Populate
            // last stored.
            Vector2 anchor = ballCardButton.gameObject.GetComponent<RectTransform>().anchoredPosition;
            shopManager.BallCardClicked(currentBallData, anchor, dataIndex);
        }
        public void Populate(BallData ballData, int index)
        {
            currentBallData = ballData;
            dataIndex = index;
            // Coming-soon takes priority over every other flag: the ball is drawn nearly black,
            // the price label reads SOON, and all badges, the lock and the frame are hidden.
            if (ballData.ComingSoon == true)
            {
                Ball.sprite = ballData.Ball;
                Coming.gameObject.SetActive(true);
                Price.gameObject.SetActive(true);
                Price.color = new Color32(60, 16, 0, 255);
                Price.text = "SOON";
                Ball.GetComponent<Image>().color = new Color32(9, 9, 9, 255);
                Multiplier.gameObject.SetActive(false);
                CoinBadge.gameObject.SetActive(false);
                New.gameObject.SetActive(false);
                Status.gameObject.SetActive(false);
                Frame.gameObject.SetActive(false);
                Lock.gameObject.SetActive(false);

            }
            else if ((ballData.Locked == true && 
                PlayerPrefs.GetString(ballData.Unlocked, string.Empty) != "unlocked") ) // Previously locked
            {
                // Locked state: the ball is locked and its Unlocked key does not hold "unlocked".
                // A missing key reads as empty, so it counts as locked. The ball is drawn at half
                // alpha under the lock, with no price.
                Ball.sprite = ballData.Ball;
                Coming.gameObject.SetActive(false);
                Price.gameObject.SetActive(false);
                Ball.GetComponent<Image>().color = new Color32(255, 255, 255, 128);
                // The coin badge and label appear only for a positive multiplier, e.g. Multiplier
                // 2 shows "X2"; zero hides both.
                if (ballData.Multiplier > 0)
                {
                    CoinBadge.gameObject.SetActive(true);
                    Multiplier.gameObject.SetActive(true);
                    Multiplier.text = "X" + ballData.Multiplier;
                } else
                {
                    CoinBadge.gameObject.SetActive(false);
                    Multiplier.gameObject.SetActive(false);
                }
                if (ballData.New == true)
                {
                    New.gameObject.SetActive(true);
                } else
                {
                    New.gameObject.SetActive(false);
                }
               
                Status.gameObject.SetActive(false);
                Frame.gameObject.SetActive(false);
                Lock.gameObject.SetActive(true);
            } else if ((ballData.Locked == true && 
                PlayerPrefs.GetString(ballData.Unlocked, string.Empty) == "unlocked" && 
                PlayerPrefs.GetString(ballData.Owned) != "owned")
                || (ballData.Locked == false &&
                PlayerPrefs.GetString(ballData.Owned, string.Empty) != "owned" && ballData.name != "BallData1") ) // Previously locked and unlocked not owned now
            {
                // Buyable state: a locked ball whose key says unlocked but which is not owned, or
                // a normally unlocked ball not yet owned. The asset named BallData1 is excluded
                // here and handled as owned below.
                Ball.sprite = ballData.Ball;
                Coming.gameObject.SetActive(false);
                Price.gameObject.SetActive(true);
                Price.text = "" + ballData.Price;
                // Affordability uses the saved global coin total: with 300 coins and price 250 the
                // text gets the first colour, with 200 coins the grey one; equal amounts count as
                // affordable.
                if (PlayerPrefs.GetInt(GameData.CoinsGlobal, 0) >= ballData.Price)
                {
                    Price.color = new Color32(60, 16, 0, 255);
                } else
                {
                    Price.color = new Color32(109, 109, 109, 255);
                }
                Ball.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                if (ballData.Multiplier > 0)
                {
                    CoinBadge.gameObject.SetActive(true);
                    Multiplier.gameObject.SetActive(true);
                    Multiplier.text = "X" + ballData.Multiplier;
                }
                else
                {
                    CoinBadge.gameObject.SetActive(false);
                    Multiplier.gameObject.SetActive(false);
                }
                if (ballData.New == true)
                {
                    New.gameObject.SetActive(true);
                } else
                {
                    New.gameObject.SetActive(false);
                }
                
                Status.gameObject.SetActive(false);
                Frame.gameObject.SetActive(false);
                Lock.gameObject.SetActive(false);
            }
            else if (PlayerPrefs.GetString(ballData.Owned, string.Empty) == "owned" || ballData.name == "BallData1")
            {
                // Owned state: the Owned key holds "owned", or the asset is named BallData1, which
                // needs no saved key.
                Ball.sprite = ballData.Ball;
                Coming.gameObject.SetActive(false);
                Price.gameObject.SetActive(false);
                Ball.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                if (ballData.Multiplier > 0)
                {
                    CoinBadge.gameObject.SetActive(true);
                    Multiplier.gameObject.SetActive(true);
                    Multiplier.text = "X" + ballData.Multiplier;
                }
                else
                {
                    CoinBadge.gameObject.SetActive(false);
                    Multiplier.gameObject.SetActive(false);
                }
                if (ballData.New == true)
                {
                    New.gameObject.SetActive(true);
                }
                else
                {
                    New.gameObject.SetActive(false);
                }
                // The in-use index defaults to 0, so with nothing saved the card populated with
                // index 0 shows the use sprite and frame; other owned cards show the own sprite
                // without a frame.
                if (PlayerPrefs.GetInt(GameData.BallInUse, 0) == dataIndex)
                {
                    Status.gameObject.SetActive(true);
                    Status.sprite = use;
                    Frame.gameObject.SetActive(true);
                } else
                {
                    Status.gameObject.SetActive(true);
                    Status.sprite = own;
                    Frame.gameObject.SetActive(false);
                }
                Lock.gameObject.SetActive(false);
            }
        }
    }
}
