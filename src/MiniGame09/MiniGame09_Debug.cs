/*
 * Declares a SceneDebugData subclass for this mini-game with two public parameterless methods.
 */
using Common;
using UnityEngine;

namespace MiniGame09
{
    public class MiniGame09_Debug : SceneDebugData
    {
        public void TouchMissWin()
        {

        }

        public void PlayerHpZero()
        {

        }
    }
}
