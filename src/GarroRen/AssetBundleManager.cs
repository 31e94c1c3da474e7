/*
 * Coordinates the startup asset-bundle update and the deletion of local bundles. initialize loads
 * the server list through AssetBundleVersion, asks it which bundles are missing or older in user
 * data, and passes that list to AssetBundleLoader.InitLoadAll. The loader, storage and version
 * components are set in the inspector and exposed through read-only properties.
 */
namespace GarroRen
{
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;


    using Common;

    using UnityEngine;

    public class AssetBundleManager : MonoBehaviour
    {
        // AssetBundleLoaderをアタッチする
        [SerializeField]
        private AssetBundleLoader _AssetBundleLoader;
        [SerializeField]
        private AssetBundleStorage _AssetBundleStorage;
        [SerializeField]
        private AssetBundleVersion _AssetBundleVersion;

        // 読み込んだアセットバンドルデータを保管するフォルダ名
        public const string cASSETBUNDLE_FOLDER_NAME = "AssetBundle";

        // 初回起動から全てのアセットバンドル読み込みまで終了したらtrueで終了
        private bool InitEnd = false;

        // シングルトンパターン
        private static AssetBundleManager Instance_;

        /// <summary>
        /// アセットバンドルから呼び出すアセットの種類
        /// </summary>
        public enum eAssetData
        {
            /// <summary>
            /// Each value is the id an AssetBundleBase component declares, and AssetBundleLoader
            /// matches on it.
            /// </summary>
            NONE = -1,

            CHARACTER = 0,

            // テストアセット
            TEST_ADSIMAGE = 999,
        }

        /// <summary>
        /// アセットのプロパティ化
        /// </summary>
        public AssetBundleLoader GetAssetBundleLoader
        {
            get { return _AssetBundleLoader; }
        }
        public AssetBundleStorage GetAssetBundleStorage
        {
            get { return _AssetBundleStorage; }
        }
        public AssetBundleVersion GetAssetBundleVersion
        {
            get { return _AssetBundleVersion; }
        }

        /// <summary>
        /// 起動時に呼ばれる、ファイル読み込み用コード
        /// </summary>
        public IEnumerator initialize()
        {
            // The server list must be loaded before AllDataCheck can compare it with the local
            // records.
            yield return _AssetBundleVersion.LoadAssetBundleData();

            // If the CSV download failed, the server list is empty, so this returns an empty
            // update list and nothing is downloaded.
            List<AssetBundleData> updateBundleList = _AssetBundleVersion.AllDataCheck();

            yield return _AssetBundleLoader.InitLoadAll(updateBundleList);

            InitEnd = true;
        }

        /// <summary>
        /// アセットバンドルローカルファイルの削除
        /// </summary>
        public void AssetBundleLocalAllClear()
        {
            // Only files directly in the folder are removed; subfolders are left in place.
            if (Directory.Exists(Application.persistentDataPath + "/" + cASSETBUNDLE_FOLDER_NAME) == false)
            {
                return;
            }
            string[] files = Directory.GetFiles(Application.persistentDataPath + "/" + cASSETBUNDLE_FOLDER_NAME);
            foreach (string file in files)
            {
                // Clearing the attributes first lets read-only files be deleted.
                File.SetAttributes(file, FileAttributes.Normal);
                File.Delete(file);
            }
            // The version records are emptied too, so the next AllDataCheck lists every server
            // bundle for download again.
            GameManager._Instance.GetUserDataManager.IsUserData._AssetBundleDataDic = new Dictionary<int, AssetBundleData>();
            // The save runs as a coroutine on this component and is not awaited; this method
            // returns before the save ends.
            StartCoroutine(GameManager._Instance.GetUserDataManager.SaveUd(GameManager._Instance.GetUserDataManager.IsUserData));
            Debug.Log("全てのアセットバンドルを削除しました");
        }

        /// <summary>
        /// アセットバンドル単体の削除
        /// </summary>
        public void AssetBundleClear(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }
            string baseDir = Path.GetFullPath(Application.persistentDataPath + "/" + cASSETBUNDLE_FOLDER_NAME);
            // A name that resolves outside the folder is ignored, by the same check the loader's
            // path helper uses. The bundle's version record is kept, so startup does not download
            // it again.
            string path = Path.GetFullPath(Path.Combine(baseDir, fileName));
            if (!path.StartsWith(baseDir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar, System.StringComparison.Ordinal))
            {
                return;
            }
            if (File.Exists(path))
            {
                File.SetAttributes(path, FileAttributes.Normal);
                File.Delete(path);
            }
        }

        /// <summary>
        /// Finds a manager already in the scene or creates one on a new GameObject named
        /// LoadAssetBundle; on a new one the serialized references start unset.
        /// </summary>
        public static AssetBundleManager Instance
        {
            get
            {
                // instanceがnullならば
                if (Instance_ == null)
                {
                    // AssetBundleManagerクラスのオブジェクトを探す
                    Instance_ = FindObjectOfType<AssetBundleManager>();

                    // オブジェクトがなければ
                    if (Instance_ == null)
                    {
                        // もうしわけありませんけどAssetBundleManagerクラスのオブジェクトを作りますよ。
                        Instance_ = new GameObject("LoadAssetBundle").AddComponent<AssetBundleManager>();
                    }
                }

                // _instacneを返す
                return Instance_;
            }
        }

    }
}
