/*
 * Holds stage level rows as a ScriptableObject, grouped into named sheets. Game code reads only
 * sheets[0].list and indexes it by the current stage level, so a row is chosen by its position,
 * not by Level_.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiniGame07
{
    /// <summary>
    /// ステージのレベルデータ
    /// </summary>
    public class MiniGame07_StageLevelData : ScriptableObject
    {
        public List<Sheet> sheets = new List<Sheet>();


        /// <summary>
        /// StageLevelデータリスト
        /// </summary>
        [System.Serializable]
        public class Sheet
        {
            public string name = string.Empty;
            /// <summary>
            /// Each entry is one level; the dummy circle matches CircleType_ against LONG, NORMAL
            /// and SHORT.
            /// </summary>
            public List<Param> list = new List<Param>();
        }


        /// <summary>
        /// StageLevelデータ
        /// 任意にカスタマイズ可能
        /// </summary>
        [System.Serializable]
        public class Param
        {
            //ステージレベル
            public int Level_;
            //敵攻撃力
            public int EnemyAtack_;
            //敵HP
            public int EnemyHp_;
            //次に行動するまでの待機時間
            public float WaitAtackTime_;
            //敵のID
            public int EnemyId_;
            //次に出てくるサークルタイプ
            public string CircleType_;

            

        }


}
}
