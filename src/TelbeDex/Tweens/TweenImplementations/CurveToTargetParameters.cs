/*
 * Describes a curved path from an origin to a target as offset points edited in the inspector.
 * Each point sits at a fraction along the straight line and is pushed sideways along a
 * perpendicular. GetPoints returns the origin, then the offset points in array order, then the
 * target, ready to use as Bezier control points. With no offset points the path counts as a
 * straight line.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Obbera.TelbeDex.Tweens.TweenImplementations
{
    [System.Serializable]
    public class CurveToTargetParameters
    {
        /// <summary>
        /// A quarter turn about Z maps (x, y, z) to (-y, x, z), so the rotated delta is
        /// perpendicular to it in the XY plane.
        /// </summary>
        public readonly Quaternion NormalRotation = Quaternion.AngleAxis(90, Vector3.forward);

        [System.Serializable]
        class OffsetPoint
        {
            public float position;
            public float offset;

            public Vector3 offsetAbsolute;

            /// <summary>
            /// position is a fraction of delta, offset scales the normal, and offsetAbsolute adds a
            /// fixed vector.
            /// </summary>
            public Vector3 Calculate(Vector3 origin, Vector3 delta, Vector3 normal)
            {
                return origin + delta * position + normal * offset + offsetAbsolute;
            }
        }

        [SerializeField] bool scaleByDistance;
        [SerializeField] float scaleRatio = 1;
        [SerializeField] OffsetPoint[] offsetPoints;

        public bool IsStraightLine => offsetPoints.Length == 0;

        public Vector3[] GetPoints(Vector3 origin, Vector3 target)
        {
            var list = new List<Vector3>(offsetPoints.Length + 2);
            list.Add(origin);

            var delta = target - origin;
            // Example with origin (0,0,0) and target (10,0,0): the normal is (0,10,0). With
            // scaleByDistance off it becomes (0,1,0) times scaleRatio, so offset 2 at position 0.5
            // yields (5,2,0). With scaleByDistance on, offset is relative to the distance and
            // yields (5,20,0).
            var normal = NormalRotation * delta;

            // scaleRatio applies only on this branch. When origin equals target, the normal is
            // zero and stays zero after Normalize, so only offsetAbsolute moves the points.
            if (!scaleByDistance)
            {
                normal.Normalize();
                normal *= scaleRatio;
            }

            foreach (var offsetPoint in offsetPoints)
            {
                list.Add(offsetPoint.Calculate(origin, delta, normal));
            }

            list.Add(target);

            return list.ToArray();
        }
    }
}
