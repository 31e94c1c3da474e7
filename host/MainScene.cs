// Scene 0 (Main): the objects a Unity scene file holds for the title, sub menu, stage select,
// achievements and rankings, the managers kept across scene loads and the common windows.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using GarroRen;
using MainTitle;
using SelraRia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// Builds the Main scene in code. Build loads the minigame's master data once, then creates the
    /// managers, the common canvas, the window system and the four contents, hands each component
    /// its references by field name, and binds buttons to handler names.
    /// </summary>
    public static class MainScene
    {
        /// <summary>The master data of the build's minigame (src/Data/MiniGameNN).</summary>
        public static string GameData(string file)
        {
            // Picks the folder of the session's minigame and falls back to 10 when there is no
            // session. "00" pads the number to two digits, so minigame 1 gives "MiniGame01" and
            // the default gives "MiniGame10". Path.Combine then joins the file name with the
            // platform's separator.
            return Path.Combine("MiniGame" + (HostSession.Current?.MiniGame ?? 10).ToString("00"), file);
        }

        /// <summary>
        /// Step order follows the data flow. The master data is read first because the managers and
        /// the contents built later receive it. Everything created here sits at the scene root
        /// unless a parent is passed.
        /// </summary>
        public static void Build()
        {
            // Each data object is loaded once and shared. The stages go to StageSelect and
            // AchieveAndRanking, the rankings to UserDataManager and RankingManager, and the
            // achievements to UserDataManager, AchieveManager and the achieve tab.
            var stages = Data<StageMasterData>(GameData("StageMasterData.json"));
            var rankings = Data<RankingMasterData>(GameData("RankingMasterData.json"));
            var firstRankings = Data<RankingFirstData>(GameData("RankingFirstData.json"));
            var achieves = Data<MiniGame_AchieveData>(GameData("MiniGame_AchieveData.json"));

            MainCamera(new Vector3(0, 0, -10), 5f);

            // ---------------------------------------------------------------- managers
            var contents = Go("ContentsManager", null).AddComponent<ContentsManager>();
            // ContentsManager is told to open on the Title content first.
            Set(contents, "_FirstContets", ContentsManager.eContent.Title);

            // The four manager components share one GameObject. The Set calls below link them, so
            // GameManager reaches its siblings through its own fields.
            var gm = Go("GameManager", null, typeof(GameManager), typeof(UserDataManager), typeof(AchieveManager), typeof(TimeManager));
            var udm = gm.GetComponent<UserDataManager>();
            Set(udm, "_RankingMasterData", rankings);
            Set(udm, "_RankingFirstData", firstRankings);
            Set(udm, "_AchieveData", achieves);
            // AchieveManager gets the same achievement object as UserDataManager, not a second
            // copy read from disk.
            Set(gm.GetComponent<AchieveManager>(), "_AchieveData", achieves);
            Set(gm.GetComponent<GameManager>(), "_UserDataManager", udm);
            Set(gm.GetComponent<GameManager>(), "_AchieveManager", gm.GetComponent<AchieveManager>());
            Set(gm.GetComponent<GameManager>(), "_TimeManager", gm.GetComponent<TimeManager>());

            AssetBundles();
            Go("PauseManager", null, typeof(PauseManager));
            Go("TouchManager", null, typeof(TouchManager));
            Go("StorageDataSystem", null, typeof(StorageDataSystem));
            Sound();
            Fades();

            // ---------------------------------------------------------------- common canvas
            var canvas = Ui("CommonCanvas", null, typeof(Canvas)).AddComponent<CommonCanvas>();
            // The sort orders are 10 here, 20 for WindowSystem and 100 for FadeSystem. Unity draws
            // a higher order on top, so windows cover this canvas and fades cover everything.
            canvas.GetComponent<Canvas>().sortingOrder = 10;
            Fill(canvas);
            var header = canvas.GetHeader;
            // The back button, the right button and the title text are moved under the header's
            // _Main object. Passing false keeps their local position values, and the three now
            // follow _Main's transform and active state.
            foreach (var f in new[] { "_BackButton", "_RightButton", "_TitleText" })
                Get<Component>(header, f).transform.SetParent(Get<GameObject>(header, "_Main").transform, false);
            Wire(Get<ButtonBase>(header, "_BackButton"), header, "OnClickBackButton");
            // The header's right button opens the pause panel, which then receives its four
            // buttons below.
            Wire(Get<ButtonBase>(header, "_RightButton"), canvas, "OnClickPouseStart");
            var pause = Get<GameObject>(canvas, "_Pouse").transform;
            Button("ResumeButton", pause, canvas, "OnClickPouseEnd");
            Button("RetryButton", pause, canvas, "OnClickReStartGame");
            Button("SoundButton", pause, canvas, "OnClickSoundWindow");
            Button("TitleButton", pause, canvas, "OnClickReturnTitle");
            var ad = Get<AdArea>(canvas, "_AdArea");
            // The ad's RawImage is made clickable by adding a Button to its object. A click calls
            // JumpWebSite on the AdArea.
            Get<RawImage>(ad, "_AdButtonRawImage").gameObject.AddComponent<Button>().onClick.AddPersistentListener(ad, "JumpWebSite");
            Button("CashClearButton", ad.transform, ad, "CashAllClearButton");
            var sound = Get<Window_Sound>(canvas, "_SoundWindow");
            // On and off share one handler per channel. The bool argument (true for on, false for
            // off) is what tells them apart.
            Wire(Get<ButtonBase>(sound, "_BgmOnButton"), sound, "OnClickBGMButton", true);
            Wire(Get<ButtonBase>(sound, "_BgmOffButton"), sound, "OnClickBGMButton", false);
            Wire(Get<ButtonBase>(sound, "_SeOnButton"), sound, "OnClickSEButton", true);
            Wire(Get<ButtonBase>(sound, "_SeOffButton"), sound, "OnClickSEButton", false);
            Button("CloseButton", sound.transform, sound, "OnClickCloseButton");
            // The sound window starts hidden, after its buttons are wired.
            sound.gameObject.SetActive(false);
            // The knockout counter gets three digit images placed directly under the sub header.
            // Its ten sprites are built in order, so index i holds "Number" + i.
            Set(canvas.GetSubHeader_.GetComponentInChildren<HeaderKnockoutCount>(true), "_CountImageList",
                Enumerable.Range(0, 3).Select(i => Ui("Count" + i, canvas.GetSubHeader_.transform, typeof(Image)).GetComponent<Image>()).ToList());
            Set(canvas.GetSubHeader_.GetComponentInChildren<HeaderKnockoutCount>(true), "_CountSpriteList",
                Enumerable.Range(0, 10).Select(i => Sprite("Number" + i)).ToList());
            // The timer gets six digit images, placed under the timer's own transform rather than
            // the sub header, and the same ten number sprites in order.
            Set(canvas.GetSubHeader_.getHeaderTimeCount, "TimeImageList_", Enumerable.Range(0, 6).Select(i => Ui("Time" + i, canvas.GetSubHeader_.getHeaderTimeCount.transform, typeof(Image)).GetComponent<Image>()).ToList());
            Set(canvas.GetSubHeader_.getHeaderTimeCount, "TimeSpriteList_", Enumerable.Range(0, 10).Select(i => Sprite("Number" + i)).ToList());
            // The start/end effect gets a looping Idle clip and four one-shot clips of length 1.
            // MiniGame01's Build later replaces this controller.
            Get<Animator>(canvas, "_GameStartEndEfect").runtimeAnimatorController = Controller(
                Clip("Idle", 1f, true), Clip("GameStart", 1f), Clip("GameEnd", 1f), Clip("EnemyKill", 1f), Clip("AllStageClear", 1f));

            // ---------------------------------------------------------------- windows
            var ws = Ui("WindowSystem", null, typeof(Canvas)).AddComponent<WindowSystem>();
            ws.GetComponent<Canvas>().sortingOrder = 20;
            var background = Ui("WindowBackground", ws.transform, typeof(Image), typeof(Animator));
            // With raycastTarget off, the dimming background is skipped by Unity's UI raycasts, so
            // it does not catch clicks meant for the windows.
            background.GetComponent<Image>().raycastTarget = false;
            // The background's controller is built with no clips.
            background.GetComponent<Animator>().runtimeAnimatorController = Controller();
            Set(ws, "_BackgroundImage", background.GetComponent<Image>());
            Set(ws, "_BackgroundAnimator", background.GetComponent<Animator>());
            Set(ws, "_WindowCanvas", ws.GetComponent<Canvas>());
            // WindowBaseList is created at the scene root, not under WindowSystem, and its
            // WindowArea is a child of the list.
            var list = Ui("WindowBaseList", null).AddComponent<WindowBaseList>();
            Set(ws, "_WindowBaseList", list);
            Set(list, "_WindowArea", Ui("WindowArea", list.transform));
            // Each window is registered under its id, and each is built from a prefab by the
            // helper methods at the end of this class.
            Set(list, "_WindowList", new List<WindowSystem.WindowList>
            {
                new WindowSystem.WindowList { _Id = WindowSystem.eWindowListId.TUTORIAL_WINDOW, _Window = Tutorial() },
                new WindowSystem.WindowList { _Id = WindowSystem.eWindowListId.HOMEPAGE_WINDOW, _Window = WebJump() },
                new WindowSystem.WindowList { _Id = WindowSystem.eWindowListId.RANKIN_WINDOW, _Window = RankIn() },
                new WindowSystem.WindowList { _Id = WindowSystem.eWindowListId.RANKING_WINDOW, _Window = RankingWindow() },
            });
            // The build's particles, as its scene 0 holds them: the minigame's list (MiniGameNNScene.Particles).
            Set(Make<ParticleManager>("ParticleManager", null), "_SetParticleList",
                HostSession.Current?.GameScene?.GetMethod("Particles")?.Invoke(null, null) ?? new List<ParticleManager.CreateParticle>());

            // ---------------------------------------------------------------- contents
            var scene = Go("MainSceneManager", null).AddComponent<MainSceneManager>();
            // This manager identifies its scene as Main.
            Set(scene, "_ThisScene", ContentsManager.eScene.Main);
            // The contents are listed in this order: Title, SubMenu, StageSelect,
            // AchieveAndRanking.
            var all = new List<ContentsBase> { Title(), SubMenu(), StageSelect(stages), AchieveAndRanking(stages, rankings, achieves) };
            Set(scene, "_ContentsList", all);
            // All four contents start inactive. The first one to show is the Title set on
            // ContentsManager above.
            foreach (var c in all) c.gameObject.SetActive(false);

            var debug = Go("Debug", null).AddComponent<CommonDebugData>();
            Button("SaveDataInitButton", debug.transform, debug, "SaveDataInit");
            // This button calls DebugButton with the string argument "test". SaveDataInitButton
            // passes no argument.
            Button("DebugButton", debug.transform, debug, "DebugButton", "test");
        }

        static void AssetBundles()
        {
            // One GameObject carries the storage, the version, the loader and the manager. The
            // following Set calls link them to one another.
            var go = Go("AssetBundleManager", null, typeof(AssetBundleStorage), typeof(AssetBundleVersion), typeof(AssetBundleLoader), typeof(AssetBundleManager));
            var ads = Go("TestAdsAssetBundle", go.transform).AddComponent<TestAdsAssetBundle>();
            Set(ads, "_AssetDataId", AssetBundleManager.eAssetData.TEST_ADSIMAGE);
            // The storage lists a single bundle, the test ads bundle, under the TEST_ADSIMAGE id.
            Set(go.GetComponent<AssetBundleStorage>(), "_AssetBundleBaseList", new List<AssetBundleBase> { ads });
            // The loader and the manager receive the same AssetBundleVersion component.
            Set(go.GetComponent<AssetBundleLoader>(), "_AssetBundleVersion", go.GetComponent<AssetBundleVersion>());
            var manager = go.GetComponent<AssetBundleManager>();
            Set(manager, "_AssetBundleLoader", go.GetComponent<AssetBundleLoader>());
            Set(manager, "_AssetBundleStorage", go.GetComponent<AssetBundleStorage>());
            Set(manager, "_AssetBundleVersion", go.GetComponent<AssetBundleVersion>());
        }

        static void Sound()
        {
            var sm = Go("SoundManager", null).AddComponent<OBVIVEXSoundManager>();
            // ReadAllLines throws if SoundList.csv is missing. Skip(1) drops the header row, and
            // lines without a comma, such as blank ones, are dropped too. Each kept row gives one
            // clip named after its first column: a row "Jump,x" yields a clip named "Jump".
            var clips = File.ReadAllLines(Path.Combine(DataDir, "SoundList.csv")).Skip(1).Where(l => l.Contains(','))
                .Select(l => l.Split(',')).Select(r => new AudioClip(r[0], 1f)).ToList();
            Set(sm, "_SoundList", clips);
            // Fill runs after _SoundList is set.
            Fill(sm);
        }

        static void Fades()
        {
            // The fade canvas has sort order 100, the highest here, so a fade covers the common
            // canvas and the windows.
            var fs = Ui("FadeSystem", null, typeof(Canvas)).AddComponent<FadeSystem>();
            fs.GetComponent<Canvas>().sortingOrder = 100;
            var list = new List<FadeSystem.FadeList>();
            foreach (var type in new[] { FadeSystem.eFadeType.TestFade, FadeSystem.eFadeType.GameWindowFade })
            {
                // There is one FadeInOut per fade type, named after the type and stretched over
                // the fade canvas.
                var fade = Make<FadeInOut>(type.ToString(), fs.transform);
                Stretch(fade.gameObject);
                // A disabled Image is not drawn, so neither fade covers the screen until it is
                // used.
                Get<Image>(fade, "_FadeImage").enabled = false;
                list.Add(new FadeSystem.FadeList { _FadeType = type, _Fade = fade });
            }
            // The list pairs each fade type with its object, in the order TestFade then
            // GameWindowFade.
            Set(fs, "_FadeList", list);
        }

        /// <summary>A full-screen scroll view whose content holds that many screen-wide pages side by side.</summary>
        static void Pages(ScrollRect scroll, int pages)
        {
            ((RectTransform)scroll.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            // The content is one screen high and as wide as the number of pages times the screen
            // width. On a 1080-pixel-wide screen with 3 pages it is 3240 wide. Screen is read when
            // this runs.
            scroll.content.sizeDelta = new Vector2(Screen.width * pages, Screen.height);
        }

        /// <summary>Stretches a UI object over its parent (a full-screen panel).</summary>
        public static void Stretch(GameObject go)
        {
            // The explicit cast throws InvalidCastException if the object has only a plain
            // Transform, so only UI objects may be passed.
            var rt = (RectTransform)go.transform;
            // Anchors from 0 to 1 with a zero sizeDelta make the rect exactly the parent's size.
            rt.anchorMin = Vector2.zero; rt.anchorMax = Vector2.one; rt.sizeDelta = Vector2.zero;
        }

        /// <summary>
        /// Shared setup for the four contents. Each one is created at the root, given its content
        /// id and given its own setting parameter object.
        /// </summary>
        static T Content<T>(string name, ContentsManager.eContent id, CommonSettingParameter setting) where T : ContentsBase
        {
            var c = Make<T>(name, null);
            c._ThisContent = id;
            Set(c, "_CommonSettingParameter", setting);
            return c;
        }

        static Title Title()
        {
            // The title shows only the ad area, with no main header or back button.
            var t = Content<Title>("Title", ContentsManager.eContent.Title, new CommonSettingParameter { _Ad = true });
            Button("Start", t.transform, t, "OnClickStartButton");
            Button("SubMenu", t.transform, t, "OnClickSubMenu");
            Button("HowTo", t.transform, t, "OnClickHowToButton");
            Button("Rankings", t.transform, t, "OnClickAchieveAndRankingButton");
            Button("HomePage", t.transform, t, "OnClickHomePageButton");
            return t;
        }

        static SubMenu SubMenu()
        {
            // The sub menu shows the main header and the ad.
            var s = Content<SubMenu>("SubMenu", ContentsManager.eContent.SubMenu, new CommonSettingParameter { _MainHeader = true, _Ad = true });
            Button("Sound", s.transform, s, "OnClickSoundButton");
            Button("OfficialSite", s.transform, s, "OnClickOfficialHPButton");
            Button("Review", s.transform, s, "OnClickReviewButton");
            Button("TellAFriend", s.transform, s, "OnClickFriendButton");
            Button("Return", s.transform, s, "OnClickReturnButton");
            return s;
        }

        static StageSelect StageSelect(StageMasterData stages)
        {
            // Stage select shows the main header, the back button and the ad.
            var s = Content<StageSelect>("StageSelect", ContentsManager.eContent.StageSelect,
                new CommonSettingParameter { _MainHeader = true, _BackButton = true, _Ad = true });
            Set(s, "_StageMasterData", stages);
            var windows = new List<StageModeWindowBase>();
            // One window per stage type, one button per stage of that type, as the scene lays them out.
            foreach (var type in stages._StageList.Select(p => p._StageType).Distinct())
            {
                // The windows sit under the content's _ScrollContent object.
                var w = Make<StageModeWindowBase>("StageWindow_" + type, Get<GameObject>(s, "_ScrollContent").transform);
                int n = stages._StageList.Count(p => p._StageType == type);
                Set(w, "_StageTypeList", new List<StageParam.eSTAGE_TYPE> { type });
                Set(w, "_StageButtonList", Enumerable.Range(0, n).Select(i =>
                {
                    // Button names count from 1, so the first stage of type A is "A_Stage1". Each
                    // button also gets a 2D box collider.
                    var b = Make<StageButtonBase>(type + "_Stage" + (i + 1), w.transform);
                    b.gameObject.AddComponent<BoxCollider2D>();
                    return b;
                }).ToList());
                // There are n open markers, matching the buttons in count and numbering, so
                // "A_Open1" pairs with "A_Stage1".
                Set(w, "_OpenStageButtonList", Enumerable.Range(0, n).Select(i => Ui(type + "_Open" + (i + 1), w.transform)).ToList());
                windows.Add(w);
            }
            Set(s, "_StageSelectWindowList", windows);
            Button("Return", s.transform, s, "OnClickReturnButton");
            return s;
        }

        static AchieveAndRanking AchieveAndRanking(StageMasterData stages, RankingMasterData rankings, MiniGame_AchieveData achieves)
        {
            // The achievement and ranking screen shows the main header and the back button, but no
            // ad.
            var a = Content<AchieveAndRanking>("AchieveAndRanking", ContentsManager.eContent.AchieveAndRanking,
                new CommonSettingParameter { _MainHeader = true, _BackButton = true });
            Set(a, "_StageMasterData", stages);
            Wire(Get<ButtonBase>(a, "_AchieveTabButton"), a, "OnButtonAchieveTab");
            Wire(Get<ButtonBase>(a, "_RankingTabButton"), a, "OnButtonRankingTab");
            Button("Return", a.transform, a, "OnClickReturnButton");

            var tab = Get<AchieveTab>(a, "_AchieveTab");
            // Only the first sheet is counted. An empty sheets collection throws here. Each
            // achievement row gets cACHIEVE_RANK_MAX rank images, named from Rank0.
            Set(tab, "_AchieveList", Enumerable.Range(0, achieves.sheets[0].list.Count).Select(i =>
            {
                var b = Make<AchieveBase>("Achieve" + i, tab.transform);
                Set(b, "_AchieveRankImageList", Enumerable.Range(0, AchieveManager.cACHIEVE_RANK_MAX)
                    .Select(r => Ui("Rank" + r, b.transform, typeof(Image)).GetComponent<Image>()).ToList());
                return b;
            }).ToList());

            var rm = Get<RankingManager>(a, "_RankingManager");
            Set(rm, "_RankingMasterData", rankings);
            Set(rm, "_ScrollSpeed", 0.5f);
            // Sprite names run from 1 to 5, so index 0 holds "Rank1" and "RankingBase1".
            Set(rm, "_RankSpriteList", Enumerable.Range(1, 5).Select(i => Sprite("Rank" + i)).ToList());
            Set(rm, "_RankingBaseSpriteList", Enumerable.Range(1, 5).Select(i => Sprite("RankingBase" + i)).ToList());
            var scroll = Get<ScrollRect>(rm, "_ScrollRect");
            Set(rm, "_ScrollRectTransform", scroll.transform);
            var parent = Get<GameObject>(rm, "_RankingBaseParent");
            // The ranking base parent becomes the scroll content, and Pages sizes it to three
            // screens. The three RankingParents below match those three pages.
            scroll.content = (RectTransform)parent.transform;
            Pages(scroll, 3);
            Set(rm, "_RankingParentList", Enumerable.Range(0, 3).Select(i => RankingParent("RankingParent" + i, parent.transform)).ToList());
            // The toggle base is hidden.
            Get<Toggle>(rm, "_ToggleBase").gameObject.SetActive(false);
            var next = Make<ButtonBase>("Next", rm.transform);
            var back = Make<ButtonBase>("Back", rm.transform);
            Wire(next, rm, "OnButtonScrollNext");
            Wire(back, rm, "OnButtonScrollBack");
            // The list holds the next button first, then the back button.
            Set(rm, "ScrollButtons_", new List<ButtonBase> { next, back });
            return a;
        }

        static RankingParent RankingParent(string name, Transform parent)
        {
            var p = Make<RankingParent>(name, parent);
            // Each parent holds five rows, named Row1 to Row5.
            Set(p, "_RankingBaseList", Enumerable.Range(1, 5).Select(i => Make<RankingBase>("Row" + i, p.transform)).ToList());
            return p;
        }

        // ---------------------------------------------------------------- window prefabs
        static Window_Tutorial Tutorial()
        {
            var w = Prefab<Window_Tutorial>("Window_Tutorial");
            var snap = Get<ScrollRectSnap>(w, "_ScrollRect");
            // A new Pages object becomes the snap view's content. It is sized to three screens,
            // and horizontalPages is set to the same 3.
            snap.content = (RectTransform)Ui("Pages", snap.transform).transform;
            Pages(snap, 3);
            snap.horizontalPages = 3;
            // The page dot gets its Image assigned as InternalImage. It starts hidden and is
            // stored as the current-page object.
            var dot = Make<WindowPageObject>("PageDot", w.transform);
            dot.InternalImage = dot.gameObject.AddComponent<Image>();
            dot.gameObject.SetActive(false);
            Set(w, "_CurrentPageObject", dot.gameObject);
            // Both arrows call one handler: true for the right arrow, false for the left.
            Get<Button>(w, "_RightArrowButton").onClick.AddPersistentListener(w, "OnClickScrollMoveButton", true);
            Get<Button>(w, "_LeftArrowButton").onClick.AddPersistentListener(w, "OnClickScrollMoveButton", false);
            Button("CloseButton", w.transform, w, "OnClickCloseButton");
            return w;
        }

        static Window_WebJump WebJump()
        {
            var w = Prefab<Window_WebJump>("Window_WebJump");
            Button("JumpButton", w.transform, w, "OnClickWebJumpButton");
            Button("CloseButton", w.transform, w, "OnClickCloseButton");
            return w;
        }

        static Window_RankIn RankIn()
        {
            var w = Prefab<Window_RankIn>("Window_RankIn");
            // _LimitNameVal is 8. Every change to the input field also calls ValidateInput.
            Set(w, "_LimitNameVal", 8);
            Set(w, "_RankSpriteList", Enumerable.Range(1, 5).Select(i => Sprite("Rank" + i)).ToList());
            // The rank-in window's digit images are parented to the window itself, not to its
            // counters. They use the same 6 time digits, 3 count digits and Number0 to Number9
            // sprites as the common canvas.
            Set(Get<HeaderTimeCount>(w, "_TimeCount"), "TimeImageList_", Enumerable.Range(0, 6).Select(i => Ui("Time" + i, w.transform, typeof(Image)).GetComponent<Image>()).ToList());
            Set(Get<HeaderTimeCount>(w, "_TimeCount"), "TimeSpriteList_", Enumerable.Range(0, 10).Select(i => Sprite("Number" + i)).ToList());
            Set(Get<HeaderKnockoutCount>(w, "_KnockoutCount"), "_CountImageList", Enumerable.Range(0, 3).Select(i => Ui("Count" + i, w.transform, typeof(Image)).GetComponent<Image>()).ToList());
            Set(Get<HeaderKnockoutCount>(w, "_KnockoutCount"), "_CountSpriteList", Enumerable.Range(0, 10).Select(i => Sprite("Number" + i)).ToList());
            Wire(Get<ButtonBase>(w, "_CloseButton"), w, "OnClickClose");
            Get<InputField>(w, "_InputField").onValueChanged.AddPersistentListener(w, "ValidateInput");
            return w;
        }

        static Window_Ranking RankingWindow()
        {
            var w = Prefab<Window_Ranking>("Window_Ranking");
            Set(w, "_RankSpriteList", Enumerable.Range(1, 5).Select(i => Sprite("Rank" + i)).ToList());
            Set(w, "_RankingBaseSpriteList", Enumerable.Range(1, 5).Select(i => Sprite("RankingBase" + i)).ToList());
            var p = Get<RankingParent>(w, "_RankingParent");
            // The window's existing RankingParent gets five rows, filled the same way the
            // RankingParent helper fills new ones.
            Set(p, "_RankingBaseList", Enumerable.Range(1, 5).Select(i => Make<RankingBase>("Row" + i, p.transform)).ToList());
            Button("CloseButton", w.transform, w, "OnClickClose");
            return w;
        }
    }
}
