/*
 * Plays MiniGame05 through a HostSession by swiping across touch targets. Play closes a title
 * window, clicks Start and a stage button, and waits for MAINGAME. TargetsUp waits for a round's
 * targets to stand, and Swipe draws one stroke through both lanes. Miss waits out a round
 * untouched, and CloseRankIn closes the result windows and returns to stage select. The tests
 * check the cut score, HP, win or lose and ranking lists 1 and 2.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Host;
using MiniGame05;
using UnityEngine;
using Xunit;
using State = MiniGame05.MiniGame05_TouchObject.eTouchObjectState;

namespace Game.Tests
{
    /// <summary>
    /// MiniGame05, vegetable slicing, played from the title by swiping across the touch targets (src/Data/MiniGame05:
    /// stage 1 clears after 2 cuts, stage 2 after 3, the endless stage levels up every 2 cuts; 3 HP).
    /// </summary>
    [Collection("Engine")]
    public class MiniGame05Tests
    {
        readonly HostSession s = new HostSession(5, Dirs.Temp());

        /// <summary>
        /// Null when no manager exists or the current content is not this stage; read through the
        /// contents manager rather than a scene search.
        /// </summary>
        static MiniGame05_GameStage Stage { get { return ContentsManager._Instance._currentManager?.GetCurrentContent as MiniGame05_GameStage; } }
        static MiniGame05_GameMain Main { get { return Object.FindObjectOfType<MiniGame05_GameMain>(); } }
        static MiniGame05_CharacterPlayer Player { get { return Object.FindObjectOfType<MiniGame05_CharacterPlayer>(); } }
        /// <summary>
        /// A new list on every call, so the tests always see the targets now present.
        /// </summary>
        static List<MiniGame05_TouchObject> Targets { get { return Object.FindObjectsOfType<MiniGame05_TouchObject>().ToList(); } }
        /// <summary>
        /// Scores of ranking list `id` in stored order; list 1 is stage 2 and list 2 is endless.
        /// </summary>
        static List<float> Ranking(int id) { return GameManager._Instance.GetUserDataManager.IsUserData._ScoreDataList[id].Select(d => d._Score).ToList(); }

        /// <summary>Title, Start, a stage button; returns once the play phase runs.</summary>
        MiniGame05_GameStage Play(string stageButton)
        {
            s.Wait(2f);
            // The result of this click is not asserted, unlike Start and the stage button.
            s.Click("CloseButton");
            s.Wait(1f);
            Assert.True(s.Click("Start"));
            s.Wait(2f);
            Assert.True(s.Click(stageButton));
            Assert.True(s.WaitUntil(() => Stage != null && Stage.getMainGameStatus_ == MainGameContents.eMAINGAME_STATUS.MAINGAME, 30f));
            return Stage;
        }

        /// <summary>Waits for the thrown vegetable's targets to stand in their lanes.</summary>
        void TargetsUp()
        {
            // Count > 0 is needed because All is true on an empty list.
            Assert.True(s.WaitUntil(() => Targets.Count > 0 && Targets.All(t => t.getTouchObjectState_ == State.WAIT), 10f));
        }

        /// <summary>A finger drawn right along the upper lane (y 1100), then left along the lower one (y 800).</summary>
        void Swipe()
        {
            // Moves right in 75-pixel steps from x 240 to 840, eight moves, drops to the lower
            // lane, then moves left back to 240.
            s.Touch(240, 1100);
            for (int x = 315; x <= 840; x += 75) s.Move(x, 1100);
            s.Move(840, 950);
            for (int x = 840; x >= 240; x -= 75) s.Move(x, 800);
            s.Release();
        }

        /// <summary>Lets a round's targets stand untouched until time is up and they play their miss.</summary>
        void Miss()
        {
            TargetsUp();
            // Passes once any target enters MISS.
            Assert.True(s.WaitUntil(() => Targets.Any(t => t.getTouchObjectState_ == State.MISS), 10f));
        }

        /// <summary>The rank-in window, then the ranking window, closed; back to the stage select.</summary>
        void CloseRankIn()
        {
            // Two CloseButton clicks: the first closes the rank-in window and the second the
            // ranking window it leaves.
            Assert.True(s.WaitUntil(() => HostSession.Find("Window_RankIn(Clone)") != null, 15f));
            s.Wait(1f);
            Assert.True(s.Click("CloseButton"));
            s.Wait(1f);
            Assert.True(s.Click("CloseButton"));
            Steps.BackToStageSelect(s);
        }

        [Fact]
        public void NormalStage_EveryVegetableCut_WinsAndRanksTheTime()
        {
            var stage = Play("NORMAL_Stage2");
            var thrown = new List<MiniGame05_VegetableBase.eVegetableType>();
            // Stage 2 clears after the third cut.
            for (int cut = 1; cut <= 3; cut++)
            {
                TargetsUp();
                // Single also asserts that only one vegetable is out at a time.
                thrown.Add(Object.FindObjectsOfType<MiniGame05_VegetableBase>().Single().getVegetableType_);
                Swipe();
                // The cut score must equal the loop's count, one per swipe.
                Assert.True(s.WaitUntil(() => Main.getCutScore_ == cut, 5f));
                Assert.Equal(3, Player.getPlayerHp_);
            }
            // A vegetable is never thrown twice in a row.
            Assert.All(thrown.Skip(1).Zip(thrown, (b, a) => (a, b)), p => Assert.NotEqual(p.a, p.b));
            CloseRankIn();
            Assert.Equal(CommonDefine.eWIN_LOSE.WIN, stage.isWinLose_);
            // Read after the windows close; it must be the first entry, ahead of the seeded 60 to
            // 90, and it pushes the seeded 100 out of the five.
            float time = GameManager._Instance.getTimeManager_.getTimeDifference_;
            Assert.True(time > 0f);
            Assert.Equal(new List<float> { time, 60, 70, 80, 90 }, Ranking(1));
        }

        [Fact]
        public void NormalStage_MissedTargets_ShakeTheVegetableAndCostHp_UntilLost()
        {
            var stage = Play("NORMAL_Stage2");
            Miss();
            // Throw is the child that carries the vegetable's iTween motion after a miss.
            var thrown = Object.FindObjectsOfType<MiniGame05_VegetableBase>().Single().transform.Find("Throw");
            Assert.NotNull(thrown.GetComponent<iTween>());
            float y = thrown.position.y;
            s.Wait(0.6f);
            // After 0.6 s it has dropped below where it stood.
            Assert.True(thrown.position.y < y);
            Assert.True(s.WaitUntil(() => !thrown.gameObject.activeInHierarchy, 2f));
            // Both the player and the HP gauge show 2 of 3 after one miss.
            Assert.Equal(2, Player.getPlayerHp_);
            Assert.Equal(2, Object.FindObjectOfType<HpGauge>().getNowHp_);
            // Two more misses take the last HP.
            Miss();
            Miss();
            Assert.True(s.WaitUntil(() => stage.isWinLose_ != CommonDefine.eWIN_LOSE.NONE, 2f));   // in the round that took the last HP
            Assert.Equal(CommonDefine.eWIN_LOSE.LOSE, stage.isWinLose_);
            // No cut was made, so the cut score is still 0.
            Assert.Equal(0, Main.getCutScore_);
            Steps.BackToStageSelect(s);
            // A lost stage leaves the seeded list unchanged.
            Assert.Equal(new List<float> { 60, 70, 80, 90, 100 }, Ranking(1));
        }

        [Fact]
        public void EndlessStage_LevelRisesEveryTwoCuts_HpZeroRanksTheCutCount()
        {
            var stage = Play("ENDRESS_Stage1");
            // The endless stage starts at level 2.
            Assert.Equal(2, stage.getStageLevel_);
            for (int cut = 1; cut <= 3; cut++)
            {
                TargetsUp();
                // Cuts 1 and 2 come at level 2 with three targets; after two cuts the level rises
                // to 3, so cut 3 has six.
                Assert.Equal(cut < 3 ? 3 : 6, Targets.Count);   // level 2 has one lane, level 3 two
                Swipe();
                Assert.True(s.WaitUntil(() => Main.getCutScore_ == cut, 5f));
                // The header's knockout counter follows the cut score.
                Assert.Equal(cut, CommonCanvas._Instance.GetSubHeader_.getHeaderKnockoutCount.getScoreCount_);
            }
            Assert.Equal(3, stage.getStageLevel_);
            Miss();
            Miss();
            // Three misses empty the 3 HP and end the endless run, which counts as a win.
            Miss();
            CloseRankIn();
            Assert.Equal(CommonDefine.eWIN_LOSE.WIN, stage.isWinLose_);
            // The cut count, 3, is placed among the seeded endless scores, highest first.
            Assert.Equal(new List<float> { 5, 4, 3, 3, 2 }, Ranking(2));
        }

        [Fact]
        public void Stage0_TheHandTouchesTheExplanationTargetsBeforeTheCountdown()
        {
            s.Wait(2f);
            s.Click("CloseButton");
            s.Wait(1f);
            s.Click("Start");
            s.Wait(2f);
            Assert.True(s.Click("NORMAL_Stage1"));
            Assert.True(s.WaitUntil(() => HostSession.Find("ExplanationHand") != null, 10f));
            var hand = HostSession.Find("ExplanationHand");
            var shown = hand.GetComponentsInChildren<MiniGame05_TouchObject>().ToList();
            // The explanation hand carries three targets of its own.
            Assert.Equal(3, shown.Count);
            Assert.True(s.WaitUntil(() => shown.All(t => t.getTouchObjectState_ == State.END), 10f));
            // All three reach END while the stage is still in GAMESTART, before the countdown.
            Assert.Equal(MainGameContents.eMAINGAME_STATUS.GAMESTART, Stage.getMainGameStatus_);
            Assert.True(s.WaitUntil(() => !hand.activeInHierarchy, 5f));
            Assert.True(s.WaitUntil(() => Stage.getMainGameStatus_ == MainGameContents.eMAINGAME_STATUS.MAINGAME, 5f));
        }

        [Fact]
        public void ATapOrAHalfSwipe_IsAMiss()
        {
            Play("NORMAL_Stage2");
            TargetsUp();
            // A tap alone changes no target.
            s.Tap(315, 1100);
            s.Wait(0.1f);
            Assert.All(Targets, t => Assert.Equal(State.WAIT, t.getTouchObjectState_));
            s.Touch(240, 1100);
            // Two moves along the upper lane, up to x 540, go only partway across.
            s.Move(315, 1100);
            s.Move(540, 1100);
            s.Release();
            // Counted right after the release: exactly two targets left WAIT.
            Assert.Equal(2, Targets.Count(t => t.getTouchObjectState_ != State.WAIT));
            Assert.True(s.WaitUntil(() => Targets.Any(t => t.getTouchObjectState_ == State.MISS), 5f));
            // The unfinished swipe still costs one HP when the round misses.
            Assert.True(s.WaitUntil(() => Player.getPlayerHp_ == 2, 2f));
            Assert.Equal(0, Main.getCutScore_);
        }
    }
}
