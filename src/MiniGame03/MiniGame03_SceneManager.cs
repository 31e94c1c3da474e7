/*
 * Scene content that logs when the game scene starts and ends, waiting one frame after each log,
 * and does not use its serialized stage field here.
 */
using UnityEngine;
using System.Collections;

namespace MiniGame03
{
    public class MiniGame03_SceneManager : SelraRia.SceneContentBase
    {
        [SerializeField, Header("GameStageContents")]
        private MiniGame03_GameStage _GameStageContents;

        public override IEnumerator Initialize()
        {
            Debug.Log("ゲームシーン初期化");
            yield return null;
        }

        protected override IEnumerator Uninitialize()
        {
            Debug.Log("ゲームシーンの終了");
            yield return null;
        }
    }
}
