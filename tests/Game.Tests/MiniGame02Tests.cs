using System.Linq;
using Common;
using Host;
using MiniGame02;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>MiniGame02, the sliding-block puzzle, played from the title by touching the grid (src/Data/MiniGame02).</summary>
    [Collection("Engine")]
    public class MiniGame02Tests
    {
        readonly HostSession s = new HostSession(2, Dirs.Temp());
        readonly int soundsBefore = AudioSource.Played.Count;

        static Minigame02_GameStage Stage { get { return ContentsManager._Instance._currentManager?.GetCurrentContent as Minigame02_GameStage; } }
        static BlockBase.eBLOCK_TYPE CellType(int id) { return Object.FindObjectOfType<BlockManager>().getAllBlockArrangement_[id].getChildBlockType_; }
        static int MovesLeft { get { return CommonCanvas._Instance.GetSubHeader_.getHeaderKnockoutCount.getScoreCount_; } }

        /// <summary>Title, Start, a stage button; returns once the play phase runs.</summary>
        Minigame02_GameStage Play(string stageButton)
        {
            s.Wait(2f);
            Assert.True(s.Click("Start"));
            s.Wait(2f);
            Assert.True(s.Click(stageButton));
            Assert.True(s.WaitUntil(() => Stage != null && Stage.getMainGameStatus_ == MainGameContents.eMAINGAME_STATUS.MAINGAME, 20f));
            return Stage;
        }

        /// <summary>A finger put on cell id (5 columns, 4 rows; id 20 is the goal right of cell 19) and slid across the others.</summary>
        void Drag(params int[] cells)
        {
            s.Touch(140 + 160 * (cells[0] % 5), 1200 - 160 * (cells[0] / 5));
            foreach (int id in cells.Skip(1))
            {
                s.Move(id == 20 ? 940 : 140 + 160 * (id % 5), id == 20 ? 720 : 1200 - 160 * (id / 5));
                s.Wait(0.2f);
            }
            s.Release();
            s.Wait(0.1f);
        }

        bool Played(string se) { return AudioSource.Played.Skip(soundsBefore).Any(p => p.Clip != null && p.Clip.name == se); }

        [Fact]
        public void NormalStage_PlayerDraggedOutAtBottomRight_Wins()
        {
            var stage = Play("NORMAL_Stage1");
            Drag(15, 16, 17);     // player along the bottom row
            Drag(8, 3);           // the single block up, out of the tall block's way
            Drag(13, 8);          // the tall block (13/18) up
            Drag(17, 18, 19, 20); // player out by the bottom-right cell
            Assert.Equal(CommonDefine.eWIN_LOSE.WIN, stage.isWinLose_);
            Assert.True(GameManager._Instance.getTimeManager_.getTimeDifference_ > 10f);
            Steps.BackToStageSelect(s);
            Assert.True(Played("dodon"));
        }

        [Fact]
        public void NormalStage_TimeRunsOut_Loses()
        {
            var stage = Play("NORMAL_Stage1");
            Assert.True(GameManager._Instance.getTimeManager_.getTimeDifference_ > 19f);
            Drag(15, 16);
            Steps.BackToStageSelect(s);
            Assert.Equal(CommonDefine.eWIN_LOSE.LOSE, stage.isWinLose_);
            Assert.True(Played("beben"));
        }

        [Fact]
        public void MoveLimitStage_CountsMovesDown_AndAllUsedWithoutGoalLoses()
        {
            var stage = Play("BLOCK_MOVE_LIMIT_Stage1");
            Assert.Equal(6, MovesLeft);
            Drag(16, 17, 16);
            Assert.Equal(4, MovesLeft);
            Drag(16, 17, 16, 17);
            Assert.Equal(1, MovesLeft);
            Assert.Equal(MainGameContents.eMAINGAME_STATUS.MAINGAME, stage.getMainGameStatus_);
            Drag(17, 16);
            Assert.Equal(0, MovesLeft);
            Assert.Equal(CommonDefine.eWIN_LOSE.LOSE, stage.isWinLose_);
            Steps.BackToStageSelect(s);
        }

        [Fact]
        public void MoveLimitStage_GoalOnTheLastAllowedMove_Wins()
        {
            var stage = Play("BLOCK_MOVE_LIMIT_Stage1");
            Drag(13, 8);
            Drag(18, 13);
            Drag(16, 17, 18, 19, 20);
            Assert.Equal(0, MovesLeft);
            Assert.Equal(CommonDefine.eWIN_LOSE.WIN, stage.isWinLose_);
            Steps.BackToStageSelect(s);
        }

        [Fact]
        public void RefusedDrags_LeaveTheGridAsItWas()
        {
            var stage = Play("NORMAL_Stage1");
            Drag(7, 6);           // an obstacle cannot be picked up
            Assert.Equal(BlockBase.eBLOCK_TYPE.OBSTACLE, CellType(7));
            Assert.Equal(BlockBase.eBLOCK_TYPE.NONE, CellType(6));
            Drag(11, 16);         // the wide block (10/11) down: cell 15 under it holds the player
            Assert.Equal(BlockBase.eBLOCK_TYPE.WIDTH, CellType(10));
            Assert.Equal(BlockBase.eBLOCK_TYPE.NONE, CellType(16));
            Drag(8, 13);          // onto another block
            Assert.Equal(BlockBase.eBLOCK_TYPE.SINGLE, CellType(8));
            Drag(13, 14);         // the tall block right, to 14/19
            Assert.Equal(BlockBase.eBLOCK_TYPE.HEIGHT, CellType(19));
            Drag(19, 20);         // only the player may enter the goal
            Assert.Equal(BlockBase.eBLOCK_TYPE.HEIGHT, CellType(19));
            Assert.Equal(MainGameContents.eMAINGAME_STATUS.MAINGAME, stage.getMainGameStatus_);
            Assert.Equal(CommonDefine.eWIN_LOSE.NONE, stage.isWinLose_);
        }
    }
}
