// Stand-in for DOTween's static entry point (DG.Tweening.DOTween; the DOTween package is not available
// here): creates tweens and sequences and advances every live tween once a frame on game time, from
// a hidden DontDestroyOnLoad runner object that the engine updates like any MonoBehaviour.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InBack,
        OutBack,
        OutBounce
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        LocalAxisAdd
    }

    public static class DOTween
    {
        static DOTweenRunner runner;
        static readonly List<Tween> active = new List<Tween>();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Register(new ValueTweener<float>(null, getter, setter, endValue, duration, ValueMath.Lerp, ValueMath.Distance));
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Register(new ValueTweener<int>(null, getter, setter, endValue, duration, ValueMath.Lerp, ValueMath.Distance));
        }

        public static Sequence Sequence()
        {
            return Register(new Sequence());
        }

        // True while a tween created on that target (not nested in a sequence) is alive, delay included.
        public static bool IsTweening(object target)
        {
            if (runner == null)
            {
                return false;
            }
            foreach (Tween t in active)
            {
                if (!t.killed && !t.isSequenced && ReferenceEquals(t.target, target))
                {
                    return true;
                }
            }
            return false;
        }

        internal static int KillTarget(object target, bool complete)
        {
            int count = 0;
            foreach (Tween t in active.ToArray())
            {
                if (!t.killed && !t.isSequenced && ReferenceEquals(t.target, target))
                {
                    t.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        internal static T Register<T>(T tween) where T : Tween
        {
            // A runner destroyed by the engine (a fresh world) takes its tweens with it.
            if (runner == null)
            {
                foreach (Tween t in active)
                {
                    t.killed = true;
                }
                active.Clear();
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenRunner>();
            }
            active.Add(tween);
            return tween;
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tween t in active.ToArray())
            {
                if (t.killed || t.isSequenced)
                {
                    continue;
                }
                try
                {
                    t.Tick(deltaTime);
                }
                catch (Exception e)
                {
                    // As DOTween's safe mode: a failing tween is killed and the error logged.
                    t.killed = true;
                    Debug.LogException(e);
                }
            }
            active.RemoveAll(t => t.killed || t.isSequenced);
        }
    }

    internal sealed class DOTweenRunner : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Plugins.Options
{
    // How a vector tween writes its values: snapping rounds every component to a whole number.
    public struct VectorOptions
    {
        public bool snapping;
    }
}
