// Stand-in for UnityEngine.AnimationClip and AnimationEvent (not the real Unity ones): a clip's length, loop flag and timed events, made by the host.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A message sent by name to the Animator's GameObject when the clip reaches <see cref="time"/> (seconds).
    /// The receiving method's parameter type picks the value: int, float, string, an Object, the event itself, or none.</summary>
    public class AnimationEvent
    {
        public float time;
        public string functionName = "";
        public string stringParameter = "";
        public int intParameter;
        public float floatParameter;
        public Object objectReferenceParameter;
    }

    public class AnimationClip : Object
    {
        /// <summary>Seconds (settable here so the host can make clips).</summary>
        public float length { get; set; }
        public bool isLooping { get; set; }
        internal readonly List<AnimationEvent> Events = new List<AnimationEvent>();

        public AnimationClip() { }

        /// <summary>Adds an event, keeping the events sorted by time as Unity does.</summary>
        public void AddEvent(AnimationEvent evt) => Events.Insert(Events.FindLastIndex(e => e.time <= evt.time) + 1, evt);
    }
}
