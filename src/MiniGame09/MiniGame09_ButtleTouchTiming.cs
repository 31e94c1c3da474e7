/*
 * Resolves a touch in two-player battle mode. The screen half that was touched picks which
 * character acts for the player, and the other side is treated as the opponent. The current touch
 * status then decides the outcome: a touch during WAIT is a false start and sets the character
 * manager's miss flag, while a touch during TOUCH_TIMING gives a win and a loss. Every touch moves
 * the status to TOUCH_RESULT.
 */
using UnityEngine;
using Common;

namespace MiniGame09
{
    /// <summary>
    /// 対戦タッチ判定クラス
    /// </summary>
    public class MiniGame09_ButtleTouchTiming : MiniGame09_TouchTimingBase
    {
        /// <summary>
        /// タッチ処理
        /// </summary>
        /// <param name="OnTouchPosition_">タッチした場所</param>
        public override void OnTouch(Vector3 OnTouchPosition_)
        {
            MiniGame09_Character PlayerCharacter_ = null;
            MiniGame09_Character EnemyCharacter_ = null;

            // A touch exactly on the centre counts as left. Screen.width / 2 is integer division,
            // so with a width of 1081 the split is at 540 and x = 540 picks LEFT.
            if (OnTouchPosition_.x <= Screen.width / 2)
            {
                PlayerCharacter_ = _CharacterManager.getCharacterList_[CommonDefine.eDIR.LEFT];
                EnemyCharacter_ = _CharacterManager.getCharacterList_[CommonDefine.eDIR.RIGHT];
            }
            else
            {
                PlayerCharacter_ = _CharacterManager.getCharacterList_[CommonDefine.eDIR.RIGHT];
                EnemyCharacter_ = _CharacterManager.getCharacterList_[CommonDefine.eDIR.LEFT];
            }

            switch (Status_)
            {
                case eTOUCH_STATUS.WAIT:
                    // The toucher false-started, so the other side is marked as the one whose
                    // opponent missed, and the miss icon is shown on the toucher's side.
                    PlayerCharacter_.isStatus_ = MiniGame09_Character.eCHARACTER_STATUS.TOUCH_MISS;
                    EnemyCharacter_.isStatus_ = MiniGame09_Character.eCHARACTER_STATUS.OPPONENT_TOUCH_MISS;

                    TouchMissIconSetActive(PlayerCharacter_.getPositionType_);
                    _CharacterManager.isTouchMissFlag_ = true;
                    break;

                case eTOUCH_STATUS.TOUCH_TIMING:
                    PlayerCharacter_.isStatus_ = MiniGame09_Character.eCHARACTER_STATUS.TOUCH_WIN;
                    EnemyCharacter_.isStatus_ = MiniGame09_Character.eCHARACTER_STATUS.TOUCH_LOSE;

                    break;
            }

            // This is set after every touch, so a later touch while in TOUCH_RESULT matches no
            // case and leaves both characters unchanged.
            Status_ = eTOUCH_STATUS.TOUCH_RESULT;
        }
    }
}
