/* Window_Ranking
 * ランキングWindow
 */

namespace Common
{
    using UnityEngine;
    using System.Collections;
    using System.Collections.Generic;
    using MainTitle;

    /// <summary>
    /// Window listing one ranking, filled from the RankInData that Window_RankIn stores before
    /// opening it. The ranking parent is enabled only once _IsWaiting turns true.
    /// </summary>
    public class Window_Ranking : WindowBase
    {
        /// <summary>
        /// ランキングの親オブジェクト
        /// </summary>
        [SerializeField, Header("ランキングの親オブジェクト")]
        private MainTitle.RankingParent _RankingParent = null;

        /// <summary>
        /// 順位表示用の画像のリスト
        /// </summary>
        [SerializeField, Header("順位画像リスト")]
        private List<Sprite> _RankSpriteList = null;

        /// <summary>
        /// ランキングの背景リスト
        /// </summary>
        [SerializeField, Header("ランキングBase画像リスト")]
        private List<Sprite> _RankingBaseSpriteList = null;

        /// <summary>
        /// 順位表示用の画像のリストのゲッター
        /// </summary>
        public List<Sprite> getRankSpriteList
        {
            get
            {
                return _RankSpriteList;
            }
        }

        /// <summary>
        /// ランキングの背景リストのゲッター
        /// </summary>
        public List<Sprite> getRankingBaseSpriteList_
        {
            get
            {
                return _RankingBaseSpriteList;
            }
        }

        public override void WindowSetting()
        {
            base.WindowSetting();

            RankingMasterData.RankInData RankInData_ = SelraRia.StorageDataSystem._Instance.DataRetrieve(SelraRia.StorageDataSystem.eDataType.RANKIN_WINDOW_DATA) as RankingMasterData.RankInData;

            // With no stored data, the parent keeps whatever it showed before and is still enabled
            // after opening.
            if (RankInData_ != null)
            {
                RankingMasterData RankingMasterData_ = RankInData_._RankingMasterData;
                int RankingId_ = RankInData_._RankingId;

                // _DataList is indexed by position here, so entry n must be the ranking whose id
                // is n; Window_RankIn instead searches by the RankingId_ field.
                _RankingParent.SetRankingBase(RankingId_, RankingMasterData_._DataList[RankingId_],_RankSpriteList, _RankingBaseSpriteList, 0.0f);
                _RankingParent.GetTitleImage.sprite = RankingMasterData_._DataList[RankingId_].TitleImage_;
                
            }

            StartCoroutine(WaitOpenAnimation());
        }

        protected override IEnumerator CloseWindow()
        {
            //背景が消えていくときに親オブジェクトを無効化
            StartCoroutine(base.CloseWindow());
            // The base close runs alongside without being awaited. The background hide animation,
            // hosted on GameManager, is waited for before the parent and background image are
            // turned off.
            yield return GameManager._Instance.StartCoroutine(AnimationPlay(WindowSystem._Instance._BackgroundAnimator, "WindowBackground_Hide", false));
            _RankingParent.gameObject.SetActive(false);

            WindowSystem._Instance.getBackgroundImage.gameObject.SetActive(false);
        }

        /// <summary>
        /// Started from WindowSetting, this checks every frame and enables the parent on the first
        /// frame _IsWaiting is true.
        /// </summary>
        IEnumerator WaitOpenAnimation()
        {
            while (!_IsWaiting)
            {
                yield return null;
            }
            _RankingParent.gameObject.SetActive(true);
        }
    }
}
