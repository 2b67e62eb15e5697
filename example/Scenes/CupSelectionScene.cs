// The "CupSelection" scene: the four cup icons (locked, playable or won) sharing one row of four round
// cards, the back button, the rays behind the cups, and the first-entry panel with its reporter. Each
// card's playNow button is wired as in the editor: it calls CupSelection.OnPlayClicked with the card's index.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CrossbarChallenge.Host
{
    internal static class CupSelectionScene
    {
        public static void Build()
        {
            Camera camera = Wire.Add<Camera>("cupCamera");
            camera.enabled = false;

            GameObject canvas = Pieces.Canvas("cupCanvas");
            Transform ui = canvas.transform;

            CupSelection selection = Wire.Add<CupSelection>("CupSelection");
            selection.cupCamera = camera;
            selection.cupCanvas = canvas;
            selection.CupDatas = Content.Cups;
            selection.raysOfLight = Scenes.Image("raysOfLight", ui);
            selection.Scrim = Pieces.Scrim("Scrim", ui);
            selection.BackButton = Scenes.Button("BackButton", ui);

            // One row of round cards, filled by whichever cup is playable.
            var cards = new CupCardController[4];
            GameObject cardRow = Wire.Obj("Cards", ui);
            for (int i = 0; i < cards.Length; i++)
            {
                CupCardController card = Wire.Add<CupCardController>("Card" + (i + 1), cardRow.transform);
                card.plainCard = Content.Sprite("plainCard");
                card.mainCard = Content.Sprite("mainCard");
                Wire.Fill(card);
                // Until a cup fills them, the cards show locked.
                card.locker.SetActive(true);
                card.tick.SetActive(false);
                card.done.SetActive(false);
                card.playNow.gameObject.SetActive(false);
                card.time.gameObject.SetActive(false);
                card.timer.gameObject.SetActive(false);
                card.objective.gameObject.SetActive(false);
                int index = i;
                card.playNow.onClick.AddListener(() => selection.OnPlayClicked(index));
                cards[i] = card;
            }

            TextMeshProUGUI bottomLabel = Scenes.Text("BottomLabel", ui);

            var icons = new CupIcon[Content.Cups.Length];
            GameObject iconRow = Wire.Obj("CupIcons", ui);
            for (int i = 0; i < icons.Length; i++)
            {
                CupIcon icon = Wire.Add<CupIcon>("CupIcon" + (i + 1), iconRow.transform);
                icon.CardControllers = cards;
                icon.BottomLabel = bottomLabel;
                icon.cupSelection = selection;
                icon.colorIcon = Content.Sprite("colorIcon" + (i + 1));
                Wire.Fill(icon);
                // The playable cup in colour, the grey icon while locked (colorIcon once won).
                icon.cup.AddComponent<Image>().sprite = Content.Cups[i].CupIcon;
                icon.icon.sprite = Content.Sprite("greyIcon" + (i + 1));
                icon.tick.SetActive(false);
                icons[i] = icon;
            }
            selection.CupIcons = icons;

            // The first-entry panel: a full-screen button stepping through the reporter's messages.
            ReporterController reporter = Scenes.Reporter("Reporter", ui);
            GameObject firstEntry = Pieces.Dialog("cupFirstEntry", ui);
            FirstEntry entry = firstEntry.AddComponent<FirstEntry>();
            entry.Reporter = reporter;
            entry.messages = new[]
            {
                "Welcome to the Cup Challenge!",
                "Win the four rounds of a cup before the clock runs out to get its prize.",
                "Winning a cup unlocks the next one. Good luck!",
            };
            selection.cupFirstEntry = firstEntry;

            Wire.Fill(selection, reporter);
        }
    }
}
