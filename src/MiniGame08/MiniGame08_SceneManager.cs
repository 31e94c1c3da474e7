/*
 * Scene content for this mini game; Initialize and Uninitialize only log a message and wait one
 * frame.
 */
using UnityEngine;
using System.Collections;
using SelraRia;

namespace MiniGame08{
	public class MiniGame08_SceneManager : SceneContentBase {

		[SerializeField,HeaderAttribute("GameStageContents")]
		private Minigame08_GameStage _GameStageContents;

		public override IEnumerator Initialize() {
			Debug.Log( "ゲームシーン初期化" );
			yield return null;
		}

		protected override IEnumerator Uninitialize() {
			Debug.Log( "ゲームシーンの終了" );
			yield return null;
		}
	}
}
