using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MiniGame05
{
	///---------------------------------
	/// タッチオブジェクトのLane管理クラス
	///---------------------------------
	public class MiniGame05_TouchObjectLaneManager : MonoBehaviour
	{
		#region [SerializeField]

		/// <summary>
		/// タッチオブジェクト管理マネージャー
		/// </summary>
		[SerializeField]
		[Header("タッチオブジェクト管理マネージャー")]
		private MiniGame05_TouchObjectManager _TouchObjectManager = null;

		/// <summary>
		/// タッチオブジェクトの配置レーンリスト
		/// </summary>
		[SerializeField]
		[Header("タッチオブジェクトの配置レーンリスト")]
		private List<MiniGame05_TouchObjectLane> _TouchObjectLaneList = null;

		/// <summary>
		/// 難易度ID
		/// </summary>
		[SerializeField]
		[Header("難易度ID")]
		private int _Level = 0;
		public int getLevel_
		{
			get { return _Level; }
		}

		/// <summary>
		/// 野菜の種類ID
		/// </summary>
		[SerializeField]
		[Header("野菜の種類ID")]
		private MiniGame05_VegetableBase.eVegetableType	_VegetableType = MiniGame05_VegetableBase.eVegetableType.NONE;
		public MiniGame05_VegetableBase.eVegetableType getVegetableType_
		{
			get { return _VegetableType; }
		}
		#endregion

		#region [private]
		/// <summary>
		/// まだ指定個数タッチされていないLane数
		/// </summary>
		private int NotAllTouchLane_ = 0;
		#endregion

		/// <summary>
		/// タッチオブジェクト表示
		/// </summary>
		public IEnumerator TouchObjectIn( )
		{
			// The lane manager object is shown here and only hidden again by
			// CheckALLLaneUninitialize once every lane reports uninitialized.
			this.gameObject.SetActive( true );

			bool TouchObjectCreateView_ = false;

			// Counts down in CheckAllTouch; each lane that got an object is counted once whatever
			// number of objects it holds.
			NotAllTouchLane_ = 0;

			for ( int i = 0;i < _TouchObjectLaneList.Count; i++)
			{
				_TouchObjectLaneList[i].Init();

				// まだ指定個数タッチされていないLane数を増やす
				NotAllTouchLane_++;
				TouchObjectCreateView_ = false;

				// Laneオブジェクトの配置数分ループ
				int SettingObject = _TouchObjectLaneList[i].GetSettingObjectVal();
				// If the pool runs dry, TouchObjectSetLane returns false and the lane simply gets
				// fewer objects than its setting.
				for ( int j = 0; j < SettingObject; j++ )
				{
					// Laneにオブジェクトを配置
					TouchObjectCreateView_ = TouchObjectSetLane( i ) || TouchObjectCreateView_;
				}

				// A lane that got no object has nothing to touch, so it is not counted.
				if ( !TouchObjectCreateView_ )
				{
					NotAllTouchLane_--;
				}
			}

			// Lanes play their appearance in sequence, one after another, not in parallel.
			for ( int i = 0; i < _TouchObjectLaneList.Count; i++ )
			{
				// Laneのタッチオブジェクト登場演出
				yield return StartCoroutine( _TouchObjectLaneList[i].ShowTouchObject() );
			}
		}

		/// <summary>
		/// Laneにオブジェクトを配置
		/// </summary>
		/// <returns>true:配置した false:配置しなかった</returns>
		private bool TouchObjectSetLane( int SetLaneId_ )
		{
			// 行動オブジェクトの取得
			MiniGame05_TouchObject TouchObj_ =
				_TouchObjectManager.GetNotActiveTouchObject();

			if ( TouchObj_ == null )
			{
				return false;
			}

			// Laneにタッチオブジェクトをセット
			return _TouchObjectLaneList[SetLaneId_].SetTouchObject( TouchObj_ );
		}

		/// <summary>
		/// 全部タッチになっていないラインがあるかチェック
		/// </summary>
		public void CheckAllTouch( )
		{
			// Called once per completed lane; at zero every lane is done, so the manager state
			// moves to ALL_TOUCH and the objects are hidden.
			NotAllTouchLane_--;
			if ( NotAllTouchLane_ <= 0 )
			{
				_TouchObjectManager.isManagerState_ = MiniGame05_TouchObjectManager.TouchObjectManagerState.ALL_TOUCH;
				AllLaneTouchObjectNotActive();
			}
		}

		/// <summary>
		/// 全部のLaneのタッチオブジェクトをミス
		/// </summary>
		public void AllLaneTouchObjectMiss()
		{
			for ( int i = 0; i < _TouchObjectLaneList.Count; i++ )
			{
				// 各Laneのタッチオブジェクトをミス
				_TouchObjectLaneList[i].TouchMissChildObject();
			}

			StartCoroutine( CheckALLLaneUninitialize() );
		}

		/// <summary>
		/// 全部のLaneのタッチオブジェクトを非表示に
		/// </summary>
		public void AllLaneTouchObjectNotActive()
		{
			for ( int i = 0;i < _TouchObjectLaneList.Count; i++ )
			{
				// 各Laneのタッチオブジェクトを非表示に
				StartCoroutine( _TouchObjectLaneList[i].NotActiveChildObject() );
			}

			StartCoroutine( CheckALLLaneUninitialize() );
		}

		/// <summary>
		/// タッチオブジェクトマネージャーの状態変更
		/// </summary>
		private IEnumerator CheckALLLaneUninitialize()
		{
			bool CheckFlag_ = true;

			// Polls once per frame until every lane's uninitialize flag is set; a lane that never
			// sets it keeps this object active.
			while ( CheckFlag_ )
			{
				CheckFlag_ = false;

				for ( int i = 0; i < _TouchObjectLaneList.Count; i++ )
				{
					// フラグがオンを確認したらチェックして終了させる
					if ( !( _TouchObjectLaneList[i].getUninitializeFlag_ ) )
					{
						CheckFlag_ = true;

						// Setting i to Count ends the for loop early once one unfinished lane is
						// found.
						i = _TouchObjectLaneList.Count;
					}
				}

				yield return null;
			}

			this.gameObject.SetActive( false );
		}
	}
}
