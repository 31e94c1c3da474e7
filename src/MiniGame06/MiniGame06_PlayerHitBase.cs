using UnityEngine;
using Common;

namespace MiniGame06
{
	/// <summary>
	/// プレイヤーのレイ判定
	/// </summary>
	public class MiniGame06_PlayerHitBase : HitRayBase
	{
		/// <summary>
		/// プレイヤー
		/// </summary>
		[SerializeField]
		[Header( "プレイヤー" )]
		private PlayerControl _PlayerControl = null;

		/// <summary>
		/// タッチ開始
		/// </summary>
		protected override void TouchBegan( Vector3 TouchPosition_, TouchManager.TouchInfo TouchInfo_ )
		{
			// Any touch on this ray target asks the player to jump; the player decides whether it
			// is allowed.
			_PlayerControl.SetPlayerStateJump();
		}
	}
}
