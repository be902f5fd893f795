// Stand-in for DOTween: tweens that change their target over game time, stepped by the frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { FastBeyond360 }
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object target;
        internal float duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool playing = true, autoKill = true, begun, finished;
        internal TweenCallback onComplete;

        protected Tween() { DOTween.active.Add(this); }

        internal abstract void Begin();
        internal abstract void Apply(float t);

        /// <summary>Advances the tween; true once it has ended.</summary>
        internal virtual bool Advance(float dt)
        {
            if (!begun) { begun = true; Begin(); }
            elapsed += dt;
            int loop = duration <= 0 ? loops : (int)(elapsed / duration);
            if (loops >= 0 && loop >= loops)
            {
                Apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0 : 1);
                finished = true;
                onComplete?.Invoke();
                return true;
            }
            float t = elapsed % duration / duration;
            Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - t : t);
            return false;
        }

        internal void Restart()
        {
            if (begun) Apply(0);
            elapsed = 0;
            finished = false;
            playing = true;
        }
    }

    public class Tweener : Tween
    {
        private readonly Action begin;
        private readonly Action<float> apply;
        internal Tweener(object target, float duration, Action begin, Action<float> apply)
        {
            this.target = target; this.duration = duration; this.begin = begin; this.apply = apply;
        }
        internal override void Begin() { begin(); }
        internal override void Apply(float t) { apply(t); }

        internal static Tweener To(object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end)
        {
            Vector3 start = Vector3.zero;
            return new Tweener(target, duration, () => start = get(), t => set(start + (end - start) * t));
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<Tween> steps = new List<Tween>();
        private int current;

        public Sequence Append(Tween tween)
        {
            DOTween.active.Remove(tween);
            steps.Add(tween);
            duration += tween.duration;
            return this;
        }

        internal override void Begin() { }
        internal override void Apply(float t) { }

        /// <summary>
        /// Loops and loop type set on a sequence are ignored here, so it plays its steps once in
        /// order, whereas DOTween repeats a sequence just as it does a single tween.
        /// </summary>
        internal override bool Advance(float dt)
        {
            while (current < steps.Count)
            {
                if (!steps[current].Advance(dt)) return false;
                current++;
                dt = 0;
            }
            finished = true;
            onComplete?.Invoke();
            return true;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        public static Sequence Sequence() { return new Sequence(); }

        /// <summary>Called by the engine's frame loop.</summary>
        internal static void Step(float dt)
        {
            foreach (var tween in active.ToList())
            {
                if (!tween.playing || tween.finished) continue;
                if (tween.Advance(dt) && tween.autoKill) active.Remove(tween);
            }
        }

        internal static void KillAll() { active.Clear(); }

        internal static int ForTarget(object target, Action<Tween> action)
        {
            var found = active.Where(t => t.target == target).ToList();
            found.ForEach(action);
            return found.Count;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.To(target, duration, () => target.localScale, v => target.localScale = v, endValue);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>
        /// Snapping is ignored in this stub, unlike DOTween, which rounds the tweened values to
        /// whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Tweener.To(target, duration, () => target.position, v => target.position = v, endValue);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            return Tweener.To(target, duration, () => target.eulerAngles, v => target.eulerAngles = v, endValue);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Tweener.To(target, duration, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float start = 0;
            return new Tweener(target, duration, () => start = target.color.a,
                t => target.color = new Color(target.color.r, target.color.g, target.color.b, start + (endValue - start) * t));
        }

        public static int DOPause(this Component target) { return DOTween.ForTarget(target, t => t.playing = false); }

        public static int DOKill(this Component target) { return DOTween.ForTarget(target, t => DOTween.active.Remove(t)); }
        public static int DORestart(this Component target, bool includeDelay = false) { return DOTween.ForTarget(target, t => t.Restart()); }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// The ease is ignored in this stub and every tween runs linearly, unlike DOTween, which
        /// applies the chosen ease and uses OutQuad when none is set.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
    }
}
