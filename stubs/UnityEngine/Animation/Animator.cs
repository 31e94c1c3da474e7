// Stand-in for UnityEngine.Animator, AnimatorStateInfo and AnimatorUpdateMode (not the real ones): plays controller states, advances normalizedTime each frame, sends clip events, int parameters with transitions.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using State = UnityEngine.RuntimeAnimatorController.State;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public struct AnimatorStateInfo
    {
        internal int full, brief; internal float time, len; internal bool looping;
        public float normalizedTime => time;
        public int fullPathHash => full;
        public int shortNameHash => brief;
        public float length => len;
        public bool loop => looping;
        /// <summary>True for the state's short name or its full path ("Base Layer.Name").</summary>
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == full || h == brief; }
    }

    public class Animator : Behaviour
    {
        static readonly List<Animator> s_All = new List<Animator>();

        RuntimeAnimatorController m_Controller;
        public float speed { get; set; } = 1f;
        public AnimatorUpdateMode updateMode { get; set; }
        public bool applyRootMotion { get; set; }

        class Run { public State state; public float time; public bool fresh; public int version; }
        // Runtime state: lost when the Animator is disabled or deactivated, and fresh in an Instantiate clone.
        [NonSerialized] List<Run> m_Runs;
        [NonSerialized] Dictionary<string, int> m_Ints;
        [NonSerialized] bool m_Live;

        public Animator() { s_All.Add(this); }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => m_Controller;
            set
            {
                if (ReferenceEquals(m_Controller, value)) return;
                Sync();
                m_Controller = value;
                if (m_Live) Restart();
            }
        }

        public int layerCount => m_Controller ? m_Controller.Layers.Count : 0;

        /// <summary>CRC32 of the UTF-8 string.</summary>
        public static int StringToHash(string name)
        {
            uint c = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                c ^= b;
                for (int k = 0; k < 8; k++) c = (c >> 1) ^ (0xEDB88320u & (0u - (c & 1)));
            }
            return (int)~c;
        }

        // Unity restarts an Animator from its default state (parameters cleared) whenever it becomes active and enabled.
        bool Sync()
        {
            bool on = !IsDestroyed && isActiveAndEnabled;
            if (on && !m_Live) Restart();
            m_Live = on;
            return on && m_Controller;
        }

        void Restart() { m_Runs = new List<Run>(); m_Ints = new Dictionary<string, int>(); }

        // A layer's run, entering the layer's default (first) state when it has none yet.
        Run R(int layer)
        {
            while (m_Runs.Count <= layer) m_Runs.Add(new Run());
            var r = m_Runs[layer];
            var ls = m_Controller.Layers;
            if (r.state == null && layer < ls.Count && ls[layer].states.Count > 0) Enter(r, ls[layer].states[0], 0f);
            return r;
        }

        static void Enter(Run r, State s, float t) { r.state = s; r.time = t; r.fresh = true; r.version++; }

        AnimationClip Clip(State s) => m_Controller.Resolve(s.clip);

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { Go(StringToHash(stateName), stateName, layer, normalizedTime); }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) { Go(stateNameHash, null, layer, normalizedTime); }

        // The state switches at once. Replaying the current state without a time keeps it running; a time jumps.
        // Hash 0 means the current state. Ignored (as in Unity) while the Animator is not active and enabled.
        void Go(int hash, string name, int layer, float time)
        {
            if (!Sync()) return;
            var ls = m_Controller.Layers;
            State s = null;
            if (hash == 0) s = ls.Count > Math.Max(layer, 0) ? R(Math.Max(layer, 0)).state : null;
            else
                for (int i = 0; i < ls.Count && s == null; i++)
                    if (layer < 0 || layer == i) s = ls[i].states.Find(x => x.fullHash == hash || x.shortHash == hash);
            var root = m_Controller.Root;
            if (s == null && name != null && root != null && root.DefaultClip) s = root.Add(name, root.DefaultClip, Math.Max(layer, 0));
            if (s == null) { Debug.LogWarning("Animator.GotoState: State could not be found (" + (name ?? hash.ToString()) + ") on " + this.name); return; }
            var r = R(s.layer);
            bool keep = float.IsNegativeInfinity(time);
            if (r.state != s || !keep) Enter(r, s, keep ? 0f : time);
        }

        /// <summary>Jumps the current state of every layer to the normalized time.</summary>
        public void ForceStateNormalizedTime(float normalizedTime)
        {
            if (!Sync()) return;
            for (int i = 0; i < m_Controller.Layers.Count; i++) { var r = R(i); if (r.state != null) Enter(r, r.state, normalizedTime); }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (!Sync() || layerIndex < 0 || layerIndex >= m_Controller.Layers.Count) return default;
            var r = R(layerIndex);
            if (r.state == null) return default;
            var c = Clip(r.state);
            return new AnimatorStateInfo { full = r.state.fullHash, brief = r.state.shortHash, time = r.time, len = c ? c.length : 0f, looping = c && c.isLooping };
        }

        /// <summary>Transitions here are taken at once, so there is never one in progress.</summary>
        public bool IsInTransition(int layerIndex) => false;

        public void SetInteger(string name, int value)
        {
            if (!Sync()) return;
            var root = m_Controller.Root;
            if (root == null || !root.Parameters.Contains(name)) { Debug.LogWarning("Parameter '" + name + "' does not exist."); return; }
            m_Ints[name] = value;
        }

        /// <summary>Called by the engine loop after Update and the coroutines.</summary>
        internal static void EngineUpdateAll(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var a in s_All.ToArray())
            {
                if (a.IsDestroyed) { s_All.Remove(a); continue; }
                if (a.Sync()) a.Advance(a.updateMode == AnimatorUpdateMode.UnscaledTime ? unscaledDeltaTime : deltaTime);
            }
        }

        void Advance(float dt)
        {
            var ls = m_Controller.Layers;
            for (int l = 0; l < ls.Count && isActiveAndEnabled; l++)
            {
                var r = R(l);
                if (r.state == null) continue;
                Transit(ls[l], r, false);
                var s = r.state;
                var c = Clip(s);
                float len = c ? c.length : 0f, d = dt * speed * s.speed;
                if (d > 0f)
                {
                    float t0 = r.time, t1 = t0 + (len > 0f ? d / len : 1f);
                    bool from0 = r.fresh;
                    int version = r.version;
                    r.time = t1; r.fresh = false;
                    if (c && !Fire(c, len, t0, t1, from0, r, version)) continue;
                }
                Transit(ls[l], r, true);
            }
        }

        // Parameter transitions (any state first) before the step; exit-time transitions after it.
        void Transit(RuntimeAnimatorController.Layer layer, Run r, bool exitTime)
        {
            foreach (var list in new[] { layer.anyState, r.state.transitions })
                foreach (var t in list)
                {
                    if ((t.exitTime >= 0f) != exitTime || t.exitTime >= 0f && r.time < t.exitTime) continue;
                    if (t.parameter != null && (!m_Ints.TryGetValue(t.parameter, out var v) ? 0 : v) != t.value) continue;
                    var to = layer.states.Find(x => x.name == t.to);
                    if (to == null || t.from == null && to == r.state) continue;
                    Enter(r, to, 0f);
                    return;
                }
        }

        // Sends the events whose time lies in (t0, t1] (or [t0, t1] on a state's first step), every loop for a
        // looping clip. False when a receiver changed this layer's state or switched the Animator off.
        bool Fire(AnimationClip c, float len, float t0, float t1, bool from0, Run r, int version)
        {
            int last = c.isLooping ? (int)Math.Floor(t1) : 0;
            for (int k = c.isLooping ? (int)Math.Floor(t0) : 0; k <= last; k++)
                foreach (var e in c.Events.ToArray())
                {
                    float p = k + (len > 0f ? Math.Min(e.time / len, 1f) : 0f);
                    if (p > t1 || p < t0 || p == t0 && !from0) continue;
                    Send(e);
                    if (r.version != version || !isActiveAndEnabled) return false;
                }
            return true;
        }

        // As Unity: the value passed follows the receiving method's parameter type.
        void Send(AnimationEvent e)
        {
            Type pt = null;
            foreach (var b in gameObject.GetComponents<MonoBehaviour>())
                for (var t = b.GetType(); t != null && pt == null; t = t.BaseType)
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var ps = m.GetParameters();
                        if (m.Name == e.functionName && ps.Length <= 1) { pt = ps.Length == 0 ? typeof(void) : ps[0].ParameterType; break; }
                    }
            if (pt == null) return;
            object v = pt == typeof(int) ? e.intParameter : pt == typeof(float) ? e.floatParameter : pt == typeof(string) ? e.stringParameter
                : pt == typeof(AnimationEvent) ? e : typeof(Object).IsAssignableFrom(pt) ? e.objectReferenceParameter : (object)null;
            gameObject.SendMessage(e.functionName, v, SendMessageOptions.DontRequireReceiver);
        }
    }
}
