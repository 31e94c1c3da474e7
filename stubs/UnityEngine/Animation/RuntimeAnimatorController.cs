// Stand-in for UnityEngine.RuntimeAnimatorController and AnimatorOverrideController (not the real ones): layers of named states with clips, simple int-parameter/exit-time transitions, clip overrides.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        internal class State { public string name; public AnimationClip clip; public float speed; public int layer, fullHash, shortHash; public List<Transition> transitions = new List<Transition>(); }
        internal class Transition { public State from; public string to, parameter; public int value; public float exitTime; }
        internal class Layer { public string name; public List<State> states = new List<State>(); public List<Transition> anyState = new List<Transition>(); }

        readonly List<Layer> layers = new List<Layer>();
        internal readonly HashSet<string> Parameters = new HashSet<string>();

        /// <summary>Host: blank clip for states the controller lacks. When set, playing an unknown state name makes
        /// that state on the fly with this clip; when null, Unity's behaviour (a warning, the current state stays).</summary>
        public AnimationClip DefaultClip;

        public RuntimeAnimatorController() { }

        /// <summary>The controller that owns the layers (an override controller's base).</summary>
        internal virtual RuntimeAnimatorController Root => this;
        internal List<Layer> Layers => Root != null ? Root.layers : new List<Layer>();
        internal virtual AnimationClip Resolve(AnimationClip clip) => clip;

        /// <summary>Host: adds a state; the first state of a layer is its default state. Layer 0 is "Base Layer", others "Layer N".</summary>
        public void AddState(string name, AnimationClip clip, int layer = 0, float speed = 1f) => Add(name, clip, layer, speed);

        internal State Add(string name, AnimationClip clip, int layer, float speed = 1f)
        {
            var ls = Root.layers;
            while (ls.Count <= layer) ls.Add(new Layer { name = ls.Count == 0 ? "Base Layer" : "Layer " + ls.Count });
            var s = new State { name = name, clip = clip, speed = speed, layer = layer,
                fullHash = Animator.StringToHash(ls[layer].name + "." + name), shortHash = Animator.StringToHash(name) };
            ls[layer].states.Add(s);
            return s;
        }

        /// <summary>Host: a transition, taken at once (no blending) when its conditions hold: the int parameter equals
        /// value (if parameter is given) and the state's normalizedTime reached exitTime (if exitTime >= 0).
        /// from == null means Any State (never to itself). Add the states first.</summary>
        public void AddTransition(string from, string to, string parameter = null, int value = 0, float exitTime = -1f, int layer = 0)
        {
            var l = Root.layers[layer];
            var t = new Transition { from = l.states.Find(s => s.name == from), to = to, parameter = parameter, value = value, exitTime = exitTime };
            if (from != null && t.from == null) throw new System.ArgumentException("No state " + from);
            (from == null ? l.anyState : t.from.transitions).Add(t);
            if (parameter != null) Parameters.Add(parameter);
        }
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();

        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        internal override RuntimeAnimatorController Root => runtimeAnimatorController != null ? runtimeAnimatorController.Root : null;

        // This controller's override wins; else the base's (the base may itself be an override controller).
        internal override AnimationClip Resolve(AnimationClip clip)
        {
            if (clip == null) return null;
            return overrides.TryGetValue(clip.name, out var o) ? o : runtimeAnimatorController != null ? runtimeAnimatorController.Resolve(clip) : clip;
        }

        /// <summary>By the original clip's name: get gives the clip in effect, set replaces it (null restores the original).</summary>
        public AnimationClip this[string name]
        {
            get
            {
                foreach (var l in Layers) foreach (var s in l.states) if (s.clip != null && s.clip.name == name) return Resolve(s.clip);
                return null;
            }
            set { if (value == null) overrides.Remove(name); else overrides[name] = value; }
        }
    }
}
