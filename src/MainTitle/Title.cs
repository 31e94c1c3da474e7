/*
 * Runs the title screen: on setup it starts the background music, on first play it opens the sound
 * window once, and its button handlers either ask ContentsManager for another screen or open a
 * window through WindowSystem. FadeFlag_ is the one piece of shared state: ShowHowTo holds it true
 * while its fade runs, and every handler checks it first, so no screen change or window starts
 * mid-fade.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace MainTitle
{
    /// <summary>
    /// タイトルコンテンツクラス
    /// </summary>
    public class Title : SelraRia.ContentsBase
    {
        /// <summary>
        /// Values count up from START = 0 to LINK = 4, with NONE set apart at -1.
        /// </summary>
        private enum eTITLE_BUTTON_TYPE
        {
            START,      // ゲームスタートボタン
            RANKING,    // ランキング表示ボタン
            SUBMENU,    // サブメニューボタン
            HOWTO,      // 遊び方ボタン
            LINK,       // HPリンクボタン
            NONE = -1,
        };

        private bool FadeFlag_;
        /// <summary>
        /// コンテンツの初期設定
        /// </summary>
        /// <returns></returns>
        public override IEnumerator ContentsSetting()
        {
            yield return base.ContentsSetting();

            // Runs after the base setup; volume 0.6 is set before the track is requested.
            SelraRia.OBVIVEXSoundManager.Instance.SettingBgmVolume(0.6f);
            SelraRia.OBVIVEXSoundManager.Instance.PlayBgm("common_bgm");
        }

        /// <summary>
        /// コンテンツの初期化
        /// </summary>
        /// <returns></returns>
        public override IEnumerator Initialize()
        {
            yield return base.Initialize();
            // The flag is cleared right after the sound window is opened, so later returns to the
            // title screen do not open it again.
            if (Common.GameManager._Instance.GetUserDataManager.isFirstPlay_)
            {
                Common.CommonCanvas._Instance.OnClickSoundWindow();
                Common.GameManager._Instance.GetUserDataManager.isFirstPlay_ = false;
            }
        }

        /// <summary>
        /// コンテンツの終了設定
        /// </summary>
        /// <returns></returns>
        public override IEnumerator Uninitialize()
        {
            yield return base.Uninitialize();
        }
        /// <summary>
        /// スタートボタンが押された時の処理
        /// </summary>
        public void OnClickStartButton()
        {
            if (!FadeFlag_)
            {
                ContentsManager._Instance.ChangeContent(ContentsManager.eContent.StageSelect);
            }
        }

        /// <summary>
        /// サブメニューボタンが押された時の処理
        /// </summary>
        public void OnClickSubMenu()
        {
            if (!FadeFlag_)
            {
                ContentsManager._Instance.ChangeContent(ContentsManager.eContent.SubMenu);
            }
        }

        /// <summary>
        /// HOWTOボタンが押された時の処理
        /// </summary>
        public void OnClickHowToButton()
        {
            if (!FadeFlag_)
            {
                // The flag check also keeps a second tap from starting another ShowHowTo while the
                // first is still fading.
                StartCoroutine(ShowHowTo());
            }
        }
        private IEnumerator ShowHowTo()
        {
            FadeFlag_ = true;

            // Waits for the fade to finish before showing the tutorial window; the flag drops only
            // after the window is shown.
            yield return SelraRia.FadeSystem.Instance.FadeIn(SelraRia.FadeSystem.eFadeType.TestFade);
            Common.WindowSystem._Instance.WindowShow(Common.WindowSystem.eWindowListId.TUTORIAL_WINDOW);

            FadeFlag_ = false;
        }

        /// <summary>
        /// ランキングボタンが押された時の処理
        /// </summary>
        public void OnClickAchieveAndRankingButton()
        {
            if (!FadeFlag_)
            {
                ContentsManager._Instance.ChangeContent(ContentsManager.eContent.AchieveAndRanking);
            }
        }
        /// <summary>
        /// サイト情報表示ボタンが押された時の処理
        /// </summary>
        public void OnClickHomePageButton()
        {
            if (!FadeFlag_)
            {
                Common.WindowSystem._Instance.WindowShow(Common.WindowSystem.eWindowListId.HOMEPAGE_WINDOW);
            }
        }
    }
}
