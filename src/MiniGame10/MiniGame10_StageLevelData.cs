/*
 * Defines the imported stage level table: a list of named sheets, each row giving a level's stage
 * length, move speed, obstacle chance and a string of door, lantern and caltrop ratios.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiniGame10
{
    public class MiniGame10_StageLevelData : ScriptableObject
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
            public int StageLong_;
            public float MoveSpeed_;
            /// <summary>
            /// This is read as a percent value, not as a 0 to 1 fraction.
            /// </summary>
            public int ObstacleCreateParcent;
            /// <summary>
            /// The three obstacle ratios are kept in one string, so the reader must split and parse
            /// it.
            /// </summary>
            public string DoorAndonMakibshiParcent_;
        }

        public List<Sheet> sheets = new List<Sheet>();
    }
}
