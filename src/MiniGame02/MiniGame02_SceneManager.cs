/*
 * Scene content for MiniGame02. Initialize and Uninitialize each log a message and yield once
 * before finishing, and the stage reference is held as a serialized field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGame02
{
    public class MiniGame02_SceneManager : SelraRia.SceneContentBase
    {
        [SerializeField]
        [Header("GameStageContents")]
        private Minigame02_GameStage _GameStageContents = default;

        //初期化
        public override IEnumerator Initialize()
        {
            Debug.Log("ゲームシーン初期化");

            yield return null;
        }

        //終了
        protected override IEnumerator Uninitialize()
        {
            Debug.Log("ゲームシーンの終了");

            yield return null;
        }
    }
}
