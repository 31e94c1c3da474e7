namespace SelraRia
{
    using System.Collections;
    using System.Collections.Generic;

    using UnityEngine;

    /// <summary>
    /// Manager of one scene and its contents. It registers itself with ContentsManager in Start
    /// (ContentsManager waits for that), and ContentChange shows the requested content.
    /// </summary>
    public class SceneContentBase : MonoBehaviour
    {
        /// <summary>
        /// このマネージャーのシーン
        /// </summary>
        public ContentsManager.eScene _ThisScene = ContentsManager.eScene.None;

        /// <summary>
        /// このシーンのコンテンツ
        /// </summary>
        [SerializeField]
        [Header("コンテンツのリスト")]
        protected List<ContentsBase> _ContentsList = new List<ContentsBase>();

        /// <summary>
        /// 現在のコンテンツ (null before the first change)
        /// </summary>
        private ContentsBase CurrentContent_ = null;

        public ContentsBase GetCurrentContent
        {
            get { return CurrentContent_; }
        }

        /// <summary>
        /// カレントのマネージャーとして登録する
        /// Start runs after every Awake of the scene, so ContentsManager._Instance is set.
        /// </summary>
        protected virtual void Start()
        {
            ContentsManager._Instance._currentManager = this;
        }

        /// <summary>
        /// 指定したコンテンツを表示してその設定を行う
        /// The matching content is made active and the others inactive, then its ContentsSetting
        /// runs. An unknown content (e.g. None) falls back to the first content of the list.
        /// </summary>
        public IEnumerator ContentChange(ContentsManager.eContent Content_)
        {
            ContentsBase Next_ = _ContentsList.Find(c => c != null && c._ThisContent == Content_);
            if (Next_ == null)
            {
                Debug.LogWarning(name + ": no content " + Content_ + ", showing the first content");
                Next_ = _ContentsList.Find(c => c != null);
            }

            foreach (ContentsBase Content in _ContentsList)
            {
                if (Content != null && Content != Next_)
                {
                    Content.gameObject.SetActive(false);
                }
            }

            CurrentContent_ = Next_;
            CurrentContent_.gameObject.SetActive(true);
            yield return CurrentContent_.ContentsSetting();
        }

        /// <summary>
        /// シーンの初期化 (called by ContentsManager after this scene was loaded)
        /// </summary>
        public virtual IEnumerator Initialize()
        {
            yield return null;
        }

        /// <summary>
        /// シーンの終了処理
        /// </summary>
        protected virtual IEnumerator Uninitialize()
        {
            yield return null;
        }
    }
}
