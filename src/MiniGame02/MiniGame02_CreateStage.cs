/*
 * Builds a puzzle stage from a row-major list of block types. CreateStage first instantiates one
 * BlockParent cell per list entry under the GridLayoutGroup and reads the grid's column count and
 * cell size. It then walks the cells row by row, asking BlockManager to create each block and
 * passing it to SetStageBlock, which marks every cell the block covers and initializes the block
 * with those cells. Multi-cell blocks extend only right and down from their origin, so in the
 * row-major walk a block's origin comes before the other cells it covers. A goal point is appended
 * after the grid cells, and GetSingleBlockSprite cycles through the single-cell block images.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace MiniGame02 {
    /// <summary>
    /// Reads BlockManager's cell list (getAllBlockArrangement_) and block list
    /// (getCreateBlockList_) with the same row-major index j * width + k, so both lists must stay
    /// aligned cell for cell.
    /// </summary>
    public class MiniGame02_CreateStage : MonoBehaviour
    {
        //Blockの親GridLayoutGroup
        [SerializeField]
        [Header("Blockの親GridLayoutGroup")]
        GridLayoutGroup  _GridLayoutGroup = default;

        //Blockの親オブジェクトのベース
        [SerializeField]
        [Header("Blockの親オブジェクトのベース")]
        BlockParent _BlockParentBase = default;

        //BlockManager
        [SerializeField]
        [Header("BlockManager")]
        BlockManager _BlockManager = default;

        //BlockへのRay管理マネージャー
        [SerializeField]
        [Header("BlockへのRay管理マネージャー")]
        BlockRayManager _BlockRayManager = default;

        //1マスブロックの画像リスト
        [SerializeField]
        [Header("1マスブロックの画像リスト")]
        List<Sprite> _SingleBlockSpriteList = default;


        //GridLayoutGroupのブロックの横列数
        private int WidthBlockVal_ = default;

        //GridLayoutGroupのブロックの縦行数
        private int  HeightBlockVal_ = default;

        //GridLayoutGroupのブロックのサイズ：横,縦
        private Vector2 BlockSize_ = Vector2.zero;

        //選択した1マス画像id取得
        private int  NowSelectSingleBlockSpriteId_ = default;


        #region 実装
        /// <summary>
        /// Column count, row count and cell size are filled only when CreateStage reads them from
        /// the grid; before that they are zero.
        /// </summary>
        public int getWidthBlockVal_ { get { return WidthBlockVal_; } }

        public int getHeightBlockVal_ { get { return HeightBlockVal_; } }

        public Vector2 getBlockSize_ { get { return BlockSize_; } }

        #endregion


        /// <summary>
        /// Expects SetBlockTypeList_ in row-major order with one entry per grid cell; with 4
        /// columns, entry 6 is row 1, column 2. Cells, blocks and the goal point are all appended
        /// to BlockManager's lists, so the indexing below assumes those lists start empty.
        /// </summary>
        public void CreateStage(List<BlockBase.eBLOCK_TYPE> SetBlockTypeList_)
        {
            //BlockParentの作成
            for(int i = 0; i < SetBlockTypeList_.Count; i++)
			{
                //BlockParentの作成
                _BlockManager.getAllBlockArrangement_.Add(Instantiate(_BlockParentBase,
                                                                                                          _GridLayoutGroup.gameObject.transform, false));
                //子要素idを設置
                _BlockManager.getAllBlockArrangement_[i].isParentId_ = i;
                //BlockParentの初期化
                _BlockManager.getAllBlockArrangement_[i].Init(_BlockRayManager);
            }


            //GridLayoutGroupデータ取得
            WidthBlockVal_ = _GridLayoutGroup.constraintCount;
            // Rows are the grid's child count, which includes the parents just added, divided by
            // the column count. Integer division drops a partial last row: 10 children over 4
            // columns gives 2 rows, and cells 8 and 9 get no block.
            HeightBlockVal_ = _GridLayoutGroup.gameObject.transform.childCount / WidthBlockVal_;

            // The cell size is cached here so other code can read it through getBlockSize_.
            BlockSize_.x = _GridLayoutGroup.cellSize.x;
            BlockSize_.y = _GridLayoutGroup.cellSize.y;


            //ブロックの作成
            for(int j = 0; j < HeightBlockVal_; j++)
            {
                // Every cell first gets a placeholder BlockBase so getCreateBlockList_ stays
                // index-aligned with the cells. A cell already claimed by an earlier multi-cell
                // block keeps that placeholder, because SetStageBlock wrote the block's type into
                // it and the NONE check skips it.
                for(int k = 0; k < WidthBlockVal_; k++)
                {
                    //ブロックを作成する領域を確保
                    _BlockManager.getCreateBlockList_.Add(new BlockBase());

                    //ブロックの子配列に情報がなければ
                    if (_BlockManager.getAllBlockArrangement_[j * WidthBlockVal_ + k].getChildBlockType_ == BlockBase.eBLOCK_TYPE.NONE)
                    {
                        //ブロック作成
                        var BlockType = SetBlockTypeList_[j * WidthBlockVal_ + k];

                        // The cell index is passed so BlockManager can place the new block; the
                        // block's type is read from the same index of the input list.
                        var CreateBlock = _BlockManager.CreateBlock(BlockType,
                                                                                                           j * WidthBlockVal_ + k);

                        //ブロックを動的確保した領域に格納
                        _BlockManager.getCreateBlockList_[j * WidthBlockVal_ + k] = CreateBlock;

                        //ブロックが占めるマスのIDなどをセット
                        SetStageBlock(j * WidthBlockVal_ + k,
                                                 BlockType,
                                                 CreateBlock);
                    }
                }
            }
            
            //ゴールポイントを作成する
            _BlockManager.getGoalPoint_.SetChildBlockInfo(BlockBase.eBLOCK_TYPE.NONE, null, true);
            // Appending after all grid cells leaves cell indices 0 to count-1 unchanged; the goal
            // point takes the next index in the list. Unlike grid cells, it is recorded with no
            // block and with true as the last flag.
            _BlockManager.getGoalPoint_.Init(_BlockRayManager);
            //ゴールポイントも親ブロックと同じリストに格納する
            _BlockManager.getAllBlockArrangement_.Add(_BlockManager.getGoalPoint_);
        }



        //ブロックが占めるマスを親ブロックに格納
        private void SetStageBlock(int SetPositionId_,
                                               BlockBase.eBLOCK_TYPE SetBlockType_,
                                               BlockBase SetBlockBase_)
        {
            //親オブジェクトは1マス分占領するのは確定なので自分が格納してあるブロックのidを格納
            List<int> NextBlockRange_ = new List<int>();
            // The origin cell is always the first entry, so Init receives the covered cells in the
            // order origin, below, right, below-right, for the shapes that have them.
            NextBlockRange_.Add(SetPositionId_);


            // Each case writes the same block reference into every covered cell, which is what
            // lets CreateStage's NONE check skip those cells later.
            switch(SetBlockType_)
            {
                //何もなければ何もせず
                case BlockBase.eBLOCK_TYPE.NONE:
                    // An empty cell still stores the block made for it, but the early return skips
                    // Init, so that block never receives a cell range.
                    _BlockManager.getAllBlockArrangement_[SetPositionId_].SetChildBlockInfo(SetBlockType_,
                                                                                                                                                             SetBlockBase_,
                                                                                                                                                             false);
                    return;


                //プレイヤー、一マスはすべて1マス占領
                case BlockBase.eBLOCK_TYPE.PLAYR:
                case BlockBase.eBLOCK_TYPE.SINGLE:
                case BlockBase.eBLOCK_TYPE.OBSTACLE:
                    // Player, single and obstacle blocks cover only their origin cell, so the
                    // range list keeps its single entry.
                    _BlockManager.getAllBlockArrangement_[SetPositionId_].SetChildBlockInfo(SetBlockType_,
                                                                                                                                                             SetBlockBase_,
                                                                                                                                                             false);
                    break;



                //2マスブロック
                case BlockBase.eBLOCK_TYPE.HEIGHT:

                    //下に移動
                    int HeightBelowPosition = _BlockManager.GetNextMovePoint(SetPositionId_, BlockManager.eMOVE_DIR.DOWN);

                    //移動場所がそもそもステージ外であれば中止
                    if (HeightBelowPosition == -1)
                    {
                        // When GetNextMovePoint returns -1 the cell below is off the stage.
                        // Nothing is recorded for this block: the origin cell stays unmarked and
                        // Init is skipped.
                        return;
                    }

                    _BlockManager.getAllBlockArrangement_[SetPositionId_].SetChildBlockInfo(SetBlockType_,
                                                                                                                                                             SetBlockBase_,
                                                                                                                                                             false);

                    // In the row-major layout the cell below index i is i + width, e.g. cells 5
                    // and 9 with 4 columns; both cells point to the same block.
                    _BlockManager.getAllBlockArrangement_[HeightBelowPosition].SetChildBlockInfo(SetBlockType_,
                                                                                                                                                                    SetBlockBase_,
                                                                                                                                                                    false);
                    //移動不可能情報を格納
                    NextBlockRange_.Add(HeightBelowPosition);

                    break;


                case BlockBase.eBLOCK_TYPE.WIDTH:

                    //横に移動
                    int WidthRightPosition = _BlockManager.GetNextMovePoint(SetPositionId_, BlockManager.eMOVE_DIR.RIGHT);

                    //移動場所がそもそもステージ外であれば中止
                    if (WidthRightPosition == -1)
                    {
                        // Same rule as the vertical case: when the right neighbour is off the
                        // stage, no cell is marked and Init is skipped.
                        return;
                    }

                    _BlockManager.getAllBlockArrangement_[SetPositionId_].SetChildBlockInfo(SetBlockType_,
                                                                                                                                       SetBlockBase_,
                                                                                                                                        false);

                    // The right neighbour in row-major order is i + 1, e.g. cells 5 and 6.
                    _BlockManager.getAllBlockArrangement_[WidthRightPosition].SetChildBlockInfo(SetBlockType_,
                                                                                                                                       SetBlockBase_,
                                                                                                                                        false);
                    //移動不可能情報を格納
                    NextBlockRange_.Add(WidthRightPosition);

                    break;


                //4マスブロック
                case BlockBase.eBLOCK_TYPE.FOUR:

                    //下に移動
                    int FourBelowPosition = _BlockManager.GetNextMovePoint(SetPositionId_, BlockManager.eMOVE_DIR.DOWN);
                    //横に移動
                    int FourRightPosition = _BlockManager.GetNextMovePoint(SetPositionId_, BlockManager.eMOVE_DIR.RIGHT);
                    //さらに右下に移動
                    int FourBelowRightPosition = _BlockManager.GetNextMovePoint(FourBelowPosition, BlockManager.eMOVE_DIR.RIGHT);

                    //移動場所がそもそもステージ外であれば中止
                    if (FourRightPosition == -1
                        || FourBelowPosition == -1
                        || FourBelowRightPosition == -1)
                    {
                        // All three extra cells must be on the stage; if any of them is -1, the
                        // whole 2x2 block is dropped before any cell is marked.
                        return;
                    }

                    //４マス分格納
                    _BlockManager.getAllBlockArrangement_[SetPositionId_].SetChildBlockInfo(SetBlockType_,
                                                                                                                                                             SetBlockBase_,
                                                                                                                                                             false);
                    _BlockManager.getAllBlockArrangement_[FourBelowPosition].SetChildBlockInfo(SetBlockType_,
                                                                                                                                                                                 SetBlockBase_,
                                                                                                                                                                                false);
                    _BlockManager.getAllBlockArrangement_[FourRightPosition].SetChildBlockInfo(SetBlockType_,
                                                                                                                                                                                 SetBlockBase_,
                                                                                                                                                                                false);
                    // Example with 4 columns and origin 5: cells 5, 9, 6 and 10 all point to this
                    // block.
                    _BlockManager.getAllBlockArrangement_[FourBelowRightPosition].SetChildBlockInfo(SetBlockType_,
                                                                                                                                                                                 SetBlockBase_,
                                                                                                                                                                                 false);


                    //ほかの4マスに移動できない情報を格納
                    NextBlockRange_.Add(FourBelowPosition);
                    NextBlockRange_.Add(FourRightPosition);
                    NextBlockRange_.Add(FourBelowRightPosition);

                    break;
            }

            //Blockの初期化。占めるマスの位置を格納
            SetBlockBase_.Init(SetPositionId_,
                                                NextBlockRange_, 
                                                this,_BlockManager);
        }


        //1マスブロックの選んだ画像を返す関数
        public Sprite GetSingleBlockSprite()
        {
            // Hands out the images round-robin: with 3 sprites, successive calls return indices 0,
            // 1, 2, 0. The index is shared by every caller of this instance.
            Sprite SetSprite = _SingleBlockSpriteList[NowSelectSingleBlockSpriteId_];


            //画像Id更新
            NowSelectSingleBlockSpriteId_++;


            //画像idが最大値を超えたら0に
            if (NowSelectSingleBlockSpriteId_ >= _SingleBlockSpriteList.Count)
            {
                // Wraps back to the first image once the index reaches the list count.
                NowSelectSingleBlockSpriteId_ = 0;
            }

            return SetSprite;
        }
    }
}
