/*
 * Plays the quick-draw duel through a HostSession and reads the points, fouls and winner from the
 * screen's text dump and from the stage. Play goes from the title to a stage. Draw waits for the
 * "Cue" object as a watching player would and taps after a reaction delay. Count counts lines in
 * the dump that name a given text object, so lit win points and foul marks are counted by how many
 * such objects exist. Ended means the scene is back at stage select, and each match-ending test
 * waits for that.
 */
using System.Linq;
using Common;
using Host;
using MiniGame09;
using SelraRia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>MiniGame09, the quick-draw duel, played from the title: watch for the cue "!" and tap the screen (src/Data/MiniGame09).</summary>
    [Collection("Engine")]
    public class MiniGame09Tests
    {
        readonly HostSession s = new HostSession(9, Dirs.Temp());

        static MiniGame09_GameStage Stage { get { return ContentsManager._Instance._currentManager?.GetCurrentContent as MiniGame09_GameStage; } }
        static bool Ended { get { return HostSession.Content == ContentsManager.eContent.StageSelect; } }
        static bool Shown(string name) { return HostSession.Find(name) != null; }
        /// <summary>
        /// This is the character on the right side, or null when none exists yet. It is used to
        /// catch that character's FEINT animation.
        /// </summary>
        static MiniGame09_Character Right { get { return Object.FindObjectsOfType<MiniGame09_Character>().FirstOrDefault(c => c.getPositionType_ == CommonDefine.eDIR.RIGHT); } }
        /// <summary>How many texts of that name the screen shows (a lit win point, a foul mark).</summary>
        int Count(string text) { return s.Show().Split('\n').Count(l => l.StartsWith("text " + text + ":")); }

        void Play(string stageButton)
        {
            // The CloseButton result is not asserted because the sound window may not appear.
            s.Wait(2f); s.Click("CloseButton"); s.Wait(2f);
            Assert.True(s.Click("Start"));
            s.Wait(3f);
            Assert.True(s.Click(stageButton));
            Assert.True(s.WaitUntil(() => Stage != null, 10f));
        }

        /// <summary>Waits for the cue as a player watching and taps that half after a reaction time; false when the match ended first.</summary>
        bool Draw(float x = 540f, float reaction = 0.15f)
        {
            // This returns false on a 30 s timeout, and also when the wait ended because the match
            // ended rather than because the cue appeared.
            if (!s.WaitUntil(() => Shown("Cue") || Ended, 30f) || Ended) return false;
            s.Wait(reaction);
            // x 540 is the screen centre, which the CPU stage counts as the player's tap. In the
            // two-player stage, x picks the half.
            s.Tap(x, 900);
            // This wait gives the result time to appear before points are counted.
            s.Wait(0.3f);
            return true;
        }

        [Fact]
        public void CpuStageIsWonByTappingFiveCuesBeforeTheComputer()
        {
            Play("NORMAL_Stage1");
            // Each of the five draws must light one more LeftWin, after which LEFT is the winner.
            for (int i = 1; i <= 5; i++)
            {
                Assert.True(Draw());
                Assert.Equal(i, Count("LeftWin"));
            }
            Assert.Equal(0, Count("RightWin"));
            Assert.Equal(CommonDefine.eDIR.LEFT, Stage.isWinCharacterDir_);
            Assert.True(s.WaitUntil(() => Ended, 15f));
        }

        [Fact]
        public void ThreeTapsBeforeTheCueLoseTheMatchWithoutAPointForTheComputer()
        {
            Play("NORMAL_Stage1");
            // After 2.5 s the exchange is still in its waiting phase, so each tap comes before the
            // cue.
            s.Wait(2.5f);
            for (int i = 1; i <= 3; i++)
            {
                Assert.False(Shown("Cue"));
                s.Tap(540, 900);
                s.Wait(0.2f);
                // Each early tap adds one TouchMissIcon clone. The 3.3 s wait lets the next
                // exchange begin.
                Assert.Equal(i, Count("TouchMissIcon(Clone)"));
                s.Wait(3.3f);
            }
            // After three fouls, RIGHT wins without ever scoring a point.
            Assert.Equal(CommonDefine.eDIR.RIGHT, Stage.isWinCharacterDir_);
            Assert.Equal(0, Count("RightWin") + Count("LeftWin"));
            Assert.True(s.WaitUntil(() => Ended, 15f));
        }

        [Fact]
        public void ButtleStageGoesToTheFirstHalfTappedAfterTheCue()
        {
            Play("BUTTLE_Stage1");
            Assert.True(s.WaitUntil(() => Shown("PlayerButtleView"), 5f));
            Assert.True(s.WaitUntil(() => Shown("Cue"), 30f));
            Assert.False(Shown("PlayerButtleView"));
            // With no tap, the cue stays up for 2 s and no side scores, since nothing plays for
            // the right side here.
            s.Wait(2f);
            Assert.True(Shown("Cue"));
            Assert.Equal(0, Count("RightWin"));
            // Left and right are tapped in the same step, and only the first tap scores.
            s.Tap(200, 900);
            s.Tap(900, 900);
            s.Wait(0.3f);
            Assert.Equal(1, Count("LeftWin"));
            Assert.Equal(0, Count("RightWin"));
            Assert.True(Draw(900f));
            Assert.Equal(1, Count("RightWin"));
        }

        [Fact]
        public void FeintStageDummyIconAndEnemyFeintAreFoulsAndTheRealCueMayShowElsewhere()
        {
            Play("GIMMICK_Stage1");
            bool dummy = false, enemy = false, elsewhere = false;
            // The wait stops on the match end, a real cue, the first "Feint" dummy icon, or the
            // first FEINT animation of the right character. Because && binds tighter than ||, each
            // feint only counts until it has been seen once.
            while (s.WaitUntil(() => Ended || Shown("Cue") || Shown("Feint") && !dummy || Right?.getAnimationManager_.getNowAnimationName_ == "FEINT" && !enemy, 30f) && !Ended)
            {
                if (Shown("Cue"))
                {
                    // This records whether the real cue ever shows away from its local origin.
                    elsewhere |= HostSession.Find("Cue").transform.localPosition != Vector3.zero;
                    Assert.True(Draw());
                    continue;
                }
                if (Shown("Feint")) dummy = true; else enemy = true;
                s.Tap(540, 900);
                s.Wait(0.2f);
                // The foul count must equal the number of feint kinds tapped so far, and fouls
                // give the computer no point.
                Assert.Equal((dummy ? 1 : 0) + (enemy ? 1 : 0), Count("TouchMissIcon(Clone)"));
                Assert.Equal(0, Count("RightWin"));
            }
            // The match must have ended only after all three cases were seen.
            Assert.True(dummy && enemy && elsewhere);
            Assert.True(Ended);
        }

        [Fact]
        public void ComputerTakesEachExchangeThePlayerIsTooSlowForAndWinsAtFive()
        {
            Play("NORMAL_Stage1");
            // A 0.7 s reaction is too slow, so the computer takes the point.
            Assert.True(Draw(reaction: 0.7f));
            Assert.Equal(0, Count("LeftWin"));
            Assert.Equal(1, Count("RightWin"));
            for (int i = 2; i <= 5; i++)
            {
                Assert.True(s.WaitUntil(() => Shown("Cue"), 30f));
                // In the later exchanges there is no tap at all. The cue must vanish within 1 s,
                // and each exchange adds one RightWin.
                Assert.True(s.WaitUntil(() => !Shown("Cue"), 1f));
                s.Wait(0.2f);
                Assert.Equal(i, Count("RightWin"));
            }
            Assert.Equal(CommonDefine.eDIR.RIGHT, Stage.isWinCharacterDir_);
            Assert.True(s.WaitUntil(() => Ended, 15f));
        }

        [Fact]
        public void WhiteFlashMarksARealCueOnly()
        {
            Play("NORMAL_Stage1");
            var fade = Host.SceneKit.Get<Image>(FadeSystem.Instance.GetFade(FadeSystem.eFadeType.GameWindowFade), "_FadeImage");
            // A flash counts as white when the fade image is enabled and its blue channel is above
            // 0.5.
            System.Func<bool> white = () => fade.enabled && fade.color.b > 0.5f;
            s.Wait(2.5f);
            s.Tap(540, 900);
            // A tap before the cue must not flash within 1.5 s.
            Assert.False(s.WaitUntil(white, 1.5f));
            Assert.True(s.WaitUntil(() => Shown("Cue"), 30f));
            s.Wait(0.15f);
            // The touch is not released, and the flash must begin within 0.2 s.
            s.Touch(540, 900);
            Assert.True(s.WaitUntil(white, 0.2f));
        }

        [Fact]
        public void ButtleFoulsCountForTheSideThatTappedAndThreeHandTheOtherTheMatch()
        {
            Play("BUTTLE_Stage1");
            s.Wait(3.5f);
            for (int i = 1; i <= 3; i++)
            {
                Assert.False(Shown("Cue"));
                // Right-half taps before the cue add a child under RIGHTMiss each time and leave
                // LEFTMiss empty. The third foul hands the match to LEFT.
                s.Tap(900, 900);
                s.Wait(0.2f);
                Assert.Equal(i, HostSession.Find("RIGHTMiss").transform.childCount);
                Assert.Equal(0, HostSession.Find("LEFTMiss").transform.childCount);
                s.Wait(3.3f);
            }
            Assert.Equal(CommonDefine.eDIR.LEFT, Stage.isWinCharacterDir_);
            Assert.True(s.WaitUntil(() => Ended, 15f));
        }
    }
}
