/*
 * Downloads asset bundles over HTTP, stores them as files under the AssetBundle folder in
 * persistentDataPath, records their versions in user data, and drives per-kind loading through
 * AssetBundleBase components. A downloaded or locally read bundle is held briefly in
 * TempLoadAsset_, exposed through IsTempLoadAsset and unloaded after each step. InitLoadAll
 * handles the startup update list. AssetDataLoad guards each eAssetData kind with a loading flag
 * and calls LoadAsset, which runs the component's hooks in order. GetAssetBundlePath builds every
 * file path and rejects names that resolve outside the folder.
 */
namespace GarroRen
{
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;

    using Common;

    using UnityEngine;
    using UnityEngine.Networking;

    /// <summary>
    /// AssetBundleを読み込むクラス
    /// </summary>
    public class AssetBundleLoader : MonoBehaviour
    {
        /// <summary>
        /// NotCacheGetAsset uses this to look up the server record for a bundle name.
        /// </summary>
        [SerializeField]
        private AssetBundleVersion _AssetBundleVersion;
        // Assetバンドルをロードしたか
        private bool InitLoadFlg = false;
        // 生成直後に取得したアセットバンドルの格納
        private AssetBundle TempLoadAsset_;

        // シングルトンパターン
        private static AssetBundleLoader Instance_;

        // 読み込み中のアセットバンドル
        private Dictionary<AssetBundleManager.eAssetData, bool> NowLoadingAssetList_ = new Dictionary<AssetBundleManager.eAssetData, bool>();

        // 生成時に取得したアセットバンドルのプロパティ
        public AssetBundle IsTempLoadAsset
        {
            get
            {
                return this.TempLoadAsset_;
            }

            set
            {
                this.TempLoadAsset_ = value;
            }
        }

        // 生成直後に取得したアセットバンドルを解放する
        private void TempLoadAssetUnload()
        {
            // Unload(false) frees the bundle's data but keeps objects already loaded from it, so
            // assets taken out by the hooks stay usable.
            if (this.TempLoadAsset_ != null)
            {
                this.TempLoadAsset_.Unload(false);
                this.TempLoadAsset_ = null;
            }
        }

        /// <summary>
        /// アプリ起動時にUpdateを行うデータをまとめてダウンロードし、ついでにバージョン記録する
        /// </summary>
        public IEnumerator InitLoadAll(List<AssetBundleData> initLoadData)
        {
            // A repeated call only logs; it still downloads the whole list again.
            if(InitLoadFlg)
            {
                Debug.Log("!!! すでにInitLoadFlg=trueなのに再度InitLoad()が呼ばれています !!!");
            }

            // The folder must exist before NotCacheGetAssetWebRequest writes files into it.
            if( Directory.Exists(Application.persistentDataPath + "/AssetBundle" ) == false)
            {
                Debug.Log("フォルダない");
                System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/AssetBundle");
            }

            Debug.Log("~~~ AssetBundleLoader.InitLoad()開始 ~~~");

            Debug.Log(initLoadData.Count + "つのアセットバンドルをダウンロードします");

            foreach(AssetBundleData abd in initLoadData )
            {
                Debug.Log(abd._Name + "をダウンロード開始");
                // The download coroutine leaves its result in TempLoadAsset_, which is read right
                // after.
                yield return NotCacheGetAssetWebRequest(abd.GetURL());
                // A failed download leaves no bundle, so its version is not recorded.
                bool loaded = TempLoadAsset_ != null;
                // The bundle is released at once; from the startup download only the file on disk
                // is kept.
                TempLoadAssetUnload();
                // The version record is saved only after the file is written, so a download that
                // stops partway or fails is fetched again on the next start.
                if (loaded)
                {
                    yield return AssetBundleDataSave(abd);
                }
            }


            yield return null;


            // The flag is set even when some downloads failed; it only drives the warning above.
            InitLoadFlg = true;

            Debug.Log("~~~ AssetBundleLoader.InitLoad()終了 ~~~");
            yield break;
        }

        /// <summary>
        /// ステージ選択時に呼ばれる、アセットデータ読み込み関数
        /// </summary>
        public IEnumerator AssetDataLoad(AssetBundleManager.eAssetData adata, bool isLocal)
        {
            Debug.Log("~~~ AssetBundleLoader.AssetDataLoad()開始 ~~~");

            // The flag is true only while LoadAsset runs and is reset at its end, so a kind that
            // has finished loading can be loaded again.
            if( NowLoadingAssetList_.ContainsKey(adata) && NowLoadingAssetList_[adata]== true )
            {
                Debug.Log("~~~ このAssetBundleは読み込み中です or 読み込み済みです ~~~");
                yield break;
            }
            // The flag is set before the first yield, so a second call in the same frame is turned
            // away.
            NowLoadingAssetList_[adata] = true;

            yield return StartCoroutine(this.LoadAsset(adata, isLocal));

            Debug.Log("~~~ AssetBundleLoader.AssetDataLoad()終了 ~~~");
            yield break;
        }

        public IEnumerator AssetBundleDataSave( AssetBundleData abd )
        {
            // Adds or replaces the record keyed by _ID, then saves the whole user data.
            if (GameManager._Instance.GetUserDataManager.IsUserData._AssetBundleDataDic.ContainsKey(abd._ID) == false)
            {
                GameManager._Instance.GetUserDataManager.IsUserData._AssetBundleDataDic.Add(abd._ID, abd);
            }
            else
            {
                GameManager._Instance.GetUserDataManager.IsUserData._AssetBundleDataDic[abd._ID] = abd;
            }

            yield return GameManager._Instance.GetUserDataManager.SaveUd(GameManager._Instance.GetUserDataManager.IsUserData);

        }

        /// <summary>
        /// アセットバンドルが読み込み可能になるまで待つ
        /// </summary>
        private IEnumerator WaitCaching()
        {
            // The versioned cache used by GetAsset cannot be used until Caching.ready is true.
            while (!Caching.ready)
            {
                yield return null;
            }
        }

        public AssetBundleBase GetAssetBundleBase( AssetBundleManager.eAssetData adata)
        {
            AssetBundleBase TempAssetBundleBase = null;
            // The list comes from the storage wired into AssetBundleManager.Instance, not from
            // AssetBundleStorage.Instance, and the first component with a matching id wins.
            foreach (AssetBundleBase abb in AssetBundleManager.Instance.GetAssetBundleStorage.GetAssetBundleBaseList)
            {
                if (adata == abb.GetAssetDataId)
                {
                    TempAssetBundleBase = abb;
                    break;
                }
            }
            if (TempAssetBundleBase == null)
            {
                Debug.Log("!!! " + adata + " で呼び出せるオブジェクトが設定されていません !!!");
                return null;
            }

            return TempAssetBundleBase;
        }

        /// <summary>
        /// データの読み込み
        /// </summary>
        public IEnumerator LoadAsset(AssetBundleManager.eAssetData adata, bool isLocal)
        {
            AssetBundleBase TempAssetBundleBase = GetAssetBundleBase(adata);

            if (TempAssetBundleBase == null)
            {
                Debug.Log("!!! " + adata + " で呼び出せるオブジェクトが設定されていません !!!");
                // Clearing the flag on this path lets a later call try again.
                NowLoadingAssetList_[adata] = false;
                yield break;
            }

            Debug.Log("~~~ " + adata + "AssetBundle読み込み開始 ~~~");

            // Each hook finishes before the next one starts, and all three run as coroutines on
            // this loader.
            yield return StartCoroutine(TempAssetBundleBase.AssetDataInitialize());
            yield return StartCoroutine(TempAssetBundleBase.AssetDataLoad(isLocal));
            yield return StartCoroutine(TempAssetBundleBase.AssetDataSetup());
            // Any bundle a hook left in TempLoadAsset_ is released after setup, and objects
            // already loaded from it are kept.
            TempLoadAssetUnload();

            NowLoadingAssetList_[adata] = false;

            Debug.Log("~~~ " + adata + "AssetBundle読み込み終了 ~~~");
        }

        /// <summary>
        /// Uses Unity's versioned cache: the same url with the same ver is read from the cache, and
        /// a higher ver downloads again.
        /// </summary>
        public IEnumerator GetAsset(string url, int ver)
        {
            Debug.Log("開始");
            yield return StartCoroutine(this.WaitCaching());
            WWW www = null;

            www = WWW.LoadFromCacheOrDownload(url, ver);

            yield return www;

            Debug.Log(www);

            // On error TempLoadAsset_ keeps whatever it held before.
            if (www.error != null)
            {
                Debug.Log("エラー:" + url);
                www.Dispose();
                yield break;
            }

            this.TempLoadAsset_ = www.assetBundle;
            www.Dispose();

            Debug.Log(TempLoadAsset_);
        }

        /// <summary>
        /// Reads the bundle from its file if the file exists; otherwise it downloads from Url_ and
        /// saves the server version recorded for AssetBundleName_.
        /// </summary>
        public IEnumerator NotCacheGetAsset(string Url_,string AssetBundleName_)
        {
            //Assetの入れ物を作成
            TempLoadAsset_ = new AssetBundle();

            string path = GetAssetBundlePath(AssetBundleName_);
            if (path == null)
            {
                Debug.Log("エラー:" + AssetBundleName_);
                yield break;
            }

            //アセットバンドルが存在していなければ、ダウンロードを行う
            if (!File.Exists(path))
            {
                yield return StartCoroutine(NotCacheGetAssetWebRequest(Url_));
                // The record is found by bundle name in the server list that AssetBundleVersion
                // loaded.
                yield return AssetBundleDataSave(_AssetBundleVersion.DataListSearch(AssetBundleName_));
            }
            else
            {
                NotCacheGetAssetLocal(AssetBundleName_);
            }
        }

        private IEnumerator NotCacheGetAssetWebRequest(string Url_)
        {
            UnityWebRequest request = new UnityWebRequest(Url_);

            request.downloadHandler = new DownloadHandlerBuffer();

            yield return request.Send();

            // A network error or an HTTP error status loads nothing.
            if (request.isError || request.responseCode != 200)
            {
                Debug.Log("エラー:" + Url_);
                request.Dispose();
                yield break;
            }

            TempLoadAsset_ = AssetBundle.LoadFromMemory(request.downloadHandler.data);

            // The file is named after the loaded bundle's own name, not the URL, so
            // NotCacheGetAssetLocal finds it when given that name.
            string path = GetAssetBundlePath(TempLoadAsset_.name);
            if (path == null)
            {
                Debug.Log("エラー:" + TempLoadAsset_.name);
                request.Dispose();
                yield break;
            }

            File.WriteAllBytes(path, request.downloadHandler.data);
            request.Dispose();
        }

        private void NotCacheGetAssetLocal( string AssetBundleName_)
        {
            string path = GetAssetBundlePath(AssetBundleName_);
            if (path == null)
            {
                return;
            }

            byte[] data = File.ReadAllBytes(path);

            // An empty file loads nothing and leaves TempLoadAsset_ unchanged.
            if (data.Length != 0)
            {
                TempLoadAsset_ = AssetBundle.LoadFromMemory(data);
            }
        }

        // アセットバンドル保存フォルダ内のパスを取得する（フォルダ外を指す場合はnull）
        private static string GetAssetBundlePath(string assetBundleName)
        {
            if (string.IsNullOrEmpty(assetBundleName))
            {
                return null;
            }

            // Both paths go through GetFullPath, so "../x" resolves to the folder's parent and
            // fails the check, while "chara" resolves inside the folder and passes.
            string baseDir = Path.GetFullPath(Application.persistentDataPath + "/AssetBundle");
            string fullPath = Path.GetFullPath(Path.Combine(baseDir, assetBundleName));
            // A separator is added to the base so that a sibling such as AssetBundleOld does not
            // match as a prefix; Ordinal makes the comparison exact and independent of culture.
            if (!fullPath.StartsWith(baseDir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar, System.StringComparison.Ordinal))
            {
                return null;
            }

            return fullPath;
        }

        /// <summary>
        /// シングルトンのインスタンスを取得する
        /// </summary>
        public static AssetBundleLoader Instance
        {
            // Returns a loader already in the scene, or else adds one to a new GameObject; on a
            // new one the serialized fields start unset.
            get
            {
                // instanceがnullならば
                if (Instance_ == null)
                {
                    // LoadAssetBundleクラスのオブジェクトを探す
                    Instance_ = FindObjectOfType<AssetBundleLoader>();

                    // オブジェクトがなければ
                    if (Instance_ == null)
                    {
                        // もうしわけありませんけどLoadAssetBundleクラスのオブジェクトを作りますよ。
                        Instance_ = new GameObject("LoadAssetBundle").AddComponent<AssetBundleLoader>();
                    }
                }

                // _instacneを返す
                return Instance_;
            }
        }
    }
}
