/*
 * A dummy circle. After its start animation it plays an idle whose length comes from the current
 * level's CircleType_. Tapping it while idle sets the player's defence and triggers the player's
 * attack circle.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Common;

namespace MiniGame07
{
    /// <summary>
    /// ダミーサークル挙動
    /// </summary>
    public class MiniGame07_TouchCircleDummy : MiniGame07_TouchCircleBase
    {

        public override IEnumerator WaitStart()
        {
            while (_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1 && CircleStatus_ == CIRCLE_STATUS.START)
            {
                yield return null;
            }
            if (CircleStatus_ == CIRCLE_STATUS.START)
            {
                CircleStatus_ = CIRCLE_STATUS.IDLE;

                //長さによってアニメーションを変更する
                MiniGame07_GameStage _GameStage = TouchCircleManager_.getCharacterManager_.getGameStageContent_;

                if (_GameStage != null) {
                    // The row is sheets[0].list[getNowStageLevel_]; an unknown string falls to the
                    // default and plays the normal Idle.
                    switch (_GameStage.getStageLevelData.sheets[0].list[
                    _GameStage.getNowStageLevel_].CircleType_)
                    {

                        //長いIdle
                        case "LONG":
                            _Animator.Play("Idle_long");
                            break;
                        //通常Idle
                        case "NORMAL":
                            _Animator.Play("Idle");
                            break;
                        //短いIdle
                        case "SHORT":
                            _Animator.Play("Idle_short");
                            break;
                        //エラー
                        default:
                            _Animator.Play("Idle");
                            break;

                    }
                }
                else
                {
                    // With no game stage available, the normal Idle plays.
                    _Animator.Play("Idle");
                }
            }
        }





        public override void CircleTouch(Vector3 RayPosition_)
        {
            // The base call runs while the status is still IDLE, so the touch particle appears
            // before the status becomes TOUCH.
            base.CircleTouch(RayPosition_);
            //状態がアイドル状態の時
            if (CircleStatus_ == CIRCLE_STATUS.IDLE)
            {
                //状態をタッチ状態に
                CircleStatus_ = CIRCLE_STATUS.TOUCH;
                _Animator.Play("Delete");
                //プレイヤーの防御フラグを立てる
                TouchCircleManager_.getCharacterManager_.getShowPlayer_.isDefenceFlag_ = true;
                //ダメージ
                TouchCircleManager_.getCharacterManager_.getShowPlayer_.PlayerAtack();
                //攻撃サークルに移行
                if (TouchCircleManager_.getTouchCirclePlayer_.getCircleStatus_ != CIRCLE_STATUS.ATACK)
                {
                    // CircleAtack is called on the player's circle only when its status is not
                    // already ATACK.
                    TouchCircleManager_.getTouchCirclePlayer_.CircleAtack();
                }
            }
        }

        public override void CircleAtack()
        {
            // Only an idle circle is removed; one already touched keeps the animation it has.
            // Its status leaves IDLE, so a tap during the delete does nothing.
            if (CircleStatus_ == CIRCLE_STATUS.IDLE)
            {
                CircleStatus_ = CIRCLE_STATUS.ATACK;
                _Animator.Play("Delete");
            }
        }


    }
}
