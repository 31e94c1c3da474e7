// Scene 1 (Game) of MiniGame02's build: the sliding-block puzzle, as its scene file holds it.
// The camera maps one world unit to one screen pixel, so the grid cells sit where the finger touches.
using System.Collections.Generic;
using System.Linq;
using Common;
using MiniGame02;
using SelraRia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// Builds the Game scene for MiniGame02 in code. It creates a UI stage with a 5-column grid and
    /// a goal point, six block prefabs, and the block, stage-creation and ray managers, all
    /// cross-linked by field name.
    /// </summary>
    public static class MiniGame02Scene
    {
        /// <summary>Cell size; the 5x4 grid's cells are at x = 140 + 160 * column, y = 1200 - 160 * row, the goal at (940, 720).</summary>
        const float Cell = 160f;

        public static void Build()
        {
            var cam = MainCamera(new Vector3(540f, 960f, -10f), 960f).GetComponent<Camera>();

            var ray = Go("RayManager", null).AddComponent<RayManager>();
            Set(ray, "_2DCamera", cam);
            // One camera serves as both the 2D and the 3D camera.
            Set(ray, "_3DCamera", cam);
            // The mask is the UI layer only. BlockCell puts the cells and the goal on that layer,
            // so they are what the rays can hit.
            Set(ray, "_LayerMask2D", (LayerMask)LayerMask.GetMask("UI"));

            var data = Data<MiniGame02Data>(MainScene.GameData("MiniGame02Data.json"));
            var stage = Ui("GameStage", null).AddComponent<Minigame02_GameStage>();
            stage._ThisContent = ContentsManager.eContent.GameStage;
            Set(stage, "_StageMasterData", Data<StageMasterData>(MainScene.GameData("StageMasterData.json")));
            Set(stage, "_RankingMasterData", Data<RankingMasterData>(MainScene.GameData("RankingMasterData.json")));
            Set(stage, "_CommonSettingParameter", new CommonSettingParameter { _MainHeader = true, _PauseButton = true });
            Set(stage, "_RayManager", ray);
            Set(stage, "_MiniGameData", data);
            Set(stage, "_StageLevelData", Data<MiniGame02_StageLevelData>(MainScene.GameData("MiniGame02_StageLevelData.json")));
            var stageData = Go("StageDataManager", stage.transform).AddComponent<MiniGame02_StageDataManager>();
            Set(stageData, "_StageData", Data<MiniGame02_StageData>(MainScene.GameData("MiniGame02_StageData.json")));

            // The canvas (1080x1920 units over the screen), the grid left of centre and the goal right of its bottom-right cell.
            var canvas = Ui("Canvas", stage.transform, typeof(Canvas));
            canvas.transform.position = new Vector3(540f, 960f, 0f);
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(1080f, 1920f);
            var grid = Ui("Grid", canvas.transform).AddComponent<GridLayoutGroup>();
            grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            grid.constraintCount = 5;
            grid.cellSize = new Vector2(Cell, Cell);
            ((RectTransform)grid.transform).sizeDelta = new Vector2(5 * Cell, 4 * Cell);
            // The grid is 800 × 640 and moved left by half a cell. Its centre is then at x = 460
            // and its left edge at 60, so column 0 is centred at 140. Its top edge is 1280, so row
            // 0 is centred at 1200.
            grid.transform.localPosition = new Vector3(-Cell / 2, 0f, 0f);
            // Cells are copied from this prefab, which already carries a RectTransform and a 2D
            // collider.
            var cellBase = BlockCell(GameObject.CreatePrefab("BlockParent", typeof(RectTransform), typeof(BoxCollider2D)), ray);
            var goal = BlockCell(Ui("GoalPoint", canvas.transform, typeof(BoxCollider2D)), ray);
            // The goal is offset (400, -240) from the canvas centre, landing at (940, 720). That
            // is one cell right of the bottom-right cell, which is centred at (780, 720).
            goal.transform.localPosition = new Vector3(2.5f * Cell, -1.5f * Cell, 0f);

            // The six block prefabs come in this type order, each tagged with its type and given
            // the shared data.
            var blocks = new[] { BlockBase.eBLOCK_TYPE.PLAYR, BlockBase.eBLOCK_TYPE.SINGLE, BlockBase.eBLOCK_TYPE.HEIGHT,
                BlockBase.eBLOCK_TYPE.WIDTH, BlockBase.eBLOCK_TYPE.FOUR, BlockBase.eBLOCK_TYPE.OBSTACLE }.Select(t =>
            {
                var b = Prefab<BlockBase>("Block_" + t);
                Set(b, "_BlockType", t);
                Set(b, "_MiniGameData", data);
                return b;
            }).ToList();

            var manager = Go("BlockManager", stage.transform).AddComponent<BlockManager>();
            var create = Go("CreateStage", stage.transform).AddComponent<MiniGame02_CreateStage>();
            var blockRay = Go("BlockRayManager", stage.transform).AddComponent<BlockRayManager>();
            Set(manager, "_BlockBaseList", blocks);
            Set(manager, "_CanvasRect", canvas.transform);
            Set(manager, "_GameStage", stage);
            Set(manager, "_CreateStageManager", create);
            Set(manager, "_GoalPoint", goal);
            Set(create, "_GridLayoutGroup", grid);
            Set(create, "_BlockParentBase", cellBase);
            Set(create, "_BlockManager", manager);
            Set(create, "_BlockRayManager", blockRay);
            Set(create, "_SingleBlockSpriteList", Enumerable.Range(1, 3).Select(i => Sprite("SingleBlock" + i)).ToList());
            Set(blockRay, "_BlockManager", manager);
            Set(stage, "_BlockManager", manager);
            Set(stage, "_CreateStageManager", create);
            Set(stage, "_StageDataManager", stageData);
            Fill(stage);
            stage.gameObject.SetActive(false);

            // The scene manager is given the stage as well.
            var scene = GameScene<MiniGame02_SceneManager>(stage);
            Set(scene, "_GameStageContents", stage);
        }

        /// <summary>A grid cell: a BlockParent with a cell-sized 2D collider on the UI layer.</summary>
        static BlockParent BlockCell(GameObject go, RayManager ray)
        {
            // The UI layer matches the ray mask above, and the collider is one cell square.
            go.layer = LayerMask.NameToLayer("UI");
            go.GetComponent<BoxCollider2D>().size = new Vector2(Cell, Cell);
            var cell = go.AddComponent<BlockParent>();
            Set(cell, "_RayManager", ray);
            return cell;
        }
    }
}
