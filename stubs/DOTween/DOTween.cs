// Stands in for the DOTween tween library (DG.Tweening): a small tween engine the stub Unity steps once per frame.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
    public struct VectorOptions { }
    public struct QuaternionOptions { }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>Tweens a T2 value through a getter and setter; T1 and the options type only name the tween.</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public T2 startValue, endValue;
        readonly DOGetter<T2> get; readonly DOSetter<T2> set;
        readonly Func<T2, T2, float, T2> lerp; readonly Func<T2, T2, T2> add, fix;

        internal TweenerCore(UnityEngine.Object target, DOGetter<T2> get, DOSetter<T2> set, T2 end, float duration,
            Func<T2, T2, float, T2> lerp, Func<T2, T2, T2> add, Func<T2, T2, T2> fix = null) : base(target)
        { this.get = get; this.set = set; endValue = end; dur = duration; this.lerp = lerp; this.add = add; this.fix = fix; }

        internal override void Startup()
        {
            startValue = get();
            if (relative) endValue = add(startValue, endValue);
            else if (fix != null) endValue = fix(startValue, endValue);
        }

        internal override void Apply(float e) => set(lerp(startValue, endValue, e));
    }
}

namespace DG.Tweening
{
    /// <summary>
    /// Only two eases exist here, where DOTween has many. Render draws anything but OutSine
    /// linearly.
    /// </summary>
    public enum Ease { Linear, OutSine }
    public enum LoopType { Restart, Yoyo }
    /// <summary>
    /// The only log level here is ErrorsOnly; DOTween also has Default and Verbose.
    /// </summary>
    public enum LogBehaviour { ErrorsOnly }
    public delegate void TweenCallback();
    public interface IDOTweenInit { }

    public static class DOTween
    {
        /// <summary>Ease given to new tweeners (DOTween's own default is OutQuad).</summary>
        public static Ease defaultEaseType = Ease.Linear;
        internal static readonly List<Tween> active = new();
        sealed class Settings : IDOTweenInit { }

        /// <summary>
        /// All three arguments are ignored and an empty settings object is returned. DOTween's Init
        /// applies the recycling, safe-mode and logging settings.
        /// </summary>
        public static IDOTweenInit Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null) => new Settings();
        public static Sequence Sequence() => new Sequence();
        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            ShortcutExtensions.V(null, getter, setter, endValue, duration);

        /// <summary>Engine hook, once per frame. Callbacks may add tweens: those wait for the next frame.</summary>
        internal static void Step(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var t in active.ToArray())
            {
                if (t.killed || t.parent != null) continue;
                if (t.Dead()) { t.Kill(); continue; }
                t.elapsed += t.independent ? unscaledDeltaTime : deltaTime;
                t.Render(t.elapsed);
                if (t.done) t.Kill();
            }
        }
    }

    public abstract class Tween
    {
        readonly UnityEngine.Object target; readonly bool hasTarget;
        internal float dur; internal double elapsed; internal int loops = 1;
        internal LoopType loopType; internal Ease ease = Ease.Linear;
        internal bool independent, relative, started, done, killed;
        internal Sequence parent;
        internal TweenCallback onComplete, onPlay;

        internal Tween(UnityEngine.Object target)
        {
            this.target = target;
            hasTarget = (object)target != null;
            DOTween.active.Add(this);
        }

        internal virtual float Dur => dur;
        internal float Full => loops < 0 ? float.PositiveInfinity : Dur * Math.Max(loops, 1);
        internal virtual bool Dead() => hasTarget && target == null;
        internal virtual void Startup() { }
        /// <summary>Shows the tween at eased progress e (0..1).</summary>
        internal abstract void Apply(float e);
        internal void Kill() { killed = true; DOTween.active.Remove(this); }

        /// <summary>Shows the tween at time t since its start, loops included; starts and completes it.</summary>
        internal void Render(double t)
        {
            if (!started) { started = true; Startup(); onPlay?.Invoke(); }
            float d = Dur, full = Full;
            int n = 0;
            double lt = d;
            if (t >= full) n = Math.Max(loops, 1) - 1;
            else if (d > 0)
            {
                n = (int)(t / d);
                if (loops > 0) n = Math.Min(n, loops - 1);
                lt = t - (double)n * d;
            }
            if (loopType == LoopType.Yoyo && n % 2 == 1) lt = d - lt;
            Apply(d > 0 ? E(ease, (float)Math.Clamp(lt / d, 0, 1)) : 1);
            if (!done && t >= full) { done = true; onComplete?.Invoke(); }
        }

        static float E(Ease e, float x) => x >= 1 ? 1 : e switch
        {
            Ease.OutSine => MathF.Sin(x * MathF.PI / 2),
            _ => x
        };
    }

    public abstract class Tweener : Tween
    {
        internal Tweener(UnityEngine.Object target) : base(target) { ease = DOTween.defaultEaseType; }
    }

    /// <summary>A timeline of nested tweens, each set by its own time when the sequence plays.</summary>
    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween t)> items = new(); // sorted by start time
        internal float lastAt;

        internal Sequence() : base(null) { }

        internal override float Dur
        {
            get { float m = 0; foreach (var (a, t) in items) m = MathF.Max(m, a + t.Full); return m; }
        }

        internal Sequence Add(float at, Tween t)
        {
            DOTween.active.Remove(t); t.parent = this;
            if (t.loops < 0) t.loops = 1; // no endless nested loops
            items.Insert(items.FindLastIndex(x => x.at <= at) + 1, (at, t));
            return this;
        }

        internal override bool Dead() => items.Exists(x => x.t.Dead());

        internal override void Apply(float e)
        {
            float p = e >= 1 ? float.PositiveInfinity : e * Dur;
            // Started tweens not reached yet go back to their start, latest first; then the rest in order.
            for (int i = items.Count - 1; i >= 0; i--)
                if (p < items[i].at && items[i].t.started) items[i].t.Render(0);
            for (int i = 0; i < items.Count; i++)
            {
                var (a, t) = items[i];
                if (p >= a) t.Render(Math.Min(p - a, t.Full));
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.independent = isIndependentUpdate; return t; }
        public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        { t.loops = loops; t.loopType = loopType; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { t.onPlay = action; return t; }
        public static Sequence Append(this Sequence s, Tween t) { s.lastAt = s.Dur; return s.Add(s.lastAt, t); }
        public static Sequence Join(this Sequence s, Tween t) => s.Add(s.lastAt, t);
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) => s.Add(atPosition, t);
    }

    public static class TweenExtensions
    {
        public static float Duration(this Tween t, bool includeLoops = true) => includeLoops ? t.Full : t.Dur;
    }
}
