// Stand-in for UnityEngine.Time and Debug (not the real engine): a fixed-step clock and a log sink.
using System;

namespace UnityEngine
{
    public static class Time
    {
        static float s_DeltaTime, s_UnscaledDeltaTime, s_Time, s_UnscaledTime, s_LevelLoadTime;
        static bool s_InFixed;
        static int s_FrameCount;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_DeltaTime; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        /// <summary>
        /// This returns the raw scaled delta of the frame, with no smoothing, whereas Unity's
        /// smoothDeltaTime is a smoothed value.
        /// </summary>
        public static float smoothDeltaTime { get { return s_DeltaTime; } }
        public static float time { get { return s_Time; } }
        public static float unscaledTime { get { return s_UnscaledTime; } }
        /// <summary>
        /// This advances only by the frame deltas given to BeginFrame, not by wall-clock time as in
        /// Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return s_UnscaledTime; } }
        public static float timeSinceLevelLoad { get { return s_Time - s_LevelLoadTime; } }
        public static float fixedTime { get { return s_Time; } }
        public static int frameCount { get { return s_FrameCount; } }

        /// <summary>
        /// The dt is used as given and is never capped at maximumDeltaTime, unlike Unity, which
        /// clamps deltaTime to that limit.
        /// </summary>
        internal static void BeginFrame(float dt)
        {
            s_UnscaledDeltaTime = dt;
            s_DeltaTime = dt * timeScale;
            s_Time += s_DeltaTime;
            s_UnscaledTime += dt;
            s_FrameCount++;
        }
        internal static void InFixed(bool on) { s_InFixed = on; }
        internal static void LevelLoaded() { s_LevelLoadTime = s_Time; }
        internal static void Reset()
        {
            s_DeltaTime = s_UnscaledDeltaTime = s_Time = s_UnscaledTime = s_LevelLoadTime = 0f;
            s_FrameCount = 0; s_InFixed = false; timeScale = 1f; fixedDeltaTime = 0.02f;
        }
    }

    public static class Debug
    {
        /// <summary>Where log lines go (the host prints them; tests may collect them).</summary>
        internal static Action<string> Sink = Console.WriteLine;

        public static bool isDebugBuild { get { return true; } }
        public static void Log(object message) { Sink?.Invoke(message?.ToString() ?? "Null"); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Log("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Log("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception exception) { Log("Exception: " + exception); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f) { }
    }
}
