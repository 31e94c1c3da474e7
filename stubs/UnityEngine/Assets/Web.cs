// Stand-in for Unity's WWW, UnityWebRequest, DownloadHandler, AssetBundle and the asset/ad servers (not the real engine): files in a folder answer the URLs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    /// <summary>The servers the game downloads from: each host name is a subfolder of Root, each URL path a file in it.
    /// Any other host, any URL while Application.internetReachability is NotReachable, fails as offline.</summary>
    internal static class WebServers
    {
        internal static string Root = Path.Combine(AppContext.BaseDirectory, "servers");
        internal const string Offline = "Cannot resolve destination host";

        /// <summary>The body (null on a network error) with the HTTP status (0 on a network error) and Unity's error text.</summary>
        internal static byte[] Fetch(string url, out long code, out string error)
        {
            code = 0; error = Offline;
            if (Application.internetReachability == NetworkReachability.NotReachable
                || !Uri.TryCreate(url, UriKind.Absolute, out var uri) || uri.Scheme != "http" && uri.Scheme != "https") return null;
            string host = Path.GetFullPath(Path.Combine(Root, uri.Host.ToLowerInvariant()));
            if (!Directory.Exists(host)) return null;
            string file = Path.GetFullPath(Path.Combine(host, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/')));
            if (!file.StartsWith(host + Path.DirectorySeparatorChar, StringComparison.Ordinal) || !File.Exists(file))
            {
                code = 404; error = "404 Not Found";
                return new byte[0];
            }
            code = 200; error = null;
            return File.ReadAllBytes(file);
        }
    }

    /// <summary>Done one frame after it is made.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly int m_DoneFrame;
        int m_CacheVersion = -1;
        bool m_Finished, m_BundleTaken;
        byte[] m_Data;
        string m_Error;
        AssetBundle m_Bundle;

        public WWW(string url) { this.url = url; m_DoneFrame = Time.frameCount + 1; }

        /// <summary>Unity's cache by version: a cached version is served without the server; else it is downloaded and kept.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url) { m_CacheVersion = version }; }

        public string url { get; }
        public bool isDone { get { if (Time.frameCount < m_DoneFrame) return false; Finish(); return true; } }
        public override bool keepWaiting { get { return !isDone; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get { return isDone ? m_Error : null; } }
        public byte[] bytes { get { return isDone && m_Data != null ? m_Data : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public Texture2D texture { get { return Texture2D.FromImage(bytes); } }
        public Texture2D textureNonReadable { get { return texture; } }

        public AssetBundle assetBundle
        {
            get
            {
                if (!m_BundleTaken && isDone && m_Error == null) { m_BundleTaken = true; m_Bundle = AssetBundle.LoadFromMemory(m_Data); }
                return m_Bundle;
            }
        }

        public void Dispose() { }

        void Finish()
        {
            if (m_Finished) return;
            m_Finished = true;
            if (m_CacheVersion < 0) { m_Data = WebServers.Fetch(url, out _, out m_Error); return; }
            string dir = Path.Combine(Caching.Folder, Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(url))));
            string file = Path.Combine(dir, m_CacheVersion.ToString());
            if (File.Exists(file)) { m_Data = File.ReadAllBytes(file); return; }
            m_Data = WebServers.Fetch(url, out _, out m_Error);
            if (m_Error != null) return;
            if (!AssetBundle.IsBundle(m_Data)) { m_Error = "Failed to decompress data for the AssetBundle '" + url + "'."; return; }
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(file, m_Data);
        }
    }

    /// <summary>A bundle file is text: the line "UNITYFS-STANDIN", the bundle's name, then one line
    /// "assetName width height" per texture asset.</summary>
    public class AssetBundle : Object
    {
        const string Header = "UNITYFS-STANDIN";
        static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
        [NonSerialized] readonly Dictionary<string, Vector2> m_Assets = new Dictionary<string, Vector2>(StringComparer.OrdinalIgnoreCase);
        [NonSerialized] readonly Dictionary<string, Object> m_Made = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>As Unity's, a bundle made with `new` has nothing loaded behind it and equals null.</summary>
        public AssetBundle() { m_NoNative = true; }

        internal static bool IsBundle(byte[] data) { return data != null && Encoding.UTF8.GetString(data).StartsWith(Header + "\n", StringComparison.Ordinal); }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            if (!IsBundle(binary)) { Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'."); return null; }
            var lines = Encoding.UTF8.GetString(binary).Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
            if (s_Loaded.Any(b => b.name == lines[1]))
            {
                Debug.LogError("The AssetBundle 'Memory' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            var bundle = new AssetBundle { name = lines[1], m_NoNative = false };
            foreach (var l in lines.Skip(2))
            {
                var p = l.Split(' ');
                bundle.m_Assets[p[0]] = new Vector2(int.Parse(p[1]), int.Parse(p[2]));
            }
            s_Loaded.Add(bundle);
            return bundle;
        }

        /// <summary>The same asset object for each load of a name: a blank Texture2D of the asset's size.</summary>
        public Object LoadAsset(string name)
        {
            if (m_Made.TryGetValue(name, out var made)) return made;
            if (!m_Assets.TryGetValue(name, out var size)) return null;
            return m_Made[name] = new Texture2D((int)size.x, (int)size.y) { name = name };
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (var o in m_Made.Values) DestroyImmediate(o);
            m_Made.Clear(); m_Assets.Clear();
            s_Loaded.Remove(this);
            m_Destroyed = !m_NoNative;
        }

        /// <summary>Engine.Reset should call this, so a bundle left loaded by one run does not block the next.</summary>
        public static void UnloadAllAssetBundles(bool unloadAllObjects) { foreach (var b in s_Loaded.ToArray()) b.Unload(unloadAllObjects); }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        int m_DoneFrame = -1;
        bool m_Finished;
        DownloadHandler m_Handler;
        string m_Error;
        long m_Code;

        public UnityWebRequest(string url) { this.url = url; }

        public string url { get; set; }
        public DownloadHandler downloadHandler { get { return m_Handler; } set { m_Handler = value; if (value != null) value.m_Request = this; } }

        /// <summary>The answer comes one frame later.</summary>
        public UnityWebRequestAsyncOperation Send()
        {
            if (m_DoneFrame < 0) m_DoneFrame = Time.frameCount + 1;
            return new UnityWebRequestAsyncOperation(this);
        }

        public bool isDone
        {
            get
            {
                if (m_DoneFrame < 0 || Time.frameCount < m_DoneFrame) return false;
                if (!m_Finished)
                {
                    m_Finished = true;
                    var data = WebServers.Fetch(url, out m_Code, out m_Error);
                    if (m_Code == 404) m_Error = null; // Unity reports an HTTP status through responseCode only
                    if (m_Handler != null) m_Handler.m_Data = data;
                }
                return true;
            }
        }
        public bool isError { get { return error != null; } }
        public string error { get { return isDone ? m_Error : null; } }
        public long responseCode { get { return isDone ? m_Code : 0; } }

        /// <summary>Releases the downloaded data.</summary>
        public void Dispose() { if (m_Handler != null) m_Handler.m_Data = null; }
    }

    /// <summary>The engine's coroutine wait sees the base AsyncOperation done (it still waits one frame, which is when
    /// the request answers); code that polls this type sees the request's own isDone.</summary>
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; m_IsDone = true; }
        public UnityWebRequest webRequest { get; }
        public new bool isDone { get { return webRequest.isDone; } }
    }

    public class DownloadHandler
    {
        internal UnityWebRequest m_Request;
        internal byte[] m_Data;
        public byte[] data { get { return m_Request != null && m_Request.isDone ? m_Data : null; } }
        public string text { get { var d = data; return d == null ? null : Encoding.UTF8.GetString(d); } }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }
}
