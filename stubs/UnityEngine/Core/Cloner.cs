// Stand-in for Unity's serialization behind Object.Instantiate and field initialisation (Unity engine is not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>Deep copies for Instantiate and Unity's filling of null serialized fields.</summary>
    internal static class Cloner
    {
        static readonly object Keep = new object();
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> copied = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> plain = new Dictionary<Type, bool>();

        internal static bool IsCore(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
            || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform)
            || t == typeof(RectTransform) || t == typeof(GameObject);

        /// <summary>Instance fields of t and its bases (private ones too), below the engine's own base classes.</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (fields.TryGetValue(type, out var r)) return r;
            var l = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType) && !IsCore(t); t = t.BaseType)
                l.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            return fields[type] = l.ToArray();
        }

        /// <summary>The fields Instantiate copies: all of Fields(t) except [NonSerialized] ones.</summary>
        static FieldInfo[] Copied(Type type)
        {
            if (copied.TryGetValue(type, out var r)) return r;
            // Copied keeps private fields that lack [SerializeField], and readonly fields too, so
            // a clone here gets the original's values for them; Unity's Instantiate copies only
            // serialized fields, so those fields keep the values the clone got on construction.
            return copied[type] = Array.FindAll(Fields(type), f => !f.IsDefined(typeof(NonSerializedAttribute), false));
        }

        static bool IsPlain(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t.IsPointer) return true;
            if (!t.IsValueType) return false;
            if (plain.TryGetValue(t, out bool r)) return r;
            r = true;
            foreach (var f in Fields(t)) if (!IsPlain(f.FieldType)) { r = false; break; }
            return plain[t] = r;
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        /// <summary>A type Unity serializes by value: a [Serializable] class or struct of the project or of a stand-in.</summary>
        static bool IsSerializableType(Type t) => !t.IsPrimitive && !t.IsEnum && !t.IsAbstract && !t.IsInterface
            && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
            && t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System");

        static object Create(Type t) => t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        /// <summary>As Unity does on AddComponent/CreateInstance: each null serialized field (public or
        /// [SerializeField], not [NonSerialized] or readonly) of string, array, List or [Serializable]
        /// type gets an empty value; [Serializable] values are filled the same way, nested.</summary>
        internal static void InitSerialized(object o, int depth)
        {
            if (depth > 7) return;
            var type = o.GetType();
            if (!serialized.TryGetValue(type, out var list))
                serialized[type] = list = Array.FindAll(Fields(type), f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
                    && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)));
            foreach (var f in list)
            {
                var ft = f.FieldType;
                var v = f.GetValue(o);
                if (ft == typeof(string)) { if (v == null) f.SetValue(o, ""); }
                else if (ft.IsArray) { if (v == null && ft.GetArrayRank() == 1) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0)); }
                else if (IsList(ft)) { if (v == null) f.SetValue(o, Activator.CreateInstance(ft)); }
                else if (IsSerializableType(ft) && !IsPlain(ft))
                {
                    v ??= Create(ft);
                    InitSerialized(v, depth + 1);
                    f.SetValue(o, v);
                }
            }
        }

        internal static T Instantiate<T>(T original, Transform parent, bool worldStays) where T : Object
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Create(so.GetType());
                map[so] = copy;
                CopyFields(so, copy, map);
                copy.objName = so.objName + "(Clone)";
                EngineHost.Send(copy, "Awake");
                EngineHost.Send(copy, "OnEnable");
                return (T)(Object)copy;
            }
            var src = original as GameObject ?? (original as Component)?.go
                ?? throw new ArgumentException("Cannot instantiate " + original.GetType());
            var pairs = new List<(Component, Component)>();
            var root = Build(src, map, pairs);
            foreach (var (a, b) in pairs)
            {
                CopyFields(a, b, map);
                if (a is Behaviour ba) ((Behaviour)b).isEnabled = ba.isEnabled;
            }
            root.objName = src.objName + "(Clone)";
            var t = root.tr;
            if (parent is null || worldStays) { t.lp = src.tr.position; t.lr = src.tr.rotation; t.ls = src.tr.lossyScale; }
            if (!(parent is null)) t.Relink(parent, worldStays);
            SetAsset(root, !(parent is null) && parent.go.isAsset);
            if (!root.isAsset && root.activeInHierarchy) EngineHost.ActivateTree(root);
            return (T)map[original];
        }

        static void SetAsset(GameObject g, bool asset)
        {
            g.isAsset = asset;
            foreach (var c in g.tr.children) SetAsset(c.go, asset);
        }

        static GameObject Build(GameObject s, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(s.objName) { tag = s.tag, layer = s.layer, isAsset = true, active = s.active };
            if (s.tr is RectTransform) g.ReplaceTransform(new RectTransform());
            s.tr.CopyLocal(g.tr);
            map[s] = g;
            map[s.tr] = g.tr;
            foreach (var c in s.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                g.components.Add(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var ch in s.tr.children)
            {
                var cg = Build(ch.go, map, pairs);
                cg.tr.parentT = g.tr;
                g.tr.children.Add(cg.tr);
            }
            return g;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var f in Copied(from.GetType()))
            {
                var v = Copy(f.GetValue(from), map);
                if (v != Keep) f.SetValue(to, v);
            }
        }

        /// <summary>Copy of one value: engine objects inside the copied hierarchy map to their copies,
        /// others stay; arrays, lists, [Serializable] values are copied deeply; delegates aimed at
        /// copied objects are re-aimed. [NonSerialized] fields and other objects (dictionaries, plain classes) are not
        /// serialized by Unity, so the copy keeps its own value (Keep).</summary>
        static object Copy(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            var t = v.GetType();
            if (v is Object uo) return map.TryGetValue(uo, out var m) ? m : uo;
            if (v is string || IsPlain(t)) return v;
            if (t.IsValueType)
            {
                foreach (var f in Copied(t)) { var x = Copy(f.GetValue(v), map); if (x != Keep) f.SetValue(v, x); }
                return v;
            }
            if (map.TryGetValue(v, out var done)) return done;
            // Delegate fields are copied here, and each target inside the copied hierarchy is
            // swapped for its copy; Unity does not serialize plain delegate fields, so in Unity
            // the clone keeps its own value.
            if (v is Delegate d)
            {
                Delegate r = null;
                foreach (var x in d.GetInvocationList())
                    r = Delegate.Combine(r, x.Target is Object o && map.TryGetValue(o, out var nt)
                        ? Delegate.CreateDelegate(d.GetType(), nt, x.Method) : x);
                return r;
            }
            if (v is Array arr)
            {
                // An array of rank above one is shallow-cloned here, while Unity does not
                // serialize such arrays and the clone keeps its own value.
                if (arr.Rank != 1) return arr.Clone();
                var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                map[v] = na;
                for (int i = 0; i < arr.Length; i++) { var e = arr.GetValue(i); var x = Copy(e, map); na.SetValue(x == Keep ? e : x, i); }
                return na;
            }
            if (IsList(t))
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var e in (IList)v) { var x = Copy(e, map); nl.Add(x == Keep ? e : x); }
                return nl;
            }
            if (!IsSerializableType(t)) return Keep;
            var n = Create(t);
            map[v] = n;
            CopyFields(v, n, map);
            return n;
        }
    }
}
