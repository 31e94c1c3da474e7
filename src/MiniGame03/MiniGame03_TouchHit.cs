/*
 * Turns a touch into an attack direction. Start converts a reference RectTransform's position to
 * screen coordinates through the 2D camera. On each touch, if the player is in STAY, the angle
 * from that point to the touch is passed to the player's AtackStart.
 */
using UnityEngine;

namespace MiniGame03
{
    /// <summary>
    /// タッチ時の処理
    /// </summary>
    public class MiniGame03_TouchHit : Common.HitRayBase
    {

        [SerializeField]
        [Header("角度の始点となるオブジェクトのRectTransform")]
        private RectTransform _AngleStartRectTransform;

        [SerializeField]
        [Header("CharacterManager")]
        private MiniGame03_CharacterManager _CharacterManager;

        /// <summary>
        /// 参照先の位置
        /// </summary>
        private Vector3 AngleStartPosition_;

        /// <summary>
        ///  タッチした時の処理
        /// </summary>
        protected override void TouchBegan(Vector3 TouchPosition_, Common.TouchManager.TouchInfo TouchInfo_)
        {

            // プレーヤーの状態が通常時なら処理を行う
            if ( _CharacterManager.getPlayer_.isCharacterStatus_ == MiniGame03_CharacterBase.eCHARACTER_STATUS.STAY )
            {

                // With the reference at (500,300) and a touch at (600,400), dx=100 and dy=100, so
                // Atan2 gives 45°. A touch straight left gives 180° and one below gives a negative
                // angle, so the range is -180 to 180 measured from screen right.
                float angleX_ = TouchPosition_.x - AngleStartPosition_.x;
                float angleY_ = TouchPosition_.y - AngleStartPosition_.y;

                float angle_ = Mathf.Atan2( angleY_, angleX_ );
                angle_ = angle_ * Mathf.Rad2Deg;

                // 移動処理
                _CharacterManager.getPlayer_.AtackStart( angle_);
            }
        }

        /// <summary>
        /// 必要情報を事前に取得
        /// </summary>
        private void Start()
        {

            // 攻撃の距離の基準点となる場所の取得
            AngleStartPosition_ = RectTransformUtility.WorldToScreenPoint( _RayManager.get2DCamera, _AngleStartRectTransform.position );

        }

    }        
}
