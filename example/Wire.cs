// Scene-building helper of the example host: makes named objects and fills a component's serialized
// object fields the way a scene saved in the Unity editor would hold them (there is no editor here).
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace CrossbarChallenge.Host
{
    internal static class Wire
    {
        static readonly Assembly GameAssembly = typeof(GlobalContext).Assembly;

        public static GameObject Obj(string name, Transform parent = null, bool active = true)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            if (!active)
            {
                go.SetActive(false);
            }
            return go;
        }

        public static T Add<T>(string name, Transform parent = null) where T : Component
        {
            return (T)AddTo(Obj(name, parent), typeof(T));
        }

        // Fills every still-null serialized UnityEngine.Object field of each component (see the contract).
        public static void Fill(params Component[] components)
        {
            foreach (Component c in components)
            {
                foreach (FieldInfo field in SerializedFields(c.GetType()))
                {
                    if (!typeof(Object).IsAssignableFrom(field.FieldType) || !ReferenceEquals(field.GetValue(c), null))
                    {
                        continue;
                    }
                    Object value = MakeValue(c, field);
                    if (!ReferenceEquals(value, null))
                    {
                        field.SetValue(c, value);
                    }
                }
            }
        }

        static Object MakeValue(Component owner, FieldInfo field)
        {
            Type type = field.FieldType;
            if (type.Assembly == GameAssembly)
            {
                return typeof(Component).IsAssignableFrom(type) ? FindOne(owner, type) : null;
            }
            if (type == typeof(GameObject))
            {
                return Obj(field.Name, owner.transform);
            }
            if (type.IsAbstract)
            {
                return null;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                return AddTo(Obj(field.Name, owner.transform), type);
            }
            return Asset(type, field.Name);
        }

        // A component of that type on go; a Button gets the Image it is drawn with first, a text starts empty.
        static Component AddTo(GameObject go, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return go.transform;
            }
            if (type == typeof(Button) && go.GetComponent<Image>() == null)
            {
                go.AddComponent<Image>();
            }
            Component c = go.AddComponent(type);
            if (c is TextMeshProUGUI text)
            {
                text.text = "";
            }
            return c;
        }

        // A blank asset (sprite, clip, material, ...) of that type with that name.
        public static Object Asset(Type type, string name)
        {
            Object asset;
            if (type == typeof(Sprite))
            {
                return Sprite.Create(name);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                asset = ScriptableObject.CreateInstance(type);
            }
            else
            {
                try
                {
                    asset = (Object)Activator.CreateInstance(type, true);
                }
                catch (MissingMethodException)
                {
                    return null;
                }
            }
            asset.name = name;
            return asset;
        }

        // The one live component of that type in the owner's scene or the DontDestroyOnLoad scene; a prefab
        // asset looks in its own hierarchy. More than one, or none: null.
        static Object FindOne(Component owner, Type type)
        {
            List<Component> found = new List<Component>();
            List<GameObject> objects = new List<GameObject>();
            UnityEngine.SceneManagement.Scene scene = owner.gameObject.scene;
            if (string.IsNullOrEmpty(scene.name))
            {
                objects.AddRange(Hierarchy(owner.transform.root.gameObject));
            }
            else
            {
                // The scene being built is not loaded yet: walk its roots.
                foreach (GameObject root in scene.GetRootGameObjects())
                {
                    objects.AddRange(Hierarchy(root));
                }
                if (scene.name != "DontDestroyOnLoad")
                {
                    objects.AddRange(EngineHost.SceneObjects("DontDestroyOnLoad"));
                }
            }
            foreach (GameObject go in objects)
            {
                foreach (Component c in go.GetComponents<Component>())
                {
                    if (type.IsInstanceOfType(c) && !found.Contains(c))
                    {
                        found.Add(c);
                    }
                }
            }
            return found.Count == 1 ? found[0] : null;
        }

        static IEnumerable<GameObject> Hierarchy(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform)
            {
                foreach (GameObject go in Hierarchy(child.gameObject))
                {
                    yield return go;
                }
            }
        }

        // Public fields and [SerializeField] private ones, from the base class down, as Unity serializes them.
        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t.Assembly != typeof(MonoBehaviour).Assembly; t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                    {
                        yield return f;
                    }
                }
            }
        }
    }
}
