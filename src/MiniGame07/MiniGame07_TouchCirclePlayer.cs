/*
 * Player-side touch circle. While the player is not defending and the enemy still has HP, each
 * touch calls PlayerAtack and, unless the circle is in ATACK, counts a hit on the enemy. A touch
 * on an IDLE circle also starts a coroutine that plays Touch and returns the circle to IDLE.
 * CircleAtack moves it into ATACK once with the Delete clip, which also cuts that coroutine short.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGame07 {
    /// <summary>
    /// ミニゲーム07タッチサークルプレイヤークラス
    /// </summary>
    public class MiniGame07_TouchCirclePlayer : MiniGame07_TouchCircleBase {



        #region フィールド変数
        /// <summary>
        /// The running WaitTouchAnimation, or null when none runs.
        /// </summary>
        Coroutine WaitTouchCoroutine_ = null;



        #endregion


        #region 判定系
        /// <summary>
        /// タッチ
        /// </summary>
        public override void CircleTouch(Vector3 RayPosition_) {

            //ディフェンス中でなく敵のHPが残っている時だけ通過
            if (TouchCircleManager_.getCharacterManager_.getShowPlayer_.isDefenceFlag_ == false &&
                TouchCircleManager_.getCharacterManager_.getShowEnemy_.isHp_ > 0) {

                //プレイヤー攻撃処理を呼ぶ
                TouchCircleManager_.getCharacterManager_.getShowPlayer_.PlayerAtack();


                //攻撃状態以外の場合は敵にダメージ
                if (CircleStatus_ != CIRCLE_STATUS.ATACK) {
                    // Damage is skipped once the circle is in ATACK, but PlayerAtack above has
                    // still run.
                    TouchCircleManager_.getCharacterManager_.getShowPlayer_.isAtackVal_++;
                    TouchCircleManager_.getCharacterManager_.getShowEnemy_.ObjectTouch(RayPosition_);
                }

                if (CircleStatus_ == CIRCLE_STATUS.IDLE) {

                    base.CircleTouch(RayPosition_);


                    // While in TOUCH, later touches still hit the enemy but do not restart the
                    // animation.
                    CircleStatus_ = CIRCLE_STATUS.TOUCH;

                    //前のタッチアニメーション待機コルーチンがあったら消す
                    if (WaitTouchCoroutine_ != null) {
                        StopCoroutine(WaitTouchCoroutine_);
                        WaitTouchCoroutine_ = null;
                    }

                    WaitTouchCoroutine_ = StartCoroutine(WaitTouchAnimation());


                }
            }
        }

        /// <summary>
        /// 削除
        /// </summary>
        public override void CircleAtack() {

            //攻撃状態以外の場合は削除アニメーションを再生
            if (CircleStatus_ != CIRCLE_STATUS.ATACK) {

                // Setting ATACK first turns repeat calls into no-ops. It also ends a running
                // WaitTouchAnimation loop without that coroutine returning the circle to IDLE.
                CircleStatus_ = CIRCLE_STATUS.ATACK;

                _Animator.Play("Delete");

            }

        }

        #endregion


        #region 特殊なRay操作系



        /// <summary>
        /// タッチアニメーション待機
        /// </summary>
        private IEnumerator WaitTouchAnimation() {

            //タッチアニメーション
            _Animator.Play("Touch");
            // One frame passes so that the layer-0 state read below belongs to Touch.
            yield return null;


            //タッチアニメーションが終わるまで待機
            while (_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f && CircleStatus_ == CIRCLE_STATUS.TOUCH) {
                yield return null;
            }

            // Called whether the animation finished or CircleAtack changed the status.
            ChangeSpriteStart();

            //状態がタッチの状態の時idle状態にする
            if (CircleStatus_ == CIRCLE_STATUS.TOUCH) {

                //Idleアニメーション
                _Animator.Play("Idle");
                yield return null;
                // The status becomes IDLE one frame after Idle is played, so touches in that frame
                // are not handled as IDLE.
                CircleStatus_ = CIRCLE_STATUS.IDLE;
            }


            WaitTouchCoroutine_ = null;
        }


        #endregion
    }
}
