// Stand-in for UnityEngine.MonoBehaviour and its coroutine/yield types (the Unity engine is not available
// here): lifecycle messages found by name (private ones too), Invoke by method name on scaled time, and
// coroutines stepped by the frame loop in World.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool enableCalled;
        internal bool started;
        internal readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal sealed class InvokeEntry
        {
            public string method;
            public float due;
            public float rate;
        }

        static readonly Dictionary<(Type, string, bool), MethodInfo> methodCache = new Dictionary<(Type, string, bool), MethodInfo>();

        // The instance method of that name (private ones and base classes' too): parameterless, or with
        // one parameter when the message carries an argument (Unity accepts both forms then).
        static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            lock (methodCache)
            {
                if (methodCache.TryGetValue((type, name, withArg), out MethodInfo cached))
                {
                    return cached;
                }
                MethodInfo found = null;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        int count = m.GetParameters().Length;
                        if (m.Name == name && !m.IsGenericMethodDefinition && (count == 0 || (withArg && count == 1)))
                        {
                            if (found == null || count == 1)
                            {
                                found = m;
                            }
                        }
                    }
                }
                methodCache[(type, name, withArg)] = found;
                return found;
            }
        }

        // Calls a message method if the type has one; exceptions are logged as Unity does. Returns false if absent.
        internal bool CallMessage(string name)
        {
            return Call(FindMethod(GetType(), name, false), null);
        }

        internal bool CallMessage(string name, object arg)
        {
            return Call(FindMethod(GetType(), name, true), arg);
        }

        bool Call(MethodInfo m, object arg)
        {
            if (m == null)
            {
                return false;
            }
            object result;
            try
            {
                result = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return true;
            }
            if (result is IEnumerator routine && !destroyed && go.activeInHierarchy)
            {
                StartCoroutine(routine);
            }
            return true;
        }

        // ---- Invoke ----

        public void Invoke(string methodName, float time)
        {
            invokes.Add(new InvokeEntry { method = methodName, due = Time.time + time, rate = -1f });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            invokes.Add(new InvokeEntry { method = methodName, due = Time.time + time, rate = repeatRate });
        }

        public void CancelInvoke()
        {
            invokes.Clear();
        }

        public void CancelInvoke(string methodName)
        {
            invokes.RemoveAll(e => e.method == methodName);
        }

        public bool IsInvoking()
        {
            return invokes.Count > 0;
        }

        public bool IsInvoking(string methodName)
        {
            return invokes.Exists(e => e.method == methodName);
        }

        internal void RunDueInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (destroyed)
                {
                    return;
                }
                if (!invokes.Contains(e) || Time.time < e.due)
                {
                    continue;
                }
                if (e.rate < 0f)
                {
                    invokes.Remove(e);
                }
                else
                {
                    e.due += e.rate > 0f ? e.rate : 0f;
                }
                if (!CallMessage(e.method))
                {
                    Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + e.method + " couldn't be called.");
                }
            }
        }

        // ---- Coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Only the IEnumerator form exists in this stub, while Unity also offers
            // StartCoroutine(string methodName) and the matching StopCoroutine(string).
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (go == null || !go.activeInHierarchy || destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            coroutines.Add(c);
            World.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this)
            {
                routine.Stop();
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.root == routine)
                {
                    c.Stop();
                }
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                c.Stop();
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;

        public bool isDone
        {
            get { return done; }
        }

        public float progress
        {
            // Progress here is 0 until Complete is called and then jumps to 1, whereas Unity
            // reports intermediate values while the operation runs; this stub also has no
            // allowSceneActivation or completed event, which Unity's AsyncOperation has.
            get { return done ? 1f : 0f; }
        }

        internal void Complete()
        {
            done = true;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object waitingOn;
        int waitFrame;
        float waitUntil;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal void Stop()
        {
            if (done)
            {
                return;
            }
            done = true;
            stack.Clear();
            owner.coroutines.Remove(this);
        }

        internal bool Ready()
        {
            if (done)
            {
                return false;
            }
            switch (waitingOn)
            {
                case WaitForSeconds w:
                    return Time.frameCount > waitFrame && Time.time >= waitUntil;
                case Coroutine other:
                    return other.done;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return Time.frameCount > waitFrame;
            }
        }

        internal void Step()
        {
            while (!done)
            {
                if (owner.destroyed)
                {
                    Stop();
                    return;
                }
                IEnumerator top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (done)
                {
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        Stop();
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                waitingOn = current;
                waitFrame = Time.frameCount;
                if (current is WaitForSeconds w)
                {
                    waitUntil = Time.time + w.seconds;
                }
                return;
            }
        }
    }
}
