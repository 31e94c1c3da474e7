// Stand-in for Unity's player loop (not the real engine): messages, activation, coroutines, destroy, frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        /// <summary>The type the engine is creating: a MonoBehaviour of another type made with `new` meanwhile (a field initializer) has no engine object.</summary>
        [ThreadStatic] internal static Type s_Creating;
        /// <summary>While a scene is being built Awake waits, as Unity wakes a loaded scene as a whole.</summary>
        internal static bool s_Deferring;
        static readonly List<Behaviour> s_DeferredAwake = new List<Behaviour>();

        static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
        static readonly List<Action> s_EndOfFrame = new List<Action>();
        static float s_FixedAccum;

        /// <summary>Exceptions the game's code threw in messages and coroutines (Unity logs them and goes on).</summary>
        internal static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>
        /// Every frame here lasts exactly one sixtieth of a second, so runs repeat frame for frame;
        /// Unity's frame time follows the real clock and varies.
        /// </summary>
        internal const float FrameTime = 1f / 60f;

        internal static void Register(Object o)
        {
            if (o is GameObject go) s_GameObjects.Add(go);
            else if (o is MonoBehaviour mb) s_Behaviours.Add(mb);
        }
        internal static IEnumerable<GameObject> LiveGameObjects() { return s_GameObjects.Where(g => !g.m_Destroyed && !g.m_IsPrefab).ToArray(); }

        /// <summary>Destroys everything and starts the clock again.</summary>
        internal static void Reset()
        {
            foreach (var go in s_GameObjects.ToArray()) if (!go.m_Destroyed && go.transform.m_Parent == null) DestroyNow(go);
            s_GameObjects.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_Destroys.Clear(); s_DeferredAwake.Clear();
            s_Deferring = false; s_FixedAccum = 0; Errors.Clear();
            Time.Reset();
            Input.EngineReset();
            AssetBundle.UnloadAllAssetBundles(false);
            // The stub seeds Random with 0 on each reset, so every run draws the same numbers;
            // Unity seeds Random differently at each startup.
            Random.InitState(0);
            SceneManagement.SceneManager.Reset();
        }

        // ---------------------------------------------------------------- messages
        static readonly Dictionary<(Type, string), MethodInfo[]> s_Methods = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Methods(Type type, string name)
        {
            lock (s_Methods)
            {
                if (s_Methods.TryGetValue((type, name), out var m)) return m;
                var list = new List<MethodInfo>();
                for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(mi => mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsAbstract
                                     && !list.Any(x => x.GetBaseDefinition() == mi.GetBaseDefinition())));
                return s_Methods[(type, name)] = list.ToArray();
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, object value)
        {
            foreach (var m in Methods(type, name))
            {
                var ps = m.GetParameters();
                if (ps.Length == 0 || value == null && !ps[0].ParameterType.IsValueType || ps[0].ParameterType.IsInstanceOfType(value)) return m;
            }
            foreach (var m in Methods(type, name)) if (m.GetParameters().Length == 1) return m;
            return null;
        }

        /// <summary>Calls a message by name on a behaviour; an IEnumerator result runs as a coroutine.</summary>
        internal static bool Invoke(MonoBehaviour mb, string name, object value)
        {
            var m = FindMethod(mb.GetType(), name, value);
            if (m == null) return false;
            var ps = m.GetParameters();
            object arg = value;
            if (ps.Length == 1 && arg == null && ps[0].ParameterType.IsValueType) arg = Activator.CreateInstance(ps[0].ParameterType);
            try
            {
                var r = m.Invoke(mb, ps.Length == 0 ? null : new[] { arg });
                // Here any message whose method returns an IEnumerator is started as a coroutine,
                // Update included; Unity does not run Update as a coroutine and reports an error
                // for an IEnumerator Update.
                if (r is IEnumerator e && mb.m_GameObject.activeInHierarchy) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { LogException(ex.InnerException); }
            return true;
        }

        internal static void LogException(Exception ex)
        {
            Errors.Add(ex);
            Debug.LogException(ex);
        }

        // ---------------------------------------------------------------- activation
        internal static void AwakeBehaviour(Behaviour b)
        {
            if (s_Deferring) { s_DeferredAwake.Add(b); return; }
            if (b.m_Awoken || b.m_Destroyed) return;
            b.m_Awoken = true;
            if (!(b is MonoBehaviour mb)) return;
            Invoke(mb, "Awake", null);
            if (mb.m_Enabled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) SetEnabledState(mb, true);
        }

        internal static void SetEnabledState(MonoBehaviour mb, bool on)
        {
            if (mb.m_EnabledCalled == on) return;
            mb.m_EnabledCalled = on;
            Invoke(mb, on ? "OnEnable" : "OnDisable", null);
        }

        /// <summary>Wakes a hierarchy that has just come into the scene (Instantiate).</summary>
        internal static void Activate(GameObject root)
        {
            foreach (var go in Walk(root))
                if (go.activeInHierarchy)
                    foreach (var c in go.m_Components.ToArray()) if (c is Behaviour b) AwakeBehaviour(b);
        }

        static IEnumerable<GameObject> Walk(GameObject root)
        {
            yield return root;
            foreach (var ch in root.transform.m_Children.ToArray())
                foreach (var g in Walk(ch.gameObject)) yield return g;
        }

        internal static List<KeyValuePair<GameObject, bool>> ActiveStates(GameObject root)
        {
            return Walk(root).Select(g => new KeyValuePair<GameObject, bool>(g, g.activeInHierarchy)).ToList();
        }

        internal static void ApplyActiveChanges(List<KeyValuePair<GameObject, bool>> before)
        {
            foreach (var p in before)
            {
                var go = p.Key;
                bool now = go.activeInHierarchy;
                if (now == p.Value || go.m_Destroyed) continue;
                foreach (var c in go.m_Components.ToArray())
                {
                    if (!(c is Behaviour b) || b.m_Destroyed) continue;
                    if (now)
                    {
                        if (!b.m_Awoken) AwakeBehaviour(b);
                        else if (b is MonoBehaviour mb && mb.m_Enabled) SetEnabledState(mb, true);
                    }
                    else if (b is MonoBehaviour mb)
                    {
                        if (mb.m_Awoken && mb.m_Enabled) SetEnabledState(mb, false);
                        mb.StopAllCoroutines();
                    }
                }
            }
        }

        /// <summary>Builds a scene: objects made here wake together when the builder is done.</summary>
        internal static void BuildScene(Action build)
        {
            s_Deferring = true;
            try { build(); }
            finally
            {
                s_Deferring = false;
                var list = s_DeferredAwake.ToArray();
                s_DeferredAwake.Clear();
                foreach (var b in list) if (!b.m_Destroyed && b.m_GameObject.activeInHierarchy) AwakeBehaviour(b);
            }
        }

        // ---------------------------------------------------------------- destroy
        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (s_Destroys.Any(p => ReferenceEquals(p.Key, obj))) return;
            s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
            if (t <= 0f && obj is GameObject go) foreach (var g in Walk(go)) g.m_PendingDestroy = true;
            if (t <= 0f && obj is Component c) c.m_PendingDestroy = true;
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var ch in go.transform.m_Children.ToArray()) DestroyNow(ch.gameObject);
                foreach (var c in go.m_Components.ToArray()) if (!(c is Transform)) DestroyNow(c);
                go.transform.m_Parent?.m_Children.Remove(go.transform);
                go.transform.m_Parent = null;
                go.transform.m_Destroyed = true;
                go.m_Destroyed = true;
                s_GameObjects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.m_GameObject); return; }
                if (c is MonoBehaviour mb)
                {
                    if (mb.m_EnabledCalled) SetEnabledState(mb, false);
                    mb.StopAllCoroutines();
                    if (mb.m_Awoken) Invoke(mb, "OnDestroy", null);
                    s_Behaviours.Remove(mb);
                }
                c.m_Destroyed = true;
                c.m_GameObject.m_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }

        // ---------------------------------------------------------------- coroutines
        internal static void StartCoroutine(Coroutine co)
        {
            s_Coroutines.Add(co);
            Advance(co);
        }

        /// <summary>Runs a coroutine until it yields something to wait for.</summary>
        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                var top = co.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { LogException(ex); co.Stop(); return; }
                if (co.m_Done) return;
                if (!more)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { co.Finish(); return; }
                    continue;
                }
                var y = top.Current;
                co.m_Wait = y;
                co.m_WaitFrame = Time.frameCount;
                switch (y)
                {
                    case WaitForSeconds w: co.m_WaitUntil = Time.time + w.m_Seconds; return;
                    case WaitForSecondsRealtime wr: co.m_WaitUntil = Time.unscaledTime + wr.m_Seconds; return;
                    case CustomYieldInstruction _: return;
                    case YieldInstruction _: return;
                    case IEnumerator nested: co.m_Stack.Push(nested); co.m_Wait = null; continue;
                    default: return;
                }
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame, bool fixedStep)
        {
            switch (co.m_Wait)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForFixedUpdate _: return fixedStep;
                case WaitForSeconds _: return !endOfFrame && !fixedStep && Time.time >= co.m_WaitUntil;
                case WaitForSecondsRealtime _: return !endOfFrame && !fixedStep && Time.unscaledTime >= co.m_WaitUntil;
                case Coroutine c: return !endOfFrame && !fixedStep && c.m_Done && Time.frameCount > co.m_WaitFrame;
                case CustomYieldInstruction cy: return !endOfFrame && !fixedStep && !cy.keepWaiting;
                case AsyncOperation op: return !endOfFrame && !fixedStep && op.isDone && Time.frameCount > co.m_WaitFrame;
                default: return !endOfFrame && !fixedStep && Time.frameCount > co.m_WaitFrame;
            }
        }

        static void RunCoroutines(bool endOfFrame, bool fixedStep)
        {
            foreach (var co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (Ready(co, endOfFrame, fixedStep)) Advance(co);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        // ---------------------------------------------------------------- frames
        internal static void Step()
        {
            Time.BeginFrame(FrameTime);
            Input.EngineBeginFrame();
            SceneManagement.SceneManager.LoadPending();
            RunStarts();
            s_FixedAccum += Time.deltaTime;
            while (s_FixedAccum >= Time.fixedDeltaTime)
            {
                s_FixedAccum -= Time.fixedDeltaTime;
                Time.InFixed(true);
                Call("FixedUpdate");
                Physics.EngineFixedStep();
                RunCoroutines(false, true);
                Time.InFixed(false);
            }
            Call("Update");
            RunCoroutines(false, false);
            Animator.EngineUpdateAll(Time.deltaTime, Time.unscaledDeltaTime);
            Call("LateUpdate");
            RunCoroutines(true, false);
            foreach (var p in s_Destroys.ToArray())
            {
                if (p.Value > Time.time) continue;
                s_Destroys.Remove(p);
                if (!p.Key.m_Destroyed) DestroyNow(p.Key);
            }
        }

        static void RunStarts()
        {
            foreach (var mb in s_Behaviours.ToArray())
            {
                if (mb.m_Started || !mb.m_Awoken || mb.m_Destroyed || mb.m_PendingDestroy || !mb.m_Enabled || !mb.m_GameObject.activeInHierarchy) continue;
                mb.m_Started = true;
                Invoke(mb, "Start", null);
            }
        }

        static void Call(string message)
        {
            foreach (var mb in s_Behaviours.ToArray())
                if (mb.m_Started && !mb.m_Destroyed && mb.m_Enabled && mb.m_GameObject.activeInHierarchy && Methods(mb.GetType(), message).Length > 0)
                    Invoke(mb, message, null);
        }

        /// <summary>Runs frames for that much unscaled time.</summary>
        internal static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>Runs frames until the condition holds; false when it did not within maxSeconds.</summary>
        internal static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            for (float t = 0; t < maxSeconds; t += FrameTime)
            {
                if (done()) return true;
                Step();
            }
            return done();
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        internal readonly float m_Seconds;
        readonly float m_Until;
        public WaitForSecondsRealtime(float time) { m_Seconds = time; m_Until = Time.unscaledTime + time; }
        public override bool keepWaiting { get { return Time.unscaledTime < m_Until; } }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        public bool isDone { get { return m_IsDone; } }
        /// <summary>
        /// The stub reports progress as only 0 or 1, while Unity reports values in between while
        /// the operation runs.
        /// </summary>
        public float progress { get { return m_IsDone ? 1f : 0f; } }
        public bool allowSceneActivation { get; set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal float m_WaitUntil;
        internal int m_WaitFrame;
        internal bool m_Done;
        internal string m_MethodName;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner; m_Root = routine; m_Stack.Push(routine);
        }
        internal void Stop() { Finish(); }
        internal void Finish()
        {
            m_Done = true;
            m_Owner.m_Coroutines.Remove(this);
        }
    }
}
