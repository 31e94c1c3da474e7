/* AchieveAndRanking.cs
 * 実績ランキングシーンのコンテンツを纏めるもの
*/

namespace MainTitle
{
    using UnityEngine;
    using System.Collections;
    using SelraRia;
    using Common;
    /// <summary>
    /// Title-screen content with an achievements tab and a rankings tab; only one tab is active at
    /// a time.
    /// </summary>
    public class AchieveAndRanking : ContentsBase
    {
        /// <summary>
        /// タブのモード(Shift_)
        /// </summary>
        public enum eTAB_MODE
        {
            ACHIEVE = 0,    //実績
            RANKING = 1,    //ランキング
            NONE = -1,      //なし
        }

        /// <summary>
        /// ランキングマネージャー
        /// </summary>
        [SerializeField, Header("ランキングマネージャー")]
        RankingManager _RankingManager = null;

        /// <summary>
        /// 実績タブ
        /// </summary>
        [SerializeField, Header("実績タブ")]
        AchieveTab _AchieveTab = null;

        /// <summary>
        /// ランキング時のステージMasterData
        /// </summary>
        [SerializeField, Header("ステージマスターデータ")]
        StageMasterData _StageMasterData = null;

        /// <summary>
        /// 実績タブボタン
        /// </summary>
        [SerializeField, Header("実績タブボタン")]
        ButtonBase _AchieveTabButton = null;

        /// <summary>
        /// ランキングタブボタン
        /// </summary>
        [SerializeField, Header("ランキングタブボタン")]
        ButtonBase _RankingTabButton = null;

        /// <summary>
        /// タブを変えるコルーチンを予約する変数
        /// </summary>
        Coroutine ChangeTabCoroutine_ = null;

        /// <summary>
        /// 今どっちのタブを開いているか
        /// </summary>
        eTAB_MODE NowTab_ = eTAB_MODE.NONE;

        /// <summary>
        /// 実績タブボタンのゲッター
        /// </summary>
        public ButtonBase getAchieveTabButton
        {
            get
            {
                return _AchieveTabButton;
            }
        }

        /// <summary>
        /// コンテンツの設定
        /// アニメーションの処理をする
        /// </summary>
        /// <returns></returns>
        public override IEnumerator ContentsSetting()
        {
            // BGM is lowered on this screen; this file never sets it back.
            OBVIVEXSoundManager.Instance.SettingBgmVolume(0.3f);

            yield return base.ContentsSetting();

            CommonCanvas._Instance.GetHeader.setBackContents_ = ContentsManager.eContent.Title;
            // The back button stays locked while the content animates in, and Initialize unlocks
            // it.
            CommonCanvas._Instance.GetHeader.getBackButton.ButtonLock();        //戻るボタンがタップ不能
            CommonCanvas._Instance.GetHeader.setTitleText = "実績とランキング";

            //タブを初期化
            if (NowTab_ == eTAB_MODE.NONE)
            {
                NowTab_ = eTAB_MODE.ACHIEVE;
            }
            // No animation on the first display because the content's own enter animation is used.
            yield return ChangeTabCoroutine_ = StartCoroutine(ChangeTab(NowTab_, false));
            // A switch that ends at once has cleared the handle before this assignment: clear it again.
            ChangeTabCoroutine_ = null;
        }

        public override IEnumerator Initialize()
        {
            yield return base.Initialize();
            CommonCanvas._Instance.GetHeader.getBackButton.ButtonUnLock();
        }

        /// <summary>
        /// 終了
        /// </summary>
        /// <returns></returns>
        public override IEnumerator Uninitialize()
        {
            yield return base.Uninitialize();

            _RankingManager.Uninitialize();
        }

        /// <summary>
        /// 戻るボタンを押した
        /// </summary>
        public void OnClickReturnButton()
        {
            ContentsManager._Instance.ChangeContent(ContentsManager.eContent.Title);
        }

        /// <summary>
        /// タブを変える
        /// </summary>
        /// <param name="NextTab_">次に開くタブ</param>
        /// <param name="TabChangeAnimationFlag_">アニメーションを行うかのフラグ</param>
        /// <returns></returns>
        private IEnumerator ChangeTab(eTAB_MODE NextTab_, bool TabChangeAnimationFlag_)
        {
            // Does nothing while the ranking list is scrolling. The call still clears
            // ChangeTabCoroutine_ a frame later (after the caller has stored it), so the tab can be
            // pressed again.
            if(_RankingManager.getScrollFlag_)
            {
                yield return null;
                ChangeTabCoroutine_ = null;
                yield break;
            }

            // No slide may start while the tab changes: a slide left running when the manager is
            // turned off below would keep its scroll flag set, and the ranking tab could not open.
            _RankingManager.setGetTouchFlag_ = false;

            if (TabChangeAnimationFlag_)
            {
                //Startコルーチンを2回繰り返す
                StartCoroutine(ContentsManager._Instance.AnimationPlay(_ContentAnimator, "Wait", false));
                yield return null;
                yield return StartCoroutine(ContentsManager._Instance.AnimationPlay(_ContentAnimator, "Out", true));
            }

            NowTab_ = NextTab_;

            switch (NextTab_)
            {
                case eTAB_MODE.ACHIEVE:
                    //在籍しているランキングマネージャーに人がいなくなったのでポーズする
                    _RankingManager.gameObject.SetActive(false);
                    _RankingTabButton.ButtonUnLock();

                    // The touch flag is cleared too, so GetTouch does not resume when the manager
                    // is turned on again.
                    _RankingManager.setGetTouchFlag_ = false;
                    _AchieveTab.gameObject.SetActive(true);

                    //データのセットと関数呼び出し
                    _AchieveTab.SetAchieveData();

                    _AchieveTabButton.ButtonLock();
                    break;
                case eTAB_MODE.RANKING:
                    _AchieveTab.gameObject.SetActive(false);
                    _AchieveTabButton.ButtonUnLock();

                    _RankingManager.gameObject.SetActive(true);
                    _RankingManager.setGetTouchFlag_ = true;

                    //ランキングマネージャーの初期化
                    _RankingManager.RankingInit(_StageMasterData, this);  //ステージマスターと親のアドレスを渡す

                    _RankingTabButton.ButtonLock();
                    // Started from this object because GetTouch should stop when the tab changes.
                    StartCoroutine(_RankingManager.GetTouch());
                    break;
            }

            if (TabChangeAnimationFlag_)
            {
                StartCoroutine(ContentsManager._Instance.AnimationPlay(_ContentAnimator, "Start", false));
                yield return null;
                yield return StartCoroutine(ContentsManager._Instance.AnimationPlay(_ContentAnimator, "In", true));
            }

            // Clearing this allows the next tab press. Tab presses are ignored while a switch is
            // in progress.
            if (ChangeTabCoroutine_ != null)
            {
                ChangeTabCoroutine_ = null;
            }
        }

        /// <summary>
        /// 実績タブを開く
        /// </summary>
        public void OnButtonAchieveTab()
        {
            //予約していなかったらタブを変える
            if (ChangeTabCoroutine_ == null)
            {
                ChangeTabCoroutine_ = StartCoroutine(ChangeTab(eTAB_MODE.ACHIEVE, true));
            }
        }

        /// <summary>
        /// ランキングタブを開く
        /// </summary>
        public void OnButtonRankingTab()
        {
            //予約していなかったらタブを変える
            if (ChangeTabCoroutine_ == null)
            {
                ChangeTabCoroutine_ = StartCoroutine(ChangeTab(eTAB_MODE.RANKING, true));
            }
        }
    }
}
