/*
 * Builds the rows of a mini game field (lanes and the house rows beside them) and scrolls them,
 * using a small sequence state machine. FieldManagerStart sets the sequence to INIT and subscribes
 * handlers to the base class's update streams. On the next Update, FieldSeqInit has FieldFirstInit
 * generate per-row LaneInfo data (route bridges, extra bridges and bomb items) and the goal lane,
 * lays out rows by stage type, and parks the sequence in STOP. After SetMoveStart, each
 * FixedUpdate pushes every lane and house toward +z, removes the front row once it passes an out
 * position and, in endless stages, appends a new row at the back. The lane list, house list and
 * LaneInfo list are shared by these steps and exposed through getters.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;
using UniRx;

namespace MiniGame01
{
    /******************************************************************/
    /*!
    @file   FieldManager.cs
    @brief  エンドレスモードのフィールドの動きを管理する
    */
    /******************************************************************/
    public class FieldManager : SequenceMonoBehaviour
    {
        /// <summary>
        /// シーケンス
        /// </summary>
        public enum FieldSequence
        {
            /// <summary>
            /// Set by FieldManagerStart; FieldSeqInit runs on the next Update and then switches to
            /// FLSEQ_STOP by itself.
            /// </summary>
            FLSEQ_INIT,
            /// <summary>
            /// Idle state: its handler is empty, so the field stays still until SetMoveStart.
            /// </summary>
            FLSEQ_STOP,
            /// <summary>
            /// Handled on the FixedUpdate stream rather than Update, so scrolling runs at the fixed
            /// physics step rate.
            /// </summary>
            FLSEQ_MOVE,

            FLSEQ_MAX,
        }

        /// <summary>
        /// Cap on how many data rows CreateStageEndless lays out at start; entries beyond it stay
        /// in LaneInfoList_.
        /// </summary>
        private const int FIELD_MAX = 12;

        /// <summary>
        /// ミニゲームデータ ScriptableObject
        /// </summary>
        /// <param name="minigameData">ミニゲームデータ ScriptableObject</param>
        [Header("ミニゲームデータ ScriptableObject")]
        [SerializeField]
        public MiniGame01Data _MinigameData;

        /// <summary>
        /// 道レーンオブジェクト用プレハブ
        /// </summary>
        /// <param name="playerData">道レーンオブジェクト用プレハブ</param>
        [Header("道レーンオブジェクト用プレハブ")]
        [SerializeField]
        public LaneControl _LaneControlPrefab;

        /// <summary>
        /// 家オブジェクト用プレハブ
        /// </summary>
        /// <param name="_HousePrefab">家オブジェクト用プレハブ</param>
        [Header("家オブジェクト用プレハブ")]
        [SerializeField]
        public GameObject _HousePrefab;

        /// <summary>
        /// 家オブジェクト用プレハブ
        /// </summary>
        /// <param name="_HousePrefab">家オブジェクト用プレハブ</param>
        [Header("左右がゲームオーバー時の家オブジェクト")]
        [SerializeField]
        public GameObject _HousePrefabLeftRightGameOver;

        /// <summary>
        /// 家オブジェクト用プレハブ
        /// </summary>
        /// <param name="_HousePrefab">家オブジェクト用プレハブ</param>
        [Header("左がゲームオーバー時の家オブジェクト")]
        [SerializeField]
        public GameObject _HousePrefabLeftGameOver;

        /// <summary>
        /// 家オブジェクト用プレハブ
        /// </summary>
        /// <param name="_HousePrefab">家オブジェクト用プレハブ</param>
        [Header("右がゲームオーバー時の家オブジェクト")]
        [SerializeField]
        public GameObject _HousePrefabRightGameOver;

        /// <summary>
        /// ゲームステージコンテンツ
        /// </summary>
        /// <param name="_GameStage">ゲームステージコンテンツ</param>
        [Header("ゲームステージコンテンツ")]
        [SerializeField]
        private Minigame01_GameStage _GameStage;

        /// <summary>
        /// Live lane rows ordered front to back: index 0 has the highest z and is the next one
        /// FieldSeqMove removes, and new endless rows are appended at the end.
        /// </summary>
        private List<LaneControl> _fieldObjList = new List<LaneControl>();
        /// <summary>
        /// Kept apart from the lane list because houses use their own spacing (FieldDistance_House)
        /// and leave at their own pace, so the two lists' lengths can differ.
        /// </summary>
        private List<GameObject> _fieldHouseObjList = new List<GameObject>();

        public List<LaneControl> GetLaneList
        {
            // Returns the live list itself, so callers see lanes being removed and appended while
            // the field moves.
            get { return _fieldObjList; }
        }

        /// <summary>
        /// One entry per row, appended by FieldFirstInit and never cleared here. Entry i is the row
        /// i places behind the empty lead-in rows, and CreateStageEndless removes entries from the
        /// front as it uses them.
        /// </summary>
        private List<LaneControl.LaneInfo> LaneInfoList_ = new List<LaneControl.LaneInfo>();
        public List<LaneControl.LaneInfo> getLaneInfoList_
        {
            get { return LaneInfoList_; }
        }

        /// <summary>
        /// Lane the generated route ends in. FieldSeqInit overwrites it with FieldFirstInit's
        /// return value, replacing anything set through the property beforehand, and every
        /// CreateForStageData call receives it.
        /// </summary>
        private LaneControl.eLANE_POS StageGoalPosition_;
        public LaneControl.eLANE_POS isStageGoalPosition_
        {
            set { StageGoalPosition_ = value; }
            get { return StageGoalPosition_; }
        }

        private float _moveDistanceLoad;
        private float _moveDistanceHouse;

        /******************************************************************/
        /// <summary>
        /// フィールド動作をスタートさせる
        /// </summary>
        public void SetMoveStart()
        {
            // Relies on FieldSeqInit having filled the lane and house lists, since FieldSeqMove
            // reads element 0 of both. Calling it while still in INIT replaces INIT, so the
            // initialisation handler would not run.
            _SeqIndex = (int)FieldSequence.FLSEQ_MOVE;
        }

        /// <summary>
        /// フィールド動作を停止させる
        /// </summary>
        public void SetMoveStop()
        {
            // Only the MOVE handler moves objects, so switching here leaves every row where it is.
            _SeqIndex = (int)FieldSequence.FLSEQ_STOP;
        }

        /// <summary>
        /// フィールドを生成する
        /// </summary>
        private void CreateField()
        {
            // Places the new lane one FieldDistance_Load behind (lower z than) the current last
            // lane, so at least one lane must already be in the list. x and y come from this
            // manager's transform.
            Vector3 create_pos = new Vector3(transform.position.x, transform.position.y, _fieldObjList[_fieldObjList.Count - 1].transform.position.z - _MinigameData.FieldDistance_Load);
            LaneControl create_obj = Instantiate(_LaneControlPrefab, create_pos, Quaternion.identity);
            _fieldObjList.Add(create_obj);

            LaneControl laneControl = create_obj.GetComponent<LaneControl>();
            // Gives the lane the same back reference that CreateStageNormal and CreateStageEndless
            // set on their rows.
            laneControl._FieldManager = this;

            // Only endless stages fill the new row with random content; in NORMAL the row keeps
            // whatever the prefab holds.
            switch (_GameStage.getStageParam_._StageType) {
                case StageParam.eSTAGE_TYPE.NORMAL:
                    break;
                case StageParam.eSTAGE_TYPE.ENDRESS:
                    laneControl.CreateForRandom(_GameStage);
                    break;
            }

            // Parented after placement because this Instantiate overload takes no parent.
            create_obj.transform.parent = transform;
        }

        /// <summary>
        /// フィールドを生成する
        /// </summary>
        private void CreateFieldHouse()
        {
            // Mirrors CreateField for houses: spaced FieldDistance_House behind the last house,
            // and always the plain house prefab, never a game-over variant.
            Vector3 create_pos = new Vector3(transform.position.x, transform.position.y, _fieldHouseObjList[_fieldHouseObjList.Count - 1].transform.position.z - _MinigameData.FieldDistance_House);
            GameObject create_obj = Instantiate(_HousePrefab, create_pos, Quaternion.identity);
            _fieldHouseObjList.Add(create_obj);

            create_obj.transform.parent = transform;
        }

        /// <summary>
        /// エンドレスモードのフィールド初期化
        /// </summary>
        public LaneControl.eLANE_POS FieldFirstInitEndless()
        {
            
            // Same generation as FieldFirstInit, except the total is LaneValue_ + 2. This gives
            // LaneValue_ inner rows that can carry bridges and items, with rows 0 and allNum-1
            // added around them.
            var allNum = _GameStage.getStageLevelData_.LaneValue_ + 2;

            // Counts all rows, the two outer ones included, e.g. allNum 12 with ObstacleParcent_
            // 25 gives at most 3 bombs.
            var obstacleNum = Mathf.RoundToInt(allNum * (_GameStage.getStageLevelData_.ObstacleParcent_ / 100f));

            var LanePosList = new List<LaneControl.eLANE_POS>();
            var edgeBridgeList = new Dictionary<int, LaneControl.BridgeType>();
            // Random.Range with int arguments excludes the upper bound, hence the + 1 so that
            // LANEPOS_R can be picked.
            var startPos = (LaneControl.eLANE_POS)Random.Range((int)LaneControl.eLANE_POS.LANEPOS_L, (int)LaneControl.eLANE_POS.LANEPOS_R + 1);
            var goalRemoveLanePos = new Dictionary<int, List<LaneControl.eLANE_POS>>();
            var bridgeList = new Dictionary<int, LaneControl.BridgeType>(allNum - 2);
            var emptyBridgeDictionary = new Dictionary<int, LaneControl.BridgeType>(allNum - 2);
            var bridgeKey = new List<int>();

            for (int i = 1; i < allNum - 1; i++) {
                bridgeList.Add(i, LaneControl.BridgeType.BRDTYPE_NONE);
                emptyBridgeDictionary.Add(i, LaneControl.BridgeType.BRDTYPE_NONE);

                LanePosList.Add(startPos);
                goalRemoveLanePos.Add(i, new List<LaneControl.eLANE_POS>() {
                    LaneControl.eLANE_POS.LANEPOS_L,
                    LaneControl.eLANE_POS.LANEPOS_C,
                    LaneControl.eLANE_POS.LANEPOS_R,
                });

                goalRemoveLanePos[i].Remove(startPos);
            }

            //残りレーン数
            var restNum = Mathf.RoundToInt(allNum - 2);

            //作る橋の数
            var bridgeNum = Mathf.RoundToInt(restNum * _GameStage.getStageLevelData_.SettingBridgeParcent_ / 100f);

            // Integer division, then the parity check below, e.g. LaneValue_ 10 gives 5, which
            // drops to 4 when the goal lane's value is even.
            var goalHalfNum = Mathf.RoundToInt(restNum / 2);

            if ((int)startPos % 2 != goalHalfNum % 2) {
                goalHalfNum -= 1;
            }

            var goalHalfPos = startPos;
            var goalHalfBridgeType = LaneControl.BridgeType.BRDTYPE_NONE;

            //ゴールからの橋の道筋を作る
            for (int j = 0; j < goalHalfNum; j++) {
                if (goalHalfPos == LaneControl.eLANE_POS.LANEPOS_C) {
                    goalHalfBridgeType = (LaneControl.BridgeType)Random.Range((int)LaneControl.BridgeType.BRDTYPE_L, (int)LaneControl.BridgeType.BRDTYPE_R + 1);
                } else {
                    if (goalHalfPos == LaneControl.eLANE_POS.LANEPOS_L) {
                        goalHalfBridgeType = LaneControl.BridgeType.BRDTYPE_L;
                    }

                    if (goalHalfPos == LaneControl.eLANE_POS.LANEPOS_R) {
                        goalHalfBridgeType = LaneControl.BridgeType.BRDTYPE_R;
                    }
                }

                // With 10 inner rows and goalHalfNum 4 the step is 10 / 4 = 2, so route bridges
                // land on rows 8, 6, 4 and 2.
                bridgeList[(allNum - 2) / goalHalfNum * (goalHalfNum - j)] = goalHalfBridgeType;

                bridgeKey.Add((allNum - 2) / goalHalfNum * (goalHalfNum - j));
                emptyBridgeDictionary.Remove((allNum - 2) / goalHalfNum * (goalHalfNum - j));

                switch (goalHalfBridgeType) {
                    case LaneControl.BridgeType.BRDTYPE_L:
                        // 0 => 1 : 1 => 0　と変換する
                        goalHalfPos = (LaneControl.eLANE_POS)((((int)goalHalfPos - 1) ^ 1 & 3) + 1);
                        break;

                    case LaneControl.BridgeType.BRDTYPE_R:
                        goalHalfPos = goalHalfPos ^ LaneControl.eLANE_POS.LANEPOS_L;
                        break;
                }

                // Rows before the bridge take the lane reached after crossing it, exactly as in
                // FieldFirstInit.
                for (int k = (allNum - 2) / goalHalfNum * (goalHalfNum - j) - 1; k >= 0; k--) {
                    LanePosList[k] = goalHalfPos;

                    if (k != 0) {
                        goalRemoveLanePos[k] = new List<LaneControl.eLANE_POS>(3) {
                            LaneControl.eLANE_POS.LANEPOS_L,
                            LaneControl.eLANE_POS.LANEPOS_C,
                            LaneControl.eLANE_POS.LANEPOS_R,
                        };
                        goalRemoveLanePos[k].Remove(goalHalfPos);
                    }
                }
            }

            //橋を生成する
            for (int i = bridgeNum; i > 0; i--) {
                if (bridgeKey.Count <= 0) {
                    break;
                }
                var bridgeRand = Random.Range(0, bridgeKey.Count);

                // Same upgrade by two as in FieldFirstInit; bridgeNum shrinks by one for each
                // upgrade.
                bridgeList[bridgeKey[bridgeRand]] = bridgeList[bridgeKey[bridgeRand]] + 2;
                bridgeKey.RemoveAt(bridgeRand);

                bridgeNum -= 1;
            }

            // LanePosList indices start at 0, while bridgeList keys start at 1, so index 0 is
            // skipped.
            for (int i = 1; i < LanePosList.Count; i++) {
                if ((LanePosList[i] == LaneControl.eLANE_POS.LANEPOS_L && bridgeList[i] == LaneControl.BridgeType.BRDTYPE_NONE) ||
                    (LanePosList[i] == LaneControl.eLANE_POS.LANEPOS_R && bridgeList[i] == LaneControl.BridgeType.BRDTYPE_NONE)) {
                    //両端レーンのゴールへ向かうルーチが壊してあったらその方向からやってくるルートは壊さない
                    if (LanePosList[i] == LaneControl.eLANE_POS.LANEPOS_L)
                        edgeBridgeList.Add(i, LaneControl.BridgeType.BRDTYPE_R);

                    if (LanePosList[i] == LaneControl.eLANE_POS.LANEPOS_R)
                        edgeBridgeList.Add(i, LaneControl.BridgeType.BRDTYPE_L);
                }
            }

            //半端に余っている橋の数だけ回る
            //ゴールからの橋の始まるポジションに被らないようにする
            //被ると亀裂が入る現象
            var laneKeys = new List<int>(edgeBridgeList.Keys);
            // Zero or negative when the route bridges and the leftover bridges already cover the
            // inner rows; the loop then places nothing.
            var notBridgeResidueNum = Mathf.RoundToInt((restNum - goalHalfNum - bridgeNum));
            for (int i = 0; i < notBridgeResidueNum; i++) {
                if (laneKeys.Count <= 0) {
                    break;
                }

                var goalHalfRand = Random.Range(0, laneKeys.Count);
                bridgeList[laneKeys[goalHalfRand]] = edgeBridgeList[laneKeys[goalHalfRand]];
                emptyBridgeDictionary.Remove(laneKeys[goalHalfRand]);

                laneKeys.RemoveAt(goalHalfRand);
            }

            //残りを橋にする(被り非考慮)
            laneKeys = new List<int>(emptyBridgeDictionary.Keys);
            // Leftover bridges go only on rows that hold neither a route bridge nor an edge
            // bridge.
            for (int i = 0; i < bridgeNum; i++) {
                if (laneKeys.Count <= 0) {
                    break;
                }

                var remainingBridgeRand = Random.Range(0, laneKeys.Count);

                goalHalfBridgeType = (LaneControl.BridgeType)Random.Range((int)LaneControl.BridgeType.BRDTYPE_L_NOT, (int)LaneControl.BridgeType.BRDTYPE_R_NOT + 1);
                bridgeList[laneKeys[remainingBridgeRand]] = goalHalfBridgeType;
                laneKeys.RemoveAt(remainingBridgeRand);
            }

            //消去許可が降りているレーンにランダムでアイテムをまく
            var goalKeys = new List<int>(goalRemoveLanePos.Keys);
            var itemPosition = new Dictionary<int, LaneControl.eLANE_POS>();

            // Each chosen row is removed from goalKeys, so no row gets two bombs.
            for (int i = 0; i < obstacleNum; i++) {
                if (goalKeys.Count <= 0) {
                    break;
                }

                var goalRemoveRand = Random.Range(0, goalKeys.Count);

                if (goalRemoveLanePos.ContainsKey(goalKeys[goalRemoveRand])) {
                    if (goalRemoveLanePos[goalKeys[goalRemoveRand]].Count > 0) {
                        itemPosition.Add(goalKeys[goalRemoveRand], goalRemoveLanePos[goalKeys[goalRemoveRand]][Random.Range(0, goalRemoveLanePos[goalKeys[goalRemoveRand]].Count)]);
                    }
                }

                goalKeys.RemoveAt(goalRemoveRand);
            }

            // Writes all allNum entries; the two outer rows have no bridgeList or itemPosition key
            // and get neither.
            for (int i = 0; i < allNum; i++) {
                LaneControl.eLANE_POS itemPos = LaneControl.eLANE_POS.LANEPOS_NONE;
                
                LaneControl.eITEM_TYPE itemType = LaneControl.eITEM_TYPE.NONE;

                if (itemPosition.ContainsKey(i)) {
                    itemPos = itemPosition[i];
                    itemPosition.Remove(i);

                    itemType = LaneControl.eITEM_TYPE.BOMB;
                }

                LaneControl.BridgeType  bridgeType = LaneControl.BridgeType.BRDTYPE_NONE;

                if (bridgeList.ContainsKey(i)) {
                    bridgeType = bridgeList[i];
                }

                LaneInfoList_.Add(new LaneControl.LaneInfo());
                LaneInfoList_[i].SetItemType_ = itemType;
                LaneInfoList_[i]._BridgeType = bridgeType;
                LaneInfoList_[i]._ItemPos = itemPos;
            }

            // The goal lane the route was walked back from.
            return startPos;
        }

        /// <summary>
        /// フィールド初期化
        /// </summary>
        public LaneControl.eLANE_POS FieldFirstInit()
        {
            //Lanevalueの数も機能的に道のみにしよう
            var allNum = _GameStage.getStageLevelData_.LaneValue_;

            //Lanevalueから障害物分計算
            var obstacleNum = Mathf.RoundToInt(allNum * (_GameStage.getStageLevelData_.ObstacleParcent_ / 100f));

            // Produces one LaneInfo per row for allNum = LaneValue_ rows and returns the goal
            // lane. Inner rows are 1..allNum-2; bridgeList, emptyBridgeDictionary and
            // goalRemoveLanePos use that 1-based row number, while LanePosList (the route lane per
            // row) is 0-based with allNum-2 entries. A route is walked back from the goal lane
            // over evenly spaced bridges. Extra bridges are then added, and bombs go only on lanes
            // the route does not use in that row. LaneInfoList_ must be empty on entry, because
            // new entries are then addressed by row index.
            var LanePosList = new List<LaneControl.eLANE_POS>();
            var edgeBridgeList = new Dictionary<int, LaneControl.BridgeType>();
            // Upper bound + 1 because the int overload of Random.Range excludes it. This lane is
            // both where the route walk starts and the value returned.
            var startPos = (LaneControl.eLANE_POS)Random.Range((int)LaneControl.eLANE_POS.LANEPOS_L, (int)LaneControl.eLANE_POS.LANEPOS_R + 1);
            var goalRemoveLanePos = new Dictionary<int, List<LaneControl.eLANE_POS>>();
            // The capacity allNum - 2 is negative when LaneValue_ is below 2, and the Dictionary
            // constructor then throws ArgumentOutOfRangeException.
            var bridgeList = new Dictionary<int, LaneControl.BridgeType>(allNum - 2);
            var emptyBridgeDictionary = new Dictionary<int, LaneControl.BridgeType>(allNum - 2);
            // Rows holding route bridges; only these can be upgraded by the bridge-count loop.
            var bridgeKey = new List<int>();

            // At first every inner row has no bridge, lies on the goal lane and allows items on
            // the other two lanes.
            for (int i = 1; i < allNum - 1; i++)
            {
                bridgeList.Add(i, LaneControl.BridgeType.BRDTYPE_NONE);
                emptyBridgeDictionary.Add(i, LaneControl.BridgeType.BRDTYPE_NONE);

                LanePosList.Add(startPos);
                goalRemoveLanePos.Add(i, new List<LaneControl.eLANE_POS>() {
                    LaneControl.eLANE_POS.LANEPOS_L,
                    LaneControl.eLANE_POS.LANEPOS_C,
                    LaneControl.eLANE_POS.LANEPOS_R,
                });

                goalRemoveLanePos[i].Remove(startPos);
            }

            //残りレーン数
            var restNum = Mathf.RoundToInt(allNum - 2);

            //作る橋の数
            var bridgeNum = Mathf.RoundToInt(restNum * _GameStage.getStageLevelData_.SettingBridgeParcent_ / 100f);

            // restNum / 2 is integer division, so 9 inner rows give 4 route bridges before the
            // parity check.
            var goalHalfNum = Mathf.RoundToInt(restNum / 2);

            // Drops one route bridge when the goal lane's enum value and the bridge count differ
            // in parity, e.g. 8 inner rows give 4, and an odd goal value makes it 3. With fewer
            // than 2 inner rows goalHalfNum ends at 0 or -1 and the route loop does not run, so
            // its division never sees zero.
            if ((int)startPos % 2 != goalHalfNum % 2)
            {
                goalHalfNum -= 1;
            }

            var goalHalfPos = startPos;
            var goalHalfBridgeType = LaneControl.BridgeType.BRDTYPE_NONE;

            //ゴールからの橋の道筋を作る
            for (int j = 0; j < goalHalfNum; j++)
            {
                // From the centre lane the route may turn either way at random; from L it is
                // always BRDTYPE_L and from R always BRDTYPE_R.
                if (goalHalfPos == LaneControl.eLANE_POS.LANEPOS_C)
                {
                    goalHalfBridgeType = (LaneControl.BridgeType)Random.Range((int)LaneControl.BridgeType.BRDTYPE_L, (int)LaneControl.BridgeType.BRDTYPE_R + 1);
                }
                else
                {
                    if (goalHalfPos == LaneControl.eLANE_POS.LANEPOS_L)
                    {
                        goalHalfBridgeType = LaneControl.BridgeType.BRDTYPE_L;
                    }

                    if (goalHalfPos == LaneControl.eLANE_POS.LANEPOS_R)
                    {
                        goalHalfBridgeType = LaneControl.BridgeType.BRDTYPE_R;
                    }
                }

                // Route bridges are spaced from the far end backward: with step = (allNum - 2) /
                // goalHalfNum, iteration j uses row step * (goalHalfNum - j). For example, 8 inner
                // rows with goalHalfNum 4 give step 2 and rows 8, 6, 4, 2; with goalHalfNum 3,
                // step 2 gives rows 6, 4, 2.
                bridgeList[(allNum - 2) / goalHalfNum * (goalHalfNum - j)] = goalHalfBridgeType;

                // Recorded for a possible upgrade, and taken out of the empty set so the random
                // bridges later never overwrite a route bridge.
                bridgeKey.Add((allNum - 2) / goalHalfNum * (goalHalfNum - j));
                emptyBridgeDictionary.Remove((allNum - 2) / goalHalfNum * (goalHalfNum - j));

                switch (goalHalfBridgeType)
                {
                    // In the assignment below & binds tighter than ^, so the & 3 applies only to
                    // the literal 1: the lane value loses one, has its lowest bit flipped and
                    // gains one back.
                    case LaneControl.BridgeType.BRDTYPE_L:
                        // 0 => 1 : 1 => 0　と変換する
                        goalHalfPos = (LaneControl.eLANE_POS)((((int)goalHalfPos - 1) ^ 1 & 3) + 1);
                        break;

                    case LaneControl.BridgeType.BRDTYPE_R:
                        // XOR with LANEPOS_L's value gives the lane the route moves to over a
                        // right-hand bridge.
                        goalHalfPos = goalHalfPos ^ LaneControl.eLANE_POS.LANEPOS_L;
                        break;
                }

                // Each later iteration uses a smaller bridge row and overwrites a shorter prefix,
                // so index k ends on the lane reached after every route bridge above it.
                for (int k = (allNum - 2) / goalHalfNum * (goalHalfNum - j) - 1; k >= 0; k--)
                {
                    LanePosList[k] = goalHalfPos;

                    if (k != 0)
                    {
                        // Rebuilt rather than edited, so an exclusion left by an earlier iteration
                        // is dropped and only this row's current route lane is barred from items.
                        // Index 0 is skipped because goalRemoveLanePos has no key 0.
                        goalRemoveLanePos[k] = new List<LaneControl.eLANE_POS>(3) {
                            LaneControl.eLANE_POS.LANEPOS_L,
                            LaneControl.eLANE_POS.LANEPOS_C,
                            LaneControl.eLANE_POS.LANEPOS_R,
                        };
                        goalRemoveLanePos[k].Remove(goalHalfPos);
                    }
                }
            }

            //橋を生成する
            for (int i = bridgeNum; i > 0; i--)
            {
                // Upgrades up to bridgeNum route bridges, picked at random without repeats.
                // bridgeNum then holds how many bridges still have to be placed elsewhere. If
                // bridgeNum exceeds the route bridge count, the loop ends when bridgeKey runs out.
                if (bridgeKey.Count <= 0)
                {
                    break;
                }
                var bridgeRand = Random.Range(0, bridgeKey.Count);

                // Raises the stored BridgeType value by two.
                bridgeList[bridgeKey[bridgeRand]] = bridgeList[bridgeKey[bridgeRand]] + 2;
                bridgeKey.RemoveAt(bridgeRand);

                bridgeNum -= 1;
            }

            // Starting at 1 skips LanePosList index 0. Route rows on an edge lane that still have
            // no bridge are mapped to the opposite bridge type: L gets BRDTYPE_R and R gets
            // BRDTYPE_L.
            for (int i = 1; i < LanePosList.Count; i++)
            {
                if ((LanePosList[i] == LaneControl.eLANE_POS.LANEPOS_L && bridgeList[i] == LaneControl.BridgeType.BRDTYPE_NONE) ||
                    (LanePosList[i] == LaneControl.eLANE_POS.LANEPOS_R && bridgeList[i] == LaneControl.BridgeType.BRDTYPE_NONE))
                {
                    //両端レーンのゴールへ向かうルーチが壊してあったらその方向からやってくるルートは壊さない
                    if (LanePosList[i] == LaneControl.eLANE_POS.LANEPOS_L)
                        edgeBridgeList.Add(i, LaneControl.BridgeType.BRDTYPE_R);

                    if (LanePosList[i] == LaneControl.eLANE_POS.LANEPOS_R)
                        edgeBridgeList.Add(i, LaneControl.BridgeType.BRDTYPE_L);
                }
            }

            //半端に余っている橋の数だけ回る
            //ゴールからの橋の始まるポジションに被らないようにする
            //被ると亀裂が入る現象
            var laneKeys = new List<int>(edgeBridgeList.Keys);
            // Inner rows left after the route bridges and the still-unplaced bridges, e.g. 8 inner
            // rows, 4 route bridges and 2 leftover give 2. Up to that many random edge rows get
            // their mapped bridge and leave the empty set.
            var notBridgeResidueNum = Mathf.RoundToInt((restNum - goalHalfNum - bridgeNum));
            for (int i = 0; i < notBridgeResidueNum; i++)
            {
                if (laneKeys.Count <= 0)
                {
                    break;
                }

                var goalHalfRand = Random.Range(0, laneKeys.Count);
                bridgeList[laneKeys[goalHalfRand]] = edgeBridgeList[laneKeys[goalHalfRand]];
                emptyBridgeDictionary.Remove(laneKeys[goalHalfRand]);

                laneKeys.RemoveAt(goalHalfRand);
            }

            //残りを橋にする(被り非考慮)
            laneKeys = new List<int>(emptyBridgeDictionary.Keys);
            // Leftover bridges go on rows that hold neither a route bridge nor an edge bridge.
            // Each gets a random type from BRDTYPE_L_NOT to BRDTYPE_R_NOT inclusive, and the loop
            // stops early when such rows run out.
            for (int i = 0; i < bridgeNum; i++)
            {
                if (laneKeys.Count <= 0)
                {
                    break;
                }

                var remainingBridgeRand = Random.Range(0, laneKeys.Count);

                goalHalfBridgeType = (LaneControl.BridgeType)Random.Range((int)LaneControl.BridgeType.BRDTYPE_L_NOT, (int)LaneControl.BridgeType.BRDTYPE_R_NOT + 1);
                bridgeList[laneKeys[remainingBridgeRand]] = goalHalfBridgeType;
                laneKeys.RemoveAt(remainingBridgeRand);
            }

            //消去許可が降りているレーンにランダムでアイテムをまく
            var goalKeys = new List<int>(goalRemoveLanePos.Keys);
            // Bombs go on up to obstacleNum distinct inner rows picked at random, each on a lane
            // drawn from that row's allowed list in goalRemoveLanePos.
            var itemPosition = new Dictionary<int, LaneControl.eLANE_POS>();

            for (int i = 0; i < obstacleNum; i++)
            {
                if (goalKeys.Count <= 0)
                {
                    break;
                }

                var goalRemoveRand = Random.Range(0, goalKeys.Count);

                if (goalRemoveLanePos.ContainsKey(goalKeys[goalRemoveRand]))
                {
                    if (goalRemoveLanePos[goalKeys[goalRemoveRand]].Count > 0)
                    {
                        itemPosition.Add(goalKeys[goalRemoveRand], goalRemoveLanePos[goalKeys[goalRemoveRand]][Random.Range(0, goalRemoveLanePos[goalKeys[goalRemoveRand]].Count)]);
                    }
                }

                // The row is removed even when it got no item, so no row is picked twice and
                // itemPosition.Add never meets a duplicate key.
                goalKeys.RemoveAt(goalRemoveRand);
            }

            // Rows 0 and allNum-1 have no bridgeList entry, so they get BRDTYPE_NONE and never an
            // item.
            for (int i = 0; i < allNum; i++)
            {
                LaneControl.eLANE_POS itemPos = LaneControl.eLANE_POS.LANEPOS_NONE;

                LaneControl.eITEM_TYPE itemType = LaneControl.eITEM_TYPE.NONE;

                if (itemPosition.ContainsKey(i))
                {
                    itemPos = itemPosition[i];
                    itemPosition.Remove(i);

                    itemType = LaneControl.eITEM_TYPE.BOMB;
                }

                LaneControl.BridgeType bridgeType = LaneControl.BridgeType.BRDTYPE_NONE;

                if (bridgeList.ContainsKey(i))
                {
                    bridgeType = bridgeList[i];
                }

                // LaneInfoList_[i] is the entry just added only while the list started empty.
                LaneInfoList_.Add(new LaneControl.LaneInfo());
                LaneInfoList_[i].SetItemType_ = itemType;
                LaneInfoList_[i]._BridgeType = bridgeType;
                LaneInfoList_[i]._ItemPos = itemPos;
            }

            // Goal lane, stored by FieldSeqInit in StageGoalPosition_.
            return startPos;
        }

        /// <summary>
        /// フィールド作成->ノーマルモード
        /// </summary>
        private void CreateStageNormal()
        {
            // Lead-in rows: FirstFieldNothingLane empty lanes with plain houses. They start at
            // this transform's z and step back (lower z) by the lane and house spacings.
            for (int i = 0; i < _MinigameData.FirstFieldNothingLane; i++)
            {
                Vector3 _laneCreatePos = new Vector3(transform.position.x, transform.position.y, transform.position.z + (-_MinigameData.FieldDistance_Load * i));
                Vector3 _HouseCreatePos = new Vector3(transform.position.x, transform.position.y, transform.position.z + (-_MinigameData.FieldDistance_House * i));

                LaneControl create_Lane_obj = Instantiate(_LaneControlPrefab, _laneCreatePos, Quaternion.identity);
                _fieldHouseObjList.Add(Instantiate(_HousePrefab, _HouseCreatePos, Quaternion.identity, transform));

                create_Lane_obj._FieldManager = this;
                _fieldObjList.Add(create_Lane_obj);
                // Passes the total data row count and the row index; lead-in rows use indices from
                // 0, as the data rows below do.
                create_Lane_obj.CreateForStageData(LaneControl.BridgeType.BRDTYPE_NONE, LaneInfoList_.Count, StageGoalPosition_, i, LaneControl.eLANE_POS.LANEPOS_NONE, LaneControl.eITEM_TYPE.NONE, _GameStage.getStageLevelData_);

                create_Lane_obj.transform.parent = transform;
            }

            // Data rows plus FirstCameraPositionPlus rows past the goal, all pushed back by the
            // lead-in count. For example, 10 data rows with FirstCameraPositionPlus 3 give i =
            // 0..12, where rows 10..12 are past the goal.
            for (int i = 0; i < LaneInfoList_.Count + _MinigameData.FirstCameraPositionPlus; i++)
            {
                Vector3 _laneCreatePos = new Vector3(transform.position.x, transform.position.y, transform.position.z + (-_MinigameData.FieldDistance_Load * (i + _MinigameData.FirstFieldNothingLane)));
                Vector3 _HouseCreatePos = new Vector3(transform.position.x, transform.position.y, transform.position.z + (-_MinigameData.FieldDistance_House * (i + _MinigameData.FirstFieldNothingLane)));
                LaneControl create_Lane_obj = Instantiate(_LaneControlPrefab, _laneCreatePos, Quaternion.identity);
                
                // Past-goal rows choose the house variant from the goal lane: C uses the
                // left-right game-over house, L the right one and R the left one.
                if (StageGoalPosition_ == LaneControl.eLANE_POS.LANEPOS_C && LaneInfoList_.Count <= i)
                {
                    _fieldHouseObjList.Add(Instantiate(_HousePrefabLeftRightGameOver, _HouseCreatePos, Quaternion.identity, transform));
                }
                else if (StageGoalPosition_ == LaneControl.eLANE_POS.LANEPOS_L && LaneInfoList_.Count <= i)
                {
                    _fieldHouseObjList.Add(Instantiate(_HousePrefabRightGameOver, _HouseCreatePos, Quaternion.identity, transform));
                }
                else if (StageGoalPosition_ == LaneControl.eLANE_POS.LANEPOS_R && LaneInfoList_.Count <= i)
                {
                    _fieldHouseObjList.Add(Instantiate(_HousePrefabLeftGameOver, _HouseCreatePos, Quaternion.identity, transform));
                }
                else
                {
                    _fieldHouseObjList.Add(Instantiate(_HousePrefab, _HouseCreatePos, Quaternion.identity, transform));
                }

                
                create_Lane_obj._FieldManager = this;
                _fieldObjList.Add(create_Lane_obj);

                // Past-goal rows get no bridge or item; data rows take the bridge, item lane and
                // item type from LaneInfoList_[i].
                if (LaneInfoList_.Count <= i)
                {
                    create_Lane_obj.CreateForStageData(LaneControl.BridgeType.BRDTYPE_NONE, LaneInfoList_.Count, StageGoalPosition_, i, LaneControl.eLANE_POS.LANEPOS_NONE, LaneControl.eITEM_TYPE.NONE, _GameStage.getStageLevelData_);
                }
                else
                {
                    create_Lane_obj.CreateForStageData(LaneInfoList_[i]._BridgeType, LaneInfoList_.Count, StageGoalPosition_, i, LaneInfoList_[i]._ItemPos, LaneInfoList_[i].SetItemType_, _GameStage.getStageLevelData_);
                }

                create_Lane_obj.transform.parent = transform;
            }
        }

        /// <summary>
        /// フィールド作成->エンドレスモード
        /// </summary>
        private void CreateStageEndless()
        {
            // Same lead-in rows as CreateStageNormal.
            for (int i = 0; i < _MinigameData.FirstFieldNothingLane; i++)
            {
                Vector3 _laneCreatePos = new Vector3(transform.position.x, transform.position.y, transform.position.z + (-_MinigameData.FieldDistance_Load * i));
                Vector3 _HouseCreatePos = new Vector3(transform.position.x, transform.position.y, transform.position.z + (-_MinigameData.FieldDistance_House * i));
                LaneControl create_Lane_obj = Instantiate(_LaneControlPrefab, _laneCreatePos, Quaternion.identity);
                _fieldHouseObjList.Add(Instantiate(_HousePrefab, _HouseCreatePos, Quaternion.identity, transform));

                create_Lane_obj._FieldManager = this;
                _fieldObjList.Add(create_Lane_obj);
                create_Lane_obj.CreateForStageData(LaneControl.BridgeType.BRDTYPE_NONE, LaneInfoList_.Count, StageGoalPosition_, i, LaneControl.eLANE_POS.LANEPOS_NONE, LaneControl.eITEM_TYPE.NONE, _GameStage.getStageLevelData_);

                create_Lane_obj.transform.parent = transform;
            }

            // A snapshot is needed because LaneInfoList_ loses its first entry on each pass while
            // rows are still read by i.
            List<LaneControl.LaneInfo> DeleteLaneInfoList = new List<LaneControl.LaneInfo>(LaneInfoList_);
            for (int i = 0; i < FIELD_MAX; i++) {
                // Returns from the method once data runs out. For example, 5 entries give 5 rows,
                // and 20 entries give FIELD_MAX = 12 rows and leave 8 in LaneInfoList_.
                if (LaneInfoList_.Count <= 0 || DeleteLaneInfoList.Count <= i) {
                    return;
                }

                Vector3 _laneCreatePos = new Vector3(transform.position.x, transform.position.y, transform.position.z + (-_MinigameData.FieldDistance_Load * (_MinigameData.FirstFieldNothingLane + i)));
                Vector3 _HouseCreatePos = new Vector3(transform.position.x, transform.position.y, transform.position.z + (-_MinigameData.FieldDistance_House * (_MinigameData.FirstFieldNothingLane + i)));
                LaneControl create_Lane_obj = Instantiate(_LaneControlPrefab, _laneCreatePos, Quaternion.identity);
                _fieldHouseObjList.Add(Instantiate(_HousePrefab, _HouseCreatePos, Quaternion.identity, transform));

                create_Lane_obj._FieldManager = this;
                _fieldObjList.Add(create_Lane_obj);

                // Passes the snapshot's count, so every row sees the full total even as
                // LaneInfoList_ shrinks.
                create_Lane_obj.CreateForStageData(DeleteLaneInfoList[i]._BridgeType, DeleteLaneInfoList.Count, StageGoalPosition_, i, DeleteLaneInfoList[i]._ItemPos, DeleteLaneInfoList[i].SetItemType_, _GameStage.getStageLevelData_);
                create_Lane_obj.transform.parent = transform;

                // Consumes the used entry from the front, so LaneInfoList_ keeps only rows not yet
                // laid out.
                LaneInfoList_.RemoveAt(0);
            }
        }

        /// <summary>
        /// INIT handler: chooses the goal lane and row data, lays out the field for the stage type
        /// and moves on to STOP, so it runs once per FieldManagerStart. It uses FieldFirstInit,
        /// whose row count is LaneValue_ itself.
        /// </summary>
        private void FieldSeqInit()
        {
            StageGoalPosition_ = FieldFirstInit();

            // Any other stage type lays out nothing and leaves the lists empty.
            switch (_GameStage.getStageParam_._StageType) {
                case StageParam.eSTAGE_TYPE.NORMAL:
                    CreateStageNormal();
                    break;
                case StageParam.eSTAGE_TYPE.ENDRESS:
                    CreateStageEndless();
                    break;
            }

            _SeqIndex = (int)FieldSequence.FLSEQ_STOP;
        }

        /// <summary>
        /// STOP handler with no work; being in this state only means the MOVE handler is not
        /// dispatched.
        /// </summary>
        private void FieldSeqStop()
        {

        }

        /// <summary>
        /// MOVE handler, run each FixedUpdate. Every lane and house moves toward +z by MoveSpeed_ *
        /// PlayerMoveSpeed * Time.deltaTime, and inside FixedUpdate that is the fixed step, e.g. 2
        /// * 3 * 0.02 = 0.12 units per step.
        /// </summary>
        private void FieldSeqMove()
        {
            //フィールド生成用に間引いた用回数カウント
            int _fieldListCount = 0;

            // Moves lane i and, when it exists, house i in the same pass; _fieldListCount ends
            // equal to the lane count.
            for (int i = 0; i < _fieldObjList.Count; i++)
            {
                _fieldObjList[i].transform.position = new Vector3(_fieldObjList[i].transform.position.x, _fieldObjList[i].transform.position.y, _fieldObjList[i].transform.position.z + _GameStage.getStageLevelData_.MoveSpeed_ * _MinigameData.PlayerMoveSpeed * Time.deltaTime);

                //フィールド生成用に間引いたリストだとイレギュラー発生するのでここで対応する
                if (_fieldHouseObjList.Count > i) {
                    _fieldHouseObjList[i].transform.position = new Vector3(_fieldHouseObjList[i].transform.position.x, _fieldHouseObjList[i].transform.position.y, _fieldHouseObjList[i].transform.position.z + _GameStage.getStageLevelData_.MoveSpeed_ * _MinigameData.PlayerMoveSpeed * Time.deltaTime);
                }

                _fieldListCount++;
            }

            // Moves the houses at or past the lane count when the house list is longer. When it is
            // shorter the bound is negative and nothing runs, so each house moves once per step
            // either way.
            for (int i = 0; i < _fieldHouseObjList.Count - _fieldListCount; i++)
            {
                _fieldHouseObjList[_fieldListCount + i].transform.position = new Vector3(_fieldHouseObjList[_fieldListCount + i].transform.position.x, _fieldHouseObjList[_fieldListCount + i].transform.position.y, _fieldHouseObjList[_fieldListCount + i].transform.position.z + _GameStage.getStageLevelData_.MoveSpeed_ * _MinigameData.PlayerMoveSpeed * Time.deltaTime);
            }
            

            // Only the front lane is tested, so at most one lane leaves per step. It leaves once
            // its z reaches FieldDistance_Load + FieldOutPos, e.g. spacing 4 with out position 10
            // removes it at z 14.
            if(_fieldObjList[0].transform.position.z >= _MinigameData.FieldDistance_Load + _MinigameData.FieldOutPos)
            {
                // DestroyLane runs as a coroutine on PauseManager's instance, and the lane leaves
                // the list straight away.
                PauseManager._Instance.StartCoroutine(_fieldObjList[0].DestroyLane());
                _fieldObjList.RemoveAt(0);

                if (_GameStage.getStageParam_._StageType == StageParam.eSTAGE_TYPE.ENDRESS)
                {
                    // Endless stages replace each removed lane at the back, keeping the lane count
                    // constant; in normal stages the list shrinks.
                    CreateField();
                }
            }

            // Houses are tested against their own spacing, separately from lanes, and also at most
            // one per step.
            if (_fieldHouseObjList[0].transform.position.z >= _MinigameData.FieldDistance_House + _MinigameData.FieldOutPos)
            {
                Destroy(_fieldHouseObjList[0].gameObject);
                _fieldHouseObjList.RemoveAt(0);

                if (_GameStage.getStageParam_._StageType == StageParam.eSTAGE_TYPE.ENDRESS)
                {
                    CreateFieldHouse();
                }
            }
        }

        /******************************************************************/
        /// <summary>
        /// スタート時呼び出し
        /// </summary>
        public void FieldManagerStart()
        {
            // INIT is set before the subscriptions, so the first dispatch after this call runs
            // FieldSeqInit.
            _SeqIndex = (int)FieldSequence.FLSEQ_INIT;

            _moveDistanceLoad = 0;
            _moveDistanceHouse = 0;

            // INIT and STOP are attached to the Update stream and MOVE to the FixedUpdate stream.
            // Each handler runs only when the emitted index matches, and AddTo disposes the
            // subscription together with this GameObject.
            OnUpdateSequence
                .Where(idx => idx == (int)FieldSequence.FLSEQ_INIT)
                .Subscribe(_ =>
                {
                    FieldSeqInit();
                }).AddTo(this.gameObject);

            OnUpdateSequence
                .Where(idx => idx == (int)FieldSequence.FLSEQ_STOP)
                .Subscribe(_ =>
                {
                    FieldSeqStop();
                }).AddTo(this.gameObject);

            OnFixedUpdateSequence
                .Where(idx => idx == (int)FieldSequence.FLSEQ_MOVE)
                .Subscribe(_ =>
                {
                    FieldSeqMove();
                }).AddTo(this.gameObject);
        }
    
        /// <summary>
        /// Per-frame step of the base sequence; FieldManagerStart attaches the INIT and STOP
        /// handlers to OnUpdateSequence.
        /// </summary>
        private void Update()
        {
            SequenceUpdate();
        }

        /// <summary>
        /// Fixed-step counterpart; the MOVE handler is attached to OnFixedUpdateSequence.
        /// </summary>
        private void FixedUpdate()
        {
            SequenceFixedUpdate();
        }
    }
}
