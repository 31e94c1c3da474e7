/*
 * A single spawned obstacle or wave piece. It holds the animation manager and collider set up in
 * the inspector, plus a link back to the ObstacleManager that spawned it, which others can read
 * through getObstacleManager.
 */
using UnityEngine;

namespace MiniGame06 {
    /// <summary>
    /// 障害物表示ベースクラス.
    /// </summary>
    public class ObstacleBase : MonoBehaviour {
        #region serialize field
        /// <summary>
        /// アニメーション用マネージャ.
        /// </summary>
        [SerializeField]
        [Header ( "AnimationManager" )]
        private AnimationManager2 _AnimationManager;

        /// <summary>
        /// 当たり判定用コライダー.
        /// </summary>
        [SerializeField]
        [Header ( "Collider" )]
        private Collider _Collider;
        #endregion

        #region property
        /// <summary>
        /// アニメーションマネージャプロパティ.
        /// </summary>
        public AnimationManager2 getAnimationManager { get { return _AnimationManager; } }

        /// <summary>
        /// 障害物全般を管理し設定するマネージャ.
        /// </summary>
        private ObstacleManager ObstacleManager_;
        public ObstacleManager getObstacleManager { get { return ObstacleManager_; } }
        #endregion

        #region function
        /// <summary>
        /// ObstacleManager.Init calls this right after instantiating the piece; until then
        /// getObstacleManager returns null.
        /// </summary>
        public void Init ( ObstacleManager SetObstacleManager_ ) {
            ObstacleManager_ = SetObstacleManager_;
        }
        #endregion
    }
}
