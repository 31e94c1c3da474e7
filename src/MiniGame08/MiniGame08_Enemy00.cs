/*
 * Regular enemy. Its entry jump plays in place and calls ArrivalLine when the animation ends. A
 * touch while MOVE kills it at once with the damage sequence. Reaching the goal takes one point
 * off the player's HP gauge and flashes briefly; when the gauge reaches 0 the game ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;

namespace MiniGame08 {
    /// <summary>
    /// 敵クラス
    /// </summary>
    public class MiniGame08_Enemy00 : MiniGame08_CharacterBase {

        //--シリアライズ変数--//

        [SerializeField, Header("キャラクターのアニメーションイベント")]
        private Common.CharacterAnimationEvent _CharacterAnimationEvent = null;



        /// <summary>
        /// Replaces the base drop with no offset or movement, so the run starts from the spawn
        /// position once the JUMP clip finishes.
        /// </summary>
        protected override IEnumerator Jump(Vector3 TargetPosition_, float Speed_, bool Dir_)
        {
            //アニメーション開始
            _AnimationManager.AnimationChange("JUMP", false, true);
            yield return null;

            //アニメーション終了まで待つ
            yield return StartCoroutine(_AnimationManager.WaitAnimation());

            //移動範囲終了時の処理を呼ぶ
            ArrivalLine();
        }



        #region 判定系

        /// <summary>
        /// 触った時のイベント
        /// </summary>
        protected override void TouchBegan(Vector3 TouchPosition_, Common.TouchManager.TouchInfo TouchInfo_) {

            if (CharacterStatus_ == eCHARACTER_STATUS.MOVE) {

                RandomSePlay();
                base.TouchBegan(TouchPosition_, TouchInfo_);


                _CharacterAnimationEvent.FaceTextureSet(1);
                // A single touch kills; no HP is subtracted. The damage sequence is hosted on
                // PauseManager rather than this object.
                PauseManager._Instance.StartCoroutine(CharacterDamage());

                CharacterManager_.KillCountPlus();
            }
        }

        /// <summary>
        /// ゴールに到着したときの処理
        /// </summary>
        protected override void ArrivalGoal() {

            // Started on PauseManager before base.ArrivalGoal deactivates this object, because
            // Unity cannot run a coroutine on an inactive object. The part before the first yield,
            // including the HP decrement, runs right away.
            PauseManager._Instance.StartCoroutine(WaitFlash());
            base.ArrivalGoal();
        }

        #endregion

        #region コルーチン

        private void RandomSePlay()
        {
        }


        /// <summary>
        /// キャラクターがゴールに到着したときの処理コルーチン
        /// </summary>
        private IEnumerator WaitFlash()
        {

            //ゲームが終了していない且つHPゲージが存在したら判定を調整
            if (CharacterManager_.getGameStageContent_.isWinLose_ == Common.CommonDefine.eWIN_LOSE.NONE &&
                CharacterManager_.isHpGauge_.getNowHp_ > 0)
            {

                // Example: a gauge of 3 drops to 2 and play goes on; from 1 it drops to 0 and the
                // game ends.
                CharacterManager_.isHpGauge_.SetHp(CharacterManager_.isHpGauge_.getNowHp_ - 1);


                if (CharacterManager_.isHpGauge_.getNowHp_ == 0) {

                    //HPがなくなったプレイヤーは負けになる

                    if (CharacterManager_.getGameStageContent_.getStageParam_._StageType == StageParam.eSTAGE_TYPE.NORMAL)
                    {
                        // Any stage type other than NORMAL counts an empty gauge as a win.
                        CharacterManager_.getGameStageContent_.isWinLose_ = Common.CommonDefine.eWIN_LOSE.LOSE;
                    }
                    else
                    {
                        CharacterManager_.getGameStageContent_.isWinLose_ = Common.CommonDefine.eWIN_LOSE.WIN;
                    }

                    CharacterManager_.AllCharacterStop();
                    CharacterManager_.GameEnd(CharacterManager_.getGameStageContent_.isWinLose_);
                }



                //フラッシュ
                Common.CommonCanvas._Instance.FlashInOutStart(CharacterManager_.getGameStageContent_.getLoseFlashColor_, 0.01f, 0.1f);

                
                // Once a result is set or the gauge is already 0, the whole block is skipped, so
                // there is no further damage and no flash.
                while (Common.CommonCanvas._Instance.getNowFlashFlag_) {
                    yield return null;
                }
            }

            

        }

        #endregion
    }
}
