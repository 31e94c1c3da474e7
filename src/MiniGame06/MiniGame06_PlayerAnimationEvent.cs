using UnityEngine;

namespace MiniGame06
{
	/// <summary>
	/// ミニゲーム06プレイヤーのアニメーションイベント
	/// </summary>
	public class MiniGame06_PlayerAnimationEvent : Common.CharacterAnimationEvent
	{
		/// <summary>
		/// プレイヤー
		/// </summary>
		[SerializeField]
		[Header("プレイヤー")]
		private PlayerControl _PlayerControl = null;

		/// <summary>
		/// ニンジャにダメージを与える
		/// </summary>
		public void SetEnemyDamage()
		{
			// Called from an animation event on the attack clip.
			_PlayerControl.SetEnemyDamage();
		}
	}
}
