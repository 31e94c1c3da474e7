/*
 * Enemy-side touch circle. After its appearance animation it enters an IDLE loop whose clip is
 * chosen by the current stage level. A touch while IDLE marks it TOUCH. If that makes every
 * enemy-attack circle touched, the character manager's attack wait flag is cleared; otherwise the
 * player is flagged as defending and PlayerAtack is called. When the manager attacks, the circle
 * plays its hit clip if untouched or its block clip if touched.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGame07 {
    /// <summary>
    /// ミニゲーム07タッチサークルノーマルクラス
    /// </summary>
    public class MiniGame07_TouchCircleNormal : MiniGame07_TouchCircleBase {

        #region 変数

        #region 定数

        #endregion

        #region シリアライズ変数

        #endregion

        #region フィールド変数

        #endregion

        #region プロパティ変数

        #endregion

        #endregion

        #region メソッド

        #region Unityイベント
        #endregion

        #region コルーチン
        /// <summary>
        /// Waits on animator layer 0 until the current state's normalizedTime reaches 1 (one full
        /// play) or something else moves the status out of START. Only a circle still in START then
        /// becomes IDLE.
        /// </summary>
        public override IEnumerator WaitStart() {

            //アニメーションが終わるまで待機
            while (_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f && CircleStatus_ == CIRCLE_STATUS.START) {
                yield return null;
            }

            //状態がスタートの状態の時idle状態にする
            if (CircleStatus_ == CIRCLE_STATUS.START) {
                CircleStatus_ = CIRCLE_STATUS.IDLE;

                //切り替え
                MiniGame07_GameStage GameStageContent = TouchCircleManager_.getCharacterManager_.getGameStageContent_;
                if (GameStageContent != null) {
                    // The level row's CircleType_ picks the idle clip: "LONG" plays Idle_long,
                    // "SHORT" plays Idle_short, and "NORMAL" or any other string plays Idle.
                    switch (GameStageContent.getStageLevelData.sheets[0].list[GameStageContent.getNowStageLevel_].CircleType_) {

                        case "LONG":
                            _Animator.Play("Idle_long");
                            break;
                        case "NORMAL":
                            _Animator.Play("Idle");
                            break;
                        case "SHORT":
                            _Animator.Play("Idle_short");
                            break;
                        default:
                            _Animator.Play("Idle");
                            break;
                    }
                }
                else
                {
                    // Without a stage content the plain Idle clip is used.
                    _Animator.Play("Idle");
                }
                
            }

        }


        #endregion

        #region 判定系
        /// <summary>
        /// タッチ
        /// </summary>
        public override void CircleTouch(Vector3 RayPosition_) {
            //Idle状態の時だけ通過
            if (CircleStatus_ == CIRCLE_STATUS.IDLE) {

                base.CircleTouch(RayPosition_);

                _Animator.Play("Touch");


                //ディフェンス状態に
                CircleStatus_ = CIRCLE_STATUS.TOUCH;

                //すべてのサークルがディフェンス判定を受けているか判定
                if (TouchCircleManager_.CheckAllDefenceCircle()) {
                    // The status was set to TOUCH before this check, so this circle already counts
                    // as defended. When it was the last idle enemy-attack circle, the attack wait
                    // flag is cleared.
                    TouchCircleManager_.getCharacterManager_.setAtackWaitFlag_ = false;
                } else {

                    //プレイヤー攻撃サークルが出現していたら消す
                    if (TouchCircleManager_.getTouchCirclePlayer_ != null && TouchCircleManager_.getTouchCirclePlayer_.getCircleStatus_ != CIRCLE_STATUS.ATACK) {
                        // Otherwise, an existing player-attack circle that is not already in ATACK
                        // is sent CircleAtack, which deletes it.
                        TouchCircleManager_.getTouchCirclePlayer_.CircleAtack();
                    }

                    //敵攻撃サークルに触れたことを知らせる
                    TouchCircleManager_.getCharacterManager_.getShowPlayer_.isDefenceFlag_ = true;
                    // isDefenceFlag_ is set before PlayerAtack, so PlayerAtack runs with the
                    // player already marked as defending.
                    TouchCircleManager_.getCharacterManager_.getShowPlayer_.PlayerAtack();

                }

            }
        }

        /// <summary>
        /// 攻撃イベント
        /// </summary>
        public override void CircleAtack() {

            //攻撃イベント
            switch (CircleStatus_) {
                // An untouched circle plays its hit.
                case CIRCLE_STATUS.IDLE:
                    _Animator.Play("Atack");
                    break;
                case CIRCLE_STATUS.TOUCH:
                    // A touched circle plays the block. Any other status plays nothing.
                    _Animator.Play("Defend");
                    break;
            }

        }


        #endregion

        #endregion

    }
}
