/*
 * Debug data for this scene, adding PlayerMuteki, whose body is empty.
 */
namespace MiniGame01
{
    public class MiniGame01_Debug : SceneDebugData
    {
        public void PlayerMuteki()
        {
        }
    }
}
