// Stand-in for UnityEngine.Events (UnityAction, UnityEvent) (Unity engine is not available here).
// Runtime listeners (AddListener) are [NonSerialized]: Instantiate does not copy them, as in Unity.
// Listeners set up "in the editor" are persistent calls (AddPersistentListener: target object +
// method name [+ fixed argument]); Instantiate copies them with the target remapped to the copy.
// Invoke runs over the listener list as it was when Invoke began, so a listener added
// during Invoke takes effect from the next Invoke.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        /// <summary>Fixed argument (Unity's static argument); when set, the event's own arguments are not passed.</summary>
        public object argument;
        public bool hasArgument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] private List<Delegate> runtime;

        private List<Delegate> Runtime => runtime ??= new List<Delegate>();

        protected void AddCall(Delegate d) { if (d != null) Runtime.Add(d); }

        /// <summary>Host-facing (editor wiring): calls target.methodName on Invoke, with the event's
        /// arguments if the method takes them, else with none.</summary>
        public void AddPersistentListener(Object target, string methodName)
            => (m_PersistentCalls ??= new List<PersistentCall>()).Add(new PersistentCall { target = target, methodName = methodName });

        /// <summary>Host-facing (editor wiring): calls target.methodName(argument) on Invoke, e.g. SetActive(false).</summary>
        public void AddPersistentListener(Object target, string methodName, object argument)
            => (m_PersistentCalls ??= new List<PersistentCall>()).Add(new PersistentCall { target = target, methodName = methodName, argument = argument, hasArgument = true });

        /// <summary>Runs the persistent calls, then hands back the runtime listeners as they are now.</summary>
        protected Delegate[] BeginInvoke(object[] args)
        {
            if (m_PersistentCalls != null)
            {
                foreach (var call in m_PersistentCalls.ToArray())
                {
                    if (call.target == null || string.IsNullOrEmpty(call.methodName)) continue;
                    var a = call.hasArgument ? new[] { call.argument } : args;
                    var m = FindMethod(call.target.GetType(), call.methodName, a);
                    if (m == null) throw new MissingMethodException(call.target.GetType().Name, call.methodName);
                    try { m.Invoke(call.target, m.GetParameters().Length == 0 ? null : a); }
                    catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                }
            }
            return runtime == null ? Array.Empty<Delegate>() : runtime.ToArray();
        }

        private static MethodInfo FindMethod(Type t, string name, object[] args)
        {
            MethodInfo none = null;
            foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (m.Name != name) continue;
                var ps = m.GetParameters();
                if (ps.Length == 0) none = m;
                else if (ps.Length == args.Length && Accepts(ps, args)) return m;
            }
            return none;
        }

        private static bool Accepts(ParameterInfo[] ps, object[] args)
        {
            for (int i = 0; i < ps.Length; i++)
                if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i])) return false;
            return true;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void Invoke() { foreach (var d in BeginInvoke(Array.Empty<object>())) ((UnityAction)d)(); }
    }
}
