using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace CrossbarChallenge.Tests
{
    public class TutorialTests : GameTest
    {
        const string Tap = "tap ReporterBG";
        const string Kick = "swipe 300 100 0.2";

        // The tutorial's steps in order: what the player does, then what the reporter says (null: the reporter and
        // its dimmer are away while the player acts). A contact comes a while after the swipe (the ground kick leaves
        // the foot after 0.2 s, volleys and bicycles a frame later); the next ball is in place 1.5 s after a contact.
        static readonly (string[] Moves, string Says)[] Steps =
        {
            (new[] { "wait 5" }, "Welcome! Let's learn how to play!"),
            (new[] { Tap }, "Swipe anywhere towards the target to shoot the ball!"),
            (new[] { Tap }, null),
            (new[] { Kick, "wait 0.5", "hit ground", "wait 1.5" }, "Great! The objective of the game is to hit the crossbar."),
            (new[] { Tap }, "Long and quick swipes will make the shot faster."),
            (new[] { Tap }, null),
            (new[] { Kick, "wait 0.5", "hit goal front", "wait 1.5" }, "Great! Try to hit the crossbar with the ball!"),
            (new[] { Tap }, null),
            (new[] { Kick, "wait 0.5", "hit goal front", "wait 1.5" }, "Nice! Hitting the crossbar will give you coins and fans."),
            (new[] { Tap }, "Kick the ball upwards and get it off the screen and back in: balloon shot."),
            (new[] { Tap }, "Now tap the screen once to raise the ball."),
            (new[] { Tap }, null),
            (new[] { "touch" }, "Now go ahead and swipe while the ball is in the air."),
            (new[] { Tap }, null),
            (new[] { "ball 40", Kick, "wait 0.3", "hit goal front", "wait 1.5" }, "Cool! Hitting these shots will give you more coins and fans."),
            (new[] { Tap, "touch", "wait 0.5", "ball 80", Kick, "wait 0.3", "hit goal front", "wait 1.5" }, "When the ball is higher in the air and you swipe: bicycle kick."),
            (new[] { Tap }, "When the ball is lower in the air and you swipe: volley shot."),
            (new[] { Tap }, "Tap on the medal button in the bottom right!"),
            (new[] { Tap }, null),
            (new[] { "tap InfoButton" }, "These are your objectives!"),
            (new[] { Tap }, "Complete all 3 and claim the prizes to unlock levels!"),
            (new[] { Tap }, "Tap the button on the bottom left to see how much each shot is worth."),
            (new[] { "tap MultipliersButton" }, "Learn how to make all the shots and master the game!"),
            (new[] { "tap MultipliersButton" }, "You're all set! Press the back button to get to the menu!"),
        };

        static string ActiveScene => SceneManager.GetActiveScene().name;
        static TutorialSessionManager Session => Find<TutorialSessionManager>();
        static TutorialPlayerController Player => Find<TutorialPlayerController>();

        // What the reporter says, or null while it is slid away (and its dimmer gone).
        static string Says
        {
            get
            {
                ReporterController reporter = Session.Reporter;
                return reporter.GetComponent<Image>().rectTransform.anchoredPosition.y <= -399f ? null : reporter.speech.text;
            }
        }

        readonly List<string> says = new List<string>();
        readonly List<string> streaks = new List<string>();
        readonly List<string> kicks = new List<string>();
        readonly List<KickType> ballKicks = new List<KickType>();
        string lastAnimation;

        // Plays the steps from..to-1, recording after each step what the reporter says and the streak, and after each
        // command the player's kick animations and the kick types of the ball in play.
        void Walk(int from, int to)
        {
            for (int i = from; i < to; i++)
            {
                foreach (string move in Steps[i].Moves)
                {
                    Do(move);
                    string animation = Player.GetComponent<SkeletonAnimation>().AnimationName;
                    if (animation != lastAnimation && animation.StartsWith("kick"))
                    {
                        kicks.Add(animation);
                    }
                    lastAnimation = animation;
                    KickType kick = Player.ActiveBall.KickType;
                    if (ballKicks.Count == 0 || ballKicks[^1] != kick)
                    {
                        ballKicks.Add(kick);
                    }
                }
                Do("wait 0.6");
                says.Add(Says);
                streaks.Add(Session.StreakLabel.text);
                if (Says == null)
                {
                    Assert.False(Session.ReporterBG.gameObject.activeSelf);
                }
            }
        }

        [Fact]
        public void FirstLaunchWalksTheTutorialFromWelcomeToTheMainMenu()
        {
            Launch(firstLaunch: true);
            Walk(0, Steps.Length);

            Assert.Equal(Steps.Select(s => s.Says), says);
            Assert.Equal(new[] { "0", "0", "0", "0", "0", "0", "1", "1", "2", "2", "2", "2", "2", "2", "3", "4", "4", "4", "4", "4", "4", "4", "4", "4" }, streaks);
            // Ground kicks, the lift, the volley with the ball low, the lift and the bicycle with the ball high.
            Assert.Equal(new[] { "kick2", "kick2", "kick2", "kick1", "kick3", "kick1", "kick4" }, kicks);
            Assert.Equal(new[] { KickType.Kick, KickType.Kick, KickType.Kick, KickType.Lift, KickType.Volley, KickType.Lift, KickType.Bicycle },
                ballKicks.Where(k => k != KickType.None));
            Assert.Equal(4, PlayerPrefs.GetInt(GameData.TotalHit));
            ExclamationController exclamation = EngineHost.SceneObjects("Tutorial").Select(go => go.GetComponent<ExclamationController>()).First(e => e != null);
            Assert.Contains(exclamation.GetComponent<Image>().sprite, exclamation.exclamations);
            Assert.True(Session.InfoDialog.activeSelf);
            Assert.False(Session.MultipliersDialog.activeSelf);

            // The first launch asks for the cup ambience for the tutorial; the way back starts the menu music, once.
            GlobalContext.SignalManager.Invoke<PlayLoop>("cupambience");
            Assert.Equal("", PlayerPrefs.GetString(GameData.FirstMainmenuEntry));
            Do("tap BackButton");
            Assert.False(Session.InfoDialog.activeSelf);
            Assert.Equal("Tutorial", ActiveScene);
            Do("tap BackButton", "wait 1");
            Assert.Equal("MainMenu", ActiveScene);
            Assert.True(Find<MainMenu>().menuCanvas.activeSelf);
            Assert.False(Session.GamePlayCanvas.activeSelf);
            AudioSource music = Find<SoundSystem>().GetComponent<AudioSource>();
            Assert.True(music.isPlaying);
            Assert.Equal("music", music.clip.name);
            Assert.Equal("no", PlayerPrefs.GetString(GameData.FirstMainmenuEntry));
            AssertNoScriptErrors();
        }

        [Fact]
        public void AMissResetsTheBallAndKeepsTheStep()
        {
            Launch(firstLaunch: true);
            Walk(0, 8);
            Assert.Equal("1", Session.StreakLabel.text);

            // Into the ground: the kicked ball goes, a fresh one is placed, the streak ends, the step waits on.
            TutorialBallController kicked = Player.ActiveBall;
            Do(Kick, "wait 0.5");
            Assert.Equal(KickType.Kick, kicked.KickType);
            float hard = kicked.RigidBody2D.velocity.x;
            Assert.True(Session.DefaultBallParticles.isPlaying);
            Do("hit ground", "wait 1.5");
            Assert.True(kicked == null);
            Assert.Equal(KickType.None, Player.ActiveBall.KickType);
            Assert.Equal(Player.BallPositionAnchor.localPosition, Player.ActiveBall.transform.localPosition);
            Assert.False(Session.DefaultBallParticles.isPlaying);
            Assert.Equal("0", Session.StreakLabel.text);
            Assert.Null(Says);

            // Off the screen: the ball goes at once, the step still waits.
            // A softer swipe kicks softer.
            kicked = Player.ActiveBall;
            Do("swipe 150 50 0.3", "wait 0.5");
            Assert.True(kicked.RigidBody2D.velocity.x < hard);
            Do("hit kill");
            Assert.True(kicked == null);
            Do("wait 1.5");
            Assert.Null(Says);
            Assert.Equal(1, PlayerPrefs.GetInt(GameData.TotalHit));

            Walk(8, 9);
            Assert.Equal("Nice! Hitting the crossbar will give you coins and fans.", Says);
            Assert.Equal("1", Session.StreakLabel.text);
            AssertNoScriptErrors();
        }

        [Fact]
        public void EscapeLeavesLikeTheBackButtonOnceTheTutorialHasFadedIn()
        {
            Launch(firstLaunch: true);
            Do("wait 2.3");
            Assert.Equal("Tutorial", ActiveScene);
            Do("key escape");
            Assert.Equal("Tutorial", ActiveScene);
            Do("wait 2", "key escape");
            Assert.Equal("MainMenu", ActiveScene);
            Assert.Equal("no", PlayerPrefs.GetString(GameData.FirstMainmenuEntry));

            // At the end the medal dialog is open: the first Escape closes it, the second leaves.
            Do("tap help");
            Walk(0, Steps.Length);
            Do("key escape");
            Assert.False(Session.InfoDialog.activeSelf);
            Assert.Equal("Tutorial", ActiveScene);
            Do("key escape");
            Assert.Equal("MainMenu", ActiveScene);
            AssertNoScriptErrors();
        }

        [Fact]
        public void HelpOnTheMenuStartsTheTutorialAgainFromTheWelcome()
        {
            Launch(firstLaunch: true);
            // The back button is pressed while the dimmer is away (it covers the screen).
            Walk(0, 8);
            Do("tap BackButton", "wait 1");
            Assert.Equal("MainMenu", ActiveScene);

            Do("tap help");
            Assert.Equal("Tutorial", ActiveScene);
            Assert.False(Find<MainMenu>().menuCanvas.activeSelf);
            says.Clear();
            streaks.Clear();
            Walk(0, 8);
            Assert.Equal(Steps.Take(8).Select(s => s.Says), says);
            Assert.Equal(new[] { "0", "0", "0", "0", "0", "0", "1", "1" }, streaks);
            Assert.Equal(2, PlayerPrefs.GetInt(GameData.TotalHit));

            // The menu music is started only on the first way back.
            GlobalContext.SignalManager.Invoke<PlayLoop>("cupambience");
            Do("tap BackButton", "wait 1");
            Assert.Equal("MainMenu", ActiveScene);
            Assert.Equal("cupambience", Find<SoundSystem>().GetComponent<AudioSource>().clip.name);
            AssertNoScriptErrors();
        }
    }
}
