/*
 * A debug data class for this mini game whose four methods have empty bodies.
 */
using UnityEngine;

namespace MiniGame08{
	public class MiniGame08_Debug : SceneDebugData {
		
		public MiniGame08_Debug(){}

		public void PlayerMuteki() {
		}

		public void AutoEnemyKill() {
		}

		public void GameWin() {
		}

		public void GameLose() {
		}
	}
}
