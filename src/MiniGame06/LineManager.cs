/*
 * Keeps a row of field segments scrolling along +z, recycles them, and places lane obstacles on
 * the rearmost segment. _fieldObjList holds the segments from front (highest z) to back, and
 * _ObstaclePositionList holds, slot for slot, the obstacle placed on each segment or null.
 * LineInit builds the starting row, LineMove advances it every frame while the move flag is set,
 * and CreateObstacle, CheckObstacleList and DeleteObstacle work through the parallel obstacle
 * list.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;
using Common.Function;
#pragma warning disable 108
namespace MiniGame06
{
	///--------------------------------------------------------------------
	/// <summary>
	/// ラインの管理クラス
	/// </summary>
	//---------------------------------------------------------------------
	public class LineManager : MonoBehaviour
	{
		[SerializeField ,Header("移動距離")]
		public float _moveDistance = 0.0f;

		///---------------------
		///フィールドのプレハブ
		///---------------------
		[SerializeField ,Header("ゲームコントロール オブジェクト")]
		private MiniGame06_GameControl _GameControl;
		[SerializeField , Header("ミニゲームデータ ScriptableObject")]
		public MiniGame06Data _MinigameData;
		[SerializeField , Header("ObstacleManagerプレハブ")]
		public ObstacleManager _Prefab;
		[SerializeField ,Header("フィールドマネージャ ゲームオブジェクト")]
		private WaveManager _WaveManager;
		[SerializeField , Header("フィールド用プレハブ")]
		public GameObject _FieldPrefab;


		///----------------------
		///移動するフィールド用オブジェクト
		///----------------------
		private List<GameObject> _fieldObjList;

		///----------------------
		///移動するオブジェクト用
		///----------------------
		private List<ObstacleManager> _ObstaclePositionList;


		///----------------------------
		///移動フラグ
		///----------------------------
		private bool MoveFlag_;

		public List<GameObject> getFieldObjList	{ get{ return _fieldObjList; } }

		/// <summary>
		/// The lists are built here so they exist before LineInit or CreateObstacle first touches
		/// them.
		/// </summary>
		public LineManager()
		{
			///リストを初期化しておく
			_fieldObjList = new List<GameObject>();
			_ObstaclePositionList = new List<ObstacleManager>();
			RandomPositionList_ = new List<ObstacleManager.ePOSITION>
				{
					ObstacleManager.ePOSITION.POSITION_L,
					ObstacleManager.ePOSITION.POSITION_C,
					ObstacleManager.ePOSITION.POSITION_R,
				};
		}

		public bool setMoveFlag_	{ set{ MoveFlag_ = value; } }


		public void LineInit()
		{

			///-----------------------------
			///初期化
			///-----------------------------
		
			///オブジェクト生成用の座標
			for( int i = 0; i < _MinigameData.LineObstMgrStartMax; i ++ )
			{
				// The offset uses i - 1, so the first segment sits one FieldDistance ahead of this
				// object: with FieldDistance 10 and z 0 the segments go to 10, 0, -10 and so on.
				Vector3 pos = new Vector3( transform.position.x, transform.position.y, transform.position.z + ( - _MinigameData.FieldDistance * ( i - 1 ) ) );

				///フィールド用のオブジェクトを生成する
				CreateField( pos );
			}
		
			///移動フラグ
			MoveFlag_ = true;
		}
		public void LineMove()
		{
			if( MoveFlag_ == true )
			{
				///---------------------------
				///各オブジェクトを進める
				///---------------------------
				_fieldObjList.ForEach( obj => 
					{
						// Only z changes, so every segment scrolls straight along +z by the same
						// amount.
						obj.transform.position = new Vector3( obj.transform.position.x, obj.transform.position.y, obj.transform.position.z + _MinigameData.FieldMoveSpeed * _GameControl.getStageLevel_.FieldSpeed_ * Time.deltaTime );
					}
				);

				///-----------------------------
				///座標情報が更新された場合
				///-----------------------------
				if( _fieldObjList.Count != 0 )
				{
					// Only the first segment is checked, because it was created furthest ahead and
					// all segments move equally. With FieldDistance 10 it is recycled once it
					// reaches z 20.
					if( _fieldObjList[ 0 ].transform.position.z >= ( _MinigameData.FieldDistance * 2 ) )
					{
						///ステータスに記録する		
						_GameControl.AddScoreObstacle();

						///-----------------------------
						///指定位置をこえたら一番後ろへ移動する
						///-----------------------------
						if( _ObstaclePositionList.Count != 0 )
						{
							// Removing slot 0 together with segment 0 keeps both lists aligned;
							// the obstacle object goes with the destroyed segment, since
							// CreateObstacle parents it there.
							_ObstaclePositionList.RemoveAt(0);
						}
						Destroy( _fieldObjList[0] );
						_fieldObjList.RemoveAt(0);
					
						// Placed one FieldDistance behind the current last segment, so the spacing
						// holds: with segments near 10 and 0 left, the new one goes near -10.
						Vector3 pos = new Vector3( transform.position.x, transform.position.y, _fieldObjList[_fieldObjList.Count - 1].transform.position.z - _MinigameData.FieldDistance );

						///フィールド用のオブジェクトを生成する
						CreateField( pos );
					}
				}
			}
		}

		/// <summary>
		/// フィールド生成処理
		/// </summary>
		/// <param name="Position_"></param>
		public void CreateField( Vector3 Position_ )
		{
			GameObject GameObj = Instantiate( _FieldPrefab, Position_, Quaternion.identity );
			GameObj.transform.parent = transform;
			_fieldObjList.Add(GameObj);
			// A null slot keeps _ObstaclePositionList the same length as _fieldObjList.
			_ObstaclePositionList.Add(null);
		}

		///---------------------------------
		///障害物の生成処理
		///---------------------------------
		private List<ObstacleManager.ePOSITION> RandomPositionList_;
		/// <summary>
		/// Number of lanes used by the previous CreateObstacle call; 0 before the first call.
		/// </summary>
		private int PastCreateValue_;

		public void CreateObstacle()
		{
			int CreateValue_ = 0;
			///--------------------------
			///前回の生成位置から
			///次の生成位置の決定処理
			///--------------------------
			switch ( PastCreateValue_ )
			{
				// Random.Range on ints excludes the maximum, so the first call takes 1 or 2 lanes;
				// after that the count alternates, e.g. 2, 1, 2, 1.
				case 0:	CreateValue_ = Random.Range( 1, 3 );	break;
				case 1:	CreateValue_ = 2;						break;
				case 2:	CreateValue_ = 1;						break;
				default:							break;
			}
			//障害物の生成位置情報のリストを初期化しておく
			//障害物毎にリストごと持たないのは
			//障害物同士がFieldの移動中にすれ違える可能性があるため
			List<ObstacleManager.ePOSITION> PositionList = new List<ObstacleManager.ePOSITION>();
			///--------------------------
			///リストの要素数の回数分繰り返す
			///--------------------------
			for (int i = 0; i < CreateValue_; i ++)
			{
				///--------------------------
				///リストが無くなったら戻しておく
				///--------------------------
				if( RandomPositionList_.Count == 0 )
				{
					// Lanes are drawn without replacement from a pool kept across calls. Since the
					// counts alternate and each pair sums to 3, the pool empties at the end of
					// every second call and refills only at the start of a call; e.g. a 2-lane
					// call leaves one lane, the next 1-lane call takes it. Each pair of calls
					// after a refill therefore covers L, C and R once each.
					RandomPositionList_ = new List<ObstacleManager.ePOSITION>
					{
						ObstacleManager.ePOSITION.POSITION_L,
						ObstacleManager.ePOSITION.POSITION_C,
						ObstacleManager.ePOSITION.POSITION_R,
					};
				}

				///--------------------------
				///位置の取得
				///--------------------------
				var Random_Value = Random.Range( 0, RandomPositionList_.Count );
				var Random_ = RandomPositionList_[ Random_Value ];
				RandomPositionList_.RemoveAt( Random_Value );

				///--------------------------
				///生成予定位置ための情報追加
				///--------------------------
				PositionList.Add( Random_ );
			}
			///--------------------------
			///障害物を生成
			///--------------------------
			var Obstacle_ = Instantiate( _Prefab, _fieldObjList[_fieldObjList.Count - 1].transform, false);

			// Attached to the rearmost segment at its local origin, since worldPositionStays is
			// false, and given the current scroll speed.
			Obstacle_.Init( PositionList, ObstacleManager.eTYPE.TYPE_OBSTACLE, _MinigameData.FieldMoveSpeed * _GameControl.getStageLevel_.FieldSpeed_);

			// The last slot matches the segment the obstacle was parented to.
			_ObstaclePositionList[_fieldObjList.Count - 1] = Obstacle_;
			///--------------------------
			///前回の生成位置の変更
			///--------------------------
			PastCreateValue_ = CreateValue_;
		}

		///---------------------------------
		///指定位置に障害物がないか確認確認する
		///---------------------------------
		public bool CheckObstacleList( ObstacleManager.ePOSITION Position_ )
		{
			// Null slots are segments without an obstacle and are skipped.
			for (int i = 0; i < _ObstaclePositionList.Count; i++)
			{
				if( _ObstaclePositionList[i] != null)
				{
					if( _ObstaclePositionList[i].Check( ObstacleManager.eTYPE.TYPE_OBSTACLE, Position_ ) == true )
					{
						return true;
					}
				}
			}
			return false;
		}

		///---------------------------------
		///生成された障害物を削除する
		///---------------------------------
		public void DeleteObstacle()
		{
			// Only obstacle objects are destroyed; slots are not removed, so the list keeps the
			// same length as _fieldObjList.
			for (int i = 0; i < _ObstaclePositionList.Count; i++)
			{
				if( _ObstaclePositionList[i] != null)
				{
					Destroy( _ObstaclePositionList[i].gameObject );
				}
			}
		}
	}
}
///-- end ---
