/*
 * Level tuning asset: named sheets, each holding Param rows with level, character speed, show
 * interval, enemy count and boss timing and HP.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiniGame08
{
    /// <summary>
    /// ステージレベルScriptableObject
    /// </summary>
    public class MiniGame08_StageLevelData : ScriptableObject
    {
        public List<Sheet> sheets = new List<Sheet>();

        [System.Serializable]
        public class Sheet
        {
            public string name = string.Empty;
            public List<Param> list = new List<Param>();
        }

        [System.Serializable]
        public class Param
        {
            public int Level_;
            public float CharacterSpeed_;
            public float ShowInterval_;
            public int EnemyVal_;
            /// <summary>
            /// Boss timing and HP are stored as text, not as numbers.
            /// </summary>
            public string BossShowTiming_;
            public string BossHp_;
        }
    }
}
