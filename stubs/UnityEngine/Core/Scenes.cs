// Stand-in for UnityEngine.SceneManagement (not the real engine): scenes are builders the host registers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        readonly int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        public int buildIndex { get { return m_Handle; } }
        public string name { get { return SceneManager.NameOf(m_Handle); } }
        public bool isLoaded { get { return m_Handle == SceneManager.BuildingHandle; } }
        public bool IsValid() { return m_Handle >= 0; }
    }

    public static class SceneManager
    {
        internal const int DontDestroyOnLoadHandle = -1;
        static readonly Dictionary<int, KeyValuePair<string, Action>> s_Builders = new Dictionary<int, KeyValuePair<string, Action>>();
        static int s_Active, s_Pending = -1;
        static AsyncOperation s_PendingOp;

        /// <summary>The scene that new objects belong to.</summary>
        internal static int BuildingHandle { get { return s_Active; } }

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Host: the builder that makes scene `index` (its objects, as a Unity scene file holds them).</summary>
        internal static void Register(int index, string name, Action build) { s_Builders[index] = new KeyValuePair<string, Action>(name, build); }

        internal static string NameOf(int index) { return s_Builders.TryGetValue(index, out var b) ? b.Key : ""; }
        internal static void Reset() { s_Active = 0; s_Pending = -1; s_PendingOp = null; }

        public static int sceneCountInBuildSettings { get { return s_Builders.Count; } }
        public static Scene GetActiveScene() { return new Scene(s_Active); }

        public static void LoadScene(int sceneBuildIndex) { LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadSceneAsync(sceneBuildIndex, mode); }
        public static void LoadScene(string sceneName) { LoadScene(IndexOf(sceneName)); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadScene(IndexOf(sceneName), mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(IndexOf(sceneName), LoadSceneMode.Single); }
        /// <summary>
        /// The mode argument is ignored: every load destroys the old scene's root objects and
        /// raises sceneLoaded with Single. Unity, by contrast, keeps the scenes already loaded when
        /// the mode is Additive.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!s_Builders.ContainsKey(sceneBuildIndex))
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            // As in Unity, the scene changes at the start of the next frame.
            s_Pending = sceneBuildIndex;
            return s_PendingOp = new AsyncOperation();
        }

        static int IndexOf(string name)
        {
            foreach (var p in s_Builders) if (p.Value.Key == name) return p.Key;
            return -1;
        }

        /// <summary>Unloads what is not kept across loads, then builds the pending scene.</summary>
        internal static void LoadPending()
        {
            if (s_Pending < 0) return;
            int index = s_Pending;
            s_Pending = -1;
            foreach (var go in Engine.LiveGameObjects().ToArray())
                if (go.transform.parent == null && go.m_Scene != DontDestroyOnLoadHandle) Engine.DestroyNow(go);
            s_Active = index;
            Engine.BuildScene(s_Builders[index].Value);
            Time.LevelLoaded();
            if (s_PendingOp != null) s_PendingOp.m_IsDone = true;
            sceneLoaded?.Invoke(new Scene(index), LoadSceneMode.Single);
        }
    }
}
