/*
 * Small window with a close button, which clears _IsWaiting, and a button that opens a fixed web
 * page through Application.OpenURL.
 */
namespace Common
{
    using UnityEngine;

    public class Window_WebJump : WindowBase
    {
        /// <summary>
        /// 閉じるボタン
        /// </summary>
        public void OnClickCloseButton()
        {
            _IsWaiting = false;
        }

        /// <summary>
        /// ウェブジャンプまで行うボタン
        /// </summary>
        public void OnClickWebJumpButton()
        {
            Application.OpenURL("https://www.sword-museum.example/?ref=app_minigame");
        }
    }
}
