using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGame09
{
    /// <summary>
    /// スクロールする背景
    /// </summary>
    public class MiniGame09_ScrollBackground : MonoBehaviour
    {
        /// <summary>
        /// ２つのImageのRectTransform
        /// </summary>
        [SerializeField, Header("2つのImageのRectTransform")]
        private List<RectTransform> _BackgroundRectList = null;

        /// <summary>
        /// スクロールコルーチン
        /// </summary>
        private Coroutine ScrollCoroutine_ = null;

        /// <summary>
        /// スクロール開始処理
        /// </summary>
        public void ScrollStart()
        {
            // Repeat starts are ignored while a scroll runs.
            if (ScrollCoroutine_ != null) { return; }

            // The loop runs on the pause manager, so StopScroll stops it there.
            ScrollCoroutine_ = Common.PauseManager._Instance.StartCoroutine(Scroll());
        }

        /// <summary>
        /// スクロール処理
        /// </summary>
        /// <returns></returns>
        private IEnumerator Scroll()
        {
            // The loop body only yields each frame and does not move the rectangles.
            while (true)
            {
                yield return null;
            }
        }

        /// <summary>
        /// スクロール停止処理
        /// </summary>
        public void StopScroll()
        {
            if (ScrollCoroutine_ != null)
            {
                Common.PauseManager._Instance.StopCoroutine(ScrollCoroutine_);
                ScrollCoroutine_ = null;
            }
        }
    }
}
