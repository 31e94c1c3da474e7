/*
 * Stores stage levels as a ScriptableObject with named sheets, each a list of rows. The game main
 * reads level parameters with TimeLimit_ and StageClearScore_ fields as the round time limit and
 * the success count needed to clear.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MiniGame05
{
/// <summary>
/// MiniGame05_StageLevel.cs
/// </summary>
public class MiniGame05_StageLevel : ScriptableObject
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
        
      public int   Level_;
      public int   StageClearScore_;  //  : スライスに成功すれば[1]されます
      /// <summary>
      /// MiniGame05_GameMain compares this with the seconds counted from when the targets are shown
      /// until every target is touched.
      /// </summary>
      public float TimeLimit_;        //(単位：秒) : 投げられた野菜をどのくらいの時間で切れたら、成功とするか
      public string   TouchLevelParcent_;   
      public float MotionSpeed_;      //(倍率100%) : 1.は100％と表記
    }

    public List<Sheet> sheets = new List<Sheet>();
}
}
