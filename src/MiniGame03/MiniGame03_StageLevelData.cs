using System.Collections.Generic;
using UnityEngine;

namespace MiniGame03
{
    /// <summary>
    /// ミニゲーム３で必要なオブジェクトの作成
    /// </summary>
    public class MiniGame03_StageLevelData : ScriptableObject
    {
        /// <summary>
        /// シート表
        /// </summary>
        public List<Sheet> sheets = new List<Sheet>();
    
        [System.Serializable]
        /// <summary>
        /// シート
        /// </summary>
        public class Sheet
        {

            /// <summary>
            /// シートのパス
            /// </summary>
            public string name = string.Empty;

            /// <summary>
            /// パラメーター格納
            /// </summary>
            public List<Param> list = new List<Param>();
        }

        /// <summary>
        /// One row of a level sheet.
        /// </summary>
        [System.Serializable]
        /// <summary>
        /// パラメーター表
        /// </summary>
        public class Param
        {
           
            /// <summary>
            /// レベル
            /// </summary>
            public int Level_;

            /// <summary>
            /// キャラクターの速度
            /// </summary>
            public float CharacterSpeed_;

            /// <summary>
            /// キャラクターの登場間隔
            /// </summary>
            public float ShowInterval_;
            
            /// <summary>
            /// 全体の登場頻度の値
            /// </summary>
            public int CharacterVal_;
            
            /// <summary>
            /// 通常キャラクターと素早いキャラクターの比率
            /// </summary>
            public string ShowCharacterParcent_;
        }
    }
}
