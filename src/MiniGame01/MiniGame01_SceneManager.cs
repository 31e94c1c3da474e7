/*
 * Scene content for this minigame; Initialize and Uninitialize only log a message and wait one
 * frame before finishing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using OBVIVEX_Vew;
using Common;

namespace MiniGame01
{
    public class MiniGame01_SceneManager : SelraRia.SceneContentBase
    {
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
