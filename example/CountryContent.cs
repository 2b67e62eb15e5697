// The World Tour countries: two CountryData assets, each in its own asset bundle ("country1", "country2")
// as the map's location pins name them. Small numbers so every objective can be reached by typed commands.
using UnityEngine;
using UnityEngine.UI;

namespace CrossbarChallenge.Host
{
    internal static partial class Content
    {
        /// <summary>
        /// Set only by CreateCountries; null until it has run.
        /// </summary>
        public static CountryData Country1 { get; private set; }
        public static CountryData Country2 { get; private set; }

        /// <summary>
        /// Builds a new two-element array on each read, from whatever the two properties hold at
        /// that moment.
        /// </summary>
        public static CountryData[] Countries
        {
            get { return new[] { Country1, Country2 }; }
        }

        /// <summary>
        /// Each call replaces both countries with new instances, new objective arrays and new fan
        /// prefabs.
        /// </summary>
        public static void CreateCountries()
        {
            // Arguments in order: number, display name, goal skin, label colour, flying object,
            // MaxFans, fan thresholds, third-objective price, next country's name and message,
            // objectives; BRAZIL has four thresholds, so it gets four fan prefabs.
            Country1 = MakeCountry(1, "BRAZIL", "skin1", LabelColor.White, CountryFlyingObject.Bird1, 30,
                new[] { 1, 3, 5, 8 }, 250, "JAPAN",
                "You unlocked JAPAN! Go back to the map and play there.",
                new[]
                {
                    Objective(ObjectiveType.HitCount, 3),
                    Objective(ObjectiveType.StreakCount, 2),
                    Objective(ObjectiveType.VolleyCount, 1),
                    Objective(ObjectiveType.BicycleCount, 1),
                    Objective(ObjectiveType.FanCount, 10),
                    Objective(ObjectiveType.CollapseCount, 2),
                });

            // JAPAN has five thresholds, hence five fans, and is the last country: its
            // next-country name and message are empty.
            Country2 = MakeCountry(2, "JAPAN", "skin2", LabelColor.Brown, CountryFlyingObject.UFO, 40,
                new[] { 2, 4, 6, 9, 12 }, 400, string.Empty, string.Empty,
                new[]
                {
                    Objective(ObjectiveType.HitCount, 5),
                    Objective(ObjectiveType.BalloonCount, 1),
                    Objective(ObjectiveType.BicycleCount, 2),
                    Objective(ObjectiveType.BirdCount, 1),
                    Objective(ObjectiveType.VolleyStreakCount, 2),
                    Objective(ObjectiveType.BuyBallCount, 1),
                });
        }

        public static void RegisterBundles()
        {
            // If the countries were never built, they are built here so both bundles receive an
            // asset instead of null.
            if (Country1 == null)
            {
                CreateCountries();
            }
            // Bundle names are the lower-case "country" plus the number, unlike the capitalised
            // "Country" prefix of the sprites and keys.
            EngineHost.RegisterAssetBundle("country1", Country1);
            EngineHost.RegisterAssetBundle("country2", Country2);
        }

        /// <summary>
        /// Only the type and count are set here; MakeCountry fills in the save keys.
        /// </summary>
        static GameObjective Objective(ObjectiveType type, int count)
        {
            return new GameObjective { ObjectiveType = type, Count = count };
        }

        static CountryData MakeCountry(int number, string name, string goalSkin, LabelColor labelColor,
            CountryFlyingObject flyingObject, int maxFans, int[] fanUnlocksAt, int thirdObjectivePrice,
            string nextCountryName, string nextCountryMessage, GameObjective[] objectives)
        {
            // Prefix for every sprite and save key of the country, e.g. "Country2".
            string key = "Country" + number;
            CountryData data = ScriptableObject.CreateInstance<CountryData>();
            // Both assets carry the object name "CountryData"; the display name goes in Name.
            data.name = "CountryData";
            data.Name = name;
            data.BackgroundImage = Content.Sprite(key + "Background");
            data.BannerImage = Content.Sprite(key + "Banner");
            // Two cloud sprites, e.g. "Country1Cloud1" and "Country1Cloud2".
            data.CloudImages = new[] { Content.Sprite(key + "Cloud1"), Content.Sprite(key + "Cloud2") };
            data.GoalSkin = goalSkin;
            data.labelColor = labelColor;
            data.FlyingObjectType = flyingObject;
            data.MaxFans = maxFans;

            // One fan prefab per unlock threshold: TryAddFans walks FanUnlocksAt with the same index
            // it uses for FanList, so the two arrays have the same length.
            data.FanList = new FanController[fanUnlocksAt.Length];
            for (int i = 0; i < fanUnlocksAt.Length; i++)
            {
                // For JAPAN this makes "Country2Fan1" through "Country2Fan5".
                data.FanList[i] = MakeFan(key + "Fan" + (i + 1));
            }
            data.FanUnlocksAt = fanUnlocksAt;
            // The super fan is a separate prefab and is not part of FanList.
            data.SuperFan = MakeFan(key + "SuperFan");

            for (int i = 0; i < objectives.Length; i++)
            {
                // Writes into the caller's array: BRAZIL's fifth objective (FanCount 10) gets
                // "Country1Objective5CanClaim" and "Country1Objective5Claimed".
                objectives[i].CanClaim = key + "Objective" + (i + 1) + "CanClaim";
                objectives[i].Claimed = key + "Objective" + (i + 1) + "Claimed";
            }
            data.Objectives = objectives;

            // NextCountry holds the message text, NextCountryName only the name.
            data.NextCountry = nextCountryMessage;
            data.NextCountryName = nextCountryName;
            data.ThirdObjectivePrice = thirdObjectivePrice;

            // Saved keys prefixed per country keep the two countries' progress apart, e.g.
            // "Country1HitAmount" and "Country2HitAmount".
            data.FirstThreeDone = key + "FirstThreeDone";
            data.CanSuperFanAppear = key + "CanSuperFanAppear";
            data.FanAmount = key + "FanAmount";
            data.BestStreak = key + "BestStreak";
            data.HitAmount = key + "HitAmount";
            data.BicycleAmount = key + "BicycleAmount";
            data.VolleyAmount = key + "VolleyAmount";
            data.BalloonAmount = key + "BalloonAmount";
            data.BalloonBicycleAmount = key + "BalloonBicycleAmount";
            data.BicycleStreakAmount = key + "BicycleStreakAmount";
            data.VolleyStreakAmount = key + "VolleyStreakAmount";
            data.CollapseAmount = key + "CollapseAmount";
            data.BirdAmount = key + "BirdAmount";
            return data;
        }

        // A fan prefab: the Image the game fades in and swaps on cheers, with its three sprites.
        static FanController MakeFan(string name)
        {
            GameObject prefab = EngineHost.Prefab(name);
            Image image = prefab.AddComponent<Image>();
            FanController fan = prefab.AddComponent<FanController>();
            fan.Image = image;
            // Sprite names follow the prefab's name, e.g. "Country1Fan2Cheer1".
            fan.DefaultSprite = Content.Sprite(name + "Default");
            fan.Cheer1Sprite = Content.Sprite(name + "Cheer1");
            fan.Cheer2Sprite = Content.Sprite(name + "Cheer2");
            // The image starts on the default sprite.
            image.sprite = fan.DefaultSprite;
            return fan;
        }
    }
}
