/*
 * Runs the rounds of minigame 05 as a chain of nested coroutines: Init resets the counters and
 * readies the character, vegetable and touch managers, and MainGameStart then starts MainGame, so
 * Init should run first. Each round throws a vegetable and waits for the touch manager to show its
 * targets, then times the player until the level's TimeLimit_ runs out or every target is touched.
 * The outcome picks the player's attack or damage, and CheckGameOverOrClear compares the success
 * count with the level's StageClearScore_ and the player's HP. TimeLimitCount_ and StageCount_ are
 * shared between these steps, and the loop ends only when the stage's isWinLose_ leaves NONE,
 * after which the stage status becomes GAMEEND.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniGame05;

namespace MiniGame05
{
    /// <summary>
    /// ミニゲーム 05 ゲームメイン
    /// </summary>
    public class MiniGame05_GameMain : MonoBehaviour
    {
        /// <summary>
        /// ゲームステージ
        /// </summary>
        [SerializeField, Header("GameStageContents")]
        private MiniGame05_GameStage _GameStage;
        /// <summary>
        /// タッチオブジェクト管理
        /// </summary>
        [SerializeField, Header("タッチオブジェクト管理マネージャー")]
        private MiniGame05_TouchObjectManager _TouchObjectManager;
        /// <summary>
        /// キャラクター管理
        /// </summary>
        [SerializeField, Header("キャラクター管理マネージャー")]
        private MiniGame05_CharacterManager _CharacterManager;
        /// <summary>
        /// 野菜管理
        /// </summary>
        [SerializeField, Header("野菜管理マネージャー")]
        private MiniGame05_VegetableManager _VegetableManager;
        /// <summary>
        /// Rayチェック
        /// </summary>
        [SerializeField, Header("RayManager")]
        private Common.RayManager _RayManager;
        /// <summary>
        /// ミニゲーム05データ
        /// </summary>
        [SerializeField, Header("ミニゲーム05データ ScriptableObject")]
        private MiniGame05Data _MiniGameData;
        /// <summary>
        /// HPゲージ
        /// </summary>
        [SerializeField, Header("HPゲージ")]
        private Common.HpGauge _HpGauge;

        /// <summary>
        /// ゲームステージの取得
        /// </summary>
        public MiniGame05_GameStage getGameStage_
        {
            get { return _GameStage; }
        }
        /// <summary>
        /// タッチオブジェクトマネージャーの取得
        /// </summary>
        public MiniGame05_TouchObjectManager getTouchObjectManager_
        {
            get { return _TouchObjectManager; }
        }
        /// <summary>
        /// 野菜マネージャーの取得
        /// </summary>
        public MiniGame05_VegetableManager getVegetableManager_
        {
            get { return _VegetableManager; }
        }
        /// <summary>
        /// 全スライスタイムタッチ判定の取得
        /// </summary>
        public float getAllTouchTimeScore_
        {
            // Zero means no round has yet been won by touching every target, because
            // AllTouchTimeScore_ only takes a new value in the success branch of
            // AllTouchSuccessOrMiss.
            get { return AllTouchTimeScore_; }
        }
        /// <summary>
        /// カットできた数の取得
        /// </summary>
        public int getCutScore_
        {
            get { return CutScore_; }
        }

        /// <summary>
        /// メインゲーム管理のコルーチン
        /// </summary>
        private Coroutine MainGameCoroutine_;
        /// <summary>
        /// 制限時間管理
        /// </summary>
        private float TimeLimitCount_;
        /// <summary>
        /// 全スライスタイムタッチ判定のスコア
        /// </summary>
        private float AllTouchTimeScore_;
        /// <summary>
        /// カットできた数
        /// </summary>
        private int CutScore_;

        /// <summary>
        /// ステージカウント
        /// </summary>
        private int StageCount_;

        /// <summary>
        /// メインゲーム準備
        /// </summary>
        public void Init()
        {
            // AllTouchTimeScore_ is not cleared here, so a fastest time recorded before this call
            // is kept.
            TimeLimitCount_ = 0;
            CutScore_ = 0;
            StageCount_ = 0;
            _RayManager.setMultipleRayFlag2D_ = true;
            _CharacterManager.ShowCharacter();
            _VegetableManager.Init();
            _TouchObjectManager.Init();
        }
        /// <summary>
        /// メインゲーム開始
        /// </summary>
        public void MainGameStart()
        {
            // Init should have run first, so the counters are zero and the managers are ready
            // before the first throw.
            MainGameCoroutine_ = StartCoroutine(MainGame());
        }

        /// <summary>
        /// 開始処理
        /// </summary>
        private void Start()
        {
        }
        /// <summary>
        /// メインゲームの流れ
        /// </summary>
        /// <returns></returns>
        private IEnumerator MainGame()
        {
            //メインループ
            do
            {
                //野菜投げる
                yield return StartCoroutine(VegetableThrow());
                //全スライスか失敗か
                yield return StartCoroutine(AllTouchSuccessOrMiss());
                //HPの確認
                yield return StartCoroutine(CheckGameOverOrClear());

                // The pause runs only while the game goes on; once a clear or game over sets
                // isWinLose_, the loop condition ends the game straight away.
                if (Common.CommonDefine.eWIN_LOSE.NONE == _GameStage.isWinLose_)
                {
                    var NextWaitCount_ = 0f;

                    // For example, with _NextThrowVegetableWait at 1.5 seconds and 60 frames per
                    // second, this loop yields about 90 frames before the next throw.
                    while (NextWaitCount_ < _MiniGameData._NextThrowVegetableWait)
                    {
                        NextWaitCount_ += Time.deltaTime;
                        yield return null;
                    }
                }
            } while (_GameStage.isWinLose_ == Common.CommonDefine.eWIN_LOSE.NONE);

            //ゲーム終了
            _GameStage.setMainGameStatus_ = MainGameContents.eMAINGAME_STATUS.GAMEEND;
        }

        /// <summary>
        /// 野菜を投げるの流れ
        /// </summary>
        /// <returns></returns>
        private IEnumerator VegetableThrow()
        {
            //戦闘態勢
            _CharacterManager.SetMasterCharacterState(MiniGame05_CharacterBase.eCharacterState.THROW);

            //タッチオブジェクト表示まで待つ
            while(_TouchObjectManager.isManagerState_ != MiniGame05_TouchObjectManager.TouchObjectManagerState.SHOW)
            {
                // The timer does not start until the targets are shown, so their entry time is not
                // counted; if the manager never reaches SHOW, the round waits here.
                yield return null;
            }

            //すぐ攻撃できるように
            _CharacterManager.SetPlayerCharacterState(MiniGame05_CharacterPlayer.ePlayerState.WAIT);

            //制限時間計測
            TimeLimitCount_ = 0;

            // Ray checks start only after the targets are shown and the timer has been reset to
            // zero.
            _RayManager.StartRay();

            // The loop stops on either a timeout or ALL_TOUCH. For example, with a TimeLimit_ of 3
            // and every target touched at 2.4 seconds, TimeLimitCount_ is left at 2.4 for
            // AllTouchSuccessOrMiss.
            while (TimeLimitCount_ < _GameStage.getLevelParam_.TimeLimit_ && _TouchObjectManager.isManagerState_ != MiniGame05_TouchObjectManager.TouchObjectManagerState.ALL_TOUCH)
            {
                TimeLimitCount_ += Time.deltaTime;
                yield return null;
            }

            // Both ways out of the timing loop reach this line, so the ray loop flag is cleared
            // whether the round was won or timed out.
            _RayManager.setRayLoopFlag_ = false;
        }
        /// <summary>
        /// 全スライスタイム成功 or 失敗
        /// </summary>
        /// <returns></returns>
        private IEnumerator AllTouchSuccessOrMiss()
        {
            // Success depends only on the touch manager's state, not on the timer. On failure, the
            // player is set to DAMAGE, the vegetable is struck, the touch manager's TouchTimeLimit
            // is called and StageCount_ stays the same.
            if(MiniGame05_TouchObjectManager.TouchObjectManagerState.ALL_TOUCH == _TouchObjectManager.isManagerState_)
            {
                //一番早いタイムの記録
                if(0 == AllTouchTimeScore_ || AllTouchTimeScore_ > TimeLimitCount_)
                {
                    // Zero stands for no record, so the first success is always stored and later
                    // ones only lower it. For example, times of 2.4, then 1.8, then 3.0 leave 1.8.
                    AllTouchTimeScore_ = TimeLimitCount_;
                }

                //戦士の攻撃
                _CharacterManager.SetPlayerCharacterState(MiniGame05_CharacterPlayer.ePlayerState.ATACK);

                // The cut is counted only after the vegetable has left both the SLOW and the CUT
                // state, so the score rises once the cut has played out.
                while (MiniGame05_VegetableBase.eVegetableState.SLOW == _VegetableManager.GetNowVegetableState() || MiniGame05_VegetableBase.eVegetableState.CUT == _VegetableManager.GetNowVegetableState())
                {
                    yield return null;
                }

                //カットスコア加算
                CutScore_++;

                //エンドレスの場合は時間経過で落ちないように加算
                if (StageParam.eSTAGE_TYPE.ENDRESS == _GameStage.getStageParam_._StageType)
                {
                    //スライスの数のカウントはエンドレスのときだけ
                    Common.CommonCanvas._Instance.GetSubHeader_.getHeaderKnockoutCount.AddScore(1);
                }

                // StageCount_ counts successes toward the level's StageClearScore_, and
                // CheckGameOverOrClear sets it back to zero on a clear.
                StageCount_++;
            }
            else
            {
                //師匠の攻撃
                _CharacterManager.SetPlayerCharacterState(MiniGame05_CharacterPlayer.ePlayerState.DAMAGE);

                //野菜叩かれてボロボロ
                _VegetableManager.VegetableStrike();

                //野菜が落ちちゃった際にタッチオブジェクト非表示へ
                _TouchObjectManager.TouchTimeLimit();
            }
        }
        /// <summary>
        /// ゲームオーバー or ゲームクリアの判断する
        /// </summary>
        /// <returns></returns>
        private IEnumerator CheckGameOverOrClear()
        {
            // Yields one frame first, so HP and StageCount_ are read on the frame after the
            // round's outcome was applied.
            yield return null;

            // The clear is checked before HP, so a round that reaches the clear score also counts
            // as a clear when HP is zero. For example, with StageClearScore_ 5, the fifth success
            // makes StageCount_ 5, which is reset to 0 before GameClear runs, so the next endless
            // stage counts from zero.
            if (_GameStage.getLevelParam_.StageClearScore_ <= StageCount_)
            {
                StageCount_ = 0;
                yield return StartCoroutine(GameClear());
            }
            else if (0 >= _CharacterManager.getPlayerCharacter_.getPlayerHp_)
            {
                // HP at zero or below leads to GameOver, but only when the clear score has not
                // been reached this round.
                yield return StartCoroutine(GameOver());
            }
        }
        /// <summary>
        /// ゲームクリアの流れ
        /// </summary>
        /// <returns></returns>
        private IEnumerator GameClear()
        {
            // NORMAL sets WIN, which ends MainGame's loop. ENDRESS only calls StageLevelUp and
            // leaves isWinLose_ at NONE, so the rounds go on. Any other stage type does nothing
            // here.
            switch (_GameStage.getStageParam_._StageType)
            {
                //ゲームクリア
                case StageParam.eSTAGE_TYPE.NORMAL:
                {
                    //タイマー停止
                    Common.GameManager._Instance.getTimeManager_.isCheckTimeFlag_ = false;
                    //ゲーム演出
                    _CharacterManager.SetMasterCharacterState(MiniGame05_CharacterBase.eCharacterState.CLEAR);

                    // WIN is set only after the master reaches END, so the loop ends after the
                    // clear performance has finished.
                    yield return StartCoroutine(_CharacterManager.CheckMasterCharacterState(MiniGame05_CharacterBase.eCharacterState.END));

                    _GameStage.isWinLose_ = Common.CommonDefine.eWIN_LOSE.WIN;
                    yield break;
                }
                //エンドレスやり直し
                case StageParam.eSTAGE_TYPE.ENDRESS:
                {
                    //ステージ予約
                    _GameStage.StageLevelUp();
                    yield break;
                }
            }
        }
        /// <summary>
        /// ゲームオーバーの流れ
        /// </summary>
        /// <returns></returns>
        private IEnumerator GameOver()
        {
            //タイマー停止
            Common.GameManager._Instance.getTimeManager_.isCheckTimeFlag_ = false;
            _CharacterManager.SetMasterCharacterState(MiniGame05_CharacterBase.eCharacterState.GAMEOVER);

            // The win or lose result waits for the master's game-over performance to reach END, so
            // MainGame keeps looping until then.
            yield return StartCoroutine(_CharacterManager.CheckMasterCharacterState(MiniGame05_CharacterBase.eCharacterState.END));

            //終了
            switch (_GameStage.getStageParam_._StageType)
            {
                //ゲームオーバー
                case StageParam.eSTAGE_TYPE.NORMAL:
                {
                    _GameStage.isWinLose_ = Common.CommonDefine.eWIN_LOSE.LOSE;
                    break;
                }
                //エンドレスなのでOver扱いにしてない
                case StageParam.eSTAGE_TYPE.ENDRESS:
                {
                    // In endless mode running out of HP is reported as WIN, so the run ends as a
                    // finished game and not as a loss.
                    _GameStage.isWinLose_ = Common.CommonDefine.eWIN_LOSE.WIN;
                    break;
                }
            }
        }
    }
}
