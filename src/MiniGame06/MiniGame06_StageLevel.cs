/*
 * Per-level tuning table for MiniGame06, kept as a ScriptableObject. Minigame06_GameStage reads
 * only the first sheet and picks a Param by list index, using the stage's level id and then the
 * current level as the index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiniGame06 {
    /// <summary>
    /// ミニゲーム６のゲームステージ毎のレベル数値.
    /// </summary>
    public class MiniGame06_StageLevel : ScriptableObject {
        [System.Serializable]
        public class Sheet {
            public string name = string.Empty;
            public List<Param> list = new List<Param> ( );
        }
        [System.Serializable]
        public class Param {
            public int Level_;                  // レベル設定.
            /// <summary>
            /// Multiplies MiniGame06Data.FieldMoveSpeed in WaveManager's wave speed.
            /// </summary>
            public float FieldSpeed_;           // フィールド移動速度値
            public float EnemyCatchUpTime_;     // ターゲットのキャッチアップ時間
            public int ObjectInterval_;         // オブジェクトの出現間隔
            public int ObjectCreateParcent_;    // オブジェクトが出現する確率
        }

        public List<Sheet> sheets = new List<Sheet> ( );
    }
}
