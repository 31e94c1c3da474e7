/*
 * Runs the palace run minigame through a HostSession and checks results, sound effects, unlocks,
 * achievements, rankings and pause behaviour. The session is a reassignable field opened by the
 * constructor through Open. A test can therefore open a second session on the same directory to
 * check that saved data survives a restart. Run taps runners and door lanes in rounds. Played
 * looks only at AudioSource.Played entries added after this test instance was built.
 */
using System.IO;
using System.Linq;
using Common;
using Host;
using MiniGame10;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>MiniGame10, the palace run, played from the title by tapping runners and doors (src/Data/MiniGame10).</summary>
    [Collection("Engine")]
    public class MiniGame10Tests
    {
        readonly string dir = Dirs.Temp();
        HostSession s;
        /// <summary>
        /// Field initializers run before the constructor body, so this count is taken before Open
        /// plays anything. Sounds from earlier tests are skipped by Played.
        /// </summary>
        readonly int soundsBefore = AudioSource.Played.Count;

        // Screen points (camera behind the runners): the runners L, C, R and the lane 8 units ahead of each, where doors come.
        static readonly float[] RunnerX = { 241, 540, 839 }, DoorX = { 360, 540, 720 };
        /// <summary>
        /// These are the screen heights for runner taps and door-lane taps.
        /// </summary>
        const float RunnerY = 785, DoorY = 1150;

        public MiniGame10Tests() { s = Open(); }

        HostSession Open()
        {
            var session = new HostSession(10, dir);
            session.Wait(2f);
            // The window is closed only when "SoundWindow" is found and "Window_Sound" is not.
            if (HostSession.Find("Window_Sound") == null && HostSession.Find("SoundWindow") != null) session.Click("CloseButton");
            session.Wait(1f);
            return session;
        }

        static Minigame10_GameStage Stage { get { return ContentsManager._Instance._currentManager?.GetCurrentContent as Minigame10_GameStage; } }
        static bool Playing { get { return Stage != null && Stage.getMainGameStatus_ == MainGameContents.eMAINGAME_STATUS.MAINGAME; } }
        static string Content { get { return HostSession.Content.ToString(); } }
        static UserData Save { get { return GameManager._Instance.GetUserDataManager.IsUserData; } }
        static float Clock { get { return GameManager._Instance.getTimeManager_.getTimeDifference_; } }

        /// <summary>Title, Start, a stage button; returns once the field moves (after the countdown).</summary>
        Minigame10_GameStage Play(string stageButton)
        {
            s.Click("Start");
            s.Wait(2f);
            s.Click(stageButton);
            Assert.True(s.WaitUntil(() => Playing, 20f));
            return Stage;
        }

        /// <summary>Rounds of 0.2 s: a tap on each given runner (it jumps) and one on the next lane's door zone, until play ends.</summary>
        void Run(int rounds, params int[] runners)
        {
            // The loop stops early once play ends. Each round taps the given runners, then one
            // door lane chosen by i % 3, so round 0 taps x 360 and round 4 taps x 540.
            for (int i = 0; i < rounds && Playing; i++)
            {
                foreach (int r in runners) s.Tap(RunnerX[r], RunnerY);
                s.Tap(DoorX[i % 3], DoorY);
            }
        }

        void WaitFor(string content)
        {
            // The wait runs until the named content is current and no content change is in
            // progress. The failure message shows the content it stopped at, and the extra second
            // lets the screen settle.
            Assert.True(s.WaitUntil(() => Content == content && !ContentsManager._Instance.GetIsContentChange, 40f), "content " + Content);
            s.Wait(1f);
        }
        /// <summary>
        /// Entries with a null clip are skipped.
        /// </summary>
        bool Played(string se) { return AudioSource.Played.Skip(soundsBefore).Any(p => p.Clip != null && p.Clip.name == se); }

        [Fact]
        public void NormalStage_DoorsOpenedAndRunnersJumping_ReachTheGoalAndWin()
        {
            var stage = Play("NORMAL_Stage1");
            // All three runners jump and every door lane is tapped, which must reach the goal with
            // a WIN.
            Run(150, 0, 1, 2);
            Assert.Equal(CommonDefine.eWIN_LOSE.WIN, stage.isWinLose_);
            var cutIn = SceneKit.Get<Animator>(CommonCanvas._Instance, "_GameStartEndEfect");
            Assert.True(s.WaitUntil(() => cutIn.GetCurrentAnimatorStateInfo(0).IsName("GameEnd"), 10f));
            WaitFor("StageSelect");
            Assert.True(Played("dodon"));
            // Clearing stage 1 unlocks stage 2 but not stage 3. It also sets achievement 0 to rank
            // 1, which the rankings screen shows as 1/2.
            Assert.True(Save._ClearStageList[0]);
            Assert.Contains("button NORMAL_Stage2\n", s.Show());
            Assert.Contains("button NORMAL_Stage3 (locked)\n", s.Show());
            Assert.Equal(1, Save._AchieveSaveList[0]._AchieveRank);
            s.Click("Return");
            s.Wait(2f);
            s.Click("Rankings");
            s.Wait(3f);
            Assert.Contains("text AchieveText: ステージを2つクリアしよう\ntext ScoreText: 1/2\n", s.Show());
        }

        [Fact]
        public void NormalStage_NoTaps_AllRunnersHit_LosesAndClearsNothing()
        {
            var stage = Play("NORMAL_Stage1");
            Assert.True(s.WaitUntil(() => !Playing, 30f));
            // Without taps, every runner must have its hit flag set by the end.
            Assert.Empty(Object.FindObjectsOfType<PlayerControl>().Where(p => !p.getHitFlag_));
            WaitFor("StageSelect");
            Assert.Equal(CommonDefine.eWIN_LOSE.LOSE, stage.isWinLose_);
            Assert.True(Played("beben"));
            Assert.False(Played("dodon"));
            // Nothing is cleared and stage 2 stays locked.
            Assert.Empty(Save._ClearStageList);
            Assert.Contains("button NORMAL_Stage2 (locked)\n", s.Show());
        }

        [Fact]
        public void EndlessStage_ScoreRanksIn_NameTyped_RankingShownAndKeptAfterRestart()
        {
            Play("ENDRESS_Stage1");
            Run(150, 0, 1, 2);
            var control = Object.FindObjectOfType<MiniGame10_GameControl>();
            // The endless run must reach level 2 or more and a score above 10, which opens the
            // rank-in window.
            Assert.True(Stage.getStageLevel_ >= 2);
            Assert.True(s.WaitUntil(() => HostSession.Find("Window_RankIn(Clone)") != null, 40f));
            s.Wait(2f);
            int score = control.getScore_;
            Assert.True(score > 10);
            Assert.Equal(CommonDefine.eWIN_LOSE.WIN, Stage.isWinLose_);
            s.Type("InputField", "Hanako");
            s.Click("CloseButton");
            Assert.True(s.WaitUntil(() => HostSession.Find("Window_Ranking(Clone)") != null, 10f));
            s.Wait(2f);
            // The ranking window must list the typed name with the same score.
            Assert.Contains("text PlayerNameText: Hanako\ntext CentorText: 回避数\ntext ScoreText: " + score + "\n", s.Show());
            s.Click("CloseButton");
            WaitFor("StageSelect");

            // A new session on the same directory reloads the save, and the ranking tab must still
            // show the entry.
            s = Open();
            s.Click("Rankings");
            s.Wait(3f);
            s.Click("RankingTabButton");
            s.Wait(2f);
            Assert.Contains("text PlayerNameText: Hanako\ntext CentorText: 回避数\ntext ScoreText: " + score + "\n", s.Show());
        }

        [Fact]
        public void Pause_StopsTimeAndAnimators_ResumeGoesOn_RetryStartsOver_TitleLeaves()
        {
            var stage = Play("NORMAL_Stage1");
            s.Wait(1f);
            // RightButton opens the pause. The clock, the runner's animation time and the obstacle
            // field position are captured here.
            s.Click("RightButton");
            var runner = Object.FindObjectsOfType<PlayerControl>()[0].getAnimationManager_.isAnimator_;
            float clock = Clock, anim = runner.GetCurrentAnimatorStateInfo(0).normalizedTime, field = Object.FindObjectOfType<ObstacleManager>().transform.position.z;
            s.Wait(2f);
            // All three must be unchanged after 2 s of pause.
            Assert.Equal(clock, Clock);
            Assert.Equal(anim, runner.GetCurrentAnimatorStateInfo(0).normalizedTime);
            Assert.Equal(field, Object.FindObjectOfType<ObstacleManager>().transform.position.z);
            s.Click("ResumeButton");
            s.Wait(1f);
            // After resuming, the clock must advance more than 0.5 s within 1 s.
            Assert.True(Clock > clock + 0.5f);
            Assert.True(runner.GetCurrentAnimatorStateInfo(0).normalizedTime > anim);

            s.Click("RightButton");
            s.Click("RetryButton");
            // Retry must build a new stage instance with three runners, stage id 0 and the clock
            // restarted.
            Assert.True(s.WaitUntil(() => Stage != null && Stage != stage && Object.FindObjectsOfType<PlayerControl>().Length == 3, 20f));
            Assert.True(Object.FindObjectsOfType<PlayerControl>().All(p => p.transform.position.z > 0f));
            Assert.Equal(0, Stage.getStageParam_._StageId);
            Assert.True(s.WaitUntil(() => Playing, 20f));
            Assert.True(Clock < 0.5f);

            s.Click("RightButton");
            s.Click("TitleButton");
            WaitFor("Title");
            // The time scale must be back to 1 after leaving through the title.
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void NormalStage_WonWithARunnerLost_CountsTheClearButNoNoMissClear()
        {
            var stage = Play("NORMAL_Stage1");
            // Runner 0 is never tapped. The stage still wins but clears the no-miss flag, so
            // achievement 0 gets 1 and achievement 4 stays at 0.
            Run(150, 1, 2);
            Assert.Equal(CommonDefine.eWIN_LOSE.WIN, stage.isWinLose_);
            Assert.False(Object.FindObjectOfType<PlayerManager>().getNoMissFlag_);
            WaitFor("StageSelect");
            Assert.True(Save._ClearStageList[0]);
            Assert.Equal(1f, Save._AchieveSaveList[0]._AchieveScore);
            Assert.Equal(0f, Save._AchieveSaveList[4]._AchieveScore);
        }

        [Fact]
        public void EndlessStage_LowScore_StillWinsButOpensNoRankIn()
        {
            var stage = Play("ENDRESS_Stage1");
            // With no taps, the endless stage still ends as WIN and plays "dodon". List 0 keeps
            // only "- -" names, and no stage is cleared.
            WaitFor("StageSelect");
            Assert.Equal(CommonDefine.eWIN_LOSE.WIN, stage.isWinLose_);
            Assert.True(Played("dodon"));
            Assert.Empty(Save._ScoreDataList[0].Where(r => r._PlayerName != "- -"));
            Assert.Empty(Save._ClearStageList);
        }
    }
}
