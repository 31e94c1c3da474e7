/*
 * Keeps the MiniGame02 grid state. Cells are BlockParent objects in a row-major list whose row
 * width comes from the stage creator. Block prefabs are looked up by type, and created blocks are
 * listed by index. MoveBlock first checks that every cell of a block can step one cell in the
 * direction onto an empty cell or one of its own. Only then does it start the visual move, rewrite
 * the cell occupancy, count the move, and in move-limited stages update the header and trigger a
 * loss. Init must run before any other call.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiniGame02
{
    public class BlockManager : MonoBehaviour
    {
        public enum eMOVE_DIR
        {
            UP,
            DOWN,
            LEFT,
            RIGHT,
        }

        [SerializeField]
        [Header("BlockBaseのリスト")]
        private List<BlockBase> _BlockBaseList = default;

        [SerializeField]
        [Header("CanvasのRectTransform")]
        private RectTransform _CanvasRect = default ;

        [SerializeField]
        [Header("GameStageContetnt")]
        private Minigame02_GameStage _GameStage = default ;

        [SerializeField]
        [Header("ステージ生成Manager")]
        private MiniGame02_CreateStage _CreateStageManager = default;

        [SerializeField]
        [Header("ゴールポイント")]
        private BlockParent _GoalPoint = default ;

        /// <summary>
        /// Built by Init from _BlockBaseList. Only the first prefab of each type is kept; later
        /// duplicates are ignored.
        /// </summary>
        private Dictionary<BlockBase.eBLOCK_TYPE, BlockBase> BlockBaseDictionary_;
        private List<BlockBase>         CreateBlockList_;

        private List<BlockParent>       AllBlockArrangement_;

        /// <summary>
        /// Successful moves so far. In move-limited stages it is compared with the level's
        /// BlockMoveLimit_.
        /// </summary>
        private int MoveBlockCount_ = 0 ;
        /// <summary>
        /// True while a BlockBase move coroutine runs. BlockBase sets and clears it through
        /// setMoveBlockFlag_.
        /// </summary>
        private bool MoveBlockFlag_ ;

        public List<BlockBase> getBlockBaseList
        { 
            get{return _BlockBaseList;}
        }

        public BlockParent getGoalPoint_
        {
            get { return _GoalPoint; }
        }

        public Dictionary<BlockBase.eBLOCK_TYPE, BlockBase> getBlockBaseDictionary_
        {
            get { return BlockBaseDictionary_; }
        }

        public List<BlockBase> getCreateBlockList_
        {
            get { return CreateBlockList_; }
        }

        public List<BlockParent> getAllBlockArrangement_
        {
            get { return AllBlockArrangement_; }
        }

        public int getMoveBlockCount_
        {
            get { return MoveBlockCount_; }
        }
        public bool setMoveBlockFlag_
        {
            set { MoveBlockFlag_ = value; }
        }

        public void Init()
        {
            BlockBaseDictionary_ = new Dictionary<BlockBase.eBLOCK_TYPE, BlockBase>();

            for (int i = 0; i < _BlockBaseList.Count; i++)
            {
                if(!BlockBaseDictionary_.ContainsKey(_BlockBaseList[i].getBlockType_))
                {
                    BlockBaseDictionary_.Add(_BlockBaseList[i].getBlockType_, _BlockBaseList[i]);
                }
            }

            AllBlockArrangement_ = new List<BlockParent>();
            CreateBlockList_    = new List<BlockBase>();
        }

        //Blockを生成する
        public BlockBase CreateBlock(BlockBase.eBLOCK_TYPE BlockType_ ,int PositionNum)
        {
            // An unknown type yields null. PositionNum must index an existing cell in
            // AllBlockArrangement_.
            if (!BlockBaseDictionary_.ContainsKey(BlockType_))
            {
                return null;
            }

            // Passing false keeps the prefab's local placement, so the block is laid out inside
            // the cell rather than keeping its world position.
            return Instantiate(BlockBaseDictionary_[BlockType_], AllBlockArrangement_[PositionNum].gameObject.transform, false);
        }

        public bool MoveBlock(int MoveBlockId_ , eMOVE_DIR MoveDir_)
        {
            if(CreateBlockList_.Count <= MoveBlockId_)
            {
                return false;
            }

            // The Unity null check is also true for a block that has been destroyed.
            if(CreateBlockList_[MoveBlockId_] == null)
            {
                return false;
            }

            //移動中の場合True
            if(MoveBlockFlag_)
            {
                return false;
            }

            List<int> NextPosIdList = new List<int>();
            
            // Every cell is checked before anything changes, so a refused move leaves the grid
            // exactly as it was.
            for (int i = 0; i < CreateBlockList_[MoveBlockId_].isPositionIdList_.Count; i++)
            {
                NextPosIdList.Add( GetNextMovePoint(CreateBlockList_[MoveBlockId_].isPositionIdList_[i], MoveDir_));
                if (NextPosIdList[i] == -1)
                {
                    return false;
                }

                //他のブロックがある場合は移動できない
                if(AllBlockArrangement_[NextPosIdList[i]].getChildBlockType_ != BlockBase.eBLOCK_TYPE.NONE
                    && AllBlockArrangement_[NextPosIdList[i]].getChildBlock_.getCreateBlockId_ != CreateBlockList_[MoveBlockId_].getCreateBlockId_)
                {
                    // A cell held by the same creation id is allowed. For example, a 2×1 block on
                    // cells [4,5] moving right may enter cell 5.
                    return false;
                }
            }

            // Starting the coroutine sets the move flag at once, so further moves are refused
            // until the animation ends.
            CreateBlockList_[MoveBlockId_].MoveBlock(MoveDir_, _CanvasRect);

            // All old cells are cleared before any new cell is set. For a 2×1 block moving from
            // [4,5] to [5,6], this order leaves cell 5 marked as occupied.
            for (int i = 0; i < CreateBlockList_[MoveBlockId_].isPositionIdList_.Count; i++)
            {
                AllBlockArrangement_[CreateBlockList_[MoveBlockId_].isPositionIdList_[i]].
                    SetChildBlockInfo(BlockBase.eBLOCK_TYPE.NONE, null);
            }
            
            for (int i = 0; i < CreateBlockList_[MoveBlockId_].isPositionIdList_.Count; i++)
            {
                AllBlockArrangement_[NextPosIdList[i]].
                    SetChildBlockInfo(CreateBlockList_[MoveBlockId_].getBlockType_, CreateBlockList_[MoveBlockId_]);
            }

            // The new list keeps the order of the old one, so an index taken from
            // GetPositionListId still names the same part of the block.
            CreateBlockList_[MoveBlockId_].isPositionIdList_ = NextPosIdList;

            MoveBlockCount_ += 1;

            //ブロック移動タイプのゲームだったら
            if(_GameStage.getStageParam_._StageType ==  StageParam.eSTAGE_TYPE.BLOCK_MOVE_LIMIT)
            {
                // The header count drops by one for every accepted move.
                Common.CommonCanvas._Instance.GetSubHeader_.getHeaderKnockoutCount.AddScore(-1);

                //まだ画面移動中じゃなくて移動回数超えたらゲームオーバー
                if(_GameStage.isWinLose_ == Common.CommonDefine.eWIN_LOSE.NONE
                    && _GameStage.getStageLevelParam_.BlockMoveLimit_ <= MoveBlockCount_)
                {
                    // Only applies while no result exists yet. With a limit of 10, the tenth
                    // accepted move ends the game as a loss.
                    _GameStage.isWinLose_ = Common.CommonDefine.eWIN_LOSE.LOSE;
                    _GameStage.setMainGameStatus_ = MainGameContents.eMAINGAME_STATUS.GAMEEND;
                }
            }
            
            return true;
        }

        //このブロックがどこのマスまで到達できるか
        public int GetNextMovePoint(int StartPositionId_ , eMOVE_DIR MoveDir_)
        {
            // Cell ids are row-major: id equals row times width plus column.
            int NextPosition = 0 ;

            switch (MoveDir_)
            {
                case eMOVE_DIR.UP:
                    // With width 4, id 2 moving up gives -2, which is off the top, so -1 is
                    // returned.
                    NextPosition = StartPositionId_ - _CreateStageManager.getWidthBlockVal_ ;
                    if (NextPosition < 0)
                    {
                        return -1;
                    }
                    break;
                case eMOVE_DIR.DOWN:
                    NextPosition = StartPositionId_ + _CreateStageManager.getWidthBlockVal_;
                    // With width 4 and height 4, id 13 moving down gives 17, which is past the
                    // last id 15.
                    if (NextPosition >= (_CreateStageManager.getWidthBlockVal_ * _CreateStageManager.getHeightBlockVal_))
                    {
                        return -1 ;
                    }
                    break;
                case eMOVE_DIR.LEFT:
                    NextPosition = StartPositionId_ - 1;
                    // With width 4, id 4 is in column 0. Without the modulo check it would wrap to
                    // id 3 at the end of the row above.
                    if (NextPosition < 0 
                        || StartPositionId_ % _CreateStageManager.getWidthBlockVal_  == 0)
                    {
                        return -1;
                    }
                    break;
                case eMOVE_DIR.RIGHT:
                    NextPosition = StartPositionId_ + 1;
                    // The last cell of the list has nothing to its right.
                    if (NextPosition >= AllBlockArrangement_.Count)
                    {
                        return -1;
                    }
                    // This runs before the edge check, so the indexing needs the goal cell to lie
                    // within the list at the end of a row.
                    if (AllBlockArrangement_[NextPosition].getGoalFlag
                        && AllBlockArrangement_[StartPositionId_].getChildBlockType_ == BlockBase.eBLOCK_TYPE.PLAYR)
                    {
                        Debug.Log("Goal");
                        _GameStage.setMainGameStatus_ = MainGameContents.eMAINGAME_STATUS.GAMEEND;
                        _GameStage.isWinLose_ = Common.CommonDefine.eWIN_LOSE.WIN;
                        // Reports the last cell of the list as the destination after setting game
                        // end and a win. MoveBlock still runs its occupancy check on that cell.
                        return AllBlockArrangement_.Count - 1 ;
                    }

                    // With width 4, id 3 is the last column because (3 + 1) % 4 is 0. The move is
                    // refused instead of wrapping to id 4.
                    if ((StartPositionId_ + 1) % _CreateStageManager.getWidthBlockVal_ == 0)
                    {
                        return -1;
                    }
                    break;
                default:
                    break;
            }

            return NextPosition ;
        }
  }
}
