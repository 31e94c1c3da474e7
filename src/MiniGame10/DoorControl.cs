/*
 * A touchable door obstacle: the first touch plays the opening sound, sets the animator's result
 * parameter to 1 and disables the collider.
 */
using UnityEngine;

using SelraRia;

using Common;

namespace MiniGame10
{
	public class DoorControl : ObstacleBase
	{
		public enum DoorSequence {
			DORSEQ_WAIT = 0,
			DORSEQ_OPEN,
			DORSEQ_MAX,
		};
		[SerializeField ,Header("Animator")]private Animator _Animator;
		[SerializeField ,Header("Collider")]private Collider _Collider;

		protected override void TouchBegan( Vector3 TouchPosition_ , TouchManager.TouchInfo TouchInfo_ )
		{
			if( _Collider.enabled ){
				OBVIVEXSoundManager.Instance.PlaySe( "fusuma_open_se" );
				_Animator.SetInteger( "result" , 1 );
				_Collider.enabled = false;
			}
		}
		public override void PlayHitSe()
		{
			OBVIVEXSoundManager.Instance.PlaySe( "fusuma_hit_se" );
			OBVIVEXSoundManager.Instance.PlaySe( "miss_se" );
		}

		/// <summary>
		/// The disabled collider doubles as the open flag, so a door touched once stays open and
		/// ignores later touches.
		/// </summary>
		public bool IsOpen(){
			return !_Collider.enabled;
		}

	}
}
