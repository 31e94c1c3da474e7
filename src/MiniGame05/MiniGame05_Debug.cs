using UnityEngine;
using UnityEngine.UI;
using Common;

namespace MiniGame05
{
	/// <summary>
	/// Debug hooks for this scene; each body is empty, so calling them changes nothing.
	/// </summary>
	public class MiniGame05_Debug : SceneDebugData
	{
		/// <summary>
		/// 無敵モードのオンオフ
		/// </summary>
		public void MutekiMode()
		{

		}
		/// <summary>
		/// 勝利
		/// </summary>
		public void GameWin()
		{

		}
		/// <summary>
		/// 敗北
		/// </summary>
		public void GameLose()
		{

		}
		/// <summary>
		/// エンドレスモード　次のレベルに進む
		/// </summary>
		public void EndlessModeLevelUp()
		{

		}

		/// <summary>
		/// オートプレイ
		/// </summary>
		public void AutoPlay()
		{

		}
	
		
	}
}
