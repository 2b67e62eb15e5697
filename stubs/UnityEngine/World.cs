// Stand-in for Unity's player loop and object registry (the Unity engine is not available here): live
// objects, activation/enabling messages, the frame order, pending destroys, scene loading.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        static int nextHandle;
        public readonly int handle = ++nextHandle;
        public string name;
        public bool isLoaded;
    }

    internal static class World
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly List<(Object obj, float due)> pendingDestroys = new List<(Object, float)>();
        static readonly List<(AsyncOperation op, int frame, Action complete)> pendingOps = new List<(AsyncOperation, int, Action)>();
        static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();
        static int deferDepth;
        internal static SceneData building;
        internal static SceneData activeScene;
        static SceneData dontDestroyScene;

        internal static SceneData DontDestroyScene
        {
            get
            {
                if (dontDestroyScene == null)
                {
                    dontDestroyScene = new SceneData { name = "DontDestroyOnLoad", isLoaded = true };
                }
                return dontDestroyScene;
            }
        }

        internal static SceneData ActiveScene
        {
            get
            {
                if (activeScene == null)
                {
                    activeScene = new SceneData { name = "", isLoaded = true };
                    scenes.Add(activeScene);
                }
                return activeScene;
            }
        }

        internal static void Clear()
        {
            foreach (GameObject go in objects.ToArray())
            {
                MarkDestroyed(go);
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            scenes.Clear();
            sceneBuilders.Clear();
            pendingDestroys.Clear();
            pendingOps.Clear();
            deferred.Clear();
            deferDepth = 0;
            building = null;
            activeScene = null;
            dontDestroyScene = null;
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb)
                {
                    mb.invokes.Clear();
                    mb.coroutines.Clear();
                }
            }
            go.destroyed = true;
        }

        // ---- registry ----

        internal static void Register(GameObject go)
        {
            go.sceneData = building ?? ActiveScene;
            objects.Add(go);
        }

        // The components of that type on active objects.
        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (type.IsInstanceOfType(c) && !c.destroyed)
                    {
                        yield return c;
                    }
                }
            }
        }

        internal static void MoveToScene(GameObject go, SceneData scene)
        {
            go.sceneData = scene;
            foreach (Transform child in go.transform.children)
            {
                MoveToScene(child.go, scene);
            }
        }

        // ---- activation ----

        internal static void BeginDefer()
        {
            deferDepth++;
        }

        internal static void EndDefer()
        {
            deferDepth--;
            if (deferDepth > 0)
            {
                return;
            }
            deferDepth = 0;
            while (deferred.Count > 0)
            {
                MonoBehaviour[] batch = deferred.ToArray();
                deferred.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    Wake(mb);
                }
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.go.activeInHierarchy)
            {
                Activate(c);
            }
        }

        static void Activate(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (deferDepth > 0)
                {
                    deferred.Add(mb);
                }
                else
                {
                    Wake(mb);
                }
            }
        }

        // Awake once (when first active), then OnEnable if enabled.
        static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed || mb.go == null || !mb.go.activeInHierarchy)
            {
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                mb.CallMessage("Awake");
            }
            if (!mb.destroyed && mb.enabled && !mb.enableCalled && mb.go.activeInHierarchy)
            {
                mb.enableCalled = true;
                mb.CallMessage("OnEnable");
            }
        }

        internal static void Activated(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Activate(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.go.activeSelf && !child.go.destroyed)
                {
                    Activated(child.go);
                }
            }
        }

        internal static void Deactivated(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    Disable(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.go.activeSelf)
                {
                    Deactivated(child.go);
                }
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (mb.enableCalled)
            {
                mb.enableCalled = false;
                mb.CallMessage("OnDisable");
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour mb && !mb.destroyed && mb.go != null && mb.go.activeInHierarchy)
            {
                if (mb.enabled)
                {
                    Activate(mb);
                }
                else
                {
                    Disable(mb);
                }
            }
        }

        // ---- destroying ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroys.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                List<GameObject> tree = new List<GameObject>();
                CollectTree(go, tree);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is MonoBehaviour mb)
                        {
                            mb.StopAllCoroutines();
                            Disable(mb);
                        }
                    }
                }
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                        {
                            mb.CallMessage("OnDestroy");
                        }
                    }
                }
                if (go.transform.parentTransform != null)
                {
                    go.transform.parentTransform.children.Remove(go.transform);
                }
                foreach (GameObject g in tree)
                {
                    MarkDestroyed(g);
                    objects.Remove(g);
                    foreach (Component c in g.components)
                    {
                        if (c is MonoBehaviour mb)
                        {
                            behaviours.Remove(mb);
                        }
                    }
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    Disable(mb);
                    if (mb.awoken)
                    {
                        mb.CallMessage("OnDestroy");
                    }
                    mb.invokes.Clear();
                    behaviours.Remove(mb);
                }
                comp.destroyed = true;
                comp.go?.components.Remove(comp);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void CollectTree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.children)
            {
                CollectTree(child.go, into);
            }
        }

        // ---- asynchronous operations (bundles, scenes): they complete on a later frame ----

        internal static void Schedule(AsyncOperation op, Action complete)
        {
            // Every operation completes on the next frame here; in Unity the number of frames a
            // load takes depends on the load.
            pendingOps.Add((op, Time.frameCount + 1, complete));
        }

        static void RunPendingOps()
        {
            foreach (var p in pendingOps.ToArray())
            {
                if (Time.frameCount >= p.frame)
                {
                    pendingOps.Remove(p);
                    p.complete?.Invoke();
                    p.op.Complete();
                }
            }
        }

        // ---- scenes ----

        internal static SceneData BuildScene(string name, LoadSceneMode mode)
        {
            Action build;
            if (!sceneBuilders.TryGetValue(name, out build))
            {
                return null;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData old in scenes.ToArray())
                {
                    UnloadScene(old);
                }
            }
            SceneData scene = new SceneData { name = name };
            scenes.Add(scene);
            SceneData previous = building;
            building = scene;
            BeginDefer();
            try
            {
                build();
            }
            finally
            {
                building = previous;
                scene.isLoaded = true;
                if (mode == LoadSceneMode.Single || activeScene == null)
                {
                    activeScene = scene;
                }
                EndDefer();
            }
            return scene;
        }

        internal static void UnloadScene(SceneData scene)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.sceneData == scene && go.transform.parentTransform == null && !go.destroyed)
                {
                    DestroyNow(go);
                }
            }
            scene.isLoaded = false;
            scenes.Remove(scene);
            if (activeScene == scene)
            {
                activeScene = null;
                foreach (SceneData s in scenes)
                {
                    activeScene = s;
                    break;
                }
            }
        }

        // ---- the frame ----

        internal static void Frame()
        {
            // One call is one frame, in this order: clock, input, finished loads, Start, Update,
            // due invokes, ready coroutines, LateUpdate, then due destroys; unlike Unity's loop,
            // no FixedUpdate message is sent from here.
            Time.Advance();
            Input.BeginFrame();
            RunPendingOps();

            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.started && !mb.destroyed && mb.enableCalled)
                {
                    mb.started = true;
                    mb.CallMessage("Start");
                }
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && mb.enableCalled && !mb.destroyed)
                {
                    mb.CallMessage("Update");
                }
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.invokes.Count > 0 && !mb.destroyed)
                {
                    mb.RunDueInvokes();
                }
            }
            coroutines.RemoveAll(c => c.done);
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.Ready())
                {
                    c.Step();
                }
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && mb.enableCalled && !mb.destroyed)
                {
                    mb.CallMessage("LateUpdate");
                }
            }
            coroutines.RemoveAll(c => c.done);

            foreach (var d in pendingDestroys.ToArray())
            {
                if (d.due <= Time.time)
                {
                    pendingDestroys.Remove(d);
                    if (!d.obj.destroyed)
                    {
                        DestroyNow(d.obj);
                    }
                }
            }
            Input.EndFrame();
        }
    }
}
