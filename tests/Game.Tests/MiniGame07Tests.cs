/*
 * Plays MiniGame07 through a HostSession by tapping circles at their world positions, which the
 * circle camera maps to pixels. NextRound waits for the enemy's circles to finish appearing or for
 * the match to end. Tapping every Normal circle blocks the attack, and tapping the player's circle
 * hits the enemy. AfterAttack waits the round out and reads the player's HP. The tests check win
 * or lose, damage, stage unlocks, pause, retry and the saved ranking lists.
 */
using System.Linq;
using Common;
using Host;
using MiniGame07;
using UnityEngine;
using Xunit;
using Status = MiniGame07.MiniGame07_TouchCircleBase.CIRCLE_STATUS;

namespace Game.Tests
{
    /// <summary>
    /// MiniGame07 (the duel of touch circles) played from the host. The circle camera maps world units to screen pixels,
    /// so a circle is tapped where it stands. Level 0: enemy HP 5, attack 25; level 1: HP 8, attack 30; player HP 100.
    /// </summary>
    [Collection("Engine")]
    public class MiniGame07Tests
    {
        readonly HostSession s = new HostSession(7, Dirs.Temp());

        static MiniGame07_TouchCircleBase[] Circles { get { return Object.FindObjectsOfType<MiniGame07_TouchCircleBase>(); } }
        /// <summary>
        /// Normal circles are the ones that block the enemy's attack when tapped.
        /// </summary>
        static MiniGame07_TouchCircleBase[] Enemy { get { return Object.FindObjectsOfType<MiniGame07_TouchCircleNormal>(); } }
        static MiniGame07_TouchCircleBase[] Dummies { get { return Object.FindObjectsOfType<MiniGame07_TouchCircleDummy>(); } }
        /// <summary>
        /// Both gauge helpers find the object by name and read its HpGauge.
        /// </summary>
        static int Hp(string gauge) { return HostSession.Find(gauge).GetComponent<HpGauge>().getNowHp_; }
        static float HpMax(string gauge) { return HostSession.Find(gauge).GetComponent<HpGauge>().getHpMax_; }
        static UserData Saved { get { return GameManager._Instance.GetUserDataManager.IsUserData; } }
        static bool Played(string se) { return AudioSource.Played.Any(p => p.Clip.name == se); }
        /// <summary>
        /// False once the rank-in window opens or the content leaves the game stage.
        /// </summary>
        static bool InMatch { get { return HostSession.Content == ContentsManager.eContent.GameStage && HostSession.Find("Window_RankIn(Clone)") == null && Object.FindObjectOfType<MiniGame07_GameStage>() != null; } }

        void Play(string stageButton)
        {
            s.Wait(2f); s.Click("CloseButton"); s.Wait(1f); s.Click("Start"); s.Wait(2f);
            // Cleared right before the stage button, so sounds from the menus never count.
            AudioSource.Played.Clear();
            s.Click(stageButton);
            // A gauge maximum above 0 shows the enemy's HP has been set for the match.
            Assert.True(s.WaitUntil(() => HostSession.Content == ContentsManager.eContent.GameStage && HpMax("EnemyHp") > 0f, 10f));
        }

        /// <summary>Waits for the next round's circles to finish appearing; false when the match ends instead.</summary>
        bool NextRound()
        {
            // && binds tighter than ||: it waits for (enemy circles present and none in START) or
            // the end of the match, up to 60 s.
            s.WaitUntil(() => Enemy.Length > 0 && Circles.All(c => c.getCircleStatus_ != Status.START) || InMatch == false, 60f);
            s.Wait(0.05f);
            // True only if enemy circles are still present after the short wait.
            return Enemy.Length > 0;
        }

        /// <summary>
        /// World x and y are passed straight through as screen pixels.
        /// </summary>
        void Tap(Component c) { s.Tap(c.transform.position.x, c.transform.position.y); }
        /// <summary>Taps the player's attack circle, which stands at the enemy's side.</summary>
        void TapPlayerCircle(int times) { var c = Object.FindObjectOfType<MiniGame07_TouchCirclePlayer>(); for (int i = 0; i < times; i++) Tap(c); }
        static MiniGame07_Enemy EnemyModel { get { return Object.FindObjectOfType<MiniGame07_Enemy>(); } }

        /// <summary>Waits out the round (the attack lands or is blocked) and returns the player's HP after it.</summary>
        int AfterAttack()
        {
            // The round is over once every Normal circle has gone; the extra 0.6 s lets the damage
            // reach the gauge.
            s.WaitUntil(() => Enemy.Length == 0, 10f);
            s.Wait(0.6f);
            return Hp("PlayerHp");
        }

        /// <summary>Closes the rank-in window (with a name) and the ranking window it opens, each once it is up.</summary>
        void CloseRankIn()
        {
            Assert.True(s.WaitUntil(() => HostSession.Find("Window_RankIn(Clone)") != null, 20f));
            s.Wait(1f); s.Type("InputField", "mg07"); s.Click("CloseButton");
            Assert.True(s.WaitUntil(() => HostSession.Find("Window_Ranking(Clone)") != null, 5f));
            s.Wait(1f); s.Click("CloseButton");
        }

        [Fact]
        public void NormalStageWon_BlockingEveryAttackAndHittingTheEnemy_RanksTheTimeAndOpensTheNextStage()
        {
            Play("NORMAL_Stage1");
            Assert.Equal(5f, HpMax("EnemyHp"));
            int rounds = 0;
            while (NextRound())
            {
                rounds++;
                // Two hits a round against 5 HP: 2, 4, then the third round's hits end the match.
                TapPlayerCircle(2);
                foreach (var c in Enemy) Tap(c);
                // Skipped when those hits have already ended the match.
                if (HostSession.Content == ContentsManager.eContent.GameStage) Assert.Equal(100, AfterAttack());
            }
            Assert.Equal(3, rounds);
            Assert.True(Played("dodon"));
            CloseRankIn();
            Assert.True(s.WaitUntil(() => HostSession.Content == ContentsManager.eContent.StageSelect, 10f));
            // The newline after the name means the button has no "(locked)" suffix.
            Assert.Contains("button NORMAL_Stage2\n", s.Show().Replace("\r", ""));
            Assert.True(Saved._ClearStageList.ContainsKey(0));
            // The time lands in list 0 ahead of the seeded 60 s.
            Assert.InRange(Saved._ScoreDataList[0][0]._Score, 5f, 60f);
            Assert.Equal("mg07", Saved._ScoreDataList[0][0]._PlayerName);
            Assert.Empty(s.Errors);
        }

        [Fact]
        public void NormalStageLost_UnblockedAttacksEmptyThePlayersHp_AndNothingIsRecorded()
        {
            Play("NORMAL_Stage1");
            // No taps at all: unblocked 25-point attacks empty the 100 HP.
            Assert.True(s.WaitUntil(() => HostSession.Content != ContentsManager.eContent.GameStage || Hp("PlayerHp") <= 0, 120f));
            Assert.True(s.WaitUntil(() => HostSession.Content == ContentsManager.eContent.StageSelect, 20f));
            Assert.True(Played("beben"));
            Assert.Null(HostSession.Find("Window_RankIn(Clone)"));
            Assert.False(Saved._ClearStageList.ContainsKey(0));
            Assert.Equal(60f, Saved._ScoreDataList[0][0]._Score);
            s.Wait(1f);
            // Stage 2 stays locked after a loss.
            Assert.Contains("button NORMAL_Stage2 (locked)", s.Show());
            Assert.Empty(s.Errors);
        }

        [Fact]
        public void EndlessStage_NextEnemyComesWithTheNextLevelAndThePlayersHp_KnockoutsAreRanked()
        {
            Play("ENDRESS_Stage1");
            Assert.True(NextRound());
            // No blocking: one circle costs 25 and several cost 50.
            int hp = AfterAttack();
            Assert.True(hp == 75 || hp == 50);
            Assert.True(NextRound());
            // Five hits knock out the level 0 enemy with HP 5.
            TapPlayerCircle(5);
            // The next enemy comes at level 1 with 8 HP.
            Assert.True(s.WaitUntil(() => HpMax("EnemyHp") == 8f, 20f));
            // The player's HP carries over unchanged.
            Assert.Equal(hp, Hp("PlayerHp"));
            Assert.True(s.WaitUntil(() => CommonCanvas._Instance.GetSubHeader_.getHeaderKnockoutCount.getScoreCount_ == 1, 5f));
            // With no more input, the endless run ends when the player's HP runs out.
            Assert.True(s.WaitUntil(() => HostSession.Content != ContentsManager.eContent.GameStage || Hp("PlayerHp") <= 0, 120f));
            CloseRankIn();
            Assert.True(s.WaitUntil(() => HostSession.Content == ContentsManager.eContent.StageSelect, 10f));
            Assert.Contains(Saved._ScoreDataList[2], d => d._Score == 1f && d._PlayerName == "mg07");
            Assert.Empty(s.Errors);
        }

        [Fact]
        public void Attack_UnblockedCostsTheLevelsAttack_TwiceForMany_EvenWhenPartlyBlocked()
        {
            Play("NORMAL_Stage1");
            int hp = 100;
            bool one = false, many = false;
            while (!(one && many) && NextRound())
            {
                int count = Enemy.Length;
                // The first circle is always left untapped, so every round's attack gets through.
                foreach (var c in Enemy.Skip(1)) Tap(c);
                int after = AfterAttack();
                // Expected damage is 25 with one circle and 50 with more, even when all but one
                // were blocked; with three circles and two tapped it is still 50.
                Assert.Equal(count == 1 ? 25 : 50, hp - after);
                one |= count == 1; many |= count > 1;
                hp = after;
            }
            Assert.True(one && many);
        }

        [Fact]
        public void DummyCircle_Touched_TakesThePlayersCircleAway_AndBlockingStillHolds()
        {
            Play("NORMAL_Stage1");
            // Blocks every round until one brings a dummy circle.
            while (NextRound() && Dummies.Length == 0)
            {
                foreach (var c in Enemy) Tap(c);
                AfterAttack();
            }
            Tap(Dummies[0]);
            TapPlayerCircle(3);
            // After the dummy is touched, three taps on the player's circle leave the enemy at its
            // full 5 HP.
            Assert.Equal(5, Hp("EnemyHp"));
            foreach (var c in Enemy) Tap(c);
            // Tapping the Normal circles still blocks the attack completely.
            Assert.Equal(100, AfterAttack());
        }

        [Fact]
        public void Enemy_StepsToASide_AndThePlayersCircleGoesWithIt()
        {
            Play("NORMAL_Stage1");
            // Up to five blocked rounds, stopping at the first one where the enemy stands off
            // centre.
            for (int round = 0; round < 5 && NextRound() && EnemyModel.transform.position.x == 0f; round++) { foreach (var c in Enemy) Tap(c); AfterAttack(); }
            float x = EnemyModel.transform.position.x;
            Assert.Equal(3f, Mathf.Abs(x));
            // Negative x puts the player's circle at 240 pixels, positive at 840.
            Assert.Equal(x < 0f ? 240f : 840f, Object.FindObjectOfType<MiniGame07_TouchCirclePlayer>().transform.position.x);
        }

        [Fact]
        public void ManyAttack_UnblockedWait_IsMeasuredAsTheDefenceTime()
        {
            Play("NORMAL_Stage1");
            var circles = Object.FindObjectOfType<MiniGame07_TouchCircleManager>();
            // Blocks rounds until the circle manager reports a MANY_ATACK.
            for (int round = 0; round < 10 && NextRound() && circles.getNowAtackType_ != MiniGame07_CharacterBase.eATACK_TYPE.MANY_ATACK; round++) { foreach (var c in Enemy) Tap(c); AfterAttack(); }
            Assert.Equal(MiniGame07_CharacterBase.eATACK_TYPE.MANY_ATACK, circles.getNowAtackType_);
            // That attack goes unblocked, so its wait is what is measured.
            AfterAttack();
            Assert.InRange(circles.getDefenceTime_, 1f, 4f);
        }

        [Fact]
        public void Pause_HoldsTheAttackWindowAndIgnoresTaps()
        {
            Play("NORMAL_Stage1");
            Assert.True(NextRound());
            // RightButton pauses the match.
            s.Click("RightButton");
            s.Wait(5f);
            TapPlayerCircle(2);
            // Taps made during the pause do not hurt the enemy, and its circles are still up.
            Assert.Equal(5, Hp("EnemyHp"));
            Assert.NotEmpty(Enemy);
            s.Click("ResumeButton");
            TapPlayerCircle(2);
            // After resuming, two taps take 5 down to 3.
            Assert.Equal(3, Hp("EnemyHp"));
        }

        [Fact]
        public void Retry_RightAfterAHit_TheHitParticleStillPlaysOnTheNextEnemy()
        {
            Play("ENDRESS_Stage1");
            Assert.True(NextRound());
            // One hit, then a retry straight away.
            TapPlayerCircle(1);
            s.Click("RightButton"); s.Click("RetryButton");
            // The retry starts a new match against a full level 0 enemy.
            Assert.True(s.WaitUntil(() => InMatch && HpMax("EnemyHp") == 5f && Hp("EnemyHp") == 5, 20f));
            Assert.True(NextRound());
            TapPlayerCircle(5);
            // Five hits knock it out and bring the 8 HP enemy.
            Assert.True(s.WaitUntil(() => HpMax("EnemyHp") == 8f, 20f));
            Assert.True(NextRound());
            TapPlayerCircle(1);
            // The first hit on this enemy must show an active DestroyParticle whose name starts
            // with Particle0.
            Assert.Contains(Object.FindObjectsOfType<DestroyParticle>(), p => p.name.StartsWith("Particle0") && p.gameObject.activeInHierarchy);
            Assert.Empty(s.Errors);
        }
    }
}
