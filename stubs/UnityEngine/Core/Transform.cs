// Stand-in for UnityEngine's Transform and RectTransform (Unity engine is not available here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Position, rotation and scale in a parent/child hierarchy. World values are composed
    /// from the local ones up the parents (position = parent.TransformPoint(localPosition)).</summary>
    public class Transform : Component, IEnumerable
    {
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        internal void CopyLocal(Transform n) { n.lp = lp; n.lr = lr; n.ls = ls; }

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
        public Vector3 position
        {
            get => parentT is null ? lp : parentT.TransformPoint(lp);
            set => lp = parentT is null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentT is null ? lr : parentT.rotation * lr;
            set => lr = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        /// <summary>World scale: the product of the local scales up the hierarchy.</summary>
        public Vector3 lossyScale => parentT is null ? ls : Vector3.Scale(parentT.lossyScale, ls);
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = lp + lr * Vector3.Scale(ls, p);
            return parentT is null ? v : parentT.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = parentT is null ? p : parentT.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(lr) * (v - lp), ls);
        }
        /// <summary>Direction with rotation and scale applied, position ignored.</summary>
        public Vector3 TransformVector(Vector3 v)
        {
            var r = lr * Vector3.Scale(ls, v);
            return parentT is null ? r : parentT.TransformVector(r);
        }
        internal static Vector3 Div(Vector3 a, Vector3 b)
            => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        /// <summary>Moves by translation along the object's own axes (Space.Self) or the world's.</summary>
        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
            => position += relativeTo == Space.Self ? rotation * translation : translation;
        /// <summary>Rotates by Euler angles about the local axes (Space.Self) or the world axes.</summary>
        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) lr = lr * q; else rotation = q * rotation;
        }
        /// <summary>Turns position and rotation by angle degrees about the world axis through point.</summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (!(t.parentT is null)) t = t.parentT; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public void SetSiblingIndex(int index)
        {
            if (parentT is null) return;
            var l = parentT.children;
            l.Remove(this);
            l.Insert(Math.Clamp(index, 0, l.Count), this);
        }

        public void SetParent(Transform parent) => SetParent(parent, true);
        /// <summary>Re-parents as the last child; worldPositionStays keeps world position, rotation and
        /// scale. Moving under an inactive (or active) parent sends OnDisable (or Awake/OnEnable);
        /// moving under an asset makes the object part of the asset.</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            bool was = go.activeInHierarchy;
            if (!Relink(parent, worldPositionStays)) return;
            if (!(parent is null) && parent.go.isAsset) EngineHost.MarkAsset(go);
            bool now = go.activeInHierarchy;
            if (go.isAsset || go.destroyed || was == now) return;
            if (now) EngineHost.ActivateTree(go); else EngineHost.DeactivateTree(go);
        }

        internal bool Relink(Transform p, bool stays)
        {
            if (ReferenceEquals(p, parentT)) return false;
            for (var a = p; !(a is null); a = a.parentT)
                if (ReferenceEquals(a, this)) { Debug.LogError("Cannot make a Transform a child of itself."); return false; }
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            if (!(parentT is null))
            {
                if (p is null) go.persistent = root.go.persistent; // a detached object stays in its scene
                parentT.children.Remove(this);
            }
            parentT = p;
            if (!(p is null)) p.children.Add(this);
            if (stays)
            {
                position = wp;
                rotation = wr;
                ls = p is null ? ws : Div(ws, p.lossyScale);
            }
            return true;
        }
    }

    /// <summary>UI transform. Anchors and pivot sit at the parent's origin, so anchoredPosition is
    /// the x/y of localPosition.</summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get => new Vector2(lp.x, lp.y);
            set => lp = new Vector3(value.x, value.y, lp.z);
        }
    }
}
