/*
 * Represents one block on the MiniGame02 grid. It holds its type, its creation id and the ids of
 * the cells it covers. Init links it to the stage creator and the BlockManager. MoveBlock converts
 * the block's world position to centered canvas units, offsets it by one block size in the
 * requested direction, and converts it back. A coroutine then eases the block to that point over
 * frames, using the fractions in the game data. While the coroutine runs, BlockManager's move flag
 * is held on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI ;

namespace MiniGame02
{
    public class BlockBase : MonoBehaviour
    {
        public enum eBLOCK_TYPE
        {
            NONE,       //NONE

            PLAYR,      //PlayerBlock

            //ブロック
            SINGLE,     //1×1
            HEIGHT,     //1×2
            WIDTH,      //2×1
            FOUR,       //2×2

            OBSTACLE,   //障害物
        }

        [SerializeField]
        [Header("ブロックの種類")]
        private eBLOCK_TYPE _BlockType = default ;

        [SerializeField]
        [Header("ミニゲームデータ")]
        private MiniGame02Data _MiniGameData = default ;

        [SerializeField]
        [Header("ブロックの画像Image")]
        private Image   _BlockImage = default ;

        private MiniGame02_CreateStage StageCreateManager_ = default ;
        /// <summary>
        /// Set by Init. BlockManager compares this id with the one of an occupying block to tell
        /// its own cells from another block's.
        /// </summary>
        private int CreateBlockId_ = 0 ; 

        /// <summary>
        /// Indices into BlockManager's cell arrangement that this block occupies. BlockManager
        /// replaces the list after each move, keeping the same order.
        /// </summary>
        private List<int> PositionIdList_;

        private BlockManager BlockManager_ ;

        //BlockTypeを取得
        public eBLOCK_TYPE getBlockType_
        {
            get{return _BlockType;}
        }
        public int getCreateBlockId_
        {
            get { return CreateBlockId_; }
        }
        public List<int> isPositionIdList_
        {
            get{return PositionIdList_;}
            set{PositionIdList_ = value;}
        }

        //初期化
        public void Init(int SetCreateId_, List<int> PositionList_,MiniGame02_CreateStage SetStageManager_, BlockManager SetBlockManager_)
        {
            CreateBlockId_      = SetCreateId_;
            PositionIdList_     = PositionList_;
            BlockManager_       = SetBlockManager_;
            StageCreateManager_ = SetStageManager_ ;

            // Only 1×1 blocks take their sprite from the stage creator. Other types keep the
            // sprite set on their Image.
            if(_BlockType == eBLOCK_TYPE.SINGLE)
            {
                _BlockImage.sprite =  StageCreateManager_.GetSingleBlockSprite();
            }
        }
        
        //指定ポジションIDが何番目のリストIdなのか検索する
        public int GetPositionListId(int PositionId_)
        {
            // Linear search giving the position in the list, or -1. For example, with list [5,6]
            // and id 6 it returns 1.
            for (int i = 0; i < PositionIdList_.Count; i++)
            {
                if(PositionId_ == PositionIdList_[i])
                {
                    return i;
                }
            }
            //ない場合
            return -1;
        }

        //移動
        public void MoveBlock(BlockManager.eMOVE_DIR MoveDir_, RectTransform CanvasRect)
        {
            //移動座標を求める
            Vector3	viewPos = Camera.main.WorldToViewportPoint(this.transform.position); 

			// Maps viewport 0..1 to canvas units centered on zero. With a canvas width of 1080 and
			// viewPos.x 0.75, x becomes 810 - 540 = 270.
			Vector3 canvasPos = new Vector3(
				(viewPos.x * CanvasRect.sizeDelta.x - (CanvasRect.sizeDelta.x * 0.5f)), 
				(viewPos.y * CanvasRect.sizeDelta.y - (CanvasRect.sizeDelta.y * 0.5f)), 
				viewPos.z
			);

            // Each direction moves by one block size, which is the one-cell step BlockManager
            // assumes. The default case leaves the position unchanged.
            switch (MoveDir_)
            {
                case BlockManager.eMOVE_DIR.UP:
                    canvasPos += Vector3.up * StageCreateManager_.getBlockSize_.y;
                    break;
                case BlockManager.eMOVE_DIR.DOWN:
                    canvasPos += Vector3.down * StageCreateManager_.getBlockSize_.y;
                    break;
                case BlockManager.eMOVE_DIR.LEFT:
                    canvasPos += Vector3.left * StageCreateManager_.getBlockSize_.x;
                    break;
                case BlockManager.eMOVE_DIR.RIGHT:
                    canvasPos += Vector3.right * StageCreateManager_.getBlockSize_.x;
                    break;
                default:
                    break;
            }
            
            // Reverses the earlier mapping: (270 + 540) / 1080 gives 0.75 again. The viewport z is
            // kept, so the world target stays at the same camera depth.
            viewPos = new Vector3(
                (canvasPos.x + (CanvasRect.sizeDelta.x * 0.5f)) / CanvasRect.sizeDelta.x,
                (canvasPos.y + (CanvasRect.sizeDelta.y * 0.5f)) / CanvasRect.sizeDelta.y,
                viewPos.z);

            StartCoroutine(MoveBlockCoroutine(Camera.main.ViewportToWorldPoint(viewPos)));
        }

        private IEnumerator MoveBlockCoroutine(Vector3 MovePosition_)
        {
            BlockManager_.setMoveBlockFlag_ = true;

            // Each frame lerps from the current position toward the target by the next fraction.
            // The fractions act on the distance still left, so 0.5 twice covers 75%. The
            // two-argument Vector3 sets z to 0 during these frames.
            for (int i = 0; i < _MiniGameData._BlockMoveParcentList.Count; i++)
            {
                this.gameObject.transform.position = new Vector3(
                    Mathf.Lerp(    
                        this.transform.position.x,
                        MovePosition_.x,
                        _MiniGameData._BlockMoveParcentList[i])
                    , Mathf.Lerp(
                        this.transform.position.y
                        , MovePosition_.y
                        ,  _MiniGameData._BlockMoveParcentList[i])
                    ) ;
                
                yield return null ;
            }

            // Snaps exactly to the target, including z. This covers lists whose last fraction is
            // below 1, and an empty list.
            this.gameObject.transform.position = MovePosition_ ;
            // Clearing the flag lets BlockManager accept the next move.
            BlockManager_.setMoveBlockFlag_ = false;
        }
    }
}
