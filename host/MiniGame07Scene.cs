// Scene 1 (Game) of MiniGame07's build: the duel of touch circles, as its scene file holds it.
// The circle camera maps world units to screen pixels: the player's attack circle sits at (540, 1300)
// (the centre place; left 240, right 840), the two rows of five circle places at y 700 and 900,
// x 140, 340, 540, 740, 940. The characters stand before the 3D camera (player at z -3, enemy at 0).
using System.Collections.Generic;
using System.Linq;
using Common;
using MiniGame07;
using SelraRia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    public static class MiniGame07Scene
    {
        /// <summary>The layer of the circles, the only one the 2D ray tests.</summary>
        const int CircleLayer = 5;

        public static void Build()
        {
            var camera = MainCamera(new Vector3(0f, 1.5f, -10f));
            var circleCam = PixelCamera("CircleCamera", new Vector3(540f, 960f, -100f));

            var stage = Go("GameStage", null).AddComponent<MiniGame07_GameStage>();
            stage._ThisContent = ContentsManager.eContent.GameStage;
            Set(stage, "_StageMasterData", Data<StageMasterData>(MainScene.GameData("StageMasterData.json")));
            Set(stage, "_RankingMasterData", Data<RankingMasterData>(MainScene.GameData("RankingMasterData.json")));
            Set(stage, "_StageLevelData", Data<MiniGame07_StageLevelData>(MainScene.GameData("MiniGame07_StageLevelData.json")));
            Set(stage, "_CommonSettingParameter", new CommonSettingParameter { _MainHeader = true, _PauseButton = true, _StageName = true });
            Set(stage, "_LoseFlashColor", Color.red);

            var canvas = Ui("GameCanvas", stage.transform, typeof(Canvas));
            Set(stage, "_Background", Ui("Background", canvas.transform, typeof(Image)).GetComponent<Image>());
            var hp = Go("HpManager", stage.transform).AddComponent<MniGame07_HpManager>();
            Set(hp, "HpGaugeList_", new List<HpGauge> { Make<HpGauge>("PlayerHp", canvas.transform), Make<HpGauge>("EnemyHp", canvas.transform) });

            var ray = Go("RayManager", stage.transform).AddComponent<MiniGame07_RayManager>();
            Set(ray, "_2DCamera", circleCam);
            Set(ray, "_LayerMask2D", (LayerMask)(1 << CircleLayer));

            var models = Go("ModelObjectManager", stage.transform).AddComponent<ModelObjectManager>();
            Set(models, "ModelList_", new List<ModelObjectManager.ModelList>
            {
                new ModelObjectManager.ModelList { _ModelType = ModelObjectBase.eMODEL_TYPE.PLAYER, _ModelObjectBase = new List<ModelObjectBase> { Player() } },
                new ModelObjectManager.ModelList { _ModelType = ModelObjectBase.eMODEL_TYPE.ENEMY, _ModelObjectBase = new List<ModelObjectBase> { Enemy("Enemy0"), Enemy("Enemy1") } },
            });

            // The circles: rows of five places (shown one at a time), the player's places, and the pooled circle prefabs.
            var circles = Go("TouchCircleManager", stage.transform).AddComponent<MiniGame07_TouchCircleManager>();
            var rows = new[] { 700f, 900f }.Select((y, r) =>
            {
                var row = Go("CircleRow" + r, circles.transform);
                foreach (var x in new[] { 140f, 340f, 540f, 740f, 940f }) Go("Place", row.transform).transform.position = new Vector3(x, y, 0f);
                row.SetActive(false);
                return row;
            }).ToList();
            Set(circles, "_TouchCircleParentList", rows);
            Set(circles, "_PlayerAtackParentList", new[] { (CommonDefine.eDIR.LEFT, 240f), (CommonDefine.eDIR.CENTER, 540f), (CommonDefine.eDIR.RIGHT, 840f) }
                .Select(p =>
                {
                    var place = Go("PlayerPlace" + p.Item1, circles.transform).transform;
                    place.position = new Vector3(p.Item2, 1300f, 0f);
                    return new MiniGame07_TouchCircleManager.PlayerAtackTouchCircleParent { _Dir = p.Item1, _PositionTransform = place };
                }).ToList());
            // Ordered as CIRCLE_TYPE: ENEMY_ATACK, DUMMY, PLAYER_ATACK.
            Set(circles, "_TouchCircleBaseList", new List<MiniGame07_TouchCircleBase>
            {
                Circle<MiniGame07_TouchCircleNormal>("EnemyCircle", MiniGame07_TouchCircleBase.CIRCLE_TYPE.ENEMY_ATACK),
                Circle<MiniGame07_TouchCircleDummy>("DummyCircle", MiniGame07_TouchCircleBase.CIRCLE_TYPE.DUMMY),
                Circle<MiniGame07_TouchCirclePlayer>("PlayerCircle", MiniGame07_TouchCircleBase.CIRCLE_TYPE.PLAYER_ATACK),
            });
            Set(circles, "_StartCreateList", new[] { (MiniGame07_TouchCircleBase.CIRCLE_TYPE.ENEMY_ATACK, 5), (MiniGame07_TouchCircleBase.CIRCLE_TYPE.DUMMY, 5), (MiniGame07_TouchCircleBase.CIRCLE_TYPE.PLAYER_ATACK, 1) }
                .Select(p => new MiniGame07_TouchCircleManager.TouchCircleStartCreate { _CircleType = p.Item1, _CreateVal = p.Item2 }).ToList());
            Set(circles, "_RayManager", ray);

            var characters = Go("CharacterManager", stage.transform).AddComponent<MiniGame07_CharacterManager>();
            Set(characters, "_ModelObjectManager", models);
            Set(characters, "_TouchCircleManager", circles);
            Set(characters, "_GameStageContent", stage);
            Set(characters, "_HpManager", hp);
            Set(characters, "_RayManager", ray);
            Set(characters, "_CircleCamra", circleCam);
            Set(circles, "_CharacterManager", characters);
            Set(stage, "_CharacterManager", characters);
            Set(stage, "_TouchCircleManager", circles);
            stage.gameObject.SetActive(false);

            var scene = GameScene<MiniGame07_SceneManager>(stage);
            Set(scene, "_GameStageContents", stage);
        }

        /// <summary>The build's particles, held by scene 0's ParticleManager: 0 a touched circle, 6 the enemy beaten, 7 the player beaten.</summary>
        public static List<ParticleManager.CreateParticle> Particles()
        {
            return Enumerable.Range(0, 8).Select(i =>
            {
                var p = Prefab<DestroyParticle>("Particle" + i);
                Get<ParticleSystem>(p, "_ParticleSystem").duration = 0.5f;
                return new ParticleManager.CreateParticle { _Particle = p, _CreateVal = 2 };
            }).ToList();
        }

        /// <summary>A circle prefab: a 2D collider on the circle layer; its animator plays blank clips ("Start", "Idle", "Touch" ...).</summary>
        static T Circle<T>(string name, MiniGame07_TouchCircleBase.CIRCLE_TYPE type) where T : MiniGame07_TouchCircleBase
        {
            var c = Prefab<T>(name);
            c.gameObject.layer = CircleLayer;
            c.gameObject.AddComponent<CircleCollider2D>().radius = 80f;
            Set(c, "_CircleType", type);
            return c;
        }

        static MiniGame07_Player Player()
        {
            var p = Character<MiniGame07_Player>("Player", new Vector3(0f, 0f, -3f), Clip("IDLE", 1f, true), Clip("DAMAGE", 0.4f),
                Clip("DEFEND", 0.3f), Clip("GAME_END", 1f), Clip("ATACK00", 0.3f), Clip("ATACK01", 0.3f));
            Set(p, "_AtackAnimationNameList", new List<string> { "ATACK00", "ATACK01" });
            return p;
        }

        /// <summary>An enemy: its attack clips call the animation event receiver on the model.</summary>
        static MiniGame07_Enemy Enemy(string name)
        {
            var e = Character<MiniGame07_Enemy>(name, Vector3.zero, Clip("STAY", 1f, true), Clip("MOVE", 0.3f), Clip("ATACK_WAIT", 0.5f),
                Clip("ATACK_WAITLOOP", 1f, true), Clip("ATACK", 0.6f, false, Event("EnemyAtackSePlay", 0.3f)),
                Clip("MANY_ATACK", 1f, false, Event("EnemyAtackSePlay", 0.3f)), Clip("DAMAGE", 0.2f), Clip("WIN", 1f), Clip("LOSE", 1f));
            var events = Get<GameObject>(e, "_ModelObject").AddComponent<MiniGame07_CharacterAnimationEvent>();
            Set(events, "_CharacterBase", e);
            Set(e, "_AnimationEvent", events);
            Set(e, "_EnemyMeshList", new List<MiniGame07_Enemy.MiniGame07_EnemyMesh>());
            return e;
        }

        /// <summary>
        /// A character prefab: the behaviour, mover and AnimationManager2 on the root, the Animator on the child "Model";
        /// the controller has the three slot states (entered when "slotNum" changes) that the manager fills with the named clips.
        /// </summary>
        static T Character<T>(string name, Vector3 position, params AnimationClip[] clips) where T : MiniGame07_CharacterBase
        {
            var go = GameObject.CreatePrefab(name, typeof(ConstantSpeedMove), typeof(AnimationManager2));
            go.transform.position = position;
            var c = go.AddComponent<T>();
            var model = Go("Model", go.transform, typeof(Animator));
            var slots = Controller(Clip("slot00", 1f, true), Clip("slot01", 1f, true), Clip("slot02", 1f, true));
            for (int i = 0; i < 3; i++) slots.AddTransition(null, "slot0" + i, "slotNum", i);
            var am = go.GetComponent<AnimationManager2>();
            am.isAnimator_ = model.GetComponent<Animator>();
            Set(am, "_OverrideAnimationController", new AnimatorOverrideController(slots));
            Set(am, "AnimationClipList_", clips.Select(clip => new AnimationManager2.ClipData { AnimationClip_ = clip, ClipName_ = clip.name }).ToList());
            Set(c, "_AnimationManager", am);
            Set(c, "_ConstantSpeedMove", go.GetComponent<ConstantSpeedMove>());
            Set(c, "_ModelObject", model);
            Set(c, "_Speed", 0.3f);
            return c;
        }
    }
}
