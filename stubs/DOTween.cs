// Replacement for DOTween (namespace DG.Tweening): tweens that really run, advanced each frame by a hidden
// updater component. Only the members the game's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Only these two curves exist in this stub, where DOTween has many; Advance applies OutQuad as
    /// p*(2-p) and Linear as p.
    /// </summary>
    public enum Ease { Linear, OutQuad }

    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    public class Tween
    {
        internal object target;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal Action start;
        internal Action<float> apply;
        internal bool started, done;

        /// <summary>Advances by dt; true once finished.</summary>
        internal virtual bool Advance(float dt)
        {
            if (!started)
            {
                started = true;
                start?.Invoke();
            }
            elapsed = Math.Min(elapsed + dt, duration);
            float p = duration <= 0 ? 1 : elapsed / duration;
            apply?.Invoke(ease == Ease.Linear ? p : p * (2 - p));
            if (elapsed >= duration) Finish();
            return done;
        }

        internal void Finish()
        {
            if (done) return;
            done = true;
            onComplete?.Invoke();
        }

        internal virtual bool Targets(object t) { return target == t; }
    }

    public class Tweener : Tween { }

    /// <summary>Plays the appended tweens one after another.</summary>
    public class Sequence : Tween
    {
        List<Tween> queue = new List<Tween>();

        public Sequence Append(Tween t)
        {
            DOTween.active.Remove(t);
            queue.Add(t);
            return this;
        }

        internal override bool Advance(float dt)
        {
            while (queue.Count > 0 && queue[0].Advance(dt))
            {
                queue.RemoveAt(0);
                // Leftover time from a finished step is dropped, so the next appended tween starts
                // with no time this frame, unlike DOTween, where a sequence runs on one continuous
                // timeline.
                dt = 0;
            }
            if (queue.Count == 0) Finish();
            return done;
        }

        internal override bool Targets(object t) { return queue.Any(q => q.Targets(t)); }
    }

    public static class DOTween
    {
        internal static List<Tween> active = new List<Tween>();

        class Updater : MonoBehaviour
        {
            void Update()
            {
                foreach (var t in active.ToList())
                    if (t.done || t.Advance(Time.deltaTime)) active.Remove(t);
            }
        }

        static GameObject updater;

        internal static T Play<T>(T t) where T : Tween
        {
            if (updater == null)
            {
                updater = new GameObject("[DOTween]");
                updater.AddComponent<Updater>();
            }
            active.Add(t);
            return t;
        }

        public static Sequence Sequence() { return Play(new Sequence()); }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float from = 0;
            return Play(new Tweener { duration = duration, start = () => from = getter(), apply = p => setter(from + (endValue - from) * p) });
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener Vector(Component target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end)
        {
            var from = Vector3.zero;
            return DOTween.Play(new Tweener { target = target, duration = duration, start = () => from = get(), apply = p => set(from + (end - from) * p) });
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            var t = DOTween.To(() => target.alpha, x => target.alpha = x, endValue, duration);
            t.target = target;
            return t;
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return Vector(target, duration, () => target.localScale, v => target.localScale = v, Vector3.one * endValue);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, duration, () => target.position, v => target.position = v, endValue);
        }

        /// <summary>Moves by a relative amount, adding each step's share so other moves can blend in.</summary>
        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            float last = 0;
            return DOTween.Play(new Tweener { target = target, duration = duration, apply = p => { target.localPosition = target.localPosition + byValue * (p - last); last = p; } });
        }

        /// <summary>Kills the tweens on the target; complete jumps them to the end and runs OnComplete.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            var killed = DOTween.active.Where(t => t.Targets(target)).ToList();
            foreach (var t in killed)
            {
                DOTween.active.Remove(t);
                if (complete) while (!t.Advance(float.MaxValue)) { }
            }
            return killed.Count;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }
    }
}
