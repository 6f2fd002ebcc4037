// Stand-in for DOTween (DG.Tweening): the tweens the scripts make, run frame by frame on their targets.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { OutQuad, Linear, InBounce, InOutBounce }

    public class Tweener
    {
        internal UnityEngine.Object target;
        internal Func<Vector3> get;
        internal Action<Vector3> set;
        internal Vector3 from, to, applied;
        internal float duration, delay, elapsed;
        internal bool started, relative, blendable;
        internal Ease ease = Ease.OutQuad;
        internal Action done;

        public Tweener From()
        {
            Vector3 end = get();
            from = relative ? end + to : to;
            to = end;
            started = true;
            set(from);
            return this;
        }

        public Tweener SetDelay(float d) { delay = d; return this; }
        public Tweener OnComplete(Action action) { done = action; return this; }
        public Tweener SetEase(Ease e) { ease = e; return this; }
        public Tweener SetRelative() { relative = true; return this; }

        internal void Begin()
        {
            started = true;
            if (blendable) return;
            from = get();
            if (relative) to = from + to;
        }

        // Applies the eased value at progress p (0..1).
        internal void Apply(float p)
        {
            float e = Eased(ease, p);
            if (!blendable)
            {
                set(from + (to - from) * e);
                return;
            }
            set(get() + to * e - applied);
            applied = to * e;
        }

        static float Eased(Ease ease, float p)
        {
            switch (ease)
            {
                case Ease.Linear: return p;
                case Ease.InBounce: return 1 - OutBounce(1 - p);
                case Ease.InOutBounce: return p < 0.5f ? (1 - OutBounce(1 - 2 * p)) / 2 : (1 + OutBounce(2 * p - 1)) / 2;
                default: return p * (2 - p);
            }
        }

        static float OutBounce(float p)
        {
            if (p < 1 / 2.75f) return 7.5625f * p * p;
            if (p < 2 / 2.75f) return 7.5625f * (p -= 1.5f / 2.75f) * p + 0.75f;
            if (p < 2.5f / 2.75f) return 7.5625f * (p -= 2.25f / 2.75f) * p + 0.9375f;
            return 7.5625f * (p -= 2.625f / 2.75f) * p + 0.984375f;
        }
    }

    public static class DOTween
    {
        static readonly List<Tweener> tweens = new List<Tweener>();

        internal static Tweener Add(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 to, float duration)
        {
            var t = new Tweener { target = target, get = get, set = set, to = to, duration = duration };
            tweens.Add(t);
            return t;
        }

        public static void Update(float dt)
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.target == null) { tweens.Remove(t); continue; }
                t.elapsed += dt;
                if (t.elapsed < t.delay) continue;
                if (!t.started) t.Begin();
                float p = t.duration <= 0 ? 1 : Mathf.Clamp01((t.elapsed - t.delay) / t.duration);
                t.Apply(p);
                if (p >= 1) Finish(t);
            }
        }

        static void Finish(Tweener t)
        {
            tweens.Remove(t);
            t.done?.Invoke();
        }

        internal static void Kill(UnityEngine.Object target, bool complete)
        {
            foreach (var t in tweens.Where(t => t.target == target).ToArray())
            {
                if (!complete) { tweens.Remove(t); continue; }
                if (!t.started) t.Begin();
                t.Apply(1);
                Finish(t);
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) => DOTween.Add(t,
            () => new Vector3(t.localPosition.y, 0), v => t.localPosition = new Vector3(t.localPosition.x, v.x, t.localPosition.z), new Vector3(endValue, 0), duration);

        public static Tweener DOLocalMoveZ(this Transform t, float endValue, float duration) => DOTween.Add(t,
            () => new Vector3(t.localPosition.z, 0), v => t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, v.x), new Vector3(endValue, 0), duration);

        public static Tweener DOBlendableMoveBy(this Transform t, Vector3 byValue, float duration)
        {
            var tween = DOTween.Add(t, () => t.position, v => t.position = v, byValue, duration);
            tween.blendable = true;
            return tween;
        }

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration) => DOTween.Add(t, () => t.eulerAngles, v => t.eulerAngles = v, endValue, duration);

        public static Tweener DOFade(this Image image, float endValue, float duration) => DOTween.Add(image,
            () => new Vector3(image.color.a, 0), v => image.color = new Color(image.color.r, image.color.g, image.color.b, v.x), new Vector3(endValue, 0), duration);

        public static int DOKill(this Transform t, bool complete = false)
        {
            DOTween.Kill(t, complete);
            return 0;
        }
    }
}
