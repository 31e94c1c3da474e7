/*
 * Holds the inspector list of AssetBundleBase components and looks one up by eAssetData id,
 * returning the first match, or null with a log. Awake keeps one instance that survives scene
 * loads.
 */
namespace GarroRen
{
    using System.Collections.Generic;

    using UnityEngine;

    public class AssetBundleStorage : MonoBehaviour
    {
        [SerializeField]
        private List<AssetBundleBase> _AssetBundleBaseList = new List<AssetBundleBase>();

        /// <summary>
        /// リストのプロパティ化
        /// </summary>
        public List<AssetBundleBase> GetAssetBundleBaseList { get { return _AssetBundleBaseList; } }

        /// <summary>
        /// AssetBundleBaseを取得
        /// </summary>
        public AssetBundleBase GetAssetBundle(AssetBundleManager.eAssetData adata)
        {
            AssetBundleBase Asset = null;
            foreach (AssetBundleBase abb in _AssetBundleBaseList)
            {
                if (adata == abb.GetAssetDataId)
                {
                    Asset = abb;
                    return Asset;
                }
            }

            Debug.Log("!!! " + adata + " に該当するAssetBundleBaseが見つかりませんでした !!!");
            return Asset;
        }

        /// <summary>
        /// インスタンス化
        /// </summary>
        public static AssetBundleStorage Instance { get; private set; }

        /// <summary>
        /// 無駄にインスタンスが生存しないように
        /// </summary>
        private void Awake()
        {
            // A duplicate is destroyed along with its GameObject, so its own list is never used
            // and Instance keeps pointing at the first.
            if (Instance != null) Destroy(gameObject);
            else
            {
                Instance = this;

                DontDestroyOnLoad(gameObject);
            }
        }
    }
}
