// Stand-in for Unity's Application, SystemInfo, NetworkReachability and Caching (not the real engine): settings the host and tests set.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        static string s_PersistentDataPath;

        /// <summary>Host and tests set it (the folder is made); default a new temp folder for the process.</summary>
        public static string persistentDataPath
        {
            get { return s_PersistentDataPath ??= Make(Directory.CreateTempSubdirectory("unity-standin-").FullName); }
            internal set { s_PersistentDataPath = Make(value); }
        }
        static string Make(string dir) { Directory.CreateDirectory(dir); return dir.Replace('\\', '/').TrimEnd('/'); }

        public static string version { get; internal set; } = "1.0.0";
        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>Every URL given to OpenURL (the device's browser is not rebuilt).</summary>
        internal static readonly List<string> OpenedUrls = new List<string>();

        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Debug.Log("OpenURL: " + url);
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get; internal set; } = "Android Phone";
    }

    /// <summary>Unity's download cache of WWW.LoadFromCacheOrDownload: a folder under persistentDataPath.</summary>
    public static class Caching
    {
        internal static string Folder { get { return Path.Combine(Application.persistentDataPath, "UnityCache"); } }
        public static bool ready { get { return true; } }
        public static bool CleanCache()
        {
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
            return true;
        }
    }
}
