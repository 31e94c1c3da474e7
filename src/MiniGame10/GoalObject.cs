/*
 * Plays the goal's closing animation by setting the Goal parameter to 1, waits a frame for the
 * state to change, then waits until its normalized time passes 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGame10
{
	public class GoalObject : MonoBehaviour
	{
		public enum GoalSequence {
			DORSEQ_WAIT = 0,
			DORSEQ_OPEN,
			DORSEQ_MAX,
		};
		[SerializeField ,Header("Animator")]private Animator _Animator;

		public IEnumerator GoalClose(){
			_Animator.SetInteger( "Goal" , 1);
			yield return null;
			while( _Animator.GetCurrentAnimatorStateInfo( 0 ).normalizedTime <= 1 )
			{
				yield return null;
			}
		}
	}
}
