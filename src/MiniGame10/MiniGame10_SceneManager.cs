/*
 * Scene content whose initialize and uninitialize coroutines only log a message and then wait one
 * frame.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using System.Collections;
using SelraRia;

namespace MiniGame10
{
	public class MiniGame10_SceneManager : SelraRia.SceneContentBase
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
