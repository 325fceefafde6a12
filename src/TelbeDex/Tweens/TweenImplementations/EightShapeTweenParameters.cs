/*
 * Computes points on a figure eight around an origin, for a parameter t that goes from 0 to 1
 * through one full loop.
 */
using UnityEngine;

namespace Obbera.TelbeDex.Tweens.TweenImplementations
{
    public static class EightShapeTweenParameters
    {
        public static Vector3 EightShape(this Vector3 origin, Vector2 size, float t)
            => EightShape(origin, size, t, Vector3.right, Vector3.up);

        public static Vector3 EightShape(this Vector3 origin, Vector2 size, float t, Vector3 x, Vector3 y)
        {
            // x makes one sine cycle and y makes two per unit of t, which traces the eight; size
            // sets the amplitude along each axis. At t 0.25, x is size.x and y is 0.
            x = x * size.x * Mathf.Sin(t * 2 * Mathf.PI);
            y = y * size.y * Mathf.Sin(t * 4 * Mathf.PI);

            return origin + x + y;
        }
    }
}
