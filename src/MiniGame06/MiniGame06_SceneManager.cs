/*
 * Scene content hooks for MiniGame06 that only log a message on start and on end, and each yields
 * one frame before finishing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using SelraRia;

namespace MiniGame06 {

    public class MiniGame06_SceneManager : SceneContentBase {

        public override IEnumerator Initialize ( ) {
            Debug.Log ( "ゲームシーン初期化" );

            yield return null;
        }

        protected override IEnumerator Uninitialize ( ) {
            Debug.Log ( "ゲームシーンの終了" );

            yield return null;
        }
    }
}
