/*
 * Scene debug data for MiniGame02 whose three methods have empty bodies.
 */
using UnityEngine;

namespace MiniGame02
{
    public class MiniGame02_Debug : SceneDebugData
    {
        public void GameWin() { }
        public void GameLose() { }
        public void NotGameOver() { }
    }
}
