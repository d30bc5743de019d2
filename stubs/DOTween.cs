// Stand-in for the DOTween tween library (DG.Tweening): a small tween engine that the engine host drives through DOTween.ManualUpdate.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// Only these eight eases exist here; DOTween's Ease enum goes on, in the same order up to
    /// InOutQuad, with many more, such as the cubic, elastic and bounce families.
    /// </summary>
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad }
    public enum LoopType { Restart, Yoyo, Incremental }

    public abstract class Tween
    {
        public object id;
        public float timeScale = 1;
        internal bool independent, killed, complete, fresh = true, inLoop, rev;
        internal int loops = 1, done;
        internal LoopType loopType;
        internal Ease ease;
        internal TweenCallback onStart, onComplete;
        internal Sequence parent;

        // Every tween plays at top level from the next update until a sequence takes it.
        protected Tween() { DOTween.Register(this); }

        public bool isIndependentUpdate { get { return independent; } }

        // Per-loop hooks: Rewind starts a loop (backward: from its end); Advance moves it on by time
        // and returns the unused time once the loop is over, else -1; GoToEnd jumps to the final state.
        protected virtual void Rewind(bool backward, int loop) { }
        protected virtual float Advance(float time, bool backward) { return time; }
        protected virtual void GoToEnd() { }

        // A sequence calls this when it reaches the tween: every loop runs again, reversed if the sequence plays backward.
        internal void Reset(bool reversed) { rev = reversed; done = 0; complete = false; inLoop = false; fresh = true; }

        // Runs dt of the parent's (or the clock's) time; returns the unused part once all loops are done, else -1.
        internal float Run(float dt)
        {
            if (killed || complete) return dt;
            if (fresh)
            {
                fresh = false;
                if (!rev && onStart != null) { onStart(); if (killed) return -1; }
            }
            float scale = timeScale > 0 ? timeScale : 0, t = dt * scale;
            while (true)
            {
                int e = rev && loops > 0 ? loops - 1 - done : done;
                bool back = rev ^ (loopType == LoopType.Yoyo && e % 2 == 1);
                if (!inLoop) { inLoop = true; Rewind(back, e); if (killed) return -1; }
                float left = Advance(t, back);
                if (killed || left < 0) return -1;
                inLoop = false; done++;
                if (loops >= 0 && done >= loops)
                {
                    complete = true;
                    if (onComplete != null) onComplete();
                    return scale > 0 ? left / scale : dt;
                }
                if (loops < 0 && left >= t) return -1; // a zero-length endless loop runs once per update
                t = left;
            }
        }

        internal void Complete()
        {
            if (killed || complete) return;
            fresh = false; complete = true;
            GoToEnd();
            if (onComplete != null) onComplete();
        }

        internal void DoKill(bool completeIt)
        {
            if (killed) return;
            if (completeIt) Complete();
            killed = true;
            KillChildren();
        }

        internal virtual void KillChildren() { }
    }

    public class Tweener : Tween
    {
        private readonly DOGetter<float> getter;
        private readonly DOSetter<float> setter;
        private readonly float endValue, duration;
        private float from, to, pos;
        private bool captured;

        protected Tweener() { }

        internal Tweener(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            this.getter = getter; this.setter = setter; this.endValue = endValue; this.duration = Math.Max(0, duration);
        }

        private void Capture() { from = getter != null ? getter() : endValue; to = endValue; captured = true; }

        protected override void Rewind(bool backward, int loop)
        {
            if (!captured || !backward && (loop == 0 || loopType == LoopType.Restart)) Capture();
            else if (!backward && loopType == LoopType.Incremental) { float c = to - from; from = to; to += c; }
            pos = backward ? duration : 0;
        }

        protected override float Advance(float time, bool backward)
        {
            pos += backward ? -time : time;
            float left = backward ? -pos : pos - duration;
            if (left >= 0) pos = backward ? 0 : duration;
            float p = duration > 0 ? pos / duration : (backward ? 0 : 1);
            Set(p >= 1 ? to : p <= 0 ? from : from + (to - from) * Eval(ease, p));
            return left >= 0 ? left : -1;
        }

        protected override void GoToEnd()
        {
            if (!captured) Capture();
            Set(loopType == LoopType.Yoyo && loops > 0 && loops % 2 == 0 ? from : to);
        }

        private void Set(float v) { if (setter != null) setter(v); }

        internal static float Eval(Ease ease, float p)
        {
            switch (ease)
            {
                case Ease.Linear: return p;
                case Ease.InSine: return 1 - (float)Math.Cos(p * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(p * Math.PI / 2);
                case Ease.InOutSine: return (float)(1 - Math.Cos(Math.PI * p)) / 2;
                case Ease.InQuad: return p * p;
                case Ease.InOutQuad: return p < 0.5f ? 2 * p * p : 1 - (2 - 2 * p) * (2 - 2 * p) / 2;
                default: return p * (2 - p); // OutQuad, also the default for Unset
            }
        }
    }

    public sealed class Sequence : Tween
    {
        // Each group starts when the previous one has ended; Join adds to the last group.
        private readonly List<List<Tween>> groups = new List<List<Tween>>();
        private int gi;
        private bool inGroup;

        internal Sequence() { }

        internal Sequence Add(Tween t, bool join)
        {
            if (t == null || t == this) return this;
            t.parent = this;
            if (join && groups.Count > 0) groups[groups.Count - 1].Add(t);
            else groups.Add(new List<Tween> { t });
            return this;
        }

        protected override void Rewind(bool backward, int loop) { gi = backward ? groups.Count - 1 : 0; inGroup = false; }

        protected override float Advance(float time, bool backward)
        {
            while (gi >= 0 && gi < groups.Count)
            {
                List<Tween> g = groups[gi];
                if (!inGroup) { inGroup = true; for (int i = 0; i < g.Count; i++) g[i].Reset(backward); }
                float min = time;
                bool running = false;
                for (int i = 0; i < g.Count; i++)
                {
                    Tween c = g[i];
                    float r = c.Run(time);
                    if (killed) return -1;
                    if (r < 0) { if (!c.killed) running = true; }
                    else if (r < min) min = r;
                }
                if (running) return -1;
                time = min; inGroup = false;
                gi += backward ? -1 : 1;
            }
            return time;
        }

        protected override void GoToEnd()
        {
            for (int i = inLoop ? Math.Max(gi, 0) : 0; i < groups.Count; i++)
                foreach (Tween c in groups[i].ToArray())
                {
                    if (!inLoop || i != gi || !inGroup) c.Reset(false);
                    c.Complete();
                    if (killed) return;
                }
        }

        internal override void KillChildren()
        {
            foreach (List<Tween> g in groups.ToArray())
                foreach (Tween c in g.ToArray()) c.DoKill(false);
        }

        private sealed class Interval : Tween
        {
            private readonly float duration;
            private float pos;
            internal Interval(float duration) { this.duration = duration; }
            protected override void Rewind(bool backward, int loop) { pos = 0; }
            protected override float Advance(float time, bool backward) { pos += time; return pos >= duration ? pos - duration : -1; }
        }

        private sealed class Callback : Tween
        {
            private readonly TweenCallback callback;
            internal Callback(TweenCallback callback) { this.callback = callback; }
            protected override float Advance(float time, bool backward) { if (callback != null) callback(); return time; }
            protected override void GoToEnd() { if (callback != null) callback(); }
        }

        internal static Tween MakeInterval(float d) { return new Interval(d); }
        internal static Tween MakeCallback(TweenCallback c) { return new Callback(c); }
    }

    public static class DOTween
    {
        private static readonly List<Tween> playing = new List<Tween>();

        internal static void Register(Tween t) { playing.Add(t); }

        public static Sequence Sequence() { return new Sequence(); }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new Tweener(getter, setter, endValue, duration);
        }

        private static bool Live(Tween t) { return t.parent == null && !t.killed && !t.complete; }

        // Tweens made during this update (in callbacks) start on the next one.
        public static void ManualUpdate(float deltaTime, float unscaledDeltaTime)
        {
            // Every live top-level tween advances here, whatever its update setting; DOTween's
            // ManualUpdate moves only tweens set to UpdateType.Manual, and SetUpdate here takes no
            // UpdateType at all.
            foreach (Tween t in playing.ToArray())
                if (Live(t)) t.Run(Math.Max(0, t.independent ? unscaledDeltaTime : deltaTime));
            playing.RemoveAll(t => !Live(t));
        }

        public static int KillAll(bool complete = false)
        {
            Tween[] all = playing.ToArray();
            playing.Clear();
            int n = 0;
            foreach (Tween t in all)
                if (Live(t)) { t.DoKill(complete); n++; }
            return n;
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// On a Sequence the ease is stored but never read, since only Tweener.Advance applies it;
        /// DOTween eases a whole Sequence by the ease set on it.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null) t.ease = ease; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { if (t != null) t.independent = isIndependentUpdate; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (t != null) { t.loops = loops < 0 ? -1 : Math.Max(1, loops); t.loopType = loopType; }
            return t;
        }
        public static T SetId<T>(this T t, object id) where T : Tween { if (t != null) t.id = id; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStart = action; return t; }
        public static Sequence Append(this Sequence s, Tween t) { return s.Add(t, false); }
        public static Sequence AppendInterval(this Sequence s, float interval) { return s.Add(Sequence.MakeInterval(interval), false); }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { return s.Add(Sequence.MakeCallback(callback), false); }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) { if (t != null) t.DoKill(complete); }
        /// <summary>
        /// There is no pause in this stub, so this answers the same as IsActive; DOTween's
        /// IsPlaying is false for a paused tween that is still active.
        /// </summary>
        public static bool IsPlaying(this Tween t) { return t != null && !t.killed && !t.complete; }
        public static bool IsActive(this Tween t) { return t != null && !t.killed && !t.complete; }
    }
}
