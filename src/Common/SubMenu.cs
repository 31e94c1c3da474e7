/*
 * Drives the about-this-app screen: ContentsSetting shows the app version, points the shared
 * header's back target to the title screen and locks its back button, and Initialize unlocks that
 * button once the base initialization is done. The other public methods are button handlers that
 * log, open the sound window, open an address, share text or return to the title screen.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace Common
{
    /// <summary>
    /// サブメニューコンテンツクラス
    /// </summary>
    public class SubMenu : SelraRia.ContentsBase
    {
        /// <summary>
        /// Assigned in the inspector; ContentsSetting writes the shortened version into it, so it
        /// must be set before that runs.
        /// </summary>
        [SerializeField, Header("バージョン表記テキスト")]
        private UnityEngine.UI.Text _VersionText;

        /// <summary>
        /// コンテンツの初期設定
        /// </summary>
        /// <returns></returns>
        public override IEnumerator ContentsSetting()
        {
            // Only the first two dot-separated parts are shown, so "1.2.3" displays as "1.2"; a
            // version without a dot has no second part, which is then empty.
            string[] versionCode = Application.version.Split('.');
            string major = versionCode[0] ?? string.Empty;
            string minor = versionCode.Length > 1 ? versionCode[1] : string.Empty;
            _VersionText.text = string.Format("{0}.{1}", major, minor);
            // The header is shared through CommonCanvas, so its back target and title are set here
            // for this screen each time it is entered.
            CommonCanvas._Instance.GetHeader.setBackContents_ = ContentsManager.eContent.Title;
            CommonCanvas._Instance.GetHeader.setTitleText = "このアプリについて";
            // Locked before the base setup and unlocked only in Initialize, so the back button
            // cannot be pressed while this screen is still being set up.
            CommonCanvas._Instance.GetHeader.getBackButton.ButtonLock();

            yield return base.ContentsSetting();
        }

        /// <summary>
        /// コンテンツの初期化
        /// </summary>
        /// <returns></returns>
        public override IEnumerator Initialize()
        {
            yield return base.Initialize();
            CommonCanvas._Instance.GetHeader.getBackButton.ButtonUnLock();
        }

        /// <summary>
        /// コンテンツの終了設定
        /// </summary>
        /// <returns></returns>
        public override IEnumerator Uninitialize()
        {
            yield return null;

            Debug.Log("サブメニューの表示をオフに設定しました。");
        }

        /// <summary>
        /// サウンドボタンが押された時の処理
        /// </summary>
        public void OnClickSoundButton()
        {
            Debug.Log("サウンド");
            CommonCanvas._Instance.OnClickSoundWindow();
        }

        /// <summary>
        /// [公式HP]ボタンが押された時の処理
        /// </summary>
        public void OnClickOfficialHPButton()
        {
            Debug.Log("公式ホームページを開く");
            // Same address as the review button; both pass it to Application.OpenURL.
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.rungame");
        }

        /// <summary>
        /// [レビューを書く]ボタンが押された時の処理
        /// </summary>
        public void OnClickReviewButton()
        {
            Debug.Log("レビューを開く");
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.rungame");
        }

        /// <summary>
        /// [友達におしえる]ボタンが押された時の処理
        /// </summary>
        public void OnClickFriendButton()
        {
            SocialConnector.SocialConnector.Share("タップで回避！\n障害物をかわしながら殿中を駆け抜けよう！\n", "https://play.google.com/store/apps/details?id=com.example.rungame");
        }

        /// <summary>
        /// [戻る]ボタンが押された時の処理
        /// </summary>
        public void OnClickReturnButton()
        {
            // Skipped while a content change is already running, so repeated taps request the
            // title screen only once.
            if (!ContentsManager._Instance.GetIsContentChange)
            {
                ContentsManager._Instance.ChangeContent(ContentsManager.eContent.Title);
            }
        }
    }
}
