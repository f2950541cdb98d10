// Stand-in for DOTween (not the library's code): the tweens the game calls, written from the
// game's calls. The value moves every frame and the callback runs at the end; a tween runs on
// scaled time unless SetUpdate(true) puts it on unscaled time.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void DOSetter<T>(T value);

    public enum Ease { Linear, OutQuad, InBack }

    public class Tween
    {
        public TweenCallback onComplete;
        internal bool unscaled;
        internal Ease ease = Ease.OutQuad;
        internal float duration, elapsed;
        internal Action<float> apply = k => { };

        /// <summary>Moves the tween on by dt seconds; true when it has ended.</summary>
        internal virtual bool Step(float dt)
        {
            elapsed += dt;
            float k = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
            apply(ease == Ease.Linear ? k : ease == Ease.InBack ? k * k * (2.70158f * k - 1.70158f) : k * (2 - k));
            return k >= 1;
        }
    }

    public class Tweener : Tween { }

    public class Sequence : Tween
    {
        readonly List<Tween> parts = new List<Tween>();

        public Sequence Append(Tween t)
        {
            DOTween.running.Remove(t);
            parts.Add(t);
            return this;
        }

        internal override bool Step(float dt)
        {
            while (parts.Count > 0 && parts[0].Step(dt))
            {
                parts[0].onComplete?.Invoke();
                parts.RemoveAt(0);
                // Each later part starts from zero, so the rest of the frame's time is dropped
                // here, while DOTween carries it over into the next part.
                dt = 0;
            }
            return parts.Count == 0;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> running = new List<Tween>();

        static DOTween() => Host.AfterUpdate += Update;

        internal static T Run<T>(T t) where T : Tween { running.Add(t); return t; }

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) =>
            Run(new Tweener { duration = duration, apply = k => setter(startValue + (endValue - startValue) * k) });

        public static Sequence Sequence() => Run(new Sequence());

        static void Update(float unscaled, float scaled)
        {
            foreach (var t in running.ToList())
            {
                if (!t.Step(t.unscaled ? unscaled : scaled)) continue;
                running.Remove(t);
                try { t.onComplete?.Invoke(); }
                catch (Exception e) { Host.Report("tween " + t.onComplete.Method.Name, e); }
            }
        }

        /// <summary>No tweens, for a new start in the same process.</summary>
        public static void Reset() => running.Clear();
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// snapping is ignored here, while in DOTween it rounds the moved values to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 start = target.position;
            return DOTween.Run(new Tweener { duration = duration, apply = k => target.position = Vector3.Lerp(start, endValue, k) });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 start = target.localScale;
            return DOTween.Run(new Tweener { duration = duration, apply = k => target.localScale = Vector3.Lerp(start, Vector3.one * endValue, k) });
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }
}
