// Scene 1 (Game) of MiniGame01's build: the ghost-leg runner, as its scene file holds it.
// Lanes L, C, R lie at x = 1.8, 0, -1.8; the rows come from -z toward the player at the origin.
using System.Collections.Generic;
using System.Linq;
using Common;
using MiniGame01;
using SelraRia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// Builds the Game scene for MiniGame01 in code. It creates the stage, control, field and
    /// player managers, cross-links them by field name, and builds the lane, player and bridge
    /// prefabs.
    /// </summary>
    public static class MiniGame01Scene
    {
        public static void Build()
        {
            // One data object is shared by the control, the field, the players, the lane prefab
            // and the player prefab.
            var data = Data<MiniGame01Data>(MainScene.GameData("MiniGame01Data.json"));
            // With 45° pitch and 180° yaw the camera faces down and toward -z. From height 8 and z
            // = 8 its view centre reaches the ground at z = 0, where the player stands. The turn
            // also puts +x on screen left, which matches lane L at positive x.
            var camera = MainCamera(new Vector3(0f, 8f, 8f));
            camera.transform.rotation = Quaternion.Euler(45f, 180f, 0f);
            // The camera's ConstantSpeedMove is handed to the control as _3DCameraMove.
            var cameraMove = camera.AddComponent<ConstantSpeedMove>();
            // This build's cut-ins start from an idle state, and its countdown outlasts the camera's 2 s return
            // (GameControl.cs:260), so the player walks in before he runs.
            Get<Animator>(CommonCanvas._Instance, "_GameStartEndEfect").runtimeAnimatorController = Controller(
                Clip("Idle", 1f, true), Clip("GameStart", 3f), Clip("GameEnd", 1f), Clip("AllStageClear", 1f));

            var stage = Go("GameStage", null).AddComponent<Minigame01_GameStage>();
            // The stage is registered as the GameStage content.
            stage._ThisContent = ContentsManager.eContent.GameStage;
            Set(stage, "_StageMasterData", Data<StageMasterData>(MainScene.GameData("StageMasterData.json")));
            Set(stage, "_RankingMasterData", Data<RankingMasterData>(MainScene.GameData("RankingMasterData.json")));
            Set(stage, "_StageLevelMasterData", Data<MiniGame01_StageLevel>(MainScene.GameData("MiniGame01_StageLevel.json")));
            // The stage shows the main header, the pause button and the stage name.
            Set(stage, "_CommonSettingParameter", new CommonSettingParameter { _MainHeader = true, _PauseButton = true, _StageName = true });
            var control = Go("GameControl", stage.transform).AddComponent<MiniGame01_GameControl>();
            var field = Go("FieldManager", stage.transform).AddComponent<FieldManager>();
            // The field manager sits 4 units toward -z from the player's origin.
            field.transform.position = new Vector3(0f, 0f, -4f);
            var players = Go("PlayerManager", stage.transform).AddComponent<PlayerManager>();
            Set(stage, "_GameControl", control);

            // The bridge button; the scene's EventTrigger sends its begin-drag and end-drag.
            var canvas = Ui("GameCanvas", stage.transform, typeof(Canvas));
            var button = Ui("BridgeButton", canvas.transform, typeof(Image), typeof(EventTrigger));
            button.transform.position = new Vector3(540f, 240f, 0f);
            var bridges = button.AddComponent<SettingBridgeButton>();
            // Two EventTrigger entries route the button's BeginDrag to OnBeginDragCreateBridge and
            // its EndDrag to OnEndDragPutBridge, both on the same SettingBridgeButton.
            foreach (var (id, method) in new[] { (EventTriggerType.BeginDrag, "OnBeginDragCreateBridge"), (EventTriggerType.EndDrag, "OnEndDragPutBridge") })
            {
                var entry = new EventTrigger.Entry { eventID = id };
                entry.callback.AddPersistentListener(bridges, method);
                button.GetComponent<EventTrigger>().triggers.Add(entry);
            }
            Set(bridges, "_BridgeImage", button.GetComponent<Image>());
            // The button image swaps between two sprites, Bridge0 and Bridge1.
            Set(bridges, "_BridgeSpriteList", new List<Sprite> { Sprite("Bridge0"), Sprite("Bridge1") });
            Set(bridges, "_GameControl", control);
            // The placed bridge is a bare prefab. The dragged bridge carries a child model with a
            // 1.6 × 0.2 × 1 trigger box.
            Set(bridges, "_SettingBridgePrefab", Model("Bridge", null, Vector3.zero, null).gameObject);
            var drag = Model("DragBridge", null, Vector3.zero, null);
            Model("Model", drag, Vector3.zero, new Vector3(1.6f, 0.2f, 1f));
            Set(bridges, "_DragBridgePrefab", drag.gameObject);

            Set(control, "_PlayerManager", players);
            Set(control, "_FieldManager", field);
            Set(control, "_GameStage", stage);
            Set(control, "_3DCameraMove", cameraMove);
            Set(control, "_MinigameData", data);
            Set(control, "_SettingBridgeButton", bridges);

            // The field manager's public fields are assigned directly, while the other components
            // get their references through Set.
            field._MinigameData = data;
            field._LaneControlPrefab = Lane(data);
            field._HousePrefab = Model("House", null, Vector3.zero, null).gameObject;
            // There are three game-over house variants: both sides, left only and right only.
            field._HousePrefabLeftRightGameOver = Model("House_GameOverLR", null, Vector3.zero, null).gameObject;
            field._HousePrefabLeftGameOver = Model("House_GameOverL", null, Vector3.zero, null).gameObject;
            field._HousePrefabRightGameOver = Model("House_GameOverR", null, Vector3.zero, null).gameObject;
            Set(field, "_GameStage", stage);

            Set(players, "_GameControl", control);
            Set(players, "_GameStage", stage);
            Set(players, "_Prefab", Player(data));
            Set(players, "_MinigameData", data);
            Set(players, "_FieldManager", field);
            // Fill runs after all explicit references are set, and then the stage is hidden.
            Fill(stage);
            stage.gameObject.SetActive(false);

            // The inactive stage is handed to a MiniGame01_SceneManager.
            GameScene<MiniGame01_SceneManager>(stage);
        }

        /// <summary>A placeholder model (a prefab when parent is null), with a box collider when a size is given.</summary>
        static Transform Model(string name, Transform parent, Vector3 position, Vector3? box, string tag = "Untagged")
        {
            // With no parent the object is created as a prefab; otherwise it becomes a child. The
            // tag is applied in both cases, box or not.
            var go = parent == null ? GameObject.CreatePrefab(name) : Go(name, parent);
            go.transform.localPosition = position;
            go.tag = tag;
            if (box.HasValue)
            {
                var c = go.AddComponent<BoxCollider>();
                c.size = box.Value;
                // Each collider made here is a trigger, so contacts raise trigger events instead
                // of physical collisions.
                c.isTrigger = true;
            }
            return go.transform;
        }

        /// <summary>One row: lane slots, checkpoints, the lane pieces by type, bridges, bomb and sword.</summary>
        static LaneControl Lane(MiniGame01Data data)
        {
            var lane = Model("Lane", null, Vector3.zero, null).gameObject.AddComponent<LaneControl>();
            // The x positions and the side names are kept in the same L, C, R order, so index i
            // names and places the same lane.
            var xs = new[] { data.FieldLaneLPos, data.FieldLaneCPos, data.FieldLaneRPos };
            var sides = new[] { "L", "C", "R" };
            Set(lane, "_LaneParentList", xs.Select((x, i) => Model("Lane" + sides[i], lane.transform, new Vector3(x, 0f, 0f), null)).ToList());
            Set(lane, "_CheckpointColliderList", xs.Select((x, i) =>
            {
                // Each checkpoint's name and tag are both "Checkpoint_" plus the side, for example
                // "Checkpoint_C". Its CheckPoint component refers back to this lane.
                var cp = Model("Checkpoint_" + sides[i], lane.transform, new Vector3(x, 0f, 0f), new Vector3(1f, 1f, 0.2f), "Checkpoint_" + sides[i]);
                Set(cp.gameObject.AddComponent<CheckPoint>(), "_LaneControl", lane);
                return (Collider)cp.GetComponent<BoxCollider>();
            }).ToList());
            var pieces = new List<LaneControl.LaneBase>();
            // The enum arithmetic assumes the R, C and L members of each lane type follow one
            // another in the order L, C, R. The loop adds three road and three goal pieces; the
            // goal pieces are triggers tagged "Goal".
            for (int i = 0; i < 3; i++)
            {
                pieces.Add(new LaneControl.LaneBase { _LaneType = LaneControl.eLANE_TYPE.NORMAL_L + i, _LaneBase = Model("Road", null, Vector3.zero, null).gameObject });
                pieces.Add(new LaneControl.LaneBase { _LaneType = LaneControl.eLANE_TYPE.CLEAR_GOAL_L + i, _LaneBase = Model("Goal", null, Vector3.zero, new Vector3(1.2f, 1f, 1f), "Goal").gameObject });
            }
            // Only GAMEOVER_GOAL_L gets a piece, tagged "GameOver", which brings the list to seven
            // entries.
            pieces.Add(new LaneControl.LaneBase { _LaneType = LaneControl.eLANE_TYPE.GAMEOVER_GOAL_L, _LaneBase = Model("GameOverHouse", null, Vector3.zero, new Vector3(1.2f, 1f, 1f), "GameOver").gameObject });
            Set(lane, "_LaneBaseList", pieces);
            Set(lane, "_BridgePrefab", Model("Bridge", null, Vector3.zero, null).gameObject);
            // The temporary bridge prefab's trigger spot is a 1.2 × 0.4 × 1.6 child tagged
            // "TmpBridge".
            var spot = Model("TmpBridge", null, Vector3.zero, null);
            Model("TmpBridgeSpot", spot, Vector3.zero, new Vector3(1.2f, 0.4f, 1.6f), "TmpBridge");
            Set(lane, "_TmpBridgePrefab", spot.gameObject);

            // The bomb is a trigger tagged "Obstacle", with a flash time of 0.5 over its single
            // mesh renderer.
            var bomb = Model("Bomb", null, Vector3.zero, new Vector3(0.8f, 1f, 0.4f), "Obstacle").gameObject.AddComponent<BombControl>();
            var flash = bomb.gameObject.AddComponent<ModelFlash>();
            Set(flash, "_FlashTime_", 0.5f);
            Set(flash, "_MeshRendererList", new List<MeshRenderer> { Mesh("Model", bomb.transform) });
            Set(bomb, "_ModelFladh", flash);
            Set(bomb, "_Collider", bomb.GetComponent<BoxCollider>());
            Set(lane, "_BombPrefab", bomb);
            // The sword prefab is tagged "Shield" and carries ShildControl, with FadeSpeed_ set to
            // 2.
            var sword = Model("Sword", null, Vector3.zero, new Vector3(0.8f, 1f, 0.4f), "Shield").gameObject.AddComponent<ShildControl>();
            Set(sword, "_Renderer", Mesh("Model", sword.transform));
            Set(sword, "FadeSpeed_", 2f);
            Set(lane, "_ShieldPrefab", sword);
            Set(lane, "_MinigameData", data);
            return lane;
        }

        static MeshRenderer Mesh(string name, Transform parent)
        {
            var r = Go(name, parent).AddComponent<MeshRenderer>();
            // Each mesh gets its own new Material, named after its object.
            r.material = new Material { name = name };
            return r;
        }

        /// <summary>The runner: kinematic body, trigger box, two swords, and a model whose DEFENCE_START clip slashes the bomb.</summary>
        static PlayerControl Player(MiniGame01Data data)
        {
            // The trigger box is 0.6 × 1 × 0.6. Unity sends trigger events only when a Rigidbody
            // is involved, and a kinematic body without gravity is not moved by physics.
            var root = Model("Player", null, Vector3.zero, new Vector3(0.6f, 1f, 0.6f)).gameObject;
            var body = root.AddComponent<Rigidbody>();
            body.isKinematic = true;
            body.useGravity = false;
            var player = root.AddComponent<PlayerControl>();
            var anim = root.AddComponent<AnimationManager2>();
            var model = Go("Model", root.transform, typeof(Animator));
            // The event receiver sits on Model because Unity delivers animation events to
            // components on the Animator's own GameObject.
            Set(model.AddComponent<MiniGame01_AnimationEvent>(), "_PlayerControl", player);
            // AnimationManager2 swaps clips into the slots slot00..slot02 and picks the slot with "slotNum".
            var slots = Controller(Clip("slot00", 1f), Clip("slot01", 1f), Clip("slot02", 1f));
            for (int i = 0; i < 3; i++) slots.AddTransition(null, "slot0" + i, "slotNum", i);
            Set(anim, "_Animator", model.GetComponent<Animator>());
            Set(anim, "_OverrideAnimationController", new AnimatorOverrideController(slots));
            // RUN and ITEM_RUN loop. DEFENCE_START fires SlashObstacle at 0.2 into its length of
            // 0.5. Each entry's ClipName_ copies its clip's name.
            Set(anim, "AnimationClipList_", new[] {
                Clip("RUN", 0.8f, true), Clip("ITEM_RUN", 0.8f, true), Clip("DAMAGE", 0.5f), Clip("GAMEOVER", 0.5f),
                Clip("DEFENCE_START", 0.5f, false, Event("SlashObstacle", 0.2f)), Clip("RETURN_RUN", 0.3f) }
                .Select(c => new AnimationManager2.ClipData { AnimationClip_ = c, ClipName_ = c.name }).ToList());
            Set(player, "_AnimationManager", anim);
            Set(player, "_MinigameData", data);
            // Both swords are children of the player root.
            Set(player, "_SwordObjectList", new List<GameObject> { Go("SwordL", root.transform), Go("SwordR", root.transform) });
            Set(player, "_ConstantSpeedMove", root.AddComponent<ConstantSpeedMove>());
            Fill(player);
            return player;
        }
    }
}
