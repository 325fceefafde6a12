/*
 * Adds DOTween helpers that count numbers in TextMeshPro and legacy UI text, and that move
 * transforms along Bezier curves, orbits and figure-eight loops. Each helper fixes its path or
 * start value once, when called. It returns a tween that drives a setter over its duration. The
 * curve and shape math lives in BezierCurve, CurveToTargetParameters, OrbitCalculations and
 * EightShapeTweenParameters.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Obbera.TelbeDex.Tweens.TweenImplementations;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Obbera.TelbeDex.Tweens
{
    public static class TweenExtensions
    {
        public static Tween DoNumberText(this TextMeshProUGUI text, int target, float duration, bool fromZero = false)
        {
            // The start value is the number currently shown unless fromZero is set. Text that does
            // not parse as a plain integer, such as 1,000 or an empty string, leaves number at 0
            // because TryParse writes 0 on failure. The int overload of DOTween.To steps through
            // whole numbers, so every frame shows an integer.
            int number = 0;
            if (!fromZero)
                int.TryParse(text.text, out number);

            return DOTween.To(() => number, (n) => text.text = n.ToString(), target, duration);
        }

        public static Tween DoNumberTextFormatted(this TextMeshProUGUI text, string baseText, int target,
            float duration, bool fromZero = false)
        {
            // baseText is a string.Format pattern and needs a {0} slot, e.g. Score: {0}. The
            // current text is parsed as a bare integer, so formatted text such as Score: 5 does
            // not parse, and the count then starts from 0.
            int number = 0;
            if (!fromZero)
                int.TryParse(text.text, out number);

            return DOTween.To(() => number, (n) => text.text = string.Format(baseText, n), target, duration);
        }

        /// <summary>
        /// Same as the TextMeshPro overload, for the legacy UnityEngine.UI.Text component.
        /// </summary>
        public static Tween DoNumberText(this Text text, int target, float duration, bool fromZero = false)
        {
            int number = 0;
            if (!fromZero)
                int.TryParse(text.text, out number);

            return DOTween.To(() => number, (n) => text.text = n.ToString(), target, duration);
        }

        public static Tween DoNumberTextFormatted(this Text text, string baseText, int target, float duration,
            bool fromZero = false)
        {
            int number = 0;
            if (!fromZero)
                int.TryParse(text.text, out number);

            return DOTween.To(() => number, (n) => text.text = string.Format(baseText, n), target, duration);
        }

        public static Tween DoMoveBezier(this Transform transf, float time, params Vector3[] points)
        {
            // The first control point is the position when this method is called, not when the
            // tween starts, so a delayed tween jumps back there on its first update.
            var allPoints = new List<Vector3>(points.Length + 1)
            {
                transf.position
            };
            allPoints.AddRange(points);

            var curve = new BezierCurve(allPoints);

            // A float tween from 0 to 1 feeds the curve parameter. With no extra points the curve
            // has a single point, and the transform stays where it was.
            return DOTween.To(f => { transf.position = curve.Evaluate(f); }, 0, 1, time);
        }

        /// <summary>
        /// With no offset points this is a plain DOMove; otherwise the path bends through the
        /// offset points. GetPoints starts at the origin, which DoMoveBezier adds itself.
        /// </summary>
        public static Tween DoCurveToTarget(this Transform transf, Vector3 target, float time,
            CurveToTargetParameters curveParams)
        {
            return curveParams.IsStraightLine
                ? transf.DOMove(target, time)
                : transf.DoMoveBezier(time, curveParams.GetPoints(transf.position, target).Skip(1).ToArray());
        }

        public static Tween DoMoveBezierAnchored(this RectTransform transf, float time, params Vector2[] points)
        {
            var allPoints = new List<Vector3>(points.Length + 1)
            {
                transf.anchoredPosition
            };
            // Vector2 points widen to Vector3 with z 0, and the evaluated Vector3 narrows back to
            // Vector2 when assigned to anchoredPosition.
            allPoints.AddRange(points.Select(x => (Vector3) x));

            var curve = new BezierCurve(allPoints);

            return DOTween.To(f => { transf.anchoredPosition = curve.Evaluate(f); }, 0, 1, time);
        }

        public static Tween DOOrbitAround(this Transform transform, Vector3 center, float time, float rotation,
            OrbitParams orbitAroundParams)
        {
            // The tweened value is the angle in degrees passed to Quaternion.AngleAxis, so
            // rotation 360 is one full orbit and 720 is two. The center stays where it was at call
            // time.
            return DOTween.To(t => { transform.position = center.OrbitPoint(t, orbitAroundParams); }, 0, rotation, time);
        }

        public static Tween DOEightShape(this Transform transform, Vector2 size, float period)
        {
            // The loop is drawn around the position at call time. t runs from 0 to 1 for one
            // figure eight and is at startPos at both ends.
            Vector3 startPos = transform.position;

            return DOTween.To(t =>
            {
                transform.position = EightShapeTweenParameters.EightShape(startPos, size, t, Vector3.right, Vector3.up);
            }, 0, 1, period);
        }
    }
}
