// Replacement of the DG.Tweening (DOTween) tween library: the tweens, eases and shortcuts that the game's
// scripts use. Each frame the engine stand-in advances every tween by scaled time, or by unscaled time after
// SetUpdate(true). Blendable tweens add their change on top of other tweens of the same value.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only four eases exist in this stub, while DOTween has many more.
    /// </summary>
    public enum Ease { Linear, OutQuad, OutBack, OutBounce }

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool unscaled, active = true;
        internal TweenCallback onComplete;
        /// <summary>Applies the eased progress; the second value is the progress applied before.</summary>
        internal Action<float, float> apply;

        internal float Eased(float t)
        {
            t = Mathf.Clamp01(t);
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutBack: { const float s = 1.70158f; t -= 1; return t * t * ((s + 1) * t + s) + 1; }
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
                default: return -t * (t - 2);
            }
        }

        internal void Advance(float dt)
        {
            if (!active) return;
            if (!target) { active = false; return; }
            float before = duration <= 0 ? 0 : Eased(elapsed / duration);
            elapsed = Math.Min(duration, elapsed + dt);
            bool end = elapsed >= duration;
            apply(end ? Eased(1) : Eased(elapsed / duration), before);
            if (end) Complete();
        }

        internal void Complete()
        {
            active = false;
            onComplete?.Invoke();
        }
    }

    public class Tweener : Tween { }

    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener Add(UnityEngine.Object target, float duration, Action<float, float> apply)
        {
            var t = new Tweener { target = target, duration = duration, apply = apply };
            tweens.Add(t);
            return t;
        }

        internal static void Step(float scaled, float unscaled)
        {
            foreach (var t in tweens.ToList())
            {
                try { t.Advance(t.unscaled ? unscaled : scaled); }
                catch (Exception e) { t.active = false; Engine.Report(e); }
            }
            tweens.RemoveAll(t => !t.active);
        }

        internal static void Clear() => tweens.Clear();
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        /// <summary>true runs the tween on unscaled time, so it goes on while Time.timeScale is 0.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        /// <summary>Does nothing on a null or ended tween; complete jumps to the end and runs OnComplete.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (!complete) { t.active = false; return; }
            if (t.target) t.apply(t.Eased(1), t.duration <= 0 ? 0 : t.Eased(t.elapsed / t.duration));
            t.elapsed = t.duration;
            t.Complete();
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(UnityEngine.Object target, float duration, Action<float> set) =>
            TweenManager.Add(target, duration, (now, before) => set(now));

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            // The start scale is read when the call is made. DOTween reads the start value when
            // the tween starts, on its first update, so a change made in between becomes its start
            // point there but is overwritten here. Every shortcut below works the same way here.
            var from = t.localScale;
            return To(t, duration, e => t.localScale = Vector3.LerpUnclamped(from, endValue, e));
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(Vector3.one * endValue, duration);

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            var from = t.localPosition;
            return To(t, duration, e => t.localPosition = Vector3.LerpUnclamped(from, endValue, e));
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration)
        {
            float from = t.localPosition.x;
            return To(t, duration, e => { var p = t.localPosition; p.x = from + (endValue - from) * e; t.localPosition = p; });
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            float from = t.localPosition.y;
            return To(t, duration, e => { var p = t.localPosition; p.y = from + (endValue - from) * e; t.localPosition = p; });
        }

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration)
        {
            var from = t.localRotation;
            var to = Quaternion.Euler(endValue);
            return To(t, duration, e => t.localRotation = Quaternion.Slerp(from, to, e));
        }

        public static Tweener DOBlendableLocalMoveBy(this Transform t, Vector3 byValue, float duration) =>
            TweenManager.Add(t, duration, (now, before) => t.localPosition += byValue * (now - before));

        public static Tweener DOBlendableLocalRotateBy(this Transform t, Vector3 byValue, float duration) =>
            TweenManager.Add(t, duration, (now, before) => t.localRotation = t.localRotation * Quaternion.Euler(byValue * (now - before)));

        public static Tweener DOBlendableColor(this Graphic g, Color endValue, float duration)
        {
            var change = endValue - g.color;
            return TweenManager.Add(g, duration, (now, before) => g.color = g.color + change * (now - before));
        }
    }
}
