/*
 * Scene entry for this mini-game: it holds a serialized reference to the game stage. Its
 * Initialize and Uninitialize overrides each wait one frame and do nothing else.
 */
using Common;
using SelraRia;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGame09
{
    /// <summary>
    /// シーンマネージャー
    /// </summary>
    public class MiniGame09_SceneManager : SceneContentBase
    {
        /// <summary>
        /// ゲームステージコンテンツ
        /// </summary>
        [SerializeField, Header("GameStageContents")]
        private MiniGame09_GameStage _GameStageContents = null;

        /// <summary>
        /// コンテンツ初期化処理
        /// </summary>
        public override IEnumerator Initialize()
        {
            yield return null;
        }

        /// <summary>
        /// コンテンツ終了処理
        /// </summary>
        protected override IEnumerator Uninitialize()
        {
            yield return null;
        }
    }
}
