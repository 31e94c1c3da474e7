using System;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGame09
{
    /// <summary>
    /// ステージレベルのデータテーブル
    /// </summary>
    public class MiniGame09_StageLevelData : ScriptableObject
    {
        /// <summary>
        /// シートリスト
        /// </summary>
        public List<Sheet> sheets = new List<Sheet>();

        /// <summary>
        /// シートのデータ
        /// </summary>
        [Serializable]
        public class Sheet
        {
            /// <summary>
            /// シートの名前
            /// </summary>
            public string name = string.Empty;

            /// <summary>
            /// 設定リスト
            /// </summary>
            public List<Param> list = new List<Param>();
        }

        /// <summary>
        /// 設定データ群
        /// </summary>
        [Serializable]
        public class Param
        {
            /// <summary>
            /// ステージのレベルID
            /// </summary>
            public int StageId_ = 0;

            /// <summary>
            /// キャラクターのレベルID
            /// </summary>
            public int CharacterId_ = 0;

            /// <summary>
            /// 敵の攻撃タイミング
            /// </summary>
            public float EnemyAtackTiming_ = 0;

            /// <summary>
            /// フェイント率
            /// </summary>
            public float FeintParcent_ = 0;
        }
    }
}
