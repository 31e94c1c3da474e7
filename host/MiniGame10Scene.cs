// Scene 1 (Game) of MiniGame10's build: the palace run, as its scene file holds it.
// Lanes L, C, R at x = 2, 0, -2 (the runners face -z and the camera looks from behind them, so L is on the screen's left); the field scrolls toward +z.
using System.Collections.Generic;
using System.Linq;
using Common;
using MiniGame10;
using SelraRia;
using UnityEngine;
using UnityEngine.EventSystems;
using static Host.SceneKit;

namespace Host
{
    public static class MiniGame10Scene
    {
        public static void Build()
        {
            var camera = MainCamera(new Vector3(0f, 6f, 10f));
            // Seen from z 10 toward -z, world +x appears on the screen's left, which is why lane L
            // sits at x = 2. The view tilts down about 21 degrees (6 down over 16 along z).
            camera.transform.LookAt(new Vector3(0f, 0f, -6f));
            var ray = Go("RayManager", null).AddComponent<RayManager>();
            // One perspective camera serves both ray kinds, and door taps go through the 3D mask
            // below.
            Set(ray, "_2DCamera", camera.GetComponent<Camera>());
            Set(ray, "_3DCamera", camera.GetComponent<Camera>());
            Set(ray, "_LayerMask3D", (LayerMask)LayerMask.GetMask("Default"));

            var data = Data<MiniGame10Data>(MainScene.GameData("MiniGame10Data.json"));
            var stage = Ui("GameStage", null);
            // The stage is kept inactive while it is wired, so the added components' Awake and
            // OnEnable wait for the references set below.
            stage.SetActive(false);
            var gs = stage.AddComponent<Minigame10_GameStage>();
            gs._ThisContent = ContentsManager.eContent.GameStage;
            Set(gs, "_StageMasterData", Data<StageMasterData>(MainScene.GameData("StageMasterData.json")));
            Set(gs, "_RankingMasterData", Data<RankingMasterData>(MainScene.GameData("RankingMasterData.json")));
            Set(gs, "_CommonSettingParameter", new CommonSettingParameter { _MainHeader = true, _PauseButton = true, _SubTime = true });
            Set(gs, "_LevelData", Data<MiniGame10_StageLevelData>(MainScene.GameData("MiniGame10_StageLevelData.json")));
            Set(gs, "_MiniGameData", data);
            // The model list is empty; the runner prefab is handed to PlayerManager below.
            Set(Go("ModelObjectManager", stage.transform).AddComponent<ModelObjectManager>(), "ModelList_", new List<ModelObjectManager.ModelList>());

            var control = Go("GameControl", stage.transform).AddComponent<MiniGame10_GameControl>();
            var field = Go("FieldManager", stage.transform).AddComponent<FieldManager>();
            // The field manager starts FieldDistance along +z, read from the same data the runners
            // and obstacles get.
            field.transform.position = new Vector3(0f, 0f, data.FieldDistance);
            var players = Go("PlayerManager", stage.transform).AddComponent<PlayerManager>();
            Set(gs, "_GameControl", control);
            Set(gs, "_PlayerManager", players);
            Set(control, "_PlayerManager", players);
            Set(control, "_FieldManager", field);
            Set(control, "_GameStage", gs);
            Set(control, "_RayManager", ray);
            players._GameControl = control;
            players._Prefab = Runner(data);
            Set(players, "_MinigameData", data);
            // Three plain materials, told apart only by name.
            Set(players, "_SetMaterialList", new[] { "Red", "Blue", "Green" }.Select(n => new Material { name = n }).ToList());
            field._MinigameData = data;
            field._Prefab = Segment(data);
            Set(field, "_GoalObject", Goal());
            Set(field, "_GameStage", gs);
            Set(field, "_GameControl", control);
            Fill(gs);

            GameScene<MiniGame10_SceneManager>(gs);
        }

        /// <summary>A tagged box (a trigger unless it is a runner's body).</summary>
        static BoxCollider Box(GameObject go, string tag, Vector3 center, Vector3 size, bool trigger = true)
        {
            go.tag = tag;
            var box = go.AddComponent<BoxCollider>();
            box.center = center; box.size = size; box.isTrigger = trigger;
            return box;
        }

        /// <summary>A runner: body box, kinematic Rigidbody, tap target, and an override controller whose slots play RUN, JUMP and DAMAGE.</summary>
        static PlayerControl Runner(MiniGame10Data data)
        {
            var go = GameObject.CreatePrefab("Player", typeof(Rigidbody), typeof(ConstantSpeedMove), typeof(AnimationManager2));
            // The body spans y 0 to 2 (center 1, height 2) and is 1.2 wide, so it fits inside a
            // lane 2 units wide.
            Box(go, "Untagged", new Vector3(0f, 1f, 0f), new Vector3(1.2f, 2f, 1f), false);
            // Unity raises trigger events only when one side has a Rigidbody. Being kinematic and
            // without gravity, it lets the runner touch the obstacle triggers without being pushed
            // or falling.
            go.GetComponent<Rigidbody>().isKinematic = true;
            go.GetComponent<Rigidbody>().useGravity = false;
            var body = Go("Body", go.transform, typeof(Animator), typeof(SkinnedMeshRenderer));
            var slots = Controller(Clip("slot00", 0.5f), Clip("slot01", 0.5f), Clip("slot02", 0.5f));
            // slotNum i jumps from any state to slot0i.
            for (int i = 0; i < 3; i++) slots.AddTransition(null, "slot0" + i, "slotNum", i);
            var anim = go.GetComponent<AnimationManager2>();
            Set(anim, "_Animator", body.GetComponent<Animator>());
            Set(anim, "_OverrideAnimationController", new AnimatorOverrideController(slots));
            Set(anim, "AnimationClipList_", new List<AnimationManager2.ClipData>
            {
                new AnimationManager2.ClipData { ClipName_ = "RUN", AnimationClip_ = Clip("RUN", 0.5f, true) },
                new AnimationManager2.ClipData { ClipName_ = "JUMP", AnimationClip_ = Clip("JUMP", 0.6f) },
                new AnimationManager2.ClipData { ClipName_ = "DAMAGE", AnimationClip_ = Clip("DAMAGE", 1f) },
            });
            var pc = go.AddComponent<PlayerControl>();
            Set(pc, "_AnimationManager", anim);
            pc._MinigameData = data;
            Set(pc, "_BodyMeshRenderer", body.GetComponent<SkinnedMeshRenderer>());
            Set(pc, "_ConstantSpeedMove", go.GetComponent<ConstantSpeedMove>());
            Set(pc, "_Rigidbody", go.GetComponent<Rigidbody>());
            Set(go.AddComponent<MiniGame10_PlayerHitBase>(), "_PlayerControl", pc);
            return pc;
        }

        /// <summary>A field segment: obstacles go under its back holder.</summary>
        static ObstacleManager Segment(MiniGame10Data data)
        {
            var go = GameObject.CreatePrefab("Field");
            var om = go.AddComponent<ObstacleManager>();
            Set(om, "_MinigameData", data);
            Set(om, "_BackObjectPosition", Go("Back", go.transform));
            Set(om, "_FrontObjectPosition", Go("Front", go.transform));
            Set(om, "_ObstacleObjectList", new List<ObstacleBase> { Door(),
                Obstacle<ObstacleBase>("Andon", ObstacleManager.ObstacleType.ANDON, 0f, data), Obstacle<MakibishiObject>("Makibishi", ObstacleManager.ObstacleType.MAKIBISHI, 4f, data) });
            return om;
        }

        /// <summary>A sliding door across one lane; tapped, its Animator goes to "Open" and its box is switched off.</summary>
        static ObstacleBase Door()
        {
            var go = GameObject.CreatePrefab("Door");
            // Center y 1.5 with height 3 puts the bottom at 0 and the top at 3. At 1.8 wide it
            // fills most of a 2-unit lane.
            var box = Box(go, "Door", new Vector3(0f, 1.5f, 0f), new Vector3(1.8f, 3f, 0.3f));
            var fusuma = Go("Fusuma", go.transform, typeof(Animator)).GetComponent<Animator>();
            var rc = Controller(Clip("Close", 1f, true), Clip("Open", 0.3f));
            // Only result = 1 opens the door, and no transition leads back to Close.
            rc.AddTransition("Close", "Open", "result", 1);
            fusuma.runtimeAnimatorController = rc;
            Score(go);
            var door = go.AddComponent<DoorControl>();
            Set(door, "_ObstacleType", ObstacleManager.ObstacleType.DOOR);
            Set(door, "_Animator", fusuma);
            Set(door, "_Collider", box);
            return door;
        }

        /// <summary>A lantern (height 0) or caltrops (dropped from height 4; child 0 is the model shown when they fall).</summary>
        static ObstacleBase Obstacle<T>(string name, ObstacleManager.ObstacleType type, float height, MiniGame10Data data) where T : ObstacleBase
        {
            var go = GameObject.CreatePrefab(name);
            go.transform.position = new Vector3(0f, height, 0f);
            // Model is created before Score adds AddScore, so it is child 0 as the caltrops
            // expect. Swapping these two lines moves it.
            Go("Model", go.transform);
            Box(go, "Obstacle", new Vector3(0f, 0.5f, 0f), new Vector3(1f, 1f, 0.8f));
            Score(go);
            var ob = go.AddComponent<T>();
            Set(ob, "_ObstacleType", type);
            // Only caltrops get the data and a ConstantSpeedMove, for their drop from height 4;
            // the lantern gets neither.
            if (ob is MakibishiObject) { Set(ob, "_MiniGameData", data); Set(ob, "_ConstantSpeedMove", go.AddComponent<ConstantSpeedMove>()); }
            return ob;
        }

        /// <summary>The point for passing an obstacle: a box trailing it in its lane.</summary>
        static void Score(GameObject obstacle)
        {
            // The box spans z -2.25 to -1.75 and y 0 to 2 relative to the obstacle. Under caltrops
            // placed at height 4 it rides at y 4 to 6, since it moves with its parent.
            Box(Go("AddScore", obstacle.transform), "AddScore", new Vector3(0f, 1f, -2f), new Vector3(1f, 2f, 0.5f));
        }

        /// <summary>The goal gate: "Target" across the lanes ahead of "Goal"; its Animator closes the gate on Goal = 1.</summary>
        static GoalObject Goal()
        {
            var go = GameObject.CreatePrefab("Goal");
            // Both boxes are 7 wide (x -3.5 to 3.5), covering all three lanes, whose runners reach
            // at most x 2.6. Target sits 3 units from GoalLine along z.
            Box(Go("Target", go.transform), "Target", new Vector3(0f, 1f, 3f), new Vector3(7f, 2f, 0.5f));
            Box(Go("GoalLine", go.transform), "Goal", new Vector3(0f, 1f, 0f), new Vector3(7f, 2f, 0.5f));
            var gate = Go("Gate", go.transform, typeof(Animator)).GetComponent<Animator>();
            var rc = Controller(Clip("Open", 1f, true), Clip("Close", 0.5f));
            // Goal = 1 closes the gate, and no transition leads back to Open.
            rc.AddTransition("Open", "Close", "Goal", 1);
            gate.runtimeAnimatorController = rc;
            var goal = go.AddComponent<GoalObject>();
            Set(goal, "_Animator", gate);
            return goal;
        }
    }
}
