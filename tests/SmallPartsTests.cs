/*
 * Checks small visual effects: the ray images that turn behind three screens, the ShineFX
 * fade-and-shrink cycle, confetti bursts on a free pack, a cup win and an objective claim, and the
 * ConstrainedCamera's easing and clamping. Most tests seed saved prefs with Saved, start the game
 * with Launch, drive it with Do commands and read live components found with Find. The camera test
 * builds its own scene through EngineHost instead.
 */
using System;
using Spine.Unity.Examples;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CrossbarChallenge.Tests
{
    public class SmallPartsTests : GameTest
    {
        /// <summary>
        /// Compares by distance rather than per component, so any drift under 0.01 units in total
        /// passes; the actual vector becomes the failure message.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.01f, actual.ToString());
        /// <summary>
        /// Reads the live particle count in whole units of 20, so 20 to 39 particles count as one
        /// burst and 40 as two; particles still alive from an earlier burst keep counting.
        /// </summary>
        static int Bursts(ConfettiController confetti) => confetti.GetComponent<ParticleSystem>().particleCount / 20;

        // Each image fades and shrinks away within 1.5 s of the screen opening, then the 4.5 s cycle restarts.
        void AssertShines(ShineFX shine, string afterTheCycle)
        {
            Do("wait 1.5");
            foreach (Image image in shine.imagesToShine)
            {
                Assert.Equal(0f, image.color.a, 2);
                Assert.Equal(0f, image.transform.localScale.x, 2);
                Assert.Equal(320f, image.transform.rotation.eulerAngles.z, 0);
            }
            // The caller's wait adds to the 1.5 s already spent, so it must carry the total past
            // the 4.5 s restart, as 1.5 + 3.2 = 4.7 does.
            Do(afterTheCycle);
            Assert.All(shine.imagesToShine, image => Assert.Equal(1f, image.transform.localScale.x, 2));
        }

        [Fact]
        public void TheRaysTurnOnTheMenuTheShopAndTheCupSelection()
        {
            Launch();
            Do("wait 3", "tap shop", "wait 1");
            Assert.NotEqual(0f, Find<MainMenu>().rays.transform.eulerAngles.z, 0);
            Assert.NotEqual(0f, Find<ShopManager>().rays.transform.eulerAngles.z, 0);
            Do("tap BackButton", "wait 1", "tap cupChallenge", "wait 1");
            Assert.NotEqual(0f, Find<CupSelection>().raysOfLight.transform.eulerAngles.z, 0);
        }

        [Fact]
        public void FreePackOpeningShinesThenThrowsConfetti()
        {
            // A pack unlock time one minute in the past makes the free pack available as soon as
            // the menu opens.
            Saved(GameData.FirstGameEntry, "no", GameData.PackUnlockTime, Convert.ToString(DateTime.Now.AddMinutes(-1)));
            Launch();
            Do("wait 3", "tap packButton");
            MainMenu menu = Find<MainMenu>();
            AssertShines(menu.packUnlocking.GetComponentInChildren<ShineFX>(), "wait 3.2");
            Do("tap cardPack", "wait 1.5");
            // Confetti comes a while after the card pack tap: none at 1.5 s, one burst by 1.7 s.
            Assert.Equal(0, Bursts(menu.Confetti));
            Do("wait 0.2");
            Assert.Equal(1, Bursts(menu.Confetti));
            Assert.True(menu.Confetti.GetComponent<ParticleSystem>().isPlaying);
            AssertNoScriptErrors();
        }

        [Fact]
        public void CupWinThrowsConfettiOnTheCupAndAgainOnThePack()
        {
            Saved(GameData.FirstGameEntry, "no", GameData.FirstCupEntry, "no",
                "Cup1Round1Done", "done", "Cup1Round2Done", "done", "Cup1Round3Done", "done", "Cup1Round4Unlocked", "unlocked");
            Launch();
            Do("tap cupChallenge", "wait 2", "tap playNow", "wait 3", "ball 100", "swipe 300 100 0.2", "wait 0.1", "hit goal front", "wait 2.1");
            CupPackOpening opening = Find<CupPackOpening>();
            Assert.Equal(1, Bursts(opening.confetti));
            AssertShines(opening.background.GetComponentInChildren<ShineFX>(), "wait 3.1");
            Do("tap pack", "wait 1.7");
            // The cup's burst is still alive when the pack's burst comes, so the count reaches
            // two.
            Assert.Equal(2, Bursts(opening.confetti));
            AssertNoScriptErrors();
        }

        [Fact]
        public void ClaimingAGoalThrowsConfettiAndAnUnclaimableOneDoesNot()
        {
            Saved(GameData.FirstGameEntry, "no", GameData.FirstWorldmapEntry, "no", "Country1Objective1CanClaim", "CanClaim");
            Launch();
            Do("tap worldTour", "wait 2", "tap PlayButton", "wait 3", "tap InfoButton", "wait 1", "tap claimButton2");
            ConfettiController confetti = Find<InfoDialogController>().Confetti;
            Assert.Equal(0, Bursts(confetti));
            Do("tap claimButton1");
            Assert.Equal(1, Bursts(confetti));
            Assert.True(confetti.GetComponent<ParticleSystem>().isPlaying);
            AssertNoScriptErrors();
        }

        [Fact]
        public void ConstrainedCameraEasesAfterItsTargetWithinItsBounds()
        {
            ConstrainedCamera camera = null;
            Transform target = null;
            EngineHost.Reset();
            EngineHost.RegisterScene("Test", () =>
            {
                target = new GameObject("target").transform;
                camera = new GameObject("camera").AddComponent<ConstrainedCamera>();
                camera.target = target;
                camera.offset = new Vector3(0f, 1f, -10f);
                camera.min = new Vector3(-5f, -1f, -10f);
                camera.max = new Vector3(5f, 3f, -10f);
            });
            EngineHost.LoadFirstScene("Test");
            // The offset puts the wanted position at (2, 2, -10), inside the bounds, and 2 s is
            // enough for the camera to settle there.
            target.position = new Vector3(2f, 1f, 0f);
            EngineHost.Run(2f);
            Near(new Vector3(2f, 2f, -10f), camera.transform.position);

            // Out of bounds: it closes smoothing * deltaTime (1/12) of the gap each frame, up to the bounds.
            target.position = new Vector3(50f, -20f, 0f);
            EngineHost.Step();
            // The wanted point is clamped first: (52, -19) becomes (5, -1), the gap from (2, 2) is
            // (3, -3), and a twelfth of it moves each axis by 0.25.
            Near(new Vector3(2.25f, 1.75f, -10f), camera.transform.position);
            EngineHost.Run(3f);
            Near(new Vector3(5f, -1f, -10f), camera.transform.position);
            AssertNoScriptErrors();
        }
    }
}
