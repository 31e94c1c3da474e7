/*
 * Builds one row of the minigame field: three lane bases under fixed parent slots, an optional
 * bridge or placeholder bridge beside the row, and an optional bomb or shield item.
 * CreateForStageData picks a story row's contents from its index and CreateForRandom takes an
 * endless row from the field manager's queue; both then call Init, which does the instantiating.
 * Later calls change the row in place: SetNewBridge swaps the placeholder for a real bridge,
 * SetBombBreak removes the bomb, SetColliderOff turns off checkpoint colliders and DestroyLane
 * removes the row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// レーンのコントロール該当
/// </summary>
namespace MiniGame01
{
    public class LaneControl : MonoBehaviour
    {
        /// <summary>
        /// 橋のタイプ
        /// </summary>
        public enum BridgeType
        {
            BRDTYPE_NONE,
            BRDTYPE_L,
            BRDTYPE_R,
            /// <summary>
            /// TMP_L and TMP_R place the placeholder prefab, which SetNewBridge later replaces
            /// while turning the type into L or R; NONE and the values Init does not list place no
            /// bridge.
            /// </summary>
            BRDTYPE_TMP_L,
            BRDTYPE_TMP_R,
            BRDTYPE_L_NOT,
            BRDTYPE_R_NOT,
            BRDTYPE_MAX
        }
        /// <summary>
        /// レーンの位置指定
        /// </summary>
        public enum eLANE_POS
        {
            LANEPOS_NONE = 0,   //なし
            /// <summary>
            /// L, C and R have the values 1, 2 and 3, and code subtracts 1 from them to index the
            /// three-slot lists, so NONE (0) never names a slot.
            /// </summary>
            LANEPOS_L,  //左
            LANEPOS_C,  //中央
            LANEPOS_R,  //右
            LANEPOS_MAX //最大
        }
        public enum eITEM_TYPE
        {
            NONE = 0,
            BOMB,
            SHIELD,
        }
        public enum eLANE_TYPE
        {
            NORMAL = 0,
            BOMB,
            SHIELD,

            /// <summary>
            /// CLEAR_GOAL and GAMEOVER_GOAL are row-level markers resolved in Init's switch; the
            /// side-specific values below pick which lane base prefab is taken from _LaneBaseList.
            /// </summary>
            CLEAR_GOAL,
            GAMEOVER_GOAL,

            /// <summary>
            /// Code adds a slot index 0 to 2 to each _L member, so every L, C, R triple must stay
            /// declared in that order; for example CLEAR_GOAL_L + 2 gives CLEAR_GOAL_R.
            /// </summary>
            CLEAR_GOAL_L,
            CLEAR_GOAL_C,
            CLEAR_GOAL_R,
            GAMEOVER_GOAL_L,
            GAMEOVER_GOAL_C,
            GAMEOVER_GOAL_R,
            NORMAL_L,
            NORMAL_C,
            NORMAL_R,
            /// <summary>
            /// Init treats NONE like any unlisted type and places the normal base for that slot.
            /// </summary>
            NONE = -1

        }
        /// <summary>
        /// One inspector entry pairing a lane type with the prefab Init instantiates for it; each
        /// type may appear only once, since Init adds them to a Dictionary with Add.
        /// </summary>
        [System.Serializable]
        public class LaneBase
        {
            public eLANE_TYPE _LaneType;
            public GameObject _LaneBase;
        }
        /// <summary>
        /// Pending-row description holding a bridge type, an item slot and an item kind, the same
        /// three values CreateForRandom reads from the head of the field manager's list.
        /// </summary>
        public class LaneInfo
        {
            public eLANE_POS _ItemPos;
            public BridgeType _BridgeType;
            public eITEM_TYPE SetItemType_;
        }
        /// <summary>
        /// Parent for each lane slot; Init indexes it by slot, so it needs at least as many entries
        /// as the lane types passed in.
        /// </summary>
        [SerializeField]
        [Header("レーンの親リスト")]
        private List<Transform> _LaneParentList = default;

        /// <summary>
        /// Disabled together by SetColliderOff.
        /// </summary>
        [SerializeField]
        [Header("チェックポイントのコライダーリスト")]
        private List<Collider> _CheckpointColliderList = default;

        [SerializeField]
        [Header("レーンのベースリスト")]
        private List<LaneBase> _LaneBaseList = default;

        [SerializeField]
        [Header("橋 プレハブ")]
        private GameObject _BridgePrefab = default;

        [SerializeField]
        [Header("橋 仮 プレハブ")]
        private GameObject _TmpBridgePrefab = default;

        [SerializeField]
        [Header("爆弾 プレハブ")]
        private BombControl _BombPrefab = default;

        [SerializeField]
        [Header("シールド プレハブ")]
        private ShildControl _ShieldPrefab = default;

        /// <summary>
        /// Supplies the x offsets of the L, C and R positions used when placing an item.
        /// </summary>
        [SerializeField]
        [Header("ミニゲームデータ")]
        private MiniGame01Data _MinigameData = default;

        /// <summary>
        /// 橋のタイプ
        /// </summary>
        public BridgeType _BridgeType { get; set; } = BridgeType.BRDTYPE_NONE;

        /// <summary>
        /// ボムの位置タイプ
        /// </summary>
        public eLANE_POS _BombPos { get; set; }

        /// <summary>
        /// Kind of item placed by Init; stays NONE when Init places no item.
        /// </summary>
        public eITEM_TYPE _ItemType = eITEM_TYPE.NONE;

        /// <summary>
        /// 生成した橋のオブジェクト(Prefab)
        /// </summary>
        private GameObject _gobjBridge = null;

        /// <summary>
        /// 生成した仮橋のオブジェクト(Prefab)
        /// </summary>
        private GameObject _gobjTmpBridge = null;

        /// <summary>
        /// 生成したボムのオブジェクト(Prefab)
        /// </summary>
        private BombControl _gobjBomb = null;
        /// <summary>
        /// 生成したシールドのオブジェクト(Prefab)
        /// </summary>
        private ShildControl _gobjShield = null;

        /// <summary>
        /// Rebuilt from _LaneBaseList at the start of every Init call.
        /// </summary>
        private Dictionary<eLANE_TYPE, GameObject> LaneBaseDictionary_;

        public FieldManager _FieldManager { get; set; }

        /// <summary>
        /// Bomb instance placed by ItemCreate; null when none was placed and after SetBombBreak.
        /// </summary>
        public BombControl getBomb
        {
            get
            {
                return _gobjBomb;
            }
        }
        public ShildControl getShield
        {
            get
            {
                return _gobjShield;
            }
        }

        /// <summary>
        /// Places the row in this order: lane bases, then item, then bridge. Each index of
        /// LaneTypeList_ uses the parent at the same index, and the base prefab is looked up by
        /// type, so a type missing from _LaneBaseList makes the dictionary lookup throw.
        /// </summary>
        public void Init(BridgeType brdType, List<eLANE_TYPE> LaneTypeList_, eITEM_TYPE ItemType_, eLANE_POS ItemPos_ = eLANE_POS.LANEPOS_NONE)
        {

            // A repeated lane type in _LaneBaseList makes Add throw here.
            LaneBaseDictionary_ = new Dictionary<eLANE_TYPE, GameObject>();
            for (int NowLaneBaseIdx = 0; NowLaneBaseIdx < _LaneBaseList.Count; NowLaneBaseIdx++)
            {
                LaneBaseDictionary_.Add(_LaneBaseList[NowLaneBaseIdx]._LaneType, _LaneBaseList[NowLaneBaseIdx]._LaneBase);
            }
            if (LaneTypeList_.Count < 3)
            {
                while (LaneTypeList_.Count >= 3)
                {
                    LaneTypeList_.Add(eLANE_TYPE.NONE);
                }
            }
            for (int NowTypeIdx = 0; NowTypeIdx < LaneTypeList_.Count; NowTypeIdx++)
            {
                // Example: CLEAR_GOAL in slot 1 loads CLEAR_GOAL_C; GAMEOVER_GOAL loads
                // GAMEOVER_GOAL_L in every slot; every other type falls to default and loads
                // NORMAL_L + slot, so slot 2 gets NORMAL_R.
                switch (LaneTypeList_[NowTypeIdx])
                {
                    case eLANE_TYPE.CLEAR_GOAL:
                        Instantiate(LaneBaseDictionary_[eLANE_TYPE.CLEAR_GOAL_L + NowTypeIdx], _LaneParentList[NowTypeIdx], false);
                        break;
                    case eLANE_TYPE.GAMEOVER_GOAL:
                        Instantiate(LaneBaseDictionary_[eLANE_TYPE.GAMEOVER_GOAL_L], _LaneParentList[NowTypeIdx], false);
                        break;
                    case eLANE_TYPE.NONE:
                    default:
                        Instantiate(LaneBaseDictionary_[eLANE_TYPE.NORMAL_L + NowTypeIdx], _LaneParentList[NowTypeIdx], false);
                        break;
                }
            }
            // An item is placed only when both the kind and the slot are other than NONE, so
            // ItemCreate receives a real kind and a lane slot from this call.
            if (ItemType_ != 0 && ItemPos_ != 0)
            {
                _ItemType = ItemType_;
                ItemCreate(ItemPos_, ItemType_);
            }

            _BridgeType = brdType;
            switch (brdType)
            {
                // L puts the bridge 0.9 units toward +x of the row and R 0.9 units toward −x;
                // parenting to the row makes the bridge move and be destroyed with it.
                case BridgeType.BRDTYPE_L:
                    // 橋を生成
                    Vector3 brdL = new Vector3(transform.position.x + 0.9f, transform.position.y, transform.position.z);
                    _gobjBridge = Instantiate(_BridgePrefab, brdL, Quaternion.identity);
                    // 橋を親に
                    _gobjBridge.transform.parent = transform;

                    break;
                case BridgeType.BRDTYPE_R:
                    // 橋を生成
                    Vector3 brdR = new Vector3(transform.position.x - 0.9f, transform.position.y, transform.position.z);
                    _gobjBridge = Instantiate(_BridgePrefab, brdR, Quaternion.identity);
                    // 橋を親に
                    _gobjBridge.transform.parent = transform;
                    break;
                // Placeholders use the same offsets but a separate prefab and field, so
                // SetNewBridge can find and replace them.
                case BridgeType.BRDTYPE_TMP_L:
                    // 仮橋を生成
                    Vector3 tmpBrdL = new Vector3(transform.position.x + 0.9f, transform.position.y, transform.position.z);
                    _gobjTmpBridge = Instantiate(_TmpBridgePrefab, tmpBrdL, Quaternion.identity);
                    // 仮橋を親に
                    _gobjTmpBridge.transform.parent = transform;
                    break;
                case BridgeType.BRDTYPE_TMP_R:
                    // 仮橋を生成
                    Vector3 tmpBrdR = new Vector3(transform.position.x - 0.9f, transform.position.y, transform.position.z);
                    _gobjTmpBridge = Instantiate(_TmpBridgePrefab, tmpBrdR, Quaternion.identity);
                    // 仮橋を親に
                    _gobjTmpBridge.transform.parent = transform;
                    break;
            }
        }

        /// <summary>
        /// Puts the item at the chosen lane's x offset from the row, at the same y and 1 unit
        /// toward −z; if FieldLaneLPos were −2, a row at x 5 would put a left item at x 3. The item
        /// gets this row as GetLaneControl and becomes its child.
        /// </summary>
        private void ItemCreate(eLANE_POS BombPos_, eITEM_TYPE ItemType_)
        {
            Vector3 BombPos = Vector3.zero;
            switch (BombPos_)
            {
                case eLANE_POS.LANEPOS_L:
                    BombPos = new Vector3(transform.position.x + _MinigameData.FieldLaneLPos, transform.position.y, transform.position.z - 1.0f);
                    break;
                case eLANE_POS.LANEPOS_C:
                    BombPos = new Vector3(transform.position.x + _MinigameData.FieldLaneCPos, transform.position.y, transform.position.z - 1.0f);
                    break;
                case eLANE_POS.LANEPOS_R:
                    BombPos = new Vector3(transform.position.x + _MinigameData.FieldLaneRPos, transform.position.y, transform.position.z - 1.0f);
                    break;
                // With no slot the position stays at the world origin.
                case eLANE_POS.LANEPOS_NONE:
                default:
                    break;
            }
            ItemControl Item_ = null;
            switch (ItemType_)
            {
                case eITEM_TYPE.BOMB:
                    // 生成
                    _gobjBomb = Instantiate(_BombPrefab);
                    Item_ = _gobjBomb;
                    break;
                case eITEM_TYPE.SHIELD:
                    _gobjShield = Instantiate(_ShieldPrefab);
                    Item_=_gobjShield;
                    break;
                default:
                    break;
            }

            // 座標を設定
            Item_.transform.position = BombPos;
            Item_.GetLaneControl = this;
            // 親を設定
            Item_.transform.parent = transform;
            // Records the slot for either item kind, not only for bombs.
            _BombPos = BombPos_;
        }

        /// <summary>
        /// Turns the placeholder into a real bridge: obj takes over the placeholder's world
        /// position and scale, becomes a child of the row, and TMP_L or TMP_R becomes L or R.
        /// Without a placeholder it returns at once and leaves obj untouched.
        /// </summary>
        public void SetNewBridge(GameObject obj)
        {
            if (_gobjTmpBridge == null)
            {
                return;
            }

            obj.transform.position = _gobjTmpBridge.transform.position;
            obj.transform.localScale = _gobjTmpBridge.transform.localScale;
            obj.transform.parent = transform;
            _gobjBridge = obj;

            switch (_BridgeType)
            {
                case BridgeType.BRDTYPE_TMP_L:
                    _BridgeType = BridgeType.BRDTYPE_L;
                    break;
                case BridgeType.BRDTYPE_TMP_R:
                    _BridgeType = BridgeType.BRDTYPE_R;
                    break;
            }

            // 仮橋を削除
            Destroy(_gobjTmpBridge);
            _gobjTmpBridge = null;
        }

        public void SetColliderOff()
        {
            for (int Idx = 0; Idx < _CheckpointColliderList.Count; Idx++)
            {
                _CheckpointColliderList[Idx].enabled = false;
            }
        }

        /// <summary>
        /// Removes the bomb object and clears the reference so getBomb reports none; a bomb must
        /// exist when this is called.
        /// </summary>
        public void SetBombBreak()
        {
            // ボムを削除
            Destroy(_gobjBomb.gameObject);
            _gobjBomb = null;
        }

        /// <summary>
        /// Chooses the row contents from its index ListNum_ among LaneMax_ rows: row 0 is plain,
        /// rows 1 to LaneMax_ − 2 take the given bridge and item, and row LaneMax_ − 1 and any
        /// later row mark the goal lane. With LaneMax_ 10 that gives plain row 0, content rows 1 to
        /// 8 and goal rows from 9.
        /// </summary>
        public void CreateForStageData(BridgeType CreateBridgeType_, int LaneMax_, eLANE_POS GoalLanePos_, int ListNum_, eLANE_POS SetItemPos_, eITEM_TYPE SetItemType_, MiniGame01_StageLevel.Param LevelData_)
        {
            BridgeType CreateBridgeType = BridgeType.BRDTYPE_NONE;
            eLANE_POS ItemPos_ = SetItemPos_;
            eITEM_TYPE ItemType_ = SetItemType_;
            List<eLANE_TYPE> LaneType_ = new List<eLANE_TYPE>() { eLANE_TYPE.NORMAL_L, eLANE_TYPE.NORMAL_C, eLANE_TYPE.NORMAL_R };
            if (ListNum_ == 0)
            {
                CreateBridgeType = BridgeType.BRDTYPE_NONE;
                Init(CreateBridgeType, LaneType_, eITEM_TYPE.NONE, eLANE_POS.LANEPOS_NONE);
            }
            else if (ListNum_ < (LaneMax_ - 1))
            {
                CreateBridgeType = CreateBridgeType_;
                // Unless a bomb is already set, a roll of 0 to 99 below ItemParcent_ replaces the
                // item with a shield in a random lane, so ItemParcent_ 25 gives a 25% chance.
                // Random.Range with ints excludes its upper bound, so the slot is L, C or R.
                if (ItemType_ != eITEM_TYPE.BOMB && Random.Range(0, 100) < LevelData_.ItemParcent_)
                {
                    ItemType_ = eITEM_TYPE.SHIELD;
                    ItemPos_ = (eLANE_POS)Random.Range((int)LaneControl.eLANE_POS.LANEPOS_L, (int)LaneControl.eLANE_POS.LANEPOS_MAX);
                }
                Init(CreateBridgeType, LaneType_, ItemType_, ItemPos_);
            }
            else if (ListNum_ == (LaneMax_ - 1))
            {
                for (int Idx = 0; Idx < LaneType_.Count; Idx++)
                {
                    LaneType_[Idx] = eLANE_TYPE.GAMEOVER_GOAL_L;
                }
                // GoalLanePos_ must be L, C or R: C (2) sets index 1 to CLEAR_GOAL_C and the other
                // slots keep GAMEOVER_GOAL_L.
                LaneType_[(int)GoalLanePos_ - 1] = eLANE_TYPE.CLEAR_GOAL_L + (int)GoalLanePos_ - 1;
                CreateBridgeType = BridgeType.BRDTYPE_NONE;
                Init(CreateBridgeType, LaneType_, eITEM_TYPE.NONE, eLANE_POS.LANEPOS_NONE);
            }
            else if (ListNum_ >= LaneMax_)
            {
                for (int Idx = 0; Idx < LaneType_.Count; Idx++)
                {
                    LaneType_[Idx] = eLANE_TYPE.GAMEOVER_GOAL;
                }
                // Here the goal lane gets CLEAR_GOAL, which Init resolves by slot, and the rest
                // get GAMEOVER_GOAL.
                LaneType_[(int)GoalLanePos_ - 1] = eLANE_TYPE.CLEAR_GOAL;
                CreateBridgeType = BridgeType.BRDTYPE_NONE;
                Init(CreateBridgeType, LaneType_, eITEM_TYPE.NONE, eLANE_POS.LANEPOS_NONE);
            }
        }

        /// <summary>
        /// Endless-mode row builder; _FieldManager must be set first. Each call consumes and
        /// removes the first entry of the field manager's lane list, so rows follow the queue in
        /// order.
        /// </summary>
        public void CreateForRandom(Minigame01_GameStage GameStage_)
        {

            // When the queue is empty, the field manager refills it, stores a new goal position,
            // and the stage level rises. If the old goal was L or R, this row first becomes a
            // bridge row of the matching type and the method stops there, so the refilled queue
            // starts on the next row.
            if (_FieldManager.getLaneInfoList_.Count == 0)
            {
                bool isWarpReset = false;
                if (_FieldManager.isStageGoalPosition_ == eLANE_POS.LANEPOS_L || _FieldManager.isStageGoalPosition_ == eLANE_POS.LANEPOS_R)
                {
                    BridgeType CreateBridgeType = BridgeType.BRDTYPE_NONE;
                    if (_FieldManager.isStageGoalPosition_ == eLANE_POS.LANEPOS_L)
                    {
                        // Range(0, 2) yields 0 or 1, so a left goal gives BRDTYPE_L (1) or
                        // BRDTYPE_TMP_L (3), and a right goal gives BRDTYPE_R or BRDTYPE_TMP_R,
                        // half the time each.
                        CreateBridgeType = BridgeType.BRDTYPE_L + Random.Range(0, 2) * 2;
                    }
                    if (_FieldManager.isStageGoalPosition_ == eLANE_POS.LANEPOS_R)
                    {
                        CreateBridgeType = BridgeType.BRDTYPE_R + Random.Range(0, 2) * 2;
                    }
                    List<eLANE_TYPE> LaneType_ = new List<eLANE_TYPE>() { eLANE_TYPE.NORMAL_L, eLANE_TYPE.NORMAL_C, eLANE_TYPE.NORMAL_R };
                    Init(CreateBridgeType, LaneType_, eITEM_TYPE.NONE, eLANE_POS.LANEPOS_NONE);
                    isWarpReset = true;
                }

                _FieldManager.isStageGoalPosition_ = _FieldManager.FieldFirstInitEndless();
                GameStage_.StageLevelUp();

                if (isWarpReset)
                {
                    return;
                }
            }

            List<eLANE_TYPE> NormalPanelLane_ = new List<eLANE_TYPE>() { eLANE_TYPE.NORMAL_L, eLANE_TYPE.NORMAL_C, eLANE_TYPE.NORMAL_R };
            // Same shield roll as in CreateForStageData, but written back into the queued entry
            // before Init reads it.
            if (_FieldManager.getLaneInfoList_[0].SetItemType_ == eITEM_TYPE.NONE && Random.Range(0, 100) < GameStage_.getStageLevelData_.ItemParcent_)
            {
                _FieldManager.getLaneInfoList_[0].SetItemType_ = eITEM_TYPE.SHIELD;
                _FieldManager.getLaneInfoList_[0]._ItemPos = (eLANE_POS)Random.Range((int)LaneControl.eLANE_POS.LANEPOS_L, (int)LaneControl.eLANE_POS.LANEPOS_MAX);
            }
            Init(_FieldManager.getLaneInfoList_[0]._BridgeType, NormalPanelLane_, _FieldManager.getLaneInfoList_[0].SetItemType_, _FieldManager.getLaneInfoList_[0]._ItemPos);
            _FieldManager.getLaneInfoList_.RemoveAt(0);
        }

        /// <summary>
        /// Stops the bomb's flash coroutine if a bomb is present, waits one frame, then destroys
        /// the row together with its children.
        /// </summary>
        public IEnumerator DestroyLane()
        {
            if (_gobjBomb != null)
            {
                getBomb.StopFlashCoroutine();
            }
            yield return null;
            Destroy(this.gameObject);
        }
    }
}
