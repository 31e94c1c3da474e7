// Scene 1 (Game) of MiniGame06's build: the three-lane chase after the ninja, as its scene file holds it.
// The 3D camera looks along -z from behind the player (120 pixels a world unit): the centre lane's player
// (collider 0..2 high at z 0) is at screen (540, 960), the left lane (x +2.5) at 240, the right (x -2.5) at 840.
// The touch space covers the whole screen on the 2D ray.
using System.Collections.Generic;
using System.Linq;
using Common;
using MiniGame06;
using SelraRia;
using UnityEngine;
using UnityEngine.EventSystems;
using static Host.SceneKit;

namespace Host
{
    public static class MiniGame06Scene
    {
        /// <summary>The layer of the player, the only one the 3D ray tests.</summary>
        const int PlayerLayer = 8;

        public static void Build()
        {
            var camera = MainCamera(new Vector3(0f, 1f, 12f), 8f);
            var cam = camera.GetComponent<Camera>();
            camera.transform.eulerAngles = new Vector3(0f, 180f, 0f);
            var uiCam = PixelCamera("UICamera", new Vector3(540f, 960f, -10f));

            var ray = Go("RayManager", null).AddComponent<RayManager>();
            Set(ray, "_2DCamera", uiCam);
            Set(ray, "_3DCamera", cam);
            Set(ray, "_LayerMask2D", (LayerMask)LayerMask.GetMask("UI"));
            Set(ray, "_LayerMask3D", (LayerMask)(1 << PlayerLayer));

            var data = Data<MiniGame06Data>(MainScene.GameData("MiniGame06Data.json"));
            var stage = Go("GameStage", null).AddComponent<Minigame06_GameStage>();
            stage._ThisContent = ContentsManager.eContent.GameStage;
            Set(stage, "_StageMasterData", Data<StageMasterData>(MainScene.GameData("StageMasterData.json")));
            Set(stage, "_RankingMasterData", Data<RankingMasterData>(MainScene.GameData("RankingMasterData.json")));
            Set(stage, "_CommonSettingParameter", new CommonSettingParameter { _MainHeader = true, _PauseButton = true });
            Set(stage, "_StageLevelData", Data<MiniGame06_StageLevel>(MainScene.GameData("MiniGame06_StageLevel.json")));
            Set(stage, "_MinigameData", data);

            // The ground the ninja stands and lands on.
            var ground = Go("Ground", stage.transform, typeof(BoxCollider));
            ground.tag = "Background";
            ground.GetComponent<BoxCollider>().center = new Vector3(0f, -0.5f, -20f);
            ground.GetComponent<BoxCollider>().size = new Vector3(20f, 1f, 80f);

            var control = Go("GameControl", stage.transform).AddComponent<MiniGame06_GameControl>();
            var players = Go("PlayerManager", stage.transform).AddComponent<PlayerManager>();
            var ninjas = Go("NinjaManager", stage.transform).AddComponent<NinjaManager>();
            var field = Go("FieldManager", stage.transform).AddComponent<FieldManager>();
            var lines = Go("LineManager", stage.transform).AddComponent<LineManager>();
            var waves = Go("WaveManager", stage.transform).AddComponent<WaveManager>();
            var canvas = Ui("Canvas", stage.transform, typeof(Canvas));
            var hp = Make<HpGauge>("HpGauge", canvas.transform);
            var touch = Go("TouchSpace", stage.transform, typeof(BoxCollider2D));
            touch.layer = LayerMask.NameToLayer("UI");
            touch.transform.position = new Vector3(540f, 960f, 0f);
            touch.GetComponent<BoxCollider2D>().size = new Vector2(Screen.width, Screen.height);
            var touchSpace = touch.AddComponent<MiniGame06_TouchSpace>();
            Set(touchSpace, "_RayManager", ray);

            // A row of obstacles or waves; the ninja jumps where a row passes it.
            var row = GameObject.CreatePrefab("ObstacleRow").AddComponent<ObstacleManager>();
            row._MinigameData = data;
            row._ObstPrefab = Piece("Obstacle");
            row._WavePrefab = Piece("Wave");
            var jump = Go("JumpPosition", row.transform, typeof(BoxCollider));
            jump.tag = "JumpPosition";
            jump.GetComponent<BoxCollider>().isTrigger = true;
            jump.GetComponent<BoxCollider>().size = new Vector3(8f, 1f, 1f);
            var segment = GameObject.CreatePrefab("FieldSegment");

            Set(control, "_PlayerManager", players);
            Set(control, "_NinjaManager", ninjas);
            Set(control, "_FieldManager", field);
            Set(control, "_MinigameData", data);
            Set(control, "_GameStage", stage);
            Set(control, "_HpGauge", hp);
            Set(control, "_RayManager", ray);
            Set(control, "_TouchSpace", touchSpace);
            Set(players, "_Prefab", Player(data, ray));
            Set(players, "_GameControl", control);
            players._MinigameData = data;
            Set(ninjas, "_MinigameData", data);
            Set(ninjas, "_Prefab", Ninja(data));
            Set(ninjas, "_GameControl", control);
            Set(field, "_LineManager", lines);
            Set(field, "_WaveManager", waves);
            field._MinigameData = data;
            field._Prefab = segment;
            Set(field, "_GameControl", control);
            Set(lines, "_GameControl", control);
            lines._MinigameData = data;
            lines._Prefab = row;
            Set(lines, "_WaveManager", waves);
            lines._FieldPrefab = segment;
            Set(waves, "_GameControl", control);
            Set(waves, "_LineManager", lines);
            Set(waves, "_MinigameData", data);
            Set(waves, "_Prefab", row);
            Set(stage, "_GameControl", control);
            Fill(stage);
            stage.gameObject.SetActive(false);

            GameScene<MiniGame06_SceneManager>(stage);
        }

        /// <summary>The build's particles, held by scene 0's ParticleManager: 0 is the smoke where a caught ninja vanishes.</summary>
        public static List<ParticleManager.CreateParticle> Particles()
        {
            var smoke = Prefab<DestroyParticle>("Particle_Smoke");
            Get<ParticleSystem>(smoke, "_ParticleSystem").duration = 0.5f;
            return new List<ParticleManager.CreateParticle> { new ParticleManager.CreateParticle { _Particle = smoke, _CreateVal = 2 } };
        }

        /// <summary>An obstacle or wave in one lane: a trigger with that tag.</summary>
        static ObstacleBase Piece(string tag)
        {
            var go = GameObject.CreatePrefab(tag, typeof(BoxCollider));
            go.tag = tag;
            var box = go.GetComponent<BoxCollider>();
            box.isTrigger = true;
            box.center = new Vector3(0f, 1f, 0f);
            box.size = new Vector3(1.5f, 2f, 1f);
            var piece = go.AddComponent<ObstacleBase>();
            Set(piece, "_Collider", box);
            Fill(piece);
            return piece;
        }

        /// <summary>The player: a kinematic body with a trigger, touched on the 3D ray; its model's attack clip hits the ninja.</summary>
        static PlayerControl Player(MiniGame06Data data, RayManager ray)
        {
            var go = GameObject.CreatePrefab("Player", typeof(Rigidbody), typeof(BoxCollider));
            go.layer = PlayerLayer;
            go.GetComponent<Rigidbody>().isKinematic = true;
            var box = go.GetComponent<BoxCollider>();
            box.isTrigger = true;
            box.center = new Vector3(0f, 1f, 0f);
            box.size = new Vector3(1.5f, 2f, 1f);
            var player = go.AddComponent<PlayerControl>();
            var model = Model(go, Clip("WAIT", 1f, true), Clip("RUN", 0.5f, true), Clip("JUMP", 0.8f), Clip("DAMAGE", 0.5f, true),
                Clip("ATACK", 1f, false, Event("SetEnemyDamage", 0.5f)), Clip("WIN", 1f));
            Set(model.isAnimator_.gameObject.AddComponent<MiniGame06_PlayerAnimationEvent>(), "_PlayerControl", player);
            var flash = go.AddComponent<ModelFlash>();
            Set(flash, "_FlashTime_", 1.5f);
            Set(player, "_AnimationManager", model);
            Set(player, "_MinigameData", data);
            Set(player, "_ConstantSpeedMove", go.AddComponent<ConstantSpeedMove>());
            Set(player, "_ModelFlash", flash);
            var hit = go.AddComponent<MiniGame06_PlayerHitBase>();
            Set(hit, "_PlayerControl", player);
            Set(hit, "_RayManager", ray);
            return player;
        }

        /// <summary>The ninja: a falling body with a solid collider (it stands on the ground and meets the jump triggers).</summary>
        static NinjaControl Ninja(MiniGame06Data data)
        {
            var go = GameObject.CreatePrefab("Ninja", typeof(Rigidbody), typeof(BoxCollider));
            go.GetComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
            var ninja = go.AddComponent<NinjaControl>();
            Set(ninja, "_MinigameData", data);
            Set(ninja, "_AnimationManager", Model(go, Clip("WAIT", 1f, true), Clip("RUN", 0.5f, true), Clip("JUMP", 0.6f), Clip("DAMAGE", 1f)));
            Set(ninja, "_ConstantSpeedMove", go.AddComponent<ConstantSpeedMove>());
            return ninja;
        }

        /// <summary>
        /// An AnimationManager2 on the root and its Animator on a "Model" child: the controller has the three slot
        /// states (entered when "slotNum" changes) that the manager's override controller fills with the named clips.
        /// </summary>
        static AnimationManager2 Model(GameObject root, params AnimationClip[] clips)
        {
            var slots = new RuntimeAnimatorController { name = root.name + "Controller" };
            for (int i = 0; i < 3; i++) slots.AddState("slot0" + i, Clip("slot0" + i, 1f, true));
            for (int i = 0; i < 3; i++) slots.AddTransition(null, "slot0" + i, "slotNum", i);
            var animator = Go("Model", root.transform, typeof(Animator)).GetComponent<Animator>();
            var manager = root.AddComponent<AnimationManager2>();
            manager.isAnimator_ = animator;
            Set(manager, "_OverrideAnimationController", new AnimatorOverrideController(slots));
            Set(manager, "AnimationClipList_", clips.Select(c => new AnimationManager2.ClipData { AnimationClip_ = c, ClipName_ = c.name }).ToList());
            return manager;
        }
    }
}
