// Stand-in for UnityEngine.Events (not the real UnityEvent): runtime listeners plus inspector-style persistent calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine.Events
{
    /// <summary>
    /// Each event keeps runtime delegates and inspector-style persistent calls; Invoke runs the
    /// persistent calls first, finding each method again by reflection, then the runtime listeners,
    /// skipping any whose target Object is destroyed.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>A call wired in the inspector: a method (any visibility) on a target, with an optional fixed argument.</summary>
        [Serializable]
        internal class PersistentCall
        {
            public Object target;
            public string methodName;
            public Object objectArgument;
            public string argument;
        }

        [SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] internal List<Delegate> m_Calls = new List<Delegate>();

        /// <summary>Host: wire a call as a scene would. With `argument` the method takes that fixed value (Unity's static
        /// parameter); without it a one-parameter method gets the event's argument, else a method without parameters is called.</summary>
        internal void AddPersistentListener(Object target, string methodName, object argument = null)
        {
            m_PersistentCalls.Add(new PersistentCall
            {
                target = target, methodName = methodName, objectArgument = argument as Object,
                argument = argument == null || argument is Object ? null : Convert.ToString(argument, CultureInfo.InvariantCulture)
            });
        }

        public void RemoveAllListeners() { m_Calls?.Clear(); }

        protected void AddCall(Delegate d) { (m_Calls ??= new List<Delegate>()).Add(d); }
        protected void RemoveCall(Delegate d) { m_Calls?.RemoveAll(c => c.Target == d.Target && c.Method == d.Method); }

        /// <summary>Runtime listeners to call now; one whose target is a destroyed Object is skipped, as in Unity.</summary>
        protected List<Delegate> LiveCalls()
        {
            var list = new List<Delegate>();
            if (m_Calls != null) foreach (var d in m_Calls) if (!(d.Target is Object o) || o != null) list.Add(d);
            return list;
        }

        protected void InvokePersistent(object[] eventArgs)
        {
            foreach (var c in m_PersistentCalls.ToArray())
            {
                if (c.target == null) continue;
                var type = c.target.GetType();
                MethodInfo m;
                object[] args = null;
                if (c.objectArgument != null || c.argument != null)
                {
                    m = Find(type, c.methodName, 1);
                    var pt = m?.GetParameters()[0].ParameterType;
                    if (m != null) args = new[] { c.objectArgument != null ? c.objectArgument
                        : pt.IsEnum ? Enum.Parse(pt, c.argument) : Convert.ChangeType(c.argument, pt, CultureInfo.InvariantCulture) };
                }
                else if (eventArgs != null && (m = Find(type, c.methodName, eventArgs.Length)) != null) args = eventArgs;
                else m = Find(type, c.methodName, 0);
                // Unity skips a persistent call whose method it cannot find; this stub throws
                // instead.
                if (m == null) throw new MissingMethodException(type.Name, c.methodName);
                m.Invoke(c.target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }

        /// <summary>
        /// Matches instance methods by name and parameter count only, while Unity's lookup also
        /// checks parameter types and accepts static methods.
        /// </summary>
        static MethodInfo Find(Type t, string name, int parameters)
        {
            for (; t != null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == parameters) return m;
            return null;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke()
        {
            InvokePersistent(null);
            foreach (UnityAction a in LiveCalls()) a();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> a in LiveCalls()) a(arg0);
        }
    }
}
