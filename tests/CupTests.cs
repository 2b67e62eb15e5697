/*
 * Plays the cup mode end to end: each test writes saved progress with SavedAt, calls Launch, goes
 * from the main menu into a round with PlayRound and feeds command strings (swipes, waits, taps,
 * hits) to Do. It then asserts on the active scene's name, labels and sprites, PlayerPrefs values,
 * Time.timeScale and Coins. A test that relaunches part way through calls SavedAt again before
 * Launch, because the earlier part has rewritten the same prefs: a won round marks itself done,
 * and a lost or left one resets the cup. After each relaunch the tests look their objects up again
 * with Find rather than reuse old references.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace CrossbarChallenge.Tests
{
    public class CupTests : GameTest
    {
        /// <summary>
        /// It is read on each use, so it names the scene active at that moment; the tests use it to
        /// tell MainMenu, CupSelection and Cup apart.
        /// </summary>
        static string ActiveScene => SceneManager.GetActiveScene().name;
        /// <summary>
        /// A key never written reads as the empty string; the last test relies on this to show that
        /// a reward was not given.
        /// </summary>
        static string Pref(string key) => PlayerPrefs.GetString(key, "");

        /// <summary>
        /// This is the swipe the tests use as the normal kick; the softer swipe in the streak test
        /// gives the ball a smaller horizontal velocity than this one.
        /// </summary>
        const string Kick = "swipe 300 100 0.2";
        /// <summary>
        /// One scoring kick: the hit comes 0.3 s after the swipe, then 2 s pass. VolleyHit and
        /// BicycleHit touch the ball first and differ only in the ball command's number, which the
        /// tests use for a volley and for a bicycle kick.
        /// </summary>
        static readonly string[] KickHit = { Kick, "wait 0.3", "hit goal front", "wait 2" };
        static readonly string[] VolleyHit = { "touch", "wait 0.3", "ball 30", Kick, "wait 0.1", "hit goal front", "wait 2" };
        static readonly string[] BicycleHit = { "touch", "wait 0.3", "ball 80", Kick, "wait 0.1", "hit goal front", "wait 2" };

        // Saved progress: the cups before this one won (each unlocking the next), its rounds before this one won.
        void SavedAt(int cup, int round, params object[] more)
        {
            // The entries are flat key, value pairs. For example, SavedAt(2, 3) gives the two
            // first-entry keys as "no", then Cup1AllDone done, Cup2Unlocked unlocked,
            // Cup2Round1Done done, Cup2Round2Unlocked unlocked, Cup2Round2Done done and
            // Cup2Round3Unlocked unlocked.
            var values = new List<object> { GameData.FirstGameEntry, "no", GameData.FirstCupEntry, "no" };
            for (int c = 1; c < cup; c++)
            {
                values.AddRange(new object[] { "Cup" + c + "AllDone", "done", "Cup" + (c + 1) + "Unlocked", "unlocked" });
            }
            // Round 1 adds nothing here; with cup 1 as well, SavedAt(1, 1) writes only the two
            // first-entry keys.
            for (int r = 2; r <= round; r++)
            {
                values.AddRange(new object[] { "Cup" + cup + "Round" + (r - 1) + "Done", "done", "Cup" + cup + "Round" + r + "Unlocked", "unlocked" });
            }
            values.AddRange(more);
            Saved(values.ToArray());
        }

        // From the main menu into the cup selection, then the playable card's round (the kicker is in place).
        void PlayRound(float? seconds = null)
        {
            Do("wait 3", "tap cupChallenge", "wait 1");
            if (seconds != null)
            {
                // The duration has to change after the selection scene is up and before playNow is
                // tapped; the round then starts with the changed time (00:01 for PlayRound(1f)).
                CupSelection selection = Find<CupSelection>();
                // The objective changed is the one at the index of the card whose playNow button
                // is showing; if no card shows it, FindIndex gives -1 and the indexing throws.
                selection.CupDataToLoad.Objectives[System.Array.FindIndex(Cards(), c => c.playNow.gameObject.activeSelf)].duration = seconds.Value;
            }
            Do("tap playNow", "wait 2");
        }

        /// <summary>
        /// The card row is read through the first cup icon whatever cup is selected; in the first
        /// test, with CUP 4 selected, these cards show CUP 4's rounds.
        /// </summary>
        static CupCardController[] Cards() => Find<CupSelection>().CupIcons[0].CardControllers;
        /// <summary>
        /// It calls Find on every use, so after a relaunch it gives the new round's controller.
        /// </summary>
        static CupSessionController Session => Find<CupSessionController>();

        [Fact]
        public void SelectionShowsPlayableLockedAndWonCupsAndGoesBack()
        {
            Launch();
            Do("wait 3", "tap cupChallenge", "wait 1");
            CupSelection selection = Find<CupSelection>();
            Assert.Equal("CupSelection", ActiveScene);
            Assert.Equal("CUP 1", selection.CupDataToLoad.name);
            CupCardController[] cards = Cards();
            Assert.True(cards[0].playNow.gameObject.activeSelf);
            Assert.Equal("00:20", cards[0].time.text);
            Assert.Equal("HIT THE CROSSBAR ONCE", cards[0].objective.text);
            for (int i = 1; i < 4; i++)
            {
                Assert.True(cards[i].locker.activeSelf && !cards[i].playNow.gameObject.activeSelf);
            }
            Assert.True(selection.CupIcons[0].cup.activeSelf);
            Assert.True(selection.CupIcons[1].locker.activeSelf && selection.CupIcons[1].icon.gameObject.activeSelf);
            Assert.Equal("WIN ALL 4 ROUNDS TO GET 5000 COINS", selection.CupIcons[0].BottomLabel.text);
            // The first entry shows once.
            Assert.True(selection.cupFirstEntry.activeSelf);
            // Back from the selection returns to MainMenu; the escape key does the same below.
            Do("tap cupFirstEntry", "tap cupFirstEntry", "tap cupFirstEntry", "tap BackButton");
            Assert.Equal("MainMenu", ActiveScene);
            Do("tap cupChallenge", "wait 1");
            Assert.False(selection.cupFirstEntry.activeSelf);
            Do("key escape");
            Assert.Equal("MainMenu", ActiveScene);

            // CUP 1-3 won, CUP 4 won too: ticks on the won cups, CUP 4 offers a re-win; an unlocked round
            // shows its time as mm:ss, a done one its tick.
            SavedAt(4, 1, "Cup4AllDone", "done", "Cup4Round4Unlocked", "unlocked", "Cup4Round1Done", "done");
            Launch();
            Do("wait 3", "tap cupChallenge", "wait 1");
            selection = Find<CupSelection>();
            for (int i = 0; i < 3; i++)
            {
                Assert.True(selection.CupIcons[i].tick.activeSelf && selection.CupIcons[i].icon.sprite == selection.CupIcons[i].colorIcon);
            }
            Assert.True(selection.CupIcons[3].cup.activeSelf);
            Assert.Equal("CUP 4", selection.CupDataToLoad.name);
            Assert.Equal("RECEIVE 5000 COINS FOR RE-WINNING THE CUP", selection.CupIcons[3].BottomLabel.text);
            cards = Cards();
            Assert.True(cards[0].tick.activeSelf && cards[0].done.activeSelf && !cards[0].playNow.gameObject.activeSelf);
            Assert.True(cards[1].locker.activeSelf);
            Assert.Equal("01:00", cards[3].time.text);
            Assert.True(cards[3].playNow.gameObject.activeSelf);
            AssertNoScriptErrors();
        }

        [Fact]
        public void ACardStartsItsRoundAndAHitWinsItAndUnlocksTheNext()
        {
            SavedAt(1, 1);
            Launch();
            PlayRound();
            CupSessionController session = Session;
            Assert.Equal("Cup", ActiveScene);
            // Round 1 of CUP 1 asks for one crossbar hit in 20 s, shown as 0/1 and 00:20.
            Assert.Equal("CUP 1 ROUND 1", session.leftScreenLabel.text);
            Assert.Equal("HIT THE CROSSBAR ONCE", session.rightScreenLabel.text);
            Assert.Equal("0/1", session.rightScreenCount.text);
            Assert.Equal("00:20", session.leftScreenTime.text);
            // One hit short: the kick runs in slow motion.
            Do(Kick, "wait 0.3");
            Assert.Equal(0.5f, Time.timeScale);
            Do("hit goal front");
            Assert.Equal("1/1", session.rightScreenCount.text);
            Assert.Equal(session.successSprite, session.leftScreenFx.sprite);
            Assert.Equal("success", Find<SoundSystem>().sfx.lastOneShot.name);
            // The win is saved at the moment of the hit: these prefs and TotalHit are already
            // written before any wait.
            Assert.Equal("done", Pref("Cup1Round1Done"));
            Assert.Equal("unlocked", Pref("Cup1Round2Unlocked"));
            Assert.Equal(1, PlayerPrefs.GetInt(GameData.TotalHit));
            // Within 2.5 s of the win the game goes back to the selection by itself, where the
            // second card now offers round 2 with 00:30.
            Do("wait 2.5");
            Assert.Equal("CupSelection", ActiveScene);
            CupCardController[] cards = Cards();
            Assert.True(cards[0].tick.activeSelf);
            Assert.True(cards[1].playNow.gameObject.activeSelf);
            Assert.Equal("00:30", cards[1].time.text);
            AssertNoScriptErrors();
        }

        [Fact]
        public void LeavingDuringTheDelayAfterAWinDoesNotEndTheNextRound()
        {
            SavedAt(1, 1);
            Launch();
            PlayRound();
            // KickHit[0] is Kick. The final check comes 3.5 s after the hit, past the 2.5 s in
            // which a win alone brings back the selection, so round 1's pending return must not
            // fire in round 2.
            Do(KickHit[0], "wait 0.3", "hit goal front", "wait 0.5", "tap BackButton", "wait 0.5", "tap playNow", "wait 2.5");
            Assert.Equal("Cup", ActiveScene);
            Assert.Equal("CUP 1 ROUND 2", Session.leftScreenLabel.text);
            // Leaving during the delay keeps the win saved, unlike leaving a round still in play,
            // which resets the cup.
            Assert.Equal("done", Pref("Cup1Round1Done"));
            AssertNoScriptErrors();
        }

        [Fact]
        public void HitsCountByTheObjectiveTypeAndOnlyTheDecidingKickIsSlowed()
        {
            // CUP 1 round 2, a streak of 2: the first kick at full speed, a miss ends the streak and the slow motion.
            SavedAt(1, 2);
            Launch();
            PlayRound();
            CupSessionController session = Session;
            // A harder swipe kicks harder; the soft kick misses.
            Do("swipe 150 50 0.3", "wait 0.3");
            // The ball's horizontal velocity 0.3 s after the soft swipe is the baseline that the
            // full kick must beat.
            float soft = Find<CupPlayerController>().ActiveBall.RigidBody2D.velocity.x;
            Do("hit ground", "wait 2", Kick, "wait 0.3");
            Assert.True(Find<CupPlayerController>().ActiveBall.RigidBody2D.velocity.x > soft);
            // At 0/2 this kick cannot finish the streak, so time stays at full speed; at 1/2 the
            // next kick is slowed.
            Assert.Equal(1f, Time.timeScale);
            Do("hit goal front", "wait 2");
            Assert.Equal("1/2", session.rightScreenCount.text);
            Do(Kick, "wait 0.3");
            Assert.Equal(0.5f, Time.timeScale);
            Do("hit ground");
            // A miss on the deciding kick restores full speed at once, and after the wait the
            // streak is back at 0/2.
            Assert.Equal(1f, Time.timeScale);
            Do("wait 2");
            Assert.Equal("0/2", session.rightScreenCount.text);
            Do(KickHit);
            Do(KickHit);
            Assert.Equal("done", Pref("Cup1Round2Done"));

            // CUP 1 round 3 counts volleys only: a ground kick's hit does not count, a volley's does.
            SavedAt(1, 3);
            Launch();
            PlayRound();
            session = Session;
            Do(KickHit);
            Assert.Equal("0/1", session.rightScreenCount.text);
            Do(VolleyHit);
            Assert.Equal("1/1", session.rightScreenCount.text);
            Assert.Equal("done", Pref("Cup1Round3Done"));
            Assert.Equal("unlocked", Pref("Cup1Round4Unlocked"));
            AssertNoScriptErrors();
        }

        [Fact]
        public void ALostRoundOffersOneRetryVideoThenLeavesAndResetsTheCup()
        {
            SavedAt(1, 2);
            Launch();
            // A one-second round: the clock is the system clock, so the test sleeps past it while paused.
            PlayRound(1f);
            CupSessionController session = Session;
            RetryVideoAd retry = Find<RetryVideoAd>();
            // PlayRound(1f) set this round's duration to one second, hence 00:01 instead of the
            // objective's own time.
            Assert.Equal("00:01", session.leftScreenTime.text);
            Assert.False(retry.RetryButtonBG.activeSelf);
            Do("pause", "wait 1.3", "resume");
            Assert.Equal(session.failureSprite, session.leftScreenFx.sprite);
            Assert.Equal("failed", Find<SoundSystem>().sfx.lastOneShot.name);
            Assert.True(retry.RetryButtonBG.activeSelf);
            // SavedAt(1, 2) had written round 1 done and round 2 unlocked; the loss rewrites them
            // as notdone and notunlocked, so the cup starts again from round 1.
            Assert.Equal("notdone", Pref("Cup1Round1Done"));
            Assert.Equal("notunlocked", Pref("Cup1Round2Unlocked"));

            // A watched video restarts the round and its clock.
            Do("tap RetryButton");
            Assert.False(retry.RetryButtonBG.activeSelf);
            Assert.Equal(session.fxSprite, session.leftScreenFx.sprite);
            Assert.Equal("0/2", session.rightScreenCount.text);
            Assert.Equal("00:01", session.leftScreenTime.text);

            // Lost again: no second retry, back to the selection after 2 s with CUP 1 from round 1.
            Do("pause", "wait 1.3", "resume");
            Assert.Equal(session.failureSprite, session.leftScreenFx.sprite);
            Assert.False(retry.RetryButtonBG.activeSelf);
            Do("wait 2.5");
            Assert.Equal("CupSelection", ActiveScene);
            CupCardController[] cards = Cards();
            Assert.True(cards[0].playNow.gameObject.activeSelf);
            Assert.True(cards[1].locker.activeSelf);
            AssertNoScriptErrors();
        }

        [Fact]
        public void AClosedRetryVideoTheBackButtonOrEscapeLeavesAndResetsTheCup()
        {
            // A round with no time left is lost at once; the video is closed before its end.
            SavedAt(1, 2);
            Launch();
            PlayRound(0f);
            Assert.True(Find<RetryVideoAd>().RetryButtonBG.activeSelf);
            Do("ad close", "tap RetryButton");
            Assert.Equal("CupSelection", ActiveScene);
            Assert.True(Cards()[0].playNow.gameObject.activeSelf);

            foreach (string leave in new[] { "tap BackButton", "key escape" })
            {
                // SavedAt runs on each pass because the previous leave reset the cup's prefs; each
                // pass then checks that leaving round 3 rewrote rounds 1 and 2 as notdone and
                // round 3 as notunlocked.
                SavedAt(1, 3);
                Launch();
                PlayRound();
                Assert.Equal("CUP 1 ROUND 3", Session.leftScreenLabel.text);
                Do(leave);
                Assert.Equal("CupSelection", ActiveScene);
                Assert.Equal("notdone", Pref("Cup1Round1Done"));
                Assert.Equal("notdone", Pref("Cup1Round2Done"));
                Assert.Equal("notunlocked", Pref("Cup1Round3Unlocked"));
                Assert.True(Cards()[0].playNow.gameObject.activeSelf);
            }
            AssertNoScriptErrors();
        }

        [Fact]
        public void WinningTheLastRoundOpensThePackThatPaysTheCupAndUnlocksTheNext()
        {
            SavedAt(1, 4);
            Launch();
            PlayRound();
            Assert.Equal("CUP 1 ROUND 4", Session.leftScreenLabel.text);
            CupPackOpening opening = Find<CupPackOpening>();
            // One bicycle kick that hits wins CUP 1's last round; the cup is saved as won and CUP
            // 2 as unlocked at the hit, before the pack opens.
            Do("touch", "wait 0.3", "ball 80", Kick, "wait 0.1", "hit goal front");
            Assert.Equal("done", Pref("Cup1AllDone"));
            Assert.Equal("unlocked", Pref("Cup2Unlocked"));
            Do("wait 1.5");
            // The pack screen is still hidden 1.5 s after the hit and shown a second later.
            Assert.False(opening.background.gameObject.activeSelf);
            Do("wait 1");
            Assert.True(opening.background.gameObject.activeSelf);
            Assert.Equal(opening.cup1Sprite, opening.cup.sprite);
            Do("wait 6", "tap pack");
            Assert.Equal(5000, Coins);
            Assert.Equal("5000", opening.rewardCoinsText.text);
            Do("wait 3", "tap backButton");
            Assert.Equal("CupSelection", ActiveScene);
            CupSelection selection = Find<CupSelection>();
            Assert.True(selection.CupIcons[0].tick.activeSelf);
            Assert.True(selection.CupIcons[1].cup.activeSelf);
            // With CUP 1 won, the selection moves on to CUP 2, whose label names a ball as its
            // prize.
            Assert.Equal("CUP 2", selection.CupDataToLoad.name);
            Assert.Equal("WIN ALL 4 ROUNDS TO GET A NEW BALL", selection.CupIcons[1].BottomLabel.text);
            Assert.True(Cards()[0].playNow.gameObject.activeSelf);
            AssertNoScriptErrors();
        }

        [Fact]
        public void SlowMotionLeftByALateHitEndsWhenThePackIsLeft()
        {
            // A missed bicycle kick (ball A) is still in play when the next ball (B) is kicked in slow
            // motion; A then hits the crossbar and wins the round while B flies on.
            SavedAt(1, 4);
            Launch();
            PlayRound();
            Do("touch", "wait 0.3", "ball 80", Kick, "wait 0.1", "hit ground", "wait 0.8", Kick, "wait 0.25");
            Assert.Equal(0.5f, Time.timeScale);
            Do("hit goal front", "wait 1");
            Assert.Equal("done", Pref("Cup1AllDone"));
            // Ball A's hit wins the round while ball B is still flying, and the win does not end
            // the slow motion: time is still at half speed a second later.
            Assert.Equal(0.5f, Time.timeScale);
            Do("wait 16", "tap pack", "wait 5", "tap backButton");
            Assert.Equal(5000, Coins);
            Assert.Equal("CupSelection", ActiveScene);
            // The time scale only returns to 1 once the pack screen is left with its back button.
            Assert.Equal(1f, Time.timeScale);
            AssertNoScriptErrors();
        }

        [Fact]
        public void CupTwoPaysABallCupThreeAPlayerAndARewinCoins()
        {
            // CUP 2 round 4: two bicycle hits.
            SavedAt(2, 4);
            Launch();
            PlayRound();
            Do(BicycleHit);
            Do(BicycleHit);
            Do("wait 10", "tap pack");
            CupPackOpening opening = Find<CupPackOpening>();
            Assert.Equal("owned", Pref(opening.ballReward.Owned));
            Assert.True(opening.rewardBall.gameObject.activeSelf);

            // CUP 3 round 4: two bicycle hits in a row make the bicycle streak.
            SavedAt(3, 4);
            Launch();
            PlayRound();
            Do(BicycleHit);
            // One bicycle hit still shows 0/1; the count moves only when the streak of two is
            // made.
            Assert.Equal("0/1", Session.rightScreenCount.text);
            Do(BicycleHit);
            Do("wait 10", "tap pack");
            opening = Find<CupPackOpening>();
            Assert.Equal("owned", Pref(opening.playerReward1.Owned));
            Assert.Equal("unlocked", Pref(opening.playerReward1.Unlocked));
            Assert.True(opening.rewardPlayer.gameObject.activeSelf);

            // A cup already won pays the re-win coins ("Cup 4 Rewin"), not its item again.
            // Only CUP 4 stays playable once won (round 4: a streak of 4).
            SavedAt(4, 4, "Cup4AllDone", "done");
            Launch();
            PlayRound();
            Do(KickHit); Do(KickHit); Do(KickHit); Do(KickHit);
            Do("wait 10", "tap pack");
            opening = Find<CupPackOpening>();
            // Coins reads 5000 after the re-win prize, and the second player reward's Owned pref
            // reads empty, so that item was never granted.
            Assert.Equal(5000, Coins);
            Assert.Equal("", Pref(opening.playerReward2.Owned));
            AssertNoScriptErrors();
        }
    }
}
