/*
 * Stores mini game 4 level parameters in a ScriptableObject as named sheets, each holding a list
 * of Param rows. The Serializable attributes let Unity save the nested classes inside the asset.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MiniGame04
{
    /// <summary>
    /// Level table filled as sheets of rows.
    /// </summary>
    public class MiniGame04_StageLevelData : ScriptableObject
    {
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
            public int EnemyVal_;
            public float EnemyMoveSpeed_;
            /// <summary>
            /// HP and show percent are stored as strings, so a reader must parse them, and nothing
            /// here checks their format.
            /// </summary>
            public string EnemyHp_;
	
            public float TimeLimitCountSpeed_;
            public int EndlessModeRecoveryTime_;
            public string EnemyShowParcent_;
		}

        /// <summary>
        /// Starts as an empty list rather than null.
        /// </summary>
        public List<Sheet> sheets = new List<Sheet>();
	}
}
