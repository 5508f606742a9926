// Stand-in for the HOTween tween engine (Holoville.HOTween): tweens fields and properties of any
// object over the engine's simulated time, with the named eases, delays, loops, sequences and
// OnComplete / OnStepComplete callbacks.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;
using UnityEngine;

namespace Holoville.HOTween
{
    /// <summary>
    /// Only these eases exist in this stub, while HOTween's EaseType also has sine, expo, quart,
    /// quint, bounce and other curves.
    /// </summary>
    public enum EaseType
    {
        Linear, EaseOutQuad, EaseInOutQuad, EaseInCubic, EaseOutCubic, EaseInCirc, EaseOutCirc,
        EaseOutElastic, EaseInBack, EaseOutBack, EaseInOutBack
    }
    /// <summary>
    /// Restart is the only loop type here, while HOTween also offers Yoyo and Incremental loops.
    /// </summary>
    public enum LoopType { Restart }

    public class TweenEvent
    {
        public IHOTweenComponent tween { get; }
        public object[] parms { get; }
        internal TweenEvent(IHOTweenComponent tween, object[] parms) { this.tween = tween; this.parms = parms; }
    }

    /// <summary>
    /// Only Play and Kill exist here, while HOTween's interface also pauses, rewinds, restarts and
    /// completes tweens and reports their state.
    /// </summary>
    public interface IHOTweenComponent
    {
        void Play();
        void Kill();
    }

    public abstract class ABSTweenComponentParms<T> where T : ABSTweenComponentParms<T>
    {
        internal float delay;
        internal int loops = 1;
        internal Action<IHOTweenComponent> onComplete, onStepComplete;
        public T Delay(float d) { delay = d; return (T)this; }
        public T Loops(int n) { loops = n; return (T)this; }
        /// <summary>
        /// The loop type is ignored, so each loop restarts from the start values, unlike HOTween,
        /// which honours Yoyo and Incremental.
        /// </summary>
        public T Loops(int n, LoopType type) { loops = n; return (T)this; }
        public T OnComplete(TweenDelegate.TweenCallback f) { onComplete = _ => f(); return (T)this; }
        public T OnComplete(TweenDelegate.TweenCallbackWParms f, params object[] p) { onComplete = t => f(new TweenEvent(t, p)); return (T)this; }
        public T OnStepComplete(TweenDelegate.TweenCallbackWParms f, params object[] p) { onStepComplete = t => f(new TweenEvent(t, p)); return (T)this; }
    }

    public class TweenParms : ABSTweenComponentParms<TweenParms>
    {
        internal readonly List<(string name, object value, bool relative)> props = new List<(string, object, bool)>();
        internal EaseType ease = EaseType.EaseOutQuad;
        public TweenParms Prop(string name, object endValue) => Prop(name, endValue, false);
        public TweenParms Prop(string name, object endValue, bool relative) { props.Add((name, endValue, relative)); return this; }
        public TweenParms Ease(EaseType e) { ease = e; return this; }
    }

    public class SequenceParms : ABSTweenComponentParms<SequenceParms> { }

    public abstract class ABSTweenComponent : IHOTweenComponent
    {
        internal float delay, elapsed, duration, seqTime;
        internal int loops = 1, completedLoops;
        internal Action<IHOTweenComponent> onComplete, onStepComplete;
        internal bool playing = true, killed, inSequence, complete;
        public void Play() { playing = true; if (!inSequence) HOTween.Add(this); }
        public void Kill() { killed = true; HOTween.Remove(this); }
        internal void CopyParms<T>(ABSTweenComponentParms<T> p) where T : ABSTweenComponentParms<T>
        {
            delay = p.delay; loops = p.loops; onComplete = p.onComplete; onStepComplete = p.onStepComplete;
        }

        internal abstract void Begin();
        internal abstract void Apply(float t);

        /// <summary>Advances by dt seconds; true when the tween has completed.</summary>
        internal bool Advance(float dt)
        {
            if (killed || complete) return true;
            if (!playing) return false;
            if (delay > 0) { delay -= dt; if (delay > 0) return false; dt = -delay; delay = 0; }
            return Goto(elapsed + dt);
        }
        bool Goto(float t)
        {
            if (elapsed == 0 && completedLoops == 0) Begin();
            elapsed = t;
            while (true)
            {
                if (elapsed < duration - 1e-5f) { Apply(elapsed); return false; }
                Apply(duration);
                completedLoops++;
                onStepComplete?.Invoke(this);
                if (loops >= 0 && completedLoops >= loops) { complete = true; onComplete?.Invoke(this); return true; }
                elapsed -= duration;
                if (duration <= 0) return false;
            }
        }
    }

    public class Tweener : ABSTweenComponent
    {
        internal readonly object target;
        readonly TweenParms parms;
        readonly List<(MemberInfo member, object from, object to)> tracks = new List<(MemberInfo, object, object)>();

        internal Tweener(object target, float duration, TweenParms parms)
        {
            this.target = target; this.duration = duration; this.parms = parms;
            CopyParms(parms);
        }

        internal override void Begin()
        {
            tracks.Clear();
            foreach (var (name, value, relative) in parms.props)
            {
                var m = Member(target.GetType(), name);
                if (m == null) { Debug.LogWarning("HOTween: no property " + name + " on " + target.GetType().Name); continue; }
                object from = Get(m), to = value;
                if (from is Quaternion q && value is Vector3 e) { from = q.eulerAngles; to = Unwind((Vector3)from, e); }
                if (relative) to = Add(from, to);
                tracks.Add((m, from, to));
            }
        }
        static Vector3 Unwind(Vector3 from, Vector3 to) => new Vector3(Near(from.x, to.x), Near(from.y, to.y), Near(from.z, to.z));
        static float Near(float from, float to) { while (from - to > 180) from -= 360; while (to - from > 180) from += 360; return to; }

        internal override void Apply(float t)
        {
            if (target is UnityEngine.Object uo && !uo) { Kill(); return; }
            float k = duration <= 0 ? 1 : Easing.Evaluate(parms.ease, t / duration);
            foreach (var (m, from, to) in tracks) Set(m, Lerp(from, to, k, m));
        }

        static MemberInfo Member(Type t, string name) =>
            (MemberInfo)t.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            ?? t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        object Get(MemberInfo m) => m is PropertyInfo p ? p.GetValue(target) : ((FieldInfo)m).GetValue(target);
        void Set(MemberInfo m, object v)
        {
            var type = m is PropertyInfo p ? p.PropertyType : ((FieldInfo)m).FieldType;
            if (type == typeof(Quaternion) && v is Vector3 e) v = Quaternion.Euler(e);
            else if (type == typeof(int) && v is float f) v = (int)Math.Round(f);
            if (m is PropertyInfo pi) pi.SetValue(target, v); else ((FieldInfo)m).SetValue(target, v);
        }
        static object Add(object a, object b) => a switch
        {
            float f => f + Convert.ToSingle(b),
            int i => i + Convert.ToInt32(b),
            Vector3 v => v + (Vector3)b,
            Vector2 v => v + (Vector2)b,
            _ => b
        };
        static object Lerp(object a, object b, float k, MemberInfo m) => a switch
        {
            float f => f + (Convert.ToSingle(b) - f) * k,
            int i => (float)(i + (Convert.ToInt32(b) - i) * k),
            Vector3 v => v + (ToV3(b) - v) * k,
            Vector2 v => v + ((Vector2)ToV3(b) - v) * k,
            Color c => new Color(c.r + (((Color)b).r - c.r) * k, c.g + (((Color)b).g - c.g) * k, c.b + (((Color)b).b - c.b) * k, c.a + (((Color)b).a - c.a) * k),
            _ => k >= 1 ? b : a
        };
        static Vector3 ToV3(object o) => o is Vector2 v2 ? (Vector3)v2 : (Vector3)o;
    }

    public class Sequence : ABSTweenComponent
    {
        readonly List<(float at, ABSTweenComponent tween)> items = new List<(float, ABSTweenComponent)>();
        public Sequence() : this(new SequenceParms()) { }
        public Sequence(SequenceParms p) { CopyParms(p); playing = false; }

        public float Append(IHOTweenComponent c) => Insert(duration, c);
        public float Insert(float at, IHOTweenComponent c)
        {
            var t = (ABSTweenComponent)c;
            HOTween.Remove(t);
            t.inSequence = true;
            items.Add((at, t));
            duration = Math.Max(duration, at + t.delay + t.duration * Math.Max(1, t.loops));
            return duration;
        }

        internal override void Begin() { }
        internal override void Apply(float time)
        {
            foreach (var (at, t) in items.ToArray())
            {
                float local = time - at;
                if (local < 0 || t.killed || t.complete) continue;
                t.Advance(local - t.seqTime);
                t.seqTime = local;
            }
        }
    }

    public static class HOTween
    {
        static readonly List<ABSTweenComponent> running = new List<ABSTweenComponent>();
        static bool hooked;

        public static Tweener To(object target, float duration, TweenParms parms)
        {
            var t = new Tweener(target, duration, parms);
            Add(t);
            return t;
        }

        /// <summary>Kills every running tween of the target.</summary>
        public static void Kill(object target)
        {
            foreach (var t in running.ToArray())
                if (t is Tweener tweener && tweener.target == target) t.Kill();
        }

        internal static void Add(ABSTweenComponent t)
        {
            // Ticks come from EngineHost.Tickers with the host's simulated time, not from the
            // MonoBehaviour update that HOTween creates on its first tween.
            if (!hooked) { hooked = true; EngineHost.Tickers.Add(Tick); }
            if (!running.Contains(t)) running.Add(t);
        }
        internal static void Remove(ABSTweenComponent t) { running.Remove(t); }

        static void Tick(float dt)
        {
            foreach (var t in running.ToArray())
            {
                bool done;
                try { done = t.Advance(dt); }
                catch (Exception e) { Debug.LogException(e); done = true; }
                if (done) running.Remove(t);
            }
        }
    }
}

namespace Holoville.HOTween.Core
{
    public static class TweenDelegate
    {
        public delegate void TweenCallback();
        public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
    }
}

namespace Holoville.HOTween.Core.Easing
{
    /// <summary>The named ease curves, t in [0,1] to progress.</summary>
    public static class Easing
    {
        public static float Evaluate(EaseType e, float t)
        {
            const float s = 1.70158f, s2 = s * 1.525f;
            switch (e)
            {
                case EaseType.Linear: return t;
                case EaseType.EaseOutQuad: return 1 - (1 - t) * (1 - t);
                case EaseType.EaseInOutQuad: return t < 0.5f ? 2 * t * t : 1 - (float)Math.Pow(-2 * t + 2, 2) / 2;
                case EaseType.EaseInCubic: return t * t * t;
                case EaseType.EaseOutCubic: return 1 - (float)Math.Pow(1 - t, 3);
                case EaseType.EaseInCirc: return 1 - (float)Math.Sqrt(1 - t * t);
                case EaseType.EaseOutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
                case EaseType.EaseOutElastic: return t == 0 || t == 1 ? t : (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * 2 * Math.PI / 3)) + 1;
                case EaseType.EaseInBack: return (s + 1) * t * t * t - s * t * t;
                case EaseType.EaseOutBack: return 1 + (s + 1) * (float)Math.Pow(t - 1, 3) + s * (float)Math.Pow(t - 1, 2);
                default:
                    return t < 0.5f ? (float)(Math.Pow(2 * t, 2) * ((s2 + 1) * 2 * t - s2)) / 2 : (float)(Math.Pow(2 * t - 2, 2) * ((s2 + 1) * (t * 2 - 2) + s2) + 2) / 2;
            }
        }
    }
}
