/*
 * Holds mini game 4's tuning values as a ScriptableObject asset edited in the Unity inspector: a
 * time limit, arrow slide, position, speed, timing, angle and rotation settings, and character
 * lane, movement, turn and timing settings. It has no logic of its own. The Header and Space
 * attributes only label and group the fields in the inspector, and code that uses the asset reads
 * these public fields directly.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MiniGame04
{
    public class MiniGame04Data : ScriptableObject
    {
        [Header("制限時間")]
        public int TimeLimitSecond_;

        /// <summary>
        /// Header, then Space, then Header on the same field draws the arrow section title, a gap,
        /// and then this field's own label.
        /// </summary>
        [Header("矢オブジェクト設定")]
        [Space]

        [Header("スライド判定距離")]
        public float _SlideVal;

        [Header("矢の初期Z座標")]
        public float _ArrowFirstPosirionZ;

        [Header("矢の待機Z座標")]
        public float _ArrowWaitPosirionZ;

        [Header("矢を引いた後のZ座標")]
        public float _ArrowPullPositionZ;

        [Header("矢が入ってくる時の速度")]
        public float _ArrowInSpeed;

        [Header("矢を引く時の速度")]
        public float _ArrowPullSpeed;

        [Header("矢の移動速度")]
        public float _ArrowSpeed;

        [Header("矢の停止時間")]
        public float _ArrowEndTime;

        /// <summary>
        /// This value and the next form a min and max pair, and nothing here enforces min &lt;=
        /// max.
        /// </summary>
        [Header("矢の発射角度制限 最低値")]
        public float _ArrowAngleLimitMin;

        [Header("矢の発射角度制限 最大値")]
        public float _ArrowAngleLimitMax;

        [Header("矢の発射間隔")]
        public float _ArrowShotInterval;

        [Header("矢の角度の補正値")]
        public float _ArrowAngleCorrection;

        [Header("矢の回転速度　最大値")]
        public float _ArrowRotationSpeedMax;

        [Header("矢が回転し始めるまでの時間")]
        public float _ArrowRotationStartTime;

        /// <summary>
        /// Same pattern as the arrow section: a section title plus a gap sits above the first
        /// character field's own label.
        /// </summary>
        [Header("キャラクター設定")]
        [Space]

        [Header("X座標画面外判定")]
        public List<float> _OutPositionX;

        /// <summary>
        /// Unity serializes these lists at whatever length is set in the inspector, including
        /// empty, and nothing here ties the counts of _OutPositionX and _LanePositionZ together.
        /// </summary>
        [Header("LaneのZ座標")]
        public List<float> _LanePositionZ;

        [Header("最低移動量")]
        public float _LowestMoveVal;

        [Header("移動停止量")]
        public float _MoveStopDistance;

        [Header("回転速度")]
        public float _TurnSpeed;

        [Header("回転停止")]
        public float _TurnStopDistance;

        [Header("待機時間")]
        public float _WaitTime;

        [Header("無敵時間")]
        public float _InvincibleTime;

        [Header("ノックバック時間")]
        public float _NockBackTime;
    }
}
