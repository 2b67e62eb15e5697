// The "MainMenu" scene, built in code as the Unity editor saved it: GlobalContext (which loads the other
// six scenes), the menu and its free pack screen, options, exit dialog, sound system, rewarded video,
// Google Play Games button and reporter.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CrossbarChallenge.Host
{
    /// <summary>
    /// Builds the MainMenu scene in code: it creates the objects, sets the fields that need
    /// particular objects, and leaves every other field to Wire.Fill at the end.
    /// </summary>
    internal static class MainMenuScene
    {
        // Minutes between free packs (MainMenu.packUnlockMin as the scene sets it); tests may shorten it.
        public static float PackUnlockMinutes = 60f;

        /// <summary>
        /// Order matters: all explicit assignments come before Wire.Fill, which sets only
        /// serialized UnityEngine.Object fields that are still null, so nothing set here is
        /// replaced. Fields left null get a new child object, component or blank asset named after
        /// the field; a field whose type comes from the game assembly gets a component only when
        /// exactly one instance is found.
        /// </summary>
        public static void Build()
        {
            // Every scene may hold a GlobalContext; this is the one that stays (it loads the other scenes).
            GlobalContext context = Wire.Add<GlobalContext>("GlobalContext");
            // The EventSystem goes on an object from EngineHost.Prefab rather than on a scene
            // object; GlobalContext holds only the component reference.
            context.EventSystemPrefab = EngineHost.Prefab("EventSystem").AddComponent<EventSystem>();

            Camera menuCamera = Scenes.Camera("menuCamera", true);
            GameObject menuCanvas = Wire.Obj("menuCanvas");
            // The canvas draws through the same camera that MainMenu holds below, so both refer to
            // one Camera.
            menuCanvas.AddComponent<Canvas>().worldCamera = menuCamera;
            Transform canvas = menuCanvas.transform;

            MainMenu menu = Wire.Add<MainMenu>("MainMenu");
            menu.menuCamera = menuCamera;
            menu.menuCanvas = menuCanvas;
            // The static is copied once, when Build runs; changing PackUnlockMinutes afterwards
            // does not reach a menu that is already built.
            menu.packUnlockMin = PackUnlockMinutes;

            menu.rays = Scenes.Image("rays", canvas);
            menu.Ball = Scenes.Image("Ball", canvas);
            menu.BallIcos = Content.BallIcons;

            menu.like = MenuButton("like", canvas, "LIKE");
            menu.options = MenuButton("options", canvas, "OPTIONS");
            menu.help = MenuButton("help", canvas, "HOW TO PLAY");
            menu.googleGames = MenuButton("googleGames", canvas, "LEADERBOARDS");
            menu.shop = MenuButton("shop", canvas, "SHOP");
            menu.rate = MenuButton("rate", canvas, "RATE");
            menu.cupChallenge = MenuButton("cupChallenge", canvas, "CUP CHALLENGE");
            menu.worldTour = MenuButton("worldTour", canvas, "WORLD TOUR");
            // Multiplayer was never finished: no script wires it.
            menu.multiPlayer = MenuButton("multiPlayer", canvas, "MULTIPLAYER");
            // The button still exists, so the field is set and Fill leaves it alone, but it cannot
            // be pressed.
            menu.multiPlayer.interactable = false;

            menu.packButton = Scenes.Button("packButton", canvas);
            // Both texts are children of the pack button, so they move and hide with it.
            menu.nextPackText = Scenes.Text("nextPackText", menu.packButton.transform);
            menu.timeText = Scenes.Text("timeText", menu.packButton.transform);
            menu.packReady = Content.Sprite("packReady");
            menu.packUnlocked = Content.Sprite("packUnlocked");

            // Rewarded video button (shown once an ad is ready).
            Image rewardButton = Scenes.ImageButton("RewardButton", canvas, false);
            // The caption is a label on the button, which starts inactive.
            Scenes.Label(rewardButton, "+500 COINS");

            // Options menu: a full-screen image that closes when tapped, with its buttons and toggles.
            menu.optionsMenu = Scenes.Cover(Scenes.ImageButton("optionsMenu", canvas, false));
            // The options controls are parented under the options menu, so hiding that image hides
            // all of them.
            Transform options = menu.optionsMenu.transform;
            menu.optionLikeButton = MenuButton("optionLikeButton", options, "LIKE US");
            menu.optionTweetButton = MenuButton("optionTweetButton", options, "TWEET +500");
            // The two toggles stay local because SoundSystem takes them further down, not
            // MainMenu.
            Button soundToggle = MenuButton("SoundToggle", options, "SOUND");
            Button musicToggle = MenuButton("MusicToggle", options, "MUSIC");

            // Free pack screen.
            menu.packUnlocking = Scenes.Panel("packUnlocking", canvas, false);
            Transform pack = menu.packUnlocking.transform;
            Image shine1 = Scenes.Image("shine1", pack);
            Image shine2 = Scenes.Image("shine2", pack);
            // ShineFX gets the two shine images in this order, and it sits on its own child object
            // under the pack panel.
            Wire.Add<ShineFX>("ShineFX", pack).imagesToShine = new[] { shine1, shine2 };
            menu.cardPack = Scenes.Button("cardPack", pack);
            Scenes.Label(menu.cardPack, "OPEN");
            // Only the lower card half starts inactive; the upper half and the reward card start
            // visible inside the panel.
            menu.cardButtom = Scenes.Panel("cardButtom", pack, false);
            menu.cardTop = Scenes.Panel("cardTop", pack);
            menu.rewardCard = Scenes.Image("rewardCard", pack);
            Transform card = menu.rewardCard.transform;
            // The four reward visuals and the duplicate badge start inactive under rewardCard.
            menu.rewardPlayer = Scenes.Image("rewardPlayer", card, false);
            menu.rewardBall = Scenes.Image("rewardBall", card, false);
            menu.rewardCoins = Scenes.Image("rewardCoins", card, false);
            menu.rewardCoinsText = Scenes.Text("rewardCoinsText", card, "", false);
            menu.duplicate = Scenes.Image("duplicate", card, false);
            Scenes.Label(menu.duplicate, "DUPLICATE");
            menu.packScreenBackButton = Scenes.Button("packScreenBackButton", pack, false);
            Scenes.Label(menu.packScreenBackButton, "BACK");
            // The ParticleSystem and ConfettiController share one object, and MainMenu holds the
            // controller rather than the particle system.
            menu.Confetti = Wire.Add<ParticleSystem>("Confetti", pack).gameObject.AddComponent<ConfettiController>();
            GetAnothePack another = Wire.Add<GetAnothePack>("getAnotherPack", pack);
            // The video button is a child of the getAnotherPack object and starts inactive.
            another.VideoAdButton = Scenes.Button("VideoAdButton", another.transform, false);
            Scenes.Label(another.VideoAdButton, "WATCH A VIDEO FOR ANOTHER PACK");
            menu.ballsData = Content.PackBalls;
            menu.playersData = Content.PackPlayers;

            menu.Scrim = Scenes.Scrim("Scrim", canvas);

            // Exit dialog (Escape on the main menu).
            ExitDialog exit = Wire.Add<ExitDialog>("ExitDialog");
            exit.dialog = Scenes.Image("dialog", canvas, false);
            Scenes.Label(exit.dialog, "QUIT THE GAME?");
            exit.confirmButton = MenuButton("confirmButton", exit.dialog.transform, "YES");
            exit.cancelButton = MenuButton("cancelButton", exit.dialog.transform, "NO");
            // ExitDialog gets the same objects that MainMenu holds, so both act on one options
            // image and one pack panel.
            exit.optionsDialog = menu.optionsMenu.gameObject;
            exit.packOpeningDialog = menu.packUnlocking;

            // The splash covers everything at launch and fades out.
            menu.splash = Scenes.Image("splash", canvas);
            // The splash object is shared in the same way between MainMenu and ExitDialog.
            exit.splashScreen = menu.splash.gameObject;

            ReporterController reporter = Scenes.Reporter("Reporter", canvas);

            // Sound system: the loop plays on its own AudioSource, effects on sfx.
            GameObject soundObject = Wire.Obj("SoundSystem");
            // The looping AudioSource is added before SoundSystem and is the only AudioSource on
            // this object.
            soundObject.AddComponent<AudioSource>().loop = true;
            SoundSystem sound = soundObject.AddComponent<SoundSystem>();
            sound.SoundToggle = soundToggle;
            sound.MusicToggle = musicToggle;
            // Clips is 1-based: ("birdhit", 3) loads birdhit1, birdhit2 and birdhit3.
            sound.birdhits = Clips("birdhit", 3);
            sound.claps = Clips("clap", 3);
            sound.metal = Clips("metal", 3);
            sound.net = Clips("net", 2);
            foreach (string clip in new[] { "music", "cityscape", "cupambience", "ufohit", "ui1", "ui2", "ui3", "success", "failed", "caching", "kick1", "kick2", "kick3", "kick4" })
            {
                // Each string must exactly match a public instance field of SoundSystem, because
                // GetField(string) returns null for any other name and SetValue on that null
                // fails.
                typeof(SoundSystem).GetField(clip).SetValue(sound, Content.Clip(clip));
            }
            foreach (string icon in new[] { "musicOff", "soundOff", "musicOn", "soundOn" })
            {
                // The same name rule applies to these sprite fields.
                typeof(SoundSystem).GetField(icon).SetValue(sound, Content.Sprite(icon));
            }

            VideoReward video = Wire.Add<VideoReward>("VideoReward");
            video.RewardButton = rewardButton;
            GPGames games = Wire.Add<GPGames>("GPGames");
            // The Play Games component and the menu share one Button object.
            games.GPGamesButton = menu.googleGames;

            // Only these seven components are filled. Cross-references between them resolve
            // through FindOne, which returns a component only if exactly one instance exists in
            // this scene plus DontDestroyOnLoad.
            Wire.Fill(menu, exit, sound, video, games, another, reporter);
        }

        static Button MenuButton(string name, Transform parent, string caption)
        {
            // Creates the button and puts the caption on it as a label.
            Button b = Scenes.Button(name, parent);
            Scenes.Label(b, caption);
            return b;
        }

        /// <summary>
        /// Returns count clips whose names end in 1 through count; a count of 0 gives an empty
        /// array.
        /// </summary>
        static AudioClip[] Clips(string name, int count)
        {
            AudioClip[] clips = new AudioClip[count];
            for (int i = 0; i < count; i++)
            {
                // The suffix is i + 1, so ("net", 2) yields net1 and net2.
                clips[i] = Content.Clip(name + (i + 1));
            }
            return clips;
        }
    }
}
