/*
 * Turns a touch into a lane move by screen half: a touch on the left half calls TapLeft and a
 * touch on the right half calls TapRight. Touches do nothing until GameStart passes in the player.
 */
using UnityEngine;
using Common;

namespace MiniGame06 {
    public class MiniGame06_TouchSpace : HitRayBase {
        /// <summary>
        /// プレイヤーコントロール.
        /// </summary>
        PlayerControl PlayerControl_;

        public PlayerControl setPlayerControl_ { set { PlayerControl_ = value; } }

        /// <summary>
        /// ※基本的に、フリック同様のモノを実装しているTapのイベント関数.
        /// </summary>
        protected override void TouchBegan ( Vector3 TouchPosition_, TouchManager.TouchInfo TouchInfo_ ) {
            if ( PlayerControl_ != null ) {
                // Screen.width / 2 is integer division, so a 1081-pixel width splits at 540.
                // There, x 539.9 counts as left and x 540 counts as right.
                if ( TouchPosition_.x < Screen.width / 2 ) {
                    // ここでプレイヤーを動かす.
                    PlayerControl_.TapLeft ( );
                } else {
                    // ここでプレイヤーを動かす.
                    PlayerControl_.TapRight ( );
                }
            }
        }
    }
}
