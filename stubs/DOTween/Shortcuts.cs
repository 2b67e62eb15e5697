// Stand-in for DOTween's extension methods (DG.Tweening; the DOTween package is not available here):
// the tween settings (SetDelay, SetEase, SetLoops, SetSpeedBased, From, OnStart, OnComplete, Play)
// and the DO* shortcuts on Unity components. A shortcut's target is the component it is called on.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            // Ease.Unset always becomes OutQuad in this stub, unlike DOTween, which substitutes
            // the settable DOTween.defaultEaseType (OutQuad unless changed).
            t.ease = ease == Ease.Unset ? Ease.OutQuad : ease;
            return t;
        }

        // -1 loops forever; each loop restarts from the start values.
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        // The duration given becomes a speed: units (degrees for rotations) per second.
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween
        {
            t.speedBased = isSpeedBased;
            return t;
        }

        // Plays from the given end value to the current one; the target jumps to it at once.
        public static T From<T>(this T t) where T : Tweener
        {
            if (!t.isFrom && !t.started)
            {
                t.isFrom = true;
                t.SetFrom();
            }
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        // Tweens play from creation and nothing here pauses them, so Play has nothing to resume.
        public static T Play<T>(this T t) where T : Tween
        {
            // Play returns the tween unchanged in this stub; in DOTween it also resumes a paused
            // tween, but nothing here can pause one.
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener Float(object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration, bool snapping = false)
        {
            ValueTweener<float> t = new ValueTweener<float>(target, getter, setter, endValue, duration, ValueMath.Lerp, ValueMath.Distance);
            t.options = new VectorOptions { snapping = snapping };
            return DOTween.Register(t);
        }

        static Tweener Vector(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, bool snapping = false)
        {
            ValueTweener<Vector3> t = new ValueTweener<Vector3>(target, getter, setter, endValue, duration, ValueMath.Lerp, ValueMath.Distance);
            t.options = new VectorOptions { snapping = snapping };
            return DOTween.Register(t);
        }

        internal static Tweener Fade(Graphic target, float endValue, float duration)
        {
            return Float(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Fade(target, endValue, duration);
        }

        public static Tweener DOFade(this TMP_Text target, float endValue, float duration)
        {
            return Fade(target, endValue, duration);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Float(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.localScale.x, x =>
            {
                Vector3 s = target.localScale;
                s.x = x;
                target.localScale = s;
            }, endValue, duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.Register(new RotateTweener(target, endValue, duration, mode));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                p.x = x;
                target.localPosition = p;
            }, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                p.y = y;
                target.localPosition = p;
            }, endValue, duration, snapping);
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return DOTween.Register(new PunchTweener(target, punch, duration, vibrato, elasticity));
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            ValueTweener<Vector2> t = new ValueTweener<Vector2>(target, () => target.anchoredPosition, v => target.anchoredPosition = v,
                endValue, duration, ValueMath.Lerp, ValueMath.Distance);
            t.options = new VectorOptions { snapping = snapping };
            return DOTween.Register(t);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.anchoredPosition.x, x =>
            {
                Vector2 p = target.anchoredPosition;
                p.x = x;
                target.anchoredPosition = p;
            }, endValue, duration, snapping);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.anchoredPosition.y, y =>
            {
                Vector2 p = target.anchoredPosition;
                p.y = y;
                target.anchoredPosition = p;
            }, endValue, duration, snapping);
        }

        // Kills the tweens whose target is this component (its transform's tweens are the transform's).
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.KillTarget(target, complete);
        }
    }
}
