// Scene 1 of minigame 3's build (defend the centre): the objects its Unity scene file holds.
using System.Collections.Generic;
using Common;
using MiniGame03;
using SelraRia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// Builds minigame 3's game scene in code: the two cameras, the stage with its managers, the
    /// model prefabs, the UI and the particle list that scene 0 holds.
    /// </summary>
    public static class MiniGame03Scene
    {
        /// <summary>
        /// Creates each object first and wires references between them afterwards. The stage is
        /// switched off only at the end, once every child and reference under it is in place.
        /// </summary>
        public static void Build()
        {
            // One data instance is shared by the character manager, the special attack manager and
            // every player and enemy prototype built through Model.
            var data = Data<MiniGame03Data>(MainScene.GameData("MiniGame03Data.json"));
            // Top-down camera over the player at the origin: screen right is +x, screen up is +z.
            var cam = MainCamera(new Vector3(0, 10, 0), 6f);
            var main = cam.GetComponent<Camera>();
            // A 90 degree pitch with no yaw points the camera straight down the -y axis, which is
            // what makes screen right +x and screen up +z.
            cam.transform.rotation = Quaternion.Euler(90, 0, 0);
            // The UI camera: world units are screen pixels.
            var ui = Go("UICamera", null, typeof(Camera)).GetComponent<Camera>();
            ui.orthographic = true;
            // With a 9:16 aspect, a half height of 960 gives a half width of 960 × 0.5625 = 540.
            // The view is therefore exactly 1080 × 1920 units.
            ui.orthographicSize = 960f;
            // Centring the camera on (540, 960) puts world (0, 0) at the bottom-left of the
            // screen, so a world position equals a pixel position. At z = -100 it sits in front of
            // the UI, which is placed at z = 0.
            ui.transform.position = new Vector3(540, 960, -100);

            var scene = Go("MiniGame03_SceneManager", null).AddComponent<MiniGame03_SceneManager>();
            var stage = Ui("GameStage", null).AddComponent<MiniGame03_GameStage>();
            stage._ThisContent = ContentsManager.eContent.GameStage;
            Set(scene, "_ThisScene", ContentsManager.eScene.Game);
            // The scene's content list holds the stage as its only entry, and the same stage is
            // also handed over as the game stage contents.
            Set(scene, "_ContentsList", new List<ContentsBase> { stage });
            Set(scene, "_GameStageContents", stage);
            Set(stage, "_StageMasterData", Data<StageMasterData>(MainScene.GameData("StageMasterData.json")));
            Set(stage, "_RankingMasterData", Data<RankingMasterData>(MainScene.GameData("RankingMasterData.json")));
            Set(stage, "_StageLevelData", Data<MiniGame03_StageLevelData>(MainScene.GameData("MiniGame03_StageLevelData.json")));
            Set(stage, "_CommonSettingParameter", new CommonSettingParameter { _MainHeader = true, _PauseButton = true });

            var rays = Go("RayManager", stage.transform).AddComponent<RayManager>();
            Set(rays, "_2DCamera", ui);
            Set(rays, "_3DCamera", main);
            // The mask 1 << 5 selects only layer 5, Unity's built-in UI layer. The touch area is
            // put on that layer below, so it is what the 2D ray can hit.
            Set(rays, "_LayerMask2D", (LayerMask)(1 << 5));
            Set(stage, "_RayManager", rays);

            var models = Go("ModelObjectManager", stage.transform).AddComponent<ModelObjectManager>();
            // Prototypes are grouped by model type: one player, and two enemies in the order
            // NORMAL, then RAPID.
            Set(models, "ModelList_", new List<ModelObjectManager.ModelList>
            {
                new ModelObjectManager.ModelList { _ModelType = ModelObjectBase.eMODEL_TYPE.PLAYER, _ModelObjectBase = new List<ModelObjectBase> { Player(data) } },
                new ModelObjectManager.ModelList { _ModelType = ModelObjectBase.eMODEL_TYPE.ENEMY, _ModelObjectBase = new List<ModelObjectBase>
                    { Enemy(data, MiniGame03_Enemy.eEnemyType.NORMAL), Enemy(data, MiniGame03_Enemy.eEnemyType.RAPID) } },
            });

            // The game's UI: background, HP gauge, special button and the touch area over the whole screen.
            var canvas = Ui("GameCanvas", stage.transform, typeof(Canvas));
            var background = Ui("Background", canvas.transform, typeof(Image)).GetComponent<Image>();
            // Switching off raycastTarget keeps the full-screen background from catching UGUI
            // pointer raycasts meant for other UI.
            background.raycastTarget = false;
            var hp = Make<HpGauge>("HpGauge", canvas.transform);
            var special = Go("SpecialAtackManager", stage.transform).AddComponent<MiniGame03_SpecialAtackManager>();
            var button = Make<ButtonBase>("SpecialButton", canvas.transform);
            // The special button's press is routed to the special attack manager's
            // OnButtonSpecialAtack.
            Wire(button, special, "OnButtonSpecialAtack");

            // The character manager and the special attack manager each get a reference to the
            // other, so both have to exist before either is wired.
            var cm = Go("CharacterManager", stage.transform).AddComponent<MiniGame03_CharacterManager>();
            Set(cm, "_MiniGameData", data);
            Set(cm, "_ModelObjectManager", models);
            Set(cm, "_GameStageContent", stage);
            Set(cm, "_SpecialAtack", special);
            Set(cm, "_HpGauge", hp);
            Set(stage, "_CharacterManager", cm);
            Set(special, "_ModelObjectManager", models);
            Set(special, "_CharacterManager", cm);
            Set(special, "_GameStageContents", stage);
            Set(special, "_SpecialButton", button);
            Set(special, "_MiniGameData", data);
            Set(special, "_BackgroundImage", background);

            // The touch area's 2D box is 1080 × 1920 and centred on (540, 960). It covers 0 to
            // 1080 in x and 0 to 1920 in y, the whole view of the UI camera.
            var touch = Ui("TouchArea", canvas.transform, typeof(BoxCollider2D)).AddComponent<MiniGame03_TouchHit>();
            touch.gameObject.layer = 5;
            touch.transform.position = new Vector3(540, 960, 0);
            touch.GetComponent<BoxCollider2D>().size = new Vector2(1080, 1920);
            // The screen centre is where the straight-down main camera shows the world origin,
            // which is where the player stands. A screen direction measured from this point
            // therefore matches a direction on the x/z plane around the player.
            var centre = Ui("AngleStart", canvas.transform).transform;
            centre.position = new Vector3(540, 960, 0);
            Set(touch, "_AngleStartRectTransform", centre);
            Set(touch, "_CharacterManager", cm);
            Set(touch, "_RayManager", rays);
            // The stage is left inactive so that it, and everything built under it, stays off
            // until something activates it.
            stage.gameObject.SetActive(false);
        }

        /// <summary>Scene 0's ParticleManager list in this build: charge, aura, activate, wave (eSpecialAtaclParticle), one each.</summary>
        public static List<ParticleManager.CreateParticle> Particles()
        {
            var list = new List<ParticleManager.CreateParticle>();
            // The tuple order (charge, aura, activate, wave) sets each particle's list index, and
            // the summary ties those indexes to eSpecialAtaclParticle. Reordering the tuples
            // changes which effect each index plays.
            foreach (var (name, seconds, loop) in new[] { ("Chage", 1f, true), ("Aura", 1f, true), ("Activate", 1f, false), ("Wave", 0.5f, false) })
            {
                var p = Prefab<DestroyParticle>("Particle_" + name);
                Get<ParticleSystem>(p, "_ParticleSystem").duration = seconds;
                Set(p, "_LoopFlag", loop);
                // A _CreateVal of 1 asks for a single instance of each effect.
                list.Add(new ParticleManager.CreateParticle { _Particle = p, _CreateVal = 1 });
            }
            return list;
        }

        /// <summary>
        /// A character model: the behaviour on the root with its body collider, mover, flash and animation manager;
        /// the animator on the child "Model" with the animation event receiver. Clips play through the slot states.
        /// </summary>
        static T Model<T, TEvent>(string name, MiniGame03Data data, params AnimationClip[] clips) where T : MiniGame03_CharacterBase where TEvent : CharacterAnimationEvent
        {
            // The prefab root holds the body collider, the mover, the flash and the animation
            // manager. The character behaviour T is added afterwards, on the same root.
            var go = GameObject.CreatePrefab(name, typeof(BoxCollider), typeof(ConstantSpeedMove), typeof(ModelFlash), typeof(AnimationManager2));
            var c = go.AddComponent<T>();
            // As a trigger, the body reports overlaps without physically blocking anything.
            go.GetComponent<BoxCollider>().isTrigger = true;
            var model = Go("Model", go.transform, typeof(Animator));
            var slots = Controller(Clip("slot00", 1f, true), Clip("slot01", 1f, true), Clip("slot02", 1f, true));
            // A null source gives each slot state an any-state transition, taken when slotNum
            // equals its index. For example, slotNum 2 switches to slot02.
            for (int i = 0; i < 3; i++) slots.AddTransition(null, "slot0" + i, "slotNum", i);
            var am = go.GetComponent<AnimationManager2>();
            Set(am, "_Animator", model.GetComponent<Animator>());
            // The override controller is built on the slot controller, so named clips can be
            // swapped into the three slot states.
            Set(am, "_OverrideAnimationController", new AnimatorOverrideController(slots));
            var list = new List<AnimationManager2.ClipData>();
            // Each clip's own name becomes its lookup key, for example "ATACK" or "WAIT".
            foreach (var clip in clips) list.Add(new AnimationManager2.ClipData { AnimationClip_ = clip, ClipName_ = clip.name });
            Set(am, "AnimationClipList_", list);
            Set(c, "_AnimationManager", am);
            Set(c, "_ModelFlash", go.GetComponent<ModelFlash>());
            Set(c, "_ConstantSpeedMove", go.GetComponent<ConstantSpeedMove>());
            Set(c, "_ModelObject", model);
            Set(c, "_Collider", go.GetComponent<BoxCollider>());
            // The event receiver goes on the model child because Unity delivers animation events
            // to components on the Animator's GameObject.
            Set(c, "_CharacterAnimationEvent", model.AddComponent<TEvent>());
            Set(c, "_MiniGameData", data);
            return c;
        }

        static MiniGame03_Player Player(MiniGame03Data data)
        {
            var aura = Event("CreateParticle", 0.1f);
            // The aura event carries the AURA index as its int parameter, so the receiver knows
            // which special attack particle to create.
            aura.intParameter = (int)MiniGame03_SpecialAtackManager.eSpecialAtaclParticle.AURA;
            // The ATACK event at 0.1 s of 0.3 s switches the attack collider on. SPECIAL00 (1.2 s)
            // starts the aura at 0.1 s and turns the charge particle off at 1.1 s, just before the
            // clip ends.
            var p = Model<MiniGame03_Player, MiniGame03_PlayerAnimationEvent>("Player", data,
                Clip("WAIT", 1f, true), Clip("ATACK", 0.3f, false, Event("SettingAtackColliderOn", 0.1f)), Clip("DAMAGE", 0.4f),
                Clip("KNOCKOUT", 0.6f), Clip("SPECIAL00", 1.2f, false, aura, Event("ChargeParticleNotActive", 1.1f)), Clip("SPECIAL_AFTER", 0.5f));
            // The player's event receiver gets a back reference to this player, so events can call
            // into it.
            Set(Get<CharacterAnimationEvent>(p, "_CharacterAnimationEvent"), "_Player", p);
            // The attack reaches in front of the player; the enemies test its "Player" tag.
            var hit = Go("AtackCollider", p.transform, typeof(BoxCollider));
            hit.tag = "Player";
            var box = hit.GetComponent<BoxCollider>();
            box.isTrigger = true;
            // The attack box starts disabled and is only switched on by the ATACK clip's event.
            box.enabled = false;
            box.center = new Vector3(0, 0, 2f);
            // Centred 2 units ahead on local +z with a depth of 3, the box spans z 0.5 to 3.5 and
            // x -1.5 to 1.5 in front of the player.
            box.size = new Vector3(3f, 1f, 3f);
            Set(p, "_AtackCollider", box);
            return p;
        }

        static MiniGame03_Enemy Enemy(MiniGame03Data data, MiniGame03_Enemy.eEnemyType type)
        {
            // The enemy's attack lands through AtackDecision, 0.7 s into its 1 s ATACK clip.
            var e = Model<MiniGame03_Enemy, MiniGame03_EnemyAnimationEvent>("Enemy_" + type, data,
                Clip("RUN", 0.5f, true), Clip("WAIT", 1f, true), Clip("ATACK", 1f, false, Event("AtackDecision", 0.7f)),
                Clip("DAMAGE", 0.4f), Clip("KNOCKOUT", 0.6f));
            Set(Get<CharacterAnimationEvent>(e, "_CharacterAnimationEvent"), "_Enemy", e);
            Set(e, "_EnemyType", type);
            // Unity raises trigger events only when one of the two colliders has a Rigidbody.
            // Making it kinematic keeps physics from moving the enemy.
            e.gameObject.AddComponent<Rigidbody>().isKinematic = true;
            return e;
        }
    }
}
