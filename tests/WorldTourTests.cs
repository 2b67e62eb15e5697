/*
 * Drives the World Tour from end to end. It covers the map's first-entry messages, pins, cards,
 * stats and shop trips, then play in a country with its coin multipliers, banking, sharing,
 * objectives and claims, fan cap, bonus events, ads and bundle failures. Tests seed PlayerPrefs
 * with Saved, call Launch and pass command strings to Do, with Shot and Play wrapping the common
 * sequences. Coins earned in a streak stay pending until a miss, the shop, the info dialog or the
 * back button banks them, so checks on Coins follow one of those. Random.InitState after Launch
 * fixes the random outcomes the tests count on.
 */
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace CrossbarChallenge.Tests
{
    public class WorldTourTests : GameTest
    {
        static string ActiveScene => SceneManager.GetActiveScene().name;

        [Fact]
        public void MapShowsFirstEntryOncePinsCardsStatsShopAndGoesBack()
        {
            // The seeded totals feed the stats dialog, and a finished first three in country 1
            // makes the second pin show.
            Saved(GameData.FirstGameEntry, "no", GameData.TotalHit, 5, GameData.TotalVolley, 2, GameData.TotalBicycle, 1,
                "Country1FanAmount", 4, "Country1FirstThreeDone", "done");
            Launch();
            Do("wait 3", "tap worldTour", "wait 1");
            WorldMapScreen map = Find<WorldMapScreen>();
            FirstEntry first = map.FirstEntry.GetComponent<FirstEntry>();
            Assert.True(map.FirstEntry.activeSelf);
            Assert.Equal("Welcome to the World Tour!", first.Reporter.speech.text);
            // Each tap on the first-entry panel advances its message; the third tap closes it and
            // records the visit as "no".
            Do("tap FirstEntry");
            Assert.Equal("Tap a pin to choose a country.", first.Reporter.speech.text);
            Do("tap FirstEntry", "tap FirstEntry");
            Assert.False(map.FirstEntry.activeSelf);
            Assert.Equal("no", PlayerPrefs.GetString(GameData.FirstWorldmapEntry));

            // Country 1's first three are done, so Japan's pin shows; the labels read fans/max.
            LocationPin brazil = map.Locations[0], japan = map.Locations[1];
            Assert.True(japan.Pin.gameObject.activeSelf);
            Assert.Equal("4/30", brazil.FanCountLabel.text);
            Assert.Equal("0/40", japan.FanCountLabel.text);
            Assert.Equal(1f, brazil.Card.alpha);
            // Tapping the second pin makes that location current and swaps which card is fully
            // opaque.
            Do("tap Pin2", "wait 0.5");
            Assert.Same(japan, map.CurrentLocation);
            Assert.Equal(1f, japan.Card.alpha);
            Assert.Equal(0f, brazil.Card.alpha);

            Do("tap statsButton");
            StatsDialog stats = map.statsDialog.GetComponent<StatsDialog>();
            Assert.True(stats.gameObject.activeSelf);
            Assert.Equal(new[] { "5", "2", "1" }, new[] { stats.hits.text, stats.volleys.text, stats.bicycles.text });
            Do("tap statsDialog");
            Assert.False(stats.gameObject.activeSelf);

            Do("tap ShopButton");
            Assert.Equal("Shop", ActiveScene);
            // The shop records the scene it was entered from, and its back button returns there
            // with the map canvas enabled again.
            Assert.Equal("GameMenus", PlayerPrefs.GetString(GameData.ShopEntranceScene));
            Do("wait 1", "tap BackButton", "wait 1");
            Assert.Equal("GameMenus", ActiveScene);
            Assert.True(map.GetComponent<Canvas>().enabled);

            Do("tap BackButton");
            Assert.Equal("MainMenu", ActiveScene);

            // A second visit: no first-entry messages; Escape goes back too.
            Do("wait 1", "tap worldTour", "wait 1");
            Assert.Equal("GameMenus", ActiveScene);
            Assert.False(map.FirstEntry.activeSelf);
            Do("key escape");
            Assert.Equal("MainMenu", ActiveScene);

            // A location with no pin of its own is passed over.
            japan.Pin = null;
            // With a pin removed, ShowUnlockedPins has to pass that location over without
            // throwing, which AssertNoScriptErrors then checks.
            map.ShowUnlockedPins();
            AssertNoScriptErrors();
        }

        // A kick along the ground, a lift then a volley, a bicycle kick from high up; then the ball hits TARGET.
        const string Kick = "swipe 300 100 0.2";

        /// <summary>
        /// Sets up the ball for the kind of shot. "volley" lifts it with a touch and then sends
        /// "ball 30", "bicycle" sends "ball 100" for a high ball, and any other kind kicks from the
        /// ground. TARGET may join several hit names with '+', reported in order, so "Balloon+goal
        /// front" hits the balloon and then the bar. The closing 1.5 s lets the next ball get into
        /// place.
        /// </summary>
        void Shot(string target, string kind = "ground")
        {
            if (kind == "volley")
            {
                Do("touch", "wait 0.3", "ball 30");
            }
            else if (kind == "bicycle")
            {
                Do("ball 100");
            }
            Do(Kick, "wait 0.3");
            foreach (string t in target.Split('+'))
            {
                Do("hit " + t);
            }
            Do("wait 1.5");
        }

        // The first visit's messages cover the map until they are tapped through.
        void Play()
        {
            // Three FirstEntry taps clear the first-visit messages; the closing 3 s covers the
            // kicker's run-in before input turns on.
            Do("wait 3", "tap worldTour", "wait 1", "tap FirstEntry", "tap FirstEntry", "tap FirstEntry", "tap PlayButton", "wait 3");
        }

        [Fact]
        public void PlayingACountryScoresBanksSharesAndGoesBack()
        {
            Launch();
            // Seeded after Launch so that random outcomes during play repeat between runs.
            UnityEngine.Random.InitState(1);
            // The country's bundle loads, the kicker runs in, then input turns on.
            Do("wait 3", "tap worldTour", "wait 1", "tap FirstEntry", "tap FirstEntry", "tap FirstEntry", "tap PlayButton", "wait 0.5");
            GameSessionController session = Find<GameSessionController>();
            PlayerController player = Find<PlayerController>();
            SkeletonAnimation kicker = player.GetComponent<SkeletonAnimation>();
            TouchInputController input = Find<TouchInputController>();
            Assert.Equal("Country1Background", session.BackgroundImage.sprite.name);
            Assert.Equal("walk", kicker.AnimationName);
            Assert.False(input.IsEnabled);
            // At 3 s after PlayButton the kicker is idle and touches are accepted; at 0.5 s it was
            // still walking with input off.
            Do("wait 2.5");
            Assert.Equal("idle3", kicker.AnimationName);
            Assert.True(input.IsEnabled);
            Do("touch", "wait 0.3");
            Assert.Equal(KickType.Lift, player.ActiveBall.KickType);
            // A lift that lands on the ground only resets the ball's kick type to None.
            Do("hit ground");
            Assert.Equal(KickType.None, player.ActiveBall.KickType);

            // Three crossbar hits along the ground: +1 at x1, +2 at x2, +4 at x4, then x6.
            Shot("goal front");
            Shot("goal front");
            Shot("goal front");
            Assert.Equal("3", session.StreakLabel.text);
            Assert.Equal("x6", session.CoinMultiplierLabel.text);
            // +7 is 1 + 2 + 4 for the three hits at x1, x2 and x4; the multiplier label already
            // shows the next step, x6.
            Assert.Equal("+7", session.CoinPlusLabel.text);
            Assert.Equal(3, PlayerPrefs.GetInt("Country1BestStreak"));
            Assert.Equal(1, PlayerPrefs.GetInt("Country1FanAmount"));
            Assert.NotNull(GameObject.Find("Country1Fan1(Clone)"));
            Assert.Null(GameObject.Find("Country1Fan2(Clone)"));
            // Nothing is banked yet, and the share button stays at zero scale until a new best
            // streak ends.
            Assert.Equal(0, Coins);
            Assert.Equal(0f, session.PostButton.transform.localScale.x);

            // A miss banks the coins and fans and ends the streak; the new best brings the share buttons.
            Shot("ground");
            Assert.Equal(7, Coins);
            Assert.Equal(1, PlayerPrefs.GetInt(GameData.FansGlobal));
            Assert.Equal("0", session.StreakLabel.text);
            Assert.Equal(Vector3.one, session.PostButton.transform.localScale);
            // Pause and resume stand for leaving the app to share; the tweet path leaves the coin
            // label at 7.
            Do("tap TweetButton", "pause", "resume");
            Assert.True(Printed("OpenURL: http://twitter.com/intent/tweet?text=I+just+got+a+streak+of+3+in+BRAZIL"));
            Assert.Equal("7", session.CoinAmountLabel.text);
            Do("tap PostButton", "pause", "wait 5", "resume");
            Assert.True(Printed("OpenURL: https://www.facebook.com/sharer/sharer.php?u=https://play.google.com/store/apps/details?id="));
            // The post share, with 5 s passed while paused, raises the label from 7 to 507.
            Assert.Equal("507", session.CoinAmountLabel.text);

            // A balloon volley pays 3 x 4 = 12 at x1, a bicycle kick 2 at x2 (4); the shop banks them.
            Shot("Balloon+goal front", "volley");
            Assert.Equal("+12", session.CoinPlusLabel.text);
            Shot("goal front", "bicycle");
            Assert.Equal("+16", session.CoinPlusLabel.text);
            // Five hits in all: three along the ground, then the volley and the bicycle, which
            // each add one to their own totals.
            Assert.Equal(new[] { 5, 1, 1 }, new[] { GameData.TotalHit, GameData.TotalVolley, GameData.TotalBicycle }.Select(k => PlayerPrefs.GetInt(k)).ToArray());
            Do("tap ShopButton");
            Assert.Equal("Shop", ActiveScene);
            // Entering the shop banks the pending 16, so 507 + 16 = 523.
            Assert.Equal(523, Coins);
            Do("wait 1", "tap BackButton", "wait 1");
            Assert.Equal("Gameplay", ActiveScene);
            Assert.True(session.GamePlayCanvas.activeSelf);

            // A bird hit scores as a hit (the kick comes first); the back button banks and returns to the map.
            for (int i = 0; i < 100 && GameObject.Find("Bird1(Clone)") == null; i++)
            {
                Do("wait 10");
            }
            BirdController bird = GameObject.Find("Bird1(Clone)").GetComponent<BirdController>();
            Shot("bird");
            Assert.True(bird.isHit);
            // The streak of 2 from the volley and the bicycle goes on to 3 with the bird hit.
            Assert.Equal("3", session.StreakLabel.text);
            Assert.Equal(1, PlayerPrefs.GetInt("Country1BirdAmount"));
            Do("tap BackButton", "wait 1");
            Assert.Equal("GameMenus", ActiveScene);
            // Leaving play banks the pending coins, taking Coins from 523 to 564.
            Assert.Equal(564, Coins);

            // Escape during play also returns to the map scene.
            Do("tap PlayButton", "wait 3", "key escape", "wait 1");
            Assert.Equal("GameMenus", ActiveScene);
            AssertNoScriptErrors();
        }

        [Fact]
        public void AHarderSwipeKicksHarder()
        {
            Launch();
            Play();
            PlayerController player = Find<PlayerController>();
            // A shorter, slower swipe than Kick; its horizontal speed is the baseline for the
            // harder kick.
            Do("swipe 150 50 0.3", "wait 0.3");
            float soft = player.ActiveBall.RigidBody2D.velocity.x;
            Do("hit ground", "wait 1.5", Kick, "wait 0.3");
            Assert.True(player.ActiveBall.RigidBody2D.velocity.x > soft);
            AssertNoScriptErrors();
        }

        [Fact]
        public void ABounceOntoTheBarAfterTheKickCompletedStillCounts()
        {
            Launch();
            Play();
            Do(Kick, "wait 0.5", "hit ground", "hit goal front");
            AssertNoScriptErrors();
            Assert.Equal("1", Find<GameSessionController>().BestStreakCountLabel.text);
        }

        [Fact]
        public void ObjectivesCountClaimOnceAndTheFirstThreeUnlockTheNextCountry()
        {
            Launch();
            UnityEngine.Random.InitState(1);
            Play();
            InfoDialogController info = Find<InfoDialogController>();
            GameSessionController session = Find<GameSessionController>();
            Assert.Equal(new[] { "Hit the bar\n3 times", "Reach a\nstreak of 2", "Hit the bar\nwith 1\nvolley shots" },
                new[] { info.Objective1.text, info.Objective2.text, info.Objective3.text });
            Assert.Equal(new[] { "FOR 50", "FOR 100", "FOR 200" }, new[] { info.RewardText1.text, info.RewardText2.text, info.RewardText3.text });

            Shot("goal front");
            Shot("goal front");
            // After two hits goal 1 reads 2 of 3. Goal 2, a streak of 2, is reached, so its
            // counter hides and its reward turns claimable. Goal 3 has no volley yet.
            Assert.Equal("2/3", info.CountText1.text);
            Assert.False(info.CountText2.gameObject.activeSelf);
            Assert.Equal("0/1", info.CountText3.text);
            Assert.Equal("CLAIM 100", info.RewardText2.text);
            Assert.Equal("Goal 2 has been achieved! Claim your prize!", session.Reporter.speech.text);

            Shot("goal front", "volley");
            Assert.Equal(new[] { "CLAIM 50", "CLAIM 100", "CLAIM 200" }, new[] { info.RewardText1.text, info.RewardText2.text, info.RewardText3.text });
            Assert.False(info.CountText1.gameObject.activeSelf);
            // The 4 s wait lets the reporter move on to the all-goals message.
            Do("wait 4");
            Assert.Equal("All goals completed! Claim your prizes to get to the next level.", session.Reporter.speech.text);

            // Opening the dialog banks the streak's coins; each claim adds its reward to the pending coins, once.
            Do("tap InfoButton");
            // The streak's coins are 1 + 2 + 12, because the volley is worth 3 and lands at x4.
            Assert.Equal(15, Coins);
            Do("tap claimButton1", "wait 1");
            Assert.Equal("CLAIMED 50", info.RewardText1.text);
            Assert.False(info.claimButton1.interactable);
            // Calling the claim method again after its button was used must not pay twice. The
            // +150 that follows is claims 1 and 2, 50 + 100, with no second 50.
            info.claimReward1();
            Do("wait 1", "tap claimButton2", "wait 1");
            Assert.Equal("+150", session.CoinPlusLabel.text);
            // Goal 3 is reached, so the button to buy it stays hidden.
            Assert.False(info.GetThirdButton.gameObject.activeSelf);

            // The last claim finishes the first three: counters reset, super fan, next pin, second set.
            Do("tap claimButton3", "wait 1");
            Assert.Equal("done", PlayerPrefs.GetString("Country1FirstThreeDone"));
            Assert.False(session.InfoDialog.activeSelf);
            Assert.Equal(0, PlayerPrefs.GetInt("Country1HitAmount"));
            Assert.NotNull(GameObject.Find("Country1SuperFan(Clone)"));
            // The second set replaces goal 1 with a bicycle goal worth 250.
            Assert.Equal("Hit the bar\nwith 1\nbicycle kicks", info.Objective1.text);
            Assert.Equal("FOR 250", info.RewardText1.text);
            Do("wait 8");
            Assert.Equal("You unlocked JAPAN! Go back to the map and play there.", session.Reporter.speech.text);

            Do("tap BackButton", "wait 1");
            // Back banks the claims with the streak: 15 + 50 + 100 + 200 = 365.
            Assert.Equal(365, Coins);
            WorldMapScreen map = Find<WorldMapScreen>();
            Assert.True(map.Locations[1].Pin.gameObject.activeSelf);
            Assert.True(map.socialDialog.gameObject.activeSelf);
            Assert.Equal("I just unlocked JAPAN!", map.socialDialog.Message.text);
            AssertNoScriptErrors();
        }

        [Fact]
        public void TheFinalGoalCanBeBoughtOnlyWithEnoughCoins()
        {
            // Goals 1 and 2 claimed, goal 3 not reached.
            object[] twoClaimed = { GameData.FirstGameEntry, "no", "Country1Objective1CanClaim", "CanClaim", "Country1Objective1Claimed", "Claimed",
                "Country1Objective2CanClaim", "CanClaim", "Country1Objective2Claimed", "Claimed", GameData.CoinsGlobal };
            // The coin balance is the last value of the array, so each run appends its own amount
            // as a boxed int.
            Saved(twoClaimed.Append(249).ToArray());
            Launch();
            Play();
            InfoDialogController info = Find<InfoDialogController>();
            Do("wait 1");
            Assert.Equal("You still have some goals to finish!", info.Reporter.speech.text);
            Do("tap InfoButton");
            Assert.True(info.GetThirdButton.gameObject.activeSelf);
            Assert.Equal("GET FINAL GOAL FOR 250", info.GetThirdText.text);
            // 249 is one short of the 250 price, so the button shows but is disabled, and the tap
            // changes nothing.
            Assert.False(info.GetThirdButton.interactable);
            Do("tap GetThirdButton");
            Assert.Equal(249, Coins);
            Assert.Equal("", PlayerPrefs.GetString("Country1FirstThreeDone"));

            Saved(twoClaimed.Append(300).ToArray());
            Launch();
            Play();
            info = Find<InfoDialogController>();
            Do("tap InfoButton");
            Assert.True(info.GetThirdButton.interactable);
            Do("tap GetThirdButton");
            // With 300 coins the purchase leaves 50 and completes the first three just as a claim
            // would.
            Assert.Equal(50, Coins);
            Assert.Equal("Claimed", PlayerPrefs.GetString("Country1Objective3Claimed"));
            Assert.Equal("done", PlayerPrefs.GetString("Country1FirstThreeDone"));
            Assert.NotNull(GameObject.Find("Country1SuperFan(Clone)"));
            // The session takes the new balance, so leaving play does not write the old one back.
            Do("tap BackButton", "wait 1");
            Assert.Equal(50, Coins);
            AssertNoScriptErrors();
        }

        [Fact]
        public void OwnedMultipliersStackWithTheStreakMultiplierCappedAtTen()
        {
            Saved(GameData.FirstGameEntry, "no", GameData.PlayerCoinMultiplier, 2, GameData.BallCoinMultiplier, 3);
            Launch();
            UnityEngine.Random.InitState(1);
            Play();
            GameSessionController session = Find<GameSessionController>();
            // Each hit is worth 1 x 2 x 3 = 6, paid at x1, x2, x4, x6, x8, x10, x10.
            for (int i = 0; i < 7; i++)
            {
                Shot("goal front");
            }
            Assert.Equal("x10", session.CoinMultiplierLabel.text);
            // The seven hits pay 6 + 12 + 24 + 36 + 48 + 60 + 60 = 246.
            Assert.Equal("+246", session.CoinPlusLabel.text);
            // A ball off the screen is the miss that banks all 246.
            Shot("kill");
            Assert.Equal(246, Coins);
            Assert.Equal("0", session.StreakLabel.text);
            AssertNoScriptErrors();
        }

        [Fact]
        public void SavedFansShowOnLoadAndGrantsStopAtTheCountryMaximum()
        {
            // 29 of the country's 30 fans with the super fan allowed, so four fan prefabs and the
            // super fan appear on load.
            Saved(GameData.FirstGameEntry, "no", "Country1FanAmount", 29, "Country1CanSuperFanAppear", 1, GameData.FansGlobal, 29);
            Launch();
            UnityEngine.Random.InitState(1);
            Play();
            foreach (string fan in new[] { "Country1Fan1", "Country1Fan2", "Country1Fan3", "Country1Fan4", "Country1SuperFan" })
            {
                Assert.NotNull(GameObject.Find(fan + "(Clone)"));
            }
            Assert.Equal("29", Find<GameSessionController>().FanAmountLabel.text);
            Shot("goal front");
            Shot("goal front");
            Shot("ground");
            // The first ended streak adds one fan and reaches the cap of 30; the second adds none,
            // and the global count stops at 30 too.
            Assert.Equal(30, PlayerPrefs.GetInt("Country1FanAmount"));
            Shot("goal front");
            Shot("goal front");
            Shot("ground");
            Assert.Equal(30, PlayerPrefs.GetInt("Country1FanAmount"));
            Assert.Equal(30, PlayerPrefs.GetInt(GameData.FansGlobal));
            AssertNoScriptErrors();
        }

        [Fact]
        public void MissesShowTheAdEveryTwentiethAndABonusEventPaysFiveTimes()
        {
            Launch();
            UnityEngine.Random.InitState(42);
            Play();
            GameSessionController session = Find<GameSessionController>();
            // A miss has a 1 in 20 chance to start a bonus event; with this seed the first one does.
            Shot("kill");
            Assert.Equal("For the next 3 shots, each VOLLEY shot is worth 5 times more!", session.Reporter.speech.text);
            Shot("goal front", "volley");
            // A volley worth 3 pays 3 x 5 = 15 at x1.
            Assert.Equal("+15", session.CoinPlusLabel.text);
            // The event covers three shots: the third volley still pays five times.
            Shot("goal front", "volley");
            Shot("goal front", "volley");
            // 15 + 30 + 60: the three volleys at x1, x2 and x4, each paid five times over.
            Assert.Equal("+105", session.CoinPlusLabel.text);

            // Eighteen more misses make 19 with the one that started the event; the volleys in
            // between were hits.
            for (int misses = 1; misses < 19; misses++)
            {
                Shot("kill");
            }
            Assert.Equal(105, Coins);
            Assert.False(Printed("Ad: interstitial world_tour_inter"));
            // The twentieth miss shows the interstitial.
            Shot("kill");
            Assert.True(Printed("Ad: interstitial world_tour_inter"));
            AssertNoScriptErrors();
        }

        [Fact]
        public void AnUnknownBundleOrNoneLoadsNothing()
        {
            Launch();
            Do("wait 3", "tap worldTour", "wait 1", "tap FirstEntry", "tap FirstEntry", "tap FirstEntry");
            WorldMapScreen map = Find<WorldMapScreen>();
            // An unknown bundle name logs the failure and leaves the map up, with country 1's
            // background not loaded.
            map.LoadLevelAssetBundle("country9");
            Do("wait 1");
            Assert.True(Printed("Failed to load AssetBundle!"));
            Assert.True(map.gameObject.activeSelf);
            Assert.NotEqual("Country1Background", Find<GameSessionController>().BackgroundImage.sprite.name);

            // Play on a bundle that fails to load leaves the map ready to play again.
            map.CurrentLocation.AssetBundleName = "country9";
            // After a failed load the map stays ready for another try: PlayButton enabled, and the
            // scrim clear and not blocking input.
            Do("tap PlayButton", "wait 1");
            Assert.Equal("GameMenus", ActiveScene);
            Assert.True(map.PlayButton.enabled);
            Assert.False(map.Scrim.blocksRaycasts);
            Assert.Equal(0f, map.Scrim.alpha);

            // An empty bundle name also leaves the map scene in place.
            map.CurrentLocation.AssetBundleName = "";
            Do("tap PlayButton", "wait 1");
            Assert.Equal("GameMenus", ActiveScene);
            Assert.True(map.PlayButton.enabled);
            AssertNoScriptErrors();
        }
    }
}
