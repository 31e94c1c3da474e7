/* Window_Sound
 * サウンドに関するWindow
 */

namespace Common
{
    using UnityEngine;
    using System.Collections;
    using SelraRia;

    /// <summary>
    /// Sound settings window. For BGM and for SE it keeps three things in step: the user data flag,
    /// the sound manager state and a pair of buttons. The button for the current setting is locked
    /// and the other is unlocked.
    /// </summary>
    public class Window_Sound : WindowBase
    {
        //Sound管理ボタン
        enum eSoundButtonState
        {
            Select = 0,
            NonSelect,
        }

        /// <summary>
        /// BGM
        /// </summary>
        [Header("BGM系")]

        /// <summary>
        /// BGMのONボタン
        /// </summary>
        [SerializeField, Header("BGMのONボタン")]
        private ButtonBase _BgmOnButton = null;

        /// <summary>
        /// BGMのOFFボタン
        /// </summary>
        [SerializeField, Header("BGMのOFFボタン")]
        private ButtonBase _BgmOffButton = null;

        /// <summary>
        /// SE
        /// </summary>
        [Header("効果音系")]

        /// <summary>
        /// SEのONボタン
        /// </summary>
        [SerializeField, Header("SEのONボタン")]
        private ButtonBase _SeOnButton = null;

        /// <summary>
        /// SEのOFFボタン
        /// </summary>
        [SerializeField, Header("SEのOFFボタン")]
        private ButtonBase _SeOffButton = null;

        /// <summary>
        /// ウィンドウを出す時包囲画像を表示
        /// </summary>
        /// <returns></returns>
        public override IEnumerator Show()
        {
            // Content is enabled and the buttons are set before the frame wait and the base Show,
            // so they are already in their state when the window appears.
            _Content.SetActive(true);

            // This is the override below, which only sets the four buttons from the saved flags
            // and does not call base.WindowSetting.
            WindowSetting();

            yield return null;

            yield return StartCoroutine(base.Show());
        }

        /// <summary>
        /// ウィンドウの初期化処理
        /// </summary>
        public override void WindowSetting()
        {
            //BGMボタン
            if (GameManager._Instance.GetUserDataManager.IsUserData.BGMOn)
            {
                // With BGM on, the ON button is locked, so only OFF can be pressed.
                _BgmOnButton.ButtonLock();
                _BgmOffButton.ButtonUnLock();
            }
            else
            {
                _BgmOnButton.ButtonUnLock();
                // With BGM off, the OFF button is locked instead.
                _BgmOffButton.ButtonLock();
            }

            //SEボタン
            if (GameManager._Instance.GetUserDataManager.IsUserData.SEOn)
            {
                // SE follows the same rule with its own pair of buttons.
                _SeOnButton.ButtonLock();
                _SeOffButton.ButtonUnLock();
            }
            else
            {
                _SeOnButton.ButtonUnLock();
                _SeOffButton.ButtonLock();
            }
        }

        /// <summary>
        /// BGMのオンオフボタンが押された
        /// </summary>
        /// <param name="on">オンならTrue、オフならFalse</param>
        public void OnClickBGMButton(bool on)
        {
            // Pressing the button that matches the current setting does nothing.
            if (GameManager._Instance.GetUserDataManager.IsUserData.BGMOn != on)
            {
                GameManager._Instance.GetUserDataManager.IsUserData.BGMOn = on;
                if (on)
                {
                    // The BGM is unmuted before PlayBgm, which plays the track the manager reports
                    // through GetBgmName.
                    OBVIVEXSoundManager.Instance.volume.BgmMute = false;
                    OBVIVEXSoundManager.Instance.PlayBgm(OBVIVEXSoundManager.Instance.GetBgmName());
                    GameManager._Instance.GetUserDataManager.IsUserData.BGMOn = true;

                    _BgmOnButton.ButtonLock();
                    _BgmOffButton.ButtonUnLock();
                }
                else
                {
                    OBVIVEXSoundManager.Instance.volume.BgmMute = true;
                    OBVIVEXSoundManager.Instance.StopBgm();
                    GameManager._Instance.GetUserDataManager.IsUserData.BGMOn = false;

                    _BgmOnButton.ButtonUnLock();
                    _BgmOffButton.ButtonLock();
                }
            }
        }

        /// <summary>
        /// SEのオンオフボタンが押された
        /// </summary>
        /// <param name="on">オンならTrue、オフならFalse</param>
        public void OnClickSEButton(bool on)
        {
            // Same guard as for BGM: only a change is acted on.
            if (GameManager._Instance.GetUserDataManager.IsUserData.SEOn != on)
            {
                GameManager._Instance.GetUserDataManager.IsUserData.SEOn = on;
                if (on)
                {
                    // Turning SE on restores the stored SeVolume_ before unmuting. Turning it off
                    // sets the volume to 0, stops any playing SE and mutes.
                    OBVIVEXSoundManager.Instance.SettingSeVolume(OBVIVEXSoundManager.Instance.volume.SeVolume_);
                    OBVIVEXSoundManager.Instance.volume.SeMute = false;
                    _SeOnButton.ButtonLock();
                    _SeOffButton.ButtonUnLock();
                    GameManager._Instance.GetUserDataManager.IsUserData.SEOn = true;
                }

                else
                {
                    OBVIVEXSoundManager.Instance.SettingSeVolume(0.0f);
                    OBVIVEXSoundManager.Instance.StopSe();
                    OBVIVEXSoundManager.Instance.volume.SeMute = true;
                    _SeOnButton.ButtonUnLock();
                    _SeOffButton.ButtonLock();
                    GameManager._Instance.GetUserDataManager.IsUserData.SEOn = false;
                }
            }
        }

        /// <summary>
        /// 閉じるボタン
        /// </summary>
        public void OnClickCloseButton()
        {
            _IsWaiting = false;

            // Settings changed by the buttons are saved only here. The save is hosted on
            // PauseManager, so it keeps running after this object is deactivated below.
            PauseManager._Instance.StartCoroutine(GameManager._Instance.GetUserDataManager.SaveUd(GameManager._Instance.GetUserDataManager.IsUserData));

            //閉じるメソッド
            CommonCanvas._Instance.CloseSoundWindow();
            this.gameObject.SetActive(false);
        }
    }
}
