/*
 * Controls one side's character in a two-character MiniGame09 match. SettingCharacterInit must run
 * first: it stores the shared touch-miss and win-point managers, the side from the character data
 * and the costume material. Attack and damage each play their animation and mirror the character's
 * local x position. Damage also sets face texture index 1. Status_ is read and written by other
 * code through isStatus_.
 */
using UnityEngine;
using DG.Tweening;

namespace MiniGame09
{
    /// <summary>
    /// キャラクター制御クラス
    /// </summary>
    public class MiniGame09_Character : Common.ModelObjectBase
    {
        [SerializeField, Header("AnimationEvent")]
        private Common.CharacterAnimationEvent _AnimationEvent;
        public Common.CharacterAnimationEvent getAnimationEvent_ { get { return _AnimationEvent; } }

        [SerializeField, Header("服装Mesh")]
        private SkinnedMeshRenderer _MeshRenderer;

        /// <summary>
        /// タッチミス管理クラス
        /// </summary>
        private MiniGame09_TouchMissManager TouchMissManager_;

        /// <summary>
        /// キャラクターのステータス管理
        /// </summary>
        public enum eCHARACTER_STATUS
        {
            WAIT = 0,
            TOUCH_WIN,
            TOUCH_LOSE,
            GAME_WIN,
            GAME_LOSE,
            TOUCH_MISS,
            OPPONENT_TOUCH_MISS,
            NONE = -1,
        }
        /// <summary>
        /// Starts as NONE until another class assigns a status through isStatus_.
        /// </summary>
        eCHARACTER_STATUS Status_ = eCHARACTER_STATUS.NONE;
        public eCHARACTER_STATUS isStatus_{
            get { return Status_; }
            set { Status_ = value; }
        }

        /// <summary>
        /// 左右のどちらのキャラクターかを格納する
        /// </summary>
        private Common.CommonDefine.eDIR PositionType_ = Common.CommonDefine.eDIR.CENTER;
        public Common.CommonDefine.eDIR getPositionType_ { get { return PositionType_; } }

        /// <summary>
        /// 勝利ポイント管理クラス
        /// </summary>
        private MiniGame09_WinPointManager WinPointManager_;
        public MiniGame09_TouchMissManager getTouchMissManager_ { get { return TouchMissManager_; } }

        public MiniGame09_WinPointManager getWinPointManager_ { get { return WinPointManager_; } }

        /// <summary>
        /// キャラクターの初期設定
        /// </summary>
        /// <param name="SetTouchMissManager_">タッチミス管理クラス</param>
        /// <param name="SetWinPointManager_">勝利ポイント管理クラス</param>
        /// <param name="CharacterData_">キャラクター情報</param>
        public void SettingCharacterInit(MiniGame09_TouchMissManager SetTouchMissManager_,
            MiniGame09_WinPointManager SetWinPointManager_,MiniGame09_StageCharacterData.StageCharacterParam CharacterData_)
        {
            TouchMissManager_ = SetTouchMissManager_;
            WinPointManager_ = SetWinPointManager_;

            PositionType_ = CharacterData_.Position_;

            // The costume material comes from the per-stage character data.
            _MeshRenderer.material = CharacterData_.CharacterMaterial_;
        }

        /// <summary>
        /// キャラクター攻撃
        /// </summary>
        public void AtackCharacter()
        {
            _AnimationManager.AnimationChange("ATACK", false, true);

            // Negating local x mirrors the character across its parent's origin. For example, x 2
            // becomes -2, y is kept and z is forced to 0.
            transform.localPosition = new Vector3(transform.localPosition.x * -1, transform.localPosition.y, 0);
        }

        /// <summary>
        /// キャラクターダメージ
        /// </summary>
        public void DamageCharacter()
        {
            _AnimationManager.AnimationChange("DAMAGE", false, true);

            // The same mirror as in AtackCharacter, followed by setting face texture index 1.
            transform.localPosition = new Vector3(transform.localPosition.x * -1, transform.localPosition.y, 0);

            _AnimationEvent.FaceTextureSet(1);
        }
    }
}
