/*
 * Scene entry for the mini-game: Initialize and Uninitialize only log a message and yield one
 * frame, and the game stage is held as a serialized reference.
 */
using System.Collections.Generic;
using UnityEngine;
using SelraRia;
using Common;

namespace MiniGame07
{
    /// <summary>
    /// ゲームシーンの基幹クラス
    /// 概ねContentsManagerの役目を担う
    /// </summary>
    public class MiniGame07_SceneManager : SceneContentBase
    {
        [SerializeField, Header("GameStageContents")]
        private MiniGame07_GameStage _GameStageContents = null;


        public override System.Collections.IEnumerator Initialize()
        {
            //初期化
            Debug.Log("ゲームシーン初期化");
            yield return null;


        }

        protected override System.Collections.IEnumerator Uninitialize()
        {
            //ゲーム終了時の処理
            Debug.Log("ゲームシーンの終了");
            yield return null;
        }


    }
}
