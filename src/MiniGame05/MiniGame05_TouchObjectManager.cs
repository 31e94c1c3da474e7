/*
 * Pools touch objects and picks which lane manager shows them for each throw. Init must run first,
 * because it creates every collection. It instantiates _FirstCreateTouchObject hidden copies of
 * the prefab, keyed 0 upward, puts every key in a free list, and groups the lane managers by
 * vegetable type. StartTouchObjectIn draws a level from the stage's percentage string and runs the
 * chosen lane manager's TouchObjectIn, moving the state from SHOW to TOUCH_WAIT. Lanes take
 * objects through GetNotActiveTouchObject and hand ids back through NotActiveIdAdd. TouchTimeLimit
 * ends a round as a miss.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MiniGame05
{
	/// <summary>
	/// タッチオブジェクトマネージャークラス
	/// 画面上をタッチするタイミングを作る課題用
	/// </summary>
	public class MiniGame05_TouchObjectManager : MonoBehaviour
	{
		/// <summary>
		/// タッチオブジェクトマネージャーの状態
		/// </summary>
		public enum TouchObjectManagerState
		{
			WAIT		= 0,	// 待機
			SHOW		= 1,	// 演出中
			TOUCH_WAIT	= 2,	// タッチ待ち
			ALL_TOUCH	= 3,	// 全部タッチ
			TOUCH_MISS	= 4,	// タッチミス
			NONE		= -1,	// 値なし
		}

		#region [SerializeField]
		/// <summary>
		/// StageContents
		/// </summary>
		[SerializeField]
		[Header("StageContents")]
		private MiniGame05_GameStage _GameStage = null;

		/// <summary>
		/// タッチオブジェクトのLane管理マネージャーリスト
		/// </summary>
		[SerializeField]
		[Header("タッチオブジェクトのLane管理マネージャーリスト")]
		private List<MiniGame05_TouchObjectLaneManager> _LaneManagerList = null;

		/// <summary>
		/// タッチオブジェクト
		/// </summary>
		[SerializeField]
		[Header("タッチオブジェクト")]
		private MiniGame05_TouchObject _TouchObject = null;

		/// <summary>
		/// ミニゲーム05データ
		/// </summary>
		[SerializeField]
		[Header("ミニゲーム05データ")]
		private MiniGame05Data _MiniGameData = null;
		#endregion

		#region [private]

		/// <summary>
		/// 野菜ごとにレーン管理クラスを取得したりと使うための辞書
		/// </summary>
		private Dictionary< MiniGame05_VegetableBase.eVegetableType, List< MiniGame05_TouchObjectLaneManager > > LaneManagerDictionary_ = null;

		/// <summary>
		/// クラス内に生成していたタッチオブジェクトを持つ辞書
		/// </summary>
		private Dictionary< int, MiniGame05_TouchObject > CreateTouchObjectDictionary_ = null;

		/// <summary>
		/// CreateTouchObjectDictionary用インデックスを管理するリスト
		/// </summary>
		private List<int> NotActiveTouchObjectIdList_ = null;

		/// <summary>
		/// タッチオブジェクトマネージャーの状態
		/// </summary>
		private TouchObjectManagerState ManagerState_ = TouchObjectManagerState.NONE;
		/// <summary>
		/// Writable from outside so the lane manager's CheckAllTouch can set ALL_TOUCH directly.
		/// </summary>
		public TouchObjectManagerState isManagerState_ { get{ return ManagerState_; } set{ ManagerState_ = value; } }

		// 取得してきてる _LaneManagerListインスタンス
		private MiniGame05_TouchObjectLaneManager SelectLaneManager_ = null;	
		#endregion

		#region [プログラム]
		/// <summary>
		/// 初期化
		/// </summary>
		public void Init()
		{
			// A second Init replaces these collections, so objects made by the earlier call are no
			// longer reachable from them.
			CreateTouchObjectDictionary_ = new Dictionary<int, MiniGame05_TouchObject>();
			NotActiveTouchObjectIdList_ = new List<int>();
			LaneManagerDictionary_ = new Dictionary< MiniGame05_VegetableBase.eVegetableType, List<MiniGame05_TouchObjectLaneManager> >();

			// 最初に作成しておくタッチオブジェクト数分ループ
			for ( int i = 0; i < _MiniGameData._FirstCreateTouchObject; i++ )
			{
				// タッチオブジェクトクラスをインスタンスで作成
				CreateTouchObjectDictionary_.Add( i, Instantiate( _TouchObject, transform, false ) );
				// 現在未使用のタッチオブジェクトのIDリストに追加
				NotActiveTouchObjectIdList_.Add( i );
				CreateTouchObjectDictionary_[i].gameObject.SetActive( false );
				// Each object is given its dictionary key as its id, which is the value the free
				// list holds.
				CreateTouchObjectDictionary_[ i ].Init( i );
			}

			// 辞書に値を登録
			for( int i = 0; i < _LaneManagerList.Count; i++ )
			{
				// Each type's list keeps _LaneManagerList order, so the level drawn later is a
				// position in this list, not a lane manager's _Level field.
				MiniGame05_VegetableBase.eVegetableType TargetTouchObjectType_ = _LaneManagerList[i].getVegetableType_;

				// 辞書にキーとして登録されていなければ
				if ( !LaneManagerDictionary_.ContainsKey( TargetTouchObjectType_ ) )
				{
					LaneManagerDictionary_.Add( TargetTouchObjectType_, new List<MiniGame05_TouchObjectLaneManager>() );
				}

				// 辞書にレーン管理クラスを登録
				LaneManagerDictionary_[ TargetTouchObjectType_ ].Add( _LaneManagerList [i] );
			}
		}

		/// <summary>
		/// タッチオブジェクトのインを開始
		/// </summary>
		public IEnumerator StartTouchObjectIn( MiniGame05_VegetableBase.eVegetableType VegetableType_ )
		{
			ManagerState_ = TouchObjectManagerState.SHOW;

			int Level_ = 0;
			// Entries are parsed on every call; an entry that is not an integer makes int.Parse
			// throw.
			string [] ArrayData_ = _GameStage.getLevelParam_.TouchLevelParcent_.Split( ',' );
			List< int > ParcentList_ = new List<int>();
			for( int i = 0; i < ArrayData_.Length; i ++ )
			{
				ParcentList_.Add( int.Parse ( ArrayData_[i] ) );
			}

			// The int overload excludes the upper bound, so the roll is 0 to 99.
			int RandomVal_ = Random.Range( 0, 100 );
			int CheckParcent_ = 0;
			// Walks a running total of the percentages. With "50,30,20" and a roll of 65, index 0
			// gives 50 (no match) and index 1 gives 80, so the level is 1. A zero entry is skipped
			// but still uses up its index. A roll at or above the total leaves the level at 0.
			for( int i = 0; i < ParcentList_.Count; i ++ )
			{
				// 設定出現パーセントが0の場合は除外する
				if ( ParcentList_[i] == 0 )
				{
					continue;	
				}

				CheckParcent_ += ParcentList_[i];
				if ( RandomVal_ < CheckParcent_ )
				{
					// 最初の一致なら即決定
					if ( i == 0 )
					{
						Level_ = i;
						break;
					}

					// 最初じゃないチェックが通ったら
					// ランダム値が前回の加算値以上の場合は今回の設定値になるので
					// それだとレベルを決定しておく
					if ( RandomVal_ >= ( CheckParcent_ - ParcentList_[i] ) )
					{
						Level_ = i;

						// 選択されたので終了
						break;
					}
				}
			}

			// レベルと野菜の種類からレーンマネージャーを取得
			SelectLaneManager_ = LaneManagerDictionary_[VegetableType_][Level_];
			// The level must be a valid index into this vegetable's list, and the vegetable must
			// have a key, or the lookup above throws. Waiting here keeps the state at SHOW until
			// every lane has finished its entrance.
			yield return StartCoroutine( SelectLaneManager_.TouchObjectIn() );

			ManagerState_ = TouchObjectManagerState.TOUCH_WAIT;
		}

		/// <summary>
		/// 未使用のタッチオブジェクトを取得
		/// </summary>
		public MiniGame05_TouchObject GetNotActiveTouchObject()
		{
			// Returns null when the pool is empty; no new objects are created after Init.
			if ( NotActiveTouchObjectIdList_.Count <= 0 )
			{
				return null;
			}

			if ( !CreateTouchObjectDictionary_.ContainsKey( NotActiveTouchObjectIdList_[0] ) )
			{
				return null;
			}

			int RemoveVal_ = NotActiveTouchObjectIdList_[ 0 ];
			// Ids are handed out from the front and returned to the back, so the pool cycles in
			// first-in-first-out order.
			NotActiveTouchObjectIdList_.RemoveAt( 0 );

			return CreateTouchObjectDictionary_[RemoveVal_];
		}

		/// <summary>
		/// 未使用のタッチオブジェクトにしてるIndexを追加
		/// </summary>
		public void NotActiveIdAdd( int AddId_ )
		{
			NotActiveTouchObjectIdList_.Add( AddId_ );

			// With a pool of 10, the tenth returned id sets ALL_TOUCH. A duplicate id is counted
			// again.
			if ( NotActiveTouchObjectIdList_.Count >= CreateTouchObjectDictionary_.Count )
			{
				ManagerState_ = TouchObjectManagerState.ALL_TOUCH;
			}
		}

		/// <summary>
		/// タッチ制限時間切れ
		/// </summary>
		public void TouchTimeLimit()
		{
			ManagerState_ = TouchObjectManagerState.TOUCH_MISS;

			// Requires a prior StartTouchObjectIn. The reference is cleared afterwards, so a
			// second call before the next round would dereference null.
			SelectLaneManager_.AllLaneTouchObjectMiss();
			SelectLaneManager_ = null;
		}
		#endregion
	}
}
