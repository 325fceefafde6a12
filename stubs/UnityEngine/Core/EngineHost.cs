// Stand-in for the Unity engine's player loop (Unity engine is not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine stand-in: what the Unity player does around the game's code.
    /// <para>Use: build objects in code (<c>new GameObject(name)</c>, <c>AddComponent&lt;T&gt;()</c>,
    /// <c>ScriptableObject.CreateInstance&lt;T&gt;()</c>); register each scene's builder with
    /// <see cref="RegisterScene"/> and load it with <c>SceneManager.LoadScene(index)</c>; then call
    /// <see cref="RunFrame"/> once per frame with the frame's time step.</para>
    /// <para>A frame runs: Time advances; Start for behaviours that became active (in that order);
    /// Update; coroutines; LateUpdate; <c>Physics.Step()</c>; due destroys (OnDisable/OnDestroy);
    /// a requested scene load; <c>Input.EndFrame()</c>. Awake and OnEnable run at once when a
    /// component is added to (or its object becomes) active. A scene load outside a frame happens
    /// at once, inside a frame at its end: every root object not kept by DontDestroyOnLoad and not
    /// an asset is destroyed, then the builder runs.</para>
    /// <para>Prefabs: call <see cref="MarkAsset"/> on a prefab's root right after creating it, before
    /// adding components; objects parented under an asset become part of it. Assets get no messages,
    /// are not found by Find*, survive scene loads, and are copied by <c>Object.Instantiate</c>.
    /// AddComponent first adds missing concrete [RequireComponent] types, so add the exact type
    /// wanted (e.g. a BoxCollider) before the component requiring it.</para>
    /// <para>Edit mode: with <c>Application.isPlaying</c> false only [ExecuteInEditMode] behaviours get
    /// messages. Exceptions thrown by messages and coroutines are printed like Unity's console
    /// does; set <see cref="RethrowExceptions"/> (tests) to let them reach the caller instead.</para>
    /// </summary>
    public static class EngineHost
    {
        static readonly List<GameObject> all = new List<GameObject>();
        static readonly List<Component> live = new List<Component>();
        static readonly List<Component> startQueue = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double due)> destroyQueue = new List<(Object, double)>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<(Type, string), MethodInfo[]> named = new Dictionary<(Type, string), MethodInfo[]>();
        static readonly Dictionary<Type, bool> editMode = new Dictionary<Type, bool>();
        static int pendingScene = -1;
        static bool inFrame;

        /// <summary>When true, an exception in a message or coroutine propagates out of the call
        /// (e.g. RunFrame) instead of only being printed.</summary>
        public static bool RethrowExceptions { get; set; }

        /// <summary>Runs one frame of deltaTime seconds (see the class comment for the order).</summary>
        public static void RunFrame(float deltaTime)
        {
            inFrame = true;
            try
            {
                Time.Advance(deltaTime);
                RunStarts();
                RunPhase("Update");
                RunCoroutines();
                RunPhase("LateUpdate");
                Physics.Step();
                RunDestroys();
                if (pendingScene >= 0) { int s = pendingScene; pendingScene = -1; LoadNow(s); }
                Input.EndFrame();
            }
            finally
            {
                inFrame = false;
                Compact();
            }
        }

        /// <summary>Registers the code that builds scene buildIndex (what the scene file would hold).</summary>
        public static void RegisterScene(int buildIndex, Action builder) => scenes[buildIndex] = builder;

        /// <summary>Marks go and its children as an asset (prefab): no messages, not found by Find*.</summary>
        public static void MarkAsset(GameObject go)
        {
            go.isAsset = true;
            foreach (var c in go.tr.children) MarkAsset(c.go);
        }

        /// <summary>Sends OnApplicationQuit to every awoken component, as Unity does before quitting.</summary>
        public static void Quit()
        {
            foreach (var c in live.ToArray()) if (!c.destroyed) Send(c, "OnApplicationQuit");
        }

        /// <summary>For tests: destroys every object (DontDestroyOnLoad ones and assets too) without
        /// sending messages, forgets scenes, pending destroys and coroutines, resets Time, Input and Physics.</summary>
        public static void Reset()
        {
            foreach (var g in all)
            {
                foreach (var c in g.components) c.destroyed = true;
                g.destroyed = true;
            }
            foreach (var c in coroutines) c.done = true;
            all.Clear(); live.Clear(); startQueue.Clear(); coroutines.Clear(); destroyQueue.Clear(); scenes.Clear();
            pendingScene = -1;
            inFrame = false;
            Time.Reset();
            Input.Reset();
            Physics.Reset();
        }

        internal static void Register(GameObject g) => all.Add(g);

        internal static void LoadScene(int index) { if (inFrame) pendingScene = index; else LoadNow(index); }

        static void LoadNow(int index)
        {
            if (!scenes.TryGetValue(index, out var builder))
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded: no builder registered.");
                return;
            }
            foreach (var g in all.ToArray())
                if (!g.destroyed && !g.isAsset && !g.persistent && g.tr.parentT is null) DestroyNow(g);
            Compact();
            builder();
        }

        static void Compact()
        {
            all.RemoveAll(g => g.destroyed);
            live.RemoveAll(c => c.destroyed);
            coroutines.RemoveAll(c => c.done);
        }

        // ---- lookups ----
        internal static List<Object> FindAll(Type type)
        {
            var r = new List<Object>();
            for (int i = 0; i < all.Count; i++)
            {
                var g = all[i];
                if (g.destroyed || g.isAsset || !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) r.Add(g);
                foreach (var c in g.components) if (!c.destroyed && type.IsInstanceOfType(c)) r.Add(c);
            }
            return r;
        }

        internal static GameObject FindWithTag(string tag)
        {
            foreach (var g in all) if (!g.destroyed && !g.isAsset && g.tag == tag && g.activeInHierarchy) return g;
            return null;
        }

        // ---- lifecycle ----
        static bool IsEnabled(Component c) => !(c is Behaviour b) || b.isEnabled;

        internal static void Activate(Component c)
        {
            if (c is Transform || c.destroyed) return;
            var g = c.go;
            if (!c.awoken)
            {
                c.awoken = true;
                live.Add(c);
                Send(c, "Awake");
                if (c.destroyed || !g.activeInHierarchy) return;
            }
            if (!c.enabledCalled && IsEnabled(c))
            {
                c.enabledCalled = true;
                if (!c.started && !c.startQueued) { c.startQueued = true; startQueue.Add(c); }
                Send(c, "OnEnable");
            }
        }

        static void Deactivate(Component c)
        {
            if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            if (c.enabledCalled) { c.enabledCalled = false; Send(c, "OnDisable"); }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.go is null || b.go.isAsset || !b.awoken || b.destroyed || !b.go.activeInHierarchy) return;
            if (b.isEnabled) Activate(b);
            else if (b.enabledCalled) { b.enabledCalled = false; Send(b, "OnDisable"); }
        }

        internal static void ActivateTree(GameObject g)
        {
            foreach (var c in g.components.ToArray())
            {
                if (g.destroyed || !g.activeInHierarchy) return;
                Activate(c);
            }
            foreach (var t in g.tr.children.ToArray())
                if (ReferenceEquals(t.parentT, g.tr) && !t.go.destroyed && t.go.active) ActivateTree(t.go);
        }

        internal static void DeactivateTree(GameObject g)
        {
            foreach (var c in g.components.ToArray()) Deactivate(c);
            foreach (var t in g.tr.children.ToArray()) if (t.go.active) DeactivateTree(t.go);
        }

        internal static void QueueDestroy(Object o, float t) => destroyQueue.Add((o, Time.exactTime + t));

        static void RunDestroys()
        {
            for (bool any = true; any;)
            {
                any = false;
                for (int i = 0; i < destroyQueue.Count; i++)
                {
                    if (destroyQueue[i].due > Time.exactTime) continue;
                    var o = destroyQueue[i].obj;
                    destroyQueue.RemoveAt(i--);
                    DestroyNow(o);
                    any = true;
                }
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                if (!g.isAsset && g.activeInHierarchy) DeactivateTree(g);
                Kill(g);
                g.tr.parentT?.children.Remove(g.tr);
            }
            else if (o is Transform)
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component c)
            {
                Deactivate(c);
                if (c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else
            {
                Send(o, "OnDisable");
                Send(o, "OnDestroy");
                o.destroyed = true;
            }
        }

        static void Kill(GameObject g)
        {
            foreach (var c in g.components.ToArray())
            {
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                if (c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
            }
            foreach (var t in g.tr.children.ToArray()) Kill(t.go);
            g.destroyed = true;
        }

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                var batch = startQueue.ToArray();
                startQueue.Clear();
                foreach (var c in batch)
                {
                    c.startQueued = false;
                    if (c.destroyed || c.started || !c.enabledCalled) continue;
                    c.started = true;
                    if (Send(c, "Start") is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
                }
            }
        }

        static void RunPhase(string message)
        {
            int n = live.Count;
            for (int i = 0; i < n; i++)
            {
                var c = live[i];
                if (!c.destroyed && c.started && c.enabledCalled) Send(c, message);
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { routine = routine, owner = mb };
            (mb.routines ??= new List<Coroutine>()).Add(c);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(Coroutine c)
        {
            c.done = true;
            c.owner.routines?.Remove(c);
        }

        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Stop(c); Report(e); return; }
            if (c.done) return;
            if (!more) { Stop(c); return; }
            object y = c.routine.Current;
            c.frame = Time.frameCount + 1;
            c.time = double.MinValue;
            c.until = null;
            c.wait = null;
            if (y is WaitForSeconds w) c.time = Time.exactTime + w.seconds;
            else if (y is WaitUntil u) c.until = u.predicate;
            else if (y is Coroutine k) c.wait = k;
            else if (y is IEnumerator e) c.wait = StartCoroutine(c.owner, e);
        }

        static void RunCoroutines()
        {
            int n = coroutines.Count;
            for (int i = 0; i < n; i++)
            {
                var c = coroutines[i];
                if (c.done) continue;
                if (!Object.Alive(c.owner)) { Stop(c); continue; }
                if (Time.frameCount < c.frame || Time.exactTime < c.time || (!(c.wait is null) && !c.wait.done)) continue;
                if (c.until != null)
                {
                    bool ok;
                    try { ok = c.until(); }
                    catch (Exception e) { Stop(c); Report(e); continue; }
                    if (!ok) continue;
                }
                Step(c);
            }
        }

        // ---- messages ----
        static bool Runs(Object o)
        {
            if (Application.isPlaying || !(o is Component)) return true;
            var t = o.GetType();
            if (!editMode.TryGetValue(t, out bool r)) editMode[t] = r = t.IsDefined(typeof(ExecuteInEditMode), true);
            return r;
        }

        static MethodInfo Message(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && !Cloner.IsCore(t); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return messages[(type, name)] = m;
        }

        /// <summary>Calls the parameterless method named message on target (if it has one); returns its result.</summary>
        internal static object Send(Object target, string message)
        {
            var m = Message(target.GetType(), message);
            return m == null || !Runs(target) ? null : Invoke(m, target, null);
        }

        static MethodInfo[] Named(Type type, string name)
        {
            if (named.TryGetValue((type, name), out var r)) return r;
            var l = new List<MethodInfo>();
            for (var t = type; t != null && !Cloner.IsCore(t); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name) l.Add(m);
            return named[(type, name)] = l.ToArray();
        }

        internal static bool SendMessage(GameObject g, string name, object value)
        {
            bool found = false;
            foreach (var c in g.components.ToArray())
            {
                if (c.destroyed) continue;
                MethodInfo zero = null, one = null;
                foreach (var m in Named(c.GetType(), name))
                {
                    var ps = m.GetParameters();
                    if (ps.Length == 0) zero ??= m;
                    else if (one == null && ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) one = m;
                }
                var pick = one ?? zero;
                if (pick == null) continue;
                found = true;
                Invoke(pick, c, pick == one ? new[] { value } : null);
            }
            return found;
        }

        static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); return null; }
        }

        static void Report(Exception e)
        {
            Debug.LogException(e);
            if (RethrowExceptions) ExceptionDispatchInfo.Capture(e).Throw();
        }
    }
}
