/*
 * The player character: a tap while it is moving stops every character, plays the hit animation,
 * then ends the game with a stage-dependent result.
 */
using UnityEngine;
using System.Collections;

namespace MiniGame08{
	public class MiniGame08_Player : MiniGame08_CharacterBase {

		public MiniGame08_Player(){}

		/// <summary>
		/// タッチ開始時の処理
		/// </summary>
		/// <param name="TouchPosition_">Touch position.</param>
		/// <param name="TouchInfo_">Touch info.</param>
		protected override void TouchBegan(Vector3 TouchPosition_, Common.TouchManager.TouchInfo TouchInfo_) {
			// Only responds in MOVE status; CharacterDamage switches to DAMAGE, so later taps are
			// ignored.
			if( CharacterStatus_ == eCHARACTER_STATUS.MOVE ) {
				base.TouchBegan( TouchPosition_, TouchInfo_ );
				CharacterManager_.AllCharacterStop();

				System.Action m_CallBack = ()=>{
					// Tapping the player counts as a loss on a normal stage and as a win on an
					// endless one.
					if( CharacterManager_.getGameStageContent_.getStageParam_._StageType == StageParam.eSTAGE_TYPE.NORMAL ) {
						CharacterManager_.getGameStageContent_.isWinLose_ = Common.CommonDefine.eWIN_LOSE.LOSE;
					}
					else {
						CharacterManager_.getGameStageContent_.isWinLose_ = Common.CommonDefine.eWIN_LOSE.WIN;
					}
					
					CharacterManager_.GameEnd( CharacterManager_.getGameStageContent_.isWinLose_ );
				};
				StartCoroutine( CharacterDamage( m_CallBack ) );
			}
		}

		/// <summary>
		/// Stops movement and disables the collider, so no further hits register. It waits for the
		/// HIT animation to finish before invoking the callback.
		/// </summary>
		public override IEnumerator CharacterDamage(System.Action CallBack_ = null) {
			CharacterStatus_ = eCHARACTER_STATUS.DAMAGE;
			_ConstantSpeedMove.TargetMoveStop();
			_Collider.enabled = false;
			this._AnimationManager.AnimationChange( "HIT", true, true );
			yield return StartCoroutine( _AnimationManager.WaitAnimation() );
			if( CallBack_ != null ){
				CallBack_();
			}
		}
	}
}
