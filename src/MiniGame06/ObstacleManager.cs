/*
 * One row of obstacles or waves, built from a list of lanes. Init spawns a prefab in each listed
 * lane as a child of the row and files it under its type and lane. Check reports whether any piece
 * was spawned for a type and lane, and DestroyObstacle removes them all and empties the record.
 * WaveManager moves these rows along Z, so the children move with them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiniGame06 {
    public class ObstacleManager : MonoBehaviour {
        /// <summary>
        /// 障害物の大まかな設定.
        /// </summary>
        public enum eTYPE {
            TYPE_OBSTACLE,
            TYPE_WAVE,
            TYPE_MAX
        }

        /// <summary>
        /// 障害物がどの位置に設定されるか.
        /// </summary>
        public enum ePOSITION {
            /// <summary>
            /// L, C and R are 0, 1 and 2, and POSITION_MAX (3) doubles as the lane count in
            /// WaveManager's random draw; POSITION_NONE_ falls outside the lanes.
            /// </summary>
            POSITION_L,
            POSITION_C,
            POSITION_R,
            POSITION_MAX,
            POSITION_NONE_ = -1
        }
        #region seriaizefield
        //障害物検知できるように、ミニゲームを移動させるやつ.
        [SerializeField]
        public MiniGame06Data _MinigameData;

        [SerializeField]
        public ObstacleBase _ObstPrefab;

        [SerializeField]
        public ObstacleBase _WavePrefab;
        #endregion
        /// <summary>
        /// 障害物とかステージの移動速度（ミニゲームとかは背景だけどね）.
        /// </summary>
        private float MoveSpeed_;
        /// <summary>
        /// 移動速度プロパティ（値取得のみ）.
        /// </summary>
        public float getMoveSpeed_ { get { return MoveSpeed_; } }

        //障害物があるかどうか、なんの障害物か？を取得させる.
        private Dictionary<eTYPE, Dictionary<ePOSITION, List<ObstacleBase>>> _obstacleObjList = new Dictionary<eTYPE, Dictionary<ePOSITION, List<ObstacleBase>>> ();

        /// <summary>
        /// Obstacleの初期化.
        /// </summary>
        private ObstacleBase CreateObstaclePrefab ( ObstacleBase prefab, Vector3 pos ) {
            ObstacleBase Obstacle = Instantiate ( prefab, pos, Quaternion.identity );
            // Setting the parent keeps the world position given to Instantiate, so the piece sits
            // in its lane and then moves along with its row.
            Obstacle.transform.parent = this.transform;
            return Obstacle;
        }

        /// <summary>
        /// 障害物作成.
        /// </summary>
        /// <param name="PositionList">ポジションリスト.</param>
        /// <param name="Type_">タイプ（障害物か波か）.</param>
        public void Init ( List<ePOSITION> PositionList, eTYPE Type_, float SetMoveSpeed_ ) {
            ObstacleBase obj = null;
            ObstacleBase prefab = null;

            // Each type gets its lane dictionary on first use, so Init can be called more than
            // once on the same row for different types.
            if ( _obstacleObjList.ContainsKey ( Type_ ) == false ) {
                _obstacleObjList.Add ( Type_, new Dictionary<ePOSITION, List<ObstacleBase>> ( ) );
            }

            // どっちを作るかを決めて、プレファブにセットする.
            switch ( Type_ ) {
            // Only the obstacle and wave types choose a prefab.
            case eTYPE.TYPE_OBSTACLE:
                prefab = _ObstPrefab;
                break;
            case eTYPE.TYPE_WAVE:
                prefab = _WavePrefab;
                break;
            }

            // さっき取得した、ポジションリストの中にどういう障害物があるかで作る.
            for ( int i = 0; i < PositionList.Count; i++ ) {
                // Duplicate lanes in PositionList spawn two pieces in the same lane, and the per-lane
                // list simply grows.
                switch ( PositionList [ i ] ) {
                // プレファブ作って、Prefab作る.
                case ePOSITION.POSITION_L:
                    // Each piece takes its lane's X from MiniGame06Data and the row's own Y and Z.
                    obj = CreateObstaclePrefab ( prefab, new Vector3 ( _MinigameData.ObstPosXL, this.transform.position.y, this.transform.position.z ) );
                    break;
                case ePOSITION.POSITION_C:
                    obj = CreateObstaclePrefab ( prefab, new Vector3 ( _MinigameData.ObstPosXC, this.transform.position.y, this.transform.position.z ) );
                    break;
                case ePOSITION.POSITION_R:
                    obj = CreateObstaclePrefab ( prefab, new Vector3 ( _MinigameData.ObstPosXR, this.transform.position.y, this.transform.position.z ) );
                    break;
                }
                // 障害物リストに対応するタイプと位置が入っていなければ作る.
                if ( _obstacleObjList [ Type_ ].ContainsKey ( PositionList [ i ] ) == false ) {
                    // The lane's list is created on first use, and Check only tests for this key,
                    // so a lane counts as occupied once any piece has spawned in it.
                    _obstacleObjList [ Type_ ].Add ( PositionList [ i ], new List<ObstacleBase> ( ) );
                }
                // オブジェクトリストにObstpos作ったものにアペンド.
                _obstacleObjList [ Type_ ] [ PositionList [ i ] ].Add ( obj );
                // 障害物のIDはリストカウントから取得.
                int ObjectId = _obstacleObjList [ Type_ ] [ PositionList [ i ] ].Count - 1;
                // Obstacle Init実行.
                _obstacleObjList [ Type_ ] [ PositionList [ i ] ] [ ObjectId ].Init ( this );
            }
            // この障害物フィールドのセット.
            // フィールドが全て移動するから配置物.
            MoveSpeed_ = SetMoveSpeed_;
        }

        /// <summary>
        /// 障害物が消えて行かないので、Init
        /// したもののDestroy.
        /// </summary>
        public void DestroyObstacle ( ) {
            // Enum.GetValues sorts by unsigned value, so POSITION_NONE_ (-1) comes last, and
            // indices 0 to 2 give L, C and R.
            System.Array TypeArray = System.Enum.GetValues ( typeof ( eTYPE ) );
            System.Array PositionArray = System.Enum.GetValues ( typeof ( ePOSITION ) );
            for ( int iTypeIndex = 0; iTypeIndex < (int)eTYPE.TYPE_MAX; iTypeIndex++ ) {
                eTYPE Type = (eTYPE)TypeArray.GetValue ( iTypeIndex );
                if ( _obstacleObjList.ContainsKey ( Type ) == false ) {
                    continue;
                }
                for ( int iPosi = 0; iPosi < (int)ePOSITION.POSITION_MAX; iPosi++ ) {
                    ePOSITION Position = (ePOSITION)PositionArray.GetValue ( iPosi );
                    if ( _obstacleObjList [ Type ].ContainsKey ( Position ) == false ) {
                        continue;
                    }
                    for ( int iObject = 0; iObject < _obstacleObjList [ Type ] [ Position ].Count ; iObject++ ) {
                        // The piece's whole GameObject goes, not only its ObstacleBase component.
                        Destroy ( _obstacleObjList [ Type ] [ Position ] [ iObject ].gameObject );
                    }
                }
            }
            // Replacing the dictionary makes Check return false for every lane afterwards, and it
            // lets a later Init start over.
            _obstacleObjList = new Dictionary<eTYPE, Dictionary<ePOSITION, List<ObstacleBase>>> ( );
        }
        /// <summary>
        /// 障害物があるかチェック.
        /// </summary>
        public bool Check ( eTYPE CheckType_, ePOSITION CheckPosition_ ) {
            // Both the type and the lane must have been recorded since the last DestroyObstacle.
            if ( _obstacleObjList.ContainsKey ( CheckType_ ) && _obstacleObjList [ CheckType_ ].ContainsKey ( CheckPosition_ ) ) {
                return true;
            }
            return false;
        }
    }
}
