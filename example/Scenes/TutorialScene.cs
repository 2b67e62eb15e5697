// The "Tutorial" scene: the guided session (TutorialSessionManager) with its hint images, reporter and
// the reporter's dimmer button (ReporterBG, tapped to go on), the tutorial kicker, ball template and goal.
// Touch input comes from the Gameplay scene's TouchInputController, which sends the Tutorial signals
// while this scene is active.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CrossbarChallenge.Host
{
    internal static class TutorialScene
    {
        public static void Build()
        {
            Camera camera = Wire.Add<Camera>("GameplayCamera");
            camera.enabled = false;

            GameObject canvas = Pieces.Canvas("GamePlayCanvas");
            Transform ui = canvas.transform;
            GameObject world = Wire.Obj("World");

            Image background = Scenes.Image("BackgroundImage", ui);
            GameObject cloud = Pieces.Cloud("Cloud1", ui);
            Image banner = Scenes.Image("Banner1", ui);

            var (goal, ball, player) = Pieces.Pitch<TutorialGoalController, TutorialBallController, TutorialPlayerController>(ui, world.transform, camera);
            ball.GetComponent<SpriteRenderer>().sprite = Content.Balls[0].BallSkin;

            ReporterController reporter = Scenes.Reporter("Reporter", ui);
            Pieces.Exclamation(ui);

            TutorialSessionManager session = Wire.Add<TutorialSessionManager>("TutorialSessionManager");
            session.BackgroundImage = background;
            session.Clouds = new[] { cloud };
            session.Banners = new[] { banner };
            session.GameplayCamera = camera;
            session.GamePlayCanvas = canvas;
            session.Reporter = reporter;
            session.crossbar = goal.CrossbarTransform.gameObject;
            session.DefaultBallParticles = Pieces.Particles("DefaultBallParticles", world.transform);
            session.Scrim = Pieces.Scrim("Scrim", ui);
            session.MultipliersButton = Scenes.Button("MultipliersButton", ui, false);
            // The dimmer behind the reporter: a full-screen button that moves the steps on.
            session.ReporterBG = Scenes.Cover(Scenes.Button("ReporterBG", ui, false));

            // The objectives dialog of the tutorial shows three fixed goals (the tutorial loads no country).
            GameObject infoDialog = Pieces.Dialog("InfoDialog", ui);
            Scenes.Text("Objective1", infoDialog.transform, "Hit the bar\n3 times");
            Scenes.Text("Objective2", infoDialog.transform, "Reach a\nstreak of 2");
            Scenes.Text("Objective3", infoDialog.transform, "Hit the bar\nwith 1\nvolley shots");
            Scenes.Text("RewardText1", infoDialog.transform, "FOR 50");
            Scenes.Text("RewardText2", infoDialog.transform, "FOR 100");
            Scenes.Text("RewardText3", infoDialog.transform, "FOR 200");
            session.InfoDialog = infoDialog;

            GameObject multipliersDialog = Wire.Obj("MultipliersDialog", ui, false);
            Scenes.Text("MultipliersText", multipliersDialog.transform,
                "VOLLEY x3   BICYCLE x2   BALLOON x4   BIRD x10");
            session.MultipliersDialog = multipliersDialog;
            session.MultipliersDialogButton = Scenes.Button("MultipliersDialogButton", multipliersDialog.transform);

            // The hint graphics the steps show and animate.
            session.Arrow = Scenes.Image("Arrow", ui, false).gameObject;
            session.finger = Scenes.Image("finger", ui, false);
            session.TapFinger = Scenes.Image("TapFinger", ui, false);
            session.TapTarget = Scenes.Image("TapTarget", ui, false);

            Wire.Fill(session);
            Pieces.MoveChildren(session.transform, ui);
            // As in Gameplay, with the dimmer drawn over all of them.
            session.MultipliersButton.transform.SetAsLastSibling();
            session.ReporterBG.transform.SetAsLastSibling();
            session.StreakLabel.text = "0";
            session.CoinAmountLabel.text = "0";
            session.FanAmountLabel.text = "0";
            session.CoinPlusLabel.text = "+1";
            session.FanPlusLabel.text = "+1";
            session.CoinMultiplierLabel.text = "x1";

            Wire.Fill(ball, player, goal, reporter);
        }
    }
}
