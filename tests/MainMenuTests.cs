/*
 * Drives the main menu through the host's text commands and checks the active scene, saved values,
 * audio state, printed lines and the coin balance. Each test starts with Launch, and several
 * launch a second time without calling Saved, so the second run reads only what the first run
 * stored. Saved resets the engine world before writing values, so calling it between launches
 * starts from a fresh store instead. Every test ends by asserting that no script raised an
 * exception.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace CrossbarChallenge.Tests
{
    public class MainMenuTests : GameTest
    {
        static string ActiveScene => SceneManager.GetActiveScene().name;

        [Fact]
        public void FirstLaunchOpensTheTutorialAndLaterLaunchesStayOnTheMenu()
        {
            // No prefs file exists yet, so Launch does not seed the first-entry flag and the game
            // takes its first-launch path.
            Launch(firstLaunch: true);
            // At 1.5 s the menu scene is still showing and music has not started. By 3 s the
            // tutorial is loaded, the splash is hidden, music plays and the first-entry flag has
            // been stored as no.
            Do("wait 1.5");
            AudioSource music = Find<SoundSystem>().GetComponent<AudioSource>();
            Assert.False(music.isPlaying);
            Assert.Equal("MainMenu", ActiveScene);
            Do("wait 1.5");
            Assert.Equal("Tutorial", ActiveScene);
            Assert.False(Find<MainMenu>().splash.gameObject.activeSelf);
            Assert.True(music.isPlaying);
            Assert.Equal("no", PlayerPrefs.GetString(GameData.FirstGameEntry));

            // The prefs file now exists, so Launch does not call Saved. This run sees only the
            // values the first run stored, and the stored flag keeps it on the menu.
            Launch();
            Do("wait 3");
            Assert.Equal("MainMenu", ActiveScene);
            music = Find<SoundSystem>().GetComponent<AudioSource>();
            Assert.Equal("music", music.clip.name);
            Assert.True(music.isPlaying);
            AssertNoScriptErrors();
        }

        [Fact]
        public void FreePackCountsDownThenPaysAndRestartsTheTimer()
        {
            Launch();
            Do("wait 3");
            MainMenu menu = Find<MainMenu>();
            Assert.Equal("NEXT PACK", menu.nextPackText.text);
            // PackUnlockMinutes is 60 from the constructor. After 3 s the countdown reads 60:00 or
            // has already ticked into 59, so both minute values are accepted.
            Assert.Matches(new Regex("^(59|60):[0-5][0-9]$"), menu.timeText.text);
            Assert.False(menu.packButton.interactable);

            // Saved resets the engine and stores an unlock time one minute in the past, so the
            // next launch finds the pack ready. The time is written with Convert.ToString and read
            // back with Convert.ToDateTime, both in the current culture.
            Saved(GameData.FirstGameEntry, "no", GameData.PackUnlockTime, Convert.ToString(DateTime.Now.AddMinutes(-1)));
            Launch();
            Do("wait 3");
            menu = Find<MainMenu>();
            Assert.Equal("PACK NOW", menu.timeText.text);
            Do("tap packButton", "tap cardPack", "wait 3");
            // The pack reward is chosen at random. It is either 200 to 499 coins, mirrored in
            // rewardCoinsText, or a ball or player card with no coins paid.
            bool paidCoins = menu.rewardCoins.gameObject.activeSelf;
            if (paidCoins)
            {
                Assert.InRange(Coins, 200, 499);
                Assert.Equal(Coins.ToString(), menu.rewardCoinsText.text);
            }
            else
            {
                Assert.Equal(0, Coins);
                Assert.True(menu.rewardBall.gameObject.activeSelf || menu.rewardPlayer.gameObject.activeSelf);
            }
            Assert.False(menu.packButton.interactable);
            Assert.Equal("NEXT PACK", menu.nextPackText.text);
            DateTime unlock = Convert.ToDateTime(PlayerPrefs.GetString(GameData.PackUnlockTime));
            // Opening the pack restarts the timer, so the new unlock time lies between 59 and 60
            // minutes ahead.
            Assert.InRange(unlock, DateTime.Now.AddMinutes(59), DateTime.Now.AddMinutes(60));
            Assert.True(menu.Confetti.GetComponent<ParticleSystem>().isPlaying);

            // The extra-pack offer: its video was loaded at start, so the button shows and reopens the pack.
            Assert.True(menu.getAnotherPack.VideoAdButton.gameObject.activeInHierarchy);
            Do("tap VideoAdButton");
            Assert.True(menu.packUnlocking.activeSelf);
            Assert.True(menu.cardPack.gameObject.activeSelf);
            AssertNoScriptErrors();
        }
            [Fact]
        public void LinksOpenTheirAddressesAndATweetPaysAfterFiveSecondsAway()
        {
            Launch();
            // Rate and like only print their open-URL lines. Options opens the options menu.
            Do("wait 3", "tap rate", "tap like", "tap options");
            Assert.True(Printed("OpenURL: market://details?id="));
            Assert.True(Printed("OpenURL: fb://page/"));
            MainMenu menu = Find<MainMenu>();
            Assert.True(menu.optionsMenu.gameObject.activeSelf);

            // Back too soon: nothing; away for 5 s or more: +500 saved coins, once.
            Do("tap optionTweetButton", "pause", "resume");
            Assert.True(Printed("OpenURL: http://twitter.com/intent/tweet?text="));
            Assert.Equal(0, Coins);
            // The second tap is followed by a 5-second absence, which pays 500. A further 5-second
            // absence without a new tap adds nothing, so the total stays 500.
            Do("tap optionTweetButton", "pause", "wait 5", "resume", "pause", "wait 5", "resume");
            Assert.Equal(500, Coins);

            Do("tap optionsMenu");
            Assert.False(menu.optionsMenu.gameObject.activeSelf);
            ExitDialog exit = Find<ExitDialog>();
            // Escape toggles the exit dialog: the first press opens it and the second closes it.
            // Cancel closes it without requesting quit, and only confirm sets QuitRequested.
            Do("key escape");
            Assert.True(exit.dialog.gameObject.activeSelf);
            Do("key escape");
            Assert.False(exit.dialog.gameObject.activeSelf);
            Do("key escape", "tap cancelButton");
            Assert.False(exit.dialog.gameObject.activeSelf);
            Assert.False(EngineHost.QuitRequested);
            Do("key escape", "tap confirmButton");
            Assert.True(EngineHost.QuitRequested);
            AssertNoScriptErrors();
        }

        [Fact]
        public void SoundAndMusicTogglesAreSavedAndFollowed()
        {
            Launch();
            Do("wait 3");
            SoundSystem sound = Find<SoundSystem>();
            AudioSource music = sound.GetComponent<AudioSource>();
            // Turning music off stores off, stops the playing loop and swaps the toggle sprite to
            // musicOff.
            Do("tap options", "tap MusicToggle");
            Assert.Equal("off", PlayerPrefs.GetString(GameData.Music));
            Assert.False(music.isPlaying);
            Assert.Equal(sound.musicOff, sound.MusicToggle.GetComponent<UnityEngine.UI.Image>().sprite);
            // A loop asked for while music is off stays silent.
            GlobalContext.SignalManager.Invoke<PlayLoop>("cityscape");
            Assert.False(music.isPlaying);

            Do("tap SoundToggle");
            Assert.Equal("off", PlayerPrefs.GetString(GameData.Sound));
            // With sound off, the last recorded one-shot after this tap is ui1. After the same tap
            // with sound back on, it is ui3.
            Do("tap worldTour");
            Assert.Equal("ui1", sound.sfx.lastOneShot.name);

            // There is no Saved call, so both off values from the first run carry into this launch
            // and music is silent from the start.
            Launch();
            Do("wait 3");
            sound = Find<SoundSystem>();
            Assert.False(sound.GetComponent<AudioSource>().isPlaying);
            Assert.Equal(sound.soundOff, sound.SoundToggle.GetComponent<UnityEngine.UI.Image>().sprite);
            // Turning both toggles back on and tapping worldTour restarts the menu music clip.
            Do("tap options", "tap MusicToggle", "tap SoundToggle", "tap optionsMenu", "tap worldTour");
            Assert.True(sound.GetComponent<AudioSource>().isPlaying);
            Assert.Equal("music", sound.GetComponent<AudioSource>().clip.name);
            Assert.Equal("ui3", sound.sfx.lastOneShot.name);
            AssertNoScriptErrors();
        }

        [Fact]
        public void AWatchedMenuVideoPays500CoinsAndAClosedOneNothing()
        {
            Launch();
            VideoReward video = Find<VideoReward>();
            // The reward button stays hidden until the video is ready, which it is by 3 s.
            Assert.False(video.RewardButton.gameObject.activeSelf);
            Do("wait 3");
            Assert.True(video.RewardButton.gameObject.activeSelf);
            Do("tap RewardButton");
            Assert.False(video.RewardButton.gameObject.activeSelf);
            Assert.Equal(500, Coins);
            Assert.Equal("You have been rewarded 500 coins for watching!", Find<VideoReward>().Reporter.speech.text);

            Launch();
            // With ad close, the next video ends unwatched. Coins stay at the 500 carried over
            // from the first run.
            Do("wait 3", "ad close", "tap RewardButton");
            Assert.Equal(500, Coins);
            AssertNoScriptErrors();
        }

        [Fact]
        public void LeaderboardsSignInAndShowTheScoresReportedOnLeavingPlay()
        {
            // Both first-entry flags are saved as no, so the game skips its first-entry handling
            // for the menu and the world map.
            Saved(GameData.FirstGameEntry, "no", GameData.FirstWorldmapEntry, "no");
            Launch();
            Do("wait 3");
            // Sign-in completes between 3 and 5 s after launch.
            Assert.False(Printed("Login Sucess"));
            Do("wait 2");
            Assert.True(Printed("Login Sucess"));
            // Enters one level and leaves it without a kick, so both scores reported on leaving
            // are 0.
            Do("tap worldTour", "wait 1", "tap Pin1", "tap PlayButton", "wait 4", "tap BackButton", "wait 1", "tap BackButton", "wait 1", "tap googleGames");
            Assert.True(Printed("Update Score Success"));
            Assert.True(Printed("YOUR_LEADERBOARD_ID_BEST_STREAK: 0"));
            Assert.True(Printed("YOUR_LEADERBOARD_ID_TOTAL_HITS: 0"));
            AssertNoScriptErrors();
        }
    }
}
