using UnityEngine;
using Common;

namespace MiniGame07 {
    /// <summary>
    /// キャラクタアニメーションイベント関数.
    /// </summary>
    public class MiniGame07_CharacterAnimationEvent : CharacterAnimationEvent {
        /// <summary>
        /// 基本的なキャラクターのベースクラス.
        /// </summary>
        [SerializeField]
        [Header ( "CharacterBase" )]
        private MiniGame07_CharacterBase _CharacterBase;

        /// <summary>
        /// 敵アタックSe.
        /// </summary>
        public void EnemyAtackSePlay ( ) {
        }
    }
}
