// Scene 1 (Game) of MiniGame04's build: archery at three lanes, as its scene file holds it.
// The bow stands at x = 0, z = -2 and shoots toward +z; the lanes run along x at z = 4, 8 and 12; the camera looks from behind the bow.
// A full-screen 2D box in front of the 2D camera takes the drags (RayManager's 2D ray).
using System.Collections.Generic;
using System.Linq;
using Common;
using MiniGame04;
using SelraRia;
using UnityEngine;
using UnityEngine.EventSystems;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// Builds MiniGame04's game scene in code: the cameras and ray manager, the stage with its
    /// character, arrow and touch objects, and the prefabs for arrows and monsters.
    /// </summary>
    public static class MiniGame04Scene
    {
        /// <summary>
        /// The stage is switched off before its components are added and wired, and the scene
        /// manager is created last, with the finished stage.
        /// </summary>
        public static void Build()
        {
            var camera = MainCamera(new Vector3(0f, 4f, -10f));
            // Seen from (0, 4, -10) and aimed at (0, 0, 6), the camera tilts down over the bow at
            // z = -2 and along the lanes at z = 4 to 12.
            camera.transform.LookAt(new Vector3(0f, 0f, 6f));
            var camera2D = PixelCamera("2DCamera", new Vector3(0f, 0f, -10f));
            var ray = Go("RayManager", null).AddComponent<RayManager>();
            Set(ray, "_2DCamera", camera2D);
            Set(ray, "_3DCamera", camera.GetComponent<Camera>());
            // The 2D ray only considers colliders on the Default layer.
            Set(ray, "_LayerMask2D", (LayerMask)LayerMask.GetMask("Default"));

            var data = Data<MiniGame04Data>(MainScene.GameData("MiniGame04Data.json"));
            var stage = Go("GameStage", null);
            // Deactivating the stage first means Unity does not call Awake on the components added
            // below until the stage is activated. By then every reference set here is already in
            // place.
            stage.SetActive(false);
            var gs = stage.AddComponent<MiniGame04_GameStage>();
            gs._ThisContent = ContentsManager.eContent.GameStage;
            Set(gs, "_StageMasterData", Data<StageMasterData>(MainScene.GameData("StageMasterData.json")));
            Set(gs, "_RankingMasterData", Data<RankingMasterData>(MainScene.GameData("RankingMasterData.json")));
            // Unlike the header-and-pause-only setup, this stage also shows the sub time and sub
            // score.
            Set(gs, "_CommonSettingParameter", new CommonSettingParameter { _MainHeader = true, _PauseButton = true, _SubTime = true, _SubScore = true });
            Set(gs, "_StageLevelData", Data<MiniGame04_StageLevelData>(MainScene.GameData("MiniGame04_StageLevelData.json")));
            Set(gs, "_MiniGameData", data);
            Set(gs, "_RayManager", ray);

            var models = Go("ModelObjectManager", stage.transform).AddComponent<ModelObjectManager>();
            // There are three enemy prototypes: NORMAL at speed 1, RAPID at speed 2, and DEFENCE
            // at speed 1. Only DEFENCE is built as MiniGame04_CharacterShield, so only it gets a
            // shield box.
            Set(models, "ModelList_", new List<ModelObjectManager.ModelList> { new ModelObjectManager.ModelList { _ModelType = ModelObjectBase.eMODEL_TYPE.ENEMY,
                _ModelObjectBase = new List<ModelObjectBase> { Monster<MiniGame04_CharacterBase>(MiniGame04_CharacterBase.eCharacterType.NORMAL, 1f, data),
                    Monster<MiniGame04_CharacterBase>(MiniGame04_CharacterBase.eCharacterType.RAPID, 2f, data), Monster<MiniGame04_CharacterShield>(MiniGame04_CharacterBase.eCharacterType.DEFENCE, 1f, data) } } });
            var characters = Go("CharacterManager", stage.transform).AddComponent<MiniGame04_CharacterManager>();
            Set(characters, "_ModelObjectManager", models);
            Set(characters, "_MiniGameData", data);
            Set(characters, "_GameStageContents", gs);
            Set(gs, "_CharacterManager", characters);

            var arrows = Go("ArrowManager", stage.transform).AddComponent<MiniGame04_ArrowManager>();
            // Raising the arrow manager 0.5 units sets the height at which it sits above the
            // ground plane.
            arrows.transform.position = new Vector3(0f, 0.5f, 0f);
            Set(arrows, "_ArrowObject", Arrow(data));
            Set(arrows, "_MiniGameData", data);
            Set(gs, "_ArrowManager", arrows);

            var touch = Go("TouchArea", stage.transform, typeof(BoxCollider2D)).AddComponent<MiniGame04_TouchHitObject>();
            // The touch box is sized from the screen's pixel dimensions when Build runs, and it
            // keeps that size afterwards.
            touch.GetComponent<BoxCollider2D>().size = new Vector2(Screen.width, Screen.height);
            Set(touch, "_ArrowManager", arrows);
            Set(touch, "_MiniGameData", data);
            Set(touch, "_RayManager", ray);

            // Stage 0's explanation: plays once, then rests in "End".
            var explanation = Go("StartExplanation", stage.transform, typeof(Animator));
            var rc = Controller(Clip("Explanation", 3f), Clip("End", 0.5f));
            // With an exit time of 1, the explanation plays once through its 3 s before moving to
            // "End", which has no transition out.
            rc.AddTransition("Explanation", "End", exitTime: 1f);
            explanation.GetComponent<Animator>().runtimeAnimatorController = rc;
            // The explanation object starts hidden.
            explanation.SetActive(false);
            Set(gs, "_StartExplanationAnimator", explanation.GetComponent<Animator>());
            Fill(gs);

            var scene = GameScene<MiniGame04_SceneManager>(gs);
            Set(scene, "_GameStageContents", gs);

        }

        /// <summary>The build's particles, held by scene 0's ParticleManager: 0 is the hit.</summary>
        public static List<ParticleManager.CreateParticle> Particles()
        {
            var hit = Prefab<DestroyParticle>("Particle_Hit");
            Get<ParticleSystem>(hit, "_ParticleSystem").duration = 0.5f;
            // A _CreateVal of 3 asks for three hit particles. The list has one entry, so the hit
            // is index 0.
            return new List<ParticleManager.CreateParticle> { new ParticleManager.CreateParticle { _Particle = hit, _CreateVal = 3 } };
        }

        /// <summary>A box collider on an object.</summary>
        static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger = false)
        {
            // Colliders are solid by default; pass trigger = true for overlap-only boxes.
            var box = go.AddComponent<BoxCollider>();
            box.center = center; box.size = size; box.isTrigger = trigger;
            return box;
        }

        /// <summary>An arrow: a trigger box along its flight, tag Player, kinematic Rigidbody.</summary>
        static MiniGame04_ArrowBase Arrow(MiniGame04Data data)
        {
            var go = GameObject.CreatePrefab("Arrow", typeof(Rigidbody), typeof(ConstantSpeedMove), typeof(ModelFlash), typeof(MeshRenderer));
            go.tag = "Player";
            // Kinematic with no gravity, the arrow is moved by its ConstantSpeedMove rather than
            // by physics. The Rigidbody still lets its trigger box raise trigger events.
            go.GetComponent<Rigidbody>().isKinematic = true;
            go.GetComponent<Rigidbody>().useGravity = false;
            var flash = go.GetComponent<ModelFlash>();
            // Each hit flash on the arrow lasts 0.3 s.
            Set(flash, "_FlashTime_", 0.3f);
            Set(flash, "_MeshRendererList", new List<MeshRenderer> { go.GetComponent<MeshRenderer>() });
            var arrow = go.AddComponent<MiniGame04_ArrowBase>();
            Set(arrow, "_MiniGameData", data);
            // The box is 1.5 long on local z and 0.2 across, stretched along the arrow's flight
            // axis.
            Set(arrow, "_Collider", Box(go, Vector3.zero, new Vector3(0.2f, 0.2f, 1.5f), true));
            Set(arrow, "_ConstantSpeedMove", go.GetComponent<ConstantSpeedMove>());
            Set(arrow, "_ModelFlash", flash);
            return arrow;
        }

        /// <summary>
        /// A monster: body box, a model whose override controller plays WAIT, RUN, DAMAGE and NOZOKU through the slots,
        /// and for the shield type a shield box in front of the body (on its +z, which faces the bow while it waits).
        /// </summary>
        static T Monster<T>(MiniGame04_CharacterBase.eCharacterType type, float speed, MiniGame04Data data) where T : MiniGame04_CharacterBase
        {
            // The monster root starts with no collider; its body box is added once T is attached.
            var go = GameObject.CreatePrefab("Monster_" + type, typeof(ConstantSpeedMove), typeof(ModelFlash), typeof(AnimationManager2));
            var model = Go("Model", go.transform, typeof(Animator), typeof(SkinnedMeshRenderer), typeof(CharacterAnimationEvent));
            var slots = Controller(Clip("slot00", 0.5f), Clip("slot01", 0.5f), Clip("slot02", 0.5f));
            for (int i = 0; i < 3; i++) slots.AddTransition(null, "slot0" + i, "slotNum", i);
            var anim = go.GetComponent<AnimationManager2>();
            Set(anim, "_Animator", model.GetComponent<Animator>());
            Set(anim, "_OverrideAnimationController", new AnimatorOverrideController(slots));
            // The four clips are keyed by their own names for AnimationManager2 to put into the
            // slots.
            Set(anim, "AnimationClipList_", new[] { Clip("WAIT", 1f, true), Clip("RUN", 0.5f, true), Clip("DAMAGE", 0.5f), Clip("NOZOKU", 1f) }
                .Select(c => new AnimationManager2.ClipData { ClipName_ = c.name, AnimationClip_ = c }).ToList());
            var flash = go.GetComponent<ModelFlash>();
            Set(flash, "_SkinnedMeshRendererList", new List<SkinnedMeshRenderer> { model.GetComponent<SkinnedMeshRenderer>() });

            var m = go.AddComponent<T>();
            // A solid box 2 tall centred at y = 1 spans y 0 to 2, standing on the root's origin,
            // and z -0.5 to 0.5.
            Set(m, "_Collider", Box(go, new Vector3(0f, 1f, 0f), new Vector3(1f, 2f, 1f)));
            Set(m, "_CharacterAnimationEvent", model.GetComponent<CharacterAnimationEvent>());
            Set(m, "_MiniGameData", data);
            Set(m, "_CharacterType", type);
            Set(m, "_AnimationManager", anim);
            Set(m, "_ModelFlash", flash);
            Set(m, "_ConstantSpeedMove", go.GetComponent<ConstantSpeedMove>());
            Set(m, "_ModelObject", model);
            Set(m, "_Speed", speed);
            Set(m, "_HitParticlePositionObject", Go("HitPoint", go.transform));
            // T is generic, so the shield is chosen by the runtime type of the added component.
            if (m is MiniGame04_CharacterShield)
            {
                var shield = Go("Shield", go.transform).AddComponent<MiniGame04_Shield>();
                // Centred at z = 0.7 with a depth of 0.3, the shield spans z 0.55 to 0.85, just
                // past the body's front face at 0.5. At 1.4 wide and 2.2 tall it overhangs the 1 ×
                // 2 body, so it is what a shot from the front reaches.
                Set(shield, "_Collider", Box(shield.gameObject, new Vector3(0f, 1f, 0.7f), new Vector3(1.4f, 2.2f, 0.3f)));
                Set(m, "_Shield", shield);
            }
            return m;
        }
    }
}
