// Scene 1 (Game) of MiniGame09's build: the quick-draw duel, as its scene file holds it.
// The characters stand at x -2 and 2 before the 3D camera; a full-screen 2D box (TouchArea) before the 2D camera takes every tap.
// Placeholder art with texts, so `show` tells what the screen shows: the cue "!" (Cue, or Feint for the dummy),
// a lit win point (LeftWin / RightWin), a foul mark (x), the names (LeftName / RightName).
using System.Collections.Generic;
using System.Linq;
using Common;
using MiniGame09;
using SelraRia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// Builds MiniGame09's game scene by code and keeps no state of its own; Build is the only
    /// public entry, and Timing and Character make the parts it wires together.
    /// </summary>
    public static class MiniGame09Scene
    {
        /// <summary>
        /// Wires both ray cameras, the stage and its characters, the win points, the foul marks,
        /// the cue icons, the touch area, one timing component per stage type and the versus guide,
        /// then hands the stage to GameScene.
        /// </summary>
        public static void Build()
        {
            var camera = MainCamera(new Vector3(0f, 1f, -8f));
            var camera2D = PixelCamera("2DCamera", new Vector3(0f, 0f, -10f));
            var ray = Go("RayManager", null).AddComponent<RayManager>();
            Set(ray, "_2DCamera", camera2D);
            Set(ray, "_3DCamera", camera.GetComponent<Camera>());
            // Only the 2D mask is set, to Default; TouchArea keeps the Default layer a new
            // GameObject starts on, so the 2D ray can hit it.
            Set(ray, "_LayerMask2D", (LayerMask)LayerMask.GetMask("Default"));

            var stage = Go("GameStage", null);
            // The stage is deactivated before any component is added, so Unity holds back each
            // component's Awake until the stage is activated, after all the references below have
            // been set.
            stage.SetActive(false);
            var gs = stage.AddComponent<MiniGame09_GameStage>();
            gs._ThisContent = ContentsManager.eContent.GameStage;
            Set(gs, "_StageMasterData", Data<StageMasterData>(MainScene.GameData("StageMasterData.json")));
            Set(gs, "_StageLevelMasterData", Data<MiniGame09_StageLevelData>(MainScene.GameData("MiniGame09_StageLevelData.json")));
            Set(gs, "_CommonSettingParameter", new CommonSettingParameter { _MainHeader = true, _PauseButton = true, _StageName = true });
            var canvas = Ui("Canvas", stage.transform, typeof(Canvas)).transform;

            var models = Go("ModelObjectManager", stage.transform).AddComponent<ModelObjectManager>();
            Set(models, "ModelList_", new List<ModelObjectManager.ModelList>
            {
                new ModelObjectManager.ModelList { _ModelType = ModelObjectBase.eMODEL_TYPE.PLAYER, _ModelObjectBase = new List<ModelObjectBase> { Character("Samurai"), Character("Player2") } },
                new ModelObjectManager.ModelList { _ModelType = ModelObjectBase.eMODEL_TYPE.ENEMY, _ModelObjectBase = new List<ModelObjectBase> { Character("Ronin"), Character("Ninja") } },
            });
            var characters = Go("CharacterManager", stage.transform).AddComponent<MiniGame09_CharacterManager>();
            Set(characters, "_ModelObjectManager", models);
            Set(characters, "_GameStage", gs);
            Set(characters, "_StageCharacterData", Data<MiniGame09_StageCharacterData>(MainScene.GameData("MiniGame09_StageCharacterData.json")));
            // Builds each side the same way, and the target field names come from the side string:
            // "Right" sets _CharacterRightPosition and _RightWinPoint, with its position at x 2.
            foreach (var (side, x) in new[] { ("Left", -2f), ("Right", 2f) })
            {
                var at = Go("Character" + side + "Position", stage.transform);
                at.transform.localPosition = new Vector3(x, 0f, 0f);
                Set(characters, "_Character" + side + "Position", at);
                var points = Ui(side + "WinPoint", canvas).AddComponent<MiniGame09_WinPointManager>();
                Set(points, "_NameText", Ui(side + "Name", points.transform, typeof(Text)).GetComponent<Text>());
                // Each side gets its own point prefab.
                var point = Prefab<MiniGame09_WinPointBase>(side + "Point");
                // The "●" text is a child of the prefab's _WinImage object, so it shows whenever
                // that image's object is shown.
                Ui(side + "Win", Get<Image>(point, "_WinImage").transform, typeof(Text)).GetComponent<Text>().text = "●";
                Set(points, "_NowPointBase", point);
                Fill(points);
                Set(characters, "_" + side + "WinPoint", points);
            }
            Set(gs, "_CharacterManager", characters);

            // Fouls: a mark per foul under each side's row, and the foul effect.
            var misses = Go("TouchMissManager", canvas).AddComponent<MiniGame09_TouchMissManager>();
            // A single foul mark, hidden when the scene starts.
            var mark = Ui("TouchMissIcon", misses.transform, typeof(Text));
            mark.GetComponent<Text>().text = "x";
            mark.SetActive(false);
            Set(misses, "_TouchMissIcon", mark);
            // One parent per side, named from the enum value, so LEFT gives "LEFTMiss".
            Set(misses, "TouchMissObjectList_", new[] { CommonDefine.eDIR.LEFT, CommonDefine.eDIR.RIGHT }
                .Select(d => new MiniGame09_TouchMissManager.TouchMissObject { _Parent = Ui(d + "Miss", misses.transform).transform, _PositionType = d }).ToList());
            // The foul effect has a one-second TouchMiss clip and starts hidden.
            var missEffect = Ui("TouchMissEfect", misses.transform, typeof(Animator));
            missEffect.GetComponent<Animator>().runtimeAnimatorController = Controller(Clip("TouchMiss", 1f));
            missEffect.SetActive(false);
            Set(misses, "_TouchMissEfect", missEffect.GetComponent<Animator>());
            Set(gs, "_TouchMissManager", misses);

            // The cue: the real icon and the dummy, under an icon object of 200x200.
            var icon = Ui("TouchTimingIcon", canvas).AddComponent<MiniGame09_TouchTimingIcon>();
            ((RectTransform)icon.transform).sizeDelta = new Vector2(200f, 200f);
            Set(icon, "_ThisRectTransform", icon.transform);
            // "Cue" goes to _TouchTimingIcon and "Feint" to _FeintIcon; both get the same START
            // and IN clips and the "!" text, and both start hidden.
            foreach (var name in new[] { "Cue", "Feint" })
            {
                var go = Ui(name, icon.transform, typeof(Animator), typeof(Text));
                go.GetComponent<Animator>().runtimeAnimatorController = Controller(Clip("START", 0.1f), Clip("IN", 0.3f));
                go.GetComponent<Text>().text = "!";
                go.SetActive(false);
                Set(icon, name == "Cue" ? "_TouchTimingIcon" : "_FeintIcon", go.GetComponent<Animator>());
            }

            var touch = Go("TouchArea", stage.transform, typeof(BoxCollider2D)).AddComponent<MiniGame09_TouchHitObject>();
            // The box takes the screen size as read during the build.
            touch.GetComponent<BoxCollider2D>().size = new Vector2(Screen.width, Screen.height);
            Set(touch, "_RayManager", ray);
            Set(gs, "_TouchHitObject", touch);

            var timings = Go("TouchTiming", stage.transform);
            // Maps each stage type to its timing component: the base class serves NORMAL, and its
            // two subclasses serve GIMMICK and BUTTLE.
            Set(gs, "_TouchTimingList", new List<ToutchTimingToStageType>
            {
                Timing<MiniGame09_TouchTimingBase>(timings, StageParam.eSTAGE_TYPE.NORMAL, ray, characters, gs, icon),
                Timing<MiniGame09_FeintTouchTiming>(timings, StageParam.eSTAGE_TYPE.GIMMICK, ray, characters, gs, icon),
                Timing<MiniGame09_ButtleTouchTiming>(timings, StageParam.eSTAGE_TYPE.BUTTLE, ray, characters, gs, icon),
            });

            // Versus mode's split-screen guide.
            var view = Ui("PlayerButtleView", canvas, typeof(Animator));
            // The versus guide has Start and Out clips of half a second each and starts hidden.
            view.GetComponent<Animator>().runtimeAnimatorController = Controller(Clip("Start", 0.5f), Clip("Out", 0.5f));
            view.SetActive(false);
            Set(gs, "_PlayerButtleView", view.GetComponent<Animator>());
            // Fill on the stage comes after every explicit Set on it.
            Fill(gs);

            var scene = GameScene<MiniGame09_SceneManager>(gs);
            Set(scene, "_GameStageContents", gs);
        }

        /// <summary>
        /// Adds a T to the shared TouchTiming object, so all three timing components sit side by
        /// side on it, each with the same ray, characters, stage and icon, and pairs it with its
        /// stage type.
        /// </summary>
        static ToutchTimingToStageType Timing<T>(GameObject parent, StageParam.eSTAGE_TYPE type, RayManager ray, MiniGame09_CharacterManager characters,
            MiniGame09_GameStage gs, MiniGame09_TouchTimingIcon icon) where T : MiniGame09_TouchTimingBase
        {
            var t = parent.AddComponent<T>();
            Set(t, "_RayManager", ray);
            Set(t, "_CharacterManager", characters);
            Set(t, "_GameStage", gs);
            Set(t, "_TouchTimingIcon", icon);
            Fill(t);
            return new ToutchTimingToStageType { _StageType = type, _TouchTiming = t };
        }

        /// <summary>A character: a model whose override controller plays the clips through the slots (slotNum picks the slot).</summary>
        static MiniGame09_Character Character(string name)
        {
            var go = GameObject.CreatePrefab(name, typeof(AnimationManager2));
            // The Animator, skinned mesh and event receiver all live on the child "Model", and the
            // behaviour reads them from there.
            var model = Go("Model", go.transform, typeof(Animator), typeof(SkinnedMeshRenderer), typeof(CharacterAnimationEvent));
            var slots = Controller(Clip("slot00", 0.5f), Clip("slot01", 0.5f), Clip("slot02", 0.5f));
            // Adds one transition per slot, keyed on the value of slotNum: slotNum 1 leads to
            // state "slot01".
            for (int i = 0; i < 3; i++) slots.AddTransition(null, "slot0" + i, "slotNum", i);
            var anim = go.GetComponent<AnimationManager2>();
            Set(anim, "_Animator", model.GetComponent<Animator>());
            Set(anim, "_OverrideAnimationController", new AnimatorOverrideController(slots));
            // The seven named clips; STAY is the only one that loops.
            Set(anim, "AnimationClipList_", new[] { Clip("STAY", 1f, true), Clip("ATACK", 0.5f), Clip("DAMAGE", 0.5f), Clip("MISS", 1f), Clip("WIN", 1f), Clip("LOSE", 1f), Clip("FEINT", 1f) }
                .Select(c => new AnimationManager2.ClipData { ClipName_ = c.name, AnimationClip_ = c }).ToList());
            // The behaviour is added last, once the model and animation manager it refers to
            // exist.
            var c9 = go.AddComponent<MiniGame09_Character>();
            Set(c9, "_AnimationEvent", model.GetComponent<CharacterAnimationEvent>());
            Set(c9, "_MeshRenderer", model.GetComponent<SkinnedMeshRenderer>());
            Set(c9, "_AnimationManager", anim);
            // Here the model object is the root, not the child "Model".
            Set(c9, "_ModelObject", go);
            return c9;
        }
    }
}
