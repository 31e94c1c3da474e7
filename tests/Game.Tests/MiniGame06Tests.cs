/*
 * Plays MiniGame06 through a HostSession with taps on screen halves and on the player. Play clicks
 * through Start and a stage button and waits for MAINGAME. Dodge checks the obstacles ahead every
 * 0.1 s and changes lane or jumps. Played looks only at sounds recorded after this instance was
 * built. The tests cover a normal win and loss, endless catches and levels, lane limits, jumps
 * against waves and obstacles, and the layout of wave rows.
 */
using System.Linq;
using Common;
using Host;
using MiniGame06;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// MiniGame06, catch the ninja, played from the title (src/Data/MiniGame06). The screen: the left half moves the
    /// player one lane left (x +2.5), the right half one lane right; a tap on the player (at 540 - 120 x, 960) jumps.
    /// </summary>
    [Collection("Engine")]
    public class MiniGame06Tests
    {
        readonly HostSession s = new HostSession(6, Dirs.Temp());
        /// <summary>
        /// The audio log is not cleared in this class, so its length at construction marks where
        /// this test's sounds begin.
        /// </summary>
        readonly int soundsBefore = AudioSource.Played.Count;

        /// <summary>
        /// Null when no manager exists or the current content is not this stage.
        /// </summary>
        static Minigame06_GameStage Stage { get { return ContentsManager._Instance._currentManager?.GetCurrentContent as Minigame06_GameStage; } }
        static PlayerControl Player { get { return Object.FindObjectOfType<PlayerControl>(); } }
        static int Hp { get { return Object.FindObjectOfType<HpGauge>().getNowHp_; } }
        static UserData Save { get { return GameManager._Instance.GetUserDataManager.IsUserData; } }

        /// <summary>Title, Start, a stage button; returns once the countdown is over and the chase runs.</summary>
        Minigame06_GameStage Play(string stageButton)
        {
            s.Wait(2f);
            s.Click("CloseButton");
            s.Wait(2f);
            Assert.True(s.Click("Start"));
            s.Wait(3f);
            Assert.True(s.Click(stageButton));
            Assert.True(s.WaitUntil(() => Stage != null && Stage.getMainGameStatus_ == MainGameContents.eMAINGAME_STATUS.MAINGAME, 20f));
            return Stage;
        }

        void TapLeft() { s.Tap(200, 400); }
        void TapRight() { s.Tap(880, 400); }
        /// <summary>
        /// Maps the player's lane to a screen x: x = 2.5 taps at 240 and x = -2.5 at 840.
        /// </summary>
        void TapPlayer() { s.Tap(540 - 120 * Player.transform.position.x, 960); }

        /// <summary>
        /// Plays as someone watching the lanes ahead: out of a lane with an obstacle coming, over a wave in the lane,
        /// until done.
        /// </summary>
        void Dodge(System.Func<bool> done, float seconds)
        {
            // t grows by each step's 0.1 s wait only, so time spent on taps is not counted against
            // `seconds`.
            for (float t = 0f; t < seconds && !done(); t += 0.1f)
            {
                var p = Player.transform.position;
                // Obstacles whose z is below the player's are treated as ahead; the rest are
                // ignored.
                var ahead = Object.FindObjectsOfType<ObstacleBase>().Where(b => p.z - b.transform.position.z > 0f).ToList();
                // True when an object with this tag is within 1 unit of lane x and less than
                // `within` ahead.
                bool Coming(float x, string tag, float within) => ahead.Any(b => b.CompareTag(tag) && Mathf.Abs(b.transform.position.x - x) < 1f && p.z - b.transform.position.z < within);
                // An obstacle within 7 units in the current lane calls for a lane change.
                if (Coming(p.x, "Obstacle", 7f))
                {
                    // Tries x + 2.5 first, then x - 2.5. A lane must lie within |x| < 3 and be
                    // free of obstacles for 9 units. From x 0 with 2.5 blocked, -2.5 is taken with
                    // TapRight; from 2.5 only 0 qualifies.
                    foreach (float lane in new[] { p.x + 2.5f, p.x - 2.5f })
                        if (Mathf.Abs(lane) < 3f && !Coming(lane, "Obstacle", 9f)) { if (lane > p.x) TapLeft(); else TapRight(); break; }
                }
                else if (Coming(p.x, "Wave", 3f)) TapPlayer();
                s.Wait(0.1f);
            }
        }

        /// <summary>
        /// Sounds without a clip are skipped before the name comparison.
        /// </summary>
        bool Played(string se) { return AudioSource.Played.Skip(soundsBefore).Any(p => p.Clip != null && p.Clip.name == se); }

        [Fact]
        public void NormalStage_NinjaCaughtWhileDodging_WinsAndRanksTheTime()
        {
            var stage = Play("NORMAL_Stage1");
            // Dodges for up to 30 steps of 0.1 s, stopping as soon as the stage has a result.
            Dodge(() => stage.isWinLose_ != CommonDefine.eWIN_LOSE.NONE, 30f);
            Assert.Equal(CommonDefine.eWIN_LOSE.WIN, stage.isWinLose_);
            Assert.True(Hp > 0);
            Steps.EnterRecord(s, "NINJA");
            Assert.True(Played("dodon"));
            // Ranking 0 (stage 1) is lowest time first; the seeded times are 60 s and more.
            Assert.InRange(Save._ScoreDataList[0][0]._Score, 9.5f, 30f);
            Assert.Equal("NINJA", Save._ScoreDataList[0][0]._PlayerName);
        }

        [Fact]
        public void NormalStage_HitsUntilHpIsGone_Loses()
        {
            var stage = Play("NORMAL_Stage1");
            // The first hit must come within 10 s and must not end the stage.
            Assert.True(s.WaitUntil(() => Hp < 3, 10f));
            Assert.Equal(CommonDefine.eWIN_LOSE.NONE, stage.isWinLose_);
            Assert.True(s.WaitUntil(() => Hp == 0, 20f));
            Steps.BackToStageSelect(s);
            Assert.Equal(CommonDefine.eWIN_LOSE.LOSE, stage.isWinLose_);
            Assert.True(Played("beben"));
            // The seeded best of 60 s still heads list 0, so nothing was recorded.
            Assert.Equal(60f, Save._ScoreDataList[0][0]._Score);
        }

        [Fact]
        public void EndlessStage_EachCatchCountsAndDropsANinja_HpZeroRanksTheCount()
        {
            var stage = Play("ENDRESS_Stage1");
            // Kept so the next ninja can be told apart from this one.
            var first = Object.FindObjectOfType<NinjaControl>();
            Dodge(() => CommonCanvas._Instance.GetSubHeader_.getHeaderKnockoutCount.getScoreCount_ == 1, 30f);
            Assert.Equal(1, CommonCanvas._Instance.GetSubHeader_.getHeaderKnockoutCount.getScoreCount_);
            // The next ninja falls in and lands; the chase goes on at the next level without a countdown.
            Assert.True(s.WaitUntil(() => Object.FindObjectOfType<NinjaControl>() != first && Object.FindObjectOfType<NinjaControl>().transform.position.y > 1f, 3f));
            Assert.True(s.WaitUntil(() => Object.FindObjectOfType<NinjaControl>()._SeqIndex == (int)NinjaControl.NinjaSequence.NINSEQ_FIELD_MOVE, 5f));
            Assert.Equal(1, stage.getStageLevel_);
            // The field moves at 1.2 at level 1.
            Assert.Equal(1.2f, Object.FindObjectOfType<MiniGame06_GameControl>().getStageLevel_.FieldSpeed_);
            // With no more dodging, hits empty the HP.
            Assert.True(s.WaitUntil(() => Hp == 0, 40f));
            Steps.EnterRecord(s, "NINJA");
            Assert.Equal(CommonDefine.eWIN_LOSE.WIN, stage.isWinLose_);
            // The single catch is ranked as a score of 1.
            Assert.Contains(Save._ScoreDataList[2], d => d._Score == 1f && d._PlayerName == "NINJA");
        }

        [Fact]
        public void Lanes_TapsBeforeTheStartAreIgnored_ThenOneLaneATimeWithinThree()
        {
            // Same clicks as Play, without waiting for MAINGAME, so the tap below lands before the
            // start.
            s.Wait(2f); s.Click("CloseButton"); s.Wait(2f); s.Click("Start"); s.Wait(3f); s.Click("NORMAL_Stage1");
            Assert.True(s.WaitUntil(() => Stage != null && Player != null, 20f));
            TapLeft();
            Assert.True(s.WaitUntil(() => Stage.getMainGameStatus_ == MainGameContents.eMAINGAME_STATUS.MAINGAME, 10f));
            s.Wait(0.5f);
            // The tap made before the start has not moved the player.
            Assert.Equal(0f, Player.transform.position.x);
            TapLeft(); s.Wait(0.5f);
            Assert.Equal(2.5f, Player.transform.position.x);
            TapLeft(); s.Wait(0.5f);
            // A third lane to the left does not exist, so x stays at 2.5.
            Assert.Equal(2.5f, Player.transform.position.x);
            TapRight(); s.Wait(0.5f); TapRight(); s.Wait(0.5f);
            // Two right taps go from 2.5 through 0 to -2.5.
            Assert.Equal(-2.5f, Player.transform.position.x);
        }

        [Fact]
        public void Hits_AJumpClearsAWaveButNotAnObstacle_AndAHitKnocksBackAndPausesTheNinja()
        {
            Play("NORMAL_Stage1");
            // The seeded first rows: a wave over all three lanes, then obstacles in the left and centre lanes.
            float z = Player.transform.position.z;
            // The player's z is read once here. A match must have the tag, sit in the centre lane
            // (x exactly 0) and lie between 0 and 3 units ahead.
            System.Func<string, bool> near = tag => Object.FindObjectsOfType<ObstacleBase>().Any(b => b.CompareTag(tag) && b.transform.position.x == 0f && z - b.transform.position.z is > 0f and < 3f);
            Assert.True(s.WaitUntil(() => near("Wave"), 10f));
            TapPlayer();
            s.Wait(1f);
            // Jumping over the wave keeps all 3 HP.
            Assert.Equal(3, Hp);
            Assert.True(s.WaitUntil(() => near("Obstacle"), 10f));
            TapPlayer();
            s.Wait(0.5f);
            // The same jump does not clear an obstacle, and one HP is lost.
            Assert.Equal(2, Hp);
            var ninja = Object.FindObjectOfType<NinjaControl>().transform.position.z;
            // The hit has knocked the player back past z 2.
            Assert.True(Player.transform.position.z > 2f);
            s.Wait(0.5f);
            // Half a second later the ninja has not moved along z.
            Assert.Equal(ninja, Object.FindObjectOfType<NinjaControl>().transform.position.z);
        }

        [Fact]
        public void WaveRows_EachLaneAtMostOnceInARow()
        {
            Play("ENDRESS_Stage1");
            // True when two waves share a parent row and a local x, which means a lane appears
            // twice in the same row.
            System.Func<bool> twice = () => Object.FindObjectsOfType<ObstacleBase>().Where(b => b.CompareTag("Wave"))
                .GroupBy(b => (b.transform.parent, b.transform.localPosition.x)).Any(g => g.Count() > 1);
            // Dodge stops early if such a row ever appears, and the assert below then fails.
            Dodge(twice, 40f);
            Assert.False(twice());
        }
    }
}
