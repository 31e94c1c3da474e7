/*
 * Adapts the shared mini-game stage flow from MainGameContents to this game by overriding its
 * coroutine phases and hooks. GetStageData picks a row from the first sheet of the serialized
 * level data using the stage's level id, and StageLevelUp moves to a later row without going past
 * the end of that sheet. For stage id 0, GameStart plays the start explanation before the
 * countdown. MainGameProcess starts the time manager's check coroutine and the game main. On a
 * win, SaveScore records elapsed time for normal stages or the cut score for endless stages, and
 * then the base class handles ranking.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Common.UI;

namespace MiniGame05
{
    public class MiniGame05_GameStage : MainGameContents
    {
        /// <summary>
        /// ステージレベルマスターデータ
        /// </summary>
        [SerializeField]
        [Header("ステージレベルマスターデータ")]
        private MiniGame05_StageLevel _StageLevelData;

        /// <summary>
        /// Returns whatever GetStageData or StageLevelUp last stored, so it should be read only
        /// after stage data has been loaded.
        /// </summary>
        public MiniGame05_StageLevel.Param getLevelParam_
        {
            get
            {
                return LevelParam_;
            }
        }

        /// <summary>
        /// ゲームメイン処理クラス
        /// </summary>
        [SerializeField]
        [Header("ゲームメイン処理クラス")]
        private MiniGame05_GameMain _GameMain;

        /// <summary>
        /// 切った数の表記画像
        /// </summary>
        [SerializeField]
        [Header("切った数の表記画像")]
        private Sprite _HeaderCutScoreImage;

        /// <summary>
        /// 開始時の説明オブジェクト
        /// </summary>
        [SerializeField]
        [Header("開始時の説明オブジェクト")]
        private MiniGame05_StartExplanation _StartExplanation;

        /// <summary>
        /// Current level row, first taken from StageParam_._LevelId and then replaced on each
        /// level-up.
        /// </summary>
        private MiniGame05_StageLevel.Param LevelParam_;

        /// <summary>
        /// Holds -1 until a winning result is saved, when it takes the user's stored new-record
        /// number for this ranking id.
        /// </summary>
        private int PastNewRecord_ = -1;

        /// <summary>
        /// コンテンツの全体的な処理
        /// </summary>
        public override IEnumerator ContentsSetting()
        {
            yield return base.ContentsSetting();

            // Sets the time manager to time-attack count mode with zero values, but its CheckTime
            // coroutine is only started later, in MainGameProcess.
            Common.GameManager._Instance.getTimeManager_.Init(Common.TimeManager.eCheckTimeType.TIME_ATACK_COUNT, 0f, 0f);

            _GameMain.Init();
        }

        /// <summary>
        /// リストの中からステージ設定を取ってくる
        /// </summary>
        protected override void GetStageData()
        {
            base.GetStageData();

            // Only sheet 0 is used, and the level id indexes its list directly, so an id beyond
            // the list's size throws instead of falling back to a default row.
            LevelParam_ = _StageLevelData.sheets[0].list[StageParam_._LevelId];
        }

        /// <summary>
        /// CommonCanvas表示設定の変更処理(サブヘッダーのようなコンテンスによって見た目が違いが出るものの処理)
        /// </summary>
        protected override IEnumerator SettingCommonCanvas()
        {
            // Normal stages show the time sub-header and endless stages show the score sub-header;
            // any other stage type leaves both flags as they were.
            switch (StageParam_._StageType)
            {
                case StageParam.eSTAGE_TYPE.NORMAL:
                    _CommonSettingParameter._SubTime = true;
                    _CommonSettingParameter._SubScore = false;
                    break;
                case StageParam.eSTAGE_TYPE.ENDRESS:
                    _CommonSettingParameter._SubTime = false;
                    _CommonSettingParameter._SubScore = true;
                    // Endless mode swaps the sub-header counter image for the cut-count image,
                    // placed at the shared cut-text X position.
                    Common.CommonCanvas._Instance.GetSubHeader_.getHeaderKnockoutCount.SettingCountImage(_HeaderCutScoreImage,Common.CommonDefine.cSUBMENU_CUT_TEXT_POSITION_X);
                    break;
            }

            // Runs after the flags are set so that the base class applies this game's sub-header
            // choice.
            yield return base.SettingCommonCanvas();
        }

        /// <summary>
        /// ゲーム本編に行く前の初期設定
        /// </summary>
        public override IEnumerator Initialize()
        {
            yield return base.Initialize();
        }

        /// <summary>
        /// ゲームをプレイしてる間のループ処理
        /// （開始前処理後からゲーム終了判定して終了処理までいくまでの処理）
        /// </summary>
        protected override IEnumerator GameLoop()
        {
            yield return base.GameLoop();
        }

        /// <summary>
        /// ゲーム開始時の初期設定
        /// </summary>
        protected override IEnumerator GameStart()
        {
            // Only stage id 0 shows the explanation, and GameStart waits for it to finish before
            // switching to the countdown.
            if (StageParam_._StageId == 0)
            {
                yield return StartCoroutine(_StartExplanation.ShowExplanation());
            }

            MainGameStatus_ = eMAINGAME_STATUS.COUNT_DOWN;

            yield return base.GameStart();
        }

        /// <summary>
        /// カウントダウン
        /// </summary>
        protected override IEnumerator CountDown()
        {
            yield return base.CountDown();
        }

        /// <summary>
        /// ゲームをプレイしてる間の処理(ミニゲームの中身の処理)
        /// </summary>
        protected override IEnumerator MainGameProcess()
        {
            // CheckTime is started without being awaited, so it keeps running alongside the base
            // play loop.
            StartCoroutine(Common.GameManager._Instance.getTimeManager_.CheckTime());

            _GameMain.MainGameStart();

            yield return base.MainGameProcess();
        }

        /// <summary>
        /// ゲーム終了のボタンを押した後の処理
        /// </summary>
        protected override IEnumerator GameEnd()
        {
            yield return base.GameEnd();
        }

        /// <summary>
        /// ゲーム終了のボタンを押した後の演出
        /// </summary>
        protected override IEnumerator GameEndEfect()
        {
            yield return base.GameEndEfect();
        }

        /// <summary>
        /// ゲーム終了時の初期設定
        /// </summary>
        public override IEnumerator Uninitialize()
        {
            yield return base.Uninitialize();
        }

        /// <summary>
        /// スコアの保存
        /// </summary>
        protected override void SaveScore()
        {
            // Only a WIN adds a score here; any other result goes straight to base.SaveScore.
            switch (WinLose_)
            {
                case Common.CommonDefine.eWIN_LOSE.WIN:

                    // Read before AddScore, so this holds the new-record number from before the
                    // current score was added.
                    PastNewRecord_ = Common.GameManager._Instance.GetUserDataManager.IsUserData._NewRecordNumList[RankingId_];

                    switch (StageParam_._StageType)
                    {
                        case StageParam.eSTAGE_TYPE.NORMAL:

                            // Normal stages save the time manager's time difference as the score,
                            // ranked by the master data's ranking type for this ranking id.
                            NewRecordListNum_ = UserData_.AddScore(Common.GameManager._Instance.getTimeManager_.getTimeDifference_, RankingId_, _RankingMasterData._DataList[RankingId_]._RankingType);

                            break;
                        case StageParam.eSTAGE_TYPE.ENDRESS:

                            // Endless stages save the game main's cut count instead of a time.
                            NewRecordListNum_ = UserData_.AddScore(_GameMain.getCutScore_, RankingId_, _RankingMasterData._DataList[RankingId_]._RankingType);

                            break;
                    }

                    break;
            }

            //ランキング等の処理を行うのでベースクラスの最後に移動;
            base.SaveScore();
        }

        /// <summary>
        /// 実績の保存
        /// </summary>
        protected override void SaveAchieve()
        {
        }

        /// <summary>
        /// ステージレベルアップ
        /// </summary>
        public override void StageLevelUp()
        {
            // With 5 rows and StageLevel_ 4, 4+1 >= 5 so nothing changes and the last row is kept;
            // with StageLevel_ 3 the base call runs.
            if (StageLevel_ + 1 >= _StageLevelData.sheets[0].list.Count)
            {
                return;
            }

            base.StageLevelUp();

            // Must follow the base call because it reads the row at StageLevel_ as left by
            // base.StageLevelUp.
            LevelParam_ = _StageLevelData.sheets[0].list[StageLevel_];
        }
    }
}
