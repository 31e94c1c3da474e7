/*
 * Asset of tuning values: block move percentages, the last stage IDs of normal and move-limit
 * stages, and the X position the game stage uses for the move-limit score image.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiniGame02 {
    public class MiniGame02Data : ScriptableObject
    {
        [Header("ブロック設定"), Space, Header("ブロックの移動割合リスト")]
        public List<float> _BlockMoveParcentList = default;


        [Header("ステージ設定"), Space, Header("通常ステージの最終ステージID")]
        public float _NormalStageLastId = default;

        [Header("手数制限ステージの最終ステージID")]
        public float _BlockMoveLimitStageLastId = default;


        [Header("その他設定"), Space, Header("手数制限ステージの最終ステージID")]
        public float _MoveLimitScorePositionX = default;

    }
}
