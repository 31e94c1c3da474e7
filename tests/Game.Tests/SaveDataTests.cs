using System;
using System.IO;
using System.Linq;
using Common;
using Host;
using Xunit;

namespace Game.Tests
{
    /// <summary>The engine is one per process: every test class runs in this collection, one at a time.</summary>
    [CollectionDefinition("Engine", DisableParallelization = true)]
    public class EngineCollection { }

    public static class Dirs
    {
        public static string Temp()
        {
            // "N" gives 32 hex digits without dashes; the new GUID keeps each test's save apart.
            var d = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(d);
            return d;
        }
    }

    /// <summary>Steps the minigame tests share.</summary>
    public static class Steps
    {
        public static void BackToStageSelect(HostSession s)
        {
            Assert.True(s.WaitUntil(() => HostSession.Content == ContentsManager.eContent.StageSelect, 30f));
        }

        /// <summary>The new-record window: a name typed, closed, the ranking shown and closed; back at the stage select.</summary>
        public static void EnterRecord(HostSession s, string name)
        {
            // Window names carry the "(Clone)" suffix of instantiated prefabs.
            Assert.True(s.WaitUntil(() => HostSession.Find("Window_RankIn(Clone)") != null, 10f));
            s.Wait(1f);
            s.Type("InputField", name);
            Assert.True(s.Click("CloseButton"));
            Assert.True(s.WaitUntil(() => HostSession.Find("Window_Ranking(Clone)") != null, 5f));
            s.Wait(1f);
            Assert.True(s.Click("CloseButton"));
            BackToStageSelect(s);
        }
    }

    [Collection("Engine")]
    public class SaveDataTests
    {
        [Fact]
        public void FirstStartCreatesSeededSaveAndSecondStartLoadsIt()
        {
            var dir = Dirs.Temp();
            var first = new HostSession(10, dir);
            Assert.True(first.WaitUntil(() => GameManager._Instance.GetInitEnd));
            var udm = GameManager._Instance.GetUserDataManager;
            Assert.True(udm.isFirstPlay_);
            // The save file is written on the very first start, not only when saving later.
            Assert.True(File.Exists(Path.Combine(dir, "Minigame10", "UserData")));
            var seeded = SceneKit.Data<RankingFirstData>(MainScene.GameData("RankingFirstData.json"));
            var rankings = SceneKit.Data<RankingMasterData>(MainScene.GameData("RankingMasterData.json"));
            var id = rankings._DataList[0].RankingId_;
            // The first seeded score list fills the ranking with the first master id.
            Assert.Equal(seeded.ScoreList_[0].FirstScoreList_, udm.IsUserData._ScoreDataList[id].Select(s => s._Score));
            udm.IsUserData._LastInputName = "SAVED";
            // Only advances 0.1 s; the result is ignored.
            first.WaitUntil(() => false, 0.1f);
            // The save is started by hand after the name is changed, so the second start has
            // something to load.
            GameManager._Instance.StartCoroutine(udm.SaveUd(udm.IsUserData));

            // Same directory, so this start must load the save rather than seed a new one.
            new HostSession(10, dir);
            Assert.True(HostSession.Current.WaitUntil(() => GameManager._Instance.GetInitEnd));
            udm = GameManager._Instance.GetUserDataManager;
            Assert.False(udm.isFirstPlay_);
            Assert.Equal("SAVED", udm.IsUserData._LastInputName);
        }

        [Fact]
        public void UnreadableSaveIsMadeAfreshWithTheSeededRankings()
        {
            var dir = Dirs.Temp();
            Directory.CreateDirectory(Path.Combine(dir, "Minigame10"));
            File.WriteAllText(Path.Combine(dir, "Minigame10", "UserData"), "not a save");
            var s = new HostSession(10, dir);
            // An unreadable save must not block start-up; it is replaced within 5 s.
            Assert.True(s.WaitUntil(() => GameManager._Instance.GetInitEnd, 5f));
            var seeded = SceneKit.Data<RankingFirstData>(MainScene.GameData("RankingFirstData.json"));
            var id = SceneKit.Data<RankingMasterData>(MainScene.GameData("RankingMasterData.json"))._DataList[0].RankingId_;
            var data = GameManager._Instance.GetUserDataManager.IsUserData;
            Assert.Equal(seeded.ScoreList_[0].FirstScoreList_, data._ScoreDataList[id].Select(x => x._Score));
        }
    }
}
