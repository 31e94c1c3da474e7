/*
 * Runs one stage of the block puzzle by overriding the phase coroutines of MainGameContents.
 * GetStageData picks the level parameters. ContentsSetting builds the grid from the stage's block
 * list and sets up either a countdown timer or a move allowance, and SettingCommonCanvas chooses
 * the matching header counter before the base canvas setup. During play it starts ray input and
 * waits until the main game status changes or, on normal stages, until the timer check stops.
 * GameEnd then turns an undecided normal stage into a loss and stops rays and time checks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;

namespace MiniGame02
{
    public class Minigame02_GameStage : MainGameContents
    {
        //RayManager
        [SerializeField]
        [Header("RayManager")]
        Common.RayManager _RayManager = default;

        //BlockManager
        [SerializeField]
        [Header("BlockManager")]
        BlockManager _BlockManager = default;

        //ステージ生成Manager
        [SerializeField]
        [Header("ステージ生成Manager")]
        MiniGame02_CreateStage _CreateStageManager = default;

        //ステージデータManager
        [SerializeField]
        [Header("ステージデータManager")]
        MiniGame02_StageDataManager _StageDataManager = default;

        //ステージレベルScriptableObject
        [SerializeField]
        [Header("ステージレベルデータ")]
        MiniGame02_StageLevelData _StageLevelData = default;

        //ミニゲームデータScriptableObject
        [SerializeField]
        [Header("ステージデータScriptableObject")]
        MiniGame02Data _MiniGameData = default;

        //時間制限ステージのスコア_追加Image
        [SerializeField]
        [Header("時間制限ステージのスコア表示画像")]
        Sprite _TimeLimitScoreSprite = default;
        
        //手数制限ステージのスコア_追加Image
        [SerializeField]
        [Header("手数制限ステージのスコア表示画像")]
        Sprite _MoveLimitScoreSprite = default;

        //ステージレベルのデータ
        private MiniGame02_StageLevelData.Param StageLevelParam_ = default;


        /// <summary>
        /// This stays null until GetStageData runs; ContentsSetting reads it, so GetStageData must
        /// run first.
        /// </summary>
        public MiniGame02_StageLevelData.Param getStageLevelParam_ { get { return StageLevelParam_; } } 


        #region 実装
        public override IEnumerator ContentsSetting()
        {
            //総合設定
            yield return base.ContentsSetting();

            // BlockManager is initialized before CreateStage appends cells and blocks to its
            // lists.
            _BlockManager.Init();

            //生成するブロックを取得
            List<BlockBase.eBLOCK_TYPE> SetBlockTypeList_ = _StageDataManager.GetStageBlockInfo(StageParam_._StageId);
            // The block layout comes from the stage data manager by stage ID, while the level
            // parameters come from the level asset by level ID.
            _CreateStageManager.CreateStage(SetBlockTypeList_);

            // Normal stages start a time limit of the level's TimeLimit_. Move-limit stages add
            // the level's BlockMoveLimit_ to the header's knockout counter, so a level with 15
            // moves adds 15 to whatever it holds. Any other stage type gets neither.
            switch (StageParam_._StageType)
            {
                //通常ステージ
                case StageParam.eSTAGE_TYPE.NORMAL:
                    //TimeManagerのデータ
                    GameManager._Instance.getTimeManager_.Init(TimeManager.eCheckTimeType.TIME_LIMIT_COUNT, 
                                                                                                           StageLevelParam_.TimeLimit_ , 1f);
                    break;

                //次ブロック移動ブロック限定クリアステージ
                case StageParam.eSTAGE_TYPE.BLOCK_MOVE_LIMIT:
                    //ブロック移動可能数設定
                    CommonCanvas._Instance.GetSubHeader_.getHeaderKnockoutCount.AddScore(StageLevelParam_.BlockMoveLimit_);
                    break;
            }
        }


        protected override void GetStageData()
        {
            //ステージに基づいたデータ取得
            base.GetStageData();

            // Only the first sheet is read, and _LevelId is used as a list position rather than
            // matched against Param.Level_: level ID 2 returns the third Param. An ID past the end
            // of the list throws ArgumentOutOfRangeException.
            StageLevelParam_ = _StageLevelData.sheets[0].list[StageParam_._LevelId];
        }


        protected override IEnumerator SettingCommonCanvas()
        {
            // Normal stages turn on _SubTime and show the time counter with the time-limit sprite
            // at the common X position. Move-limit stages turn on _SubScore and show the knockout
            // counter with the move-limit sprite at the X position from MiniGame02Data.
            switch (StageParam_._StageType)
            {
                //通常ステージ
                case StageParam.eSTAGE_TYPE.NORMAL:
                    //引き算パーツ使用
                    _CommonSettingParameter._SubTime = true;
                    _CommonSettingParameter._SubScore = false;

                    //残り時間に合わせた画像表示
                    CommonCanvas._Instance.GetSubHeader_.getHeaderTimeCount.SettingCountImage(_TimeLimitScoreSprite, CommonDefine.cSUBMENU_TIMELIMIT_TEXT_POSITION_X);
                    break;

                //移動回数制限らステージ
                case StageParam.eSTAGE_TYPE.BLOCK_MOVE_LIMIT:
                    //足し算パーツ使用
                    _CommonSettingParameter._SubTime = false;
                    _CommonSettingParameter._SubScore = true;

                    //Moveフェイスに基づいた画像表示
                    CommonCanvas._Instance.GetSubHeader_.getHeaderKnockoutCount.SettingCountImage(_MoveLimitScoreSprite, _MiniGameData._MoveLimitScorePositionX);
                    break;
            }
            // The base call runs last so the base canvas setup sees the flags chosen above.
            yield return base.SettingCommonCanvas();
        }


        /// <summary>
        /// Initialize, GameLoop and CountDown only pass through to the base coroutines.
        /// </summary>
        public override IEnumerator Initialize()
        {
            //初期化
            yield return base.Initialize();

        }


        protected override IEnumerator GameLoop()
        {
            //ゲームループ
            yield return base.GameLoop();
        }


        protected override IEnumerator GameStart()
        {
            // The status is set to COUNT_DOWN before the base start sequence runs.
            MainGameStatus_ = eMAINGAME_STATUS.COUNT_DOWN;

            //カウントダウン
            yield return base.GameStart();

        }


        protected override IEnumerator CountDown()
        {
            //カウントダウン
            yield return base.CountDown();

        }


        protected override IEnumerator MainGameProcess()
        {
            //ゲーム中の挙動
            _RayManager.setRayFlag2D_ = true;
            // Ray input is turned on only at the start of play and is stopped again in GameEnd
            // through setRayLoopFlag_.
            _RayManager.StartRay();

            switch (StageParam_._StageType)
            {
                //通常ステージ
                case StageParam.eSTAGE_TYPE.NORMAL:
                    //繰り返し時間制限チェック
                    StartCoroutine(GameManager._Instance.getTimeManager_.CheckTime());

                    // Polls once per frame; the loop ends when the time check flag is cleared or
                    // when the status leaves MAINGAME, whichever comes first.
                    while (GameManager._Instance.getTimeManager_.isCheckTimeFlag_
                           && MainGameStatus_ == eMAINGAME_STATUS.MAINGAME)
                    {
                        yield return null;
                    }

                    break;

                case StageParam.eSTAGE_TYPE.BLOCK_MOVE_LIMIT:

                    // Move-limit stages have no timer here; the wait ends only when
                    // MainGameStatus_ is changed elsewhere.
                    while (MainGameStatus_ == eMAINGAME_STATUS.MAINGAME)
                    {
                        yield return null;
                    }

                    break;
            }
        }


        /// <summary>
        /// Only normal stages get a default result: if nothing set WinLose_ before play ended, it
        /// becomes LOSE. Move-limit stages keep whatever WinLose_ already holds.
        /// </summary>
        protected override IEnumerator GameEnd()
        {
            //終了
            switch (StageParam_._StageType)
            {
                //通常ステージ
                case StageParam.eSTAGE_TYPE.NORMAL:
                    //時間内にクリアに達していなければ
                    if (WinLose_ == CommonDefine.eWIN_LOSE.NONE)
                    {
                        //負け
                        WinLose_ = CommonDefine.eWIN_LOSE.LOSE;
                    }
                    break;
            }

            //Rayを停止
            _RayManager.setRayLoopFlag_ = false;
            // Clears the flag that the normal-stage wait loop polls, for both stage types, before
            // the base end effect runs.
            GameManager._Instance.getTimeManager_.isCheckTimeFlag_ = false;

            //ゲーム終了演出
            yield return base.GameEnd();

        }


        protected override IEnumerator GameEndEfect()
        {
            //ゲーム終了演出
            yield return base.GameEndEfect();
        }


        /// <summary>
        /// Uninitialize, SaveScore and SaveAchieve add nothing of their own; the base versions run
        /// as they are.
        /// </summary>
        public override IEnumerator Uninitialize()
        {
            //初期化にシーンで使用した要素をすべて消去
            yield return base.Uninitialize();
        }


        protected override void SaveScore()
        {
            //通常のセーブ
            base.SaveScore();
        }


        protected override void SaveAchieve()
        {
            //実績開放データ
            base.SaveAchieve();
        }


        #endregion
    }
}
