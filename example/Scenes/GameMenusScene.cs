// The "GameMenus" scene, built in code as the Unity editor saved it: the World Tour map with a location pin
// and card per country (bundle names and PlayerPrefs keys matching the countries in CountryContent.cs),
// totals, stats dialog, first-entry messages and the share dialog. Hidden until StartMenus.
using UnityEngine;
using UnityEngine.UI;

namespace CrossbarChallenge.Host
{
    internal static class GameMenusScene
    {
        public static void Build()
        {
            Camera camera = Scenes.Camera("GameMenuCamera", false);

            GameObject screenObject = Wire.Obj("WorldMapScreen");
            Canvas canvas = screenObject.AddComponent<Canvas>();
            canvas.worldCamera = camera;
            canvas.enabled = false;
            WorldMapScreen map = screenObject.AddComponent<WorldMapScreen>();
            Transform root = screenObject.transform;
            map.GameMenuCamera = camera;

            Scenes.Image("worldMap", root);
            CountryData[] countries = Content.Countries;
            map.Locations = new LocationPin[countries.Length];
            for (int i = 0; i < countries.Length; i++)
            {
                map.Locations[i] = Location(i + 1, countries[i], root);
            }

            map.PlayButton = Scenes.Button("PlayButton", root);
            Scenes.Label(map.PlayButton, "PLAY");
            map.ShopButton = Scenes.Button("ShopButton", root);
            Scenes.Label(map.ShopButton, "SHOP");
            map.BackButton = Scenes.Button("BackButton", root);
            Scenes.Label(map.BackButton, "BACK");
            map.statsButton = Scenes.Button("statsButton", root);
            Scenes.Label(map.statsButton, "STATS");
            map.TotalFansLabel = Scenes.Text("TotalFansLabel", root);
            map.TotalCoinsLabel = Scenes.Text("TotalCoinsLabel", root);

            // Stats dialog: tapping it closes it; its StatsDialog fills the totals when it opens.
            map.statsDialog = Scenes.Cover(Scenes.ImageButton("statsDialog", root, false));
            Transform stats = map.statsDialog.transform;
            Scenes.Text("hitsCaption", stats, "CROSSBAR HITS");
            Scenes.Text("volleysCaption", stats, "VOLLEYS");
            Scenes.Text("bicyclesCaption", stats, "BICYCLE KICKS");
            StatsDialog statsDialog = map.statsDialog.gameObject.AddComponent<StatsDialog>();
            statsDialog.hits = Scenes.Text("hits", stats);
            statsDialog.volleys = Scenes.Text("volleys", stats);
            statsDialog.bicycles = Scenes.Text("bicycles", stats);

            map.socialDialog = Scenes.SocialDialog("socialDialog", root);

            ReporterController reporter = Scenes.Reporter("Reporter", root);

            // First visit: a tappable panel that walks through the messages, then hides itself and the reporter.
            Image firstEntryPanel = Scenes.Cover(Scenes.ImageButton("FirstEntry", root, false));
            FirstEntry firstEntry = firstEntryPanel.gameObject.AddComponent<FirstEntry>();
            firstEntry.Reporter = reporter;
            firstEntry.messages = new[]
            {
                "Welcome to the World Tour!",
                "Tap a pin to choose a country.",
                "Press PLAY and hit the crossbar to win fans and coins!",
            };
            map.FirstEntry = firstEntryPanel.gameObject;

            map.Scrim = Scenes.Scrim("Scrim", root);

            Wire.Fill(map, statsDialog, firstEntry, reporter);
        }

        // A map pin with its card. The pin of country n+1 appears when country n's first three objectives
        // are done: ShowUnlockedPins reads Locations[n].UnlockFlag, which is country n's FirstThreeDone key.
        static LocationPin Location(int number, CountryData country, Transform parent)
        {
            LocationPin location = Wire.Add<LocationPin>("Location" + number, parent);
            Transform t = location.transform;
            location.Pin = Scenes.Button("Pin" + number, t, number == 1);
            location.Particles = Wire.Add<ParticleSystem>("Particles" + number, t);
            location.Card = Wire.Add<CanvasGroup>("Card" + number, t);
            Transform card = location.Card.transform;
            Scenes.Text("CountryName" + number, card, country.Name);
            location.FanCountLabel = Scenes.Text("FanCount" + number, card);
            location.AssetBundleName = "country" + number;
            location.MaxFans = country.MaxFans;
            location.FanAmount = country.FanAmount;
            location.UnlockFlag = country.FirstThreeDone;
            return location;
        }
    }
}
