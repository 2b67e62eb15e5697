/*
 * Drives the shop screen through tap, wait and key commands and checks card visibility, paging
 * arrows, confirm dialogs, the saved ownership and in-use keys, and the coin balance. The helpers
 * look up the ShopManager and PlayerPrefs afresh on each call, so they follow relaunches. Card
 * buttons are numbered from 1 while the Content and card arrays start at 0, so on the first
 * players page playerCardButton4 is Content.Players[3]. Tests seed coins, fans and ownership with
 * Saved before Launch, and a second Launch without Saved keeps the first run's values.
 */
using System.Linq;
using CrossbarChallenge.Host;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace CrossbarChallenge.Tests
{
    public class ShopTests : GameTest
    {
        static ShopManager Shop => Find<ShopManager>();
        /// <summary>
        /// Missing keys read as 0 and the empty string, which is how the tests recognise unbought
        /// or locked items.
        /// </summary>
        static int Int(string key) => PlayerPrefs.GetInt(key, 0);
        static string Str(string key) => PlayerPrefs.GetString(key, "");
        static bool[] Shown(GameObject[] cards) => cards.Select(c => c.activeSelf).ToArray();
        /// <summary>
        /// Reads the name label of the card at a 0-based index in PlayerCards.
        /// </summary>
        static string PlayerName(int card) => Shop.PlayerCards[card].GetComponent<PlayerCardController>().Name.text;

        static void Arrows(bool back, bool more)
        {
            Assert.Equal(back, Shop.ArrowBackButton.interactable);
            Assert.Equal(more, Shop.ArrowMoreButton.interactable);
        }

        // The card's badge: "use+frame", "own" or "-".
        static string Badge(GameObject card)
        {
            var p = card.GetComponent<PlayerCardController>();
            var b = card.GetComponent<BallCardController>();
            // The card must carry either a player or a ball controller, and the status and frame
            // are taken from whichever it has.
            var status = p != null ? p.Status : b.Status;
            bool frame = (p != null ? p.Frame : b.Frame).gameObject.activeSelf;
            // A hidden status gives -. Otherwise the result is the status sprite name plus +frame
            // when the frame is shown, for example use+frame for the card in use and own for an
            // owned card.
            return status.gameObject.activeSelf ? status.sprite.name + (frame ? "+frame" : "") : "-";
        }

        [Fact]
        public void TabsSwitchPagesAndArrowsPageEachTabToItsEnds()
        {
            Launch();
            Do("tap shop", "wait 1");
            // The players tab opens on its first page, so only the forward arrow works.
            Arrows(false, true);
            Do("tap ArrowMoreButton");
            Assert.Equal("ROCKY", PlayerName(0));
            // The second players page fills four of the six slots and is the last page.
            Assert.Equal(new[] { true, true, true, true, false, false }, Shown(Shop.PlayerCards));
            Arrows(true, false);

            // Each tab keeps its own page and sets the shared arrows from it.
            Do("tap BallsButton");
            // Balls show 12 cards on the first page and 3 on the second, 15 in all.
            Assert.Equal(12, Shop.BallCards.Count(c => c.activeSelf));
            Arrows(false, true);
            Do("tap ArrowMoreButton");
            Assert.Equal(3, Shop.BallCards.Count(c => c.activeSelf));
            Arrows(true, false);
            // Returning to players keeps that tab on its second page, so a single back tap reaches
            // page one.
            Do("tap PlayersButton", "tap ArrowBackButton");
            Assert.Equal("NORM", PlayerName(0));
            Arrows(false, true);

            Do("tap CoinsButton");
            // Coins show three cards per page over two pages.
            Assert.Equal(new[] { true, true, true, false, false, false }, Shown(Shop.CoinCards));
            Do("tap ArrowMoreButton");
            Assert.Equal(new[] { false, false, false, true, true, true }, Shown(Shop.CoinCards));
            Arrows(true, false);
            AssertNoScriptErrors();
        }

        [Fact]
        public void BuyingTakesTheCoinsAndPutsTheItemInUse()
        {
            Saved(GameData.FirstGameEntry, "no", GameData.CoinsGlobal, 1000);
            Launch();
            Do("tap shop", "wait 1", "tap playerCardButton4");
            Assert.Equal("500", Shop.ConfirmPrice.text);
            Do("tap ConfirmButton");
            // 1000 - 500 leaves 500 coins.
            Assert.Equal(500, Coins);
            Assert.Equal("owned", Str(Content.Players[3].Owned));
            // Buying also puts the player in use: index 3, skin4 and a coin multiplier of 2.
            Assert.Equal((3, "skin4", 2), (Int(GameData.PlayerInUse), Str(GameData.PlayerSkinInUse), Int(GameData.PlayerCoinMultiplier)));
            Assert.Equal("You have bought a new player!", Shop.Reporter.speech.text);
            Assert.True(Shop.socialDialog.gameObject.activeSelf);
            Assert.Equal("use+frame", Badge(Shop.PlayerCards[3]));

            // Ball card 6 is Content.Balls[5] at 400, which leaves 500 - 400 = 100 coins.
            Do("wait 4", "tap BallsButton", "tap ballCardButton6");
            Assert.Equal("400", Shop.BallConfirmPrice.text);
            Do("tap BallConfirmButton");
            Assert.Equal(100, Coins);
            Assert.Equal("owned", Str(Content.Balls[5].Owned));
            Assert.Equal((5, "BallData6", 3, 2), (Int(GameData.BallInUse), Str(GameData.BallSkinInUse), Int(GameData.BallTrail), Int(GameData.BallCoinMultiplier)));
            Assert.Equal("You have bought a new ball!", Shop.Reporter.speech.text);
            AssertNoScriptErrors();
        }

        [Fact]
        public void TooFewCoinsOrCancelBuysNothing()
        {
            Saved(GameData.FirstGameEntry, "no", GameData.CoinsGlobal, 250);
            Launch();
            // With 250 coins, neither of these card taps opens a confirm dialog.
            Do("tap shop", "wait 1", "tap playerCardButton3", "tap BallsButton", "tap ballCardButton5");
            Assert.False(Shop.PlayerConfirmDialog.activeSelf || Shop.BallConfirmDialog.activeSelf);
            Do("tap ballCardButton2");
            // Ball card 2 costs 100, which 250 coins cover, so its dialog opens. Cancelling leaves
            // the coins and all ownership keys unchanged.
            Assert.Equal("100", Shop.BallConfirmPrice.text);
            Do("tap BallConfirmCancelButton");
            Assert.False(Shop.BallConfirmDialog.activeSelf);
            Assert.Equal(250, Coins);
            Assert.All(new[] { Content.Players[2].Owned, Content.Balls[4].Owned, Content.Balls[1].Owned }, key => Assert.Equal("", Str(key)));
            AssertNoScriptErrors();
        }

        [Fact]
        public void SelectingFromPlayDressesTheNextKick()
        {
            // Seeds ownership of Players[2] and Balls[2] so that card 3 on each tab can be
            // selected without buying.
            Saved(GameData.FirstGameEntry, "no", GameData.FirstWorldmapEntry, "no",
                Content.Players[2].Owned, "owned", Content.Balls[2].Owned, "owned");
            Launch();
            Do("tap worldTour", "wait 2", "tap PlayButton", "wait 3", "tap ShopButton", "wait 1", "tap playerCardButton3");
            // Card 1 shows own, card 2 is unowned and shows no badge, and the selected card 3
            // shows use with its frame.
            Assert.Equal(new[] { "own", "-", "use+frame" }, Shop.PlayerCards.Take(3).Select(Badge));
            Do("tap BallsButton", "tap ballCardButton3");
            Assert.Equal(new[] { "own", "-", "use+frame" }, Shop.BallCards.Take(3).Select(Badge));

            // Going back into play and swiping makes a kick, so the ball in play carries the new
            // selection.
            Do("tap BackButton", "wait 3", "swipe 300 100 0.2", "wait 0.3");
            Assert.Equal("skin3", Find<PlayerController>().GetComponent<SkeletonAnimation>().skeleton.Skin.Name);
            Assert.Equal("ballskin_beach", GameObject.FindGameObjectWithTag("ball").GetComponent<SpriteRenderer>().sprite.name);
            GameSessionController session = Find<GameSessionController>();
            // The selected ball's trail, BallTrails[1], becomes the default particles and is
            // playing after the kick.
            Assert.Same(session.BallTrails[1], session.DefaultBallParticles);
            Assert.True(session.DefaultBallParticles.isPlaying);
            AssertNoScriptErrors();
        }

        [Fact]
        public void DefaultPlayerAndBallNeedNoPurchaseToSelect()
        {
            // Player and ball index 2 start in use. Tapping card 1 on each tab must select index 0
            // with no purchase dialog.
            Saved(GameData.FirstGameEntry, "no", GameData.PlayerInUse, 2, GameData.PlayerSkinInUse, "skin3", GameData.BallInUse, 2,
                GameData.BallTrail, 1, Content.Players[2].Owned, "owned", Content.Balls[2].Owned, "owned");
            Launch();
            Do("tap shop", "wait 1", "tap playerCardButton1", "tap BallsButton", "tap ballCardButton1");
            Assert.Equal((0, "skin1", 0, 0), (Int(GameData.PlayerInUse), Str(GameData.PlayerSkinInUse), Int(GameData.BallInUse), Int(GameData.BallTrail)));
            Assert.Equal("use+frame", Badge(Shop.BallCards[0]));
            AssertNoScriptErrors();
        }

        [Fact]
        public void FansUnlockItemsAtTheirThresholdsAndLockedCardsShowTheirObjective()
        {
            // 250 fans reach the thresholds of both fan balls but not of the fan player. 5000
            // coins cover any price, so only the locks decide what can be taken.
            Saved(GameData.FirstGameEntry, "no", GameData.FansGlobal, 250, GameData.CoinsGlobal, 5000);
            Launch();
            Do("tap shop", "wait 1");
            // Opening the shop writes owned and unlocked for both fan balls and leaves both fan
            // player keys empty.
            Assert.Equal(new[] { "owned", "unlocked", "owned", "unlocked", "", "" }, new[] { Content.FanBall1.Owned, Content.FanBall1.Unlocked,
                Content.FanBall2.Owned, Content.FanBall2.Unlocked, Content.FanPlayer.Owned, Content.FanPlayer.Unlocked }.Select(Str));

            // ROCKY (500 fans) stays locked: his objective, no price, no buy button; a coming-soon card does nothing.
            Do("tap ArrowMoreButton", "tap playerCardButton1");
            Assert.Equal("Reach 500 fans to unlock", Shop.ConfirmText.text);
            Assert.False(Shop.ConfirmButton.gameObject.activeSelf || Shop.ConfirmPrice.gameObject.activeSelf);
            // Card 4 on this page opens no dialog at all.
            Do("tap ConfirmCancelButton", "tap playerCardButton4");
            Assert.False(Shop.PlayerConfirmDialog.activeSelf);

            Do("tap BallsButton", "tap ballCardButton12");
            // Card 12 becomes the ball in use, and coins stay at 5000 below, so no purchase took
            // place.
            Assert.Equal(11, Int(GameData.BallInUse));
            Do("tap ArrowMoreButton", "tap ballCardButton1");
            // The first ball on page two is locked behind a cup win, and its dialog hides the buy
            // button.
            Assert.Equal("Win CUP 2 to unlock", Shop.BallConfirmText.text);
            Assert.False(Shop.BallConfirmButton.gameObject.activeSelf);
            Assert.Equal(5000, Coins);
            AssertNoScriptErrors();
        }

        [Fact]
        public void RewardedVideoPaysFiveHundredOnlyWhenWatchedToTheEnd()
        {
            Saved(GameData.FirstGameEntry, "no", GameData.CoinsGlobal, 100);
            Launch();
            // A video closed before its end pays nothing.
            Do("tap shop", "wait 1", "ad close", "tap RewardButton");
            Assert.Equal(100, Coins);

            // The relaunch keeps the 100 coins. A watched video adds 500, giving 600, and the
            // shop's coin label shows the new total.
            Launch();
            Do("tap shop", "wait 1", "tap RewardButton");
            Assert.Equal(600, Coins);
            Assert.Equal("600", Shop.CoinAmount.text);
            AssertNoScriptErrors();
        }

        [Fact]
        public void BackReturnsToTheScreenThatOpenedTheShop()
        {
            Saved(GameData.FirstGameEntry, "no", GameData.FirstWorldmapEntry, "no");
            Launch();
            // Back from a shop opened on the main menu stays in MainMenu and hides the shop
            // canvas.
            Do("tap shop", "wait 1", "tap BackButton");
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.False(Shop.shopCanvas.activeSelf);

            // Escape acts as back: a shop opened from the world map returns to GameMenus with the
            // map screen active.
            Do("tap worldTour", "wait 2", "tap ShopButton", "wait 1", "key escape");
            Assert.Equal("GameMenus", SceneManager.GetActiveScene().name);
            Assert.True(Find<WorldMapScreen>().gameObject.activeInHierarchy);

            // From a level, back returns to Gameplay, and the level's cityscape loop is the clip
            // on the music source again.
            Do("tap PlayButton", "wait 3", "tap ShopButton", "wait 1", "tap BackButton");
            Assert.Equal("Gameplay", SceneManager.GetActiveScene().name);
            Assert.Equal("cityscape", Find<SoundSystem>().GetComponent<AudioSource>().clip.name);
            AssertNoScriptErrors();
        }
    }
}
