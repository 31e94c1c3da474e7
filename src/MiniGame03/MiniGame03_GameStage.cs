/*
 * Runs one mini-game stage on top of MainGameContents by overriding its coroutine steps. Stage
 * data picks a level row, setup starts a time-attack timer and prepares the characters, and the
 * main loop keeps showing enemies while the status stays MAINGAME. StageEnd ends a cleared stage:
 * normal stages record a win and switch to GAMEEND, while endless stages only raise the level.
 * Score saving happens only after a win and stores the elapsed time for normal stages and the kill
 * count for endless ones.
 */
using UnityEngine;
using System.Collections;

namespace MiniGame03
{
    public class MiniGame03_GameStage : MainGameContents
    {
        [SerializeField, Header("キャラクター管理マネージャー")]
        private MiniGame03_CharacterManager _CharacterManager;
        /// <summary>
        /// 各ステージごとの難易度を制御するマスターデータ
        /// </summary>
        [SerializeField, Header("ステージレベルマスターデータ")]
        private MiniGame03_StageLevelData _StageLevelData;

        [SerializeField, Header("Ray管理マネージャ")]
        private Common.RayManager _RayManager;

        /// <summary>
        /// ゲームレベルごとのデータ
        /// </summary>
        private MiniGame03_StageLevelData.Param LevelParam_;

        /// <summary>
        /// Filled from the user's new-record list in SaveScore before the new score is added, and
        /// stays -1 until a win is saved.
        /// </summary>
        private int PastNewRecord_ = -1;

        public MiniGame03_StageLevelData getStageLevelData { get { return _StageLevelData; } }
        public MiniGame03_StageLevelData.Param getLevelParam_ { get { return LevelParam_; } }

        public override IEnumerator ContentsSetting()
        {
            yield return base.ContentsSetting();

            Common.GameManager._Instance.getTimeManager_.Init(Common.TimeManager.eCheckTimeType.TIME_ATACK_COUNT, 0, 0);

            // Only normal stages add the level's CharacterVal_ to the knockout-count header, while
            // endless stages get the score sub header from SettingCommonCanvas.
            if (StageParam_._StageType == StageParam.eSTAGE_TYPE.NORMAL)
            {
                Common.CommonCanvas._Instance.GetSubHeader_.getHeaderKnockoutCount.AddScore(LevelParam_.CharacterVal_);
            }

            _CharacterManager.getSpecialAtack_.Init();
            _CharacterManager.Init();
        }

        protected override void GetStageData()
        {
            base.GetStageData();
            // Picks the level row by the stage's level id from the first sheet, and an id outside
            // the list throws. ContentsSetting reads LevelParam_ set here.
            LevelParam_ = _StageLevelData.sheets[0].list[StageParam_._LevelId];
        }

        protected override IEnumerator SettingCommonCanvas()
        {
            // Normal stages turn on the time sub header and endless stages the score sub header,
            // and any other stage type leaves both flags unchanged. The flags are set before the
            // base call so that it sees them.
            switch (StageParam_._StageType)
            {
                case StageParam.eSTAGE_TYPE.NORMAL:
                    _CommonSettingParameter._SubTime = true;
                    _CommonSettingParameter._SubScore = false;
                    break;

                case StageParam.eSTAGE_TYPE.ENDRESS:
                    _CommonSettingParameter._SubTime = false;
                    _CommonSettingParameter._SubScore = true;
                    break;
            }
            yield return base.SettingCommonCanvas();
        }

        public override IEnumerator Initialize()
        {
            yield return base.Initialize();
        }

        protected override IEnumerator GameLoop()
        {
            yield return base.GameLoop();
        }

        protected override IEnumerator GameStart()
        {
            // The status becomes COUNT_DOWN before the base start step runs.
            MainGameStatus_ = eMAINGAME_STATUS.COUNT_DOWN;
            yield return base.GameStart();
        }

        protected override IEnumerator CountDown()
        {
            yield return base.CountDown();
        }

        protected override IEnumerator MainGameProcess()
        {
            // The time check runs as its own coroutine alongside this loop, and 2D ray casting is
            // switched on before the rays start.
            StartCoroutine(Common.GameManager._Instance.getTimeManager_.CheckTime());
            _RayManager.setRayFlag2D_ = true;
            _RayManager.StartRay();

            // Each pass waits for a whole ShowEnemy round, so a status change is only noticed
            // between rounds.
            while (MainGameStatus_ == eMAINGAME_STATUS.MAINGAME)
            {
                yield return StartCoroutine(_CharacterManager.ShowEnemy());
            }
        }

        protected override IEnumerator GameEnd()
        {
            _RayManager.setRayLoopFlag_ = false;

            // After a normal-stage win, the special button is locked and the end waits frame by
            // frame until no enemy is shown and the player is neither attacking nor using the
            // special attack. Only then does the base end step run.
            if (WinLose_ == Common.CommonDefine.eWIN_LOSE.WIN && StageParam_._StageType == StageParam.eSTAGE_TYPE.NORMAL)
            {
                _CharacterManager.getSpecialAtack_.getSpecialButton.ButtonLock();
                while (_CharacterManager.getNowShowEnemyVal_ > 0 || _CharacterManager.getPlayer_.isCharacterStatus_ == MiniGame03_CharacterBase.eCHARACTER_STATUS.ATACK|| _CharacterManager.getPlayer_.isCharacterStatus_ == MiniGame03_CharacterBase.eCHARACTER_STATUS.SPECIAL_ATACK)
                {
                    yield return null;
                }
            }

            yield return base.GameEnd();
        }

        protected override IEnumerator GameEndEfect()
        {
            yield return base.GameEndEfect();
        }

        public override IEnumerator Uninitialize()
        {
            yield return base.Uninitialize();
        }

        protected override void SaveScore()
        {
            // Only a win saves a score, and a loss goes straight to the base save.
            if (WinLose_ == Common.CommonDefine.eWIN_LOSE.WIN)
            {
                //スコアを保存
                PastNewRecord_ = Common.GameManager._Instance.GetUserDataManager.IsUserData._NewRecordNumList[RankingId_];

                // Normal stages rank by the timer's time difference and endless stages by total
                // kills, and AddScore's result is kept as the new-record position.
                switch (StageParam_._StageType)
                {
                    case StageParam.eSTAGE_TYPE.NORMAL:
                        NewRecordListNum_ = UserData_.AddScore(
                            Common.GameManager._Instance.getTimeManager_.getTimeDifference_,
                            RankingId_,
                            _RankingMasterData._DataList[RankingId_]._RankingType
                            );
                        break;

                    case StageParam.eSTAGE_TYPE.ENDRESS:
                        NewRecordListNum_ = UserData_.AddScore(
                            _CharacterManager.getTotalKillEnemyCount_,
                            RankingId_,
                            _RankingMasterData._DataList[RankingId_]._RankingType
                            );
                        break;
                }
            }

            base.SaveScore();
        }

        protected override void SaveAchieve()
        {
            base.SaveAchieve();
        }

        public void StageEnd()
        {
            // For normal stages this stops the timer and sets WIN and GAMEEND, which ends the
            // MainGameProcess loop after the current round. For endless stages it only levels up,
            // so play goes on.
            switch (StageParam_._StageType)
            {
                case StageParam.eSTAGE_TYPE.NORMAL:
                    Common.GameManager._Instance.getTimeManager_.isCheckTimeFlag_ = false;
                    WinLose_ = Common.CommonDefine.eWIN_LOSE.WIN;
                    MainGameStatus_ = eMAINGAME_STATUS.GAMEEND;
                    break;

                case StageParam.eSTAGE_TYPE.ENDRESS:
                    StageLevelUp();
                    break;
            }
        }

        public override void StageLevelUp()
        {
            // Stops at the last row: with 5 rows and StageLevel_ at 4, 4+1 >= 5, so nothing
            // changes and the last row stays in use.
            if (StageLevel_ + 1 >= _StageLevelData.sheets[0].list.Count)
                return;

            base.StageLevelUp();
            // The row is read with StageLevel_ after the base call, and its CharacterSpeed_
            // becomes the characters' game speed.
            LevelParam_ = _StageLevelData.sheets[0].list[StageLevel_];

            _CharacterManager.isGameSpeed_ = LevelParam_.CharacterSpeed_;
        }
    }
}
