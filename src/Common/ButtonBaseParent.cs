/*
 * Hands the click event set in the inspector to a ButtonBase in Awake, so that button's OnButton
 * invokes the event after its sound. Nothing is passed if either field is unset.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Common
{
    /// <summary>
    /// ボタンの基本クラス
    /// </summary>
    public class ButtonBaseParent : MonoBehaviour
    {
        /// <summary>
        /// 設定するボタンベースクラス
        /// </summary>
        [Header("設定するButtonBase")]
        [SerializeField]
        private ButtonBase _ButtonBase;

        /// <summary>
        /// ボタンの処理
        /// </summary>
        [Header("ButtonEvent")]
        [SerializeField]
        private Button.ButtonClickedEvent _ButtonEvent;

        /// <summary>
        /// 起動処理
        /// </summary>
        void Awake()
        {
            if (null != _ButtonEvent && _ButtonBase != null)
            {
                _ButtonBase.ButtonSetting(_ButtonEvent);
            }
        }
    }
}
