// Scene 1 (Game) of MiniGame05's build: vegetable slicing, as its scene file holds it.
// The camera maps one world unit to one screen pixel. Every lane holds three 150-pixel targets at x = 315, 540, 765:
// level 0 one lane at y = 1100, level 1 a second lane at y = 800. The stage 0 explanation's targets are at y = 960.
using System.Collections.Generic;
using System.Linq;
using Common;
using MiniGame05;
using SelraRia;
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// Builds MiniGame05's game scene in code: one pixel-scale camera, the stage with its manager
    /// objects, the touch target and lane layouts, the vegetables, the two characters and the stage
    /// 0 explanation.
    /// </summary>
    public static class MiniGame05Scene
    {
        /// <summary>
        /// Manager objects are created together first and then wired to one another, because
        /// several of them reference each other. The stage is switched off and handed to the scene
        /// manager last.
        /// </summary>
        public static void Build()
        {
            // A half height of 960 centred on (540, 960) shows world y from 0 to 1920.
            var cam = MainCamera(new Vector3(540f, 960f, -10f), 960f).GetComponent<Camera>();
            int ui = LayerMask.NameToLayer("UI");

            var ray = Go("RayManager", null).AddComponent<RayManager>();
            Set(ray, "_2DCamera", cam);
            // The same orthographic camera serves both the 2D and the 3D ray, and the 2D ray only
            // considers the UI layer.
            Set(ray, "_3DCamera", cam);
            Set(ray, "_LayerMask2D", (LayerMask)LayerMask.GetMask("UI"));

            var data = Data<MiniGame05Data>(MainScene.GameData("MiniGame05Data.json"));
            var stage = Ui("GameStage", null).AddComponent<MiniGame05_GameStage>();
            stage._ThisContent = ContentsManager.eContent.GameStage;
            Set(stage, "_StageMasterData", Data<StageMasterData>(MainScene.GameData("StageMasterData.json")));
            Set(stage, "_RankingMasterData", Data<RankingMasterData>(MainScene.GameData("RankingMasterData.json")));
            Set(stage, "_CommonSettingParameter", new CommonSettingParameter { _MainHeader = true, _PauseButton = true });
            Set(stage, "_StageLevelData", Data<MiniGame05_StageLevel>(MainScene.GameData("MiniGame05_StageLevel.json")));
            var canvas = Ui("Canvas", stage.transform, typeof(Canvas));
            // The canvas is centred on the camera at 1080 × 1920, so its rect covers the whole
            // view.
            canvas.transform.position = new Vector3(540f, 960f, 0f);
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(1080f, 1920f);

            var main = Go("GameMain", stage.transform).AddComponent<MiniGame05_GameMain>();
            var characters = Go("CharacterManager", stage.transform).AddComponent<MiniGame05_CharacterManager>();
            var vegetables = Go("VegetableManager", stage.transform).AddComponent<MiniGame05_VegetableManager>();
            var touches = Ui("TouchObjectManager", canvas.transform).AddComponent<MiniGame05_TouchObjectManager>();
            var hp = Make<HpGauge>("HpGauge", canvas.transform);
            var models = Go("ModelObjectManager", stage.transform).AddComponent<ModelObjectManager>();

            // The touch target: a UI image with a 2D collider on the UI layer; its In/Wait/Touch/Miss states play blank clips.
            var target = GameObject.CreatePrefab("TouchObject", typeof(RectTransform), typeof(Image), typeof(BoxCollider2D), typeof(Animator)).AddComponent<MiniGame05_TouchObject>();
            // The target has to sit on the UI layer, because the 2D ray's mask selects only UI.
            target.gameObject.layer = ui;
            target.GetComponent<BoxCollider2D>().size = new Vector2(150f, 150f);
            target.GetComponent<Animator>().runtimeAnimatorController = Controller();
            Set(target, "_Collider", target.GetComponent<BoxCollider2D>());
            Set(target, "_Animator", target.GetComponent<Animator>());
            Set(target, "_Image", target.GetComponent<Image>());
            Set(target, "_RayManager", ray);

            // Lane managers per vegetable and level (list order is the level), their lanes laid out by a grid.
            var laneManagers = new List<MiniGame05_TouchObjectLaneManager>();
            // Each int is converted to the enum by the foreach variable's type. The loop yields
            // ten lane managers in type-major order: type 0 level 0, type 0 level 1, type 1 level
            // 0, and so on. For example, type 2 at level 1 lands at index 5.
            foreach (MiniGame05_VegetableBase.eVegetableType type in new[] { 0, 1, 2, 3, 4 })
                for (int level = 0; level < 2; level++)
                {
                    var lm = Ui("Lanes_" + type + "_" + level, canvas.transform).AddComponent<MiniGame05_TouchObjectLaneManager>();
                    Set(lm, "_TouchObjectManager", touches);
                    Set(lm, "_Level", level);
                    Set(lm, "_VegetableType", type);
                    // A manager gets level + 1 lanes: one at level 0, two at level 1.
                    Set(lm, "_TouchObjectLaneList", Enumerable.Range(0, level + 1).Select(i =>
                    {
                        var lane = Ui("Lane" + i, lm.transform, typeof(GridLayoutGroup)).AddComponent<MiniGame05_TouchObjectLane>();
                        var rt = (RectTransform)lane.transform;
                        rt.sizeDelta = new Vector2(600f, 150f);
                        // Lane i sits at local y 140 - 300i, so +140 and -160. Relative to the
                        // canvas centre at 960, that gives the y = 1100 and y = 800 lanes.
                        rt.localPosition = new Vector3(0f, 140f - 300f * i, 0f);
                        var grid = lane.GetComponent<GridLayoutGroup>();
                        grid.cellSize = new Vector2(150f, 150f);
                        // Three 150-pixel cells with 75-pixel gaps fill 3 × 150 + 2 × 75 = 600,
                        // the lane's width. Cell centres fall at -225, 0 and 225, which is x 315,
                        // 540 and 765.
                        grid.spacing = new Vector2(75f, 0f);
                        Set(lane, "_TouchObjectManager", touches);
                        Set(lane, "_TouchObjectLaneManager", lm);
                        Set(lane, "_ThisRectTransform", rt);
                        Set(lane, "_GridLayoutGroup", grid);
                        return lane;
                    }).ToList());
                    // Each lane manager starts hidden.
                    lm.gameObject.SetActive(false);
                    laneManagers.Add(lm);
                }
            Set(touches, "_GameStage", stage);
            Set(touches, "_LaneManagerList", laneManagers);
            Set(touches, "_TouchObject", target);
            Set(touches, "_MiniGameData", data);

            // The vegetables: held (THROW), thrown and cut (CUT) objects.
            Set(vegetables, "_VegetableList", Enumerable.Range(0, 5).Select(i =>
            {
                // Vegetable i gets the eVegetableType with value i, one for each of the five
                // types.
                var v = GameObject.CreatePrefab("Vegetable" + i).AddComponent<MiniGame05_VegetableBase>();
                var hand = Go("Hand", v.transform);
                // The ReleasePoint child is created under the hand but not stored in any field
                // here.
                Go("ReleasePoint", hand.transform);
                var thrown = Go("Throw", v.transform);
                var cut = Go("Cut", v.transform);
                Set(v, "_VegetableType", (MiniGame05_VegetableBase.eVegetableType)i);
                Set(v, "_HandVegetableObject", hand);
                Set(v, "_HandAnimationManager", Anim(hand, Clip("THROW", 0.8f)));
                Set(v, "_ThrowVegetableObject", thrown);
                Set(v, "_CutVegetableObject", cut);
                Set(v, "_CutAnimationManager", Anim(cut, Clip("CUT", 0.5f)));
                Set(v, "_MiniGameData", data);
                Fill(v);
                // The hand, thrown and cut objects all start hidden, after Fill has run.
                foreach (var go in new[] { hand, thrown, cut }) go.SetActive(false);
                return v;
            }).ToList());
            Set(vegetables, "_MiniGameData", data);
            Set(vegetables, "_GameStage", stage);

            // The master (ENEMY 0) throws: THROW sends ThrowVegetable. The player (PLAYER 0) cuts: ATACK sends CutVegetable.
            var master = Model<MiniGame05_CharacterBase>("Master", ray, Clip("WAIT", 1f, true),
                Clip("THROW", 0.8f, false, Event("ThrowVegetable", 0.4f)), Clip("CLEAR", 1f), Clip("GAMEOVER", 1f));
            Set(master, "_MiniGameData", data);
            // The master's event receiver is found on the model child, where Model put it next to
            // the animation manager. The receiver then gets a back reference to the master.
            Set(master.getAnimationManager_.GetComponent<MiniGame05_CharacterAnimationEvent>(), "_CharacterBase", master);
            // Each of the three attack clips sends CutVegetable at 0.2 s of its 0.5 s.
            var player = Model<MiniGame05_CharacterPlayer>("Player", ray, Clip("WAIT", 1f, true), Clip("ATACK00", 0.5f, false, Event("CutVegetable", 0.2f)),
                Clip("ATACK01", 0.5f, false, Event("CutVegetable", 0.2f)), Clip("ATACK02", 0.5f, false, Event("CutVegetable", 0.2f)), Clip("LOSE", 1f));
            // Here the ENEMY list comes first and holds only the master, and PLAYER holds only the
            // player.
            Set(models, "ModelList_", new List<ModelObjectManager.ModelList>
            {
                new ModelObjectManager.ModelList { _ModelType = ModelObjectBase.eMODEL_TYPE.ENEMY, _ModelObjectBase = new List<ModelObjectBase> { master } },
                new ModelObjectManager.ModelList { _ModelType = ModelObjectBase.eMODEL_TYPE.PLAYER, _ModelObjectBase = new List<ModelObjectBase> { player } },
            });
            Set(characters, "_ModelObjectManager", models);
            Set(characters, "_MiniGameData", data);
            Set(characters, "_GameMain", main);
            Set(characters, "_HpGauge", hp);

            Set(main, "_GameStage", stage);
            Set(main, "_TouchObjectManager", touches);
            Set(main, "_CharacterManager", characters);
            Set(main, "_VegetableManager", vegetables);
            Set(main, "_RayManager", ray);
            Set(main, "_MiniGameData", data);
            Set(main, "_HpGauge", hp);

            // Stage 0's explanation: three targets and a hand whose "Wait" clip sweeps the fingertip across them, then "End".
            var explanation = Go("StartExplanation", canvas.transform).AddComponent<MiniGame05_StartExplanation>();
            var panel = Ui("ExplanationHand", explanation.transform, typeof(Animator));
            var handAnimator = panel.GetComponent<Animator>();
            var hand = Controller(Clip("Idle", 1f, true), Clip("Wait", 1.5f), Clip("End", 0.5f));
            // Wait moves to End after one 1.5 s play. Idle loops and has no transition out here.
            hand.AddTransition("Wait", "End", exitTime: 1f);
            handAnimator.runtimeAnimatorController = hand;
            var tip = Ui("FingerTip", panel.transform);
            // HandSweep moves the fingertip while the hand's Animator is in "Wait".
            panel.AddComponent<HandSweep>().Tip = tip.transform;
            Set(explanation, "_StartExplanationAnimator", handAnimator);
            Set(explanation, "_HandFingerTip", tip);
            Set(explanation, "_2DCamera", cam);
            Set(explanation, "_LayerMask2D", (LayerMask)LayerMask.GetMask("UI"));
            Set(explanation, "_StartExplanationTuchObjectList", Enumerable.Range(0, 3).Select(i =>
            {
                // Passing false keeps each copy's local transform, so the positions set next are
                // relative to the panel.
                var t = Object.Instantiate(target, panel.transform, false);
                // The copies sit at local x -225, 0 and 225, the same 225-pixel pitch as a lane's
                // grid cells.
                t.transform.localPosition = new Vector3(-225f + 225f * i, 0f, 0f);
                t.gameObject.SetActive(false);
                return t;
            }).ToList());
            panel.SetActive(false);

            Set(stage, "_GameMain", main);
            Set(stage, "_StartExplanation", explanation);
            Fill(stage);
            // The stage is switched off only after Fill and every reference to it are in place.
            stage.gameObject.SetActive(false);

            var scene = GameScene<MiniGame05_SceneManager>(stage);
            Set(scene, "_GameStageContents", stage);
        }

        /// <summary>
        /// An AnimationManager2 on the object: a controller of three slot states that the "slotNum" parameter switches,
        /// the override controller it copies, and the clips it puts into the slots by name.
        /// </summary>
        static AnimationManager2 Anim(GameObject go, params AnimationClip[] clips)
        {
            // The slot controller is built here from three 0.25 s clips, and each slot state is
            // reachable from any state when slotNum equals its index.
            var slots = new RuntimeAnimatorController { name = "Slots" };
            for (int i = 0; i < 3; i++) slots.AddState("slot0" + i, Clip("slot0" + i, 0.25f));
            for (int i = 0; i < 3; i++) slots.AddTransition(null, "slot0" + i, "slotNum", i);
            var m = go.AddComponent<AnimationManager2>();
            // The Animator is added next to the AnimationManager2 and given the slot controller
            // directly.
            var animator = go.AddComponent<Animator>();
            animator.runtimeAnimatorController = slots;
            Set(m, "_Animator", animator);
            Set(m, "_OverrideAnimationController", new AnimatorOverrideController(slots));
            Set(m, "AnimationClipList_", clips.Select(c => new AnimationManager2.ClipData { AnimationClip_ = c, ClipName_ = c.name }).ToList());
            return m;
        }

        /// <summary>A character prefab: the script on the root, the model child with its animator and animation events.</summary>
        static T Model<T>(string name, RayManager ray, params AnimationClip[] clips) where T : ModelObjectBase
        {
            // Model only makes the root and the Model child. The caller supplies the clips and
            // sets any remaining fields, such as the master's data.
            var c = GameObject.CreatePrefab(name).AddComponent<T>();
            var model = Go("Model", c.transform);
            var events = model.AddComponent<MiniGame05_CharacterAnimationEvent>();
            Set(c, "_AnimationManager", Anim(model, clips));
            Set(c, "_ModelObject", model);
            Set(c, "_CharacterAnimationEvent", events);
            Set(c, "_RayManager", ray);
            Fill(c);
            return c;
        }
    }

    /// <summary>Stands in for the explanation hand clip's position curve: over "Wait" the fingertip sweeps x 200 to 880 at y 960.</summary>
    public class HandSweep : MonoBehaviour
    {
        /// <summary>
        /// Tip is the fingertip object that Update moves.
        /// </summary>
        public Transform Tip;

        void Update()
        {
            // Only the Animator's base layer, layer 0, is read.
            var s = GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
            // normalizedTime runs 0 to 1 over one play, mapping x from 200 to 880; at 0.5 the tip
            // is at x = 540, the screen centre. Mathf.Lerp clamps t, so the tip holds at x = 880
            // if Wait runs past its end.
            if (s.IsName("Wait")) Tip.position = new Vector3(Mathf.Lerp(200f, 880f, s.normalizedTime), 960f, 0f);
        }
    }
}
