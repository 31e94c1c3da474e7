// Stand-in for Unity's Input, Touch and TouchPhase (not the real UnityEngine.Input): touches and a mirrored mouse, fed by the host.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
        public int tapCount;
    }

    public static class Input
    {
        static readonly List<Touch> current = new List<Touch>();
        // Host events not yet seen by the game: kind 0 = begin, 1 = move, 2 = end.
        static readonly Queue<(int finger, int kind, Vector2 pos)> pending = new Queue<(int, int, Vector2)>();
        static Vector3 mouse;

        public static int touchCount => current.Count;
        public static Touch GetTouch(int index) => current[index];
        public static Touch[] touches => current.ToArray();
        public static bool touchSupported => true;
        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition => mouse;
        public static bool GetMouseButton(int button) => button == 0 && Finger0(out var t) && t.phase != TouchPhase.Ended;
        public static bool GetMouseButtonDown(int button) => button == 0 && Finger0(out var t) && t.phase == TouchPhase.Began;
        public static bool GetMouseButtonUp(int button) => button == 0 && Finger0(out var t) && t.phase == TouchPhase.Ended;

        static bool Finger0(out Touch t)
        {
            int i = current.FindIndex(x => x.fingerId == 0);
            t = i >= 0 ? current[i] : default;
            return i >= 0;
        }

        // Host side: screen pixels, origin bottom-left. Seen by the game from the next frame on.
        internal static void HostTouchBegin(Vector2 screenPos, int finger = 0) => pending.Enqueue((finger, 0, screenPos));
        internal static void HostTouchMove(Vector2 screenPos, int finger = 0) => pending.Enqueue((finger, 1, screenPos));
        internal static void HostTouchEnd(int finger = 0) => pending.Enqueue((finger, 2, default));
        internal static void EngineReset() { current.Clear(); pending.Clear(); mouse = default; }

        // Start of each frame: ended touches go, the rest turn Stationary, then the host's events apply
        // in order; an event for a touch that began or ended this frame waits for the next frame.
        internal static void EngineBeginFrame()
        {
            current.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < current.Count; i++)
            {
                var t = current[i]; t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; current[i] = t;
            }
            while (pending.Count > 0)
            {
                var (f, kind, pos) = pending.Peek();
                int i = current.FindIndex(x => x.fingerId == f);
                if (i >= 0 && (current[i].phase == TouchPhase.Began || current[i].phase == TouchPhase.Ended)) break;
                pending.Dequeue();
                if (i < 0)
                {
                    if (kind == 0) current.Add(new Touch { fingerId = f, position = pos, phase = TouchPhase.Began, tapCount = 1 });
                    continue;
                }
                var t = current[i];
                if (kind == 2) t.phase = TouchPhase.Ended;
                else if (pos.x != t.position.x || pos.y != t.position.y)
                {
                    t.deltaPosition = new Vector2(t.deltaPosition.x + pos.x - t.position.x, t.deltaPosition.y + pos.y - t.position.y);
                    t.position = pos; t.phase = TouchPhase.Moved;
                }
                current[i] = t;
            }
            if (Finger0(out var t0)) mouse = new Vector3(t0.position.x, t0.position.y, 0f);
        }
    }
}
