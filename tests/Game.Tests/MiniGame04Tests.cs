/*
 * Drives MiniGame04 through a HostSession with simulated touches and asserts on objects looked up
 * in the live scene. Play clicks through Start and a stage button and waits for the MAINGAME
 * status. Drag performs the pull-and-release gesture, and Shoot turns a monster's measured motion
 * into a lead angle for Drag. ShootUntil keeps picking the nearest hittable monster and calling
 * Shoot until a condition holds or 60 attempts pass. The tests then check win or lose, sounds, the
 * clock and the saved ranking lists.
 */
using System.Linq;
using Common;
using Host;
using MiniGame04;
using UnityEngine;
using Xunit;
using State = MiniGame04.MiniGame04_CharacterBase.eCharacterState;
using Arrow = MiniGame04.MiniGame04_ArrowBase.eArrowState;

namespace Game.Tests
{
    /// <summary>MiniGame04 (archery at three lanes) played from the host: drag down from the middle to pull, aim by the drag, release.</summary>
    [Collection("Engine")]
    public class MiniGame04Tests
    {
        /// <summary>
        /// xUnit builds a new class instance for every fact, so each test gets its own session over
        /// a new temporary directory.
        /// </summary>
        readonly HostSession s = new HostSession(4, Dirs.Temp());

        /// <summary>
        /// These lookups query the scene on every access, so they follow monsters and arrows that
        /// spawn or vanish between waits, and Stage is null until the stage exists.
        /// </summary>
        static MiniGame04_GameStage Stage { get { return Object.FindObjectOfType<MiniGame04_GameStage>(); } }
        static MiniGame04_CharacterBase[] Monsters { get { return Object.FindObjectsOfType<MiniGame04_CharacterBase>(); } }
        static MiniGame04_ArrowBase[] Arrows { get { return Object.FindObjectsOfType<MiniGame04_ArrowBase>(); } }
        /// <summary>
        /// Matches by clip name against everything recorded since the last Clear.
        /// </summary>
        static bool Played(string se) { return AudioSource.Played.Any(p => p.Clip.name == se); }
        /// <summary>
        /// The tests treat this as the clock still left: it falls as play goes on and, in endless
        /// mode, jumps up on a knockout.
        /// </summary>
        static float TimeLeft { get { return GameManager._Instance.getTimeManager_.getTimeDifference_; } }

        void Play(string stageButton)
        {
            // Clearing before the clicks keeps sounds from earlier screens out of Played.
            AudioSource.Played.Clear();
            s.Wait(2f); s.Click("Start"); s.Wait(2f); s.Click(stageButton);
            Assert.True(s.WaitUntil(() => Stage != null && Stage.getMainGameStatus_ == MainGameContents.eMAINGAME_STATUS.MAINGAME, 20f));
        }

        /// <summary>Pulls the resting arrow with a drag from (540, 900) and releases it `length` pixels away at `angle` (90 = straight down).</summary>
        void Drag(float angle, float length = 400f)
        {
            // Both waits ignore their result, so if no arrow reaches WAIT or PULL_END in time the
            // gesture still goes ahead.
            s.WaitUntil(() => Arrows.Any(a => a.getArrowState_ == Arrow.WAIT), 2f);
            // A 100-pixel move down from the touch is what starts the pull.
            s.Touch(540, 900); s.Move(540, 800);
            s.WaitUntil(() => Arrows.Any(a => a.getArrowState_ == Arrow.PULL_END), 1f);
            // The release point is `length` away from the touch. With angle 90 and length 400 it
            // is (540, 500), straight below. With angle 5 it is about (141, 865), nearly flat to
            // the left.
            s.Move(540 - length * Mathf.Cos(angle * Mathf.Deg2Rad), 900 - length * Mathf.Sin(angle * Mathf.Deg2Rad));
            s.Release();
        }

        /// <summary>Aims where the monster will be when the arrow (from z = -3, 30 units a second) reaches its lane.</summary>
        void Shoot(MiniGame04_CharacterBase m)
        {
            // Two samples one 60th of a second apart; their difference times 60 gives the
            // monster's sideways speed per second.
            Vector3 p0 = m.transform.position; s.Wait(1f / 60); Vector3 p = m.transform.position;
            // Lead = speed × (flight time to the lane + 3 frames), with dz = z + 3 from the bow.
            // Example: z 12 and 0.1 units a frame gives 6 units/s × (15/30 + 0.05) = 3.3 units
            // ahead.
            float x = p.x + (p.x - p0.x) * 60f * ((p.z + 3f) / 30f + 3f / 60);
            // Atan2(x, dz) is the aim off straight ahead toward +x, and 90 minus it is Drag's
            // angle. A target at x = 0 gives 90 (straight down); x equal to dz gives 45.
            Drag(90f - Mathf.Atan2(x, p.z + 3f) * Mathf.Rad2Deg);
        }

        /// <summary>Shoots at the nearest monster that can be hit (a shield monster only while it walks sideways) until `done`.</summary>
        void ShootUntil(System.Func<bool> done, System.Func<MiniGame04_CharacterBase, bool> only = null)
        {
            // done is checked before each attempt, and an empty round also counts toward the 60.
            for (int i = 0; i < 60 && !done(); i++)
            {
                // Targets are monsters walking sideways (|forward.x| above 0.9) or standing in
                // WAIT, except a shield standing in WAIT. The lowest z, nearest the bow, comes
                // first.
                var m = Monsters.Where(c => (only == null || only(c)) && (c.getCharacterState_ == State.MOVE && Mathf.Abs(c.transform.forward.x) > 0.9f
                    || c.getCharacterState_ == State.WAIT && !(c is MiniGame04_CharacterShield))).OrderBy(c => c.transform.position.z).FirstOrDefault();
                if (m == null) { s.Wait(0.2f); continue; }
                Shoot(m);
                // Spaces the shots so the next arrow can come back to rest.
                s.Wait(0.4f);
            }
        }

        /// <summary>
        /// Wins stage 2 by shooting until play ends. The name entered in the rank-in window must
        /// show up in the saved record, whose score is the clock left at the win.
        /// </summary>
        [Fact]
        public void NormalStageWonByKnockingOutTheQuotaRanksTheTimeLeft()
        {
            Play("NORMAL_Stage2");
            ShootUntil(() => Stage.getMainGameStatus_ != MainGameContents.eMAINGAME_STATUS.MAINGAME);
            Assert.True(s.WaitUntil(() => HostSession.Find("Window_RankIn(Clone)") != null, 10f));
            Assert.Equal(CommonDefine.eWIN_LOSE.WIN, Stage.isWinLose_);
            Assert.True(Played("dodon"));
            // Read right after the win; the stored record must equal this value.
            float left = TimeLeft;
            Assert.InRange(left, 1f, 29f);
            s.Wait(2f);
            Assert.Contains("text ScoreExplanationText: 残り時間", s.Show());
            // Only stage 1 plays the explanation.
            Assert.Null(HostSession.Find("StartExplanation"));
            s.Type("InputField", "HERO");
            s.Click("CloseButton"); s.Wait(2f);
            Assert.Contains("text PlayerNameText: HERO", s.Show());
            s.Click("CloseButton"); s.Wait(4f);
            Assert.StartsWith("content: StageSelect", s.Show());
            // Ranking list 1 is the one stage 2 writes. Single also fails if the name was stored
            // twice.
            var record = GameManager._Instance.GetUserDataManager.IsUserData._ScoreDataList[1].Single(r => r._PlayerName == "HERO");
            Assert.Equal(left, record._Score);
            Assert.Empty(s.Errors);
        }

        [Fact]
        public void NormalStageLostWhenTheTimeRunsOut()
        {
            Play("NORMAL_Stage2");
            // With no shots fired, the clock runs out and the clip named beben, the one the loss
            // expects, must play within 40 s.
            Assert.True(s.WaitUntil(() => Played("beben"), 40f));
            Assert.Equal(CommonDefine.eWIN_LOSE.LOSE, Stage.isWinLose_);
            Assert.True(s.WaitUntil(() => s.Show().StartsWith("content: StageSelect"), 10f));
            Assert.Null(HostSession.Find("Window_RankIn(Clone)"));
            // The five seeded scores stay as they were: a lost run records nothing.
            Assert.Equal(new[] { 20f, 15f, 10f, 5f, 1f }, GameManager._Instance.GetUserDataManager.IsUserData._ScoreDataList[1].Select(r => r._Score));
            Assert.Empty(s.Errors);
        }

        [Fact]
        public void EndlessKnockoutsAddTimeRaiseTheLevelAndTheCountIsRankedAtTimeOut()
        {
            Play("ENDRESS_Stage1");
            var cm = Object.FindObjectOfType<MiniGame04_CharacterManager>();
            s.Wait(5f);
            // A knockout gives back EndlessModeRecoveryTime_ (3 s at level 0); a shot takes well under 1.5 s of clock.
            float last = TimeLeft; bool added = false;
            // Runs before each shot. It notes any clock jump above 1.5 s since the previous check,
            // then stores the new reading, and it stops after the first knockout.
            ShootUntil(() => { added |= TimeLeft > last + 1.5f; last = TimeLeft; return cm.getKnockOutCharacterVal_ > 0; });
            Assert.True(added);
            // Level 0 asks for 3 knockouts (the rows count knockouts in total: 3, 5, 8); the clock runs at 1, 1.5, 2 by level.
            int atLevel0 = 0;
            // atLevel0 keeps the count from the last check made at level 0, which should be 2 if
            // the third knockout raises the level.
            ShootUntil(() => { if (Stage.getStageLevel_ == 0) atLevel0 = cm.getKnockOutCharacterVal_; return Stage.getStageLevel_ == 1; });
            Assert.Equal(2, atLevel0);
            // 3 or 4, since an arrow already in flight may land one more knockout.
            Assert.InRange(cm.getKnockOutCharacterVal_, 3, 4);
            // Lets flying arrows and knockout animations finish so no time bonus lands inside the
            // one-second sample; the result is ignored.
            s.WaitUntil(() => !Arrows.Any(a => a.getArrowState_ == Arrow.SHOT) && !Monsters.Any(m => m.getCharacterState_ == State.KNOCKOUT || m.getCharacterState_ == State.DAMAGE));
            last = TimeLeft; s.Wait(1f);
            // The array is indexed by the level to get the expected clock rate, checked to one
            // decimal place. At level 1, one second of waiting must take 1.5 s off.
            Assert.Equal(new[] { 1f, 1.5f, 2f }[Stage.getStageLevel_], last - TimeLeft, 1);
            // With no more shots, the endless run lasts until the clock empties.
            Assert.True(s.WaitUntil(() => HostSession.Find("Window_RankIn(Clone)") != null, 60f));
            Assert.Equal(CommonDefine.eWIN_LOSE.WIN, Stage.isWinLose_);
            // Read after the end so the count is final.
            int count = Object.FindObjectOfType<MiniGame04_CharacterManager>().getKnockOutCharacterVal_;
            // Ranking list 2 holds endless results.
            Assert.Contains(GameManager._Instance.GetUserDataManager.IsUserData._ScoreDataList[2], r => r._Score == count);
        }

        [Fact]
        public void StageOnePlaysItsExplanationBeforeTheCountdown()
        {
            AudioSource.Played.Clear();
            // Same clicks as Play, but this test does not wait for MAINGAME, because the
            // explanation comes first.
            s.Wait(2f); s.Click("Start"); s.Wait(2f); s.Click("NORMAL_Stage1");
            Assert.True(s.WaitUntil(() => HostSession.Find("StartExplanation") != null, 10f));
            var explanation = HostSession.Find("StartExplanation").GetComponent<Animator>();
            s.Wait(2f);
            // Two seconds in, the animator is still in its Explanation state and the countdown
            // clip has not played.
            Assert.True(explanation.GetCurrentAnimatorStateInfo(0).IsName("Explanation"));
            Assert.False(Played("321go_se"));
            // Within three more seconds the countdown clip plays and the explanation has moved to
            // End.
            Assert.True(s.WaitUntil(() => Played("321go_se"), 3f));
            Assert.True(explanation.GetCurrentAnimatorStateInfo(0).IsName("End"));
        }

        [Fact]
        public void ShieldReflectsArrowsWhileItsBodyTakesAHitFromTheSide()
        {
            Play("NORMAL_Stage2");
            var shield = Monsters.OfType<MiniGame04_CharacterShield>().Single();
            // Waits for the shield to stand still facing the bow (forward.z below -0.99).
            Assert.True(s.WaitUntil(() => shield.getCharacterState_ == State.WAIT && shield.transform.forward.z < -0.99f, 10f));
            Shoot(shield);
            // An arrow aimed at the front is reflected and takes no HP.
            Assert.True(s.WaitUntil(() => Arrows.Any(a => a.getArrowState_ == Arrow.REFLECT), 1f));
            Assert.Equal(2, shield.getHp_);
            // The filter allows only the shield, and ShootUntil takes it only while it walks
            // sideways.
            ShootUntil(() => shield.getHp_ < 2, m => m == shield);
            Assert.Equal(1, shield.getHp_);
            Assert.Equal(State.DAMAGE, shield.getCharacterState_);
        }

        [Fact]
        public void ShortOrUpwardDragsDoNotPullAndTheAimIsClamped()
        {
            Play("NORMAL_Stage2");
            var arrow = Arrows.Single(a => a.getArrowState_ == Arrow.WAIT);
            // A 30-pixel pull is too short to start pulling.
            s.Touch(540, 900); s.Move(540, 870); s.Wait(0.3f);
            Assert.Equal(Arrow.WAIT, arrow.getArrowState_);
            // A move above the touch point followed by a release also leaves the arrow resting.
            s.Move(540, 1100); s.Wait(0.3f); s.Release(); s.Wait(0.3f);
            Assert.Equal(Arrow.WAIT, arrow.getArrowState_);
            // Pulled, then moved back within the slide distance: the arrow goes back to rest.
            s.Touch(540, 900); s.Move(540, 800); s.Wait(0.3f);
            Assert.Equal(Arrow.PULL_END, arrow.getArrowState_);
            // 880 is only 20 pixels below the touch.
            s.Move(540, 880); s.Wait(0.5f);
            Assert.Equal(Arrow.WAIT, arrow.getArrowState_);
            s.Release();
            // A nearly flat drag to the left is clamped to the lower angle limit: 45 degrees to the right.
            Drag(5f);
            Assert.Equal(Arrow.SHOT, arrow.getArrowState_);
            // The signed angle about the up axis is positive to the right; checked to one decimal
            // place.
            Assert.Equal(45f, Vector3.SignedAngle(Vector3.forward, arrow.transform.forward, Vector3.up), 1);
        }

        [Fact]
        public void NormalStageStopsBringingMonstersOnceItsQuotaHasAppeared()
        {
            Play("NORMAL_Stage1");
            var cm = Object.FindObjectOfType<MiniGame04_CharacterManager>();
            // Stage 1 begins with three monsters.
            Assert.Equal(3, Monsters.Length);
            // Shoots until at least one is gone.
            ShootUntil(() => Monsters.Length < 3);
            s.Wait(2f);
            // Stage 1 asks for 3 knockouts and 3 monsters came at the start: no new one fills a lane.
            Assert.InRange(cm.getKnockOutCharacterVal_, 1, 2);
            Assert.Equal(3 - cm.getKnockOutCharacterVal_, Monsters.Length);
        }
    }
}
