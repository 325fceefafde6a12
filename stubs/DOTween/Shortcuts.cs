// Stand-in for DOTween's DOTween class, settings/control extensions and shortcut extensions
// (DOTween is not available here).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration) =>
            new TweenerCore<float>(getter, setter, endValue, duration, Lerps.Float, (a, b) => a + b, null);

        public static Tweener To(Func<int> getter, Action<int> setter, int endValue, float duration) =>
            new TweenerCore<int>(getter, setter, endValue, duration,
                (a, b, e) => (int)Math.Round(a + (b - a) * (double)e), (a, b) => a + b, null);

        // Virtual tween: calls setter with a float running from startValue to endValue.
        public static Tweener To(Action<float> setter, float startValue, float endValue, float duration)
        {
            float v = startValue;
            return To(() => v, x => { v = x; setter(x); }, endValue, duration);
        }
    }

    internal static class Lerps
    {
        internal static float Float(float a, float b, float e) => a + (b - a) * e;
        internal static Vector3 V3(Vector3 a, Vector3 b, float e) =>
            new Vector3(a.x + (b.x - a.x) * e, a.y + (b.y - a.y) * e, a.z + (b.z - a.z) * e);
        internal static Vector2 V2(Vector2 a, Vector2 b, float e) =>
            new Vector2(a.x + (b.x - a.x) * e, a.y + (b.y - a.y) * e);
        internal static Color Col(Color a, Color b, float e) =>
            new Color(a.r + (b.r - a.r) * e, a.g + (b.g - a.g) * e, a.b + (b.b - a.b) * e, a.a + (b.a - a.a) * e);

        internal static Vector3 Snap(Vector3 v) =>
            new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));

        // Spherical interpolation along the shortest arc; t outside 0..1 extrapolates.
        internal static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            double d = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            if (d < 0) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); d = -d; }
            double wa, wb;
            if (d > 0.9995)
            {
                wa = 1 - t; wb = t;
            }
            else
            {
                double th = Math.Acos(d), s = Math.Sin(th);
                wa = Math.Sin((1 - t) * th) / s;
                wb = Math.Sin(t * th) / s;
            }
            double x = wa * a.x + wb * b.x, y = wa * a.y + wb * b.y, z = wa * a.z + wb * b.z, w = wa * a.w + wb * b.w;
            double n = Math.Sqrt(x * x + y * y + z * z + w * w);
            if (n < 1e-9) return b;
            return new Quaternion((float)(x / n), (float)(y / n), (float)(z / n), (float)(w / n));
        }

        // Punch offset factor at progress e: 1 + vibrato half-swings, decaying, backward swings
        // scaled by elasticity; 0 at both ends.
        internal static float Punch(float e, int vibrato, float elasticity)
        {
            if (e <= 0f || e >= 1f) return 0f;
            int n = 1 + Math.Max(0, vibrato);
            double x = e * n;
            int lobe = (int)Math.Floor(x);
            double s = Math.Sin(Math.PI * x) * (n - lobe) / n;
            if (s < 0) s *= Math.Clamp(elasticity, 0f, 1f);
            return (float)s;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) { t.ease = ease; t.curve = null; }
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            if (t != null) t.curve = animCurve;
            return t;
        }

        // -1 loops forever; 0 counts as 1.
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null && t.parent == null) t.loops = loops == 0 ? 1 : loops < 0 ? -1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null && t.parent == null) t.loopType = loopType;
            return t.SetLoops(loops);
        }

        // The end value is taken as an offset from the start value (call it before From()).
        public static T SetRelative<T>(this T t) where T : Tween
        {
            if (t != null && !t.startupDone) t.isRelative = true;
            return t;
        }

        public static T From<T>(this T t) where T : Tweener
        {
            t?.DoFrom();
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        // Pooling is not simulated; kept for callers.
        public static T SetRecyclable<T>(this T t) where T : Tween => t;

        public static Sequence Append(this Sequence s, Tween t)
        {
            s?.AddTween(t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s?.AddInterval(interval, false);
            return s;
        }

        public static Sequence PrependInterval(this Sequence s, float interval)
        {
            s?.AddInterval(interval, true);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s?.AddCallback(callback);
            return s;
        }
    }

    public static class TweenExtensions
    {
        // Safe on null. complete=true first jumps to the end (firing OnComplete).
        public static void Kill(this Tween t, bool complete = false) => t?.DoKill(complete);

        public static bool IsActive(this Tween t) => t != null && t.active;
    }

    public static class ShortcutExtensions
    {
        static Tweener V3(Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, UnityEngine.Object target,
            bool snapping = false) =>
            new TweenerCore<Vector3>(get, snapping ? v => set(Lerps.Snap(v)) : set, end, duration, Lerps.V3,
                (a, b) => a + b, target);

        static Tweener Alpha(Func<float> get, Action<float> set, float end, float duration, UnityEngine.Object target) =>
            new TweenerCore<float>(get, set, end, duration, Lerps.Float, (a, b) => a + b, target);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            V3(() => target.position, v => target.position = v, endValue, duration, target);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            V3(() => target.localPosition, v => target.localPosition = v, endValue, duration, target);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            V3(() => target.localScale, v => target.localScale = v, endValue, duration, target);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        // Scales out by punch and back to the start size.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato,
            float elasticity) =>
            new TweenerCore<Vector3>(() => target.localScale, v => target.localScale = v, punch, duration,
                (s, p, e) => s + p * Lerps.Punch(e, vibrato, elasticity), null, target);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration,
            RotateMode mode = RotateMode.Fast) =>
            Rotate(() => target.rotation, q => target.rotation = q, endValue, duration, mode, target);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration,
            RotateMode mode = RotateMode.Fast) =>
            Rotate(() => target.localRotation, q => target.localRotation = q, endValue, duration, mode, target);

        static Tweener Rotate(Func<Quaternion> get, Action<Quaternion> set, Vector3 euler, float duration,
            RotateMode mode, Transform target)
        {
            switch (mode)
            {
                case RotateMode.LocalAxisAdd:
                    // Adds euler to the start rotation, around local axes (rotation * add).
                    Quaternion baseRot = Quaternion.identity;
                    return new TweenerCore<Vector3>(
                        () => { baseRot = get(); return Vector3.zero; },
                        v => set(baseRot * Quaternion.Euler(v)),
                        euler, duration, Lerps.V3, (a, b) => a + b, target);
                default:
                    // Shortest way from the current rotation to the target one.
                    return new TweenerCore<Quaternion>(get, set, Quaternion.Euler(euler), duration, Lerps.Slerp,
                        (a, b) => a * b, target);
            }
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
            new TweenerCore<Vector2>(() => target.anchoredPosition, v => target.anchoredPosition = v,
                endValue, duration, Lerps.V2, (a, b) => a + b, target);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            Alpha(() => target.alpha, a => target.alpha = a, endValue, duration, target);

        public static Tweener DOFade(this Image target, float endValue, float duration) =>
            Alpha(() => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration,
                target);

        public static Tweener DOFade(this Material target, float endValue, float duration) =>
            Alpha(() => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration,
                target);

        public static Tweener DOColor(this Material target, Color endValue, string property, float duration) =>
            new TweenerCore<Color>(() => target.GetColor(property), c => target.SetColor(property, c), endValue,
                duration, Lerps.Col, (a, b) => a + b, target);

        /// <summary>
        /// This stub writes Rigidbody.position directly each step, unlike DOTween, which moves the
        /// body through Rigidbody.MovePosition.
        /// </summary>
        public static Tweener DOMove(this Rigidbody target, Vector3 endValue, float duration, bool snapping = false) =>
            V3(() => target.position, v => target.position = v, endValue, duration, target, snapping);
    }
}
