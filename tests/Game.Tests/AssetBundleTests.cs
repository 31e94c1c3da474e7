/*
 * Runs game startups through HostSession and checks four things: how asset bundles listed in
 * AssetBundleList.csv are fetched into the save directory and versioned in the user data, how they
 * load as sprites, how the ad area falls back and recovers, and how a cache clear empties them.
 * The constructor copies the whole WebServers.Root tree into a fresh temp directory and points
 * Root at it, so a test can rewrite the list without touching shared files. Dispose restores Root
 * and network reachability.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Common;
using GarroRen;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Asset bundles at start and the ad area's banners, against the servers' stand-ins.</summary>
    [Collection("Engine")]
    public class AssetBundleTests : IDisposable
    {
        /// <summary>
        /// xUnit builds one instance per test, so each test gets its own fresh copy of the server
        /// tree.
        /// </summary>
        readonly string servers = Dirs.Temp();
        /// <summary>
        /// Read before the constructor swaps Root, so Dispose can restore the value other test
        /// classes rely on.
        /// </summary>
        readonly string defaultRoot = WebServers.Root;

        public AssetBundleTests()
        {
            foreach (var f in Directory.GetFiles(defaultRoot, "*", SearchOption.AllDirectories))
            {
                // Keeps relative paths: Root/assets.example/AssetBundleList.csv lands at
                // servers/assets.example/AssetBundleList.csv, the exact file the tests rewrite.
                var to = Path.Combine(servers, Path.GetRelativePath(defaultRoot, f));
                // File.Copy creates no folders, so each target directory is made first;
                // CreateDirectory does nothing when the directory exists.
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(f, to);
            }
            WebServers.Root = servers;
        }

        public void Dispose()
        {
            // Both values are static, so a change made by one test would carry into later tests in
            // the Engine collection; the ad test turns reachability off.
            WebServers.Root = defaultRoot;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        static HostSession Start(string dir)
        {
            // Reusing the same dir across calls is how the tests restart with the saved data of an
            // earlier session.
            var s = new HostSession(10, dir);
            // Fails the test if GameManager never reports init finished within WaitUntil's limit.
            Assert.True(s.WaitUntil(() => GameManager._Instance.GetInitEnd));
            return s;
        }

        /// <summary>
        /// Counts exact matches of one fixed log line that names testads; 0 after a restart means
        /// the saved bundle was reused.
        /// </summary>
        static int Downloads(HostSession s) { return s.Log.Count(l => l == "testadsをダウンロード開始"); }

        [Fact]
        public void StartDownloadsMissingOrNewerBundlesOnly()
        {
            var dir = Dirs.Temp();
            var s = Start(dir);
            Assert.Equal(1, Downloads(s));
            Assert.True(File.Exists(Path.Combine(dir, "AssetBundle", "testads")));
            Assert.Equal(1, GameManager._Instance.GetUserDataManager.IsUserData._AssetBundleDataDic[1]._Version);
            Assert.Equal(0, Downloads(Start(dir)));
            var list = Path.Combine(servers, "assets.example", "AssetBundleList.csv");
            // Raising the testads row from version 1 to 2 makes the saved copy older than the
            // list, so the next start fetches it once and records version 2.
            File.WriteAllText(list, File.ReadAllText(list).Replace(",testads,1,", ",testads,2,"));
            Assert.Equal(1, Downloads(Start(dir)));
            Assert.Equal(2, GameManager._Instance.GetUserDataManager.IsUserData._AssetBundleDataDic[1]._Version);
        }

        [Fact]
        public void StartSkipsABundleThatFailsToDownloadAndTriesItAgainNextTime()
        {
            var dir = Dirs.Temp();
            var list = Path.Combine(servers, "assets.example", "AssetBundleList.csv");
            var rows = File.ReadAllLines(list);
            // Keeps the header row first, then inserts a key-0 row whose files are absent from the
            // server copy, ahead of the original rows.
            File.WriteAllLines(list, rows.Take(1).Append("0,missing,1,https://assets.example/Android/missing,https://assets.example/iOS/missing").Concat(rows.Skip(1)));
            var s = Start(dir);
            Assert.DoesNotContain(s.Log, l => l.StartsWith("Exception"));
            // The failed key 0 leaves no record, so the same dir tries it again on the next start,
            // while testads still arrives.
            Assert.Equal(new[] { 1 }, GameManager._Instance.GetUserDataManager.IsUserData._AssetBundleDataDic.Keys);
            Assert.True(File.Exists(Path.Combine(dir, "AssetBundle", "testads")));
            Assert.Contains("missingをダウンロード開始", Start(dir).Log);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AssetDataLoadGivesTheSpriteFromTheBundle(bool isLocal)
        {
            var s = Start(Dirs.Temp());
            var done = false;
            // Running on GameManager makes the coroutine advance with the session's frames; done
            // flips only after AssetDataLoad's enumerator ends.
            GameManager._Instance.StartCoroutine(Load(isLocal, () => done = true));
            Assert.True(s.WaitUntil(() => done));
            var sprite = UnityEngine.Object.FindObjectOfType<TestAdsAssetBundle>().TestLoadSprite_;
            Assert.Equal("Ads_Test_01", sprite.texture.name);
            Assert.Equal(1024f, sprite.rect.width);
        }

        static IEnumerator Load(bool isLocal, Action done)
        {
            yield return AssetBundleLoader.Instance.AssetDataLoad(AssetBundleManager.eAssetData.TEST_ADSIMAGE, isLocal);
            done();
        }

        [Fact]
        public void AdAreaShowsBannersOrTheErrorImagesAndRetries()
        {
            // The ad area must show its error texture offline; reachability goes back on before
            // SubMenu is opened, and the banner (1080 wide) and button image (240 wide) must then
            // be loaded.
            Application.internetReachability = NetworkReachability.NotReachable;
            var s = Start(Dirs.Temp());
            s.Wait(2f);
            var banner = (RawImage)HostSession.Find("AdRawImage").GetComponent<RawImage>();
            Assert.Equal("ErrorBanner", banner.texture.name);
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            s.Click("CloseButton");
            s.Click("SubMenu");
            s.Wait(2f);
            Assert.Equal(1080, banner.texture.width);
            Assert.Equal(240, HostSession.Find("AdButtonRawImage").GetComponent<RawImage>().texture.width);
            s.Click("AdButtonRawImage");
            Assert.Contains("OpenURL: https://www.sword-museum.example/?ref=app_minigame", s.Log);
        }

        [Fact]
        public void CacheClearRemovesBundlesSoTheNextStartDownloadsAgain()
        {
            var dir = Dirs.Temp();
            var s = Start(dir);
            s.Wait(2f);
            s.Click("CloseButton");
            // Must empty both the bundle folder and the bundle records, so the next start on the
            // same dir downloads testads once more.
            s.Click("CashClearButton");
            s.Wait(1f);
            Assert.Empty(Directory.GetFiles(Path.Combine(dir, "AssetBundle")));
            Assert.Empty(GameManager._Instance.GetUserDataManager.IsUserData._AssetBundleDataDic);
            Assert.Equal(1, Downloads(Start(dir)));
        }
    }
}
