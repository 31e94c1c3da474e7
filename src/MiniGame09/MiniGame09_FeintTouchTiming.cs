/*
 * Replaces the plain touch-timing round with one that may bluff before the real icon appears. When
 * the inherited wait loop times out, IconWaitTimeOut rolls against the stage's FeintParcent_ and
 * either plays a random feint or falls through to the base behaviour that shows the real icon.
 * Start fills the feint list and the random-position bounds, and IconFeint dispatches to one of
 * three feint routines that share Status_ with the base class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGame09
{
	public class MiniGame09_FeintTouchTiming : MiniGame09_TouchTimingBase
	{
		/// <summary>
		/// Caps a feint streak: after four feints in a row the roll is skipped and the real icon is
		/// forced.
		/// </summary>
		private const int cFEINT_PLAY_MAX = 4;

		[SerializeField, Header("タッチタイミングアイコンのRectTransform")]protected RectTransform _IconPositionRect;

		private float RandamPositionX_;
		private float RandamPositionY_;

		private List<eFEINT_TYPE> FeintTypeList_ = new List<eFEINT_TYPE>();

		private int FeintPlayVal_ = 0;

		public override IEnumerator IconWaitTimeOut()
		{
			if( UnityEngine.Random.Range( 0, 100 ) < _GameStage.getStageLevelData_.FeintParcent_ && FeintPlayVal_ < cFEINT_PLAY_MAX )
			{
				yield return StartCoroutine( IconFeint() );
				FeintPlayVal_++;
			}
			else
			{
				// StartCoroutine runs base.IconWaitTimeOut up to its first yield, so Status_ is
				// already TOUCH_TIMING when this returns and the caller's wait loop exits; the
				// feint streak then resets.
				StartCoroutine( base.IconWaitTimeOut() );
				FeintPlayVal_ = 0;
			}
		}

		void Start()
		{
			Array enumValues = Enum.GetValues( typeof( eFEINT_TYPE ) );
			FeintTypeList_ = new List<eFEINT_TYPE>();
			for( int i = 0; i < enumValues.Length; ++i )
			{
				var type_ = (eFEINT_TYPE)enumValues.GetValue( i );
				if( type_ != eFEINT_TYPE.NONE )
				{
					FeintTypeList_.Add( type_ );
				}
			}
			
			// Half-range for random placement: with a rect width of 0 and an icon width of 200,
			// (1080 + 0) / 2 - 100 = 440, so AnotherPosition picks X in [-440, 440].
			RandamPositionX_ = ( 1080 + _IconPositionRect.sizeDelta.x ) / 2  - _TouchTimingIcon.getThisRectTransform_.sizeDelta.x / 2;
			RandamPositionY_ = ( 1920 + _IconPositionRect.sizeDelta.y ) / 2 - _TouchTimingIcon.getThisRectTransform_.sizeDelta.y / 2;
		}

		public IEnumerator IconFeint()
		{
			eFEINT_TYPE FeintType_ = eFEINT_TYPE.NONE;
			FeintType_ = FeintTypeList_[UnityEngine.Random.Range( 0, FeintTypeList_.Count )];

			switch( FeintType_ )
			{
				case eFEINT_TYPE.DUMMY_ICON:
					yield return StartCoroutine( DummyIcon() );
					break;
				case eFEINT_TYPE.FEINT_ENEMY:
					yield return StartCoroutine( FeintEnemy() );
					break;
				case eFEINT_TYPE.ANOTHER_POSITION:
					AnotherPosition();
					break;
			}
		}

		protected IEnumerator DummyIcon()
		{
			_TouchTimingIcon.ShowIcon( MiniGame09_TouchTimingIcon.eICON_TYPE.FEINT, Vector3.zero );

			float TimeCount_ = 0;
			// Shows the feint icon for at most one second; a touch meanwhile reaches OnTouch while
			// Status_ is WAIT, counts as a miss and ends this loop.
			while( Status_ == eTOUCH_STATUS.WAIT )
			{
				TimeCount_ += Time.deltaTime;
				if( TimeCount_ >= 1f )
				{
					break;
				}
				yield return null;
			}

			_TouchTimingIcon.NotActiveIcon();
		}

		protected IEnumerator FeintEnemy()
		{
			_CharacterManager.getCharacterList_[Common.CommonDefine.eDIR.RIGHT].getAnimationManager_.AnimationChange( "FEINT", true, true );

			yield return StartCoroutine( _CharacterManager.getCharacterList_[Common.CommonDefine.eDIR.RIGHT].getAnimationManager_.WaitAnimation() );

			_CharacterManager.getCharacterList_[Common.CommonDefine.eDIR.RIGHT].getAnimationManager_.AnimationChange( "STAY", false, true );
		}

		protected void AnotherPosition()
		{
			float PositionX_ = UnityEngine.Random.Range( RandamPositionX_ * -1f, RandamPositionX_ );
			float PositionY_ = UnityEngine.Random.Range( RandamPositionY_ * -1f, RandamPositionY_ );
			_TouchTimingIcon.ShowIcon( MiniGame09_TouchTimingIcon.eICON_TYPE.TOUCH_TIMING, new Vector3( PositionX_, PositionY_, 0 ) );
			Status_ = eTOUCH_STATUS.TOUCH_TIMING;
		}
	}
}
