/*
 * Drives one MiniGame06 round as a sequence: enemy entry, then player entry, a countdown, play,
 * and then clear or game over. Init stores level and stage parameters, spawns the ninja and
 * subscribes handlers for the INIT, EXEC and CLEAR indices, while Update advances the base
 * sequence each frame. The other steps are callbacks: the ninja's landing calls SetPlayerStart,
 * the player's landing calls SetCountDown, and the stage's countdown calls GameStart. In endless
 * mode a clear respawns the ninja and loops back to GameStart, while the catch count keeps adding
 * up across rounds.
 */
using SelraRia;
using UniRx;
using UnityEngine;
using Common;

namespace MiniGame06 {
    public class MiniGame06_GameControl : SequenceMonoBehaviour {
        /// <summary>
        /// シーケンスコントロール.
        /// </summary>
        public enum GameSequence {
            /// <summary>
            /// INIT, EXEC and CLEAR have per-frame handlers; ENEMY_START, PLAYER_START and GAMEEND
            /// are waiting states that later callbacks move on from.
            /// </summary>
            GSEQ_INIT = 0,
            GSEQ_ENEMY_START,
            GSEQ_PLAYER_START,
            GSEQ_EXEC,
            GSEQ_CLEAR,
            GSEQ_GAMEEND,
            GSEQ_MAX
        }

        /// <summary>
        /// プレイヤー管理.
        /// </summary>
        [SerializeField]
        [Header ( "プレイヤーマネージャ" )]
        private PlayerManager _PlayerManager;
        /// <summary>
        /// ニンジャ管理.
        /// </summary>
        [SerializeField]
        [Header ( "ニンジャマネージャ" )]
        private NinjaManager _NinjaManager;
        /// <summary>
        /// フィールド管理.
        /// </summary>
        [SerializeField]
        [Header ( "フィールドマネージャ" )]
        private FieldManager _FieldManager;

        /// <summary>
        /// ゲームシーンパラメーター.
        /// </summary>
        [SerializeField]
        [Header ( "ミニゲームデータ" )]
        private MiniGame06Data _MinigameData;
        /// <summary>
        /// ゲームステージ.
        /// </summary>
        [SerializeField]
        [Header ( "MiniGame06 StageContents" )]
        private Minigame06_GameStage _GameStage;

        /// <summary>
        /// 体力バーエンティティ.
        /// </summary>
        [SerializeField]
        [Header ( "Hpゲージ" )]
        private HpGauge _HpGauge;

        /// <summary>
        /// RayManager.
        /// </summary>
        [SerializeField]
        [Header ( "RayManager" )]
        private RayManager _RayManager;

        /// <summary>
        /// プレイヤータッチ範囲.
        /// </summary>
        [SerializeField]
        [Header ( "タッチ範囲" )]
        private MiniGame06_TouchSpace _TouchSpace;

        /// <summary>
        /// 曲者を捕まえた数.
        /// </summary>
        private int CatchEnemyScore_;
        /// <summary>
        /// 障害物を避けた回数.
        /// </summary>
        private int AvoidObjectScore_;
        /// <summary>
        /// プレイ時間.
        /// </summary>
        private float RunTime_;
        /// <summary>
        /// クリアしたかどうか.
        /// </summary>
        private bool ClearFlag_;

        /// <summary>
        /// Hpゲージプロパティ.
        /// </summary>
        public HpGauge getHpGauge_ { get { return _HpGauge; } }
        /// <summary>
        /// RayManagerプロパティ.
        /// </summary>
        public RayManager getRayManager { get { return _RayManager; } }
        /// <summary>
        /// 曲者を捕まえたスコアプロパティ.
        /// </summary>
        public int getCatchEnemyScore_ { get { return CatchEnemyScore_; } }
        /// <summary>
        /// 障害物を避けたスコアプロパティ.
        /// </summary>
        public int getAvoidObjectScore_ { get { return AvoidObjectScore_; } }
        /// <summary>
        /// プレイ時間プロパティ.
        /// </summary>
        public float getRunTime_ { get { return RunTime_; } }
        /// <summary>
        /// ClearFlagセットプロパティ.
        /// </summary>
        public bool setClearFlag_ { set { ClearFlag_ = value; } }

        /// <summary>
        /// ステージレベルパラメータ.
        /// </summary>
        private MiniGame06_StageLevel.Param StageLevel_;
        /// <summary>
        /// ミニゲーム６でのゲームステージ毎のレベルパラメーター.
        /// </summary>
        public MiniGame06_StageLevel.Param getStageLevel_ { get { return StageLevel_; } }
        /// <summary>
        /// ミニゲームステージパラメータ.
        /// </summary>
        private StageParam StageParam_;
        /// <summary>
        /// ミニゲームステージパラメータのプロパティ.
        /// </summary>
        public StageParam getStageParam_ { get { return StageParam_; } }

        /// <summary>
        /// 初期設定.
        /// </summary>
        public void Init ( ) {
            // ゲームレベルパラメータの初期化.
            StageLevel_ = _GameStage.getLevelParam_;
            // ステージパラメータの初期化.
            StageParam_ = _GameStage.getStageParam_;
            // ゲームシーケンスのタイプを初期化.
            _SeqIndex = (int)GameSequence.GSEQ_INIT;

            // The counters are reset only here, so RestartEndlessMode keeps adding to the same
            // totals across endless rounds.
            CatchEnemyScore_ = 0;
            AvoidObjectScore_ = 0;

            _NinjaManager.CreateNinja ( _MinigameData.NinStartPos );
            // The first ninja landing starts the player's entry; SetCountDown clears this action
            // so later landings don't start it again.
            _NinjaManager.getNinjaControl.setLandingAction_ = SetPlayerStart;

            // ゲーム初期化のみでメソッド読む.
            this.OnUpdateSequence.Where ( idx => idx == (int)GameSequence.GSEQ_INIT ).Subscribe ( _ => GameSeqInit ( ) ).AddTo ( this.gameObject );
            // ゲーム実行時に呼ぶ.
            this.OnUpdateSequence.Where ( idx => idx == (int)GameSequence.GSEQ_EXEC ).Subscribe ( _ => GameSeqExec ( ) ).AddTo ( this.gameObject );
            // ゲームクリアで呼ぶ.
            this.OnUpdateSequence.Where ( idx => idx == (int)GameSequence.GSEQ_CLEAR ).Subscribe ( _ => GameSeqClear ( ) ).AddTo ( this.gameObject );
        }

        /// <summary>
        /// シーケンス更新処理.
        /// </summary>
        void Update ( ) {
            // Each frame the base sequence update runs, and the handler subscribed in Init for the
            // current _SeqIndex is reached through OnUpdateSequence.
            SequenceUpdate ( );
        }

        /// <summary>
        /// プレイヤーのスタートシーケンス指令.
        /// </summary>
        public void SetPlayerStart ( ) {
            // 登場シーケンス終了時に実行.
            _PlayerManager.CreatePlayer ( );
            // The player needs the ninja reference before its entry starts, and its own landing
            // then triggers the countdown.
            _PlayerManager.getPlayerObj_.setNinjaControl = _NinjaManager.getNinjaControl;
            _PlayerManager.getPlayerObj_.SetPlayerStateShow ( );
            _PlayerManager.getPlayerObj_.setLandingAction_ = SetCountDown;
            // 終わったらニンジャ登場させる.
            _NinjaManager.getNinjaControl.setPlayerControl_ = _PlayerManager.getPlayerObj_;
            // The ninja gets the player reference before it starts moving, because it moves
            // relative to the player.
            _NinjaManager.getNinjaControl.SetSequenceMove ( );
            // フィールド動き始める.
            _FieldManager.SetMoveStart ( );
            _SeqIndex = (int)GameSequence.GSEQ_PLAYER_START;
        }

        /// <summary>
        /// カウントダウン設定.
        /// </summary>
        public void SetCountDown ( ) {
            // 初回の移動アクションは消しておく.
            _NinjaManager.getNinjaControl.setLandingAction_ = null;
            // Setting COUNT_DOWN hands control to the stage, whose CountDown override calls
            // GameStart once the base countdown ends.
            OBVIVEXSoundManager.Instance.PlaySe ( "321go_se" );
            _GameStage.setMainGameStatus_ = MainGameContents.eMAINGAME_STATUS.COUNT_DOWN;
        }

        /// <summary>
        /// ゲームオーバー処理.
        /// </summary>
        public void SetGameover ( ) {
            // An endless run can only end in game over, so that counts as a win: SaveScore stores
            // scores only on WIN, and endless mode saves the catch count. A normal stage that ends
            // here is a loss.
            if ( _GameStage.getStageParam_._StageType == StageParam.eSTAGE_TYPE.ENDRESS ) {
                _GameStage.isWinLose_ = CommonDefine.eWIN_LOSE.WIN;
            } else {
                _GameStage.isWinLose_ = CommonDefine.eWIN_LOSE.LOSE;
            }

            // Clearing the time flag stops the time check begun in GameStart, which freezes the
            // time difference that a normal-stage win saves.
            GameManager._Instance.getTimeManager_.isCheckTimeFlag_ = false;
            _GameStage.setMainGameStatus_ = MainGameContents.eMAINGAME_STATUS.GAMEEND;
            _SeqIndex = (int)GameSequence.GSEQ_GAMEEND;
        }

        /// <summary>
        /// クリア処理.
        /// </summary>
        public void SetClear ( ) {
            // A clear is one catch, so the catch score rises before the sequence moves to CLEAR.
            AddScoreTarget ( );
            _FieldManager.SetMoveEnd ( );
            _PlayerManager.getPlayerObj_.SetPlayerStateAtack ( );
            GameManager._Instance.getTimeManager_.isCheckTimeFlag_ = false;
            _GameStage.isWinLose_ = CommonDefine.eWIN_LOSE.WIN;
            // GameSeqClear now runs each frame but waits until the setClearFlag_ property is set
            // from outside.
            _SeqIndex = (int)GameSequence.GSEQ_CLEAR;
        }

        /// <summary>
        /// 障害物のスコアを足す処理.
        /// </summary>
        public void AddScoreObstacle ( ) {
            // Called by WaveManager each time a wave row passes LineOutPos.
            AvoidObjectScore_ += 1;
        }

        /// <summary>
        /// ターゲットのスコアを足す処理.
        /// </summary>
        public void AddScoreTarget ( ) {
            CatchEnemyScore_ += 1;
        }

        /// <summary>
        /// ゲームシーケンス初期化.
        /// </summary>
        private void GameSeqInit ( ) {
            // Hp初期設定.
            _HpGauge.Init ( _MinigameData.HpMax );
            // Field, HP and ninja are set up here, on the first INIT frame, and not in Init; the
            // sequence then moves to ENEMY_START at once, so this runs one time only.
            _FieldManager.SetMoveInit ( );
            _NinjaManager.getNinjaControl.getAnimationManager.AnimationManagerInit ( "RUN" );
            _NinjaManager.getNinjaControl.setNinjaManager_ = _NinjaManager;
            _NinjaManager.getNinjaControl.SetSequenceShow ( );
            _SeqIndex = (int)GameSequence.GSEQ_ENEMY_START;
        }

        /// <summary>
        /// ゲーム開始.
        /// </summary>
        public void GameStart ( ) {
            // The time check starts here and not at Init, so the countdown and the entry scenes
            // aren't timed.
            StartCoroutine ( GameManager._Instance.getTimeManager_.CheckTime ( ) );
            _FieldManager.SetMoveStart ( );
            _FieldManager.setObstacleCreate_ = true;
            _NinjaManager.getNinjaControl.SetSequenceFieldMove ( );
            _PlayerManager.SetPlayerStateRun ( false );
            // The touch area ignores taps until this reference is set, so the player can't be
            // moved before play starts.
            _TouchSpace.setPlayerControl_ = _PlayerManager.getPlayerObj_;
            _RayManager.setRayFlag2D_ = true;
            _RayManager.setRayFlag3D_ = true;
            _RayManager.StartRay ( );
            // GameStart is called both after the countdown and from the endless landing action,
            // and each time it returns to EXEC.
            _SeqIndex = (int)GameSequence.GSEQ_EXEC;
        }

        /// <summary>
        /// ゲーム実行.
        /// </summary>
        private void GameSeqExec ( ) {
            // A game over returns at once, so the clear check cannot override it in the same
            // frame.
            if ( _PlayerManager._IsGameover == true ) {
                // The return is needed: SetGameover changes _SeqIndex, and the clear check below
                // must not run in the same frame.
                SetGameover ( );
                return;
            }
            // A clear needs both sides to agree, the player and the ninja each reporting
            // CheckClear as true.
            if ( _PlayerManager.getPlayerObj_.CheckClear ( ) == true && _NinjaManager.getNinjaControl.CheckClear ( ) == true ) {
                SetClear ( );
            }
        }

        /// <summary>
        /// クリア処理.
        /// </summary>
        private void GameSeqClear ( ) {
            // The flag is cleared after handling, so one clear causes exactly one game end or one
            // endless restart.
            if ( ClearFlag_ == true ) {
                switch ( _GameStage.getStageParam_._StageType ) {
                case StageParam.eSTAGE_TYPE.NORMAL:
                    _GameStage.setMainGameStatus_ = MainGameContents.eMAINGAME_STATUS.GAMEEND;
                    _SeqIndex = (int)GameSequence.GSEQ_GAMEEND;
                    break;
                case StageParam.eSTAGE_TYPE.ENDRESS:
                    // During the restart _SeqIndex stays CLEAR with the flag false, so nothing
                    // runs per frame until the new ninja lands and GameStart sets EXEC.
                    RestartEndlessMode ( );
                    break;
                }
                ClearFlag_ = false;
            }
        }

        /// <summary>
        /// エンドレスモードのゲームを再度行う関数.
        /// </summary>
        private void RestartEndlessMode ( ) {
            // 残機のスコアを1追加.
            CommonCanvas._Instance.GetSubHeader_.getHeaderKnockoutCount.AddScore ( 1 );
            // ステージレベルアップ.
            _GameStage.StageLevelUp ( );
            // The level parameters must be read again after StageLevelUp, because WaveManager
            // reads FieldSpeed_ through getStageLevel_ for every move.
            StageLevel_ = _GameStage.getLevelParam_;
            // プレイヤーの捕まり判定をリセット.
            _PlayerManager.getPlayerObj_._IsCatch = false;
            // ニンジャの生成.
            _NinjaManager.CreateNinja ( _MinigameData.NinStartPosEndless );
            // ニンジャコントロールにプレイヤーコントロールを渡す.
            _NinjaManager.getNinjaControl.setPlayerControl_ = _PlayerManager.getPlayerObj_;
            // ニンジャコントロールにニンジャマネージャーを渡す.
            _NinjaManager.getNinjaControl.setNinjaManager_ = _NinjaManager;
            // プレイヤーにニンジャコントロールを渡す.
            _PlayerManager.getPlayerObj_.setNinjaControl = _NinjaManager.getNinjaControl;
            // ニンジャ再初期設定.
            _NinjaManager.getNinjaControl.SetSequenceEndlessShow ( );
            // ニンジャコントロールにゲームスタート処理セット.
            System.Action GameAction = (
                ( ) => {
                    // The player flashes as invulnerable for a set time at the start of each
                    // endless round, and play then resumes through GameStart.
                    _PlayerManager.getPlayerObj_.InvisibleTimeStart ( PlayerControl.cENDLESS_START_FLASH_TIME );
                    GameStart ( );
                }
            );
            // This landing action is used only once per round, because SetCountDown is not called
            // again in endless mode.
            _NinjaManager.getNinjaControl.setLandingAction_ = GameAction;
        }
    }
}
