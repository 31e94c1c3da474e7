/*
 * Spawns and moves rows of waves for MiniGame06. CreateObstacle picks one to three lanes, never
 * three rows in a row, and draws lanes from a pool so each lane is used before any repeats. It
 * places an ObstacleManager row at the Z of the last field line. Each WaveMove, while movement is
 * on, moves every row forward in Z, and once the oldest row passes LineOutPos it scores an avoid
 * and destroys that row. CheckObstacleList answers whether any row still on the field has a wave
 * in a lane.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiniGame06 {
    /// <summary>
    /// 障害物の管理や生成などを司る.
    /// </summary>
    public class WaveManager : MonoBehaviour {

        #region Serialize field
        /// <summary>
        /// ゲームマネージャセット用.
        /// </summary>
        [SerializeField]
        private MiniGame06_GameControl _GameControl;

        [SerializeField]
        private LineManager _LineManager;

        /// <summary>
        /// ミニゲームデータ.
        /// </summary>
        [SerializeField]
        private MiniGame06Data _MinigameData;

        /// <summary>
        /// ObstacleManager.
        /// </summary>
        [SerializeField]
        private ObstacleManager _Prefab;
        #endregion

        /// <summary>
        /// 障害物コントローラ.
        /// </summary>
        List<ObstacleManager> _obstMgrList = new List<ObstacleManager> ( );
        /// <summary>
        /// 移動フラグ.
        /// </summary>
        bool MoveFlag_;
        /// <summary>
        /// 散らばる位置格納.
        /// </summary>
        List<ObstacleManager.ePOSITION> RandomPositionList_ = new List<ObstacleManager.ePOSITION> { ObstacleManager.ePOSITION.POSITION_L, ObstacleManager.ePOSITION.POSITION_C, ObstacleManager.ePOSITION.POSITION_R };
        /// <summary>
        /// 前回生成数.
        /// </summary>
        int PastCreateValue_;

        #region property
        /// <summary>
        /// 障害物リストプロパティ.
        /// </summary>
        public List<ObstacleManager> getObstMgrList { get { return _obstMgrList; } }
        /// <summary>
        /// 移動フラグセットプロパティ.
        /// </summary>
        public bool setMoveFlag_ { set { MoveFlag_ = value; } }
        #endregion

        /// <summary>
        /// 初期化処理.
        /// </summary>
        public void WaveInit ( ) {
            // Movement is off until this is called, and setMoveFlag_ can switch it off again.
            this.MoveFlag_ = true;
        }

        /// <summary>
        /// 障害物の移動処理.
        /// </summary>
        public void WaveMove ( ) {
            // 動かしていいなら.
            if ( MoveFlag_ == true ) {
                // ObstacleManagerのリストのトランスフォームはフィールドスピードに合わせて前に進めて.
                _obstMgrList.ForEach ( delegate ( ObstacleManager obsMgr ) {
                    // The speed is FieldMoveSpeed × level FieldSpeed_ + WaveMoveSpeed. With 10,
                    // 1.5 and 2 that is 17 units per second, about 0.28 per frame at 60 fps.
                    obsMgr.transform.position = new Vector3 ( obsMgr.transform.position.x, obsMgr.transform.position.y, obsMgr.transform.position.z + ( _MinigameData.FieldMoveSpeed * _GameControl.getStageLevel_.FieldSpeed_ + _MinigameData.WaveMoveSpeed ) * Time.deltaTime );
                } );

                if ( _obstMgrList.Count != 0 ) {
                    // Rows are appended in spawn order, so only the first one, the oldest, is
                    // tested, and at most one row is removed per frame.
                    if ( _obstMgrList [ 0 ].transform.position.z >= _MinigameData.LineOutPos ) {
                        _GameControl.AddScoreObstacle ( );
                        _obstMgrList [ 0 ].DestroyObstacle ( );
                        // Destroying the row's GameObject also takes its parented pieces;
                        // DestroyObstacle first clears the row's own record.
                        Destroy ( _obstMgrList [ 0 ].gameObject );
                        _obstMgrList.RemoveAt ( 0 );
                    }
                }
            }
        }

        /// <summary>
        /// 障害物作成.
        /// </summary>
        public void CreateObstacle ( ) {
            // ランダムの数取って.
            int RandomValue = 0;
            // もし前回生成数が最大数(3)の場合は設置数が0になるので、-1する.
            if ( PastCreateValue_ == (int)ObstacleManager.ePOSITION.POSITION_MAX ) {
                // After a three-lane row, Random.Range(1, 3) gives 1 or 2, because the upper bound
                // is exclusive; this keeps a second full row from following.
                RandomValue = UnityEngine.Random.Range ( (int)ObstacleManager.ePOSITION.POSITION_L + 1, (int)ObstacleManager.ePOSITION.POSITION_MAX );
            } else {
                // Otherwise the draw is Random.Range(1, 4), which gives 1 to 3 lanes.
                // PastCreateValue_ starts at 0, so the first call uses this branch.
                RandomValue = UnityEngine.Random.Range ( (int)ObstacleManager.ePOSITION.POSITION_L + 1, (int)ObstacleManager.ePOSITION.POSITION_MAX + 1 );
            }
            // 位置リストの作成用.
            List<ObstacleManager.ePOSITION> RandomList = new List<ObstacleManager.ePOSITION> ( );
            // 生成数分ループ.
            for ( int i = 0; i < RandomValue; i++ ) {
                // 障害物を置けるか判定する位置の格納先がなくなったら.
                if ( RandomPositionList_.Count == 0 ) {
                    // LCRリセット.
                    RandomPositionList_ = new List<ObstacleManager.ePOSITION> { ObstacleManager.ePOSITION.POSITION_L, ObstacleManager.ePOSITION.POSITION_C, ObstacleManager.ePOSITION.POSITION_R };
                    // この列で抜き出し済みの位置は除く.
                    RandomPositionList_.RemoveAll ( RandomList.Contains );
                }
                // 存在しているリストから座標リストから障害物設置数分抜き出す.
                int RandomPosition = UnityEngine.Random.Range ( 0, RandomPositionList_.Count );
                // Lanes are drawn without replacement from a pool that lasts across calls, so
                // every lane is used before any repeats. For example, if the last call left only
                // R, a count of 2 takes R, refills the pool without R, then takes L or C.
                ObstacleManager.ePOSITION Position = RandomPositionList_ [ RandomPosition ];
                // 重複してしまうと障害物が生成できないので、抜き出したものを削除.
                RandomPositionList_.RemoveAt ( RandomPosition );
                // 抜き出したものを格納.
                RandomList.Add ( Position );
            }
            // 一つも置かれない場合は生成処理しない.
            if ( RandomList.Count == 0 ) {
                return;
            }

            // 生成処理.
            float ZPosition = _LineManager.getFieldObjList [ _LineManager.getFieldObjList.Count - 1 ].transform.position.z;
            ObstacleManager obsprb = Instantiate ( _Prefab, new Vector3 ( this.transform.position.x, this.transform.position.y, ZPosition ), Quaternion.identity );
            obsprb.Init ( RandomList, ObstacleManager.eTYPE.TYPE_WAVE, _MinigameData.FieldMoveSpeed * _GameControl.getStageLevel_.FieldSpeed_ + _MinigameData.WaveMoveSpeed );
            obsprb.transform.parent = this.transform;
            _obstMgrList.Add ( obsprb );
            // 前回生成数を格納.
            PastCreateValue_ = RandomValue;
        }

        /// <summary>
        /// 障害物リストのチェック.
        /// </summary>
        public bool CheckObstacleList ( ObstacleManager.ePOSITION Position_ ) {
            for ( int i = 0; i < _obstMgrList.Count; i++ ) {
                // The null test skips entries whose GameObject has already been destroyed, since
                // Unity objects compare equal to null after Destroy.
                if ( _obstMgrList [ i ] != null && _obstMgrList [ i ].Check ( ObstacleManager.eTYPE.TYPE_WAVE, Position_ ) == true ) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 障害物削除.
        /// </summary>
        public void DeleteObstacle ( ) {
            // Each row's pieces are its children, so destroying the row's GameObject removes them
            // too.
            for ( int i = 0; i < _obstMgrList.Count; i++ ) {
                Destroy ( _obstMgrList [ i ].gameObject );
            }
            _obstMgrList = new List<ObstacleManager> ( );
        }
    }
}
