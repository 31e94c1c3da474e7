/*
 * Runs one MiniGame08 stage by overriding the MainGameContents lifecycle coroutines. Setup fills a
 * three-point HP gauge, puts the shared timer in TIME_ATACK_COUNT mode and picks the level row
 * from the first sheet of the level asset. When the countdown ends, GameMain starts character
 * showing, touch rays and the timer. CheckGameEnd then either wins a NORMAL stage or levels up an
 * ENDRESS stage. GameEnd stops rays and time checking, and SaveScore records time for NORMAL wins
 * and kill count for ENDRESS wins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace MiniGame08
{
    /// <summary>
    /// ミニゲーム08ステージ管理クラス
    /// [UseCase] MiniGame08_Stage
    /// </summary>
    public class Minigame08_GameStage : MainGameContents
    {
        private const int HP_MAX = 3;

        [SerializeField, Header("MiniGame08_CharacterManager")]
        private MiniGame08_CharacterManager _CharacterManager;

        [SerializeField, Header("ステージ情報ScriptableObject")]
        private MiniGame08_StageLevelData _LevelData;

        [SerializeField, Header("RayManager")]
        private Common.RayManager _RayManager;

        [SerializeField, Header("敗北時のフラッシュの色")]
        private Color _LoseFlashColor;
        public Color getLoseFlashColor_ { get { return _LoseFlashColor; } }

        /// <summary>
        /// ステージのレベル情報格納
        /// </summary>
        private MiniGame08_StageLevelData.Param LevelParam_;
        /// <summary>
        /// Read-only view of the current level row; StageLevelUp replaces it during ENDRESS play.
        /// </summary>
        public MiniGame08_StageLevelData.Param getLevelParam_ { get { return LevelParam_; } }

        /// <summary>
        /// コンテンツ設定
        /// </summary>
        public override IEnumerator ContentsSetting()
        {
            yield return base.ContentsSetting();

            //HPゲージ設定
            _CharacterManager.isHpGauge_.Init(HP_MAX);

            // Only the check type is chosen here; GameMain later starts the CheckTime coroutine
            // and GameEnd clears isCheckTimeFlag_.
            Common.GameManager._Instance.getTimeManager_.Init(Common.TimeManager.eCheckTimeType.TIME_ATACK_COUNT, 0f, 0f);
        }


        /// <summary>
        /// ゲームスタートナンバーの記録
        /// </summary>
        protected override void GetStageData()
        {
            base.GetStageData();

            // Only the first sheet is used; _LevelId must be a valid row index, or the List
            // indexer throws ArgumentOutOfRangeException.
            LevelParam_ = _LevelData.sheets[0].list[StageParam_._LevelId];
        }

        /// <summary>
        /// 共通キャンバスの設定
        /// </summary>
        /// <returns></returns>
        protected override IEnumerator SettingCommonCanvas()
        {
            switch (StageParam_._StageType)
            {
                // ゲーム種類と合わせる
                case StageParam.eSTAGE_TYPE.NORMAL:
                    // The sub display matches what SaveScore records: time for NORMAL, score for
                    // ENDRESS. Any other stage type sets neither flag.
                    _CommonSettingParameter._SubTime = true;
                    break;
                case StageParam.eSTAGE_TYPE.ENDRESS:
                    _CommonSettingParameter._SubScore = true;
                    break;
            }
            // The flags are set before the base enumerator is returned, so the base canvas setup
            // sees them.
            return base.SettingCommonCanvas();
        }

        /// <summary>
        /// ゲーム初期化
        /// </summary>
        public override IEnumerator Initialize()
        {
            yield return base.Initialize();

        }

        /// <summary>
        /// ゲームループ
        /// </summary>
        /// <returns></returns>
        protected override IEnumerator GameLoop()
        {
            yield return base.GameLoop();

        }

        /// <summary>
        /// ゲーム開始
        /// </summary>
        protected override IEnumerator GameStart()
        {
            // The status becomes COUNT_DOWN before the base start sequence runs.
            MainGameStatus_ = eMAINGAME_STATUS.COUNT_DOWN;
            yield return base.GameStart();
        }

        /// <summary>
        /// カウントダウン
        /// </summary>
        protected override IEnumerator CountDown()
        {
            yield return base.CountDown();

            // GameMain runs only after the base countdown coroutine has finished, so characters,
            // rays and the timer start together when the countdown ends.
            GameMain();
        }

        /// <summary>
        /// メインゲーム
        /// </summary>
        protected override IEnumerator MainGameProcess()
        {
            yield return base.MainGameProcess();
        }

        /// <summary>
        /// ゲーム結果
        /// </summary>
        protected override IEnumerator GameEnd()
        {
            // Rays and time checking are switched off before the base end processing runs.
            _RayManager.setRayLoopFlag_ = false;

            Common.GameManager._Instance.getTimeManager_.isCheckTimeFlag_ = false;

            yield return base.GameEnd();
        }

        /// <summary>
        /// ゲーム結果演出
        /// </summary>
        /// <returns></returns>
        protected override IEnumerator GameEndEfect()
        {
            yield return base.GameEndEfect();
        }

        /// <summary>
        /// ゲーム終了
        /// </summary>
        public override IEnumerator Uninitialize()
        {
            yield return base.Uninitialize();
        }

        /// <summary>
        /// スコア保存処理
        /// </summary>
        protected override void SaveScore()
        {

            // Only a win is recorded; on a loss NewRecordListNum_ is left unchanged.
            if (WinLose_ == Common.CommonDefine.eWIN_LOSE.WIN)
            {
                switch (StageParam_._StageType)
                {
                    case StageParam.eSTAGE_TYPE.NORMAL:
                        // Both modes store under RankingId_, using that ranking's type from the
                        // master data. NORMAL stores the timer's difference, and ENDRESS stores
                        // the kill count.
                        NewRecordListNum_ = UserData_.AddScore(Common.GameManager._Instance.getTimeManager_.getTimeDifference_
                                 , RankingId_, _RankingMasterData._DataList[RankingId_]._RankingType);

                        break;
                    case StageParam.eSTAGE_TYPE.ENDRESS:
                        NewRecordListNum_ = UserData_.AddScore(_CharacterManager.getKillEnemyCount_
                                 , RankingId_, _RankingMasterData._DataList[RankingId_]._RankingType);
                        break;
                }
            }
        }

        /// <summary>
        /// 達成条件保存処理
        /// </summary>
        protected override void SaveAchieve()
        {
        }

        /// <summary>
        /// ステージレベルアップ
        /// </summary>
        public override void StageLevelUp()
        {
            // 最後のレベルに到達していた場合は更新を行わず戻る
            if (StageLevel_ + 1 >= _LevelData.sheets[0].list.Count)
                return;

            // Reached only when a next row exists. With 5 rows, StageLevel_ 3 passes (3+1=4 < 5),
            // but StageLevel_ 4 returns early (5 >= 5) and keeps the last row in force.
            base.StageLevelUp();

            // The row is re-read after base.StageLevelUp, so it follows whatever StageLevel_ the
            // base leaves.
            LevelParam_ = _LevelData.sheets[0].list[StageLevel_];
        }

        /// <summary>
        /// ゲームメイン
        /// </summary>
        private void GameMain()
        {
            // The game starts with 0f here, whereas an ENDRESS level-up passes isKillBossTime_
            // instead.
            _CharacterManager.Init(0f);

            _CharacterManager.StartShowCharacter();

            // Both 3D and 2D ray checks are enabled before StartRay begins the ray loop.
            _RayManager.setRayFlag3D_ = true;
            _RayManager.setRayFlag2D_ = true;
            _RayManager.StartRay();

            // The timer's CheckTime runs as a coroutine owned by this component.
            StartCoroutine(Common.GameManager._Instance.getTimeManager_.CheckTime());
        }

        /// <summary>
        /// ゲームが終了したか確認
        /// </summary>
        public void CheckGameEnd()
        {
            // In ENDRESS this method never sets GAMEEND or WinLose_. It only levels up or keeps
            // showing characters.
            switch (StageParam_._StageType)
            {
                case StageParam.eSTAGE_TYPE.NORMAL:
                    if (_CharacterManager.getRestEnemyVal_ <= 0)
                    {
                        MainGameStatus_ = eMAINGAME_STATUS.GAMEEND;
                        WinLose_ = Common.CommonDefine.eWIN_LOSE.WIN;
                    }
                    else
                    {
                        // When enemies remain, the show flag is set again before showing resumes;
                        // the ENDRESS else-branch resumes without setting it.
                        _CharacterManager.setCharacterShowFlag_ = true;

                        _CharacterManager.StartShowCharacter();
                    }
                    break;
                case StageParam.eSTAGE_TYPE.ENDRESS:
                    if (_CharacterManager.getRestEnemyVal_ <= 0)
                    {
                        // Order matters for the level row: StageLevelUp swaps the row first, then
                        // the manager is re-initialised, the show flag is set and the next wave
                        // starts.
                        StageLevelUp();
                        _CharacterManager.Init(_CharacterManager.isKillBossTime_);
                        _CharacterManager.setCharacterShowFlag_ = true;
                        _CharacterManager.StartShowCharacter();
                    }
                    else
                    {
                        _CharacterManager.StartShowCharacter();
                    }
                    break;
            }
        }
    }
}
