using UnityEngine;
using Common;

namespace MiniGame06 {
    /// <summary>
    /// デバッグ機能.
    /// </summary>
    public class MiniGame06_Debug : SceneDebugData {
        /// <summary>
        /// プレイヤー無敵デバッグ.
        /// </summary>
        public void PlayerMuteki ( ) {

        }
    }
}
