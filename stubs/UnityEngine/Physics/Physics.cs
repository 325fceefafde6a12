// Stand-in for UnityEngine's Physics, Collider, BoxCollider, Rigidbody, LayerMask, Ray and RaycastHit (Unity engine is not available here).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public struct Ray
    {
        private Vector3 dir;
        public Vector3 origin { get; set; }
        /// <summary>Always normalized.</summary>
        public Vector3 direction { get => dir; set => dir = value.normalized; }
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + dir * distance;
        public override string ToString() => $"Origin: {origin}, Dir: {dir}";
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
    }

    [Serializable]
    public struct LayerMask
    {
        [SerializeField] private int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator LayerMask(int mask) => new LayerMask { m_Mask = mask };
    }

    /// <summary>Base of the colliders. World bounds are axis-aligned boxes; rotation is ignored.</summary>
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal abstract void GetWorldBox(out Vector3 min, out Vector3 max);
    }

    /// <summary>Box at transform.position + center*lossyScale with extent size*lossyScale.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override void GetWorldBox(out Vector3 min, out Vector3 max)
        {
            var scale = transform.lossyScale;
            var c = transform.position + Vector3.Scale(center, scale);
            var s = Vector3.Scale(size, scale);
            var half = new Vector3(MathF.Abs(s.x), MathF.Abs(s.y), MathF.Abs(s.z)) * 0.5f;
            min = c - half;
            max = c + half;
        }
    }

    /// <summary>No simulation: position is the transform's position.</summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public Vector3 position { get => transform.position; set => transform.position = value; }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        // Unordered pair of colliders, compared by reference.
        private readonly struct Pair : IEquatable<Pair>
        {
            public readonly Collider a, b;
            public Pair(Collider a, Collider b) { this.a = a; this.b = b; }
            public bool Equals(Pair o) =>
                (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
            public override bool Equals(object o) => o is Pair p && Equals(p);
            public override int GetHashCode() => RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b);
        }

        private static HashSet<Pair> contacts = new HashSet<Pair>();

        private static List<Collider> ActiveColliders()
        {
            var list = new List<Collider>();
            foreach (var c in Object.FindObjectsOfType<Collider>()) if (c.enabled) list.Add(c);
            return list;
        }

        // Boxes that only touch do not overlap.
        private static bool Overlap(Vector3 pMin, Vector3 pMax, Vector3 qMin, Vector3 qMax) =>
            pMin.x < qMax.x && qMin.x < pMax.x && pMin.y < qMax.y && qMin.y < pMax.y && pMin.z < qMax.z && qMin.z < pMax.z;

        /// <summary>
        /// Run by the engine once a frame after Update: pairs of enabled colliders on different active
        /// objects, at least one a trigger, that start to overlap get OnTriggerEnter(other) on both
        /// objects; pairs that stop overlapping (or lose a collider by disabling, deactivating or
        /// destroying) get OnTriggerExit(other) on each object still alive.
        /// </summary>
        internal static void Step()
        {
            var cols = ActiveColliders();
            int n = cols.Count;
            // Each box is computed once per step, not once per pair.
            var min = new Vector3[n];
            var max = new Vector3[n];
            for (int i = 0; i < n; i++) cols[i].GetWorldBox(out min[i], out max[i]);
            var now = new HashSet<Pair>();
            for (int i = 0; i < n; i++)
                for (int j = i + 1; j < n; j++)
                {
                    Collider p = cols[i], q = cols[j];
                    if ((p.isTrigger || q.isTrigger) && Overlap(min[i], max[i], min[j], max[j]) && !ReferenceEquals(p.gameObject, q.gameObject))
                        now.Add(new Pair(p, q));
                }
            var previous = contacts;
            contacts = now;
            foreach (var pair in previous)
                if (!now.Contains(pair)) Send("OnTriggerExit", pair);
            foreach (var pair in now)
                if (!previous.Contains(pair)) Send("OnTriggerEnter", pair);
        }

        private static void Send(string message, Pair pair)
        {
            if (pair.a != null) pair.a.gameObject.SendMessage(message, pair.b, SendMessageOptions.DontRequireReceiver);
            if (pair.b != null) pair.b.gameObject.SendMessage(message, pair.a, SendMessageOptions.DontRequireReceiver);
        }

        internal static void Reset()
        {
            contacts = new HashSet<Pair>();
            gravity = new Vector3(0f, -9.81f, 0f);
        }

        /// <summary>
        /// Nearest box (enabled collider on an active object whose layer is in layerMask, triggers
        /// included) that the ray enters within maxDistance. Boxes containing the origin are not hit.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            bool found = false;
            foreach (var c in ActiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                c.GetWorldBox(out var min, out var max);
                if (Slab(ray, min, max, out float t, out Vector3 n) && t <= maxDistance && (!found || t < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit { point = ray.GetPoint(t), normal = n, distance = t, collider = c };
                }
            }
            return found;
        }

        private static bool Slab(Ray ray, Vector3 min, Vector3 max, out float tEnter, out Vector3 normal)
        {
            tEnter = float.NegativeInfinity;
            normal = Vector3.zero;
            float tExit = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = ray.origin[axis], d = ray.direction[axis];
                if (d == 0f)
                {
                    if (o < min[axis] || o > max[axis]) return false;
                    continue;
                }
                float t1 = (min[axis] - o) / d, t2 = (max[axis] - o) / d;
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tEnter)
                {
                    tEnter = t1;
                    normal = Vector3.zero;
                    normal[axis] = d > 0f ? -1f : 1f;
                }
                tExit = MathF.Min(tExit, t2);
            }
            return tEnter <= tExit && tEnter >= 0f;
        }
    }
}
