// The "Gameplay" scene (World Tour play): the session controller with its labels, buttons and dialogs,
// the kicker, the ball template, the goal with its tagged parts, the ground/kill/balloon contacts, the
// flying-object prefabs, clouds, banners, fans root, reporter and the one TouchInputController of the game
// (it checks the active scene's name and serves Gameplay, Tutorial and Cup alike, so no other scene has one).
using System;
using System.Collections.Generic;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CrossbarChallenge.Host
{
    internal static class GameplayScene
    {
        public static void Build()
        {
            Camera camera = Wire.Add<Camera>("GameplayCamera");
            // Every additively loaded scene starts with its camera off; LoadCountryData turns it on.
            camera.enabled = false;

            GameObject canvas = Pieces.Canvas("GamePlayCanvas");
            Transform ui = canvas.transform;

            TouchInputController touch = Wire.Add<TouchInputController>("TouchInputController");

            // The world (kicker, ball template, goal and the objects the ball can touch) and the canvas behind it.
            GameObject world = Wire.Obj("World");
            Image background = Scenes.Image("BackgroundImage", ui);

            var banners = new List<Image>();
            float[] bannerX = { -1250f, 0f, 1250f };
            for (int i = 0; i < bannerX.Length; i++)
            {
                Image banner = Scenes.Image("Banner" + (i + 1), ui);
                banner.rectTransform.anchoredPosition = new Vector2(bannerX[i], -300f);
                banner.rectTransform.sizeDelta = new Vector2(1112f, 140f);
                banners.Add(banner);
            }

            var clouds = new List<GameObject>();
            for (int i = 0; i < 4; i++)
            {
                clouds.Add(Pieces.Cloud("Cloud" + (i + 1), ui));
            }

            RectTransform fansRoot = Pieces.Rect("FansRoot", ui);
            fansRoot.sizeDelta = new Vector2(1500f, 300f);
            fansRoot.anchoredPosition = new Vector2(0f, -250f);

            var (goal, ball, player) = Pieces.Pitch<GoalController, BallController, PlayerController>(ui, world.transform, camera);
            ball.BallDatas = Content.Balls;

            // The trail particle systems: one per ball trail index, the default one and the high-streak one.
            ParticleSystem defaultParticles = Pieces.Particles("DefaultBallParticles", world.transform);
            ParticleSystem highStreak = Pieces.Particles("HighStreak", world.transform);
            ParticleSystem[] trails = Pieces.Trails(world.transform);

            // Labels, buttons and dialogs of the session.
            ReporterController reporter = Scenes.Reporter("Reporter", ui);
            Pieces.Exclamation(ui);
            Wire.Add<FBLinkSharer>("FBSharer");
            Wire.Add<PopUpAd>("PopUp");

            GameSessionController session = Wire.Add<GameSessionController>("GameSessionController");
            session.BackgroundImage = background;
            session.Banners = banners.ToArray();
            session.Clouds = clouds.ToArray();
            session.FansRoot = fansRoot;
            session.GoalController = goal;
            session.GameplayCamera = camera;
            session.GamePlayCanvas = canvas;
            session.DefaultBallParticles = defaultParticles;
            session.HighStreak = highStreak;
            session.BallTrails = trails;
            session.Scrim = Pieces.Scrim("Scrim", ui);
            session.MultipliersButton = Scenes.Button("MultipliersButton", ui, false);

            GameObject infoDialog = Pieces.Dialog("InfoDialog", ui);
            session.InfoDialog = infoDialog;
            GameObject multipliersDialog = Wire.Obj("MultipliersDialog", ui, false);
            Scenes.Text("MultipliersText", multipliersDialog.transform,
                "VOLLEY x3   BICYCLE x2   BALLOON x4   BIRD x10");
            session.MultipliersDialog = multipliersDialog;
            session.MultipliersDialogButton = Scenes.Button("MultipliersDialogButton", multipliersDialog.transform);

            session.Bird1 = Pieces.Flyer("Bird1", FlyingObjectType.Bird);
            session.Bird2 = Pieces.Flyer("Bird2", FlyingObjectType.Bird);
            session.Bird3 = Pieces.Flyer("Bird3", FlyingObjectType.Bird);
            session.UFO = Pieces.Flyer("UFO", FlyingObjectType.UFO);
            session.Blimp = Pieces.Flyer("Blimp", FlyingObjectType.UFO);

            InfoDialogController info = Wire.Add<InfoDialogController>("infoDialogController");
            info.InfoDialog = infoDialog;
            info.MultipliersButton = session.MultipliersButton.gameObject;
            info.Confetti = Pieces.Confetti("Confetti", ui);

            Wire.Fill(session);
            Pieces.MoveChildren(session.transform, ui);
            // The session's buttons are drawn above the medal dialog, and so is the button shown with it.
            session.MultipliersButton.transform.SetAsLastSibling();
            session.BestStreakLabel.text = "BEST";
            session.CoinPlusLabel.text = "+1";
            session.FanPlusLabel.text = "+1";
            session.CoinMultiplierLabel.text = "x1";

            // The coin label the dialog updates after buying the final goal is the session's coin label.
            info.coinAmount = session.CoinAmountLabel;
            info.Reporter = reporter;
            Wire.Fill(info);
            Pieces.MoveChildren(info.transform, infoDialog.transform);
            // Each objective card holds its goal, text, count, tick and claim button (with badge and reward).
            Pieces.Group(info.card1, info.goal1, info.Objective1, info.CountText1, info.tick1.transform, info.claimButton1);
            Pieces.Group(info.card2, info.goal2, info.Objective2, info.CountText2, info.tick2.transform, info.claimButton2);
            Pieces.Group(info.card3, info.goal3, info.Objective3, info.CountText3, info.tick3.transform, info.claimButton3);
            Pieces.Group(info.claimButton1, info.coinBadge1, info.RewardText1);
            Pieces.Group(info.claimButton2, info.coinBadge2, info.RewardText2);
            Pieces.Group(info.claimButton3, info.coinBadge3, info.RewardText3);
            Pieces.Group(info.GetThirdButton, info.GetThirdCoinbadge, info.GetThirdText);
            info.GetThirdText.text = "GET FINAL GOAL";
            info.GetThirdButton.gameObject.SetActive(false);
            foreach (Button claim in new[] { info.claimButton1, info.claimButton2, info.claimButton3 })
            {
                claim.interactable = false;
            }
            foreach (GameObject tick in new[] { info.tick1, info.tick2, info.tick3 })
            {
                tick.SetActive(false);
            }
            foreach (TextMeshProUGUI count in new[] { info.CountText1, info.CountText2, info.CountText3 })
            {
                count.gameObject.SetActive(false);
            }

            Wire.Fill(touch, ball, player, goal, reporter);
        }
    }

    // Builders shared by the play scenes (Gameplay, Tutorial, Cup, CupSelection), beside the UI helpers in Scenes.
    internal static class Pieces
    {
        public static Sprite[] Sprites(string prefix, int count)
        {
            var sprites = new Sprite[count];
            for (int i = 0; i < count; i++)
            {
                sprites[i] = Content.Sprite(prefix + (i + 1));
            }
            return sprites;
        }

        // A play screen's canvas: hidden until the game shows it.
        public static GameObject Canvas(string name)
        {
            GameObject go = Wire.Obj(name, null, false);
            go.AddComponent<Canvas>();
            return go;
        }

        public static RectTransform Rect(string name, Transform parent)
        {
            return (RectTransform)Wire.Obj(name, parent).transform;
        }

        // A full-screen dialog: the game closes it through its own Button (GetComponent<Button>()).
        public static GameObject Dialog(string name, Transform parent)
        {
            GameObject go = Wire.Obj(name, parent, false);
            Scenes.Cover(go.AddComponent<Image>());
            go.AddComponent<Button>();
            return go;
        }

        public static CanvasGroup Scrim(string name, Transform parent)
        {
            GameObject go = Wire.Obj(name, parent);
            go.AddComponent<Image>();
            return go.AddComponent<CanvasGroup>();
        }

        public static ParticleSystem Particles(string name, Transform parent)
        {
            return Wire.Add<ParticleSystem>(name, parent);
        }

        // One trail per ball trail index the shop can select (GameData.BallTrail indexes this array).
        public static ParticleSystem[] Trails(Transform parent)
        {
            int count = Content.TrailCount;
            foreach (BallData ball in Content.Balls)
            {
                count = Math.Max(count, ball.TrailIndex + 1);
            }
            var trails = new ParticleSystem[count];
            for (int i = 0; i < count; i++)
            {
                trails[i] = Particles("BallTrail" + (i + 1), parent);
            }
            return trails;
        }

        public static ConfettiController Confetti(string name, Transform parent)
        {
            GameObject go = Wire.Obj(name, parent);
            go.AddComponent<ParticleSystem>();
            return go.AddComponent<ConfettiController>();
        }

        public static ExclamationController Exclamation(Transform parent)
        {
            GameObject go = Wire.Obj("Exclamation", parent);
            go.AddComponent<Image>();
            ExclamationController exclamation = go.AddComponent<ExclamationController>();
            exclamation.exclamations = Sprites("Exclamation", 3);
            return exclamation;
        }

        public static GameObject Cloud(string name, Transform parent)
        {
            GameObject go = Wire.Obj(name, parent);
            go.AddComponent<Image>();
            CloudController cloud = go.AddComponent<CloudController>();
            cloud.cloudImages = Sprites(name + "Image", 2);
            cloud.target = new Vector2(-1800f, 0f);
            return go;
        }

        public static T Player<T>(Transform parent) where T : MonoBehaviour
        {
            GameObject go = Wire.Obj("Player", parent);
            go.transform.localScale = new Vector3(130f, 130f, 1f);
            go.AddComponent<SkeletonAnimation>();
            return go.AddComponent<T>();
        }

        // The ball template: tagged "ball", with the body, sprite and collider the game and the balloon
        // trigger look up on it.
        public static T Ball<T>(Transform parent) where T : MonoBehaviour
        {
            GameObject go = Wire.Obj("Ball", parent);
            go.tag = "ball";
            go.transform.localScale = new Vector3(119f, 119f, 1f);
            go.AddComponent<Rigidbody2D>();
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<CircleCollider2D>();
            return go.AddComponent<T>();
        }

        // What every play scene has: the kicker's, ball's and goal's anchors, the goal, the contacts, the ball
        // template and the kicker. Gameplay, Tutorial and Cup each have their own copies of the goal, ball and
        // player classes with the same field names, so those fields are set by name.
        public static (TGoal, TBall, TPlayer) Pitch<TGoal, TBall, TPlayer>(Transform ui, Transform world, Camera camera)
            where TGoal : MonoBehaviour where TBall : MonoBehaviour where TPlayer : MonoBehaviour
        {
            RectTransform playerAnchor = Rect("PositionAnchor", ui);
            playerAnchor.anchoredPosition = new Vector2(-600f, -200f);
            RectTransform ballAnchor = Rect("BallPositionAnchor", ui);
            // The ball rests at local height 0, so a ball placed at height Y is Y above its rest: the kicker
            // volleys it up to DistanceForBicycleKick (65) and bicycle-kicks it above.
            ballAnchor.anchoredPosition = new Vector2(-520f, 0f);
            RectTransform goalAnchor = Rect("GoalPositionAnchor", ui);
            goalAnchor.anchoredPosition = new Vector2(600f, -200f);

            TGoal goal = Goal<TGoal>(world, out Transform crossbar);
            Set(goal, "PositionAnchor", goalAnchor);
            Set(goal, "CrossbarTransform", crossbar);
            Set(goal, "MainCamera", camera);
            Set(goal, "HitFx", Scenes.Image("HitFx", ui));

            Contacts(world);

            GameObject balls = Wire.Obj("Balls", world);
            TBall ball = Ball<TBall>(balls.transform);
            Set(ball, "RigidBody2D", ball.GetComponent<Rigidbody2D>());

            TPlayer player = Player<TPlayer>(world);
            Set(player, "PositionAnchor", playerAnchor);
            Set(player, "BallPositionAnchor", ballAnchor);
            Set(player, "MainCamera", camera);
            Set(player, "ActiveBall", ball);
            Set(player, "Ball", ball);
            Set(player, "KickFx", Scenes.Image("KickFx", ui));
            Set(player, "PlayerShadowImage", Scenes.Image("PlayerShadowImage", ui));
            return (goal, ball, player);
        }

        static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field).SetValue(target, value);
        }

        // The goal: a Spine skeleton with its collider parts tagged "goal"; the crossbar is "front".
        public static T Goal<T>(Transform parent, out Transform crossbar) where T : MonoBehaviour
        {
            GameObject go = Wire.Obj("Goal", parent);
            go.transform.localScale = new Vector3(100f, 100f, 1f);
            go.AddComponent<SkeletonAnimation>();
            T goal = go.AddComponent<T>();
            crossbar = Tagged("front", "goal", go.transform).transform;
            Tagged("net", "goal", go.transform);
            Tagged("post", "goal", go.transform);
            return goal;
        }

        // The ground, the off-screen kill zones and the balloon the ball can touch.
        public static void Contacts(Transform parent)
        {
            Tagged("ground", "ground", parent);
            Tagged("kill", "kill", parent);
            GameObject balloon = Tagged("Balloon", "Balloon", parent);
            balloon.AddComponent<BalloonTrigger>();
        }

        public static GameObject Tagged(string name, string tag, Transform parent)
        {
            GameObject go = Wire.Obj(name, parent);
            go.tag = tag;
            go.AddComponent<BoxCollider2D>();
            return go;
        }

        // A flying-object prefab (bird or UFO): tagged "bird", moved by its body, with the hit sprites.
        public static GameObject Flyer(string name, FlyingObjectType type)
        {
            GameObject prefab = EngineHost.Prefab(name);
            prefab.tag = "bird";
            prefab.transform.localPosition = new Vector3(1800f, 500f, 0f);
            prefab.AddComponent<Rigidbody2D>();
            prefab.AddComponent<BoxCollider2D>();
            prefab.AddComponent<Animator>();
            BirdController bird = prefab.AddComponent<BirdController>();
            bird.flyingObjectType = type;
            bird.sprite1 = Wire.Obj("sprite1", prefab.transform);
            bird.sprite1.AddComponent<SpriteRenderer>();
            bird.sprite2 = Wire.Obj("sprite2", prefab.transform, false);
            bird.sprite2.AddComponent<SpriteRenderer>();
            return prefab;
        }

        // Puts the parts under the holder, as the editor's hierarchy nests them.
        public static void Group(Component holder, params Component[] parts)
        {
            foreach (Component part in parts)
            {
                part.transform.SetParent(holder.transform, false);
            }
        }

        public static void MoveChildren(Transform from, Transform to)
        {
            var children = new List<Transform>();
            foreach (Transform child in from)
            {
                children.Add(child);
            }
            foreach (Transform child in children)
            {
                child.SetParent(to, false);
            }
        }
    }
}
