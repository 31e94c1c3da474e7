/*
 * ScriptableObject asset listing, for each stage id, a list of float scores.
 */
using UnityEngine;
using System.Collections.Generic;
public class RankingFirstData : ScriptableObject
{
    [System.Serializable]
    public class RankingFirstScore
    {
        public int  StageId_;                       //ステージID
        public List<float> FirstScoreList_ = new List<float>();     //配列
    }
    public List<RankingFirstScore> ScoreList_;      //各ステージの基準点数とかのリスト
}
