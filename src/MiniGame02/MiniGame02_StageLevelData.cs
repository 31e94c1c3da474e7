/*
 * Stores level parameters in named sheets of Param rows, each holding a level ID, a time limit for
 * normal stages and a block-move allowance for move-limit stages; the game stage reads sheet 0 by
 * level index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiniGame02
{
    public class MiniGame02_StageLevelData : ScriptableObject
    {
        public List<Sheet> sheets = new List<Sheet>();

        [System.Serializable]
        public class Sheet
        {
            public string name = string.Empty;
            public List<Param> list = new List<Param>();
        }

        //Stage
        [System.Serializable]
        public class Param
        {
            //ステージのレベルId
            public int Level_ = default;

            //通常ステージ時間制限値
            public int TimeLimit_ = default;

            //手数制限ステージのブロック移動可能数
            public int BlockMoveLimit_ = default;
            
        }
    }
}
