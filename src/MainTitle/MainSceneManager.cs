/*
 * Start and end hooks for the main scene; each one only logs a message and then yields a single
 * frame.
 */
using UnityEngine;
using System.Collections;
using SelraRia;

namespace MainTitle
{
/// <summary>
/// タイトル画面の管理クラス
/// </summary>
public class MainSceneManager : SceneContentBase
{

		#region 初期設定
		/// <summary>
		/// 初期設定
		/// </summary>
		public override IEnumerator Initialize()
		{
			Debug.Log( "メインシーンの初期化" );
			yield return null;
		}

		/// <summary>
		/// 終了処理
		/// </summary>
		protected override IEnumerator Uninitialize()
		{
			Debug.Log( "メインシーンの終了" );
			yield return null;
		}
		#endregion

}
}
