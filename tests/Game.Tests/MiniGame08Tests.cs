/*
 * Plays the lane shooting minigame end to end through a HostSession and checks the win or loss,
 * the HP, the enemy counters and the saved score records. Play goes from the title to a stage and
 * waits until the stage reaches MAINGAME. Shoot taps one figure of a given type and status that a
 * camera raycast reaches first. ShootUntil repeats Shoot every 0.1 s until a condition holds. The
 * static properties look up the current content and scene objects again on each read, so they keep
 * working after the scene changes. The xUnit "Engine" collection keeps these tests from running in
 * parallel with the others in that collection.
 */
using System;
using System.Linq;
using Common;
using Host;
using MiniGame08;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Status = MiniGame08.MiniGame08_CharacterBase.eCHARACTER_STATUS;

namespace Game.Tests
{
    /// <summary>MiniGame08, the lane shooting, played from the title by tapping the figures (src/Data/MiniGame08).</summary>
    [Collection("Engine")]
    public class MiniGame08Tests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets its own session on a
        /// new temp directory.
        /// </summary>
        readonly HostSession s = new HostSession(8, Dirs.Temp());

        /// <summary>
        /// This is null when there is no current manager or when the current content is not the
        /// lane stage, because of the ?. and the as cast.
        /// </summary>
        static Minigame08_GameStage Stage { get { return ContentsManager._Instance._currentManager?.GetCurrentContent as Minigame08_GameStage; } }
        static MiniGame08_CharacterManager Characters { get { return Object.FindObjectOfType<MiniGame08_CharacterManager>(); } }
        /// <summary>
        /// The tests expect 3 at the start of a stage and 0 after a loss by the goal.
        /// </summary>
        static int Hp { get { return Object.FindObjectOfType<HpGauge>().getNowHp_; } }
        /// <summary>
        /// The tests read list 0 for the normal stage record (the clear time, or 60 on a loss) and
        /// list 2 for the endless kill count.
        /// </summary>
        static UserData Saved { get { return GameManager._Instance.GetUserDataManager.IsUserData; } }

        /// <summary>(Title, Start,) a stage button; returns once the figures start coming.</summary>
        Minigame08_GameStage Play(string stageButton, bool fromTitle = true)
        {
            // This is false when the previous round already returned to stage select, as in the
            // endless round of the friendly-figure test.
            if (fromTitle)
            {
                s.Wait(2f);
                // The sound window does not always appear, so it is closed only when it is found.
                if (HostSession.Find("SoundWindow") != null) Assert.True(s.Click("CloseButton"));
                Assert.True(s.Click("Start"));
            }
            s.Wait(2f);
            Assert.True(s.Click(stageButton));
            // The wait runs until MAINGAME status, which is past the start countdown. The returned
            // instance stays usable for asserts after Stage has become null.
            Assert.True(s.WaitUntil(() => Stage != null && Stage.getMainGameStatus_ == MainGameContents.eMAINGAME_STATUS.MAINGAME, 20f));
            return Stage;
        }

        /// <summary>Taps the nearest figure of that kind that is in plain sight (no figure before it); false when none is.</summary>
        bool Shoot<T>(Status status = Status.MOVE) where T : MiniGame08_CharacterBase
        {
            // Figures are tried in order of ascending world z, and only those in the requested
            // status count.
            foreach (var f in Object.FindObjectsOfType<T>().Where(f => f.isCharacterStatus_ == status).OrderBy(f => f.transform.position.z))
            {
                var p = Camera.main.WorldToScreenPoint(f.transform.position);
                // A screen y of 1900 or more is skipped. The ray from the camera, which hits all
                // layers within 100 units, must first hit this figure's own GameObject, so a
                // figure hidden behind another one is passed over.
                if (p.y < 1900f && Physics.Raycast(Camera.main.transform.position, f.transform.position - Camera.main.transform.position, out var hit, 100f, ~0) && hit.collider.gameObject == f.gameObject)
                {
                    s.Tap(p.x, p.y);
                    return true;
                }
            }
            return false;
        }

        /// <summary>Shoots enemies (and bosses when asked) until the condition holds.</summary>
        void ShootUntil(Func<bool> done, bool bosses = true, float maxSeconds = 120f)
        {
            // t adds 0.1 for each wait, so the 120 s cap allows 1200 rounds.
            for (float t = 0f; !done(); t += 0.1f)
            {
                Assert.True(t < maxSeconds, "the condition did not come");
                // A boss is shot only in a round where no enemy could be hit.
                if (!Shoot<MiniGame08_Enemy00>() && bosses) Shoot<MiniGame08_Boss00>();
                s.Wait(0.1f);
            }
        }

        /// <summary>
        /// This also counts a missing stage as ended, and it relies on the status enum ordering
        /// every state from GAMEEND onward above it.
        /// </summary>
        bool Ended { get { return Stage == null || Stage.getMainGameStatus_ >= MainGameContents.eMAINGAME_STATUS.GAMEEND; } }

        [Fact]
        public void NormalStage_EnemiesAndTheBossShot_WinsAndRanksTheTime()
        {
            var stage = Play("NORMAL_Stage1");
            ShootUntil(() => Ended);
            Assert.Equal(CommonDefine.eWIN_LOSE.WIN, stage.isWinLose_);
            Assert.True(Characters.getRestEnemyVal_ <= 0);
            // HP still at 3 means no figure reached the goal.
            Assert.Equal(3, Hp);
            Steps.EnterRecord(s, "MG08");
            float time = GameManager._Instance.getTimeManager_.getTimeDifference_;
            // The clear time must fall between 5 and 59 s. The first entry of list 0 must then
            // hold exactly that time under the typed name.
            Assert.InRange(time, 5f, 59f);
            Assert.Equal(time, Saved._ScoreDataList[0][0]._Score);
            Assert.Equal("MG08", Saved._ScoreDataList[0][0]._PlayerName);
        }

        [Fact]
        public void NormalStage_EnemiesReachTheGoal_HpRunsOutAndLoses()
        {
            var stage = Play("NORMAL_Stage1");
            // Without any tap, figures reach the goal. Losing one HP point does not end play, as
            // the next line checks.
            Assert.True(s.WaitUntil(() => Hp < 3, 30f));
            Assert.Equal(MainGameContents.eMAINGAME_STATUS.MAINGAME, stage.getMainGameStatus_);
            Assert.True(s.WaitUntil(() => Ended, 60f));
            Assert.Equal(0, Hp);
            Assert.Equal(CommonDefine.eWIN_LOSE.LOSE, stage.isWinLose_);
            Steps.BackToStageSelect(s);
            // A lost normal stage is stored with a score of 60.
            Assert.Equal(60f, Saved._ScoreDataList[0][0]._Score);
        }

        [Fact]
        public void EndressStage_LevelRisesWhenTheCountRunsOut_EndsAtHpZero_AndRanksTheKills()
        {
            var stage = Play("ENDRESS_Stage1");
            Assert.Equal(0, stage.getLevelParam_.Level_);
            // Shooting empties the remaining count, which raises the endless level from 0 to 1 and
            // resets the remaining count to 6.
            ShootUntil(() => stage.getStageLevel_ == 1);
            Assert.Equal(1, stage.getLevelParam_.Level_);
            Assert.Equal(6, Characters.getRestEnemyVal_);
            Assert.Equal(MainGameContents.eMAINGAME_STATUS.MAINGAME, stage.getMainGameStatus_);
            Assert.True(s.WaitUntil(() => Ended, 90f));
            Assert.Equal(0, Hp);
            // The endless stage ends at HP 0 but is still scored as WIN, and the kill count is
            // stored in list 2.
            Assert.Equal(CommonDefine.eWIN_LOSE.WIN, stage.isWinLose_);
            int kills = Characters.getKillEnemyCount_;
            Steps.EnterRecord(s, "KILLS");
            Assert.Contains(Saved._ScoreDataList[2], d => d._Score == kills && d._PlayerName == "KILLS");
        }

        [Fact]
        public void BackgroundTap_FiresOnlyTheGunOfThatThird_WhichRecoilsAndComesBack()
        {
            Play("NORMAL_Stage1");
            var guns = new[] { "GunLEFT", "GunCENTER", "GunRIGHT" }.Select(n => HostSession.Find(n).transform).ToArray();
            // Tapping at x 100, 540 and 1000 lands in the left, centre and right third, which
            // should fire gun 0, 1 or 2. A y of 1700 hits the background.
            foreach (var (x, fired) in new[] { (100f, 0), (540f, 1), (1000f, 2) })
            {
                // This wait lets the previous gun's recoil settle before the next tap.
                s.Wait(0.6f);
                s.Touch(x, 1700f);
                s.Release();
                var least = guns.Select(g => g.localPosition.z).ToArray();
                // Forty frames of 1/60 s cover about 0.67 s, and the smallest local z of each gun
                // over that time is kept.
                for (int i = 0; i < 40; i++)
                {
                    s.Wait(1f / 60f);
                    least = least.Select((z, g) => Math.Min(z, guns[g].localPosition.z)).ToArray();
                }
                for (int g = 0; g < 3; g++)
                {
                    // The fired gun's lowest z must fall between -36.1 and -35.5, which is about
                    // 2.5 to 3 units back from its rest at -33. The other guns must stay within
                    // 0.01 of -33.
                    Assert.InRange(least[g], g == fired ? -36.1f : -33.01f, g == fired ? -35.5f : -32.99f);
                    // By the end of the window every gun must be back at rest.
                    Assert.InRange(guns[g].localPosition.z, -33.01f, -32.99f);
                }
            }
            Assert.Equal(0, Characters.getKillEnemyCount_);
            Assert.DoesNotContain(Object.FindObjectsOfType<MiniGame08_CharacterBase>(), f => f.isCharacterStatus_ == Status.DAMAGE);
        }

        [Fact]
        public void Boss_IgnoresTapsWhileItJumpsIn_ThenCountsItsHpDownPerTap()
        {
            var stage = Play("NORMAL_Stage1");
            // Enemies are shot but bosses are left alone until a boss exists.
            ShootUntil(() => Object.FindObjectOfType<MiniGame08_Boss00>() != null, bosses: false);
            var boss = Object.FindObjectOfType<MiniGame08_Boss00>();
            // This image shows the ones digit of the boss HP, which starts at 3.
            var ones = SceneKit.Get<UnityEngine.UI.Image>(boss, "_CountImage01");
            Assert.Equal("Count3", ones.sprite.name);
            // A tap during the jump-in must leave the count at 3.
            Assert.True(s.WaitUntil(() => Shoot<MiniGame08_Boss00>(Status.SHOW_JUMP), 3f));
            Assert.Equal("Count3", ones.sprite.name);
            Assert.True(s.WaitUntil(() => boss.isCharacterStatus_ == Status.MOVE, 5f));
            // Once the boss is in MOVE, each tap lowers the shown count by one. The third tap puts
            // the boss into DAMAGE.
            Assert.True(Shoot<MiniGame08_Boss00>());
            Assert.Equal("Count2", ones.sprite.name);
            Assert.True(Shoot<MiniGame08_Boss00>());
            Assert.Equal("Count1", ones.sprite.name);
            Assert.True(Shoot<MiniGame08_Boss00>());
            Assert.Equal(Status.DAMAGE, boss.isCharacterStatus_);
            // The win is not set at the moment of the last tap but within 3 s after it.
            Assert.Equal(CommonDefine.eWIN_LOSE.NONE, stage.isWinLose_);
            Assert.True(s.WaitUntil(() => stage.isWinLose_ == CommonDefine.eWIN_LOSE.WIN, 3f));
        }

        [Fact]
        public void Boss_ReachingTheGoal_EmptiesTheHpAndLosesTheNormalStage()
        {
            var stage = Play("NORMAL_Stage1");
            ShootUntil(() => Object.FindObjectOfType<MiniGame08_Boss00>() != null, bosses: false);
            Assert.True(Hp > 0);
            // Because the boss is never shot, it reaches the goal. HP drops to 0 and the normal
            // stage is lost.
            Assert.True(s.WaitUntil(() => Ended, 40f));
            Assert.Equal(0, Hp);
            Assert.Equal(CommonDefine.eWIN_LOSE.LOSE, stage.isWinLose_);
            Steps.BackToStageSelect(s);
        }

        [Fact]
        public void FriendlyFigureTapped_LosesTheNormalStage_AndEndsTheEndlessOneAsWin()
        {
            // The same steps run on both stages, and only the expected result differs.
            foreach (var (button, result) in new[] { ("NORMAL_Stage1", CommonDefine.eWIN_LOSE.LOSE), ("ENDRESS_Stage1", CommonDefine.eWIN_LOSE.WIN) })
            {
                // The endless round starts from the stage select that the normal round returned
                // to.
                var stage = Play(button, button.StartsWith("N"));
                ShootUntil(() => Characters.getKillEnemyCount_ == 1, bosses: false);
                // A friendly figure is tapped after one kill. Play must end within 3 s while HP is
                // still above 0.
                Assert.True(s.WaitUntil(() => Shoot<MiniGame08_Player>(), 60f));
                Assert.True(Hp > 0);
                Assert.True(s.WaitUntil(() => Ended, 3f));
                Assert.Equal(result, stage.isWinLose_);
                Steps.BackToStageSelect(s);
            }
        }

        [Fact]
        public void NormalStage2_TheFirstBossLeavesEnemiesToShoot_TheSecondBossWins()
        {
            var stage = Play("NORMAL_Stage2");
            // Stage 2 brings a boss while enemies remain, and ShootUntil then shoots that first
            // boss until it is gone.
            ShootUntil(() => Object.FindObjectOfType<MiniGame08_Boss00>() != null, bosses: false);
            ShootUntil(() => Object.FindObjectOfType<MiniGame08_Boss00>() == null);
            // Between 1 and 3 enemies must still be left, and new ones must keep coming without
            // the game ending.
            Assert.InRange(Characters.getRestEnemyVal_, 1, 3);
            Assert.True(s.WaitUntil(() => Object.FindObjectOfType<MiniGame08_Enemy00>() != null, 5f));
            Assert.Equal(MainGameContents.eMAINGAME_STATUS.MAINGAME, stage.getMainGameStatus_);
            // Shooting until the end must win, which here means the second boss is beaten.
            ShootUntil(() => Ended);
            Assert.Equal(CommonDefine.eWIN_LOSE.WIN, stage.isWinLose_);
            Assert.True(Characters.getRestEnemyVal_ <= 0);
            Steps.EnterRecord(s, "TWO");
        }
    }
}
