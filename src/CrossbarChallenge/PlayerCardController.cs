/*
 * Fills one shop card for a playable character from its PlayerData and the values saved in
 * PlayerPrefs, and forwards clicks on the card to the scene's ShopManager. Start wires the button
 * and finds the ShopManager by tag. Populate stores the data and an index and picks one of five
 * display states from ComingSoon, Locked, the strings stored under the Owned and Unlocked keys,
 * and the NORM name. Each state switches the child widgets on or off and sets their text and
 * tints. A click hands the same data and index back to ShopManager, together with a position
 * computed from the button and the card.
 */
namespace CrossbarChallenge
{
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class PlayerCardController : MonoBehaviour
    {
        public Button playerCardButton;
        public TextMeshProUGUI Name;
        public TextMeshProUGUI Price;
        public TextMeshProUGUI Coming;
        public TextMeshProUGUI Multiplier;
        public TextMeshProUGUI Description;

        public Image Player;

        public Image New;
        public Image Status;
        /// <summary>
        /// The two sprites swapped into Status for an owned card: use marks the card whose index
        /// matches the stored PlayerInUse, and own marks every other owned card.
        /// </summary>
        public Sprite own;
        public Sprite use;

        public Image Frame;
        public Image Lock;
        public Image CoinBadge;

        /// <summary>
        /// Found once in Start by the "ShopManager" tag; OnCardClicked relies on it, so the scene
        /// needs an object with that tag that carries a ShopManager component.
        /// </summary>
        ShopManager shopManager;

        PlayerData currentPlayerData;
        /// <summary>
        /// Index given to Populate; it is compared with the stored PlayerInUse value to mark the
        /// selected player, and it is passed back to ShopManager on click.
        /// </summary>
        private int dataIndex;

        private void Start()
        {   // card clicked
            // Removing existing listeners first means a click runs only OnCardClicked, including
            // when listeners were already attached to the button.
            playerCardButton.onClick.RemoveAllListeners();
            playerCardButton.onClick.AddListener(() => OnCardClicked());
            shopManager = GameObject.FindGameObjectWithTag("ShopManager").GetComponent<ShopManager>();
        }

        // open buy/unuse panel
        void OnCardClicked()
        {
            // The button's anchored position plus the card's own gives the point sent to
            // ShopManager, e.g. a button at (0, -40) on a card at (300, 120) gives (300, 80).
            Vector2 pos = playerCardButton.gameObject.GetComponent<RectTransform>().anchoredPosition;
            pos = pos + gameObject.GetComponent<RectTransform>().anchoredPosition;
            shopManager.PlayerCardClicked(currentPlayerData, pos, dataIndex);
        }

        // assign data
        public void Populate(PlayerData playerData, int index)
        {   // populate data
            // Stored before any branch, so a later click reports this data and index even for a
            // coming-soon card.
            currentPlayerData = playerData;
            dataIndex = index;
            // if not coming soon
            if (playerData.ComingSoon == false)
            {
                // not coming soon
                // not a locked player, not owned, can buy

                if (playerData.Locked == false && PlayerPrefs.GetString(playerData.Owned, string.Empty) != "owned" && playerData.Name != "NORM")
                {   // populate data
                    // Buyable state: the player is not locked, the string under its Owned key is
                    // not "owned", and the name is not NORM. NORM is treated as owned without any
                    // saved entry.
                    Player.sprite = playerData.Player;
                    Coming.gameObject.SetActive(false);
                    Price.gameObject.SetActive(true);
                    // Concatenating with an empty string turns the numeric price into text.
                    Price.text = string.Empty + playerData.Price;
                    
                    // The price colour shows affordability. With 500 stored coins, a price of 300
                    // is drawn dark brown and a price of 600 grey; a missing coins key reads as 0,
                    // so any positive price is grey.
                    if (PlayerPrefs.GetInt(GameData.CoinsGlobal, 0) >= playerData.Price)
                    {
                        Price.color = new Color32(60, 16, 0, 255);
                    }
                    else
                    {
                        Price.color = new Color32(109, 109, 109, 255);
                    }

                    // Every state sets the tint, so the half-transparent look of the locked state
                    // or the near-black look of coming soon does not carry over when this card is
                    // populated again.
                    Player.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                    Name.gameObject.SetActive(true);
                    Name.text = playerData.Name;
                    Description.gameObject.SetActive(true);
                    Description.text = playerData.Description;

                    // the normal player will not have a badge related multiplier
                    if (playerData.Multiplier > 0)
                    {
                        CoinBadge.gameObject.SetActive(true);
                        Multiplier.gameObject.SetActive(true);
                        // A multiplier of 2 shows "X2"; zero or a negative value hides both the
                        // text and the coin badge.
                        Multiplier.text = "X" + playerData.Multiplier;
                    }
                    else
                    {
                        CoinBadge.gameObject.SetActive(false);
                        Multiplier.gameObject.SetActive(false);
                    }

                    // are you new to the party
                    if (playerData.New)
                    {
                        New.gameObject.SetActive(true);
                    }
                    else
                    {
                        New.gameObject.SetActive(false);
                    }

                    // static data
                    Status.gameObject.SetActive(false);
                    // Frame appears only in the owned-and-in-use state, and Lock only in the
                    // not-yet-unlocked state.
                    Frame.gameObject.SetActive(false);
                    Lock.gameObject.SetActive(false);
                }
                else if ((playerData.Locked == false && (PlayerPrefs.GetString(playerData.Owned, string.Empty) == "owned" || playerData.Name == "NORM"))
                    || (playerData.Locked == true && PlayerPrefs.GetString(playerData.Unlocked, string.Empty) == "unlocked" && PlayerPrefs.GetString(playerData.Owned, string.Empty) == "owned"))
                {   // player owned or is normal player
                    // Owned state: reached for an unlocked-by-default player that is owned or
                    // named NORM, and for a locked player whose Unlocked key holds "unlocked" and
                    // whose Owned key holds "owned". The price is hidden because nothing is left
                    // to buy.
                    Player.sprite = playerData.Player;
                    Coming.gameObject.SetActive(false);
                    Price.gameObject.SetActive(false);
                    Player.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                    Name.gameObject.SetActive(true);
                    Name.text = playerData.Name;
                    Description.gameObject.SetActive(true);
                    Description.text = playerData.Description;
                    if (playerData.Multiplier > 0)
                    {
                        CoinBadge.gameObject.SetActive(true);
                        Multiplier.gameObject.SetActive(true);
                        Multiplier.text = "X" + playerData.Multiplier;
                    }
                    else
                    {
                        CoinBadge.gameObject.SetActive(false);
                        Multiplier.gameObject.SetActive(false);
                    }

                    if (playerData.New)
                    {
                        New.gameObject.SetActive(true);
                    }
                    else
                    {
                        New.gameObject.SetActive(false);
                    }

                    // player is owned, change status to set or "in use"
                    if (PlayerPrefs.GetInt(GameData.PlayerInUse, 0) == dataIndex)
                    {
                        // A missing PlayerInUse key reads as 0, so the card with index 0 shows as
                        // in use when nothing has been saved yet. The selected card gets the use
                        // sprite and the frame.
                        Status.gameObject.SetActive(true);
                        Status.sprite = use;
                        Frame.gameObject.SetActive(true);
                    }
                    else
                    {
                        Status.gameObject.SetActive(true);
                        Status.sprite = own;
                        Frame.gameObject.SetActive(false);
                    }

                    Lock.gameObject.SetActive(false);
                }
                // is a locked player, unlocked data 
                else if (playerData.Locked == true && PlayerPrefs.GetString(playerData.Unlocked, string.Empty) == "unlocked" && PlayerPrefs.GetString(playerData.Owned, string.Empty) != "owned")
                {   // player is unlocked but not bought
                    // A locked player that has been unlocked but not bought looks the same as the
                    // buyable state, including the affordability tint on the price.
                    Player.sprite = playerData.Player;
                    Coming.gameObject.SetActive(false);
                    Price.gameObject.SetActive(true);
                    Price.text = string.Empty + playerData.Price;
                    if (PlayerPrefs.GetInt(GameData.CoinsGlobal, 0) >= playerData.Price)
                    {
                        Price.color = new Color32(60, 16, 0, 255);
                    }
                    else
                    {
                        Price.color = new Color32(109, 109, 109, 255);
                    }

                    Player.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                    Name.gameObject.SetActive(true);
                    Name.text = playerData.Name;
                    Description.gameObject.SetActive(true);
                    Description.text = playerData.Description;
                    if (playerData.Multiplier > 0)
                    {
                        CoinBadge.gameObject.SetActive(true);
                        Multiplier.gameObject.SetActive(true);
                        Multiplier.text = "X" + playerData.Multiplier;
                    }
                    else
                    {
                        CoinBadge.gameObject.SetActive(false);
                        Multiplier.gameObject.SetActive(false);
                    }

                    if (playerData.New)
                    {
                        New.gameObject.SetActive(true);
                    }
                    else
                    {
                        New.gameObject.SetActive(false);
                    }

                    // static data
                    Status.gameObject.SetActive(false);
                    Frame.gameObject.SetActive(false);
                    Lock.gameObject.SetActive(false);
                }
                
                // is a locked player, not unlocked yet
                else if (playerData.Locked == true && PlayerPrefs.GetString(playerData.Unlocked, string.Empty) != "unlocked")
                {   // player is locked and not available to buy
                    // A locked player whose Unlocked key does not hold "unlocked" is drawn at
                    // alpha 128 with its price hidden and the lock shown. The four branches cover
                    // every combination of Locked, Owned and Unlocked, so exactly one of them
                    // runs.
                    Player.sprite = playerData.Player;
                    Coming.gameObject.SetActive(false);
                    Price.gameObject.SetActive(false);
                    Player.GetComponent<Image>().color = new Color32(255, 255, 255, 128);
                    Name.gameObject.SetActive(true);
                    Name.text = playerData.Name;
                    Description.gameObject.SetActive(true);
                    Description.text = playerData.Description;

                    // the normal player will not have a badge related multiplier
                    if (playerData.Multiplier > 0)
                    {
                        CoinBadge.gameObject.SetActive(true);
                        Multiplier.gameObject.SetActive(true);
                        Multiplier.text = "X" + playerData.Multiplier;
                    }
                    else
                    {
                        CoinBadge.gameObject.SetActive(false);
                        Multiplier.gameObject.SetActive(false);
                    }

                    if (playerData.New)
                    {
                        New.gameObject.SetActive(true);
                    }
                    else
                    {
                        New.gameObject.SetActive(false);
                    }

                    // static data
                    Status.gameObject.SetActive(false);
                    Frame.gameObject.SetActive(false);
                    Lock.gameObject.SetActive(true);
                }
            }
            else
            {   // coming soon
                // Coming-soon cards show a near-black silhouette with "SOON" in the price label.
                // The name, description, multiplier and all badges are hidden.
                Player.sprite = playerData.Player;
                Coming.gameObject.SetActive(true);
                Price.gameObject.SetActive(true);
                Price.color = new Color32(60, 16, 0, 255);
                Price.text = "SOON";
                Player.GetComponent<Image>().color = new Color32(9, 9, 9, 255);
                Name.gameObject.SetActive(false);
                Multiplier.gameObject.SetActive(false);
                Description.gameObject.SetActive(false);

                CoinBadge.gameObject.SetActive(false);
                New.gameObject.SetActive(false);
                Status.gameObject.SetActive(false);
                Frame.gameObject.SetActive(false);
                Lock.gameObject.SetActive(false);
            }
        }
    }
}
