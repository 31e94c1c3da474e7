using Common;

namespace MiniGame04
{
    /// <summary>
    /// Hooks for the scene debug menu. All of them are currently empty.
    /// </summary>
    public class MiniGame04_Debug : SceneDebugData
    {
        /// <summary> 制限時間を無制限に /// </summary>
        public void NotTimeLimit()
        {
        }
        /// <summary> ゲームクリア /// </summary>
        public void GameWin()
        {
        }
        /// <summary> ゲームオーバー /// </summary>
        public void TimeLimit()
        {
        }
        /// <summary> エンドレスモードレベルアップ /// </summary>
        public void EndlessModeLevelUp()
        {
        }
    }
}
