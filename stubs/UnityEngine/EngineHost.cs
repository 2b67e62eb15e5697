// Not part of Unity: the host API through which the example program and the tests drive this stand-in
// engine (scenes, asset bundles, frames, application pause, printed output).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static Action<string> Output = Console.WriteLine;
        internal static readonly List<Exception> exceptions = new List<Exception>();
        internal static readonly Dictionary<string, Object[]> bundles = new Dictionary<string, Object[]>();

        public static bool QuitRequested { get; internal set; }

        // Exceptions thrown by game scripts inside engine callbacks (logged, as Unity does, and kept here).
        public static IReadOnlyList<Exception> Exceptions
        {
            get { return exceptions; }
        }

        // Raised at the end of Reset so other stand-ins can drop their own state.
        public static event Action AfterReset;

        internal static void Print(string line)
        {
            Output?.Invoke(line);
        }

        public static void Reset()
        {
            World.Clear();
            bundles.Clear();
            exceptions.Clear();
            Time.Reset();
            Input.Clear();
            Random.InitState(Environment.TickCount);
            QuitRequested = false;
            PlayerPrefs.Load();
            Social.Active = null;
            AfterReset?.Invoke();
        }

        public static void RegisterScene(string name, Action build)
        {
            World.sceneBuilders[name] = build;
        }

        public static void RegisterAssetBundle(string fileName, params Object[] assets)
        {
            bundles[fileName] = assets;
        }

        // A prefab: a GameObject that is an asset, in no scene (as a prefab is in Unity). It and the objects
        // parented under it are never active in a hierarchy (no Awake, Update, Find or raycast) and
        // survive scene unloads; Instantiate makes live copies of it.
        public static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            go.isPrefab = true;
            go.sceneData = null;
            return go;
        }

        public static void LoadFirstScene(string name)
        {
            if (!World.sceneBuilders.ContainsKey(name))
            {
                throw new ArgumentException("No scene registered as '" + name + "'");
            }
            SceneData scene = World.BuildScene(name, LoadSceneMode.Additive);
            World.activeScene = scene;
        }

        public static void Step()
        {
            World.Frame();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.FrameSeconds);
            for (int i = 0; i < frames; i++)
            {
                World.Frame();
            }
        }

        // OnApplicationPause(paused) on the live MonoBehaviours of active objects (Unity sends no messages to
        // inactive ones).
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in World.behaviours.ToArray())
            {
                if (!mb.destroyed && mb.go.activeInHierarchy)
                {
                    mb.CallMessage("OnApplicationPause", paused);
                }
            }
        }

        public static IEnumerable<GameObject> SceneObjects(string sceneName)
        {
            List<GameObject> result = new List<GameObject>();
            foreach (GameObject go in World.objects)
            {
                if (!go.destroyed && go.sceneData != null && go.sceneData.isLoaded && go.sceneData.name == sceneName)
                {
                    result.Add(go);
                }
            }
            return result;
        }
    }
}
