// The game's data assets (made in the Unity editor, not in the repository), rebuilt plainly in code: the
// shop's balls and players, and blank sprites and clips named after what they show or play.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CrossbarChallenge.Host
{
    internal static partial class Content
    {
        // Trails the play scenes hold (GameSessionController/CupSessionController.BallTrails): BallData.TrailIndex < TrailCount.
        public const int TrailCount = 4;

        // Shop order; BallInUse / PlayerInUse index these, so every scene uses these same arrays.
        public static BallData[] Balls;
        /// <summary>
        /// Ten entries from CreatePlayers: the six regular players, then FanPlayer, CupPlayer1 and
        /// CupPlayer2, then the coming-soon one last.
        /// </summary>
        public static PlayerData[] Players;

        // What the main menu's free pack can give (MainMenu.ballsData / playersData).
        public static BallData[] PackBalls;
        /// <summary>
        /// Five players: the regular ones except Players[0]; locked and coming-soon players are
        /// left out.
        /// </summary>
        public static PlayerData[] PackPlayers;

        // Unlocked by fans (LockedItemsManager.Item1..Item3 at FanUnlocks[0..2]).
        public static BallData FanBall1;
        /// <summary>
        /// FanBall1 and FanBall2 are the same objects as Balls[10] and Balls[11], so a change to
        /// one shows in the shop array too.
        /// </summary>
        public static BallData FanBall2;
        /// <summary>
        /// FanPlayer is the same object as Players[6].
        /// </summary>
        public static PlayerData FanPlayer;
        /// <summary>
        /// These thresholds match the objective texts given to FanBall1, FanBall2 and FanPlayer:
        /// 100, 250 and 500 fans.
        /// </summary>
        public static int[] FanUnlocks = { 100, 250, 500 };

        // Won in cups: CUP 2 gives CupBall (CupPackOpening.ballReward), CUP 3 CupPlayer1 (playerReward1), CUP 4 CupPlayer2 (playerReward2).
        public static BallData CupBall;
        /// <summary>
        /// CupBall is Balls[12]; CupPlayer1 and CupPlayer2 are Players[7] and Players[8].
        /// </summary>
        public static PlayerData CupPlayer1;
        public static PlayerData CupPlayer2;

        // The balls' icons (MainMenu.BallIcos).
        public static Sprite[] BallIcons;

        /// <summary>
        /// Caches keyed by asset name; Create makes them, and Sprite and Clip read them, so Create
        /// has to run before either is called.
        /// </summary>
        static Dictionary<string, Sprite> sprites;
        static Dictionary<string, AudioClip> clips;

        // Once per start, after EngineHost.Reset: every scene shares these objects.
        public static void Create()
        {
            // New dictionaries on each Create, so sprites and clips made during an earlier start
            // are not handed out again.
            sprites = new Dictionary<string, Sprite>();
            clips = new Dictionary<string, AudioClip>();
            // Balls and players first, then countries and cups; all of them take their sprites
            // from the caches set up just above.
            CreateBalls();
            CreatePlayers();
            CreateCountries();
            CreateCups();
        }

        // One blank sprite per name, shared.
        public static Sprite Sprite(string name)
        {
            Sprite s;
            // A miss asks Wire.Asset for a new Sprite of that name and stores it, so asking twice
            // for "Cup1Icon" gives one shared sprite.
            if (!sprites.TryGetValue(name, out s))
            {
                s = (Sprite)Wire.Asset(typeof(Sprite), name);
                sprites[name] = s;
            }
            return s;
        }

        // One blank clip per name, shared.
        public static AudioClip Clip(string name)
        {
            AudioClip c;
            if (!clips.TryGetValue(name, out c))
            {
                // The same cache-or-create step as Sprite, in the clip dictionary.
                c = (AudioClip)Wire.Asset(typeof(AudioClip), name);
                clips[name] = c;
            }
            return c;
        }

        static void CreateBalls()
        {
            // name shown, price, multiplier, trail, new, locked, coming soon
            var list = new List<BallData>();
            // Balls[0], priced 0; it is the one regular ball left out of PackBalls.
            list.Add(Ball("classic", 0, 0, 0, false, false, false, null));
            list.Add(Ball("street", 100, 0, 0, false, false, false, null));
            list.Add(Ball("beach", 150, 0, 1, false, false, false, null));
            list.Add(Ball("retro", 200, 0, 1, false, false, false, null));
            // Trail values stay in 0..3, below TrailCount.
            list.Add(Ball("stars", 300, 2, 2, false, false, false, null));
            list.Add(Ball("fire", 400, 2, 3, true, false, false, null));
            list.Add(Ball("ice", 500, 2, 2, false, false, false, null));
            list.Add(Ball("gold", 1000, 3, 3, true, false, false, null));
            list.Add(Ball("camo", 250, 0, 1, false, false, false, null));
            list.Add(Ball("neon", 600, 2, 3, true, false, false, null));
            // The three locked balls go into fields first so other code can reach them directly,
            // then are appended after the ten regular balls as indexes 10 to 12.
            FanBall1 = Ball("fans100", 300, 2, 2, false, true, false, "Reach 100 fans to unlock");
            FanBall2 = Ball("fans250", 500, 3, 3, false, true, false, "Reach 250 fans to unlock");
            CupBall = Ball("cup", 0, 3, 3, true, true, false, "Win CUP 2 to unlock");
            list.Add(FanBall1);
            list.Add(FanBall2);
            list.Add(CupBall);
            // The coming-soon balls come last (indexes 13 and 14), which keeps BallIcons aligned
            // with Balls for the thirteen balls that have icons.
            list.Add(Ball("planet", 0, 0, 0, false, false, true, null));
            list.Add(Ball("rocket", 0, 0, 0, false, false, true, null));
            Balls = list.ToArray();
            for (int i = 0; i < Balls.Length; i++)
            {
                BallData b = Balls[i];
                // Names and saved keys come from the position: Balls[4] ("stars") becomes
                // BallData5 with keys BallData5Owned, BallData5Unlocked and BallData5InUse, so
                // reordering the list moves saved state to other balls.
                b.name = "BallData" + (i + 1);
                b.Owned = b.name + "Owned";
                b.Unlocked = b.name + "Unlocked";
                b.InUse = b.name + "InUse";
            }
            // Of the fifteen balls this keeps nine: the ten regular ones minus Balls[0]; the
            // locked and coming-soon ones are dropped.
            PackBalls = Array.FindAll(Balls, b => !b.Locked && !b.ComingSoon && b != Balls[0]);
            // Thirteen icons in Balls order, leaving out only the two coming-soon balls at the
            // end, so BallIcons[i] is Balls[i].Ball for every i below 13.
            BallIcons = Array.ConvertAll(Array.FindAll(Balls, b => !b.ComingSoon), b => b.Ball);
        }

        /// <summary>
        /// Builds a BallData whose two sprites are named from look, e.g. "fire" gives "ball_fire"
        /// and "ballskin_fire"; a null objective is stored as an empty string.
        /// </summary>
        static BallData Ball(string look, int price, int multiplier, int trail, bool isNew, bool locked, bool soon, string objective)
        {
            BallData b = ScriptableObject.CreateInstance<BallData>();
            b.Ball = Sprite("ball_" + look);
            b.BallSkin = Sprite("ballskin_" + look);
            b.Price = price;
            b.Multiplier = multiplier;
            b.TrailIndex = trail;
            b.New = isNew;
            b.Locked = locked;
            b.ComingSoon = soon;
            b.ObjectiveDesription = objective ?? "";
            return b;
        }

        static void CreatePlayers()
        {
            var list = new List<PlayerData>();
            list.Add(Player("NORM", "The kid from the block", "skin1", 0, 0, false, false, false, null));
            list.Add(Player("LUCY", "Never misses the bar", "skin2", 200, 0, false, false, false, null));
            list.Add(Player("MAX", "Lifts all day", "skin3", 300, 0, false, false, false, null));
            list.Add(Player("ZARA", "Volley queen", "skin4", 500, 2, true, false, false, null));
            list.Add(Player("KOFI", "Bicycle master", "skin5", 800, 2, false, false, false, null));
            list.Add(Player("IVAN", "Cold as ice", "skin6", 1200, 3, false, false, false, null));
            FanPlayer = Player("ROCKY", "Loved by the fans", "skin7", 600, 2, false, true, false, "Reach 500 fans to unlock");
            CupPlayer1 = Player("MEI", "Cup winner", "skin8", 0, 3, true, true, false, "Win CUP 3 to unlock");
            CupPlayer2 = Player("DIEGO", "Cup legend", "skin9", 0, 3, true, true, false, "Win CUP 4 to unlock");
            list.Add(FanPlayer);
            list.Add(CupPlayer1);
            list.Add(CupPlayer2);
            list.Add(Player("ROBO", "Coming soon", "skin10", 0, 0, false, false, true, null));
            Players = list.ToArray();
            for (int i = 0; i < Players.Length; i++)
            {
                PlayerData p = Players[i];
                // Same naming as the balls: Players[7] (MEI) becomes PlayerData8 with keys
                // PlayerData8Owned, PlayerData8Unlocked and PlayerData8InUse.
                p.name = "PlayerData" + (i + 1);
                p.Owned = p.name + "Owned";
                p.Unlocked = p.name + "Unlocked";
                p.InUse = p.name + "InUse";
            }
            // Five players: LUCY, MAX, ZARA, KOFI and IVAN.
            PackPlayers = Array.FindAll(Players, p => !p.Locked && !p.ComingSoon && p != Players[0]);
        }

        /// <summary>
        /// The sprite name is the lower-cased display name, e.g. "KOFI" gives "player_kofi"; the
        /// skin is kept as a plain string, and a null objective becomes empty.
        /// </summary>
        static PlayerData Player(string name, string description, string skin, int price, int multiplier, bool isNew, bool locked, bool soon, string objective)
        {
            PlayerData p = ScriptableObject.CreateInstance<PlayerData>();
            p.Name = name;
            p.Description = description;
            p.Player = Sprite("player_" + name.ToLowerInvariant());
            p.PlayerSkin = skin;
            p.Price = price;
            p.Multiplier = multiplier;
            p.New = isNew;
            p.Locked = locked;
            p.ComingSoon = soon;
            p.ObjectiveDesription = objective ?? "";
            return p;
        }
    }
}
