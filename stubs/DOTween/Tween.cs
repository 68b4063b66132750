// Stand-in for DOTween (DG.Tweening): tweens, sequences and their manager on the engine's frame clock.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only some of DOTween's Ease values are declared in this stub.
    /// </summary>
    public enum Ease { Linear, InSine, OutSine, InOutQuad, InQuad, OutQuad, InCubic, OutCubic, InQuart, InExpo, OutExpo, InBack, OutBack, OutBounce }
    /// <summary>
    /// DOTween also has LoopType.Incremental, where each loop adds its change onto the last; this
    /// stub lacks it.
    /// </summary>
    public enum LoopType { Restart, Yoyo }
    public enum PathType { Linear, CatmullRom }
    /// <summary>
    /// DOTween also has Ignore, TopDown2D and Sidescroller2D; this stub declares only Full3D.
    /// </summary>
    public enum PathMode { Full3D }
    /// <summary>
    /// DOTween also has WorldAxisAdd; this stub lacks it.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }

    /// <summary>A running tween. Time moves by Goto(t), t being the time since it was played, delay included.</summary>
    public abstract class Tween
    {
        internal object id, target;
        internal float delay, elapsed;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool unscaled, playing = true, started, completed, killed;
        internal Sequence sequence;
        internal TweenCallback onStart, onUpdate, onStepComplete, onComplete;

        internal abstract float LoopDuration { get; }
        internal virtual void Startup() { }
        // Puts the target where a loop is at the given fraction (0 start, 1 end; eases are linear here).
        internal abstract void Apply(float fraction);

        internal float FullDuration { get { return delay + LoopDuration * (loops < 0 ? 1 : loops); } }

        internal void Goto(float t)
        {
            if (killed || completed) return;
            elapsed = t;
            if (t < delay) return;
            if (!started)
            {
                started = true;
                Startup();
                if (onStart != null) onStart();
                if (killed) return;
            }
            float d = LoopDuration, local = t - delay;
            while (loops < 0 || completedLoops < loops)
            {
                if (d > 0 ? local < (completedLoops + 1) * d : loops < 0)
                {
                    Render(completedLoops, d > 0 ? local / d - completedLoops : 1f);
                    if (onUpdate != null) onUpdate();
                    return;
                }
                Render(completedLoops, 1f);
                completedLoops++;
                if (loops >= 0 && completedLoops >= loops)
                {
                    completed = true;
                    if (onUpdate != null) onUpdate();
                    if (!killed && onStepComplete != null) onStepComplete();
                    if (!killed && onComplete != null) onComplete();
                    if (sequence == null) Kill();
                    return;
                }
                if (onStepComplete != null) onStepComplete();
                if (killed) return;
            }
        }

        void Render(int loop, float fraction)
        {
            Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - fraction : fraction);
        }

        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete) Complete();
            if (killed) return;
            killed = true;
            TweenManager.active.Remove(this);
        }

        // Sends the tween to its end (callbacks included); tweens with infinite loops are left alone.
        public void Complete()
        {
            if (killed || loops < 0) return;
            Goto(FullDuration);
        }

        public float Duration(bool includeLoops = true)
        {
            // With infinite loops and includeLoops, this stub gives one loop's length, unlike
            // DOTween, which gives infinity.
            return includeLoops ? LoopDuration * (loops < 0 ? 1 : loops) : LoopDuration;
        }

        internal bool Matches(object targetOrId)
        {
            return targetOrId != null && (Equals(id, targetOrId) || (target != null && Equals(target, targetOrId)));
        }
    }

    public abstract class Tweener : Tween
    {
        // Makes this a FROM tween: the target jumps to the end value now and tweens back to where it was.
        internal abstract void SetFrom();
    }

    /// <summary>A tweener over a value read and written through a getter and setter.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly float duration;
        internal Func<T, T> endFromStart;
        T startValue, endValue;

        internal ValueTweener(object target, Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
            TweenManager.Add(this);
        }

        internal override float LoopDuration { get { return duration; } }

        internal override void Startup()
        {
            startValue = getter();
            if (endFromStart != null) endValue = endFromStart(startValue);
            endFromStart = null;
        }

        internal override void Apply(float fraction)
        {
            setter(lerp(startValue, endValue, fraction));
        }

        internal override void SetFrom()
        {
            T current = getter();
            T from = endFromStart != null ? endFromStart(current) : endValue;
            endFromStart = null;
            setter(from);
            endValue = current;
        }
    }

    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
        }

        readonly List<Item> items = new List<Item>();
        float duration, lastStart;

        internal Sequence()
        {
            TweenManager.Add(this);
        }

        internal override float LoopDuration { get { return duration; } }

        internal override void Apply(float fraction)
        {
            float t = fraction * duration;
            foreach (Item item in items.ToArray())
            {
                if (killed) return;
                if (t < item.at) continue;
                if (item.tween != null)
                {
                    if (TweenManager.IsDestroyed(item.tween.target)) item.tween.killed = true;
                    // At the sequence's end each tween completes, whatever rounding left of its time.
                    else if (fraction >= 1f) item.tween.Complete();
                    else item.tween.Goto(t - item.at);
                }
                else if (!item.fired)
                {
                    item.fired = true;
                    item.callback();
                }
            }
        }

        Sequence Add(float at, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                tween.sequence = this;
                TweenManager.active.Remove(tween);
                duration = Math.Max(duration, at + tween.FullDuration);
            }
            items.Add(new Item { at = at, tween = tween, callback = callback });
            return this;
        }

        public Sequence Append(Tween t)
        {
            lastStart = duration;
            return Add(duration, t, null);
        }

        public Sequence Join(Tween t)
        {
            return Add(lastStart, t, null);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            return Add(atPosition, t, null);
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            return Add(duration, null, callback);
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            duration = Math.Max(duration, atPosition);
            return Add(atPosition, null, callback);
        }
    }

    /// <summary>Steps the playing tweens once per frame (Engine.TweenStep); an engine reset drops them.</summary>
    internal static class TweenManager
    {
        internal static readonly List<Tween> active = new List<Tween>();

        static TweenManager()
        {
            Engine.TweenStep += Step;
            Engine.Resetting += () => active.Clear();
        }

        internal static void Add(Tween t)
        {
            active.Add(t);
        }

        internal static bool IsDestroyed(object target)
        {
            return target is UnityEngine.Object o && o == null;
        }

        static void Step()
        {
            foreach (Tween t in active.ToArray())
            {
                if (t.killed || !t.playing) continue;
                if (IsDestroyed(t.target))
                {
                    t.Kill();
                    continue;
                }
                // A callback that throws is logged, as Unity would, and the other tweens go on.
                try
                {
                    t.Goto(t.elapsed + (t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime));
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    if (t.completed) t.Kill();
                }
            }
        }

        // Runs the operation on each playing-list tween whose id or target is the given object; answers how many.
        internal static int Filtered(object targetOrId, Action<Tween> operation)
        {
            int count = 0;
            foreach (Tween t in active.ToArray())
            {
                if (t.killed || !t.Matches(targetOrId)) continue;
                operation(t);
                count++;
            }
            return count;
        }
    }
}
