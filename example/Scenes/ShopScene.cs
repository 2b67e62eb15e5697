// The "Shop" scene, built in code as the Unity editor saved it: ShopManager (tagged "ShopManager") with
// 6 player cards and 12 ball cards made from card prefabs, the coin shop, the confirm dialogs, the
// rewarded-video button, the fan-count unlocks and the share dialog. Hidden until StartShop.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CrossbarChallenge.Host
{
    /// <summary>
    /// Builds the Shop scene: the ShopManager with its cards, coin shop, two confirm dialogs,
    /// rewarded video and fan-count unlocks, then fills the rest.
    /// </summary>
    internal static class ShopScene
    {
        /// <summary>
        /// These counts set both the array lengths and the loop bounds; with three cards per row, 6
        /// players fill 2 rows and 12 balls fill 4.
        /// </summary>
        const int PlayerCardCount = 6;
        const int BallCardCount = 12;

        /// <summary>
        /// Every explicit field assignment comes before Wire.Fill, so Fill only adds what is still
        /// null.
        /// </summary>
        public static void Build()
        {
            Camera camera = Scenes.Camera("shopCamera", false);
            ShopManager shop = Wire.Add<ShopManager>("ShopManager");
            shop.gameObject.tag = "ShopManager";
            shop.shopCamera = camera;

            // The canvas object starts inactive, so the whole shop UI under it stays hidden until
            // something activates it.
            shop.shopCanvas = Wire.Obj("shopCanvas", null, false);
            shop.shopCanvas.AddComponent<Canvas>().worldCamera = camera;
            Transform canvas = shop.shopCanvas.transform;

            shop.rays = Scenes.Image("rays", canvas);
            shop.BackButton = Button("BackButton", canvas, "BACK");
            shop.ArrowBackButton = Button("ArrowBackButton", canvas, "<");
            shop.ArrowMoreButton = Button("ArrowMoreButton", canvas, ">");
            shop.PlayersButton = Button("PlayersButton", canvas, "PLAYERS");
            shop.BallsButton = Button("BallsButton", canvas, "BALLS");
            shop.CoinsButton = Button("CoinsButton", canvas, "COINS");
            shop.CoinsButtonGraphics = Scenes.Panel("CoinsButtonGraphics", canvas);
            shop.FanAmount = Scenes.Text("FanAmount", canvas);
            shop.CoinAmount = Scenes.Text("CoinAmount", canvas);

            shop.PlayersData = Content.Players;
            shop.BallsData = Content.Balls;

            shop.PlayersShop = Scenes.Panel("PlayersShop", canvas);
            // The prefab is built once and then cloned for each card. Each clone gets its own
            // controller and parts, but the clones keep the prefab's references to shared assets.
            GameObject playerCard = PlayerCardPrefab();
            shop.PlayerCards = new GameObject[PlayerCardCount];
            for (int i = 0; i < PlayerCardCount; i++)
            {
                shop.PlayerCards[i] = Card(playerCard, shop.PlayersShop.transform, "PlayerCard", i + 1);
                // After cloning, all buttons have the same name; the suffix makes them
                // playerCardButton1 to playerCardButton6. The controller is read from the clone's
                // root, where the prefab added it.
                shop.PlayerCards[i].GetComponent<PlayerCardController>().playerCardButton.name = "playerCardButton" + (i + 1);
            }

            // Only the players panel starts active; the balls panel starts hidden.
            shop.BallsShop = Scenes.Panel("BallsShop", canvas, false);
            GameObject ballCard = BallCardPrefab();
            shop.BallCards = new GameObject[BallCardCount];
            for (int i = 0; i < BallCardCount; i++)
            {
                shop.BallCards[i] = Card(ballCard, shop.BallsShop.transform, "BallCard", i + 1);
                shop.BallCards[i].GetComponent<BallCardController>().ballCardButton.name = "ballCardButton" + (i + 1);
            }

            // Coin packs are store purchases; the store is not here, so a purchase stays unpaid.
            shop.CoinShop = Scenes.Panel("CoinShop", canvas, false);
            // Six pack sizes, in order; a card's caption is its amount followed by " COINS", for
            // example "1000 COINS".
            int[] coinPacks = { 1000, 3000, 7500, 20000, 50000, 100000 };
            shop.CoinCards = new GameObject[coinPacks.Length];
            for (int i = 0; i < coinPacks.Length; i++)
            {
                Button coinCard = Button("CoinCard" + (i + 1), shop.CoinShop.transform, coinPacks[i] + " COINS");
                // Only indexes 0 to 2 (1000, 3000 and 7500) start visible, but all six stay in
                // CoinCards.
                coinCard.gameObject.SetActive(i < 3);
                shop.CoinCards[i] = coinCard.gameObject;
            }

            // Player confirm dialog.
            shop.PlayerConfirmDialog = Scenes.Panel("PlayerConfirmDialog", canvas, false);
            // The dialog variable is reused for the ball dialog below.
            Transform dialog = shop.PlayerConfirmDialog.transform;
            shop.ConfirmCard = Scenes.Panel("ConfirmCard", dialog);
            // The card panel gets its own Image, separate from the player image placed inside it.
            shop.ConfirmCard.AddComponent<Image>();
            shop.ConfirmPlayer = Scenes.Image("ConfirmPlayer", shop.ConfirmCard.transform);
            // The lock and new badges are stored as GameObjects, not Images.
            shop.ConfirmLock = Scenes.Image("ConfirmLock", shop.ConfirmCard.transform).gameObject;
            shop.ConfirmNew = Scenes.Image("ConfirmNew", shop.ConfirmCard.transform).gameObject;
            shop.ConfirmText = Scenes.Text("ConfirmText", dialog);
            shop.ConfirmPrice = Scenes.Text("ConfirmPrice", dialog);
            shop.ConfirmButton = Button("ConfirmButton", dialog, "BUY");
            shop.ConfirmCancelButton = Button("ConfirmCancelButton", dialog, "CANCEL");

            // Ball confirm dialog.
            shop.BallConfirmDialog = Scenes.Panel("BallConfirmDialog", canvas, false);
            dialog = shop.BallConfirmDialog.transform;
            shop.BallConfirmCard = Scenes.Panel("BallConfirmCard", dialog);
            shop.BallConfirmCard.AddComponent<Image>();
            shop.ConfirmBall = Scenes.Image("ConfirmBall", shop.BallConfirmCard.transform);
            shop.BallConfirmLock = Scenes.Image("BallConfirmLock", shop.BallConfirmCard.transform).gameObject;
            shop.BallConfirmNew = Scenes.Image("BallConfirmNew", shop.BallConfirmCard.transform).gameObject;
            shop.BallConfirmText = Scenes.Text("BallConfirmText", dialog);
            shop.BallConfirmPrice = Scenes.Text("BallConfirmPrice", dialog);
            shop.BallConfirmButton = Button("BallConfirmButton", dialog, "BUY");
            shop.BallConfirmCancelButton = Button("BallConfirmCancelButton", dialog, "CANCEL");

            shop.Reporter = Scenes.Reporter("Reporter", canvas);
            shop.socialDialog = Scenes.SocialDialog("socialDialog", canvas);
            shop.Scrim = Scenes.Scrim("Scrim", canvas);

            // Rewarded video: the handler lives outside the canvas so it hears the ad load at launch.
            VideoRewardShop video = Wire.Add<VideoRewardShop>("VideoRewardShop");
            // The button is a child of the canvas, while VideoRewardShop sits on its own root
            // object outside it.
            video.RewardButton = Scenes.ImageButton("RewardButton", canvas, false);
            Scenes.Label(video.RewardButton, "+500 COINS");
            // The handler and the shop share one coin Text object.
            video.CoinAmount = shop.CoinAmount;

            // Fan-count unlocks, checked whenever the shop opens (OnEnable).
            LockedItemsManager locked = Wire.Add<LockedItemsManager>("LockedItemsManager", canvas);
            // Item1 to Item3 and UnlockAt are set directly; the manager sits under the canvas.
            locked.Item1 = Content.FanBall1;
            locked.Item2 = Content.FanBall2;
            locked.Item3 = Content.FanPlayer;
            locked.UnlockAt = Content.FanUnlocks;

            // Only shop and video are filled. LockedItemsManager and the card controllers are not,
            // so any of their fields not set above stay null.
            Wire.Fill(shop, video);
        }

        /// <summary>
        /// Clones the prefab and lays cards out in rows of three, using integer division for the
        /// row: card 1 at (-220, 0), card 3 at (220, 0), card 4 at (-220, -260) and card 12 at
        /// (220, -780).
        /// </summary>
        static GameObject Card(GameObject prefab, Transform parent, string name, int number)
        {
            GameObject card = Object.Instantiate(prefab, parent);
            // The name is the prefix plus the 1-based number, for example PlayerCard1.
            card.name = name + number;
            ((RectTransform)card.transform).anchoredPosition = new Vector2(((number - 1) % 3) * 220f - 220f, -((number - 1) / 3) * 260f);
            return card;
        }

        // The player card prefab: its button (inside the card, as PlayerCardController expects) holds the parts
        // that PlayerCardController switches on and off.
        static GameObject PlayerCardPrefab()
        {
            // Parts are made under the card button, not the card root, because t is switched to
            // the button below.
            GameObject prefab = EngineHost.Prefab("PlayerCard");
            PlayerCardController card = prefab.AddComponent<PlayerCardController>();
            Transform t = prefab.transform;
            card.playerCardButton = Scenes.Button("playerCardButton", t);
            // From here on, each part becomes a child of the button.
            t = card.playerCardButton.transform;
            card.Player = Scenes.Image("Player", t);
            card.Name = Scenes.Text("Name", t);
            card.Description = Scenes.Text("Description", t);
            card.Price = Scenes.Text("Price", t);
            // Only this text gets a caption at creation; the other texts start empty.
            card.Coming = Scenes.Text("Coming", t, "COMING SOON");
            card.Multiplier = Scenes.Text("Multiplier", t);
            card.CoinBadge = Scenes.Image("CoinBadge", t);
            card.New = Scenes.Image("New", t);
            card.Status = Scenes.Image("Status", t);
            card.Frame = Scenes.Image("Frame", t);
            card.Lock = Scenes.Image("Lock", t);
            // own and use are the status sprites; every clone refers to these same two assets.
            card.own = Content.Sprite("own");
            card.use = Content.Sprite("use");
            return prefab;
        }

        // The ball card prefab: its button holds the parts BallCardController switches on and off.
        static GameObject BallCardPrefab()
        {
            // Same layout as the player card, without the Name and Description texts.
            GameObject prefab = EngineHost.Prefab("BallCard");
            BallCardController card = prefab.AddComponent<BallCardController>();
            Transform t = prefab.transform;
            card.ballCardButton = Scenes.Button("ballCardButton", t);
            // Moves the parent to the button so that each ball part sits inside it.
            t = card.ballCardButton.transform;
            card.Ball = Scenes.Image("Ball", t);
            card.Price = Scenes.Text("Price", t);
            card.Coming = Scenes.Text("Coming", t, "COMING SOON");
            card.Multiplier = Scenes.Text("Multiplier", t);
            card.CoinBadge = Scenes.Image("CoinBadge", t);
            card.New = Scenes.Image("New", t);
            card.Status = Scenes.Image("Status", t);
            card.Frame = Scenes.Image("Frame", t);
            card.Lock = Scenes.Image("Lock", t);
            // As with players, all twelve clones share these two sprites.
            card.own = Content.Sprite("own");
            card.use = Content.Sprite("use");
            return prefab;
        }

        /// <summary>
        /// Same as MenuButton in MainMenuScene: a button with a caption label.
        /// </summary>
        static Button Button(string name, Transform parent, string caption)
        {
            // Inside this class, Button in a type position still names UnityEngine.UI.Button; only
            // call expressions reach this method.
            Button b = Scenes.Button(name, parent);
            Scenes.Label(b, caption);
            return b;
        }
    }
}
