/*
 * Evaluates a Bezier curve of any degree by repeatedly interpolating between neighbouring control
 * points (de Casteljau's method). The public Evaluate copies the points into a scratch array, and
 * the private recursive Evaluate shrinks it by one level per call. Both share the t, pCount and
 * lerpPoints fields, so one instance evaluates one point at a time.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Obbera.TelbeDex.Tweens.TweenImplementations
{
    public class BezierCurve
    {
        List<Vector3> list;

        public BezierCurve(List<Vector3> list)
        {
            // The list is kept by reference, so later changes to it reshape the curve. It must
            // hold at least one point.
            this.list = list;
        }

        float t;
        int pCount;
        Vector3[] lerpPoints;

        public Vector3 Evaluate(float t)
        {
            // A fresh copy on each call keeps the control points intact, since the private
            // Evaluate overwrites lerpPoints in place.
            lerpPoints = list.ToArray();
            pCount = lerpPoints.Length;
            this.t = t;

            return Evaluate();
        }

        Vector3 Evaluate()
        {
            // Example with points A, B, C at t 0.5: the first pass leaves the midpoints of AB and
            // BC, the second pass their midpoint, and that single point is returned.
            if (pCount == 1)
            {
                return lerpPoints[0];
            }

            for (int i = 0; i < pCount - 1; ++i)
            {
                lerpPoints[i] = Vector3.Lerp(lerpPoints[i], lerpPoints[i + 1], t);
            }

            // Only the first pCount entries are live from here on; the last slot is stale.
            pCount -= 1;
            return Evaluate();
        }
    }
}
