/*
 * Plays MiniGame03 stages with build 3 and checks results on the scene's live objects, the header
 * kill count, the time manager's clock and the saved score lists. Enter opens a fresh session and
 * clicks through to a stage, returning once it reports MAINGAME. Fight then repeatedly taps the
 * running enemy nearest the world origin while it is close and the player is idle, until a
 * condition holds or time runs out. Ranking 0 holds normal-stage times and ranking 2 endless kill
 * counts, as these tests read them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Host;
using MiniGame03;
using SelraRia;
using UnityEngine;
using Xunit;
using Status = MiniGame03.MiniGame03_CharacterBase.eCHARACTER_STATUS;

namespace Game.Tests
{
    /// <summary>MiniGame03 (defend the centre), played through the host as a player would.</summary>
    [Collection("Engine")]
    public class MiniGame03Tests
    {
        static MiniGame03_GameStage Stage() { return UnityEngine.Object.FindObjectOfType<MiniGame03_GameStage>(); }
        static MiniGame03_Player Player() { return UnityEngine.Object.FindObjectOfType<MiniGame03_Player>(); }
        static List<MiniGame03_Enemy> Enemies() { return UnityEngine.Object.FindObjectsOfType<MiniGame03_Enemy>().ToList(); }
        static float Clock() { return GameManager._Instance.getTimeManager_.getTimeDifference_; }
        static int Kills() { return CommonCanvas._Instance.GetSubHeader_.getHeaderKnockoutCount.getScoreCount_; }
        static List<float> Ranking(int id) { return GameManager._Instance.GetUserDataManager.IsUserData._ScoreDataList[id].Select(s => s._Score).ToList(); }
        /// <summary>
        /// Only enemies in MOVE or ATACK count as active, both for Fight's targeting and for the
        /// special-attack checks.
        /// </summary>
        static bool Running(MiniGame03_Enemy e) { return e.isCharacterStatus_ == Status.MOVE || e.isCharacterStatus_ == Status.ATACK; }
        static bool OnScreen(MiniGame03_Enemy e) { return !GameManager._Instance.CheckScreenOut(e.transform.position); }
        /// <summary>
        /// The host's Tap takes pixel positions, so enemy world positions go through the main
        /// camera.
        /// </summary>
        static Vector3 Screen(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }

        /// <summary>Title, Start, the stage's button; returns once the match runs.</summary>
        static HostSession Enter(string stage)
        {
            var s = new HostSession(3, Dirs.Temp());
            s.Wait(2f);
            // A fresh save opens the sound window at first start; it must be closed before Start
            // can be clicked.
            if (HostSession.Find("SoundWindow") != null) s.Click("CloseButton");
            s.Click("Start");
            s.Wait(2f);
            s.Click(stage);
            Assert.True(s.WaitUntil(() => Stage() != null && Stage().getMainGameStatus_ == MainGameContents.eMAINGAME_STATUS.MAINGAME, 20f));
            return s;
        }

        /// <summary>Taps at the nearest enemy once it is in reach, until done.</summary>
        static void Fight(HostSession s, Func<bool> done, float seconds = 60f)
        {
            // t grows by 0.1 per 0.1 s wait, so the default 60 seconds allows 600 rounds.
            for (float t = 0; t < seconds && !done(); t += 0.1f)
            {
                var e = Enemies().Where(Running).OrderBy(x => x.transform.position.magnitude).FirstOrDefault();
                // Taps only within 3.5 units of the origin and only while the player is in STAY,
                // so no tap lands during an attack in progress.
                if (e != null && e.transform.position.magnitude < 3.5f && Player().isCharacterStatus_ == Status.STAY)
                {
                    var p = Screen(e.transform.position);
                    s.Tap(p.x, p.y);
                }
                s.Wait(0.1f);
            }
            // Fails when the loop ended because time ran out rather than because done became true.
            Assert.True(done());
        }

        /// <summary>Closes the rank-in and ranking windows and waits for the stage select.</summary>
        static void BackToStageSelect(HostSession s)
        {
            // Two closes, one second apart, dismiss the rank-in window and then the ranking
            // window.
            for (int i = 0; i < 2; i++)
            {
                s.Wait(1f);
                s.Click("CloseButton");
            }
            Assert.True(s.WaitUntil(() => HostSession.Content == ContentsManager.eContent.StageSelect, 10f));
        }

        [Fact]
        public void NormalStageWonRanksTheTime()
        {
            var s = Enter("NORMAL_Stage1");
            Fight(s, () => Stage().isWinLose_ == CommonDefine.eWIN_LOSE.WIN);
            float time = Clock();
            s.Wait(3f);
            // The clock must stop at the win: three seconds later it reads the same value, and
            // that value becomes the first entry of ranking 0.
            Assert.Equal(time, Clock());
            Assert.True(s.WaitUntil(() => s.Show().Contains("Window_RankIn"), 10f));
            Assert.Equal(time, Ranking(0)[0]);
            BackToStageSelect(s);
        }

        [Fact]
        public void NormalStageLostWhenHpRunsOut()
        {
            var s = Enter("NORMAL_Stage1");
            Assert.True(s.WaitUntil(() => Stage().isWinLose_ == CommonDefine.eWIN_LOSE.LOSE, 60f));
            Assert.Equal(0, UnityEngine.Object.FindObjectOfType<HpGauge>().getNowHp_);
            Assert.True(s.WaitUntil(() => HostSession.Content == ContentsManager.eContent.StageSelect, 15f));
            // A loss records no time, so ranking 0 keeps the five values a fresh save starts with.
            Assert.Equal(new[] { 60f, 90f, 120f, 150f, 180f }, Ranking(0));
        }

        [Fact]
        public void SpecialAttackKnocksOutOnScreenEnemiesWhileTimerAndEnemiesPause()
        {
            var s = Enter("ENDRESS_Stage1");
            // Fights until the Show() dump stops marking SpecialButton locked.
            Fight(s, () => !s.Show().Contains("SpecialButton (locked)"));
            Assert.True(s.WaitUntil(() => Player().isCharacterStatus_ == Status.STAY && Enemies().Any(e => Running(e) && OnScreen(e)), 20f));
            s.Click("SpecialButton");
            // Targets are captured right after the click; every enemy's position is also stored to
            // show that nothing moves during the pause.
            var hit = Enemies().Where(e => Running(e) && OnScreen(e)).ToList();
            var where = Enemies().ToDictionary(e => e, e => e.transform.position);
            float time = Clock();
            s.Wait(1f);
            Assert.Equal(time, Clock());
            Assert.All(where, p => Assert.Equal(p.Value, p.Key.transform.position));
            // After a one-second pause with the clock and all positions fixed, each captured enemy
            // must be deactivated, and then the clock must run again.
            Assert.True(s.WaitUntil(() => hit.All(e => !e.gameObject.activeSelf), 10f));
            Assert.True(s.WaitUntil(() => Clock() > time, 10f));
        }

        [Fact]
        public void EndlessLevelRisesAndHpZeroRanksEveryKill()
        {
            var s = Enter("ENDRESS_Stage1");
            // Reads the same level sheet the game loads: row 0's CharacterVal_ is the kill count
            // that leaves level 0, and row 1's CharacterSpeed_ is the speed level 1 must set.
            var levels = SceneKit.Data<MiniGame03_StageLevelData>("MiniGame03/MiniGame03_StageLevelData.json").sheets[0].list;
            Fight(s, () => Kills() > levels[0].CharacterVal_);
            Assert.Equal(1, Stage().getStageLevel_);
            Assert.Equal(levels[1].CharacterSpeed_, UnityEngine.Object.FindObjectOfType<MiniGame03_CharacterManager>().isGameSpeed_);
            // The endless stage ends as WIN, and the kill count at that moment must appear in
            // ranking 2.
            Assert.True(s.WaitUntil(() => Stage().isWinLose_ == CommonDefine.eWIN_LOSE.WIN, 60f));
            int kills = Kills();
            Assert.True(s.WaitUntil(() => s.Show().Contains("Window_RankIn"), 10f));
            Assert.Contains(kills, Ranking(2));
            BackToStageSelect(s);
        }

        [Fact]
        public void ATapTurnsThePlayerThatWayAndHitsOnlyThatSide()
        {
            var s = Enter("NORMAL_Stage1");
            // The first enemy always comes from below the player.
            Assert.True(s.WaitUntil(() => Enemies().Any(e => e.transform.position.magnitude < 3f), 10f));
            // Exactly one enemy may exist at this point, the one found close above.
            var first = Enemies().Single();
            // The tap must turn the player to within 1 degree of world forward, and after 0.6 s
            // the first enemy must still be active and running.
            s.Tap(540, 1400);
            Assert.True(Vector3.Angle(Vector3.forward, Player().transform.forward) < 1f);
            s.Wait(0.6f);
            Assert.True(first.gameObject.activeSelf && Running(first));
            // Turns the player to world right; the following tap at (540, 500) must then reach the
            // first enemy and log the line the last assert names.
            s.Tap(840, 960);
            Assert.True(Vector3.Angle(Vector3.right, Player().transform.forward) < 1f);
            s.Wait(0.6f);
            s.Tap(540, 500);
            s.Wait(1.5f);
            Assert.False(first.gameObject.activeSelf);
            Assert.Contains("敵の残り：4", s.Log);
        }

        [Fact]
        public void SpecialNeedsAFullGaugeItsKillsAddNoPointsAndOffScreenEnemiesRunOn()
        {
            var s = Enter("ENDRESS_Stage1");
            // With an empty gauge the button must do nothing, so the player stays in STAY.
            s.Click("SpecialButton");
            s.Wait(0.5f);
            Assert.Equal(Status.STAY, Player().isCharacterStatus_);
            Fight(s, () => !s.Show().Contains("SpecialButton (locked)"));
            // Waits for at least two running enemies on screen and one off screen, so that both
            // effects of the special can be seen.
            Assert.True(s.WaitUntil(() => Player().isCharacterStatus_ == Status.STAY && Enemies().Count(e => Running(e) && OnScreen(e)) >= 2
                && Enemies().Any(e => Running(e) && !OnScreen(e)), 30f));
            var away = Enemies().Where(e => Running(e) && !OnScreen(e)).ToDictionary(e => e, e => e.transform.position);
            int kills = Kills();
            s.Click("SpecialButton");
            Assert.True(s.WaitUntil(() => Player().isCharacterStatus_ == Status.STAY, 10f));
            // At least two kills are added by the on-screen enemies alone; half a second later
            // every off-screen enemy has a new position, so they kept running.
            Assert.True(Kills() >= kills + 2);
            s.Wait(0.5f);
            Assert.All(away, p => Assert.NotEqual(p.Value, p.Key.transform.position));
            // Only kills after the special fill the gauge again: a new kill or two leave the button locked.
            kills = Kills();
            Fight(s, () => Kills() > kills);
            // Fewer than three kills after the special must leave the gauge short of full.
            Assert.True(Kills() < kills + 3);
            Assert.Contains("SpecialButton (locked)", s.Show());
        }
    }
}
