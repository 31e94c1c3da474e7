/*
 * Extends SceneDebugData for MiniGame10 with a PlayerMuteki method whose body is empty.
 */
using UnityEngine;

using Common;

namespace MiniGame10
{
	public class MiniGame10_Debug : SceneDebugData
	{
		public void PlayerMuteki(){

		}
	}
}
