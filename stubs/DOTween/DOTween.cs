// Stand-in for DOTween (DG.Tweening): the DOTween/DOVirtual entry points and the chained settings.
using System;
using System.Linq;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public static class DOTween
    {
        public static float defaultEaseOvershootOrAmplitude = 1.70158f;

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new ValueTweener<float>(null, () => getter(), v => setter(v), endValue, duration, (a, b, f) => a + (b - a) * f);
        }

        public static Tweener To(DOGetter<double> getter, DOSetter<double> setter, double endValue, float duration)
        {
            return new ValueTweener<double>(null, () => getter(), v => setter(v), endValue, duration, (a, b, f) => a + (b - a) * f);
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return new ValueTweener<int>(null, () => getter(), v => setter(v), endValue, duration, (a, b, f) => (int)Math.Round(a + (b - a) * (double)f));
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            return TweenManager.Filtered(targetOrId, t => t.Kill(complete));
        }

        public static int KillAll(bool complete = false, params object[] idsOrTargetsToExclude)
        {
            int count = 0;
            foreach (Tween t in TweenManager.active.ToArray())
            {
                if (t.killed || (idsOrTargetsToExclude != null && idsOrTargetsToExclude.Any(t.Matches))) continue;
                t.Kill(complete);
                count++;
            }
            return count;
        }

        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
        {
            return TweenManager.active.Any(t => !t.killed && !t.completed && t.Matches(targetOrId) && (!alsoCheckIfIsPlaying || t.playing));
        }

        public static int Pause(object targetOrId)
        {
            return TweenManager.Filtered(targetOrId, t => t.playing = false);
        }

        public static int Play(object targetOrId)
        {
            return TweenManager.Filtered(targetOrId, t => t.playing = true);
        }
    }

    public static class DOVirtual
    {
        // An empty sequence as long as the delay, calling back as its step completes.
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            Sequence s = DOTween.Sequence().AppendInterval(delay);
            s.onStepComplete = callback;
            s.unscaled = ignoreTimeScale;
            return s;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>
        /// The overshoot argument is ignored in this stub; DOTween uses it as the overshoot for
        /// Back eases.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>
        /// Amplitude and period are ignored in this stub; DOTween applies them to Elastic eases.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(loops, 1);
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.unscaled = isIndependentUpdate;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            t.id = id;
            return t;
        }

        public static T From<T>(this T t) where T : Tweener
        {
            t.SetFrom();
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            t.playing = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            t.playing = false;
            return t;
        }
    }
}
