// The example host: starts the game on the stand-in engine (what Unity does at launch) and carries out the
// typed commands (taps, keys, swipes, contacts, waiting, pausing, showing the screen and the saved values).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace CrossbarChallenge.Host
{
    /// <summary>
    /// Holds the state of one game start: Start builds content and scenes, Do runs commands, and
    /// every message from the host or from EngineHost goes through Print into Lines and the output
    /// callback.
    /// </summary>
    public class GameHost
    {
        /// <summary>
        /// Printed for an unknown verb, a wrong word count, or a number that fails to parse.
        /// </summary>
        public const string Usage = "commands: tap NAME | key escape | swipe DX DY SECONDS | touch | hit TAG [NAME] | ball Y | "
            + "wait SECONDS | pause | resume | show | prefs | ad close | quit";

        /// <summary>
        /// The seven scenes Start waits for; FindButton also searches them in this order after the
        /// active one.
        /// </summary>
        static readonly string[] SceneNames = { "MainMenu", "Tutorial", "GameMenus", "Shop", "Gameplay", "Cup", "CupSelection" };
        /// <summary>
        /// Tried in this order on each object when looking for the ball in play.
        /// </summary>
        static readonly Type[] BallTypes = { typeof(BallController), typeof(TutorialBallController), typeof(CupBallController) };

        /// <summary>
        /// Every line passed to Print, kept in order, so callers can read back what a command
        /// printed.
        /// </summary>
        public readonly List<string> Lines = new List<string>();
        readonly Action<string> output;
        /// <summary>
        /// Set by pause and cleared by resume; while it is set, wait sleeps instead of running
        /// frames.
        /// </summary>
        bool paused;

        public GameHost(Action<string> output = null)
        {
            // Without a callback, lines go to the console.
            this.output = output ?? Console.WriteLine;
        }

        public bool QuitRequested { get; private set; }

        // Frames keep pace with the real clock during a wait, as on a device, so the game's real-clock
        // countdowns (pack timer, cup rounds) agree with its game time. Tests leave it off.
        public bool RealTime { get; set; }

        public void Start()
        {
            // Print is hooked both before and after Reset, so messages reach Lines whatever state
            // Reset leaves EngineHost.Output in.
            EngineHost.Output = Print;
            EngineHost.Reset();
            EngineHost.Output = Print;
            // Clears the previous run's pause and quit state, so Start can be called again.
            paused = false;
            QuitRequested = false;
            Content.Create();
            Scenes.Register();
            EngineHost.LoadFirstScene("MainMenu");
            // GlobalContext starts on the first frame and loads the other six scenes over the next ones.
            for (int i = 0; i < 30 && !SceneNames.All(n => SceneManager.GetSceneByName(n).isLoaded); i++)
            {
                EngineHost.Step();
            }
        }

        public void Print(string line)
        {
            Lines.Add(line);
            output(line);
        }

        // Carries out one typed command.
        public void Do(string command)
        {
            // A null separator splits on any whitespace and empty entries are dropped, so "swipe
            // 10   0 0.5" yields four words.
            string[] words = (command ?? "").Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # are ignored.
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return;
            }
            // Only the verb and the words escape and close are case-insensitive; button names and
            // tags are compared exactly as typed.
            string verb = words[0].ToLowerInvariant();
            try
            {
                if (verb == "tap" && words.Length == 2)
                {
                    Tap(words[1]);
                }
                else if (verb == "key" && words.Length == 2 && words[1].ToLowerInvariant() == "escape")
                {
                    Input.PressKey(KeyCode.Escape);
                    // One frame runs so scripts reading input see the key.
                    EngineHost.Step();
                }
                else if (verb == "swipe" && words.Length == 4)
                {
                    Swipe(new Vector2(Number(words[1]), Number(words[2])), Number(words[3]));
                }
                else if (verb == "touch" && words.Length == 1)
                {
                    // A touch is a zero-length swipe held for 0.1 seconds.
                    Swipe(Vector2.zero, 0.1f);
                }
                else if (verb == "hit" && (words.Length == 2 || words.Length == 3))
                {
                    // An optional third word narrows the match to an object name.
                    Hit(words[1], words.Length == 3 ? words[2] : null);
                }
                else if (verb == "ball" && words.Length == 2)
                {
                    PlaceBall(Number(words[1]));
                }
                else if (verb == "wait" && words.Length == 2)
                {
                    Wait(Number(words[1]));
                }
                else if (verb == "pause" && words.Length == 1)
                {
                    paused = true;
                    // No frame runs on pause.
                    EngineHost.Pause(true);
                }
                else if (verb == "resume" && words.Length == 1)
                {
                    paused = false;
                    EngineHost.Pause(false);
                    // One frame runs right after resuming.
                    EngineHost.Step();
                }
                else if (verb == "show" && words.Length == 1)
                {
                    Show();
                }
                else if (verb == "prefs" && words.Length == 1)
                {
                    Prefs();
                }
                else if (verb == "ad" && words.Length == 2 && words[1].ToLowerInvariant() == "close")
                {
                    // Only sets the flag; no frame runs.
                    Tapdaq.AdManager.CloseNextVideoEarly = true;
                }
                else if (verb == "quit" && words.Length == 1)
                {
                    // Only raises the flag; the caller decides when to stop.
                    QuitRequested = true;
                }
                else
                {
                    Print(Usage);
                }
            }
            catch (FormatException)
            {
                // A number that fails to parse in Number lands here and the usage is printed;
                // other exceptions are not caught.
                Print(Usage);
            }
        }

        static float Number(string s)
        {
            // Invariant culture, so "0.5" parses whatever the machine's locale.
            return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        // ---- tap ----

        void Tap(string name)
        {
            Button button = FindButton(name);
            if (button == null)
            {
                Print("no button " + name);
                return;
            }
            // Even when the named button is found, a full-screen overlay drawn after it takes the
            // tap.
            GameObject cover = CoverAbove(button.gameObject);
            if (cover != null)
            {
                Print(cover.name + " took the tap");
                // The overlay's own Button, if it has one, is pressed instead; without one the tap
                // presses nothing but still runs a frame.
                button = cover.GetComponent<Button>();
            }
            if (button != null && button.enabled && button.interactable)
            {
                try
                {
                    // Exceptions from click handlers are logged rather than thrown, so the command
                    // loop goes on.
                    button.onClick.Invoke();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            // A frame runs whether or not a click happened.
            EngineHost.Step();
        }

        // A full-screen overlay that is up and drawn above go (later in its canvas, not inside go): it takes
        // the tap where a finger would press go. Overlays are Graphics stretched over their canvas (Scenes.Cover).
        static GameObject CoverAbove(GameObject go)
        {
            // Becomes true at go and stays true, so among the root's descendants only those listed
            // at or after go are considered.
            bool passed = false;
            foreach (Transform t in go.transform.root.GetComponentsInChildren<Transform>())
            {
                passed = passed || t == go.transform;
                RectTransform r = t as RectTransform;
                Graphic g = t.GetComponent<Graphic>();
                // IsChildOf is also true for go itself, so go and everything under it are skipped;
                // a match must stretch over its parent (anchors 0,0 to 1,1), draw, catch raycasts
                // and be pressable.
                if (passed && !t.IsChildOf(go.transform) && r != null && r.anchorMin == Vector2.zero && r.anchorMax == Vector2.one
                    && g != null && g.enabled && g.raycastTarget && Visible(t.gameObject, true))
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        // The pressable button with that name: the active scene's first, then any loaded scene's.
        Button FindButton(string name)
        {
            // The first visible, enabled and interactable Button with the name wins; hidden or
            // disabled ones of the same name are skipped, and a later scene can still supply one.
            foreach (string scene in ScenesActiveFirst())
            {
                foreach (GameObject go in EngineHost.SceneObjects(scene))
                {
                    if (go.name != name || !Visible(go, true))
                    {
                        continue;
                    }
                    Button b = go.GetComponent<Button>();
                    if (b != null && b.enabled && b.interactable)
                    {
                        return b;
                    }
                }
            }
            return null;
        }

        static IEnumerable<string> ScenesActiveFirst()
        {
            // The active scene is yielded first and then skipped in the list below, so no scene is
            // searched twice.
            string active = SceneManager.GetActiveScene().name;
            yield return active;
            // DontDestroyOnLoad is searched last, for objects kept across scene loads.
            foreach (string s in SceneNames.Concat(new[] { "DontDestroyOnLoad" }))
            {
                if (s != active)
                {
                    yield return s;
                }
            }
        }

        // Active in the hierarchy, not scaled to nothing, not under a disabled Canvas, a reporter banner slid off
        // screen, or a fully transparent CanvasGroup; to be pressed, not under a CanvasGroup that is not interactable or lets taps through.
        static bool Visible(GameObject go, bool pressing = false)
        {
            if (!go.activeInHierarchy)
            {
                return false;
            }
            // Walks from go up to the root; failing a check at any one level hides go.
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                Canvas canvas = t.GetComponent<Canvas>();
                // A zero scale on either axis, on go or on any ancestor, counts as hidden.
                if (t.localScale.x == 0f || t.localScale.y == 0f || canvas != null && !canvas.enabled)
                {
                    return false;
                }
                ReporterController reporter = t.GetComponent<ReporterController>();
                if (reporter != null && ((RectTransform)t).anchoredPosition.y <= -399f)
                {
                    return false;
                }
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                // For pressing, an enabled CanvasGroup must be interactable and block raycasts;
                // for showing, it only needs an alpha above zero.
                if (group != null && group.enabled && (pressing ? !group.interactable || !group.blocksRaycasts : group.alpha <= 0f))
                {
                    return false;
                }
            }
            return true;
        }

        // ---- touches ----

        // A finger put down away from "interactive" UI, held for the given seconds, lifted at start + delta.
        void Swipe(Vector2 delta, float seconds)
        {
            Vector2 start = TouchStart();
            // Frames at 60 per second, at least one: a touch (0.1 s) gives 6, a 0.5 s swipe 30.
            int frames = Math.Max(1, (int)Math.Round(seconds * 60f));
            Input.SetMousePosition(start);
            // The first frame carries Began at the start point.
            Input.SetTouches(new Touch(0, start, TouchPhase.Began));
            EngineHost.Step();
            for (int i = 1; i < frames; i++)
            {
                // Frames 1 to frames-1 move the finger by the fraction i/frames of delta, so with
                // 30 frames the last Moved is at 29/30 and the full delta is reached only on
                // Ended; a zero delta reports Stationary instead, giving a touch 1 Began, 5
                // Stationary and 1 Ended frame.
                Vector2 at = start + delta * ((float)i / frames);
                Input.SetTouches(new Touch(0, at, delta == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved));
                EngineHost.Step();
            }
            Input.SetTouches(new Touch(0, start + delta, TouchPhase.Ended));
            EngineHost.Step();
            // Clearing the touches leaves no finger down on the next frame.
            Input.SetTouches();
        }

        static Vector2 TouchStart()
        {
            // Tried in order: two points on the centre line, then four side points, then a spot
            // near the bottom-left corner.
            Vector2[] candidates =
            {
                new Vector2(Screen.width * 0.5f, Screen.height * 0.3f),
                new Vector2(Screen.width * 0.5f, Screen.height * 0.5f),
                new Vector2(Screen.width * 0.25f, Screen.height * 0.2f),
                new Vector2(Screen.width * 0.75f, Screen.height * 0.2f),
                new Vector2(Screen.width * 0.25f, Screen.height * 0.6f),
                new Vector2(Screen.width * 0.75f, Screen.height * 0.6f),
                new Vector2(10f, 10f),
            };
            EventSystem system = EventSystem.current;
            if (system == null)
            {
                // With no EventSystem nothing can be checked, so the first candidate is used.
                return candidates[0];
            }
            foreach (Vector2 p in candidates)
            {
                List<RaycastResult> hits = new List<RaycastResult>();
                system.RaycastAll(new PointerEventData(system) { position = p }, hits);
                // A point is taken when nothing is hit or the frontmost hit is not tagged
                // "interactive"; hits behind the first are not looked at.
                if (hits.Count == 0 || hits[0].gameObject.tag != "interactive")
                {
                    return p;
                }
            }
            // If every candidate lands on interactive UI, the first one is used anyway.
            return candidates[0];
        }

        // ---- the ball ----

        // The ball in play: the active scene's live ball component.
        static MonoBehaviour Ball()
        {
            // Scans the active scene only; the first active object carrying any of BallTypes is
            // returned, so a second ball later in the scene is never reached.
            foreach (GameObject go in EngineHost.SceneObjects(SceneManager.GetActiveScene().name))
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Type t in BallTypes)
                {
                    MonoBehaviour ball = go.GetComponent(t) as MonoBehaviour;
                    if (ball != null)
                    {
                        return ball;
                    }
                }
            }
            return null;
        }

        // A contact between the ball and the first active object of the active scene with that tag (and
        // name): both sides get the collision (or trigger) message their scripts define.
        void Hit(string tag, string name)
        {
            MonoBehaviour ball = Ball();
            if (ball == null)
            {
                Print("no ball in play");
                return;
            }
            // The first active object in scene order with the tag, and with the name when one is
            // given.
            GameObject other = EngineHost.SceneObjects(SceneManager.GetActiveScene().name)
                .FirstOrDefault(go => go.activeInHierarchy && go.tag == tag && (name == null || go.name == name));
            if (other == null)
            {
                Print("no object tagged " + tag + (name == null ? "" : " named " + name));
                return;
            }
            // The ball's current velocity, or zero without a Rigidbody2D; the other side gets its
            // negation, since each sees the other move the opposite way.
            Vector2 velocity = ball.GetComponent<Rigidbody2D>() != null ? ball.GetComponent<Rigidbody2D>().velocity : Vector2.zero;
            // The ball's side first, then the other object's, then one frame.
            Contact(ball.gameObject, other, velocity);
            Contact(other, ball.gameObject, -velocity);
            EngineHost.Step();
        }

        // Sends OnCollisionEnter2D (or, for scripts that only have it, OnTriggerEnter2D) to self's scripts.
        static void Contact(GameObject self, GameObject other, Vector2 relativeVelocity)
        {
            foreach (MonoBehaviour mb in self.GetComponents<MonoBehaviour>())
            {
                // Missing and disabled scripts get no message.
                if (mb == null || !mb.enabled)
                {
                    continue;
                }
                MethodInfo collision = Message(mb, "OnCollisionEnter2D", typeof(Collision2D));
                MethodInfo trigger = Message(mb, "OnTriggerEnter2D", typeof(Collider2D));
                try
                {
                    if (collision != null)
                    {
                        // A script with both methods gets only the collision message.
                        collision.Invoke(mb, new object[] { new Collision2D(other, relativeVelocity) });
                    }
                    else if (trigger != null)
                    {
                        // When other has no Collider2D one is added, and it stays on the object
                        // after the call.
                        Collider2D collider = other.GetComponent<Collider2D>() ?? other.AddComponent<Collider2D>();
                        trigger.Invoke(mb, new object[] { collider });
                    }
                }
                catch (TargetInvocationException e)
                {
                    // Reflection wraps whatever the handler throws; the inner exception is logged
                    // and the remaining scripts still get their message.
                    Debug.LogException(e.InnerException);
                }
            }
        }

        static MethodInfo Message(MonoBehaviour mb, string name, Type parameter)
        {
            // DeclaredOnly at each level of the walk finds private handlers declared in base
            // classes, which a single GetMethod on the script's own type would miss; the walk
            // stops before MonoBehaviour.
            for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, new[] { parameter }, null);
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }

        void PlaceBall(float y)
        {
            MonoBehaviour ball = Ball();
            if (ball == null)
            {
                Print("no ball in play");
                return;
            }
            Vector3 p = ball.transform.localPosition;
            // Only the local y changes, x and z are kept, and a frame runs so the game sees the
            // new height.
            ball.transform.localPosition = new Vector3(p.x, y, p.z);
            EngineHost.Step();
        }

        // ---- time ----

        // Game time runs only while the app is in the foreground. While paused (the player is away, e.g.
        // sharing on Twitter) no frame runs and the wait is real time: the tweet bonus compares
        // System.DateTime.Now, which the host cannot fake.
        void Wait(float seconds)
        {
            if (paused)
            {
                // Blocks the thread for the whole time without stepping any frame.
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(seconds));
            }
            else if (RealTime)
            {
                var clock = System.Diagnostics.Stopwatch.StartNew();
                // Frame n is due at n/60 seconds: wait 2 runs 120 frames, sleeping after each one
                // that ran ahead of its due time; late frames are not skipped, so slow steps make
                // the wait longer.
                for (int frame = 1; frame <= (int)Math.Round(seconds * 60f); frame++)
                {
                    EngineHost.Step();
                    TimeSpan due = TimeSpan.FromSeconds(frame / 60.0);
                    if (clock.Elapsed < due)
                    {
                        System.Threading.Thread.Sleep(due - clock.Elapsed);
                    }
                }
            }
            else
            {
                // Without RealTime the whole span goes to EngineHost.Run, with no sleeping here.
                EngineHost.Run(seconds);
            }
        }

        // ---- show / prefs ----

        void Show()
        {
            // Only the active scene is reported.
            string scene = SceneManager.GetActiveScene().name;
            Print("scene: " + scene);
            List<string> images = new List<string>();
            foreach (GameObject go in EngineHost.SceneObjects(scene))
            {
                // Hidden objects are skipped by the showing rules, not the pressing ones.
                if (!Visible(go))
                {
                    continue;
                }
                TextMeshProUGUI text = go.GetComponent<TextMeshProUGUI>();
                // Texts on or under a Button are left to that button's line, where Parts lists
                // them.
                if (Shows(text) && ButtonAbove(go) == null)
                {
                    Print("  text " + go.name + ": " + Flat(text.text));
                }
                Button button = go.GetComponent<Button>();
                if (button != null)
                {
                    // Buttons are listed even when they cannot be pressed, marked as not
                    // interactable.
                    Print("  button " + go.name + Parts(button) + (button.enabled && button.interactable ? "" : " (not interactable)"));
                }
                else if (go.GetComponent<Image>() != null && ButtonAbove(go) == null)
                {
                    // Images not on or under any button are gathered into a single images line.
                    images.Add(ImageName(go.GetComponent<Image>()));
                }
                SkeletonAnimation spine = go.GetComponent<SkeletonAnimation>();
                if (spine != null)
                {
                    // A dash stands for no animation or no skin.
                    Print("  spine " + go.name + ": " + (spine.AnimationName ?? "-") + " (skin " + (spine.skeleton.Skin == null ? "-" : spine.skeleton.Skin.Name) + ")");
                }
            }
            if (images.Count > 0)
            {
                Print("  images: " + string.Join(", ", images));
            }
            SoundSystem sound = Object.FindObjectOfType<SoundSystem>();
            AudioSource loop = sound == null ? null : sound.GetComponent<AudioSource>();
            // Music is the SoundSystem object's own AudioSource, named only while it plays a clip.
            Print("  music: " + (loop != null && loop.isPlaying && loop.clip != null ? loop.clip.name : "off"));
            if (sound != null && sound.sfx != null && sound.sfx.lastOneShot != null)
            {
                Print("  last sound: " + sound.sfx.lastOneShot.name);
            }
        }

        // A button's captions [..] and the pictures on it {..}.
        static string Parts(Button button)
        {
            List<string> captions = new List<string>();
            List<string> pictures = new List<string>();
            foreach (Transform t in button.GetComponentsInChildren<Transform>())
            {
                // Skips the button itself, hidden children, and children that belong to a nested
                // Button, which gets its own line.
                if (t == button.transform || !Visible(t.gameObject) || ButtonAbove(t.gameObject) != button)
                {
                    continue;
                }
                TextMeshProUGUI caption = t.GetComponent<TextMeshProUGUI>();
                if (Shows(caption))
                {
                    captions.Add(Flat(caption.text));
                }
                Image image = t.GetComponent<Image>();
                // Images count whenever they are enabled; unlike texts, their colour is not
                // checked.
                if (image != null && image.enabled)
                {
                    pictures.Add(ImageName(image));
                }
            }
            return (captions.Count > 0 ? " [" + string.Join(" | ", captions) + "]" : "")
                + (pictures.Count > 0 ? " {" + string.Join(", ", pictures) + "}" : "");
        }

        // A text that is drawn: enabled, not faded out, not empty.
        static bool Shows(TextMeshProUGUI text)
        {
            return text != null && text.enabled && text.color.a > 0f && !string.IsNullOrEmpty(text.text);
        }

        // The object's name, and the sprite's when it shows another one.
        static string ImageName(Image image)
        {
            string name = image.gameObject.name;
            // An object "Icon" showing the sprite "ball_gold" gives "Icon:ball_gold"; when the
            // names match or there is no sprite, just "Icon".
            return image.sprite != null && image.sprite.name != name ? name + ":" + image.sprite.name : name;
        }

        // The nearest Button on the object or above it (its caption texts are shown with it).
        static Button ButtonAbove(GameObject go)
        {
            // Starts at go itself, so a Button on go is returned before any parent's.
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                Button b = t.GetComponent<Button>();
                if (b != null)
                {
                    return b;
                }
            }
            return null;
        }

        static string Flat(string text)
        {
            // Newlines become spaces and carriage returns are dropped, so a "\r\n" turns into a
            // single space.
            return text.Replace("\n", " ").Replace("\r", "");
        }

        // Every saved value, sorted by key.
        void Prefs()
        {
            List<string> lines = PlayerPrefs.All.Select(pair => pair.Key + " = " + pair.Value).ToList();
            // Ordinal order compares character codes, so upper-case keys sort before lower-case
            // ones.
            lines.Sort(StringComparer.Ordinal);
            if (lines.Count == 0)
            {
                // Nothing else is printed when there are no saved values.
                Print("(no saved values)");
            }
            foreach (string line in lines)
            {
                Print("  " + line);
            }
        }
    }
}
