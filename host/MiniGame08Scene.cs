// Scene 1 (Game) of MiniGame08's build: the lane shooting, as its scene file holds it.
// The camera stands at (0, 1, -22) looking down +z at eye height: the lanes run from z 30 to z -2 at x -6, 0 and 6,
// so a figure of the centre lane is always under the screen centre (540, 960); the side lanes stay in the outer thirds
// of the screen at y 960, drawing apart as they come (x = 540 -+ 9977 / (z + 22)).
// A screen-sized 2D background (the miss shot) lies behind every figure for the 2D ray.
using System.Collections.Generic;
using System.Linq;
using Common;
using MiniGame08;
using SelraRia;
using UnityEngine;
using UnityEngine.EventSystems;
using static Host.SceneKit;

namespace Host
{
    public static class MiniGame08Scene
    {
        public static void Build()
        {
            var camera = MainCamera(new Vector3(0f, 1f, -22f));
            var bgCam = PixelCamera("BackgroundCamera", new Vector3(540f, 960f, -10f));

            var stage = Go("GameStage", null).AddComponent<Minigame08_GameStage>();
            stage._ThisContent = ContentsManager.eContent.GameStage;
            Set(stage, "_StageMasterData", Data<StageMasterData>(MainScene.GameData("StageMasterData.json")));
            Set(stage, "_RankingMasterData", Data<RankingMasterData>(MainScene.GameData("RankingMasterData.json")));
            Set(stage, "_LevelData", Data<MiniGame08_StageLevelData>(MainScene.GameData("MiniGame08_StageLevelData.json")));
            Set(stage, "_CommonSettingParameter", new CommonSettingParameter { _MainHeader = true, _PauseButton = true });
            Set(stage, "_LoseFlashColor", Color.red);

            var ray = Go("RayManager", stage.transform).AddComponent<RayManager>();
            Set(ray, "_3DCamera", camera.GetComponent<Camera>());
            Set(ray, "_2DCamera", bgCam);
            Set(ray, "_LayerMask3D", (LayerMask)LayerMask.GetMask("Default"));
            Set(ray, "_LayerMask2D", (LayerMask)LayerMask.GetMask("UI"));
            Set(stage, "_RayManager", ray);

            // Three guns, one per lane, resting at local z -33 (a shot snaps there and recoils 3 back).
            var gun = Go("Guns", stage.transform).AddComponent<MiniGame08_Gun>();
            gun.transform.position = new Vector3(0f, 0f, 15f);
            Set(gun, "_GunList", new[] { Minigame08_CharacterLine.eLINE_TYPE.LEFT, Minigame08_CharacterLine.eLINE_TYPE.CENTER, Minigame08_CharacterLine.eLINE_TYPE.RIGHT }
                .Select(lane =>
                {
                    var g = Go("Gun" + lane, gun.transform);
                    g.transform.localPosition = new Vector3(((int)lane - 1) * 1.5f, -1f, -33f);
                    return new MiniGame08_Gun.GunBase { _LineType = lane, _GunObject = g };
                }).ToList());

            var background = Go("Background", stage.transform, typeof(BoxCollider2D));
            background.layer = LayerMask.NameToLayer("UI");
            background.transform.position = new Vector3(540f, 960f, 0f);
            background.GetComponent<BoxCollider2D>().size = new Vector2(1080f, 1920f);
            var nope = background.AddComponent<MiniGame08_NopeShot>();
            Set(nope, "_GunManager", gun);
            Set(nope, "_RayManager", ray);

            var lines = Go("CharacterLine", stage.transform).AddComponent<Minigame08_CharacterLine>();
            foreach (var (field, x) in new[] { ("_LeftLine", -6f), ("_CenterLine", 0f), ("_RightLine", 6f) })
            {
                var line = Go(field.Substring(1), lines.transform);
                line.transform.position = new Vector3(x, 1f, 30f);
                Set(lines, field, line);
            }

            var models = Go("ModelObjectManager", stage.transform).AddComponent<ModelObjectManager>();
            Set(models, "ModelList_", new List<ModelObjectManager.ModelList>
            {
                new ModelObjectManager.ModelList { _ModelType = ModelObjectBase.eMODEL_TYPE.PLAYER, _ModelObjectBase = new List<ModelObjectBase> { Figure<MiniGame08_Player>("Player", ray, new Vector3(3f, 30f, 1f)) } },
                new ModelObjectManager.ModelList { _ModelType = ModelObjectBase.eMODEL_TYPE.ENEMY, _ModelObjectBase = new List<ModelObjectBase> { Figure<MiniGame08_Enemy00>("Enemy00", ray, new Vector3(3f, 30f, 1f)) } },
                new ModelObjectManager.ModelList { _ModelType = ModelObjectBase.eMODEL_TYPE.BOSS, _ModelObjectBase = new List<ModelObjectBase> { Boss(ray) } },
            });

            var characters = Go("CharacterManager", stage.transform).AddComponent<MiniGame08_CharacterManager>();
            Set(characters, "_ModelObjectManager", models);
            Set(characters, "_CharacterLine", lines);
            Set(characters, "_GameStageContent", stage);
            Set(characters, "_HpGauge", Make<HpGauge>("HpGauge", Ui("GameCanvas", stage.transform, typeof(Canvas)).transform));
            Set(characters, "_GunManager", gun);
            Set(stage, "_CharacterManager", characters);
            stage.gameObject.SetActive(false);

            var scene = GameScene<MiniGame08_SceneManager>(stage);
            Set(scene, "_GameStageContents", stage);
        }

        /// <summary>The build's particles, held by scene 0's ParticleManager: 0 is the hit on a figure.</summary>
        public static List<ParticleManager.CreateParticle> Particles()
        {
            var hit = Prefab<DestroyParticle>("Particle_Hit");
            Get<ParticleSystem>(hit, "_ParticleSystem").duration = 0.5f;
            return new List<ParticleManager.CreateParticle> { new ParticleManager.CreateParticle { _Particle = hit, _CreateVal = 4 } };
        }

        /// <summary>The boss: ten digit sprites for its HP, a slower walk, and an attack clip played at the goal.</summary>
        static MiniGame08_Boss00 Boss(RayManager ray)
        {
            var b = Figure<MiniGame08_Boss00>("Boss00", ray, new Vector3(3f, 15f, 0.5f), Clip("STAY", 1f, true), Clip("ATACK", 1f));
            Set(b, "_CountSpriteList", Enumerable.Range(0, 10).Select(i => Sprite("Count" + i)).ToList());
            return b;
        }

        /// <summary>
        /// A figure prefab: the behaviour, 2x2x2 box collider, mover, flash and AnimationManager2 on the root (the model object
        /// that moves), the Animator and face events on the child "Model"; the controller has the three slot states
        /// (entered when "slotNum" changes) that the manager fills with the clips RUN, JUMP, HIT and any given.
        /// </summary>
        static T Figure<T>(string name, RayManager ray, Vector3 speed, params AnimationClip[] more) where T : MiniGame08_CharacterBase
        {
            var go = GameObject.CreatePrefab(name, typeof(BoxCollider), typeof(ConstantSpeedMove), typeof(ModelFlash), typeof(AnimationManager2));
            go.GetComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
            var c = go.AddComponent<T>();
            var model = Go("Model", go.transform, typeof(Animator), typeof(CharacterAnimationEvent));
            var slots = Controller(Clip("slot00", 1f, true), Clip("slot01", 1f, true), Clip("slot02", 1f, true));
            for (int i = 0; i < 3; i++) slots.AddTransition(null, "slot0" + i, "slotNum", i);
            var am = go.GetComponent<AnimationManager2>();
            am.isAnimator_ = model.GetComponent<Animator>();
            Set(am, "_OverrideAnimationController", new AnimatorOverrideController(slots));
            Set(am, "AnimationClipList_", new[] { Clip("RUN", 0.6f, true), Clip("JUMP", 0.5f), Clip("HIT", 0.5f) }.Concat(more)
                .Select(clip => new AnimationManager2.ClipData { AnimationClip_ = clip, ClipName_ = clip.name }).ToList());
            Set(c, "_AnimationManager", am);
            Set(c, "_ConstantSpeedMove", go.GetComponent<ConstantSpeedMove>());
            Set(c, "_ModelFlash", go.GetComponent<ModelFlash>());
            Set(c, "_Collider", go.GetComponent<BoxCollider>());
            Set(c, "_ModelObject", go);
            Set(c, "_RayManager", ray);
            Set(c, "_SpeedPercent", speed);
            if (c is MiniGame08_Enemy00 || c is MiniGame08_Boss00) Set(c, "_CharacterAnimationEvent", model.GetComponent<CharacterAnimationEvent>());
            Fill(c);
            Fill(model.GetComponent<CharacterAnimationEvent>());
            return c;
        }
    }
}
