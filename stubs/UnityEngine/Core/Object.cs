// Stand-in for UnityEngine's Object and ScriptableObject (Unity engine is not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Base of all engine objects: a name, Unity's null rule (a destroyed object equals
    /// null), Destroy at the end of the frame, Instantiate as a deep copy.</summary>
    public class Object
    {
        internal string objName = "";
        internal bool destroyed;

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => objName;
        internal virtual void SetName(string value) => objName = value;

        internal static bool Alive(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool la = Alive(a), lb = Alive(b);
            return la && lb ? ReferenceEquals(a, b) : la == lb;
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => Alive(this) ? name + " (" + GetType().FullName + ")" : "null";

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        /// <summary>Destroys obj at the end of the frame in which t seconds have passed.</summary>
        public static void Destroy(Object obj, float t) { if (Alive(obj)) EngineHost.QueueDestroy(obj, t); }

        /// <summary>Keeps a root GameObject (or a component's root GameObject) across scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.go;
            if (!Alive(go)) return;
            if (!(go.transform.parentT is null))
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.persistent = true;
        }

        public static T Instantiate<T>(T original) where T : Object
            => Cloner.Instantiate(original, null, true);
        public static T Instantiate<T>(T original, Transform parent) where T : Object
            => Cloner.Instantiate(original, parent, false);

        /// <summary>First object of type T on an active, non-asset GameObject, or null.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            var all = EngineHost.FindAll(typeof(T));
            return all.Count > 0 ? (T)all[0] : null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object => EngineHost.FindAll(typeof(T)).ConvertAll(o => (T)o).ToArray();
    }

    /// <summary>Data asset. CreateInstance fills null serialized fields as Unity does, then sends Awake
    /// and OnEnable.</summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Cloner.InitSerialized(so, 0);
            EngineHost.Send(so, "Awake");
            EngineHost.Send(so, "OnEnable");
            return so;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
