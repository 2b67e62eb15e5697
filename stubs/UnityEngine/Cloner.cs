// Stand-in for Unity's Object.Instantiate copying (the Unity engine is not available here): a GameObject
// is copied with its children and components. As Unity's serializer does, the game's components get
// their serialized fields (public or [SerializeField]) copied; arrays, lists and [Serializable] classes
// are copied deeply; references to objects inside the copied hierarchy point at the clone's parts.
// Fields the serializer skips keep the values the constructor gives them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        sealed class RefComparer : IEqualityComparer<Object>
        {
            public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(Object o) { return RuntimeHelpers.GetHashCode(o); }
        }

        static readonly Assembly engineAssembly = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldSpace)
        {
            if (ReferenceEquals(original, null) || original.destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if (source == null && original is Component comp)
            {
                source = comp.gameObject;
            }
            if (source == null)
            {
                Object copy = (Object)Create(original.GetType());
                CopyFields(original, copy, new Dictionary<Object, Object>(new RefComparer()), 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(new RefComparer());
            World.BeginDefer();
            try
            {
                GameObject root = CloneTree(source, map);
                root.name = source.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component src && !(src is Transform))
                    {
                        CopyFields(src, pair.Value, map, 0);
                    }
                }
                Transform rt = root.transform;
                if (parent != null)
                {
                    rt.parentTransform = parent;
                    parent.children.Add(rt);
                    World.MoveToScene(root, parent.gameObject.sceneData);
                    if (worldSpace && position == null)
                    {
                        rt.position = source.transform.position;
                        rt.rotation = source.transform.rotation;
                    }
                }
                if (position != null)
                {
                    rt.position = position.Value;
                }
                if (rotation != null)
                {
                    rt.rotation = rotation.Value;
                }
                if (root.activeInHierarchy)
                {
                    World.Activated(root);
                }
                return map[original];
            }
            finally
            {
                World.EndDefer();
            }
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.name, true);
            dst.tag = src.tag;
            dst.SetActiveRaw(src.activeSelf);
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.transform.CopyFrom(src.transform);
            ((RectTransform)dst.transform).CopyRectFrom((RectTransform)src.transform);
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component copy = (Component)Create(c.GetType());
                if (c is Behaviour b)
                {
                    ((Behaviour)copy).SetEnabledRaw(b.enabled);
                }
                dst.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children)
            {
                if (child.go.destroyed)
                {
                    continue;
                }
                GameObject childCopy = CloneTree(child.go, map);
                childCopy.transform.parentTransform = dst.transform;
                dst.transform.children.Add(childCopy.transform);
            }
            return dst;
        }

        static object Create(Type type)
        {
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(ScriptableObject) || t == typeof(object);
        }

        static FieldInfo[] CopiedFields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out FieldInfo[] cached))
                {
                    return cached;
                }
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                {
                    bool engineType = t.Assembly == engineAssembly;
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
                        {
                            continue;
                        }
                        if (engineType)
                        {
                            // The stand-ins' own state: plain values, engine objects and collections of them.
                            if (IsCopyableStandInType(f.FieldType))
                            {
                                list.Add(f);
                            }
                        }
                        else if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializable(f.FieldType, 0))
                        {
                            list.Add(f);
                        }
                    }
                }
                FieldInfo[] result = list.ToArray();
                fieldCache[type] = result;
                return result;
            }
        }

        static bool IsCopyableStandInType(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t))
            {
                return false;
            }
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)
                || t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));
        }

        static bool IsSerializable(Type t, int depth)
        {
            if (depth > 2 || typeof(Delegate).IsAssignableFrom(t))
            {
                return false;
            }
            // Every struct passes here, with or without [Serializable], and so do types such as
            // DateTime or Nullable; Unity's serializer skips those, so in Unity the clone keeps
            // its constructor value for such fields.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                // Arrays and lists nested in arrays or lists, such as int[][] or List<List<int>>,
                // pass this check, while Unity's serializer skips such fields altogether.
                return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), depth + 1);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(t.GetGenericArguments()[0], depth + 1);
            }
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false);
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in CopiedFields(src.GetType()))
            {
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    // A null array, list or [Serializable] class field stays null in the clone,
                    // unlike Unity, whose serializer gives such fields an empty collection or a
                    // fresh instance.
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _:
                    return value;
                case UnityEventBase e:
                    return e.CloneForInstantiate();
                case Array array:
                    {
                        Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                        for (int i = 0; i < array.Length; i++)
                        {
                            copy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                        }
                        return copy;
                    }
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    {
                        IList copy = (IList)Activator.CreateInstance(value.GetType());
                        foreach (object item in list)
                        {
                            copy.Add(CopyValue(item, map, depth));
                        }
                        return copy;
                    }
            }
            Type t = value.GetType();
            if (t.IsValueType)
            {
                // A struct is copied as a block, so a list or class held inside it is shared by
                // the original and the clone; Unity serializes a struct's fields one by one and
                // gives the clone its own.
                return value;
            }
            if (depth < 8 && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly)
            {
                object copy = Create(t);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }
    }
}
