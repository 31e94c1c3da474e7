/*
 * Turns touch drags into block moves. A touch that begins on an occupied cell selects that cell. A
 * coroutine then waits until the first touch ends, is canceled or goes idle, and clears the
 * selection. While a cell is selected, each cell the touch moves over is examined. An empty cell
 * requests a one-step move toward it, and on success the selection follows the same part of the
 * block to its new cell. A cell of the same block moves the selection there. A goal cell accepts
 * only the player block.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGame02
{
    public class BlockRayManager : MonoBehaviour
    {
        [SerializeField]
        [Header("Block管理Manager")]
        private BlockManager _BlockManager = default ;

        /// <summary>
        /// World position of the selected cell. It is the origin for the drag direction test in
        /// HitOutDir.
        /// </summary>
        private Vector3         SelectRayHitPosition_ = Vector3.zero;
        /// <summary>
        /// Made with `new`, it has no engine object and compares equal to null, so the first
        /// SelectRayHitObject selects; BlockSelectInfoUnInitialize sets it back to null.
        /// </summary>
        private BlockParent     SelectBlockParent  = new BlockParent();
        
        private Coroutine TouchCheckCoroutine_;

        //ブロックを選択
        public void SelectRayHitObject(BlockParent HitBlockParent_)
        {
            if(SelectBlockParent == null)
            {
                // Selection is only taken while nothing is selected. Later touch-begins are
                // ignored until the touch ends.
                if (HitBlockParent_.getChildBlockType_ != BlockBase.eBLOCK_TYPE.NONE)
                {
                    SelectBlockParent = HitBlockParent_;

                    SelectRayHitPosition_ = SelectBlockParent.gameObject.transform.position;

                    //このブロックをClickしている間
                    TouchCheckCoroutine_ = StartCoroutine(CheckTouchEnd());
                }
            }
        }

        public void RayHitMove(BlockParent HitBlockParent_)
        {
            //すでにブロックを選択している場合
            if (SelectBlockParent != null)
            {
                //ゴールの場合は動けない
                if(HitBlockParent_.getGoalFlag
                    && SelectBlockParent.getChildBlockType_ != BlockBase.eBLOCK_TYPE.PLAYR)
                {
                    return;
                }

                //どのブロックも置いていない場合
                if (HitBlockParent_.getChildBlockType_ == BlockBase.eBLOCK_TYPE.NONE)
                {
                    BlockBase MoveBlock = SelectBlockParent.getChildBlock_;
                    // The selected cell's index in the block's list is taken before the move.
                    // Afterwards the same index gives the new cell. For a 2×1 block on [5,6] with
                    // cell 6 selected, the index is 1; after moving right the list is [6,7], so
                    // the selection becomes cell 7.
                    int MovePositionListId = MoveBlock.GetPositionListId(SelectBlockParent.isParentId_);

                    //移動する向きと移動できるか
                    BlockManager.eMOVE_DIR MoveDir = HitOutDir(HitBlockParent_.transform.position);
                    // A refused move (animating, blocked, or at an edge) leaves the selection
                    // where it was.
                    if (_BlockManager.MoveBlock(SelectBlockParent.getChildBlock_.getCreateBlockId_, MoveDir))
                    {
                        SelectBlockParent = _BlockManager.getAllBlockArrangement_ [MoveBlock.isPositionIdList_[MovePositionListId]] ;
                        SelectRayHitPosition_ = SelectBlockParent.gameObject.transform.position;
                    }
                }
                //ブロックがある場合
                else
                {
                    // Only switches between different cells that hold the same creation id, so
                    // dragging across another block changes nothing.
                    if (SelectBlockParent.isParentId_ != HitBlockParent_.isParentId_
                        && SelectBlockParent.getChildBlock_.getCreateBlockId_ == HitBlockParent_.getChildBlock_.getCreateBlockId_)
                    {
                        SelectBlockParent = HitBlockParent_;
                        SelectRayHitPosition_ = SelectBlockParent.gameObject.transform.position;
                    }

                }
            }
        }

        //タップ終了待機
        private IEnumerator CheckTouchEnd()
        {
            //タップされている間
            while (Common.TouchManager.Instance.getTouchInfo[0].TouchInfo_ != Common.TouchManager.TouchInfo.Ended
                && Common.TouchManager.Instance.getTouchInfo[0].TouchInfo_ != Common.TouchManager.TouchInfo.Canceled
                && Common.TouchManager.Instance.getTouchInfo[0].TouchInfo_ != Common.TouchManager.TouchInfo.None)
            {
                // Checks only the first touch, once per frame.
                yield return null;
            }

            BlockSelectInfoUnInitialize();

            TouchCheckCoroutine_ = null;
        }

        public void BlockSelectInfoUnInitialize()
        {
            SelectRayHitPosition_ = Vector3.zero;
            SelectBlockParent = null;
        }

        //移動する向きを決める
        private BlockManager.eMOVE_DIR HitOutDir(Vector3 RayPosition_)
        {
            // Converting to Vector2 drops z, so only x and y decide the direction.
            Vector2 DifVec = RayPosition_ - SelectRayHitPosition_ ;

            // Squared components compare the magnitudes, and horizontal wins ties. For a
            // difference of (0.3, -0.5), 0.09 is less than 0.25, so the result is DOWN.
            if(DifVec.x * DifVec.x >= DifVec.y * DifVec.y)
            {
                if(DifVec.x >= 0)
                {
                    return BlockManager.eMOVE_DIR.RIGHT;
                }
                else
                {
                    return BlockManager.eMOVE_DIR.LEFT;
                }
            }
            else
            {
                if (DifVec.y >= 0)
                {
                    return BlockManager.eMOVE_DIR.UP;
                }
                else
                {
                    return BlockManager.eMOVE_DIR.DOWN;
                }
            }
        }
    }
}
