// Stand-in for UnityEngine's Component, Behaviour, MonoBehaviour and coroutine types (Unity engine is not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Part of a GameObject. Any component (stand-ins included) receives the engine's
    /// messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy...).</summary>
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, enabledCalled, started, startQueued;

        public GameObject gameObject => go;
        public Transform transform => go?.tr;
        public string tag { get => go.tag; set => go.tag = value; }
        internal override string GetName() => go is null ? objName : go.name;
        internal override void SetName(string value) { if (go is null) objName = value; else go.name = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInParent<T>(bool includeInactive = false) => go.GetComponentInParent<T>(includeInactive);
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    /// <summary>A component that can be enabled: OnEnable/OnDisable follow enabled while the object is active.</summary>
    public class Behaviour : Component
    {
        internal bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set { if (isEnabled == value) return; isEnabled = value; EngineHost.EnabledChanged(this); }
        }
    }

    /// <summary>Script base. Coroutines run once a frame after Update; like Unity they stop when the
    /// behaviour is destroyed or its object deactivated (not when only enabled is set false).</summary>
    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> routines;

        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);
        /// <summary>Starts the parameterless IEnumerator method of that name (private or public).</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            for (var t = GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) return StartCoroutine((IEnumerator)m.Invoke(this, null));
            }
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return null;
        }
        public void StopCoroutine(Coroutine routine) { if (!(routine is null) && routine.owner == this) EngineHost.Stop(routine); }
        public void StopAllCoroutines()
        {
            if (routines == null) return;
            foreach (var c in routines.ToArray()) EngineHost.Stop(c);
        }
    }

    public class YieldInstruction { }

    /// <summary>A running coroutine; yielding it from another coroutine waits for its end.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        internal int frame;
        internal double time;
        internal Func<bool> until;
        internal Coroutine wait;
    }

    /// <summary>Resumes a coroutine once the given seconds of scaled Time have passed.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Resumes a coroutine in the first frame the predicate returns true.</summary>
    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }
}
