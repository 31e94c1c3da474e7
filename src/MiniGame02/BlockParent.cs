/*
 * One grid cell. It records which block type and block instance occupy it, its id, and whether it
 * is the goal. A touch that begins on an occupied, non-obstacle cell starts a selection in
 * BlockRayManager. Touch movement over any cell is forwarded to it for dragging. BlockManager
 * rewrites the occupancy through SetChildBlockInfo. Init must supply the ray manager before
 * touches arrive.
 */
using UnityEngine;

namespace MiniGame02
{
    public class BlockParent : Common.HitRayBase
    {
        /// <summary>
        /// Looked up with GetPositionListId in a block's list of cell indices. For that lookup to
        /// succeed, it has to equal the cell's index in the arrangement.
        /// </summary>
        private int ParentId_ = 0;
        private BlockBase.eBLOCK_TYPE ChildBlockType_ = BlockBase.eBLOCK_TYPE.NONE;
        private BlockBase ChildBlock_ = default;
        private bool GoalFlag_ = false;
        
        private BlockRayManager BlockRayManager_ ;

        public int isParentId_
        {
            get { return ParentId_; }
            set { ParentId_ = value; }
        }

        public BlockBase.eBLOCK_TYPE getChildBlockType_
        {
            get { return ChildBlockType_; }
        }
        public BlockBase getChildBlock_
        {
            get { return ChildBlock_; }
        }
        public bool getGoalFlag
        {
            get { return GoalFlag_; }
        }

        protected override void TouchBegan(Vector3 TouchPosition_, Common.TouchManager.TouchInfo TouchInfo_)
        {
            if (ChildBlockType_ == BlockBase.eBLOCK_TYPE.OBSTACLE)
            {
                return;
            }
            if (ChildBlockType_ == BlockBase.eBLOCK_TYPE.NONE)
            {
                return;
            }

            // Selection is handed over before the base touch handling runs. Empty and obstacle
            // cells never reach this call.
            BlockRayManager_.SelectRayHitObject(this);

            base.TouchBegan(TouchPosition_, TouchInfo_);
        }

        protected override void TouchMoved(Vector3 TouchPosition_, Common.TouchManager.TouchInfo TouchInfo_)
        { 
            BlockRayManager_.RayHitMove(this);
            base.TouchMoved(TouchPosition_, TouchInfo_);
        }

        //初期化
        public void Init(BlockRayManager SetBlockRayManager_)
        {
            BlockRayManager_ = SetBlockRayManager_;
        }

        //このポジションにあるブロック情報を更新
        public void SetChildBlockInfo(BlockBase.eBLOCK_TYPE SetChildBlockType_, BlockBase SetChildBlock, bool SetGoalFlag_ = false)
        {
            ChildBlockType_ = SetChildBlockType_;
            ChildBlock_ = SetChildBlock;
            // The goal flag defaults to false, so any call that omits it clears the goal mark.
            // BlockManager's moves are such calls.
            GoalFlag_ = SetGoalFlag_;
        }
    }
}
