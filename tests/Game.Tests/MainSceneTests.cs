/*
 * Drives scene 0 by clicks and waits through HostSession, then checks the current content, the
 * Show() dump, the session log and the user data. Most tests begin with Start, which uses a fresh
 * save unless a directory is passed, lets the title settle and closes the sound window that a
 * first start opens. Tests about the first start or a restart create HostSession directly with a
 * shared directory, since a second session on that dir reads the save the first one wrote.
 */
using System.Linq;
using Common;
using Host;
using MainTitle;
using SelraRia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Scene 0's jobs, played through the host as a player would.</summary>
    [Collection("Engine")]
    public class MainSceneTests
    {
        static HostSession Start(string dir = null, int build = 10)
        {
            // build defaults to 10; the theory passes 2, 3 and 6 to get those builds' stage rules.
            var s = new HostSession(build, dir ?? Dirs.Temp());
            s.Wait(2f);
            // Clicks CloseButton only when a SoundWindow object exists and no Window_Sound does;
            // otherwise nothing is clicked.
            if (HostSession.Find("Window_Sound") == null && HostSession.Find("SoundWindow") != null) s.Click("CloseButton");
            s.Wait(1f);
            return s;
        }

        /// <summary>
        /// Content is a ContentsManager.eContent value, and ToString gives the enum name the tests
        /// compare, such as "Title".
        /// </summary>
        static string Content() { return HostSession.Content.ToString(); }

        [Fact]
        public void FirstStartOpensTheSoundWindowOnceAndPlaysTheTitleMusic()
        {
            var dir = Dirs.Temp();
            var s = new HostSession(10, dir);
            s.Wait(2f);
            Assert.Equal("Title", Content());
            Assert.Contains("SoundWindow", s.Show());
            Assert.Equal("common_bgm", OBVIVEXSoundManager.Instance.GetBgmName());
            // A second session on the same dir must not open the sound window again, because the
            // first run's save is read.
            s = new HostSession(10, dir);
            s.Wait(2f);
            Assert.Equal("Title", Content());
            Assert.DoesNotContain("SoundWindow", s.Show());
        }

        [Fact]
        public void TitleButtonsReachTheirScreensAndWindows()
        {
            var s = Start();
            s.Click("HowTo");
            s.Wait(2f);
            Assert.Contains("Window_Tutorial", s.Show());
            var snap = Object.FindObjectOfType<ScrollRectSnap>();
            s.Click("RightArrowButton");
            s.Wait(1f);
            Assert.Equal(1, snap.hIndex);
            // A single right-arrow step moves hIndex from 0 to 1 and the normalized position to
            // 0.5, compared to two decimals.
            Assert.Equal(0.5f, snap.horizontalNormalizedPosition, 2);
            s.Click("CloseButton");
            s.Wait(2f);
            Assert.DoesNotContain("Window_Tutorial", s.Show());
            s.Click("HowTo");
            s.Wait(2f);
            // Leaving by BackButton must close the tutorial just as CloseButton does, and must not
            // log the message the next assert names.
            s.Click("BackButton");
            s.Wait(2f);
            Assert.DoesNotContain("Window_Tutorial", s.Show());
            Assert.DoesNotContain("指定のコンテンツが見つかりません。", s.Log);

            s.Click("HomePage");
            s.Wait(1f);
            s.Click("JumpButton");
            Assert.Contains("OpenURL: https://www.sword-museum.example/?ref=app_minigame", s.Log);
            s.Click("CloseButton");
            s.Wait(1f);
            Assert.DoesNotContain("Window_WebJump", s.Show());

            // The pairs run in order, so each Return must bring the title back before the next
            // button is clicked.
            foreach (var (button, content) in new[] { ("Start", "StageSelect"), ("Return", "Title"), ("SubMenu", "SubMenu"), ("Return", "Title"), ("Rankings", "AchieveAndRanking") })
            {
                s.Click(button);
                s.Wait(2f);
                Assert.Equal(content, Content());
            }
        }

        [Fact]
        public void SubMenuShowsTheVersionAndSharesAndOpensLinks()
        {
            var s = Start();
            s.Click("SubMenu");
            s.Wait(2f);
            // Show() writes text elements as "text Name: value" lines; the trailing newline keeps
            // "1.0" from matching a longer version.
            Assert.Contains("text VersionText: 1.0\n", s.Show());
            s.Click("OfficialSite");
            s.Click("Review");
            s.Click("TellAFriend");
            // The three clicks must give two store OpenURL lines and one Share line that carries
            // the package id.
            Assert.Equal(2, s.Log.Count(l => l.StartsWith("OpenURL: https://play.google.com/store/apps/details?id=com.example.rungame")));
            Assert.Contains(s.Log, l => l.StartsWith("Share: ") && l.Contains("com.example.rungame"));
            s.Click("Sound");
            s.Wait(1f);
            Assert.Contains("SoundWindow", s.Show());
        }

        [Fact]
        public void SoundSettingsAreAppliedAndKeptAfterARestart()
        {
            var dir = Dirs.Temp();
            var s = new HostSession(10, dir);
            s.Wait(2f);
            // A first start opens the sound window, so its off buttons can be clicked without any
            // navigation.
            s.Click("BgmOffButton");
            s.Click("SeOffButton");
            s.Click("CloseButton");
            s.Wait(1f);
            Assert.True(OBVIVEXSoundManager.Instance.volume.BgmMute);
            Assert.True(OBVIVEXSoundManager.Instance.volume.SeMute);
            // The restart must read BGMOn and SEOn back from the save and mute the sound manager
            // again from them.
            s = new HostSession(10, dir);
            s.Wait(2f);
            var data = GameManager._Instance.GetUserDataManager.IsUserData;
            Assert.False(data.BGMOn);
            Assert.False(data.SEOn);
            Assert.True(OBVIVEXSoundManager.Instance.volume.BgmMute);
        }

        [Fact]
        public void StageSelectLocksUnclearedStagesAndStartsAnOpenOne()
        {
            var s = Start();
            s.Click("Start");
            s.Wait(2f);
            var shown = s.Show();
            // Show() appends " (locked)" to a disabled stage button; the newline after a name
            // proves the button carries no such mark.
            Assert.Contains("button NORMAL_Stage1\n", shown);
            Assert.Contains("button NORMAL_Stage2 (locked)", shown);
            Assert.Contains("button ENDRESS_Stage1\n", shown);
            // A locked stage leaves the content on StageSelect, while an open one must load build
            // index 1 within five seconds.
            s.Click("NORMAL_Stage2");
            s.Wait(2f);
            Assert.Equal("StageSelect", Content());
            s.Click("NORMAL_Stage1");
            Assert.True(s.WaitUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 1, 5f));
        }

        /// <summary>Builds 2, 3 and 6 record no stage clear, so their second stage is open from a fresh start.</summary>
        [Theory]
        [InlineData(2)]
        [InlineData(3)]
        [InlineData(6)]
        public void SecondStageOfBuildsThatRecordNoClearIsEnteredFromAFreshStart(int build)
        {
            var s = Start(build: build);
            s.Click("Start");
            s.Wait(2f);
            s.Click("NORMAL_Stage2");
            Assert.True(s.WaitUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 1, 5f));
        }

        [Fact]
        public void RankingsTabShowsSeededRowsAndPagesWithButtonsAndSwipes()
        {
            var s = Start();
            s.Click("Rankings");
            s.Wait(2f);
            Assert.Contains("障害物を合計10個よけよう", s.Show());
            s.Click("RankingTabButton");
            s.Wait(2f);
            Assert.Contains("text ScoreText: 50", s.Show());
            // getRankingId_ of the page named RankingParent1 moves from 0 to 1 on Next and back to
            // 0 after a 600-pixel drag to the left.
            var centre = Object.FindObjectsOfType<RankingParent>().Single(p => p.name == "RankingParent1");
            Assert.Equal(0, centre.getRankingId_);
            s.Click("Next");
            s.Wait(3f);
            Assert.Equal(1, centre.getRankingId_);
            s.Drag("ScrollRect", -600, 0);
            s.Wait(3f);
            Assert.Equal(0, centre.getRankingId_);
            s.Click("AchieveTabButton");
            s.Wait(2f);
            Assert.Contains("障害物を合計10個よけよう", s.Show());
        }

        /// <summary>A slide pressed while the tab changes to achievements keeps no tab from opening.</summary>
        [Fact]
        public void RankingTabOpensAgainAfterASlidePressedDuringATabChange()
        {
            var s = Start();
            s.Click("Rankings");
            s.Wait(2f);
            s.Click("RankingTabButton");
            s.Wait(2f);
            s.Click("AchieveTabButton");
            // Next is pressed at once after AchieveTabButton, while that tab change is still
            // running; the ranking rows must still come back later.
            s.Click("Next");
            s.Wait(3f);
            s.Click("RankingTabButton");
            s.Wait(2f);
            Assert.Contains("text ScoreText: 50", s.Show());
        }

        [Fact]
        public void DebugResetMakesFreshSaveAndIgnoresASecondPress()
        {
            var dir = Dirs.Temp();
            var s = Start(dir);
            GameManager._Instance.GetUserDataManager.IsUserData._LastInputName = "OLD";
            s.Click("SaveDataInitButton");
            // The second press comes before the one-second wait; Skip(1) with Single needs exactly
            // two matching log lines over the whole session, the start included.
            s.Click("SaveDataInitButton");
            s.Wait(1f);
            Assert.Single(s.Log.Where(l => l == "セーブデータを初期化、生成します").Skip(1));
            var data = GameManager._Instance.GetUserDataManager.IsUserData;
            Assert.Equal(UserData.cDEFAULT_PLAYER_NAME, data._LastInputName);
            // The reset save holds five achievement entries and the default name; starting again
            // on the same dir reads five back, so the reset reached disk.
            Assert.Equal(5, data._AchieveSaveList.Count);
            Start(dir);
            Assert.Equal(5, GameManager._Instance.GetUserDataManager.IsUserData._AchieveSaveList.Count);
        }
    }
}
