/*
 * Base for pop-up windows: Show plays the window's open animation, waits until OnClickClose clears
 * _IsWaiting, then plays the close animation. Subclasses can override WindowSetting, Show and
 * CloseWindow. AnimationPlay starts a named state from the beginning and can wait for it to
 * finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SelraRia;

namespace Common
{
    /// <summary>
    /// ウィンドウクラス
    /// </summary>
    public class WindowBase : MonoBehaviour
    {
        /// <summary>
        /// ウィンドウが表示されてる間の条件
        /// </summary>
        protected bool _IsWaiting;

        /// <summary>
        /// 実際の表示内容
        /// </summary>
        [SerializeField]
        protected GameObject _Content;

        /// <summary>
        /// ウィンドウのアニメーター
        /// </summary>
        [SerializeField]
        protected Animator _Animator;

        /// <summary>
        /// 開始処理
        /// </summary>
        void Start()
        {
            if (_Animator != null)
            {
                // Unscaled time lets the open and close animations play while Time.timeScale is 0.
                _Animator.updateMode = AnimatorUpdateMode.UnscaledTime;
            }
        }

        /// <summary>
        /// 開く前のウィンドウの設定
        /// </summary>
        public virtual void WindowSetting()
        {
            
        }

        /// <summary>
        /// 表示開始
        /// </summary>
        /// <returns></returns>
        public virtual IEnumerator Show()
        {
            yield return StartCoroutine(OpenWindow());

            // _IsWaiting is set only after the open animation ends, so a close click during
            // opening is overwritten and ignored.
            _IsWaiting = true;
            while (_IsWaiting)
            {
                yield return null;
            }

            yield return StartCoroutine(CloseWindow());
        }

        /// <summary>
        /// ウィンドウを開く
        /// </summary>
        /// <returns></returns>
        protected IEnumerator OpenWindow()
        {
            //背景画像のアニメーション終了を待たずにバックグランドのオープンアニメーションを再生する
            PauseManager._Instance.StartCoroutine(AnimationPlay(WindowSystem._Instance._BackgroundAnimator, "WindowBackground_Show", false));
            // The shared background animation is started on PauseManager's instance and not
            // awaited; only the window's own In animation holds up the caller.
            yield return AnimationPlay(_Animator, "Window_Base_In", true);
        }

        /// <summary>
        /// ウィンドウを閉じる
        /// </summary>
        /// <returns></returns>
        protected virtual IEnumerator CloseWindow()
        {
            yield return AnimationPlay(_Animator, "Window_Base_Out", true);
        }

        /// <summary>
        /// 戻るボタンクリック
        /// </summary>
        public void OnClickClose()
        {
            _IsWaiting = false;
        }

        /// <summary>
        /// 再生
        /// </summary>
        /// <param name="animator"></param>
        /// <param name="animationName"></param>
        /// <param name="waitEnd"></param>
        /// <returns></returns>
        protected IEnumerator AnimationPlay(Animator animator, string animationName, bool waitEnd)
        {
            //同じアニメーションが再生されていない場合のみ再生する
            if (!animator.GetCurrentAnimatorStateInfo(0).IsName(animationName))
            {
                animator.Play(animationName, 0, 0f);
                // One frame lets the Animator enter the new state before normalizedTime is read.
                // If the state was already playing, the method returns without waiting even when
                // waitEnd is true.
                yield return null;

                //アニメーションの終了を待つかどうかの判定
                if (waitEnd)
                {
                    // normalizedTime reaches 1 at the end of the first pass through the clip.
                    while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
                    {
                        yield return null;
                    }
                }
            }
        }

    }
}
