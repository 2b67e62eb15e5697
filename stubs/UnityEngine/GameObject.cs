// Stand-in for UnityEngine.GameObject (the Unity engine is not available here): a named node with a
// Transform (always a RectTransform here), components, a tag, active state and the scene it belongs to.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal SceneData sceneData;
        internal bool isPrefab;
        bool active = true;
        string goTag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                {
                    AddComponent(type);
                }
            }
        }

        // A registered object with only its transform (Instantiate adds the rest itself).
        internal GameObject(string name, bool bare)
        {
            this.name = name;
            RectTransform t = new RectTransform();
            t.go = this;
            components.Add(t);
            World.Register(this);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return goTag; }
            set { goTag = value ?? "Untagged"; }
        }

        public bool CompareTag(string tag)
        {
            return goTag == tag;
        }

        public Scene scene
        {
            get { return new Scene(sceneData); }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        // A prefab (EngineHost.Prefab) is an asset, in no scene: nothing in it is active in a hierarchy.
        public bool activeInHierarchy
        {
            get { return ActiveChain() && !transform.root.go.isPrefab; }
        }

        internal bool ActiveChain()
        {
            if (destroyed)
            {
                return false;
            }
            for (Transform t = transform; t != null; t = t.parentTransform)
            {
                if (!t.go.active)
                {
                    return false;
                }
            }
            return true;
        }

        public void SetActive(bool value)
        {
            if (destroyed || active == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            bool now = activeInHierarchy;
            if (was && !now)
            {
                World.Deactivated(this);
            }
            else if (!was && now)
            {
                World.Activated(this);
            }
        }

        internal void SetActiveRaw(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return transform;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            World.ComponentAdded(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                World.behaviours.Add(mb);
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    result.Add(t);
                }
            }
            return result.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(transform, includeInactive, found, true);
            return found.Count > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(transform, includeInactive, found, false);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> found, bool firstOnly)
        {
            if (!includeInactive && !t.go.ActiveChain())
            {
                return;
            }
            foreach (Component c in t.go.components)
            {
                if (c is T x && !c.destroyed)
                {
                    found.Add(x);
                    if (firstOnly)
                    {
                        return;
                    }
                }
            }
            foreach (Transform child in t.children.ToArray())
            {
                Collect(child, includeInactive, found, firstOnly);
                if (firstOnly && found.Count > 0)
                {
                    return;
                }
            }
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in World.objects.ToArray())
            {
                if (go.activeInHierarchy && go.name == name)
                {
                    return go;
                }
            }
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject go in World.objects.ToArray())
                {
                    if (go.transform.parentTransform == null && go.name == rootName && go.activeInHierarchy)
                    {
                        if (slash < 0)
                        {
                            return go;
                        }
                        Transform t = go.transform.Find(path.Substring(slash + 1));
                        if (t != null && t.gameObject.activeInHierarchy)
                        {
                            return t.gameObject;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// There is no list of defined tags in this stub, so a tag that is not defined gives null
        /// here, unlike Unity, which throws for a tag that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in World.objects.ToArray())
            {
                if (go.activeInHierarchy && go.CompareTag(tag))
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws
        /// for it.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> result = new List<GameObject>();
            foreach (GameObject go in World.objects.ToArray())
            {
                if (go.activeInHierarchy && go.CompareTag(tag))
                {
                    result.Add(go);
                }
            }
            return result.ToArray();
        }
    }
}
