/*
 * Places a point on a circle around a center by rotating a start direction, scaled to a radius,
 * about an axis by an angle in degrees. The overloads either fill in the default start (straight
 * up) and axis (along Z) or take them from an OrbitParams.
 */
using UnityEngine;

namespace Obbera.TelbeDex.Tweens.TweenImplementations
{
    public static class OrbitCalculations
    {
        public static readonly Vector3 DefaultStart = new Vector3(0, 1, 0);
        public static readonly Vector3 DefaultAxis = new Vector3(0, 0, 1);
        
        public static Vector3 OrbitPoint(this Vector3 center, float angle, float radius, Vector3 start, Vector3 axis)
        {
            // A start already of unit length is left as it is. A zero start stays zero, so the
            // result is the center itself.
            if (start.sqrMagnitude != 1f)
                start.Normalize();

            Vector3 orbitRadius = start * radius;
            // Example with radius 2, angle 90 and the defaults: (0,2,0) turns about Z to (-2,0,0),
            // measured from the center.
            orbitRadius = Quaternion.AngleAxis(angle, axis) * orbitRadius;
            Vector3 pos = center + orbitRadius;
            return pos;
        }

        public static Vector3 OrbitPoint(this Vector3 center, float angle, float radius)
            => OrbitPoint(center, angle, radius, DefaultStart, DefaultAxis);

        public static Vector3 OrbitPoint(this Vector3 center, float angle, OrbitParams parameters)
            => OrbitPoint(center, angle, parameters.radius, parameters.start, parameters.axis);
    }

    /// <summary>
    /// Orbit settings editable in the inspector, with defaults that match the two-argument
    /// overload.
    /// </summary>
    [System.Serializable]
    public class OrbitParams
    {
        public float radius = 1f;
        public Vector3 start = OrbitCalculations.DefaultStart;
        public Vector3 axis = OrbitCalculations.DefaultAxis;
    }
}
