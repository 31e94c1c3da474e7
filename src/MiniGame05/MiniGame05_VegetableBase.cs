/***********************************
	野菜ベースクラス
************************************/
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MiniGame05
{
	/// <summary>
	/// Moves one vegetable through three child objects: the one held in the hand, the thrown one
	/// and the cut one. VegetableShow plays the throw motion on the hand object. VegetableThrow
	/// swaps to the thrown object and starts a flight that runs while the state is SLOW.
	/// VegetableCut and VegetableStrike stop that flight and finish in WAIT.
	/// </summary>
	public class MiniGame05_VegetableBase : MonoBehaviour
	{
		/// <summary>
		/// 野菜の種類
		/// </summary>
		public enum eVegetableType
		{
			/// <summary>
			/// The manager uses these values as dictionary keys and skips NONE when it picks a
			/// vegetable.
			/// </summary>
			CARROT		= 0,	// ニンジン
			POTATO		= 1,	// ジャがいも
			EGGPLANT	= 2,	// ナス
			RADISH		= 3,	// 大根
			PUMPKIN		= 4,	// カボチャ
			NONE		= -1,	// Noneは最後に用途不明
		}

		/// <summary>
		/// 野菜状態
		/// </summary>
		public enum eVegetableState
		{
			WAIT	= 0,	// 非表示
			SHOW	= 1,	// 登場演出中
			SLOWIN	= 2,	// 減速演出中
			SLOW	= 3,	// 減速中
			CUT		= 4,	// 包丁が当たった状態
			HIT		= 5,	// 包丁の攻撃当たっていない状態
			NONE	= -1,	// 用途不明
		}

		[SerializeField]
		[Header( "野菜の種類" )]
		private eVegetableType _VegetableType = eVegetableType.NONE;
		public eVegetableType getVegetableType_ { get{ return _VegetableType; } }

		[SerializeField]
		[Header("手に持っている時の野菜オブジェクト")]
		private GameObject _HandVegetableObject = null;
		[SerializeField]
		[Header( "手に持っている時のAnimationManager" )]
		private AnimationManager2 _HandAnimationManager = null;

		[SerializeField]
		[Header("投げられている時の野菜オブジェクト")]
		private GameObject _ThrowVegetableObject = null;

		[SerializeField]
		[Header( "切られている時の野菜オブジェクト" )]
		private GameObject _CutVegetableObject = null;
		[SerializeField]
		[Header("切られている時のAnimationManager")]
		private AnimationManager2 _CutAnimationManager = null;
		[SerializeField]
		[Header("切られている時の点滅管理クラス")]
		private Common.ModelFlash _CutModelFlash = null;

		[ SerializeField ]
		[ Header( "ミニゲームデータ" ) ]
		private MiniGame05Data _MiniGameData;

		/// <summary>
		/// Stays NONE until VegetableShow runs. ThrowMove's loop reads this value every frame to
		/// decide whether to keep flying.
		/// </summary>
		private eVegetableState VegetableState_ = eVegetableState.NONE;				// 野菜の状態
		public eVegetableState getVegetableState_ { get{ return VegetableState_; } }

		/// <summary>
		/// Set by VegetableShow and used as the flight's duration, so VegetableShow must run before
		/// VegetableThrow. A zero value would make the speed and the time rate divide by zero.
		/// </summary>
		private float MoveTime_;							// 目的地に到着してかかる時間
		private Coroutine ThrowMoveCoroutine_ = null;		// 投げる時のコルーチンを止めるように持っておく

		/// <summary>
		/// 登場演出
		/// </summary>
		public void VegetableShow( float SetTime_, float MotionSpeed_ )
		{
			MoveTime_ = SetTime_;
			_HandVegetableObject.gameObject.SetActive( true );
			_HandAnimationManager.AnimationManagerInit( "THROW" );
			_HandAnimationManager.AnimationSpeedChange( MotionSpeed_ );
			VegetableState_ = eVegetableState.SHOW;
		}

		/// <summary>
		/// 野菜を投げる
		/// </summary>
		public void VegetableThrow()
		{
			// 手に持っている時のオブジェクトを非表示に
			_HandVegetableObject.gameObject.SetActive( false );

			// 投げられている時の野菜オブジェクトをアクティブに
			_ThrowVegetableObject.gameObject.SetActive( true );
			// The release point is the hand object's first child. Its transform can still be read
			// after the hand object is hidden.
			Transform ReleaseTransform = _HandVegetableObject.transform.GetChild( 0 );
			_ThrowVegetableObject.transform.position = ReleaseTransform.transform.position;

			// Must be set before StartCoroutine. The coroutine's first step runs at once, and its
			// loop ends immediately unless the state is SLOW.
			VegetableState_ = eVegetableState.SLOW;

			ThrowMoveCoroutine_ = StartCoroutine(
				ThrowMove(
					_MiniGameData._ThorwTargetPosition,
					_MiniGameData._ThorwDir
				)
			);
		}

		/// <summary>
		/// 投げる時の移動使い回し
		/// </summary>
		private IEnumerator ThrowMove( Vector3 Target_, float Deg_ )
		{
			Vector3 StartPosition_ = _ThrowVegetableObject.gameObject.transform.position;
			Vector3 TargetOffset_ = Target_ - StartPosition_;

			// 開始地点と終了地点との距離を出して、かかるであろう時間から速度を仮で求める
			float Distance_ = Vector3.Distance( StartPosition_, Target_ );
			// A distance of 6 and a MoveTime_ of 2 give 3 units per second.
			float Speed_ = Distance_ / MoveTime_;

			float Tan_ = Mathf.Tan( Deg_ * Mathf.Deg2Rad );
			// Solves y = a·z² + tan·z so the curve leaves with the given angle and passes through
			// the target's z and y offsets. With 45° (tan 1), dz 4 and dy 0, a = -0.25, so y is 1
			// at z 2 and 0 at z 4. A dz of 0 divides by zero.
			float ParabolaCoefficient_ = ( ( TargetOffset_.y - Tan_ * TargetOffset_.z ) / ( TargetOffset_.z * TargetOffset_.z ) );

			float MoveZ = 0;
			float TimeCount_ = 0.0f;

			while ( VegetableState_ == eVegetableState.SLOW )
			{
				TimeCount_ = TimeCount_ + Time.deltaTime;
				float TimeRate = TimeCount_ / MoveTime_;
				float SpeedAdd_ = 0.0f;		// 時間をレート化して、毎フレームのスピード計算で使用

				// Speed eases from Speed_+accel down to Speed_-accel, so it averages Speed_ over
				// MoveTime_. Mathf.Lerp clamps past a rate of 1, so the flight goes on at
				// Speed_-accel until the state changes.
				SpeedAdd_ = Mathf.Lerp( Speed_ + _MiniGameData._ThorwAccel, Speed_ - _MiniGameData._ThorwAccel, TimeRate );
				MoveZ += SpeedAdd_ * Time.deltaTime;

				// 進んだ距離に応じて放物線を求める
				var MoveY = ParabolaCoefficient_ * MoveZ * MoveZ + Tan_ * MoveZ;

				// x is interpolated by time and clamped at the target. y comes from the parabola
				// and z from the distance travelled.
				_ThrowVegetableObject.transform.position = new Vector3( Mathf.Lerp( StartPosition_.x, Target_.x, TimeRate ), MoveY + StartPosition_.y, MoveZ + StartPosition_.z );

				yield return null;
			}

			// Reached only when a state change ends the loop; ThrowMoveStop clears the reference
			// itself when it stops the coroutine.
			ThrowMoveCoroutine_ = null;
		}

		/// <summary>
		/// 移動処理停止
		/// </summary>
		private void ThrowMoveStop()
		{
			if ( ThrowMoveCoroutine_ != null )
			{
				StopCoroutine( ThrowMoveCoroutine_ );
				ThrowMoveCoroutine_ = null;
			}
		}

		/// <summary>
		/// 野菜が包丁で当たった演出
		/// </summary>
		public IEnumerator VegetableCut()
		{
			// 移動処理を停止
			ThrowMoveStop();

			// 投げられている野菜オブジェクトは一旦非アクティブに
			_ThrowVegetableObject.gameObject.SetActive( false );

			// 切られた野菜オブジェクトをアクティブに
			_CutVegetableObject.gameObject.SetActive( true );
			// The thrown object is already hidden, but its transform still holds the last pose of
			// the flight, which the cut object takes over.
			_CutVegetableObject.transform.position = _ThrowVegetableObject.transform.position;
			_CutVegetableObject.transform.rotation = _ThrowVegetableObject.transform.rotation;

			VegetableState_ = eVegetableState.CUT;

			_CutAnimationManager.AnimationManagerInit( "CUT" );
			// The state stays CUT until the cut animation ends. This component's own object stays
			// active; the manager hides it.
			yield return StartCoroutine( _CutAnimationManager.WaitAnimation() );

			VegetableState_ = eVegetableState.WAIT;
			_CutVegetableObject.gameObject.SetActive( false );
		}

		/// <summary>
		/// 野菜が包丁で外れた演出
		/// </summary>
		public IEnumerator VegetableStrike()
		{
			// Leaving SLOW first also means the flight loop would exit on its own if it were still
			// running.
			VegetableState_ = eVegetableState.HIT;
			ThrowMoveStop();

			iTween.ShakePosition(
				_ThrowVegetableObject,
				iTween.Hash(
					"x", _MiniGameData._StrikeShakeVal.x,
					"y", _MiniGameData._StrikeShakeVal.y,
					"time", _MiniGameData._StrikeShakeTime
				)
			);

			float ShakeCount_ = 0f;
			// Waits out the shake, which lasts _StrikeShakeTime, before falling.
			while( ShakeCount_ < _MiniGameData._StrikeShakeTime )
			{
				ShakeCount_ += Time.deltaTime;
				yield return null;
			}

			float MoveCount_ = 0;
			while( MoveCount_ < _MiniGameData._StrikeFallTime )
			{
				_ThrowVegetableObject.transform.position =
					new Vector3(
						_ThrowVegetableObject.transform.position.x,
						_ThrowVegetableObject.transform.position.y - ( Time.deltaTime * _MiniGameData._StrikeFallSpeed ),
						_ThrowVegetableObject.transform.position.z
					);
				MoveCount_ += Time.deltaTime;
				yield return null;
			}

			VegetableState_ = eVegetableState.WAIT;
			_ThrowVegetableObject.gameObject.SetActive( false );
			// The manager clears its reference without waiting, so this coroutine finishes on its
			// own.
			this.gameObject.SetActive(false);
		}
	}
}
