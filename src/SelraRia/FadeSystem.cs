namespace SelraRia
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using UnityEngine;

    /// <summary>
    /// Screen fades by type. FadeIn covers the screen, FadeOut uncovers it; both run inside the
    /// caller's coroutine. None fades nothing.
    /// </summary>
    public class FadeSystem : MonoBehaviour
    {
        /// <summary>
        /// Single instance kept across scene loads; later copies destroy themselves in Awake.
        /// </summary>
        public static FadeSystem Instance = null;

        /// <summary>
        /// フェードの種類
        /// </summary>
        public enum eFadeType
        {
            None,
            TestFade,           // コンテンツ遷移
            GameWindowFade,     // ゲーム画面
        }

        /// <summary>
        /// フェードの種類とフェードクラスの組
        /// </summary>
        [Serializable]
        public class FadeList
        {
            public eFadeType _FadeType;
            public FadeInOut _Fade;
        }

        /// <summary>
        /// フェードのリスト
        /// </summary>
        [SerializeField]
        [Header("フェードのリスト")]
        private List<FadeList> _FadeList = new List<FadeList>();

        private void Awake()
        {
            if (Instance != null)
            {
                // すでに一つできているのなら後から作られた重複防止用
                Destroy(gameObject);
            }
            else
            {
                Instance = this;

                // シーン遷移してもDestroyしない
                DontDestroyOnLoad(this);
            }
        }

        /// <summary>
        /// 種類のフェードを取得 (null for None or a type not in the list)
        /// </summary>
        public FadeInOut GetFade(eFadeType FadeType_)
        {
            FadeList Fade_ = _FadeList.Find(f => f._FadeType == FadeType_ && FadeType_ != eFadeType.None);
            return (Fade_ != null) ? Fade_._Fade : null;
        }

        /// <summary>
        /// 画面を覆う
        /// </summary>
        /// <param name="FadeType_">フェードの種類</param>
        /// <param name="EndAction_">終わった時に呼ぶ処理 (may be null)</param>
        public IEnumerator FadeIn(eFadeType FadeType_, Action EndAction_ = null)
        {
            FadeInOut Fade_ = GetFade(FadeType_);
            if (Fade_ != null)
            {
                Fade_.gameObject.SetActive(true);
                yield return Fade_.FadeIn();
            }
            if (EndAction_ != null)
            {
                EndAction_();
            }
        }

        /// <summary>
        /// 画面を表示する
        /// </summary>
        /// <param name="FadeType_">フェードの種類</param>
        /// <param name="EndAction_">終わった時に呼ぶ処理 (may be null)</param>
        public IEnumerator FadeOut(eFadeType FadeType_, Action EndAction_ = null)
        {
            FadeInOut Fade_ = GetFade(FadeType_);
            if (Fade_ != null)
            {
                Fade_.gameObject.SetActive(true);
                yield return Fade_.FadeOut();
            }
            if (EndAction_ != null)
            {
                EndAction_();
            }
        }
    }
}
