/*
 * Base component for one kind of asset-bundle content, keyed by the eAssetData value set in the
 * inspector. AssetBundleLoader finds it by that id and runs initialize, load and setup in order;
 * each default body just waits one frame.
 */
namespace GarroRen
{
    using System.Collections;

    using UnityEngine;

    public class AssetBundleBase : MonoBehaviour
    {
        [SerializeField]
        [Header("アセットデータIDを設定")]
        protected AssetBundleManager.eAssetData _AssetDataId;

        /// <summary>
        /// 現在のAssetDataIDを取得する
        /// </summary>
        public AssetBundleManager.eAssetData GetAssetDataId { get { return _AssetDataId; } }

        public virtual IEnumerator AssetDataInstallLoad() { yield return null; }

        public virtual IEnumerator AssetDataInitialize() { yield return null; }

        public virtual IEnumerator AssetDataLoad(bool isLocal) { yield return null; }

        public virtual IEnumerator AssetDataSetup() { yield return null; }

    }

    public class AssetData
    {
    }
}
