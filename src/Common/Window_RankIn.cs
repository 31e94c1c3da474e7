/* Window_RankIn
 * ランクインしたときのウィンドウ
 */

namespace Common
{
    using UnityEngine;
    using System.Text.RegularExpressions;
    using System.Collections.Generic;
    using System.Collections;
    using UnityEngine.UI;

    /// <summary>
    /// Window opened after a score ranks in. It shows the rank image and score and takes a player
    /// name, which it writes into the ranked score entry on close. It then opens the ranking window
    /// with the same RankInData.
    /// </summary>
    public class Window_RankIn : WindowBase
    {
        /// <summary>
        /// 順位画像
        /// </summary>
        [SerializeField, Header("順位画像")]
        private Image _RankImage = null;

        /// <summary>
        /// スコアの説明テキスト
        /// </summary>
        [SerializeField, Header("スコアの説明テキスト")]
        private Text _ScoreExplanationText = null;

        /// <summary>
        /// 点数スコア表示
        /// </summary>
        [SerializeField, Header("点数スコア表示")]
        private HeaderKnockoutCount _KnockoutCount = null;

        /// <summary>
        /// 時間スコア表示
        /// </summary>
        [SerializeField, Header("時間スコア表示")]
        private HeaderTimeCount _TimeCount = null;

        /// <summary>
        /// 入力スペース
        /// </summary>
        [SerializeField, Header("入力スペース")]
        private InputField _InputField = null;

        /// <summary>
        /// 制限説明テキスト
        /// </summary>
        [SerializeField, Header("制限説明テキスト")]
        private Text _LimitExplanationText = null;

        /// <summary>
        /// ランク画像リスト
        /// </summary>
        [SerializeField, Header("ランク画像リスト")]
        List<Sprite> _RankSpriteList = null;

        /// <summary>
        /// 文字の制限数
        /// </summary>
        [SerializeField, Header("文字の制限数")]
        private int _LimitNameVal = 0;

        /// <summary>
        /// 閉じるボタン
        /// </summary>
        [SerializeField, Header("閉じるボタン")]
        ButtonBase _CloseButton = null;

        /// <summary>
        /// ランキングWindow起動する時に受け取ったデータ
        /// </summary>
        RankingMasterData.RankInData RankInData_ = null;

        /// <summary>
        /// ランキングパラメータ(RankInDataの使いにくタイプが上に上がる。どれを使ったかがここで記録)
        /// </summary>
        RankingMasterData.RankignDataParam RankingParam_;

        /// <summary>
        /// ユーザーデータのスコアのサブリスト 何番目のステージだよ
        /// </summary>
        Dictionary<int, List<ScoreData>> ScoreList_ = null;

        /// <summary>
        /// ウィンドウ設定
        /// </summary>
        public override void WindowSetting()
        {
            base.WindowSetting();

            //取ってこれなかったらレターボックス生成しない
            RankInData_ = SelraRia.StorageDataSystem._Instance.DataRetrieve(SelraRia.StorageDataSystem.eDataType.RANKIN_WINDOW_DATA) as RankingMasterData.RankInData;
            // A missing entry, or one of another type (the as cast gives null), leaves the window
            // with base setup only: no score, no name setup and no background animation.
            if (RankInData_ == null)
            {
                return;
            }

            //RankImagesに保護されている配列の添え字より大きい値だったら
            if (_RankSpriteList.Count > RankInData_._RankInListNum)
            {
                //順位画像の初期化

                _RankImage.sprite = _RankSpriteList[RankInData_._RankInListNum];
                // Only an index inside the sprite list changes the image. SetNativeSize then sizes
                // the Image to that sprite's own pixel size.
                _RankImage.SetNativeSize();
            }

            //自分のデータを指定
            RankingParam_ = null;
            // Matches on the RankingId_ field, so the entry may sit at any position in _DataList;
            // the first match is used.
            for (int i = 0; i < RankInData_._RankingMasterData._DataList.Count; i++)
            {
                if (RankInData_._RankingMasterData._DataList[i].RankingId_ == RankInData_._RankingId)
                {
                    //同じIDを見つけたら
                    RankingParam_ = RankInData_._RankingMasterData._DataList[i];
                    break;
                }
            }
            if (RankingParam_ == null)
            {
                // With no matching ranking, setup stops here, before the score, name field and
                // background are set.
                return;
            }

            //ステージでのスコアの表記を表示する
            _ScoreExplanationText.text = RankingParam_.CenterText_;

            //スコアの表示
            ScoreList_ = GameManager._Instance.GetUserDataManager.IsUserData._ScoreDataList;
            // The user's score list is keyed by ranking id and indexed by the rank-in position,
            // the same index that chose the rank image. A missing key makes the Dictionary indexer
            // throw.
            float Score_ = ScoreList_[RankingParam_.RankingId_][RankInData_._RankInListNum]._Score;    //自分のランキングのスコアを検索で引っ張ってくる

            // Point rankings show an integer count and time rankings show seconds and hundredths;
            // for any other type, neither display is changed.
            switch (RankingParam_._RankingType)
            {
                //スコアの設定
                case RankingMasterData.eRANKING_TYPE.POINT_HIGHTOP:
                case RankingMasterData.eRANKING_TYPE.POINT_LOWTOP:
                    _KnockoutCount.InitImage();
                    _TimeCount.gameObject.SetActive(false);
                    _KnockoutCount.gameObject.SetActive(true);
                    // The cast truncates toward zero, so a score of 12.7 shows as 12.
                    _KnockoutCount.AddScore((int)Score_);
                    break;
                case RankingMasterData.eRANKING_TYPE.TIME_HIGHTOP:
                case RankingMasterData.eRANKING_TYPE.TIME_LOWTOP:
                    _TimeCount.InitImage();
                    _KnockoutCount.gameObject.SetActive(false);
                    _TimeCount.gameObject.SetActive(true);
                    // Time scores are stored as whole part plus two decimal digits. For example,
                    // 12.34 gives 12 and 34. The hundredths are read from the score as it prints
                    // (decimal keeps a float's seven digits): flooring the float itself drops one
                    // when it lies just under the value (1.13f is 1.1299999...).
                    float Seconds_ = Mathf.FloorToInt(Score_);
                    // The int cast truncates rather than rounds: 12.345 becomes 1234.5, then 1234,
                    // and the modulo keeps 34.
                    float MillCount_ = (int)((decimal)Score_ * 100) % 100;
                    _TimeCount.SetTimeCount(Seconds_, MillCount_);
                    break;
            }

            //変数の記録
            if (GameManager._Instance.GetUserDataManager.IsUserData._LastInputName != "- -") //- -じゃなかったら
            {
                // "- -" is the text CloseWindow writes as the name for a blank entry. When the
                // last name equals it, the field keeps its current text.
                _InputField.text = GameManager._Instance.GetUserDataManager.IsUserData._LastInputName;
            }
            // Unity's InputField treats a limit of 0 as no limit, so the serialized default of 0
            // leaves names uncapped.
            _InputField.characterLimit = _LimitNameVal;

            // The hint is built from the same value, so it always matches the cap.
            _LimitExplanationText.text = "※" + _LimitNameVal.ToString() + "文字以内で入力して下さい。";

            //Windowのデータを保持して
            WindowSystem._Instance.getBackgroundImage.gameObject.SetActive(true);
            // Window_Ranking plays the matching hide animation and turns this background image off
            // when it closes.
            StartCoroutine(AnimationPlay(WindowSystem._Instance._BackgroundAnimator, "WindowBackground_Show", false));
        }

        protected override IEnumerator CloseWindow()
        {
            //ユーザーデータの上書き
            UserData UserData_ = GameManager._Instance.GetUserDataManager.IsUserData;

            //素直に入力できたら
            if (_InputField.text.Trim() != string.Empty)
            {
                // Needs RankingParam_ and RankInData_ from WindowSetting. A name of only
                // whitespace counts as blank; any other name is stored as typed, untrimmed.
                UserData_._ScoreDataList[RankingParam_.RankingId_][RankInData_._RankInListNum]._PlayerName = _InputField.text;
                UserData_._LastInputName = _InputField.text;
            }
            else
            {
                // Blank names get the "- -" placeholder, and _LastInputName keeps its previous
                // value.
                UserData_._ScoreDataList[RankingParam_.RankingId_][RankInData_._RankInListNum]._PlayerName = "- -";
            }
            //保存！
            GameManager._Instance.StartCoroutine(GameManager._Instance.GetUserDataManager.SaveUd(UserData_));
            // The save runs on GameManager without being awaited. After the base close finishes,
            // the ranking window coroutine is also hosted on GameManager, so it does not depend on
            // this window's object staying active.
            yield return StartCoroutine(base.CloseWindow());
            //ランキングウィンドウを出す
            GameManager._Instance.StartCoroutine(ShowRankingWindow());
        }

        /// <summary>
        /// Windowに入力された文字が変更された時に呼び出す
        /// </summary>
        public void ValidateInput()
        {
            // サロゲートペアのCharをすべて排除
            _InputField.text = Regex.Replace(_InputField.text, @"[\uD800-\uDFFF]", string.Empty);
        }

        /// <summary>
        /// ランキングウィンドウを表示
        /// </summary>
        /// <returns></returns>
        IEnumerator ShowRankingWindow()
        {
            //他のウィンドウが出ている間は待ちます
            while (WindowSystem._Instance.GetWindowShow)
            {
                // Checks each frame until WindowSystem reports no window shown.
                yield return null;
            }

            //ランキングを開く
            SelraRia.StorageDataSystem._Instance.DataStorage(SelraRia.StorageDataSystem.eDataType.RANKIN_WINDOW_DATA, RankInData_);
            // The data goes back under the same key because Window_Ranking reads it from there in
            // its WindowSetting.
            WindowSystem._Instance.WindowShow(WindowSystem.eWindowListId.RANKING_WINDOW);
        }
    }
}
