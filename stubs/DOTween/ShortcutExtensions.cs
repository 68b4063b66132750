// Stand-in for DOTween (DG.Tweening): the DO* shortcuts, each tweening a real value of its target.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static float Lerp(float a, float b, float f) { return a + (b - a) * f; }
        static Vector3 Lerp(Vector3 a, Vector3 b, float f) { return a + (b - a) * f; }
        static Vector2 Lerp(Vector2 a, Vector2 b, float f) { return a + (b - a) * f; }
        static Color Lerp(Color a, Color b, float f) { return a + (b - a) * f; }

        static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
        }

        static Tweener Vector(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, Func<Vector3, Vector3> endFromStart = null)
        {
            return new ValueTweener<Vector3>(target, get, set, end, duration, Lerp) { endFromStart = endFromStart };
        }

        static Tweener Alpha(object target, Func<Color> get, Action<Color> set, float end, float duration)
        {
            return new ValueTweener<float>(target, () => get().a, a => { Color c = get(); c.a = a; set(c); }, end, duration, Lerp);
        }

        // Moves to each angle by its shortest turn.
        static Vector3 Shortest(Vector3 from, Vector3 to)
        {
            return new Vector3(from.x + Turn(from.x, to.x), from.y + Turn(from.y, to.y), from.z + Turn(from.z, to.z));
        }

        static float Turn(float from, float to)
        {
            float d = (to - from) % 360f;
            return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
        }

        // Transform: position, scale and rotation.
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.position, v => target.position = Snap(v, snapping), endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.position, v => target.position = Snap(v, snapping), Vector3.zero, duration, s => new Vector3(endValue, s.y, s.z));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.position, v => target.position = Snap(v, snapping), Vector3.zero, duration, s => new Vector3(s.x, endValue, s.z));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.localPosition, v => target.localPosition = Snap(v, snapping), endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.localPosition, v => target.localPosition = Snap(v, snapping), Vector3.zero, duration, s => new Vector3(endValue, s.y, s.z));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.localPosition, v => target.localPosition = Snap(v, snapping), Vector3.zero, duration, s => new Vector3(s.x, endValue, s.z));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return Vector(target, () => target.localScale, v => target.localScale = v, Vector3.zero, duration, s => new Vector3(endValue, s.y, s.z));
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Vector(target, () => target.localScale, v => target.localScale = v, Vector3.zero, duration, s => new Vector3(s.x, endValue, s.z));
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Vector(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration,
                s => mode == RotateMode.Fast ? Shortest(s, endValue) : mode == RotateMode.LocalAxisAdd ? s + endValue : endValue);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Vector(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration,
                s => mode == RotateMode.Fast ? Shortest(s, endValue) : mode == RotateMode.LocalAxisAdd ? s + endValue : endValue);
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return new ValueTweener<Quaternion>(target, () => target.rotation, q => target.rotation = q, endValue, duration, Quaternion.Lerp);
        }

        // Bounces the scale by punch, fading out, and ends where it started.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            // elasticity is ignored in this stub, unlike DOTween, where it sets how far the punch
            // swings back past the starting scale.
            return new ValueTweener<Vector3>(target, () => target.localScale, v => target.localScale = v, Vector3.zero, duration,
                (s, e, f) => s + punch * ((float)Math.Sin(f * Math.PI * (vibrato + 1)) * (1f - f)));
        }

        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10)
        {
            // The shake here is a fixed sine applied equally to all three axes, with no
            // randomness, unlike DOTween, whose shake moves in random directions.
            return new ValueTweener<Vector3>(target, () => target.localScale, v => target.localScale = v, Vector3.zero, duration,
                (s, e, f) => s + Vector3.one * (strength * (float)Math.Sin(f * Math.PI * vibrato) * (1f - f)));
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90f, int vibrato = 10)
        {
            // The shake here is a fixed sine on the z angle alone, with no randomness, unlike
            // DOTween, whose shake is random.
            return new ValueTweener<Vector3>(target, () => target.eulerAngles, v => target.eulerAngles = v, Vector3.zero, duration,
                (s, e, f) => s + new Vector3(0f, 0f, strength * (float)Math.Sin(f * Math.PI * vibrato) * (1f - f)));
        }

        /// <summary>
        /// pathType, pathMode and resolution are ignored in this stub, so a CatmullRom path runs
        /// along straight lines between the waypoints, unlike DOTween, which curves it through
        /// them.
        /// </summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            return new ValueTweener<Vector3>(target, () => target.position, v => target.position = v, Vector3.zero, duration, (s, e, f) => PathPoint(s, path, f));
        }

        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            return new ValueTweener<Vector3>(target, () => target.localPosition, v => target.localPosition = v, Vector3.zero, duration, (s, e, f) => PathPoint(s, path, f));
        }

        // The point at fraction f of the length of the line from start through the waypoints.
        static Vector3 PathPoint(Vector3 start, Vector3[] path, float f)
        {
            float total = 0f;
            Vector3 prev = start;
            foreach (Vector3 p in path) { total += (p - prev).magnitude; prev = p; }
            float left = f * total;
            prev = start;
            foreach (Vector3 p in path)
            {
                float len = (p - prev).magnitude;
                if (left <= len && len > 0f) return Lerp(prev, p, left / len);
                left -= len;
                prev = p;
            }
            return prev;
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<Vector2>(target, () => target.anchoredPosition, v => target.anchoredPosition = Snap(v, snapping), endValue, duration, Lerp);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<Vector2>(target, () => target.anchoredPosition, v => target.anchoredPosition = Snap(v, snapping), Vector2.zero, duration, Lerp)
            {
                endFromStart = s => new Vector2(s.x, endValue)
            };
        }

        // Colour and alpha.
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Alpha(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return new ValueTweener<Color>(target, () => target.color, c => target.color = c, endValue, duration, Lerp);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Alpha(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return new ValueTweener<Color>(target, () => target.color, c => target.color = c, endValue, duration, Lerp);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => target.fillAmount, v => target.fillAmount = v, endValue, duration, Lerp);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => target.alpha, v => target.alpha = v, endValue, duration, Lerp);
        }

        // Control of the tweens whose target is this component.
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static int DOPause(this Component target)
        {
            return DOTween.Pause(target);
        }

        public static int DOPlay(this Component target)
        {
            return DOTween.Play(target);
        }
    }
}
