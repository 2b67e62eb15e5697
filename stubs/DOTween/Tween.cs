// Stand-in for DOTween's Tween, Tweener and Sequence (DG.Tweening; the DOTween package is not
// available here). A tween waits out its delay, then captures its start value (or, after From(), has
// captured both ends already), plays its eased value over its duration, loops (restart) and runs
// OnStart / OnComplete. A Sequence is a timeline that drives the tweens and callbacks placed in it.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float delay;
        internal float duration;
        internal int loops = 1;
        /// <summary>
        /// New tweens start on a fixed OutQuad ease in this stub, where DOTween starts them on
        /// DOTween.defaultEaseType.
        /// </summary>
        internal Ease ease = Ease.OutQuad;
        internal bool speedBased;
        internal TweenCallback onStart;
        internal TweenCallback onComplete;
        internal bool isSequenced;
        internal bool killed;
        internal bool started;
        internal bool completed;
        float delayElapsed;
        float elapsed;
        int loop;

        internal bool TargetGone
        {
            get { return target is UnityEngine.Object o && o == null; }
        }

        // Length of all loops; an endless tween nested in a sequence plays once.
        internal float FullDuration
        {
            get
            {
                if (loops < 0)
                {
                    return isSequenced ? duration : float.PositiveInfinity;
                }
                return duration * Math.Max(1, loops);
            }
        }

        internal abstract void Startup();

        // Shows the tween at a time inside one loop (0..duration).
        internal abstract void Render(float position);

        // Back to the start of a loop.
        internal abstract void Rewind();

        // One frame of a tween that no sequence drives.
        internal void Tick(float deltaTime)
        {
            if (killed)
            {
                return;
            }
            if (TargetGone)
            {
                killed = true;
                return;
            }
            if (delayElapsed < delay)
            {
                delayElapsed += deltaTime;
                if (delayElapsed < delay)
                {
                    return;
                }
                deltaTime = delayElapsed - delay;
            }
            elapsed += deltaTime;
            Goto(elapsed);
            if (completed)
            {
                killed = true;
            }
        }

        // Moves the tween to a time since its start (after the delay).
        internal void Goto(float time)
        {
            if (killed || completed)
            {
                return;
            }
            if (TargetGone)
            {
                killed = true;
                return;
            }
            if (!started)
            {
                started = true;
                Startup();
                Call(onStart);
                if (killed)
                {
                    return;
                }
            }
            bool endless = loops < 0 && !isSequenced;
            int loopCount = Math.Max(1, loops);
            if (duration <= 0f)
            {
                Render(0f);
            }
            else
            {
                int targetLoop = (int)Math.Floor(time / duration);
                float position = time - targetLoop * duration;
                if (!endless && targetLoop >= loopCount)
                {
                    targetLoop = loopCount - 1;
                    position = duration;
                }
                if (targetLoop > loop)
                {
                    // Finish the loop in progress, then start the new one from the beginning.
                    Render(duration);
                    loop = targetLoop;
                    Rewind();
                }
                Render(position);
            }
            if (!endless && time >= FullDuration)
            {
                completed = true;
                Call(onComplete);
            }
        }

        internal void RestartNested()
        {
            completed = false;
            loop = 0;
            if (started)
            {
                Rewind();
            }
        }

        public void Kill(bool complete = false)
        {
            if (killed)
            {
                return;
            }
            if (complete && !completed && loops >= 0)
            {
                delayElapsed = delay;
                elapsed = FullDuration;
                Goto(elapsed);
            }
            killed = true;
        }

        internal static void Call(TweenCallback callback)
        {
            callback?.Invoke();
        }
    }

    public abstract class Tweener : Tween
    {
        internal bool isFrom;

        internal abstract void CaptureStart();
        internal abstract void SetFrom();
        internal abstract void Apply(float eased);
        internal abstract float Distance();

        internal override void Startup()
        {
            if (!isFrom)
            {
                CaptureStart();
            }
            if (speedBased)
            {
                float speed = duration;
                duration = speed > 0f ? Distance() / speed : 0f;
            }
        }

        internal override void Render(float position)
        {
            Apply(duration > 0f ? EaseCurve.Evaluate(ease, position / duration) : 1f);
        }

        internal override void Rewind()
        {
            Apply(0f);
        }
    }

    // A tween of one value read and written through a getter and a setter.
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, VectorOptions, T> lerp;
        readonly Func<T, T, float> distance;
        internal VectorOptions options;
        T startValue;
        T endValue;

        internal ValueTweener(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, VectorOptions, T> lerp, Func<T, T, float> distance)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
            this.distance = distance;
        }

        internal override void CaptureStart()
        {
            startValue = getter();
        }

        internal override void SetFrom()
        {
            startValue = endValue;
            endValue = getter();
            setter(lerp(startValue, endValue, 0f, options));
        }

        internal override void Apply(float eased)
        {
            setter(lerp(startValue, endValue, eased, options));
        }

        internal override float Distance()
        {
            return distance(startValue, endValue);
        }
    }

    // DORotate: Fast takes the shortest way (never more than 180 degrees an axis), FastBeyond360 turns
    // by the full difference of the angles, LocalAxisAdd turns by the given angles around the local axes.
    internal sealed class RotateTweener : Tweener
    {
        readonly Transform transform;
        readonly RotateMode mode;
        Vector3 endValue;
        Vector3 startEuler;
        Vector3 change;
        Quaternion startRotation;

        internal RotateTweener(Transform transform, Vector3 endValue, float duration, RotateMode mode)
        {
            target = transform;
            this.transform = transform;
            this.endValue = endValue;
            this.duration = duration;
            this.mode = mode;
        }

        internal override void CaptureStart()
        {
            startRotation = transform.rotation;
            startEuler = transform.eulerAngles;
            change = Change(startEuler, endValue);
        }

        internal override void SetFrom()
        {
            // From the given angles to the current rotation.
            Vector3 current = transform.eulerAngles;
            startEuler = endValue;
            startRotation = Quaternion.Euler(endValue);
            change = mode == RotateMode.LocalAxisAdd ? ValueMath.Sub(current, endValue) : Change(endValue, current);
            endValue = current;
            Apply(0f);
        }

        Vector3 Change(Vector3 from, Vector3 to)
        {
            if (mode == RotateMode.LocalAxisAdd)
            {
                return to;
            }
            Vector3 d = ValueMath.Sub(to, from);
            if (mode == RotateMode.Fast)
            {
                d = new Vector3(Shortest(d.x), Shortest(d.y), Shortest(d.z));
            }
            return d;
        }

        static float Shortest(float angle)
        {
            angle %= 360f;
            if (angle > 180f)
            {
                angle -= 360f;
            }
            else if (angle < -180f)
            {
                angle += 360f;
            }
            return angle;
        }

        internal override void Apply(float eased)
        {
            Vector3 step = new Vector3(change.x * eased, change.y * eased, change.z * eased);
            if (mode == RotateMode.LocalAxisAdd)
            {
                transform.rotation = startRotation * Quaternion.Euler(step);
            }
            else
            {
                transform.rotation = Quaternion.Euler(ValueMath.Add(startEuler, step));
            }
        }

        internal override float Distance()
        {
            return ValueMath.Length(change);
        }
    }

    // DOPunchScale: shakes the scale toward the punch and back, fading out, ending on the start value.
    // elasticity scales the swings past the start (0: only toward the punch).
    internal sealed class PunchTweener : Tweener
    {
        readonly Transform transform;
        readonly Vector3 punch;
        readonly int vibrato;
        readonly float elasticity;
        Vector3 startValue;

        internal PunchTweener(Transform transform, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            target = transform;
            this.transform = transform;
            this.punch = punch;
            this.duration = duration;
            this.vibrato = Math.Max(1, vibrato);
            this.elasticity = Mathf.Clamp01(elasticity);
        }

        internal override void CaptureStart()
        {
            startValue = transform.localScale;
        }

        internal override void SetFrom()
        {
            CaptureStart();
        }

        internal override void Apply(float eased)
        {
            float wave = (float)Math.Sin(eased * vibrato * Math.PI);
            if (wave < 0f)
            {
                wave *= elasticity;
            }
            float amount = eased >= 1f ? 0f : wave * (1f - eased);
            transform.localScale = ValueMath.Add(startValue, new Vector3(punch.x * amount, punch.y * amount, punch.z * amount));
        }

        internal override float Distance()
        {
            return ValueMath.Length(punch);
        }
    }

    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float time;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
        }

        readonly List<Item> items = new List<Item>();
        float lastInsertTime;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        public Sequence Append(Tween t)
        {
            return Insert(duration, t);
        }

        public Sequence Join(Tween t)
        {
            float at = lastInsertTime;
            Insert(at, t);
            return this;
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            // The tween leaves the runner: from now on this sequence drives it, its delay an offset.
            t.isSequenced = true;
            float start = atPosition + t.delay;
            t.delay = 0f;
            Add(new Item { time = start, tween = t });
            lastInsertTime = atPosition;
            duration = Math.Max(duration, start + t.FullDuration);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            lastInsertTime = duration;
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            return InsertCallback(duration, callback);
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            Add(new Item { time = atPosition, callback = callback });
            lastInsertTime = atPosition;
            duration = Math.Max(duration, atPosition);
            return this;
        }

        void Add(Item item)
        {
            // Kept in time order (stable), so one long frame still plays everything in order.
            int i = items.Count;
            while (i > 0 && items[i - 1].time > item.time)
            {
                i--;
            }
            items.Insert(i, item);
        }

        internal override void Startup()
        {
        }

        /// <summary>
        /// A Sequence's own ease is never applied: this Render hands the raw timeline position
        /// straight to its items, so SetEase on a Sequence changes nothing in this stub, unlike
        /// DOTween, which eases the whole timeline.
        /// </summary>
        internal override void Render(float position)
        {
            foreach (Item item in items.ToArray())
            {
                if (position < item.time)
                {
                    continue;
                }
                if (item.callback != null)
                {
                    if (!item.fired)
                    {
                        item.fired = true;
                        Call(item.callback);
                    }
                }
                else if (!item.tween.killed && !item.tween.completed)
                {
                    // At the sequence's end every nested tween reaches its own end.
                    float full = item.tween.FullDuration;
                    item.tween.Goto(position >= duration ? full : Math.Min(position - item.time, full));
                }
            }
        }

        internal override void Rewind()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                items[i].fired = false;
                if (items[i].tween != null && !items[i].tween.killed)
                {
                    items[i].tween.RestartNested();
                }
            }
        }
    }

    internal static class ValueMath
    {
        static float Snap(float v, VectorOptions o)
        {
            return o.snapping ? (float)Math.Round(v) : v;
        }

        internal static float Lerp(float a, float b, float t, VectorOptions o)
        {
            return Snap(a + (b - a) * t, o);
        }

        internal static int Lerp(int a, int b, float t, VectorOptions o)
        {
            return (int)Math.Round(a + (b - a) * (double)t);
        }

        internal static Vector2 Lerp(Vector2 a, Vector2 b, float t, VectorOptions o)
        {
            return new Vector2(Lerp(a.x, b.x, t, o), Lerp(a.y, b.y, t, o));
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t, VectorOptions o)
        {
            return new Vector3(Lerp(a.x, b.x, t, o), Lerp(a.y, b.y, t, o), Lerp(a.z, b.z, t, o));
        }

        internal static float Distance(float a, float b)
        {
            return Math.Abs(b - a);
        }

        internal static float Distance(int a, int b)
        {
            return Math.Abs(b - a);
        }

        internal static float Distance(Vector2 a, Vector2 b)
        {
            return (float)Math.Sqrt((b.x - a.x) * (b.x - a.x) + (b.y - a.y) * (b.y - a.y));
        }

        internal static float Distance(Vector3 a, Vector3 b)
        {
            return Length(Sub(b, a));
        }

        internal static float Length(Vector3 v)
        {
            return (float)Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
        }

        internal static Vector3 Add(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        internal static Vector3 Sub(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }
    }

    internal static class EaseCurve
    {
        const float Back = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            double x = Math.Max(0f, Math.Min(1f, t));
            switch (ease)
            {
                case Ease.Linear: return (float)x;
                case Ease.InSine: return (float)(1 - Math.Cos(x * Math.PI / 2));
                case Ease.OutSine: return (float)Math.Sin(x * Math.PI / 2);
                case Ease.InOutSine: return (float)(-(Math.Cos(Math.PI * x) - 1) / 2);
                case Ease.InQuad: return (float)(x * x);
                case Ease.InOutQuad: return (float)(x < 0.5 ? 2 * x * x : 1 - Math.Pow(-2 * x + 2, 2) / 2);
                case Ease.InCubic: return (float)(x * x * x);
                case Ease.OutCubic: return (float)(1 - Math.Pow(1 - x, 3));
                case Ease.InOutCubic: return (float)(x < 0.5 ? 4 * x * x * x : 1 - Math.Pow(-2 * x + 2, 3) / 2);
                case Ease.InBack: return (float)((Back + 1) * x * x * x - Back * x * x);
                case Ease.OutBack: return (float)(1 + (Back + 1) * Math.Pow(x - 1, 3) + Back * Math.Pow(x - 1, 2));
                case Ease.OutBounce: return (float)Bounce(x);
                default: return (float)(1 - (1 - x) * (1 - x));
            }
        }

        static double Bounce(double x)
        {
            const double n = 7.5625, d = 2.75;
            if (x < 1 / d)
            {
                return n * x * x;
            }
            if (x < 2 / d)
            {
                x -= 1.5 / d;
                return n * x * x + 0.75;
            }
            if (x < 2.5 / d)
            {
                x -= 2.25 / d;
                return n * x * x + 0.9375;
            }
            x -= 2.625 / d;
            return n * x * x + 0.984375;
        }
    }
}
