/*
 * Scene debug data for this mini game, built on SceneDebugData and adding four parameterless
 * public methods.
 */
using UnityEngine;
using Common;

namespace MiniGame07
{
	/// <summary>
	/// デバック
	/// </summary>
	public class MiniGame07_Debug : SceneDebugData
	{
		public void PlayerMuteki()
		{
		}
		public void EnemyMuteki()
		{
		}
		public void PlayerAtackMax()
		{
		}
		public void EnemyAtackMax()
		{
		}
	}
}
