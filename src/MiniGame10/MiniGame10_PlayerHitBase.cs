/*
 * Makes the player jump as soon as a touch begins on this hit object.
 */
using UnityEngine;

namespace MiniGame10
{
	public class MiniGame10_PlayerHitBase : Common.HitRayBase
	{
		[SerializeField, Header("プレイヤー")]
		private PlayerControl _PlayerControl;

		protected override void TouchBegan(Vector3 TouchPosition_, Common.TouchManager.TouchInfo TouchInfo_)
		{
			_PlayerControl.SetPlayerStateJump();
		}
	}
}
