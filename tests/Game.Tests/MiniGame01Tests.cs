using System.Linq;
using Common;
using Host;
using MiniGame01;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>MiniGame01, the ghost-leg runner, played from the title: bridges dragged from the bridge button onto the
    /// temporary-bridge spots where the screen shows them (src/Data/MiniGame01; the courses follow the seeded Random).</summary>
    [Collection("Engine")]
    public class MiniGame01Tests
    {
        HostSession s = new HostSession(1, Dirs.Temp());
        readonly int soundsBefore = AudioSource.Played.Count;

        static MiniGame01_GameControl Control { get { return Object.FindObjectOfType<MiniGame01_GameControl>(); } }
        static PlayerControl Player { get { return Object.FindObjectOfType<PlayerControl>(); } }
        static Minigame01_GameStage Stage { get { return Object.FindObjectOfType<Minigame01_GameStage>(); } }
        static bool Running { get { return Control != null && Control._SeqIndex == (int)MiniGame01_GameControl.GameSequence.GSEQ_EXEC; } }
        static int Spots { get { return GameObject.FindGameObjectsWithTag("TmpBridge").Length; } }
        static UserData Save { get { return GameManager._Instance.GetUserDataManager.IsUserData; } }
        bool Played(string se) { return AudioSource.Played.Skip(soundsBefore).Any(p => p.Clip != null && p.Clip.name == se); }

        /// <summary>Title, Start, a stage button; returns when the countdown starts (running: once the runner runs).</summary>
        void Play(string stageButton, bool running = true)
        {
            s.Wait(2f);
            Assert.True(s.Click("Start"));
            s.Wait(2f);
            Assert.True(s.Click(stageButton));
            Assert.True(s.WaitUntil(() => Control != null && Control._SeqIndex == (int)(running
                ? MiniGame01_GameControl.GameSequence.GSEQ_EXEC : MiniGame01_GameControl.GameSequence.GSEQ_COUNTDOWN), 30f));
        }

        /// <summary>Drags the bridge button onto the nearest spot ahead of the runner, where the screen shows it; true when it took.</summary>
        bool BridgeNextSpot()
        {
            var spot = GameObject.FindGameObjectsWithTag("TmpBridge").Where(g => g.transform.position.z < Player.transform.position.z - 1f)
                .OrderByDescending(g => g.transform.position.z).FirstOrDefault();
            if (spot == null) return false;
            int before = Spots;
            DragBridgeTo(Camera.main.WorldToScreenPoint(spot.transform.position));
            return Spots < before;
        }

        /// <summary>The host's drag starts mid-screen.</summary>
        void DragBridgeTo(Vector3 screen) { s.Drag("BridgeButton", screen.x - Screen.width / 2f, screen.y - Screen.height / 2f); }

        bool swordSpent, bombSlashed;

        /// <summary>Runs until the run ends, bridging the next spot while bridging() says so; notes a sword held and later
        /// lost while running, and a bomb gone from its row.</summary>
        void RunToEnd(System.Func<bool> bridging)
        {
            bool sword = false;
            for (float t = 0f; Running; t += 0.1f)
            {
                Assert.True(t < 90f);
                if (bridging()) BridgeNextSpot();
                s.Wait(0.1f);
                if (Player.getShieldFlag) sword = true;
                else if (sword && Running) swordSpent = true;
                bombSlashed |= Object.FindObjectsOfType<LaneControl>().Any(l => l.getBomb != null && !l.getBomb.gameObject.activeSelf);
            }
        }

        /// <summary>Waits until the stage select has set itself up (its title shows); its buttons take a touch some 3 s later.</summary>
        void WaitBackToStageSelect()
        {
            Assert.True(s.WaitUntil(() => HostSession.Content == ContentsManager.eContent.StageSelect
                && HostSession.Find("TitleText").GetComponent<UnityEngine.UI.Text>().text == "メニュー", 30f));
        }

        string ShowAfter(float seconds) { s.Wait(seconds); return s.Show().Replace("\r", ""); }

        static string LastAnimation { get { return Player.getAnimationManager.getNowAnimationName_; } }

        [Fact]
        public void NormalStage_BridgesToTheGoalLane_WinsAndOpensStage2()
        {
            Play("NORMAL_Stage1");
            RunToEnd(() => true);
            Assert.Equal(PlayerControl.PlayerLane.PLLANE_RIGHT, Player.getPlayerLane_);   // the goal's lane
            WaitBackToStageSelect();
            Assert.True(Played("dodon"));
            Assert.True(Save._ClearStageList[0]);
            Assert.NotNull(HostSession.Find("NORMAL_Open2"));   // the opening effect on stage 2's button
            Assert.Contains("button NORMAL_Stage2\n", ShowAfter(3f));
        }

        [Fact]
        public void NormalStage_BombWithoutSwordOrGameOverHouse_Loses()
        {
            Play("NORMAL_Stage1");
            RunToEnd(() => false);
            Assert.False(bombSlashed);
            Assert.Equal("DAMAGE", LastAnimation);    // the left bridge takes him onto a bomb
            WaitBackToStageSelect();
            Assert.True(Played("beben"));

            s = new HostSession(1, Dirs.Temp());
            Play("NORMAL_Stage1");
            RunToEnd(() => Spots > 1);                // the last spot left empty: he ends in the centre lane
            Assert.Equal("GAMEOVER", LastAnimation);
            Assert.Equal(PlayerControl.PlayerLane.PLLANE_CENTER, Player.getPlayerLane_);
            WaitBackToStageSelect();
            Assert.Empty(Save._ClearStageList);
            Assert.Contains("button NORMAL_Stage2 (locked)", ShowAfter(3f));
        }

        [Fact]
        public void EndlessStage_RowsKeepComingAndTheLevelRises_EndsAtABomb()
        {
            Play("ENDRESS_Stage1");
            int rows = Object.FindObjectsOfType<LaneControl>().Length;
            Assert.Equal(2, Stage.getStageLevelData_.Level_);
            RunToEnd(() => Stage.getStageLevelData_.Level_ < 3);
            Assert.Equal(3, Stage.getStageLevelData_.Level_);
            Assert.True(Object.FindObjectsOfType<LaneControl>().Length >= rows);
            Assert.Equal("DAMAGE", LastAnimation);
            WaitBackToStageSelect();
            Assert.True(Played("dodon"));             // an endless run is scored and shown as a win
            Assert.Empty(Save._ClearStageList);
        }

        [Fact]
        public void Sword_BlocksOneBombOnly()
        {
            Play("ENDRESS_Stage1");
            bool sword = false;
            RunToEnd(() => !(sword |= Player.getShieldFlag));   // bridges until the sword is in hand, then leaves the route
            Assert.True(swordSpent && bombSlashed);
            Assert.Equal("DAMAGE", LastAnimation);             // the next bomb ends the run
        }

        [Fact]
        public void Bridge_TakesOnlyOnASpotAndOnlyWhileRunning()
        {
            Play("NORMAL_Stage1", running: false);
            int spots = Spots;
            Assert.False(BridgeNextSpot());           // during the countdown
            Assert.True(s.WaitUntil(() => Running, 10f));
            DragBridgeTo(new Vector3(100f, 1700f));   // off the road
            Assert.Equal(spots, Spots);
            Assert.True(BridgeNextSpot());
            Assert.Equal(spots - 1, Spots);
        }

        [Fact]
        public void ClearRecordedOnce_LastNormalStageClearsAll()
        {
            Play("NORMAL_Stage1");
            RunToEnd(() => true);
            WaitBackToStageSelect();
            s.Wait(3f);

            Assert.True(s.Click("NORMAL_Stage1"));    // again: nothing new opens
            Assert.True(s.WaitUntil(() => Running, 30f));
            RunToEnd(() => true);
            WaitBackToStageSelect();
            Assert.Null(HostSession.Find("NORMAL_Open2"));
            s.Wait(3f);

            Assert.True(s.Click("NORMAL_Stage2"));
            Assert.True(s.WaitUntil(() => Running, 30f));
            RunToEnd(() => true);
            WaitBackToStageSelect();
            Assert.True(Save._ClearStageList[1]);
            Assert.True(s.WaitUntil(() => CommonCanvas._Instance.getShowEfect_, 5f));   // the all-clear cut-in
        }
    }
}
