/*
 * Scene entry for this mini-game whose initialize and uninitialize steps each log a message and
 * then wait one frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGame05
{
    public class MiniGame05_SceneManager : SelraRia.SceneContentBase
    {
        /// <summary>
        /// GameStageContents
        /// </summary>
        [SerializeField]
        [Header("GameStageContents")]
        private MiniGame05_GameStage _GameStageContents;

        public override IEnumerator Initialize()
        {
            Debug.Log("ゲームシーン初期化");

            // A single-frame yield makes initialization complete one frame after it starts.
            yield return null;
        }

        /// <summary>
        /// 実行中のコンテンツ終了
        /// </summary>
        protected override IEnumerator Uninitialize()
        {
            Debug.Log("ゲームシーンの終了");
            
            yield return null;
        }
    }
}
