/*
 * Stage-side content for MiniGame06 that connects the shared MainGameContents flow to the game
 * control. It loads the level row for the stage, shows either the timer or the score depending on
 * the stage type, and starts play when the base countdown ends. It also saves scores only on a
 * win, using the clear time for normal stages and the catch count for endless ones. Endless
 * level-ups stop at the last level in the master data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;

namespace MiniGame06 {
    public class Minigame06_GameStage : MainGameContents {
        #region serialize field
        /// <summary>
        /// ステージレベル取得用データ.
        /// </summary>
        [SerializeField]
        [Header ( "ステージレベルマスターデータ" )]
        private MiniGame06_StageLevel _StageLevelData;

        /// <summary>
        /// ゲームマネージャー.
        /// </summary>
        [SerializeField]
        [Header ( "ゲームコントロールマネージャー" )]
        private MiniGame06_GameControl _GameControl;

        /// <summary>
        /// ミニゲームデータ.
        /// </summary>
        [SerializeField]
        [Header ( "ミニゲームデータ" )]
        private MiniGame06Data _MinigameData;
        #endregion

        /// <summary>
        /// ミニゲーム６でのゲームステージ毎のレベルパラメーター.
        /// </summary>
        private MiniGame06_StageLevel.Param LevelParam_;
        /// <summary>
        /// ミニゲーム６でのゲームステージ毎のレベルパラメーターのプロパティ.
        /// </summary>
        public MiniGame06_StageLevel.Param getLevelParam_ { get { return LevelParam_; } }

        /// <summary>
        /// ステージレベルデータの読み込み.
        /// </summary>
        protected override void GetStageData ( ) {
            // MainGameContentsの関数も実行.
            base.GetStageData ( );

            // レベルマスターデータの取得.
            LevelParam_ = _StageLevelData.sheets [ 0 ].list [ StageParam_._LevelId ];
        }

        /// <summary>
        /// 初期設定.
        /// </summary>
        public override IEnumerator ContentsSetting ( ) {
            // The base setup runs first; the time manager is then set to count time for time
            // attack, and the game control's Init runs last.
            yield return base.ContentsSetting ( );
            GameManager._Instance.getTimeManager_.Init ( TimeManager.eCheckTimeType.TIME_ATACK_COUNT );
            _GameControl.Init ( );
        }

        /// <summary>
        /// コモンキャンバスのセッティング.
        /// </summary>
        protected override IEnumerator SettingCommonCanvas ( ) {
            // A normal stage shows the sub-header timer and an endless stage shows the sub-header
            // score; other stage types change neither setting.
            switch ( StageParam_._StageType ) {
            case StageParam.eSTAGE_TYPE.NORMAL:
                _CommonSettingParameter._SubTime = true;
                break;
            case StageParam.eSTAGE_TYPE.ENDRESS:
                _CommonSettingParameter._SubScore = true;
                break;
            }
            return base.SettingCommonCanvas();
        }

        /// <summary>
        /// カウントダウンの実行.
        /// </summary>
        protected override IEnumerator CountDown ( ) {
            // Play starts exactly when the base countdown coroutine finishes, and not before.
            yield return StartCoroutine ( base.CountDown ( ) );
            _GameControl.GameStart ( );
        }

        /// <summary>
        /// スコアセーブ.
        /// </summary>
        protected override void SaveScore ( ) {
            // 勝利したかどうか.
            if ( WinLose_ == CommonDefine.eWIN_LOSE.WIN ) {
                // ランキング保存.
                switch ( StageParam_._StageType ) {
                case StageParam.eSTAGE_TYPE.NORMAL:
                    // A normal stage ranks the time difference recorded by the time manager, and
                    // the timer is stopped on clear.
                    NewRecordListNum_ = UserData_.AddScore ( GameManager._Instance.getTimeManager_.getTimeDifference_, RankingId_, _RankingMasterData._DataList [ RankingId_ ]._RankingType );
                    break;
                case StageParam.eSTAGE_TYPE.ENDRESS:
                    // Endless mode ranks the number of catches gathered across all its rounds.
                    NewRecordListNum_ = UserData_.AddScore ( _GameControl.getCatchEnemyScore_, RankingId_, _RankingMasterData._DataList [ RankingId_ ]._RankingType );
                    break;
                }
            }
        }

        /// <summary>
        /// 実績セーブ.
        /// </summary>
        protected override void SaveAchieve ( ) {
        }

        /// <summary>
        /// ステージレベルのパラメーターアップ.
        /// </summary>
        public override void StageLevelUp ( ) {
            // マスターデータの個数とステージレベルを足した数を比べて用意されているステージ数を超えていたら処理しない.
            if ( StageLevel_ + 1 >= _StageLevelData.sheets [ 0 ].list.Count ) {
                // With 5 level entries and StageLevel_ at 4, 4 + 1 >= 5 returns here, so the game
                // stays on the last entry and the list index below stays in range.
                return;
            }
            // ステージレベルアップ処理.
            base.StageLevelUp ( );
            // マスターデータの情報に変更.
            LevelParam_ = _StageLevelData.sheets [ 0 ].list [ StageLevel_ ];
        }
    }
}
