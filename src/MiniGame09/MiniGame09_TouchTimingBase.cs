/*
 * Runs one reaction round: wait a random time, show the touch icon, then decide who touched first.
 * Status_ moves from WAIT through TOUCH_TIMING to TOUCH_RESULT; IconWait drives the timer, the
 * overridable IconWaitTimeOut shows the icon, TouchWait times the reaction, and OnTouch ends
 * whichever loop is running by setting TOUCH_RESULT. Subclasses share Status_ and the serialized
 * managers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGame09
{
	public class MiniGame09_TouchTimingBase : MonoBehaviour
	{
		public const float cSHOW_ICON_TIME_MIN = 2f;
		public const float cSHOW_ICON_TIME_MAX = 8f;

		public enum eTOUCH_STATUS
		{
			NOT_TOUCH = 0,
			WAIT,
			TOUCH_TIMING,
			TOUCH_RESULT,
			NONE = -1
		}
		public enum eFEINT_TYPE
		{
			DUMMY_ICON = 0,
			FEINT_ENEMY,
			ANOTHER_POSITION,
			NONE = -1
		}

		[SerializeField, Header("Ray管理マネージャー")]protected Common.RayManager _RayManager;
		[SerializeField, Header("キャラクター管理マネージャー")]protected MiniGame09_CharacterManager _CharacterManager;
		[SerializeField, Header("メインゲームContents")]protected MiniGame09_GameStage _GameStage;
		[SerializeField, Header("タッチタイミングアイコン")]protected MiniGame09_TouchTimingIcon _TouchTimingIcon;

		protected float TouchWaitCount_;

		protected eTOUCH_STATUS Status_ = eTOUCH_STATUS.WAIT;

		public virtual void OnTouch( Vector3 OnTouchPosition_ )
		{
			// Touches in any other state are ignored, so a second touch after the result has no
			// effect.
			if( Status_ != eTOUCH_STATUS.WAIT && Status_ != eTOUCH_STATUS.TOUCH_TIMING ) { return; }
			switch( Status_ )
			{
				// Touching before the icon appears is a miss: the left character loses the
				// exchange and a miss marker is added at the LEFT position.
				case eTOUCH_STATUS.WAIT:
					_CharacterManager.getCharacterList_[Common.CommonDefine.eDIR.LEFT].isStatus_ = MiniGame09_Character.eCHARACTER_STATUS.TOUCH_MISS;
					_CharacterManager.getCharacterList_[Common.CommonDefine.eDIR.RIGHT].isStatus_ = MiniGame09_Character.eCHARACTER_STATUS.OPPONENT_TOUCH_MISS;
					_CharacterManager.isTouchMissFlag_ = true;
					TouchMissIconSetActive( Common.CommonDefine.eDIR.LEFT );
					break;
				case eTOUCH_STATUS.TOUCH_TIMING:
					_CharacterManager.getCharacterList_[Common.CommonDefine.eDIR.LEFT].isStatus_ = MiniGame09_Character.eCHARACTER_STATUS.TOUCH_WIN;
					_CharacterManager.getCharacterList_[Common.CommonDefine.eDIR.RIGHT].isStatus_ = MiniGame09_Character.eCHARACTER_STATUS.TOUCH_LOSE;
					_GameStage.addInputClearVal_ = 1;
					break;
			}
			Status_ = eTOUCH_STATUS.TOUCH_RESULT;
		}

		public IEnumerator IconWait( float EnemyAtackTime_ )
		{
			Status_ = eTOUCH_STATUS.WAIT;
			// Float Random.Range includes both ends, so the timeout comes 2 to 8 seconds after the
			// round starts.
			float WaitTime_ = UnityEngine.Random.Range( cSHOW_ICON_TIME_MIN, cSHOW_ICON_TIME_MAX );
			float TimeCount_ = 0;

			_RayManager.setRayFlag2D_ = true;
			_RayManager.StartRay();

			while( Status_ == eTOUCH_STATUS.WAIT )
			{
				TimeCount_ += Time.deltaTime;
				if( TimeCount_ >= WaitTime_ )
				{
					// Resetting the count means a timeout that leaves Status_ at WAIT, such as a
					// feint, waits the full WaitTime_ again before the next roll.
					TimeCount_ = 0;
					yield return StartCoroutine( IconWaitTimeOut() );
				}
				yield return null;
			}

			if( Status_ == eTOUCH_STATUS.TOUCH_TIMING )
			{
				yield return StartCoroutine( TouchWait( EnemyAtackTime_ ) );
			}
		}

		public virtual IEnumerator IconWaitTimeOut()
		{
			if( Status_ == eTOUCH_STATUS.WAIT )
			{
				_TouchTimingIcon.ShowIcon( MiniGame09_TouchTimingIcon.eICON_TYPE.TOUCH_TIMING, Vector3.zero );
				Status_ = eTOUCH_STATUS.TOUCH_TIMING;
				yield return null;
			}
		}

		protected IEnumerator TouchWait( float EnemyAtackTime_ )
		{
			TouchWaitCount_ = 0;

			while( Status_ == eTOUCH_STATUS.TOUCH_TIMING )
			{
				TouchWaitCount_ += Time.deltaTime;
				// Outside BUTTLE stages the opponent wins once EnemyAtackTime_ passes; in BUTTLE
				// stages only a touch ends this loop.
				if( _GameStage.getStageParam_._StageType != StageParam.eSTAGE_TYPE.BUTTLE
				   && TouchWaitCount_ >= EnemyAtackTime_ )
				{
					_CharacterManager.getCharacterList_[Common.CommonDefine.eDIR.LEFT].isStatus_ = MiniGame09_Character.eCHARACTER_STATUS.TOUCH_LOSE;
					_CharacterManager.getCharacterList_[Common.CommonDefine.eDIR.RIGHT].isStatus_ = MiniGame09_Character.eCHARACTER_STATUS.TOUCH_WIN;
					Status_ = eTOUCH_STATUS.TOUCH_RESULT;
				}
				yield return null;
			}

			// Keeps the smallest reaction time, treating 0 as unset: a stored 0.45 and a new 0.30
			// leave 0.30.
			if( _GameStage.isInputTime_ == 0f || TouchWaitCount_ < _GameStage.isInputTime_ )
			{
				_GameStage.isInputTime_ = TouchWaitCount_;
			}

			_TouchTimingIcon.NotActiveIcon();
		}

		public void TouchMissIconSetActive( Common.CommonDefine.eDIR Key_ )
		{
			_GameStage.getTouchMissManager_.SettingTouchMissObject( Key_ );
		}
	}

	/// <summary>
	/// Inspector pairing of a stage type with the touch-timing component used for it.
	/// </summary>
	[Serializable]
	public class ToutchTimingToStageType
	{
		public StageParam.eSTAGE_TYPE _StageType;
		public MiniGame09_TouchTimingBase _TouchTiming;
	}
}
