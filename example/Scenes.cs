// The game's seven scenes (saved by the Unity editor, not in the repository) are built in code by the
// builders in Scenes/; this registers them and the country asset bundles with the stand-in engine.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CrossbarChallenge.Host
{
    internal static class Scenes
    {
        public static void Register()
        {
            EngineHost.RegisterScene("MainMenu", MainMenuScene.Build);
            EngineHost.RegisterScene("Tutorial", TutorialScene.Build);
            EngineHost.RegisterScene("GameMenus", GameMenusScene.Build);
            EngineHost.RegisterScene("Shop", ShopScene.Build);
            EngineHost.RegisterScene("Gameplay", GameplayScene.Build);
            EngineHost.RegisterScene("Cup", CupScene.Build);
            EngineHost.RegisterScene("CupSelection", CupSelectionScene.Build);
            Content.RegisterBundles();
        }

        // Small helpers for the UI pieces the builders place by hand.

        public static Button Button(string name, Transform parent, bool active = true)
        {
            Button b = Wire.Add<Button>(name, parent);
            b.gameObject.SetActive(active);
            return b;
        }

        public static Image Image(string name, Transform parent, bool active = true)
        {
            Image i = Wire.Add<Image>(name, parent);
            i.sprite = Content.Sprite(name);
            i.gameObject.SetActive(active);
            return i;
        }

        // Stretches a full-screen overlay (a dialog's background, a dimmer) over its canvas: the host's taps
        // land on it while it is up and drawn above the tapped button.
        public static T Cover<T>(T overlay) where T : Component
        {
            RectTransform r = (RectTransform)overlay.transform;
            r.anchorMin = Vector2.zero;
            r.anchorMax = Vector2.one;
            return overlay;
        }

        // An Image that is also pressed as a button (dialog backgrounds that close on a tap).
        public static Image ImageButton(string name, Transform parent, bool active = true)
        {
            Image i = Image(name, parent, active);
            i.gameObject.AddComponent<Button>();
            return i;
        }

        public static TextMeshProUGUI Text(string name, Transform parent, string text = "", bool active = true)
        {
            TextMeshProUGUI t = Wire.Add<TextMeshProUGUI>(name, parent);
            t.text = text;
            t.gameObject.SetActive(active);
            return t;
        }

        // A caption inside a button or panel (what the artwork says).
        public static TextMeshProUGUI Label(Component parent, string text)
        {
            return Text(parent.gameObject.name + "Label", parent.transform, text);
        }

        public static GameObject Panel(string name, Transform parent, bool active = true)
        {
            return Wire.Obj(name, parent, active);
        }

        public static CanvasGroup Scrim(string name, Transform parent)
        {
            CanvasGroup g = Wire.Add<CanvasGroup>(name, parent);
            Image i = g.gameObject.AddComponent<Image>();
            i.raycastTarget = false;
            return g;
        }

        // A reporter banner: an Image that slides in with its speech text.
        public static ReporterController Reporter(string name, Transform parent)
        {
            Image banner = Image(name, parent);
            ReporterController r = banner.gameObject.AddComponent<ReporterController>();
            r.speech = Text("speech", banner.transform);
            banner.rectTransform.anchoredPosition = new Vector2(0f, -400f);
            return r;
        }

        // A share pop-up with its Message and a close button (inactive until the game opens it).
        public static SocialDialog SocialDialog(string name, Transform parent)
        {
            Image panel = Image(name, parent);
            SocialDialog d = panel.gameObject.AddComponent<SocialDialog>();
            d.Message = Text("Message", panel.transform);
            Button close = Button("socialDialogClose", panel.transform);
            Label(close, "OK");
            close.onClick.AddListener(() => panel.gameObject.SetActive(false));
            panel.gameObject.SetActive(false);
            return d;
        }

        public static Camera Camera(string name, bool enabled)
        {
            Camera c = Wire.Add<Camera>(name);
            c.enabled = enabled;
            return c;
        }
    }
}
