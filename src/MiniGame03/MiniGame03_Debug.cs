/*
 * Extends SceneDebugData with this mini-game's debug actions: invincibility, special gauge
 * options, forced win or loss, endless level up and killing nearby enemies. Each is a public
 * method that takes no parameters.
 */
namespace MiniGame03
{
    public class MiniGame03_Debug : SceneDebugData
    {
        //無敵モード
        public void MutekiMode()
        {

        }



        //必殺技ゲージ消費無効設定
        public void SpecialAtackNotMinus()
        {

        }


        //必殺技ゲージmax
        public void SpecialAtackGaugeMax()
        {

        }

        //GameWin
        public void GameWin()
        {

        }


        //GameLose
        public void GameLose()
        {

        }

        //LevelUp
        public void EndlessModeLevelUp()
        {

        }

        //近くの敵だけ倒す
        public void NearEnemyKill()
        {

        }
    }

}
