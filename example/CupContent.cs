// The four cups of the Cup Challenge, "CUP 1".."CUP 4" (the names CupIcon and CupPackOpening compare),
// each with four rounds the CupSessionController can count. Counts are small so a round can be won by
// typed commands; durations are seconds of wall-clock time (the round clock uses DateTime.Now).
using UnityEngine;

namespace CrossbarChallenge.Host
{
    internal static partial class Content
    {
        /// <summary>
        /// Four cups after CreateCups, with Cups[0] being "CUP 1".
        /// </summary>
        public static CupData[] Cups { get; private set; }

        public static void CreateCups()
        {
            // Each call replaces all four cups; every cup here has exactly four rounds.
            Cups = new[]
            {
                MakeCup(1, "WIN ALL 4 ROUNDS TO GET 5000 COINS", new[]
                {
                    Round(ObjectiveType.HitCount, 1, 20f, "HIT THE CROSSBAR ONCE"),
                    Round(ObjectiveType.StreakCount, 2, 30f, "GET A STREAK OF 2"),
                    Round(ObjectiveType.VolleyCount, 1, 30f, "HIT THE CROSSBAR WITH A VOLLEY"),
                    Round(ObjectiveType.BicycleCount, 1, 40f, "HIT THE CROSSBAR WITH A BICYCLE KICK"),
                }),
                MakeCup(2, "WIN ALL 4 ROUNDS TO GET A NEW BALL", new[]
                {
                    Round(ObjectiveType.HitCount, 2, 30f, "HIT THE CROSSBAR 2 TIMES"),
                    Round(ObjectiveType.BalloonCount, 1, 30f, "HIT THE CROSSBAR WITH A BALLOON SHOT"),
                    Round(ObjectiveType.VolleyStreakCount, 1, 40f, "HIT 2 VOLLEYS IN A ROW"),
                    Round(ObjectiveType.BicycleCount, 2, 45f, "HIT THE CROSSBAR WITH 2 BICYCLE KICKS"),
                }),
                MakeCup(3, "WIN ALL 4 ROUNDS TO GET A NEW PLAYER", new[]
                {
                    Round(ObjectiveType.HitCount, 3, 30f, "HIT THE CROSSBAR 3 TIMES"),
                    Round(ObjectiveType.StreakCount, 3, 40f, "GET A STREAK OF 3"),
                    Round(ObjectiveType.BalloonBicycleCount, 1, 45f, "HIT A BALLOON BICYCLE COMBO"),
                    Round(ObjectiveType.BicycleStreakCount, 1, 45f, "HIT 2 BICYCLE KICKS IN A ROW"),
                }),
                MakeCup(4, "WIN ALL 4 ROUNDS TO GET A NEW PLAYER", new[]
                {
                    Round(ObjectiveType.HitCount, 3, 30f, "HIT THE CROSSBAR 3 TIMES"),
                    Round(ObjectiveType.VolleyCount, 2, 40f, "HIT THE CROSSBAR WITH 2 VOLLEYS"),
                    Round(ObjectiveType.BalloonCount, 2, 45f, "HIT THE CROSSBAR WITH 2 BALLOON SHOTS"),
                    Round(ObjectiveType.StreakCount, 4, 60f, "GET A STREAK OF 4"),
                }),
            };
        }

        /// <summary>
        /// Builds one round; MakeCup adds its save keys and timer sprite.
        /// </summary>
        static CupObjective Round(ObjectiveType type, int count, float seconds, string text)
        {
            return new CupObjective { ObjectiveType = type, Count = count, duration = seconds, ObjectiveText = text };
        }

        static CupData MakeCup(int number, string bottomLabel, CupObjective[] rounds)
        {
            // Key prefix without the space, e.g. "Cup3", used for sprites and save keys, while the
            // object name below keeps the spaced "CUP 3".
            string key = "Cup" + number;
            CupData cup = ScriptableObject.CreateInstance<CupData>();
            cup.name = "CUP " + number;
            cup.defaultFanSprite = Content.Sprite(key + "FansDefault");
            cup.cheerFanSprite = Content.Sprite(key + "FansCheer");
            cup.BackgroundImage = Content.Sprite(key + "Background");
            cup.CupIcon = Content.Sprite(key + "Icon");
            // Every cup uses the goal skin "skin1".
            cup.GoalSkin = "skin1";
            // Save-key names, e.g. "Cup2AllDone" and "Cup2Unlocked".
            cup.AllDone = key + "AllDone";
            cup.unlockFlag = key + "Unlocked";
            cup.BottomLabel = bottomLabel;
            for (int i = 0; i < rounds.Length; i++)
            {
                // Round keys count from 1: the fourth round of CUP 3 gets "Cup3Round4Done",
                // "Cup3Round4Unlocked" and the sprite "Cup3Round4Timer".
                rounds[i].Done = key + "Round" + (i + 1) + "Done";
                rounds[i].unlockFlag = key + "Round" + (i + 1) + "Unlocked";
                rounds[i].timer = Content.Sprite(key + "Round" + (i + 1) + "Timer");
            }
            // The passed array is stored as it is, with the keys just written into it.
            cup.Objectives = rounds;
            return cup;
        }
    }
}
