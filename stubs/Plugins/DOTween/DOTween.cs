// Stand-in for the DOTween plug-in (DG.Tweening): tweens that move values over the engine's virtual
// time, stepped from PluginRunner's Update, with delay, loops, ease and OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    // OutQuad is DOTween's default ease; the game names only Linear.
    public enum Ease { Linear, OutQuad }
    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal object target;            // a UnityEngine.Object target that dies kills the tween
        internal float duration;
        internal float delay;
        internal int loops = 1;            // -1 loops for ever
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal Func<Action<float>> setup; // read the start values when the tween starts, give the setter of the eased position
        Action<float> apply;
        float elapsed;

        // Steps the tween; true when it has finished.
        internal bool Step(float dt)
        {
            if (target is UnityEngine.Object o && o == null) return true;
            elapsed += dt;
            float t = elapsed - delay;
            if (t < 0f) return false;
            if (apply == null) apply = setup();

            bool done = loops >= 0 && t >= duration * loops;
            float position;
            if (duration <= 0f) position = 1f;
            else if (done)
                position = (loopType == LoopType.Yoyo && loops % 2 == 0) ? 0f : 1f;
            else
            {
                int loop = (int)(t / duration);
                position = (t - loop * duration) / duration;
                if (loopType == LoopType.Yoyo && loop % 2 == 1) position = 1f - position;
            }
            apply(Eased(position));
            if (done && onComplete != null) onComplete();
            return done;
        }

        float Eased(float p) => ease == Ease.Linear ? p : p * (2f - p);
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        static List<Tween> tweens = new List<Tween>();

        /// <summary>
        /// Init returns nothing here and only makes sure the runner exists, while DOTween's Init
        /// returns an IDOTweenInit for chaining settings such as SetCapacity.
        /// </summary>
        public static void Init() { PluginRunner.Ensure(); }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Make(null, duration, () => { float s = getter(); return p => setter(s + (endValue - s) * p); });

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
            Make(null, duration, () => { Color s = getter(); return p => setter(Mix(s, endValue, p)); });

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) =>
            Make(null, duration, () => p => setter(startValue + (endValue - startValue) * p));

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration) =>
            Make(null, duration, () =>
            {
                float s = getter().a;
                return p => { Color c = getter(); c.a = s + (endValue - s) * p; setter(c); };
            });

        internal static Tweener Make(object target, float duration, Func<Action<float>> setup)
        {
            PluginRunner.Ensure();
            Tweener t = new Tweener { target = target, duration = duration, setup = setup };
            tweens.Add(t);
            return t;
        }

        internal static void Clear() { tweens.Clear(); }

        // Called once a frame by PluginRunner; a tween made during the step starts on the next one.
        internal static void Tick(float dt)
        {
            if (tweens.Count == 0) return;
            foreach (Tween t in tweens.ToArray())
            {
                bool done;
                try { done = t.Step(dt); }
                catch (Exception e)
                {
                    // DOTween's safe mode: a tween whose target fails is dropped with a warning.
                    Debug.LogWarning("DOTween: tween dropped: " + e);
                    done = true;
                }
                if (done) tweens.Remove(t);
            }
        }

        static Color Mix(Color a, Color b, float p) =>
            new Color(a.r + (b.r - a.r) * p, a.g + (b.g - a.g) * p, a.b + (b.b - a.b) * p, a.a + (b.a - a.a) * p);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        /// <summary>
        /// Only this two-argument form exists here; DOTween also has SetLoops(loops), which keeps
        /// the loop type Restart.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            DOTween.Make(target, duration, () =>
            {
                float s = target.position.y;
                return p => { Vector3 v = target.position; v.y = Snap(s + (endValue - s) * p, snapping); target.position = v; };
            });

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            LocalAxis(target, 0, endValue, duration, snapping);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            LocalAxis(target, 1, endValue, duration, snapping);

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false) =>
            LocalAxis(target, 2, endValue, duration, snapping);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            DOTween.Make(target, duration, () =>
            {
                Vector3 s = target.localScale;
                return p => target.localScale = s + (endValue - s) * p;
            });

        // Moves to endValue while making numJumps hops of jumpPower height on the way.
        public static Tweener DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false) =>
            DOTween.Make(target, duration, () =>
            {
                // This returns a single Tweener, so its ease bends the hops as well as the travel;
                // DOTween's DOLocalJump returns a Sequence.
                Vector3 s = target.localPosition;
                int hops = Math.Max(1, numJumps);
                return p =>
                {
                    float hop = p * hops - (float)Math.Floor(p * hops);
                    if (p >= 1f) hop = 0f;
                    Vector3 v = s + (endValue - s) * p;
                    v.y += jumpPower * 4f * hop * (1f - hop);
                    target.localPosition = new Vector3(Snap(v.x, snapping), Snap(v.y, snapping), Snap(v.z, snapping));
                };
            });

        static Tweener LocalAxis(Transform target, int axis, float endValue, float duration, bool snapping) =>
            DOTween.Make(target, duration, () =>
            {
                Vector3 start = target.localPosition;
                float s = axis == 0 ? start.x : axis == 1 ? start.y : start.z;
                return p =>
                {
                    Vector3 v = target.localPosition;
                    float f = Snap(s + (endValue - s) * p, snapping);
                    if (axis == 0) v.x = f; else if (axis == 1) v.y = f; else v.z = f;
                    target.localPosition = v;
                };
            });

        static float Snap(float f, bool snapping) => snapping ? (float)Math.Round(f) : f;
    }
}
