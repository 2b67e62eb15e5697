// The "Cup" scene: one timed cup round (CupSessionController) with its left/right screens (round name,
// countdown, objective, count), the cup kicker, ball template, goal and crowd, the retry offer
// (RetryVideoAd), and the cup-won pack opening (CupPackOpening with confetti and ShineFX).
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CrossbarChallenge.Host
{
    internal static class CupScene
    {
        public static void Build()
        {
            Camera camera = Wire.Add<Camera>("GameplayCamera");
            camera.enabled = false;

            GameObject canvas = Pieces.Canvas("GamePlayCanvas");
            Transform ui = canvas.transform;
            GameObject world = Wire.Obj("World");

            var (goal, ball, player) = Pieces.Pitch<CupGoalController, CupBallController, CupPlayerController>(ui, world.transform, camera);
            ball.BallDatas = Content.Balls;

            // The crowd: its Image is swapped to the cup's cheer sprite on each hit.
            GameObject fans = Wire.Obj("fansController", ui);
            Image fansImage = fans.AddComponent<Image>();
            CupFansController fansController = fans.AddComponent<CupFansController>();
            fansController.image = fansImage;

            Pieces.Exclamation(ui);

            // The retry offer after a lost round: hidden until a rewarded video is ready.
            RetryVideoAd retry = Wire.Add<RetryVideoAd>("RetryAd", ui);
            retry.RetryButtonBG = Wire.Obj("RetryButtonBG", retry.transform, false);
            Scenes.Text("RetryText", retry.RetryButtonBG.transform, "WATCH A VIDEO TO RETRY");
            retry.RetryButton = Scenes.Button("RetryButton", retry.RetryButtonBG.transform).GetComponent<Image>();

            CupPackOpening packOpening = BuildPackOpening(camera, canvas);

            CupSessionController session = Wire.Add<CupSessionController>("CupSessionController");
            session.GoalController = goal;
            session.fansController = fansController;
            session.GameplayCamera = camera;
            session.GamePlayCanvas = canvas;
            session.PackOpening = packOpening;
            session.RetryAd = retry;
            session.Scrim = Pieces.Scrim("Scrim", ui);
            session.DefaultBallParticles = Pieces.Particles("DefaultBallParticles", world.transform);
            session.BallTrails = Pieces.Trails(world.transform);
            session.fxSprite = Content.Sprite("fxSprite");
            session.successSprite = Content.Sprite("successSprite");
            session.failureSprite = Content.Sprite("failureSprite");
            session.topBoarder = Scenes.Image("topBoarder", ui);
            session.topBoarder.rectTransform.anchoredPosition = new Vector2(0f, 150f);
            session.bottomBoarder = Scenes.Image("bottomBoarder", ui);
            session.bottomBoarder.rectTransform.anchoredPosition = new Vector2(0f, -150f);
            Wire.Fill(session);
            Pieces.MoveChildren(session.transform, ui);
            session.leftScreenTime.text = "00:00";

            Wire.Fill(ball, player, goal, retry, fansController);
        }

        // The cup-won screen: the cup grows, shrinks into a pack, the tapped pack opens on the reward
        // card, and backButton returns to the cup selection. It lives outside the round's canvas.
        static CupPackOpening BuildPackOpening(Camera camera, GameObject gameplayCanvas)
        {
            GameObject root = Wire.Obj("PackOpening");
            CupPackOpening opening = root.AddComponent<CupPackOpening>();
            Transform bg;
            opening.background = Scenes.Image("background", root.transform, false);
            bg = opening.background.transform;
            opening.scrim = Pieces.Scrim("scrim", bg);
            opening.cup = Scenes.Image("cup", bg, false);
            opening.pack = Scenes.Button("pack", bg, false);
            opening.animatedPack = Scenes.Image("animatedPack", bg, false);
            opening.cardTop = Wire.Obj("cardTop", bg, false);
            Scenes.Image("cardTopImage", opening.cardTop.transform);
            opening.rewardCard = Scenes.Image("rewardCard", bg, false);
            Transform card = opening.rewardCard.transform;
            opening.rewardBall = Scenes.Image("rewardBall", card, false);
            opening.rewardPlayer = Scenes.Image("rewardPlayer", card, false);
            opening.rewardCoins = Scenes.Image("rewardCoins", card, false);
            opening.rewardCoinsText = Scenes.Text("rewardCoinsText", card);
            opening.rewardCoinsText.gameObject.SetActive(false);
            opening.backButton = Scenes.Button("backButton", bg, false);
            // The confetti plays the moment the background shows, so it sits on an object active from the start.
            opening.confetti = Pieces.Confetti("confetti", root.transform);

            // The shine behind the pack.
            GameObject shine = Wire.Obj("ShineFX", bg);
            ShineFX shineFx = shine.AddComponent<ShineFX>();
            shineFx.imagesToShine = new[] { Scenes.Image("shine1", shine.transform), Scenes.Image("shine2", shine.transform) };

            opening.gameplayCamera = camera;
            opening.gameplayCanvas = gameplayCanvas;
            opening.cup1Sprite = Content.Sprite("cup1Sprite");
            opening.cup2Sprite = Content.Sprite("cup2Sprite");
            opening.cup3Sprite = Content.Sprite("cup3Sprite");
            opening.cup4Sprite = Content.Sprite("cup4Sprite");
            // CUP 1 and every re-win pay these coins ("RECEIVE 5000 COINS FOR RE-WINNING THE CUP").
            opening.coinsReward = 5000;
            // CUP 2 gives a ball, CUP 3 and CUP 4 a player: the shop's cup-only items.
            opening.ballReward = Content.CupBall;
            opening.playerReward1 = Content.CupPlayer1;
            opening.playerReward2 = Content.CupPlayer2;
            return opening;
        }
    }
}
