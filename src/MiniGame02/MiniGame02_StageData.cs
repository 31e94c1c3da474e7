/*
 * Holds stage layouts as serialized data: named sheets, each a list of rows of five integer
 * columns.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiniGame02
{
    /// <summary>
    /// ステージの配置情報が入ったScriptableObjectへのアクセス用クラス
    /// </summary>
    public class MiniGame02_StageData : ScriptableObject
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
            /// <summary>
            /// Columns are plain ints that the manager casts to block types, so they must match
            /// that enum's values.
            /// </summary>
            public int Line1;
            public int Line2;
            public int Line3;
            public int Line4;
            public int Line5;
        }

        // "Sheet"クラスのインスタンスをリストで持つ
        public List<Sheet> sheets = new List<Sheet>();
    }
}
