// Stand-in for DOTween's Tween, Tweener and Sequence runtime (DOTween is not available here).
// Tweens register with a manager driven by a hidden MonoBehaviour (kept by DontDestroyOnLoad and
// re-created when destroyed). A tween plays from the frame after its creation and advances by
// Time.deltaTime; it is killed when complete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public bool active { get; internal set; }

        internal float duration;
        internal int loops = 1;               // -1: endless
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve curve;
        internal bool isRelative;
        internal TweenCallback onComplete;
        internal Sequence parent;
        internal int createdFrame;
        internal double pos;                  // elapsed time over all loops
        internal bool startupDone, completed;

        internal Tween()
        {
            active = true;
            TweenManager.Add(this);
        }

        internal double FullDuration => loops < 0 ? double.PositiveInfinity : (double)duration * loops;

        internal virtual void Startup() { }
        internal abstract void Render(int loop, float local);
        internal virtual bool TargetDead => false;

        // Moves the tween to the given elapsed time (over all loops), firing OnComplete once at the end.
        internal void Goto(double t)
        {
            if (!startupDone) { startupDone = true; Startup(); }
            if (t < 0) t = 0;
            double full = FullDuration;
            if (duration <= 0)
            {
                Render(0, 0f);
                pos = 0;
                Finish();
                return;
            }
            if (t >= full) t = full;
            int loop = (int)Math.Min(Math.Floor(t / duration), int.MaxValue - 1);
            float local = (float)(t - (double)loop * duration);
            if (loops > 0 && loop >= loops) { loop = loops - 1; local = duration; }
            Render(loop, local);
            pos = t;
            if (t < full) completed = false;
            else Finish();
        }

        void Finish()
        {
            if (completed) return;
            completed = true;
            onComplete?.Invoke();
        }

        // Back to the start state (used when a sequence restarts a loop).
        internal virtual void Rewind()
        {
            if (startupDone) Render(0, 0f);
            pos = 0;
            completed = false;
        }

        internal virtual void Deactivate() { active = false; }

        internal void DoKill(bool complete)
        {
            if (!active || parent != null) return; // nested tweens are controlled by their sequence
            if (complete && loops > 0 && !completed) Goto(FullDuration);
            Deactivate();
        }
    }

    public abstract class Tweener : Tween
    {
        internal UnityEngine.Object target;
        internal bool hasTarget;

        internal override bool TargetDead => hasTarget && target == null;

        internal float Eased(float f)
        {
            if (curve != null) return curve.Evaluate(f);
            return EaseCurves.Evaluate(ease, f);
        }

        internal override void Render(int loop, float local)
        {
            float f = duration > 0 ? local / duration : 1f;
            if (f > 1f) f = 1f;
            if (loopType == LoopType.Yoyo && (loop & 1) == 1) f = 1f - f;
            float e = Eased(f);
            if (!TargetDead) Apply(e);
        }

        internal abstract void Apply(float e);
        internal abstract void DoFrom();
    }

    // A tweener over a value of type T read and written through a getter and setter.
    internal sealed class TweenerCore<T> : Tweener
    {
        readonly Func<T> get;
        readonly Action<T> set;
        readonly Func<T, T, float, T> lerp;   // unclamped: lerp(from, to, e)
        readonly Func<T, T, T> add;           // null when relative makes no sense (punch)
        readonly T end;
        T start, to;

        internal TweenerCore(Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp,
            Func<T, T, T> add, UnityEngine.Object target)
        {
            this.get = get; this.set = set; this.end = end; this.lerp = lerp; this.add = add;
            this.duration = duration < 0 ? 0 : duration;
            this.target = target;
            hasTarget = !ReferenceEquals(target, null);
        }

        internal override void Startup()
        {
            if (TargetDead) return;
            start = get();
            to = isRelative && add != null ? add(start, end) : end;
        }

        // From(): jump to the given value now and tween back to the current one.
        internal override void DoFrom()
        {
            if (startupDone || TargetDead) return;
            T cur = get();
            start = isRelative && add != null ? add(cur, end) : end;
            to = cur;
            startupDone = true;
            set(start);
        }

        internal override void Apply(float e) => set(lerp(start, to, e));
    }

    public sealed class Sequence : Tween
    {
        sealed class Entry
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
        }

        readonly List<Entry> entries = new List<Entry>();
        int curLoop;
        float last;     // sequence time reached in the current loop

        internal Sequence() { ease = Ease.Linear; }

        internal void AddTween(Tween t)
        {
            if (t == null || t == this || t.parent != null || !t.active) return;
            t.parent = this;
            if (t.loops < 0) t.loops = 1; // endless loops are not allowed inside a sequence
            float len = (float)t.FullDuration;
            entries.Add(new Entry { at = duration, tween = t });
            duration += len;
        }

        internal void AddCallback(TweenCallback cb)
        {
            if (cb != null) entries.Add(new Entry { at = duration, callback = cb });
        }

        internal void AddInterval(float interval, bool prepend)
        {
            if (interval <= 0) return;
            if (prepend) Shift(interval);
            else duration += interval;
        }

        void Shift(float by)
        {
            foreach (Entry e in entries) e.at += by;
            duration += by;
        }

        // Loops are stepped one by one so callbacks and nested completions fire in every loop.
        internal override void Render(int loop, float local)
        {
            if (loop < curLoop) Rewind();
            while (curLoop < loop)
            {
                RenderLoop(curLoop, duration);
                curLoop++;
                foreach (Entry e in entries) e.fired = false;
                if (loopType == LoopType.Yoyo) last = (curLoop & 1) == 1 ? duration : 0f;
                else { RewindChildren(); last = 0f; }
            }
            RenderLoop(loop, local);
        }

        void RenderLoop(int loop, float local)
        {
            bool back = loopType == LoopType.Yoyo && (loop & 1) == 1;
            float st = back ? duration - local : local;
            bool forward = st >= last;
            for (int k = 0; k < entries.Count; k++)
            {
                Entry e = entries[forward ? k : entries.Count - 1 - k];
                if (e.tween != null)
                {
                    Tween t = e.tween;
                    if (st >= e.at)
                    {
                        double ct = Math.Min(st - e.at, t.FullDuration);
                        if (!t.startupDone || ct != t.pos || !t.completed && ct >= t.FullDuration) t.Goto(ct);
                    }
                    else if (t.startupDone && t.pos > 0) t.Goto(0);
                }
                else if (!e.fired && (back ? st <= e.at : st >= e.at))
                {
                    e.fired = true;
                    e.callback();
                }
            }
            last = st;
        }

        void RewindChildren()
        {
            for (int k = entries.Count - 1; k >= 0; k--)
                if (entries[k].tween != null) entries[k].tween.Rewind();
        }

        internal override void Rewind()
        {
            RewindChildren();
            foreach (Entry e in entries) e.fired = false;
            curLoop = 0;
            last = 0f;
            pos = 0;
            completed = false;
        }

        internal override void Deactivate()
        {
            base.Deactivate();
            foreach (Entry e in entries) e.tween?.Deactivate();
        }
    }

    internal static class TweenManager
    {
        static readonly List<Tween> running = new List<Tween>();
        static Core.DOTweenComponent host;

        internal static void Add(Tween t)
        {
            EnsureHost();
            t.createdFrame = Time.frameCount;
            running.Add(t);
        }

        static void EnsureHost()
        {
            if (host != null) return;
            if (!ReferenceEquals(host, null))
            {
                // The old host was destroyed (e.g. an engine reset): its tweens are stale.
                foreach (Tween t in running) t.Deactivate();
                running.Clear();
            }
            var go = new GameObject("[DOTween]");
            host = go.AddComponent<Core.DOTweenComponent>();
            UnityEngine.Object.DontDestroyOnLoad(go);
        }

        internal static void Update()
        {
            float dt = Time.deltaTime;
            int frame = Time.frameCount;
            foreach (Tween t in running.ToArray())
            {
                if (!t.active || t.parent != null || t.createdFrame == frame) continue;
                if (t.TargetDead) { t.Deactivate(); continue; }
                try
                {
                    t.Goto(t.pos + dt);
                }
                catch (Exception e)
                {
                    // Like DOTween's safe mode: the tween is killed and the error printed (tests that
                    // set EngineHost.RethrowExceptions get it thrown).
                    t.Deactivate();
                    running.RemoveAll(x => !x.active);
                    if (EngineHost.RethrowExceptions) throw;
                    Debug.LogErrorFormat("DOTween: a tween threw and was killed: {0}", e);
                    continue;
                }
                if (t.completed && t.parent == null) t.Deactivate();
            }
            running.RemoveAll(x => !x.active || x.parent != null);
        }
    }
}

namespace DG.Tweening.Core
{
    // The hidden behaviour that advances all tweens once a frame.
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update() => TweenManager.Update();
    }
}
