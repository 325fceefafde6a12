// Stand-in for UnityEngine's JsonUtility (Unity engine is not available here).
// Follows Unity's field rules: instance fields that are public or [SerializeField] (private ones of
// base classes too), not [NonSerialized], static, const or readonly; values of primitive, string,
// enum (as its number), [Serializable] class/struct (and UnityEngine structs such as Vector3),
// List<T> and T[] types. Fields referencing UnityEngine.Object, System types (DateTime,
// Dictionary...), interfaces and delegates are skipped. A null string is written as "", a null list
// as [], a null class as its default instance; nesting stops at depth 10. The text is read and
// written by System.Text.Json.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    /// <summary>
    /// Builds a JsonNode tree from each type's cached field list when writing, and when reading
    /// parses with System.Text.Json (comments skipped, trailing commas allowed) and fills fields of
    /// an existing or newly created object in place. A JSON value of the wrong kind for a field
    /// leaves that field's current value unchanged. An array is always rebuilt from its items.
    /// </summary>
    public static class JsonUtility
    {
        private const int MaxDepth = 10;
        private static readonly ConcurrentDictionary<Type, FieldInfo[]> fieldCache = new ConcurrentDictionary<Type, FieldInfo[]>();
        private static readonly JsonDocumentOptions readOptions = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var t = obj.GetType();
            if (!IsComposite(t) && !typeof(Object).IsAssignableFrom(t)) return "{}";
            return WriteComposite(obj, t, 0).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + "'.");
            if (string.IsNullOrWhiteSpace(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            using var doc = JsonDocument.Parse(json, readOptions);
            if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON parse error: the root must be an object.");
            return Read(doc.RootElement, type, null, 0);
        }

        // ---- type rules ----
        private static FieldInfo[] Fields(Type type) => fieldCache.GetOrAdd(type, t =>
        {
            var chain = new List<Type>();
            for (var c = t; c != null && c != typeof(object) && !(c.Assembly == typeof(Object).Assembly && typeof(Object).IsAssignableFrom(c)); c = c.BaseType)
                chain.Insert(0, c);
            var list = new List<FieldInfo>();
            foreach (var c in chain)
                foreach (var f in c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializable(f.FieldType))
                        list.Add(f);
            return list.ToArray();
        });

        private static bool IsPlain(Type t) => t == typeof(string) || t.IsEnum || (t.IsPrimitive && t != typeof(IntPtr) && t != typeof(UIntPtr));

        private static bool IsListType(Type t, out Type element)
        {
            element = t.IsArray && t.GetArrayRank() == 1 ? t.GetElementType()
                : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
            return element != null;
        }

        private static bool IsComposite(Type t)
        {
            if (IsPlain(t) || IsListType(t, out _) || t.IsAbstract || t.IsInterface || typeof(Object).IsAssignableFrom(t)
                || typeof(Delegate).IsAssignableFrom(t) || t.IsGenericTypeDefinition) return false;
            if (t.Namespace != null && (t.Namespace == "System" || t.Namespace.StartsWith("System."))) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Namespace == "UnityEngine");
        }

        private static bool IsSerializable(Type t)
        {
            if (IsListType(t, out var e)) return !IsListType(e, out _) && (IsPlain(e) || IsComposite(e));
            return IsPlain(t) || IsComposite(t);
        }

        private static object Create(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        // ---- writing ----
        private static JsonObject WriteComposite(object v, Type t, int depth)
        {
            var o = new JsonObject();
            if (depth > MaxDepth) return o;
            v ??= Create(t);
            foreach (var f in Fields(v.GetType())) o[f.Name] = Write(f.GetValue(v), f.FieldType, depth + 1);
            return o;
        }

        private static JsonNode Write(object v, Type t, int depth)
        {
            if (t == typeof(string)) return JsonValue.Create((string)v ?? "");
            if (t.IsEnum) return JsonValue.Create(Convert.ToInt64(v, CultureInfo.InvariantCulture));
            if (t.IsPrimitive)
            {
                switch (Type.GetTypeCode(t))
                {
                    case TypeCode.Boolean: return JsonValue.Create((bool)v);
                    case TypeCode.Single: return JsonValue.Create((float)v);
                    case TypeCode.Double: return JsonValue.Create((double)v);
                    case TypeCode.UInt64: return JsonValue.Create((ulong)v);
                    case TypeCode.Char: return JsonValue.Create((int)(char)v);
                    default: return JsonValue.Create(Convert.ToInt64(v, CultureInfo.InvariantCulture));
                }
            }
            if (IsListType(t, out var et))
            {
                var arr = new JsonArray();
                if (v != null) foreach (var item in (IEnumerable)v) arr.Add(Write(item, et, depth));
                return arr;
            }
            return WriteComposite(v, t, depth);
        }

        // ---- reading ----
        private static object Read(JsonElement e, Type t, object existing, int depth)
        {
            var k = e.ValueKind;
            if (t == typeof(string)) return k == JsonValueKind.String ? e.GetString() : k == JsonValueKind.Null ? null : existing;
            if (t == typeof(bool)) return k == JsonValueKind.True ? true : k == JsonValueKind.False ? false : k == JsonValueKind.Number ? e.GetDouble() != 0 : existing;
            if (t.IsEnum || t.IsPrimitive)
            {
                if (k != JsonValueKind.Number) return existing;
                if (t.IsEnum) return Enum.ToObject(t, e.TryGetInt64(out var l) ? l : (long)e.GetDouble());
                if (t == typeof(float) || t == typeof(double)) return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
                if (t == typeof(ulong)) return e.GetUInt64();
                if (t == typeof(char)) return (char)e.GetInt32();
                return Convert.ChangeType(e.TryGetInt64(out var n) ? n : (long)e.GetDouble(), t, CultureInfo.InvariantCulture);
            }
            if (IsListType(t, out var et))
            {
                if (k != JsonValueKind.Array) return existing;
                var items = new List<object>();
                foreach (var item in e.EnumerateArray()) items.Add(Read(item, et, et.IsValueType ? Activator.CreateInstance(et) : null, depth));
                if (t.IsArray)
                {
                    var a = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                    return a;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in items) list.Add(item);
                return list;
            }
            var target = existing ?? Create(t);
            if (k == JsonValueKind.Object && depth <= MaxDepth) Populate(e, target, depth + 1);
            return target;
        }

        private static void Populate(JsonElement e, object target, int depth)
        {
            foreach (var f in Fields(target.GetType()))
                if (e.TryGetProperty(f.Name, out var fe))
                    f.SetValue(target, Read(fe, f.FieldType, f.GetValue(target), depth));
        }
    }
}
