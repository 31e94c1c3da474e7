/*
 * Drives one win-point marker: Init hides its image and plays the Animator's START state, and
 * SetWin shows the image and plays WIN. The win-point manager clones five of these and calls them
 * as points are gained.
 */
using UnityEngine;

namespace MiniGame09
{
    /// <summary>
    /// 勝利ポイント
    /// </summary>
    public class MiniGame09_WinPointBase : MonoBehaviour
    {
        /// <summary>
        /// 勝利ポイント画像
        /// </summary>
        [SerializeField, Header("勝利ポイント画像")]
        private UnityEngine.UI.Image _WinImage = null;

        /// <summary>
        /// Animator
        /// </summary>
        [SerializeField, Header("Animator")]
        private Animator _Animator = null;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            _WinImage.gameObject.SetActive(false);
            _Animator.Play("START");
        }

        /// <summary>
        /// 勝利処理
        /// </summary>
        public void SetWin()
        {
            _WinImage.gameObject.SetActive(true);
            _Animator.Play("WIN");
        }
    }
}
