/*
 * Shared base for MiniGame07 characters, adding physics and collider references, HP, a status, an
 * attack type and a link to the character manager on top of ModelObjectBase. All of these are
 * public read-write properties, so other classes drive the state changes. Status and attack type
 * start at NONE (-1) and stay so until set; Init moves the status to STAY once the base model
 * setup has run.
 */
using UnityEngine;
using Common;

namespace MiniGame07 {
    /// <summary>
    /// ミニゲーム7で使用する、基本的なキャラクタのベース.
    /// </summary>
    public class MiniGame07_CharacterBase : ModelObjectBase {
        #region enum
        /// <summary>
        /// キャラクターの状態.
        /// </summary>
        public enum eCHARACTER_STATUS {
            /// <summary>
            /// NONE (-1) marks a character whose Init has not run yet.
            /// </summary>
            STAY,
            ATACK_WAIT,
            ATACK,
            ATACK_MISS,
            MOVE,
            DAMAGE,
            GAME_END,
            NONE = -1
        }

        /// <summary>
        /// NONE (-1) is the starting value, and Init does not change it; it stays until another
        /// class sets it.
        /// </summary>
        public enum eATACK_TYPE {
            ONE_ATACK,
            MANY_ATACK,
            ATACK_MISS,
            NONE = -1
        }
        #endregion

        #region serialize field
        /// <summary>
        /// Rigidbody情報.
        /// </summary>
        [SerializeField]
        [Header ( "Rigidbody" )]
        protected Rigidbody _Rigidbody;

        /// <summary>
        /// Collider情報.
        /// </summary>
        [SerializeField]
        [Header ( "Collider" )]
        protected Collider _Collider;
        #endregion

        /// <summary>
        /// MiniGame07 キャラクター全般を管理するマネージャークラス.
        /// </summary>
        protected MiniGame07_CharacterManager CharacterManager_;

        /// <summary>
        /// Hp値のパラメータ.
        /// </summary>
        protected int Hp_;

        /// <summary>
        /// キャラクター実行状況フラグ.
        /// </summary>
        protected eCHARACTER_STATUS CharacterStatus_ = eCHARACTER_STATUS.NONE;
        /// <summary>
        /// キャラクターアタック状態.
        /// </summary>
        protected eATACK_TYPE AtackType_ = eATACK_TYPE.NONE;

        #region property
        /// <summary>
        /// キャラクター状態プロパティ.
        /// </summary>
        public eCHARACTER_STATUS isCharacterStatus_ { get { return CharacterStatus_; } set { CharacterStatus_ = value; } }
        /// <summary>
        /// キャラクターアタックタイププロパティ.
        /// </summary>
        public eATACK_TYPE isAtackType_ { get { return AtackType_; } set { AtackType_ = value; } }
        /// <summary>
        /// MiniGame07 キャラクターマネージャーのプロパティ.
        /// </summary>
        public MiniGame07_CharacterManager isCharacterManager_ { get { return CharacterManager_; } set { CharacterManager_ = value; } }
        /// <summary>
        /// Hpプロパティ.
        /// </summary>
        public int isHp_ { get { return Hp_; } set { Hp_ = value; } }
        #endregion

        /// <summary>
        /// 初期化関数.
        /// </summary>
        public override void Init ( int SetModelListId_, int SetCreateListId_, ModelObjectBase.eMODEL_TYPE SetType_, string FirstPlayAnimation_, ModelObjectManager SetModelObjectManager_ ) {
            // The base model setup runs first, so a character reports STAY only once it is fully
            // set up, and NONE before that.
            base.Init ( SetModelListId_, SetCreateListId_, SetType_, FirstPlayAnimation_, SetModelObjectManager_ );
            CharacterStatus_ = eCHARACTER_STATUS.STAY;
        }
    }
}
