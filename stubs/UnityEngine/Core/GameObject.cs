// Stand-in for UnityEngine's GameObject (Unity engine is not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>An entity holding components; its Transform is always the first component.</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, isAsset, persistent;
        internal Transform tr;

        public GameObject(string name)
        {
            objName = name;
            tr = new Transform { go = this };
            components.Add(tr);
            EngineHost.Register(this);
        }

        public Transform transform => tr;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (tr.parentT is null || tr.parentT.go.activeInHierarchy);

        /// <summary>Activating runs Awake (once) and OnEnable down the hierarchy; deactivating runs
        /// OnDisable and stops the coroutines there. Assets get no messages.</summary>
        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            bool was = activeInHierarchy;
            active = value;
            bool now = activeInHierarchy;
            if (isAsset || was == now) return;
            if (now) EngineHost.ActivateTree(this); else EngineHost.DeactivateTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds the [RequireComponent] types that are missing (concrete ones) first, fills
        /// null serialized fields, then sends Awake and OnEnable if the object is active.</summary>
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(tr is RectTransform)) ReplaceTransform(new RectTransform());
                return tr;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in rc.types)
                    if (req != null && !req.IsAbstract && !req.IsInterface && GetComponent(req) is null) AddComponent(req);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            Cloner.InitSerialized(c, 0);
            if (!isAsset && activeInHierarchy) EngineHost.Activate(c);
            return c;
        }

        internal void ReplaceTransform(Transform n)
        {
            var old = tr;
            n.go = this;
            old.CopyLocal(n);
            n.parentT = old.parentT;
            if (!(n.parentT is null)) n.parentT.children[n.parentT.children.IndexOf(old)] = n;
            n.children.AddRange(old.children);
            foreach (var c in n.children) c.parentT = n;
            components[0] = tr = n;
            old.destroyed = true;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T x) return x;
            return default;
        }
        /// <summary>This object or the nearest parent with a T; inactive objects are skipped unless asked.</summary>
        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (var t = tr; !(t is null); t = t.parentT)
                if (includeInactive || t.go.activeInHierarchy)
                    foreach (var c in t.go.components) if (c is T x) return x;
            return default;
        }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var l = GetComponentsInChildren<T>(includeInactive);
            return l.Length > 0 ? l[0] : default;
        }
        /// <summary>Components of this object and its descendants, depth first.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            Collect(this, includeInactive, l);
            return l.ToArray();
        }
        static void Collect<T>(GameObject g, bool includeInactive, List<T> l)
        {
            if (!includeInactive && !g.activeInHierarchy) return;
            foreach (var c in g.components) if (c is T x) l.Add(x);
            foreach (var ch in g.tr.children) Collect(ch.go, includeInactive, l);
        }

        /// <summary>Calls methodName (private or public; with one fitting parameter, or none) on every
        /// component of this object. Inactive objects and assets get nothing.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (destroyed || isAsset || !activeInHierarchy) return;
            if (!EngineHost.SendMessage(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>First active, non-asset GameObject with the tag, or null.</summary>
        public static GameObject FindWithTag(string tag) => EngineHost.FindWithTag(tag);
    }
}
