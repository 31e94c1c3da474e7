/*
 * Base component for one content screen. ContentsManager calls Initialize after switching to it,
 * ContentsOutAnimation before leaving it, and Uninitialize on faded changes. The default bodies
 * drive the optional Animator through states named Start, In and Out via
 * ContentsManager.AnimationPlay.
 */
namespace SelraRia
{
    using System.Collections;

    using Common;

    using UnityEngine;

    public class ContentsBase : MonoBehaviour
    {
        public ContentsManager.eContent _ThisContent = ContentsManager.eContent.None;

        [SerializeField]
        protected Animator _ContentAnimator;

        [SerializeField]
        [Header("コモンキャンバス設定")]
        protected CommonSettingParameter _CommonSettingParameter;

        /// <summary>
        /// 各コンテンツの初期化で最初に必ず呼ばれる処理
        /// </summary>
        public virtual IEnumerator ContentsSetting()
        {
            // ここで指定したコンテンツを表示する
            this.gameObject.SetActive(true);

            // コモンキャンバスの設定
            StartCoroutine(CommonCanvas._Instance.CommonCanvasSetting(_CommonSettingParameter));

            // 戻るボタンの処理を有効にする
            CommonCanvas._Instance.GetHeader.getRightButton.GetButton.interactable = true;

            // The common canvas setup was started without waiting for it; this returns after one
            // frame whether or not that setup has finished.
            yield return null;
        }

        /// <summary>
        /// コンテンツの初期化を行う処理
        /// </summary>
        public virtual IEnumerator Initialize()
        {
            Debug.Log(name + "の初期化");

            // 出てくるアニメーション再生
            if (_ContentAnimator != null)
            {
                // Start is played without waiting; one frame later In is played from its start and
                // awaited to its end, replacing Start on layer 0.
                StartCoroutine(ContentsManager._Instance.AnimationPlay(_ContentAnimator, "Start", false));

                // 1Frame待機する処理入れておく（アニメーションでシーンを作っているため）
                yield return null;

                yield return StartCoroutine(ContentsManager._Instance.AnimationPlay(_ContentAnimator, "In", true));
            }
        }

        /// <summary>
        /// コンテンツ終了処理（コンテンツの削除は別のところで行われる）
        /// </summary>
        public virtual IEnumerator Uninitialize()
        {
            yield return null;
        }

        /// <summary>
        /// コンテンツアウトアニメーション再生
        /// </summary>
        public virtual IEnumerator ContentsOutAnimation()
        {
            if (_ContentAnimator != null)
            {
                yield return StartCoroutine(ContentsManager._Instance.AnimationPlay(_ContentAnimator, "Out", true));
            }
        }

        /// <summary>
        /// アニメーションを強制的に終了させる
        /// </summary>
        public virtual void SetPlayAnimEndTime()
        {
            // Jumps the current layer-0 state to normalized time 1, its end, so a wait that polls
            // for normalizedTime below 1 stops at its next check. Unlike the other methods, this
            // needs _ContentAnimator to be set.
            AnimatorStateInfo stateInfo = _ContentAnimator.GetCurrentAnimatorStateInfo(0);
            _ContentAnimator.Play(stateInfo.shortNameHash, 0, 1.0f);
        }
    }
}
